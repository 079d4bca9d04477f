/*
 * Records the state of a multiline text entity produced by an in-place edit, and replays it. The
 * constructor copies the entity's settings into fields: location, height, rotation, style, width,
 * spacing, flow, annotative state, columns and background. BagExchangeData saves or loads those
 * same fields by name, after the base class's shared ones. InvokeAsyncImp either sends an empty
 * input to the command line or rebuilds an MText from the fields and posts it to the database. In
 * both cases it then resets the macro mode and runs the child nodes.
 */
using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Internal.Reactors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using System.Threading.Tasks;

namespace Autodesk.AutoCAD.MacroRecorder
{
    [Serializable]
    class InPlaceEditMTextNode : InPlaceEditNode
    {
        #region Protecteds
        protected double m_width;
        protected AttachmentPoint m_attachment;
        protected double m_lineSpaceDistance;
        protected double m_lineSpaceFactor;
        protected Autodesk.AutoCAD.DatabaseServices.LineSpacingStyle m_lineSpaceStyle;
        protected FlowDirection m_flowDirection;
        protected AnnotativeStates m_annotativeState;
        protected ColumnType m_columnType;
        /// <summary>
        /// These column defaults (count 1, widths and height 1.0) stay in place when the recorded
        /// text has no columns, because the constructor reads column values only for columned text,
        /// and replay ignores them in that case.
        /// </summary>
        protected int m_columnCount = 1;
        protected bool m_columnFlowReversed;
        protected double m_columnGutterWidth = 1.0;
        protected double m_columnWidth = 1.0;
        protected bool m_columnAutoHeight = true;
        protected double m_height = 1.0;

        /// <summary>
        /// Background settings are read only when fill is on; with fill off, the scale factor keeps
        /// 1.00 and the colour stays null.
        /// </summary>
        protected bool m_backgroundFill;
        protected bool m_useBackgroundColor;
        protected double m_backgroundScaleFactor = 1.00;
        protected Autodesk.AutoCAD.Colors.Color m_backgroundFillColor;
        #endregion
        #region Constructors
        public InPlaceEditMTextNode(IPEEventArgs e) : base(e)
        {
            // Capture the state of the MText entity
            MText t = e.Entity as MText;
            // Only MText is accepted here; the base constructor has already rejected a null entity
            // and set m_type, so a wrong entity type fails at this point with its type name in the
            // message.
            if (t == null)
            {
                throw new System.ArgumentException("Unexpected type: " + e.Entity.GetType().FullName, "e.Entity");
            }
            m_inPlaceEditString = t.getMTextWithFieldCodes();
            m_pt = t.Location;
            m_textHeight = t.TextHeight;
            m_rotation = t.Rotation;
            // If reading the style name fails, the exception is caught and the name is recorded as
            // null, so capture does not stop.
            try
            {
                m_styleName = t.TextStyleName;
            }
            catch (System.Exception)
            {
                m_styleName = null;
            }
            m_width = t.Width;
            m_attachment = t.Attachment;
            m_lineSpaceDistance = t.LineSpaceDistance;
            m_lineSpaceFactor = t.LineSpacingFactor;
            m_lineSpaceStyle = t.LineSpacingStyle;
            m_flowDirection = t.FlowDirection;
            m_annotativeState = t.Annotative;
            
            m_columnType = t.ColumnType;
            // Column properties are read only for columned text; for example, a plain paragraph
            // with NoColumns keeps m_columnCount at 1.
            if (m_columnType != ColumnType.NoColumns)
            {
                m_columnCount = t.ColumnCount;
                m_columnFlowReversed = t.ColumnFlowReversed;
                m_columnGutterWidth = t.ColumnGutterWidth;
                m_columnWidth = t.ColumnWidth;
                m_height = t.Height;
            }

            m_backgroundFill = t.BackgroundFill;
            if (m_backgroundFill)
            {
                m_useBackgroundColor = t.UseBackgroundColor;
                m_backgroundScaleFactor = t.BackgroundScaleFactor;
                m_backgroundFillColor = t.BackgroundFillColor;
            }
        }
        #endregion
        #region Serialization Constructor
        protected InPlaceEditMTextNode(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion
        #region Overrides

        /// <summary>
        /// Each key is the field's name and the base data is exchanged first; the same call saves
        /// when bSave is true and loads when it is false, so a new field needs one line here
        /// covering both directions.
        /// </summary>
        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
            BagExchangeDataHelper("m_width", ref m_width, bSave);
            BagExchangeDataHelper("m_attachment", ref m_attachment, bSave);
            BagExchangeDataHelper("m_lineSpaceDistance", ref m_lineSpaceDistance, bSave);
            BagExchangeDataHelper("m_lineSpaceFactor", ref m_lineSpaceFactor, bSave);
            BagExchangeDataHelper("m_lineSpaceStyle", ref m_lineSpaceStyle, bSave);
            BagExchangeDataHelper("m_flowDirection", ref m_flowDirection, bSave);
            BagExchangeDataHelper("m_annotativeState", ref m_annotativeState, bSave);
            BagExchangeDataHelper("m_columnType", ref m_columnType, bSave);
            BagExchangeDataHelper("m_columnCount", ref m_columnCount, bSave);
            BagExchangeDataHelper("m_columnFlowReversed", ref m_columnFlowReversed, bSave);
            BagExchangeDataHelper("m_columnGutterWidth", ref m_columnGutterWidth, bSave);
            BagExchangeDataHelper("m_columnWidth", ref m_columnWidth, bSave);
            BagExchangeDataHelper("m_columnAutoHeight", ref m_columnAutoHeight, bSave);
            BagExchangeDataHelper("m_height", ref m_height, bSave);
            BagExchangeDataHelper("m_backgroundFill", ref m_backgroundFill, bSave);
            BagExchangeDataHelper("m_useBackgroundColor", ref m_useBackgroundColor, bSave);
            BagExchangeDataHelper("m_backgroundScaleFactor", ref m_backgroundScaleFactor, bSave);
            BagExchangeDataHelper("m_backgroundFillColor", ref m_backgroundFillColor, bSave);
        }
        /// <summary>
        /// Returns the non-OK status from CheckCanInvoke unchanged; otherwise it sets IPEMODE,
        /// replays the text unless paused, resets the macro mode and awaits the children.
        /// </summary>
        protected override async Task<InvokeStatus> InvokeAsyncImp()
        {
            InvokeStatus s = CheckCanInvoke();
            if (s != InvokeStatus.OK)
            {
                return s;
            }
            // The helper spans the whole block, including the awaited children, so it is disposed
            // on the return path and on any exception.
            using (Util.SysVarHelper<short> sysVarHelper = new Util.SysVarHelper<short>("IPEMODE"))
            {
                // Paused gives 1 and replay gives 0; note that the base constructor records an
                // MText exit taken while IPEMODE was 0 as MText_Suppressed.
                Application.SetSystemVariable("IPEMODE", Paused ? 1 : 0);
                if (!Paused)
                {
                    // For these two types the recorded string was already passed to
                    // IPEEventManager in PreInvokeImp, so this branch sends only an empty command
                    // input.
                    if (InPlaceEditNode.IPENodeType.MTextEdited == this.NodeType ||
                        InPlaceEditNode.IPENodeType.MText == this.NodeType)
                    {
                        await CmdUtil.RunCommandAsync("");
                    }
                    else if (!string.IsNullOrEmpty(this.InPlaceEditString))
                    {
                        MText entity = new MText();
                        entity.Location = this.m_pt;
                        entity.TextHeight = this.m_textHeight;
                        entity.Rotation = this.m_rotation;
                        entity.Contents = this.m_inPlaceEditString;
                        // If the recorded style name is not in this drawing's style table,
                        // FindTextStyle returns the drawing's current text style.
                        entity.TextStyleId = this.FindTextStyle(this.m_styleName);
                        entity.Width = m_width;
                        entity.Attachment = this.m_attachment;
                        entity.LineSpaceDistance = this.m_lineSpaceDistance;
                        entity.LineSpacingFactor = this.m_lineSpaceFactor;
                        entity.LineSpacingStyle = this.m_lineSpaceStyle;
                        entity.FlowDirection = m_flowDirection;
                        entity.Annotative = m_annotativeState;

                        // Column and background settings are copied only when they were captured,
                        // so an entity without them keeps MText's own defaults rather than the
                        // field defaults.
                        if (m_columnType != ColumnType.NoColumns)
                        {
                            entity.ColumnType = m_columnType;
                            entity.ColumnCount = m_columnCount;
                            entity.ColumnFlowReversed = m_columnFlowReversed;
                            entity.ColumnGutterWidth = m_columnGutterWidth;
                            entity.ColumnWidth = m_columnWidth;
                            entity.Height = m_height;
                        }

                        if (m_backgroundFill)
                        {
                            entity.BackgroundFill = m_backgroundFill;
                            entity.UseBackgroundColor = m_useBackgroundColor;
                            entity.BackgroundFillColor = m_backgroundFillColor;
                            entity.BackgroundScaleFactor = m_backgroundScaleFactor;
                        }
                        Util.PostEntityToDatabase(entity);
                    }
                }

                // Resets the mode that PreInvokeImp set to Paused or Macro. This happens on every
                // path that passed CheckCanInvoke, and before the children run.
                IPEEventManager.Instance().invokeSetIPEMacroMode((int)IPEEventArgs.IPEMacroMode.IPEMode_Normal);
                return await InvokeChildrenAsync();
            }
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Reports the base class's name, so this node shares its id with the text node.
        /// </summary>
        public override string NodeId{get { return typeof(InPlaceEditNode).FullName; }}
        #endregion
    }
}

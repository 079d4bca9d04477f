/*
 * Records a single-line text entity from an in-place edit, and replays it. After the base class
 * sets the node type, the constructor copies the DBText's string, position, height, rotation,
 * style, justification and alignment point. BagExchangeData adds this class's two own fields.
 * InvokeAsyncImp either recreates the text as a new entity for ExtraTextCreated nodes or sends the
 * recorded string as command input, and then runs the child nodes.
 */
using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Internal.Reactors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using System.Threading.Tasks;

namespace Autodesk.AutoCAD.MacroRecorder
{
    [Serializable]
    class InPlaceEditTextNode : InPlaceEditNode
    {
        #region Protecteds
        protected Point3d m_ptAlignment;
        protected AttachmentPoint m_attachment;
        #endregion
        #region Constructors
        public InPlaceEditTextNode(IPEEventArgs e) : base(e)
        {
            // Capture the state of the DBText entity
            DBText t = e.Entity as DBText;
            if (t == null)
            {
                throw new System.ArgumentException("Unexpected type: " + e.Entity.GetType().FullName, "e.Entity");
            }
            // Extra text created during the edit keeps its plain TextString, which replay assigns
            // straight to a new DBText; every other type keeps its field codes.
            if (m_type == IPENodeType.ExtraTextCreated)
            {
                m_inPlaceEditString = t.TextString;
            }
            else
            {
                m_inPlaceEditString = t.getTextWithFieldCodes();
            }
            m_pt = t.Position;
            m_textHeight = t.Height;
            m_rotation = t.Rotation;
            try
            {
                m_styleName = t.TextStyleName;
            }
            catch (System.Exception)
            {
                m_styleName = null;
            }
            m_ptAlignment = t.AlignmentPoint;
            m_attachment = t.Justify;
        }
        #endregion
        #region Serialization Constructor
        protected InPlaceEditTextNode(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion
        #region Overrides
        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
            BagExchangeDataHelper("m_attachment", ref m_attachment, bSave);
            BagExchangeDataHelper("m_ptAlignment", ref m_ptAlignment, bSave);
        }
        /// <summary>
        /// Returns the non-OK status from CheckCanInvoke unchanged. This node does not write
        /// IPEMODE itself; the helper is disposed when the block ends, after the children.
        /// </summary>
        protected override async Task<InvokeStatus> InvokeAsyncImp()
        {
            InvokeStatus s = CheckCanInvoke();
            if (s != InvokeStatus.OK)
            {
                return s;
            }
            using (Util.SysVarHelper<short> sysVarHelper = new Util.SysVarHelper<short>("IPEMODE"))
            {
                if (!Paused)
                {
                    // Only ExtraTextCreated nodes are rebuilt as entities, and only this branch
                    // resets the macro mode to Normal.
                    if (m_type == InPlaceEditNode.IPENodeType.ExtraTextCreated)
                    {
                        DBText dbText = new DBText();
                        dbText.Position = this.m_pt;
                        dbText.Height = this.m_textHeight;
                        dbText.Rotation = this.m_rotation;
                        dbText.TextString = this.m_inPlaceEditString;
                        dbText.TextStyleId = this.FindTextStyle(this.m_styleName);
                        // Justify is set before the alignment point. With BaseLeft, Position alone
                        // places the text, so the alignment point is assigned only for other
                        // justifications.
                        dbText.Justify = this.m_attachment;
                        if (this.m_attachment != AttachmentPoint.BaseLeft)
                            dbText.AlignmentPoint = this.m_ptAlignment;
                        Util.PostEntityToDatabase(dbText);
                        IPEEventManager.Instance().invokeSetIPEMacroMode((int)IPEEventArgs.IPEMacroMode.IPEMode_Normal);
                    }
                    else
                    {
                        // Every other type replays by sending the recorded string as command
                        // input.
                        await CmdUtil.RunCommandAsync(this.m_inPlaceEditString);
                    }
                }

                return await InvokeChildrenAsync();
            }
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Reports the base class's name, the same id the MText node reports.
        /// </summary>
        public override string NodeId{get { return typeof(InPlaceEditNode).FullName; }}
        #endregion
    }
}

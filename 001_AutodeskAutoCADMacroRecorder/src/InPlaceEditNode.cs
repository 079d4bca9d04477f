/*
 * Holds the state and behaviour shared by in-place text-edit nodes. It classifies the event's exit
 * status into an IPENodeType, stores the recorded string, insertion point, height, rotation and
 * style name, and exchanges them with the node's data bag. Before replay, PreInvokeImp passes the
 * string and a paused-or-macro mode to IPEEventManager. The subclasses' InvokeAsyncImp then
 * creates entities or drives the command line, using FindTextStyle to resolve the style.
 */
using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Internal.Reactors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace Autodesk.AutoCAD.MacroRecorder
{
    [Serializable]
    abstract class InPlaceEditNode : CommonNode, IInPlaceEditNode
    {
        #region Protecteds
        protected bool m_paused;
        protected IPENodeType m_type;
        protected string m_inPlaceEditString;
        protected IPEEventArgs.IPEExitStatus m_exitStatus;
        protected Point3d m_pt;
        protected double m_textHeight;
        protected double m_rotation;
        protected string m_styleName;
        protected int m_originalIPEMode = 1;
        #endregion
        #region Constructors
        /// <summary>
        /// Rejects a null entity, then maps the exit status to a node type; any status without its
        /// own case becomes None.
        /// </summary>
        public InPlaceEditNode(IPEEventArgs e)
        {
            if (e.Entity == null)
            {
                throw new ArgumentNullException("e.Entity");
            }
            IPENodeType t;
            switch (e.ExitStatus)
            {
                case IPEEventArgs.IPEExitStatus.MText:
                    t = IPENodeType.MText;
                    // An MText exit taken while IPEMODE is 0 becomes MText_Suppressed, which the
                    // MText node later rebuilds as an entity instead of sending command input.
                    if (0 == (short)Application.GetSystemVariable("IPEMODE"))
                    {
                        t = IPENodeType.MText_Suppressed;
                    }
                    break;
                case IPEEventArgs.IPEExitStatus.MTextEdited:
                    t = IPENodeType.MTextEdited;
                    break;
                case IPEEventArgs.IPEExitStatus.Table:
                    t = IPENodeType.Table;
                    break;
                case IPEEventArgs.IPEExitStatus.TextString:
                    t = IPENodeType.TextString;
                    break;
                case IPEEventArgs.IPEExitStatus.Text:
                    t = IPENodeType.Text;
                    break;
                case IPEEventArgs.IPEExitStatus.ExtraTextCreated:
                    t = InPlaceEditNode.IPENodeType.ExtraTextCreated;
                    break;
                default:
                    t = IPENodeType.None;
                    break;
            }
            this.m_type = t;
            // The raw exit status is kept alongside the mapped type.
            this.m_exitStatus = e.ExitStatus;
        }
        #endregion
        #region Serialization Constructor
        protected InPlaceEditNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Field names are the bag keys, so renaming one stops older recordings from loading that
        /// value.
        /// </summary>
        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);

            BagExchangeDataHelper("m_paused", ref m_paused, bSave);
            BagExchangeDataHelper("m_type", ref m_type, bSave);
            BagExchangeDataHelper("m_inPlaceEditString", ref m_inPlaceEditString, bSave);
            BagExchangeDataHelper("m_styleName", ref m_styleName, bSave);
            // On save the exit status is written as its int value; on load the enum-typed overload
            // reads the same key back.
            if (bSave)
            {
                int iTmp = (int)m_exitStatus;
                BagExchangeDataHelper("m_exitStatus", ref iTmp, bSave);
            }
            else
            {
                BagExchangeDataHelper("m_exitStatus", ref m_exitStatus, bSave);
            }
            BagExchangeDataHelper("m_originalIPEMode", ref m_originalIPEMode, bSave);
            BagExchangeDataHelper("m_pt", ref m_pt, bSave);
            BagExchangeDataHelper("m_textHeight", ref m_textHeight, bSave);
            BagExchangeDataHelper("m_rotation", ref m_rotation, bSave);
        }
        /// <summary>
        /// If the node cannot run, an error dialog is shown and base.PreInvokeImp is skipped.
        /// Otherwise the recorded string and a Paused or Macro mode are sent to IPEEventManager
        /// before the base step runs.
        /// </summary>
        protected override void PreInvokeImp()
        {
            if (!CanInvokeImp)
            {
                RecorderServices.Instance().TaskDialogUtilities.Error(true, LocalResources.CANNOT_CONTINUE_PLAYBACK);
                return;
            }
            IPEEventManager.Instance().invokeSetIPEString(m_inPlaceEditString);
            IPEEventManager.Instance().invokeSetIPEMacroMode(Paused ? (int)IPEEventArgs.IPEMacroMode.IPEMode_Paused : (int)IPEEventArgs.IPEMacroMode.IPEMode_Macro);
            base.PreInvokeImp();
        }
        #endregion
        #region Helpers
        /// <summary>
        /// Opens the style table inside a transaction that only reads, and returns the id stored
        /// under the name. A name missing from the table, such as a style from the recording
        /// drawing that this drawing lacks, yields the drawing's current text style.
        /// </summary>
        protected ObjectId FindTextStyle(string name)
        {
            Database db = Util.curDb();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                using (TextStyleTable tst = (TextStyleTable)tr.GetObject(db.TextStyleTableId, OpenMode.ForRead))
                {
                    if (tst.Has(name))
                        return tst[name];
                    else
                        return db.Textstyle;
                }
            }
        }
        #endregion
        #region Pausable
        /// <summary>
        /// CanPause always returns true and is not virtual, so the Paused setter accepts every
        /// value.
        /// </summary>
        public bool CanPause { get { return true; } }
        public bool Paused
        {
            get
            {
                return m_paused;
            }
            set
            {
                if (!CanPause)
                {
                    throw new InvalidOperationException("Cannot pause");
                }
                m_paused = value;
            }
        }
        #endregion
        public string InPlaceEditString { get { return m_inPlaceEditString; } }
        public IPEEventArgs.IPEExitStatus ExitStatus { get { return m_exitStatus; } }
        public IPENodeType NodeType { get { return m_type; } }
        public enum IPENodeType
        {
            None,
            MText,
            Text,
            TextString,
            Table,
            MText_Suppressed,
            MTextEdited,
            ExtraTextCreated
        }
        public Point3d OriginalPoint { get { return m_pt; } }
        public double Height { get { return m_textHeight; } }
        public double Rotation { get { return m_rotation; } }
        public string StyleName { get { return m_styleName; } }

    }
}

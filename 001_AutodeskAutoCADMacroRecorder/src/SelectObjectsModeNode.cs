/*
 * Records one selection-mode step inside an object selection and replays it at the command line.
 * The constructor copies the mode and flags from a selection event. BagExchangeData saves and
 * loads those same fields by name. On replay, InvokeAsyncImp turns the flags into selection
 * keywords, runs the child nodes so they can supply input, and then switches back to Add and
 * Object mode. Display text is built from the same flags, while the node reports itself as not
 * visible and not editable.
 */
using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal.PreviousInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using System.Threading.Tasks;

namespace Autodesk.AutoCAD.MacroRecorder
{
    [Serializable()]
    class SelectObjectsModeNode : GetInputNode
    {
        /// <summary>
        /// Snapshot of the selection event, filled in by the constructor and by BagExchangeData;
        /// replay and display read only these fields.
        /// </summary>
        SelectionMode m_SelMode;
        bool m_isAdding;
        bool m_isSubSelection;
        bool m_isSinglePick;
        bool m_isCrossing;
        bool m_isCancelSelection;
        bool m_isUndo;
        int m_OriginalPointCount;

        /// <summary>
        /// Returns null when there is no current document; otherwise it asks the monitor services
        /// for that document's monitor.
        /// </summary>
        protected CommandLineMonitor Monitor
        {
            get
            {
                Document doc = Autodesk.AutoCAD.MacroRecorder.Util.curDoc();
                if (doc == null)
                    return null;
                return CommandLineMonitorServices.Instance().GetCommandLineMonitor(doc);
            }
        }
        
        public SelectObjectsModeNode(CommandLineMonitor monitor, SelectOperationEventArgs ea)
        {
            m_SelMode = ea.SelectionMode;
            m_isAdding = ea.IsAdding;
            m_isSubSelection = ea.IsSubSelection;
            m_isCrossing = ea.IsCrossingBox;
            // True only for exactly one point. A box drag records two points and gives false, so
            // replay sends Window or Crossing instead of a plain pick.
            m_isSinglePick = ea.Points.Count == 1;
            m_OriginalPointCount = ea.Points.Count;
            m_isCancelSelection = ea.IsCancel;
            // Bit-mask test: only the ShowUndo bit of the selection flags decides the undo case.
            m_isUndo = (ea.SelectionFlags & SelectFlags.ShowUndo) == SelectFlags.ShowUndo;
        }

        /// <summary>
        /// Sets none of the recorded fields directly.
        /// </summary>
        protected SelectObjectsModeNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string GetValueAsString(bool bForDisplay)
        {
            // Cancel takes priority over Undo. For example, Box mode with two points, crossing and
            // adding, with no sub-object, gives "Box Crossing Add Obj #: 2". A non-display request
            // always returns an empty string.
            return bForDisplay ? (m_isCancelSelection ? "<Cancel>" : m_isUndo ? "<Undo>" : m_SelMode + (m_SelMode == SelectionMode.Box ? (m_isSinglePick ? " Pick" :   m_isCrossing ? " Crossing" : " Window" )  : "") + (m_isAdding ? " Add" : " Remove") + (m_isSubSelection ? " SubObject" : " Obj") + " #: " + m_OriginalPointCount) : "";
        }

        /// <summary>
        /// The same method both writes and reads, so each key string must stay identical in both
        /// directions, or a saved field loads as missing.
        /// </summary>
        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
            BagExchangeDataHelper<SelectionMode>("m_SelMode", ref m_SelMode, bSave);
            BagExchangeDataHelper<bool>("m_isAdding", ref m_isAdding, bSave);
            BagExchangeDataHelper<bool>("m_isSubSelection", ref m_isSubSelection, bSave);
            BagExchangeDataHelper<bool>("m_isSinglePick", ref m_isSinglePick, bSave);
            BagExchangeDataHelper<bool>("m_isCrossing", ref m_isCrossing, bSave);
            BagExchangeDataHelper<int>("m_OriginalPointCount", ref m_OriginalPointCount, bSave);
            BagExchangeDataHelper<bool>("m_isCancelSelection", ref m_isCancelSelection, bSave);
            BagExchangeDataHelper<bool>("m_isUndo", ref m_isUndo, bSave);
        }

        protected override async Task<InvokeStatus> InvokeAsyncImp()
        {
            // Any status other than OK stops the replay before a keyword is sent.
            InvokeStatus st = CheckCanInvoke();
            if (st != InvokeStatus.OK)
                return st;

            st = InvokeStatus.OK;

            Editor ed = Autodesk.AutoCAD.MacroRecorder.Util.curDoc().Editor;

            // A cancelled selection only cancels the active command; it runs no children and sends
            // no keywords.
            if (m_isCancelSelection)
            {
                await CmdUtil.CancelCommandAsync(this).ConfigureAwait(false);
                return st;
            }


            // For a child of a pickfirst node, this starts the select command when it is not
            // already current, so the keywords below land at a selection prompt.
            if ((this.Parent is IPickfirstNode) && !DebugUtil.Verify(Util.IsCurrentCommand(SelectObjectsNode.kSylaLiaSelect)))
                await CmdUtil.RunCommandAsync("_." + SelectObjectsNode.kSylaLiaSelect).ConfigureAwait(false);

            {
                // Undo sends one keyword and skips the children, mode switches and zoom.
                if (m_isUndo)
                    await CmdUtil.RunCommandAsync("_Undo").ConfigureAwait(false);
                else
                {
                    // Switches the prompt to removal before any objects are picked. The step at
                    // the end switches it back.
                    if (!m_isAdding)
                        await CmdUtil.RunCommandAsync("_Remove").ConfigureAwait(false);

                    if (m_isSubSelection)
                        await CmdUtil.RunCommandAsync("_Subobject").ConfigureAwait(false);

                    switch (m_SelMode)
                    {
                        // A single pick in Box mode sends no keyword, so the child's point goes
                        // straight to the prompt as a pick.
                        case SelectionMode.Box:
                            if (!m_isSinglePick)
                            {
                                if (m_isCrossing)
                                    await CmdUtil.RunCommandAsync("_Crossing").ConfigureAwait(false);
                                else
                                    await CmdUtil.RunCommandAsync("_Window").ConfigureAwait(false);
                            }
                            break;
                        case SelectionMode.Last:
                            await CmdUtil.RunCommandAsync("_Last").ConfigureAwait(false);
                            break;
                        case SelectionMode.Previous:
                            await CmdUtil.RunCommandAsync("_Previous").ConfigureAwait(false);
                            break;
                        case SelectionMode.All:
                            await CmdUtil.RunCommandAsync("_All").ConfigureAwait(false);
                            break;
                        case SelectionMode.WindowPolygon:
                            await CmdUtil.RunCommandAsync("_WPolygon").ConfigureAwait(false);
                            break;
                        case SelectionMode.CrossingPolygon:
                            await CmdUtil.RunCommandAsync("_CPolygon").ConfigureAwait(false);
                            break;
                        case SelectionMode.Fence:
                            await CmdUtil.RunCommandAsync("_Fence").ConfigureAwait(false);
                            break;
                        case SelectionMode.Crossing:
                            await CmdUtil.RunCommandAsync("_Crossing").ConfigureAwait(false);
                            break;
                        case SelectionMode.Window:
                            await CmdUtil.RunCommandAsync("_Window").ConfigureAwait(false);
                            break;
                        case SelectionMode.Group:
                            await CmdUtil.RunCommandAsync("_Group").ConfigureAwait(false);
                            break;
                        // Any other mode sends no keyword.
                        default:
                            break;
                    }

                    Util.ZoomForSelect(this);

                    // The children run after the mode keywords. A failing status returns at once
                    // and skips the Add and Object reset below.
                    InvokeStatus status = await base.InvokeChildrenAsync().ConfigureAwait(false);
                    if (status != InvokeStatus.OK)
                        return status;

                    // Switches back to Add and Object so later selection steps start from the
                    // usual mode.
                    if (!m_isAdding)
                        await CmdUtil.RunCommandAsync("_Add").ConfigureAwait(false);

                    if (m_isSubSelection)
                        await CmdUtil.RunCommandAsync("_Object").ConfigureAwait(false);
                }
            }

            return st;
        }

        public override bool Visible { get { return false; } }
        
        public override bool IsEditable { get { return false; } }

        /// <summary>
        /// Edits are ignored; the recorded values can change only through the constructor or
        /// BagExchangeData.
        /// </summary>
        public override void SetValue(object newValue)
        {
        }

        /// <summary>
        /// Exposes the cancel flag read-only; it does not change after construction or loading.
        /// </summary>
        public bool IsCancelSelection
        {
            get { return m_isCancelSelection; }
        }
    }
}

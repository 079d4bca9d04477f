/*
 * Translates command-line input events from a per-document CommandLineMonitor, plus editor
 * selection events, into recorded macro nodes. Nodes are announced through FireRecordStart,
 * FireRecordItem and FireRecordEnd, so container nodes for selections, pickfirst sessions and
 * distance or angle prompts bracket the items recorded inside them. EnableLowLevelMonitor must run
 * before any handler can fire. DisableLowLevelMonitor detaches the handlers and drops the
 * in-progress state. Nested selection prompts are tracked on a stack whose entries also save and
 * restore the custom-keyword flag, while single-pick, pickfirst and distance state lives in fields
 * that a start handler sets and the matching end handler reads and clears.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal.PreviousInput;
using Autodesk.AutoCAD.DatabaseServices;

using Utils = Autodesk.AutoCAD.Internal.Utils;

namespace Autodesk.AutoCAD.MacroRecorder
{
    internal class CommandLineInputEventSource : EventSource
    {
        /// <summary>
        /// Set by EnableLowLevelMonitor and cleared by DisableLowLevelMonitor; the handlers read
        /// selection counts and flags from it.
        /// </summary>
        private CommandLineMonitor m_monitor;
        /// <summary>
        /// Non-null only between PickfirstWillStart and PickfirstEnded; SelectOperation uses it to
        /// tell pickfirst operations from ordinary ones.
        /// </summary>
        private PickFirstNode m_pickfirstNode;
        /// <summary>
        /// True while a custom selection keyword callback runs, so GetInput records input normally
        /// even though a selection is active; saved with each nested selection and restored when
        /// that selection ends.
        /// </summary>
        private bool m_ssgetCustomActive;
        /// <summary>
        /// One entry per selection prompt opened during a command; SelectEnded pops the innermost
        /// entry.
        /// </summary>
        private Stack<SSGetStackItem> m_ssgetNodeStack = new Stack<SSGetStackItem>();
        /// <summary>
        /// Set from the single-pick flag by ed_PromptForSelectionEnding or SelectOperation, read by
        /// SelectEnded and CreateEnterNode, and reset at the end of SelectEnded.
        /// </summary>
        private bool m_singlePickActive;
        /// <summary>
        /// Whether the current pickfirst session still holds at least one selected object.
        /// </summary>
        private bool m_gotPickFirst;
        /// <summary>
        /// Node left open between a distance or angle prompt's start and end events; both prompt
        /// kinds share it.
        /// </summary>
        private GetDistanceNode m_getDistanceNode;

        public CommandLineInputEventSource()
        {
        }

        /// <summary>
        /// Detaches every handler that Enable attached, then clears the selection stack and the
        /// open distance node so a later Enable starts with no half-open nodes; returns early if
        /// the monitor was never obtained.
        /// </summary>
        public override void DisableLowLevelMonitor()
        {
            if (m_monitor == null)
                return;
            m_monitor.GetInput -= m_monitor_GetInput;
            m_monitor.SelectWillStart -= m_monitor_SelectWillStart;
            m_monitor.SelectEnded -= m_monitor_SelectEnded;
            m_monitor.SelectOperation -= m_monitor_SelectOperation;
            m_monitor.PickfirstWillStart -= m_monitor_PickfirstWillStart;
            m_monitor.PickfirstEnded -= m_monitor_PickfirstEnded;
            m_monitor.BeginSSGetCustomKeywordCallback -= m_monitor_BeginSSGetCustomKeywordCallback;
            m_monitor.EndSSGetCustomKeywordCallback -= m_monitor_EndSSGetCustomKeywordCallback;
            m_monitor.GetDistanceWillStart -= m_monitor_GetDistanceWillStart;
            m_monitor.GetDistanceEnded -= m_monitor_GetDistanceEnded;
            m_monitor.GetAngleWillStart -= m_monitor_GetDistanceWillStart;
            m_monitor.GetAngleEnded -= m_monitor_GetDistanceEnded;
            m_monitor = null;
            m_ssgetNodeStack.Clear();
            m_getDistanceNode = null;
            // The editor handler can only be detached while a current document exists.
            if (Util.curDoc() != null)
            {
                Editor ed = Util.curDoc().Editor;
                ed.PromptForSelectionEnding -= ed_PromptForSelectionEnding;
            }
        }

        /// <summary>
        /// Angle events are routed to the distance handlers, so both prompt kinds produce a
        /// GetDistanceNode.
        /// </summary>
        public override void EnableLowLevelMonitor()
        {
            // The monitor is fetched for m_doc only when none is held, so it is reused until
            // Disable clears it.
            if (m_monitor == null)
                m_monitor = CommandLineMonitorServices.Instance().GetCommandLineMonitor(m_doc);
            m_monitor.GetInput += m_monitor_GetInput;
            m_monitor.SelectWillStart += m_monitor_SelectWillStart;
            m_monitor.SelectEnded += m_monitor_SelectEnded;
            m_monitor.SelectOperation += m_monitor_SelectOperation;
            m_monitor.PickfirstWillStart += m_monitor_PickfirstWillStart;
            m_monitor.PickfirstEnded += m_monitor_PickfirstEnded;
            m_monitor.BeginSSGetCustomKeywordCallback += m_monitor_BeginSSGetCustomKeywordCallback;
            m_monitor.EndSSGetCustomKeywordCallback += m_monitor_EndSSGetCustomKeywordCallback;
            m_monitor.GetDistanceWillStart += m_monitor_GetDistanceWillStart;
            m_monitor.GetDistanceEnded += m_monitor_GetDistanceEnded;
            m_monitor.GetAngleWillStart += m_monitor_GetDistanceWillStart;
            m_monitor.GetAngleEnded += m_monitor_GetDistanceEnded;

            Editor ed = Util.curDoc().Editor;
            ed.PromptForSelectionEnding += ed_PromptForSelectionEnding;
        }

        /// <summary>
        /// Records an entity-selection prompt. With no picked point, the response was typed: an OK
        /// with an empty string is dropped, and anything else becomes a plain GetInputNode. A
        /// picked point is wrapped in a manual, entsel-flagged SelectObjectsNode that is opened,
        /// given the point as an item, and then closed.
        /// </summary>
        private void RecordEntSel(CommandLineMonitor monitor, GetInputEventArgs e)
        {
            RecordEventArgs args;
            if (!monitor.CurrentPointOutFlag)
            {
                if (e.ReturnStatus == PromptStatus.OK && String.IsNullOrEmpty(monitor.CurrentStringOut))
                {
                    return;
                }
                args = new RecordEventArgs();
                args.Node = new GetInputNode(monitor, e);
                FireRecordItem(/*NOXLATE*/args);
                return;
            }

            args = new RecordEventArgs();
            SelectObjectsNode selectNode = new SelectObjectsNode();
            selectNode.UsedPickfirstAtRecordTime = false;
            selectNode.IsManual = true;
            selectNode.IsEntSel = true;
            args.Node = selectNode;
            FireRecordStart(/*NOXLATE*/args);
            selectNode.RecordedValidSelection = true;
            // An Error status still records the point but marks the selection as not valid.
            if (e.ReturnStatus == PromptStatus.Error)
            {
                selectNode.RecordedValidSelection = false;
            }

            args.Node = new SelectObjectsPointNode(monitor, e);
            FireRecordItem(/*NOXLATE*/args);

            // The lookup runs after the start event has placed the selection node; with no
            // enclosing CommandNode the name is empty and matches nothing.
            CommandNode cmdNode = Util.FindParentNode<CommandNode>(selectNode);
            string cmdname = cmdNode != null ? cmdNode.CommandNameGlobal : "";

            args.Node = selectNode;

            INode prevNode = Util.FindPreviousSibling(selectNode);
            // For a listed command, a keyword-or-entity prompt that follows another selection node
            // is flagged with RemoveNode, so the end event discards this selection.
            if (e.Mode == /*NOXLATE*/InputModes.EditEntitySelectOrCommonKeywords
                && prevNode is ISelectObjectsNode
                && CanIgnoreNEntSelCommand(cmdname))
            {
                // Ignore GetInputNode(""), and NEntSel selection command
                args.RemoveNode = true;
            }
            FireRecordEnd(/*NOXLATE*/args);
        }

        /// <summary>
        /// Only EATTEDIT returns true; every other name returns false.
        /// </summary>
        private bool CanIgnoreNEntSelCommand(string cmdname)
        {
            switch (cmdname)
            {
                case "EATTEDIT":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Routes one completed prompt to a node by its input mode. While a selection is active,
        /// outside entity selection and custom keyword callbacks, only a cancel is recorded. Entity
        /// selections go to RecordEntSel; every other mode builds at most one node, recorded as a
        /// single item.
        /// </summary>
        void m_monitor_GetInput(object sender, GetInputEventArgs e)
        {
            // A Modeless status only signals a changed dynamic prompt, not a user answer.
            if (e.ReturnStatus == PromptStatus.Modeless) // Dynamic prompt is changed                                        // that goes with new commandline editor
            {
                return;
            }
            CommandLineMonitor monitor = sender as CommandLineMonitor;
            INode node = null;
            if (Util.IsSelectionActive && e.Mode != InputModes.EditEntSel
                && e.Mode != InputModes.EditEntitySelectOrCommonKeywords && !m_ssgetCustomActive)
            {
                if (e.ReturnStatus == PromptStatus.Cancel)
                {
                    node = new GetInputNode(monitor, e);
                }
            }
            else
            {
                switch (e.Mode)
                {
                    case InputModes.NullResponse:
                        break;
                    case InputModes.EditEntSel:
                    case InputModes.EditEntitySelectOrCommonKeywords:
                        RecordEntSel(monitor, e);
                        return;
                    case InputModes.eGetPoint:
                    case InputModes.eGet3dPoint:
                    case InputModes.eGetPointRange:
                        {
                            // An error with no value, or a keyword that is only a newline,
                            // produces no node.
                            if ((e.ReturnStatus == PromptStatus.Error && e.Value == null)
                                || (e.ReturnStatus == PromptStatus.Keyword && (e.Value is string && (string)e.Value == "\n")))
                            {
                                // Ignore
                                break;
                            }
                            // A GetBasePointNode is used instead while the command named by
                            // GetBasePointNode.SylaLiaBasePoint is current.
                            if (Util.IsCurrentCommand(GetBasePointNode.SylaLiaBasePoint))
                            {
                                node = new GetBasePointNode(monitor, e);
                            }
                            else
                            {
                                node = new GetPointNode(monitor, e);
                            }
                        }
                        break;
                    case InputModes.eGetAngle:
                    case InputModes.eGetDistance:
                    case InputModes.eGetScaleFactor:
                    case InputModes.eGetCorner:
                    case InputModes.eGetOrientation:
                    case InputModes.eGetReal:
                    case InputModes.eGetDistRange:
                        // When the override is active, angle and distance-range prompts are
                        // skipped; the other modes in this group are still recorded.
                        if (Utils.IsOverrideActive()
                            && (e.Mode == InputModes.eGetAngle
                            || e.Mode == InputModes.eGetDistRange))
                        {
                            break;
                        }
                        node = new GetInputNode(monitor, e);
                        break;
                    case InputModes.eGetColor:
                        node = new GetColorNode(monitor, e);
                        break;
                    case InputModes.eGetString:
                    case InputModes.eGetKeyword:
                    case InputModes.eGetInteger:
                        // Any other status, such as Error, records nothing.
                        if (e.ReturnStatus == PromptStatus.Cancel
                            || e.ReturnStatus == PromptStatus.Keyword
                            || e.ReturnStatus == PromptStatus.None
                            || e.ReturnStatus == PromptStatus.OK)
                        {
                            node = new GetInputNode(monitor, e);
                        }
                        break;
                    default:
                        // An unlisted mode records nothing after the assertion.
                        Autodesk.AutoCAD.Internal.DebugUtil.Assert(false, "Unknown InputMode");
                        break;
                }
            }
            if (node != null)
            {
                RecordEventArgs args = new RecordEventArgs();
                args.Node = node;
                FireRecordItem(/*NOXLATE*/args);
            }
        }

        /// <summary>
        /// Opens a SelectObjectsNode for a new selection prompt; the current custom-keyword flag is
        /// saved with it and then cleared, so a nested prompt starts outside any keyword callback.
        /// </summary>
        void m_monitor_SelectWillStart(object sender, EventArgs e)
        {
            // No node is pushed or opened for this prompt.
            if (CommandLineMonitorServices.Instance().CommandActiveBits() == 0)
            {
                // the macro recorder should not have started from a previous command???
                return;
            }

            SelectObjectsNode node = new SelectObjectsNode();
            SSGetStackItem item = new SSGetStackItem(node, m_ssgetCustomActive);

            m_ssgetNodeStack.Push(item);
            m_ssgetCustomActive = false;

            RecordEventArgs args = new RecordEventArgs();
            args.Node = node;
            FireRecordStart(/*NOXLATE*/args);
        }

        /// <summary>
        /// Closes the innermost selection node and restores the custom-keyword flag saved with it;
        /// an empty stack means no node was opened, so nothing is done.
        /// </summary>
        void m_monitor_SelectEnded(object sender, GetInputEventArgs e)
        {
            if (m_ssgetNodeStack.Count == 0)
            {
                return;
            }
            SSGetStackItem item = m_ssgetNodeStack.Pop();

            SelectObjectsNode node = item.ssgetNode;
            m_ssgetCustomActive = item.ssgetCustomKeywordIsActive;

            node.UsedPickfirstAtRecordTime = m_monitor.CurrentSSGetConsumedPickfirst;
            node.SetInferredSelection(e.Value as ObjectIdCollection);
            RecordEventArgs args = new RecordEventArgs();
            args.Node = node;
            // Manual if it was already marked so, if the monitor saw manual input, during
            // reselection, or when nested under a MacroCommandNode.
            node.IsManual = node.IsManual || m_monitor.CurrentSSGetIsManual || Commands.IsReselectionActive || Util.FindParentNode<MacroCommandNode>(node) != null;
            // Valid when the selection gathered at least one object or was a single pick.
            node.RecordedValidSelection = m_monitor.CurrentSSGetCount > 0 || m_singlePickActive;
            node.SinglePick = m_singlePickActive;
            // Example: an automatic selection of 5 objects, with no pickfirst and no single pick,
            // counts as valid but still gets RemoveNode and is dropped.
            if (!node.IsManual && !node.UsedPickfirstAtRecordTime && !node.SinglePick)
            {
                // Ignore empty or automatic selection
                args.RemoveNode = true;
            }
            // Runs before the end event, while this selection node has not yet been ended.
            CreateEnterNode();
            FireRecordEnd(/*NOXLATE*/args);
            // Cleared so a later selection does not inherit this prompt's single-pick state.
            m_singlePickActive = false; // Reset this
        }

        /// <summary>
        /// Captures whether the prompt being finished was single-pick, for SelectEnded to read.
        /// </summary>
        void ed_PromptForSelectionEnding(object sender, PromptForSelectionEndingEventArgs e)
        {
            m_singlePickActive = ((e.Flags & SelectionFlags.SinglePick) != 0);
        }

        /// <summary>
        /// Records an Enter, a point node with status None, under the active node. It is recorded
        /// only when a last GetInputNode can be found from that node and it is not a cancel. A
        /// single-pick prompt whose active node already has children gets no Enter.
        /// </summary>
        private void CreateEnterNode()
        {
            INode node = Util.GetActiveNode();
            if (node == null)
                return;
            if (m_singlePickActive && node.Children.Count > 0)
            {
                // No need to create a node to cover ss prompt
                return;
            }
            GetInputNode lastNode = Util.FindLastRecordedNode<GetInputNode>(node);
            if (lastNode == null || lastNode.IsCancel)
                return;
            SelectObjectsPointNode pointNode = new SelectObjectsPointNode();
            pointNode.ReturnStatus = PromptStatus.None;
            RecordEventArgs args = new RecordEventArgs();
            args.Node = pointNode;
            FireRecordItem(/*NOXLATE*/args);
        }

        /// <summary>
        /// Records one selection operation as a mode node holding its points. Outside a pickfirst
        /// session, a standalone single-pick SelectObjectsNode wraps it when no selection prompt is
        /// open. During pickfirst, only crossing or cancelled operations are recorded.
        /// </summary>
        void m_monitor_SelectOperation(object sender, SelectOperationEventArgs e)
        {
            if (m_pickfirstNode == null)
            {
                if (e.SelectionMode == /*NOXLATE*/SelectionMode.Normal && (e.SelectionFlags & SelectFlags.Pickfirst) == 0)
                {
                    // ignore non-pickfirst normal mode selection operation
                    return;
                }
                SelectObjectsNode ssget = null;
                RecordEventArgs args = new RecordEventArgs();
                // With no selection prompt open, a manual, valid, single-pick selection node is
                // opened here and closed after the operation.
                if (m_ssgetNodeStack.Count == 0)
                {
                    ssget = new SelectObjectsNode();
                    ssget.UsedPickfirstAtRecordTime = false;
                    ssget.IsManual = true;
                    ssget.IsEntSel = false;
                    ssget.RecordedValidSelection = true;
                    ssget.SinglePick = true;
                    args.Node = ssget;
                    FireRecordStart(/*NOXLATE*/args);

                    // entsel storage
                    INode prevNode = Util.FindPreviousSibling(ssget);
                    // The earlier entsel node is removed directly from its parent's child list,
                    // not through RemoveNode.
                    if (prevNode is ISelectObjectsNode && ((SelectObjectsNode)prevNode).IsEntSel)
                    {
                        prevNode.Parent.Children.Remove(prevNode); // this command was entsel-only, no need to record this
                    }
                }

                SelectObjectsModeNode objSelNode = new SelectObjectsModeNode(m_monitor, e);
                args.Node = objSelNode;
                FireRecordStart(/*NOXLATE*/args);
                SelectObjectsPointNode ptNode = null;
                // Points 1 and 3 are skipped for window modes and for crossings with more than two
                // points; a four-point crossing records points 0 and 2, and a two-point window
                // records only point 0.
                for (int i = 0; i < e.Points.Count; i++)
                {
                    if (e.SelectionMode == SelectionMode.Crossing
                        && e.Points.Count > 2
                        && (i == 1 || i == 3)) // Dummy points
                        continue;
                    if ((e.SelectionMode == SelectionMode.Window
                        || e.SelectionMode == SelectionMode.WindowPolygon)
                        && (i == 1 || i == 3))
                        continue;
                    ptNode = new SelectObjectsPointNode(m_monitor, e.Points[i]);
                    args.Node = ptNode;
                    FireRecordItem(/*NOXLATE*/args);
                }

                // A group selection also records the group name as a string input after the
                // points.
                if (e.SelectionMode == SelectionMode.Group)
                {
                    GetInputNode groupNode = new GetInputNode(e.GroupName, InputModes.eGetString, PromptStatus.OK);
                    args.Node = groupNode;
                    FireRecordItem(args);
                }
                if (e.SelectionMode == SelectionMode.Last
                    || e.SelectionMode == SelectionMode.All
                    || e.SelectionMode == SelectionMode.Multiple)
                {
                    // Insert an Enter keystroke
                    CreateEnterNode();
                }
                // Set after the Enter decision above, so that decision used the earlier value.
                m_singlePickActive = ((e.SelectionFlags & SelectFlags.SinglePick) != 0);

                args.Node = objSelNode;
                FireRecordEnd(/*NOXLATE*/args);
                // The stack has not changed since the first check, so this closes exactly the
                // standalone node opened there.
                if (m_ssgetNodeStack.Count == 0)
                {
                    args.Node = ssget;
                    FireRecordEnd(/*NOXLATE*/args);
                }
            }
            else
            {
                // Inside a pickfirst session, any operation that is neither crossing nor cancelled
                // returns without a node.
                Autodesk.AutoCAD.Internal.DebugUtil.Assert(e.SelectionMode == SelectionMode.Crossing
                    || e.IsCancel);

                if (!e.IsCancel
                    && e.SelectionMode != SelectionMode.Crossing)
                {
                    return;
                }

                RecordEventArgs args = new RecordEventArgs();
                INode objSelNode = new SelectObjectsModeNode(m_monitor, e);
                args.Node = objSelNode;
                FireRecordStart(/*NOXLATE*/args);

                INode ptNode = null;
                for (int i = 0; i < e.Points.Count; i++)
                {
                    // Same point skip as for crossings above; window modes never reach this point.
                    if (e.SelectionMode == SelectionMode.Crossing
                        && e.Points.Count > 2
                        && (i == 1 || i == 3)) // Dummy points
                        continue;
                    ptNode = new SelectObjectsPointNode(m_monitor, e.Points[i]);
                    args.Node = ptNode;
                    FireRecordItem(/*NOXLATE*/args);
                }
                args.Node = objSelNode;
                FireRecordEnd(/*NOXLATE*/args);
            }
        }

        /// <summary>
        /// Opens a PickFirstNode and watches editor selection changes until PickfirstEnded.
        /// </summary>
        void m_monitor_PickfirstWillStart(object sender, EventArgs e)
        {
            PickFirstNode node = new PickFirstNode();
            m_gotPickFirst = false;
            RecordEventArgs args = new RecordEventArgs();
            args.Node = node;
            m_pickfirstNode = node;
            FireRecordStart(/*NOXLATE*/args);

            Editor ed = Util.curDoc().Editor;
            ed.SelectionAdded += ed_SelectionAdded;
            ed.SelectionRemoved += ed_SelectionRemoved;
        }

        void m_monitor_PickfirstEnded(object sender, EventArgs e)
        {
            // The implied selection at the end is stored as the inferred selection only when the
            // query returns OK.
            PromptSelectionResult psr = Util.curDoc().Editor.SelectImplied();
            if (psr.Status == PromptStatus.OK)
                m_pickfirstNode.SetInferredSelection(new ObjectIdCollection(psr.Value.GetObjectIds()));
            Editor ed = Util.curDoc().Editor;
            ed.SelectionAdded -= ed_SelectionAdded;
            ed.SelectionRemoved -= ed_SelectionRemoved;

            // m_gotPickFirst is reset when each pickfirst session starts, so it reflects only
            // this session.
            m_pickfirstNode.RecordedValidSelection = m_gotPickFirst;

            RecordEventArgs args = new RecordEventArgs();
            args.Node = m_pickfirstNode;
            // Cleared before the end event, so SelectOperation stops treating later operations as
            // pickfirst.
            m_pickfirstNode = null;
            FireRecordEnd(/*NOXLATE*/args);
        }

        void ed_SelectionAdded(object sender, SelectionAddedEventArgs e)
        {
            m_gotPickFirst = true;
        }

        void ed_SelectionRemoved(object sender, SelectionRemovedEventArgs e)
        {
            // Example: with 3 objects selected, removing all 3 gives false and removing 1 gives
            // true.
            m_gotPickFirst = e.Selection.Count - e.RemovedObjects.Count > 0;
        }

        /// <summary>
        /// Records the keyword and sets the flag, so GetInput records input normally during the
        /// callback.
        /// </summary>
        void m_monitor_BeginSSGetCustomKeywordCallback(object sender, InputStringEventArgs e)
        {
            m_ssgetCustomActive = true;
            RecordEventArgs args = new RecordEventArgs();
            args.Node = new GetInputNode(e.Value, InputModes.eGetKeyword, PromptStatus.Keyword);
            FireRecordItem(/*NOXLATE*/args);
        }

        void m_monitor_EndSSGetCustomKeywordCallback(object sender, InputStringEventArgs e)
        {
            m_ssgetCustomActive = false;
        }

        /// <summary>
        /// Opens a node for a distance or angle prompt, built from the monitor and the start event.
        /// </summary>
        void m_monitor_GetDistanceWillStart(object sender, GetInputEventArgs e)
        {
            RecordEventArgs args = new RecordEventArgs();
            m_getDistanceNode = new GetDistanceNode(m_monitor, e);
            args.Node = m_getDistanceNode;
            FireRecordStart(/*NOXLATE*/args);
        }

        /// <summary>
        /// Stores the final value in the open node, ends it and clears the field; relies on the
        /// start handler having run first.
        /// </summary>
        void m_monitor_GetDistanceEnded(object sender, GetInputEventArgs e)
        {
            m_getDistanceNode.Data = e.Value;
            RecordEventArgs args = new RecordEventArgs();
            args.Node = m_getDistanceNode;
            FireRecordEnd(/*NOXLATE*/args);
            m_getDistanceNode = null;
        }
    }
}

/*
 * Builds a tree of recorded macro nodes for one document by listening to the document's record
 * start, end and item events. m_nodesList works as a stack with the root node at the bottom: a
 * start event adds the node as a child of the top node and pushes it, and an end event pops it.
 * m_skipNodeCount tracks the depth of an ignored subtree, so every nested start and end inside it
 * is discarded, while property palette nodes bypass this filtering. DYNMODEKeeper negates the
 * DYNMODE system variable when a recorded command respects it, and writes the old value back when
 * recording stops, unless something else changed it in the meantime.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.MacroRecorder
{
    class Recorder : IRecorder
    {
        /// <summary>
        /// Saves and negates the DYNMODE system variable around a recorded command. Override
        /// captures the current value as the override value, writes its negation, and captures that
        /// negation as the playback value; Restore writes the captured value back. For example,
        /// with DYNMODE 3 the override value is 3, the variable becomes -3, and Restore sets it to
        /// 3 again.
        /// </summary>
        private class DYNMODEKeeper : SysvarState
        {
            [Flags] internal enum Status {
                  NotSet       = 0
                , NeedRestore  = 1
                , ChangeOverride = 2
                    , UnChangedNoRecording = NeedRestore | ChangeOverride
            };
                    
            Status m_Status;

            public DYNMODEKeeper() :  base("DYNMODE", Autodesk.AutoCAD.MacroRecorder.Util.GetNegativeDynmode(), false)
            {
                m_Status = Status.NotSet;
            }

            internal Status Flag { get { return m_Status; } set { m_Status = value; } }


            internal void CheckNeedRestore()
            {
                // If DYNMODE no longer equals the negated value that Override wrote, something
                // else has changed it. The flag then moves to ChangeOverride, and Restore will
                // leave the variable alone.
                if (m_Status == Status.NeedRestore && base.HasChanged(StateFlag.Current, StateFlag.Playback))
                {
                    m_Status = Status.ChangeOverride;
                }
            }

            internal void Override()
            {
                GetAt(StateFlag.Recording);
                // The captured value is unboxed as a short and negated before it is written.
                Set((object)(short)(-(short)m_overrideValue));
                // Capturing after the write gives CheckNeedRestore the negated value to compare
                // later readings against.
                GetAt(StateFlag.Playback);
                m_Status = Status.NeedRestore;
            }

            internal void Restore()
            {
                if (m_Status == Status.NeedRestore)
                {
                    SetAs(StateFlag.Recording);
                    m_Status = Status.NotSet;
                }
            }
        };

        private bool m_recording = false;
        private DocumentData m_docData;

        private List<INode> m_nodesList = new List<INode>();
        private INode m_rootNode;
        private bool m_pauseNextRecordedNode = false;
        private int m_skipNodeCount = 0;
        private Handle m_lastEntity;
        private DYNMODEKeeper m_DYNMODEKeeper;

        //----------------------------
        // events
        //----------------------------
        public event RecorderStateChangedEventHandler RecorderStateChanged;

        //----------------------------
        // construction
        //----------------------------
        internal Recorder(DocumentData docData)
        {
            m_docData = docData;
            m_rootNode = null;
            m_DYNMODEKeeper = new DYNMODEKeeper();
        }

        //----------------------------
        // event handlers
        //----------------------------
        protected virtual void FireRecorderStateChanged()
        {
            if ((RecorderStateChanged != null) && !(Commands.IsReselectionActive))
            {
                RecorderStateChanged(this, new EventArgs());
            }
        }

        //----------------------------
        // IRecorder methods
        //----------------------------
        public bool IsRecording
        {
            get
            {
                return m_recording;
            }
        }
        public Handle LastEntity
        {
            get
            {
                return m_lastEntity;
            }
        }
        /// <summary>
        /// Fresh delegates are created on every call. Removal still works because delegates compare
        /// equal when they share the same target and method.
        /// </summary>
        protected void SetupEventHandlers(bool add)
        {
            //work around for the CS0070: The event can only appear on left hand side of += or -= error
            var RecordStartExtMethod = new RecordEventHandler(esource_RecordStart);
            var RecordEndExtMethod = new RecordEventHandler(esource_RecordEnd);
            var RecordItemExtMethod = new RecordEventHandler(esource_RecordItem);

            if (add) 
            {
                m_docData.EventSourceManager.RecordStart += RecordStartExtMethod;
                m_docData.EventSourceManager.RecordEnd += RecordEndExtMethod;
                m_docData.EventSourceManager.RecordItem += RecordItemExtMethod;
            }
            else
            {
                m_docData.EventSourceManager.RecordStart -= RecordStartExtMethod;
                m_docData.EventSourceManager.RecordEnd -= RecordEndExtMethod;
                m_docData.EventSourceManager.RecordItem -= RecordItemExtMethod;
            }
        }

        public void StartRecording( INode rootNode )
        {
            m_rootNode = rootNode;

            try
            {
                // If starting fails, the root is cleared, so a later parameterless StartRecording
                // fails with No root node rather than reusing it.
                StartRecording();
            }
            catch (System.Exception error)
            {
                m_rootNode = null;
                throw error;
            }
        }
        public void StartRecording()
        {
            if ((RecorderServices.Instance().RecorderFlags & RecorderFlags.DisableRecording) > 0)
                throw new InvalidOperationException("Recording is disabled");

            // The skip count is reset before the state checks, even when those checks throw.
            m_skipNodeCount = 0;

            if (m_recording)
            {
                throw new InvalidOperationException("Already recording");
            }

            if (m_rootNode == null)
            {
                throw new NullReferenceException("No root node");
            }

            try
            {
                m_nodesList.Clear();
                // The root sits at the bottom of the stack, and RecordEnd never pops the last
                // remaining entry.
                m_nodesList.Add(m_rootNode);

                SetupEventHandlers(true);

                m_recording = true;
                // Remembers the drawing's last entity when recording starts; StopRecording resets
                // this to handle 0.
                m_lastEntity = Utils.EntLast().Handle;

                FireRecorderStateChanged();
            }
            catch (System.Exception error)
            {
                // Any failure during setup is undone through StopRecording, which unsubscribes the
                // handlers and clears state before the error is rethrown.
                this.StopRecording();
                throw error;
            }
        }
        public void StopRecording()
        {
            // DYNMODE is restored only if an override is still pending and nothing else has
            // changed the variable since.
            if (m_DYNMODEKeeper.Flag == DYNMODEKeeper.Status.NeedRestore)
                m_DYNMODEKeeper.Restore();

            SetupEventHandlers(false);

            m_nodesList.Clear();
            m_skipNodeCount = 0;
            m_pauseNextRecordedNode = false;
            m_recording = false;
            m_lastEntity = new Handle(0);

            FireRecorderStateChanged();
        }

        private bool IsCoreCommandNode(INode node)
        {
            ICommandNode cmdNode = node as ICommandNode;
            if (cmdNode == null)
                return false;

            // A command without a global name is never counted as a core command.
            return cmdNode.CommandNameGlobal.Length > 0 && Utils.IsCoreCommand(cmdNode.CommandNameGlobal);
        }

        private void esource_RecordStart(object sender, RecordEventArgs ea)
        {
            INode node = ea.Node;

            if (node == null)
                throw new ArgumentException("RecordEventArgs.Node");

            // A pending pause applies to the incoming node, or to the active node when that is an
            // object selection or distance prompt. The request is cleared only once a pausable
            // node takes it.
            if (PauseNextRecordedNode)
            {
                IPausable pausable = node as IPausable;
                INode activeNode = node;
                if (this.ActiveNode is ISelectObjectsNode || this.ActiveNode is IGetDistanceNode)
                {
                    pausable = this.ActiveNode as IPausable;
                    activeNode = this.ActiveNode;
                }
                if (pausable != null)
                {
                    pausable.Paused = true;

                    //We disable Playback pickfirst/Inferred nodes for this specific node.
                    //The recorder will record the next selectobjects set
                    ISelectObjectsNode selObjNode = activeNode as ISelectObjectsNode;
                    // Since the paused selection will be picked again by the user, the recorded
                    // pickfirst and inferred selection are switched off.
                    if (selObjNode != null)
                    {
                        selObjNode.UseInferredSelection = false;
                        selObjNode.UsePlaybackPickfirst = false;
                    }
                    PauseNextRecordedNode = false;
                }
            }

            // Property palette and inspector nodes are always recorded, bypassing every skip rule
            // below.
            if (!(IsCurrentNodeFromOPMChange(node)))
            {
                // Inside a skipped subtree, each nested start deepens the count. For example, a
                // skipped command sets it to 1 and its child raises it to 2; the matching end
                // events bring it back to 0.
                if (m_skipNodeCount > 0)
                {
                    m_skipNodeCount++;
                    return;
                }

                if (Utils.IsInCommandStack(CommandFlags.NoActionRecording))
                {
                    m_skipNodeCount++;
                    return;
                }

                // Commands running in a session context are skipped unless they are core commands
                // or belong to a session node. The session node can be the incoming node, the
                // active node or an ancestor of the active node.
                if (Utils.IsInCommandStack(CommandFlags.Session)
                    && !IsCoreCommandNode(node)
                    && !(ea.Node is ISessionNode)
                    && !(this.ActiveNode is ISessionNode)
                    && Util.FindParentNode<ISessionNode>(this.ActiveNode) == null
                    )
                {
                    m_skipNodeCount++;
                    return;
                }

                ExtendedCommandFlags commandFlags;

                // Command nodes carry their own flags; other nodes use the flags of the command in
                // progress.
                if (node is ICommandNode)
                    commandFlags = ((ICommandNode)node).ExtendedCommandFlags;
                else
                    commandFlags = CommandStateProvider.GetExtendedCommandFlags(Util.curDoc().CommandInProgress);

                short dynmode = (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("DYNMODE");

                // If the current command is DYNMODE sensitive; and the user is in a state where DYNMODE matters
                // query the user if they wish to allow this command to be recorded, essentially adding a DYNMODE value
                //  to the recording.
                if ( (commandFlags & ExtendedCommandFlags.RespectsDynmode) > 0 && dynmode > 0)
                {
                    TaskDialogUtil.CommandNotRecordedOnDYNMODEChoice choice =
                    RecorderServices.Instance().TaskDialogUtilities.CommandNotRecordedOnDYNMODE(true);

                    if (choice == TaskDialogUtil.CommandNotRecordedOnDYNMODEChoice.ContinueNoRecording)
                    {
                        // stop recording this command as DYNMOE has been detected.
                        m_skipNodeCount++;
                        return;
                    }

                    // Choosing to record negates DYNMODE, so it is no longer positive while this
                    // command is recorded.
                    m_DYNMODEKeeper.Override();
                }
            }

            // The node becomes a child of the current top node and then becomes the new top.
            AddNodeToTopItem(node);
            m_nodesList.Add(node);
        }

        private void esource_RecordEnd(object sender, RecordEventArgs ea)
        {
            // End events are swallowed while a skipped subtree is open, except for palette nodes,
            // which never raised the count.
            if ((m_skipNodeCount > 0) && !(IsCurrentNodeFromOPMChange(ea.Node)))
            {
                --m_skipNodeCount;
                return;
            }

            // With only the root left there is nothing to pop.
            if (m_nodesList.Count <= 1)
                return;

            // The rest runs only when the node was found and removed from the stack.
            if (Util.RemoveNodeFromList(m_nodesList, ea.Node))
            {
                // A RemoveNode request detaches the finished node from its parent, discarding it
                // from the tree.
                if (ea.RemoveNode && DebugUtil.Verify(ea.Node != null))
                {
                    INode childNode = ea.Node;
                    if (childNode.Parent != null)
                    {
                        childNode.Parent.Children.Remove(childNode);
                        DebugUtil.Assert(childNode.Parent == null);
                    }
                }
                else
                {
                    IGetInputNode evalNode = ea.Node as IGetInputNode;
                    // A visible prompt answered with Enter while a default existed records no
                    // value, so the user is asked whether to store the default instead.
                    if (evalNode != null && evalNode.Visible && evalNode.IsEnter && evalNode.DefaultValue != null)
                    {
                        CommandNode cmdNode = Util.FindParentNode<CommandNode>(evalNode);
                        if (DebugUtil.Verify(cmdNode != null))
                        {
                            TaskDialogUtil.ChooseValue result = RecorderServices.Instance().TaskDialogUtilities.ValueNotRecorded(
                                true, cmdNode.CommandNameDisplay, evalNode.Prompt, evalNode.DefaultValueDisplay);
                            if (result == TaskDialogUtil.ChooseValue.DefaultValue)
                            {
                                evalNode.ConvertToDefaultValueNode();
                            }
                        }
                    }
                }

                // After each completed node, a pending DYNMODE override is checked for changes
                // made elsewhere.
                if (m_DYNMODEKeeper.Flag == DYNMODEKeeper.Status.NeedRestore)
                    m_DYNMODEKeeper.CheckNeedRestore();
            }
        }

        private void esource_RecordItem(object sender, RecordEventArgs ea)
        {
            // An item event stands for a node with no children, so it is pushed and popped at
            // once.
            esource_RecordStart(sender, ea);
            esource_RecordEnd(sender, ea);
        }

        private void AddNodeToTopItem(INode node)
        {
            if (node == null)
                throw new NullReferenceException("null node parameter");

            // The top of the stack is the innermost node still open, and it becomes the new node's
            // parent.
            int index = m_nodesList.Count - 1;
            INode topNode = DebugUtil.Verify(index >= 0) ? m_nodesList[index] : null;

            topNode.Children.Add(node);
        }

        private bool IsCurrentNodeFromOPMChange(INode node)
        {
            // Check to see if the node being recorded was generated by IAcPpPropertyInspector.GetNodeFromCursorPos
            return (node is IPropertyPaletteNode) || (node is IPropertyInspectorNode);
        }

        //----------------------------
        // public properties
        //----------------------------
        public INode RootNode
        {
            get
            {
                return m_rootNode;
            }
        }

        public INode ActiveNode
        {
            get
            {
                // Returns null when not recording, since StopRecording empties the stack.
                if (m_nodesList.Count == 0)
                {
                    return null;
                }

                return m_nodesList[m_nodesList.Count - 1];
            }
        }

        public bool PauseNextRecordedNode
        {
            get
            {
                return m_pauseNextRecordedNode;
            }
            set
            {
                // Setting the flag, even to false, requires an active recording; StopRecording
                // clears it.
                if (!IsRecording)
                    throw new InvalidOperationException("PauseNextRecordedNode - Not currnetly recording");

                m_pauseNextRecordedNode = value;
            }
        }
    }
}

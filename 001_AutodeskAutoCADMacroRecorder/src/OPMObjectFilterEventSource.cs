/*
 * Records selection changes made through the property palette's object filter as nodes in the
 * macro tree. When the filter changes, the handler may open a property palette record, then closes
 * the most recent object filter record and opens a new one for the chosen entity type. PeekEvent
 * later closes these records when a batch of events holds none from PropertyInspectorEventSource,
 * and it prunes nodes that ended up with no children. Three stacks carry the open records and
 * nodes between calls. EnableLowLevelMonitor must run before any filter event can arrive, and
 * DisableLowLevelMonitor unsubscribes and empties all three stacks.
 */
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.Reactors;
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.MacroRecorder
{
    class OPMObjectFilterEventSource : EventSource
    {
        /// <summary>
        /// Macro Recorder treats changes to the current selection of object filter to be recorded by both
        /// PropertyInspectorEventSource and OPMObjectFilterEventSource.
        /// PropertyInspectorEventSource manages the relationship between the property palette and
        /// the property palette tab; OPMObjectFilterEventSource manages the selection changes. The hierarchical
        /// relationship must be arranged as:
        ///             property palette node -> object filter node(selection changes) -> record task and value
        /// </summary>
        OPMObjectFilterEventManager m_OPMObjectFilter;
        /// <summary>
        /// Filter nodes opened by the handler, kept so they can be removed later if nothing was
        /// recorded under them.
        /// </summary>
        Stack<OPMObjectFilterNode> m_objectFilterNodeStack = new Stack<OPMObjectFilterNode>();
        /// <summary>
        /// Open property palette records; pushed only when the active node is the macro root, so
        /// the palette node sits between the macro and the filter nodes.
        /// </summary>
        public Stack<RecordEventArgs> m_eaPropertyPalatte = new Stack<RecordEventArgs>();
        /// <summary>
        /// Open object filter records, pushed together with the node on m_objectFilterNodeStack.
        /// </summary>
        Stack<RecordEventArgs> m_ea = new Stack<RecordEventArgs>();
        public OPMObjectFilterEventSource():base()
        {
        }
        void m_OPMObjectFilter_objectFilterChanged(object sender, OPMObjectFilterEventArgs e)
        {
            if (!IsDesirableEvent())
                return;

            // The active node decides whether a palette node must be opened first.
            INode node = Util.GetActiveNode();
            DebugUtil.Assert(node != null);
            if (node == null)
                return;

            // At macro level a palette node is opened first so the filter node nests under it; it
            // stays open until PeekEvent ends it.
            if (node is IMacroNode)
            {
                RecordEventArgs ea = new RecordEventArgs();
                ea.Node = new PropertyPaletteNode();
                this.m_eaPropertyPalatte.Push(ea);
                this.FireRecordStart(ea); //client does not close it
            }
            // A second filter change arriving before PeekEvent closes the previous filter record
            // and drops its node if it is childless; non-recursive, so the palette parent stays
            // open.
            if (m_objectFilterNodeStack.Count != 0 &&  m_ea.Count >= 1)
            {
                FireRecordEnd(m_ea.Pop());
                this.RemoveNode(m_objectFilterNodeStack.Pop(), false);
            }

            RecordEventArgs eaAdd = new RecordEventArgs();
            // An empty CLSID opens no new filter node, so only the closing of the previous one
            // takes effect.
            if (e.EntityCLSID != System.Guid.Empty)
            {
                OPMObjectFilterNode ofnode = new OPMObjectFilterNode(e.EntityCLSID, e.EntityName);
                eaAdd.Node = ofnode;
                m_objectFilterNodeStack.Push(ofnode);
                m_ea.Push(eaAdd);
                this.FireRecordStart(eaAdd); //client does not close it
            }
        }

        public override PeekEventStatus PeekEvent(IList<EventData> events)
        {
            // index ends equal to events.Count only when no event in the batch came from
            // PropertyInspectorEventSource.
            int index = 0;
            //macro recorder does not supporte multiple selection features of the property inspector.
            foreach (EventData data in events)
            {
                PropertyInspectorEventSource source = data.Sender as PropertyInspectorEventSource;
                if (source != null)
                    break;
                ++index;
            }
            if (index == events.Count)
            {
                INode node = Util.GetActiveNode();
                // With the filter node still active, the filter record is closed before the
                // palette record, then the node is removed recursively so an emptied palette node
                // goes too.
                if (m_objectFilterNodeStack.Count != 0 && node is IOPMObjectFilterNode)
                {
                    if (m_ea.Count >= 1)
                    {
                        this.FireRecordEnd(m_ea.Pop());
                        DebugUtil.Assert(m_ea.Count == 0);
                    }
                    if (m_eaPropertyPalatte.Count >= 1)
                    {
                        this.FireRecordEnd(m_eaPropertyPalatte.Pop());
                        DebugUtil.Assert(m_eaPropertyPalatte.Count == 0);
                    }

                    this.RemoveNode(m_objectFilterNodeStack.Pop(), true);
                }
                else if (m_objectFilterNodeStack.Count == 0 && node is IPropertyPaletteNode &&
                    m_eaPropertyPalatte.Count >= 1)
                {
                    this.FireRecordEnd(m_eaPropertyPalatte.Pop());
                    DebugUtil.Assert(m_eaPropertyPalatte.Count == 0);
                }
            }
            return base.PeekEvent(events);
        }

        /// <summary>
        /// Removes a childless node whose parent is a palette or macro node. Example: an empty
        /// filter node under an empty palette node under the macro root; the recursive call removes
        /// the filter node, then the palette node, and stops at the macro node.
        /// </summary>
        void RemoveNode(INode node, bool bRecursive)
        {
            if (node is IMacroNode)
                return;
            if (node != null && node.Children.Count == 0)
            {
                INode parent = node.Parent;
                bool bFound = parent is IPropertyPaletteNode || parent is IMacroNode;
                DebugUtil.Assert(bFound);
                if (bFound == false)
                    return;
                if (parent != null && parent.Children.Count != 0)
                {
                    int index = parent.Children.IndexOf(node);
                    Util.print(LocalResources.REMOVE_OPM_NODE + "\n");
                    parent.Children.RemoveAt(index);
                }
                if (bRecursive)
                    this.RemoveNode(parent, bRecursive);
            }
        }
        public override void EnableLowLevelMonitor()
        {
            // The manager instance is fetched once and reused until DisableLowLevelMonitor clears
            // it.
            if (this.m_OPMObjectFilter == null)
                this.m_OPMObjectFilter = OPMObjectFilterEventManager.Instance();
            m_OPMObjectFilter.OPMObjectFilterChanged += new OPMObjectFilterEventHandler(m_OPMObjectFilter_objectFilterChanged);
        }

        public override void DisableLowLevelMonitor()
        {
            if (m_OPMObjectFilter == null)
                return;
            m_OPMObjectFilter.OPMObjectFilterChanged -= new OPMObjectFilterEventHandler(m_OPMObjectFilter_objectFilterChanged);
            // Clearing the reference makes the next EnableLowLevelMonitor fetch the manager again.
            m_OPMObjectFilter = null;

            // Records still open here are dropped without FireRecordEnd.
            this.m_objectFilterNodeStack.Clear();
            DebugUtil.Assert(m_ea.Count == 0);
            if (m_ea.Count != 0)
                this.m_ea.Clear();
            DebugUtil.Assert(m_eaPropertyPalatte.Count == 0);
            if (this.m_eaPropertyPalatte.Count != 0)
                this.m_eaPropertyPalatte.Clear();
        }
    }
}

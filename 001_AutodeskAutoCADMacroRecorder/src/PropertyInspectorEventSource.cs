/*
 * Records property values set in the property inspector while the monitors are on. When the active
 * node is a macro, a change first opens a property palette node; each change is then recorded as
 * an item, which lands under that palette node. PeekEvent ends the open palette node as soon as an
 * event from another source passes through the manager. Disabling unsubscribes, drops the
 * inspector and forgets any open palette node.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Internal.Reactors;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// Records a property set in the property palette. Outside a palette node it opens one, and
    /// closes it again when an event of another source arrives.
    /// </summary>
    class PropertyInspectorEventSource : EventSource
    {
        PropertyInspectorEventManager m_inspector;
        RecordEventArgs m_paletteArgs;

        public override void EnableLowLevelMonitor()
        {
            if (m_inspector == null)
                m_inspector = PropertyInspectorEventManager.Instance();
            m_inspector.PropertyValueChanged += m_inspector_PropertyValueChanged;
        }

        public override void DisableLowLevelMonitor()
        {
            if (m_inspector == null)
                return;
            m_inspector.PropertyValueChanged -= m_inspector_PropertyValueChanged;
            m_inspector = null;
            m_paletteArgs = null;
        }

        void m_inspector_PropertyValueChanged(object sender, PropertyInspectorEventArgs e)
        {
            if (!IsDesirableEvent())
                return;
            // While a palette node is open it is the active node, so later changes go under it
            // instead of opening another.
            if (Util.GetActiveNode() is IMacroNode)
            {
                m_paletteArgs = new RecordEventArgs();
                m_paletteArgs.Node = new PropertyPaletteNode();
                FireRecordStart(m_paletteArgs);
            }
            RecordEventArgs args = new RecordEventArgs();
            args.Node = new PropertyInspectorNode(e.Host, e.Value, e.Mode);
            FireRecordItem(args);
        }

        public override PeekEventStatus PeekEvent(IList<EventData> events)
        {
            // The object-filter source's events and this source's own items keep the palette node
            // open.
            if (m_paletteArgs != null && events.Count > 0 && events[0].Sender != this
                && !(events[0].Sender is OPMObjectFilterEventSource))
            {
                RecordEventArgs args = m_paletteArgs;
                // Cleared before firing, because FireRecordEnd comes back through Dispatch and
                // this PeekEvent again; a set field would end the node twice.
                m_paletteArgs = null;
                FireRecordEnd(args);
            }
            return base.PeekEvent(events);
        }
    }
}

/*
 * Builds the event sources of one document and relays their start, end and item events to whoever
 * subscribes to this manager. Each add or remove on the three events calls UpdateMonitors, which
 * turns every source's host monitor on when the first handler arrives and off when the last one
 * leaves, but only once Initialize has created the sources. Before a relayed event reaches its
 * handler, every source sees it through PeekEvent, so a source can close a node it holds open.
 * Uninitialize turns the monitors off, detaches the relays and empties the list, so a later
 * Initialize builds a fresh set.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.MacroRecorder
{
    public interface IEventSourceManager
    {
        event RecordEventHandler RecordStart;
        event RecordEventHandler RecordEnd;
        event RecordEventHandler RecordItem;

        void Initialize();
        void Uninitialize();
    }

    /// <summary>
    /// Makes the event sources of one document and passes their events on to the recorder. The
    /// sources listen to the host only while the recorder listens to this manager.
    /// </summary>
    class EventSourceManager : IEventSourceManager
    {
        readonly DocumentData m_docData;
        readonly List<EventSource> m_sources = new List<EventSource>();
        RecordEventHandler m_recordStart;
        RecordEventHandler m_recordEnd;
        RecordEventHandler m_recordItem;
        /// <summary>
        /// True while the sources' monitors are on; it keeps UpdateMonitors from subscribing the
        /// sources to the host a second time.
        /// </summary>
        bool m_enabled;

        public EventSourceManager(DocumentData docData)
        {
            m_docData = docData;
        }

        public event RecordEventHandler RecordStart
        {
            // A second handler leaves the monitors as they are, because listened is already equal
            // to m_enabled.
            add { m_recordStart += value; UpdateMonitors(); }
            remove { m_recordStart -= value; UpdateMonitors(); }
        }

        public event RecordEventHandler RecordEnd
        {
            add { m_recordEnd += value; UpdateMonitors(); }
            remove { m_recordEnd -= value; UpdateMonitors(); }
        }

        public event RecordEventHandler RecordItem
        {
            add { m_recordItem += value; UpdateMonitors(); }
            remove { m_recordItem -= value; UpdateMonitors(); }
        }

        public void Initialize()
        {
            // A second call would add a second set of sources, and each host event would then be
            // recorded twice.
            if (m_sources.Count > 0)
                return;
            m_sources.Add(new CommandEventSource());
            m_sources.Add(new CommandLineInputEventSource());
            m_sources.Add(new SysvarEventSource());
            m_sources.Add(new LayoutEventSource());
            m_sources.Add(new UcsEventSource());
            m_sources.Add(new ViewChangeEventSource());
            m_sources.Add(new PointFilterEventSource());
            m_sources.Add(new InPlaceEditEventSource());
            m_sources.Add(new OPMObjectFilterEventSource());
            m_sources.Add(new PropertyInspectorEventSource());
            m_sources.Add(new ToolPaletteItemEventSource());
            foreach (EventSource source in m_sources)
            {
                // The document must be set before any monitor is enabled, because
                // EnableLowLevelMonitor subscribes to events of m_doc.
                source.m_doc = m_docData.Doc;
                source.RecordStart += Source_RecordStart;
                source.RecordEnd += Source_RecordEnd;
                source.RecordItem += Source_RecordItem;
            }
            // A handler added before Initialize found no sources and changed nothing; this call
            // turns the monitors on for it now.
            UpdateMonitors();
        }

        public void Uninitialize()
        {
            if (m_enabled)
                SetMonitors(false);
            foreach (EventSource source in m_sources)
            {
                source.RecordStart -= Source_RecordStart;
                source.RecordEnd -= Source_RecordEnd;
                source.RecordItem -= Source_RecordItem;
            }
            m_sources.Clear();
        }

        void UpdateMonitors()
        {
            bool listened = m_recordStart != null || m_recordEnd != null || m_recordItem != null;
            // Example: when the recorder removes its last handler, listened is false while
            // m_enabled is true, so every monitor goes off; with no sources yet, nothing happens
            // and m_enabled stays false.
            if (listened != m_enabled && m_sources.Count > 0)
                SetMonitors(listened);
        }

        void SetMonitors(bool enable)
        {
            m_enabled = enable;
            foreach (EventSource source in m_sources)
            {
                if (enable)
                    source.EnableLowLevelMonitor();
                else
                    source.DisableLowLevelMonitor();
            }
        }

        /// <summary>
        /// Every source peeks at the event before the recorder gets it.
        /// </summary>
        void Dispatch(RecordEventHandler handler, object sender, RecordEventArgs args, RecordEventType type)
        {
            List<EventData> events = new List<EventData>();
            events.Add(new EventData(sender, args, type));
            // Iterates a copy of the list. A peek may fire events of its own, which pass through
            // Dispatch and reach their handler before the event being peeked.
            foreach (EventSource source in m_sources.ToArray())
                source.PeekEvent(events);
            if (handler != null)
                handler(sender, args);
        }

        void Source_RecordStart(object sender, RecordEventArgs args)
        {
            Dispatch(m_recordStart, sender, args, RecordEventType.EventStart);
        }

        void Source_RecordEnd(object sender, RecordEventArgs args)
        {
            Dispatch(m_recordEnd, sender, args, RecordEventType.EventEnd);
        }

        void Source_RecordItem(object sender, RecordEventArgs args)
        {
            Dispatch(m_recordItem, sender, args, RecordEventType.EventItem);
        }
    }
}

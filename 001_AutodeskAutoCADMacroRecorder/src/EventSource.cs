using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// What a source sends the recorder: the node, and at its end whether to drop it again.
    /// </summary>
    public class RecordEventArgs : EventArgs
    {
        public INode Node;
        public bool RemoveNode;
    }

    /// <summary>
    /// One event on its way from a source to the recorder.
    /// </summary>
    public class EventData
    {
        public EventData(object sender, RecordEventArgs args, RecordEventType type)
        {
            Sender = sender;
            Args = args;
            Type = type;
        }

        public object Sender { get; private set; }
        public RecordEventArgs Args { get; private set; }
        public RecordEventType Type { get; private set; }
    }

    /// <summary>
    /// A selection prompt that is open, with the custom-keyword state it interrupted.
    /// </summary>
    class SSGetStackItem
    {
        public SelectObjectsNode ssgetNode;
        public bool ssgetCustomKeywordIsActive;

        public SSGetStackItem(SelectObjectsNode node, bool customKeywordIsActive)
        {
            ssgetNode = node;
            ssgetCustomKeywordIsActive = customKeywordIsActive;
        }
    }

    /// <summary>
    /// Base of the sources that turn the host's events of one document into recorded nodes.
    /// The low-level monitor is on only while the document records.
    /// </summary>
    public abstract class EventSource
    {
        protected internal Document m_doc;

        /// <summary>
        /// A tool palette pick made outside a macro node waits here for the next event.
        /// </summary>
        protected static bool m_delayedEvents;
        protected static ToolPaletteItemNode m_delayedToolPaletteNode;

        public event RecordEventHandler RecordStart;
        public event RecordEventHandler RecordEnd;
        public event RecordEventHandler RecordItem;

        public abstract void EnableLowLevelMonitor();
        public abstract void DisableLowLevelMonitor();

        /// <summary>
        /// Sees each event before the recorder gets it.
        /// </summary>
        public virtual PeekEventStatus PeekEvent(IList<EventData> events)
        {
            return PeekEventStatus.Continue;
        }

        protected void FireRecordStart(RecordEventArgs args)
        {
            if (RecordStart != null)
                RecordStart(this, args);
        }

        protected void FireRecordEnd(RecordEventArgs args)
        {
            if (RecordEnd != null)
                RecordEnd(this, args);
        }

        protected void FireRecordItem(RecordEventArgs args)
        {
            if (RecordItem != null)
                RecordItem(this, args);
        }

        /// <summary>
        /// True while this source's document records. A tool palette pick that waited for the
        /// next event is recorded first.
        /// </summary>
        protected bool IsDesirableEvent()
        {
            IDocumentData data = RecorderServices.Instance().GetDocumentData();
            if (data == null || data.Doc != m_doc || !data.MacroRecorder.IsRecording)
                return false;
            if (m_delayedEvents)
            {
                m_delayedEvents = false;
                RecordEventArgs args = new RecordEventArgs();
                args.Node = m_delayedToolPaletteNode;
                m_delayedToolPaletteNode = null;
                if (args.Node != null)
                    FireRecordItem(args);
            }
            return true;
        }
    }
}

/*
 * Holds the recorder's per-document state: the document, the services object, a lazily created
 * event source manager and recorder, and the macro currently playing back. Creating an instance
 * initializes the event source manager and subscribes to the recorder's state changes, which are
 * forwarded to the services object. cleanup undoes these steps in reverse.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;

namespace Autodesk.AutoCAD.MacroRecorder
{
    public class DocumentData : IDocumentData
    {
        RecorderServices m_services;
        IEventSourceManager m_eventSourceManager;
        Recorder m_macroRecorder;
        Document m_doc;
        //
        // This is the macro that is currently playing back
        //
        IMacroNode m_playbackMacro;

        internal DocumentData(RecorderServices services, Document doc)
        {
            m_services = services;
            m_doc = doc;
            // Reading the property creates the manager on first use, so it exists before
            // Initialize is called.
            EventSourceManager.Initialize();
            // Reading MacroRecorder here creates the Recorder, so m_macroRecorder is set before
            // cleanup uses it directly.
            MacroRecorder.RecorderStateChanged += new
                RecorderStateChangedEventHandler(MacroRecorder_RecorderStateChanged);
        }

        internal void cleanup()
        {
            // The handler is removed before m_services is cleared, so a later state change does
            // not reach a null services object.
            MacroRecorder.RecorderStateChanged -= new
                RecorderStateChangedEventHandler(MacroRecorder_RecorderStateChanged);
            m_macroRecorder.StopRecording();
            EventSourceManager.Uninitialize();
            m_services = null;
        }

        void MacroRecorder_RecorderStateChanged(object senderRecorder, EventArgs ea)
        {
            // The recorder that raised the event is passed on as the sender.
            m_services.FireRecorderStateChanged(senderRecorder);
        }

        public Document Doc
        {
            get
            {
                return m_doc;
            }
        }

        /// <summary>
        /// Internal setter only; outside the assembly the playback macro can only be read through
        /// PlaybackMacro.
        /// </summary>
        internal IMacroNode PlaybackMacroInternal
        {
            set
            {
                m_playbackMacro = value;
            }
        }
        
        public IEventSourceManager EventSourceManager
        {
            get
            {
                if (m_eventSourceManager == null)
                {
                    m_eventSourceManager = new EventSourceManager(this);
                }
                return m_eventSourceManager;
            }
        }

        public IRecorder MacroRecorder
        {
            get
            {
                if (m_macroRecorder == null)
                {
                    m_macroRecorder = new Recorder(this);
                }
                return m_macroRecorder;
            }
        }

        public bool Enabled
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public IMacroNode PlaybackMacro
        {
            get
            {
                return m_playbackMacro;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// The one recorder services object of the session. Made on first use, it harvests the macro
    /// folders so that every saved macro is a command.
    /// </summary>
    public class RecorderServices : IRecorderServices
    {
        static RecorderServices s_instance;

        readonly MacroManager m_macros;
        readonly Dictionary<Document, DocumentData> m_documents = new Dictionary<Document, DocumentData>();
        readonly TaskDialogUtil m_taskDialogUtil = new TaskDialogUtil();
        RecorderFlags m_flags = RecorderFlags.EnableAll;

        public event RecorderStateChangedEventHandler RecorderStateChanged;
        public event RecorderFlagsChangedEventHandler RecorderFlagsChanged;
        public event NodeModifiedEventHandler NodeModified;

        RecorderServices()
        {
            m_macros = new MacroManager(this);
        }

        public static RecorderServices Instance()
        {
            if (s_instance == null)
            {
                s_instance = new RecorderServices();
                s_instance.m_macros.HarvestMacros(MacroManager.MacroSearchFlag.eFromSearchPaths);
            }
            return s_instance;
        }

        public IMacroManager Macros
        {
            get { return m_macros; }
        }

        public RecorderFlags RecorderFlags
        {
            get { return m_flags; }
            set
            {
                m_flags = value;
                if (RecorderFlagsChanged != null)
                    RecorderFlagsChanged(this, EventArgs.Empty);
            }
        }

        internal TaskDialogUtil TaskDialogUtilities
        {
            get { return m_taskDialogUtil; }
        }

        /// <summary>
        /// The data of the active document, made the first time it is asked for.
        /// </summary>
        public IDocumentData GetDocumentData()
        {
            Document doc = Util.curDoc();
            if (doc == null)
                return null;
            DocumentData data;
            if (!m_documents.TryGetValue(doc, out data))
            {
                data = new DocumentData(this, doc);
                m_documents[doc] = data;
            }
            return data;
        }

        internal void FireRecorderStateChanged(object senderRecorder)
        {
            if (RecorderStateChanged != null)
                RecorderStateChanged(senderRecorder, EventArgs.Empty);
        }

        internal void FireNodeModified(object sender, NodeModifiedEventArgs ea)
        {
            if (NodeModified != null)
                NodeModified(sender, ea);
        }

        /// <summary>
        /// Reports a playback error and returns what the user chose: Continue to skip the step,
        /// Interact to give the input by hand, Cancel to stop the macro.
        /// </summary>
        internal InvokeStatus HandleError(IErrorHandler error, bool bFromOPM)
        {
            return m_taskDialogUtil.PlaybackError(error);
        }
    }
}

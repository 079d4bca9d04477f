/*
 * Declares how the recorder's parts reach each other: session services, the data kept per
 * document, the recorder of a document and the manager of saved macros. It also defines the
 * arguments and delegates for changes to the macro collection and the recently used list. The
 * event sources reach these through RecorderServices.Instance(), comparing the document data's Doc
 * with their own and checking IsRecording before they record anything.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// The recorder services of the session: the macros and each document's recorder.
    /// </summary>
    public interface IRecorderServices
    {
        event RecorderStateChangedEventHandler RecorderStateChanged;
        event RecorderFlagsChangedEventHandler RecorderFlagsChanged;
        event NodeModifiedEventHandler NodeModified;

        IMacroManager Macros { get; }
        RecorderFlags RecorderFlags { get; set; }
        /// <summary>
        /// A null result means no document data, and the event sources then record nothing.
        /// </summary>
        IDocumentData GetDocumentData();
    }

    /// <summary>
    /// What the recorder keeps for one document.
    /// </summary>
    public interface IDocumentData
    {
        Document Doc { get; }
        IEventSourceManager EventSourceManager { get; }
        IRecorder MacroRecorder { get; }
        bool Enabled { get; set; }
        IMacroNode PlaybackMacro { get; }
    }

    /// <summary>
    /// Records the document's events as nodes under a root node.
    /// </summary>
    public interface IRecorder
    {
        event RecorderStateChangedEventHandler RecorderStateChanged;

        bool IsRecording { get; }
        Handle LastEntity { get; }
        INode RootNode { get; }
        INode ActiveNode { get; }
        bool PauseNextRecordedNode { get; set; }
        void StartRecording(INode rootNode);
        void StartRecording();
        void StopRecording();
    }

    /// <summary>
    /// The saved macros: each one is a file in the macro folders and a command that plays it.
    /// </summary>
    public interface IMacroManager
    {
        event MacroNameCollectionEventHandler MacroCollectionModified;
        event MacroMRUListEventHandler MacroMRUListModified;

        IList<string> MacroNames { get; }
        IList<string> MRUList { get; }
        IMacroNode GetMacro(string name, bool bCreateIfNotFound);
        MacroProxy GetProxy(string key);
        IMacroNode LoadMacro(string filename);
        bool SaveMacro(IMacroNode macro, SaveMacroFlag saveFlag);
        void SaveMacroAs(string filename, IMacroNode macro);
        MacroNameStatus ValidateMacroName(string name);
        IMacroNode CreateNewMacro();
        void RemoveMacro(string name, bool deleteFile);
        /// <summary>
        /// CommandEventSource uses this to record a starting command whose name is a saved macro as
        /// a nested macro node.
        /// </summary>
        bool HasMacro(string name);
        IMacroNode CloneMacro(IMacroNode macro);
        IMacroNode CopyMacro(IMacroNode macro);
        void AddToMRUList(string macro);
    }

    /// <summary>
    /// The results ValidateMacroName can give for a proposed macro name.
    /// </summary>
    public enum MacroNameStatus
    {
        OK,
        Empty,
        NameTooLong,
        InvalidCharacters,
        ProtectedCommandName,
        MacroNameInUse,
        InRecording,
        InPlayback,
        OSReserved,
        OSFileNotAccessible
    }

    /// <summary>
    /// Sent with MacroCollectionModified; the proxy is the one whose Name MacroNode.Name reports as
    /// the macro's name.
    /// </summary>
    public class MacroProxyModifiedEventArgs : EventArgs
    {
        public enum EventId
        {
            Added,
            Removed,
            Refresh
        }

        public MacroProxyModifiedEventArgs(MacroProxy proxy, EventId id)
        {
            Proxy = proxy;
            Id = id;
        }

        public MacroProxy Proxy { get; private set; }
        public EventId Id { get; private set; }
    }

    /// <summary>
    /// Sent with MacroMRUListModified; it names the one macro that was added, removed or moved in
    /// the list.
    /// </summary>
    public class MacroMRUListEventArgs : EventArgs
    {
        public enum EventId
        {
            Added,
            Removed,
            ReIndexed
        }

        public MacroMRUListEventArgs(string macroName, EventId id)
        {
            MacroName = macroName;
            Id = id;
        }

        public string MacroName { get; private set; }
        public EventId Id { get; private set; }
    }

    public delegate void MacroNameCollectionEventHandler(object macroMgr, MacroProxyModifiedEventArgs ea);

    public delegate void MacroMRUListEventHandler(object macroMgr, MacroMRUListEventArgs ea);
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

using InteropAcad = AutoCAD;

using Autodesk.AutoCAD.MacroRecorder;

namespace Autodesk.AutoCAD.MacroRecorder
{
    public class MacroProxy : IDisposable
    {
        private const string m_verPrefix = "ACTM_VER_";
        private const string m_verNum = "0001"; // current version

        #region Constructor and Destructor

        public MacroProxy(IMacroNode macro, bool bForRecording)
        {
            if (macro == null)
            {
                throw new ArgumentNullException("Invalid Macro");
            }

            // Recorded macros start with a generated default file path; nothing is written until
            // Save is called.
            m_file = new FileInfo(MacroManager.GetDefaultSavePath(
                Manager.GenerateDefaultMacroName()));

            m_status = (bForRecording ?
                MacroProxy.StatusFlag.eRecording :
                MacroProxy.StatusFlag.eLoaded);
            m_source = SourceFlag.kFromMacro;
            m_macroNode = macro;
        }

        public MacroProxy(FileInfo file)
        {
            m_file = file;
            m_status = MacroProxy.StatusFlag.eCreated;
            m_source = SourceFlag.kFromFile;
            m_macroNode = null;
        }

        /// <summary>
        /// Only the command registration is released; the macro file is not touched.
        /// </summary>
        public void Dispose()
        {
            MacroManager.UnRegisterMacroAsCommand(Name);
        }

        private MacroManager Manager
        {
            get
            {
                MacroManager manager = RecorderServices.Instance().Macros as MacroManager;

                return manager;
            }
        }

        #endregion Constructor and Destructor

        #region Execution

        // Called to indicate that playback has started
        public void StartPlayback()
        {
            // A macro that is still recording or only created cannot enter playback; the call is
            // ignored and the counter is left unchanged.
            if (Status != MacroProxy.StatusFlag.eLoaded &&
                Status != MacroProxy.StatusFlag.ePlayback)
            {
                return;
            }

            // Playback may nest, so a counter is kept: two StartPlayback calls need two
            // StopPlayback calls before the status returns to eLoaded.
            m_playbackCount++;
            Status = MacroProxy.StatusFlag.ePlayback;
        }

        // Called to indicate that playback has ended
        public void StopPlayback()
        {
            if (Status != MacroProxy.StatusFlag.ePlayback)
            {
                return;
            }

            m_playbackCount--;
            if (m_playbackCount == 0)
            {
                Status = MacroProxy.StatusFlag.eLoaded;
            }
        }

        #endregion Execution

        #region Path Support
        
        public MacroNameStatus ValidateMacroName(string name)
        {
            MacroNameStatus status = Manager.ValidateMacroName(name);
            if (status != MacroNameStatus.OK)
            {
                return status;
            }
            
            //Check for other problems.

            // same path?
            string dir = Path.GetDirectoryName(m_file.FullName);
            FileInfo fileInfo = new FileInfo(Path.Combine(dir, name + MacroManager.MacroFileExt));

            // Directory is null for a root path, which is treated as an OS-reserved location.
            if (fileInfo.Directory == null)
            {
                return MacroNameStatus.OSReserved;
            }

            if (!fileInfo.Directory.Exists)
            {
                return MacroNameStatus.OSFileNotAccessible;
            }

            // Allow "renaming" a macro to itself in a different case
            if (String.Compare(Name, name, true) != 0)
            {
                // Check if a readonly file with that name exists that is not a macro in memory
                if (!Manager.HasMacro(name) && fileInfo.Exists && fileInfo.IsReadOnly)
                {
                    return MacroNameStatus.OSFileNotAccessible;
                }
            }

            // Name is valid, return Ok
            return MacroNameStatus.OK;
        }

        // Returns the name of the macro, which is the file name without the extension
        public String Name
        {
            get
            {
                return GetBaseName(m_file);
            }
            internal set
            {
                if (!DebugUtil.Verify(value != null && !String.IsNullOrEmpty(value)))
                {
                    return;
                }

                string name = Name;

                // The comparison ignores case, so changing only the letter case counts as no
                // change and the file keeps its name.
                if (0 == String.Compare(name, value, true))
                {
                    // No change
                    return;
                }
                else if (MacroNameStatus.OK != Manager.ValidateMacroName(value))
                {
                    throw new ArgumentException("Invalid Macro Name.", "Name");
                }
                else
                {
                    // Save the old info
                    string dir = m_file.DirectoryName;
                    FileInfo newFileInfo = new FileInfo(Path.Combine(dir, value + MacroManager.MacroFileExt));

                    // If a file exists, but not readOnly
                    if (m_file.Exists && !m_file.IsReadOnly)
                    {
                        DeleteFile(m_file.FullName, true);
                    }

                    if (name != null)
                    {
                        // Unregister the command for the old macro
                        MacroManager.UnRegisterMacroAsCommand(name);
                    }

                    // Now store the new info
                    m_file = newFileInfo;
                    // The manager is re-indexed after m_file changes, since the proxy is keyed by
                    // its name.
                    Manager.ReAddProxy(this);

                    // The recording macro is not registered as a command until it is stopped.
                    if (m_status != StatusFlag.eRecording)
                    {
                        MacroManager.RegisterMacroAsCommand(value);
                    }

                    MacroProxyModifiedEventArgs e =
                        new MacroProxyModifiedEventArgs(this, MacroProxyModifiedEventArgs.EventId.Refresh);
                    Manager.FireMacroCollectionModified(Manager, e);
                }
            }
        }

        public static string GetBaseName(FileInfo info)
        {
            // Cuts at the first dot, so "a.b.act" gives "a"; a name with no dot makes IndexOf
            // return -1 and Substring throw.
            return info.Name.Substring(0, info.Name.IndexOf('.'));
        }

        // Content
        public IMacroNode Macro
        {
            get
            {
                return m_macroNode;
            }
            set
            {
                // Content cannot be replaced while a playback is running.
                if (!DebugUtil.Verify(Status != StatusFlag.ePlayback))
                {
                    return;
                }

                // Force a clone when we setting a recorded macro.
                if (value != m_macroNode)
                {
                    m_macroNode = Manager.CopyMacro(value);
                }
            }
        }
        
        // File Name
        public string PathName
        {
            get
            {
                DebugUtil.Assert(String.IsNullOrEmpty(m_file.FullName) == false);
                return m_file.FullName;
            }
            set
            {
                m_file = new FileInfo(value);
            }
        }

        // Macro File Properties

        // (readOnly)
        public bool ReadOnly
        {
            get
            {
                return m_bReadOnly;
            }
        }
        // (readOnly)
        // An enumeration that describes whether the macro is from a
        // file or the recorded macro maintained in memory.
        public SourceFlag Source
        {
            get
            {
                return m_source;
            }
        }

        // (readOnly)
        // An enumeration that describes macro's current status in AutoCAD
        public StatusFlag Status
        {
            get
            {
                return m_status;
            }
            // Setting the status is what turns a finished recording into a command: the eRecording
            // to eLoaded transition registers it and fires the Added event, and no other
            // transition does.
            private set
            {
                StatusFlag prevState = m_status;
                m_status = value;

                // If previous status is eRecording and current status is eLoaded,
                // then just recorded macro is stopped.
                if (prevState == MacroProxy.StatusFlag.eRecording &&
                    value == MacroProxy.StatusFlag.eLoaded)
                {
                    // Since we're not registering command for the Macro while
                    // it's recording.
                    MacroManager.RegisterMacroAsCommand(Name);

                    MacroProxyModifiedEventArgs e =
                        new MacroProxyModifiedEventArgs(this, MacroProxyModifiedEventArgs.EventId.Added);
                    Manager.FireMacroCollectionModified(Manager, e);
                }
            }
        }       
        
        // Serialization

        internal bool Save(SaveMacroFlag saveFlag)
        {
            return SaveToFile(PathName, saveFlag);
        }

        // Save as .act file
        internal bool SaveToFile(string fileName, SaveMacroFlag saveFlag)
        {
            if (!TrySaveFile(fileName, saveFlag))
            {
                return false;
            }

            PathName = fileName;
            // Saving a recording moves it to eLoaded, which through the Status setter registers
            // the command and announces the new macro.
            Status = MacroProxy.StatusFlag.eLoaded;
            return true;
        }

        private bool ValidateFile(string fileName, SaveMacroFlag saveFlag)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            string error = "";

            if (fileInfo.Directory == null)
            {
                error = String.Format(LocalResources.ERROR_FILE_OSRESERVED, fileInfo.Name);
                RecorderServices.Instance().TaskDialogUtilities.Error(true, error);
                return false;
            }

            if (!fileInfo.Directory.Exists)
            {
                // For an Edit save a missing folder turns the macro into an in-memory one by
                // setting the read-only flag, which also blocks later saves and deletes.
                if (saveFlag == SaveMacroFlag.Edit)
                {
                    // Convert to in-memory.
                    error = String.Format(LocalResources.ERROR_EDIT_IN_MEMORY, fileInfo.FullName);
                    m_bReadOnly = true;
                }
                else
                {
                    // if the directory does not exits, the file just can't be placed there.
                    error = String.Format(LocalResources.ERROR_FOLDER_ACCESS_DENIED, fileInfo.FullName);
                }
                RecorderServices.Instance().TaskDialogUtilities.Error(true, error);
                return false;
            }

            // A file with that name exists
            if (fileInfo.Exists)
            {
                // Ask user if s/he wants to overwrite it
                if (saveFlag == SaveMacroFlag.Create)
                {
                    RecorderServices.Instance().TaskDialogUtilities.FileNameAlreadyExists(true, null, fileInfo.Name, fileInfo.FullName);
                    return false;
                }

                // If the the file to be overwritten is readonly, show error and bail
                else if ((fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) ==
                    System.IO.FileAttributes.ReadOnly)
                {
                    // If it's in memory, just bail
                    if (saveFlag == SaveMacroFlag.Edit)
                    {
                        error = String.Format(LocalResources.ERROR_EDIT_IN_MEMORY, fileInfo.FullName);
                        m_bReadOnly = true;
                    }
                    else
                    {
                        error = String.Format(LocalResources.ERROR_FILE_READONLY, fileInfo.Name);
                    }

                    RecorderServices.Instance().TaskDialogUtilities.Error(true, error);
                    return false;
                }
            }
            return true;
        }

        private bool TrySaveFile(string fileName, SaveMacroFlag saveFlag)
        {
            // Once marked read-only (an in-memory macro), every later save is refused without a
            // dialog.
            if (m_bReadOnly)
            {
                return false;
            }

            if (!DebugUtil.Verify(fileName != null))
            {
                return false;
            }

            if (!DebugUtil.Verify(m_macroNode != null))
            {
                return false;
            }

            // Only MacroNode content can be written; any other IMacroNode makes the save fail
            // silently with false.
            if (m_macroNode is MacroNode)
            {
                if (!ValidateFile(fileName, saveFlag))
                {
                    return false;
                }

                string error = "";
                FileInfo info = null;
                FileStream fileStream = null;
                try
                {
                    // Discard any previous contents with Create
                    fileStream = new FileStream(fileName, FileMode.Create);

                    // write the version number to distinguish raptor1 format from raptor2 format
                    // if it's a raptor1 node, don't write the version number since raptor1 doesn't recognize it
                    if (!IsRaptorNode(m_macroNode))
                    {
                        WriteVersion(fileStream);
                    }

                    // Write the contents
                    MacroNode node = m_macroNode as MacroNode;
                    node.Save(fileStream);
                }
                catch (UnauthorizedAccessException)
                {
                    if (saveFlag == SaveMacroFlag.Edit)
                    {
                        error = String.Format(LocalResources.ERROR_EDIT_IN_MEMORY, fileName);
                        m_bReadOnly = true;
                    }
                    else
                    {
                        error = String.Format(LocalResources.ERROR_FOLDER_ACCESS_DENIED, fileName);
                    }
                    RecorderServices.Instance().TaskDialogUtilities.Error(true, error);
                    return false;
                }
                catch (ArgumentException)
                {
                    DebugUtil.Assert(saveFlag == SaveMacroFlag.Create);

                    info = new FileInfo(fileName);
                    error = String.Format(LocalResources.ERROR_FILE_OSRESERVED, info.Name);
                    RecorderServices.Instance().TaskDialogUtilities.Error(true, error);
                    return false;
                }
                catch (IOException ioe)
                {
                    DebugUtil.Assert(false, ioe.Message);
                    return false;
                }
                catch (System.Security.SecurityException se)
                {
                    DebugUtil.Assert(false, se.Message);
                    return false;
                }
                catch (SerializationException se)
                {
                    DebugUtil.Assert(false, se.Message);
                    // The stream must be closed before the partial file can be deleted.
                    if (fileStream != null)
                    {
                        fileStream.Close();
                        fileStream = null;
                    }
                    // Passing false deletes permanently rather than to the recycle bin; DeleteFile
                    // still does nothing if the proxy has been marked read-only.
                    DeleteFile(fileName, false);
                    return false;
                }
                finally
                {
                    // Close the macro save stream
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                }
                return true;
            }
            return false;
        }

        // Delete
        internal void Delete(bool recycle)
        {
            DeleteFile(PathName, recycle);
        }

        internal void DeleteFile(string pathName, bool recycle)
        {
            // If the macro was flagged as readOnly,
            // which means in-memory macros, do not delete it
            if (m_bReadOnly)
            {
                return;
            }

            if (!System.IO.File.Exists(pathName))
            {
                return;
            }

            // If the file is readOnly, don't delete it.
            FileAttributes fileAttributes = File.GetAttributes(pathName);
            if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                m_bReadOnly = true;

                // Show the error
                string error = String.Format(LocalResources.ERROR_EDIT_IN_MEMORY, pathName);
                RecorderServices.Instance().TaskDialogUtilities.Error(true, error);
                return;
            }

            try
            {
                if (recycle)
                {
                    Util.DeleteFileToRecycleBin(pathName);
                }
                else
                {
                    System.IO.File.Delete(pathName);
                }
            }
            catch (System.Exception e)
            {
                if (e is UnauthorizedAccessException)
                {
                    // Display dialog to tell the User
                    string error = String.Format(LocalResources.ERROR_EDIT_IN_MEMORY, pathName);
                    RecorderServices.Instance().TaskDialogUtilities.Error(true, error);
                }
                else
                {
                    DebugUtil.Assert(false, e.Message);
                }

                // Ignore any error. Just mark it as readOnly
                m_bReadOnly = true;
            }

        }

        internal bool Load()
        {
            // if loaded recorded macro from memory, just return it
            if (Status == StatusFlag.eLoaded)
            {
                DebugUtil.Assert(Macro != null);
                return true;
            }
            return LoadFromFile(PathName);
        }

        internal bool LoadFromFile(string fileName)
        {
            // The old content is cleared first, so a failed load leaves Macro null instead of
            // holding stale content.
            m_macroNode = null;

            FileStream fileStream = null;
            bool loaded = false;

            System.Exception exception = null;
            try
            {
                if (System.IO.File.Exists(fileName) == false)
                {
                    throw new System.IO.FileNotFoundException();
                }

                // Open the macro file
                //
                fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                string verStr = ReadVersion(fileStream);

                if (String.IsNullOrEmpty(verStr) ||
                    !verStr.StartsWith(m_verPrefix))
                {
                    // if the version is not known reset the file position
                    // which should be at 0 if version is unknown,
                    // as we read the first UNICODE_LENGTH bytes exactly
                    fileStream.Seek(0, SeekOrigin.Begin);
                }

                // Load the macro
                INode node = BaseNode.Load(fileStream);

                if (DebugUtil.Verify(node is MacroNode))
                {
                    m_macroNode = (node as IMacroNode);
                }

                loaded = true;
            }
            catch (UnauthorizedAccessException uae)
            {
                exception = uae;
            }
            catch (System.Security.SecurityException se)
            {
                exception = se;
            }
            catch (IOException ioe)
            {
                exception = ioe;
            }
            catch (SerializationException se)
            {
                exception = se;
            }
            catch (TargetInvocationException tie)
            {
                exception = tie;
            }

            finally
            {
                // Close the macro file
                if (fileStream != null)
                {
                    fileStream.Close();
                }

                if (exception != null)
                {
                    // Any exception from reporting is swallowed so that the finally block never
                    // replaces the original failure.
                    try
                    {
                        bool bBlockDialog = !RecorderServices.Instance().TaskDialogUtilities.DuringWPFLayoutUpdating;

                        // Unreadable-content errors are shown to the user; other failures only
                        // raise a debug assertion, and not while a WPF layout update is in
                        // progress.
                        if (exception is SerializationException ||
                             exception is FileNotFoundException ||
                             exception is TargetInvocationException)
                        {
                            RecorderServices.Instance().TaskDialogUtilities.Error(
                                bBlockDialog, LocalResources.MACRO_UNREADABLE);
                        }
                        else if(bBlockDialog)
                        {
                            DebugUtil.Assert(false, exception.Message);
                        }
                    }
                    catch(System.Exception)
                    {
                    }
                }
            }

            if (loaded)
            {
                DebugUtil.Assert(Macro != null);
                // The field is set directly rather than through Status, so loading a file never
                // registers a command or fires Added.
                m_status = StatusFlag.eLoaded;
            }

            return loaded;
        }

        #endregion Path Support

        #region CUI

        // In order to read/write macros, we need to use this registry key to store the command.
        internal void AddRegCommand()
        {
            string commandKey = MacroManager.CommandKey;

            // Nothing is written if the key does not already exist; the value name and data are
            // both the macro name.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(commandKey, true))
            {
                if (key != null)
                {
                    key.SetValue(Name, Name);
                }
            }
        }

        internal void RemoveRegCommand()
        {
            string commandKey = MacroManager.CommandKey;

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(commandKey, true))
            {
                if (key != null && key.GetValue(Name) != null)
                {
                    key.DeleteValue(Name);
                }
            }
        }

        #endregion CUI

        #region Raptor2 Node Format Support
        // All these methods and fields are for supporting Raptor2 node format
        private static HashSet<Type> m_raptorNodeTypes;
        /// <summary>
        /// Built lazily on first use and cached; there is no locking, so two threads arriving
        /// together may each build the set, and either result is equivalent.
        /// </summary>
        private static HashSet<Type> RaptorNodeTypes
        {
            get
            {
                if (m_raptorNodeTypes != null)
                {
                    return m_raptorNodeTypes;
                }

                m_raptorNodeTypes = new HashSet<Type>();

                    // common nodes
                    m_raptorNodeTypes.Add(typeof(CommonNode));
                    m_raptorNodeTypes.Add(typeof(CommandLineNode));
                    m_raptorNodeTypes.Add(typeof(GetInputNode));
                    m_raptorNodeTypes.Add(typeof(GetPointNode));
                    m_raptorNodeTypes.Add(typeof(SelectObjectsPointNode));
                    m_raptorNodeTypes.Add(typeof(MacroNode));
                    m_raptorNodeTypes.Add(typeof(GetColorNode));
                    m_raptorNodeTypes.Add(typeof(CommandNode));
                    m_raptorNodeTypes.Add(typeof(MacroCommandNode));
                    m_raptorNodeTypes.Add(typeof(GetDistanceNode));
                    m_raptorNodeTypes.Add(typeof(UserMessageNode));
                    m_raptorNodeTypes.Add(typeof(OPMObjectFilterNode));
                    m_raptorNodeTypes.Add(typeof(SelectObjectsNode));
                    m_raptorNodeTypes.Add(typeof(PickFirstNode));
                    m_raptorNodeTypes.Add(typeof(MacroManager.MacroClone.ClonedMacroWithName));

                    // other nodes
                    m_raptorNodeTypes.Add(typeof(PropertyPaletteNode));
                    m_raptorNodeTypes.Add(typeof(UcsNode));
                    m_raptorNodeTypes.Add(typeof(SelectObjectsModeNode));
                    m_raptorNodeTypes.Add(typeof(PropertyInspectorNode));
                    m_raptorNodeTypes.Add(typeof(ModalDialogNode));
                    m_raptorNodeTypes.Add(typeof(InPlaceEditNode));
                    m_raptorNodeTypes.Add(typeof(InPlaceEditMTextNode));
                    m_raptorNodeTypes.Add(typeof(InPlaceEditTextNode));
                    m_raptorNodeTypes.Add(typeof(LispCommandNode));
                    m_raptorNodeTypes.Add(typeof(ViewNode));
                    m_raptorNodeTypes.Add(typeof(ViewportChangeNode));
                    m_raptorNodeTypes.Add(typeof(ViewportResizeNode));
                    m_raptorNodeTypes.Add(typeof(SysvarNode));
                    m_raptorNodeTypes.Add(typeof(LayoutEventNode));
                    m_raptorNodeTypes.Add(typeof(ToolPaletteItemNode));

                return m_raptorNodeTypes;
            }
        }

        /// <summary>
        /// Recursive check: true only if this node's exact runtime type is in the set and every
        /// descendant passes too; subclasses of listed types do not match because Contains compares
        /// exact types.
        /// </summary>
        private static bool IsRaptorNode(INode node)
        {
            if (!DebugUtil.Verify(node != null))
            {
                return false;
            }

            if (!RaptorNodeTypes.Contains(node.GetType()))
            {
                return false;
            }

            // need special handling for a node with children
            IList<INode> children = node.Children;
            // A null child list means a leaf; an empty list also returns true after the loop.
            if (children == null)    // most nodes will take this
            {
                return true;
            }

            foreach (INode child in children)
            {
                if (!IsRaptorNode(child))
                {
                    return false;
                }
            }

            return true;
        }

        internal void WriteVersion(FileStream stream)
        {
            // this is written only to raptor2 format

            if (!DebugUtil.Verify(stream != null))
            {
                return;
            }
            if (!stream.CanWrite)
            {
                throw new UnauthorizedAccessException("Failed to write version");
            }

            string verStr = m_verPrefix + m_verNum;
            UnicodeEncoding encoding = new UnicodeEncoding();
            stream.Write(encoding.GetBytes(verStr), 0, encoding.GetByteCount(verStr));
        }

        internal string ReadVersion(FileStream stream)
        {
            if (!DebugUtil.Verify(stream != null))
            {
                return (null);
            }
            if (!stream.CanRead)
            {
                return (null);
            }
            string verStr = m_verPrefix + m_verNum;
            UnicodeEncoding encoding = new UnicodeEncoding();
            byte[] strBytes = new byte[encoding.GetByteCount(verStr)];
            // Reads as many bytes as the header would take; a shorter file yields a partial
            // string, which fails the prefix check and makes the caller rewind to offset 0.
            int bytesRead = stream.Read(strBytes, 0, encoding.GetByteCount(verStr));
            return new string(encoding.GetChars(strBytes, 0, bytesRead));
        }

        #endregion Raptor2 Node Format Support

        #region Enumerations

        // Identifier to track macro's source
        public enum SourceFlag
        {
            kUnknown,        // When creating macro at first time (readOnly)
            kFromMacro,      // When macro was instantiated from an existing in-memory macro (recorded macro)
            kFromFile        // When macro was instantiated from .act file (readOnly)
        }

        // Macro Status
        public enum StatusFlag
        {
            eCreated,   // When macro was newly created at first time
            eLoaded,    // When macro was instantiated with eixting contents
            eRecording, // Only for recording macro, when it's recording
            ePlayback   // Any type of macro during playback

        }

        #endregion Enumerations

        #region Declarations

        private IMacroNode m_macroNode;

        // With file info of macro, we can figure out macro's name, full path and so on.
        private FileInfo m_file;
        private SourceFlag m_source;

        private MacroProxy.StatusFlag m_status;

        private int m_playbackCount;
        private bool m_bReadOnly;

        #endregion Declarations
    }
}

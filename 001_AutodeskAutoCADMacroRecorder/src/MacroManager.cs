/*
 * Keeps the macros known to AutoCAD in a case-insensitive name-to-proxy dictionary, and registers
 * each one as a command that shares a single static handler. Harvesting reads the ACTRECPATH
 * folder and the ACTPATH folders. It clears the current proxies, rewrites the registry subtree,
 * builds proxies from the macro files, registers their commands and reloads the most-recently-used
 * list. When a macro command runs, the shared handler finds the macro by the name of the command
 * in progress and plays a clone of it inside an undo mark; on success it moves the macro to the
 * front of the MRU list. Changes to the proxy set and the MRU list are announced through two
 * events, and a real change to either path variable triggers a full re-harvest.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.Reactors;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.ToolPalette;
using Autodesk.AutoCAD.Runtime;
using System.Reflection;
using Microsoft.VisualBasic;
using System.Linq;

namespace Autodesk.AutoCAD.MacroRecorder
{
    #region MacroManager

    /*************************
     * Macro Manager Interface
     *********************/

    public class MacroManager : IMacroManager
    {
        /// <summary>
        /// Command group used for every macro command added or removed here; it is also written as
        /// a value under the Groups registry key.
        /// </summary>
        const string kGroupName = @"SYLALIA";

        /// <summary>
        /// Services object supplied at construction; node-modified events from macros owned by this
        /// manager are forwarded through it.
        /// </summary>
        private RecorderServices
        m_services;

        /// <summary>
        /// Most-recently-used macro names with the newest at index 0; AddToMRUList keeps it at
        /// MRUListSize entries or fewer. Its add, remove and re-index events are relayed as
        /// MacroMRUListModified.
        /// </summary>
        private ListWithEvents<string>
        m_MRUList;

        /// <summary>
        /// Last ACTPATH value seen; m_sysVarChanged compares it with the current value to decide
        /// whether a re-harvest is needed.
        /// </summary>
        private string
        m_actPathOrginal = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ACTPATH") as string;

        /// <summary>
        /// Last ACTRECPATH value seen, used the same way as the ACTPATH cache.
        /// </summary>
        private string
        m_actRecPathOrginal = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ACTRECPATH") as string;

        public event MacroNameCollectionEventHandler
        MacroCollectionModified;

        public event MacroMRUListEventHandler
        MacroMRUListModified;

        internal MacroManager(RecorderServices services)
        {
            // Capturing the services object and wiring the list events here means every later MRU
            // change, including the Clear done during harvesting, reaches MacroMRUListModified
            // subscribers.
            m_services = services;
            m_MRUList = new ListWithEvents<string>(MRUListSize);

            m_MRUList.ItemAdded += new CollectionEventHandler<string>(m_MRUList_ItemAdded);
            m_MRUList.ItemRemoved += new CollectionEventHandler<string>(m_MRUList_ItemRemoved);
            m_MRUList.ItemReIndexed += new CollectionEventHandler<string>(m_MRUList_ItemReIndexed);

            // Subscribing to system-variable changes lets edits to ACTPATH or ACTRECPATH rebuild
            // the macro set without any explicit call.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SystemVariableChanged += new Autodesk.AutoCAD.ApplicationServices.SystemVariableChangedEventHandler(m_sysVarChanged);

            ViewNode.SetDefaultViewChangeIsRelative();
        }

        /// <summary>
        /// Turns an insertion into the MRU list into an Added notification carrying the macro name.
        /// </summary>
        void m_MRUList_ItemAdded(object sender, CollectionEventArgs<string> ea)
        {
            string macroName = ea.Item;

            MacroMRUListEventArgs mea = new MacroMRUListEventArgs(macroName, MacroMRUListEventArgs.EventId.Added);

            FireMacroMRUListModified(this, mea);
        }

        /// <summary>
        /// Turns a removal from the MRU list into a Removed notification carrying the macro name.
        /// </summary>
        void m_MRUList_ItemRemoved(object sender, CollectionEventArgs<string> ea)
        {
            string macroName = ea.Item;

            MacroMRUListEventArgs mea = new MacroMRUListEventArgs(macroName, MacroMRUListEventArgs.EventId.Removed);

            FireMacroMRUListModified(this, mea);
        }

        /// <summary>
        /// Relays the list's re-index notification for the item as a ReIndexed event.
        /// </summary>
        void m_MRUList_ItemReIndexed(object sender, CollectionEventArgs<string> ea)
        {
            string macroName = ea.Item;

            MacroMRUListEventArgs mea = new MacroMRUListEventArgs(macroName,
                                                                  MacroMRUListEventArgs.EventId.ReIndexed);

            FireMacroMRUListModified(this, mea);
        }

        /// <summary>
        /// Reacts only to ACTPATH and ACTRECPATH; any other variable name returns early. The
        /// comparison ignores case, so changing "C:\Macros" to "c:\macros" causes no re-harvest.
        /// </summary>
        void m_sysVarChanged(object sender, Autodesk.AutoCAD.ApplicationServices.SystemVariableChangedEventArgs e)
        {
            if (!e.Changed)
                return;

            bool modified = false;

            switch (e.Name)
            {
                case "ACTPATH":
                    modified = string.Compare(m_actPathOrginal, Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ACTPATH") as string, /*ignoreCase*/ true) != 0;
                    break;
                case "ACTRECPATH":
                    modified = string.Compare(m_actRecPathOrginal, Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ACTRECPATH") as string, /*ignoreCase*/ true) != 0;
                    break;
                default:
                    return;
            }

            // Both cached values are refreshed, not only the one that changed, so the next
            // comparison is made against current values for both variables.
            if (modified)
            {
                m_actPathOrginal = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ACTPATH") as string;
                m_actRecPathOrginal = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ACTRECPATH") as string;

                // Rebuilds every proxy from the new folders, then fires a Refresh with no proxy so
                // listeners reload the whole collection.
                HarvestMacros(MacroSearchFlag.eFromSearchPaths);

                // Fire collection modified event
                MacroProxyModifiedEventArgs ea =
                new MacroProxyModifiedEventArgs(null, MacroProxyModifiedEventArgs.EventId.Refresh);

                FireMacroCollectionModified(this, ea);
            }
        }

        /// <summary>
        /// Raises the MRU event only when there are subscribers, which avoids invoking a null
        /// delegate.
        /// </summary>
        internal void FireMacroMRUListModified(object macroMgr, MacroMRUListEventArgs ea)
        {
            if (MacroMRUListModified != null)
                MacroMRUListModified(macroMgr, ea);
        }

        /// <summary>
        /// Raises the collection event only when there are subscribers; it is public so that other
        /// code can announce collection changes too.
        /// </summary>
        public void FireMacroCollectionModified(object macroMgr, MacroProxyModifiedEventArgs ea)
        {
            if (MacroCollectionModified != null)
                MacroCollectionModified(macroMgr, ea);
        }

        /*************************
         * Interface implementation
         *********************/

        public static void TheOnlyMacroCommand()
        {
            // 当编译器遇到await时，根据不同的上下文会生成不同的代码。
            // 在有SynchronizationContext的UI线程，AutoCAD命令线程，awaiter会捕捉此上下文，以便自动调用。
            SynchronizationContext oldSynContext = System.Threading.SynchronizationContext.Current;
            // MyContext runs posted continuations inline. Awaits in the async body capture it, so
            // their continuations keep using it even after the previous context has been restored
            // below.
            SynchronizationContext.SetSynchronizationContext(new MyContext());

            // The async method is not awaited. Control returns here at its first await that does
            // not complete at once, and the finally restores the previous context at that moment.
            try
            {
                // Fire and forget, 不等待执行的完成
                TheOnlyMacroCommandAsync();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(oldSynContext);
            }
        }

        /// <summary>
        /// Validates the active document, the command name, non-reentry and that the macro exists,
        /// then plays a clone of it. Each InvalidOperationException raised along the way ends the
        /// run silently, while AutoCAD runtime exceptions show an alert. The outer finally closes
        /// the undo mark only if opening it returned true.
        /// </summary>
        static async void TheOnlyMacroCommandAsync()
        {
            bool undoMarkSet = Autodesk.AutoCAD.Internal.Utils.SetUndoMark(true);
            try
            {
                try
                {
                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.
                                   Application.DocumentManager.MdiActiveDocument;

                    if (doc == null) {
                        throw new System.InvalidOperationException("No Document");
                    }

                    // Every macro is registered under its own name with this same handler, so the
                    // command in progress is the name of the macro to run.
                    string cmdName = doc.CommandInProgress;

                    if (string.IsNullOrEmpty(cmdName)) {
                        throw new System.InvalidOperationException("No command name. Cannot determine which macro to run");
                    }

                    // Verify reports a debug failure and returns the condition it was given, so a
                    // re-entered command aborts here.
                    if (!Autodesk.AutoCAD.Internal.DebugUtil.Verify(!Autodesk.AutoCAD.Internal.Utils.IsCommandReEntered(cmdName), string.Format("Macro Command {0} reentered!", cmdName))) {
                        throw new System.InvalidOperationException("Macro re-entered");
                    }

                    IMacroManager mgr = RecorderServices.Instance().Macros;

                    if (!mgr.HasMacro(cmdName)) {
                        throw new System.InvalidOperationException("Macro not found");
                    }

                    // Passing true loads the macro from its file if the proxy has none yet. A
                    // failed load can remove the proxy, which makes the call return null.
                    IMacroNode macro = mgr.GetMacro(cmdName, true);

                    if (macro != null)
                    {
                        // Playback uses a clone so the stored macro is left unchanged. The using
                        // block detaches the clone from the document data and from the event
                        // forwarding even if playback throws.
                        using (MacroClone clone = new MacroClone(macro))
                        {
                            MacroProxy proxy = null;
                            proxy = mgr.GetProxy(macro.Name);

                            if (!Autodesk.AutoCAD.Internal.DebugUtil.Verify(proxy != null))
                                return;

                            // StopPlayback sits in a finally, so the proxy leaves playback state
                            // even when InvokeAsync throws.
                            proxy.StartPlayback();

                            InvokeStatus iRes;
                            try
                            {
                                // Loads the property inspector module first when the macro needs
                                // it.
                                OpmInitialize(macro);

                                iRes = await clone.InvokeAsync();
                            }
                            finally
                            {
                                proxy.StopPlayback();
                            }

                            // On any status other than OK, IPE macro mode is reset and running
                            // commands are cancelled. The macro is then not added to the MRU list
                            // and no completion message is shown.
                            if (iRes != InvokeStatus.OK)
                            {
                                Autodesk.AutoCAD.Internal.Reactors.IPEEventManager.Instance().invokeSetIPEMacroMode(0);

                                // Cancel any commands that are runnning, this should only
                                // ever be one command but cancel them all.
                                await CmdUtil.CancelAllNestedCommandsAsync();
                                return;
                            }

                            // Only a successful run moves or inserts the macro at the front of the
                            // MRU list.
                            mgr.AddToMRUList(macro.Name);

                            RecorderServices.Instance().TaskDialogUtilities.PlaybackComplete(true);
                            return;
                        }
                    }
                    else
                    {
                        throw new System.InvalidOperationException("Macro can't be loaded");
                    }
                }
                catch (System.InvalidOperationException)
                { }
                catch (Autodesk.AutoCAD.Runtime.Exception me)
                {
                    ErrorStatus es = me.ErrorStatus;
                    // Shows the runtime exception's message to the user; the exception does not
                    // propagate further.
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowAlertDialog(me.Message);
                }
            }
            finally
            {
                // Closes the undo mark only when the matching SetUndoMark(true) call reported that
                // it opened one.
                if (undoMarkSet)
                    Autodesk.AutoCAD.Internal.Utils.SetUndoMark(false);
            }
        }

        /// <summary>
        /// Loads the module only when the service dictionary has no OPM entry yet and the macro
        /// contains a property inspector node; otherwise it returns without loading anything.
        /// </summary>
        internal static void OpmInitialize(IMacroNode macro)
        {
            if (SystemObjects.ServiceDictionary.Contains(@"AdskOPM"))
                return;

            IPropertyInspectorNode iNode = Util.FindChildNode<IPropertyInspectorNode>(macro, true);
            if (iNode == null)
                return;

            SystemObjects.DynamicLinker.LoadModule(@"AcOpm.arx", false, true);
        }

        /// <summary>
        /// Uses the macro name as both the global and the local command name, and
        /// TheOnlyMacroCommand as the handler for every macro. The handler tells the macros apart
        /// by the command in progress.
        /// </summary>
        internal static void RegisterMacroAsCommand(string cmdName)
        {
            Autodesk.AutoCAD.Internal.Utils.AddCommand(kGroupName, cmdName,
                                           cmdName, Autodesk.AutoCAD.Runtime.CommandFlags.ActionMacro |
                                           Autodesk.AutoCAD.Runtime.CommandFlags.UsePickSet |
                                           Autodesk.AutoCAD.Runtime.CommandFlags.Redraw,
                                           TheOnlyMacroCommand);
        }

        /// <summary>
        /// Removes the command from the macro command group by name.
        /// </summary>
        public static void UnRegisterMacroAsCommand(string cmdName)
        {
            Autodesk.AutoCAD.Internal.Utils.RemoveCommand(kGroupName, cmdName);
        }

        /// <summary>
        /// Flag values; HarvestMacros acts only on eFromSearchPaths.
        /// </summary>
        public enum MacroSearchFlag
        {
            eFromRegistry = 0x01, // Deprecated
            eFromSearchPaths = 0x02
        };

        // NOTE: Elements in m_proxiesColl can recorded asynchrously. Have to carefully deal with them.
        Dictionary<string, MacroProxy>
        m_proxiesColl = new Dictionary<string, MacroProxy>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// Tests the bit rather than comparing for equality, so a combined value such as
        /// eFromRegistry | eFromSearchPaths still harvests from the paths.
        /// </summary>
        public void HarvestMacros(
            MacroSearchFlag flag)
        {
            if ((flag & MacroSearchFlag.eFromSearchPaths) != 0)
            {
                ProxiesFromFiles();
            }
        }

        /// <summary>
        /// Removes every proxy except those recording or playing back, clears the MRU list and
        /// fires Refresh.
        /// </summary>
        private void ClearProxiesColl()
        {
            // The keys are copied first because the second loop removes entries; removing entries
            // while enumerating Keys directly would throw.
            List<string> kList = new List<string>();

            // Get current macro list
            foreach (string key in m_proxiesColl.Keys)
            {
                kList.Add(key);
            }

            // Remove macros from colls
            foreach (string key in kList)
            {
                MacroProxy proxy = null;

                if (!m_proxiesColl.TryGetValue(key, out proxy))
                    continue;

                // A proxy still recording stays in the collection and is pointed at the default
                // save path under the current ACTRECPATH, so that it saves into the new recording
                // folder.
                if (proxy.Status == MacroProxy.StatusFlag.eRecording)
                {
                    proxy.PathName = GetDefaultSavePath(proxy.Macro.Name);
                    continue;
                }

                if (proxy.Status == MacroProxy.StatusFlag.ePlayback)
                {
                    // 这里应该不可能发生以状态为MacroProxy.StatusFlag.ePlayback进入的。
                    // 因为，这时重载AcMr后回放的状态已经丢失了。
                    continue;
                }

                // Removal unregisters the command, drops the registry command entry, and detaches
                // the macro's owner and event forwarding.
                m_proxiesColl.Remove(key);
                UnRegisterMacroAsCommand(key);

                proxy.RemoveRegCommand();

                if (proxy.Macro != null)
                {
                    MacroNode node = (proxy.Macro as MacroNode);
                    // Unsubscribing with a new delegate works because delegates compare equal when
                    // their target and method are the same.
                    node.NodeModified -= new NodeModifiedEventHandler(macro_NodeModified);
                    node.m_owner = null;
                }
            }

            // The whole MRU list is cleared; ProxiesFromFiles restores it afterwards from the
            // registry list it cached.
            m_MRUList.Clear();

            {
                // Fire collection modified event
                MacroProxyModifiedEventArgs ea =
                new MacroProxyModifiedEventArgs(null, MacroProxyModifiedEventArgs.EventId.Refresh);

                FireMacroCollectionModified(this, ea);
            }
        }

        /// <summary>
        /// Collects the files whose base names fail validation during one harvest; it is created
        /// once and cleared at the start of each harvest.
        /// </summary>
        UnloadableMacrosNotifier m_notifier;
        /// <summary>
        /// Fill the proxies collection from the files in either the user defined
        /// macro recording path or a macro search path.
        /// </summary>
        private void ProxiesFromFiles()
        {
            if (m_notifier == null)
                m_notifier = new UnloadableMacrosNotifier();

            m_notifier.Clear();

            // The MRU list and the registered names are read before ClearProxiesColl empties the
            // MRU list and UpdateRegistry deletes the registry subtree; after those calls the data
            // would be gone.
            List<DirectoryInfo> work = new List<DirectoryInfo>(MacroManager.PATH);
            work.Insert(0, MacroManager.RECPATH);

            // Cache MRU
            List<string> mruList = GetRawMRUFromFromRegistry();

            // Cache already registered macro commands
            List<string> names = GetMacroNamesFromReg();

            // Clear all proxies.
            this.ClearProxiesColl();

            // Update registry.
            // AutoCAD will clear all data of Macro Commands, When ACADDOC.LSP loaded.
            // So we have to refresh those data in registry.
            this.UpdateRegistry();

            // The ACTRECPATH folder comes first. When the same base name also appears in a search
            // folder, the recording folder's file wins, because AddMacro rejects a name it already
            // holds.
            foreach (DirectoryInfo fi in work)
            {
                // Missing entries and folders that do not exist are skipped without error.
                if (fi == null || !fi.Exists) {
                    continue;
                }

                FileInfo[] files;
                // A folder that cannot be listed, because of permissions, I/O errors or a bad
                // path, is skipped instead of stopping the harvest.
                try {
                    files = fi.GetFiles(@"*" + MacroFileExt, SearchOption.TopDirectoryOnly);
                } catch (UnauthorizedAccessException) {
                    continue;
                } catch (IOException) {
                    continue;
                } catch (ArgumentException) {
                    continue;
                }

                foreach (FileInfo file in files)
                {
                    // 1) Validate only macros that are not registered yet.
                    string macroName = MacroProxy.GetBaseName(file);
                    // Names found among the cached Commands registry values skip validation and go
                    // straight to proxy construction.
                    if (!names.Contains(macroName))
                    {
                        FileItem fileItem = new FileItem(file);
                        // Only InvalidCharacters, NameTooLong and ProtectedCommandName mark a file
                        // invalid. For example, a base name starting with "_" is rejected as
                        // InvalidCharacters, so that file gets no proxy and no command.
                        if (fileItem.Status == FileItem.StatusFlag.eInvalidCmdName)
                        {
                            // Invalid files are reported together in one balloon after the scan
                            // ends.
                            m_notifier.Add(fileItem);

                            // 2) Remove invalid macro names in MRU.
                            if (MRUList.Contains(macroName))
                                MRUList.Remove(macroName);

                            continue;
                        }
                    }

                    // 3 ) Construct proxy.
                    MacroProxy proxy = new MacroProxy(file);
                    // AddMacro returns false for a name already held, such as a recording proxy
                    // kept by ClearProxiesColl or a file found earlier in the scan, so each
                    // command is registered only once.
                    if (AddMacro(proxy))
                    {
                        RegisterMacroAsCommand(proxy.Name);
                    }
                }
            }

            // Reload MRU.
            LoadMRUListFromList(mruList);

            // Re-Update registry.
            // Those commands are deleted in registry in clear process.
            UpdateRegistry(false);

            // Alert users if there are some problems.
            if (m_notifier.Count > 0)
            {
                // The balloon appears only when at least one file failed validation.
                m_notifier.InfoBalloonNotify();
            }
        }

        /// <summary>
        /// Reads ACTRECPATH on every access and creates the folder if it is missing, so a first use
        /// against a new path produces the directory.
        /// </summary>
        public static DirectoryInfo RECPATH
        {
            get
            {
                string recPath = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ACTRECPATH") as string;
                Autodesk.AutoCAD.Internal.DebugUtil.Assert(!string.IsNullOrEmpty(recPath));

                if (!Directory.Exists(recPath))
                {
                    Directory.CreateDirectory(recPath);
                }

                return new DirectoryInfo(recPath);
            }
        }

        /// <summary>
        /// Splits ACTPATH on semicolons and drops empty entries and folders that do not exist. For
        /// example, "C:\A;;C:\Missing" yields only C:\A, and only if C:\A exists.
        /// </summary>
        public static List<DirectoryInfo> PATH
        {
            get
            {
                string sVal = (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ACTPATH");
                string[] paths = sVal.Split(';');

                if (paths.Length == 0)
                {
                    return null;
                }

                List<DirectoryInfo> searchPaths = new List<DirectoryInfo>();
                foreach (string path in paths)
                {
                    if (string.IsNullOrEmpty(path))
                        continue;

                    DirectoryInfo dirInfo = new DirectoryInfo(path);
                    if (dirInfo.Exists)
                        searchPaths.Add(dirInfo);
                }

                return searchPaths;
            }
        }

        /// <summary>
        /// For example, "Macro1" becomes Macro1.actm under the full path of the recording folder;
        /// reading RECPATH may create that folder.
        /// </summary>
        public static string GetDefaultSavePath(string macroName)
        {
            string filePath = macroName + MacroFileExt;
            return System.IO.Path.Combine(RECPATH.FullName, filePath);
        }

        public static string MacroFileExt = @".actm";

        /// <summary>
        /// Registry locations under the product's per-user root; the Commands, Groups and MRU keys
        /// all sit beneath RegRoot.
        /// </summary>
        public static string RegRoot = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.Current.UserRegistryProductRootKey + @"\Applications\SylaLia";
        public static string CommandKey = RegRoot + @"\Commands";
        public static string GroupKey = RegRoot + @"\Groups";
        public static string MRUKey = RegRoot + @"\MRU";

        // Update registry each time with the macros in memory
        internal void UpdateRegistry()
        {
            // Defaults to writing only proxies whose files exist.
            UpdateRegistry(true);
        }
        /// <summary>
        /// Rebuilds the registry subtree from scratch. It deletes all of RegRoot, then writes the
        /// root values, one Commands value per proxy, the group value and the MRU values. With
        /// checkFileExists set, proxies whose files are not on disk, such as unsaved new macros,
        /// are left out; with it cleared, every proxy is written.
        /// </summary>
        internal void UpdateRegistry(bool checkFileExists)
        {
            using (RegistryKey rootKey = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.OpenSubKey(RegRoot, true))
            {
                if (rootKey != null)
                {
                    // The open handle is closed before the tree is deleted.
                    rootKey.Close();
                    Autodesk.AutoCAD.Runtime.Registry.CurrentUser.DeleteSubKeyTree(RegRoot);
                }
            }

            using (RegistryKey rootKey = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.CreateSubKey(RegRoot))
            {
                if (!Autodesk.AutoCAD.Internal.DebugUtil.Verify(rootKey != null))
                    return;

                rootKey.SetValue(@"DESCRIPTION", @"AutoCAD Action Commands");
                rootKey.SetValue(@"LOADCTRLS", 12);
                rootKey.SetValue(@"LOADER", System.Reflection.Assembly.GetExecutingAssembly().Location);
                rootKey.SetValue(@"MANAGED", 1);
            }

            using (RegistryKey commandKey = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.CreateSubKey(CommandKey))
            {
                if (commandKey != null)
                {
                    foreach (MacroProxy proxy in m_proxiesColl.Values)
                    {
                        // The value name and the value data are both the macro name.
                        if (!checkFileExists || System.IO.File.Exists(proxy.PathName))
                        {
                            commandKey.SetValue(proxy.Name, proxy.Name);
                        }
                    }
                }
            }

            using (RegistryKey groupKey = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.CreateSubKey(GroupKey))
            {
                if (groupKey != null)
                {
                    groupKey.SetValue(kGroupName, kGroupName);
                }
            }

            using (RegistryKey key = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.CreateSubKey(MRUKey))
            {
                // Writes from the oldest entry back to the newest. When the value names are read
                // back in write order, LoadMRUListFromList's insert-at-front puts the newest macro
                // back at index 0.
                for (int i = m_MRUList.Count - 1; i >= 0; i--)
                {
                    key.SetValue(m_MRUList[i], m_MRUList[i]);
                }
            }
        }

        /// <summary>
        /// Returns the value names under the Commands key, or an empty list when the key is
        /// missing.
        /// </summary>
        private List<string>
        GetMacroNamesFromReg()
        {
            List<string> names = new List<string>();

            using (RegistryKey macroGroup = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.OpenSubKey(CommandKey, false))
            {
                if (macroGroup != null)
                {
                    string[] mRegNames = macroGroup.GetValueNames();

                    if (mRegNames != null)
                        names.AddRange(mRegNames);

                    macroGroup.Close();
                }
            }

            return names;
        }

        /// <summary>
        /// Re-keys a proxy whose Name has changed, for example after saving under a new file name.
        /// </summary>
        internal void ReAddProxy(MacroProxy proxy)
        {
            // Remove from old key, and add with new key
            if (m_proxiesColl.ContainsValue(proxy))
            {
                // Each path through the loop breaks right after changing the dictionary, so
                // enumeration never continues over a modified collection.
                foreach (string key in m_proxiesColl.Keys)
                {
                    if (m_proxiesColl[key] == proxy)
                    {
                        m_proxiesColl.Remove(key);
                        Autodesk.AutoCAD.Internal.DebugUtil.Assert(!m_proxiesColl.ContainsValue(proxy));

                        m_proxiesColl[proxy.Name] = proxy;

                        // A proxy that is recording is not in the MRU list, so the MRU rename is
                        // skipped.
                        if (proxy.Status == MacroProxy.StatusFlag.eRecording)
                            break;

                        // Here key is the old name, so the MRU entry is renamed in place and keeps
                        // its position.
                        ReplaceMRUList(key, proxy.Name);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates one shared formatter on first use and reuses it afterwards. Its binder maps
        /// serialized type names to the types that now hold them.
        /// </summary>
        public static IFormatter
        Formatter
        {
            get
            {
                if (m_formatter == null)
                {
                    m_formatter = new BinaryFormatter();
                    m_formatter.Binder = new TypeRedirectionBinder();
                }

                return m_formatter;
            }
        }

        static IFormatter m_formatter = null;

        /// <summary>
        /// bind the serialized type to the redirected type
        /// </summary>
        private sealed class TypeRedirectionBinder : SerializationBinder
        {
            /// <summary>
            /// Four known serialized type names are mapped explicitly. Any other name is tried as
            /// an assembly-qualified name, then as a plain name across the loaded assemblies, and
            /// null is returned if nothing matches.
            /// </summary>
            public override System.Type BindToType(string assemblyName, string typeName)
            {
                Type typeToDeserialize = null;

                switch (typeName)
                {
                    case "Autodesk.AutoCAD.PreviousInput.InputControlFlags":
                        typeToDeserialize = typeof(Autodesk.AutoCAD.Internal.PreviousInput.InputControlFlags);
                        break;
                    case "Autodesk.AutoCAD.PreviousInput.InputModes":
                        typeToDeserialize = typeof(Autodesk.AutoCAD.Internal.PreviousInput.InputModes);
                        break;
                    case "Autodesk.AutoCAD.Internal.Reactors.IPEEventArgs+IPEExitStatus":
                        typeToDeserialize = typeof(Autodesk.AutoCAD.Internal.Reactors.IPEEventArgs.IPEExitStatus);
                        break;
                    case "Autodesk.AutoCAD.Windows.ToolPalette.TPOperationFlag":
                        typeToDeserialize = typeof(Autodesk.AutoCAD.Windows.ToolPalette.TPOperationFlag);
                        break;
                }

                // if the type is not in the switch, then just attempt to load it
                if (typeToDeserialize == null)
                {
                    // Type.GetType is called with throwOnError set to false, so a failure gives
                    // null and moves on to the fallback search.
                    string qualifiedName = Assembly.CreateQualifiedName(assemblyName, typeName);
                    typeToDeserialize = System.Type.GetType(qualifiedName, false);
                    if (typeToDeserialize == null)  // last resort
                        typeToDeserialize = FindType(typeName);
                }

                return typeToDeserialize;
            }

            /// <summary>
            /// Looks the type up in every loaded assembly.
            /// </summary>
            private Type FindType(string typeName)
            {
                Type findType = Type.GetType(typeName, false); // do we already have it?
                if (findType != null)
                    return findType;

                // The first loaded assembly that defines the name wins, and the lookup is
                // case-sensitive.
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    findType = asm.GetType(typeName, false, false);
                    if (findType != null)
                        return findType;
                }

                return null;
            }
        }

        #region Interface implementation

        /// <summary>
        /// Returns the keys of a new SortedList, so later changes to the collection do not affect
        /// the returned list. The dictionary keys are already unique ignoring case, so Add never
        /// meets a duplicate.
        /// </summary>
        public IList<string>
        MacroNames
        {
            get
            {
                SortedList<string, object> sortedList = new SortedList<string, object>(this.m_proxiesColl.Count);

                foreach (MacroProxy proxy in this.m_proxiesColl.Values)
                {
                    // Do not expose macro that is in pending recording. This is because, users can interrupt recording.
                    if (MacroProxy.StatusFlag.eRecording != proxy.Status)
                        sortedList.Add(proxy.Name, null);
                }

                return sortedList.Keys;
            }
        }

        /// <summary>
        /// Returns the macro already cached on the proxy. Otherwise, if bCreateIfNotFound is set,
        /// it loads the macro from file and subscribes to its events. When the load fails, the
        /// proxy is removed unless the active document is recording or the command in progress has
        /// this name.
        /// </summary>
        public IMacroNode
        GetMacro(
            string name,
            bool bCreateIfNotFound)
        {
            string macroName = name;

            // The lookup ignores case because of the dictionary's comparer.
            if (!m_proxiesColl.ContainsKey(macroName))
                return null;

            MacroProxy proxy = m_proxiesColl[macroName];

            // If the proxy already has a macro...
            if (proxy.Macro != null)
                return proxy.Macro;

            if (bCreateIfNotFound)
            {
                if (proxy.Load())
                {
                    proxy.Macro.NodeModified += new NodeModifiedEventHandler(macro_NodeModified);
                    return proxy.Macro;
                }

                // Allow running macro, when opening a drawing that crash last session
                bool removeMacro = true;
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                if (doc != null)
                {
                    if (RecorderServices.Instance().GetDocumentData().MacroRecorder.IsRecording)
                    {
                        removeMacro = false;
                    }
                    else
                    {
                        string runCmd = doc.CommandInProgress;

                        if (!string.IsNullOrEmpty(runCmd) && string.Compare(runCmd, name, true) == 0)
                        {
                            removeMacro = false;
                        }
                    }
                }

                // The file stays on disk because deleteFile is false; only the proxy and its
                // command are dropped.
                if (removeMacro)
                {
                    this.RemoveMacro(name, false);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when the name is not held; matching ignores case.
        /// </summary>
        public MacroProxy GetProxy(string key)
        {
            MacroProxy proxy = null;

            m_proxiesColl.TryGetValue(key, out proxy);

            return proxy;
        }

        /// <summary>
        /// Linear search that compares macros by reference.
        /// </summary>
        public MacroProxy GetProxy(IMacroNode macro)
        {
            if (!Autodesk.AutoCAD.Internal.DebugUtil.Verify((macro != null)))
                return null;

            foreach (MacroProxy proxy in m_proxiesColl.Values)
            {
                if (proxy.Macro == macro)
                    return proxy;
            }

            return null;
        }

        /// <summary>
        /// If a proxy with the same name already exists, the new proxy is discarded and the
        /// existing proxy's macro is returned, even when that proxy was built from a different
        /// file.
        /// </summary>
        public IMacroNode
        LoadMacro(
            string filename)
        {
            if (!System.IO.File.Exists(filename))
                return null;

            FileInfo filePath = new FileInfo(filename);

            MacroProxy proxy = new MacroProxy(filePath);

            if (!m_proxiesColl.ContainsKey(proxy.Name))
                this.AddMacro(proxy);

            return this.GetMacro(proxy.Name, true);
        }

        public bool
        SaveMacro(
            IMacroNode macro,
            SaveMacroFlag saveFlag)
        {
            if (macro == null)
            {
                // A null macro is rejected with an exception instead of a false result.
                throw new System.ArgumentNullException("Invalid macro");
            }

            // A macro with no proxy gets one created and added before saving, so a save also
            // registers it in the collection.
            MacroProxy proxy = GetProxy(macro);
            if (proxy == null)
            {
                proxy = new MacroProxy(macro, false);
                this.AddMacro(proxy);
            }

            return proxy.Save(saveFlag);
        }

        public void
        SaveMacroAs(string filename, IMacroNode macro)
        {
            // After a successful SaveToFile, ReAddProxy re-keys the proxy in case the new file
            // gave it a different name.
            MacroProxy proxy = GetProxy(macro);
            if (proxy == null)
                this.AddMacro(proxy = new MacroProxy(macro, false));
            if (proxy.SaveToFile(filename, SaveMacroFlag.Create))
                ReAddProxy(proxy);
        }

        /// <summary>
        /// Checks in order: empty, longer than 31 characters, a leading "_" or "-", characters
        /// other than letters, digits, "_" and "-", then command-name use. For example, "Draw-1"
        /// passes the character checks, "-Draw" returns InvalidCharacters and a 32-character name
        /// returns NameTooLong.
        /// </summary>
        public MacroNameStatus
        ValidateMacroName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return MacroNameStatus.Empty;
            }

            if ((name.Length) > 31)
            {
                return MacroNameStatus.NameTooLong;
            }

            if (name.StartsWith(@"_") || name.StartsWith(@"-"))
            {
                return MacroNameStatus.InvalidCharacters;
            }

            foreach (char c in name)
            {
                // if not a unicode character that can be printed
                if (!char.IsLetterOrDigit(c) &&
                    (c.CompareTo('_') != 0) &&
                    (c.CompareTo('-') != 0))
                {
                    return MacroNameStatus.InvalidCharacters;
                }
            }

            // Check to see if we already have a command or macro with that name
            // first make sure it isn't a defun command
            CommandTypeFlags cmdFlag = Autodesk.AutoCAD.Internal.Utils.IsCommandNameInUse(name);

            // Only the exact combination Native | User counts as a protected global command here.
            if ((CommandTypeFlags.Native | CommandTypeFlags.User) == cmdFlag)
            {
                // identifies protected GLOBAL commands
                return MacroNameStatus.ProtectedCommandName;
            }

            // A free name is still refused while a recording proxy holds it.
            if (cmdFlag == CommandTypeFlags.None)
            {
                MacroProxy proxy = null;
                if (m_proxiesColl.TryGetValue(name, out proxy) && proxy.Status == MacroProxy.StatusFlag.eRecording)
                {
                    return MacroNameStatus.InRecording;
                }

                return MacroNameStatus.OK;
            }

            // A user command held by a macro proxy reports InPlayback or MacroNameInUse; a user
            // command that no proxy holds is treated as available.
            if ((CommandTypeFlags.User & cmdFlag) == CommandTypeFlags.User)
            {
                MacroProxy proxy = null;
                if (m_proxiesColl.TryGetValue(name, out proxy))
                {
                    if (proxy.Status == MacroProxy.StatusFlag.ePlayback)
                        return MacroNameStatus.InPlayback;
                    else
                        return MacroNameStatus.MacroNameInUse;
                }

                return MacroNameStatus.OK;
            }

            // Every other flag combination, such as a native-only command, is treated as
            // protected.
            return MacroNameStatus.ProtectedCommandName;
        }

        public IMacroNode
        CreateNewMacro()
        {
            // GenerateDefaultMacroName picks a name not used by any proxy, command or default save
            // file.
            MacroNode macro = new MacroNode(this, GenerateDefaultMacroName());

            this.AddMacro(new MacroProxy(macro, true));

            return macro;
        }

        /// <summary>
        /// Removes the proxy, its command and its registry entry, can delete its file, and detaches
        /// the macro. The MRU update and the Removed event happen only for proxies that are not
        /// recording.
        /// </summary>
        public void
        RemoveMacro(string name, bool deleteFile)
        {
            string macroName = name;

            if (!m_proxiesColl.ContainsKey(macroName))
                return;

            MacroProxy proxy = m_proxiesColl[macroName];

            m_proxiesColl.Remove(macroName);

            UnRegisterMacroAsCommand(macroName);

            proxy.RemoveRegCommand();

            // The static class that is attempting to be removed also checks to makes sure it exists
            if (deleteFile && System.IO.File.Exists(proxy.PathName))
            {
                // A recording proxy's file is kept even when deleteFile is true.
                if (proxy.Status != MacroProxy.StatusFlag.eRecording)
                {
                    proxy.Delete(/*bIgnoreExists*/ true);
                }
            }

            // Listeners get a ChildRemoved event only when the proxy had a loaded macro.
            if (proxy.Macro != null)
            {
                MacroNode macro = (proxy.Macro as MacroNode);
                macro.NodeModified -= new NodeModifiedEventHandler(macro_NodeModified);
                macro.m_owner = null;

                NodeModifiedEventArgs ea = new NodeModifiedEventArgs(macro, NodeModifiedEventArgs.EventId.ChildRemoved);
                m_services.FireNodeModified(this, ea);
            }

            if (proxy.Status != MacroProxy.StatusFlag.eRecording)
            {
                RemoveFromMRUList(name);

                MacroProxyModifiedEventArgs ea =
                new MacroProxyModifiedEventArgs(proxy, MacroProxyModifiedEventArgs.EventId.Removed);

                FireMacroCollectionModified(this, ea);
            }

            Autodesk.AutoCAD.Internal.DebugUtil.Assert(Autodesk.AutoCAD.Internal.Utils.IsCommandNameInUse(name) == CommandTypeFlags.None);
        }

        /// <summary>
        /// Matching ignores case.
        /// </summary>
        public bool
        HasMacro(string name)
        {
            return m_proxiesColl.ContainsKey(name);
        }

        /// <summary>
        /// Rejects null and names already held, ignoring case. It attaches the owner and the event
        /// forwarding when a macro is present. The Added event fires only for a proxy that is not
        /// recording and has a loaded macro, so proxies built from files are added silently.
        /// </summary>
        public bool
        AddMacro(MacroProxy proxy)
        {
            if (!Autodesk.AutoCAD.Internal.DebugUtil.Verify((proxy != null)))
                return false;

            string macroName = proxy.Name;

            if (m_proxiesColl.ContainsKey(macroName))
                return false;

            m_proxiesColl[macroName] = proxy;

            if (proxy.Macro != null)
            {
                MacroNode macro = (proxy.Macro as MacroNode);
                macro.m_owner = this;
                macro.NodeModified += new NodeModifiedEventHandler(macro_NodeModified);
            }

            if (proxy.Status != MacroProxy.StatusFlag.eRecording && proxy.Macro != null)
            {
                MacroProxyModifiedEventArgs ea =
                new MacroProxyModifiedEventArgs(proxy, MacroProxyModifiedEventArgs.EventId.Added);

                FireMacroCollectionModified(this, ea);
            }

            return true;
        }

        /// <summary>
        /// The clone gets a new proxy and a new default name, so it can coexist with the source
        /// macro.
        /// </summary>
        public IMacroNode
        CloneMacro(IMacroNode macro)
        {
            if (!Autodesk.AutoCAD.Internal.DebugUtil.Verify((macro != null)))
                return null;

            IMacroNode cloned = ((macro as BaseNode).Clone()) as IMacroNode;

            MacroProxy proxy = new MacroProxy(cloned, true);
            proxy.Name = GenerateDefaultMacroName();

            this.AddMacro(proxy);

            return cloned;
        }

        /// <summary>
        /// Unlike CloneMacro, the copy gets no proxy and is not added to the collection; only its
        /// owner and event forwarding are set.
        /// </summary>
        public IMacroNode
        CopyMacro(IMacroNode macro)
        {
            if (!Autodesk.AutoCAD.Internal.DebugUtil.Verify((macro != null)))
                return null;

            IMacroNode copied = ((macro as BaseNode).Clone()) as IMacroNode;

            MacroNode node = (copied as MacroNode);
            node.m_owner = this;
            node.NodeModified += new NodeModifiedEventHandler(macro_NodeModified);

            return copied;
        }

        /// <summary>
        /// Counts up from 1 until the formatted name is free as a key, as a command and as a
        /// default save file. For example, if a file for count 1 exists in the recording folder,
        /// count 2 is tried next.
        /// </summary>
        internal string
        GenerateDefaultMacroName()
        {
            int count = 1;

            string macrofmt = LocalResources.DEFAULT_MACRO_NAME_FORMAT;
            string newName;
            do
            {
                newName = string.Format(macrofmt, count++);
            } while (m_proxiesColl.ContainsKey(newName) ||
                     (Autodesk.AutoCAD.Internal.Utils.IsCommandNameInUse(newName) != CommandTypeFlags.None) ||
                     System.IO.File.Exists(GetDefaultSavePath(newName)));

            return newName;
        }

        /// <summary>
        /// Forwards a macro's node changes through the services object with the original sender.
        /// </summary>
        void macro_NodeModified(object senderNode, NodeModifiedEventArgs ea)
        {
            m_services.FireNodeModified(senderNode, ea);
        }

        /// <summary>
        /// Same search as GetProxy(IMacroNode), but without the null check.
        /// </summary>
        private MacroProxy
        ProxyFromNode(
            IMacroNode macro)
        {
            foreach (MacroProxy proxy in m_proxiesColl.Values)
            {
                if (proxy.Macro == macro)
                    return proxy;
            }

            return null;
        }

        #endregion // Interface implementation

        #region MRUList

        /// <summary>
        /// Exposes the live list, so changes made through it raise the same MRU events.
        /// </summary>
        public System.Collections.Generic.IList<string>
        MRUList
        {
            get
            {
                return this.m_MRUList;
            }
        }

        /// <summary>
        /// Keeps only string-kind values with non-empty data, in the order GetValueNames returns
        /// them; it returns an empty list when the key is missing.
        /// </summary>
        private static List<string>
        GetRawMRUFromFromRegistry()
        {
            List<string> list = new List<string>();

            using (RegistryKey mruKey = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.OpenSubKey(MRUKey, /*bWriteAccess */ false))
            {
                if (mruKey == null)
                {
                    return list;
                }

                foreach (string mruName in mruKey.GetValueNames())
                {
                    if (Microsoft.Win32.RegistryValueKind.String == mruKey.GetValueKind(mruName))
                    {
                        // Read registry
                        string macroName = (mruKey.GetValue(mruName) as string);

                        // Add verified data into Mru-list
                        if (Autodesk.AutoCAD.Internal.DebugUtil.Verify((!string.IsNullOrEmpty(macroName))))
                        {
                            list.Add(macroName);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Clearing first means entries that the registry no longer holds do not survive the
        /// reload.
        /// </summary>
        internal void LoadMRUListFromRegistry()
        {
            this.ClearMRUList();

            this.LoadMRUListFromList(GetRawMRUFromFromRegistry());
        }

        /// <summary>
        /// Skips names that have no proxy and stops after MRUListSize accepted names. Each name is
        /// inserted at the front, so the input [A, B, C] ends up as [C, B, A].
        /// </summary>
        private void LoadMRUListFromList(List<string> list)
        {
            int mruIndex = 0;
            foreach (string macroName in list)
            {
                if (HasMacro(macroName))
                {
                    AddToMRUList(macroName);

                    if (++mruIndex >= MRUListSize)
                        break;
                }
            }
        }

        /// <summary>
        /// A new name drops the last entry when the list is full, then goes in at index 0. A name
        /// already present is moved to index 0, or left alone when it is already there. With size
        /// 4, [A,B,C,D] plus E gives [E,A,B,C], and adding C then gives [C,E,A,B].
        /// </summary>
        public void AddToMRUList(string macro)
        {
            if (!Autodesk.AutoCAD.Internal.DebugUtil.Verify((!string.IsNullOrEmpty(macro))))
                return;

            int index = this.GetIndexOfMacroInMRUList(macro);

            if (index < 0)
            {
                // The list is full when it holds MRUListSize entries, for example 4.
                if (m_MRUList.Count > (MRUListSize - 1))
                {
                    m_MRUList.RemoveAt(MRUListSize - 1);
                }

                m_MRUList.Insert(0, macro);
            }
            else if (0 < index)
            {
                m_MRUList.Move(index, 0);
            }
        }

        private void ReplaceMRUList(string oldMacro, string newMacro)
        {
            if (!Autodesk.AutoCAD.Internal.DebugUtil.Verify(!string.IsNullOrEmpty(oldMacro)))
                return;
            if (!Autodesk.AutoCAD.Internal.DebugUtil.Verify(!string.IsNullOrEmpty(newMacro)))
                return;

            // This comparison is case-sensitive, so a rename that changes only letter case still
            // updates the entry.
            if (string.Compare(oldMacro, newMacro) == 0)
                return;

            int iIndex = this.GetIndexOfMacroInMRUList(oldMacro);

            if (iIndex >= 0)
            {
                this.m_MRUList[iIndex] = newMacro;
            }
        }

        private void RemoveFromMRUList(
            string macroName)
        {
            int iIndex = -1;

            // Repeats until no match remains, which removes every entry equal to the name ignoring
            // case.
            while (-1 != (iIndex = GetIndexOfMacroInMRUList(macroName)))
            {
                m_MRUList.RemoveAt(iIndex);
            }
        }

        private void ClearMRUList()
        {
            m_MRUList.Clear();
        }

        /// <summary>
        /// Case-insensitive linear search that returns the first match, or -1.
        /// </summary>
        private int GetIndexOfMacroInMRUList(string macroName)
        {
            for (int i = 0; i < m_MRUList.Count; i++)
            {
                if (0 == string.Compare(macroName, m_MRUList[i], true))
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion // MRUList

        #region Members

        /// <summary>
        /// Static and public, so a change applies to all later MRU trimming; the list's constructor
        /// receives the value current at that time.
        /// </summary>
        public static int MRUListSize = 4;

        #endregion // Members

        #region MacroClone

        /// <summary>
        /// Wraps a clone of a macro that reports the original's name, and registers it as the
        /// document's playback macro for as long as it lives. Dispose clears that registration and
        /// the event forwarding.
        /// </summary>
        internal class MacroClone : IInvokable, System.IDisposable
        {
            IMacroNode m_macro = null;
            ClonedMacroWithName m_clone = null;

            DocumentData m_docData;
            MacroManager m_macroManager;

            internal MacroClone(IMacroNode macro)
            {
                m_macro = macro;

                // Playback works on this copy, so the stored macro stays unchanged.
                INode cloned = ((macro as BaseNode).Clone()) as IMacroNode;

                // The clone's Name getter returns mName, so the clone reports the original macro's
                // name.
                m_clone = new ClonedMacroWithName(ref cloned);
                m_clone.mName = macro.Name;

                // The clone is published as the playback macro of the document data that
                // RecorderServices returns.
                m_docData = RecorderServices.Instance().GetDocumentData() as DocumentData;
                m_docData.PlaybackMacroInternal = m_clone;

                // Attach node modified events
                m_macroManager = RecorderServices.Instance().Macros as MacroManager;

                m_clone.m_owner = m_macroManager;
                // The clone's node changes are forwarded through the manager like those of a
                // stored macro.
                m_clone.NodeModified += new NodeModifiedEventHandler(m_macroManager.macro_NodeModified);
            }

            public void Dispose()
            {
                // Clearing the playback macro here pairs with setting it in the constructor.
                m_docData.PlaybackMacroInternal = null;

                m_clone.NodeModified -= new NodeModifiedEventHandler(m_macroManager.macro_NodeModified);
            }

            public bool
            CanInvoke
            {
                get
                {
                    return m_clone.CanInvoke;
                }
            }

            /// <summary>
            /// Delegates directly to the clone's InvokeAsync.
            /// </summary>
            public async System.Threading.Tasks.Task<InvokeStatus>
            InvokeAsync()
            {
                return await m_clone.InvokeAsync();
            }

            public void
            PreInvoke()
            {
                m_clone.PreInvoke();
            }

            /// <summary>
            /// 重命名克隆的宏.
            /// </summary>
            internal class ClonedMacroWithName : MacroNode
            {
                /// <summary>
                /// Name reported by the clone; it stays null until set.
                /// </summary>
                public string
                mName;

                internal ClonedMacroWithName(ref INode srcMacro)
                    : base(ref srcMacro)
                {
                    Autodesk.AutoCAD.Internal.DebugUtil.Assert(srcMacro is MacroNode);
                }

                /// <summary>
                /// Overrides Name so the clone reports mName instead of its inherited name.
                /// </summary>
                public override string
                Name
                {
                    get
                    {
                        return this.mName;
                    }
                }
            }
        }

        #endregion // MacroClone

        /// <summary>
        /// Represents a #SynchronizationContext for a single thread.
        /// </summary>
        /// <remarks>
        /// This SynchronizationContext is simple: it does NOT have any "Send" or "Post" to other thread.
        /// (If other threads use it, the behavior is undefined.)
        /// </remarks>
        private class MyContext : SynchronizationContext
        {
            public MyContext()
                : base()
            {
            }

            /// <summary>
            /// Runs the callback at once on the posting thread instead of queuing it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object s)
            {
                // 由于在ACMR线程调用这里AcDbTransaction.AddNewlyCreatedDBObject(-newObjId, true)时会抛异常。未深究其原因。
                d(s);
            }
        }

        #region FileItem

        /// <summary>
        /// Records a macro file and whether its base name can be used as a command; the status is
        /// decided once, in the constructor.
        /// </summary>
        internal class FileItem
        {
            public enum StatusFlag
            {
                eUnknown = 0x01,
                eInvalidCmdName = 0x02
            };

            private System.IO.FileInfo
            mfile;

            private StatusFlag
            mstatus;

            public FileItem(System.IO.FileInfo fi)
            {
                this.mfile = fi;
                this.mstatus = StatusFlag.eUnknown;

                // Validate it's macro name
                string macroName = MacroProxy.GetBaseName(this.mfile);
                MacroNameStatus validateFlag = RecorderServices.Instance().Macros.ValidateMacroName(macroName);
                // Other results, such as MacroNameInUse or OK, leave the status as eUnknown.
                switch (validateFlag)
                {
                    case MacroNameStatus.InvalidCharacters:
                    case MacroNameStatus.NameTooLong:
                    case MacroNameStatus.ProtectedCommandName:
                        this.mstatus = StatusFlag.eInvalidCmdName;
                        break;
                }
            }

            public string File
            {
                get { return this.mfile.FullName; }
            }

            public string BaseName
            {
                get { return MacroProxy.GetBaseName(this.mfile); }
            }

            public StatusFlag Status
            {
                get { return mstatus; }
                set { mstatus = value; }
            }
        }

        #endregion // FileItem

        #region UnloadableMacrosNotifier

        // 为了实现在装入加载路径上的宏时报错。
        internal class UnloadableMacrosNotifier : System.Collections.Generic.List<FileItem>
        {
            /// <summary>
            /// Shows one balloon whose title includes the number of invalid files, and returns
            /// quietly when no balloon manager is available.
            /// </summary>
            public void InfoBalloonNotify()
            {
                Autodesk.AutoCAD.Internal.Windows.InfoBalloonManager mgr = Autodesk.AutoCAD.Internal.Windows.InfoBalloonManager.GetManager();

                if (mgr == null)
                {
                    return;
                }

                Autodesk.AutoCAD.Internal.Windows.InfoBalloonEventArgs ea = new Autodesk.AutoCAD.Internal.Windows.InfoBalloonEventArgs(
                "ArInvalidMacroName",
                @"Action Recorder",
                string.Format(LocalResources.BUBBLE_TITLE, this.Count),
                LocalResources.BUBBLE_CONTENT,
                LocalResources.BUBBLE_CONTENT_EXTENDED,
                null);

                mgr.ShowInfoBalloon(ea);
            }
        }

        #endregion // UnloadableMacrosNotifier
    }

    #endregion // MacroManager
}

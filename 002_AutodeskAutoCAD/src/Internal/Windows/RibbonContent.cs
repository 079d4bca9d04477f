/*
 * Builds the runtime ribbon, quick access toolbar, application menu and help buttons from WPF
 * resource dictionaries, and prunes each item whose command tag is disabled in the session, along
 * with emptied menus and stray separators. Two static dictionaries drive this. The frame resources
 * are loaded lazily from the APPFRAMERESOURCES system variable. The control resources are merged
 * one file at a time from a registry list of id prefixes, with each file loaded when a requested
 * id starts with its prefix. A RibbonContent instance indexes one menu group's tab and panel
 * sources after Initialize. RibbonWorkspace rebuilds its workspace root from the live ribbon
 * control when SaveWorkspace runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using Autodesk.Windows;

using ADRibbonRoot = Autodesk.AutoCAD.Customization.RibbonRoot;
using ADRibbonItem = Autodesk.AutoCAD.Customization.RibbonItem;
using ADRibbonPanelSource = Autodesk.AutoCAD.Customization.RibbonPanelSource;
using RibbonItem = Autodesk.Windows.RibbonItem;
using RibbonSeparator = Autodesk.Windows.RibbonSeparator;
using RibbonMenuItem = Autodesk.Windows.RibbonMenuItem;
using RibbonGallery = Autodesk.Windows.RibbonGallery;
using RibbonCombo = Autodesk.Windows.RibbonCombo;
using RibbonList = Autodesk.Windows.RibbonList;
using RibbonTab = Autodesk.Windows.RibbonTab;
using RibbonPanel = Autodesk.Windows.RibbonPanel;
using RibbonPanelSource = Autodesk.Windows.RibbonPanelSource;
using RibbonItemCollection = Autodesk.Windows.RibbonItemCollection;
using MenuContent = Autodesk.Windows.MenuContent;
using System.Diagnostics;
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Internal.Windows
{
  public class RibbonContent
  {
    /// <summary>
    /// For a resource key K, a string stored under this prefix plus K names a command; while
    /// CheckTagBeforeLoad is set and that command is disabled, K is skipped.
    /// </summary>
    private const string TagString = "OemCheckTag_";

    /// <summary>
    /// Keyed by ElementID and filled only by Initialize; it stays null if no tab source was seen,
    /// so lookups then return null.
    /// </summary>
    private Dictionary<string, RibbonTabSource> mTabElements;
    private Dictionary<string, ADRibbonPanelSource> mPanelElements;
    private MenuGroupTypeEnum mType;
    private string msMenuGroupName;
    private string msFileName;
    private MenuGroupData mMenuGroupData;

    /// <summary>
    /// Runs once, before any static member is used, so tooltip and item initialization events are
    /// hooked before any control is produced here.
    /// </summary>
    static RibbonContent()
    {
      ComponentManager.ToolTipOpened += new EventHandler(ResolveContent.ComponentManager_ToolTipOpened);
      ComponentManager.ItemInitialized += new EventHandler<RibbonItemEventArgs>(ResolveContent.ComponentManager_ItemInitialized);
    }

    /// <summary>
    /// Merged view of every loaded control resource file; it is created by the first
    /// successful-path call to LoadControlResource and stays null until then.
    /// </summary>
    static System.Windows.ResourceDictionary mRibbonControls = null;

    static System.Windows.ResourceDictionary mAppFrameResources = null;

    static AutoCAD.Ribbon.ITabEvaluator mContextualTabEvaluator;

    /// <summary>
    /// Maps an id prefix to the URI of a control resource file not yet merged; an entry is removed
    /// as soon as its file is loaded.
    /// </summary>
    static Dictionary<string, string> mUnreadControlResourceFiles = null;

    /// <summary>
    /// Loaded on first read; if the factory throws, the exception text goes to the active
    /// document's command line (when there is one), null is returned, and the next read tries again
    /// because the field is still null.
    /// </summary>
    public static AutoCAD.Ribbon.ITabEvaluator ContextualTabEvaluator
    {
      get
      {
        if (mContextualTabEvaluator == null)
        {
          try
          {
            mContextualTabEvaluator = AutoCAD.Ribbon.TabEvaluatorFactory.Load();
          }
          catch(System.Exception e)
          {
            var doc = AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc!=null)
            {
              doc.Editor.WriteMessage(e.ToString());
            }
          }
        }
        return mContextualTabEvaluator;
      }
    }
    /// <summary>
    /// An empty or null command counts as enabled; otherwise the upper-cased name must be enabled
    /// as a command or as a system variable, e.g. "line" is checked as "LINE".
    /// </summary>
    static bool IsCommandEnabled(string cmd)
    {
      if (string.IsNullOrEmpty(cmd)) return true;
      string upperCmd = cmd.ToUpper();
      return AutoCAD.Internal.SubSetting.IsCommandEnabled(upperCmd) || AutoCAD.Internal.SubSetting.IsSysVarEnabled(upperCmd);
    }
    /// <summary>
    /// Walks backwards so removals never shift unvisited indexes, and Count is reread each step, so
    /// a separator exposed at the end is also removed: [A, Sep, Sep] becomes [A, Sep] and then [A].
    /// Leading separators and runs of separators are removed the same way.
    /// </summary>
    static void CollapseSeparators(IList col)
    {
      for (int i = col.Count - 1; i >= 0; i--)
      {
        if (col[i] is RibbonSeparator)
        {
          if (i == 0 || i == col.Count - 1 || col[i - 1] is RibbonSeparator)
          {
            col.RemoveAt(i);
          }
        }
      }
    }
    /// <summary>
    /// Returns false when the item must be removed. A non-null Tag is cast to string as a command
    /// name, so a non-string Tag throws here. After it passes, the Tag is cleared, so a cached item
    /// is checked only once. Children of menu items, galleries and combos are then pruned
    /// recursively.
    /// </summary>
    private static bool Subset(RibbonItem item)
    {
      if (item.Tag!= null)
      {
        string cmd = (string)item.Tag;
        if (!IsCommandEnabled(cmd))
        {
          return false;
        }
        item.Tag = null;
        string itemId = item.Id;
        // When SAVE is enabled, the viewer and toolbar DWGCONVERT variants are dropped; otherwise
        // the save-as variant is dropped, so one form of the command remains.
        if (cmd == "DWGCONVERT")
        {
          // custom check here due to AutoCAD internal checks for Convert proper.
          if (IsCommandEnabled("SAVE"))
          {
            if (itemId == "AcDWGConvert_Viewer" || itemId == "AcQATDWGConvert")
            {
              return false;
            }
          }
          else
          {
            if (itemId == "AcSaveAs_DWGConvert")
            {
              return false;
            }
          }
        }
      }

      RibbonMenuItem rmi = item as RibbonMenuItem;
      if (rmi != null)
      {
        // Captured before pruning, so a menu item that never had children is kept, while one whose
        // children were all removed is dropped. Galleries and combos are kept even when emptied.
        bool hadItems = rmi.HasItems;
        SubsetCollection(rmi.Items);
        if (hadItems && !rmi.HasItems) return false;
      }
      else
      {
        RibbonGallery rg = item as RibbonGallery;
        if (rg!=null)
        {
          SubsetCollection(rg.MenuItems);
        }
        else
        {
          RibbonCombo rc = item as RibbonCombo;
          if (rc != null)
          {
            SubsetCollection(rc.MenuItems);
          }
        }
      }
      return true;
    }
    /// <summary>
    /// A null collection is ignored. Each entry is cast to RibbonItem, so any other element type
    /// throws. Separators are collapsed after pruning because removals can leave them adjacent or
    /// at the ends.
    /// </summary>
    static void SubsetCollection(IList col)
    {
      if (col == null) return;

      for (int i = col.Count - 1; i >= 0; i--)
      {
        bool retVal = Subset((RibbonItem)col[i]);
        if (!retVal)
        {
          col.RemoveAt(i);
        }
      }
      CollapseSeparators(col);
    }
    /// <summary>
    /// Prunes the shared resource collection in place on each read; a missing key yields null,
    /// which SubsetCollection accepts.
    /// </summary>
    internal static Collection<RibbonItem> ZeroDocQAT
    {
      get
      {
        var retVal = (Collection<RibbonItem>)AppFrameResources["ZeroDocQAT"];
        SubsetCollection(retVal);
        return retVal;
      }
    }

    /// <summary>
    /// Also copies each item's Id into its UID after pruning.
    /// </summary>
    public static Collection<RibbonItem> NonZeroDocQAT
    {
      get
      {
        var retVal = (Collection<RibbonItem>)AppFrameResources["NonZeroDocQAT"];
        SubsetCollection(retVal);
        if (retVal != null)
        {
          foreach (RibbonItem item in retVal)
          {
            item.UID = item.Id;
          }
        }
        return retVal;
      }
    }

    /// <summary>
    /// The result is dereferenced, so a missing resource throws NullReferenceException instead of
    /// returning null.
    /// </summary>
    internal static MenuContent ZeroDocAppMenu
    {
      get
      {
        var retVal = (MenuContent)AppFrameResources["ZeroDocAppMenu"];
        SubsetCollection(retVal.Items);
        return retVal;
      }
    }

    internal static MenuContent NonZeroDocAppMenu
    {
      get
      {
        var retVal = (MenuContent)AppFrameResources["NonZeroDocAppMenu"];
        SubsetCollection(retVal.Items);
        return retVal;
      }
    }

    internal static RibbonItemCollection ZeroDocHelpButton
    {
      get
      {
        var retVal = (RibbonItemCollection)AppFrameResources["ZeroDocHelpButton"];
        SubsetCollection(retVal);
        return retVal;
      }
    }

    /// <summary>
    /// Picks between two resource keys depending on whether Connect is enabled, then prunes the
    /// chosen collection.
    /// </summary>
    internal static RibbonItemCollection NonZeroDocHelpButton
    {
      get
      {
        RibbonItemCollection retVal = null;

        // Ensure that the ribbon help icons are updated correctly by checking
        // directly if Connect is enabled in this session.
        if (AutoCAD.ApplicationServices.Application.IsConnectEnabled())
        {
          retVal = (RibbonItemCollection)AppFrameResources["NonZeroDocConnectHelpButton"];
        }
        else
        {
          retVal = (RibbonItemCollection)AppFrameResources["NonZeroDocHelpButton"];
        }
        
        SubsetCollection(retVal);
        return retVal;
      }
    }

    internal static RibbonItemCollection StayConnectedButtonItems
    {
      get
      {
        var retVal = (RibbonItemCollection)AppFrameResources["StayConnectedButtonItems"];
        SubsetCollection(retVal);
        return retVal;
      }
    }

    /// <summary>
    /// Loaded once from the URI held in the APPFRAMERESOURCES system variable and cached for the
    /// rest of the session.
    /// </summary>
    internal static ResourceDictionary AppFrameResources
    {
      get
      {
        if (mAppFrameResources == null)
        {
          string frameResourcesUri = (string)AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("APPFRAMERESOURCES");
          mAppFrameResources = new ResourceDictionary();
          mAppFrameResources.Source = new Uri(frameResourcesUri);
        }
        return mAppFrameResources;
      }
    }

    /// <summary>
    /// On first access, reads each value under the RibbonControls key below the machine product
    /// root as a prefix-to-URI pair, then merges the entry with the empty name at once. Any
    /// exception is swallowed, which keeps whatever pairs were read before it. If the key is
    /// absent, the dictionary stays empty and mRibbonControls stays null.
    /// </summary>
    private static Dictionary<string, string> UnreadControlResourceFiles
    {
      get
      {
        if (mUnreadControlResourceFiles == null)
        {
          mUnreadControlResourceFiles = new Dictionary<string, string>();
          try
          {
            using (RegistryKey machineRibbonKey = Registry.LocalMachine.OpenSubKey(AutoCAD.DatabaseServices.HostApplicationServices.Current.MachineRegistryProductRootKey + "\\RibbonControls"))
            {
              if (machineRibbonKey != null)
              {
                string[] valueNames = machineRibbonKey.GetValueNames();
                foreach (string valueName in valueNames)
                {
                  string source = (string)machineRibbonKey.GetValue(valueName);
                  mUnreadControlResourceFiles.Add(valueName, source);
                }
                LoadControlResource("");
              }
            }
          }
          catch
          {
          }
        }
        return mUnreadControlResourceFiles;
      }
    }

    /// <summary>
    /// The entry is removed before loading, so a file that fails to load is not retried; an unknown
    /// name throws KeyNotFoundException, which is swallowed. The file with the empty name is also
    /// published to Module.mRibbonResourceDictionary when that is not set yet.
    /// </summary>
    private static void LoadControlResource(string name)
    {
      try
      {
        string source = mUnreadControlResourceFiles[name];
        mUnreadControlResourceFiles.Remove(name);
        ResourceDictionary subItems = new ResourceDictionary();
        subItems.Source = new Uri(source);
        if (mRibbonControls == null)
        {
          mRibbonControls = new ResourceDictionary();
        }
        mRibbonControls.MergedDictionaries.Add(subItems);
        if (string.IsNullOrEmpty(name) && AutoCAD.Windows.Module.mRibbonResourceDictionary == null)
        {
          AutoCAD.Windows.Module.mRibbonResourceDictionary = subItems;
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Only named controls that are not menu items are listed by GetAllRibbonControls.
    /// </summary>
    static bool IsListable(RibbonItem item)
    {
      if (string.IsNullOrEmpty(item.Name))
      {
        return false;
      }

      if (item is RibbonMenuItem)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Recurses into merged dictionaries and skips any dictionary whose Source was already visited.
    /// Keys are looked up through TryGetControlFromResource without cloning, so the listed items
    /// are the shared resource instances.
    /// </summary>
    static void GetAllRibbonControlsWorker(Collection<ResourceDictionary> dicts, List<RibbonItem> supportedControls, List<Uri> visited)
    {
      foreach (ResourceDictionary eachDictionary in dicts)
      {
        if (!visited.Contains(eachDictionary.Source))
        {
          visited.Add(eachDictionary.Source);
          foreach (Object dictionaryKey in eachDictionary.Keys)
          {
            string eachKey = dictionaryKey as string;
            RibbonItem eachItem;
            if (!string.IsNullOrEmpty(eachKey) && TryGetControlFromResource<RibbonItem>(eachKey, false, out eachItem)&& IsListable(eachItem))
            {
              supportedControls.Add(eachItem);
            }
          }
          GetAllRibbonControlsWorker(eachDictionary.MergedDictionaries, supportedControls, visited);
        }
      }
    }

    /// <summary>
    /// Loads every pending file first, iterating over a copy of the keys because
    /// LoadControlResource removes entries. Tag checking is switched on only for the walk, and the
    /// finally block turns it off so that a throw does not leave later lookups filtered.
    /// </summary>
    public static IEnumerable<RibbonItem> GetAllRibbonControls()
    {
      string[] keys = new string[UnreadControlResourceFiles.Keys.Count];
      UnreadControlResourceFiles.Keys.CopyTo(keys,0);
      for(int i = 0; i < keys.Length; i++)
      {
        LoadControlResource(keys[i]);
      }
      List<RibbonItem> supportedControls = new List<RibbonItem>();
      List<Uri> visited = new List<Uri>();
      try 
      {
        CheckTagBeforeLoad = Autodesk.AutoCAD.Internal.Utils.IsOEM(); 
        GetAllRibbonControlsWorker(mRibbonControls.MergedDictionaries, supportedControls, visited);
      }
      finally
      {
        CheckTagBeforeLoad = false;
      }
      return supportedControls;
    }

    /// <summary>
    /// Set only while GetAllRibbonControls walks the dictionaries; single lookups leave it false.
    /// </summary>
    static bool CheckTagBeforeLoad
    {
      get;
      set;
    }

    /// <summary>
    /// Returns false for an unknown key, a value of another type, a disabled command, or any
    /// exception. A ribbon item is pruned in place by Subset and given the key as Id on the stored
    /// instance, and it is cloned only when bClone is true, so callers that clone get independent
    /// copies.
    /// </summary>
    private static bool TryGetControlFromResource<T>(string sId, bool bClone,  out T itemOut) where T : class
    {
      itemOut = null;
      try
      {
        if (mRibbonControls.Contains(sId))
        {
          // Keys that already carry the tag prefix are never filtered. A non-string tag value
          // reads as null, which IsCommandEnabled treats as enabled.
          if (CheckTagBeforeLoad && !sId.StartsWith(TagString) && mRibbonControls.Contains(TagString + sId) && !IsCommandEnabled(mRibbonControls[TagString + sId] as string))  
          {
            return false;
          }

          T itemTemp = mRibbonControls[sId] as T;
          if (itemTemp == null)
          {
            return false;
          }

          if (itemTemp is RibbonItem)
          {
            var ctemp = itemTemp as RibbonItem;

            if (!Subset(ctemp)) return false;

            ctemp.Id = sId;
            if (bClone)
            {
              ctemp = ctemp.Clone();
            }

            // The result's ImageBinding is set from the list stored in the dictionary rather than
            // left as produced by Clone.
            if (ctemp is RibbonList)
            {
              ctemp.ImageBinding = (mRibbonControls[sId] as RibbonList).ImageBinding;
            }

          itemOut = ctemp as T;
          }
          else if (itemTemp is AutoCAD.StatusBar.StatusBarItem)
          {
            var sbTemp = itemTemp as AutoCAD.StatusBar.StatusBarItem;
            // For status bar items, the Tag is the command name; a missing or non-string Tag
            // counts as enabled.
            if (!IsCommandEnabled(sbTemp.Tag as string)) return false;
            itemOut = itemTemp;
          }
          else
          {
            itemOut = itemTemp;
          }
          return true;
        }
      }
      catch (System.Exception )
      {
      }
      
      return false;
    }
    
    /// <summary>
    /// Registers a pending control file under an id prefix; empty arguments are ignored and the
    /// first registration for a prefix wins. Reading UnreadControlResourceFiles first triggers the
    /// registry read and the default file load.
    /// </summary>
    public static void AddRibbonControls(string sId, string sUri)
    {
      if (string.IsNullOrEmpty(sId) || string.IsNullOrEmpty(sUri))
      {
        return;
      }

      var urcfs = UnreadControlResourceFiles;
      if (urcfs.ContainsKey(sId))
      {
        return;
      }

      urcfs.Add(sId, sUri);
    }

    /// <summary>
    /// Tries the merged controls first. On a miss, it loads each pending file whose prefix starts
    /// sId and retries, stopping at the first hit; e.g. a pending prefix "AcMy" is loaded for the
    /// id "AcMyButton". The returned item is a clone.
    /// </summary>
    internal static T GetControlFromResource<T>(string sId) where T : class
    {
      if (string.IsNullOrEmpty(sId))
      {
        return null;
      }

      // Forces the registry read and default file load before the first lookup, so mRibbonControls
      // exists whenever the registry lists files.
      var urcfs = UnreadControlResourceFiles;
      T retVal = null;
      if (!TryGetControlFromResource<T>(sId, true, out retVal))
      {
        string[] keys = new string[UnreadControlResourceFiles.Keys.Count];
        UnreadControlResourceFiles.Keys.CopyTo(keys,0);
        for(int i = 0; i < keys.Length; i++)
        {
          if (sId.StartsWith(keys[i]))
          {
            LoadControlResource(keys[i]);
            if (TryGetControlFromResource<T>(sId, true, out retVal))
            {
              break;
            }
          }
        }
      }
      return retVal;
    }

    /// <summary>
    /// UID mirrors the resource key, which TryGetControlFromResource stored in Id.
    /// </summary>
    public static RibbonItem GetRibbonControl(string sId)
    {
      var control = GetControlFromResource<RibbonItem>(sId);
      if (control != null)
      {
        control.UID = control.Id;
      }
      return control;
    }

    /// <summary>
    /// Reading NonZeroDocQAT re-prunes the shared collection; the first item whose Id matches
    /// ordinally is cloned so the caller cannot alter the shared toolbar.
    /// </summary>
    public static RibbonItem GetNonZeroDocumentQATControl(string sId)
    {
      if (string.IsNullOrEmpty(sId))
      {
        return null;
      }
      
      RibbonItem retVal = null;
      foreach (RibbonItem item in NonZeroDocQAT)
      {
        if (string.CompareOrdinal(item.Id, sId) == 0)
        {
          retVal = item.Clone();
          break;
        }
      }

      if (retVal != null)
      {
        retVal.UID = retVal.Id;
      }

      return retVal;
    }
   

    /// <summary>
    /// Only stores its arguments; tab and panel lookups return null until Initialize is called.
    /// </summary>
    internal RibbonContent(MenuGroupTypeEnum type, string sMenuGroupName, string sFileName, MenuGroupData menuGroupData)
    {
      mType = type;
      msMenuGroupName = sMenuGroupName;
      msFileName = sFileName;
      mMenuGroupData = menuGroupData;
    }

    internal string MenuGroupName
    {
      get
      {
        return msMenuGroupName;
      }
    }

    internal string FileName
    {
      get
      {
        return msFileName;
      }
    }

    internal MenuGroupData MenuGroupData
    {
      get
      {
        return mMenuGroupData;
      }
    }

    internal IEnumerable<RibbonTabSource> TabElements
    {
      get
      {
        if (mTabElements == null)
        {
          return null;
        }
        else
        {
          return mTabElements.Values;
        }
      }
    }

    /// <summary>
    /// Builds a new tab carrying only header data (title, name, id, key tip, merge flag) and no
    /// panels. Aliases, when present, go into a Tag dictionary under AliasKey.
    /// </summary>
    internal RibbonTab GetTab(string id)
    {
      if (string.IsNullOrEmpty(id))
      {
        return null;
      }

      RibbonTabSource elem = GetTabElement(id);
      if (elem == null)
      {
        return null;
      }

      RibbonTab retVal = new RibbonTab();
      retVal.Title = elem.Text;

      retVal.Name = elem.Name;
      retVal.Id = elem.Id;
      retVal.KeyTip = elem.KeyTip;
      retVal.IsMergedContextualTab = (elem.DisplayType == ContextualTabDisplayType.Merged);
      if (elem.Aliases != null)
      {
        var aliases = AutoCAD.Ribbon.RibbonUtil.GetAliases(elem.Aliases);
        if (aliases != null)
        {
          Dictionary<string, object> tag = new Dictionary<string, object>();
          tag.Add(AutoCAD.Ribbon.ExtensionMethod.AliasKey, aliases);
          retVal.Tag = tag;
        }
      }
      return retVal;
    }

    /// <summary>
    /// With tabs indexed, a null id makes TryGetValue throw ArgumentNullException; callers like
    /// GetTab screen empty ids first.
    /// </summary>
    internal RibbonTabSource GetTabElement(string id)
    {
      if (mTabElements == null)
      {
        return null;
      }

      RibbonTabSource retVal;
      mTabElements.TryGetValue(id, out retVal);
      return retVal;
    }

    internal ADRibbonPanelSource GetRibbonPanelElement(string id)
    {
      if (mPanelElements == null)
      {
        return null;
      }
      ADRibbonPanelSource retVal;
      mPanelElements.TryGetValue(id, out retVal);
      return retVal;
    }

    /// <summary>
    /// Can be called more than once to add sources; the first source seen for an ElementID wins and
    /// later duplicates are ignored. Each dictionary is created only when its list has at least one
    /// entry.
    /// </summary>
    internal void Initialize(ADRibbonRoot ribbonRoot)
    {
      // Process the panels.
      foreach (ADRibbonPanelSource panelsource in ribbonRoot.RibbonPanelSources)
      {
        if (mPanelElements == null)
        {
          mPanelElements = new Dictionary<string, ADRibbonPanelSource>();
        }
        if (!mPanelElements.ContainsKey(panelsource.ElementID))
        {
          mPanelElements.Add(panelsource.ElementID, panelsource);
        }
      }

      // Process the Tabs.
      foreach (RibbonTabSource tab in ribbonRoot.RibbonTabSources)
      {
        if (mTabElements == null)
        {
          mTabElements = new Dictionary<string, RibbonTabSource>();
        }
        if (!mTabElements.ContainsKey(tab.ElementID))
        {
          mTabElements.Add(tab.ElementID, tab);
        }
      }
    }

    /// <summary>
    /// Searches panel sources in dictionary order and returns the first match.
    /// </summary>
    internal ADRibbonItem FindItem(string uid)
    {
      if (mPanelElements == null)
      {
        return null;
      }

      foreach (ADRibbonPanelSource panelSrc in mPanelElements.Values)
      {
        ADRibbonItem item = panelSrc.FindItem(uid);
        if (item != null)
        {
          return item;
        }
      }

      return null;
    }

    /// <summary>
    /// Resolves one customization item using this group's name, file and menu group data.
    /// </summary>
    internal RibbonItem Resolve(ADRibbonItem ribbonElement)
    {
      ResolveReferencesData data = new ResolveReferencesData(MenuGroupName, FileName, this.MenuGroupData, false);
      return ResolveContent.Resolve(ribbonElement, data);
    }

    /// <summary>
    /// Returns null when either the panel source or the menu group data is missing.
    /// </summary>
    internal static RibbonPanelSource CreateRibbonPanelSource(ADRibbonPanelSource panelSource, string menuGroupName, string fileName, MenuGroupData menuGroupData)
    {
      if (panelSource == null || menuGroupData == null)
      {
        return null;
      }
      ResolveReferencesData data = new ResolveReferencesData(menuGroupName, fileName, menuGroupData, false);
      return ResolveContent.Resolve(panelSource, data);
    }

    /// <summary>
    /// Variant taking macros keyed by string; it returns null when the panel source or the macro
    /// table is missing, and passes true to ResolveReferencesData where the other overload passes
    /// false.
    /// </summary>
    public static RibbonPanelSource CreateRibbonPanelSource(ADRibbonPanelSource panelSource, string menuGroupName, string fileName, Dictionary<string, MenuMacro> menuMacros)
    {
      if (panelSource == null || menuMacros == null)
      {
        return null;
      }
      ResolveReferencesData data = new ResolveReferencesData(menuGroupName, fileName, menuMacros, true);
      return ResolveContent.Resolve(panelSource, data);
    }

    //PUBLIC API
    public static RibbonItemCollection CreateRibbonCommandButtons(Collection<MenuMacro> menumacros)
    {
      // Builds one button per macro, each a fresh clone of the "AcRibbonCommandButton" resource. A
      // RibbonMenuMacro from the matching group replaces the plain macro when found. The method
      // returns null for empty input, no groups, or a missing template, even if buttons were
      // already built.
      if (menumacros == null || menumacros.Count <= 0) return null;

      List<MenuGroupData> menuGroups = RibbonData.GetMenuGroups();
      if (menuGroups == null) return null;

      RibbonItemCollection retval = null;
      foreach (MenuMacro mm in menumacros)
      {
        string menuGroupName = mm.CustomizationSection.MenuGroupName;
        MenuGroupData mgd = GetMenuGroupData(menuGroupName, menuGroups);
        object macro = mm;
        if (mgd != null)
        {
          RibbonMenuMacro rmm = mgd.GetMenuMacro(mm.ElementID);
          if (rmm != null)
          {
            macro = rmm;
          }
        }

        var rcb = (GetRibbonControl("AcRibbonCommandButton") as AutoCAD.Ribbon.RibbonCommandButton);
        if (rcb == null) return null;

        ResolveContent.SetRibbonCommandButton(rcb, macro, mm.CustomizationSection.MenuGroupName, false);

        if (retval == null)
        {
          retval = new RibbonItemCollection();
        }
        retval.Add(rcb);
      }
      return retval;
    }
    /// <summary>
    /// Case-sensitive name match against each group and then its partial menus, one level deep; the
    /// first match wins.
    /// </summary>
    static MenuGroupData GetMenuGroupData(string menuGroupName, List<MenuGroupData> menuGroups)
    {
      foreach (MenuGroupData mgd in menuGroups)
      {
        if (string.Compare(mgd.Name, menuGroupName) == 0)
        {
          return mgd;
        }
        foreach (MenuGroupData pmg in mgd.PartialMenus)
        {
          if (string.Compare(pmg.Name, menuGroupName) == 0)
          {
            return pmg;
          }
        }
      }
      return null;
    }
  }

  /// <summary>
  /// Holds one workspace ribbon root and keeps it in step with the live ribbon control.
  /// </summary>
  internal class RibbonWorkspace
  {
    /// <summary>
    /// A null argument is ignored; otherwise the other workspace's root is copied into this one's,
    /// and a root is created first if there is none.
    /// </summary>
    internal void CopyFrom(RibbonWorkspace ribbonWorkspace)
    {
      if (ribbonWorkspace == null)
      {
        return;
      }
      if (mWorkspaceRoot == null)
      {
        mWorkspaceRoot = new WSRibbonRoot();
      }
      mWorkspaceRoot.CopyFrom(ribbonWorkspace.mWorkspaceRoot);
    }

    Autodesk.AutoCAD.Customization.WSRibbonRoot mWorkspaceRoot;
    internal Autodesk.AutoCAD.Customization.WSRibbonRoot WorkspaceRibbonRoot
    {
      get
      {
        return mWorkspaceRoot;
      }
      set
      {
        mWorkspaceRoot = value;
      }
    }

    /// <summary>
    /// Adopts the given root as is; a null root leaves the current one in place.
    /// </summary>
    internal void ResolveWorkspace(Dictionary<string, RibbonContent> ribbonContents, Autodesk.AutoCAD.Customization.WSRibbonRoot wsRibbonRoot)
    {
      if (wsRibbonRoot == null)
      {
        return;
      }
      mWorkspaceRoot = wsRibbonRoot;
    }

    /// <summary>
    /// Builds a new root from the control's panel title, auto-hide and lock settings. Existing tab
    /// references are indexed by formatted menu group and tab id. Each non-contextual UI tab with a
    /// matching reference has its visibility, active state and panel order copied back. Tabs
    /// without a reference are not carried into the new root.
    /// </summary>
    internal void SaveWorkspace(Autodesk.Windows.RibbonControl ribbonControl)
    {
      if (ribbonControl == null)
      {
        return;
      }

      // Cannot save due to lack of workspace root
      if (mWorkspaceRoot == null)
      {
        return;
      }

      Autodesk.AutoCAD.Customization.WSRibbonRoot wsRibbonRoot=new Autodesk.AutoCAD.Customization.WSRibbonRoot();
      wsRibbonRoot.ShowPanelTitleInHorizontalOrientation = ribbonControl.ShowPanelTitleInHorizontalRibbon;
      wsRibbonRoot.ShowPanelTitleInVerticalOrientation = ribbonControl.ShowPanelTitleInVerticalRibbon;
      wsRibbonRoot.AutoHideMode = AutoCAD.Ribbon.RibbonUtil.ConvertRibbonAutoHideMode(ribbonControl.AutoHideMode);
      wsRibbonRoot.LockMode = AutoCAD.Ribbon.RibbonUtil.ConvertRibbonLockModes(ribbonControl.LockMode);
      Dictionary<string, WSRibbonTabSourceReference> tabIdWSRefDict = new Dictionary<string, WSRibbonTabSourceReference>();

      foreach (WSRibbonTabSourceReference wsTabRef in mWorkspaceRoot.WorkspaceTabs)
      {
        string key = Autodesk.AutoCAD.Customization.RibbonUtil.FormatId(wsTabRef.MenuGroup, wsTabRef.TabId);
        if (!tabIdWSRefDict.ContainsKey(key))
        {
          tabIdWSRefDict.Add(key, wsTabRef);
        }
      }

      // Save properties of workspace
      AutoCAD.Ribbon.RibbonUtil.CopyRibbonControlProperties(this, mWorkspaceRoot);

      foreach (RibbonTab ribbonTab in ribbonControl.Tabs)
      {
        if (!ribbonTab.IsContextualTab)
        {
          WSRibbonTabSourceReference wsTabSourceRef = null;
          // The Contains check ensures the reference still belongs to the stored root before it is
          // moved under the new one.
          if (tabIdWSRefDict.TryGetValue(ribbonTab.Id, out wsTabSourceRef) && mWorkspaceRoot.WorkspaceTabs.Contains(wsTabSourceRef))
          {
            wsTabSourceRef.Show = ribbonTab.IsVisible;
            wsTabSourceRef.IsActive = ribbonTab.IsActive;
            wsTabSourceRef.Parent = wsRibbonRoot;

            // Tabs whose panels have not been built keep their stored panel list unchanged.
            if (ribbonTab.Panels.Count > 0) // which means that tab content is already expanded
            {
              Collection<WSRibbonPanelSourceReference> panelsToOrder = new Collection<WSRibbonPanelSourceReference>();

              foreach (RibbonPanel panel in ribbonTab.Panels)
              {
                // Save the panel order
                WSRibbonPanelSourceReference panelSource = null;
                foreach (WSRibbonPanelSourceReference id in wsTabSourceRef.Panels)
                {
                  if (string.Compare(panel.UID, id.PanelId) == 0)
                  {
                    panelSource = id;
                    break;
                  }
                }
                // A reference already claimed by an earlier UI panel with the same UID is not
                // reused; a fresh reference is made instead.
                if (panelSource != null && !panelsToOrder.Contains(panelSource))
                {
                  AutoCAD.Ribbon.RibbonUtil.CopyRibbonPanelProperties(panel, panelSource);
                }
                else
                {
                  // Every WSRibbonPanelSourceReference in wsTabSourceRef.Panels must have ID
                  // Create a new wsPanelSourceRef for undefined mappings and use Id from UI.
                  panelSource = new WSRibbonPanelSourceReference();
                  AutoCAD.Ribbon.RibbonUtil.CopyRibbonPanelProperties(panel, panelSource);
                  panelSource.PanelId = panel.UID;
                  wsTabSourceRef.Panels.Add(panelSource);
                }
                panelsToOrder.Add(panelSource);
              }
              // The list is rebuilt in UI order, so references matched by no UI panel are dropped:
              // stored [P1, P2, P3] with UI [P3, P1, X] becomes [P3, P1, new X].
              wsTabSourceRef.Panels.Clear();
              foreach (WSRibbonPanelSourceReference panelToOrder in panelsToOrder)
              {
                wsTabSourceRef.Panels.Add(panelToOrder);
              }
            }
            // Tabs are added in the order of ribbonControl.Tabs, which sets the saved tab order.
            wsRibbonRoot.WorkspaceTabs.Add(wsTabSourceRef);
          }
        }
      }
      // Assign to the stored WorkspaceRibbonRoot
      mWorkspaceRoot = wsRibbonRoot;
    }

    /// <summary>
    /// Returns null when no workspace reference matches the tab id.
    /// </summary>
    internal string GetToolPaletteGroup(string tabId)
    {
      WSRibbonTabSourceReference wsRibbonTabSourceRef = GetWorkspaceReference(tabId);
      if (wsRibbonTabSourceRef == null)
      {
        return null;
      }

      return wsRibbonTabSourceRef.ToolPaletteGroupName;
    }

    /// <summary>
    /// Does nothing when no workspace reference matches the tab id.
    /// </summary>
    internal void SetToolPalettGroup(string tabId, string toolpaletteGroup)
    {
      WSRibbonTabSourceReference wsRibbonTabSourceRef = GetWorkspaceReference(tabId);
      if (wsRibbonTabSourceRef == null)
      {
        return;
      }
      wsRibbonTabSourceRef.ToolPaletteGroupName = toolpaletteGroup;
    }

    /// <summary>
    /// The element id is split into menu group and tab id, and both are matched case-insensitively;
    /// the first matching reference is returned.
    /// </summary>
    private WSRibbonTabSourceReference GetWorkspaceReference(string tabId)
    {
      if (mWorkspaceRoot == null || string.IsNullOrEmpty(tabId))
      {
        return null;
      }

      // Split the elementId to obtaind the menuGroup and tabId.
      string menuGroup, id;
      Autodesk.AutoCAD.Customization.RibbonUtil.SplitId(tabId, out menuGroup, out id);
      foreach (WSRibbonTabSourceReference wsRibbonTabSourceRef in mWorkspaceRoot.WorkspaceTabs)
      {
        if (string.Compare(wsRibbonTabSourceRef.MenuGroup, menuGroup, true) == 0
            && string.Compare(wsRibbonTabSourceRef.TabId, id, true) == 0)
        {
          return wsRibbonTabSourceRef;
        }
      }
      return null;
    }
  }
}

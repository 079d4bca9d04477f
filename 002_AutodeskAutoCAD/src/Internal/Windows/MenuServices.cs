/*
 * Runs the host's application menu. It picks the menu content for the no-document or document-open
 * state, fills the open and recent document lists, feeds menu search, and keeps the menu's
 * document-view settings in the registry. Initialize does the one-time setup when no content is
 * loaded yet: it chooses the content, hooks document, profile, quit, menu and ribbon-load events,
 * loads the stored settings and fills both lists. Later calls only refresh the options button and
 * search. Each menu opening refills the lists. Local recent files are handled on the calling
 * thread, while non-loopback paths go to a worker thread whose results return through the captured
 * dispatcher to UpdateRecentDocuments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Windows;
using Autodesk.Internal.Windows;
using Autodesk.AutoCAD.Internal.Reactors;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.ApplicationServices;
using System.Threading;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Reflection;
using AcColor = Autodesk.AutoCAD.Colors.Color;
using Autodesk.AutoCAD.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.Internal.Windows
{
  public static class MenuServices
  {
    /// <summary>
    /// Captured just before the worker starts; the worker posts its results back through it.
    /// </summary>
    private static Dispatcher mMainDispatcher = null;
    /// <summary>
    /// Worker for remote recent documents; it is aborted before each refill and when the menu
    /// closes.
    /// </summary>
    private static Thread mFillRecentDocThread = null;
    /// <summary>
    /// Tiny transparent window shown while the menu is open and closed again in
    /// ApplicationMenu_Closing.
    /// </summary>
    private static System.Windows.Window mInvisibleWindow = null;
    /// <summary>
    /// True while no document is active; it selects the content LoadMenuContent installs and hides
    /// the options button.
    /// </summary>
    private static bool mbIsZeroDoc = false;
    /// <summary>
    /// Search macros, built lazily by SetSearchContents; a ribbon load clears this so the next call
    /// rebuilds them.
    /// </summary>
    private static List<Dictionary<string, RibbonMenuMacro>> mMacros = null;
    private static MenuContent mMenuContent = null;
    /// <summary>
    /// Menu content the application menu held before the first swap, captured only once.
    /// </summary>
    private static MenuContent mDefaultMenuContent = null;
    private static string mProductName;
    private static int mMaxRecentFiles;

    public static void Initialize(string productName, int maxRecentFiles)
    {
      mProductName = productName;
      mMaxRecentFiles = maxRecentFiles;

      // The null check makes every subscription below happen once, however often Initialize is
      // called.
      if (mMenuContent == null)
      {
        // The starting state comes from whether a document is active right now; the document
        // events keep it current afterwards.
        mbIsZeroDoc = Application.DocumentManager.MdiActiveDocument == null;
        LoadMenuContent(mbIsZeroDoc);

        Application.DocumentManager.DocumentActivated += new DocumentCollectionEventHandler(DocumentManager_DocumentActivated);
        Application.DocumentManager.DocumentToBeDestroyed += new DocumentCollectionEventHandler(DocumentManager_DocumentToBeDestroyed);
        Application.UserConfigurationManager.CurrentProfileChanging += new Autodesk.AutoCAD.ApplicationServices.ProfileEventHandler(UserConfigurationManager_CurrentProfileChanging);
        Application.UserConfigurationManager.CurrentProfileSaving += new Autodesk.AutoCAD.ApplicationServices.ProfileEventHandler(UserConfigurationManager_CurrentProfileSaving);
        Application.UserConfigurationManager.CurrentProfileChanged += new Autodesk.AutoCAD.ApplicationServices.ProfileEventHandler(UserConfigurationManager_CurrentProfileChanged);
        Application.BeginQuit += new EventHandler(Application_BeginQuit);

        ComponentManager.ApplicationMenu.Closing += new EventHandler<EventArgs>(ApplicationMenu_Closing);
        ComponentManager.ApplicationMenu.Opening += new EventHandler<EventArgs>(ApplicationMenu_Opening);
        ComponentManager.ApplicationMenu.SubMenuOpening += new EventHandler<EventArgs>(ApplicationMenu_SubMenuOpening);
        LoadAppMenuSettings();

        CuiEventManager.Instance().LoadRibbon += new LoadRibbonEventHandler(CuiEventManager_LoadRibbon);

        FillOpenDocuments(mMenuContent.OpenDocuments, 50);
        FillRecentDocuments(mMenuContent.RecentDocuments, mMaxRecentFiles);
      }

      // Runs on every call, so repeated Initialize calls refresh the options button and the search
      // sources against the current state.
      if (mMenuContent != null)
      {
        ComponentManager.ApplicationMenu.OptionsButton.IsVisible = !mbIsZeroDoc;
        SetSearchContents();
        SetSearchResultTemplate();
      }
    }

    static void Application_BeginQuit(object sender, EventArgs e)
    {
      SaveAppMenuSettings();
    }

    /// <summary>
    /// Pairs with the save in CurrentProfileChanging: the old profile keeps its settings and the
    /// new profile's settings are then applied.
    /// </summary>
    static void UserConfigurationManager_CurrentProfileChanged(object sender, Autodesk.AutoCAD.ApplicationServices.ProfileEventArgs e)
    {
      LoadAppMenuSettings();
    }

    static void UserConfigurationManager_CurrentProfileChanging(object sender, Autodesk.AutoCAD.ApplicationServices.ProfileEventArgs e)
    {
      SaveAppMenuSettings();
    }

    static void UserConfigurationManager_CurrentProfileSaving(object sender, Autodesk.AutoCAD.ApplicationServices.ProfileEventArgs e)
    {
      SaveAppMenuSettings();
    }

    static void CuiEventManager_LoadRibbon(object sender, CuiLoadEventArgs e)
    {
      // Clearing rather than rebuilding here defers the work until search contents are next set.
      mMacros = null;
    }

    private static void SetSearchResultTemplate()
    {
      DataTemplate searchResultItemTemplate = Autodesk.AutoCAD.Windows.Module.Resources["SearchResultItemContentTemplate"] as DataTemplate;

      if (searchResultItemTemplate != null)
      {
        ComponentManager.ApplicationMenu.SearchResultItemTemplate = searchResultItemTemplate;
      }
    }

    /// <summary>
    /// Replaces all searchable contents with a single source: quick access toolbar, menu content,
    /// ribbon tabs (null when no ribbon palette set exists) and macros.
    /// </summary>
    private static void SetSearchContents()
    {
      ComponentManager.ApplicationMenu.SearchableContents.Clear();
      RibbonTabCollection tabs = null;

      if (RibbonServices.RibbonPaletteSet != null)
      {
        tabs = RibbonServices.RibbonPaletteSet.RibbonControl.Tabs;
      }
      if (mMacros == null)
      {
        mMacros = LoadMenuMacros();
      }
      ComponentManager.ApplicationMenu.SearchableContents.Add(new SearchContent(ComponentManager.QuickAccessToolBar, mMenuContent, tabs, mMacros));
    }

    /// <summary>
    /// Collects one dictionary per menu group and per partial menu, skipping empty ones. For
    /// example, a group with 3 macros and partials holding 0 and 2 gives a list of 2 dictionaries.
    /// Null groups give an empty list.
    /// </summary>
    private static List<Dictionary<string, RibbonMenuMacro>> LoadMenuMacros()
    {
      List<Dictionary<string, RibbonMenuMacro>> aMacros = new List<Dictionary<string, RibbonMenuMacro>>();
      List<MenuGroupData> aMenuGroups = RibbonData.GetMenuGroups();

      if (aMenuGroups == null)
      {
        return aMacros;
      }
      Dictionary<string, RibbonMenuMacro> dic;
      foreach (MenuGroupData menuGroup in aMenuGroups)
      {
        dic = menuGroup.GetMenuMacro();

        if (dic.Count != 0)
        {
          aMacros.Add(dic);
        }

        foreach (MenuGroupData partialMenu in menuGroup.PartialMenus)
        {
          dic = partialMenu.GetMenuMacro();

          if (dic.Count != 0)
          {
            aMacros.Add(dic);
          }
        }
      }
      return aMacros;
    }

    private static void LoadMenuContent(bool bZeroDoc)
    {
      ApplicationMenu openMenu = ComponentManager.ApplicationMenu;

      // The default content is captured only on the first call, before any swap replaces it.
      if (mDefaultMenuContent == null)
      {
        mDefaultMenuContent = openMenu.MenuContent;
      }
      mMenuContent = mDefaultMenuContent;

      if (bZeroDoc)
      {
        mMenuContent = RibbonContent.ZeroDocAppMenu;
      }
      else
      {
        mMenuContent = RibbonContent.NonZeroDocAppMenu;
        // Third-party items are merged only into the document-open content, each time that content
        // is loaded.
        AppMenuUtilities.LoadThirdPartyMenuItems(mMenuContent.Items, AppMenuUtilities.GetAppMenuKey(false));
      }

      openMenu.MenuContent = mMenuContent;
      openMenu.IsSearchEnabled = true;
      openMenu.CommandHandler = new RibbonCommandHandler();

      // The resource string is formatted with the product name; when that is null or empty, the
      // host product name is used instead.
      openMenu.ExitButton.Text = string.Format(ResxResource.GetString("Exit"), string.IsNullOrEmpty(mProductName) ? HostApplicationServices.Current.Product : mProductName);

      // Routes the exit button through a native function binding on UIBindings rather than through
      // the command handler.
      System.Windows.Data.Binding b1 = new System.Windows.Data.Binding("NativeFunctions[%prodname%.exe|OnExitApp]")
      {
        Source = Autodesk.AutoCAD.ApplicationServices.Application.UIBindings
      };
      openMenu.ExitButton.CommandHandlerBinding = b1;

      System.Windows.Data.Binding b2 = new System.Windows.Data.Binding("Commands[_Options]")
      {
        Source = Autodesk.AutoCAD.ApplicationServices.Application.UIBindings
      };
      openMenu.OptionsButton.CommandHandlerBinding = b2;
    }

    /// <summary>
    /// Rebuilds the open-document list from every document in the manager; maxCount is not
    /// consulted.
    /// </summary>
    private static void FillOpenDocuments(RibbonItemCollection openDocs, int maxCount)
    {
      openDocs.Clear();

      foreach (Document openDoc in Application.DocumentManager)
      {
        DocumentItem docItem = new DocumentItem();
        docItem.FullName = openDoc.Name;
        docItem.Text = System.IO.Path.GetFileName(docItem.FullName);

        // Preview and last-opened time come from the matching recent entry when one exists;
        // otherwise the fallback preview below is used.
        RecentDocument recentDoc = AppMenuUtilities.FindRecentDocument(docItem.FullName);

        if (recentDoc != null)
        {
          docItem.PreviewImage = recentDoc.Preview;
          docItem.LastAccessTime = recentDoc.LastOpenedTime;
        }
        // Any file-access failure is swallowed, and the item is still added with whatever fields
        // were already set.
        try
        {
          if (docItem.PreviewImage == null)
          {
            docItem.PreviewImage = Autodesk.AutoCAD.Windows.Module.Resources["MenuNopreview"] as BitmapSource;
          }
          docItem.LastWriteTime = File.GetLastWriteTime(docItem.FullName);
          docItem.Image = AppMenuUtilities.GetFileImage(System.IO.Path.GetExtension(docItem.FullName), true);
          docItem.LargeImage = AppMenuUtilities.GetFileImage(System.IO.Path.GetExtension(docItem.FullName), false);

          if (File.Exists(docItem.FullName))
          {
            FileStream fs = File.OpenRead(docItem.FullName);
            docItem.FileSize = (ulong)fs.Length;
            fs.Close();
          }
        }
        catch
        {
        }
        openDocs.Add(docItem);
      }
    }

    /// <summary>
    /// Clears the list, then stops a running worker so it cannot write results for a list that no
    /// longer exists.
    /// </summary>
    private static void FillRecentDocuments(RibbonItemCollection recentDocs, int maxCount)
    {
      recentDocs.Clear();

      if (mFillRecentDocThread != null)
      {
        mFillRecentDocThread.Abort();
      }
      List<RecentDocument> remoteDocs = new List<RecentDocument>();

      RecentDocumentCollection documentList = Application.RecentDocuments;
      documentList.UsePinnedItems = true;

      int count = 0;

      foreach (RecentDocument recentDoc in documentList)
      {
        // The count rises before the check, so for maxCount 9 the tenth entry breaks the loop and
        // at most 9 items are added; maxCount 0 adds none.
        count++;

        if (count > maxCount)
        {
          break;
        }

        DocumentItem docItem = new DocumentItem();
        docItem.FullName = recentDoc.Path;
        docItem.Text = System.IO.Path.GetFileName(recentDoc.Path);
        docItem.IsPinned = recentDoc.IsPinned;
        docItem.Image = AppMenuUtilities.GetFileImage(System.IO.Path.GetExtension(docItem.FullName), true);
        docItem.LargeImage = AppMenuUtilities.GetFileImage(System.IO.Path.GetExtension(docItem.FullName), false);

        Uri uri;
        // Paths that cannot be parsed as a URI skip all detail and are added with name and icons
        // only.
        if (Uri.TryCreate(recentDoc.Path, UriKind.RelativeOrAbsolute, out uri))
        {
          try
          {
            // A plain local path parses as a file URI with no host, which counts as loopback; a
            // UNC path names a host and is deferred to the worker. A relative URI throws here, and
            // the catch below drops that entry from the list entirely.
            if (uri.IsLoopback)
            {
              try
              {
                docItem.LastWriteTime = File.GetLastWriteTime(recentDoc.Path);
                docItem.LastAccessTime = recentDoc.LastOpenedTime;

                // FileShare.ReadWrite lets the size be read even while another process has the
                // file open for writing.
                FileStream fs = new FileStream(recentDoc.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                docItem.FileSize = (ulong)fs.Length;
                fs.Close();
              }
              catch
              { }

              docItem.PreviewImage = recentDoc.Preview;

              if (docItem.PreviewImage == null)
              {
                docItem.PreviewImage = Autodesk.AutoCAD.Windows.Module.Resources["MenuNopreview"] as BitmapSource;
              }
            }
            else
            {
              // Remote entries are still added below with name and icons; the worker fills in
              // their details later.
              remoteDocs.Add(recentDoc);
            }
          }
          catch (System.Exception)
          {
            continue;
          }
        }
        recentDocs.Add(docItem);
      }

      if (remoteDocs.Count != 0)
      {
        // Must be captured on this thread before the worker starts, because FillRemoteDocuments
        // returns early when it is null.
        mMainDispatcher = Dispatcher.CurrentDispatcher;

        mFillRecentDocThread = new Thread(FillRemoteDocuments);
        mFillRecentDocThread.Start(remoteDocs);
      }
    }

    private delegate void updateRecentDocumentsDelegate(RibbonItemCollection newRecentDocs);

    /// <summary>
    /// Runs on the dispatcher thread. It matches entries by full path and copies the worker's
    /// details into every matching item of the live recent list.
    /// </summary>
    private static void UpdateRecentDocuments(RibbonItemCollection newRecentDocs)
    {
      foreach (DocumentItem newRecentDoc in newRecentDocs)
      {
        foreach (DocumentItem mRecentDoc in mMenuContent.RecentDocuments)
        {
          if (mRecentDoc.FullName == newRecentDoc.FullName)
          {
            mRecentDoc.LastWriteTime = newRecentDoc.LastWriteTime;
            mRecentDoc.LastAccessTime = newRecentDoc.LastAccessTime;
            mRecentDoc.FileSize = newRecentDoc.FileSize;
            mRecentDoc.Version = newRecentDoc.Version;
            mRecentDoc.CurrentlyOpenBy = newRecentDoc.CurrentlyOpenBy;
            mRecentDoc.LastSavedBy = newRecentDoc.LastSavedBy;
          }
        }
      }
    }

    /// <summary>
    /// Worker-thread body. It touches no UI objects and builds new items only, so the live list is
    /// changed solely through the dispatcher call at the end.
    /// </summary>
    private static void FillRemoteDocuments(object recDocs)
    {
      List<RecentDocument> recentDocs = recDocs as List<RecentDocument>;

      if (mMainDispatcher == null || recentDocs == null)
      {
        return;
      }
      RibbonItemCollection newRecentDocs = new RibbonItemCollection();
      DocumentItem docItem;

      foreach (RecentDocument recentDoc in recentDocs)
      {
        docItem = new DocumentItem();
        docItem.FullName = recentDoc.Path;

        try
        {
          docItem.LastWriteTime = File.GetLastWriteTime(recentDoc.Path);
          // Remote entries use the write time as their access time, unlike local entries, which
          // take the recent-document time.
          docItem.LastAccessTime = docItem.LastWriteTime;

          if (File.Exists(recentDoc.Path))
          {
            FileStream fs = File.OpenRead(recentDoc.Path);
            docItem.FileSize = (ulong)fs.Length;
            fs.Close();
          }
        }
        catch
        {}
        docItem.Version = recentDoc.Version;
        docItem.CurrentlyOpenBy = recentDoc.CurrentlyOpenBy;
        docItem.LastSavedBy = recentDoc.LastSavedBy;

        newRecentDocs.Add(docItem);
      }

      if (newRecentDocs.Count != 0)
      {
        // Invoke blocks the worker until the UI thread has applied the update.
        mMainDispatcher.Invoke(DispatcherPriority.Normal, new updateRecentDocumentsDelegate(UpdateRecentDocuments), newRecentDocs);
      }
    }

    /// <summary>
    /// Reloads content only when the state actually flips, so repeated activations of the same kind
    /// do nothing.
    /// </summary>
    private static void DocumentManager_DocumentActivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
    {
      if (e.Document != null && mbIsZeroDoc)
      {
        mbIsZeroDoc = false;
        LoadMenuContent(false);
        ComponentManager.ApplicationMenu.OptionsButton.IsVisible = !mbIsZeroDoc;
      }
      else if (e.Document == null && !mbIsZeroDoc)
      {
        mbIsZeroDoc = true;
        LoadMenuContent(true);
        ComponentManager.ApplicationMenu.OptionsButton.IsVisible = !mbIsZeroDoc;
      }
    }

    private static void DocumentManager_DocumentToBeDestroyed(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
    {
      // A count of 1 means the last document is about to close, so the menu switches to
      // no-document content ahead of time.
      if (Application.DocumentManager.Count == 1)
      {
        mbIsZeroDoc = true;
        LoadMenuContent(true);
        ComponentManager.ApplicationMenu.OptionsButton.IsVisible = !mbIsZeroDoc;
      }
    }

    /// <summary>
    /// Tears down what ApplicationMenu_Opening set up, then copies each item's pin state back to
    /// the first recent document with the same path.
    /// </summary>
    private static void ApplicationMenu_Closing(object sender, EventArgs e)
    {
      if (mInvisibleWindow != null)
      {
        mInvisibleWindow.Close();
        mInvisibleWindow = null;
      }

      if (mFillRecentDocThread != null)
      {
        mFillRecentDocThread.Abort();
      }

      foreach (DocumentItem documentItem in ComponentManager.ApplicationMenu.MenuContent.RecentDocuments)
      {
        foreach (RecentDocument recentDocument in Application.RecentDocuments)
        {
          if (recentDocument.Path == documentItem.FullName)
          {
            recentDocument.IsPinned = documentItem.IsPinned;
            break;
          }
        }
      }
    }

    private static void ApplicationMenu_Opening(object sender, EventArgs e)
    {
      // Nothing is shown before Initialize has loaded content.
      if (mMenuContent == null)
      {
        return;
      }
      ShowInvisibleWindow();
      FillOpenDocuments(mMenuContent.OpenDocuments, 50);
      FillRecentDocuments(mMenuContent.RecentDocuments, mMaxRecentFiles);
    }

    private static bool IsSuitesMenuItem(ApplicationMenuItem menuItem)
    {
      if (menuItem == null)
      {
        return false;
      }
      // The comparison ignores case, so any casing of the id matches.
      return String.Compare(menuItem.Id, "AcSuitesWorkflows", true) == 0;
    }

    /// <summary>
    /// Runs only for the suites item. If the workflow assembly is already loaded it returns and
    /// stays subscribed. Otherwise it loads the assembly, calls its static WorkflowMenuOpening with
    /// the menu item, and then unsubscribes, so the load happens once.
    /// </summary>
    private static void ApplicationMenu_SubMenuOpening(object sender, EventArgs e)
    {
      ApplicationMenuItem suitesMenuItem = sender as ApplicationMenuItem;
      if (!IsSuitesMenuItem(suitesMenuItem))
      {
        return;
      }

      Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
      foreach (Assembly assem in assemblies)
      {
        if (assem != null && assem.FullName.Contains("WorkflowMgd"))
        {
          return;
        }
      }
      string path = System.Reflection.Assembly.GetCallingAssembly().Location;
      // Keeps the folder of the calling assembly's path up to and including the last backslash,
      // then appends the DLL name: "C:\A\B\x.dll" becomes "C:\A\B\WorkflowMgd.dll".
      string workflowDllPath = path.Substring(0, path.LastIndexOf("\\") + 1) + "WorkflowMgd.dll";

      Assembly assm = Assembly.LoadFrom(workflowDllPath);

      if (assm != null)
      {
        Type mgdType = assm.GetType("WorkflowMgd.WorkflowMenuServices");
        if (mgdType != null)
        {
          MethodInfo mi = mgdType.GetMethod("WorkflowMenuOpening", BindingFlags.Static | BindingFlags.Public);
          if (mi != null)
          {
            object[] args = { suitesMenuItem };
            mi.Invoke(null, BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, args, System.Globalization.CultureInfo.InvariantCulture);
          }
        }
      }

      // If LoadFrom or the invoke throws, this line is not reached and the handler stays attached.
      ComponentManager.ApplicationMenu.SubMenuOpening -= ApplicationMenu_SubMenuOpening;
    }

    /// <summary>
    /// Shows a 1x1 borderless, transparent window at the screen origin with no taskbar entry; it is
    /// stored so Closing can close it.
    /// </summary>
    private static void ShowInvisibleWindow()
    {
      mInvisibleWindow = new System.Windows.Window();
      mInvisibleWindow.ShowInTaskbar = false;
      mInvisibleWindow.WindowStyle = System.Windows.WindowStyle.None;
      mInvisibleWindow.AllowsTransparency = true;
      mInvisibleWindow.Background = null;
      mInvisibleWindow.Width = 1;
      mInvisibleWindow.Height = 1;
      mInvisibleWindow.Left = 0;
      mInvisibleWindow.Top = 0;
      Application.ShowModelessWindow(mInvisibleWindow);
    }

    /// <summary>
    /// Reads the key without write access. Each value is applied only if it is present and a
    /// string, and it is parsed ignoring case; an unrecognised name makes Enum.Parse throw.
    /// </summary>
    private static void LoadAppMenuSettings()
    {
      RegistryKey appMenuKey = AppMenuUtilities.GetAppMenuKey(false);
      if (appMenuKey == null)
      {
        return;
      }
      object documentViewValue = appMenuKey.GetValue("DocumentView");
      if (documentViewValue != null && documentViewValue is string)
      {
        ComponentManager.ApplicationMenu.DocumentView = (DocumentView)Enum.Parse(typeof(DocumentView), documentViewValue as string, true);
      }
      object documentGroupByValue = appMenuKey.GetValue("DocumentGroupBy");
      if (documentGroupByValue != null && documentGroupByValue is string)
      {
        ComponentManager.ApplicationMenu.DocumentGroupBy = (DocumentGroupBy)Enum.Parse(typeof(DocumentGroupBy), documentGroupByValue as string, true);
      }
      object documentListTypeValue = appMenuKey.GetValue("DocumentListType");
      if (documentListTypeValue != null && documentListTypeValue is string)
      {
        ComponentManager.ApplicationMenu.DocumentListType = (DocumentListType)Enum.Parse(typeof(DocumentListType), documentListTypeValue as string, true);
      }
    }

    /// <summary>
    /// Opens the key with write access and writes the three values that LoadAppMenuSettings reads
    /// back; it does nothing when the key is unavailable.
    /// </summary>
    private static void SaveAppMenuSettings()
    {
      RegistryKey appMenuKey = AppMenuUtilities.GetAppMenuKey(true);
      if (appMenuKey == null)
      {
        return;
      }
      appMenuKey.SetValue("DocumentView", ComponentManager.ApplicationMenu.DocumentView);
      appMenuKey.SetValue("DocumentGroupBy", ComponentManager.ApplicationMenu.DocumentGroupBy);
      appMenuKey.SetValue("DocumentListType", ComponentManager.ApplicationMenu.DocumentListType);
    }
  }
}

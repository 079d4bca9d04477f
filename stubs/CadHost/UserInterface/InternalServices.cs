// Stand-in for the CAD host: its internal services behind the file and layout tabs, the quick
// views, the text editor pop-ups, the online account, the application loader and the material
// library download. The console has no frame, no in-place text editor, no online account and no
// download service: those report that they are off or did nothing.
using System;
using System.Drawing;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Internal
{
    public static partial class Utils
    {
        static IntPtr quickViewWindow;

        /// <summary>The console has no drawing window to focus.</summary>
        public static void SetFocusToDwgView()
        {
        }

        /// <summary>The thumbnail stored with a layout of the drawing, or null.</summary>
        public static Bitmap GetLayoutThumbnail(Document doc, string layoutName)
        {
            Layout layout = doc.Database.Layouts.FirstOrDefault(l => string.Equals(l.LayoutName, layoutName, StringComparison.OrdinalIgnoreCase));
            return layout == null ? null : layout.Thumbnail;
        }

        /// <summary>The host's state flags (restricted tabs, locked drawings); none is set in the stand-in.</summary>
        public static bool IsFlagOn(uint flag, bool defaultValue)
        {
            return false;
        }

        /// <summary>Makes the layout at a tab position current.</summary>
        public static void ActivateLayout(Document doc, int tabIndex)
        {
            Layout layout = doc.Database.Layouts.FirstOrDefault(l => l.TabOrder == tabIndex);
            if (layout != null)
                LayoutManager.Current.CurrentLayout = layout.LayoutName;
        }

        /// <summary>Moves the selected paper layouts to a tab position (model space stays first).</summary>
        public static void DragDropLayoutTab(Document doc, int tabIndex)
        {
            doc.Database.MoveSelectedLayouts(Math.Max(tabIndex, 1));
        }

        public static bool IsInBlockEditor()
        {
            return Convert.ToInt16(ApplicationServices.Application.GetSystemVariable("BLOCKEDITOR")) == 1;
        }

        public static bool IsDocumentInBlockEditor(Document doc)
        {
            return doc == ApplicationServices.Application.DocumentManager.MdiActiveDocument && IsInBlockEditor();
        }

        public static bool IsNewTabCommandAllowed()
        {
            return true;
        }

        public static void NewDocument()
        {
            CadHost.Host.Send("_NEW\n");
        }

        public static void OpenDocument()
        {
            CadHost.Host.Send("_OPEN\n");
        }

        public static void SetQuickViewWindowHandle(IntPtr handle)
        {
            quickViewWindow = handle;
        }

        /// <summary>The layout tab menu: the console shows none, so no item is chosen (0).</summary>
        public static int TrackLayoutContextMenu(Document doc, int layoutIndex, uint disabledItems, uint checkedItems, IntPtr owner)
        {
            return 0;
        }
    }

    /// <summary>The in-place text editor's stacks and numbering: the console has no in-place editor, so nothing changes.</summary>
    public static class TextIPEUtils
    {
        public static void Unstack()
        {
        }

        public static bool Horizontal()
        {
            return false;
        }

        public static bool Diagonal()
        {
            return false;
        }

        public static void StackProperties()
        {
        }

        public static void UndoAutoNumbering()
        {
        }

        public static void RedoAutoNumbering()
        {
        }
    }

    public enum HttpMethod
    {
        GET,
        POST,
        PUT,
        DELETE
    }

    public enum WebServiceRequestParsingMode
    {
        Header,
        QueryString
    }

    public class WebServiceRequestParam
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>The user's online account: the stand-in has none, so nobody is ever signed in.</summary>
    public static class WSUtils
    {
        public enum Server
        {
            SERVER_PRODUCTION,
            SERVER_STAGING
        }

        public static Server GetServer()
        {
            return Server.SERVER_PRODUCTION;
        }

        public static bool IsLoggedIn()
        {
            return false;
        }

        public static void Login()
        {
            Console.WriteLine("** No online account in the CAD host stand-in.");
        }

        /// <summary>An authorization header value for a request; unsigned, as nobody is signed in.</summary>
        public static string SignRequest(string url, WebServiceRequestParam[] parameters, HttpMethod method, WebServiceRequestParsingMode mode, string consumerKey, string consumerSecret)
        {
            return "";
        }

        public static void SyncSettings()
        {
        }

        public static void OpenOnlineDocuments()
        {
        }

        public static void ShowSyncSettings()
        {
        }

        public static void ShowOnlineOptions()
        {
            Login();
        }
    }

    public class AppLoaderEventArgs : EventArgs
    {
        public AppLoaderEventArgs(string bundleName, string filePath)
        {
            BundleName = bundleName;
            FilePath = filePath;
        }

        public string BundleName { get; private set; }

        /// <summary>The bundle's readme when it loaded, its log file when it failed.</summary>
        public string FilePath { get; private set; }
    }

    /// <summary>The application loader of plug-in bundles: the stand-in loads no bundles, so these are never raised.</summary>
    public static class AppLoader
    {
        public static event EventHandler<AppLoaderEventArgs> BundleLoaded;
        public static event EventHandler<AppLoaderEventArgs> BundleLoadFailed;
    }

    public enum MaterialLibraryDownloadState
    {
        None,
        Downloading,
        DownloadComplete,
        Extracting,
        ReadyToInstall,
        Error
    }

    /// <summary>The download of the material library: the stand-in has no download service, so no job exists.</summary>
    public static class MaterialLibraryDownload
    {
        public static MaterialLibraryDownloadState State { get; private set; }

        /// <summary>The percentage downloaded.</summary>
        public static int Progress { get; private set; }

        public static void StartService()
        {
        }

        public static void StopService()
        {
        }
    }
}

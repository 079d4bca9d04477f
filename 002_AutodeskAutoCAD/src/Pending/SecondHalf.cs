// Placeholders for the classes of the part's second half (issue 15: file and layout tabs, quick
// view, show motion, point cloud manager, command line, info center, online sync) that the
// module, the commands and the ribbon of the first half call. Each holds only what the first half
// calls and does nothing yet; issue 15 replaces each one with the real class (the existing files
// or the classes it writes) and removes it from here.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.AutoCAD.ViewModel
{
    public class DataSource
    {
        public static DataSource Instance { get; } = new DataSource();

        public object DocumentGallery { get; set; }
    }
}

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    public static class DocumentSwitchServices
    {
        public static void PlaceDocumentSwitchControl()
        {
        }
    }

    class FileTabsData
    {
    }
}

namespace Autodesk.AutoCAD.ViewModel.CommandLine
{
    internal class DlgSearchOptions
    {
        public class ContentItem
        {
            public ContentItem(string name, bool enabled)
            {
                Name = name;
                Enabled = enabled;
            }

            public string Name { get; private set; }

            public bool Enabled { get; private set; }
        }

        public bool AutoComplete { get; set; }
        public bool AutoCorrect { get; set; }
        public bool SupportAutoCorrect { get; set; }
        public int DelayTime { get; set; }
        public int MisTypeTimes { get; set; }
        public bool RememberMisType { get; set; }
        public bool SearchContent { get; set; }
        public bool MidString { get; set; }
        public bool DisplaySysvar { get; set; }
        public bool SeparateSysvar { get; set; }
        public bool SortByUsage { get; set; }
        public List<ContentItem> ContentItems { get; } = new List<ContentItem>();
    }

    internal class SearchOptionsDialog : Window
    {
        public DlgSearchOptions Options { get; } = new DlgSearchOptions();
    }

    internal class CommandLineSettings
    {
        public class ContentItem
        {
            public string Name { get; private set; }

            public bool Enabled { get; private set; }

            public static ContentItem CreateWithName(string name, bool enabled)
            {
                return new ContentItem { Name = name, Enabled = enabled };
            }
        }

        public static CommandLineSettings Instance { get; } = new CommandLineSettings();

        public bool AutoComplete { get; set; }
        public bool AutoCorrect { get; set; }
        public bool SupportAutoCorrect { get; set; }
        public int DelayTime { get; set; }
        public int MisTypeTimes { get; set; }
        public bool RememberMisType { get; set; }
        public bool SearchContent { get; set; }
        public bool MidString { get; set; }
        public bool DisplaySysvar { get; set; }
        public bool SeparateSysvar { get; set; }
        public bool SortByUsage { get; set; }
        public List<ContentItem> ContentOrderList { get; set; } = new List<ContentItem>();
    }
}

namespace Autodesk.AutoCAD.UserControls
{
    public class DocumentSwitchControl : UserControl
    {
    }
}

namespace Autodesk.AutoCAD.ObjectRibbon
{
    public class PointCloudManagerUserControl : UserControl
    {
        public void SaveSelectedItemsState()
        {
        }
    }
}

namespace Autodesk.AutoCAD.Ribbon
{
    internal abstract class QuickViewManager
    {
        public Window QVFrame
        {
            get { return null; }
        }

        public void InvokeQVCtrl()
        {
        }

        public void CloseQVCtrl()
        {
        }
    }

    internal class DocumentsQuickViewManager : QuickViewManager
    {
        static readonly DocumentsQuickViewManager mInstance = new DocumentsQuickViewManager();

        public static DocumentsQuickViewManager GetInstance()
        {
            return mInstance;
        }
    }

    internal class LayoutsQuickViewManager : QuickViewManager
    {
        static readonly LayoutsQuickViewManager mInstance = new LayoutsQuickViewManager();

        public static LayoutsQuickViewManager GetInstance()
        {
            return mInstance;
        }
    }

    internal class ShowMotionManager : QuickViewManager
    {
        static readonly ShowMotionManager mInstance = new ShowMotionManager();

        public static ShowMotionManager GetInstance()
        {
            return mInstance;
        }
    }
}

namespace Autodesk.AutoCAD.AcInfoCenterConn
{
    internal static class AcInfoCenterConn
    {
        internal static void LoadInfoCenter()
        {
        }
    }

    internal static class MLibDownloadHelper
    {
        internal static void RegisterTimerCallback()
        {
        }

        internal static void DownloadServiceStartUp()
        {
        }

        internal static void DownloadServicEndUp()
        {
        }

        internal static void MLibDownloadErrorCallback(object sender, EventArgs e)
        {
        }
    }

    internal static class MLibDownloadUtils
    {
        internal static bool IsMLibDownloading()
        {
            return false;
        }

        internal static bool IsMLibDownloadComplete()
        {
            return false;
        }

        internal static bool IsMLibExtracting()
        {
            return false;
        }

        internal static bool IsMLibReadyToInstall()
        {
            return false;
        }

        internal static bool IsMLibError()
        {
            return false;
        }
    }

    internal class MLibDownloadStartBalloon
    {
        internal static MLibDownloadStartBalloon mDlg = new MLibDownloadStartBalloon();

        internal void Show()
        {
        }
    }
}

namespace Autodesk.AutoCAD.Windows.Sync
{
    internal static class SyncService
    {
        internal static void SyncMySettings()
        {
        }

        internal static void ViewOnlineAccount()
        {
        }

        internal static void SyncOptions()
        {
        }

        internal static void SyncSettings()
        {
        }
    }
}

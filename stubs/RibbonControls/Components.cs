// Stand-in for the ribbon/menu/tooltip control library: the component manager that holds the
// application's ribbon, application menu, quick access toolbar, help button and tooltip settings,
// and raises the item and tooltip events.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Autodesk.Internal.InfoCenter;
using Autodesk.Internal.Windows;
using Autodesk.Windows.ToolBars;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        static RibbonControl mRibbon;

        public static event EventHandler<RibbonItemExecutedEventArgs> ItemExecuted;
        public static event EventHandler ToolTipOpened;
        public static event EventHandler<RibbonItemEventArgs> ItemInitialized;

        /// <summary>The ribbon whose host window is set last (the application's ribbon).</summary>
        public static RibbonControl Ribbon
        {
            get { return mRibbon; }
            internal set { mRibbon = value; }
        }

        public static ICommand CommandHandler { get; set; }
        public static IComponentHostService HostService { get; set; }
        public static IntPtr ApplicationWindow { get; set; }
        public static ApplicationMenu ApplicationMenu { get; } = new ApplicationMenu();
        public static QuickAccessToolBarSource QuickAccessToolBar { get; } = new QuickAccessToolBarSource();
        public static QuickAccessToolBarLocation QuickAccessToolBarLocation { get; set; }
        public static RibbonMenuButton HelpButton { get; } = new RibbonMenuButton();
        public static InfoToolbar InfoCenterToolBar { get; set; }
        public static ToolTipSettings ToolTipSettings { get; } = new ToolTipSettings();
        public static Theme CurrentTheme { get; set; }
        public static bool AreKeyTipsVisible { get; set; }
        public static bool IsHorizontalTitleInVerticalOrientation { get; set; }
        public static bool IsStandardButtonBorderVisible { get; set; }
        public static bool UseOriginalImageSize { get; set; }

        /// <summary>Shows help for the item under the cursor; false when there is none (the stand-in shows none).</summary>
        public static bool ProcessHelp()
        {
            return false;
        }
    }

    public class ToolTipSettings
    {
        public Collection<Uri> ContentSources { get; } = new Collection<Uri>();
        public bool IsEnabled { get; set; } = true;
        public bool ShowShortcut { get; set; } = true;
        public bool ShowOnDisabled { get; set; } = true;
        public bool IsProgressiveDisplayEnabled { get; set; } = true;
        public int ProgressiveDisplayDelay { get; set; } = 2000;
        public int InitialShowDelay { get; set; } = 500;
        public bool IsVideoToolClipAutoPlayEnabled { get; set; }
    }

    /// <summary>A button that drops down a menu of items (the help button).</summary>
    public class RibbonMenuButton : RibbonButton
    {
        public event EventHandler DropDownOpened;

        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class RibbonItemEventArgs : EventArgs
    {
        public RibbonItemEventArgs(RibbonItem item)
        {
            Item = item;
        }

        public RibbonItem Item { get; private set; }
    }
}

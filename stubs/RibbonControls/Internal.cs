// Stand-in for the ribbon/menu/tooltip control library: its internal namespace (docking and
// auto-hide modes, themes, tooltips, search, the host-window contract and the event arguments).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Autodesk.Windows;

namespace Autodesk.Internal.Windows
{
    public enum RibbonDock
    {
        Top,
        Bottom,
        Left,
        Right,
        Floating
    }

    public enum RibbonAutoHideMode
    {
        None,
        AllPanels,
        PanelContents,
        CollapsePanels,
        CollapseOnLosingFocus,
        AutoHidden
    }

    [Flags]
    public enum RibbonLockModes
    {
        None = 0,
        LockedPosition = 1,
        LockedSize = 2
    }

    public enum RibbonDragDropOptions
    {
        None,
        ConvertCommandButton
    }

    /// <summary>Where an executed item lives.</summary>
    public enum RibbonItemHost
    {
        Ribbon,
        QuickAccess,
        ApplicationMenu,
        AcadToolPalette,
        Dialog
    }

    public enum RibbonContextMenuTarget
    {
        Ribbon,
        RibbonTabButton,
        RibbonPanel,
        RibbonItem
    }

    /// <summary>The window that hosts a ribbon control.</summary>
    public interface IRibbonControlHostWindow
    {
        RibbonDock DockState { get; }
        void OnHostEvent(object sender, HostEventArgs e);
    }

    /// <summary>The host application's services for the components (help for an item).</summary>
    public interface IComponentHostService
    {
        void InvokeHelp(object sender);
    }

    public class HostEventArgs : RoutedEventArgs
    {
        public object OriginalSender { get; set; }
    }

    public class RibbonHostWindowSizeEventArgs : EventArgs
    {
        public RibbonHostWindowSizeEventArgs(Size size)
        {
            Size = size;
        }

        public Size Size { get; private set; }
    }

    public class RibbonContextMenuEventArgs : EventArgs
    {
        public ContextMenu ContextMenu { get; set; }
        public RibbonContextMenuTarget Target { get; set; }
        public RibbonTab Tab { get; set; }
    }

    public class RibbonItemExecutedEventArgs : EventArgs
    {
        public RibbonItemExecutedEventArgs(RibbonItem item, RibbonItemHost itemHost)
        {
            Item = item;
            ItemHost = itemHost;
        }

        public RibbonItem Item { get; private set; }
        public RibbonItemHost ItemHost { get; private set; }
        public RibbonTab Tab { get; set; }
        public RibbonPanel Panel { get; set; }
    }

    /// <summary>Colours of a ribbon tab.</summary>
    public class TabTheme
    {
        public Brush TabHeaderBackground { get; set; }
        public Brush TabHeaderForeground { get; set; }
        public Brush PanelBackground { get; set; }
    }

    public static class TabThemes
    {
        public static Dictionary<string, TabTheme> CustomThemes { get; } = new Dictionary<string, TabTheme>();
        public static TabTheme Blue { get; } = new TabTheme();
        public static TabTheme Cyan { get; } = new TabTheme();
        public static TabTheme Green { get; } = new TabTheme();
        public static TabTheme Purple { get; } = new TabTheme();
        public static TabTheme Yellow { get; } = new TabTheme();
    }

    /// <summary>Colours of the components.</summary>
    public class Theme
    {
        public string Name { get; set; }
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
    }

    /// <summary>Themes by name, as a resource dictionary can hold them.</summary>
    public class ThemeDictionary : ResourceDictionary
    {
    }

    public static class Themes
    {
        public static Dictionary<string, Theme> ThemeDictionary { get; } = new Dictionary<string, Theme>
        {
            { "Dark", new Theme { Name = "Dark" } },
            { "Light", new Theme { Name = "Light" } }
        };

        public static Theme Dark { get { return ThemeDictionary["Dark"]; } }
        public static Theme Light { get { return ThemeDictionary["Light"]; } }
    }

    /// <summary>The tooltip window of the components: it shows one content at a time.</summary>
    public class ToolTip : ContentControl
    {
        public bool IsHelpEnabled { get; set; }
        public bool IsOpen { get; private set; }

        public void Show()
        {
            IsOpen = true;
        }

        public void Show(int x, int y)
        {
            IsOpen = true;
        }

        public void Close(bool immediately)
        {
            IsOpen = false;
        }
    }

    /// <summary>One result of a search in the application menu.</summary>
    public class SearchResult
    {
        public string Name { get; set; }
        public string Category { get; set; }
        public object Tag { get; set; }
        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    /// <summary>Something the application menu can search.</summary>
    public interface ISearchable
    {
        void Search(string searchText, ISearchResults feedback);
    }

    /// <summary>Receives search results as they are found.</summary>
    public interface ISearchResults
    {
        bool IsSearchCanceled { get; }
        void Add(SearchResult result);
    }

    /// <summary>Dock sites that floating components snap to.</summary>
    public static class DockService
    {
        static readonly List<object> mDockSites = new List<object>();

        public static void RegisterDockSite(object dockSite)
        {
            if (!mDockSites.Contains(dockSite))
                mDockSites.Add(dockSite);
        }
    }
}

namespace Autodesk.Internal.Windows
{
    /// <summary>The data context of a panel's dialog launcher button.</summary>
    public class DialogLauncher
    {
    }

    /// <summary>The window of a floating ribbon panel.</summary>
    public class RibbonPanelFrame : System.Windows.Controls.ContentControl
    {
    }
}

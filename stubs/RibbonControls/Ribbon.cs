// Stand-in for the ribbon/menu/tooltip control library: the ribbon control with its tabs and
// panels. The control is a WPF control that keeps its tabs, modes and sizes; the ribbon is not
// drawn by this stand-in.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Internal.Windows;

namespace Autodesk.Windows
{
    public class RibbonTab : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Activated;
        public event EventHandler Initializing;

        bool mIsActive;

        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string KeyTip { get; set; }
        public object Tag { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsContextualTab { get; set; }
        public bool IsMergedContextualTab { get; set; }
        public TabTheme Theme { get; set; }
        public RibbonPanelCollection Panels { get; } = new RibbonPanelCollection();

        /// <summary>Setting a tab active raises Initializing (when it has no panels yet) and Activated.</summary>
        public bool IsActive
        {
            get { return mIsActive; }
            set
            {
                if (mIsActive == value)
                    return;
                mIsActive = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsActive"));
                if (value)
                {
                    if (Panels.Count == 0 && Initializing != null)
                        Initializing(this, EventArgs.Empty);
                    if (Activated != null)
                        Activated(this, EventArgs.Empty);
                }
            }
        }
    }

    public class RibbonTabCollection : ObservableCollection<RibbonTab>
    {
    }

    public class RibbonPanelSource
    {
        public string Title { get; set; }
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
        public RibbonCommandItem DialogLauncher { get; set; }
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
        public string UID { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsPinned { get; set; }
        public bool IsCollapsed { get; set; }
        public bool IsFloating { get; set; }
        public Point InitialFloatingLocation { get; set; }
        public int FloatingGroup { get; set; }
        public int FloatingOrder { get; set; }
        public Orientation FloatingOrientation { get; set; }
        public RibbonPanelResizeStyle ResizeStyle { get; set; }
        public int CollapseItemPriority { get; set; }
        public int ResizeItemWidthPriority { get; set; }
        public int HideTextPriority { get; set; }
        public int ChangeImageSizePriority { get; set; }
    }

    public class RibbonPanelCollection : ObservableCollection<RibbonPanel>
    {
    }

    [Flags]
    public enum RibbonPanelResizeStyle
    {
        None = 0,
        NeverChangeImageSize = 1,
        NeverHideText = 2,
        NeverCollapse = 4
    }

    public class RibbonControl : Control
    {
        RibbonTab mActiveTab;
        RibbonAutoHideMode mAutoHideMode;
        IRibbonControlHostWindow mHostWindow;

        public event EventHandler AutoHideModeChanged;
        public event EventHandler<RibbonContextMenuEventArgs> ContextMenuOpened;
        public event EventHandler<RibbonContextMenuEventArgs> ContextMenuClosed;

        public RibbonTabCollection Tabs { get; } = new RibbonTabCollection();
        public Collection<RibbonPanel> FloatingPanels { get; } = new Collection<RibbonPanel>();
        public RibbonDragDropOptions DragDropOption { get; set; }
        public bool IsBackgroundTabRenderingEnabled { get; set; }

        /// <summary>The window that hosts the ribbon; a hosted ribbon is the application's ribbon.</summary>
        public IRibbonControlHostWindow HostWindow
        {
            get { return mHostWindow; }
            set
            {
                mHostWindow = value;
                if (value != null)
                    ComponentManager.Ribbon = this;
            }
        }

        public bool IsAutoHideEnabledInVerticalOrientation { get; set; }
        public RibbonLockModes LockMode { get; set; }
        public bool ShowPanelTitleInHorizontalRibbon { get; set; } = true;
        public bool ShowPanelTitleInVerticalRibbon { get; set; } = true;
        public double PanelBarMinHeight { get; set; }
        public RibbonDock Dock { get; set; } = RibbonDock.Top;

        /// <summary>Horizontal when docked at the top or bottom, vertical otherwise.</summary>
        public Orientation RibbonOrientation
        {
            get { return Dock == RibbonDock.Top || Dock == RibbonDock.Bottom ? Orientation.Horizontal : Orientation.Vertical; }
        }

        public RibbonAutoHideMode AutoHideMode
        {
            get { return mAutoHideMode; }
            set
            {
                if (mAutoHideMode == value)
                    return;
                mAutoHideMode = value;
                if (AutoHideModeChanged != null)
                    AutoHideModeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>The mode in effect: the chosen one (the stand-in never hides the ribbon by itself).</summary>
        public RibbonAutoHideMode CurrentAutoHideMode
        {
            get { return mAutoHideMode; }
        }

        /// <summary>The active tab; setting it makes that tab active and the others inactive.</summary>
        public RibbonTab ActiveTab
        {
            get { return mActiveTab; }
            set
            {
                mActiveTab = value;
                foreach (RibbonTab tab in Tabs)
                {
                    if (tab != value)
                        tab.IsActive = false;
                }
                if (value != null)
                    value.IsActive = true;
            }
        }

        /// <summary>The tab with this id, or null.</summary>
        public RibbonTab FindTab(string id)
        {
            foreach (RibbonTab tab in Tabs)
            {
                if (tab.Id == id)
                    return tab;
            }
            return null;
        }

        /// <summary>
        /// Empty in this stub, so no tab is rendered ahead of time, unlike the library, which
        /// renders tabs in the background once this is called.
        /// </summary>
        public void StartBackgroundTabRendering()
        {
        }

        public void ResetHeight()
        {
            Height = double.NaN;
        }

        /// <summary>Shows a contextual tab; a merged one shows its panels on the active tab.</summary>
        public void ShowContextualTab(RibbonTab tab, bool merged, bool displayDefaultWhenDeselected)
        {
            // This stub only makes the tab visible and ignores merged and
            // displayDefaultWhenDeselected, so no panels are merged onto the active tab, unlike
            // the behaviour the summary describes.
            tab.IsVisible = true;
        }

        public void HideContextualTab(RibbonTab tab)
        {
            tab.IsVisible = false;
            if (tab.IsActive)
                tab.IsActive = false;
        }

        /// <summary>The ids of the visible tabs and the active one, as a line of text.</summary>
        public string SaveState()
        {
            var state = new System.Text.StringBuilder();
            foreach (RibbonTab tab in Tabs)
                state.Append(tab.Id).Append(tab.IsVisible ? "+" : "-").Append(tab.IsActive ? "*" : "").Append(';');
            return state.ToString();
        }

        /// <summary>Restores what SaveState wrote for the tabs that are still there.</summary>
        public void LoadState(string state)
        {
            // A null state throws here. Each entry is an id followed by '+' or '-' and an optional
            // '*'. For example, "Home+*" finds tab Home, sets it visible and makes it the active
            // tab.
            foreach (string entry in state.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                bool active = entry.EndsWith("*");
                string text = active ? entry.Substring(0, entry.Length - 1) : entry;
                RibbonTab tab = FindTab(text.Substring(0, text.Length - 1));
                if (tab == null)
                    continue;
                tab.IsVisible = text.EndsWith("+");
                if (active)
                    ActiveTab = tab;
            }
        }
    }
}

using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.StatusBar
{
    /// <summary>
    /// An item of the status bar; Tag names the command it belongs to.
    /// </summary>
    public class StatusBarItem : ContentControl
    {
    }

    /// <summary>
    /// A pane; its registry key names it in the profile, which keeps whether it is shown.
    /// </summary>
    public class Pane : StatusBarItem
    {
        public string RegistryKey { get; set; }
    }

    /// <summary>
    /// A line between groups of panes.
    /// </summary>
    public class Divider : StatusBarItem
    {
    }

    /// <summary>
    /// The pane that shows the state of hardware acceleration through its visual states.
    /// </summary>
    public class HardwareAccelerationPane : Pane
    {
        public void GoToState(string state)
        {
            VisualStateManager.GoToState(this, state, false);
        }
    }

    /// <summary>
    /// A status bar: its panes, and the additional items shown in its tray.
    /// </summary>
    public class StatusBar : Control
    {
        public StatusBar()
        {
            Panes = new ObservableCollection<StatusBarItem>();
            AdditionalItems = new ObservableCollection<Pane>();
        }

        public ObservableCollection<StatusBarItem> Panes { get; private set; }

        public ObservableCollection<Pane> AdditionalItems { get; private set; }

        /// <summary>
        /// Shows the panes the current profile shows: a pane is hidden when the profile's
        /// "StatusBar" section holds 0 under its registry key.
        /// </summary>
        public void UpdatePanesVisibility()
        {
            IConfigurationSection section = Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.OpenCurrentProfile().OpenSubsection("StatusBar");
            foreach (StatusBarItem item in Panes)
            {
                Pane pane = item as Pane;
                if (pane != null && !string.IsNullOrEmpty(pane.RegistryKey))
                {
                    bool shown = System.Convert.ToInt32(section.ReadProperty(pane.RegistryKey, 1)) != 0;
                    pane.Visibility = shown ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            UpdateDividers();
        }

        /// <summary>
        /// Hides a divider with no shown pane before it or after it, or right after another shown
        /// divider.
        /// </summary>
        public void UpdateDividers()
        {
            bool paneBefore = false;
            Divider lastDivider = null;
            foreach (StatusBarItem item in Panes)
            {
                if (item is Divider)
                {
                    item.Visibility = paneBefore ? Visibility.Visible : Visibility.Collapsed;
                    if (paneBefore)
                    {
                        lastDivider = (Divider)item;
                    }
                    paneBefore = false;
                }
                else if (item.Visibility == Visibility.Visible)
                {
                    paneBefore = true;
                    lastDivider = null;
                }
            }
            if (lastDivider != null)
            {
                lastDivider.Visibility = Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// The application's status bar.
    /// </summary>
    public class AppStatusBar : StatusBar
    {
    }

    /// <summary>
    /// The root of the status bar window: it shows the application's status bar.
    /// </summary>
    public class StatusBarContainer : ContentControl
    {
        public StatusBarContainer()
        {
            Content = StatusBarService.StatusBar;
        }
    }

    /// <summary>
    /// Holds the styles of the status bar's context menus and opens them.
    /// </summary>
    public class ContextMenuHost : FrameworkElement
    {
        /// <summary>
        /// Opens a context menu with the item's sub-items at a point on the screen.
        /// </summary>
        public static void TrackPopupMenu(MenuItem menuItem, Point point)
        {
            ContextMenu menu = new ContextMenu();
            while (menuItem.Items.Count > 0)
            {
                object item = menuItem.Items[0];
                menuItem.Items.RemoveAt(0);
                menu.Items.Add(item);
            }
            menu.Placement = PlacementMode.AbsolutePoint;
            menu.HorizontalOffset = point.X;
            menu.VerticalOffset = point.Y;
            menu.IsOpen = true;
        }
    }
}

/*
 * Finds a ribbon or quick access toolbar command by its id or help topic and wraps it in a finder
 * item that can show it and later hide it. RibbonSource walks the ribbon's visual tree once when
 * it is constructed. Visible panels of the active tab become PanelSource objects, other visible
 * tabs become InactiveTabItem objects, and floating panel windows are loaded on first use. A
 * search tries visible floating panels and the active tab, then both again with bVisible false,
 * then inactive tabs, then hidden panels; a hidden-panel match only yields an error item naming
 * its tab and panel. Each PanelSource splits its controls into items placed directly on the panel
 * and a FlyoutSource for the collapsed or overflow contents, while QATSource checks the toolbar's
 * item list before its visual tree. IsMe or FindMe must run before ShowMe, and ShowMe before
 * HideMe, because each call stores state that the next one uses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

using Autodesk.Internal.Windows;
using Autodesk.Windows;
using Autodesk.Windows.ToolBars;

using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.Windows;
using Autodesk.Internal.InfoCenter;
using Autodesk.AutoCAD.StatusBar;
using Autodesk.AutoCAD.Windows.Help;


namespace Autodesk.AutoCAD.Windows.Help
{
    #region UI map

    /// <summary>
    /// Wraps a panel's flyout popup, or the whole panel when it is collapsed, and finds, shows and
    /// hides a ribbon item inside it. The item that IsMe matches is kept in m_CurrentSubItem, and
    /// ShowMe reveals that item later.
    /// </summary>
    internal class FlyoutSource : UIFinderFlyoutItem
    {
        /// <summary>
        /// The popup whose DataContext supplies the RibbonPanel; HideMe closes it only when ShowMe
        /// pinned the panel itself.
        /// </summary>
        private Popup m_popup;
        /// <summary>
        /// The wrapper that ShowMe displayed, kept so that HideMe hides the same wrapper.
        /// </summary>
        private UIFinderRibbonItem m_showItem;
        /// <summary>
        /// The panel's pin state captured at ShowMe time; HideMe unpins the panel and closes the
        /// popup only when this was false.
        /// </summary>
        private bool m_Pinned;
        private bool m_panelCollapsed;
        /// <summary>
        /// Child window created on the flyout's native window while an item is shown in a panel
        /// that can't be pinned; HideMe disposes it.
        /// </summary>
        private HwndSource m_blocker;

        internal FlyoutSource(FrameworkElement flyoutBtn, Popup flyoutPop)
            : base(flyoutBtn)
        {
            m_popup = flyoutPop;
        }

        /// <summary>
        /// Read from the popup's DataContext on every access, so a popup without a RibbonPanel data
        /// context gives null here.
        /// </summary>
        private RibbonPanel Panel
        {
            get 
            { 
                return m_popup.DataContext as RibbonPanel; 
            }
        }
        
        /// <summary>
        /// Checks the dialog launcher first, then the panel's items. A collapsed panel searches its
        /// full item list, because everything is in the flyout; an expanded panel searches only the
        /// items after the first RibbonPanelBreak. m_CurrentSubItem is cleared first, so a failed
        /// match leaves it null.
        /// </summary>
        internal override bool IsMe(string sTopic, bool bTopic)
        {
            m_CurrentSubItem = null;
            if (Panel.Source.DialogLauncher != null
                && UIFinderRibbonItem.GetIdOrHelpTopic(Panel.Source.DialogLauncher, bTopic) == sTopic)
                m_CurrentSubItem = Panel.Source.DialogLauncher;
            if (m_CurrentSubItem == null)
            {
                IList<RibbonItem> items = PanelCollapsed ? Panel.Source.Items : GetFlyoutItems();
                if (items != null)
                    m_CurrentSubItem = UIFinderRibbonItem.FindItem(items, sTopic, bTopic);
            }
            return (m_CurrentSubItem != null);
        }

        /// <summary>
        /// Same search as the topic overload, but it compares by reference; on a match the given
        /// item itself becomes the current sub item.
        /// </summary>
        internal override bool IsMe(RibbonItem findItem)
        {
            m_CurrentSubItem = null;
            if (Panel.Source.DialogLauncher == findItem)
                m_CurrentSubItem = findItem;
            if (m_CurrentSubItem == null)
            {
                IList<RibbonItem> items = PanelCollapsed ? Panel.Source.Items : GetFlyoutItems();
                if (items != null && UIFinderRibbonItem.FindItem(items, findItem))
                    m_CurrentSubItem = findItem;
            }
            return (m_CurrentSubItem != null);
        }

        /// <summary>
        /// Returns a copy of the panel items that follow the first RibbonPanelBreak. Example: for
        /// items [A, B, break, C, D] the loop stops at i = 2, RemoveRange drops three entries and
        /// [C, D] remains. With no break, or with a break as the last item, i + 1 is not below
        /// Count and the method returns null, which callers treat as no flyout items.
        /// </summary>
        private IList<RibbonItem> GetFlyoutItems()
        {
            List<RibbonItem> flyoutItems = null;
            int i = 0;

            for (; i < Panel.Source.Items.Count; i++)
                if (Panel.Source.Items[i] is RibbonPanelBreak)
                    break;
            if (i + 1 < Panel.Source.Items.Count)
            {
                flyoutItems = new List<RibbonItem>(Panel.Source.Items);
                flyoutItems.RemoveRange(0, i + 1);
            }
            return flyoutItems;
        }

        /// <summary>
        /// A dialog launcher of an unpinned, expanded panel, or of any panel while the ribbon
        /// collapses on losing focus, is shown through its own element found under UIItem rather
        /// than by opening the flyout.
        /// </summary>
        internal override DisplayStatus ShowMe()
        {
            m_Pinned = Panel.IsPinned;
            if (m_CurrentSubItem == Panel.Source.DialogLauncher
                && ((!m_Pinned && !PanelCollapsed)
                    || ComponentManager.Ribbon.CurrentAutoHideMode == RibbonAutoHideMode.CollapseOnLosingFocus))
            {
                UIFinderRibbonItem item = new UIFinderRibbonItem(FindDataContext<DialogLauncher>(UIItem, null));
                m_showItem = item;
                return item.ShowMe();
            }
            // A pinned flyout is already open, so only an unpinned one needs CanShow to check the
            // flyout button.
            DisplayStatus status = m_Pinned ? DisplayStatus.CanShow : CanShow();
            if (status != DisplayStatus.OK)
                return status;

            // Pinning keeps the popup open while the sub item is shown; HideMe reverses this using
            // m_Pinned.
            if (!m_Pinned)
                Panel.IsPinned = true;

            // FindSubItem locates the element for m_CurrentSubItem, and Location records whether
            // the flyout was pinned before this call.
            m_showItem = FindSubItem();
            m_showItem.Location = m_Pinned ? UIFinderRibbonItem.RibbonItemLocation.Pinned_flyout : UIFinderRibbonItem.RibbonItemLocation.Panel_flyout_nonpin;
            status = m_showItem.ShowMe();
            // After a successful show in a collapsed or floating panel, which can't be pinned, a
            // child window is added over the flyout. Popup item wrappers do not get this window.
            if (status == DisplayStatus.OK
                && !CanPin
                && !(m_showItem is UIFinderPopupItem))
            {                    
                // The HwndSource hosting the flyout content supplies the parent handle for the new
                // window.
                HwndSource source = PresentationSource.FromVisual(Flyout.Child) as HwndSource;
                m_blocker = new HwndSource(0, unchecked((int)0x80000000), 0x8000080,
                    -1, -1, 0, 0, "", source.Handle);
                // SW_SHOWNA makes the window visible without activating it.
                Win32.ShowWindow(m_blocker.Handle, Win32.SW_SHOWNA);
            }
            return status;
        }

        /// <summary>
        /// Disposes the child window first, then hides the sub item, then unpins and closes the
        /// popup only if ShowMe did the pinning. ShowMe must have run first, because m_showItem is
        /// used without a check.
        /// </summary>
        internal override void HideMe()
        {
            if (m_blocker!= null)
            {
                m_blocker.Dispose();
                m_blocker = null;
            }
            m_showItem.HideMe();
            if (!m_Pinned)
            {
                Panel.IsPinned = false;
                m_popup.IsOpen = false;
            }
        }

        /// <summary>
        /// Set by PanelSource.Load. When true, the flyout searches all the panel's items instead of
        /// only those after the panel break.
        /// </summary>
        internal bool PanelCollapsed
        {
            get { return m_panelCollapsed; }
            set { m_panelCollapsed = value; }
        }

        /// <summary>
        /// Only an expanded panel that is docked, not floating, can be pinned.
        /// </summary>
        private bool CanPin
        {
            get { return !PanelCollapsed && !Panel.IsFloating; }
        }

        protected override Popup Flyout
        {
            get { return m_popup; }
        }
    }


    /// <summary>
    /// Wraps one ribbon panel's element and splits its controls into items placed directly on the
    /// panel and a FlyoutSource for the rest. Load must run before any FindMe, because Load creates
    /// m_flyout.
    /// </summary>
    internal class PanelSource : UIFinderSource
    {
        private Collection<UIFinderRibbonItem> m_items;
        private FlyoutSource m_flyout;
        private FrameworkElement m_root;
        /// <summary>
        /// Captured once at construction. It is true when the panel is docked and either the
        /// ribbon's auto-hide mode collapses panels or the panel itself is collapsed. When it is
        /// true, LoadItem adds no items, so the panel counts as collapsed.
        /// </summary>
        private bool m_collapseBySetting;

        internal PanelSource(FrameworkElement root)
        {
            m_root = root;
            m_collapseBySetting = !Panel.IsFloating 
                && (ComponentManager.Ribbon.CurrentAutoHideMode == RibbonAutoHideMode.CollapseOnLosingFocus
                || ComponentManager.Ribbon.CurrentAutoHideMode == RibbonAutoHideMode.CollapsePanels
                || Panel.IsCollapsed);
        }

        /// <summary>
        /// Read from the root element's DataContext on every access.
        /// </summary>
        internal RibbonPanel Panel 
        {
            get { return m_root.DataContext as RibbonPanel; }
        }
       
        /// <summary>
        /// Items placed on the panel are checked first, and anything else is searched in the
        /// flyout; a collapsed panel searches only the flyout.
        /// </summary>
        internal override UIFinderItem FindMe(string sTopic, bool bTopic)
        {
            if (!PanelCollapsed)
                foreach (UIFinderRibbonItem item in m_items)
                {
                    if (item.IsMe(sTopic, bTopic))
                        return item;
                }
            if (!m_flyout.IsMe(sTopic, bTopic))
                return null;
            return m_flyout;
        }

        /// <summary>
        /// With bVisible true, it checks the panel's own items, then the dialog launcher under the
        /// same conditions ShowMe uses, then the flyout only when the panel is pinned. With
        /// bVisible false, it searches only the flyout of an unpinned panel. Example: for a pinned
        /// panel with bVisible false, the check at 221 compares false with true and the method
        /// returns null.
        /// </summary>
        internal UIFinderItem FindMe(string sTopic, bool bTopic, bool bVisible)
        {
            if (bVisible && !PanelCollapsed)
            {
                foreach (UIFinderRibbonItem item in m_items)
                {
                    if (item.IsMe(sTopic, bTopic))
                    {
                        // Marks items on a floating panel so that showing them accounts for the
                        // panel's own window.
                        if (Panel.IsFloating)
                            item.Location = UIFinderRibbonItem.RibbonItemLocation.Floating;
                        return item;
                    }
                }
            }
            if (bVisible && Panel.Source.DialogLauncher != null
                && ((!Panel.IsPinned && !PanelCollapsed)
                    || (ComponentManager.Ribbon.CurrentAutoHideMode == RibbonAutoHideMode.CollapseOnLosingFocus)))
            {
                if (UIFinderRibbonItem.GetIdOrHelpTopic(Panel.Source.DialogLauncher, bTopic) == sTopic)
                {
                    if (!m_flyout.IsMe(Panel.Source.DialogLauncher))
                        return null;
                    return m_flyout;
                }
            }
            // Matches the search pass to the pin state: the first pass (true) reaches a pinned
            // panel's flyout, which is already open, and the second pass (false) reaches an
            // unpinned one, which ShowMe must open.
            if (bVisible == Panel.IsPinned)
            {
                if (!m_flyout.IsMe(sTopic, bTopic))
                    return null;
                return m_flyout;
            }
            return null;
        }

        internal UIFinderItem FindMe(RibbonItem findItem)
        {
            if (!PanelCollapsed)
                foreach (UIFinderRibbonItem item in m_items)
                {
                    if (item.IsMe(findItem))
                        return item;
                }
            if (!m_flyout.IsMe(findItem))
                return null;
            return m_flyout;
        }

        /// <summary>
        /// The collection is created on the first Add. Until then m_items stays null, which
        /// PanelCollapsed reads as no item loaded directly.
        /// </summary>
        private ICollection<UIFinderRibbonItem> Items
        {
            get 
            {
                if (m_items == null)
                    m_items = new Collection<UIFinderRibbonItem>();
                return m_items;
            }
        }
        
        /// <summary>
        /// Walks the panel's tree, filling Items and picking up the flyout popup and the title bar.
        /// A collapsed panel uses its root element as the flyout's button instead of the title bar.
        /// </summary>
        internal void Load()
        {
            Popup flyout = null;
            FrameworkElement flyoutBtn = null;
            LoadItem(m_root, ref flyout, ref flyoutBtn);
            m_flyout = new FlyoutSource(PanelCollapsed ? m_root : flyoutBtn, flyout);
            m_flyout.PanelCollapsed = PanelCollapsed;
        }

        /// <summary>
        /// Depth-first walk. An element bound to a RibbonItem is a leaf: it is added when it is
        /// visible and the panel is not collapsed by setting, and otherwise it is skipped together
        /// with its children. Other elements are either taken as the popup or the title bar, or
        /// descended into. If several popups are met, the last one visited is kept.
        /// </summary>
        private void LoadItem(FrameworkElement uiItem, ref Popup flyout, ref FrameworkElement flyoutBtn)
        {
            RibbonItem item = uiItem.DataContext as RibbonItem;
            if (item != null)
            {
                if (!m_collapseBySetting && uiItem.IsVisible)
                {
                    // List buttons get a popup wrapper so their list can be opened. Other items
                    // are added only when IsNonFlyoutItem accepts them, and rejected items are not
                    // descended into.
                    if (item is RibbonListButton)
                    {
                        Items.Add(new UIFinderPopupItem(uiItem));
                        return;
                    }
                    else if (UIFinderRibbonItem.IsNonFlyoutItem(item))
                    {
                        Items.Add(new UIFinderRibbonItem(uiItem));
                        return;
                    }
                }
            }
            else
            {
                if (uiItem is Popup)
                {
                    flyout = uiItem as Popup;
                    return;
                }
                else if (uiItem.Name == "PART_PanelTitleBar")
                {
                    flyoutBtn = uiItem;
                    return;
                }
                else
                {
                    for (int i = 0, childcount = VisualTreeHelper.GetChildrenCount(uiItem); 
                        i < childcount; i++)
                    {
                        FrameworkElement child = VisualTreeHelper.GetChild(uiItem, i) as FrameworkElement;
                        if (child != null)
                            LoadItem(child, ref flyout, ref flyoutBtn);
                    }
                }
            }
        }
        /// <summary>
        /// The panel counts as collapsed when no item was loaded directly. This happens when the
        /// panel is collapsed by setting, when its items are hidden, or when IsNonFlyoutItem
        /// rejects them all.
        /// </summary>
        private bool PanelCollapsed
        {
            get { return m_items == null; }
        }
    }


    /// <summary>
    /// Takes a snapshot of the ribbon's element tree when it is constructed; FindMe then searches
    /// that snapshot in a fixed order of places.
    /// </summary>
    internal class RibbonSource : UIFinderSource
    {
        /// <summary>
        /// Holds a loaded PanelSource for each visible panel of the active tab, in visual tree
        /// order, and returns the first panel's match.
        /// </summary>
        private class TabSource : UIFinderSource
        {
            private Collection<PanelSource> m_panels;
            private FrameworkElement m_root;

            internal TabSource(FrameworkElement root)
            {
                m_panels = new Collection<PanelSource>();
                m_root = root;
            }

            internal override UIFinderItem FindMe(string sTopic, bool bTopic)
            {
                foreach (PanelSource panel in m_panels)
                {
                    UIFinderItem item = panel.FindMe(sTopic, bTopic);
                    if (item != null)
                        return item;
                }
                return null;
            }
            
            internal UIFinderItem FindMe(string sTopic, bool bTopic, bool bVisible)
            {
                foreach (PanelSource panel in m_panels)
                {
                    UIFinderItem item = panel.FindMe(sTopic, bTopic, bVisible);
                    if (item != null)
                        return item;
                }
                return null;
            }

            internal void Load()
            {
                LoadPanel(m_root);
            }

            /// <summary>
            /// Stops descending at the first element bound to a RibbonPanel. Panels that are not
            /// visible are skipped entirely; FindHidden covers them through the data model.
            /// </summary>
            private void LoadPanel(FrameworkElement uiItem)
            {
                RibbonPanel panel = uiItem.DataContext as RibbonPanel;
                if (panel != null)
                {
                    if (panel.IsVisible)
                    {
                        PanelSource item = new PanelSource(uiItem);
                        m_panels.Add(item);
                        item.Load();
                    }
                }
                else
                {
                    for (int i = 0, childcount = VisualTreeHelper.GetChildrenCount(uiItem); i < childcount; i++)
                    {
                        FrameworkElement child = VisualTreeHelper.GetChild(uiItem, i) as FrameworkElement;
                        if (child != null)
                            LoadPanel(child);
                    }
                }
            }

            internal RibbonTab Tab
            {
                get { return m_root.DataContext as RibbonTab; }
            }
        }


        /// <summary>
        /// Stands for a match on a tab that isn't selected. IsMe searches only the tab's data
        /// model; ShowMe selects the tab and builds a PanelSource for the matched panel on demand.
        /// </summary>
        private class InactiveTabItem : UIFinderItem
        {
            private RibbonItem m_item;
            private RibbonPanel m_panel;
            private RibbonTab m_tab;
            private UIFinderItem m_showItem;
            private FrameworkElement m_root;

            internal InactiveTabItem(FrameworkElement tabElement)
            {
                m_tab = tabElement.DataContext as RibbonTab;
                m_root = tabElement;
            }

            /// <summary>
            /// Searches visible panels in order, checking the dialog launcher before the items. The
            /// matched item and its panel are kept for ShowMe.
            /// </summary>
            internal override bool IsMe(string sTopic, bool bTopic)
            {
                foreach (RibbonPanel panel in m_tab.Panels)
                {
                    if (panel.IsVisible)
                    {
                        if (panel.Source.DialogLauncher != null
                            && UIFinderRibbonItem.GetIdOrHelpTopic(panel.Source.DialogLauncher, bTopic) == sTopic)
                            m_item = panel.Source.DialogLauncher;
                        if (m_item == null)
                            m_item = UIFinderRibbonItem.FindItem(panel.Source.Items, sTopic, bTopic);
                        if (m_item != null)
                        {
                            m_panel = panel;
                            return true;
                        }
                    }
                }
                return false;
            }

            internal override DisplayStatus ShowMe()
            {
                // Selecting the tab and then invoking an empty delegate at Loaded priority waits
                // until the dispatcher reaches that priority, so the new tab's panel elements are
                // in the tree before FindDataContext searches it.
                ComponentManager.Ribbon.ActiveTab = m_tab;
                ComponentManager.Ribbon.Dispatcher.Invoke(new System.Action(delegate() {}), DispatcherPriority.Loaded);
                // Finds the element bound to the matched panel under the tab's element.
                FrameworkElement element = UIFinderSource.FindDataContext<RibbonPanel>(m_root, 
                    (panel) => (panel == m_panel));
                // this is like loading a tab
                PanelSource source = new PanelSource(element);
                source.Load();
                // Searches by reference for the stored item in the newly loaded panel.
                m_showItem = source.FindMe(m_item);
                return m_showItem.ShowMe();
            }

            internal override void HideMe()
            {
                m_showItem.HideMe();
            }
        }

        private List<InactiveTabItem> m_inactiveTabs;
        private Collection<PanelSource> m_floatPanels;
        private TabSource m_activeTab;

        /// <summary>
        /// Contents of tabs that aren't shown are loaded before the tree walk. Only visible tabs
        /// are passed to LoadTab, which removes each tab as it handles it.
        /// </summary>
        internal RibbonSource()
        {
            RibbonServices.RibbonPaletteSet.LoadInvisibleTabContents();
            m_inactiveTabs = new List<InactiveTabItem>();

            Collection<RibbonTab> tabs = new Collection<RibbonTab>();
            foreach (RibbonTab tab in ComponentManager.Ribbon.Tabs)
                if (tab.IsVisible)
                    tabs.Add(tab);
            LoadTab(ComponentManager.Ribbon, tabs);
        }

        /// <summary>
        /// Runs two passes, visible (i = 0) and then not visible (i = 1), and each pass checks
        /// floating panels before the active tab. Example: an item in the flyout of an unpinned
        /// active-tab panel is missed in pass 0 because true != false, then found in pass 1.
        /// Inactive tabs and hidden panels are tried only after both passes fail.
        /// </summary>
        internal override UIFinderItem FindMe(string sTopic, bool bTopic)
        {
            UIFinderItem item = null;
            for (int i = 0; i < 2; i++)
            {
                bool visible = (i == 0) ? true : false;
                item = FindFloatPanels(sTopic, bTopic, visible);
                if (item == null)
                    item = m_activeTab.FindMe(sTopic, bTopic, visible);
                if (item != null)
                    break;    // found item, don't search anymore
            }
            if (item == null)
                item = FindDifferentTab(sTopic, bTopic);
            if (item == null)
                item = FindHidden(sTopic, bTopic);
            return item;
        }

        /// <summary>
        /// Built on first use, and only when the ribbon reports floating panels. It collects the
        /// RibbonPanel-bound elements of every window whose root is a RibbonPanelFrame and loads a
        /// PanelSource for each. When there are no floating panels it stays null, and the count is
        /// checked again on the next access.
        /// </summary>
        private ICollection<PanelSource> FloatingPanels
        {
            get
            {
                if (m_floatPanels == null)
                {
                    if (ComponentManager.Ribbon.FloatingPanels.Count > 0)
                    {
                        m_floatPanels = new Collection<PanelSource>();
                        List<FrameworkElement> panelElements = new List<FrameworkElement>();
                        foreach (PresentationSource source in PresentationSource.CurrentSources)
                            if (source.RootVisual is RibbonPanelFrame)
                                FindDataContext<RibbonPanel>(source.RootVisual, panelElements, null);
                        foreach (FrameworkElement panelElement in panelElements)
                        {
                            PanelSource source = new PanelSource(panelElement);
                            m_floatPanels.Add(source);
                            source.Load();
                        }
                    }
                }
                return m_floatPanels;
            }
        }

        private UIFinderItem FindFloatPanels(string sTopic, bool bTopic, bool bVisible = true)
        {
            if (FloatingPanels != null)
            {
                foreach (PanelSource source in FloatingPanels)
                {
                    UIFinderItem item = source.FindMe(sTopic, bTopic, bVisible);
                    if (item != null)
                        return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first inactive tab whose data contains the topic, in the order the tree walk
        /// met the tabs.
        /// </summary>
        internal UIFinderItem FindDifferentTab(string sTopic, bool bTopic)
        {
            foreach (InactiveTabItem inactiveTab in m_inactiveTabs)
                if (inactiveTab.IsMe(sTopic, bTopic))
                    return inactiveTab;
            return null;
        }

        /// <summary>
        /// Searches the active tab, then the other visible tabs, then hidden tabs that are not
        /// contextual. The first hit becomes an error item whose message names the tab and panel
        /// titles.
        /// </summary>
        internal UIFinderItem FindHidden(string sTopic, bool bTopic)
        {
            RibbonTab foundTab = null;
            RibbonPanel foundPanel = null;
            
            // don't want to modify anything we found, just want to report it
            RibbonTab activeTab = ComponentManager.Ribbon.ActiveTab;
            RibbonTabCollection tabs = ComponentManager.Ribbon.Tabs;

            if ((foundPanel = FindHiddenItem(activeTab, sTopic, bTopic)) != null)
                foundTab = activeTab;
            if (foundPanel == null)
                foreach (RibbonTab tab in tabs)
                    if (tab != activeTab && tab.IsVisible)
                        if ((foundPanel = FindHiddenItem(tab, sTopic, bTopic)) != null)
                        {
                            foundTab = tab;
                            break;
                        }
            if (foundPanel == null)
                foreach (RibbonTab tab in tabs)
                    if (!tab.IsVisible && !tab.IsContextualTab)
                        if ((foundPanel = FindHiddenItem(tab, sTopic, bTopic)) != null)
                        {
                            foundTab = tab;
                            break;
                        }

            if (foundPanel == null)
                return null;
            else
                return new UIFinderErrorItem(string.Format(ResxResource.GetString("UI_FINDER_ERROR_HIDDEN_PANEL"),
                    foundTab.Title, foundPanel.Source.Title));
        }
        
        /// <summary>
        /// In a visible tab, only hidden panels are checked; in a hidden tab, every panel is
        /// checked, because all of them are hidden with the tab. The panel's items and its dialog
        /// launcher are both tested.
        /// </summary>
        private RibbonPanel FindHiddenItem(RibbonTab tab, string sTopic, bool bTopic)
        {
            bool bParentTabHidden = !tab.IsVisible;
            foreach (RibbonPanel panel in tab.Panels)
            {
                if (panel.IsVisible && !bParentTabHidden)
                    continue;

                if (UIFinderRibbonItem.FindItem(panel.Source.Items, sTopic, bTopic) != null
                    || (panel.Source.DialogLauncher != null
                        && UIFinderRibbonItem.GetIdOrHelpTopic(panel.Source.DialogLauncher, bTopic) == sTopic))
                    return panel;
            }
            return null;
        }

        /// <summary>
        /// Depth-first walk that stops at elements bound to a RibbonTab. Each handled tab is
        /// removed from tabs, so a tab bound to more than one element is loaded only once. The
        /// active tab becomes a loaded TabSource, and every other visible tab becomes an
        /// InactiveTabItem.
        /// </summary>
        private void LoadTab(FrameworkElement uiItem, ICollection<RibbonTab> tabs)
        {
            RibbonTab tab = uiItem.DataContext as RibbonTab;
            if (tab != null)
            {
                if (tab.IsVisible && tabs.Contains(tab))
                {
                    if (tab == ComponentManager.Ribbon.ActiveTab)
                    {
                        m_activeTab = new TabSource(uiItem);
                        m_activeTab.Load();
                    }
                    else
                        m_inactiveTabs.Add(new InactiveTabItem(uiItem));
                    tabs.Remove(tab);
                }
            }
            else
            {
                for (int i = 0, childcount = VisualTreeHelper.GetChildrenCount(uiItem);
                    i < childcount; i++)
                {
                    FrameworkElement child = VisualTreeHelper.GetChild(uiItem, i) as FrameworkElement;
                    if (child != null)
                        LoadTab(child, tabs);
                }
            }
        }
    }


    /// <summary>
    /// Wraps the toolbar's overflow popup. IsMe accepts any item and stores it, so the caller must
    /// have matched the item already.
    /// </summary>
    internal class QATFlyout : UIFinderFlyoutItem
    {
        private Popup m_Flyout;
        internal QATFlyout(FrameworkElement overflowBtn, Popup popup) : base(overflowBtn) { m_Flyout = popup; }

        internal override bool IsMe(RibbonItem ribbonItem)
        {
            m_CurrentSubItem = ribbonItem;
            return true;
        }

        protected override Popup Flyout
        {
            get { return m_Flyout; }
        }

        /// <summary>
        /// Opens the popup first, so FindSubItem searches the flyout while it is open.
        /// </summary>
        internal UIFinderRibbonItem OpenMe()
        {
            m_Flyout.IsOpen = true;
            return FindSubItem();
        }
        internal void CloseMe()
        {
            m_Flyout.IsOpen = false;
        }

    }
    
    internal class QATSource : UIFinderSource
    {
        internal QATSource() { }

        /// <summary>
        /// Matches the topic in the toolbar's data first, then loads wrappers from the toolbar
        /// element. A visible wrapper for the item gives a direct match. If the item's wrapper is
        /// found but its element is hidden, the loop stops and the overflow button's flyout is
        /// used. When no overflow button wrapper is found, the method returns null.
        /// </summary>
        internal override UIFinderItem FindMe(string sTopic, bool bTopic)
        {
            RibbonItem ribbonItem = FindItem(sTopic, bTopic);
            if (ribbonItem != null)
            {
                FrameworkElement root = FindQAT();
                if (root != null)
                {
                    UIFinderItem uiItem = null;
                    List<UIFinderRibbonItem> QATItems = new List<UIFinderRibbonItem>();
                    UIFinderRibbonItem.LoadRibbonItem(root, QATItems);
                    
                    foreach (UIFinderRibbonItem qatItem in QATItems)
                    {
                        if (qatItem.Item.IsVisible && qatItem.IsMe(ribbonItem))
                        {
                            if (!qatItem.UIItem.IsVisible)
                                break;
                            qatItem.Location = UIFinderRibbonItem.RibbonItemLocation.Pin_flyout;
                            uiItem = qatItem;
                            break;
                        }
                    }
                    if (uiItem == null)
                        foreach (UIFinderRibbonItem qatItem in QATItems)
                        {
                            if (qatItem.Item == ComponentManager.QuickAccessToolBar.OverflowButton)
                            {
                                Popup flyout = FindOverflowPopup(root);
                                QATFlyout qatFlyout = new QATFlyout(qatItem.UIItem, flyout);
                                qatFlyout.IsMe(ribbonItem);
                                uiItem = qatFlyout;
                                break;
                            }
                        }
                    return uiItem;
                }
            }
            return null;
        }

        /// <summary>
        /// When the toolbar is in the ribbon, it is searched for only while the ribbon is enabled.
        /// Otherwise every window is scanned, skipping those whose root is a ribbon dock container,
        /// panel frame, info toolbar or status bar, and the first match is used.
        /// </summary>
        private FrameworkElement FindQAT()
        {
            FrameworkElement root = null;
            if (ComponentManager.QuickAccessToolBarLocation == QuickAccessToolBarLocation.Ribbon)
            {
                if (ComponentManager.Ribbon.IsEnabled)
                    root = FindDataContext<QuickAccessToolBarSource>(ComponentManager.Ribbon, null);
            }
            else
            {
                FrameworkElement source;
                foreach (PresentationSource pres in PresentationSource.CurrentSources)
                {
                    if (!(pres.RootVisual is RibbonControlDockContainer
                        || pres.RootVisual is RibbonPanelFrame
                        || pres.RootVisual is InfoToolbar
                        || pres.RootVisual is StatusBarContainer))
                    {
                        source = FindDataContext<QuickAccessToolBarSource>(pres.RootVisual, null);
                        if (source != null)
                        {
                            root = source;
                            break;
                        }
                    }
                }
            }
            return root;
        }

        /// <summary>
        /// Hidden toolbar items are skipped. For a list button, only its sub items are compared and
        /// the button itself is never matched; the sub items' own visibility is not checked.
        /// </summary>
        private RibbonItem FindItem( string sTopic, bool bTopic)
        {
            foreach (Autodesk.Windows.RibbonItem item in ComponentManager.QuickAccessToolBar.Items)
            {
                if (item.IsVisible)
                {
                    if (item is RibbonListButton)
                    {
                        RibbonListButton button = item as RibbonListButton;
                        foreach (RibbonItem listItem in button.Items)
                        {
                            if (UIFinderRibbonItem.GetIdOrHelpTopic(listItem, bTopic) == sTopic)
                                return listItem;
                        }
                        continue;
                    }
                    
                    if (UIFinderRibbonItem.GetIdOrHelpTopic(item, bTopic) == sTopic)
                        return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search for the popup named mOverflowPopup. A popup with any other name ends
        /// its branch without descending, and the first match is returned.
        /// </summary>
        private Popup FindOverflowPopup(DependencyObject element)
        {
            Popup popup = element as Popup;
            if (popup != null)
            {
                if (popup.Name == "mOverflowPopup")
                    return popup;
            }
            else
            {
                for (int i = 0, childcount = VisualTreeHelper.GetChildrenCount(element);
                    i < childcount; i++)
                {
                    Popup found = FindOverflowPopup(VisualTreeHelper.GetChild(element, i));
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

    }
    #endregion

}

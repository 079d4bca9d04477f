using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Autodesk.AutoCAD.Windows.Features
{
    /// <summary>
    /// The end of the visible tab strip that GetTabDrawingDropdownIdx reports.
    /// </summary>
    public enum TabLocation
    {
        First,
        Last
    }

    /// <summary>
    /// One tab of a tab strip: its title and whether it is selected. The derived data writes a
    /// renamed title or a selection back to the drawing.
    /// </summary>
    public abstract class TabItemData : DependencyObject
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(TabItemData), new PropertyMetadata(null, OnTitleChanged));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(TabItemData), new PropertyMetadata(false, OnIsSelectedChanged));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// The width the tab takes in the strip.
        /// </summary>
        public abstract double GetTabItemWidth();

        public virtual bool IsDraggable()
        {
            return true;
        }

        protected virtual void OnTabItemTitleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void SetSelected(bool value)
        {
        }

        static void OnTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TabItemData)d).OnTabItemTitleChanged(d, e);
        }

        static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TabItemData)d).SetSelected((bool)e.NewValue);
        }
    }

    /// <summary>
    /// A tab strip with an overflow list. The drop-down list holds every item in order; the tabs
    /// are the items that fit, in the same order. A tab is shown only while the summed tab widths
    /// stay strictly below the available width; the current item is always shown, even alone and
    /// too wide. The derived data keeps the two bound lists; this class edits copies of them
    /// (mNewTabCollection, mDropDownCollection) and has the tab list replaced in one step.
    /// </summary>
    public abstract class TabsData : DependencyObject
    {
        public enum TabAction
        {
            Add,
            AddNoShow,
            AddShowNew,
            Delete,
            Rename,
            Refresh,
            Activate,
            ShiftRightOnly
        }

        public static readonly DependencyProperty IsOverflowButtonVisibleProperty = DependencyProperty.Register(
            "IsOverflowButtonVisible", typeof(bool), typeof(TabsData), new PropertyMetadata(false));

        protected double mCurrentTabItemsWidth;
        protected double mTabItemsTotalAvailableWidth;
        protected double mLastTotalAvailableWidth;
        protected ObservableCollection<TabItemData> mNewTabCollection;
        protected ObservableCollection<TabItemData> mDropDownCollection;

        protected TabsData()
        {
            mTabItemsTotalAvailableWidth = GetTabItemsTotalAvailableWidth();
            mLastTotalAvailableWidth = mTabItemsTotalAvailableWidth;
        }

        /// <summary>
        /// True while some items are only in the overflow list.
        /// </summary>
        public bool IsOverflowButtonVisible
        {
            get { return (bool)GetValue(IsOverflowButtonVisibleProperty); }
            private set { SetValue(IsOverflowButtonVisibleProperty, value); }
        }

        public abstract void DropTab(List<TabItemData> draggedTab, int targetIndex);
        public abstract bool IsDropAllowed(UIElement draggedElt, UIElement dropTarget);

        public virtual void DragStarted()
        {
        }

        protected abstract double GetTabItemsTotalAvailableWidth();
        protected abstract double GetTabItemWidth(TabItemData tabItemData);
        protected abstract TabItemData GetCurrentTabItem();
        protected abstract double UpdateTabWidth(TabItemData tabItemData, bool remove);
        protected abstract void CreateNewTabCollection();
        protected abstract void CreateNewDropDownCollection();
        protected abstract void CreateBindableTabCollection();
        protected abstract void AssignUpdatedTabCollection();
        protected abstract void AddToDropDown(TabItemData tabItemData);
        protected abstract bool IsInDropDown(TabItemData tabItemData);
        protected abstract bool IsInTab(TabItemData tabItemData);
        protected abstract void AddToTab(TabItemData tabItemData);
        protected abstract void RemoveFromTab(TabItemData tabItemData);
        protected abstract int GetTabsCount();
        protected abstract int GetDropDownItemsCount();
        protected abstract void RemoveFromDropDown(TabItemData tabItemData);
        protected abstract bool IsNextToLastTab(TabItemData tabItemData);

        /// <summary>
        /// Applies one change to the lists. spaceFreed tells whether the strip may now hold more
        /// tabs (true) or must be trimmed (false).
        /// </summary>
        public void UpdateTabs(TabAction action, TabItemData tabItemData, bool spaceFreed)
        {
            switch (action)
            {
                case TabAction.Add:
                case TabAction.AddNoShow:
                case TabAction.AddShowNew:
                    if (tabItemData == null)
                    {
                        break;
                    }
                    if (!IsInDropDown(tabItemData))
                    {
                        AddToDropDown(tabItemData);
                    }
                    if (action == TabAction.Add && !IsInTab(tabItemData) && IsNextToLastTab(tabItemData))
                    {
                        double width = GetTabItemWidth(tabItemData);
                        if (mCurrentTabItemsWidth + width < mTabItemsTotalAvailableWidth)
                        {
                            AddToTab(tabItemData);
                            mCurrentTabItemsWidth += width;
                        }
                    }
                    else if (action == TabAction.AddShowNew)
                    {
                        ShowTab(tabItemData);
                    }
                    break;
                case TabAction.Delete:
                    if (tabItemData == null)
                    {
                        break;
                    }
                    if (IsInTab(tabItemData))
                    {
                        UpdateTabWidth(tabItemData, true);
                        RemoveFromTab(tabItemData);
                    }
                    RemoveFromDropDown(tabItemData);
                    UpdateVisibleTabs(true);
                    break;
                case TabAction.Activate:
                    if (tabItemData != null && !IsInTab(tabItemData) && IsInDropDown(tabItemData))
                    {
                        ShowTab(tabItemData);
                    }
                    break;
                case TabAction.Rename:
                case TabAction.Refresh:
                    UpdateVisibleTabs(spaceFreed);
                    break;
                case TabAction.ShiftRightOnly:
                    UpdateVisibleTabs(true);
                    break;
            }
            UpdateOverflowButtonVisibility();
        }

        /// <summary>
        /// Refits the tabs to the available width. Trimming drops tabs from the end of the strip,
        /// never the current one; with spaceFreed the items that follow the strip in the drop-down
        /// order, then the ones before it, are brought back while they fit.
        /// </summary>
        public void UpdateVisibleTabs(bool spaceFreed)
        {
            CreateNewTabCollection();
            CreateNewDropDownCollection();
            if (mNewTabCollection == null || mDropDownCollection == null)
            {
                return;
            }

            // Keep the drop-down order and drop items that left the drop-down list.
            List<TabItemData> tabs = new List<TabItemData>();
            foreach (TabItemData item in mDropDownCollection)
            {
                if (mNewTabCollection.Contains(item))
                {
                    tabs.Add(item);
                }
            }
            FitTabs(tabs, mDropDownCollection, GetCurrentTabItem(), spaceFreed, mTabItemsTotalAvailableWidth, GetTabItemWidth);

            ShowTabs(tabs);
            UpdateOverflowButtonVisibility();
        }

        /// <summary>
        /// The fitting rule on plain lists: tabs (in drop-down order) is edited in place so that
        /// its widths sum to less than availableWidth.
        /// </summary>
        internal static void FitTabs(List<TabItemData> tabs, IList<TabItemData> dropDown, TabItemData current, bool spaceFreed,
            double availableWidth, Func<TabItemData, double> widthOf)
        {
            double total = 0;
            foreach (TabItemData item in tabs)
            {
                total += widthOf(item);
            }

            // Trim from the end, keeping the current tab and at least one tab.
            for (int i = tabs.Count - 1; i >= 0 && total >= availableWidth && tabs.Count > 1; i--)
            {
                if (tabs[i] == current)
                {
                    continue;
                }
                total -= widthOf(tabs[i]);
                tabs.RemoveAt(i);
            }

            if (!spaceFreed)
            {
                return;
            }

            // Fill after the last tab, then before the first one.
            int last = tabs.Count > 0 ? IndexOf(dropDown, tabs[tabs.Count - 1]) : -1;
            for (int i = last + 1; i < dropDown.Count; i++)
            {
                double width = widthOf(dropDown[i]);
                if (total + width >= availableWidth)
                {
                    break;
                }
                tabs.Add(dropDown[i]);
                total += width;
            }
            int first = tabs.Count > 0 ? IndexOf(dropDown, tabs[0]) : dropDown.Count;
            for (int i = first - 1; i >= 0; i--)
            {
                double width = widthOf(dropDown[i]);
                if (total + width >= availableWidth)
                {
                    break;
                }
                tabs.Insert(0, dropDown[i]);
                total += width;
            }
        }

        /// <summary>
        /// The place of an item in a list, found by reference.
        /// </summary>
        static int IndexOf(IList<TabItemData> list, TabItemData item)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Makes an item of the drop-down list a tab: the item next to the strip scrolls it, any
        /// other takes the place of the last tab; the strip is then trimmed to fit.
        /// </summary>
        void ShowTab(TabItemData tabItemData)
        {
            if (IsInTab(tabItemData))
            {
                return;
            }
            if (!IsNextToLastTab(tabItemData) && GetTabsCount() > 0)
            {
                CreateNewTabCollection();
                TabItemData lastTab = mNewTabCollection[mNewTabCollection.Count - 1];
                if (lastTab != GetCurrentTabItem())
                {
                    UpdateTabWidth(lastTab, true);
                    RemoveFromTab(lastTab);
                }
                mNewTabCollection = null;
            }
            AddToTab(tabItemData);
            UpdateTabWidth(tabItemData, false);

            CreateNewTabCollection();
            CreateNewDropDownCollection();
            List<TabItemData> tabs = new List<TabItemData>();
            foreach (TabItemData item in mDropDownCollection)
            {
                if (mNewTabCollection.Contains(item))
                {
                    tabs.Add(item);
                }
            }
            double total = 0;
            foreach (TabItemData item in tabs)
            {
                total += GetTabItemWidth(item);
            }
            // Scroll: drop tabs from the front until the new one fits.
            while (tabs.Count > 1 && total >= mTabItemsTotalAvailableWidth && tabs[0] != tabItemData)
            {
                total -= GetTabItemWidth(tabs[0]);
                tabs.RemoveAt(0);
            }
            ShowTabs(tabs);
        }

        /// <summary>Makes the tabs the shown ones, in order, and sums their widths.</summary>
        private void ShowTabs(List<TabItemData> tabs)
        {
            mNewTabCollection.Clear();
            mCurrentTabItemsWidth = 0;
            foreach (TabItemData item in tabs)
            {
                mNewTabCollection.Add(item);
                mCurrentTabItemsWidth += GetTabItemWidth(item);
            }
            CreateBindableTabCollection();
            AssignUpdatedTabCollection();
            mNewTabCollection = null;
        }

        protected void UpdateOverflowButtonVisibility()
        {
            IsOverflowButtonVisible = GetDropDownItemsCount() > GetTabsCount();
        }

        /// <summary>
        /// The drop-down index of the first or last tab; -1 when there are no tabs.
        /// </summary>
        protected int GetTabDrawingDropdownIdx<T>(TabLocation location, ObservableCollection<T> tabs, ObservableCollection<T> dropDown)
        {
            if (tabs == null || dropDown == null || tabs.Count == 0)
            {
                return -1;
            }
            T tab = location == TabLocation.First ? tabs[0] : tabs[tabs.Count - 1];
            return dropDown.IndexOf(tab);
        }
    }
}

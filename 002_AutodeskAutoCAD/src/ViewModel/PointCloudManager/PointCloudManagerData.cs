/*
 * Keeps one static collection of PointCloudItem objects in step with the drawing's point cloud
 * data and serves it to WPF bindings as sorted, filtered views, tri-state check values and menu,
 * icon and label decisions. Each PcDataAccessor constructor subscribes to the DataSource point
 * cloud collection, at most once per collection, then forces a Reset so the cache is rebuilt from
 * scratch. Later Add, Remove and Reset events and item-level change events then edit the shared
 * cache in place. Views and visibility values are computed from that cache on each Convert call.
 * The smaller converters map a single PointCloudItem, item type or tree node to a bool, Uri,
 * string or Visibility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Autodesk.AutoCAD.ApplicationServices;
using System.ComponentModel;
using System.Windows.Data;
using System.Globalization;

namespace Autodesk.AutoCAD.ViewModel.PointCloudManager
{
    /// <summary>
    /// Acts both as the template selector and as a multi-purpose converter; every instance reads
    /// and writes the same static cache, so creating several instances does not duplicate data.
    /// </summary>
    public class PcDataAccessor : DataTemplateSelector, IValueConverter
    {
        #region PointCloudData
        /// <summary>
        /// Shared by all instances and by ProcessPointCloudItem; views from CreateView wrap this
        /// object, so replacing it through DataItems leaves earlier views bound to the old
        /// collection.
        /// </summary>
        static ObservableCollection<PointCloudItem> cachedPointCloudItems = new ObservableCollection<PointCloudItem>();

        // The drawing collection whose events already feed the shared cache.
        static Autodesk.AutoCAD.Windows.Data.DataItemCollection subscribedData = null;

        public static ObservableCollection<PointCloudItem> DataItems
        {
            get
            {
                return cachedPointCloudItems;
            }
            set
            {
                cachedPointCloudItems = value;
            }
        }
        #endregion

        public PcDataAccessor()
        { Init(); }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            FrameworkElement element = container as FrameworkElement;
            DataTemplate template;
            // The item is ignored: every row gets the same template. FindResource searches up from
            // the container and throws if the key is not found, so the container must be a
            // FrameworkElement that can reach the resource.
            template = element.FindResource("AcPalettePointCloudTreeCell") as DataTemplate;
            return template;
        }

        /// <summary>
        /// Each call builds a new CollectionViewSource over the shared cache, so every binding gets
        /// its own view with its own filter while all of them see the same adds and removes.
        /// </summary>
        public static ICollectionView CreateView(Predicate<PointCloudItem> pred)
        {
            // Sorting is by ItemId first and by Name only among items with equal ItemId.
            CollectionViewSource viewSource = new CollectionViewSource()
            {
                SortDescriptions ={
                                    new SortDescription("ItemId", ListSortDirection.Ascending),
                                    new SortDescription("Name", ListSortDirection.Ascending),
                                  },
                Source = cachedPointCloudItems,
                View = { Filter = (o => { return pred(o as PointCloudItem); }) }
            };

            return viewSource.View;
        }

        /// <summary>
        /// Joins the two parts with a colon; for example name1 5 and name2 7 give "5:7". The value
        /// must be a PCAdsName, or the cast throws.
        /// </summary>
        public static object ConvertAdsName(object value)
        {
            PCAdsName ads = (PCAdsName)value;
            return ads.name1 + ":" + ads.name2;
        }

        public static object ConvertVisibility(object value)
        {
            return GetVisibility(value);
        }

        /// <summary>
        /// Yields a three-state value for a check box: a leaf reports its own flag, while a parent
        /// is true when all its descendant leaves are visible, false when none are, and null when
        /// they are mixed. A parent with no leaf descendants and any value that is not a
        /// PointCloudItem give false.
        /// </summary>
        internal static bool? GetVisibility(object value)
        {
            if (value is PointCloudItem)
            {
                PointCloudItem item = value as PointCloudItem;
                if (item.IsLeaf())
                {
                    return item.Visibility;
                }
                else
                {
                    // Descendants are looked up in the shared cache, so the result depends on
                    // which items the cache holds at the time of the call.
                    List<PointCloudItem> leafNodes = item.Decendants(cachedPointCloudItems).Where(o => { return o.IsLeaf(); }).ToList();
                    if (leafNodes.Count == 0)
                        return false;
                    if (leafNodes.All(o => o.Visibility))
                        return true;
                    if (leafNodes.All(o => !o.Visibility))
                        return false;
                    return null;
                }
            }
            return false;
        }

        /// <summary>
        /// A leaf is always enabled; a parent is enabled only when the cache holds at least one
        /// descendant of it, leaf or not.
        /// </summary>
        public static object ConvertEnabled(object value)
        {
            PointCloudItem item = value as PointCloudItem;
            if (item.IsLeaf())
            {
                return true;
            }
            var leafNodes = item.Decendants(DataItems);
            if (leafNodes.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// The mode is chosen in order: a string parameter first, then a FrameworkElement
        /// parameter, then the runtime type of the value; anything else yields null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String strParam = parameter as String;
            if (strParam != null)
            {
                switch (strParam)
                {
                    case "ListDebug":
                        return cachedPointCloudItems;
                    case "List":
                        // "List" shows only leaves in a flat list, while "Tree" starts from roots
                        // and lets child levels come from the PointCloudItem branch below.
                        return CreateView((o) => { return o.IsLeaf(); });
                    case "Tree":
                        return CreateView((o) => { return o.IsRoot(); });
                    case "CurrentAdsName":
                        return ConvertAdsName(value);
                    case "Visibility":
                        return ConvertVisibility(value);
                    case "CheckEnabled":
                        return ConvertEnabled(value);
                    default:
                        // An unknown string parameter yields an empty list rather than null, so
                        // the bound control shows no rows.
                        return new List<PointCloudItem>();
                }
            }

            FrameworkElement element = parameter as FrameworkElement;
            if (element != null)
            {
                var item = element.DataContext as PointCloudItem;
                // The Tag is read from the element passed as parameter and must not be null here.
                // A Tag other than the two handled ones falls through to the type checks on value.
                if (element.Tag.Equals("Visibility"))
                {
                    return ConvertVisibility(item);
                }
                else if (element.Tag.Equals("Enabled"))
                {
                    return ConvertEnabled(item);
                }
            }

            if (value is PointCloudItemType)
            {
                PointCloudItemType type = (PointCloudItemType)value;
                // Exposes the enum's integer value, which lets XAML compare item types as numbers.
                return (int)type;
            }

            if (value is PointCloudItem)
            {
                PointCloudItem item = value as PointCloudItem;
                // Builds the child level of the tree: a new view over the whole cache keeps only
                // the direct children of this item.
                return CreateView((o) => { return o.IsChild(item); });
            }

            return null;
        }

        /// <summary>
        /// Subscribes to the drawing's point cloud collection; a collection already subscribed by
        /// another accessor is not subscribed again, since all accessors share the static cache.
        /// </summary>
        void Init()
        {
            Autodesk.AutoCAD.Windows.Data.DataItemCollection oldData = null;
            // The cast is direct, so a PointCloudItems object of any other type throws here; a
            // null one skips the subscription and the rebuild.
            PointCloudsData source = (PointCloudsData)DataSource.Instance.PointCloudItems;

            if (source != null)
            {
                oldData = (Autodesk.AutoCAD.Windows.Data.DataItemCollection)source.DataItems;
                // The static subscribedData remembers the collection that already feeds the cache,
                // so a second accessor does not attach the handlers again and each event edits the
                // cache only once.
                if (!ReferenceEquals(subscribedData, oldData))
                {
                    oldData.CollectionChanged += MyData_CollectionChanged;
                    oldData.ItemsChanged += MyData_ItemsChanged;
                    subscribedData = oldData;
                }
                // A synthetic Reset runs the default branch of MyData_CollectionChanged, which
                // clears the cache and refills it from the current source, even when nothing new
                // was subscribed.
                MyData_CollectionChanged(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Merges a batch of changed items into the cache by PcUniqKey: matching items are updated
        /// in place through ProcessPointCloudItem and keep their identity, so bound rows stay
        /// selected.
        /// </summary>
        private void MyData_ItemsChanged(object sender, Autodesk.AutoCAD.Windows.Data.NotifyCollectionItemsChangedEventArgs e)
        {
            if (e == null || e.Items == null)
            {
                return;
            }

            // Keys are PcUniqKey values; the dictionary drops later items that repeat a key, so
            // the first item for a key wins.
            var incomingData = new Dictionary<string, PointCloudItem>();
            var oldData = new Dictionary<string, PointCloudItem>();

            foreach (var item in e.Items)
            {
                if (item != null)
                {
                    var itemType = item as ICustomTypeDescriptor;
                    if (itemType != null)
                    {
                        AddPointCloudItemToDict(incomingData, itemType);
                    }
                }
            }

            foreach (PointCloudItem packagedItem in cachedPointCloudItems)
            {
                var packagedItemKey = packagedItem.PcUniqKey();
                // Dictionary.Add throws if two cached items share a key, so the cache is expected
                // to hold unique keys.
                oldData.Add(packagedItemKey, packagedItem);
            }

            List<PointCloudItem> newAdd = new List<PointCloudItem>();

            foreach (var data in incomingData)
            {
                if (oldData.ContainsKey(data.Key))
                {
                    // The result of ProcessPointCloudItem is not used here.
                    ProcessPointCloudItem(oldData[data.Key], data.Value);
                }
                else
                {
                    newAdd.Add(data.Value);
                }
            }

            // Removal and insertion only happen when at least one new key arrived. For example,
            // cache {A, B} with incoming {A, C} updates A, removes B and appends C; incoming {A}
            // alone updates A and leaves B in the cache.
            if (newAdd.Count > 0)
            {
                foreach (var data in oldData)
                {
                    if (!incomingData.ContainsKey(data.Key))
                    {
                        cachedPointCloudItems.Remove(data.Value);
                    }
                }
                foreach (var data in newAdd)
                {
                    // New items are appended at the end; the order on screen comes from each
                    // view's sort on ItemId and Name.
                    cachedPointCloudItems.Add(data);
                    
                }
            }
        }

        /// <summary>
        /// Translates collection events of the source into edits on the cache; each source entry is
        /// a descriptor whose "DataList" property holds one or more PointCloudItem objects.
        /// </summary>
        private void MyData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            List<PointCloudItem> resultData = new List<PointCloudItem>();

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    // Replace and Move leave the cache as it is.
                    break;
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems == null)
                        break;
                    if (e.NewItems.Count <= 0)
                        break;
                    foreach (var item in e.NewItems)
                    {
                        if (item != null)
                        {
                            var itemType = item as ICustomTypeDescriptor;
                            if (itemType != null)
                            {
                                AddPointCloudItemToList(resultData, itemType);
                            }
                        }
                    }

                    foreach (var data in resultData)
                    {
                        cachedPointCloudItems.Add(data);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems == null)
                        return;
                    if (e.OldItems.Count <= 0)
                        return;
                    foreach (var item in e.OldItems)
                    {
                        if (item != null)
                        {
                            var itemType = item as ICustomTypeDescriptor;
                            if (itemType != null)
                            {
                                AddPointCloudItemToList(resultData, itemType);
                            }
                        }
                    }

                    foreach (var data in resultData)
                    {
                        // Removed items are matched by key, not by reference, because the
                        // descriptors may carry new PointCloudItem objects; only the first cached
                        // match for each key is removed.
                        var target = cachedPointCloudItems.Where(o => o.PcUniqKey().Equals(data.PcUniqKey())).FirstOrDefault();
                        if (target != null)
                        {
                            cachedPointCloudItems.Remove(target);
                        }
                    }
                    break;
                default:
                    {
                        // Reset and any other action rebuild the whole cache; bound views empty
                        // first and then fill again.
                        cachedPointCloudItems.Clear();

                        PointCloudsData source = DataSource.Instance.PointCloudItems as PointCloudsData;

                        if (source == null)
                            return;
                        if (source.DataItems != null && source.DataItems.Count > 0)
                        {
                            foreach (var item in source.DataItems)
                            {
                                AddPointCloudItemToList(resultData, item);
                            }

                            foreach (var data in resultData)
                            {
                                cachedPointCloudItems.Add(data);
                            }

                            // Once the cache is refilled, the manager control, when it exists,
                            // restores its saved selection, since the rebuild replaced the objects
                            // the selection pointed to.
                            var mgrCtrl = Autodesk.AutoCAD.Ribbon.Commands.PointCloudManagetCtrl();

                            if (resultData.Count > 0 && mgrCtrl != null)
                            {
                                mgrCtrl.LoadSelectedItemsState();
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Reads the "DataList" property through the type descriptor and appends every item in it;
        /// a missing property, a null value or a value that is not a List&lt;PointCloudItem&gt;
        /// adds nothing and raises no error.
        /// </summary>
        private void AddPointCloudItemToList(List<PointCloudItem> resultData, ICustomTypeDescriptor ctd)
        {
            if (ctd == null)
                return;

            PropertyDescriptorCollection pdc = ctd.GetProperties();
            PropertyDescriptor pd = pdc.Find("DataList", false);
            if (pd == null)
                return;
            var o = pd.GetValue(ctd);
            if (o == null)
                return;
            var itemCollection = o as List<PointCloudItem>;
            if (itemCollection == null)
                return;
            foreach (PointCloudItem item in itemCollection)
            {
                resultData.Add(item);
            }
        }
        /// <summary>
        /// Same lookup as AddPointCloudItemToList, but keyed by PcUniqKey so that a key seen
        /// earlier in this batch, from this or another descriptor, is skipped.
        /// </summary>
        private void AddPointCloudItemToDict(Dictionary<string, PointCloudItem> resultData, ICustomTypeDescriptor ctd)
        {
            if (ctd == null)
                return;

            PropertyDescriptorCollection pdc = ctd.GetProperties();
            PropertyDescriptor pd = pdc.Find("DataList", false);
            if (pd == null)
                return;
            var o = pd.GetValue(ctd);
            if (o == null)
                return;
            var itemCollection = o as List<PointCloudItem>;
            if (itemCollection == null)
                return;
            foreach (PointCloudItem item in itemCollection)
            {
                var itemKey = item.PcUniqKey();
                if (!resultData.ContainsKey(itemKey))
                {
                    resultData.Add(itemKey, item);
                }
            }
        }

        /// <returns>true： 触发item属性修改操作</returns>
        static private bool ProcessPointCloudItem(PointCloudItem targetObj, PointCloudItem sourceObj)
        {
            // Copies changed fields from the incoming item onto the cached one, so bindings to the
            // cached object stay valid.
            bool bRes = false;

            // The comparison ignores case, so a rename that changes only case, such as "scan1" to
            // "SCAN1", is not copied.
            if (String.Compare(sourceObj.ProjectName, targetObj.ProjectName, StringComparison.OrdinalIgnoreCase) != 0)
            {
                targetObj.ProjectName = sourceObj.ProjectName;
                bRes = true;
            }
            if (String.Compare(sourceObj.Name, targetObj.Name, StringComparison.OrdinalIgnoreCase) != 0)
            {
                targetObj.Name = sourceObj.Name;
                bRes = true;
            }
            if (targetObj.Visibility != sourceObj.Visibility)
            {
                targetObj.Visibility = sourceObj.Visibility;
                if (!targetObj.IsRoot())
                {
                    // Each ancestor's Visibility is assigned its own value, so nothing is changed
                    // by the value itself; any effect comes from what the property setter does
                    // when it is assigned.
                    targetObj.Ancesters(PcDataAccessor.DataItems).ForEach(o => { o.Visibility = o.Visibility; });
                }
                bRes = true;
            }
            return bRes;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Holds the source list as a dependency property; Init expects the value to be an AutoCAD
    /// DataItemCollection so that it can attach its events.
    /// </summary>
    class PointCloudsData : DependencyObject
    {
        public static readonly DependencyProperty DataItemsProperty =
            DependencyProperty.Register("DataItems", typeof(IList<ICustomTypeDescriptor>),
            typeof(PointCloudsData), new UIPropertyMetadata());

        public IList<ICustomTypeDescriptor> DataItems
        {
            get { return (IList<ICustomTypeDescriptor>)GetValue(DataItemsProperty); }
            set { SetValue(DataItemsProperty, value); }
        }
    }

    #region Converter
    /// <summary>
    /// Allows renaming only for Root items; null or any other value gives false.
    /// </summary>
    public class RenameMenuConverter : IValueConverter
    {

        public object Convert(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            PointCloudItem item = o as PointCloudItem;
            if (item == null)
                return false;
            if (item.CategoryId == PointCloudItemType.Root)
                return true;
            return false;
        }

        public object ConvertBack(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class RestoreMenuConverter : IValueConverter
    {
        public object Convert(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            // While the BLOCKEDITOR system variable equals 1, the menu entry is disabled for every
            // item. The value is unboxed as short, so any other boxed type throws.
            Autodesk.AutoCAD.Windows.Data.SystemVariable sv = Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.SystemVariables["BLOCKEDITOR"];
            if (sv != null && (short)(sv.Value) == 1)
            {
                return false;
            }

            PointCloudItem item = o as PointCloudItem;
            if (item == null)
                return false;

            // Restoring applies only to Scan and Vectorize items.
            if (item.CategoryId == PointCloudItemType.Scan
                || item.CategoryId == PointCloudItemType.Vectorize)
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class TurnOnOffMenuConverter : IValueConverter
    {
        public object Convert(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {

            PointCloudItem item = o as PointCloudItem;
            if (item == null)
                return false;

            // Lists the six item types that can be turned on or off; Root and Project are not
            // among them.
            if (item.CategoryId == PointCloudItemType.Region
                || item.CategoryId == PointCloudItemType.RegionGroup
                || item.CategoryId == PointCloudItemType.Scan
                || item.CategoryId == PointCloudItemType.ScanGroup
                || item.CategoryId == PointCloudItemType.Unassigned
                || item.CategoryId == PointCloudItemType.Vectorize)
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class IsolateMenuConverter : IValueConverter
    {
        public object Convert(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {

            PointCloudItem item = o as PointCloudItem;
            if (item == null)
                return false;

            // Isolation is offered for Region and Scan items only.
            if (item.CategoryId == PointCloudItemType.Region
                || item.CategoryId == PointCloudItemType.Scan)
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


    public class MenuItemConverter : IValueConverter
    {
        public object Convert(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            PointCloudItem item = o as PointCloudItem;
            if (item == null)
                return false;
            // True only for Region items; null or any other type gives false.
            if (item.CategoryId != PointCloudItemType.Region)
            {
                return false;
            }
            return true;
        }

        public object ConvertBack(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class PointCloudIconConverter : IValueConverter
    {
        bool isDark_;
        /// <summary>
        /// Selects the dark-theme icons in Convert; the value only takes effect on later
        /// conversions.
        /// </summary>
        internal bool IsDark
        {
            get
            {
                return isDark_;
            }
            set
            {
                if (value != isDark_)
                {
                    isDark_ = value;
                }
            }
        }
        public object Convert(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            string imageName = string.Empty;
            Uri uri = null;
            // A null value falls back to the drawing icon instead of attempting the enum cast,
            // which would throw on null.
            if (o == null)
            {
                uri = new Uri("../../Resources/Images/QVNewDrawing.ico", UriKind.Relative);
                return uri;
            }
            // The value must be a boxed PointCloudItemType; any other type throws here.
            PointCloudItemType itemType = (PointCloudItemType)o;
            switch (itemType)
            {
                case PointCloudItemType.Root:
                case PointCloudItemType.Project:
                    imageName = "../../Resources/Images/QVNewDrawing.ico";
                    break;
                case PointCloudItemType.Scan:
                    // Each branch picks the light or dark icon path according to IsDark.
                    imageName = !IsDark ? "../../Resources/Images/pc_scan.ico" : "../../Resources/Images/pc_scan_dark.ico";
                    break;
                case PointCloudItemType.Region:
                    imageName = !IsDark ? "../../Resources/Images/pc_region.ico" : "../../Resources/Images/pc_region_dark.ico";

                    break;
                case PointCloudItemType.Unassigned:
                    imageName = !IsDark ? "../../Resources/Images/pc_unassigned.ico" : "../../Resources/Images/pc_unassigned_dark.ico";
                    break;
                case PointCloudItemType.ScanGroup:
                    imageName = !IsDark ? "../../Resources/Images/pc_scan_group.ico" : "../../Resources/Images/pc_scan_group_dark.ico";
                    break;
                case PointCloudItemType.RegionGroup:
                    imageName = !IsDark ? "../../Resources/Images/pc_region_group.ico" : "../../Resources/Images/pc_region_group_dark.ico";
                    break;
                default:
                    // Root, Project and any type without its own icon, such as Vectorize, share
                    // the drawing icon.
                    imageName = "../../Resources/Images/QVNewDrawing.ico";
                    break;
            }
            // The Uri is relative, so it is resolved against the base URI of the element that uses
            // it.
            return new Uri(imageName, UriKind.Relative);
        }

        public object ConvertBack(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class PointCloudTypeConverter : IValueConverter
    {
        public object Convert(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            string name = string.Empty;
            if (o == null)
            {
                return name;
            }
            PointCloudItemType type_ = (PointCloudItemType)o;
            // Scan and Vectorize share one localized label; any type not listed returns an empty
            // string.
            if (type_ == PointCloudItemType.Scan || type_ == PointCloudItemType.Vectorize)
            {
                name = Windows.Properties.Resources.PointCloudItemScan;
            }
            else if (type_ == PointCloudItemType.Region)
            {
                name = Windows.Properties.Resources.PointCloudItemRegion;
            }
            else if (type_ == PointCloudItemType.Unassigned)
            {
                name = Windows.Properties.Resources.PointCloudItemUnassignedPoints;
            }
            return name;
        }

        public object ConvertBack(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class TreeViewRootItemConverter : IValueConverter
    {
        public object Convert(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            if (o is MTreeViewItem)
            {
                MTreeViewItem item = o as MTreeViewItem;
                // Hidden keeps the layout space for the root row while Visible shows the part on
                // other rows; a value that is not an MTreeViewItem collapses it.
                if (item.IsRootNode)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class TreeViewItemIndexConverter : IValueConverter
    {
        public object Convert(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            if (o is MTreeViewItem)
            {
                MTreeViewItem item = o as MTreeViewItem;
                if (!item.IsRootNode)
                {
                    // Among non-root items, the one at index 0 hides the element but keeps its
                    // space, later indexes show it, and root nodes or other values collapse it.
                    return (item.Index == 0) ? Visibility.Hidden : Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object o, Type type, object parameter
            , System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion
}

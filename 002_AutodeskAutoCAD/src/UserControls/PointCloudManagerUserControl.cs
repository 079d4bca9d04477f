using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Autodesk.AutoCAD.ViewModel.PointCloudManager;

namespace Autodesk.AutoCAD.ObjectRibbon
{
    /// <summary>
    /// The point cloud manager palette: the tree of the drawing's point clouds with a visibility
    /// check box on each row. The row selected in a drawing is kept when another drawing becomes
    /// current and selected again when the rows of that drawing are rebuilt.
    /// </summary>
    public class PointCloudManagerUserControl : UserControl
    {
        readonly PointCloudTreeView mTree = new PointCloudTreeView();
        readonly Dictionary<object, string> mSelectedKeys = new Dictionary<object, string>();

        public PointCloudManagerUserControl()
        {
            PcDataAccessor accessor = new PcDataAccessor();

            FrameworkElementFactory row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            FrameworkElementFactory check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetValue(CheckBox.IsThreeStateProperty, true);
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding(".") { Converter = accessor, ConverterParameter = "Visibility", Mode = BindingMode.OneWay });
            check.SetBinding(IsEnabledProperty, new Binding(".") { Converter = accessor, ConverterParameter = "CheckEnabled", Mode = BindingMode.OneWay });
            row.AppendChild(check);
            FrameworkElementFactory name = new FrameworkElementFactory(typeof(TextBlock));
            name.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            row.AppendChild(name);

            HierarchicalDataTemplate cell = new HierarchicalDataTemplate();
            cell.VisualTree = row;
            cell.ItemsSource = new Binding(".") { Converter = accessor };
            mTree.Resources["AcPalettePointCloudTreeCell"] = cell;
            mTree.ItemTemplateSelector = accessor;
            mTree.ItemsSource = (System.Collections.IEnumerable)accessor.Convert(null, typeof(object), "Tree", CultureInfo.InvariantCulture);

            Content = mTree;
        }

        /// <summary>
        /// Keeps the row selected in the current drawing.
        /// </summary>
        public void SaveSelectedItemsState()
        {
            object doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            PointCloudItem item = mTree.SelectedItem as PointCloudItem;
            if (doc == null)
            {
                return;
            }
            if (item == null)
            {
                mSelectedKeys.Remove(doc);
            }
            else
            {
                mSelectedKeys[doc] = item.PcUniqKey();
            }
        }

        /// <summary>
        /// Selects again the row kept for the current drawing, if it is a top row of the tree.
        /// </summary>
        public void LoadSelectedItemsState()
        {
            object doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            string key;
            if (doc == null || !mSelectedKeys.TryGetValue(doc, out key))
            {
                return;
            }
            foreach (PointCloudItem item in PcDataAccessor.DataItems)
            {
                if (item.PcUniqKey() == key)
                {
                    TreeViewItem container = mTree.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (container != null)
                    {
                        container.IsSelected = true;
                    }
                    return;
                }
            }
        }

        class PointCloudTreeView : TreeView
        {
            protected override DependencyObject GetContainerForItemOverride()
            {
                return new MTreeViewItem();
            }

            protected override bool IsItemItsOwnContainerOverride(object item)
            {
                return item is MTreeViewItem;
            }
        }
    }
}

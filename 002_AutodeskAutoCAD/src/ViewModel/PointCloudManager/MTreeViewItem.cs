using System.Windows;
using System.Windows.Controls;

namespace Autodesk.AutoCAD.ViewModel.PointCloudManager
{
    /// <summary>
    /// A row of the point cloud tree that knows whether it is a top row and its place among its
    /// siblings, for the tree lines of the rows.
    /// </summary>
    public class MTreeViewItem : TreeViewItem
    {
        public bool IsRootNode
        {
            get { return ItemsControl.ItemsControlFromItemContainer(this) is TreeView; }
        }

        public int Index
        {
            get
            {
                ItemsControl parent = ItemsControl.ItemsControlFromItemContainer(this);
                return parent == null ? -1 : parent.ItemContainerGenerator.IndexFromContainer(this);
            }
        }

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

using System.Windows.Controls;

namespace Autodesk.AutoCAD.UserControls
{
    /// <summary>
    /// The grid of a layout tab. Its layout preview tooltip is not shown once a right press has
    /// started on the tab (the context menu is coming).
    /// </summary>
    public class LayoutTabItemGrid : Grid
    {
        public LayoutTabItemGrid()
        {
            CanShowLayoutPreview = true;
            ToolTipOpening += (sender, e) => e.Handled = !CanShowLayoutPreview;
            MouseRightButtonUp += (sender, e) => CanShowLayoutPreview = true;
        }

        public bool CanShowLayoutPreview { get; set; }
    }
}

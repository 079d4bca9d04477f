// Stand-in for the ribbon/menu/tooltip control library: the quick access toolbar and the info
// center toolbar.
using System.Windows.Controls;
using Autodesk.Windows;

namespace Autodesk.Windows.ToolBars
{
    public enum QuickAccessToolBarLocation
    {
        Ribbon,
        Undocked
    }

    public class QuickAccessToolBarSource
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
        public RibbonItem OverflowButton { get; } = new RibbonButton();
    }
}

namespace Autodesk.Internal.InfoCenter
{
    /// <summary>The info center toolbar of the application frame.</summary>
    public class InfoToolbar : Control
    {
    }
}

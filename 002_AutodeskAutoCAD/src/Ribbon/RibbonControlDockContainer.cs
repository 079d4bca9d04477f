namespace Autodesk.AutoCAD.Ribbon
{
    using System.Windows.Controls;
    using Autodesk.Windows;

    /// <summary>
    /// The visual the ribbon palette set shows: the ribbon control, with room above it for the
    /// file tab control that the document switch services place there.
    /// </summary>
    public class RibbonControlDockContainer : DockPanel
    {
        public RibbonControlDockContainer(RibbonControl ribbonControl)
        {
            LastChildFill = true;
            RibbonControl = ribbonControl;
            Children.Add(ribbonControl);
        }

        public RibbonControl RibbonControl { get; private set; }
    }
}

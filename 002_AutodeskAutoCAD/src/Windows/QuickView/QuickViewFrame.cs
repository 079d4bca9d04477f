using System.Windows;

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>
    /// The pop-up window of a quick view, placed along the bottom of the main window above the
    /// status bar.
    /// </summary>
    internal class QuickViewFrame : System.Windows.Window
    {
        /// <summary>
        /// The height of the status bar the frame sits on.
        /// </summary>
        const double StatusBarHeight = 30;

        public QuickViewFrame(int maxLevel)
        {
            MaxLevel = maxLevel;
        }

        /// <summary>
        /// The levels of lists the frame shows (a drawing and its layouts are two levels).
        /// </summary>
        public int MaxLevel { get; private set; }

        /// <summary>
        /// Sets the frame on the bottom of the main window (above the status bar when it is
        /// shown) and, with updateLeft, centres it across the main window.
        /// </summary>
        public void UpdateQuickViewPlacement(double height, bool updateTop, bool updateLeft)
        {
            Autodesk.AutoCAD.Windows.Window main = Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow;
            Point location = main.DeviceIndependentLocation;
            Size size = main.DeviceIndependentSize;
            if (updateTop)
            {
                bool statusBarShown = System.Convert.ToInt16(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("STATUSBAR")) != 0;
                Top = location.Y + size.Height - height - (statusBarShown ? StatusBarHeight : 0);
            }
            if (updateLeft)
            {
                Left = location.X + (size.Width - ActualWidth) / 2;
            }
        }
    }
}

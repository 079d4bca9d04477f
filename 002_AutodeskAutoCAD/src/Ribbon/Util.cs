namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using Autodesk.AutoCAD.Windows;

    /// <summary>
    /// Helpers of the ribbon layer: visual tree searches, the cursor position and the text shown
    /// for values that vary across the selection.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// The text shown when the selected objects have different values.
        /// </summary>
        public static string VariesString
        {
            get { return ResxResource.GetString("Varies"); }
        }

        /// <summary>
        /// The first descendant of the given type, depth first, or null.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(parent); i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T;
                if (found == null)
                {
                    found = FindVisualChild<T>(child);
                }
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The first descendant element with the given name, depth first, or null.
        /// </summary>
        public static FrameworkElement FindChildByName(DependencyObject parent, string name)
        {
            if (parent == null)
            {
                return null;
            }
            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(parent); i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                FrameworkElement element = child as FrameworkElement;
                if (element != null && element.Name == name)
                {
                    return element;
                }
                FrameworkElement found = FindChildByName(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The mouse position on the screen, in pixels.
        /// </summary>
        public static Point GetCursorPosition()
        {
            POINT point;
            GetCursorPos(out point);
            return new Point(point.X, point.Y);
        }

        [StructLayout(LayoutKind.Sequential)]
        struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        static extern bool GetCursorPos(out POINT point);

        /// <summary>
        /// A command that runs an action.
        /// </summary>
        public class DelegateCommand : ICommand
        {
            readonly Action mAction;

            public DelegateCommand(Action action)
            {
                mAction = action;
            }

            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                mAction();
            }
        }
    }
}

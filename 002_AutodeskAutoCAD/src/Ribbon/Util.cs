namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Windows;

    /// <summary>
    /// The stock thumbnails of model space and of a paper layout.
    /// </summary>
    public enum DefaultImageType
    {
        eModel,
        eLayout
    }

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
        /// The first ancestor element with the given name (the element itself included), or null.
        /// </summary>
        public static FrameworkElement FindParentByName(DependencyObject child, string name)
        {
            for (DependencyObject current = child; current != null; current = VisualTreeHelper.GetParent(current))
            {
                FrameworkElement element = current as FrameworkElement;
                if (element != null && element.Name == name)
                {
                    return element;
                }
            }
            return null;
        }

        /// <summary>
        /// The first ancestor of the given type, or null.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            for (DependencyObject current = child == null ? null : VisualTreeHelper.GetParent(child); current != null; current = VisualTreeHelper.GetParent(current))
            {
                T found = current as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static ICommand CreateDelegateCommand(Action action)
        {
            return new DelegateCommand(action);
        }

        public static ICommand CreateDelegateCommand(Action<object> action)
        {
            return new DelegateCommand(action);
        }

        /// <summary>
        /// Sends a command to a document as typed input; nothing is sent when commandName names a
        /// command that is already running.
        /// </summary>
        public static void RunCommand(Document doc, string command, string commandName, bool activate)
        {
            RunCommand(doc, command, commandName, activate, false, true);
        }

        public static void RunCommand(Document doc, string command, string commandName, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            if (doc == null || string.IsNullOrEmpty(command))
            {
                return;
            }
            if (!string.IsNullOrEmpty(commandName) && Autodesk.AutoCAD.Internal.Utils.IsCommandActive(commandName))
            {
                return;
            }
            if (!command.EndsWith("\n") && !command.EndsWith(" "))
            {
                command += "\n";
            }
            doc.SendStringToExecute(command, activate, wrapUpInactiveDoc, echoCommand);
        }

        /// <summary>
        /// Gives the keyboard focus back to the drawing window.
        /// </summary>
        public static void GiveAcadFocus()
        {
            Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
        }

        public static System.Drawing.Bitmap GetDefaultImageBitmap(DefaultImageType type)
        {
            return type == DefaultImageType.eModel ? Autodesk.AutoCAD.Windows.Properties.Resources.ModelThumbImage : Autodesk.AutoCAD.Windows.Properties.Resources.LayoutThumbImage;
        }

        /// <summary>
        /// Makes a layout of the document current, by its local or global name; false when the
        /// document has no such layout.
        /// </summary>
        public static bool ActivateLayout(Document doc, string layoutName)
        {
            if (doc == null || string.IsNullOrEmpty(layoutName))
            {
                return false;
            }
            if (layoutName == Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(Autodesk.AutoCAD.Runtime.ReservedStringEnumType.Model, true))
            {
                layoutName = Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(Autodesk.AutoCAD.Runtime.ReservedStringEnumType.Model, false);
            }
            if (LayoutManager.Current.GetLayoutId(layoutName).IsNull)
            {
                return false;
            }
            using (doc.LockDocument())
            {
                LayoutManager.Current.CurrentLayout = layoutName;
            }
            return true;
        }

        /// <summary>
        /// The file name of a path without its extension when the extension is one of the given
        /// ones (any letter case); other extensions stay.
        /// </summary>
        public static string GetFileNameWithoutExtension(string path, List<string> extensions)
        {
            string name = Path.GetFileName(path);
            string extension = Path.GetExtension(name);
            if (extensions != null && extensions.Exists(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase)))
            {
                return Path.GetFileNameWithoutExtension(name);
            }
            return name;
        }

        /// <summary>
        /// Sets a system variable; a variable that cannot take the value is left as it is.
        /// </summary>
        public static void SetSysVarSafely(string name, object value)
        {
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable(name, value);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        public static StringCollection CreateStringCollection(params string[] values)
        {
            StringCollection collection = new StringCollection();
            collection.AddRange(values);
            return collection;
        }

        /// <summary>
        /// A command that runs an action; it can be turned off with IsEnabled.
        /// </summary>
        public class DelegateCommand : ICommand
        {
            readonly Action mAction;
            readonly Action<object> mParameterAction;
            bool mIsEnabled = true;

            public DelegateCommand(Action action)
            {
                mAction = action;
            }

            public DelegateCommand(Action<object> action)
            {
                mParameterAction = action;
            }

            public event EventHandler CanExecuteChanged;

            public bool IsEnabled
            {
                get { return mIsEnabled; }
                set
                {
                    if (mIsEnabled == value)
                    {
                        return;
                    }
                    mIsEnabled = value;
                    if (CanExecuteChanged != null)
                    {
                        CanExecuteChanged(this, EventArgs.Empty);
                    }
                }
            }

            public bool CanExecute(object parameter)
            {
                return mIsEnabled;
            }

            public void Execute(object parameter)
            {
                if (mAction != null)
                {
                    mAction();
                }
                else
                {
                    mParameterAction(parameter);
                }
            }
        }
    }
}

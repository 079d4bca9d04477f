namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Shows a command-driven value as a toggle state. The toggle's own command changes the value,
    /// so nothing is written back through the binding.
    /// </summary>
    abstract class CommandDrivenValueToBooleanConverter : IValueConverter
    {
        protected abstract bool IsChecked(object value);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return false;
            }
            return IsChecked(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}

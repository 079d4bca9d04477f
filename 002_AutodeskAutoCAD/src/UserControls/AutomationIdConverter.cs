/*
 * One-way converter that builds a string by putting a prefix in front of the bound value;
 * converting back always throws.
 */
using System;
using System.Windows.Data;

namespace Autodesk.AutoCAD.UserControls
{
    // Binding the document name and its corresponding file tab automation ID.
    public class AutomationIdConverter : System.Windows.Data.IValueConverter
    {
        public string Prefix { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null parameter takes precedence over Prefix; e.g. parameter "Tab_" and value
            // "Drawing1" give "Tab_Drawing1", and a null value adds nothing to the prefix.
            return (parameter != null? parameter.ToString() : Prefix) + value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

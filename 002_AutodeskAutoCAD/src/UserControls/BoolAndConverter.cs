/*
 * Multi-binding converter that ANDs every bool among the bound values and ignores nulls, unset
 * values and non-bools, so an empty or all-ignored array yields true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Autodesk.AutoCAD.UserControls
{
    public class BoolAndConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = true;
            foreach (object o in values)
            {
                if (o != null && (o != System.Windows.DependencyProperty.UnsetValue) && (o is bool))
                {
                    bool b = (bool)o;
                    // Once result turns false it stays false; e.g. true, false, true gives false.
                    result = result ? b : false;
                }
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return Array.ConvertAll<Type, object>(targetTypes, (t) => value);
        }
    }
}

/*
 * Wraps HatchTransparencyValueConverter for a MultiBinding. Only the first bound value is
 * converted, while changes to the others can still re-run Convert.
 */
using System;
using System.Text;
using System.Windows.Data;

namespace Autodesk.AutoCAD.Ribbon
{
    class MultiValueToHatchTransparencyValueConverter : IMultiValueConverter
    {
        private IValueConverter hatchTransparencyValueConverter;
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.HatchTransparencyValueConverter.Convert(values[0], targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Sized for five child bindings. Only the first receives the converted value, and
            // DoNothing leaves the other four sources untouched.
            return new object[] { this.HatchTransparencyValueConverter.ConvertBack(value, targetTypes[0], parameter, culture), Binding.DoNothing, Binding.DoNothing, Binding.DoNothing, Binding.DoNothing };
        }

        private IValueConverter HatchTransparencyValueConverter
        {
            get
            {
                // The inner converter is created on first use and reused after that.
                if (this.hatchTransparencyValueConverter == null)
                {
                    this.hatchTransparencyValueConverter = new HatchTransparencyValueConverter();
                }
                return this.hatchTransparencyValueConverter;
            }
        }
    }
}

/*
 * Passes an integer point cloud property to and from a ribbon command button whose index is that
 * integer. ConvertBack reads the index back from UserData.
 */
using System;
using System.Windows.Data;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Data;

using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using ResXResource = Autodesk.AutoCAD.Windows.ResxResource;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Ribbon
{
    internal class PointCloudPropertyConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }

            // Null and non-int values pass through, so the target gets the raw value instead of a
            // button.
            if (!(value is int))
            {
                return value;
            }

            int val = (int)value;

            return new RibbonCommandButton((Int16)val);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }

            Int16 intValue = 0;
            bool convert = true;
            try
            {
                // The value must be a RibbonCommandButton. UserData that does not read as a number
                // yields UnsetValue, which tells the binding to leave the source as it is.
                intValue = System.Convert.ToInt16(((RibbonCommandButton)value).UserData);
            }
            catch (FormatException)
            {
                convert = false;
            }

            if (!convert)
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }

            return (int)intValue;
        }
    }
}

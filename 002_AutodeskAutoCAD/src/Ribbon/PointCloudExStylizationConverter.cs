/*
 * Maps a point cloud stylization type to a ribbon command button numbered 0 to 5, and maps a
 * chosen button's UserData back to the type. The numbering is the same both ways: objects 0,
 * elevation 1, intensity 2, classification 3, RGB 4, adaptive RGB 5.
 */
using System;
using System.Windows.Data;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;
using ResXResource = Autodesk.AutoCAD.Windows.ResxResource;

using UIBindingsApplication = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Ribbon
{
    internal class PointCloudExStylizationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null, and values that are not a stylization type, pass through unchanged.
            if (value == null)
            {
                return value;
            }

            if (!(value is PointCloudStylizationType))
            {
                return value;
            }

            PointCloudStylizationType psType = (PointCloudStylizationType)value;

            // Example: DisplayAsIntensity gives a button built with 2, and ConvertBack turns
            // UserData 2 back into DisplayAsIntensity.
            switch (psType)
            {
                case PointCloudStylizationType.DisplayAsObjects:
                    return new RibbonCommandButton((Int16)0);
                case PointCloudStylizationType.DisplayAsElevation:
                    return new RibbonCommandButton((Int16)1);
                case PointCloudStylizationType.DisplayAsIntensity:
                    return new RibbonCommandButton((Int16)2);
                case PointCloudStylizationType.DisplayAsClassification:
                    return new RibbonCommandButton((Int16)3);
                case PointCloudStylizationType.DisplayAsRGB:
                    return new RibbonCommandButton((Int16)4);
                case PointCloudStylizationType.DisplayAsAdaptiveRGB:
                    return new RibbonCommandButton((Int16)5);
                default:
                    // Any other stylization value shows the objects button, 0.
                    return new RibbonCommandButton((Int16)0);
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a RibbonCommandButton whose UserData converts to Int16; a value
            // that does not convert lets the exception propagate.
            Int16 int16Value = System.Convert.ToInt16(((RibbonCommandButton)value).UserData);

            // Starts at DisplayAsObjects, so any number outside 0 to 5, such as 9, maps back to
            // objects.
            PointCloudStylizationType valueToReturn = PointCloudStylizationType.DisplayAsObjects;
            switch (int16Value)
            {
                case 0:
                    valueToReturn = PointCloudStylizationType.DisplayAsObjects;
                    break;
                case 1:
                    valueToReturn = PointCloudStylizationType.DisplayAsElevation;
                    break;
                case 2:
                    valueToReturn = PointCloudStylizationType.DisplayAsIntensity;
                    break;
                case 3:
                    valueToReturn = PointCloudStylizationType.DisplayAsClassification;
                    break;
                case 4:
                    valueToReturn = PointCloudStylizationType.DisplayAsRGB;
                    break;
                case 5:
                    valueToReturn = PointCloudStylizationType.DisplayAsAdaptiveRGB;
                    break;
            }

            return valueToReturn;
        }
    }
}

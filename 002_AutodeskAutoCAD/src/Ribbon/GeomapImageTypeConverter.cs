using System;
using System.Globalization;
using System.Windows.Data;

namespace Autodesk.AutoCAD.Ribbon
{
    /// <summary>
    /// WPF value converter for binding a source that is an integer to a target for an image type
    /// for a geographic location.
    /// </summary>
    class GeomapImageTypeConverter : IValueConverter
    {
        /// <summary>
        /// Any int outside 0..2 still yields a button, built with icon 0, since nIcon keeps its
        /// initial value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-int values, including boxed shorts, pass through unchanged rather than producing
            // a button.
            if ((value == null) || !(value is int))
            {
                return value;
            }
            int imageTypeValue = (int)value;

            // Map form imageTypeValue to that of geomap  
            short nIcon = 0;
            switch (imageTypeValue)
            {
                case 0: // Map
                    nIcon = (short)1;
                    break;
                case 1: // Aerial
                    nIcon = (short)2;
                    break;
                case 2: // Hybrid
                    nIcon = (short)3;
                    break;
            }
            // The button carries the geomap value (1..3), which ConvertBack reads back from
            // UserData.
            RibbonCommandButton button = new RibbonCommandButton(nIcon);
            return button;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }

            short imageTypeValue = 0;

            // The RibbonCommandButton's UserData is the source value (the GEOMAPIMAGETYPE 
            // system variable).  If it's not an integer, return UnsetValue.
            bool isConvertibleToInt = true;
            try
            {
                // Only FormatException is caught; a value that is not a RibbonCommandButton, or
                // UserData outside the short range, throws out of this method.
                imageTypeValue = System.Convert.ToInt16(((RibbonCommandButton)value).UserData);
            }
            catch (FormatException)
            {
                isConvertibleToInt = false;
            }
            if (isConvertibleToInt == false)
            {
                // This ensures that the target property's previous value (the source value)
                // does not get overwritten with null when this method returns 
                // null implicitly.
                return System.Windows.DependencyProperty.UnsetValue;
            }

            // Map from the button's UserData (which is the raw GEOMAPIMAGETYPE setting) 
            // to that of imagetype
            int nValue = 1;
            // Inverse of Convert: 1..3 map back to 0..2, and any other value falls through to the
            // default of 1.
            switch (imageTypeValue)
            {
                case 1:   // Map
                    nValue = 0;
                    break;
                case 2:   // Aerial
                    nValue = 1;
                    break;
                case 3:   // Hybrid
                    nValue = 2;
                    break;
            }
            return nValue;
        }
    }
}

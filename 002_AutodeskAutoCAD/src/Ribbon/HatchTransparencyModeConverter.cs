/*
 * Maps a hatch transparency, given as text or as a Transparency object, to a ribbon command button
 * indexed 0 ByLayer, 1 ByBlock, 2 by alpha and 3 none, and maps a chosen button back. ByLayer and
 * ByBlock text is matched, ignoring case, against the reserved strings the runtime supplies.
 * ConvertBack returns either a string or a Transparency, depending on the converter parameter.
 */
using System;
using System.Windows;
using System.Windows.Data;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Data;

namespace Autodesk.AutoCAD.Ribbon
{
    class HatchTransparencyModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null source yields null. Any value that is neither a string nor a Transparency
            // with a known method falls through to UnsetValue.
            if (value == null)
            {
                return null;
            }

            if (value is string)
            {
                string byLayerStr = Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.ByLayer, false);
                string byBlockStr = Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.ByBlock, false);

                if (string.Compare(value.ToString(), byLayerStr, true) == 0)
                {
                    return new RibbonCommandButton((Int16)0); // by layer
                }
                else if (string.Compare(value.ToString(), byBlockStr, true) == 0)
                {
                    return new RibbonCommandButton((Int16)1); // by block
                }
                else
                {
                    bool convert = true;

                    try
                    {
                        // Only whether the text parses matters here: text that reads as an
                        // integer, such as "40", selects the by-alpha button, and text that does
                        // not, such as ".", selects none.
                        System.Convert.ToInt32(value);
                    }
                    catch (FormatException)
                    {
                        convert = false;
                    }

                    if (convert)
                    {
                        // value can be convert to an integer
                        return new RibbonCommandButton((Int16)2); // by alpha
                    }
                    else
                    {
                        return new RibbonCommandButton((Int16)3); // none
                    }
                }
            }
            else if (value is Transparency)
            {
                // A Transparency with none of the three methods set falls through to UnsetValue.
                if (((Transparency)value).IsByLayer)
                {
                    return new RibbonCommandButton((Int16)0);
                }
                else if (((Transparency)value).IsByBlock)
                {
                    return new RibbonCommandButton((Int16)1);
                }
                else if (((Transparency)value).IsByAlpha)
                {
                    return new RibbonCommandButton((Int16)2);
                }
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }
          
            Int16 intValue = 0;
            bool convert = true;
            try
            {
                // The value must be a RibbonCommandButton. UserData that cannot be read as a
                // number makes the result UnsetValue, which leaves the source unchanged.
                intValue = System.Convert.ToInt16(((RibbonCommandButton)value).UserData);
            }
            catch (FormatException)
            {
                convert = false;
            }

            if (!convert)
            {
                return DependencyProperty.UnsetValue;
            }

            // return type is string
            bool useStringMode = System.Convert.ToInt32(parameter) == 0;

            // Parameter 0, or a missing parameter since Convert.ToInt32(null) is 0, selects
            // strings. HatchTransparencyValueConverter treats 1 as its string mode instead.
            string byLayerStr = Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.ByLayer, false);
            string byBlockStr = Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.ByBlock, false);
            switch (intValue)
            {
                case 0: // by layer
                    if (useStringMode)
                    {
                        return byLayerStr;
                    }
                    else
                    {
                        return new Transparency(TransparencyMethod.ByLayer);
                    }
                case 1: // by block
                    if (useStringMode)
                    {
                        return byBlockStr;
                    }
                    else
                    {
                        return new Transparency(TransparencyMethod.ByBlock);
                    }
                case 2: // by alpha
                    if (useStringMode)
                    {
                        // Text "0" and an alpha of 255 both mean zero percent under the value
                        // converter's (255 - alpha) * 100 / 255.
                        return "0";
                    }
                    else
                    {
                        return new Transparency((byte)255);
                    }
                case 3: // none
                    if (useStringMode)
                    {
                        // HatchTransparencyValueConverter.ConvertBack turns "." into a
                        // transparency command of ".". In object mode there is no Transparency for
                        // none, so nothing is set.
                        return ".";
                    }
                    else
                    {
                        return DependencyProperty.UnsetValue;
                    }
                default:
                    return DependencyProperty.UnsetValue;
            }
        }
    }
}

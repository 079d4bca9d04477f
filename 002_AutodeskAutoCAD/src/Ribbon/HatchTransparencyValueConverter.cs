/*
 * Converts hatch transparency between a percentage shown in the ribbon and the text or
 * Transparency values the bound source uses. Convert turns a typed number, a ByLayer or ByBlock
 * word, a Transparency, or the CETRANSPARENCY setting into a percentage, reading the layer through
 * GetLayerTransparencyValue where ByLayer applies. ConvertBack parses the entry and builds both a
 * Transparency and a -hatchedit command string. It then returns the text while HATCHCREATION is
 * on, the Transparency when not in string mode, and otherwise sends the command and returns
 * UnsetValue.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Data;
using Autodesk.AutoCAD.ApplicationServices;
using AutodeskApp = Autodesk.AutoCAD.ApplicationServices.Application;
using AutodeskCoreApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.Ribbon
{
    class HatchTransparencyValueConverter : IValueConverter
    {
        /// <summary>
        /// Returns the layer's transparency as a percentage, or 0 for an invalid id, no working
        /// database, or a layer whose transparency is not by alpha. Example: alpha 128 gives (255 -
        /// 128) * 100 / 255 = 49 with integer division.
        /// </summary>
        private int GetLayerTransparencyValue(ObjectId layerId)
        {
            if (!layerId.IsValid)
            {
                return 0;
            }
            Database cur = HostApplicationServices.WorkingDatabase;
            if (cur == null)
            {
                return 0;
            }
            int alpha = 0;
            // An open-close transaction opens the layer read-only, and the using block disposes
            // the record before the commit.
            using (Transaction trans = cur.TransactionManager.StartOpenCloseTransaction())
            {
                using (LayerTableRecord ltRec = (LayerTableRecord)trans.GetObject(layerId, OpenMode.ForRead))
                {
                    Transparency val = ltRec.Transparency;
                    alpha = val.IsByAlpha ? (255 - val.Alpha) * 100 / 255 : 0;

                }
                trans.Commit();
            }
            return alpha;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // mode = 0: bylayer option, = 1: bylock option
            bool useStringMode = System.Convert.ToInt32(parameter) == 1;

            // useStringMode is true only for parameter 1. A missing parameter converts to 0, so
            // the result is then an int.
            int realValue = 0;
            if (value is String)
            {
                // post the value from commandline
                // may be string value like bylayer, byblock, can't convert to int or
                // integer value with (".","=", xxx)

                bool convert = true;

                try
                {
                    // Numeric text such as "40" is taken as the percentage as is, with no range
                    // check.
                    realValue = System.Convert.ToInt32(value);
                }
                catch (FormatException)
                {
                    convert = false;
                }

                if (!convert)
                {
                    string byLayerStr = Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.ByLayer, false);
                    string byBlockStr = Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.ByBlock, false);

                    // ByLayer text reads the layer from HatchUtil.GetHPLayer, while a ByLayer
                    // Transparency below uses HatchUtil.GetHatchLayer. ByBlock text gives 0.
                    if (string.Compare(value.ToString(), byLayerStr, true) == 0)
                    {
                        // bylayer, layer has alpha value
                        realValue = GetLayerTransparencyValue(HatchUtil.GetHPLayer());
                    }
                    else if (string.Compare(value.ToString(), byBlockStr, true) == 0)
                    {
                        // byblock, 0
                        realValue = 0;
                    }
                    else
                    {
                        // ( ".", string value, = )
                        if (HostApplicationServices.WorkingDatabase != null)
                        {
                            // CETRANSPARENCY -1 is resolved through the layer and -2 becomes 0;
                            // any other value is used as the percentage. Without a working
                            // database the result stays 0.
                            realValue = System.Convert.ToInt32(AutodeskCoreApp.GetSystemVariable("CETRANSPARENCY"));

                            if (realValue == -1)
                            {
                                realValue = GetLayerTransparencyValue(HatchUtil.GetHPLayer());
                            }

                            if (realValue == -2)
                            {
                                realValue = 0;
                            }
                        }
                    }
                }
            }
            else if (value is Transparency)
            {
                // use gui to set
                if (((Transparency)value).IsByAlpha)
                {
                    int alpha = ((Transparency)value).Alpha;
                    // Alpha 255 shows 0 and alpha 0 shows 100. A Transparency using none of the
                    // three methods, or a source of another type, shows 0.
                    realValue = (255 - alpha) * 100 / 255;
                }
                else // bylayer/byblock
                {
                    if (((Transparency)value).IsByLayer)
                    {
                        // look at layer
                        realValue = GetLayerTransparencyValue(HatchUtil.GetHatchLayer());
                    }
                    else if (((Transparency)value).IsByBlock)
                    {
                        realValue = 0;
                    }
                }
            }

            if (useStringMode)
            {
                return realValue.ToString();
            }
            else
            {
                return realValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            String cmdString = null;
            string textval = null;
            Transparency returnValue = new Transparency(TransparencyMethod.ByLayer);

            bool useStringMode = System.Convert.ToInt32(parameter) == 1;

            // Read first because it overrides the parameter: while it is nonzero, only the text is
            // returned and no command is sent.
            bool useCmdLineMode = System.Convert.ToBoolean(AutodeskCoreApp.GetSystemVariable("HATCHCREATION"));

            String byLayerStr = Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.ByLayer, false);
            String byBlockStr = Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.ByBlock, false);

            if (string.Compare(value.ToString(), byLayerStr, true) == 0)
            {
                // bylayer 
                returnValue = new Transparency(TransparencyMethod.ByLayer);
                textval = byLayerStr;

                // send string to set the bylayer option, runsilent = true
                cmdString = "^R_-hatchedit\n_transparency\n_bylayer\n";
            }
            else if (string.Compare(value.ToString(), byBlockStr, true) == 0)
            {
                // byblock
                returnValue = new Transparency(TransparencyMethod.ByBlock);
                textval = byBlockStr;

                // send string to set the byblock option, runsilent = true
                cmdString = "^R_-hatchedit\n_transparency\n_byblock\n";
            }
            else
            {
                bool convert = true;
                int intvalue = 0;

                try
                {
                    intvalue = System.Convert.ToInt32(value);
                }
                catch (FormatException)
                {
                    convert = false;
                }

                // Only integers 0 through 90 are taken as percentages. Anything else, such as
                // "95", "-5" or ".", is passed on as text and leaves returnValue as ByLayer.
                if (!convert || (intvalue > 90 || intvalue < 0))
                {
                    // not a value, must be ( . )or string starts with ( "=xxx )
                    returnValue = new Transparency(TransparencyMethod.ByLayer);

                    textval = value.ToString();

                    if (value.ToString() == ".")
                    {
                        cmdString = "^R_-hatchedit\n_transparency\n.\n";
                    }
                    else
                    {
                        // Other text goes into the command in quotes, followed by an extra
                        // trailing newline.
                        cmdString = string.Format("^R_-hatchedit\n_transparency\n\"{0}\"\n\n", value.ToString());
                    }
                }
                else
                {
                    // number value
                    returnValue = new Transparency((byte)((100 - intvalue) * 255 / 100));

                    // numbervalue convert to trans val then convert back to number val
                    // numbervalue might change
                    textval = intvalue.ToString();

                    // The Transparency built above stores alpha (100 - v) * 255 / 100: 50 gives
                    // 127, and Convert turns 127 back into (255 - 127) * 100 / 255 = 50. The
                    // command here sends the plain number.
                    cmdString = string.Format("^R_-hatchedit\n_transparency\n{0}\n", intvalue.ToString());
                }
            }

            if (useCmdLineMode)
            {
                return textval;
            }

            if (!useStringMode)
            {
                // text box returns a transparency object
                return returnValue;
            }

            // send cmdstring in execution
            AutodeskApp.UIBindings.Collections.Selection.IsContinuing = true;
            // The selection is flagged as continuing before the command is queued. Returning
            // UnsetValue keeps the binding from writing anything to the source.
            RibbonUtil.SendStringToExecute(cmdString, true, false, false, true, null, Autodesk.Internal.Windows.RibbonItemHost.Ribbon, true, true);

            // String won't be displayed, since command string will handle the update
            return DependencyProperty.UnsetValue;
        }
    }
}

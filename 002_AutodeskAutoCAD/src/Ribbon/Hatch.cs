/*
 * Converts hatch ribbon values between bound data and the drawing's system variables. The angle
 * converters turn radians into degrees measured from ANGBASE in the ANGDIR direction and normalise
 * the result to [0, 360). AngleToSysvarConverter keeps a static AUNITS value shared between its
 * two methods: ConvertBack saves AUNITS and sets it to 0, and the next Convert restores it, so the
 * two calls must come in that order. The hatch-type converter classifies a gradient flag and a
 * pattern name into an Int16 code. The command converter queues a hatch-edit command string when a
 * true value is written back.
 */
namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.Internal;
    using Autodesk.Internal.Windows;

    using Application = Autodesk.AutoCAD.ApplicationServices.Application;

    class AngleToSysvarConverter : IValueConverter
    {
        /// <summary>
        /// Holds the AUNITS value saved by ConvertBack until the next Convert; -1 means no restore
        /// is pending. The field is static, so all instances share it.
        /// </summary>
        private static int restoredAunits = -1;

        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // AUNITS is restored and the value multiplied by pi/180 only when a save is pending,
            // so 90 becomes about 1.5708. Otherwise the value passes through unchanged. When a
            // save is pending, the value must be a boxed double.
            if (restoredAunits >= 0)
            {
                Application.SetSystemVariable("AUNITS", restoredAunits);
                value = (double)value * Math.PI / 180.0;
                restoredAunits = -1;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (!(value is double))
            {
                return (value);
            }

            // Radians become degrees and are reduced to [0, 360). C# % keeps the dividend's sign,
            // so -90 stays -90 after the modulo and then becomes 270. With ANGDIR set, the angle
            // is mirrored, so 270 becomes 90.
            double valueAsDouble = (double)value * (180.0 / Math.PI);
            bool angdir = System.Convert.ToBoolean(
                Application.GetSystemVariable("ANGDIR"));
            valueAsDouble = valueAsDouble % 360.0;
            if (valueAsDouble < 0.0)
            {
                valueAsDouble += 360.0;
            }
            if (angdir)
            {
                valueAsDouble = 360.0 - valueAsDouble;
            }

            // AUNITS is saved before it is forced to 0 so the following Convert can restore it. A
            // second ConvertBack before that Convert would save 0 over the pending value.
            restoredAunits = System.Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("AUNITS"));
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("AUNITS", 0);
            return valueAsDouble;
        }
    }

    /// <summary>
    /// Passes values through on read. On write, it turns an absolute angle in radians into one
    /// measured from ANGBASE in the ANGDIR direction, returned in radians.
    /// </summary>
    class HatchAngleToHECommandConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return (value);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (!(value is double))
            {
                return (value);
            }

            // For example, with a value of pi/2 (90 degrees), ANGBASE of 30 degrees and ANGDIR
            // set, diff is 60, mirrored to 300, giving about 5.236 radians. The second reduction
            // turns a mirrored 360, which comes from a diff of 0, back into 0.
            double valueAsDouble = (double)value * (180.0 / Math.PI);
            double angbase = (double)Application.GetSystemVariable("ANGBASE") * (180.0 / Math.PI);
            bool angdir = System.Convert.ToBoolean(
                Application.GetSystemVariable("ANGDIR"));

            double diff = valueAsDouble - angbase;
            diff = diff % 360.0;
            if (diff < 0.0)
            {
                diff += 360.0;
            }
            if (angdir)
            {
                diff = 360.0 - diff;
            }
            diff = diff % 360.0;
            if (diff < 0.0)
            {
                diff += 360.0;
            }

            return (diff * Math.PI / 180.0);
        }
    }

    /// <summary>
    /// Converts between an angle in degrees and one measured from a base angle in a chosen
    /// direction. The base and direction are cached in fields so that ConvertBack inverts the most
    /// recent Convert.
    /// </summary>
    class AngleToBaseDirAngleConverter : IMultiValueConverter
    {
        private double m_anglebase;
        private bool m_bClockwise;

        /// <summary>
        /// Seeds the base from ANGBASE, converted to degrees, and the direction from ANGDIR, so
        /// ConvertBack has values even before any Convert.
        /// </summary>
        public AngleToBaseDirAngleConverter()
        {
            m_anglebase = (double)AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ANGBASE") * (180.0 / Math.PI);
            m_bClockwise = System.Convert.ToBoolean(
                AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ANGDIR"));
        }

        public object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 3)
            {
                return (null);
            }

            if (values[0] == null || values[1] == null || values[2] == null)
            {
                return (null);
            }

            double valueAsDouble = System.Convert.ToDouble(values[0]);
            // values[1] and values[2] overwrite the cached base and direction that ConvertBack
            // later uses. The base is used as given, in the same unit as values[0].
            m_anglebase = System.Convert.ToDouble(values[1]);
            m_bClockwise = System.Convert.ToBoolean(values[2]);

            // For example, value 100 with base 30 and clockwise set gives diff 70, which is
            // mirrored to 290.
            double diff = valueAsDouble - m_anglebase;
            diff = diff % 360.0;
            if (diff < 0.0)
            {
                diff += 360.0;
            }
            if (m_bClockwise)
            {
                diff = 360.0 - diff;
            }
            diff = diff % 360.0;
            if (diff < 0.0)
            {
                diff += 360.0;
            }

            return (diff);
        }

        /// <summary>
        /// Inverts Convert using the cached fields: it mirrors first when clockwise, then adds the
        /// base and reduces. For example, 290 with clockwise set and base 30 gives 70 + 30 = 100.
        /// Only slot 0 is written; DoNothing leaves the base and direction sources unchanged.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            var result = new object[3];
            result[1] = result[2] = Binding.DoNothing;

            double valueAsDouble = System.Convert.ToDouble(value);

            if (m_bClockwise)
            {
                valueAsDouble = 360.0 - valueAsDouble;
            }

            valueAsDouble += m_anglebase;
            valueAsDouble = valueAsDouble % 360.0;
            if (valueAsDouble < 0.0)
            {
                valueAsDouble += 360.0;
            }

            result[0] = valueAsDouble;

            return (result);
        }
    }

    /// <summary>
    /// Formats the first of five bound values as an angle string; the other slots only need to be
    /// present in the count.
    /// </summary>
    class MultiValueToHatchAngleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (values == null || values.Length != 5)
            {
                return (null);
            }

            // A null first value shows the shared VariesString text instead of an angle.
            if (values[0] == null)
            {
                return (Util.VariesString);
            }

            // A first value that is neither null nor a double throws NotSupportedException.
            if (!(values[0] is double))
            {
                throw new NotSupportedException();
            }

            return (Utils.AngleToString((double)values[0]));
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            // A string that parses as an angle writes radians to slot 0. Unparsable text is
            // written back wrapped in double quotes, and non-string values pass through as given.
            // The other four slots get DoNothing so their sources stay unchanged.
            var result = new object[5];
            result[0] = value;
            result[1] = result[2] = result[3] = result[4] = Binding.DoNothing;

            if (value is string)
            {
                double radians = 0.0;
                if (Utils.StringToAngle((string)value, ref radians))
                {
                    result[0] = radians;
                }
                else
                {
                    result[0] = string.Format("\"{0}\"", value.ToString());
                }
            }

            return (result);
        }
    }

    class MultiValueToHatchTypeConverter : IMultiValueConverter
    {
        /// <summary>
        /// The ordinal values 0–4 are the Int16 codes exchanged with the control.
        /// </summary>
        enum HatchType
        {
            kSolid,
            kGradient,
            kPattern,
            kUserDefined,
            kVarious,
        }

        public object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            // A wrong slot count or a null gradient flag gives kVarious, code 4.
            if (values == null || values.Length != 2)
            {
                return ((Int16)HatchType.kVarious);
            }

            if (values[0] == null)
            {
                return ((Int16)HatchType.kVarious);
            }

            bool bGradient = System.Convert.ToBoolean(values[0]);
            string patternName = values[1] as string;

            // A gradient takes precedence over any pattern name. Otherwise an empty name gives
            // kVarious, SOLID and USER (compared after ToUpper) give their own types, and any
            // other name gives kPattern. For example, false with "ansi31" gives code 2.
            var hatchType = HatchType.kPattern;
            if (bGradient)
            {
                hatchType = HatchType.kGradient;
            }
            else if (string.IsNullOrEmpty(patternName))
            {
                hatchType = HatchType.kVarious;
            }
            else if (patternName.ToUpper() == "SOLID")
            {
                hatchType = HatchType.kSolid;
            }
            else if (patternName.ToUpper() == "USER")
            {
                hatchType = HatchType.kUserDefined;
            }
            else
            {
                hatchType = HatchType.kPattern;
            }
            return ((Int16)hatchType);
        }

        /// <summary>
        /// Maps a code back to a gradient flag and a pattern name. Gradient sets only the flag and
        /// leaves the name source untouched, solid and user write fixed names, and pattern writes
        /// the name stored in HPLASTPATTERN. kVarious and unknown codes throw, and the unboxing
        /// cast needs a boxed Int16.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            var result = new object[2];
            var type = (HatchType)(Int16)value;
            switch (type)
            {
                case HatchType.kGradient:
                    result[0] = (Int16)1;
                    result[1] = Binding.DoNothing;
                    break;

                case HatchType.kSolid:
                    result[0] = (Int16)0;
                    result[1] = "SOLID";
                    break;

                case HatchType.kUserDefined:
                    result[0] = (Int16)0;
                    result[1] = "USER";
                    break;

                case HatchType.kPattern:
                    result[0] = (Int16)0;
                    result[1] = (string)Application.GetSystemVariable("HPLASTPATTERN");
                    break;

                default:
                    throw new NotSupportedException();
            }

            return (result);
        }
    }

    /// <summary>
    /// Decides an enable state from three bound values: values[0] and values[1] are boolean flags,
    /// and values[2] is the gradient flag. A wrong count or a null values[2] gives false.
    /// </summary>
    class HatchAssociativeEnableConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (values == null || values.Length != 3)
            {
                return (false);
            }

            if (values[2] == null)
            {
                return (false);
            }

            bool bEnable = false;
            bool bIsGradient = System.Convert.ToBoolean(values[2]);
            if (values[0] == null)
            {
                if (bIsGradient)
                {
                    return (false);
                }
                else
                {
                    bEnable = true;
                }
            }

            // A gradient with a null values[0] has already returned false; any other gradient case
            // is true at this point. Without a gradient, values[0] decides, and null counts as
            // true. A null values[1] then gives true only for a gradient, while a true values[1]
            // disables. For example, no gradient, values[0] null and values[1] false gives true.
            bEnable = bIsGradient ? true :
                      (values[0] != null ? System.Convert.ToBoolean(values[0]) : bEnable);
            if (values[1] == null)
            {
                return (bIsGradient ? bEnable : false);
            }

            bool bHasOnlyOptions4Pattern = System.Convert.ToBoolean(values[1]);
            if (bEnable)
            {
                if (bHasOnlyOptions4Pattern)
                {
                    bEnable = false;
                }
            }

            return (bEnable);
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Passes values through on read. On write, a true value queues the hatch-edit command string
    /// instead of updating the source.
    /// </summary>
    class HatchTypeToCommandConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return (value);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Every path returns UnsetValue or null, so the converter acts only through the queued
            // command.
            if (value == DependencyProperty.UnsetValue)
            {
                return (DependencyProperty.UnsetValue);
            }

            if (value == null)
            {
                return (null);
            }

            bool bGradient = System.Convert.ToBoolean(value);
            if (bGradient)
            {
                string cmd = "^R_-hatchedit\n_p\n_G\n\n\n\n";
                // The selection's IsContinuing flag is set before the command is queued.
                AutoCAD.ApplicationServices.Application.UIBindings.Collections.Selection.IsContinuing = true;
                RibbonUtil.SendStringToExecute(cmd, true, false, false, true, null,
                    RibbonItemHost.Dialog, true, true);
            }

            return (DependencyProperty.UnsetValue);
        }
    }
}

// Stand-in for the CAD host: how it turns distances and angles into text and back. The
// console's drawing units are decimal, its angles decimal degrees counted from the X axis.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Runtime
{
    public enum DistanceUnitFormat
    {
        Current = -1,
        Decimal = 2
    }

    public enum AngularUnitFormat
    {
        Current = -1,
        Degrees = 0
    }

    public static partial class Converter
    {
        const int displayPrecision = 4;

        static string Format(double value, int precision)
        {
            return value.ToString("0." + new string('#', Math.Max(1, precision)), CultureInfo.InvariantCulture);
        }

        public static double StringToDistance(string text)
        {
            return double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static string DistanceToString(double value)
        {
            return Format(value, displayPrecision);
        }

        public static string DistanceToString(double value, DistanceUnitFormat format, int precision)
        {
            return Format(value, precision);
        }

        /// <summary>An angle in degrees, as typed, to radians.</summary>
        public static double StringToRawAngle(string text)
        {
            return double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture) * Math.PI / 180;
        }

        public static string RawAngleToString(double value)
        {
            return Format(value * 180 / Math.PI, displayPrecision);
        }

        public static string RawAngleToString(double value, AngularUnitFormat format, int precision)
        {
            return Format(value * 180 / Math.PI, precision);
        }
    }
}

// Stand-in for the CAD host: how a selection filter (type, layer, XData, <or / <and groups) matches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadHost
{
    public static class SelectionRules
    {
        public static bool Matches(Entity e, TypedValue[] filter)
        {
            int i = 0;
            return Group(e, filter, ref i, "and");
        }

        static bool Group(Entity e, TypedValue[] filter, ref int i, string kind)
        {
            var results = new List<bool>();
            while (i < filter.Length)
            {
                var tv = filter[i++];
                if (tv.TypeCode == -4)
                {
                    string op = Convert.ToString(tv.Value).Trim().ToLowerInvariant();
                    // Any -4 operand that does not start with "<" ends the current group, so
                    // relational operators such as ">" are not applied in this stub, unlike the
                    // host, which compares the next item with them.
                    if (op.StartsWith("<"))
                        results.Add(Group(e, filter, ref i, op.Substring(1)));
                    else
                        break;
                }
                else
                    results.Add(Test(e, tv));
            }
            if (kind == "or")
                return results.Any(r => r);
            if (kind == "not")
                return !results.All(r => r);
            if (kind == "xor")
                return results.Count(r => r) == 1;
            return results.All(r => r);
        }

        static bool Test(Entity e, TypedValue tv)
        {
            string value = Convert.ToString(tv.Value, CultureInfo.InvariantCulture);
            switch (tv.TypeCode)
            {
                case 0:
                    return Wild(e.DxfName, value) || (value.Equals("POLYLINE", StringComparison.OrdinalIgnoreCase) && e is Polyline3d);
                case 8:
                    return Wild(e.Layer, value);
                case 1:
                    return Wild(Convert.ToString(Property(e, "TextString") ?? Property(e, "Contents")), value);
                case 2:
                    return e is BlockReference && Wild(((BlockReference)e).Name, value);
                case 6:
                    return Wild(e.Linetype ?? "BYLAYER", value);
                case 7:
                    return Wild(Convert.ToString(Property(e, "TextStyleName") ?? "Standard"), value);
                case 39:
                case 40:
                case 43:
                case 62:
                case 70:
                    return SameNumber(Number(e, tv.TypeCode), tv.Value);
                case 1001:
                    return e.xdata.Keys.Any(k => Wild(k, value));
                default:
                    if (tv.TypeCode >= 1000)
                        return e.xdata.Values.SelectMany(v => v).Any(x => x.TypeCode == tv.TypeCode && Wild(Convert.ToString(x.Value, CultureInfo.InvariantCulture), value));
                    // A group code not handled here matches every entity in this stub, whereas the
                    // host tests it against the entity's own data.
                    return true;
            }
        }

        /// <summary>The entity's value for a numeric group code: thickness, radius or height, width, colour, flags.</summary>
        static double Number(Entity e, int code)
        {
            object value;
            switch (code)
            {
                case 39:
                    value = Property(e, "Thickness");
                    break;
                case 40:
                    value = Property(e, "Radius") ?? Property(e, "Height") ?? Property(e, "TextHeight");
                    break;
                case 43:
                    value = Property(e, "ConstantWidth");
                    break;
                case 62:
                    value = e.ColorIndex;
                    break;
                default:
                    // Group 70 is read here only from a Closed property, as 1 or 0, while the host
                    // compares the entity's whole flag value.
                    value = Convert.ToBoolean(Property(e, "Closed") ?? false) ? 1 : 0;
                    break;
            }
            return value == null ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        static bool SameNumber(double actual, object wanted)
        {
            return Math.Abs(actual - Convert.ToDouble(wanted, CultureInfo.InvariantCulture)) < 1e-9;
        }

        static object Property(Entity e, string name)
        {
            var property = e.GetType().GetProperty(name);
            return property == null ? null : property.GetValue(e, null);
        }

        /// <summary>Wild-card match as the host's filters do it: * ? and comma-separated alternatives.</summary>
        public static bool Wild(string text, string pattern)
        {
            text = text ?? "";
            foreach (var alternative in pattern.Split(','))
            {
                // Only * and ? are wild here, unlike the host, which also treats #, @, ~, [ ] and
                // the backquote escape as special.
                string regex = "^" + Regex.Escape(alternative.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$";
                if (Regex.IsMatch(text, regex, RegexOptions.IgnoreCase))
                    return true;
            }
            return false;
        }
    }
}

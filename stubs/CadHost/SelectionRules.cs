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
                case 1001:
                    return e.xdata.Keys.Any(k => Wild(k, value));
                default:
                    if (tv.TypeCode >= 1000)
                        return e.xdata.Values.SelectMany(v => v).Any(x => x.TypeCode == tv.TypeCode && Wild(Convert.ToString(x.Value, CultureInfo.InvariantCulture), value));
                    return true;
            }
        }

        /// <summary>Wild-card match as the host's filters do it: * ? and comma-separated alternatives.</summary>
        public static bool Wild(string text, string pattern)
        {
            text = text ?? "";
            foreach (var alternative in pattern.Split(','))
            {
                string regex = "^" + Regex.Escape(alternative.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$";
                if (Regex.IsMatch(text, regex, RegexOptions.IgnoreCase))
                    return true;
            }
            return false;
        }
    }
}

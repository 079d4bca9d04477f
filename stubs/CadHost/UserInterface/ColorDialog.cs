// Stand-in for the CAD host: its colour dialog, answered on the console (a colour index 1-255 or
// a true colour r,g,b; an empty line or the end of input cancels), and the true colours of its
// colour values.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Colors
{
    public partial class Color
    {
        /// <summary>The colours of the indices 1 to 9; the stand-in shows the other indices as gray.</summary>
        static readonly int[][] indexColors =
        {
            new[] { 255, 0, 0 }, new[] { 255, 255, 0 }, new[] { 0, 255, 0 }, new[] { 0, 255, 255 }, new[] { 0, 0, 255 },
            new[] { 255, 0, 255 }, new[] { 255, 255, 255 }, new[] { 128, 128, 128 }, new[] { 192, 192, 192 }
        };

        public static Color FromColor(System.Windows.Media.Color color)
        {
            return FromRgb(color.R, color.G, color.B);
        }

        public System.Drawing.Color ColorValue
        {
            get
            {
                if (ColorMethod == ColorMethod.ByColor)
                    return System.Drawing.Color.FromArgb(Red, Green, Blue);
                if (ColorMethod == ColorMethod.ByAci && ColorIndex >= 1 && ColorIndex <= indexColors.Length)
                {
                    int[] rgb = indexColors[ColorIndex - 1];
                    return System.Drawing.Color.FromArgb(rgb[0], rgb[1], rgb[2]);
                }
                return System.Drawing.Color.FromArgb(128, 128, 128);
            }
        }
    }
}

namespace Autodesk.AutoCAD.Windows
{
    public class ColorDialog
    {
        [Flags]
        public enum ColorTabs
        {
            ACITab = 1,
            TrueColorTab = 2,
            ColorBookTab = 4
        }

        ColorTabs tabs = ColorTabs.ACITab | ColorTabs.TrueColorTab | ColorTabs.ColorBookTab;

        public Colors.Color Color { get; set; }

        public void SetDialogTabs(ColorTabs value)
        {
            tabs = value;
        }

        /// <summary>True when a colour was chosen.</summary>
        public bool? ShowModal()
        {
            // Unlike the host's dialog window, this stub reads answers on the console and asks
            // again after any answer that is neither a valid index nor an r,g,b triple. It offers
            // no colour books, so the ColorBookTab flag has no effect here.
            while (true)
            {
                string answer = CadHost.Host.AskUser("Color (index 1-255" + ((tabs & ColorTabs.TrueColorTab) != 0 ? " or r,g,b" : "") + "): ");
                if (string.IsNullOrEmpty(answer) || answer.Equals("cancel", StringComparison.OrdinalIgnoreCase))
                    return false;
                string[] parts = answer.Split(',');
                short index;
                byte r, g, b;
                if (parts.Length == 1 && (tabs & ColorTabs.ACITab) != 0 && short.TryParse(answer, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) && index >= 1 && index <= 255)
                {
                    Color = Colors.Color.FromColorIndex(Colors.ColorMethod.ByAci, index);
                    return true;
                }
                if (parts.Length == 3 && (tabs & ColorTabs.TrueColorTab) != 0
                    && byte.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out r)
                    && byte.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out g)
                    && byte.TryParse(parts[2].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out b))
                {
                    Color = Colors.Color.FromRgb(r, g, b);
                    return true;
                }
            }
        }
    }
}

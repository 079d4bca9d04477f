using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    /// <summary>
    /// Text rules of the file tabs: how many characters of a drawing name each item shows, and how
    /// wide a text is in the tab font.
    /// </summary>
    internal static class DocumentSwitchUtility
    {
        /// <summary>
        /// Characters of a drawing name shown in a tab with and without the lock mark, in the new
        /// tab button, and in the overflow list.
        /// </summary>
        public const int TabitemMaxWidthWithLock = 20;
        public const int TabitemMaxWidthWithoutLock = 24;
        public const int TabitemMinWidthWithoutLock = 16;
        public const int ComboboxItemMaxWidth = 40;

        /// <summary>
        /// Characters a backup mark or a lock-information mark takes from the name.
        /// </summary>
        const int MarkChars = 2;
        const string Ellipsis = "...";
        const double FontSize = 12;

        /// <summary>
        /// The file extensions that a tab title does not show.
        /// </summary>
        public static List<string> ExtensionsToRemoveList()
        {
            return new List<string> { ".dwg", ".dxf", ".dws", ".dwt" };
        }

        /// <summary>
        /// Shortens a name to maxChars characters, less two for each mark shown beside it; a name
        /// that is cut ends with "...". For example "Site plan level 2" in 12 characters with a
        /// backup mark gives "Site pl..." (10 characters).
        /// </summary>
        public static string Truncate(string name, bool hasBackupFile, int maxChars, bool hasLockInfoFile)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "";
            }
            int room = maxChars - (hasBackupFile ? MarkChars : 0) - (hasLockInfoFile ? MarkChars : 0);
            if (name.Length <= room)
            {
                return name;
            }
            if (room <= Ellipsis.Length)
            {
                return Ellipsis.Substring(0, System.Math.Max(room, 0));
            }
            return name.Substring(0, room - Ellipsis.Length) + Ellipsis;
        }

        /// <summary>
        /// Shortens a text so that it fits maxWidth in the tab font, ending with "..." when cut.
        /// </summary>
        public static string Truncate(string text, int maxWidth, FontWeight fontWeight)
        {
            if (string.IsNullOrEmpty(text) || CalculateFormattedTextWidth(text, fontWeight) <= maxWidth)
            {
                return text;
            }
            for (int length = text.Length - 1; length > 0; length--)
            {
                string cut = text.Substring(0, length) + Ellipsis;
                if (CalculateFormattedTextWidth(cut, fontWeight) <= maxWidth)
                {
                    return cut;
                }
            }
            return Ellipsis;
        }

        public static double CalculateFormattedTextWidth(string text)
        {
            return CalculateFormattedTextWidth(text, FontWeights.Normal);
        }

        static double CalculateFormattedTextWidth(string text, FontWeight fontWeight)
        {
            Typeface typeface = new Typeface(SystemFonts.MessageFontFamily, FontStyles.Normal, fontWeight, FontStretches.Normal);
            FormattedText formatted = new FormattedText(text ?? "", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, FontSize, Brushes.Black);
            return formatted.WidthIncludingTrailingWhitespace;
        }
    }
}

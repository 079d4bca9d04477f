using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Autodesk.AutoCAD.ViewModel.DocumentSwitch;

namespace Autodesk.AutoCAD.UserControls
{
    /// <summary>
    /// Multi-binding converter for drawing names. The ConverterParameter picks the layout:
    /// "istabitem" expects values [name, hasBackup, hasLockInfo, isLocked, isNewTabButton],
    /// "iscomboboxitem" expects [name, hasBackup, hasLockInfo], "isthumbnailitem" expects [name,
    /// maxTextWidth].
    /// </summary>
    public class DrawingNameTruncationConvertor : IMultiValueConverter
    {
        // truncate the drawing name and make it conformed to all UI items.
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string strParameter = parameter as string;
            // Any other parameter, including null or empty, yields an empty string, so a mistyped
            // parameter in XAML shows a blank name rather than throwing.
            if (string.IsNullOrEmpty(strParameter) ||
               (!strParameter.Equals("iscomboboxitem", StringComparison.InvariantCultureIgnoreCase)
                && !strParameter.Equals("istabitem", StringComparison.InvariantCultureIgnoreCase)
                && !strParameter.Equals("isthumbnailitem", StringComparison.InvariantCultureIgnoreCase)
                ))
            {
                return "";
            }

            // Only the tab layout reads values[3] and values[4]; the other two layouts would index
            // past their arrays if treated as tabs.
            bool isTabItem = true;
            if (strParameter.Equals("iscomboboxitem", StringComparison.InvariantCultureIgnoreCase) || strParameter.Equals("isthumbnailitem", StringComparison.InvariantCultureIgnoreCase))
                isTabItem = false;

            // In case some values haven't been updated correctly.
            foreach (object o in values)
            {
                // A single unset binding source blanks the whole name instead of letting a cast
                // below throw.
                if (o == DependencyProperty.UnsetValue)
                    return "";
            }

            int maxDisplayChars = 0;
            bool bHasBackupFile = false;
            bool bHasLockInfoFile = false;
            if (isTabItem)
            {
                // The lock state only picks the width limit; the tab layout relies on values[3]
                // and values[4] being present and boxed bool.
                bool bLock = (bool)values[3];
                if (bLock)
                    maxDisplayChars = DocumentSwitchUtility.TabitemMaxWidthWithLock;
                else
                    maxDisplayChars = DocumentSwitchUtility.TabitemMaxWidthWithoutLock;

                bHasBackupFile = (bool)values[1];
                bHasLockInfoFile = (bool)values[2];

                // The new tab button is bigger than the regular tab button due to the design change.
                // Need to adjust the drawing name width to match the UI.
                bool isNewTabButton = (bool)values[4];
                // The new tab button replaces the limit chosen from the lock state, whatever that
                // state is.
                if (isNewTabButton)
                    maxDisplayChars = DocumentSwitchUtility.TabitemMinWidthWithoutLock;
            }
            else if (strParameter.Equals("iscomboboxitem", StringComparison.InvariantCultureIgnoreCase))
            {
                // the file dropdown list is always a horizontal list. That is, no vertical preview menu items
                // consider both lock state and session state to get the width
                maxDisplayChars = DocumentSwitchUtility.ComboboxItemMaxWidth;

                // The combobox item always shows the drawing lock icon alongside.
                bHasBackupFile = (bool)values[1];
                // The combobox layout never reads a lock flag, so its width limit is the same for
                // locked and unlocked drawings.
                bHasLockInfoFile = (bool)values[2];
            }
            else
            {
                // The thumbnail width must arrive as a boxed double; floor turns it into a
                // character limit, e.g. 37.9 gives 37.
                double maxTextWidth = (Double)values[1];
                maxDisplayChars = (int)Math.Floor(maxTextWidth);
            }

            return DocumentSwitchUtility.Truncate((string)values[0], bHasBackupFile, maxDisplayChars, bHasLockInfoFile);
        }

        /// <summary>
        /// Hands the edited value back unchanged to every source in the binding.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return Array.ConvertAll<Type, object>(targetTypes, (t) => value);
        }
    }
}

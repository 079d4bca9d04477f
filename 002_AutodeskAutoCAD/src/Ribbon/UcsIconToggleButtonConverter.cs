using System;

namespace Autodesk.AutoCAD.Ribbon
{
    /// <summary>
    /// Convert to the icon type to boolean value 
    /// </summary>
    class UcsIconToggleButtonConverter : CommandDrivenValueToBooleanConverter
    {
        /// <summary>
        /// Determine if it's display or hide
        /// </summary>
        /// <param name="value">Current status of icon</param>
        /// <returns>True when icon is displayed, false otherwise</returns>
        protected override bool IsChecked(object value)
        {
            // Cast to the command's type.
            short nIconStatus = (short)value;

            // Return true when it's display
            return ((nIconStatus & 1) > 0);
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.ViewModel.DocumentSwitch;

namespace Autodesk.AutoCAD.Windows
{
    // Sub-class the Combobox only to do some coercion. When the file better list is hidden,
    // not allow to show them using the dropdown list.
    internal class DocumentSwitchDropDownComboBox : ComboBox
    {
        /// <summary>
        /// Dropdown-open coercion is installed here so that it applies to every instance of this
        /// combobox type.
        /// </summary>
        static DocumentSwitchDropDownComboBox()
        {
            IsDropDownOpenProperty.OverrideMetadata(typeof(DocumentSwitchDropDownComboBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null,
                new CoerceValueCallback(CoerceDropDownOpen)));
        }

        public DocumentSwitchDropDownComboBox() : base()
        {
        }
        
        /// <summary>
        /// While DisableCurrentWindowBinding is set, a request to close the dropdown is coerced to
        /// open. A request to open always passes through unchanged.
        /// </summary>
        private static object CoerceDropDownOpen(DependencyObject d, object value)
        {
            // When in horizontal file better list mode, no need to show the file dropdown list. 
            // This is the only way we can disable its visibility.
            if (FileTabsData.DisableCurrentWindowBinding && !(bool)value) return true;

            return value;
        }
    }
}

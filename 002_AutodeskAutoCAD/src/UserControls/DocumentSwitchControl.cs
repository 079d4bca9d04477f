using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Autodesk.AutoCAD.ViewModel;
using Autodesk.AutoCAD.ViewModel.DocumentSwitch;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.UserControls
{
    /// <summary>
    /// The file tab strip: the overflow list of every window, the tabs that fit, and the new tab
    /// button, bound to the file tab data of DataSource.
    /// </summary>
    public class DocumentSwitchControl : UserControl
    {
        /// <summary>
        /// Widths around a tab title (margins and close button), of a state mark (partially
        /// loaded, read-only, modified), of the overflow list button and of the new tab button.
        /// </summary>
        const double TabPadding = 36;
        const double MarkWidth = 14;
        const double OverflowComboBoxWidth = 20;
        const double NewTabButtonWidth = 38;

        public DocumentSwitchControl()
        {
            Height = 28;
            DataContext = DataSource.Instance.DocumentGallery;

            Grid rootGrid = new Grid();
            rootGrid.Name = "rootGrid";
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            DocumentSwitchDropDownComboBox dropDown = new DocumentSwitchDropDownComboBox();
            dropDown.Width = OverflowComboBoxWidth;
            dropDown.DisplayMemberPath = "Title";
            dropDown.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("TabsDropDownCollection"));
            dropDown.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("CurrentWindow") { Mode = BindingMode.TwoWay });
            dropDown.SetBinding(VisibilityProperty, new Binding("IsOverflowButtonVisible") { Converter = new BooleanToVisibilityConverter() });
            Grid.SetColumn(dropDown, 0);
            rootGrid.Children.Add(dropDown);

            TabControl tabs = new TabControl();
            tabs.DisplayMemberPath = "Title";
            tabs.ContentTemplate = new DataTemplate();
            tabs.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("TabsCollection"));
            tabs.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("CurrentWindow") { Mode = BindingMode.TwoWay });
            Grid.SetColumn(tabs, 1);
            rootGrid.Children.Add(tabs);

            Button newTabButton = new Button();
            newTabButton.Name = "NewTabButton";
            newTabButton.Content = "+";
            newTabButton.Width = NewTabButtonWidth;
            newTabButton.SetBinding(Button.CommandProperty, new Binding("NewTabCommand"));
            Grid.SetColumn(newTabButton, 2);
            rootGrid.Children.Add(newTabButton);

            Content = rootGrid;
        }

        /// <summary>
        /// The width of one file tab: its shortened title in the tab font, the margins and close
        /// button, and one mark for each state shown.
        /// </summary>
        public static double GetTabItemWidth(string title, bool isPartiallyLoaded, bool isReadOnly, bool isModified)
        {
            if (string.IsNullOrEmpty(title))
            {
                return 0;
            }
            string shown = DocumentSwitchUtility.Truncate(title, false, DocumentSwitchUtility.TabitemMaxWidthWithoutLock, false);
            double width = DocumentSwitchUtility.CalculateFormattedTextWidth(shown) + TabPadding;
            if (isPartiallyLoaded)
            {
                width += MarkWidth;
            }
            if (isReadOnly)
            {
                width += MarkWidth;
            }
            if (isModified)
            {
                width += MarkWidth;
            }
            return width;
        }

        /// <summary>
        /// The width left for tabs across the main window, less the overflow list button and the
        /// new tab button; never below 0.
        /// </summary>
        public static double GetTotalAvailableTabSpace()
        {
            double width = Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.DeviceIndependentSize.Width
                - OverflowComboBoxWidth - NewTabButtonWidth;
            return width > 0 ? width : 0;
        }
    }
}

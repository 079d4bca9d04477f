/*
 * Code-behind for a WPF strip of drawing-layout tabs. Mouse handlers on the tabs, the overflow
 * combo box and the editable titles read the LayoutTabsData view model from DataContext and pass
 * selection, activation, renaming and resizing on to it. A right-click opens a native
 * LayoutContextMenu owned by the control's window handle, and the menu calls back into
 * LayoutContextMenuHandler to apply rename, select-all and status-bar orientation commands. The
 * first Loaded event fills static width fields from named children and resources, and
 * GetTabItemWidth uses them, so all instances share those widths. Left clicks run in order:
 * mouse-down selects or marks activation pending, and mouse-up then activates the pending layout.
 */
using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;

using Autodesk.AutoCAD.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

using Autodesk.AutoCAD.ViewModel.LayoutSwitch;
using Autodesk.AutoCAD.ViewModel.DocumentSwitch;

using System.Windows.Interop;

using Core = Autodesk.AutoCAD.ApplicationServices.Core;

namespace Autodesk.AutoCAD.UserControls
{
    public partial class LayoutSwitchControl : UserControl, IComponentConnector
    {
        /// <summary>
        /// These public static widths hold their defaults until the first Loaded event replaces
        /// them, and every instance of the control shares them.
        /// </summary>
        public static double mOverflowComboBoxWidth = 20;
        public static double mNewTabButtonWidth = 38.5;
        public static double mStrokeWidth = 12.5;
        /// <summary>
        /// Static, so widths are captured only on the first Loaded of any instance and later
        /// instances keep those values.
        /// </summary>
        private static bool bControlWidthsSaved = false;

        /// <summary>
        /// GetTabItemWidth clamps measured text width to these bounds; the first Loaded replaces
        /// them with the EditableTextBlockMaxWidth and EditableTextBlockMinWidth resources.
        /// </summary>
        private static double mMaxHeaderWidth = 180;
        private static double mMinHeaderWidth = 40;

        /// <summary>
        /// Set when the right button goes down on the strip and cleared when it comes up, so the
        /// strip menu opens only after a press and release both reach this control.
        /// </summary>
        private bool mLeftButtonDown;
        /// <summary>
        /// Recorded on right-button up over a tab so the Rename command can later find that tab's
        /// text box; Rename clears it.
        /// </summary>
        private TabItem mClickedTabItem;

        /// <summary>
        /// TruncateText takes object, and binding it to this delegate works because a
        /// TextOperationParameters argument can be passed where an object is expected.
        /// </summary>
        private delegate string ProcessOriginalText(TextOperationParameters parameters);

        public Delegate TruncateDelegate
        {
            get
            {
                try
                {
                    // Finds the public instance TruncateText by reflection and binds it to this
                    // control; any failure returns null instead of throwing, so users of the
                    // property must allow for null.
                    System.Reflection.MethodInfo methodInfo = typeof(LayoutSwitchControl).GetMethod("TruncateText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    return Delegate.CreateDelegate(typeof(ProcessOriginalText), this, methodInfo);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Gives the width of an individual tab item.
        /// </summary>
        public static double GetTabItemWidth(string name)
        {
            // A null or empty name reports zero width, with no stroke padding added.
            if(string.IsNullOrEmpty(name)) return 0;
            // With the default bounds, text measured at 250 clamps to 180 and gives 12.5 + 180 +
            // 12.5 = 205; text measured at 10 is raised to 40 and gives 65.
            double textWidth = DocumentSwitchUtility.CalculateFormattedTextWidth(name);
            if(textWidth <= mMinHeaderWidth)
            {
                textWidth = mMinHeaderWidth;
            }
            if(textWidth >= mMaxHeaderWidth)
            {
                textWidth = mMaxHeaderWidth;
            }
            return mStrokeWidth + textWidth + mStrokeWidth;
        }

        public LayoutSwitchControl()
        {
            InitializeComponent();
        }

        public string TruncateText(object parameter)
        {
            // Any argument that is not a TextOperationParameters yields an empty string rather
            // than an exception.
            TextOperationParameters operationParams = parameter as TextOperationParameters;
            if (operationParams == null)
            {
                return "";
            }

            // The width is floored to an int before truncating, so a MaxWidth of 99.7 truncates to
            // 99.
            return DocumentSwitchUtility.Truncate(operationParams.OriginalText, (int)Math.Floor(operationParams.MaxWidth), operationParams.FontWeightValue);
        }

        private void OverFlowList_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking it handled stops the right-button-up from bubbling further up the visual
            // tree.
            e.Handled = true;
        }

        private void LayoutTab_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            mLeftButtonDown = true;
        }
        protected void LayoutTab_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!mLeftButtonDown)
            {
                return;
            }

            mLeftButtonDown = false;

            // The strip-level menu needs a view model that allows switching and a live document
            // with an editor.
            LayoutTabsData viewModel = DataContext as LayoutTabsData;
            if (viewModel == null || !viewModel.CanLayoutSwitch) return;

            Document doc = viewModel.Doc;

            if (doc == null || doc.Editor == null || doc.IsDisposed)
            {
                return;
            }

            // The native menu needs an owner window handle, so if the control is not hosted in an
            // HwndSource, no menu is shown.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                IntPtr hwnd = source.Handle;
                uint flags = 65500u;
                LayoutContextMenu menu = new LayoutContextMenu(LayoutContextMenuHandler, flags, 0u);
                // Index 0 is passed together with one fixed flag set; the tab-level handler passes
                // the clicked tab's real index instead.
                menu.Invoke(doc, 0, hwnd);
            }
        }
        protected void LayoutTabItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            LayoutTabItemGrid itemGrid = sender as LayoutTabItemGrid;
            if (itemGrid != null)
            {
                // Turns off the layout preview on the tab grid as soon as the right button is
                // pressed over it.
                itemGrid.CanShowLayoutPreview = false;
            }
        }
        protected void LayoutTabItem_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Handled here so the right-button-up stops bubbling up the visual tree after the tab
            // menu logic runs.
            e.Handled = true;
            Grid itemGrid = sender as Grid;
            if (itemGrid != null)
            {
                // Kept for LayoutContextMenuHandler, which uses it only for Rename.
                mClickedTabItem = Util.FindVisualParent<TabItem>(itemGrid);
                LayoutData layoutData = itemGrid.DataContext as LayoutData;

                LayoutTabsData viewModel = DataContext as LayoutTabsData;
                // No menu appears while the tab's title is being edited or while switching is
                // disabled.
                if (viewModel != null && layoutData != null && viewModel.CanLayoutSwitch && !layoutData.IsTitleEditing)
                {
                    // The position in TabsDropDownCollection picks the flag set below and is
                    // passed to the menu as the layout index.
                    int index = viewModel.TabsDropDownCollection.IndexOf(layoutData);
                    Document doc = Core.Application.DocumentManager.MdiActiveDocument;
                    // Requires a quiescent editor, that is, no command in progress, in the active
                    // document.
                    if (doc == null || doc.Editor == null || !doc.Editor.IsQuiescent)
                    {
                        return;
                    }
                    // In the block editor, a message is written to the command line and no menu is
                    // shown.
                    if (Utils.IsDocumentInBlockEditor(doc))
                    {
                        string message = ResxResource.GetString("QV_BeditLayoutOptionsNotAvailable");
                        message += "\n";
                        doc.Editor.WriteMessage(message);
                        return;
                    }

                    HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
                    if (source != null)
                    {
                        IntPtr hwnd = source.Handle;
                        LayoutContextMenu menu;

                        // indicates that the title property is being displayed vertically in the status bar
                        bool isLeftRightAligned = (short)Core.Application.GetSystemVariable("STATUSBARORIENTATION") == 1;
                        // The two orientation values equal 0x8000 and 0x4000, the command codes
                        // LayoutContextMenuHandler treats as rotated and horizontal.
                        uint flags = (uint)((isLeftRightAligned) ? 32768 : 16384);

                        if (index == 0)// Model Tab Should not have option for Delete
                        {
                            // Extra bits are ORed onto the orientation flag; index 0 gets a
                            // different set from every other tab.
                            flags |= 14364u;

                            menu = new LayoutContextMenu(LayoutContextMenuHandler, flags, 0u);
                        }
                        else // Other Layout Tabs
                        {
                            flags |= 8192u;

                            menu = new LayoutContextMenu(LayoutContextMenuHandler, flags, 0u);
                        }

                        // The menu runs for the clicked layout index and reports the chosen
                        // command through LayoutContextMenuHandler.
                        menu.Invoke(doc, index, hwnd);
                    }
                }
            }
        }
        /// <summary>
        /// Returns whether the tab title should be truncated; any command not matched below returns
        /// false.
        /// </summary>
        protected bool LayoutContextMenuHandler(LayoutContextMenu.Command cmd)
        {
            bool shouldTruncateTitle = false;
            if (cmd == LayoutContextMenu.Command.Rename) // Rename
            {
                if (mClickedTabItem != null)
                {
                    DoubleClickEditTextBox textBox = Util.FindVisualChild<DoubleClickEditTextBox>(mClickedTabItem);
                    if (textBox != null)
                    {
                        LayoutData layout = textBox.DataContext as LayoutData;
                        if (layout != null)
                        {
                            // Setting the static LayoutPendingEdit to the tab's title starts its
                            // rename edit in the view model; truncation is requested only if the
                            // text box was found.
                            LayoutTabsData.LayoutPendingEdit = layout.Title;
                        }
                        shouldTruncateTitle = true;
                    }
                }

                // Cleared whether or not the text box was found, so a later Rename cannot act on a
                // stale tab.
                mClickedTabItem = null;
            }
            else if (cmd == LayoutContextMenu.Command.SelectAll)
            {
                LayoutTabsData viewModel = DataContext as LayoutTabsData;
                if (viewModel != null)
                {
                    viewModel.SelectAllLayouts();
                    shouldTruncateTitle = false; // selected tab item is always greater than regular tabitem in size
                }
            }
            else if ((int)cmd == 0x4000) // horizontal
            {
                // STATUSBARORIENTATION is written only when it differs from the requested
                // horizontal value, yet truncation is requested either way.
                bool isLeftRightAligned = (short)Core.Application.GetSystemVariable("STATUSBARORIENTATION") == 1;
                if (isLeftRightAligned)
                {
                    Core.Application.SetSystemVariable("STATUSBARORIENTATION", 0);
                }
                shouldTruncateTitle = true;

            }
            else if ((int)cmd == 0x8000) // rotated
            {
                // Same pattern for rotated: the variable is set to 1 only when it is not already
                // 1.
                bool isLeftRightAligned = (short)Core.Application.GetSystemVariable("STATUSBARORIENTATION") == 1;
                if (!isLeftRightAligned)
                {
                    Core.Application.SetSystemVariable("STATUSBARORIENTATION", 1);
                }
                shouldTruncateTitle = true;
            }
            return shouldTruncateTitle;
        }

        private void LayoutSwitchControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first Loaded of any instance measures the widths.
            if (bControlWidthsSaved)
            {
                return;
            }

            ComboBox comboBox = Util.FindChildByName(this, "DropDownbutton") as ComboBox;
            if (comboBox != null)
            {
                // The combo box contributes its declared Width, but the new-tab button contributes
                // its rendered ActualWidth.
                mOverflowComboBoxWidth = comboBox.Width;
            }
            Button button = Util.FindChildByName(this, "NewTabButton") as Button;
            if (button != null)
            {
                mNewTabButtonWidth = button.ActualWidth;
            }

            // These unboxing casts require both resources to exist as doubles.
            mMaxHeaderWidth = (double)this.TryFindResource("EditableTextBlockMaxWidth");
            mMinHeaderWidth = (double)this.TryFindResource("EditableTextBlockMinWidth");
            bControlWidthsSaved = true;
        }

        private void DoubleClickEditTextBox_MouseSingleClicked(object sender, RoutedEventArgs e)
        {
            DoubleClickEditTextBox textBox = sender as DoubleClickEditTextBox;
            if (textBox == null)
            {
                return;
            }

            // A single click on the title text selects the layout just like a click on the tab
            // grid.
            DoSelectOrMultiselect(textBox.DataContext as LayoutData);
        }

        private void LayoutTabItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid tabItem = sender as Grid;
            if (tabItem == null)
            {
                return;
            }
           
            DoSelectOrMultiselect(tabItem.DataContext as LayoutData);
        }
        
        private void LayoutTabItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Grid tabItem = sender as Grid;
            if (tabItem == null)
            {
                return;
            }

            LayoutTabsData viewModel = DataContext as LayoutTabsData;
            if (viewModel == null || !viewModel.CanLayoutSwitch) return;

            // Mouse-up completes the activation that DoSelectOrMultiselect marked pending on
            // mouse-down.
            viewModel.ActivatePendingLayout();

            // ClickedSelectedTab is set only when mouse-down hit a tab that was already selected;
            // that tab becomes current only now, on release.
            if (viewModel.ClickedSelectedTab != null)
            {
                // Looking the layout up by GlobalName gives the view model's own instance rather
                // than the clicked item.
                LayoutData layoutData = viewModel.FindLayoutWithGlobalName(viewModel.ClickedSelectedTab.GlobalName);
                if (layoutData != null)
                {
                    viewModel.ResetSelectionFlag = true;
                    viewModel.CurrentLayout = layoutData;
                }

                // Cleared so the next mouse-up does not act on this tab again.
                viewModel.ClickedSelectedTab = null;
            }
        }

        private void OverflowComboBox_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            LayoutTabsData viewModel = DataContext as LayoutTabsData;
            ComboBox comboBox = sender as ComboBox;

            if (viewModel == null || !viewModel.CanLayoutSwitch || comboBox == null)
            {
                return;
            }

            LayoutData selectedItem = comboBox.SelectedItem as LayoutData;
            if (selectedItem == null)
            {
                return;
            }

            // The combo box item is matched by GlobalName to the view model's layout before it
            // becomes current.
            LayoutData dropDowntarget = viewModel.FindLayoutWithGlobalName(selectedItem.GlobalName);
            if (dropDowntarget != null)
            {
                viewModel.ResetSelectionFlag = true;
                viewModel.CurrentLayout = dropDowntarget;
            }

            // call the global class method of Acad to get the focus back to graphics screen, 
            // so that keyboard entries can be made.
            // Initially this call was made in Receive Focus event. But receive focus event 
            // along with tab selection change is raising issue when we use CTRL and drag sorting of tabs together
            // Hence, we call it here explicitly for afterselction changed event

            Util.GiveAcadFocus();
        }
        
        private void OverFlowButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LayoutTabsData viewModel = DataContext as LayoutTabsData;
            if (viewModel == null || !viewModel.CanLayoutSwitch)
            {
                // Marking the press handled blocks the overflow list while switching is disabled;
                // otherwise the event passes through untouched.
                e.Handled = true;
                return;
            }
        }
        
        private void DoubleClickEditTextBox_MouseDoubleClick(object sender, EventArgs e)
        {
            LayoutTabsData viewModel = DataContext as LayoutTabsData;
            if (viewModel == null || !viewModel.CanLayoutSwitch) return;

            DoubleClickEditTextBox textBox = sender as DoubleClickEditTextBox;
            if (textBox == null)
            {
                return;
            }

            LayoutData layout = textBox.DataContext as LayoutData;
            // A double click starts a rename only for layouts flagged IsEditable.
            if (layout != null && layout.IsEditable)
            {
                LayoutTabsData.LayoutPendingEdit = layout.Title;
            }
        }

        private void DoubleClickEditTextBox_ValidationHasError(object sender, ValidationErrorEventArgs e)
        {
            LayoutTabsData viewModel = DataContext as LayoutTabsData;
            if (viewModel != null)
            {
                // Validation errors from the title editor are handled entirely by the view model.
                viewModel.DoubleClickEditTextBox_ValidationHasError(sender, e);
            }
        }

        private void DoubleClickEditTextBox_EditEnded(object sender, EventArgs e)
        {
            // Ending an edit clears the pending-edit title, except while the view model is
            // initializing.
            if(!LayoutTabsData.IsInitializing)
                LayoutTabsData.LayoutPendingEdit = "";
        }

        private void LayoutTabItem_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            Grid tabItem = sender as Grid;
            if (tabItem == null)
            {
                return;
            }

            LayoutData data = tabItem.DataContext as LayoutData;
            if (data == null)
            {
                return;
            }

            LayoutTabsData viewModel = DataContext as LayoutTabsData;
            if (viewModel == null)
            {
                return;
            }

            // Refreshes the layout's preview image just before its tooltip opens.
            viewModel.RefreshLayoutImage(data);
        }

        /// <summary>
        /// Handles plain, Ctrl and Shift clicks on a tab, on mouse-down or a title single click.
        /// </summary>
        private void DoSelectOrMultiselect(LayoutData layoutData)
        {
            bool isMultiselecting = false;

            LayoutTabsData viewModel = DataContext as LayoutTabsData;
            if (layoutData == null || viewModel == null || !viewModel.CanLayoutSwitch) return;

            // If the user just pressed the CTRL key, then toggle this layout on or off 
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                isMultiselecting = true;
                layoutData.IsSelected = !layoutData.IsSelected;
            }

            // If the user just pressed the SHIFT key, then select all layouts in the list 
            // from this one to the layout that's currently selected 
            else if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                isMultiselecting = true;
                // Shift clears the existing selection first, so the result is only the range from
                // the current layout to the clicked one.
                viewModel.ResetSelection();
                viewModel.SelectBetween(viewModel.CurrentLayout, layoutData);
            }

            if (!isMultiselecting)
            {
                // A plain click on an already selected tab defers to mouse-up through
                // ClickedSelectedTab, leaving the selection intact for now.
                if (layoutData.IsSelected)
                {
                    viewModel.ClickedSelectedTab = layoutData;
                }
                else
                {
                    // A plain click on an unselected tab marks activation pending, switches
                    // CurrentLayout only if it differs, and returns keyboard focus to AutoCAD.
                    viewModel.MakeActivationPending = true;

                    LayoutData matchingLayout = viewModel.FindLayoutWithGlobalName(layoutData.GlobalName);
                    if (matchingLayout != null && viewModel.CurrentLayout != matchingLayout)
                    {
                        viewModel.ResetSelectionFlag = true;
                        viewModel.CurrentLayout = matchingLayout;
                    }                    
                    Util.GiveAcadFocus();
                }
            }
        }

        private void LayoutMainControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            LayoutTabsData viewModel = DataContext as LayoutTabsData;
            if (viewModel == null)
            {
                return;
            }
            // Every size change is passed to the view model to recompute the tab layout.
            viewModel.Layout_SizeChanged(e.NewSize);
        }

        private void LayoutMainControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LayoutTabsData viewModel = DataContext as LayoutTabsData;
            if (viewModel == null)
            {
                return;
            }
            // A visibility change carries no size, so the current actual size is sent, letting the
            // view model recompute when the strip is shown.
            Size changedSize = new Size();
            changedSize.Height = this.ActualHeight;
            changedSize.Width = this.ActualWidth;
            viewModel.Layout_SizeChanged(changedSize);
        }
    }
}

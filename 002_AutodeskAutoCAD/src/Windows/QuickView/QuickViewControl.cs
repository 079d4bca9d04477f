/*
 * Builds the quick view content as two rows of thumbnail lists: the GetListBoxData delegate fills
 * row 0 with (0, -1) and, when the selected row-0 item has children, fills row 1 with (1, that
 * item's index). Each item's template wires its image, two buttons and name box back to the
 * control, which finds the item from the element's DataContext, calls the OnItemTask hook and
 * raises PerformTask with its level, index and source. Renaming keeps the edited TextBox and its
 * old name until Enter, Escape or loss of focus ends it. Ctrl with the mouse wheel resizes
 * thumbnails by rebuilding the templates, and Idle gates every raised task.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>
    /// The content of a quick view frame: a row of thumbnails for each level (level 0, and the
    /// children of the level-0 item chosen), each with a name and two buttons, and a pin button.
    /// Clicking a thumbnail, a button, or renaming an item raises PerformTask.
    /// </summary>
    internal class QuickViewControl : UserControl
    {
        /// <summary>
        /// Called with (0, -1) for the top row and with (1, index of the chosen level-0 item) for
        /// its children.
        /// </summary>
        public delegate List<QuickViewData> GetListBoxData(int iLevel, int iPrevLevelItem);

        public delegate void PerformTaskEventHandler(object sender, PerformTaskEventArgs e);

        /// <summary>
        /// Thumbnail comes from an image click, LeftIcon and RightIcon from the Tag of the two item
        /// buttons, TextLabel only from a rename.
        /// </summary>
        public enum TaskSource
        {
            Thumbnail,
            LeftIcon,
            RightIcon,
            TextLabel
        }

        /// <summary>
        /// The levels of the show motion lists.
        /// </summary>
        public static class TaskLevel
        {
            public const int Sequence = 0;
            public const int Shot = 1;
        }

        public class PerformTaskEventArgs : EventArgs
        {
            public PerformTaskEventArgs(int level, int index, TaskSource taskSource)
            {
                Level = level;
                Index = index;
                TaskSource = taskSource;
            }

            public int Level { get; private set; }
            public int Index { get; private set; }
            public TaskSource TaskSource { get; private set; }
        }

        /// <summary>
        /// A rename always reports TaskSource.TextLabel, so handlers tell it apart by this type or
        /// by that source.
        /// </summary>
        public class RenameTaskEventArgs : PerformTaskEventArgs
        {
            public RenameTaskEventArgs(int level, int index, string oldName, string newName)
                : base(level, index, TaskSource.TextLabel)
            {
                OldName = oldName;
                NewName = newName;
            }

            public string OldName { get; private set; }
            public string NewName { get; private set; }
        }

        /// <summary>
        /// Thumbnail sizes that the mouse wheel (with Ctrl) steps through.
        /// </summary>
        const int MinPreviewSize = 64;
        /// <summary>
        /// From 64 to 256 in steps of 16 gives 13 sizes; the thumbnail height is three quarters of
        /// the size, so 256 gives 192.
        /// </summary>
        const int MaxPreviewSize = 256;
        const int PreviewSizeStep = 16;

        readonly GetListBoxData mGetListBoxData;
        /// <summary>
        /// The array index is the level: row 0 holds the top items, row 1 the children of the one
        /// selected in row 0.
        /// </summary>
        readonly ListBox[] mLists = new ListBox[2];
        readonly ToggleButton mPinButton = new ToggleButton();
        readonly DockPanel mToolBar = new DockPanel();
        /// <summary>
        /// Non-null only while a name is being edited, and at most one label is edited at a time.
        /// </summary>
        TextBox mEditedLabel;
        /// <summary>
        /// Put back into the label when the edit is cancelled or ends with an empty or unchanged
        /// name.
        /// </summary>
        string mEditedOldName;
        bool mIdle = true;

        public event PerformTaskEventHandler PerformTask;

        public QuickViewControl(GetListBoxData getListBoxData, int previewSize)
        {
            mGetListBoxData = getListBoxData;
            // Clamped to the wheel range, so 300 becomes 256 and 10 becomes 64.
            nMouseWheel = Math.Max(MinPreviewSize, Math.Min(MaxPreviewSize, previewSize));

            mPinButton.Content = "Pin";
            // A null IsChecked counts as not pinned; setting IsChecked from code raises no Click,
            // so UpdatePinState leaves IsPinned as it is.
            mPinButton.Click += (sender, e) => IsPinned = mPinButton.IsChecked == true;
            DockPanel.SetDock(mPinButton, Dock.Right);
            mToolBar.Children.Add(mPinButton);

            StackPanel rows = new StackPanel();
            for (int level = 0; level < mLists.Length; level++)
            {
                ListBox list = new ListBox();
                list.ItemTemplate = CreateItemTemplate();
                ScrollViewer.SetHorizontalScrollBarVisibility(list, ScrollBarVisibility.Auto);
                // A horizontal virtualizing panel lines thumbnails up in one scrolling row; it
                // shares StackPanel's Orientation property, so setting that property on the
                // factory works.
                list.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(VirtualizingStackPanel)));
                list.ItemsPanel.VisualTree.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
                mLists[level] = list;
                rows.Children.Add(list);
            }
            // Row 1 stays hidden until a level-0 item with children is selected.
            mLists[1].Visibility = Visibility.Collapsed;
            mLists[0].SelectionChanged += (sender, e) => ShowChildren();

            DockPanel root = new DockPanel();
            DockPanel.SetDock(mToolBar, Dock.Top);
            root.Children.Add(mToolBar);
            root.Children.Add(rows);
            Content = root;

            // The data source is called here, during construction, so a derived class's
            // OnParentChosen override can run before its own constructor body.
            UpdateQuickViewUI(true, false);
        }

        /// <summary>
        /// The size of the thumbnails, changed with Ctrl and the mouse wheel.
        /// </summary>
        public int nMouseWheel { get; private set; }

        public bool IsPinned { get; set; }

        public bool IsEditMode
        {
            get { return mEditedLabel != null; }
        }

        public bool IsContextMenuVisible { get; set; }

        /// <summary>
        /// The control takes no task while it is not idle.
        /// </summary>
        public bool Idle
        {
            get { return mIdle; }
            set
            {
                mIdle = value;
                // Disabling the control blocks input, and RaisePerformTask also checks the flag,
                // so tasks raised while busy are dropped.
                IsEnabled = value;
            }
        }

        /// <summary>
        /// The lists do not animate, so no animation is ever running.
        /// </summary>
        public bool AnimationON
        {
            get { return false; }
        }

        /// <summary>
        /// Derived controls add their own buttons here beside the pin button.
        /// </summary>
        protected DockPanel TopBar
        {
            get { return mToolBar; }
        }

        public void UpdatePinState(bool bPin)
        {
            mPinButton.IsChecked = bPin;
        }

        /// <summary>
        /// Reloads the lists from the data source, and puts the frame back in its place.
        /// </summary>
        public void UpdateQuickViewUI(bool bUpdateData, bool bUpdateMargin)
        {
            if (bUpdateData)
            {
                // The index, not the item, is kept: if it has 3 and the new list holds only 2
                // items, nothing is selected and row 1 is hidden.
                int selected = mLists[0].SelectedIndex;
                mLists[0].ItemsSource = mGetListBoxData(0, -1);
                if (selected >= 0 && selected < mLists[0].Items.Count)
                {
                    mLists[0].SelectedIndex = selected;
                }
                // Reloads row 1 from the new data whether or not a selection change was raised.
                ShowChildren();
            }
            if (bUpdateMargin)
            {
                // Null when the control is not hosted in a QuickViewFrame, and then nothing is
                // moved.
                QuickViewFrame frame = System.Windows.Window.GetWindow(this) as QuickViewFrame;
                if (frame != null)
                {
                    frame.UpdateQuickViewPlacement(frame.ActualHeight, true, true);
                }
            }
        }

        /// <summary>
        /// Ends the renaming of an item: a changed name raises PerformTask with the old and new
        /// names.
        /// </summary>
        public void UpdateText()
        {
            TextBox label = mEditedLabel;
            if (label == null)
            {
                return;
            }
            // Cleared before anything else, so the focus loss after an Enter finds no edit and the
            // rename is raised once.
            mEditedLabel = null;
            label.IsReadOnly = true;
            QuickViewData data = label.DataContext as QuickViewData;
            string newName = label.Text;
            // An empty or unchanged name restores the old text and raises nothing.
            if (data == null || string.IsNullOrEmpty(newName) || newName == mEditedOldName)
            {
                label.Text = mEditedOldName;
                return;
            }
            // The hook runs even when RaisePerformTask then drops the task because the control is
            // not idle.
            OnItemTask(data);
            RaisePerformTask(new RenameTaskEventArgs(data.Level, data.Index, mEditedOldName, newName));
        }

        /// <summary>
        /// Called before a task of an item is raised.
        /// </summary>
        protected virtual void OnItemTask(QuickViewData data)
        {
        }

        /// <summary>
        /// Called when a level-0 item with children is chosen, before its children are listed.
        /// </summary>
        protected virtual void OnParentChosen(QuickViewData parent)
        {
        }

        protected void RaisePerformTask(PerformTaskEventArgs e)
        {
            // Every task of the control goes through here, so nothing is raised while not idle or
            // without subscribers.
            if (mIdle && PerformTask != null)
            {
                PerformTask(this, e);
            }
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            // Only Ctrl alone counts; Ctrl+Shift with the wheel scrolls as usual.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                // One notch up from 64 gives 80; at 256 further notches stay at 256.
                int size = nMouseWheel + (e.Delta > 0 ? PreviewSizeStep : -PreviewSizeStep);
                nMouseWheel = Math.Max(MinPreviewSize, Math.Min(MaxPreviewSize, size));
                // Sizes are fixed in the template factory when it is made, so new templates are
                // needed for the items to be rebuilt at the new size.
                mLists[0].ItemTemplate = CreateItemTemplate();
                mLists[1].ItemTemplate = CreateItemTemplate();
                // Handling the wheel here keeps the lists from scrolling while resizing.
                e.Handled = true;
            }
            base.OnPreviewMouseWheel(e);
        }

        void ShowChildren()
        {
            QuickViewData parent = mLists[0].SelectedItem as QuickViewData;
            // No selection, or a parent without children, empties and hides row 1.
            if (parent == null || !parent.HasChild)
            {
                mLists[1].ItemsSource = null;
                mLists[1].Visibility = Visibility.Collapsed;
                return;
            }
            // The hook sees the parent before the data source is asked for its children.
            OnParentChosen(parent);
            mLists[1].ItemsSource = mGetListBoxData(1, parent.Index);
            mLists[1].Visibility = Visibility.Visible;
        }

        DataTemplate CreateItemTemplate()
        {
            FrameworkElementFactory item = new FrameworkElementFactory(typeof(StackPanel));

            FrameworkElementFactory image = new FrameworkElementFactory(typeof(Image));
            image.SetBinding(Image.SourceProperty, new Binding("Image"));
            // At size 128 the image is 128 by 96.
            image.SetValue(WidthProperty, (double)nMouseWheel);
            image.SetValue(HeightProperty, (double)nMouseWheel * 3 / 4);
            image.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnThumbnailClick));
            item.AppendChild(image);

            FrameworkElementFactory label = new FrameworkElementFactory(typeof(TextBox));
            // The name is shown one way from the item; a changed name only reaches the item owner
            // through RenameTaskEventArgs.
            label.SetBinding(TextBox.TextProperty, new Binding("ImageName") { Mode = BindingMode.OneWay });
            label.SetValue(TextBoxBase.IsReadOnlyProperty, true);
            label.AddHandler(MouseDoubleClickEvent, new MouseButtonEventHandler(OnLabelDoubleClick));
            label.AddHandler(KeyDownEvent, new KeyEventHandler(OnLabelKeyDown));
            // Leaving the box commits the edit just as Enter does.
            label.AddHandler(LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler((sender, e) => UpdateText()));
            item.AppendChild(label);

            FrameworkElementFactory buttons = new FrameworkElementFactory(typeof(StackPanel));
            buttons.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            buttons.AppendChild(CreateButton("LeftButtonImage", TaskSource.LeftIcon));
            buttons.AppendChild(CreateButton("RightButtonImage", TaskSource.RightIcon));
            item.AppendChild(buttons);

            return new DataTemplate { VisualTree = item };
        }

        FrameworkElementFactory CreateButton(string imagePath, TaskSource source)
        {
            FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
            // The Tag carries which button this is, and OnButtonClick casts it back to TaskSource.
            button.SetValue(TagProperty, source);
            FrameworkElementFactory image = new FrameworkElementFactory(typeof(Image));
            // The path names a QuickViewData property, LeftButtonImage or RightButtonImage.
            image.SetBinding(Image.SourceProperty, new Binding(imagePath));
            button.AppendChild(image);
            button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnButtonClick));
            return button;
        }

        void OnThumbnailClick(object sender, MouseButtonEventArgs e)
        {
            QuickViewData data = ((FrameworkElement)sender).DataContext as QuickViewData;
            if (data != null)
            {
                OnItemTask(data);
                RaisePerformTask(new PerformTaskEventArgs(data.Level, data.Index, TaskSource.Thumbnail));
            }
        }

        void OnButtonClick(object sender, RoutedEventArgs e)
        {
            FrameworkElement button = (FrameworkElement)sender;
            QuickViewData data = button.DataContext as QuickViewData;
            if (data != null)
            {
                OnItemTask(data);
                RaisePerformTask(new PerformTaskEventArgs(data.Level, data.Index, (TaskSource)button.Tag));
            }
        }

        void OnLabelDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TextBox label = (TextBox)sender;
            QuickViewData data = label.DataContext as QuickViewData;
            // Editing starts only for an editable item and while no other label is being edited.
            if (data == null || !data.IsImageNameEditable || IsEditMode)
            {
                return;
            }
            mEditedLabel = label;
            mEditedOldName = data.ImageName;
            label.IsReadOnly = false;
            label.SelectAll();
        }

        void OnLabelKeyDown(object sender, KeyEventArgs e)
        {
            // Keys in labels that are not being edited are left alone.
            if (sender != mEditedLabel)
            {
                return;
            }
            if (e.Key == Key.Escape)
            {
                // Escape cancels without raising a task.
                mEditedLabel.Text = mEditedOldName;
                mEditedLabel.IsReadOnly = true;
                mEditedLabel = null;
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                UpdateText();
                e.Handled = true;
            }
        }
    }

    /// <summary>
    /// The quick view of the layouts of the current drawing. InvokedExternalUI is set while a
    /// button of an item has opened another window (plot, publish), until the mouse comes back.
    /// </summary>
    internal class QuickViewLayoutsControl : QuickViewControl
    {
        public QuickViewLayoutsControl(GetListBoxData getListBoxData, int previewSize)
            : base(getListBoxData, previewSize)
        {
            // Set on each raised task: true after a button task, false after a thumbnail click or
            // rename, and only while the control is idle.
            PerformTask += (sender, e) => InvokedExternalUI = e.TaskSource == TaskSource.LeftIcon || e.TaskSource == TaskSource.RightIcon;
        }

        public bool InvokedExternalUI { get; private set; }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // The mouse coming back over the control clears the flag.
            InvokedExternalUI = false;
            base.OnMouseEnter(e);
        }
    }
}

/*
 * Code-behind for a WPF window whose DataContext is an HWTunerOptions. The constructor watches
 * four dependency properties of that object through DependencyPropertyDescriptor, plus its
 * ViewShouldClose event, and the closing handler detaches them, clears bindings and drops the
 * DataContext. When the hardware-acceleration flag changes, the effect list is rebuilt for
 * hardware or software and the scroll bar is hidden if the content fits. When the unsupported list
 * changes, each item's check box is found in its generated container's visual tree, cached, and
 * forced unchecked and disabled. On load, Win32 style bits hide the minimize and maximize buttons.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace Autodesk.AutoCAD.ViewModel.HWTuner
{
	public partial class HWTunerDialog : Window
	{
		/// <summary>
		/// Win32 index of the window style word, with the standard maximize-box and minimize-box
		/// style bits.
		/// </summary>
		private const int GWL_STYLE = -16; 
		private const int WS_MAXIMIZEBOX = 0x00010000;
		private const int WS_MINIMIZEBOX = 0x00020000;

		/// <summary>
		/// Kept as fields so the same delegate instances can be handed to RemoveValueChanged when
		/// the window closes.
		/// </summary>
		EventHandler HWAccChangedHandler;
		EventHandler HWAccAvailChangedHandler;
		EventHandler HWAccOverrideChangedHandler;
		EventHandler UnSptFeatListChangedHandler;

		public HWTunerDialog()
		{
			this.InitializeComponent();

			this.Loaded += HWTunerDialog_Loaded;
			// Sorting goes through each ListBox's item view by DisplayName ascending, leaving the
			// source collections in their own order.
			this.SupportedOptionsListBox.Items.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
			this.UnSupportedOptionsListBox.Items.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));

			// opt is used directly, so the DataContext has to be an HWTunerOptions by the time
			// InitializeComponent returns.
			var opt = this.DataContext as HWTunerOptions;

			opt.ViewShouldClose += new EventHandler(HWTunerOptions_ShouldCloseView);

			HWAccChangedHandler = new EventHandler(HWTunerOptions_HardwareAccelerationChanged);
			HWAccAvailChangedHandler = new EventHandler(HWTunerOptions_HardwareAccelerationAvailableChanged);
			HWAccOverrideChangedHandler = new EventHandler(HWTunerOptions_HardwareAccelerationOverrideChanged);
			UnSptFeatListChangedHandler = new EventHandler(HWTunerOptions_UnsupportedFeatureListChanged);


			// AddValueChanged lets the window hear changes to these dependency properties of the
			// options object; the descriptor keeps the handler until RemoveValueChanged is called.
			DependencyPropertyDescriptor descriptor1 = DependencyPropertyDescriptor.FromProperty(HWTunerOptions.HardwareAccelerationUIProperty, typeof(HWTunerOptions));
			descriptor1.AddValueChanged(opt, HWAccChangedHandler);

			DependencyPropertyDescriptor descriptor2 = DependencyPropertyDescriptor.FromProperty(HWTunerOptions.HardwareAccelerationAvailableProperty, typeof(HWTunerOptions));
			descriptor2.AddValueChanged(opt, HWAccAvailChangedHandler);

			DependencyPropertyDescriptor descriptor3 = DependencyPropertyDescriptor.FromProperty(HWTunerOptions.UnSupportedEffectsProperty, typeof(HWTunerOptions));
			descriptor3.AddValueChanged(opt, UnSptFeatListChangedHandler);

			DependencyPropertyDescriptor descriptor4 = DependencyPropertyDescriptor.FromProperty(HWTunerOptions.HardwareAccelerationOverrideProperty, typeof(HWTunerOptions));
			descriptor4.AddValueChanged(opt, HWAccOverrideChangedHandler);
			

		}

		/// <summary>
		/// The style bits are changed on Loaded, when the window already has a Win32 handle.
		/// </summary>
		void HWTunerDialog_Loaded(object sender, RoutedEventArgs e)
		{
			HideMinimizeAndMaximizeButtons(this);
		}

		void HWTunerOptions_ShouldCloseView(object sender, EventArgs e)
		{
			this.Close();
		}

		void HWTunerOptions_HardwareAccelerationChanged(object sender, EventArgs e)
		{
			var opt = this.DataContext as HWTunerOptions;
			opt.UpdateEffectList(opt.HardwareAccelerationUI ? Autodesk.AutoCAD.GraphicsSystem.EffectListType.Hardware : Autodesk.AutoCAD.GraphicsSystem.EffectListType.Software);
			// Example: viewport 400 and extent 300 give 100 > 0, so the content fits and the bar
			// is hidden; extent 500 gives -100 and Auto lets the bar appear.
			if (SV_EffectsLists.ViewportHeight - SV_EffectsLists.ExtentHeight > 0)
			{
				SV_EffectsLists.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
			}
			else
			{
				SV_EffectsLists.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
			}
	}

		void HWTunerOptions_HardwareAccelerationAvailableChanged(object sender, EventArgs e)
		{

		}

		void HWTunerOptions_HardwareAccelerationOverrideChanged(object sender, EventArgs e)
		{

		}

		void HWTunerOptions_UnsupportedFeatureListChanged(object sender, EventArgs e)
		{
			// Cached check boxes may come from containers of the previous list, so the cache is
			// emptied before the new items are looked up.
			EffectToCheckBoxDict.Clear();
			// Builds the ListBox template before containers are requested; an item with no
			// generated container yields a null check box and is skipped.
			UnSupportedOptionsListBox.ApplyTemplate();
			foreach (var effect in UnSupportedOptionsListBox.Items)
			{
				CheckBox checkBox = GetEffectCheckBox(effect as Autodesk.AutoCAD.GraphicsSystem.EffectStatus);
				if (checkBox != null)
				{
					checkBox.IsChecked = false;
					checkBox.IsEnabled = false;
				}
			}
		}

		/// <summary>
		/// Looks in EffectToCheckBoxDict first; on a miss it walks the item's container for the
		/// first CheckBox and stores the result, which is null when no container exists.
		/// </summary>
		private CheckBox GetEffectCheckBox(Autodesk.AutoCAD.GraphicsSystem.EffectStatus effect)
		{
			if (EffectToCheckBoxDict.Contains(effect))
			{
				return EffectToCheckBoxDict[effect] as CheckBox;
			}

			UIElement listItem = UnSupportedOptionsListBox.ItemContainerGenerator.ContainerFromItem(effect) as UIElement;
			CheckBox checkBox = GetFirstVisualElement<CheckBox>(listItem);

			EffectToCheckBoxDict.Add(effect, checkBox);
			return checkBox;
		}

		/// <summary>
		/// Depth-first pre-order search: each child is tested before its subtree, so the first T in
		/// visual-tree order is returned, or null if none.
		/// </summary>
		private T GetFirstVisualElement<T>(UIElement parent) where T : UIElement
		{
			if (parent == null)
				return null;

			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				UIElement child = VisualTreeHelper.GetChild(parent, i) as UIElement;
				if (child != null)
				{
					if (child is T)
						return child as T;
					else
					{
						UIElement grandChild = GetFirstVisualElement<T>(child);
						if (grandChild != null)
							return grandChild as T;
					}
				}

			}
			return null;
		}

		/// <summary>
		/// Teardown runs only when the close is not cancelled. It undoes the constructor's
		/// subscriptions, then nulls both ItemsSource values and clears bindings before dropping
		/// the DataContext, so these links to the options object are cut.
		/// </summary>
		private void OnClosing(object sender, CancelEventArgs e)
		{
			if (!e.Cancel)
			{
				var opt = this.DataContext as HWTunerOptions;
				opt.ViewShouldClose -= new EventHandler(HWTunerOptions_ShouldCloseView);

				DependencyPropertyDescriptor descriptor1 = DependencyPropertyDescriptor.FromProperty(HWTunerOptions.HardwareAccelerationUIProperty, typeof(HWTunerOptions));
				descriptor1.RemoveValueChanged(this.DataContext, HWAccChangedHandler);

				DependencyPropertyDescriptor descriptor2 = DependencyPropertyDescriptor.FromProperty(HWTunerOptions.HardwareAccelerationAvailableProperty, typeof(HWTunerOptions));
				descriptor2.RemoveValueChanged(this.DataContext, HWAccAvailChangedHandler);

				DependencyPropertyDescriptor descriptor3 = DependencyPropertyDescriptor.FromProperty(HWTunerOptions.UnSupportedEffectsProperty, typeof(HWTunerOptions));
				descriptor3.RemoveValueChanged(this.DataContext, UnSptFeatListChangedHandler);

				DependencyPropertyDescriptor descriptor4 = DependencyPropertyDescriptor.FromProperty(HWTunerOptions.HardwareAccelerationOverrideProperty, typeof(HWTunerOptions));
				descriptor4.RemoveValueChanged(this.DataContext, HWTunerOptions_HardwareAccelerationOverrideChanged);


				SupportedOptionsListBox.ItemsSource = null;
				UnSupportedOptionsListBox.ItemsSource = null;

				// LogicalChildren yields only direct logical children; bindings are cleared on
				// each one that is a DependencyObject, not on deeper descendants.
				var childEnumerator = LogicalChildren;
				while (childEnumerator.MoveNext())
				{
					if (childEnumerator.Current is DependencyObject)
					{
						BindingOperations.ClearAllBindings(childEnumerator.Current as DependencyObject);
					}
				}

				BindingOperations.ClearAllBindings(this);

				this.DataContext = null;

			}

		}

		private void TB_EffectName_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var desp = sender as TextBlock;
			if (desp != null)
			{
				// If the row's DataContext is not a DialogEffectStatus nothing is toggled, but the
				// refresh below still runs; it relies on the TextBlock sitting in a StackPanel
				// inside a DockPanel whose first child is the CheckBox.
				var dialogEffect = (desp.DataContext as DialogEffectStatus);
				if (dialogEffect != null)
				{
					dialogEffect.DisplayedEnabled = !dialogEffect.DisplayedEnabled;
				}

				// Find the checkbox beside the text and call UpdateTarget to refresh it on the UI.
				(((desp.Parent as StackPanel).Parent as DockPanel).Children[0] as CheckBox).GetBindingExpression(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty).UpdateTarget();
			}
		}

		/// <summary>
		/// Reads the current style and clears only the two box bits, keeping every other bit as it
		/// was.
		/// </summary>
		private void HideMinimizeAndMaximizeButtons(Window window)
		{
			IntPtr hwnd = new WindowInteropHelper(window).Handle;
			var currentStyle = GetWindowLong(hwnd, GWL_STYLE);

			SetWindowLong(hwnd, GWL_STYLE, (currentStyle & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX));
		}

		[DllImport("user32.dll")]
		private static extern int GetWindowLong(IntPtr hwnd, int index);

		[DllImport("user32.dll")]
		private static extern int SetWindowLong(IntPtr hwnd, int index, int value);

		/// <summary>
		/// Maps each EffectStatus item to its CheckBox, using a ResourceDictionary as a keyed
		/// object map.
		/// </summary>
		private ResourceDictionary EffectToCheckBoxDict = new ResourceDictionary();

	}
}

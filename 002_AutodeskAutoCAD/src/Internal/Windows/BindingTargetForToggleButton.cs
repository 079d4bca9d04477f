using System.Windows;

namespace Autodesk.AutoCAD.Internal.Windows
{
    /// <summary>
    /// Receives a toggle button's checked state through a binding, so a search result can show it.
    /// </summary>
    internal class BindingTargetForToggleButton : DependencyObject
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(BindingTargetForToggleButton), new PropertyMetadata(false));

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
        }
    }
}

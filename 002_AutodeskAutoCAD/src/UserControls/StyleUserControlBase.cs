/*
 * Makes Enter in a TextBox without AcceptsReturn move focus to the next element instead of
 * reaching the box; other keys go to the base handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Autodesk.AutoCAD.UserControls
{
    public class StyleUserControlBase : UserControl
    {
		protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // A Return in a box with AcceptsReturn is left unhandled, yet base.OnPreviewKeyDown is
            // still skipped.
            if (e.OriginalSource is TextBox && e.Key == Key.Return)
            {
                TextBox textBox = e.OriginalSource as TextBox;
                if (!textBox.AcceptsReturn)
                {
                    e.Handled = true;
                    textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            else
                base.OnPreviewKeyDown(e);
        }
    }
}

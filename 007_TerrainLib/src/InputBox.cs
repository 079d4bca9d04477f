/*
 * Shows a modal, fixed-size dialog with a prompt, a text box seeded with defaultResponse, and OK
 * and Cancel buttons that Enter and Escape also trigger. It returns the dialog's result together
 * with the typed text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TerrainLib
{
    public class InputBoxResult
    {
        public DialogResult ReturnCode { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// A small dialog asking for one line of text.
    /// </summary>
    public static class InputBox
    {
        public static InputBoxResult Show(string prompt, string title, string defaultResponse)
        {
            // The form is disposed when the block ends, so the text is copied into the result
            // before then.
            using (var form = new Form())
            {
                var label = new Label { Text = prompt, Left = 9, Top = 9, Width = 372, Height = 36 };
                var text = new TextBox { Text = defaultResponse, Left = 12, Top = 50, Width = 366 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 222, Top = 80, Width = 75 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 303, Top = 80, Width = 75 };
                form.Text = title;
                form.ClientSize = new Size(390, 112);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.Controls.AddRange(new Control[] { label, text, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                var result = new InputBoxResult { ReturnCode = form.ShowDialog() };
                // Any result other than OK, including closing from the title bar, gives an empty
                // Text.
                result.Text = result.ReturnCode == DialogResult.OK ? text.Text : "";
                return result;
            }
        }
    }
}

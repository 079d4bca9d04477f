using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TerrainLibExample
{
    /// <summary>
    /// Answers the library's message boxes as a user would, so that no job waits for a click: each
    /// box is printed and closed with OK (or, where there is none, Cancel, Abort or No, which never
    /// asks the job to retry).
    /// </summary>
    internal static class MessageBoxes
    {
        static readonly string[] Buttons = { "OK", "Cancel", "Abort", "No" };
        static Timer timer;

        public static void AnswerAll()
        {
            timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (box == null)
                    return;
                Button button = Buttons.Select(text => box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == text)).FirstOrDefault(b => b != null);
                Console.WriteLine("[" + box.Text + "] " + Message(box) + " -> " + (button == null ? "closed" : button.Text.Replace("&", "")));
                if (button != null)
                    button.PerformClick();
                else
                    box.Close();
            };
            timer.Start();
        }

        /// <summary>The text of the box: a label on it, or the text that the message box form keeps.</summary>
        static string Message(Form box)
        {
            Label label = box.Controls.OfType<Label>().FirstOrDefault();
            if (label != null)
                return label.Text;
            FieldInfo field = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return field == null ? "" : Convert.ToString(field.GetValue(box)).Replace(Environment.NewLine, " ");
        }
    }
}

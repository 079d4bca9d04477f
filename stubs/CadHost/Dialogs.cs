// Stand-in for the CAD host: the console user's hand on the real dialogs that commands open. A modal
// dialog (message box, input box) prints its text and takes the next input line as the user's
// answer: the text of the button to click, or for an input box the text to type before OK.
// An empty line clicks the default button; "cancel" or the end of input clicks Cancel (or No).
// A window that a command shows modeless is answered the same way before the next command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace CadHost
{
    public static partial class Host
    {
        /// <summary>Each thread that runs commands (a command that CommandAsync drives has its own) answers its own dialogs.</summary>
        [ThreadStatic]
        static Timer dialogTimer;
        static readonly HashSet<Form> answered = new HashSet<Form>();

        /// <summary>Starts (or stops) answering the modal dialogs opened on this thread from the input lines.</summary>
        public static void AnswerDialogs(bool on)
        {
            if (dialogTimer != null)
            {
                dialogTimer.Stop();
                dialogTimer.Dispose();
                dialogTimer = null;
            }
            answered.Clear();
            if (!on)
                return;
            dialogTimer = new Timer { Interval = 20 };
            dialogTimer.Tick += (s, e) => AnswerTopDialog();
            dialogTimer.Start();
        }

        static void AnswerTopDialog()
        {
            Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
            if (box != null)
                AnswerDialog(box);
        }

        /// <summary>
        /// Answers the windows that commands left open modeless, as a modal dialog is answered, so
        /// that they get their input lines before the command line waits for the next command.
        /// </summary>
        static void AnswerModeless()
        {
            if (dialogTimer == null)
                return;
            foreach (Form window in Application.OpenForms.Cast<Form>().Where(f => !f.Modal && f.Visible).ToList())
                while (window.Visible && !answered.Contains(window))
                    AnswerDialog(window);
        }

        static void AnswerDialog(Form box)
        {
            answered.Add(box);
            if (AnswerFields(box) || AnswerList(box))
                return;
            var buttons = All<Button>(box).Where(b => b.Visible).ToList();
            TextBox field = All<TextBox>(box).FirstOrDefault(t => t.Visible && !t.ReadOnly);
            PrintGrids(box);
            string prompt = "[" + box.Text + "] " + DialogText(box) + (field != null ? " <" + field.Text + ">" : "")
                + " (" + string.Join("/", buttons.Select(b => b.Text.Replace("&", ""))) + "): ";
            string line = AskUser(prompt);
            Button click;
            if (line == null)
                click = Named(buttons, "Cancel") ?? Named(buttons, "No") ?? Named(buttons, "OK");
            else if (field != null)
            {
                if (line.Length > 0)
                    field.Text = line;
                click = Named(buttons, "OK") ?? (box.AcceptButton as Button);
            }
            else
                click = line.Length == 0 ? (box.AcceptButton as Button ?? buttons.FirstOrDefault()) : Named(buttons, line);
            if (click == null)
            {
                if (!SetCell(box, line))
                    Console.WriteLine("No button \"" + line + "\".");
                answered.Remove(box);
                return;
            }
            click.PerformClick();
        }

        static Button Named(List<Button> buttons, string text)
        {
            return buttons.FirstOrDefault(b => string.Equals(b.Text.Replace("&", ""), text, StringComparison.OrdinalIgnoreCase));
        }

        static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T)
                    yield return (T)c;
                foreach (var inner in All<T>(c))
                    yield return inner;
            }
        }

        /// <summary>The message of the dialog: its labels, or the text that the message box form keeps.</summary>
        static string DialogText(Form box)
        {
            string labels = string.Join(" ", All<Label>(box).Select(l => l.Text));
            if (labels.Length > 0)
                return labels.Replace("\r", "").Replace("\n", " ");
            FieldInfo field = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return field == null ? "" : Convert.ToString(field.GetValue(box)).Replace("\r", "").Replace("\n", " ");
        }
    }
}

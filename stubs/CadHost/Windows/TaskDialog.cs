// Stand-in for the CAD host: its task dialog, shown on the console. The message is printed and,
// when there is a choice, the answer is read from the host's input (a button's text or number;
// an empty line or the end of input takes the default button).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Windows
{
    public partial class TaskDialogButton
    {
        public TaskDialogButton(int id, string text)
        {
            Id = id;
            Text = text;
        }

        public int Id { get; private set; }
        public string Text { get; private set; }
    }

    public partial class TaskDialog
    {
        public TaskDialog()
        {
            Buttons = new List<TaskDialogButton>();
        }

        public string WindowTitle { get; set; }
        public string MainInstruction { get; set; }
        public string ContentText { get; set; }
        public List<TaskDialogButton> Buttons { get; private set; }
        public int DefaultButton { get; set; }

        /// <summary>Shows the dialog and returns the chosen button's id.</summary>
        public int Show()
        {
            Console.WriteLine();
            Console.WriteLine("[" + WindowTitle + "] " + MainInstruction);
            if (!string.IsNullOrEmpty(ContentText))
                Console.WriteLine(ContentText);
            if (Buttons.Count < 2)
                return Buttons.Count == 1 ? Buttons[0].Id : DefaultButton;
            var fallback = Buttons.FirstOrDefault(b => b.Id == DefaultButton) ?? Buttons[0];
            string prompt = string.Join("/", Buttons.Select((b, i) => (i + 1) + " " + b.Text)) + " <" + fallback.Text + ">: ";
            while (true)
            {
                string answer = CadHost.Host.AskUser(prompt);
                if (string.IsNullOrEmpty(answer))
                    return fallback.Id;
                int number;
                if (int.TryParse(answer, out number) && number >= 1 && number <= Buttons.Count)
                    return Buttons[number - 1].Id;
                var chosen = Buttons.FirstOrDefault(b => b.Text.StartsWith(answer, StringComparison.OrdinalIgnoreCase));
                if (chosen != null)
                    return chosen.Id;
            }
        }
    }
}

// Stand-in for the CAD host: the console user's hand on a dialog that offers a list to choose
// from (and no text field). The next input line is the item to choose (Enter keeps the one
// shown), then OK is clicked; "cancel" or the end of input clicks Cancel.
using System;
using System.Linq;
using System.Windows.Forms;

namespace CadHost
{
    public static partial class Host
    {
        /// <summary>Answers a dialog whose one field is a list; false for any other dialog.</summary>
        static bool AnswerList(Form box)
        {
            ListBox list = All<ListBox>(box).FirstOrDefault(l => l.Visible && !(l is CheckedListBox) && l.Items.Count > 0);
            if (list == null || All<TextBox>(box).Any(t => t.Visible && !t.ReadOnly))
                return false;
            var buttons = All<Button>(box).Where(b => b.Visible).ToList();
            var items = list.Items.Cast<object>().ToList();
            string line = AskUser("[" + box.Text + "] " + string.Join("/", items) + " <" + list.SelectedItem + ">: ");
            object chosen = line == null ? null : items.FirstOrDefault(i => string.Equals(Convert.ToString(i), line, StringComparison.OrdinalIgnoreCase));
            if (chosen != null)
                list.SelectedItem = chosen;
            (line == null ? Named(buttons, "Cancel") : Named(buttons, "OK") ?? box.AcceptButton as Button).PerformClick();
            return true;
        }
    }
}

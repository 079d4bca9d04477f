// Stand-in for the CAD host: the console user's hand on dialogs with a file name box or with
// several text fields. A file dialog takes the next input line as the file name (Enter keeps the
// name shown); a dialog with several fields takes one line for each field, top to bottom (Enter
// keeps its text), then clicks OK. "cancel" or the end of input clicks Cancel.
using System.Linq;
using System.Windows.Forms;

namespace CadHost
{
    public static partial class Host
    {
        /// <summary>Answers a file dialog or a dialog of several fields; false for any other dialog.</summary>
        static bool AnswerFields(Form box)
        {
            var buttons = All<Button>(box).Where(b => b.Visible).ToList();
            ComboBox name = All<ComboBox>(box).FirstOrDefault(c => c.Visible && c.DropDownStyle != ComboBoxStyle.DropDownList);
            Button confirm = Named(buttons, "Open") ?? Named(buttons, "Save");
            var fields = All<TextBox>(box).Where(t => t.Visible && !t.ReadOnly).ToList();
            if (name != null && confirm != null)
            {
                string line = AskUser("[" + box.Text + "] File name <" + name.Text + ">: ");
                if (line != null && line.Length > 0)
                    name.Text = line;
                (line == null ? Named(buttons, "Cancel") : confirm).PerformClick();
                return true;
            }
            if (fields.Count < 2)
                return false;
            foreach (var field in fields)
            {
                int at = field.Parent.Controls.IndexOf(field);
                var label = at > 0 ? field.Parent.Controls[at - 1] as Label : null;
                string line = AskUser("[" + box.Text + "] " + (label == null ? "" : label.Text.Replace("&&", "&")) + " <" + field.Text + ">: ");
                if (line == null)
                {
                    Named(buttons, "Cancel").PerformClick();
                    return true;
                }
                if (line.Length > 0)
                    field.Text = line;
            }
            (Named(buttons, "OK") ?? box.AcceptButton as Button).PerformClick();
            return true;
        }
    }
}

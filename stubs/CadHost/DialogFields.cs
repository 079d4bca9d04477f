// Stand-in for the CAD host: the console user's hand on dialogs with a file name box or with
// several text fields. A file dialog takes the next input line as the file name (Enter keeps the
// name shown); a dialog with several fields takes one line for each field, top to bottom (Enter
// keeps its text), then clicks OK. "cancel" or the end of input clicks Cancel. A dialog's grids are
// printed before its buttons are asked for; a line "row column=value" at that prompt sets that cell
// (rows counted from 1, the column by its header) and the buttons are asked for again.
using System;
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

        /// <summary>Prints each grid of the dialog: its column headers, then its rows numbered from 1.</summary>
        static void PrintGrids(Form box)
        {
            foreach (var grid in All<DataGridView>(box).Where(g => g.Visible))
            {
                var columns = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).ToList();
                Console.WriteLine("  row: " + string.Join(" | ", columns.Select(c => c.HeaderText)));
                foreach (DataGridViewRow row in grid.Rows)
                    if (!row.IsNewRow)
                        Console.WriteLine("  " + (row.Index + 1) + ": " + string.Join(" | ", columns.Select(c => row.Cells[c.Index].FormattedValue)));
            }
        }

        /// <summary>Sets the grid cell that a line "row column=value" names; false for any other line.</summary>
        static bool SetCell(Form box, string line)
        {
            int row, equals = line == null ? -1 : line.IndexOf('='), space = line == null ? -1 : line.IndexOf(' ');
            if (space < 0 || equals < space || !int.TryParse(line.Substring(0, space), out row))
                return false;
            string header = line.Substring(space + 1, equals - space - 1).Trim();
            foreach (var grid in All<DataGridView>(box).Where(g => g.Visible && row >= 1))
            {
                var column = grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Visible && string.Equals(c.HeaderText, header, StringComparison.OrdinalIgnoreCase));
                // A bound grid's cell is set in its data (the row after the last one is added), as
                // typing into the grid does; the grid's own pending new row is not one of them.
                var view = (grid.DataSource as BindingSource)?.List as System.Data.DataView;
                var rows = view == null ? null : view.Cast<System.Data.DataRowView>().Where(r => !r.IsNew).ToList();
                if (column == null || row > (view != null ? rows.Count + 1 : grid.Rows.Count))
                    continue;
                string value = line.Substring(equals + 1);
                if (view == null)
                    grid.Rows[row - 1].Cells[column.Index].Value = value;
                else if (row <= rows.Count)
                    rows[row - 1].Row[column.DataPropertyName] = value;
                else
                {
                    System.Data.DataRow added = view.Table.NewRow();
                    added[column.DataPropertyName] = value;
                    view.Table.Rows.Add(added);
                }
                return true;
            }
            return false;
        }
    }
}

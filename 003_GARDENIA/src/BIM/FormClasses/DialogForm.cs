using System;
using System.Windows.Forms;

namespace GARDENIA.BIM
{
    /// <summary>
    /// The plain frame of the small dialogs: labelled fields one under the other and OK/Cancel.
    /// OK closes with DialogResult.OK once Accept has read the fields (a modeless one closes too).
    /// </summary>
    public class DialogForm : Form
    {
        readonly TableLayoutPanel fields = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill };

        protected DialogForm(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var ok = new Button { Text = "OK" };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) =>
            {
                try
                {
                    Accept();
                    DialogResult = DialogResult.OK;
                    if (!Modal)
                        Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            };
            cancel.Click += (s, e) =>
            {
                if (!Modal)
                    Close();
            };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Bottom };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(fields);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Adds a field with its label; a null label lets the control span the row.</summary>
        protected T AddField<T>(string label, T control) where T : Control
        {
            if (label == null)
            {
                fields.Controls.Add(control);
                fields.SetColumnSpan(control, 2);
            }
            else
            {
                fields.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
                fields.Controls.Add(control);
            }
            return control;
        }

        protected TextBox AddText(string label, string value)
        {
            return AddField(label, new TextBox { Text = value, Width = 240 });
        }

        /// <summary>A grid on one table of the settings, for editing its rows.</summary>
        protected DataGridView AddGrid(System.Data.DataTable table)
        {
            return AddField(null, new DataGridView { DataSource = table, Width = 640, Height = 240 });
        }

        /// <summary>Reads the fields when OK is pressed; an exception keeps the dialog open.</summary>
        protected virtual void Accept()
        {
        }

        /// <summary>Commits the edited settings and writes them to the settings file.</summary>
        protected static void SaveSettings()
        {
            MenuCommands.xmlDataSet.AcceptChanges();
            MenuCommands.xmlDataSet.WriteXml(Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml");
        }
    }
}

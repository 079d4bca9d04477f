using System;
using System.Drawing;
using System.Windows.Forms;

namespace CS
{
    /// <summary>
    /// The welcome screen: the program's name and an OK button.
    /// </summary>
    public class Welcome : Form
    {
        public Welcome()
        {
            Label lblName = new Label();
            Button btnOk = new Button();
            lblName.Text = frmCrossSec.AppName;
            lblName.Font = new Font("Tahoma", 14F, FontStyle.Bold);
            lblName.TextAlign = ContentAlignment.MiddleCenter;
            lblName.Dock = DockStyle.Top;
            lblName.Height = 80;
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(112, 90);
            Controls.Add(lblName);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
            ClientSize = new Size(300, 125);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Welcome";
        }
    }
}

/*
 * Builds a modal picker that shows 256 colour-index swatches in a 16-by-16 grid, a label for the
 * current choice, and OK and Cancel buttons. Two ACIColorIndex fields hold the state. A swatch
 * click replaces only the pending choice and redraws the label. OK copies that choice into the
 * committed value, which the public R, G, B, Color and index properties read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ColorIndex
{
    /// <summary>
    /// Colour index picker: shows the 256 entries of ACIColorIndex as swatches. A click picks an
    /// index; OK keeps it, Cancel keeps the index the dialog was opened with.
    /// </summary>
    public class ACIDialogBox : Form
    {
        private ACIColorIndex _aci;
        private ACIColorIndex _picked;
        private Label lblPicked;
        private Button btnOK;
        private Button btnCancel;

        public ACIDialogBox() : this(new ACIColorIndex())
        {
        }

        public ACIDialogBox(byte aciColorIndex) : this(new ACIColorIndex(aciColorIndex))
        {
        }

        private ACIDialogBox(ACIColorIndex aci)
        {
            _aci = aci;
            // Starting both fields equal lets the label show the opening index before any click.
            _picked = aci;
            InitializeComponent();
            ShowPicked();
        }

        public Color Color { get { return Color.FromArgb(R, G, B); } }
        public byte R { get { return _aci.RGB[0]; } }
        public byte G { get { return _aci.RGB[1]; } }
        public byte B { get { return _aci.RGB[2]; } }
        public byte ACIColorIndex { get { return _aci.ColorIndex; } }

        private void InitializeComponent()
        {
            const int size = 18;
            SuspendLayout();
            for (int i = 0; i <= 255; i++)
            {
                byte[] rgb = new ColorIndex.ACIColorIndex((byte)i).RGB;
                Button btnSwatch = new Button();
                btnSwatch.Name = "btnACI" + i.ToString();
                btnSwatch.Tag = (byte)i;
                btnSwatch.FlatStyle = FlatStyle.Flat;
                btnSwatch.BackColor = Color.FromArgb(rgb[0], rgb[1], rgb[2]);
                btnSwatch.SetBounds(8 + (i % 16) * size, 8 + (i / 16) * size, size, size);
                btnSwatch.Click += new EventHandler(Swatch_Click);
                Controls.Add(btnSwatch);
            }

            lblPicked = new Label();
            lblPicked.Name = "lblPicked";
            lblPicked.BorderStyle = BorderStyle.FixedSingle;
            lblPicked.SetBounds(8, 16 + 16 * size, 16 * size, 24);
            lblPicked.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(lblPicked);

            btnOK = new Button();
            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(8 + 16 * size - 160, 48 + 16 * size, 75, 23);
            btnOK.Click += new EventHandler(btnOK_Click);
            Controls.Add(btnOK);

            btnCancel = new Button();
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(8 + 16 * size - 75, 48 + 16 * size, 75, 23);
            Controls.Add(btnCancel);

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(16 + 16 * size, 80 + 16 * size);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Select Color";
            ResumeLayout(false);
        }

        private void Swatch_Click(object sender, EventArgs e)
        {
            // Tag holds the byte index stored when the swatch was created.
            _picked = new ColorIndex.ACIColorIndex((byte)((Button)sender).Tag);
            ShowPicked();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            _aci = _picked;
        }

        private void ShowPicked()
        {
            byte[] rgb = _picked.RGB;
            lblPicked.BackColor = Color.FromArgb(rgb[0], rgb[1], rgb[2]);
            // Text turns black when the channel sum exceeds 382, about half of 765; for example,
            // (200,200,0) sums to 400.
            lblPicked.ForeColor = (rgb[0] + rgb[1] + rgb[2] > 382) ? Color.Black : Color.White;
            lblPicked.Text = "Index " + _picked.ColorIndex.ToString() + "  (" + rgb[0].ToString() + "," + rgb[1].ToString() + "," + rgb[2].ToString() + ")";
        }
    }
}

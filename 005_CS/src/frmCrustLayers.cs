/*
 * Builds a dialog in code whose grid is bound straight to the CrustLayer table of the shared
 * frmCrossSec.dsCSData, so each cell edit goes into that table as it is made. Load binds the grid
 * and relabels its columns. OK only closes the form with DialogResult.OK and leaves the edits in
 * the table. Cancel, or Escape through CancelButton, first calls RejectChanges, which rolls the
 * table back to its last accepted state rather than to how it stood when the dialog opened.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CS
{
    /// <summary>
    /// Edits the project's pavement/crust layers, one row per layer from the top down. Cancel
    /// drops the edits.
    /// </summary>
    public class frmCrustLayers : Form
    {
        private DataGridView dgvCrustLayers;
        private Button btnOK;
        private Button btnCancel;

        public frmCrustLayers()
        {
            dgvCrustLayers = new DataGridView();
            btnOK = new Button();
            btnCancel = new Button();
            ClientSize = new Size(484, 244);
            dgvCrustLayers.Location = new Point(6, 6);
            dgvCrustLayers.Size = new Size(472, 200);
            dgvCrustLayers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvCrustLayers.DataError += dgvCrustLayers_DataError;
            btnOK.Text = "OK";
            btnOK.Location = new Point(322, 214);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnCancel.Text = "Cancel";
            btnCancel.Location = new Point(403, 214);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Click += btnCancel_Click;
            Controls.Add(dgvCrustLayers);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Pavement/Crust Layers";
            Load += frmCrustLayers_Load;
        }

        private void frmCrustLayers_Load(object sender, EventArgs e)
        {
            // The grid generates its columns from the table when DataSource is set, so headers can
            // only be renamed after this line. Each name looked up below must be a column of
            // CrustLayer.
            dgvCrustLayers.DataSource = frmCrossSec.dsCSData.CrustLayer;
            dgvCrustLayers.Columns["OptionID"].HeaderText = "Option (1-4)";
            dgvCrustLayers.Columns["Thk"].HeaderText = "Thickness";
            dgvCrustLayers.Columns["SOff"].HeaderText = "Start Offset";
            dgvCrustLayers.Columns["EOff"].HeaderText = "End Offset";
            dgvCrustLayers.Columns["SS"].HeaderText = "Start Slope";
            dgvCrustLayers.Columns["ES"].HeaderText = "End Slope";
        }

        /// <summary>
        /// Handling this event, even with an empty body, stops the grid from showing its own error
        /// dialog when a cell refuses a typed value.
        /// </summary>
        private void dgvCrustLayers_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // This runs before the form closes with Cancel, so the table is already reverted when
            // the caller reads the result.
            frmCrossSec.dsCSData.CrustLayer.RejectChanges();
        }
    }
}

/*
 * Shows a read-only grid of Coords rows for the group picked in a drop-down bound to CoordsGroup.
 * The constructor's index preselects a group on Load. Changing the selection runs the handler that
 * filters and sorts the Coords default view by the group's Type and formats the grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CS
{
    public class FrmInputData : Form
    {
        private System.Windows.Forms.ComboBox cBoxInputData;
        private System.Windows.Forms.DataGridView dGVInputData;
        private System.Windows.Forms.Button btnOkay;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Group index to preselect on Load.
        /// </summary>
        int selectedindex = 0;

        public FrmInputData(int IndexNo)
        {
            InitializeComponent();

            selectedindex = IndexNo;
        }

        private void FrmInputData_Load(object sender, EventArgs e)
        {
            // The combo lists CoordsGroup rows by GroupName, with Type as the value used to filter
            // Coords.
            cBoxInputData.DataSource = frmCrossSec.dsCSData.CoordsGroup;
            cBoxInputData.ValueMember = frmCrossSec.dsCSData.CoordsGroup.TypeColumn.ColumnName;
            cBoxInputData.DisplayMember = frmCrossSec.dsCSData.CoordsGroup.GroupNameColumn.ColumnName;
            // Setting SelectedIndex fires the selection handler that fills the grid; an index
            // beyond the list throws, and the catch ignores it.
            try
            {
                if (frmCrossSec.dsCSData.CoordsGroup.Rows.Count > 0)
                    cBoxInputData.SelectedIndex = selectedindex;
            }
            catch
            {
            }
        }

        private void cBoxInputData_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // DefaultView is the table's shared view, so this filter and sort stay on the
                // Coords table for any other control bound to that view.
                DataView dv = frmCrossSec.dsCSData.Coords.DefaultView;
                // Single quotes are doubled so a Type value containing one still forms a valid
                // filter literal.
                dv.RowFilter = "Type='" + Convert.ToString(cBoxInputData.SelectedValue).Replace("'", "''") + "'";
                dv.Sort = "Ch_ID Asc";

                dGVInputData.DataSource = dv;
                // Columns are addressed by position, so this relies on the Coords column order:
                // the first is shown as Chainage and the next two are formatted to two decimals.
                dGVInputData.Columns[0].HeaderText = "Chainage";
                dGVInputData.Columns[0].Width = 90;
                dGVInputData.Columns[1].Width = 90;
                dGVInputData.Columns[2].Width = 90;
                dGVInputData.Columns[1].DefaultCellStyle.Format = "#0.00";
                dGVInputData.Columns[2].DefaultCellStyle.Format = "#0.00";
                dGVInputData.Columns["Type"].Visible = false;
                dGVInputData.ReadOnly = true;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Done only closes the form; since it is also the CancelButton, Escape closes the form as
        /// well.
        /// </summary>
        private void btnOkay_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmInputData));
            this.cBoxInputData = new System.Windows.Forms.ComboBox();
            this.dGVInputData = new System.Windows.Forms.DataGridView();
            this.btnOkay = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dGVInputData)).BeginInit();
            this.SuspendLayout();
            // 
            // cBoxInputData
            // 
            this.cBoxInputData.Dock = System.Windows.Forms.DockStyle.Top;
            this.cBoxInputData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxInputData.FormattingEnabled = true;
            this.cBoxInputData.Location = new System.Drawing.Point(0, 0);
            this.cBoxInputData.Name = "cBoxInputData";
            this.cBoxInputData.Size = new System.Drawing.Size(284, 21);
            this.cBoxInputData.TabIndex = 1;
            this.cBoxInputData.SelectedIndexChanged += new System.EventHandler(this.cBoxInputData_SelectedIndexChanged);
            // 
            // dGVInputData
            // 
            this.dGVInputData.AllowUserToAddRows = false;
            this.dGVInputData.AllowUserToDeleteRows = false;
            this.dGVInputData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dGVInputData.Dock = System.Windows.Forms.DockStyle.Top;
            this.dGVInputData.Location = new System.Drawing.Point(0, 21);
            this.dGVInputData.Name = "dGVInputData";
            this.dGVInputData.ReadOnly = true;
            this.dGVInputData.RowHeadersVisible = false;
            this.dGVInputData.Size = new System.Drawing.Size(284, 412);
            this.dGVInputData.TabIndex = 2;
            // 
            // btnOkay
            // 
            this.btnOkay.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnOkay.Location = new System.Drawing.Point(213, 439);
            this.btnOkay.Name = "btnOkay";
            this.btnOkay.Size = new System.Drawing.Size(75, 23);
            this.btnOkay.TabIndex = 3;
            this.btnOkay.Text = "Done";
            this.btnOkay.UseVisualStyleBackColor = true;
            this.btnOkay.Click += new System.EventHandler(this.btnOkay_Click);
            // 
            // FrmInputData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOkay;
            this.ClientSize = new System.Drawing.Size(284, 462);
            this.Controls.Add(this.btnOkay);
            this.Controls.Add(this.dGVInputData);
            this.Controls.Add(this.cBoxInputData);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(300, 500);
            this.MinimumSize = new System.Drawing.Size(300, 500);
            this.Name = "FrmInputData";
            this.Text = "Input Data";
            this.Load += new System.EventHandler(this.FrmInputData_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dGVInputData)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

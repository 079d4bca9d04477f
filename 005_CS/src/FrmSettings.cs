/*
 * Edits cross-section drawing settings that live in frmCrossSec's shared datasets and static
 * fields, across three tabs: output colors and display flags, slope definitions per soil type, and
 * shoulder drain rows. Load binds the soil type list and both grids to frmCrossSec.dsSlopeData and
 * dsCSData, which replaces the designer's local dataset instances, and paints each color box from
 * its stored ACI index. The slope grid shows one soil type and one of fill or cut at a time,
 * through a RowFilter on the SplSlopeDef default view driven by the combo box and the isFill
 * field. Percent input goes through key filters, then CellParsing or the DataError fallback, then
 * CellEndEdit, and each of these turns text such as "25%" into the fraction 0.25 before it is
 * stored. OK commits the Project and ShoulderDrain tables and calls frmCrossSec.SaveAppData, while
 * color choices and the datum scale flag reach frmCrossSec as soon as they are made.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TerrainLib;

namespace CS
{
    public class FrmSettings : Form
    {
        /// <summary>
        /// Default view of the shared SplSlopeDef table; the grid's binding source is bound to that
        /// table, so this view's RowFilter decides which rows the slope grid shows.
        /// </summary>
        private DataView dvSlope;
        private TabControl tabCtrlSettings;
        private TabPage tbDXFOutput;
        private TextBox txtBorderColor;
        private Label label5;
        private TextBox txtLabelsColor;
        private Label label4;
        private TextBox txtPLColor;
        private Label label2;
        private TextBox txtFLColor;
        private Label label1;
        private TextBox txtGLColor;
        private Label label3;
        private Button btOkay;
        private TextBox txtSGAreaColor;
        private Label label6;
        private TextBox txtFillAreaColor;
        private Label label7;
        private TextBox txtCutAreaColor;
        private Label label8;
        private CheckBox chkBxShowAreas;
        private TextBox txtBKAreaColor;
        private Label label9;
        private BindingSource projectBindingSource;
        private TabPage tbSlopDef;
        private Button btnRenameSlopeDef;
        private Button btnAddSlopeDef;
        private TabPage tbShoulderDrain;
        private Panel pnlSlopeDef;
        private Label lblSlopeDef;
        private DataGridView dgvSlopeDef;
        private ComboBox ddlSlopeType;
        private Button btnCut;
        private Button btnFill;
        /// <summary>
        /// Designer-only dataset instance; Load points the shoulder drain binding source at
        /// frmCrossSec.dsCSData instead, so edits go to the shared data.
        /// </summary>
        private CSData cSData;
        private DataGridView dgvShoulderDrain;
        private BindingSource shoulderDrainBindingSource;
        private CheckBox chkShowDatumScale;
        private GroupBox gbColors;
        private BindingSource splSlopeDefBindingSource;
        /// <summary>
        /// Designer-only dataset instance; Load rebinds the slope grid to frmCrossSec.dsSlopeData,
        /// so nothing typed into the grid is stored here.
        /// </summary>
        private SpecialSlope specialSlope;
        private DataGridViewTextBoxColumn soilTypeIDDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn dFDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn dTDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn slopeDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn xDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn followToDataGridViewCheckBoxColumn;
        private DataGridViewCheckBoxColumn isFillDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn lengthDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn slopeDataGridViewTextBoxColumn1;
        private bool rowAdded = false;
        /// <summary>
        /// Current slope mode: "1" for fill, "0" for cut. It is pasted as text into the RowFilter
        /// and used to stamp new rows, so it must stay exactly "1" or "0".
        /// </summary>
        private string isFill = "1";
        private IContainer components = null;

        public FrmSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Option picks the starting tab: "dxf", "slope" or "ditch". Any other value, including
        /// null, leaves the designer's first tab selected.
        /// </summary>
        public FrmSettings(string Option)
        {
            InitializeComponent();

            switch (Option)
            {
                case "dxf":
                    tabCtrlSettings.SelectedTab = this.tbDXFOutput;
                    break;
                case "slope":
                    tabCtrlSettings.SelectedTab = this.tbSlopDef;
                    break;
                case "ditch":
                    tabCtrlSettings.SelectedTab = this.tbShoulderDrain;
                    break;
            }
        }

        /// <summary>
        /// Binding happens here, not in the designer, because the data belongs to frmCrossSec.
        /// Failures in the binding block and in the color block are logged separately, so a bad
        /// color index does not undo the grid setup.
        /// </summary>
        private void FrmSettings_Load(object sender, EventArgs e)
        {
            try
            {
                // Filtering this view filters the grid, because a binding source bound to a
                // DataTable lists that table's DefaultView.
                dvSlope = frmCrossSec.dsSlopeData.SplSlopeDef.DefaultView;
                ddlSlopeType.DataSource = frmCrossSec.dsSlopeData.SplSlope;
                ddlSlopeType.DisplayMember = "SoilType";
                ddlSlopeType.ValueMember = "SoilTypeID";
                // Starts in fill mode, matching the isFill default and btnFill's highlighted look.
                // With soil type ID 3 the filter reads "SoilTypeID=3 and isFill=1".
                if (ddlSlopeType.SelectedItem != null)
                    dvSlope.RowFilter = "SoilTypeID=" + ((SpecialSlope.SplSlopeRow)((System.Data.DataRowView)(ddlSlopeType.SelectedItem)).Row).SoilTypeID.ToString() + " and isFill=1";

                splSlopeDefBindingSource.DataSource = frmCrossSec.dsSlopeData.SplSlopeDef;
                shoulderDrainBindingSource.DataSource = frmCrossSec.dsCSData.ShoulderDrain;

                // Column indices follow the designer order: 0 SoilTypeID, 1 DF, 2 DT, 3 Slope, 4
                // X, 5 FollowTo, 6 isFill. ID and isFill are hidden because RowLeave fills them
                // in. "#0.00%" shows a stored 0.5 as "50.00%".
                if (dgvSlopeDef.Columns.Count > 0)
                {
                    dgvSlopeDef.Columns[0].Visible = false;
                    dgvSlopeDef.Columns[6].Visible = false;
                    dgvSlopeDef.Columns[1].HeaderText = "From";
                    dgvSlopeDef.Columns[1].Width = 60;
                    dgvSlopeDef.Columns[2].HeaderText = "To";
                    dgvSlopeDef.Columns[2].Width = 60;
                    dgvSlopeDef.Columns[3].HeaderText = "Slope(V/H)";
                    dgvSlopeDef.Columns[3].DefaultCellStyle.Format = "#0.00%";
                    dgvSlopeDef.Columns[3].Width = 60;
                    dgvSlopeDef.Columns[4].HeaderText = "Offset";
                    dgvSlopeDef.Columns[4].Width = 60;
                    dgvSlopeDef.Columns[5].HeaderText = "Slope Fixed";
                    dgvSlopeDef.Columns[5].Width = 70;
                }

                // Column 2 is Slope. The percent format is set only when the table already has
                // rows.
                if (dgvShoulderDrain.Rows.Count > 0)
                {
                    dgvShoulderDrain.Columns[2].DefaultCellStyle.Format = "#0.00%";
                }

                // Project info is kept in the row with PID 1. When that row is missing, a row with
                // fixed values is added, and the checkbox keeps its designer default of checked.
                CSData.dtPrjInfoRow drPIRow = frmCrossSec.dsCSData.dtPrjInfo.FindByPID(1);
                if (drPIRow != null)
                    chkBxShowAreas.Checked = drPIRow.ShowArea;
                else
                    frmCrossSec.dsCSData.dtPrjInfo.AdddtPrjInfoRow(1, true, 1, "");
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }

            int[] ACIColor = new int[3];
            ColorIndex.ACIDialogBox acidb;
            try
            {
                // Each color box shows the color that the dialog class derives from the stored ACI
                // index. The index is cast to byte, so only values 0 to 255 map as stored.
                acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.GLACI);
                acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.GLACI);
                txtGLColor.BackColor = acidb.Color;
                acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.FLACI);
                txtFLColor.BackColor = acidb.Color;
                acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.PLACI);
                txtPLColor.BackColor = acidb.Color;
                acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.TXACI);
                txtLabelsColor.BackColor = acidb.Color;
                acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.BDACI);
                txtBorderColor.BackColor = acidb.Color;
                acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.CAACI);
                txtCutAreaColor.BackColor = acidb.Color;
                acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.FAACI);
                txtFillAreaColor.BackColor = acidb.Color;
                acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.SGACI);
                txtSGAreaColor.BackColor = acidb.Color;
                acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.BKACI);
                txtBKAreaColor.BackColor = acidb.Color;
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }

        /// <summary>
        /// Shared click handler for all nine color boxes. The sender's Name picks which drProj
        /// index the dialog opens with. On OK the same name picks the field that receives the new
        /// index.
        /// </summary>
        private void ColorChange_OnClick(object sender, EventArgs e)
        {
            TextBox txtIsender = (TextBox)sender;
            ColorIndex.ACIDialogBox acidb = new ColorIndex.ACIDialogBox();

            switch (txtIsender.Name)
            {
                case "txtGLColor":
                    acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.GLACI);
                    break;
                case "txtFLColor":
                    acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.FLACI);
                    break;
                case "txtPLColor":
                    acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.PLACI);
                    break;
                case "txtLabelsColor":
                    acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.TXACI);
                    break;
                case "txtBorderColor":
                    acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.BDACI);
                    break;
                case "txtCutAreaColor":
                    acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.CAACI);
                    break;
                case "txtFillAreaColor":
                    acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.FAACI);
                    break;
                case "txtSGAreaColor":
                    acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.SGACI);
                    break;
                case "txtBKAreaColor":
                    acidb = new ColorIndex.ACIDialogBox((byte)frmCrossSec.drProj.BKACI);
                    break;
            }

            // Cancel leaves both the box and the stored index unchanged.
            if (acidb.ShowDialog(this) == DialogResult.OK)
            {
                // Each chosen index is written to drProj and to the matching frmCrossSec field at
                // once, so it takes effect before OK is pressed.
                txtIsender.BackColor = System.Drawing.Color.FromArgb(acidb.R, acidb.G, acidb.B);
                switch (txtIsender.Name)
                {
                    case "txtGLColor":
                        frmCrossSec.drProj.GLACI = acidb.ACIColorIndex;
                        frmCrossSec.GLACIColor = frmCrossSec.drProj.GLACI;
                        break;
                    case "txtFLColor":
                        frmCrossSec.drProj.FLACI = acidb.ACIColorIndex;
                        frmCrossSec.FLACIColor = frmCrossSec.drProj.FLACI;
                        break;
                    case "txtPLColor":
                        frmCrossSec.drProj.PLACI = acidb.ACIColorIndex;
                        frmCrossSec.PLACIColor = frmCrossSec.drProj.PLACI;
                        break;
                    case "txtLabelsColor":
                        frmCrossSec.drProj.TXACI = acidb.ACIColorIndex;
                        frmCrossSec.TxLabelsACIColor = frmCrossSec.drProj.TXACI;
                        break;
                    case "txtBorderColor":
                        frmCrossSec.drProj.BDACI = acidb.ACIColorIndex;
                        frmCrossSec.BorderACIColor = frmCrossSec.drProj.BDACI;
                        break;
                    case "txtCutAreaColor":
                        frmCrossSec.drProj.CAACI = acidb.ACIColorIndex;
                        frmCrossSec.CutAreaACIColor = frmCrossSec.drProj.CAACI;
                        break;
                    case "txtFillAreaColor":
                        frmCrossSec.drProj.FAACI = acidb.ACIColorIndex;
                        frmCrossSec.FillAreaACIColor = frmCrossSec.drProj.FAACI;
                        break;
                    case "txtSGAreaColor":
                        frmCrossSec.drProj.SGACI = acidb.ACIColorIndex;
                        frmCrossSec.SGAreaACIColor = frmCrossSec.drProj.SGACI;
                        break;
                    case "txtBKAreaColor":
                        frmCrossSec.drProj.BKACI = acidb.ACIColorIndex;
                        frmCrossSec.BKAreaACIColor = frmCrossSec.drProj.BKACI;
                        break;
                }
            }
        }

        /// <summary>
        /// The show-area flag is saved in the project info row, or a row for PID 1 is created when
        /// none exists. Project and ShoulderDrain changes are then committed. Any save error is
        /// shown to the user, and the form closes either way.
        /// </summary>
        private void btOkay_Click(object sender, EventArgs e)
        {
            try
            {
                CSData.dtPrjInfoRow drPIRow = frmCrossSec.dsCSData.dtPrjInfo.FindByPID(1);
                if (drPIRow != null)
                    drPIRow.ShowArea = chkBxShowAreas.Checked;
                else
                    frmCrossSec.dsCSData.dtPrjInfo.AdddtPrjInfoRow(1, true, 1, "");

            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }

            frmCrossSec.ShowDatumScale = chkShowDatumScale.Checked;
            // After AcceptChanges, a later RejectChanges can no longer undo these edits. The slope
            // tables are not committed here.
            frmCrossSec.dsCSData.Project.AcceptChanges();
            frmCrossSec.dsCSData.ShoulderDrain.AcceptChanges();
            frmCrossSec.ShowAreaValues = chkBxShowAreas.Checked;

            try
            {
                frmCrossSec.SaveAppData();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            Close();
        }

        /// <summary>
        /// Rolls back uncommitted changes in the Project table only. Values already copied into
        /// frmCrossSec fields and slope or drain edits are left as they are.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            frmCrossSec.dsCSData.Project.RejectChanges();
            Close();
        }

        /// <summary>
        /// Adds a soil type, selects it and shows its fill rows. If adding or selecting throws, the
        /// error is logged and reported to the user as a duplicate name.
        /// </summary>
        private void btnAddSlopeDef_Click(object sender, EventArgs e)
        {
            TerrainLib.InputBoxResult result = TerrainLib.InputBox.Show("Enter Soil Type Name", " Template ", "Soile Name");
            if (result.ReturnCode == DialogResult.Cancel)
                return;

            try
            {
                frmCrossSec.dsSlopeData.SplSlope.AddSplSlopeRow(result.Text);
                // The new row is taken as the last row of SplSlope, and its ID becomes the combo's
                // value.
                ddlSlopeType.SelectedValue = frmCrossSec.dsSlopeData.SplSlope[frmCrossSec.dsSlopeData.SplSlope.Rows.Count - 1].SoilTypeID;
                dvSlope.RowFilter = "SoilTypeID=" + ((SpecialSlope.SplSlopeRow)((System.Data.DataRowView)(ddlSlopeType.SelectedItem)).Row).SoilTypeID.ToString() + " and isFill=1";
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                MessageBox.Show(result.Text + " already exists", frmCrossSec.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Keeps the current fill or cut mode when the soil type changes, for example "SoilTypeID=5
        /// and isFill=0" in cut mode.
        /// </summary>
        private void ddlSlopeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlSlopeType.SelectedItem != null)
                dvSlope.RowFilter = "SoilTypeID=" + ((SpecialSlope.SplSlopeRow)((System.Data.DataRowView)(ddlSlopeType.SelectedItem)).Row).SoilTypeID.ToString() + " and isFill=" + isFill;
        }

        /// <summary>
        /// Stamps a new row with the selected soil type and the current mode when its ID cell is
        /// empty. Without this, the row would fall outside the RowFilter and under no soil type. It
        /// then locks either Slope or Offset according to the FollowTo flag.
        /// </summary>
        private void dgvSlopeDef_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                DataGridViewRow row = dgvSlopeDef.Rows[e.RowIndex];

                if (row.DataBoundItem != null)
                {
                    if (((DataRowView)row.DataBoundItem).IsNew)
                    {
                        if (row.Cells[0].Value.ToString() == "")
                        {
                            row.Cells[0].Value =
                                ((SpecialSlope.SplSlopeRow)((System.Data.DataRowView)(ddlSlopeType.SelectedItem)).Row).SoilTypeID;
                            if (isFill == "1")
                                row.Cells[6].Value = 1;
                            else
                                row.Cells[6].Value = 0;
                        }
                    }
                }

                // FollowTo (shown as "Slope Fixed") checked means the slope is entered and the
                // offset is locked. Unchecked means the reverse. If the cell holds no bool, the
                // cast throws, the error is logged and the styling is skipped.
                if ((bool)row.Cells[5].Value)
                {
                    row.Cells[4].Style.ForeColor = Color.Silver;
                    row.Cells[4].Style.BackColor = Color.Silver;
                    row.Cells[4].ReadOnly = true;

                    row.Cells[3].Style.ForeColor = Color.Black;
                    row.Cells[3].Style.BackColor = Color.White;
                    row.Cells[3].ReadOnly = false;
                }
                else
                {
                    row.Cells[3].Style.ForeColor = Color.Silver;
                    row.Cells[3].Style.BackColor = Color.Silver;
                    row.Cells[3].ReadOnly = true;

                    row.Cells[4].Style.ForeColor = Color.Black;
                    row.Cells[4].Style.BackColor = Color.White;
                    row.Cells[4].ReadOnly = false;
                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }

        /// <summary>
        /// No message is shown here. If the typed text is not a percentage, the grid's default
        /// handling of the error applies.
        /// </summary>
        private void dgvSlopeDef_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            ParsedAsPercentage(dgvSlopeDef, e, dgvSlopeDef_CellParsing);
        }

        private void dgvSlopeDef_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {

        }

        /// <summary>
        /// Switches to fill mode and re-filters the grid. The 1-pixel shift and BringToFront make
        /// the active button look like a raised tab; btnCut_Click does the mirror image.
        /// </summary>
        private void btnFill_Click(object sender, EventArgs e)
        {
            isFill = "1";
            if (ddlSlopeType.SelectedItem != null)
                dvSlope.RowFilter = "SoilTypeID=" + ((SpecialSlope.SplSlopeRow)((System.Data.DataRowView)(ddlSlopeType.SelectedItem)).Row).SoilTypeID.ToString() + " and isFill=1";
            btnCut.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            btnFill.BackColor = System.Drawing.Color.OldLace;

            btnFill.BringToFront();
            btnFill.Location = new Point(1, 37);
            btnCut.Location = new Point(100, 38);
        }

        private void btnCut_Click(object sender, EventArgs e)
        {
            // Cut rows are those stored with isFill 0.
            isFill = "0";
            if (ddlSlopeType.SelectedItem != null)
                dvSlope.RowFilter = "SoilTypeID=" + ((SpecialSlope.SplSlopeRow)((System.Data.DataRowView)(ddlSlopeType.SelectedItem)).Row).SoilTypeID.ToString() + " and isFill=0";

            btnFill.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            btnCut.BackColor = System.Drawing.Color.OldLace;

            btnCut.BringToFront();
            btnFill.Location = new Point(1, 38);
            btnCut.Location = new Point(100, 37);
        }

        /// <summary>
        /// Applies the Slope/Offset lock to every bound row after each rebind, for example after a
        /// filter change. The new-row placeholder is skipped because its FollowTo cell holds no
        /// value yet. Setting the locked cell's selection text color to the selection back color
        /// keeps it blank even when selected.
        /// </summary>
        private void dgvSlopeDef_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            foreach (DataGridViewRow row in dgvSlopeDef.Rows)
            {
                try
                {
                    if (!row.IsNewRow)
                    {
                        if ((bool)row.Cells[5].Value)
                        {
                            row.Cells[4].Style.ForeColor = Color.Silver;
                            row.Cells[4].Style.BackColor = Color.Silver;
                            row.Cells[4].Style.SelectionForeColor = row.InheritedStyle.SelectionBackColor;
                            row.Cells[4].ReadOnly = true;

                            row.Cells[3].Style.ForeColor = Color.Black;
                            row.Cells[3].Style.BackColor = Color.White;
                            row.Cells[3].Style.SelectionForeColor = Color.White;
                            row.Cells[3].ReadOnly = false;
                        }
                        else
                        {
                            row.Cells[3].Style.ForeColor = Color.Silver;
                            row.Cells[3].Style.BackColor = Color.Silver;
                            row.Cells[3].Style.SelectionForeColor = row.InheritedStyle.SelectionBackColor;
                            row.Cells[3].ReadOnly = true;

                            row.Cells[4].Style.ForeColor = Color.Black;
                            row.Cells[4].Style.BackColor = Color.White;
                            row.Cells[4].Style.SelectionForeColor = Color.White;
                            row.Cells[4].ReadOnly = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                }
            }
        }

        /// <summary>
        /// The editing filter lets "%" reach the Slope cell, so a value such as "12.5%" is turned
        /// into 0.125 here before the lock styling is refreshed. A non-numeric value throws, and
        /// the error is logged.
        /// </summary>
        private void dgvSlopeDef_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                DataGridViewRow row = dgvSlopeDef.Rows[e.RowIndex];

                if (row.Cells[3].Value.ToString().Contains("%"))
                    row.Cells[3].Value = (Convert.ToDouble(row.Cells[3].Value.ToString().Replace("%", "")) / 100.00);

                if (!row.IsNewRow)
                {
                    if ((bool)row.Cells[5].Value)
                    {
                        row.Cells[4].Style.ForeColor = Color.Silver;
                        row.Cells[4].Style.BackColor = Color.Silver;
                        row.Cells[4].Style.SelectionForeColor = row.Cells[4].Style.SelectionBackColor;
                        row.Cells[4].ReadOnly = true;

                        row.Cells[3].Style.ForeColor = Color.Black;
                        row.Cells[3].Style.BackColor = Color.White;
                        row.Cells[3].Style.SelectionForeColor = Color.White;
                        row.Cells[3].ReadOnly = false;
                    }
                    else
                    {
                        row.Cells[3].Style.ForeColor = Color.Silver;
                        row.Cells[3].Style.BackColor = Color.Silver;
                        row.Cells[3].Style.SelectionForeColor = row.Cells[3].Style.SelectionBackColor;
                        row.Cells[3].ReadOnly = true;

                        row.Cells[4].Style.ForeColor = Color.Black;
                        row.Cells[4].Style.BackColor = Color.White;
                        row.Cells[4].Style.SelectionForeColor = Color.White;
                        row.Cells[4].ReadOnly = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }

        /// <summary>
        /// Takes effect in frmCrossSec immediately. OK writes the same value again.
        /// </summary>
        private void chkShowDatumScale_CheckedChanged(object sender, EventArgs e)
        {
            frmCrossSec.ShowDatumScale = chkShowDatumScale.Checked;
        }

        /// <summary>
        /// The grid reuses one editing TextBox across cells, so both key filters are removed before
        /// the column's own is added. This prevents a handler from attaching twice or staying on
        /// from another column. Column 2 (Slope) allows a sign and a percent sign; column 1
        /// (Offset) allows unsigned numbers; any other column clears both filters.
        /// </summary>
        private void dgvShoulderDrain_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            List<int> cols2 = new List<int> { 1 };
            List<int> cols3 = new List<int> { 2 };

            try
            {
                DataGridView dgv = sender as DataGridView;
                e.Control.KeyPress -= txtUnsignedDouble_KeyPress;
                e.Control.KeyPress -= txtDoubleWithPercent_KeyPress;

                if (cols3.Contains(dgv.CurrentCell.ColumnIndex))
                {
                    if (e.Control is TextBox)
                    {
                        TextBox tb = new TextBox();
                        tb = (TextBox)e.Control;
                        tb.KeyPress -= txtDoubleWithPercent_KeyPress;
                        tb.KeyPress += txtDoubleWithPercent_KeyPress;
                    }
                }
                else if (cols2.Contains(dgv.CurrentCell.ColumnIndex))
                {
                    if (e.Control is TextBox)
                    {
                        TextBox tb = new TextBox();
                        tb = (TextBox)e.Control;
                        tb.KeyPress -= txtUnsignedDouble_KeyPress;
                        tb.KeyPress += txtUnsignedDouble_KeyPress;
                    }
                }
                else
                {
                    if (e.Control is TextBox)
                    {
                        TextBox tb = new TextBox();
                        tb = (TextBox)e.Control;
                        tb.KeyPress -= txtUnsignedDouble_KeyPress;
                        tb.KeyPress -= txtDoubleWithPercent_KeyPress;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }

        /// <summary>
        /// The text is checked with the current selection removed, because a typed key replaces the
        /// selection. For example, with "1.5" and ".5" selected, "." is allowed because "1"
        /// remains. Control keys such as Backspace always pass.
        /// </summary>
        public void txtUnsignedDouble_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txa = (TextBox)sender; //object cast to TextBox type

            string txt = ((TextBox)sender).Text;
            txt = txt.Remove(((TextBox)sender).SelectionStart, ((TextBox)sender).SelectionLength);

            //fires every time a key pressed
            if (!Char.IsControl(e.KeyChar)
                && !Char.IsDigit(e.KeyChar)
                && !Char.IsNumber(e.KeyChar)
                && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }
            else if (e.KeyChar == '.'
                   && txt.Contains("."))
            {
                e.Handled = true;
            }
            else
                e.Handled = false;
        }

        /// <summary>
        /// Same filter as txtUnsignedDouble_KeyPress, plus one minus sign. Only whether a "-" is
        /// already present is checked, not where the new one goes.
        /// </summary>
        public void txtSignedDouble_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txa = (TextBox)sender; //object cast to TextBox type

            string txt = ((TextBox)sender).Text;
            txt = txt.Remove(((TextBox)sender).SelectionStart, ((TextBox)sender).SelectionLength);

            //fires every time a key pressed
            if (!Char.IsControl(e.KeyChar)
                && !Char.IsDigit(e.KeyChar)
                && !Char.IsNumber(e.KeyChar)
                && (e.KeyChar != '.')
                && (e.KeyChar != '-'))
            {
                e.Handled = true;
            }
            else if (e.KeyChar == '.'
                   && txt.Contains("."))
            {
                e.Handled = true;
            }
            else if (e.KeyChar == '-'
                   && txt.Contains("-"))
            {
                e.Handled = true;
            }
            else
                e.Handled = false;
        }

        /// <summary>
        /// Allows digits, one ".", one "-" and one "%". The "%" is refused on empty text or a lone
        /// "-". Once a "%" exists, digits typed after it are refused, so "12%" cannot become
        /// "12%3".
        /// </summary>
        public void txtDoubleWithPercent_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txa = (TextBox)sender; //object cast to TextBox type

            string txt = ((TextBox)sender).Text;
            txt = txt.Remove(((TextBox)sender).SelectionStart, ((TextBox)sender).SelectionLength);

            if (!Char.IsControl(e.KeyChar)
                && !Char.IsDigit(e.KeyChar)
                && !Char.IsNumber(e.KeyChar)
                && (e.KeyChar != '.')
                && (e.KeyChar != '-')
                && (e.KeyChar != '%'))
            {
                e.Handled = true;
            }
            else if (e.KeyChar == '.'
                   && txt.Contains("."))
            {
                e.Handled = true;
            }
            else if (e.KeyChar == '-'
                   && txt.Contains("-"))
            {
                e.Handled = true;
            }
            else if (e.KeyChar == '%'
                   && (txt.Contains("%") || txt.Length == 0
                   || (txt.Length == 1 && txt.Contains("-"))))
            {
                e.Handled = true;
            }
            else if (Char.IsNumber(e.KeyChar) 
                && (txt.LastIndexOf('%') < txa.SelectionStart) 
                && txt.Contains("%"))
            {
                e.Handled = true;
            }
            else
                e.Handled = false;
        }

        private void dgvShoulderDrain_EditModeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Any value the Slope or Offset column cannot store, other than a percentage in Slope,
        /// raises this message, and the edit stays open until Esc restores the old value.
        /// </summary>
        private void dgvShoulderDrain_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            if (!ParsedAsPercentage(dgvShoulderDrain, e, dgvShoulderDrain_CellParsing))
                MessageBox.Show("Invalid Input! Press Esc");
        }

        /// <summary>
        /// Mono's grid never raises CellParsing: it converts the typed text to the column's type
        /// itself, which fails on a percentage and raises DataError instead. The grid's parsing
        /// handler is applied here, and the edit is committed again with the fraction it gives
        /// (the grid's own range checks still apply to it).
        /// </summary>
        private bool ParsedAsPercentage(DataGridView grid, DataGridViewDataErrorEventArgs e, DataGridViewCellParsingEventHandler parsing)
        {
            // A missing editing control or a header-cell error returns false and leaves the error
            // to the caller.
            if (grid.EditingControl == null || e.RowIndex < 0 || e.ColumnIndex < 0)
                return false;
            DataGridViewCell cell = grid[e.ColumnIndex, e.RowIndex];
            DataGridViewCellParsingEventArgs parsed = new DataGridViewCellParsingEventArgs(e.RowIndex, e.ColumnIndex, grid.EditingControl.Text, cell.ValueType, cell.InheritedStyle);
            parsing(grid, parsed);
            if (!parsed.ParsingApplied)
                return false;
            // The fraction is written back as plain text, for example "25%" becoming "0.25", so
            // EndEdit can convert it without the percent sign.
            grid.EditingControl.Text = Convert.ToString(parsed.Value);
            grid.EndEdit();
            return true;
        }

        /// <summary>
        /// Column 3 (Slope) takes signed numbers with a percent sign; columns 1, 2 and 4 take
        /// unsigned numbers. The grid reuses one editing TextBox, so both filters are removed
        /// before the column's own is added.
        /// </summary>
        private void dgvSlopeDef_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The list names are used as they stand: cols3 holds DF, DT and X; cols2 holds Slope.
            List<int> cols3 = new List<int> { 1, 2, 4 };
            List<int> cols2 = new List<int> { 3 };

            try
            {
                DataGridView dgv = sender as DataGridView;
                e.Control.KeyPress -= txtUnsignedDouble_KeyPress;
                e.Control.KeyPress -= txtDoubleWithPercent_KeyPress;

                if (cols2.Contains(dgv.CurrentCell.ColumnIndex))
                {
                    if (e.Control is TextBox)
                    {
                        TextBox tb = new TextBox();
                        tb = (TextBox)e.Control;
                        tb.KeyPress += txtDoubleWithPercent_KeyPress;
                    }
                }
                else if (cols3.Contains(dgv.CurrentCell.ColumnIndex))
                {
                    if (e.Control is TextBox)
                    {
                        TextBox tb = new TextBox();
                        tb = (TextBox)e.Control;
                        tb.KeyPress += txtUnsignedDouble_KeyPress;
                    }
                }
                else
                {
                    if (e.Control is TextBox)
                    {
                        TextBox tb = new TextBox();
                        tb = (TextBox)e.Control;
                        tb.KeyPress -= txtUnsignedDouble_KeyPress;
                        tb.KeyPress -= txtDoubleWithPercent_KeyPress;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }

        /// <summary>
        /// Acts only on the Slope column. "-2.5%" becomes -0.025 with ParsingApplied set. Text
        /// without "%" leaves ParsingApplied false, so the grid converts it itself. A conversion
        /// failure is swallowed, leaving the value for the grid to reject through DataError.
        /// </summary>
        private void dgvShoulderDrain_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            if (dgvShoulderDrain.Columns[e.ColumnIndex].Name == "slopeDataGridViewTextBoxColumn1")
            {
                if (e != null)
                    if (e.Value != null)
                    {
                        try
                        {
                            if (e.Value.ToString().Contains("%"))
                            {
                                e.Value = (Convert.ToDouble((e.Value.ToString()).Replace("%", "")) / 100.00);
                                e.ParsingApplied = true;
                            }
                            else
                            {
                                e.ParsingApplied = false;
                            }
                        }
                        catch
                        { }
                    }
            }
        }

        /// <summary>
        /// Same conversion as dgvShoulderDrain_CellParsing, for the slope grid's Slope column,
        /// which ParsedAsPercentage also calls from DataError.
        /// </summary>
        private void dgvSlopeDef_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            if (dgvSlopeDef.Columns[e.ColumnIndex].Name == "slopeDataGridViewTextBoxColumn")
            {
                if (e != null)
                    if (e.Value != null)
                    {
                        try
                        {
                            if (e.Value.ToString().Contains("%"))
                            {
                                e.Value = (Convert.ToDouble((e.Value.ToString()).Replace("%", "")) / 100.00);
                                e.ParsingApplied = true;
                            }
                            else
                            {
                                e.ParsingApplied = false;
                            }
                        }
                        catch
                        { }
                    }
            }
        }

        /// <summary>
        /// Renames the selected soil type in place. The combo shows SoilType as its display member
        /// after Load, so the new name appears there. Cancel keeps the old name.
        /// </summary>
        private void btnRenameSlopeDef_Click(object sender, EventArgs e)
        {
            TerrainLib.InputBoxResult result = TerrainLib.InputBox.Show("Enter Soil Type Name", " Template ", ddlSlopeType.Text);
            if (result.ReturnCode == DialogResult.Cancel)
                return;

            if (ddlSlopeType.SelectedItem != null)
            {
                SpecialSlope.SplSlopeRow dRow =
                     (SpecialSlope.SplSlopeRow)((System.Data.DataRowView)(ddlSlopeType.SelectedItem)).Row;
                dRow.SoilType = result.Text;
            }
        }

        private void dgvShoulderDrain_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dgvShoulderDrain_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Only the first two drain rows are range-checked. A value given with "%" is used as a
        /// percent, while a plain number is taken as a fraction and multiplied by 100. Any
        /// conversion error, such as text in the Name column, is swallowed and the edit is allowed.
        /// </summary>
        private void dgvShoulderDrain_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            try
            {
                if (e.RowIndex == 0)
                {
                    double dCheckValue = e.FormattedValue.ToString().Contains("%") ? Convert.ToDouble(e.FormattedValue.ToString().Replace("%", "")) : Convert.ToDouble(e.FormattedValue) * 100;

                    // Row 0's offset must be positive. Zero, for example, is refused and the cell
                    // stays in edit mode.
                    if (e.ColumnIndex == 1 && Convert.ToDouble(e.FormattedValue) <= 0)
                    {
                        MessageBox.Show("Value of offset should be greater than zero. otherwise cross sections may not generate properly.");
                        e.Cancel = true;
                    }

                    // Row 0's slope must lie between -600 and -20 percent. "-0.15" gives -15 and
                    // is refused, while "-25%" gives -25 and is accepted.
                    if ((dCheckValue > -20.00 || dCheckValue < -600.00) && e.ColumnIndex == 2)
                    {
                        MessageBox.Show("Value of slope should be less than or equal -20.00% and greater than -600.00%. otherwise cross sections may not generate properly.");
                        e.Cancel = true;
                    }

                }

                // Row 1's slope may range from -600 to 600 percent. "7" gives 700 and is refused.
                if (e.ColumnIndex == 2 && e.RowIndex == 1)
                {
                    double dCheckValue = e.FormattedValue.ToString().Contains("%") ? Convert.ToDouble(e.FormattedValue.ToString().Replace("%", "")) : Convert.ToDouble(e.FormattedValue) * 100;

                    if ((dCheckValue > 600.00 || dCheckValue < -600.00))
                    {
                        MessageBox.Show("Value of slope should be less than or equal 600.00% and greater than -600.00%. otherwise cross sections may not generate properly.");
                        e.Cancel = true;
                    }
                }
            }
            catch
            {}
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Column order here is what the index-based code relies on (slope grid cells 0 to 6, drain
        /// grid cells 0 to 2), and AutoGenerateColumns is off so rebinding keeps that order. The
        /// datasets created here are replaced by Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSettings));
            this.tabCtrlSettings = new System.Windows.Forms.TabControl();
            this.tbDXFOutput = new System.Windows.Forms.TabPage();
            this.gbColors = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtBKAreaColor = new System.Windows.Forms.TextBox();
            this.txtGLColor = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtFLColor = new System.Windows.Forms.TextBox();
            this.txtSGAreaColor = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtPLColor = new System.Windows.Forms.TextBox();
            this.txtFillAreaColor = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtLabelsColor = new System.Windows.Forms.TextBox();
            this.txtCutAreaColor = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtBorderColor = new System.Windows.Forms.TextBox();
            this.chkShowDatumScale = new System.Windows.Forms.CheckBox();
            this.chkBxShowAreas = new System.Windows.Forms.CheckBox();
            this.tbSlopDef = new System.Windows.Forms.TabPage();
            this.dgvSlopeDef = new System.Windows.Forms.DataGridView();
            this.soilTypeIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dFDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dTDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.slopeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.xDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.followToDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.isFillDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.splSlopeDefBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.specialSlope = new SpecialSlope();
            this.pnlSlopeDef = new System.Windows.Forms.Panel();
            this.btnFill = new System.Windows.Forms.Button();
            this.lblSlopeDef = new System.Windows.Forms.Label();
            this.ddlSlopeType = new System.Windows.Forms.ComboBox();
            this.btnRenameSlopeDef = new System.Windows.Forms.Button();
            this.btnAddSlopeDef = new System.Windows.Forms.Button();
            this.btnCut = new System.Windows.Forms.Button();
            this.tbShoulderDrain = new System.Windows.Forms.TabPage();
            this.dgvShoulderDrain = new System.Windows.Forms.DataGridView();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lengthDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.slopeDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.shoulderDrainBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.cSData = new CSData();
            this.projectBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.btOkay = new System.Windows.Forms.Button();
            this.tabCtrlSettings.SuspendLayout();
            this.tbDXFOutput.SuspendLayout();
            this.gbColors.SuspendLayout();
            this.tbSlopDef.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSlopeDef)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splSlopeDefBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.specialSlope)).BeginInit();
            this.pnlSlopeDef.SuspendLayout();
            this.tbShoulderDrain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvShoulderDrain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.shoulderDrainBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cSData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.projectBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // tabCtrlSettings
            // 
            this.tabCtrlSettings.Controls.Add(this.tbDXFOutput);
            this.tabCtrlSettings.Controls.Add(this.tbSlopDef);
            this.tabCtrlSettings.Controls.Add(this.tbShoulderDrain);
            this.tabCtrlSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabCtrlSettings.Location = new System.Drawing.Point(0, 0);
            this.tabCtrlSettings.Name = "tabCtrlSettings";
            this.tabCtrlSettings.SelectedIndex = 0;
            this.tabCtrlSettings.Size = new System.Drawing.Size(387, 233);
            this.tabCtrlSettings.TabIndex = 0;
            // 
            // tbDXFOutput
            // 
            this.tbDXFOutput.Controls.Add(this.gbColors);
            this.tbDXFOutput.Controls.Add(this.chkShowDatumScale);
            this.tbDXFOutput.Controls.Add(this.chkBxShowAreas);
            this.tbDXFOutput.Location = new System.Drawing.Point(4, 22);
            this.tbDXFOutput.Name = "tbDXFOutput";
            this.tbDXFOutput.Padding = new System.Windows.Forms.Padding(3);
            this.tbDXFOutput.Size = new System.Drawing.Size(379, 207);
            this.tbDXFOutput.TabIndex = 0;
            this.tbDXFOutput.Text = "DXF Output";
            this.tbDXFOutput.UseVisualStyleBackColor = true;
            // 
            // gbColors
            // 
            this.gbColors.Controls.Add(this.label8);
            this.gbColors.Controls.Add(this.label3);
            this.gbColors.Controls.Add(this.txtBKAreaColor);
            this.gbColors.Controls.Add(this.txtGLColor);
            this.gbColors.Controls.Add(this.label9);
            this.gbColors.Controls.Add(this.label1);
            this.gbColors.Controls.Add(this.txtFLColor);
            this.gbColors.Controls.Add(this.txtSGAreaColor);
            this.gbColors.Controls.Add(this.label2);
            this.gbColors.Controls.Add(this.label6);
            this.gbColors.Controls.Add(this.txtPLColor);
            this.gbColors.Controls.Add(this.txtFillAreaColor);
            this.gbColors.Controls.Add(this.label4);
            this.gbColors.Controls.Add(this.label7);
            this.gbColors.Controls.Add(this.txtLabelsColor);
            this.gbColors.Controls.Add(this.txtCutAreaColor);
            this.gbColors.Controls.Add(this.label5);
            this.gbColors.Controls.Add(this.txtBorderColor);
            this.gbColors.Location = new System.Drawing.Point(6, 9);
            this.gbColors.Name = "gbColors";
            this.gbColors.Size = new System.Drawing.Size(367, 119);
            this.gbColors.TabIndex = 188;
            this.gbColors.TabStop = false;
            this.gbColors.Text = "Colors";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(168, 23);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(48, 13);
            this.label8.TabIndex = 179;
            this.label8.Text = "Cut Area";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(35, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(68, 13);
            this.label3.TabIndex = 169;
            this.label3.Text = "Gound Level";
            // 
            // txtBKAreaColor
            // 
            this.txtBKAreaColor.BackColor = System.Drawing.Color.White;
            this.txtBKAreaColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtBKAreaColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtBKAreaColor.Location = new System.Drawing.Point(108, 74);
            this.txtBKAreaColor.Name = "txtBKAreaColor";
            this.txtBKAreaColor.ReadOnly = true;
            this.txtBKAreaColor.Size = new System.Drawing.Size(20, 20);
            this.txtBKAreaColor.TabIndex = 185;
            this.txtBKAreaColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBKAreaColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // txtGLColor
            // 
            this.txtGLColor.BackColor = System.Drawing.Color.White;
            this.txtGLColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtGLColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtGLColor.Location = new System.Drawing.Point(108, 19);
            this.txtGLColor.Name = "txtGLColor";
            this.txtGLColor.ReadOnly = true;
            this.txtGLColor.Size = new System.Drawing.Size(20, 20);
            this.txtGLColor.TabIndex = 168;
            this.txtGLColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtGLColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 76);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(99, 13);
            this.label9.TabIndex = 186;
            this.label9.Text = "Median  Separation";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 13);
            this.label1.TabIndex = 171;
            this.label1.Text = "Formation Level";
            // 
            // txtFLColor
            // 
            this.txtFLColor.BackColor = System.Drawing.Color.White;
            this.txtFLColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFLColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtFLColor.Location = new System.Drawing.Point(108, 46);
            this.txtFLColor.Name = "txtFLColor";
            this.txtFLColor.ReadOnly = true;
            this.txtFLColor.Size = new System.Drawing.Size(20, 20);
            this.txtFLColor.TabIndex = 170;
            this.txtFLColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtFLColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // txtSGAreaColor
            // 
            this.txtSGAreaColor.BackColor = System.Drawing.Color.White;
            this.txtSGAreaColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSGAreaColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtSGAreaColor.Location = new System.Drawing.Point(331, 74);
            this.txtSGAreaColor.Name = "txtSGAreaColor";
            this.txtSGAreaColor.ReadOnly = true;
            this.txtSGAreaColor.Size = new System.Drawing.Size(20, 20);
            this.txtSGAreaColor.TabIndex = 182;
            this.txtSGAreaColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtSGAreaColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(134, 78);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(82, 13);
            this.label2.TabIndex = 173;
            this.label2.Text = "Progress Levels";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(244, 78);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(83, 13);
            this.label6.TabIndex = 183;
            this.label6.Text = "Sub Grade Area";
            // 
            // txtPLColor
            // 
            this.txtPLColor.BackColor = System.Drawing.Color.White;
            this.txtPLColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPLColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtPLColor.Location = new System.Drawing.Point(219, 74);
            this.txtPLColor.Name = "txtPLColor";
            this.txtPLColor.ReadOnly = true;
            this.txtPLColor.Size = new System.Drawing.Size(20, 20);
            this.txtPLColor.TabIndex = 172;
            this.txtPLColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPLColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // txtFillAreaColor
            // 
            this.txtFillAreaColor.BackColor = System.Drawing.Color.White;
            this.txtFillAreaColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFillAreaColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtFillAreaColor.Location = new System.Drawing.Point(219, 46);
            this.txtFillAreaColor.Name = "txtFillAreaColor";
            this.txtFillAreaColor.ReadOnly = true;
            this.txtFillAreaColor.Size = new System.Drawing.Size(20, 20);
            this.txtFillAreaColor.TabIndex = 180;
            this.txtFillAreaColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtFillAreaColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(299, 23);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(28, 13);
            this.label4.TabIndex = 175;
            this.label4.Text = "Text";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(172, 50);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(44, 13);
            this.label7.TabIndex = 181;
            this.label7.Text = "Fill Area";
            // 
            // txtLabelsColor
            // 
            this.txtLabelsColor.BackColor = System.Drawing.Color.White;
            this.txtLabelsColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtLabelsColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtLabelsColor.Location = new System.Drawing.Point(331, 19);
            this.txtLabelsColor.Name = "txtLabelsColor";
            this.txtLabelsColor.ReadOnly = true;
            this.txtLabelsColor.Size = new System.Drawing.Size(20, 20);
            this.txtLabelsColor.TabIndex = 174;
            this.txtLabelsColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtLabelsColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // txtCutAreaColor
            // 
            this.txtCutAreaColor.BackColor = System.Drawing.Color.White;
            this.txtCutAreaColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCutAreaColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtCutAreaColor.Location = new System.Drawing.Point(219, 19);
            this.txtCutAreaColor.Name = "txtCutAreaColor";
            this.txtCutAreaColor.ReadOnly = true;
            this.txtCutAreaColor.Size = new System.Drawing.Size(20, 20);
            this.txtCutAreaColor.TabIndex = 178;
            this.txtCutAreaColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtCutAreaColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(259, 50);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(68, 13);
            this.label5.TabIndex = 177;
            this.label5.Text = "Table Border";
            // 
            // txtBorderColor
            // 
            this.txtBorderColor.BackColor = System.Drawing.Color.White;
            this.txtBorderColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtBorderColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtBorderColor.Location = new System.Drawing.Point(331, 46);
            this.txtBorderColor.Name = "txtBorderColor";
            this.txtBorderColor.ReadOnly = true;
            this.txtBorderColor.Size = new System.Drawing.Size(20, 20);
            this.txtBorderColor.TabIndex = 176;
            this.txtBorderColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBorderColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // chkShowDatumScale
            // 
            this.chkShowDatumScale.AutoSize = true;
            this.chkShowDatumScale.Location = new System.Drawing.Point(6, 179);
            this.chkShowDatumScale.Name = "chkShowDatumScale";
            this.chkShowDatumScale.Size = new System.Drawing.Size(117, 17);
            this.chkShowDatumScale.TabIndex = 187;
            this.chkShowDatumScale.Text = "Show Datum Scale";
            this.chkShowDatumScale.UseVisualStyleBackColor = true;
            this.chkShowDatumScale.CheckedChanged += new System.EventHandler(this.chkShowDatumScale_CheckedChanged);
            // 
            // chkBxShowAreas
            // 
            this.chkBxShowAreas.AutoSize = true;
            this.chkBxShowAreas.Checked = true;
            this.chkBxShowAreas.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBxShowAreas.Location = new System.Drawing.Point(6, 156);
            this.chkBxShowAreas.Name = "chkBxShowAreas";
            this.chkBxShowAreas.Size = new System.Drawing.Size(113, 17);
            this.chkBxShowAreas.TabIndex = 184;
            this.chkBxShowAreas.Text = "Show Area Values";
            this.chkBxShowAreas.UseVisualStyleBackColor = true;
            // 
            // tbSlopDef
            // 
            this.tbSlopDef.Controls.Add(this.dgvSlopeDef);
            this.tbSlopDef.Controls.Add(this.pnlSlopeDef);
            this.tbSlopDef.Location = new System.Drawing.Point(4, 22);
            this.tbSlopDef.Name = "tbSlopDef";
            this.tbSlopDef.Padding = new System.Windows.Forms.Padding(3);
            this.tbSlopDef.Size = new System.Drawing.Size(379, 207);
            this.tbSlopDef.TabIndex = 1;
            this.tbSlopDef.Text = "Slope Definition";
            this.tbSlopDef.UseVisualStyleBackColor = true;
            // 
            // dgvSlopeDef
            // 
            this.dgvSlopeDef.AutoGenerateColumns = false;
            this.dgvSlopeDef.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSlopeDef.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.soilTypeIDDataGridViewTextBoxColumn,
            this.dFDataGridViewTextBoxColumn,
            this.dTDataGridViewTextBoxColumn,
            this.slopeDataGridViewTextBoxColumn,
            this.xDataGridViewTextBoxColumn,
            this.followToDataGridViewCheckBoxColumn,
            this.isFillDataGridViewCheckBoxColumn});
            this.dgvSlopeDef.DataSource = this.splSlopeDefBindingSource;
            this.dgvSlopeDef.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvSlopeDef.Location = new System.Drawing.Point(3, 63);
            this.dgvSlopeDef.Name = "dgvSlopeDef";
            this.dgvSlopeDef.Size = new System.Drawing.Size(373, 141);
            this.dgvSlopeDef.TabIndex = 59;
            this.dgvSlopeDef.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSlopeDef_CellEndEdit);
            this.dgvSlopeDef.CellParsing += new System.Windows.Forms.DataGridViewCellParsingEventHandler(this.dgvSlopeDef_CellParsing);
            this.dgvSlopeDef.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgvSlopeDef_DataBindingComplete);
            this.dgvSlopeDef.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvSlopeDef_DataError);
            this.dgvSlopeDef.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvSlopeDef_EditingControlShowing);
            this.dgvSlopeDef.RowLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSlopeDef_RowLeave);
            this.dgvSlopeDef.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgvSlopeDef_RowsAdded);
            // 
            // soilTypeIDDataGridViewTextBoxColumn
            // 
            this.soilTypeIDDataGridViewTextBoxColumn.DataPropertyName = "SoilTypeID";
            this.soilTypeIDDataGridViewTextBoxColumn.HeaderText = "SoilTypeID";
            this.soilTypeIDDataGridViewTextBoxColumn.Name = "soilTypeIDDataGridViewTextBoxColumn";
            this.soilTypeIDDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dFDataGridViewTextBoxColumn
            // 
            this.dFDataGridViewTextBoxColumn.DataPropertyName = "DF";
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dFDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle1;
            this.dFDataGridViewTextBoxColumn.HeaderText = "DF";
            this.dFDataGridViewTextBoxColumn.Name = "dFDataGridViewTextBoxColumn";
            this.dFDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dTDataGridViewTextBoxColumn
            // 
            this.dTDataGridViewTextBoxColumn.DataPropertyName = "DT";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dTDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle2;
            this.dTDataGridViewTextBoxColumn.HeaderText = "DT";
            this.dTDataGridViewTextBoxColumn.Name = "dTDataGridViewTextBoxColumn";
            this.dTDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // slopeDataGridViewTextBoxColumn
            // 
            this.slopeDataGridViewTextBoxColumn.DataPropertyName = "Slope";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.slopeDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.slopeDataGridViewTextBoxColumn.HeaderText = "Slope";
            this.slopeDataGridViewTextBoxColumn.Name = "slopeDataGridViewTextBoxColumn";
            this.slopeDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // xDataGridViewTextBoxColumn
            // 
            this.xDataGridViewTextBoxColumn.DataPropertyName = "X";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.xDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle4;
            this.xDataGridViewTextBoxColumn.HeaderText = "Offset";
            this.xDataGridViewTextBoxColumn.Name = "xDataGridViewTextBoxColumn";
            this.xDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // followToDataGridViewCheckBoxColumn
            // 
            this.followToDataGridViewCheckBoxColumn.DataPropertyName = "FollowTo";
            this.followToDataGridViewCheckBoxColumn.HeaderText = "FollowTo";
            this.followToDataGridViewCheckBoxColumn.Name = "followToDataGridViewCheckBoxColumn";
            // 
            // isFillDataGridViewCheckBoxColumn
            // 
            this.isFillDataGridViewCheckBoxColumn.DataPropertyName = "isFill";
            this.isFillDataGridViewCheckBoxColumn.HeaderText = "isFill";
            this.isFillDataGridViewCheckBoxColumn.Name = "isFillDataGridViewCheckBoxColumn";
            // 
            // splSlopeDefBindingSource
            // 
            this.splSlopeDefBindingSource.DataMember = "SplSlopeDef";
            this.splSlopeDefBindingSource.DataSource = this.specialSlope;
            // 
            // specialSlope
            // 
            this.specialSlope.DataSetName = "SpecialSlope";
            this.specialSlope.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // pnlSlopeDef
            // 
            this.pnlSlopeDef.Controls.Add(this.btnFill);
            this.pnlSlopeDef.Controls.Add(this.lblSlopeDef);
            this.pnlSlopeDef.Controls.Add(this.ddlSlopeType);
            this.pnlSlopeDef.Controls.Add(this.btnRenameSlopeDef);
            this.pnlSlopeDef.Controls.Add(this.btnAddSlopeDef);
            this.pnlSlopeDef.Controls.Add(this.btnCut);
            this.pnlSlopeDef.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSlopeDef.Location = new System.Drawing.Point(3, 3);
            this.pnlSlopeDef.Name = "pnlSlopeDef";
            this.pnlSlopeDef.Size = new System.Drawing.Size(373, 60);
            this.pnlSlopeDef.TabIndex = 58;
            // 
            // btnFill
            // 
            this.btnFill.BackColor = System.Drawing.Color.OldLace;
            this.btnFill.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFill.Location = new System.Drawing.Point(1, 37);
            this.btnFill.Name = "btnFill";
            this.btnFill.Size = new System.Drawing.Size(100, 23);
            this.btnFill.TabIndex = 59;
            this.btnFill.Text = "Fill";
            this.btnFill.UseVisualStyleBackColor = false;
            this.btnFill.Click += new System.EventHandler(this.btnFill_Click);
            // 
            // lblSlopeDef
            // 
            this.lblSlopeDef.AutoSize = true;
            this.lblSlopeDef.Location = new System.Drawing.Point(3, 8);
            this.lblSlopeDef.Name = "lblSlopeDef";
            this.lblSlopeDef.Size = new System.Drawing.Size(51, 13);
            this.lblSlopeDef.TabIndex = 58;
            this.lblSlopeDef.Text = "Soil Type";
            // 
            // ddlSlopeType
            // 
            this.ddlSlopeType.DisplayMember = "SoilTypeID";
            this.ddlSlopeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlSlopeType.FormattingEnabled = true;
            this.ddlSlopeType.Location = new System.Drawing.Point(56, 4);
            this.ddlSlopeType.Name = "ddlSlopeType";
            this.ddlSlopeType.Size = new System.Drawing.Size(191, 21);
            this.ddlSlopeType.TabIndex = 55;
            this.ddlSlopeType.ValueMember = "SoilTypeID";
            this.ddlSlopeType.SelectedIndexChanged += new System.EventHandler(this.ddlSlopeType_SelectedIndexChanged);
            // 
            // btnRenameSlopeDef
            // 
            this.btnRenameSlopeDef.Location = new System.Drawing.Point(302, 3);
            this.btnRenameSlopeDef.Name = "btnRenameSlopeDef";
            this.btnRenameSlopeDef.Size = new System.Drawing.Size(61, 23);
            this.btnRenameSlopeDef.TabIndex = 57;
            this.btnRenameSlopeDef.Text = "Rename";
            this.btnRenameSlopeDef.UseVisualStyleBackColor = true;
            this.btnRenameSlopeDef.Click += new System.EventHandler(this.btnRenameSlopeDef_Click);
            // 
            // btnAddSlopeDef
            // 
            this.btnAddSlopeDef.Location = new System.Drawing.Point(251, 3);
            this.btnAddSlopeDef.Name = "btnAddSlopeDef";
            this.btnAddSlopeDef.Size = new System.Drawing.Size(48, 23);
            this.btnAddSlopeDef.TabIndex = 56;
            this.btnAddSlopeDef.Text = "New";
            this.btnAddSlopeDef.UseVisualStyleBackColor = true;
            this.btnAddSlopeDef.Click += new System.EventHandler(this.btnAddSlopeDef_Click);
            // 
            // btnCut
            // 
            this.btnCut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCut.Location = new System.Drawing.Point(100, 38);
            this.btnCut.Name = "btnCut";
            this.btnCut.Size = new System.Drawing.Size(100, 23);
            this.btnCut.TabIndex = 60;
            this.btnCut.Text = "Cut";
            this.btnCut.UseVisualStyleBackColor = true;
            this.btnCut.Click += new System.EventHandler(this.btnCut_Click);
            // 
            // tbShoulderDrain
            // 
            this.tbShoulderDrain.Controls.Add(this.dgvShoulderDrain);
            this.tbShoulderDrain.Location = new System.Drawing.Point(4, 22);
            this.tbShoulderDrain.Name = "tbShoulderDrain";
            this.tbShoulderDrain.Padding = new System.Windows.Forms.Padding(3);
            this.tbShoulderDrain.Size = new System.Drawing.Size(379, 207);
            this.tbShoulderDrain.TabIndex = 2;
            this.tbShoulderDrain.Text = "Shoulder Drain";
            this.tbShoulderDrain.UseVisualStyleBackColor = true;
            // 
            // dgvShoulderDrain
            // 
            this.dgvShoulderDrain.AutoGenerateColumns = false;
            this.dgvShoulderDrain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvShoulderDrain.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn,
            this.lengthDataGridViewTextBoxColumn,
            this.slopeDataGridViewTextBoxColumn1});
            this.dgvShoulderDrain.DataSource = this.shoulderDrainBindingSource;
            this.dgvShoulderDrain.Location = new System.Drawing.Point(3, 37);
            this.dgvShoulderDrain.Name = "dgvShoulderDrain";
            this.dgvShoulderDrain.Size = new System.Drawing.Size(373, 167);
            this.dgvShoulderDrain.TabIndex = 60;
            this.dgvShoulderDrain.EditModeChanged += new System.EventHandler(this.dgvShoulderDrain_EditModeChanged);
            this.dgvShoulderDrain.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvShoulderDrain_CellEndEdit);
            this.dgvShoulderDrain.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvShoulderDrain_CellLeave);
            this.dgvShoulderDrain.CellParsing += new System.Windows.Forms.DataGridViewCellParsingEventHandler(this.dgvShoulderDrain_CellParsing);
            this.dgvShoulderDrain.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvShoulderDrain_CellValidating);
            this.dgvShoulderDrain.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvShoulderDrain_DataError);
            this.dgvShoulderDrain.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvShoulderDrain_EditingControlShowing);
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lengthDataGridViewTextBoxColumn
            // 
            this.lengthDataGridViewTextBoxColumn.DataPropertyName = "Length";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.lengthDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle5;
            this.lengthDataGridViewTextBoxColumn.HeaderText = "Offset";
            this.lengthDataGridViewTextBoxColumn.Name = "lengthDataGridViewTextBoxColumn";
            this.lengthDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // slopeDataGridViewTextBoxColumn1
            // 
            this.slopeDataGridViewTextBoxColumn1.DataPropertyName = "Slope";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.slopeDataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle6;
            this.slopeDataGridViewTextBoxColumn1.HeaderText = "Slope";
            this.slopeDataGridViewTextBoxColumn1.Name = "slopeDataGridViewTextBoxColumn1";
            this.slopeDataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // shoulderDrainBindingSource
            // 
            this.shoulderDrainBindingSource.DataMember = "ShoulderDrain";
            this.shoulderDrainBindingSource.DataSource = this.cSData;
            // 
            // cSData
            // 
            this.cSData.DataSetName = "CSData";
            this.cSData.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // projectBindingSource
            // 
            this.projectBindingSource.DataMember = "Project";
            // 
            // btOkay
            // 
            this.btOkay.Location = new System.Drawing.Point(299, 242);
            this.btOkay.Name = "btOkay";
            this.btOkay.Size = new System.Drawing.Size(75, 23);
            this.btOkay.TabIndex = 1;
            this.btOkay.Text = "OK";
            this.btOkay.UseVisualStyleBackColor = true;
            this.btOkay.Click += new System.EventHandler(this.btOkay_Click);
            // 
            // FrmSettings
            // 
            this.AcceptButton = this.btOkay;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(387, 275);
            this.Controls.Add(this.btOkay);
            this.Controls.Add(this.tabCtrlSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.Load += new System.EventHandler(this.FrmSettings_Load);
            this.tabCtrlSettings.ResumeLayout(false);
            this.tbDXFOutput.ResumeLayout(false);
            this.tbDXFOutput.PerformLayout();
            this.gbColors.ResumeLayout(false);
            this.gbColors.PerformLayout();
            this.tbSlopDef.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSlopeDef)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splSlopeDefBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.specialSlope)).EndInit();
            this.pnlSlopeDef.ResumeLayout(false);
            this.pnlSlopeDef.PerformLayout();
            this.tbShoulderDrain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvShoulderDrain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.shoulderDrainBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cSData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.projectBindingSource)).EndInit();
            this.ResumeLayout(false);

        }
    }
}

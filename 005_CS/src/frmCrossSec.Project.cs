using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using TerrainLib;

namespace CS
{
    public partial class frmCrossSec : Form
    {
        /// <summary>
        /// The open project's row, the application settings, and where the project is saved.
        /// </summary>
        public static CSData.ProjectRow drProj = null;
        public static CSData dsApplicationSettings = null;
        public static string ProjectLocation = "";
        public static string ProjectName = "";

        /// <summary>
        /// The main window; ME is the same window under the name the wizard code reads.
        /// </summary>
        public static frmCrossSec Instance = null;
        internal static frmCrossSec ME { get { return Instance; } }

        private string AreasCSSavePath = "";
        private string DxfFilePath = "";
        private double Chainage = 0, CamberTD = 0, SlopeDefinitionFill = 0, SlopeDefinitionCut = 0;
        private double BermFillW = 0, BermCutW = 0, BermConstraintFill = 0, BermConstraintCut = 0, BermSlopeFill = 0, BermSlopeCut = 0;
        private double MaxLefetOffset = 0, MaxRightOffset = 0;
        private CSData.ChinageRow drChinageRow = null;
        private DataView dvLeft = null, dvRight = null;
        private Graphics gr = null;
        private new double Scale = 1;

        /// <summary>
        /// Opens the project file given on the command line.
        /// </summary>
        private void OpenFile()
        {
            OpenFile(Environment.GetCommandLineArgs()[1]);
        }

        /// <summary>
        /// Loads a .pcs project file and binds the window to it.
        /// </summary>
        internal void OpenFile(string path)
        {
            FileInfo fi = new FileInfo(path);
            dsCSData = PCSDeserialize(fi.FullName);
            ProjectLocation = fi.DirectoryName + "\\";
            ProjectName = Path.GetFileNameWithoutExtension(fi.Name);
            drProj = dsCSData.Project[0];
            FormControlsSettings();
            GLACIColor = drProj.GLACI;
            FLACIColor = drProj.FLACI;
            PLACIColor = drProj.PLACI;
            BorderACIColor = drProj.BDACI;
            CutAreaACIColor = drProj.CAACI;
            FillAreaACIColor = drProj.FAACI;
            SGAreaACIColor = drProj.SGACI;
            BKAreaACIColor = drProj.BKACI;
            TxLabelsACIColor = drProj.TXACI;
            dataToolStripMenuItem.Enabled = true;
            panelMainForm.Enabled = true;
        }

        /// <summary>
        /// Fits the template preview to the panel: the centre line in the middle, and the widest
        /// offset of the shown template at four tenths of the panel width.
        /// </summary>
        private void InitailzeGraphics()
        {
            UCX2D = pnlGrp.Width / 2f;
            UCY2D = pnlGrp.Height / 2f;
            double max = 1;
            if (ddlDefinition.Text != "SLOPE")
            {
                foreach (DataView dv in new DataView[] { dvLeft, dvRight })
                {
                    if (dv == null)
                        continue;
                    foreach (DataRowView drv in dv)
                    {
                        if (!(drv["Length"] is DBNull))
                            max = Math.Max(max, Math.Abs(Convert.ToDouble(drv["Length"])));
                    }
                }
            }
            scale2D = (float)(pnlGrp.Width * 0.4 / max);
        }

        /// <summary>
        /// New template rows take the shown template's key from the start, so they stay in the
        /// filtered grids while they are being typed.
        /// </summary>
        private void SetNewRowKey()
        {
            object key = ddlTemplate.SelectedValue;
            if (dvLeft == null || key == null || key is DataRowView || !dvLeft.Table.Columns.Contains(ddlTemplate.ValueMember))
                return;
            dvLeft.Table.Columns[ddlTemplate.ValueMember].DefaultValue = key;
            dvRight.Table.Columns[ddlTemplate.ValueMember].DefaultValue = key;
        }

        /// <summary>
        /// Lists the imported level groups on the Imported Data tab and shows the chosen one.
        /// </summary>
        private void LoadFLGLPL()
        {
            cBoxInputData.DataSource = null;
            cBoxInputData.DisplayMember = dsCSData.CoordsGroup.GroupNameColumn.ColumnName;
            cBoxInputData.ValueMember = dsCSData.CoordsGroup.TypeColumn.ColumnName;
            cBoxInputData.DataSource = dsCSData.CoordsGroup;
            BindInputData();
        }

        /// <summary>
        /// Shows the levels of the chosen group by chainage, with the number format of the
        /// decimal buttons.
        /// </summary>
        private void BindInputData()
        {
            try
            {
                DataView dv = new DataView(dsCSData.Coords, "Type='" + Convert.ToString(cBoxInputData.SelectedValue) + "'", "Ch_ID Asc", DataViewRowState.CurrentRows);
                dGVInputData.DataSource = dv;
                dGVInputData.Columns[0].HeaderText = "Chainage";
                dGVInputData.Columns["Type"].Visible = false;
                for (int i = 0; i < 3; i++)
                    dGVInputData.Columns[i].DefaultCellStyle.Format = InptDataFormateString;
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + DateTime.Now);
            }
        }

        /// <summary>
        /// The slope definitions used when no saved file exists: one soil type, filled at 1V:2H
        /// and cut at 1V:1H at any height.
        /// </summary>
        private static void LoadDefaultSpecialSlopes()
        {
            dsSlopeData = new SpecialSlope();
            SpecialSlope.SplSlopeRow soil = dsSlopeData.SplSlope.AddSplSlopeRow("Ordinary Soil");
            dsSlopeData.SplSlopeDef.AddSplSlopeDefRow(soil.SoilTypeID, 0, 1000, 0.5, 0, true, true);
            dsSlopeData.SplSlopeDef.AddSplSlopeDefRow(soil.SoilTypeID, 0, 1000, 1, 0, true, false);
        }

        private static double[] Reverse2DPoints(double[] Points)
        {
            MathFunctions.Reverse2DPolyline(ref Points);
            return Points;
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (dsCSData != null && dsCSData.HasChanges())
            {
                DialogResult diaResult = MessageBox.Show("Do you wish to save the changes you have made?", AppName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (diaResult == DialogResult.Yes)
                    SaveProject();
                else if (diaResult == DialogResult.Cancel)
                    return;
            }
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Cut Fill Projects(*.pcs)|*.pcs";
            ofd.Title = "Open a project";
            if (ofd.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    OpenFile(ofd.FileName);
                    RecentProjectsData();
                    this.Text = "AEC CutFill [" + ProjectName + "]";
                }
                catch (Exception ex)
                {
                    ErrorSystem.TraceService(ex.ToString() + ", Time: " + DateTime.Now);
                    MessageBox.Show(ex.Message, AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Cut Fill Projects(*.pcs)|*.pcs";
            sfd.FileName = ProjectName;
            if (sfd.ShowDialog(this) == DialogResult.OK)
            {
                FileInfo fi = new FileInfo(sfd.FileName);
                ProjectLocation = fi.DirectoryName + "\\";
                ProjectName = Path.GetFileNameWithoutExtension(fi.Name);
                drProj.Name = ProjectName;
                drProj.PrjFolderLocation = fi.DirectoryName;
                SaveProject();
                SaveAppData();
                this.Text = "AEC CutFill [" + ProjectName + "]";
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Prints the window as it is shown.
        /// </summary>
        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Bitmap bmp = new Bitmap(Width, Height);
            DrawToBitmap(bmp, new Rectangle(0, 0, Width, Height));
            PrintDocument pd = new PrintDocument();
            pd.PrintPage += (s, pe) => pe.Graphics.DrawImage(bmp, pe.MarginBounds.Location);
            PrintDialog dlg = new PrintDialog();
            dlg.Document = pd;
            if (dlg.ShowDialog(this) == DialogResult.OK)
                pd.Print();
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            FrmSettings frmSettings1 = new FrmSettings("dxf");
            frmSettings1.Show(this);
        }

        /// <summary>
        /// Replaces the right side of the shown template by a copy of its left side.
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            switch (ddlDefinition.Text)
            {
                case "TOP":
                    CopyToRight(dsCSData.TDL, dsCSData.TDR, "TID");
                    break;
                case "SLOPE":
                    CopyToRight(dsCSData.SDL, dsCSData.SDR, "SID");
                    break;
                case "DRAIN":
                    CopyToRight(dsCSData.DDL, dsCSData.DDR, "DID");
                    break;
            }
            InitailzeGraphics();
            Graph();
        }

        private void CopyToRight(DataTable left, DataTable right, string key)
        {
            string filter = key + "='" + ddlTemplate.SelectedValue + "'";
            foreach (DataRow row in right.Select(filter))
                row.Delete();
            foreach (DataRow row in left.Select(filter))
                right.Rows.Add(row.ItemArray);
        }

        private void clearDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The item only opens its sub-menu of level groups.
        }

        private void gLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ClearLevels((int)CoordsGrpType.GL);
        }

        private void formationLevelsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ClearLevels((int)CoordsGrpType.FL);
        }

        /// <summary>
        /// Removes every imported level of one group, as Delete Data does on the Imported Data tab.
        /// </summary>
        private void ClearLevels(int Type)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (MessageBox.Show("Do you want to continue?", AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                foreach (CSData.CoordsRow rw in dsCSData.Coords.Select("Type='" + Type + "'"))
                    dsCSData.Coords.RemoveCoordsRow(rw);
                LoadFLGLPL();
            }
        }

        private void dgvLeft_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void dgvRight_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void dGVInputData_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void cBoxInputData_SelectedIndexChanged(object sender, EventArgs e)
        {
            SeclecIndex = cBoxInputData.SelectedIndex;
            BindInputData();
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedTab == tabPage3)
                LoadFLGLPL();
        }

        private void tbSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both sides stay bound to their grids, so switching tabs needs nothing.
        }

        private void gbDefTemplate_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Keeps each template edit in its row at once, as under Mono the grid undoes a row's
        /// pending edits when the user goes on into its new row, and redraws the preview.
        /// </summary>
        private void dgvDefinitionsTemplate_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            DataRowView item = grid.Rows[e.RowIndex].DataBoundItem as DataRowView;
            if (item != null && !item.IsNew)
                item.EndEdit();
            InitailzeGraphics();
            Graph();
        }

        /// <summary>Mono's private flag of a grid that is adding a row; null elsewhere.</summary>
        private static readonly System.Reflection.FieldInfo GridAddingRow = typeof(DataGridView).GetField("new_row_editing", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        /// <summary>
        /// Under Mono the row a grid adds for the user is its last row and stands for its new row
        /// as well, so that leaving a cell of it adds one or two more rows, keeps nothing typed into
        /// them, and can crash the grid. The row is kept at once, with its key, and the grid's rows
        /// are rebuilt with their new row after it. Offset is the first column shown.
        /// </summary>
        private void dgvDefinitionsTemplate_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            DataView view = (DataView)((BindingSource)grid.DataSource).List;
            int column = Math.Max(grid.CurrentCellAddress.X, 1);
            if (view.Count == 0 || !view[view.Count - 1].IsNew || GridAddingRow == null)
                return;
            RebuildRows(view[view.Count - 1].Row);
            grid.CurrentCell = grid.Rows[view.Count - 1].Cells[column];
        }

        private void dgvDefinitionsTemplate_Leave(object sender, EventArgs e)
        {
            RebuildRows(null);
        }

        /// <summary>
        /// Rebuilds the grids' rows without the rows that hold only their template's key, but for
        /// the row to keep.
        /// </summary>
        private void RebuildRows(DataRow keep)
        {
            bool addLeft = dgvLeft.AllowUserToAddRows, addRight = dgvRight.AllowUserToAddRows;
            EndRowEdits(keep);
            ((BindingSource)dgvLeft.DataSource).ResetBindings(false);
            ((BindingSource)dgvRight.DataSource).ResetBindings(false);
            dgvLeft.AllowUserToAddRows = addLeft;
            dgvRight.AllowUserToAddRows = addRight;
        }

        /// <summary>
        /// Under Mono a grid goes on as if it were still adding a row when its rows are rebuilt, so
        /// that it keeps nothing typed into the next template. This ends that state in both grids,
        /// keeps any row still being added (in its binding source too, which would otherwise remove
        /// it when the grid next cancels its new row), drops the rows with only their key but for
        /// the row to keep, and turns adding off so that the next rebuild clears every row; the
        /// caller turns it back on. Before the grids are bound there is nothing to end.
        /// </summary>
        private void EndRowEdits(DataRow keep = null)
        {
            if (dgvLeft.DataSource == null)
                return;
            foreach (DataGridView grid in new DataGridView[] { dgvLeft, dgvRight })
            {
                if (GridAddingRow != null)
                    GridAddingRow.SetValue(grid, false);
                grid.CurrentCell = null;
                grid.AllowUserToAddRows = false;
            }
            foreach (DataGridView grid in new DataGridView[] { dgvLeft, dgvRight })
            {
                BindingSource source = (BindingSource)grid.DataSource;
                DataView view = (DataView)source.List;
                for (int i = view.Count - 1; i >= 0; i--)
                    if (view[i].IsNew)
                    {
                        ((System.ComponentModel.ICancelAddNew)source).EndNew(i);
                        view[i].EndEdit();
                    }
                foreach (DataRow row in view.Table.Select("Length IS NULL"))
                    if (row != keep)
                        row.Delete();
            }
            dgvLeft.CurrentCell = dgvRight.CurrentCell = null;
        }

        private void chkAddBreakline_CheckedChanged(object sender, EventArgs e)
        {
            txtBLeftBreaklineOffset.Enabled = txtBRightBreaklineOffset.Enabled = chkAddBreakline.Checked;
        }
    }
}

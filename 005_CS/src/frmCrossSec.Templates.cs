/*
 * Edits the cross-section templates and holds a few drawing and settings helpers. Choosing a
 * definition type (TOP, SLOPE or DRAIN) binds the left and right grids to that type's tables
 * through dvLeft and dvRight. Choosing a template then filters both views by its key, and adding a
 * template creates its row and selects it. When a newly added grid row is left, it is stamped with
 * the selected template's key. Handlers on chinageDataGridView make its combo column show names
 * and store ids under Mono. On closing, the user is asked about unsaved changes and the project
 * settings are copied into the application settings, which are written to XML; a definition type
 * has to be chosen before a template, since the filters use the views it sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TerrainLib;

namespace CS
{
    public partial class frmCrossSec : Form
    {
        #region function 
        /// <summary>
        /// Turns the rows of a view into a flat array of (offset, RL) pairs. MaxLefetOffset and
        /// MaxRightOffset are fields that this method never resets, so they keep the extremes of
        /// every call so far. With a single row, the result is a flat segment at that row's RL: for
        /// 'L' it runs from the leftmost offset to the row, otherwise from the row to the rightmost
        /// offset. With several rows, each row adds its pair, and a point at offset 0 is put in
        /// front when the first offset is not 0. For example, rows (-3, 10) and (-6, 9) give [0,
        /// 10, -3, 10, -6, 9]. An empty view gives an empty array.
        /// </summary>
        private double[] GetLines(DataView dvInputs, double dChainage, char LorF)
        {
            List<double> LinePts = new List<double>();
            int CI = 0;

            foreach (DataRowView rRow in dvInputs)
            {
                // MaxLefetOffset keeps the smallest offset seen and MaxRightOffset the largest.
                // Both are updated before the single-row case reads them, so that case always
                // includes the current row.
                if (MaxLefetOffset > Convert.ToDouble(rRow["Offset"]))
                    MaxLefetOffset = Convert.ToDouble(rRow["Offset"]);

                if (MaxRightOffset < Convert.ToDouble(rRow["Offset"]))
                    MaxRightOffset = Convert.ToDouble(rRow["Offset"]);

                if (dvInputs.Count == 1)
                {
                    // If one row has offset -5 and RL 8, and MaxLefetOffset is already -12, 'L'
                    // gives [-12, 8, -5, 8].
                    if (LorF == 'L')
                    {
                        LinePts.Add(MaxLefetOffset);
                        LinePts.Add(Convert.ToDouble(rRow["RL"]));
                        LinePts.Add(Convert.ToDouble(rRow["Offset"]));
                        LinePts.Add(Convert.ToDouble(rRow["RL"]));
                    }
                    else
                    {
                        LinePts.Add(Convert.ToDouble(rRow["Offset"]));
                        LinePts.Add(Convert.ToDouble(rRow["RL"]));
                        LinePts.Add(MaxRightOffset);
                        LinePts.Add(Convert.ToDouble(rRow["RL"]));
                    }
                }
                else
                {
                    // The post-increment makes this true only for the first row of a multi-row
                    // view, and the counter still advances on every row after it.
                    if (CI++ == 0 && Convert.ToDouble(rRow["Offset"]) != 0)
                    {
                        LinePts.Add(0);
                        LinePts.Add(Convert.ToDouble(rRow["RL"]));
                    }
                    LinePts.Add(Convert.ToDouble(rRow["Offset"]));
                    LinePts.Add(Convert.ToDouble(rRow["RL"]));
                }
            }
            return LinePts.ToArray();
        }

        /// <summary>
        /// Loads the chainage, camber, slope and berm settings from drProj into the form's fields,
        /// then builds sample point arrays of (offset, level) pairs in local variables.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Chainage = 100;
            CamberTD = drProj.CamberTD;
            SlopeDefinitionFill = drProj.SlopeDefinitionFill;
            SlopeDefinitionCut = drProj.SlopeDefinitionCut;

            BermFillW = drProj.BermFillW;
            BermCutW = drProj.BermCutW;
            BermConstraintFill = drProj.BermConstraintFill;
            BermConstraintCut = drProj.BermConstraintCut;
            BermSlopeFill = drProj.BermSlopeFill;
            BermSlopeCut = drProj.BermSlopeCut;
            double[] PtsFL_TD = new double[6];
            PtsFL_TD[0] = 0;
            PtsFL_TD[1] = 25;
            PtsFL_TD[2] = -7.5;
            // The level drops by CamberTD per unit of offset. With a camber of 0.02 this gives 25
            // - (-7.5 × 0.02) = 25.15.
            PtsFL_TD[3] = PtsFL_TD[1] - PtsFL_TD[2] * CamberTD;
            PtsFL_TD[4] = -10;
            PtsFL_TD[5] = PtsFL_TD[1] - PtsFL_TD[4] * CamberTD;

            double[] PtsFR_TD = new double[4];
            PtsFR_TD[0] = 0;
            PtsFR_TD[1] = 25;
            PtsFR_TD[2] = 10;
            PtsFR_TD[3] = PtsFR_TD[1] - PtsFR_TD[2] * CamberTD;

            double[] PtsGL = new double[8] { 0, -3, -4.5, -4, -5, -5, -8, -4 };

            double[] PtsGR = new double[6] { 0, -3, 7, -4, 27, -5 };
        }
        #endregion
        private void tbData_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rebinds both grids for the chosen definition type. After any branch, including an
        /// unknown type, the new-row key and the graphics are reset and the graph is redrawn. Any
        /// exception is logged and swallowed.
        /// </summary>
        private void ddlDefinition_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The grid columns only exist after DataSource is set, so each branch binds first
                // and then sets up columns by name and index. Index 1 is Offset and index 2 is
                // Slope in every template type. Each branch turns adding rows back on or off.
                EndRowEdits();
                switch (ddlDefinition.Text)
                {
                    case "TOP":
                        // For TOP, the display and value members are set before the data source;
                        // SLOPE and DRAIN set the data source first.
                        ddlTemplate.DisplayMember = dsCSData.TopDefinition.NameColumn.ColumnName;
                        ddlTemplate.ValueMember = dsCSData.TopDefinition.TIDColumn.ColumnName;
                        ddlTemplate.DataSource = dsCSData.TopDefinition;
                        dvLeft = dsCSData.TDL.DefaultView;
                        dvRight = dsCSData.TDR.DefaultView;
                        tDLBindingSource.DataSource = dvLeft;
                        tDRBindingSource.DataSource = dvRight;
                        if (ddlTemplate.Text != "")
                        {
                            // The filter quotes the selected key as a string literal. It is
                            // applied only when a template is selected; otherwise the view keeps
                            // whatever filter it had. The grids' views are not sorted: under Mono
                            // a grid loses the rows typed into a sorted view, which moves them as
                            // they are committed.
                            dvLeft.RowFilter = "TID='" + ddlTemplate.SelectedValue + "'";
                            dvRight.RowFilter = "TID='" + ddlTemplate.SelectedValue + "'";
                        }
                        dgvLeft.DataSource = tDLBindingSource;
                        dgvRight.DataSource = tDRBindingSource;
                        // The key column is hidden because the RowLeave handlers fill it in from
                        // the selected template.
                        dgvLeft.Columns["TID"].Visible = false;
                        dgvLeft.Columns["TID"].SortMode = DataGridViewColumnSortMode.NotSortable;
                        dgvRight.Columns["TID"].Visible = false;
                        dgvRight.Columns["TID"].SortMode = DataGridViewColumnSortMode.NotSortable;
                        // The grids are shared by all three types, and the other branches hide
                        // columns on them, so columns 1 and 3 are shown again here.
                        dgvLeft.Columns[1].Visible = dgvLeft.Columns[3].Visible = dgvRight.Columns[1].Visible = dgvRight.Columns[3].Visible = true;
                        dgvLeft.AllowUserToAddRows = true;
                        dgvRight.AllowUserToAddRows = true;
                        dgvLeft.AllowUserToDeleteRows = true;
                        dgvRight.AllowUserToDeleteRows = true;
                        dgvRight.RowHeadersWidth = 20;
                        dgvLeft.RowHeadersWidth = 20;
                        dgvLeft.Columns[1].HeaderText = "Offset";
                        dgvLeft.Columns[1].Width = 50;
                        dgvLeft.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        dgvLeft.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;
                        dgvLeft.Columns[2].HeaderText = "Slope";
                        dgvLeft.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        dgvLeft.Columns[2].Width = 60;
                        dgvLeft.Columns[2].SortMode = DataGridViewColumnSortMode.NotSortable;
                        dgvLeft.Columns[3].HeaderText = "Name";
                        dgvLeft.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                        dgvRight.Columns[1].Width = 50;
                        dgvRight.Columns[1].HeaderText = "Offset";
                        dgvRight.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;
                        dgvRight.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        dgvRight.Columns[2].Width = 60;
                        dgvRight.Columns[2].HeaderText = "Slope";
                        dgvRight.Columns[2].SortMode = DataGridViewColumnSortMode.NotSortable;
                        dgvRight.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        dgvRight.Columns[3].HeaderText = "Name";
                        dgvRight.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                        // This also covers the columns that were not set one by one above.
                        foreach (DataGridViewColumn c in dgvLeft.Columns)
                            c.SortMode = DataGridViewColumnSortMode.NotSortable;
                        foreach (DataGridViewColumn c in dgvRight.Columns)
                            c.SortMode = DataGridViewColumnSortMode.NotSortable;
                        break;
                    case "SLOPE":
                        // Each side of a slope template holds exactly the two rows created by
                        // btnAddTemplate_Click, so the Offset column is hidden, the type of both
                        // rows is locked, and rows cannot be added or deleted.
                        ddlTemplate.DataSource = dsCSData.SlopeDefinition;
                        ddlTemplate.DisplayMember = dsCSData.SlopeDefinition.NameColumn.ColumnName;
                        ddlTemplate.ValueMember = dsCSData.SlopeDefinition.SIDColumn.ColumnName;
                        dvLeft = dsCSData.SDL.DefaultView;
                        dvRight = dsCSData.SDR.DefaultView;
                        sDLBindingSource.DataSource = dvLeft;
                        sDRBindingSource.DataSource = dvRight;
                        if (ddlTemplate.Text != "")
                        {
                            dvLeft.RowFilter = "SID='" + ddlTemplate.SelectedValue + "'";
                            dvRight.RowFilter = "SID='" + ddlTemplate.SelectedValue + "'";
                        }
                        dgvLeft.DataSource = sDLBindingSource;
                        dgvRight.DataSource = sDRBindingSource;
                        dgvLeft.Columns["SID"].Visible = false;
                        dgvRight.Columns["SID"].Visible = false;
                        // Rows[0] and Rows[1] throw when the filtered view has fewer than two
                        // rows, for example when no template is selected. The rest of this block
                        // is then skipped and the exception logged, but the sort modes and the
                        // calls after the switch still run.
                        try
                        {
                            dgvLeft.Columns[1].Visible = dgvRight.Columns[1].Visible = false;
                            dgvLeft.Rows[0].Cells["SlopeType"].ReadOnly = dgvRight.Rows[0].Cells["SlopeType"].ReadOnly = true;
                            dgvLeft.Rows[1].Cells["SlopeType"].ReadOnly = dgvRight.Rows[1].Cells["SlopeType"].ReadOnly = true;
                            dgvLeft.AllowUserToAddRows = false;
                            dgvRight.AllowUserToAddRows = false;
                            dgvLeft.AllowUserToDeleteRows = false;
                            dgvRight.AllowUserToDeleteRows = false;
                            dgvRight.RowHeadersWidth = 20;
                            dgvLeft.RowHeadersWidth = 20;
                            dgvLeft.Columns[2].HeaderText = "Slope";
                            dgvLeft.Columns[2].Width = 90;
                            dgvLeft.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                            dgvRight.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                            dgvRight.Columns[2].HeaderText = "Slope";
                            dgvRight.Columns[2].Width = 90;
                        }
                        catch (Exception ex)
                        {
                            ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                        }
                        foreach (DataGridViewColumn c in dgvLeft.Columns)
                            c.SortMode = DataGridViewColumnSortMode.NotSortable;
                        foreach (DataGridViewColumn c in dgvRight.Columns)
                            c.SortMode = DataGridViewColumnSortMode.NotSortable;
                        break;
                    // Drain templates hide the Name column and show Offset and Slope at a width of
                    // 90.
                    case "DRAIN":
                        ddlTemplate.DataSource = dsCSData.DrainDefinition;
                        ddlTemplate.DisplayMember = dsCSData.DrainDefinition.NameColumn.ColumnName;
                        ddlTemplate.ValueMember = dsCSData.DrainDefinition.DIDColumn.ColumnName;

                        dvLeft = dsCSData.DDL.DefaultView;
                        dvRight = dsCSData.DDR.DefaultView;
                        dDLBindingSource.DataSource = dvLeft;
                        dDRBindingSource.DataSource = dvRight;

                        if (ddlTemplate.Text != "")
                        {
                            dvLeft.RowFilter = "DID='" + ddlTemplate.SelectedValue + "'";
                            dvRight.RowFilter = "DID='" + ddlTemplate.SelectedValue + "'";
                        }
                        
                        dgvLeft.DataSource = dDLBindingSource;
                        dgvRight.DataSource = dDRBindingSource;
                        dgvLeft.Columns["DID"].Visible = false;
                        dgvRight.Columns["DID"].Visible = false;
                        dgvLeft.Columns["Name"].Visible = false;
                        dgvRight.Columns["Name"].Visible = false;
                        dgvLeft.Columns[1].Visible = dgvRight.Columns[1].Visible = true;
                        dgvLeft.AllowUserToAddRows = true;
                        dgvRight.AllowUserToAddRows = true;
                        dgvLeft.AllowUserToDeleteRows = true;
                        dgvRight.AllowUserToDeleteRows = true;
                        dgvRight.RowHeadersWidth = 20;
                        dgvLeft.RowHeadersWidth = 20;
                        dgvLeft.Columns[1].HeaderText = "Offset";
                        dgvLeft.Columns[1].Width = 90;
                        dgvLeft.Columns[2].HeaderText = "Slope";
                        dgvLeft.Columns[2].Width = 90;
                        dgvRight.Columns[1].HeaderText = "Offset";
                        dgvRight.Columns[1].Width = 90;
                        dgvRight.Columns[2].HeaderText = "Slope";
                        dgvRight.Columns[2].Width = 90;
                        dgvLeft.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        dgvLeft.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        dgvRight.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        dgvRight.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

                        foreach (DataGridViewColumn c in dgvLeft.Columns)
                            c.SortMode = DataGridViewColumnSortMode.NotSortable;
                        foreach (DataGridViewColumn c in dgvRight.Columns)
                            c.SortMode = DataGridViewColumnSortMode.NotSortable;
                        break;
                    default:
                        break;
                }

                SetNewRowKey();
                InitailzeGraphics();
                Graph();
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }

        /// <summary>
        /// Adds a template of the current definition type under a name the user enters, then
        /// selects it. Nothing happens while the application is busy, or if the input box returns
        /// Cancel or Ignore.
        /// </summary>
        private void btnAddTemplate_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The first letter of the type plus the fixed tail makes the label, so "TOP" becomes
            // "T" + "op" = "Top".
            string STRName = ddlDefinition.SelectedItem.ToString().Substring(0, 1).ToUpper();
            switch (ddlDefinition.Text)
            {
                case "TOP":
                    STRName = STRName + "op";
                    break;
                case "SLOPE":
                    STRName = STRName + "lope";
                    break;
                case "DRAIN":
                    STRName = STRName + "rain";
                    break;
                default:
                    break;
            }
            // The suggested name is the label plus the count plus one, with no space. With three
            // templates listed, it is "Top Template4".
            InputBoxResult x = InputBox.Show("Enter " + STRName + " Template Name", STRName + " Template ", STRName + " Template" + (ddlTemplate.Items.Count + 1).ToString());
            // Under Mono no control of the window has the focus once the input box has closed, and
            // a click in a grid then does not focus it either: what is typed there is lost.
            Focus();
            if (x.ReturnCode == DialogResult.Cancel || x.ReturnCode == DialogResult.Ignore)
            {
                return;
            }
            switch (ddlDefinition.Text)
            {
                case "TOP":
                    try
                    {
                        dsCSData.TopDefinition.AddTopDefinitionRow(x.Text);
                        // The new row is the table's last, and its key is selected in ddlTemplate.
                        // A change of selection runs ddlTemplate_SelectedIndexChanged, which
                        // refilters the grids to this template.
                        ddlTemplate.SelectedValue = dsCSData.TopDefinition[dsCSData.TopDefinition.Rows.Count - 1].TID;
                    }
                    catch (Exception ex)
                    {
                        // Any exception raised while adding, not only a clash of names, is
                        // reported with this message.
                        MessageBox.Show(x.Text + " already exists", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
                case "SLOPE":
                    try
                    {
                        // A slope template is created with one Cut row and one Fill row per side,
                        // both at offset 10. The grid setup in ddlDefinition_SelectedIndexChanged
                        // locks exactly these two rows. They are added after the template is
                        // selected, and they still show because a DataView's filter also applies
                        // to rows added later.
                        CSData.SlopeDefinitionRow sd = dsCSData.SlopeDefinition.AddSlopeDefinitionRow(x.Text);
                        ddlTemplate.SelectedValue = dsCSData.SlopeDefinition[dsCSData.SlopeDefinition.Rows.Count - 1].SID;
                        dsCSData.SDL.AddSDLRow(sd, 10, "100%", "Cut");
                        dsCSData.SDL.AddSDLRow(sd, 10, "50%", "Fill");
                        dsCSData.SDR.AddSDRRow(sd, 10, "100%", "Cut");
                        dsCSData.SDR.AddSDRRow(sd, 10, "50%", "Fill");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(x.Text + " already exists", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
                case "DRAIN":
                    try
                    {
                        dsCSData.DrainDefinition.AddDrainDefinitionRow(x.Text);
                        ddlTemplate.SelectedValue = dsCSData.DrainDefinition[dsCSData.DrainDefinition.Rows.Count - 1].DID;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(x.Text + " already exists", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only filters the current views. The bindings and columns were set up when the definition
        /// type was chosen, so that must happen first. No view is sorted here.
        /// </summary>
        private void ddlTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The add-row settings chosen for the definition type are saved here and put back
                // after the refilter. Whatever runs in between therefore cannot leave them
                // changed.
                bool addLeft = dgvLeft.AllowUserToAddRows, addRight = dgvRight.AllowUserToAddRows;
                EndRowEdits();
                switch (ddlDefinition.Text)
                {
                    case "TOP":
                        if (ddlTemplate.Text != "")
                        {
                            dvLeft.RowFilter = "TID='" + ddlTemplate.SelectedValue + "'";
                            dvRight.RowFilter = "TID='" + ddlTemplate.SelectedValue + "'";
                        }
                        break;
                    case "SLOPE":
                        if (ddlTemplate.Text != "")
                        {
                            dvLeft.RowFilter = "SID='" + ddlTemplate.SelectedValue + "'";
                            dvRight.RowFilter = "SID='" + ddlTemplate.SelectedValue + "'";
                        }
                        break;
                    case "DRAIN":
                        if (ddlTemplate.Text != "")
                        {
                            dvLeft.RowFilter = "DID='" + ddlTemplate.SelectedValue + "'";
                            dvRight.RowFilter = "DID='" + ddlTemplate.SelectedValue + "'";
                        }
                        break;
                    default:
                        break;
                }
                dgvLeft.AllowUserToAddRows = addLeft;
                dgvRight.AllowUserToAddRows = addRight;
                SetNewRowKey();
                InitailzeGraphics();
                Graph();
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }

        /// <summary>
        /// Runs only when rowAdded is set. It gives the new row of the left grid the selected
        /// template's key, which keeps the row inside the view's filter, and then clears the flag.
        /// rowAdded is shared with dgvRight_RowLeave.
        /// </summary>
        private void dgvLeft_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (rowAdded)
                {
                    DataGridViewRow rw = this.dgvLeft.Rows[e.RowIndex];

                    switch (ddlDefinition.Text)
                    {
                        case "TOP":
                            // A null key cell makes ToString throw. The exception is logged, and
                            // rowAdded stays set for the next leave.
                            if (rw.Cells["TID"].Value.ToString() == "")
                            {
                                rw.Cells["TID"].Value = ddlTemplate.SelectedValue;
                            }
                            break;
                        case "SLOPE":
                            // RowCount includes the grid's blank new row. Two slope rows plus that
                            // row make 3, so adding is turned off and the key is not stamped.
                            if (dgvLeft.RowCount > 2)
                            {
                                dgvLeft.AllowUserToAddRows = false;
                                break;
                            }
                            if (rw.Cells["SID"].Value.ToString() == "")
                            {
                                rw.Cells["SID"].Value = ddlTemplate.SelectedValue;
                            }
                            break;
                        case "DRAIN":
                            if (rw.Cells["DID"].Value.ToString() == "")
                            {
                                rw.Cells["DID"].Value = ddlTemplate.SelectedValue;
                            }
                            break;
                        default:
                            break;
                    }
                    rowAdded = false;
                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }

        /// <summary>
        /// Mono's combo cell would store the picked entry's name, which its id column cannot take,
        /// and raises this instead. The edit is ended and the picked entry's id, if another than the
        /// list opened on, is stored; a cell left with no pick keeps its value, such as a Ctrl+D fill.
        /// </summary>
        private void chinageDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            ComboBox picked = chinageDataGridView.EditingControl as ComboBox;
            // Only combo editing controls on data rows are handled; a header row has index -1.
            if (picked == null || e.RowIndex < 0)
                return;
            // The failed edit is dropped first, and only then is the id written straight into the
            // cell.
            chinageDataGridView.CancelEdit();
            // Tag holds the value the list opened on, as set in
            // chinageDataGridView_EditingControlShowing. An unchanged pick therefore leaves the
            // cell as it is.
            if (picked.SelectedValue != null && !picked.SelectedValue.Equals(picked.Tag))
                chinageDataGridView[e.ColumnIndex, e.RowIndex].Value = picked.SelectedValue;
        }

        /// <summary>
        /// The cells of a combo column share its list, so Mono opens a cell's list on the entry
        /// last picked in any of them; it is set to, and remembers, the cell's own entry. A pick ends
        /// the edit at once, as Mono would otherwise keep the cell in edit until it is left twice.
        /// </summary>
        private void chinageDataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Cells of other types bring no ComboBox, and they are left alone.
            ComboBox list = e.Control as ComboBox;
            if (list == null)
                return;
            list.SelectedValue = chinageDataGridView.CurrentCell.Value;
            list.Tag = list.SelectedValue;
            // The editing combo is reused, so the handler is removed before it is added. This
            // keeps one subscription however many times the list is shown.
            list.SelectionChangeCommitted -= chinageList_SelectionChangeCommitted;
            list.SelectionChangeCommitted += chinageList_SelectionChangeCommitted;
        }

        private void chinageList_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Committing here stores the pick as soon as it is made. Under Mono the commit is
            // handled by chinageDataGridView_DataError.
            chinageDataGridView.EndEdit();
        }

        /// <summary>
        /// Mono's combo cell shows its value, the id; the name of the column's entry with that id
        /// is shown instead.
        /// </summary>
        private void chinageDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only int values in combo columns are formatted. The column's DataSource is cast to a
            // BindingSource, so any other kind of source would throw.
            DataGridViewComboBoxColumn column = chinageDataGridView.Columns[e.ColumnIndex] as DataGridViewComboBoxColumn;
            if (column == null || !(e.Value is int))
                return;
            // The scan goes through every entry, so the last entry whose id matches wins. With no
            // match, the id stays on show.
            foreach (DataRowView item in (BindingSource)column.DataSource)
                if (item[column.ValueMember].Equals(e.Value))
                {
                    e.Value = item[column.DisplayMember];
                    e.FormattingApplied = true;
                }
        }

        /// <summary>
        /// Does the same as dgvLeft_RowLeave for the right grid. Since rowAdded is one shared flag,
        /// whichever grid's row is left first clears it.
        /// </summary>
        private void dgvRight_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (rowAdded)
                {
                    DataGridViewRow rw = this.dgvRight.Rows[e.RowIndex];

                    switch (ddlDefinition.Text)
                    {
                        case "TOP":
                            if (rw.Cells["TID"].Value.ToString() == "")
                            {
                                rw.Cells["TID"].Value = ddlTemplate.SelectedValue;
                            }
                            break;
                        case "SLOPE":
                            if (dgvRight.RowCount > 2)
                            {
                                // As on the left, two slope rows plus the blank new row give a
                                // RowCount of 3, which stops further additions.
                                dgvRight.AllowUserToAddRows = false;
                                break;
                            }
                            if (rw.Cells["SID"].Value.ToString() == "")
                            {
                                rw.Cells["SID"].Value = ddlTemplate.SelectedValue;
                            }
                            break;
                        case "DRAIN":
                            if (rw.Cells["DID"].Value.ToString() == "")
                            {
                                rw.Cells["DID"].Value = ddlTemplate.SelectedValue;
                            }
                            break;
                        default:
                            break;
                    }
                    rowAdded = false;
                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }
        private void pnlGraphcut_Paint(object sender, PaintEventArgs e)
        {
            
        }

        /// <summary>
        /// The grid reuses one editing TextBox, so both key filters are removed before the
        /// column's own is added. Without that, each edit would attach it again and fire it
        /// several times, and a filter added for one column would stay on in the others. Column 2
        /// takes slope values with a percent sign, column 1 takes unsigned numbers, and the others
        /// take any key.
        /// </summary>
        private void dgvRight_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                // The handler uses the grid that raised the event, so it can serve more than one
                // grid.
                DataGridView dgvSlopeDef = sender as DataGridView;
                // Removing a handler that is not attached does nothing, so this also works on the
                // first edit.
                e.Control.KeyPress -= new KeyPressEventHandler(txtDoubleWithPercent_KeyPress);
                e.Control.KeyPress -= new KeyPressEventHandler(txtUnsignedDouble_KeyPress);
                if (dgvSlopeDef.CurrentCell.ColumnIndex == 2)
                {
                    if (e.Control is TextBox)
                    {
                        TextBox tb = new TextBox();
                        tb = (TextBox)e.Control;
                        tb.KeyPress -= new KeyPressEventHandler(txtDoubleWithPercent_KeyPress);
                        tb.KeyPress += new KeyPressEventHandler(txtDoubleWithPercent_KeyPress);
                    }
                }
                else if (dgvSlopeDef.CurrentCell.ColumnIndex == 1)
                {
                    if (e.Control is TextBox)
                    {
                        TextBox tb = new TextBox();
                        tb = (TextBox)e.Control;
                        tb.KeyPress -= new KeyPressEventHandler(txtUnsignedDouble_KeyPress);
                        tb.KeyPress += new KeyPressEventHandler(txtUnsignedDouble_KeyPress);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }
        /// <summary>
        /// Checks a typed number when its box is left and rewrites it with three decimals, so
        /// "0.02" becomes "0.020". Parsing uses the current culture. On failure the text is left as
        /// typed, the box takes the focus back and a message is shown.
        /// </summary>
        private void camberTDTextBox_Leave(object sender, EventArgs e)
        {
            try
            {
                TextBox txtbox = sender as TextBox;
                double factor = 0;
                try
                {
                    factor = Convert.ToDouble(txtbox.Text);
                    txtbox.Text = factor.ToString("#0.000");
                }
                catch
                {
                    txtbox.Focus();
                    MessageBox.Show("Invalid data.\nEnter real number.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }

        /// <summary>
        /// Fills the caller's arrays in place. They need at least 6, 4, 8 and 6 elements for
        /// PtsFL_TD, PtsFR_TD, PtsGL and PtsGR. The camber is set to 0.02 here, while the slope and
        /// berm settings are still read from drProj.
        /// </summary>
        private void FormEarthWorkSection(double[] PtsFL_TD, double[] PtsFR_TD, double[] PtsFL_SD, double[] PtsFR_SD, double[] PtsGL, double[] PtsGR)
        {
            Chainage = 100;
            CamberTD = 0.02;
            SlopeDefinitionFill = drProj.SlopeDefinitionFill;
            SlopeDefinitionCut = drProj.SlopeDefinitionCut;

            BermFillW = drProj.BermFillW;
            BermCutW = drProj.BermCutW;
            BermConstraintFill = drProj.BermConstraintFill;
            BermConstraintCut = drProj.BermConstraintCut;
            BermSlopeFill = drProj.BermSlopeFill;
            BermSlopeCut = drProj.BermSlopeCut;

            PtsFL_TD[0] = 0;
            PtsFL_TD[1] = -4.5;
            PtsFL_TD[2] = -7.5;
            PtsFL_TD[3] = PtsFL_TD[1] - PtsFL_TD[2] * CamberTD;
            PtsFL_TD[4] = -10; 
            PtsFL_TD[5] = PtsFL_TD[1] - PtsFL_TD[4] * CamberTD; 
            PtsFR_TD[0] = 0;
            PtsFR_TD[1] = -4.5;
            PtsFR_TD[2] = 10;
            PtsFR_TD[3] = PtsFR_TD[1] - PtsFR_TD[2] * CamberTD;


            PtsGL[0] = 0;
            PtsGL[1] = -4.7; 
            PtsGL[2] = -4.5; 
            PtsGL[3] = -4; 
            PtsGL[4] = -8; 
            PtsGL[5] = -5; 
            PtsGL[6] = -18; 
            PtsGL[7] = -4;

            PtsGR[0] = 0;
            PtsGR[1] = -4.7; 
            PtsGR[2] = 7; 
            PtsGR[3] = -4; 
            PtsGR[4] = 27; 
            PtsGR[5] = -5; 
        }

        /// <summary>
        /// Reads the (x, y, z) triple that starts at index j of IntPts, so j must be the start of a
        /// triple. The triple is copied into PickPtsC, which needs at least 3 elements. Pt1 and Pt2
        /// are corners 0.0001 below and above it in x and y, with z unchanged. For example, (10,
        /// 20, 5) gives Pt1 = (9.9999, 19.9999, 5) and Pt2 = (10.0001, 20.0001, 5).
        /// </summary>
        private void GetCrossingWindowCoords(int j, double[] PickPtsC, double[] IntPts, out double[] Pt1, out double[] Pt2)
        {
            Pt1 = new double[3];
            Pt2 = new double[3];
            PickPtsC[0]= IntPts[j];
            PickPtsC[1] = IntPts[j + 1];
            PickPtsC[2] = IntPts[j + 2];

            Pt1[0] = IntPts[j] - 0.0001;
            Pt1[1] = IntPts[j + 1] - 0.0001;
            Pt1[2] = IntPts[j + 2];

            Pt2[0] = IntPts[j] + 0.0001;
            Pt2[1] = IntPts[j + 1] + 0.0001;
            Pt2[2] = IntPts[j + 2];
        }

        /// <summary>
        /// Yes saves the project and No discards the changes. Cancel keeps the form open and also
        /// skips SaveAppData. Application data is saved whenever a project row exists, even after
        /// No.
        /// </summary>
        private void frmCrossSec_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (dsCSData != null)
            {
                if (dsCSData.HasChanges())
                {
                    DialogResult drSave = MessageBox.Show("Do you wish to save the changes you have made?", AppName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (drSave == DialogResult.Yes) SaveProject();
                    else if(drSave == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            if (dsCSData != null && dsCSData.Project.Rows.Count > 0) SaveAppData();
        }
        #region public Functions
        /// <summary>
        /// Copies the current project's settings into dsApplicationSettings and writes them,
        /// together with the special slopes, to XML under AppDataPath. Both datasets need a row 0
        /// in Project, or the indexing throws. An exception is logged and then rethrown to the
        /// caller.
        /// </summary>
        static public void SaveAppData()
        {
            try
            {
                // Each table is cleared before it is merged, so rows removed from the project also
                // disappear from the settings. Merging with preserveChanges set to false lets the
                // incoming values win.
                dsApplicationSettings.ShoulderDrain.Clear();
                dsApplicationSettings.ShoulderDrain.Merge(dsCSData.ShoulderDrain, false);
                dsApplicationSettings.Project[0].AddBreakline = dsCSData.Project[0].AddBreakline;
                dsApplicationSettings.Project[0].BDACI = dsCSData.Project[0].BDACI;
                dsApplicationSettings.Project[0].BermConstraintCut = dsCSData.Project[0].BermConstraintCut;
                dsApplicationSettings.Project[0].BermConstraintFill = dsCSData.Project[0].BermConstraintFill;
                dsApplicationSettings.Project[0].BermCutW = dsCSData.Project[0].BermCutW;
                dsApplicationSettings.Project[0].BermFillW = dsCSData.Project[0].BermFillW;
                dsApplicationSettings.Project[0].BermSlopeCut = dsCSData.Project[0].BermSlopeCut;
                dsApplicationSettings.Project[0].BermSlopeFill = dsCSData.Project[0].BermSlopeFill;
                dsApplicationSettings.Project[0].BKACI = dsCSData.Project[0].BKACI;
                dsApplicationSettings.Project[0].CAACI = dsCSData.Project[0].CAACI;
                dsApplicationSettings.Project[0].CamberTD = dsCSData.Project[0].CamberTD;
                dsApplicationSettings.Project[0].FAACI = dsCSData.Project[0].FAACI;
                dsApplicationSettings.Project[0].FLACI = dsCSData.Project[0].FLACI;
                dsApplicationSettings.Project[0].GenerateSubgrade = dsCSData.Project[0].GenerateSubgrade;
                dsApplicationSettings.Project[0].GLACI = dsCSData.Project[0].GLACI;
                dsApplicationSettings.Project[0].LeftBreaklineOffset = dsCSData.Project[0].LeftBreaklineOffset;
                dsApplicationSettings.Project[0].Loc = dsCSData.Project[0].Loc;
                dsApplicationSettings.Project[0].Name = dsCSData.Project[0].Name;
                dsApplicationSettings.Project[0].OpenFileLocation = dsCSData.Project[0].OpenFileLocation;
                dsApplicationSettings.Project[0].PLACI = dsCSData.Project[0].PLACI;
                dsApplicationSettings.Project[0].PrjFolderLocation = dsCSData.Project[0].PrjFolderLocation;
                dsApplicationSettings.Project[0].PrjID = dsCSData.Project[0].PrjID;
                dsApplicationSettings.Project[0].RightBreakineOffset = dsCSData.Project[0].RightBreakineOffset;
                dsApplicationSettings.Project[0].SGACI = dsCSData.Project[0].SGACI;
                dsApplicationSettings.Project[0].SlopeDefinitionCut = dsCSData.Project[0].SlopeDefinitionCut;
                dsApplicationSettings.Project[0].SlopeDefinitionFill = dsCSData.Project[0].SlopeDefinitionFill;
                dsApplicationSettings.Project[0].SubgradeThickness = dsCSData.Project[0].SubgradeThickness;
                dsApplicationSettings.Project[0].TXACI = dsCSData.Project[0].TXACI;
                dsApplicationSettings.CrustLayer.Clear();
                dsApplicationSettings.CrustLayer.Merge(dsCSData.CrustLayer, false);
                dsApplicationSettings.RunOptions.Clear();
                dsApplicationSettings.RunOptions.Merge(dsCSData.RunOptions, false);
                // The path is joined with a backslash, and the file is overwritten.
                dsApplicationSettings.WriteXml(AppDataPath + "\\CSData.xml");
                dsSlopeData.WriteXml(AppDataPath + "\\" + SpecialSlopesFileName);
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                throw ex;
            }
        }
        #endregion
    }
}

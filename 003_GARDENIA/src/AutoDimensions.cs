/*
 * Edits a set of drawing-annotation settings kept in a typed DataSet that is saved as an XML file
 * in the user's application-data folder and shared through the static BIM.MenuCommands.xmlDataSet
 * field. The constructor reads or creates that file and seeds a default row in each single-row
 * settings table that is empty. It fills combo boxes from the open drawing's dimension styles,
 * text styles and block names, then copies the first row of each single-row table into plain text
 * boxes, while the grid tabs are bound straight to their tables. Several handlers hide the form,
 * ask the drawing editor for a point, and store its X and its Y, the Y taken relative to a
 * grid-centre level, before showing the form again. OK copies the text boxes back into their rows,
 * accepts all changes and rewrites the XML file; Cancel rejects pending changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GARDENIA
{
    public partial class AutoDimensions : Form
    {
        /// <summary>
        /// Instance helper used for the layer, grid-level and pavement-name calls; the shared
        /// dataset itself is reached through static members instead.
        /// </summary>
        GARDENIA.BIM.MenuCommands mc = new BIM.MenuCommands();
        /// <summary>
        /// Index of the chosen entry in cmbDimStyles1, captured on OK so the caller can read it
        /// after the dialog closes; stays 0 if OK is never pressed.
        /// </summary>
        public int WritingStyle = 0;
        /// <summary>
        /// SelectTab is the tab to open on, counted in the order the tabs were added: 0 is
        /// Dimensions, 7 is Pvmt Qtys. Any exception during setup is shown in a message box, and
        /// the form opens with whatever was filled so far.
        /// </summary>
        public AutoDimensions(int SelectTab)
        {
            try
            {
                InitializeComponent();

                cmbDimStyles1.Visible = false;
                chkShowLeftRightSepartly.Visible = false;

                // The writing-style picker belongs to the Dimensions tab and the left/right check
                // box to the Pvmt Qtys tab, so each is shown only when the form opens on that tab.
                if (SelectTab == 0)
                    cmbDimStyles1.Visible = true;
                else if (SelectTab == 7)
                    chkShowLeftRightSepartly.Visible = true;
               
                // Selects the first of the three fixed writing styles, so WritingStyle reads 0
                // unless the user changes it.
                cmbDimStyles1.SelectedIndex = 0;

                System.IO.FileInfo fileName = new System.IO.FileInfo(Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml");

                // Writes an empty settings file first so that the ReadXml below always has a file
                // to read.
                if (!fileName.Exists)
                {
                    BIM.MenuCommands.xmlDataSet = new DimSettings();
                    BIM.MenuCommands.xmlDataSet.WriteXml(Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml");
                }

                // A fresh instance replaces any dataset left in memory by an earlier opening, so
                // the file on disk is the only starting point.
                BIM.MenuCommands.xmlDataSet = new DimSettings();
                BIM.MenuCommands.xmlDataSet.ReadXml(Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml");

                // Options must hold at least one row, because row 0 is read here and again in
                // btnOK_Click.
                if (BIM.MenuCommands.xmlDataSet.Options.Rows.Count == 0)
                {
                    BIM.MenuCommands.xmlDataSet.Options.AddOptionsRow(false);
                }

                DimSettings.OptionsRow optrow = (DimSettings.OptionsRow)BIM.MenuCommands.xmlDataSet.Options.Rows[0];
                this.chkShowLeftRightSepartly.Checked = optrow.SeparateAreas;

                // Points the grid at the shared dataset's table instead of the form's own
                // DimSettings instance set up by the designer.
                dimNodesBindingSource.DataSource = BIM.MenuCommands.xmlDataSet.DimNodes;

                // The TextSizes table is emptied every time the dialog opens.
                BIM.MenuCommands.xmlDataSet.TextSizes.Clear();

                List<string> dimStyles = new List<string>();

                // Column 8 of dgvNodes is the DimStyleID combo column; its list is filled with the
                // names of the drawing's dimension styles.
                DataGridViewComboBoxColumn cbStyle = (DataGridViewComboBoxColumn)dgvNodes.Columns[8];
                cbStyle.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;

                foreach (AutoCAD.AcadDimStyle item in BIM.MenuCommands.ThisDrawing.DimStyles)
                {
                    cbStyle.Items.AddRange(item.Name);
                }

                // Column 3 of dgvExtraLables and column 3 of dgvDataLabels are their TextStyle
                // combo columns; dgvBlocks column 0 is BlockRef and column 4 is Option.
                DataGridViewComboBoxColumn cbStyle1 = (DataGridViewComboBoxColumn)dgvExtraLables.Columns[3];
                cbStyle1.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;

                DataGridViewComboBoxColumn TextStyle = (DataGridViewComboBoxColumn)dgvNodes.Columns["TextStyle"];
                TextStyle.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;

                DataGridViewComboBoxColumn cbStyle2 = (DataGridViewComboBoxColumn)dgvDataLabels.Columns[3];
                cbStyle2.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;

                DataGridViewComboBoxColumn cbRefBlockName = (DataGridViewComboBoxColumn)dgvBlocks.Columns[0];
                cbRefBlockName.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;

                DataGridViewComboBoxColumn cbBRefOption = (DataGridViewComboBoxColumn)dgvBlocks.Columns[4];
                cbBRefOption.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;

                foreach (AutoCAD.AcadBlock blk in BIM.MenuCommands.ThisDrawing.Blocks)
                {
                    // Block names containing "*" are AutoCAD's internal and anonymous blocks, such
                    // as the model and paper space blocks, so they are kept out of the list.
                    if (!blk.Name.Contains("*"))
                    {
                        cbRefBlockName.Items.Add(blk.Name);
                        
                    }
                }

                foreach (AutoCAD.AcadTextStyle style in BIM.MenuCommands.ThisDrawing.TextStyles)
                {
                    cbStyle1.Items.AddRange(style.Name);
                    TextStyle.Items.AddRange(style.Name);
                    cbStyle2.Items.AddRange(style.Name);
                }

                // Fills nulls in loaded rows so each combo and check-box cell has a value that is
                // in its list. The DimStyleID default takes the first dimension style, so the
                // drawing must have at least one; otherwise the index throws and setup stops in
                // the catch.
                foreach (DimSettings.DimNodesRow item in BIM.MenuCommands.xmlDataSet.DimNodes.Rows)
                {
                    if (item.IsIsBothDirNull())
                        item.IsBothDir = "Both Dir";

                    if (item.IsIsRelativeNull())
                        item.IsRelative = false;

                    if (item.IsDimStyleIDNull())
                        item.DimStyleID = cbStyle.Items[0].ToString();
                }


                // These are the four values offered in the IsBothDir column (column 6); "Both Dir"
                // is also the default written into null rows above.
                string[] options = { "Both Dir", "LF-RT", "LF-LT", "RF-RT" };

                DataGridViewComboBoxColumn cbIsBothDir = (DataGridViewComboBoxColumn)dgvNodes.Columns[6];
                cbIsBothDir.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;

                cbIsBothDir.Items.AddRange(options);



                foreach (AutoCAD.AcadTextStyle item in BIM.MenuCommands.ThisDrawing.TextStyles)
                {
                    
                    cmbStyle.Items.Add(item.Name);
                    cmbStyleSDL.Items.Add(item.Name);

                    cmbArrowStyle.Items.Add(item.Name);
                    cmbCoOrdStyle.Items.Add(item.Name);

                    cmbOGLtextStyle.Items.Add(item.Name);

                    cmbPvmtTextStyle.Items.Add(item.Name);
                   
                }

                cmbOptionList.Items.AddRange(new string[] { "BOTH", "LEFT", "RIGHT" });
                cmbOptionListSDL.Items.AddRange(new string[] { "BOTH", "LEFT", "RIGHT" });
                cmbArrowOption.Items.AddRange(new string[] { "BOTH", "LEFT", "RIGHT" });

                cmbCoOrdOption.Items.AddRange(new string[] { "BOTH", "LEFT", "RIGHT" });

                cbBRefOption.Items.AddRange(new string[] { "BOTH", "LEFT", "RIGHT" }); ;


  
                // The leading 1 is the DimID that btnOK_Click later looks up with FindByDimID(1),
                // so the default row must keep that key.
                if (BIM.MenuCommands.xmlDataSet.DimLeaders_New.Rows.Count == 0)
                {
                    BIM.MenuCommands.xmlDataSet.DimLeaders_New.AddDimLeaders_NewRow(1, 0, 5, 45, 0.5,
                        90, 0, "2", "Standard", 1d);
                }

                DimSettings.DimLeaders_NewRow leadRow =(DimSettings.DimLeaders_NewRow) BIM.MenuCommands.xmlDataSet.DimLeaders_New.Rows[0];

                // IsBothDirsID is used as an index into BOTH/LEFT/RIGHT, which is why the option
                // items are added above before this point.
                this.cmbOptionList.SelectedIndex = leadRow.IsBothDirsID;
                this.txtLeng.Text = leadRow.Length.ToString();
                this.txtAngle.Text = leadRow.Angle.ToString();
                // Heights are shown with two decimals, so a stored 0.5 appears as "0.50".
                this.txtHeight.Text = leadRow.Heigth.ToString("N2");
                this.txtRotation.Text = leadRow.Rotation.ToString();
                this.cmbStyle.Text = leadRow.StyleVal;
                this.txtNode.Text = leadRow.NodeVal;

                this.tabControl1.SelectedIndex = SelectTab;



                // Same default-and-load steps as the TDL leaders above, but for the SDL leader row
                // and its tab.
                if (BIM.MenuCommands.xmlDataSet.DimLeaders_SDL.Rows.Count == 0)
                {
                    BIM.MenuCommands.xmlDataSet.DimLeaders_SDL.AddDimLeaders_SDLRow(1, 0, 5, 45, 0.5,
                        90, 0, "2", "Standard", 1d);
                }

                DimSettings.DimLeaders_SDLRow leadRowSDL = (DimSettings.DimLeaders_SDLRow)BIM.MenuCommands.xmlDataSet.DimLeaders_SDL.Rows[0];

                this.cmbOptionListSDL.SelectedIndex = leadRowSDL.IsBothDirsID;
                this.txtLengSDL.Text = leadRowSDL.Length.ToString();
                this.txtAngleSDL.Text = leadRowSDL.Angle.ToString();
                this.txtHeightSDL.Text = leadRowSDL.Heigth.ToString("N2");
                this.txtRotationSDL.Text = leadRowSDL.Rotation.ToString();
                this.cmbStyleSDL.Text = leadRowSDL.StyleVal;
                this.txtNodeSDL.Text = leadRowSDL.NodeVal;

                this.tabControl1.SelectedIndex = SelectTab;



                // The arrow row's leading 1 is its DimID, which btnOK_Click finds with
                // FindByDimID(1).
                if (BIM.MenuCommands.xmlDataSet.DimArrows.Rows.Count == 0)
                {
                    BIM.MenuCommands.xmlDataSet.DimArrows.AddDimArrowsRow(1, 0, 2, 0.5, 0, "2", "Standard", 1d, "Slope%");
                }

                DimSettings.DimArrowsRow arrRow = (DimSettings.DimArrowsRow)BIM.MenuCommands.xmlDataSet.DimArrows.Rows[0];

                this.cmbArrowOption.SelectedIndex = arrRow.IsBothDirsID;
                this.txtArrowLeng.Text = arrRow.Length.ToString();
                this.txtArrowHeight.Text = arrRow.Heigth.ToString("N2");

                this.cmbArrowStyle.Text = arrRow.StyleVal;
                this.txtArrowNode.Text = arrRow.NodeVal;

                this.tabControl1.SelectedIndex = SelectTab;

                this.cmbFormatArrowValue.Items.AddRange(new string[] { "Slope%", "xH:1V" });
                // The saved text is applied after the items are present; a new default row stores
                // "Slope%".
                this.cmbFormatArrowValue.Text = arrRow.SlopeFormat;

                // Coordinate row seeded with DimID 1, which btnOK_Click finds with FindByDimID(1).
                if (BIM.MenuCommands.xmlDataSet.DimCoOrdinates.Rows.Count == 0)
                {
                    BIM.MenuCommands.xmlDataSet.DimCoOrdinates.AddDimCoOrdinatesRow(1, 0, 5, 45, 0.5,
                        90, 0, "2", "Standard", 0d, 1d);
                }

                DimSettings.DimCoOrdinatesRow coordRow = (DimSettings.DimCoOrdinatesRow)BIM.MenuCommands.xmlDataSet.DimCoOrdinates.Rows[0];

                this.cmbCoOrdOption.SelectedIndex = coordRow.IsBothDirsID;
                this.txtCoOrdLength.Text = coordRow.Length.ToString();
                this.txtCoOrdAngle.Text = coordRow.Angle.ToString();
                this.txtCoOrdHeight.Text = coordRow.Heigth.ToString("N2");
                this.txtCoOrdRotation.Text = coordRow.Rotation.ToString();
                this.cmbCoOrdStyle.Text = coordRow.StyleVal;
                this.txtCoOrdNode.Text = coordRow.NodeVal;
                this.txtCoOrdDistance.Text = coordRow.Distance.ToString();



                if (BIM.MenuCommands.xmlDataSet.OGLs.Rows.Count == 0)
                {
                    BIM.MenuCommands.xmlDataSet.OGLs.AddOGLsRow(86d, 81d, 0.5,0, "Standard");
                }

                DimSettings.OGLsRow OGLRow = (DimSettings.OGLsRow)BIM.MenuCommands.xmlDataSet.OGLs.Rows[0];

                // The stored StyleID is used as an index only while it fits the current list of
                // text styles; for example, a stored 5 with three styles falls back to index 0.
                if (cmbOGLtextStyle.Items.Count > OGLRow.StyleID)
                    cmbOGLtextStyle.SelectedIndex = OGLRow.StyleID;
                else
                    cmbOGLtextStyle.SelectedIndex = 0;

                this.txtYOrdOff.Text = OGLRow.Y_OrdOff.ToString("N3");
                this.txtYOrdLvl.Text = OGLRow.Y_OrdLvl.ToString("N3");
                this.txtOGLTextHt.Text = OGLRow.TextHeight.ToString("N2");


                if (BIM.MenuCommands.xmlDataSet.PvmtLayers.Rows.Count == 0)
                {
                    BIM.MenuCommands.xmlDataSet.PvmtLayers.AddPvmtLayersRow(0, 0.5, 0, "Standard");
                }

                DimSettings.PvmtLayersRow pvmtRow = (DimSettings.PvmtLayersRow)BIM.MenuCommands.xmlDataSet.PvmtLayers.Rows[0];

                // Binds the NodeInterval and TextHeight text boxes straight to this row, so their
                // edits reach the dataset through data binding and btnOK_Click does not copy them.
                pvmtLayersBindingSource.DataSource = pvmtRow;

                // Same range fallback as the OGL style: an out-of-range StyleID selects the first
                // text style.
                if (cmbPvmtTextStyle.Items.Count > pvmtRow.StyleID)
                    cmbPvmtTextStyle.SelectedIndex = pvmtRow.StyleID < cmbPvmtTextStyle.Items.Count ? pvmtRow.StyleID : 0;
                else
                    cmbPvmtTextStyle.SelectedIndex = 0;

                mc.PreparePvementLayers_Short();
                
                pvmtLayersChildBindingSource.DataSource = BIM.MenuCommands.xmlDataSet.PvmtLayersChild;

                // Two sample extra labels are seeded only when the table is empty, so the grid
                // never opens blank the first time.
                if (BIM.MenuCommands.xmlDataSet.ExtraLabels.Rows.Count == 0)
                {
                    BIM.MenuCommands.xmlDataSet.ExtraLabels.AddExtraLabelsRow("09 Jan 2015", 1.0, 0, "Standard", 0, 10, 10, 0, 1);
                    BIM.MenuCommands.xmlDataSet.ExtraLabels.AddExtraLabelsRow("Alex Morgan", 1.0, 0, "Standard", 0, 20, 20, 0, 1);
                }

                extraLabelsBindingSource.DataSource = BIM.MenuCommands.xmlDataSet.ExtraLabels;

                blocksBindingSource.DataSource = BIM.MenuCommands.xmlDataSet.Blocks;

                // Column 1 of dgvDataLabels is the TextString combo; its list holds the fixed
                // quantity names plus the pavement short names added below.
                DataGridViewComboBoxColumn cbQty = (DataGridViewComboBoxColumn)dgvDataLabels.Columns[1];
                cbQty.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;

                if (!cbIsBothDir.Items.Contains("Stations"))
                cbQty.Items.Add("Stations");
                if (!cbIsBothDir.Items.Contains("QtyNetCut"))
                cbQty.Items.Add("QtyNetCut");
                if (!cbIsBothDir.Items.Contains("QtyNetFill"))
                cbQty.Items.Add("QtyNetFill");
                if (!cbIsBothDir.Items.Contains("QtyAllToList"))
                cbQty.Items.Add("QtyAllToList");
                if (!cbIsBothDir.Items.Contains("Measure SGTop"))
                cbQty.Items.Add("Measure SGTop");
                if (!cbIsBothDir.Items.Contains("Measure Toe-Toe"))
                cbQty.Items.Add("Measure Toe-Toe");

                // For each pavement short name except "EMB", adds it to the list and creates a
                // DataLabels row when none has that TextString yet. Quotes are doubled for the
                // DataTable.Select filter, so a name O'X becomes 'O''X'.
                foreach (string shortName in mc.PreparePvementLayers_Short())
                {
                    if (shortName != "EMB")
                    {
                        DataRow[] rows = BIM.MenuCommands.xmlDataSet.DataLabels.Select("TextString='" + shortName.Replace("'", "''") + "'");
                        if (!cbIsBothDir.Items.Contains(shortName))
                        cbQty.Items.Add(shortName);

                        if (rows.Length == 0)
                        {
                            BIM.MenuCommands.xmlDataSet.DataLabels.AddDataLabelsRow(shortName, 1.2, "Standard", 0, 100, 102, 0, false, 0, 0);
                        }
                    }
                }

                // The six fixed names go through the shared AddOrUpdateDataLabels helper, unlike
                // the inline Select-then-add used above for layer names.
                BIM.MenuCommands.AddOrUpdateDataLabels("Stations", 1.2, "Standard", 0, 0, 0, 0);
                BIM.MenuCommands.AddOrUpdateDataLabels("QtyNetCut", 1.2, "Standard", 0, 0, 0, 0);
                BIM.MenuCommands.AddOrUpdateDataLabels("QtyNetFill", 1.2, "Standard", 0, 0, 0, 0);
                BIM.MenuCommands.AddOrUpdateDataLabels("QtyAllToList", 1.2, "Standard", 0, 0, 0, 0);
                BIM.MenuCommands.AddOrUpdateDataLabels("Measure SGTop", 1.2, "Standard", 0, 0, 0, 0);
                BIM.MenuCommands.AddOrUpdateDataLabels("Measure Toe-Toe", 1.2, "Standard", 0, 0, 0, 0);

                // Bound last so the grid shows every row added above.
                dataLabelsBindingSource.DataSource = BIM.MenuCommands.xmlDataSet.DataLabels;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void AutoDimensions_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// An attached handler, even an empty one, stops the grid from showing its default error
        /// dialog for cell values it cannot display or commit, such as a DimStyleID that is not in
        /// the combo list.
        /// </summary>
        private void dgvNodes_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        /// <summary>
        /// Delegates to the general decimal filter below.
        /// </summary>
        private void txtLeng_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.txtDouble_KeyPress(sender, e);
        }


        /// <summary>
        /// Blocks every key except digits, control keys and '.'. A '.' passes only when the text
        /// has none yet, or when the current selection, which the keystroke replaces, contains the
        /// existing one. For example, with "12.5" and nothing selected, '.' is blocked; with ".5"
        /// selected it is allowed.
        /// </summary>
        public void txtDouble_KeyPress(object sender, KeyPressEventArgs e)
        {

            TextBox txtBox = (TextBox)sender;

            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
                if (e.KeyChar.ToString() == ".")
                {
                    if (txtBox.Text.Contains("."))
                    {
                        if (txtBox.SelectedText.Contains("."))
                        {
                            e.Handled = false;
                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        e.Handled = false;
                    }
                }
            }
            else
            {
                if (e.KeyChar == '.' && txtBox.Text.Contains("."))
                    e.Handled = true;

                if (e.KeyChar == '.' && txtBox.Text.Length == 0)
                    e.Handled = true;

                if (Char.IsLetter(e.KeyChar))
                    e.Handled = true;
            }


        }

        /// <summary>
        /// Lets through only number characters and backspace; every other key is blocked, including
        /// control keys other than backspace.
        /// </summary>
        public void txtInt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsNumber(e.KeyChar))
            {
                if (e.KeyChar.ToString() != "\b")
                {
                    e.Handled = true;
                }
            }
        }

        public void txtText_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
            }
            catch
            {

            }



        }


        /// <summary>
        /// Reformats the text to two decimals when focus leaves, for example "3.456" becomes "3.46"
        /// and ".5" becomes "0.50"; text that cannot be parsed becomes "0.00".
        /// </summary>
        public void txtDouble_Leave(object sender, EventArgs e)
        {
            TextBox txtBox = sender as TextBox;

            try
            {

                txtBox.Text = Convert.ToDouble(txtBox.Text).ToString("#0.00");
            }
            catch
            {
                txtBox.Text = "0.00";
            }
        }

        /// <summary>
        /// Normalises to a whole number on leave; text like "2.5" fails Convert.ToInt32 and becomes
        /// "0".
        /// </summary>
        public void txtInt_Leave(object sender, EventArgs e)
        {
            TextBox txtBox = sender as TextBox;

            try
            {
                txtBox.Text = Convert.ToInt32(txtBox.Text).ToString();
            }
            catch
            {
                txtBox.Text = "0";
            }
        }

        /// <summary>
        /// Caps the value at 100, so typing "150" turns the text into "100.00". Empty or unparsable
        /// text only keeps focus in the box.
        /// </summary>
        public void txtPercent_KeyUp(object sender, KeyEventArgs e)
        {
            TextBox txtBox = sender as TextBox;

            try
            {
                if (Convert.ToDouble(txtBox.Text) > 100)
                {
                    txtBox.Text = "100.00";
                }
            }
            catch
            {
                txtBox.Focus();
            }
        }

        private void dgvExtraLables_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        private void dgvNodes_CellClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Column 4 is the Pick button column, and row index -1 is the header. The form is hidden
        /// while the user picks a point in the drawing; the pick's Y minus the grid-centre level
        /// goes into column 2 (YOrd). For example, a pick at Y 105.2 with a centre of 100 stores
        /// 5.2.
        /// </summary>
        private void dgvPvmtLayers_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 4 && e.RowIndex >= 0)
            {
                this.Hide();

                string bottomLayer = "";
                List<double> layerValues = mc.LayerFirstOnRestOff(ref bottomLayer);

                double gridCenter = mc.GridCenterPointLevel(Convert.ToDouble(bottomLayer));

                double[] pt = BIM.MenuCommands.PointfromEditor("Pick point for vertical placement");

                dgvPvmtLayers.Rows[e.RowIndex].Cells[2].Value = pt[1] - gridCenter;


                this.Show();
            }
        }

        /// <summary>
        /// Column 7 is the Pick button; cells 5 and 6 are X_Ord and Y_Ord. X is stored as picked,
        /// and Y is stored relative to the grid-centre level.
        /// </summary>
        private void dgvExtraLables_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 7)
            {
                this.Hide();

                string bottomLayer = "";
                List<double> layerValues = mc.LayerFirstOnRestOff(ref bottomLayer);

                double gridCenter = mc.GridCenterPointLevel(Convert.ToDouble(bottomLayer));

                double[] pt = BIM.MenuCommands.PointfromEditor("Pick Point to place label text");

                dgvExtraLables.Rows[e.RowIndex].Cells[5].Value = pt[0];
                dgvExtraLables.Rows[e.RowIndex].Cells[6].Value = pt[1] - gridCenter;



                this.Show();
            }
        }

        private void dgvExtraLables_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void txtYOrdOff_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Double-clicking the offset box replaces its text with a picked Y relative to the grid
        /// centre, formatted like the loaded value with three decimals.
        /// </summary>
        private void txtYOrdOff_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Hide();

            string bottomLayer = "";
            List<double> layerValues = mc.LayerFirstOnRestOff(ref bottomLayer);

            double gridCenter = mc.GridCenterPointLevel(Convert.ToDouble(bottomLayer));

            double[] pt = BIM.MenuCommands.PointfromEditor("Pick Point to place label text");

            this.txtYOrdOff.Text = (pt[1] - gridCenter).ToString("N3");

            this.Show();
        }



        /// <summary>
        /// Same pick as the offset box, but it fills the level Y-ordinate.
        /// </summary>
        private void txtYOrdLvl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Hide();

            string bottomLayer = "";
            List<double> layerValues = mc.LayerFirstOnRestOff(ref bottomLayer);
            double gridCenter = mc.GridCenterPointLevel(Convert.ToDouble(bottomLayer));
            double[] pt = BIM.MenuCommands.PointfromEditor("Pick Point to place label text");

            this.txtYOrdLvl.Text = (pt[1] - gridCenter).ToString("N3");

            this.Show();
        }

        /// <summary>
        /// Only a double-click in column 4 (Y_Ordinate) starts a pick. The relative Y is rounded to
        /// three decimals, so 12.34567 is stored as 12.346.
        /// </summary>
        private void dgvNodes_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 4 && e.RowIndex >= 0)
            {
                this.Hide();

                string bottomLayer = "";
                List<double> layerValues = mc.LayerFirstOnRestOff(ref bottomLayer);

                double gridCenter = mc.GridCenterPointLevel(Convert.ToDouble(bottomLayer));

                double[] pt = BIM.MenuCommands.PointfromEditor("Pick Point to place label text");


                dgvNodes.Rows[e.RowIndex].Cells["Y_Ordinate"].Value = Math.Round(pt[1] - gridCenter , 3);

                this.Show();
            }
        }

        /// <summary>
        /// Checks the text as it would be after the typed key replaces the selection. Digits,
        /// control keys and one '.' pass; for example, "1.5" with "1." selected accepts '.',
        /// because the remaining text "5" has no '.'.
        /// </summary>
        public void txtUnsignedDouble_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            string str = txtBox.Text;
            str = str.Remove(txtBox.SelectionStart, txtBox.SelectionLength);

            if ((Char.IsControl(e.KeyChar) || Char.IsDigit(e.KeyChar)) ||
                Char.IsNumber(e.KeyChar) || e.KeyChar == '.')
            {
            }
            else
            {
                e.Handled = true;
            }

            if (e.KeyChar == '.' && str.Contains('.'))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Like the unsigned filter, but it also accepts '-'. The resulting text may hold at most
        /// one '-' and one '.'.
        /// </summary>
        public void txtSignedDouble_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            string str = txtBox.Text;
            str = str.Remove(txtBox.SelectionStart, txtBox.SelectionLength);

            if ((Char.IsControl(e.KeyChar) || Char.IsDigit(e.KeyChar)) ||
                Char.IsNumber(e.KeyChar) || e.KeyChar == '.' || e.KeyChar == '-')
            {
            }
            else
            {
                e.Handled = true;
            }

            if (e.KeyChar == '.' && str.Contains('.'))
            {
                e.Handled = true;
            }

            if (e.KeyChar == '-' && str.Contains('-'))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Lets through digits, control keys and commas, for node lists such as "2,4,7".
        /// </summary>
        public void txtCommaSeparateInt_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            string str = txtBox.Text;
            str = str.Remove(txtBox.SelectionStart, txtBox.SelectionLength);

            if ((Char.IsControl(e.KeyChar) || Char.IsDigit(e.KeyChar)) ||
                Char.IsNumber(e.KeyChar) || e.KeyChar == ',')
            {
            }
            else
            {
                e.Handled = true;
            }

            if (e.KeyChar == ',' && (str.LastIndexOf(",") == txtBox.SelectionStart) && str.Length == 0)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Accepts digits, one '.', one '-' and one '%'. A '%' is blocked when it would come first
        /// or right after a lone '-'. A digit is blocked when the caret sits after an existing '%',
        /// so "12%" with the caret at the end rejects '3'.
        /// </summary>
        public void txtDoubleWithPercent_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            string str = txtBox.Text;
            str = str.Remove(txtBox.SelectionStart, txtBox.SelectionLength);

            if ((Char.IsControl(e.KeyChar) || Char.IsDigit(e.KeyChar)) ||
                Char.IsNumber(e.KeyChar) || e.KeyChar == '.' || e.KeyChar == '-' || e.KeyChar == '%')
            {
            }
            else
            {
                e.Handled = true;
            }

            if (e.KeyChar == '.' && str.Contains('.'))
            {
                e.Handled = true;
            }

            if (e.KeyChar == '-' && str.Contains('-'))
            {
                e.Handled = true;
            }

            if (e.KeyChar == '%' && (str.Contains('%') ||
                str.Length == 0 || (str.Length == 1 && str.Contains("-"))))
            {
                e.Handled = true;
            }

            if (Char.IsNumber(e.KeyChar))
            {
                if (txtBox.SelectionStart > (str.LastIndexOf('%')) && str.Contains('%'))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Columns 5 to 8 are X_Ord, Y_Ord, X_OrdR and Y_OrdR, and DataBoundItem is null on the
        /// grid's new-row placeholder, so a double-click there does nothing. The check box state is
        /// also saved on the row as LeftRightQty.
        /// </summary>
        private void dgvDataLabels_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            List<string> skipCoOrdEntry = new List<string>() { "Stations", "QtyAllToList", "Measure SGTop", "Measure Toe-Toe" };
            if ((e.ColumnIndex == 5 || e.ColumnIndex == 6 || e.ColumnIndex == 7 || e.ColumnIndex == 8)
                && e.RowIndex >= 0 && dgvDataLabels.Rows[e.RowIndex].DataBoundItem != null)
            {
                this.Hide();

                string bottomLayer = "";
                List<double> layerValues = mc.LayerFirstOnRestOff(ref bottomLayer);

                DimSettings.DataLabelsRow rw = (DimSettings.DataLabelsRow)((DataRowView)(dgvDataLabels.Rows[e.RowIndex].DataBoundItem)).Row;
                rw.LeftRightQty = chkShowLeftRightSepartly.Checked;

                double gridCenter = mc.GridCenterPointLevel(Convert.ToDouble(bottomLayer));

                // With separate areas on, each name outside the skip list gets two picks, left
                // then right, written straight to the row. Otherwise one pick fills X_Ord and
                // Y_Ord through the grid cells.
                if (chkShowLeftRightSepartly.Checked && (!skipCoOrdEntry.Contains(rw.TextString)))
                {
                    double[] ptLeft = BIM.MenuCommands.PointfromEditor("Pick Point to place " + rw.TextString + " left area text");

                    rw.X_Ord = ptLeft[0];
                    rw.Y_Ord = ptLeft[1] - gridCenter;

                    double[] ptRight = BIM.MenuCommands.PointfromEditor("Pick Point to place " + rw.TextString + " right area text");

                    rw.X_OrdR = ptRight[0];
                    rw.Y_OrdR = ptRight[1] - gridCenter;
                }
                else
                {
                    double[] pt = BIM.MenuCommands.PointfromEditor("Pick Point to place  " + rw.TextString + "  area text");

                    dgvDataLabels.Rows[e.RowIndex].Cells[5].Value = pt[0];
                    dgvDataLabels.Rows[e.RowIndex].Cells[6].Value = pt[1] - gridCenter;
                }

                this.Show();
            }
        }

        /// <summary>
        /// Rejects every dataset change made since the last AcceptChanges, including edits made
        /// through the grids and bound text boxes; the file is not rewritten.
        /// </summary>
        public void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                BIM.MenuCommands.xmlDataSet.RejectChanges();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;

            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Captured first, so the caller sees the chosen writing style whenever the save
                // succeeds.
                this.WritingStyle = this.cmbDimStyles1.SelectedIndex;

                DimSettings.OptionsRow optRow = (DimSettings.OptionsRow)BIM.MenuCommands.xmlDataSet.Options.Rows[0];
                optRow.SeparateAreas = chkShowLeftRightSepartly.Checked;

                DimSettings.DimLeaders_NewRow leadRow = BIM.MenuCommands.xmlDataSet.DimLeaders_New.FindByDimID(1);

                leadRow.IsBothDirsID = this.cmbOptionList.SelectedIndex;
                leadRow.Length = Convert.ToDouble(this.txtLeng.Text);
                leadRow.Angle = Convert.ToDouble(this.txtAngle.Text);
                leadRow.Heigth = Convert.ToDouble(this.txtHeight.Text);
                leadRow.Rotation = Convert.ToDouble(this.txtRotation.Text);
                leadRow.StyleID = this.cmbStyle.SelectedIndex;
                leadRow.NodeVal = this.txtNode.Text;
                leadRow.StyleVal = this.cmbStyle.Text;

                DimSettings.DimLeaders_SDLRow leadRowSDL = BIM.MenuCommands.xmlDataSet.DimLeaders_SDL.FindByDimID(1);

                leadRowSDL.IsBothDirsID = this.cmbOptionListSDL.SelectedIndex;
                leadRowSDL.Length = Convert.ToDouble(this.txtLengSDL.Text);
                leadRowSDL.Angle = Convert.ToDouble(this.txtAngleSDL.Text);
                leadRowSDL.Heigth = Convert.ToDouble(this.txtHeightSDL.Text);
                leadRowSDL.Rotation = Convert.ToDouble(this.txtRotationSDL.Text);
                leadRowSDL.StyleID = this.cmbStyleSDL.SelectedIndex;
                leadRowSDL.NodeVal = this.txtNodeSDL.Text;
                leadRowSDL.StyleVal = this.cmbStyleSDL.Text;



                DimSettings.DimArrowsRow arrRow = BIM.MenuCommands.xmlDataSet.DimArrows.FindByDimID(1);

                arrRow.IsBothDirsID = this.cmbArrowOption.SelectedIndex;
                arrRow.Length = Convert.ToDouble(this.txtArrowLeng.Text);
                arrRow.Heigth = Convert.ToDouble(this.txtArrowHeight.Text);
                arrRow.StyleID = this.cmbArrowStyle.SelectedIndex;
                arrRow.StyleVal = this.cmbArrowStyle.Text;
                arrRow.NodeVal = this.txtArrowNode.Text;
                arrRow.SlopeFormat = this.cmbFormatArrowValue.Text;



                DimSettings.DimCoOrdinatesRow coordRow = BIM.MenuCommands.xmlDataSet.DimCoOrdinates.FindByDimID(1);

                coordRow.IsBothDirsID = this.cmbCoOrdOption.SelectedIndex;
                coordRow.Length = Convert.ToDouble(this.txtCoOrdLength.Text);
                coordRow.Angle = Convert.ToDouble(this.txtCoOrdAngle.Text);
                coordRow.Heigth = Convert.ToDouble(this.txtCoOrdHeight.Text);
                coordRow.Rotation = Convert.ToDouble(this.txtCoOrdRotation.Text);
                coordRow.Distance = Convert.ToDouble(this.txtCoOrdDistance.Text);
                coordRow.StyleID = this.cmbCoOrdStyle.SelectedIndex;
                coordRow.NodeVal = this.txtCoOrdNode.Text;
                coordRow.StyleVal = this.cmbCoOrdStyle.Text;

                // The OGL and pavement rows are looked up by key 1; the pavement interval and
                // height are already on the row through binding, so only its style is copied here.
                DimSettings.OGLsRow OGLRow = BIM.MenuCommands.xmlDataSet.OGLs.FindByOGLID(1);
                OGLRow.Y_OrdOff = Convert.ToDouble(this.txtYOrdOff.Text);
                OGLRow.Y_OrdLvl = Convert.ToDouble(this.txtYOrdLvl.Text);
                OGLRow.TextHeight = Convert.ToDouble(this.txtOGLTextHt.Text);
                OGLRow.StyleID = this.cmbOGLtextStyle.SelectedIndex;
                OGLRow.TextStyle= this.cmbOGLtextStyle.Text;

                DimSettings.PvmtLayersRow pvmtRow = BIM.MenuCommands.xmlDataSet.PvmtLayers.FindByPvmtID(1);

                pvmtRow.StyleID = this.cmbPvmtTextStyle.SelectedIndex;
                pvmtRow.TextStyle = this.cmbPvmtTextStyle.Text;



                // Accepts the changes before saving, so after a successful OK a later
                // RejectChanges can no longer undo these edits.
                BIM.MenuCommands.xmlDataSet.AcceptChanges();
                BIM.MenuCommands.xmlDataSet.WriteXml(Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml");


                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            catch (Exception ex)
            {
                // Drops this dialog's pending edits so the shared dataset keeps only what was last
                // accepted.
                BIM.MenuCommands.xmlDataSet.RejectChanges();
                MessageBox.Show(ex.Message);
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.Close();
                return;
            }
            // The dialog closes with OK once the save above has succeeded.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            
            this.Close();
        }

        private void dgvDataLabels_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        /// <summary>
        /// Column 3 is the Pick button column; the picked X and the relative Y go into the X_Ord
        /// and Y_Ord cells, columns 1 and 2.
        /// </summary>
        private void dgvBlocks_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 3)
            {
                this.Hide();

                string bottomLayer = "";
                List<double> layerValues = mc.LayerFirstOnRestOff(ref bottomLayer);

                double gridCenter = mc.GridCenterPointLevel(Convert.ToDouble(bottomLayer));

                double[] pt = BIM.MenuCommands.PointfromEditor("Pick Point to place block");


                dgvBlocks.Rows[e.RowIndex].Cells[1].Value = pt[0];
                dgvBlocks.Rows[e.RowIndex].Cells[2].Value = pt[1] - gridCenter;



                this.Show();
            }
        }

        private void dgvBlocks_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }


    }
}

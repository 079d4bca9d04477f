/*
 * Collects the run options for cross-section generation and picks the two level types to compare,
 * sharing its state through static fields on frmCrossSec and the first RunOptions row of
 * frmCrossSec.dsCSData. The constructor totals the crust layer thickness into the first Project
 * row. Load makes sure a RunOptions row exists, copying it from the application settings when the
 * project has none, then fills the controls and the static fields from that row. Start writes the
 * control values back to both places and, based on the checked radio button, sets Level1_Type and
 * Level2_Type before closing with OK. Some check handlers write statics at once, so those changes
 * stay even if the dialog is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace CS
{
    public class FrmStartProcess : Form 
    {
        #region Class Constants and Variables       
        
        /// <summary>
        /// Ground-to-formation pair by default; a Start branch overwrites this pair only when it
        /// closes the dialog with OK.
        /// </summary>
        protected internal short Level1_Type = (short)CoordsGrpType.GL;
        protected internal short Level2_Type = (short)CoordsGrpType.FL;
        /// <summary>
        /// Backing field for GenerateSubgrade; it is set only in btnStart_Click from
        /// chkbxSGThnkness, not on every toggle of that box.
        /// </summary>
        private bool _GenerateSubgrade; 
        #endregion

        #region Controls
        private System.Windows.Forms.ComboBox cBoxProgressLevel1;
        private System.Windows.Forms.ComboBox cBoxProgressLevel2;
        private System.Windows.Forms.Label lblSelectPL1;
        private System.Windows.Forms.Label lblSelectPL2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ComboBox cBoxProgressLevel;
        private System.Windows.Forms.Label lblSelectPL;
        private System.Windows.Forms.RadioButton radioBtn_PL1PL2;
        private System.Windows.Forms.RadioButton radioBtn_GLPL;
        private System.Windows.Forms.RadioButton radioBtn_GLFL;
        private System.Windows.Forms.CheckBox chkbxSGThnkness;
        private System.Windows.Forms.TextBox txtSGThckness;
        private System.Windows.Forms.BindingSource projectBindingSource;
        /// <summary>
        /// Design-time data set that projectBindingSource starts on; Load repoints that binding
        /// source to frmCrossSec.dsCSData.
        /// </summary>
        private CSData cSData;
        private System.Windows.Forms.CheckBox chkGaps;
        private System.Windows.Forms.DataGridView dgvGAPS;
        private System.Windows.Forms.DataGridViewTextBoxColumn fromDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn toDataGridViewTextBoxColumn;
        private System.Windows.Forms.BindingSource dtGapsBindingSource;
        /// <summary>
        /// Design-time data set behind dtGapsBindingSource; Load replaces that source with
        /// frmCrossSec.dtGAPs.
        /// </summary>
        private dstemp dstemp;
        private System.Windows.Forms.TextBox txtCrustThickness;
        private System.Windows.Forms.CheckBox chkTopDefinition;
        private System.Windows.Forms.ComboBox ddlSlopeTypeforCUT;
        private System.Windows.Forms.CheckBox chkChainageMode;
        private System.Windows.Forms.CheckBox chkverticalThickness;
        private System.Windows.Forms.CheckBox chkAppendDrains;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox gbSBPRounding;
        private System.Windows.Forms.TextBox txtRPOffetOnShoulder;
        private System.Windows.Forms.TextBox txtRPOffetOnSlope;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox ddlSlopeTypeforFill;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cmbDefaultSlopes;
        private System.Windows.Forms.TextBox txtTrimAtSubGrade;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox gpCarrriageWay;
        private System.Windows.Forms.TextBox txtLSFLN;
        private System.Windows.Forms.TextBox txtFSFFN;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chkSBPRoundingRequired;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Default Constructors
        public FrmStartProcess()
        {
            InitializeComponent();
            //get the subgrade thickness from the CrustLayer table
            object total = frmCrossSec.dsCSData.CrustLayer.Compute("Sum(Thk)", "");
            // Compute with an empty filter sums Thk over all rows, and gives DBNull when the table
            // is empty or every Thk is null; in that case SubgradeThickness keeps its old value.
            if (total != null && total != DBNull.Value)
            {
                // The first Project row is the one that txtCrustThickness and txtSGThckness show
                // once Load binds projectBindingSource to dsCSData.
                CSData.ProjectRow row = (CSData.ProjectRow)frmCrossSec.dsCSData.Project.Rows[0];
                row.SubgradeThickness = Convert.ToDouble(total);
            }
        }
        #endregion

        #region Properties
        public bool GenerateSubgrade
        {
            get { return _GenerateSubgrade; }
            set { _GenerateSubgrade = value; }
        }
        #endregion

        #region Button Click Methods
        /// <summary>
        /// It closes the form, when cancel buttton is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // btnCancel also has DialogResult.Cancel set in the designer, so a modal caller gets
            // Cancel from this button either way.
            Close();
            DialogResult = DialogResult.Cancel ;
        }
        
        /// <summary>
        /// Copies every option into both RunOptions[0] and the matching static field on frmCrossSec
        /// before the level choice is checked, so those values are stored even when the dialog
        /// stays open. A number box left empty or unparsable, such as a lone ".", is reported and
        /// the dialog stays open, with the options before it stored.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            // This stays outside the try, so the rounding flag is stored even when a number box
            // below fails to parse.
            frmCrossSec.dsCSData.RunOptions[0].SBPRounding = frmCrossSec.isSBPRoundRequired = chkSBPRoundingRequired.Checked;       
            try
            {
                // The order of these lines decides what gets stored on failure. For example, an
                // empty txtFSFFN stores the trim and shoulder offsets but not the end segment
                // count or the slope offset.
                frmCrossSec.dsCSData.RunOptions[0].SmoothJoiningSubGrade = frmCrossSec.trimSubGradeAtSuperElevation = Convert.ToDouble(txtTrimAtSubGrade.Text);
                frmCrossSec.dsCSData.RunOptions[0].OffsetSBPShoulder = frmCrossSec.RPOffetOnShoulder = Convert.ToDouble(txtRPOffetOnShoulder.Text);            
                frmCrossSec.dsCSData.RunOptions[0].ExTDLStartSegment = frmCrossSec.FistSegFromFirstNode =  Convert.ToInt32(txtFSFFN.Text);
                frmCrossSec.dsCSData.RunOptions[0].ExTDLEndSegment = frmCrossSec.LastSegFromLastNode = Convert.ToInt32(txtLSFLN.Text);
                frmCrossSec.dsCSData.RunOptions[0].OffSetSBPSlope = frmCrossSec.RPOffetOnSlope = Convert.ToDouble(txtRPOffetOnSlope.Text);
                // Adds one to map the combo index to the enum. For example, "Flatter Slopes" at
                // index 1 becomes (DefaultSlopeTypes)2.
                frmCrossSec.defaultSlopeType = (DefaultSlopeTypes)(cmbDefaultSlopes.SelectedIndex + 1); 
                this.txtCrustThickness.Enabled = chkTopDefinition.Checked;
                frmCrossSec.dsCSData.RunOptions[0].ChainagesModeInKM = chkChainageMode.Checked;
                frmCrossSec.dsCSData.RunOptions[0].TDLFromCrust = frmCrossSec.TopDefSetToCrustTOP = chkTopDefinition.Checked;
                frmCrossSec.dsCSData.RunOptions[0].VerticleThickness = frmCrossSec.haveVerticalThickness = chkverticalThickness.Checked;
                frmCrossSec.dsCSData.RunOptions[0].AppendDrains = frmCrossSec.bAppendDrains = chkAppendDrains.Checked;
                GenerateSubgrade = chkbxSGThnkness.Checked;
            
                // These store combo indexes, not soil type IDs; Load restores the selection from
                // the same indexes.
                frmCrossSec.dsCSData.RunOptions[0].SDforCut =ddlSlopeTypeforCUT.SelectedIndex;
                frmCrossSec.dsCSData.RunOptions[0].SDforFill = ddlSlopeTypeforFill.SelectedIndex;
                frmCrossSec.dsCSData.RunOptions[0].DefaultSlopeOnError = cmbDefaultSlopes.SelectedIndex;
                frmCrossSec.bSpecialSlope = true;
                // Sets the chainage multiplier to 1000 for kilometre input and 1 otherwise. Load
                // repeats the same rule, and chkChainageMode has no handler of its own.
                if (chkChainageMode.Checked)
                    frmCrossSec.KMtoMeters = 1000;
                else
                    frmCrossSec.KMtoMeters = 1;
                // Any conversion failure here is swallowed so it cannot block Start. An ID already
                // assigned before the failure keeps its new value, and the other keeps its
                // previous one.
                try
                {
                    frmCrossSec.SoilTypeID4CUT = Convert.ToInt32(this.ddlSlopeTypeforCUT.SelectedValue);
                    frmCrossSec.SoilTypeID4FILL = Convert.ToInt32(this.ddlSlopeTypeforFill.SelectedValue);
                }
                catch
                { }
                // A blank crust box gives 0. Any other text that does not parse throws
                // FormatException into the catch below.
                frmCrossSec.CrustThickness = (txtCrustThickness.Text.Trim() == "")? 0: Convert.ToDouble(txtCrustThickness.Text.Trim());
            }
            catch (FormatException)
            {
                TerrainLib.BL.eMsgBox("Invalid data.\nEnter real number.");
                return;
            }
            // The branch taken follows the checked radio button, and only a branch that sets both
            // level types closes the dialog.
            if (radioBtn_PL1PL2.Checked)
            {
                // If either box has no selection, nothing happens and the dialog stays open
                // without a message.
                if (cBoxProgressLevel1.SelectedIndex != -1 && cBoxProgressLevel2.SelectedIndex != -1)
                {
                    // Compares the selected group types as strings, so the same type in both boxes
                    // is rejected.
                    if (cBoxProgressLevel1.SelectedValue.ToString() != cBoxProgressLevel2.SelectedValue.ToString())
                    {
                        Level1_Type = Convert.ToInt16(cBoxProgressLevel1.SelectedValue);
                        Level2_Type = Convert.ToInt16(cBoxProgressLevel2.SelectedValue);
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    else if (cBoxProgressLevel1.SelectedValue.ToString() == cBoxProgressLevel2.SelectedValue.ToString())
                    {
                        TerrainLib.BL.eMsgBox("Both the levels cannot be same. Retry!");
                    }
                }
            }
            else if (radioBtn_GLPL.Checked)
            {
                // With no progress level selected, the dialog stays open silently.
                if (cBoxProgressLevel.SelectedIndex != -1)
                {
                    Level1_Type = (short)CoordsGrpType.GL;
                    Level2_Type = Convert.ToInt16(cBoxProgressLevel.SelectedValue);
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else if (radioBtn_GLFL.Checked)
            {
                // The ground-to-formation choice needs no selection and always closes with OK.
                Level1_Type = (short)CoordsGrpType.GL;
                Level2_Type = (short)CoordsGrpType.FL;
                DialogResult = DialogResult.OK;
                Close();
            }
        }
        

        #endregion
        /// <summary>
        /// While, this form in loaded, the data source of various controls on this form are being assigned here
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmStartProcess_Load(object sender, EventArgs e)
        {
            CSData.RunOptionsRow runRow = null;
            CSData csdata;
            // A missing RunOptions table is handled by merging the settings into a fresh typed
            // CSData that has the full schema. That new object then replaces the static reference.
            if (frmCrossSec.dsApplicationSettings.RunOptions == null)
            {
                csdata = new CSData();
                csdata.Merge(frmCrossSec.dsApplicationSettings);
                frmCrossSec.dsApplicationSettings = csdata;
            }
            if (frmCrossSec.dsApplicationSettings.RunOptions.Rows.Count == 0)
            {
                // Seeds one default settings row so that Rows[0] below always exists.
                frmCrossSec.dsApplicationSettings.RunOptions.AddRunOptionsRow(true, false, true, true, true, 0.5, 1, 1, 0.5, 0.5 , 0,0,0);
            }


            if (frmCrossSec.dsCSData.RunOptions == null)
            {
                csdata = new CSData();
                csdata.Merge(frmCrossSec.dsCSData);
                frmCrossSec.dsCSData = csdata;
            }
            // A project without run options takes a merged copy of the settings table, so row 0
            // exists before it is read.
            if (frmCrossSec.dsCSData.RunOptions.Rows.Count == 0)
            {
                runRow = (CSData.RunOptionsRow)frmCrossSec.dsApplicationSettings.RunOptions.Rows[0];
                frmCrossSec.dsCSData.RunOptions.Merge(frmCrossSec.dsApplicationSettings.RunOptions,false);
            }

            // From here on, every control and static field is filled from this project row, not
            // from the settings row.
            runRow = (CSData.RunOptionsRow)frmCrossSec.dsCSData.RunOptions.Rows[0];
            chkTopDefinition.Checked = frmCrossSec.TopDefSetToCrustTOP = runRow.TDLFromCrust;
            chkverticalThickness.Checked = frmCrossSec.haveVerticalThickness = runRow.VerticleThickness;
            chkSBPRoundingRequired.Checked = frmCrossSec.isSBPRoundRequired = runRow.SBPRounding;
            chkAppendDrains.Checked = frmCrossSec.bAppendDrains = runRow.AppendDrains;
            // The static field is set first and the text box shows its string form, so box and
            // field start out equal.
            frmCrossSec.trimSubGradeAtSuperElevation = runRow.SmoothJoiningSubGrade;
            txtTrimAtSubGrade.Text = frmCrossSec.trimSubGradeAtSuperElevation.ToString();    
            
            frmCrossSec.RPOffetOnShoulder  = runRow.OffsetSBPShoulder;
            txtRPOffetOnShoulder.Text = frmCrossSec.RPOffetOnShoulder.ToString();
            
            frmCrossSec.RPOffetOnSlope = runRow.OffSetSBPSlope;
            txtRPOffetOnSlope.Text = frmCrossSec.RPOffetOnSlope.ToString();

            frmCrossSec.FistSegFromFirstNode = runRow.ExTDLStartSegment;
            txtFSFFN.Text = frmCrossSec.FistSegFromFirstNode.ToString();

            frmCrossSec.LastSegFromLastNode = runRow.ExTDLEndSegment;
            txtLSFLN.Text = frmCrossSec.LastSegFromLastNode.ToString();
            
            chkChainageMode.Checked = runRow.ChainagesModeInKM;
            if(chkChainageMode.Checked)
                frmCrossSec.KMtoMeters = 1000;
            else
                frmCrossSec.KMtoMeters = 1;

            // Each combo gets its own Copy of SplSlope. Two combos bound to one table would share
            // a CurrencyManager, and selecting in one would move the other.
            ddlSlopeTypeforCUT.DataSource = (SpecialSlope.SplSlopeDataTable)frmCrossSec.dsSlopeData.SplSlope.Copy(); ;
            ddlSlopeTypeforCUT.DisplayMember = "SoilType";
            ddlSlopeTypeforCUT.ValueMember = "SoilTypeID";
            ddlSlopeTypeforFill.DataSource = (SpecialSlope.SplSlopeDataTable)frmCrossSec.dsSlopeData.SplSlope.Copy(); ;
            ddlSlopeTypeforFill.DisplayMember = "SoilType";
            ddlSlopeTypeforFill.ValueMember = "SoilTypeID";
            
            dtGapsBindingSource.DataSource = frmCrossSec.dtGAPs;
            
            // The two options that start from ground level are enabled only when a GL coordinate
            // group exists, found by FindByType.
            CSData.CoordsGroupRow grpCZeroRow = frmCrossSec.dsCSData.CoordsGroup.FindByType((int)CoordsGrpType.GL );
            if (grpCZeroRow != null)
            {
                radioBtn_GLFL.Enabled = true;
                radioBtn_GLPL.Enabled = true;
            }
            else
            {
                radioBtn_GLFL.Enabled = false;
                radioBtn_GLPL.Enabled = false;
            }
            // Rebinding to the live data set makes both thickness boxes and the show-subgrade
            // checkbox reflect the project row.
            projectBindingSource.DataSource = frmCrossSec.dsCSData;
            projectBindingSource.DataMember = frmCrossSec.dsCSData.Project.TableName;

            // Three separate data sets give the three progress-level combos independent
            // selections.
            CSData dataset1 = new CSData();
            CSData dataset2 = new CSData();
            CSData datasetGLPL = new CSData();

            // Initial enabling follows the radio buttons, of which radioBtn_GLFL is checked by
            // default in the designer.
            cBoxProgressLevel.Enabled = radioBtn_GLPL.Checked;
            cBoxProgressLevel1.Enabled = radioBtn_PL1PL2.Checked;
            cBoxProgressLevel2.Enabled = radioBtn_PL1PL2.Checked;
            chkbxSGThnkness.Enabled = radioBtn_GLFL.Checked;
            txtSGThckness.Enabled = radioBtn_GLFL.Checked;
            // A stored index at or past the item count falls back to 0. For example,
            // DefaultSlopeOnError 5 with three items selects index 0. Setting the index also fires
            // cmbDefaultSlopes_SelectedIndexChanged.
            cmbDefaultSlopes.SelectedIndex = cmbDefaultSlopes.Items.Count > runRow.DefaultSlopeOnError ? runRow.DefaultSlopeOnError : 0;
            ddlSlopeTypeforCUT.SelectedIndex = ddlSlopeTypeforCUT.Items.Count > runRow.SDforCut ? runRow.SDforCut : 0;
            ddlSlopeTypeforFill.SelectedIndex = ddlSlopeTypeforFill.Items.Count > runRow.SDforFill ? runRow.SDforFill : 0;


            try
            {
                foreach (CSData.CoordsGroupRow row in frmCrossSec.dsCSData.CoordsGroup.Rows)
                {
                    // Lists only groups whose type is above FL, which leaves out the GL and FL
                    // groups.
                    if (Convert.ToInt16(row.Type) > (int)CoordsGrpType.FL)
                    {
                        dataset1.CoordsGroup.AddCoordsGroupRow(Convert.ToString(row.GroupName), Convert.ToInt16(row.Type));
                        dataset2.CoordsGroup.AddCoordsGroupRow(Convert.ToString(row.GroupName), Convert.ToInt16(row.Type));
                        datasetGLPL.CoordsGroup.AddCoordsGroupRow(Convert.ToString(row.GroupName), Convert.ToInt16(row.Type));
                    }
                }

                cBoxProgressLevel.DataSource = datasetGLPL.CoordsGroup;
                cBoxProgressLevel1.DataSource = dataset1.CoordsGroup;
                cBoxProgressLevel2.DataSource = dataset2.CoordsGroup;
                cBoxProgressLevel.DisplayMember = datasetGLPL.CoordsGroup.GroupNameColumn.ColumnName;
                cBoxProgressLevel1.DisplayMember = dataset1.CoordsGroup.GroupNameColumn.ColumnName;
                // Uses datasetGLPL's column names, which match dataset2's because both come from
                // the same typed schema.
                cBoxProgressLevel2.DisplayMember = datasetGLPL.CoordsGroup.GroupNameColumn.ColumnName;
                cBoxProgressLevel.ValueMember = datasetGLPL.CoordsGroup.TypeColumn.ColumnName;
                cBoxProgressLevel1.ValueMember = dataset1.CoordsGroup.TypeColumn.ColumnName;
                cBoxProgressLevel2.ValueMember = datasetGLPL.CoordsGroup.TypeColumn.ColumnName;
            }
            catch (Exception)
            {
                throw;
            }

            

        }
        #region CheckChange Methods
        //functions for Radio buttons Check Changes
        private void radioBtn_GLPL_CheckedChanged(object sender, EventArgs e)
        {
            // Enables the single progress-level combo only while the ground-to-progress option is
            // checked.
            cBoxProgressLevel.Enabled = radioBtn_GLPL.Checked;
        }
        private void radioBtn_PL1PL2_CheckedChanged(object sender, EventArgs e)
        {
            cBoxProgressLevel1.Enabled = radioBtn_PL1PL2.Checked;
            cBoxProgressLevel2.Enabled = radioBtn_PL1PL2.Checked;
        }
        private void chkbxSGThnkness_CheckedChanged(object sender, EventArgs e)
        {
            txtSGThckness.Enabled = chkbxSGThnkness.Checked;
        }

        /// <summary>
        /// The grid is shown or hidden and the form resized. The gaps table itself is not cleared
        /// here.
        /// </summary>
        private void chkGaps_CheckedChanged(object sender, EventArgs e)
        {
            if (chkGaps.Checked)
            {
                Size = new System.Drawing.Size(460, 426);
                dgvGAPS.Visible = true;
                
            }
            else
            {
                DialogResult _Ans;
                _Ans = MessageBox.Show(this, "Gaps data will be erased. Do you want to continue?",
                Application.ProductName, MessageBoxButtons.OKCancel);
              
                if (_Ans == DialogResult.OK)                
                {
                    Size = new System.Drawing.Size(460, 310);
                    dgvGAPS.Visible = false;
                }
                else
	            {
                    // Re-checking the box raises this handler again with Checked true, so it goes
                    // through the show branch.
                    chkGaps.Checked = true;                    
	            }
            }
        }
        /// <summary>
        /// Copies the current show-subgrade state to frmCrossSec.GenerateGradeRegions immediately,
        /// not only on Start.
        /// </summary>
        private void radioBtn_GLFL_Click(object sender, EventArgs e)
        {
            chkbxSGThnkness.Enabled = radioBtn_GLFL.Checked;
            frmCrossSec.GenerateGradeRegions = chkbxSGThnkness.Checked;
        }
        private void chkTopDefinition_Click(object sender, EventArgs e)
        {
            // Writes the static at once; btnStart_Click writes it again together with
            // RunOptions.TDLFromCrust.
            this.txtCrustThickness.Enabled = chkTopDefinition.Checked;
            frmCrossSec.TopDefSetToCrustTOP = chkTopDefinition.Checked;
        }
        private void chkVerticleThickness_CheckedChanged(object sender, EventArgs e)
        {
            frmCrossSec.haveVerticalThickness = chkverticalThickness.Checked;
        }
        private void chkAppendDrains_CheckedChanged(object sender, EventArgs e)
        {
            frmCrossSec.bAppendDrains = chkAppendDrains.Checked;
        }
        #endregion

        /// <summary>
        /// Accepts control keys, digits and one '.' only. The check runs on the text with the
        /// current selection removed, so typing '.' over a selected '.' is allowed. For example,
        /// with "1.5" and no selection, a second '.' is rejected.
        /// </summary>
        public void txtUnsignedDouble_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox T = (TextBox)sender;
            string total;

            total = T.Text;
            total = total.Remove(T.SelectionStart, T.SelectionLength);
            if (!(char.IsControl(e.KeyChar)) && !(char.IsDigit(e.KeyChar)) && !(char.IsNumber(e.KeyChar))
            && e.KeyChar != '.')
            {
                e.Handled = true;
            }
            else if (e.KeyChar == '.' && total.Contains("."))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Blocks every key that is not a control key or a digit, so the text boxes it serves
        /// accept only unsigned whole numbers.
        /// </summary>
        public void txtUnsignedInt_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox T = (TextBox)sender;
            string total;
            total = T.Text;
            total = total.Remove(T.SelectionStart, T.SelectionLength);
            if (!(char.IsControl(e.KeyChar)) && !(char.IsDigit(e.KeyChar)) && !(char.IsNumber(e.KeyChar)))
            {
                e.Handled = true;
            }
        }

        private void cmbDefaultSlopes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the static in step with each change, including the one raised when Load sets
            // SelectedIndex.
            frmCrossSec.defaultSlopeType = (DefaultSlopeTypes)(cmbDefaultSlopes.SelectedIndex + 1);
        }

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container that owns the binding sources and the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers. Both thickness boxes bind to SubgradeThickness
        /// and the show-subgrade box binds to GenerateSubgrade through projectBindingSource, while
        /// the three number filters serve the offset, trim and segment boxes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label label7;
            System.Windows.Forms.Label label1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmStartProcess));
            this.cBoxProgressLevel1 = new System.Windows.Forms.ComboBox();
            this.cBoxProgressLevel2 = new System.Windows.Forms.ComboBox();
            this.lblSelectPL1 = new System.Windows.Forms.Label();
            this.lblSelectPL2 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.gpCarrriageWay = new System.Windows.Forms.GroupBox();
            this.txtLSFLN = new System.Windows.Forms.TextBox();
            this.txtFSFFN = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.txtTrimAtSubGrade = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbDefaultSlopes = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.ddlSlopeTypeforFill = new System.Windows.Forms.ComboBox();
            this.gbSBPRounding = new System.Windows.Forms.GroupBox();
            this.txtRPOffetOnShoulder = new System.Windows.Forms.TextBox();
            this.txtRPOffetOnSlope = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.chkAppendDrains = new System.Windows.Forms.CheckBox();
            this.chkverticalThickness = new System.Windows.Forms.CheckBox();
            this.chkChainageMode = new System.Windows.Forms.CheckBox();
            this.ddlSlopeTypeforCUT = new System.Windows.Forms.ComboBox();
            this.txtCrustThickness = new System.Windows.Forms.TextBox();
            this.projectBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.cSData = new CSData();
            this.chkTopDefinition = new System.Windows.Forms.CheckBox();
            this.dgvGAPS = new System.Windows.Forms.DataGridView();
            this.fromDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dtGapsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dstemp = new dstemp();
            this.chkGaps = new System.Windows.Forms.CheckBox();
            this.radioBtn_GLFL = new System.Windows.Forms.RadioButton();
            this.radioBtn_PL1PL2 = new System.Windows.Forms.RadioButton();
            this.txtSGThckness = new System.Windows.Forms.TextBox();
            this.chkbxSGThnkness = new System.Windows.Forms.CheckBox();
            this.radioBtn_GLPL = new System.Windows.Forms.RadioButton();
            this.lblSelectPL = new System.Windows.Forms.Label();
            this.cBoxProgressLevel = new System.Windows.Forms.ComboBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkSBPRoundingRequired = new System.Windows.Forms.CheckBox();
            label7 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            this.panel2.SuspendLayout();
            this.gpCarrriageWay.SuspendLayout();
            this.gbSBPRounding.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cSData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvGAPS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtGapsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dstemp)).BeginInit();
            this.SuspendLayout();
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(253, 333);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(106, 13);
            label7.TabIndex = 49;
            label7.Text = "Subgrade Thickness:";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(187, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(86, 13);
            label1.TabIndex = 59;
            label1.Text = "Crust Thickness:";
            // 
            // cBoxProgressLevel1
            // 
            this.cBoxProgressLevel1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxProgressLevel1.FormattingEnabled = true;
            this.cBoxProgressLevel1.Location = new System.Drawing.Point(178, 475);
            this.cBoxProgressLevel1.Name = "cBoxProgressLevel1";
            this.cBoxProgressLevel1.Size = new System.Drawing.Size(232, 21);
            this.cBoxProgressLevel1.TabIndex = 1;
            // 
            // cBoxProgressLevel2
            // 
            this.cBoxProgressLevel2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxProgressLevel2.FormattingEnabled = true;
            this.cBoxProgressLevel2.Location = new System.Drawing.Point(178, 499);
            this.cBoxProgressLevel2.Name = "cBoxProgressLevel2";
            this.cBoxProgressLevel2.Size = new System.Drawing.Size(232, 21);
            this.cBoxProgressLevel2.TabIndex = 2;
            // 
            // lblSelectPL1
            // 
            this.lblSelectPL1.AutoSize = true;
            this.lblSelectPL1.Location = new System.Drawing.Point(27, 478);
            this.lblSelectPL1.Name = "lblSelectPL1";
            this.lblSelectPL1.Size = new System.Drawing.Size(134, 13);
            this.lblSelectPL1.TabIndex = 3;
            this.lblSelectPL1.Text = "Select First Progress level:";
            // 
            // lblSelectPL2
            // 
            this.lblSelectPL2.AutoSize = true;
            this.lblSelectPL2.Location = new System.Drawing.Point(27, 502);
            this.lblSelectPL2.Name = "lblSelectPL2";
            this.lblSelectPL2.Size = new System.Drawing.Size(148, 13);
            this.lblSelectPL2.TabIndex = 4;
            this.lblSelectPL2.Text = "Select Second Progress level:";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(440, 235);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(67, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStart.Location = new System.Drawing.Point(373, 235);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(67, 23);
            this.btnStart.TabIndex = 6;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.chkSBPRoundingRequired);
            this.panel2.Controls.Add(this.gpCarrriageWay);
            this.panel2.Controls.Add(this.txtTrimAtSubGrade);
            this.panel2.Controls.Add(this.label8);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.cmbDefaultSlopes);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.ddlSlopeTypeforFill);
            this.panel2.Controls.Add(this.gbSBPRounding);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.chkAppendDrains);
            this.panel2.Controls.Add(this.chkverticalThickness);
            this.panel2.Controls.Add(this.chkChainageMode);
            this.panel2.Controls.Add(this.ddlSlopeTypeforCUT);
            this.panel2.Controls.Add(label1);
            this.panel2.Controls.Add(this.txtCrustThickness);
            this.panel2.Controls.Add(this.chkTopDefinition);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnStart);
            this.panel2.Controls.Add(this.dgvGAPS);
            this.panel2.Controls.Add(this.chkGaps);
            this.panel2.Controls.Add(this.radioBtn_GLFL);
            this.panel2.Controls.Add(label7);
            this.panel2.Controls.Add(this.radioBtn_PL1PL2);
            this.panel2.Controls.Add(this.txtSGThckness);
            this.panel2.Controls.Add(this.lblSelectPL2);
            this.panel2.Controls.Add(this.chkbxSGThnkness);
            this.panel2.Controls.Add(this.radioBtn_GLPL);
            this.panel2.Controls.Add(this.lblSelectPL1);
            this.panel2.Controls.Add(this.lblSelectPL);
            this.panel2.Controls.Add(this.cBoxProgressLevel2);
            this.panel2.Controls.Add(this.cBoxProgressLevel1);
            this.panel2.Controls.Add(this.cBoxProgressLevel);
            this.panel2.Location = new System.Drawing.Point(4, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(514, 265);
            this.panel2.TabIndex = 8;
            // 
            // gpCarrriageWay
            // 
            this.gpCarrriageWay.Controls.Add(this.txtLSFLN);
            this.gpCarrriageWay.Controls.Add(this.txtFSFFN);
            this.gpCarrriageWay.Controls.Add(this.label9);
            this.gpCarrriageWay.Controls.Add(this.label10);
            this.gpCarrriageWay.Location = new System.Drawing.Point(255, 161);
            this.gpCarrriageWay.Name = "gpCarrriageWay";
            this.gpCarrriageWay.Size = new System.Drawing.Size(249, 70);
            this.gpCarrriageWay.TabIndex = 77;
            this.gpCarrriageWay.TabStop = false;
            this.gpCarrriageWay.Text = "Pavement Width";
            // 
            // txtLSFLN
            // 
            this.txtLSFLN.Location = new System.Drawing.Point(216, 43);
            this.txtLSFLN.Name = "txtLSFLN";
            this.txtLSFLN.Size = new System.Drawing.Size(27, 21);
            this.txtLSFLN.TabIndex = 75;
            this.txtLSFLN.Text = "1";
            this.txtLSFLN.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedInt_KeyPress);
            // 
            // txtFSFFN
            // 
            this.txtFSFFN.Location = new System.Drawing.Point(216, 17);
            this.txtFSFFN.Name = "txtFSFFN";
            this.txtFSFFN.Size = new System.Drawing.Size(27, 21);
            this.txtFSFFN.TabIndex = 74;
            this.txtFSFFN.Text = "1";
            this.txtFSFFN.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedInt_KeyPress);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 46);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(135, 13);
            this.label9.TabIndex = 73;
            this.label9.Text = "Exclude TDL end segments";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 20);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(140, 13);
            this.label10.TabIndex = 72;
            this.label10.Text = "Exclude TDL start segments";
            // 
            // txtTrimAtSubGrade
            // 
            this.txtTrimAtSubGrade.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTrimAtSubGrade.Location = new System.Drawing.Point(455, 113);
            this.txtTrimAtSubGrade.Name = "txtTrimAtSubGrade";
            this.txtTrimAtSubGrade.Size = new System.Drawing.Size(46, 21);
            this.txtTrimAtSubGrade.TabIndex = 76;
            this.txtTrimAtSubGrade.Text = "0.5";
            this.txtTrimAtSubGrade.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(252, 116);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(197, 26);
            this.label8.TabIndex = 75;
            this.label8.Text = "Smooth joining offset for SubGrade Top\r\n(in medians at super elevated section)";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 85);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(160, 13);
            this.label6.TabIndex = 74;
            this.label6.Text = "If slope doesn't fall in conditions";
            // 
            // cmbDefaultSlopes
            // 
            this.cmbDefaultSlopes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDefaultSlopes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDefaultSlopes.FormattingEnabled = true;
            this.cmbDefaultSlopes.Items.AddRange(new object[] {
            "Steeper Slopes",
            "Flatter Slopes",
            "Match Previous Slope"});
            this.cmbDefaultSlopes.Location = new System.Drawing.Point(211, 81);
            this.cmbDefaultSlopes.Name = "cmbDefaultSlopes";
            this.cmbDefaultSlopes.Size = new System.Drawing.Size(293, 21);
            this.cmbDefaultSlopes.TabIndex = 73;
            this.cmbDefaultSlopes.SelectedIndexChanged += new System.EventHandler(this.cmbDefaultSlopes_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 59);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(126, 13);
            this.label5.TabIndex = 74;
            this.label5.Text = "Slope Definitions for FILL";
            // 
            // ddlSlopeTypeforFill
            // 
            this.ddlSlopeTypeforFill.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ddlSlopeTypeforFill.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlSlopeTypeforFill.FormattingEnabled = true;
            this.ddlSlopeTypeforFill.Location = new System.Drawing.Point(187, 56);
            this.ddlSlopeTypeforFill.Name = "ddlSlopeTypeforFill";
            this.ddlSlopeTypeforFill.Size = new System.Drawing.Size(317, 21);
            this.ddlSlopeTypeforFill.TabIndex = 73;
            // 
            // gbSBPRounding
            // 
            this.gbSBPRounding.Controls.Add(this.txtRPOffetOnShoulder);
            this.gbSBPRounding.Controls.Add(this.txtRPOffetOnSlope);
            this.gbSBPRounding.Controls.Add(this.label4);
            this.gbSBPRounding.Controls.Add(this.label3);
            this.gbSBPRounding.Location = new System.Drawing.Point(7, 159);
            this.gbSBPRounding.Name = "gbSBPRounding";
            this.gbSBPRounding.Size = new System.Drawing.Size(233, 70);
            this.gbSBPRounding.TabIndex = 72;
            this.gbSBPRounding.TabStop = false;
            this.gbSBPRounding.Text = "   Rounding at Slope Break Point (SBP)";
            this.toolTip1.SetToolTip(this.gbSBPRounding, "Rounding at Slope Break Point(SBP) will not be generated if any offset is set zero.\r\n");
            // 
            // txtRPOffetOnShoulder
            // 
            this.txtRPOffetOnShoulder.Location = new System.Drawing.Point(197, 43);
            this.txtRPOffetOnShoulder.Name = "txtRPOffetOnShoulder";
            this.txtRPOffetOnShoulder.Size = new System.Drawing.Size(30, 21);
            this.txtRPOffetOnShoulder.TabIndex = 75;
            this.txtRPOffetOnShoulder.Text = "0.5";
            this.txtRPOffetOnShoulder.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // txtRPOffetOnSlope
            // 
            this.txtRPOffetOnSlope.Location = new System.Drawing.Point(197, 17);
            this.txtRPOffetOnSlope.Name = "txtRPOffetOnSlope";
            this.txtRPOffetOnSlope.Size = new System.Drawing.Size(30, 21);
            this.txtRPOffetOnSlope.TabIndex = 74;
            this.txtRPOffetOnSlope.Text = "0.5";
            this.txtRPOffetOnSlope.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 46);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(171, 13);
            this.label4.TabIndex = 73;
            this.label4.Text = "Offset from SBP towards Shoulder";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(155, 13);
            this.label3.TabIndex = 72;
            this.label3.Text = "Offset from SBP towards Slope";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 35);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(126, 13);
            this.label2.TabIndex = 71;
            this.label2.Text = "Slope Definitions for CUT";
            // 
            // chkAppendDrains
            // 
            this.chkAppendDrains.AutoSize = true;
            this.chkAppendDrains.Location = new System.Drawing.Point(7, 109);
            this.chkAppendDrains.Name = "chkAppendDrains";
            this.chkAppendDrains.Size = new System.Drawing.Size(96, 17);
            this.chkAppendDrains.TabIndex = 70;
            this.chkAppendDrains.Text = "Append Drains";
            this.chkAppendDrains.UseVisualStyleBackColor = true;
            this.chkAppendDrains.CheckedChanged += new System.EventHandler(this.chkAppendDrains_CheckedChanged);
            // 
            // chkverticalThickness
            // 
            this.chkverticalThickness.AutoSize = true;
            this.chkverticalThickness.Checked = true;
            this.chkverticalThickness.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkverticalThickness.Location = new System.Drawing.Point(311, 8);
            this.chkverticalThickness.Name = "chkverticalThickness";
            this.chkverticalThickness.Size = new System.Drawing.Size(110, 17);
            this.chkverticalThickness.TabIndex = 69;
            this.chkverticalThickness.Text = "Vertical Thickness";
            this.chkverticalThickness.UseVisualStyleBackColor = true;
            this.chkverticalThickness.CheckedChanged += new System.EventHandler(this.chkVerticleThickness_CheckedChanged);
            // 
            // chkChainageMode
            // 
            this.chkChainageMode.AutoSize = true;
            this.chkChainageMode.Checked = true;
            this.chkChainageMode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkChainageMode.Location = new System.Drawing.Point(7, 133);
            this.chkChainageMode.Name = "chkChainageMode";
            this.chkChainageMode.Size = new System.Drawing.Size(163, 17);
            this.chkChainageMode.TabIndex = 68;
            this.chkChainageMode.Text = "Chainages are in given in KM";
            this.chkChainageMode.UseVisualStyleBackColor = true;
            // 
            // ddlSlopeTypeforCUT
            // 
            this.ddlSlopeTypeforCUT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ddlSlopeTypeforCUT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlSlopeTypeforCUT.FormattingEnabled = true;
            this.ddlSlopeTypeforCUT.Location = new System.Drawing.Point(187, 31);
            this.ddlSlopeTypeforCUT.Name = "ddlSlopeTypeforCUT";
            this.ddlSlopeTypeforCUT.Size = new System.Drawing.Size(317, 21);
            this.ddlSlopeTypeforCUT.TabIndex = 67;
            // 
            // txtCrustThickness
            // 
            this.txtCrustThickness.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.projectBindingSource, "SubgradeThickness", true));
            this.txtCrustThickness.Location = new System.Drawing.Point(272, 6);
            this.txtCrustThickness.Name = "txtCrustThickness";
            this.txtCrustThickness.ReadOnly = true;
            this.txtCrustThickness.Size = new System.Drawing.Size(35, 21);
            this.txtCrustThickness.TabIndex = 60;
            this.txtCrustThickness.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // projectBindingSource
            // 
            this.projectBindingSource.DataMember = "Project";
            this.projectBindingSource.DataSource = this.cSData;
            // 
            // cSData
            // 
            this.cSData.DataSetName = "CSData";
            this.cSData.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // chkTopDefinition
            // 
            this.chkTopDefinition.AutoSize = true;
            this.chkTopDefinition.Checked = true;
            this.chkTopDefinition.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTopDefinition.Location = new System.Drawing.Point(7, 8);
            this.chkTopDefinition.Name = "chkTopDefinition";
            this.chkTopDefinition.Size = new System.Drawing.Size(173, 17);
            this.chkTopDefinition.TabIndex = 58;
            this.chkTopDefinition.Text = "Top Definition set to Crust Top";
            this.chkTopDefinition.UseVisualStyleBackColor = true;
            this.chkTopDefinition.Click += new System.EventHandler(this.chkTopDefinition_Click);
            // 
            // dgvGAPS
            // 
            this.dgvGAPS.AutoGenerateColumns = false;
            this.dgvGAPS.BackgroundColor = System.Drawing.Color.White;
            this.dgvGAPS.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvGAPS.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.fromDataGridViewTextBoxColumn,
            this.toDataGridViewTextBoxColumn});
            this.dgvGAPS.DataSource = this.dtGapsBindingSource;
            this.dgvGAPS.Location = new System.Drawing.Point(144, 359);
            this.dgvGAPS.Name = "dgvGAPS";
            this.dgvGAPS.RowHeadersWidth = 25;
            this.dgvGAPS.Size = new System.Drawing.Size(251, 114);
            this.dgvGAPS.TabIndex = 53;
            this.dgvGAPS.Visible = false;
            // 
            // fromDataGridViewTextBoxColumn
            // 
            this.fromDataGridViewTextBoxColumn.DataPropertyName = "From";
            this.fromDataGridViewTextBoxColumn.HeaderText = "From";
            this.fromDataGridViewTextBoxColumn.Name = "fromDataGridViewTextBoxColumn";
            // 
            // toDataGridViewTextBoxColumn
            // 
            this.toDataGridViewTextBoxColumn.DataPropertyName = "To";
            this.toDataGridViewTextBoxColumn.HeaderText = "To";
            this.toDataGridViewTextBoxColumn.Name = "toDataGridViewTextBoxColumn";
            // 
            // dtGapsBindingSource
            // 
            this.dtGapsBindingSource.DataMember = "dtGaps";
            this.dtGapsBindingSource.DataSource = this.dstemp;
            // 
            // dstemp
            // 
            this.dstemp.DataSetName = "dstemp";
            this.dstemp.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // chkGaps
            // 
            this.chkGaps.AutoSize = true;
            this.chkGaps.Location = new System.Drawing.Point(12, 359);
            this.chkGaps.Name = "chkGaps";
            this.chkGaps.Size = new System.Drawing.Size(72, 17);
            this.chkGaps.TabIndex = 52;
            this.chkGaps.Text = "Add Gaps";
            this.chkGaps.UseVisualStyleBackColor = true;
            this.chkGaps.CheckedChanged += new System.EventHandler(this.chkGaps_CheckedChanged);
            // 
            // radioBtn_GLFL
            // 
            this.radioBtn_GLFL.AutoSize = true;
            this.radioBtn_GLFL.Checked = true;
            this.radioBtn_GLFL.Location = new System.Drawing.Point(12, 310);
            this.radioBtn_GLFL.Name = "radioBtn_GLFL";
            this.radioBtn_GLFL.Size = new System.Drawing.Size(281, 17);
            this.radioBtn_GLFL.TabIndex = 7;
            this.radioBtn_GLFL.TabStop = true;
            this.radioBtn_GLFL.Text = "Cross-Sections between Ground and Formation levels";
            this.radioBtn_GLFL.UseVisualStyleBackColor = true;
            this.radioBtn_GLFL.Click += new System.EventHandler(this.radioBtn_GLFL_Click);
            // 
            // radioBtn_PL1PL2
            // 
            this.radioBtn_PL1PL2.AutoSize = true;
            this.radioBtn_PL1PL2.Location = new System.Drawing.Point(12, 453);
            this.radioBtn_PL1PL2.Name = "radioBtn_PL1PL2";
            this.radioBtn_PL1PL2.Size = new System.Drawing.Size(240, 17);
            this.radioBtn_PL1PL2.TabIndex = 9;
            this.radioBtn_PL1PL2.Text = "Cross-Sections between two Progress Levels";
            this.radioBtn_PL1PL2.UseVisualStyleBackColor = true;
            this.radioBtn_PL1PL2.CheckedChanged += new System.EventHandler(this.radioBtn_PL1PL2_CheckedChanged);
            // 
            // txtSGThckness
            // 
            this.txtSGThckness.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.projectBindingSource, "SubgradeThickness", true));
            this.txtSGThckness.Location = new System.Drawing.Point(359, 330);
            this.txtSGThckness.Name = "txtSGThckness";
            this.txtSGThckness.Size = new System.Drawing.Size(35, 21);
            this.txtSGThckness.TabIndex = 50;
            // 
            // chkbxSGThnkness
            // 
            this.chkbxSGThnkness.AutoSize = true;
            this.chkbxSGThnkness.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.projectBindingSource, "GenerateSubgrade", true));
            this.chkbxSGThnkness.Location = new System.Drawing.Point(12, 332);
            this.chkbxSGThnkness.Name = "chkbxSGThnkness";
            this.chkbxSGThnkness.Size = new System.Drawing.Size(101, 17);
            this.chkbxSGThnkness.TabIndex = 51;
            this.chkbxSGThnkness.Text = "Show Subgrade";
            this.chkbxSGThnkness.UseVisualStyleBackColor = true;
            this.chkbxSGThnkness.CheckedChanged += new System.EventHandler(this.chkbxSGThnkness_CheckedChanged);
            // 
            // radioBtn_GLPL
            // 
            this.radioBtn_GLPL.AutoSize = true;
            this.radioBtn_GLPL.Location = new System.Drawing.Point(12, 403);
            this.radioBtn_GLPL.Name = "radioBtn_GLPL";
            this.radioBtn_GLPL.Size = new System.Drawing.Size(271, 17);
            this.radioBtn_GLPL.TabIndex = 8;
            this.radioBtn_GLPL.Text = "Cross-Sections between Ground and Progess levels";
            this.radioBtn_GLPL.UseVisualStyleBackColor = true;
            this.radioBtn_GLPL.CheckedChanged += new System.EventHandler(this.radioBtn_GLPL_CheckedChanged);
            // 
            // lblSelectPL
            // 
            this.lblSelectPL.AutoSize = true;
            this.lblSelectPL.Location = new System.Drawing.Point(27, 427);
            this.lblSelectPL.Name = "lblSelectPL";
            this.lblSelectPL.Size = new System.Drawing.Size(110, 13);
            this.lblSelectPL.TabIndex = 11;
            this.lblSelectPL.Text = "Select Progress level:";
            // 
            // cBoxProgressLevel
            // 
            this.cBoxProgressLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxProgressLevel.FormattingEnabled = true;
            this.cBoxProgressLevel.Location = new System.Drawing.Point(178, 424);
            this.cBoxProgressLevel.Name = "cBoxProgressLevel";
            this.cBoxProgressLevel.Size = new System.Drawing.Size(232, 21);
            this.cBoxProgressLevel.TabIndex = 10;
            // 
            // chkSBPRoundingRequired
            // 
            this.chkSBPRoundingRequired.AutoSize = true;
            this.chkSBPRoundingRequired.Checked = true;
            this.chkSBPRoundingRequired.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSBPRoundingRequired.Location = new System.Drawing.Point(7, 158);
            this.chkSBPRoundingRequired.Name = "chkSBPRoundingRequired";
            this.chkSBPRoundingRequired.Size = new System.Drawing.Size(15, 14);
            this.chkSBPRoundingRequired.TabIndex = 78;
            this.chkSBPRoundingRequired.UseVisualStyleBackColor = true;
            // 
            // FrmStartProcess
            // 
            this.AcceptButton = this.btnStart;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.OldLace;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(522, 273);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(538, 311);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(538, 311);
            this.Name = "FrmStartProcess";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Run Cross Sections";
            this.Load += new System.EventHandler(this.FrmStartProcess_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.gpCarrriageWay.ResumeLayout(false);
            this.gpCarrriageWay.PerformLayout();
            this.gbSBPRounding.ResumeLayout(false);
            this.gbSBPRounding.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cSData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvGAPS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtGapsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dstemp)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Drawing.Drawing2D;

using Microsoft.Win32;
using System.Security.Cryptography;
using System.Data.OleDb;

using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace CS
{
    public partial class frmCrossSec : Form
    {
        /// <summary>
        /// Designer-generated layout; controls are bound to CSData tables through binding sources,
        /// so renaming a table or column breaks these bindings silently.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label bermFillWLabel;
            System.Windows.Forms.Label bermCutWLabel;
            System.Windows.Forms.Label bermSlopeFillLabel;
            System.Windows.Forms.Label bermConstraintFillLabel;
            System.Windows.Forms.Label label3;
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label7;
            System.Windows.Forms.Label label8;
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle23 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle24 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle25 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle26 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle27 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle28 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle29 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle30 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle31 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle32 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle33 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle34 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCrossSec));
            this.cSData = new CS.CSData();
            this.projectBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.coordsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.chinageBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.topDefinitionBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.slopeDefinitionBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.drainDefinitionBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tDLBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.sDLBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tDRBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dDLBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dDRBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.sDRBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panelBerms = new System.Windows.Forms.Panel();
            this.bermFillWTextBox = new System.Windows.Forms.TextBox();
            this.bermCutWTextBox = new System.Windows.Forms.TextBox();
            this.bermConstraintFillTextBox = new System.Windows.Forms.TextBox();
            this.bermConstraintCutTextBox = new System.Windows.Forms.TextBox();
            this.bermSlopeFillTextBox = new System.Windows.Forms.TextBox();
            this.bermSlopeCutTextBox = new System.Windows.Forms.TextBox();
            this.chkbxBerm = new System.Windows.Forms.CheckBox();
            this.gbDefTemplate = new System.Windows.Forms.GroupBox();
            this.txtbVScale = new System.Windows.Forms.TextBox();
            this.txtbHScale = new System.Windows.Forms.TextBox();
            this.txtBRightBreaklineOffset = new System.Windows.Forms.TextBox();
            this.txtBLeftBreaklineOffset = new System.Windows.Forms.TextBox();
            this.chkAddBreakline = new System.Windows.Forms.CheckBox();
            this.btnRenameTemplate = new System.Windows.Forms.Button();
            this.btnCopy = new System.Windows.Forms.Button();
            this.ddlDefinition = new System.Windows.Forms.ComboBox();
            this.ddlTemplate = new System.Windows.Forms.ComboBox();
            this.tbSelection = new System.Windows.Forms.TabControl();
            this.tbLeft = new System.Windows.Forms.TabPage();
            this.dgvLeft = new System.Windows.Forms.DataGridView();
            this.tbRight = new System.Windows.Forms.TabPage();
            this.dgvRight = new System.Windows.Forms.DataGridView();
            this.btnCopyToRight = new System.Windows.Forms.Button();
            this.btnAddTemplate = new System.Windows.Forms.Button();
            this.LABEL_PGBARCS2 = new System.Windows.Forms.Label();
            this.progressBarCS = new System.Windows.Forms.ProgressBar();
            this.LABEL_PGBARCS1 = new System.Windows.Forms.Label();
            this.fKChinageCoordsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.bgWorkerCSGeneration = new System.ComponentModel.BackgroundWorker();
            this.menuStripCS = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groundDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.formationLevelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.progressLevelsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.formationLevelsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.progressLevelsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.topDefinitionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.formationLevelsFLsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groundLevelsOGLsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.progressLevelsPLsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pavementCrustToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defineSlopesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defineDitchSlopeForCutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startProcessToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.stopProcessToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tutorialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.deregisterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.registerToAutoCADToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.bgWorkerImportData = new System.ComponentModel.BackgroundWorker();
            this.panelMainForm = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lnkView = new System.Windows.Forms.LinkLabel();
            this.pnlGrp = new System.Windows.Forms.Panel();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.chinageDataGridView = new System.Windows.Forms.DataGridView();
            this.chainageDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.sIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Cut = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Fill = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Subgrade = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.bsDrain = new System.Windows.Forms.BindingSource(this.components);
            this.Column2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.label9 = new System.Windows.Forms.Label();
            this.cBoxInputData = new System.Windows.Forms.ComboBox();
            this.btnDelete = new System.Windows.Forms.Button();
            this.dGVInputData = new System.Windows.Forms.DataGridView();
            this.tbChainages = new System.Windows.Forms.TabPage();
            this.dgvCLPoints = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CLE = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CLN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bgWorkerLoadAcad = new System.ComponentModel.BackgroundWorker();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.pbIncrDecimal = new System.Windows.Forms.PictureBox();
            this.pbDecrDecimal = new System.Windows.Forms.PictureBox();
            this.toolTipCS = new System.Windows.Forms.ToolTip(this.components);
            bermFillWLabel = new System.Windows.Forms.Label();
            bermCutWLabel = new System.Windows.Forms.Label();
            bermSlopeFillLabel = new System.Windows.Forms.Label();
            bermConstraintFillLabel = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.cSData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.projectBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.coordsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chinageBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.topDefinitionBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.slopeDefinitionBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.drainDefinitionBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tDLBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sDLBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tDRBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dDLBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dDRBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sDRBindingSource)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.panelBerms.SuspendLayout();
            this.gbDefTemplate.SuspendLayout();
            this.tbSelection.SuspendLayout();
            this.tbLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLeft)).BeginInit();
            this.tbRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fKChinageCoordsBindingSource)).BeginInit();
            this.menuStripCS.SuspendLayout();
            this.panelMainForm.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chinageDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsDrain)).BeginInit();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dGVInputData)).BeginInit();
            this.tbChainages.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCLPoints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIncrDecimal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDecrDecimal)).BeginInit();
            this.SuspendLayout();
            // 
            // bermFillWLabel
            // 
            bermFillWLabel.AutoSize = true;
            bermFillWLabel.Location = new System.Drawing.Point(3, 66);
            bermFillWLabel.Name = "bermFillWLabel";
            bermFillWLabel.Size = new System.Drawing.Size(37, 13);
            bermFillWLabel.TabIndex = 7;
            bermFillWLabel.Text = "Slope:";
            // 
            // bermCutWLabel
            // 
            bermCutWLabel.AutoSize = true;
            bermCutWLabel.Location = new System.Drawing.Point(3, 44);
            bermCutWLabel.Name = "label4";
            bermCutWLabel.Size = new System.Drawing.Size(42, 13);
            bermCutWLabel.TabIndex = 42;
            bermCutWLabel.Text = "Height:";
            // 
            // bermSlopeFillLabel
            // 
            bermSlopeFillLabel.AutoSize = true;
            bermSlopeFillLabel.Location = new System.Drawing.Point(3, 22);
            bermSlopeFillLabel.Name = "label5";
            bermSlopeFillLabel.Size = new System.Drawing.Size(39, 13);
            bermSlopeFillLabel.TabIndex = 43;
            bermSlopeFillLabel.Text = "Width:";
            // 
            // bermConstraintFillLabel
            // 
            bermConstraintFillLabel.AutoSize = true;
            bermConstraintFillLabel.Location = new System.Drawing.Point(99, 3);
            bermConstraintFillLabel.Name = "label6";
            bermConstraintFillLabel.Size = new System.Drawing.Size(24, 13);
            bermConstraintFillLabel.TabIndex = 45;
            bermConstraintFillLabel.Text = "Cut";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(55, 3);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(19, 13);
            label3.TabIndex = 44;
            label3.Text = "Fill";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(278, 212);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(64, 13);
            label1.TabIndex = 46;
            label1.Text = "Left Offset:";
            label1.Visible = false;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(277, 234);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(70, 13);
            label2.TabIndex = 47;
            label2.Text = "Right Offset:";
            label2.Visible = false;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(343, 41);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(41, 13);
            label7.TabIndex = 51;
            label7.Text = "Y Scale";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(272, 41);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(41, 13);
            label8.TabIndex = 53;
            label8.Text = "X Scale";
            // 
            // cSData
            // 
            this.cSData.DataSetName = "CSData";
            this.cSData.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // projectBindingSource
            // 
            this.projectBindingSource.DataMember = "Project";
            this.projectBindingSource.DataSource = this.cSData;
            // 
            // coordsBindingSource
            // 
            this.coordsBindingSource.DataMember = "Coords";
            this.coordsBindingSource.DataSource = this.cSData;
            // 
            // chinageBindingSource
            // 
            this.chinageBindingSource.DataMember = "Chinage";
            this.chinageBindingSource.DataSource = this.cSData;
            // 
            // topDefinitionBindingSource
            // 
            this.topDefinitionBindingSource.DataMember = "TopDefinition";
            this.topDefinitionBindingSource.DataSource = this.cSData;
            // 
            // slopeDefinitionBindingSource
            // 
            this.slopeDefinitionBindingSource.DataMember = "SlopeDefinition";
            this.slopeDefinitionBindingSource.DataSource = this.cSData;
            // 
            // drainDefinitionBindingSource
            // 
            this.drainDefinitionBindingSource.DataMember = "DrainDefinition";
            this.drainDefinitionBindingSource.DataSource = this.cSData;
            // 
            // tDLBindingSource
            // 
            this.tDLBindingSource.DataMember = "TDL";
            this.tDLBindingSource.DataSource = this.cSData;
            // 
            // sDLBindingSource
            // 
            this.sDLBindingSource.DataMember = "SDL";
            this.sDLBindingSource.DataSource = this.cSData;
            // 
            // tDRBindingSource
            // 
            this.tDRBindingSource.DataMember = "TDR";
            this.tDRBindingSource.DataSource = this.cSData;
            // 
            // dDLBindingSource
            // 
            this.dDLBindingSource.DataMember = "DDL";
            this.dDLBindingSource.DataSource = this.cSData;
            // 
            // dDRBindingSource
            // 
            this.dDRBindingSource.DataMember = "DDR";
            this.dDRBindingSource.DataSource = this.cSData;
            // 
            // sDRBindingSource
            // 
            this.sDRBindingSource.DataMember = "SDR";
            this.sDRBindingSource.DataSource = this.cSData;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panelBerms);
            this.groupBox1.Controls.Add(this.chkbxBerm);
            this.groupBox1.Location = new System.Drawing.Point(275, 55);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(144, 129);
            this.groupBox1.TabIndex = 31;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Berms";
            // 
            // panelBerms
            // 
            this.panelBerms.Controls.Add(label3);
            this.panelBerms.Controls.Add(bermConstraintFillLabel);
            this.panelBerms.Controls.Add(this.bermFillWTextBox);
            this.panelBerms.Controls.Add(this.bermCutWTextBox);
            this.panelBerms.Controls.Add(bermSlopeFillLabel);
            this.panelBerms.Controls.Add(this.bermConstraintFillTextBox);
            this.panelBerms.Controls.Add(bermCutWLabel);
            this.panelBerms.Controls.Add(this.bermConstraintCutTextBox);
            this.panelBerms.Controls.Add(this.bermSlopeFillTextBox);
            this.panelBerms.Controls.Add(bermFillWLabel);
            this.panelBerms.Controls.Add(this.bermSlopeCutTextBox);
            this.panelBerms.Location = new System.Drawing.Point(3, 36);
            this.panelBerms.Name = "panelBerms";
            this.panelBerms.Size = new System.Drawing.Size(137, 88);
            this.panelBerms.TabIndex = 46;
            // 
            // bermFillWTextBox
            // 
            this.bermFillWTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.projectBindingSource, "BermFillW", true));
            this.bermFillWTextBox.Location = new System.Drawing.Point(42, 19);
            this.bermFillWTextBox.Name = "bermFillWTextBox";
            this.bermFillWTextBox.Size = new System.Drawing.Size(46, 21);
            this.bermFillWTextBox.TabIndex = 8;
            this.bermFillWTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.bermFillWTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            this.bermFillWTextBox.Leave += new System.EventHandler(this.camberTDTextBox_Leave);
            // 
            // bermCutWTextBox
            // 
            this.bermCutWTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.projectBindingSource, "BermCutW", true));
            this.bermCutWTextBox.Location = new System.Drawing.Point(89, 19);
            this.bermCutWTextBox.Name = "bermCutWTextBox";
            this.bermCutWTextBox.Size = new System.Drawing.Size(46, 21);
            this.bermCutWTextBox.TabIndex = 10;
            this.bermCutWTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.bermCutWTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            this.bermCutWTextBox.Leave += new System.EventHandler(this.camberTDTextBox_Leave);
            // 
            // bermConstraintFillTextBox
            // 
            this.bermConstraintFillTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.projectBindingSource, "BermConstraintFill", true));
            this.bermConstraintFillTextBox.Location = new System.Drawing.Point(42, 41);
            this.bermConstraintFillTextBox.Name = "bermConstraintFillTextBox";
            this.bermConstraintFillTextBox.Size = new System.Drawing.Size(46, 21);
            this.bermConstraintFillTextBox.TabIndex = 12;
            this.bermConstraintFillTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.bermConstraintFillTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            this.bermConstraintFillTextBox.Leave += new System.EventHandler(this.camberTDTextBox_Leave);
            // 
            // bermConstraintCutTextBox
            // 
            this.bermConstraintCutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.projectBindingSource, "BermConstraintCut", true));
            this.bermConstraintCutTextBox.Location = new System.Drawing.Point(89, 41);
            this.bermConstraintCutTextBox.Name = "bermConstraintCutTextBox";
            this.bermConstraintCutTextBox.Size = new System.Drawing.Size(46, 21);
            this.bermConstraintCutTextBox.TabIndex = 14;
            this.bermConstraintCutTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.bermConstraintCutTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            this.bermConstraintCutTextBox.Leave += new System.EventHandler(this.camberTDTextBox_Leave);
            // 
            // bermSlopeFillTextBox
            // 
            this.bermSlopeFillTextBox.DataBindings.Add("Text", this.projectBindingSource, "BermSlopeFill", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "#0.0%");
            this.bermSlopeFillTextBox.Location = new System.Drawing.Point(42, 63);
            this.bermSlopeFillTextBox.Name = "bermSlopeFillTextBox";
            this.bermSlopeFillTextBox.Size = new System.Drawing.Size(46, 21);
            this.bermSlopeFillTextBox.TabIndex = 16;
            this.bermSlopeFillTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.bermSlopeFillTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDoubleWithPercent_KeyPress);
            this.bermSlopeFillTextBox.Leave += new System.EventHandler(this.bermSlopeFillTextBox_Leave);
            this.bermSlopeFillTextBox.Validated += new System.EventHandler(this.bermSlopeFillTextBox_Validated);
            this.bermSlopeFillTextBox.DataBindings[0].Parse += new System.Windows.Forms.ConvertEventHandler(this.bermSlopeFillTextBox_Parse);
            // 
            // bermSlopeCutTextBox
            // 
            this.bermSlopeCutTextBox.DataBindings.Add("Text", this.projectBindingSource, "BermSlopeCut", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "#0.0%");
            this.bermSlopeCutTextBox.Location = new System.Drawing.Point(89, 63);
            this.bermSlopeCutTextBox.Name = "bermSlopeCutTextBox";
            this.bermSlopeCutTextBox.Size = new System.Drawing.Size(46, 21);
            this.bermSlopeCutTextBox.TabIndex = 18;
            this.bermSlopeCutTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.bermSlopeCutTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDoubleWithPercent_KeyPress);
            this.bermSlopeCutTextBox.Leave += new System.EventHandler(this.bermSlopeFillTextBox_Leave);
            this.bermSlopeCutTextBox.Validated += new System.EventHandler(this.bermSlopeFillTextBox_Validated);
            this.bermSlopeCutTextBox.DataBindings[0].Parse += new System.Windows.Forms.ConvertEventHandler(this.bermSlopeFillTextBox_Parse);
            // 
            // chkbxBerm
            // 
            this.chkbxBerm.AutoSize = true;
            this.chkbxBerm.Location = new System.Drawing.Point(9, 15);
            this.chkbxBerm.Name = "chkbxBerm";
            this.chkbxBerm.Size = new System.Drawing.Size(77, 17);
            this.chkbxBerm.TabIndex = 40;
            this.chkbxBerm.Text = "Add Berms";
            this.chkbxBerm.UseVisualStyleBackColor = true;
            this.chkbxBerm.CheckedChanged += new System.EventHandler(this.chkbxBerm_CheckedChanged);
            // 
            // gbDefTemplate
            // 
            this.gbDefTemplate.Controls.Add(this.txtbVScale);
            this.gbDefTemplate.Controls.Add(this.txtbHScale);
            this.gbDefTemplate.Controls.Add(label8);
            this.gbDefTemplate.Controls.Add(this.txtBRightBreaklineOffset);
            this.gbDefTemplate.Controls.Add(label2);
            this.gbDefTemplate.Controls.Add(this.txtBLeftBreaklineOffset);
            this.gbDefTemplate.Controls.Add(label1);
            this.gbDefTemplate.Controls.Add(this.chkAddBreakline);
            this.gbDefTemplate.Controls.Add(this.btnRenameTemplate);
            this.gbDefTemplate.Controls.Add(label7);
            this.gbDefTemplate.Controls.Add(this.btnCopy);
            this.gbDefTemplate.Controls.Add(this.ddlDefinition);
            this.gbDefTemplate.Controls.Add(this.ddlTemplate);
            this.gbDefTemplate.Controls.Add(this.tbSelection);
            this.gbDefTemplate.Controls.Add(this.btnAddTemplate);
            this.gbDefTemplate.Controls.Add(this.groupBox1);
            this.gbDefTemplate.Location = new System.Drawing.Point(7, 15);
            this.gbDefTemplate.Name = "gbDefTemplate";
            this.gbDefTemplate.Size = new System.Drawing.Size(419, 256);
            this.gbDefTemplate.TabIndex = 30;
            this.gbDefTemplate.TabStop = false;
            this.gbDefTemplate.Text = "Templates";
            this.gbDefTemplate.Enter += new System.EventHandler(this.gbDefTemplate_Enter);
            // 
            // txtbVScale
            // 
            this.txtbVScale.Location = new System.Drawing.Point(384, 38);
            this.txtbVScale.Name = "txtbVScale";
            this.txtbVScale.Size = new System.Drawing.Size(31, 21);
            this.txtbVScale.TabIndex = 50;
            this.txtbVScale.Text = "1";
            this.txtbVScale.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtbVScale.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // txtbHScale
            // 
            this.txtbHScale.Location = new System.Drawing.Point(312, 38);
            this.txtbHScale.Name = "txtbHScale";
            this.txtbHScale.Size = new System.Drawing.Size(30, 21);
            this.txtbHScale.TabIndex = 52;
            this.txtbHScale.Text = "1";
            this.txtbHScale.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtbHScale.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // txtBRightBreaklineOffset
            // 
            this.txtBRightBreaklineOffset.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.projectBindingSource, "RightBreakineOffset", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "N3"));
            this.txtBRightBreaklineOffset.Enabled = false;
            this.txtBRightBreaklineOffset.Location = new System.Drawing.Point(349, 231);
            this.txtBRightBreaklineOffset.Name = "txtBRightBreaklineOffset";
            this.txtBRightBreaklineOffset.Size = new System.Drawing.Size(48, 21);
            this.txtBRightBreaklineOffset.TabIndex = 49;
            this.txtBRightBreaklineOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBRightBreaklineOffset.Visible = false;
            this.txtBRightBreaklineOffset.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // txtBLeftBreaklineOffset
            // 
            this.txtBLeftBreaklineOffset.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.projectBindingSource, "LeftBreaklineOffset", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "N3"));
            this.txtBLeftBreaklineOffset.Enabled = false;
            this.txtBLeftBreaklineOffset.Location = new System.Drawing.Point(349, 209);
            this.txtBLeftBreaklineOffset.Name = "txtBLeftBreaklineOffset";
            this.txtBLeftBreaklineOffset.Size = new System.Drawing.Size(48, 21);
            this.txtBLeftBreaklineOffset.TabIndex = 48;
            this.txtBLeftBreaklineOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBLeftBreaklineOffset.Visible = false;
            this.txtBLeftBreaklineOffset.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // chkAddBreakline
            // 
            this.chkAddBreakline.AutoSize = true;
            this.chkAddBreakline.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.projectBindingSource, "AddBreakline", true));
            this.chkAddBreakline.Location = new System.Drawing.Point(282, 190);
            this.chkAddBreakline.Name = "chkAddBreakline";
            this.chkAddBreakline.Size = new System.Drawing.Size(118, 17);
            this.chkAddBreakline.TabIndex = 33;
            this.chkAddBreakline.Text = "Median  Separation";
            this.chkAddBreakline.UseVisualStyleBackColor = true;
            this.chkAddBreakline.Visible = false;
            this.chkAddBreakline.CheckedChanged += new System.EventHandler(this.chkAddBreakline_CheckedChanged);
            // 
            // btnRenameTemplate
            // 
            this.btnRenameTemplate.Location = new System.Drawing.Point(354, 12);
            this.btnRenameTemplate.Name = "btnRenameTemplate";
            this.btnRenameTemplate.Size = new System.Drawing.Size(61, 23);
            this.btnRenameTemplate.TabIndex = 54;
            this.btnRenameTemplate.Text = "Rename";
            this.btnRenameTemplate.UseVisualStyleBackColor = true;
            this.btnRenameTemplate.Click += new System.EventHandler(this.btnRenameTemplate_Click);
            // 
            // btnCopy
            // 
            this.btnCopy.Location = new System.Drawing.Point(179, 40);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(92, 21);
            this.btnCopy.TabIndex = 28;
            this.btnCopy.Tag = "0";
            this.btnCopy.Text = "Copy To Right";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // ddlDefinition
            // 
            this.ddlDefinition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlDefinition.FormattingEnabled = true;
            this.ddlDefinition.Items.AddRange(new object[] {
            "TOP",
            "DRAIN"});
            this.ddlDefinition.Location = new System.Drawing.Point(6, 14);
            this.ddlDefinition.Name = "ddlDefinition";
            this.ddlDefinition.Size = new System.Drawing.Size(80, 21);
            this.ddlDefinition.TabIndex = 25;
            this.ddlDefinition.SelectedIndexChanged += new System.EventHandler(this.ddlDefinition_SelectedIndexChanged);
            // 
            // ddlTemplate
            // 
            this.ddlTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlTemplate.FormattingEnabled = true;
            this.ddlTemplate.Location = new System.Drawing.Point(91, 14);
            this.ddlTemplate.Name = "ddlTemplate";
            this.ddlTemplate.Size = new System.Drawing.Size(209, 21);
            this.ddlTemplate.TabIndex = 26;
            this.ddlTemplate.SelectedIndexChanged += new System.EventHandler(this.ddlTemplate_SelectedIndexChanged);
            // 
            // tbSelection
            // 
            this.tbSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSelection.Controls.Add(this.tbLeft);
            this.tbSelection.Controls.Add(this.tbRight);
            this.tbSelection.Location = new System.Drawing.Point(3, 41);
            this.tbSelection.Name = "tbSelection";
            this.tbSelection.SelectedIndex = 0;
            this.tbSelection.Size = new System.Drawing.Size(269, 209);
            this.tbSelection.TabIndex = 23;
            this.tbSelection.SelectedIndexChanged += new System.EventHandler(this.tbSelection_SelectedIndexChanged);
            // 
            // tbLeft
            // 
            this.tbLeft.Controls.Add(this.dgvLeft);
            this.tbLeft.Location = new System.Drawing.Point(4, 22);
            this.tbLeft.Name = "tbLeft";
            this.tbLeft.Padding = new System.Windows.Forms.Padding(3);
            this.tbLeft.Size = new System.Drawing.Size(261, 183);
            this.tbLeft.TabIndex = 1;
            this.tbLeft.Text = "Left";
            this.tbLeft.UseVisualStyleBackColor = true;
            // 
            // dgvLeft
            // 
            this.dgvLeft.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvLeft.Location = new System.Drawing.Point(3, 3);
            this.dgvLeft.Name = "dgvLeft";
            this.dgvLeft.Size = new System.Drawing.Size(255, 177);
            this.dgvLeft.TabIndex = 4;
            this.dgvLeft.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvDefinitionsTemplate_CellEndEdit);
            this.dgvLeft.Leave += new System.EventHandler(this.dgvDefinitionsTemplate_Leave);
            this.dgvLeft.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dgvDefinitionsTemplate_UserAddedRow);
            this.dgvLeft.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvLeft_DataError);
            this.dgvLeft.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvRight_EditingControlShowing);
            this.dgvLeft.RowLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvLeft_RowLeave);
            this.dgvLeft.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgvLeft_RowsAdded);
            // 
            // tbRight
            // 
            this.tbRight.Controls.Add(this.dgvRight);
            this.tbRight.Controls.Add(this.btnCopyToRight);
            this.tbRight.Location = new System.Drawing.Point(4, 22);
            this.tbRight.Name = "tbRight";
            this.tbRight.Padding = new System.Windows.Forms.Padding(3);
            this.tbRight.Size = new System.Drawing.Size(261, 183);
            this.tbRight.TabIndex = 0;
            this.tbRight.Text = "Right";
            this.tbRight.UseVisualStyleBackColor = true;
            // 
            // dgvRight
            // 
            this.dgvRight.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvRight.Location = new System.Drawing.Point(3, 3);
            this.dgvRight.Name = "dgvRight";
            this.dgvRight.Size = new System.Drawing.Size(255, 177);
            this.dgvRight.TabIndex = 26;
            this.dgvRight.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvDefinitionsTemplate_CellEndEdit);
            this.dgvRight.Leave += new System.EventHandler(this.dgvDefinitionsTemplate_Leave);
            this.dgvRight.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dgvDefinitionsTemplate_UserAddedRow);
            this.dgvRight.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvRight_DataError);
            this.dgvRight.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvRight_EditingControlShowing);
            this.dgvRight.RowLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvRight_RowLeave);
            this.dgvRight.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgvLeft_RowsAdded);
            // 
            // btnCopyToRight
            // 
            this.btnCopyToRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCopyToRight.Location = new System.Drawing.Point(0, 196);
            this.btnCopyToRight.Name = "btnCopyToRight";
            this.btnCopyToRight.Size = new System.Drawing.Size(96, 23);
            this.btnCopyToRight.TabIndex = 25;
            this.btnCopyToRight.Text = "&Copy To Right";
            this.btnCopyToRight.UseVisualStyleBackColor = true;
            // 
            // btnAddTemplate
            // 
            this.btnAddTemplate.Location = new System.Drawing.Point(303, 12);
            this.btnAddTemplate.Name = "btnAddTemplate";
            this.btnAddTemplate.Size = new System.Drawing.Size(48, 23);
            this.btnAddTemplate.TabIndex = 27;
            this.btnAddTemplate.Text = "New";
            this.btnAddTemplate.UseVisualStyleBackColor = true;
            this.btnAddTemplate.Click += new System.EventHandler(this.btnAddTemplate_Click);
            // 
            // LABEL_PGBARCS2
            // 
            this.LABEL_PGBARCS2.AutoSize = true;
            this.LABEL_PGBARCS2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LABEL_PGBARCS2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.LABEL_PGBARCS2.Location = new System.Drawing.Point(391, 524);
            this.LABEL_PGBARCS2.Name = "LABEL_PGBARCS2";
            this.LABEL_PGBARCS2.Size = new System.Drawing.Size(0, 13);
            this.LABEL_PGBARCS2.TabIndex = 2;
            // 
            // progressBarCS
            // 
            this.progressBarCS.Location = new System.Drawing.Point(5, 597);
            this.progressBarCS.Name = "progressBarCS";
            this.progressBarCS.Size = new System.Drawing.Size(476, 10);
            this.progressBarCS.TabIndex = 1;
            // 
            // LABEL_PGBARCS1
            // 
            this.LABEL_PGBARCS1.AutoSize = true;
            this.LABEL_PGBARCS1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LABEL_PGBARCS1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.LABEL_PGBARCS1.Location = new System.Drawing.Point(7, 581);
            this.LABEL_PGBARCS1.Name = "LABEL_PGBARCS1";
            this.LABEL_PGBARCS1.Size = new System.Drawing.Size(394, 13);
            this.LABEL_PGBARCS1.TabIndex = 0;
            this.LABEL_PGBARCS1.Text = "Generating Cross Sections in DXF format and Area Calculations in CSV format ... ";
            // 
            // fKChinageCoordsBindingSource
            // 
            this.fKChinageCoordsBindingSource.DataMember = "FK_Chinage_Coords";
            this.fKChinageCoordsBindingSource.DataSource = this.chinageBindingSource;
            // 
            // bgWorkerCSGeneration
            // 
            this.bgWorkerCSGeneration.WorkerReportsProgress = true;
            this.bgWorkerCSGeneration.WorkerSupportsCancellation = true;
            this.bgWorkerCSGeneration.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWorkerCSGeneration_DoWork);
            this.bgWorkerCSGeneration.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgWorkerCSGeneration_ProgressChanged);
            this.bgWorkerCSGeneration.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWorkerCSGeneration_RunWorkerCompleted);
            // 
            // menuStripCS
            // 
            this.menuStripCS.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.dataToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.printToolStripMenuItem1,
            this.runToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStripCS.Location = new System.Drawing.Point(0, 0);
            this.menuStripCS.Name = "menuStripCS";
            this.menuStripCS.Size = new System.Drawing.Size(484, 24);
            this.menuStripCS.TabIndex = 30;
            this.menuStripCS.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.newToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.newToolStripMenuItem.Text = "&New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.saveAsToolStripMenuItem.Text = "Save &As";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // dataToolStripMenuItem
            // 
            this.dataToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importToolStripMenuItem,
            this.showDataToolStripMenuItem,
            this.clearDataToolStripMenuItem,
            this.topDefinitionsToolStripMenuItem,
            this.formationLevelsFLsToolStripMenuItem,
            this.groundLevelsOGLsToolStripMenuItem,
            this.progressLevelsPLsToolStripMenuItem});
            this.dataToolStripMenuItem.Name = "dataToolStripMenuItem";
            this.dataToolStripMenuItem.Size = new System.Drawing.Size(82, 20);
            this.dataToolStripMenuItem.Text = "&Import Data";
            // 
            // importToolStripMenuItem
            // 
            this.importToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.groundDataToolStripMenuItem,
            this.formationLevelToolStripMenuItem,
            this.progressLevelsToolStripMenuItem});
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            this.importToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.importToolStripMenuItem.Text = "&Import Data";
            this.importToolStripMenuItem.Visible = false;
            // 
            // groundDataToolStripMenuItem
            // 
            this.groundDataToolStripMenuItem.Name = "groundDataToolStripMenuItem";
            this.groundDataToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.groundDataToolStripMenuItem.Text = "Ground Levels";
            this.groundDataToolStripMenuItem.Click += new System.EventHandler(this.groundDataToolStripMenuItem_Click);
            // 
            // formationLevelToolStripMenuItem
            // 
            this.formationLevelToolStripMenuItem.Name = "formationLevelToolStripMenuItem";
            this.formationLevelToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.formationLevelToolStripMenuItem.Text = "Formation Levels";
            this.formationLevelToolStripMenuItem.Click += new System.EventHandler(this.formationLevelToolStripMenuItem_Click);
            // 
            // progressLevelsToolStripMenuItem
            // 
            this.progressLevelsToolStripMenuItem.Name = "progressLevelsToolStripMenuItem";
            this.progressLevelsToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.progressLevelsToolStripMenuItem.Text = "Progress Levels";
            this.progressLevelsToolStripMenuItem.Click += new System.EventHandler(this.progressLevelsToolStripMenuItem_Click);
            // 
            // showDataToolStripMenuItem
            // 
            this.showDataToolStripMenuItem.Name = "showDataToolStripMenuItem";
            this.showDataToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.showDataToolStripMenuItem.Text = "Sho&w Data";
            this.showDataToolStripMenuItem.Visible = false;
            this.showDataToolStripMenuItem.Click += new System.EventHandler(this.showDataToolStripMenuItem_Click);
            // 
            // clearDataToolStripMenuItem
            // 
            this.clearDataToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.gLToolStripMenuItem,
            this.formationLevelsToolStripMenuItem,
            this.progressLevelsToolStripMenuItem1});
            this.clearDataToolStripMenuItem.Name = "clearDataToolStripMenuItem";
            this.clearDataToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.clearDataToolStripMenuItem.Text = "&Clear Data";
            this.clearDataToolStripMenuItem.Visible = false;
            this.clearDataToolStripMenuItem.Click += new System.EventHandler(this.clearDataToolStripMenuItem_Click);
            // 
            // gLToolStripMenuItem
            // 
            this.gLToolStripMenuItem.Name = "gLToolStripMenuItem";
            this.gLToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.gLToolStripMenuItem.Text = "Ground Levels";
            this.gLToolStripMenuItem.Click += new System.EventHandler(this.gLToolStripMenuItem_Click);
            // 
            // formationLevelsToolStripMenuItem
            // 
            this.formationLevelsToolStripMenuItem.Name = "formationLevelsToolStripMenuItem";
            this.formationLevelsToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.formationLevelsToolStripMenuItem.Text = "Formation Levels";
            this.formationLevelsToolStripMenuItem.Click += new System.EventHandler(this.formationLevelsToolStripMenuItem_Click);
            // 
            // progressLevelsToolStripMenuItem1
            // 
            this.progressLevelsToolStripMenuItem1.Name = "progressLevelsToolStripMenuItem1";
            this.progressLevelsToolStripMenuItem1.Size = new System.Drawing.Size(164, 22);
            this.progressLevelsToolStripMenuItem1.Text = "Progress Levels";
            // 
            // topDefinitionsToolStripMenuItem
            // 
            this.topDefinitionsToolStripMenuItem.Name = "topDefinitionsToolStripMenuItem";
            this.topDefinitionsToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.topDefinitionsToolStripMenuItem.Text = "Top Definitions";
            this.topDefinitionsToolStripMenuItem.Click += new System.EventHandler(this.topDefinitionsToolStripMenuItem_Click);
            // 
            // formationLevelsFLsToolStripMenuItem
            // 
            this.formationLevelsFLsToolStripMenuItem.Name = "formationLevelsFLsToolStripMenuItem";
            this.formationLevelsFLsToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.formationLevelsFLsToolStripMenuItem.Text = "Finished Reduced Levels (FRLs)";
            this.formationLevelsFLsToolStripMenuItem.Click += new System.EventHandler(this.formationLevelToolStripMenuItem_Click);
            // 
            // groundLevelsOGLsToolStripMenuItem
            // 
            this.groundLevelsOGLsToolStripMenuItem.Name = "groundLevelsOGLsToolStripMenuItem";
            this.groundLevelsOGLsToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.groundLevelsOGLsToolStripMenuItem.Text = "Original Ground Levels (OGLs)";
            this.groundLevelsOGLsToolStripMenuItem.Click += new System.EventHandler(this.groundDataToolStripMenuItem_Click);
            // 
            // progressLevelsPLsToolStripMenuItem
            // 
            this.progressLevelsPLsToolStripMenuItem.Name = "progressLevelsPLsToolStripMenuItem";
            this.progressLevelsPLsToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.progressLevelsPLsToolStripMenuItem.Text = "Progress Levels (PLs)";
            this.progressLevelsPLsToolStripMenuItem.Visible = false;
            this.progressLevelsPLsToolStripMenuItem.Click += new System.EventHandler(this.progressLevelsToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pavementCrustToolStripMenuItem,
            this.defineSlopesToolStripMenuItem,
            this.defineDitchSlopeForCutToolStripMenuItem,
            this.settingsToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.toolsToolStripMenuItem.Text = "S&ettings";
            // 
            // pavementCrustToolStripMenuItem
            // 
            this.pavementCrustToolStripMenuItem.Name = "pavementCrustToolStripMenuItem";
            this.pavementCrustToolStripMenuItem.Size = new System.Drawing.Size(232, 22);
            this.pavementCrustToolStripMenuItem.Text = "Pavement/Crust Layers";
            this.pavementCrustToolStripMenuItem.Click += new System.EventHandler(this.crustSetupToolStripMenuItem_Click);
            // 
            // defineSlopesToolStripMenuItem
            // 
            this.defineSlopesToolStripMenuItem.Name = "defineSlopesToolStripMenuItem";
            this.defineSlopesToolStripMenuItem.Size = new System.Drawing.Size(232, 22);
            this.defineSlopesToolStripMenuItem.Text = "Slope Definitions";
            this.defineSlopesToolStripMenuItem.Click += new System.EventHandler(this.defineSlopesToolStripMenuItem_Click);
            // 
            // defineDitchSlopeForCutToolStripMenuItem
            // 
            this.defineDitchSlopeForCutToolStripMenuItem.Name = "defineDitchSlopeForCutToolStripMenuItem";
            this.defineDitchSlopeForCutToolStripMenuItem.Size = new System.Drawing.Size(232, 22);
            this.defineDitchSlopeForCutToolStripMenuItem.Text = "Define Ditch Slope for Cutting";
            this.defineDitchSlopeForCutToolStripMenuItem.Click += new System.EventHandler(this.defineDitchSlopeForCutToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(232, 22);
            this.settingsToolStripMenuItem.Text = "DXF Output";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // printToolStripMenuItem1
            // 
            this.printToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printToolStripMenuItem});
            this.printToolStripMenuItem1.Name = "printToolStripMenuItem1";
            this.printToolStripMenuItem1.Size = new System.Drawing.Size(44, 20);
            this.printToolStripMenuItem1.Text = "Print";
            this.printToolStripMenuItem1.Visible = false;
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Size = new System.Drawing.Size(99, 22);
            this.printToolStripMenuItem.Text = "Print";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // runToolStripMenuItem
            // 
            this.runToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startProcessToolStripMenuItem1,
            this.stopProcessToolStripMenuItem});
            this.runToolStripMenuItem.Name = "runToolStripMenuItem";
            this.runToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.runToolStripMenuItem.Text = "&Run";
            // 
            // startProcessToolStripMenuItem1
            // 
            this.startProcessToolStripMenuItem1.Name = "startProcessToolStripMenuItem1";
            this.startProcessToolStripMenuItem1.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.startProcessToolStripMenuItem1.Size = new System.Drawing.Size(192, 22);
            this.startProcessToolStripMenuItem1.Text = "Start &Process";
            this.startProcessToolStripMenuItem1.Click += new System.EventHandler(this.startProcessToolStripMenuItem_Click);
            // 
            // stopProcessToolStripMenuItem
            // 
            this.stopProcessToolStripMenuItem.Name = "stopProcessToolStripMenuItem";
            this.stopProcessToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F5 | System.Windows.Forms.Keys.Shift)));
            this.stopProcessToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.stopProcessToolStripMenuItem.Text = "Stop Pro&cess";
            this.stopProcessToolStripMenuItem.Click += new System.EventHandler(this.stopProcessToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tutorialToolStripMenuItem,
            this.helpToolStripMenuItem1,
            this.deregisterToolStripMenuItem,
            this.registerToAutoCADToolStripMenuItem1});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // tutorialToolStripMenuItem
            // 
            this.tutorialToolStripMenuItem.Name = "tutorialToolStripMenuItem";
            this.tutorialToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.tutorialToolStripMenuItem.Text = "Tutorial";
            this.tutorialToolStripMenuItem.Click += new System.EventHandler(this.tutorialToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem1
            // 
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            this.helpToolStripMenuItem1.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.helpToolStripMenuItem1.Size = new System.Drawing.Size(189, 22);
            this.helpToolStripMenuItem1.Text = "Help";
            this.helpToolStripMenuItem1.Click += new System.EventHandler(this.helpToolStripMenuItem1_Click);
            // 
            // deregisterToolStripMenuItem
            // 
            this.deregisterToolStripMenuItem.Name = "deregisterToolStripMenuItem";
            this.deregisterToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.deregisterToolStripMenuItem.Text = "Deregister Norvale CutFill";
            this.deregisterToolStripMenuItem.Click += new System.EventHandler(this.deregisterToolStripMenuItem_Click);
            // 
            // registerToAutoCADToolStripMenuItem1
            // 
            this.registerToAutoCADToolStripMenuItem1.Name = "registerToAutoCADToolStripMenuItem1";
            this.registerToAutoCADToolStripMenuItem1.Size = new System.Drawing.Size(189, 22);
            this.registerToAutoCADToolStripMenuItem1.Text = "Load to AutoCAD";
            this.registerToAutoCADToolStripMenuItem1.Click += new System.EventHandler(this.registerToAutoCADToolStripMenuItem1_Click);
            // 
            // bgWorkerImportData
            // 
            this.bgWorkerImportData.WorkerReportsProgress = true;
            this.bgWorkerImportData.WorkerSupportsCancellation = true;
            // 
            // panelMainForm
            // 
            this.panelMainForm.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMainForm.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelMainForm.Controls.Add(this.tabControl1);
            this.panelMainForm.Location = new System.Drawing.Point(10, 37);
            this.panelMainForm.Name = "panelMainForm";
            this.panelMainForm.Size = new System.Drawing.Size(462, 540);
            this.panelMainForm.TabIndex = 31;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tbChainages);
            this.tabControl1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControl1.Location = new System.Drawing.Point(3, 3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(452, 530);
            this.tabControl1.TabIndex = 36;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox3);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(444, 504);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Definitions";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.lnkView);
            this.groupBox3.Controls.Add(this.pnlGrp);
            this.groupBox3.Controls.Add(this.gbDefTemplate);
            this.groupBox3.Location = new System.Drawing.Point(6, 4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(432, 494);
            this.groupBox3.TabIndex = 35;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Formation Line Options";
            // 
            // lnkView
            // 
            this.lnkView.AutoSize = true;
            this.lnkView.Location = new System.Drawing.Point(368, 261);
            this.lnkView.Name = "lnkView";
            this.lnkView.Size = new System.Drawing.Size(29, 13);
            this.lnkView.TabIndex = 0;
            this.lnkView.TabStop = true;
            this.lnkView.Text = "View";
            this.lnkView.Visible = false;
            this.lnkView.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkView_LinkClicked);
            // 
            // pnlGrp
            // 
            this.pnlGrp.BackColor = System.Drawing.Color.Black;
            this.pnlGrp.Location = new System.Drawing.Point(6, 277);
            this.pnlGrp.Name = "pnlGrp";
            this.pnlGrp.Size = new System.Drawing.Size(420, 211);
            this.pnlGrp.TabIndex = 31;
            this.pnlGrp.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlGrp_Paint);
            this.pnlGrp.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlGrp_MouseClick);
            this.pnlGrp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlGrp_MouseDown);
            this.pnlGrp.MouseHover += new System.EventHandler(this.pnlGrp_MouseHover);
            this.pnlGrp.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlGrp_MouseMove);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.chinageDataGridView);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(444, 504);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Apply Templates";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // chinageDataGridView
            // 
            this.chinageDataGridView.AllowUserToAddRows = false;
            this.chinageDataGridView.AutoGenerateColumns = false;
            this.chinageDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.chainageDataGridViewTextBoxColumn,
            this.tIDDataGridViewTextBoxColumn,
            this.sIDDataGridViewTextBoxColumn,
            this.dIDDataGridViewTextBoxColumn,
            this.Cut,
            this.Fill,
            this.Subgrade,
            this.Column1,
            this.Column2});
            this.chinageDataGridView.DataSource = this.chinageBindingSource;
            this.chinageDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chinageDataGridView.Location = new System.Drawing.Point(3, 3);
            this.chinageDataGridView.Name = "chinageDataGridView";
            this.chinageDataGridView.RowHeadersVisible = false;
            this.chinageDataGridView.Size = new System.Drawing.Size(438, 498);
            this.chinageDataGridView.TabIndex = 34;
            this.chinageDataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.chinageDataGridView_DataError);
            this.chinageDataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.chinageDataGridView_CellFormatting);
            this.chinageDataGridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.chinageDataGridView_EditingControlShowing);
            this.chinageDataGridView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.chinageDataGridView_KeyPress);
            // 
            // chainageDataGridViewTextBoxColumn
            // 
            this.chainageDataGridViewTextBoxColumn.DataPropertyName = "Chainage";
            dataGridViewCellStyle23.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle23.Format = "N3";
            dataGridViewCellStyle23.NullValue = null;
            this.chainageDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle23;
            this.chainageDataGridViewTextBoxColumn.HeaderText = "Chainage";
            this.chainageDataGridViewTextBoxColumn.MinimumWidth = 60;
            this.chainageDataGridViewTextBoxColumn.Name = "chainageDataGridViewTextBoxColumn";
            this.chainageDataGridViewTextBoxColumn.ReadOnly = true;
            this.chainageDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.chainageDataGridViewTextBoxColumn.Width = 150;
            // 
            // tIDDataGridViewTextBoxColumn
            // 
            this.tIDDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.tIDDataGridViewTextBoxColumn.DataPropertyName = "TID";
            this.tIDDataGridViewTextBoxColumn.DataSource = this.topDefinitionBindingSource;
            dataGridViewCellStyle24.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle24.SelectionForeColor = System.Drawing.Color.Black;
            this.tIDDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle24;
            this.tIDDataGridViewTextBoxColumn.DisplayMember = "Name";
            this.tIDDataGridViewTextBoxColumn.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.tIDDataGridViewTextBoxColumn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tIDDataGridViewTextBoxColumn.HeaderText = "Top Template";
            this.tIDDataGridViewTextBoxColumn.Name = "tIDDataGridViewTextBoxColumn";
            this.tIDDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.tIDDataGridViewTextBoxColumn.ToolTipText = "Use Ctrl+D to Copy to Selected Cells";
            this.tIDDataGridViewTextBoxColumn.ValueMember = "TID";
            // 
            // sIDDataGridViewTextBoxColumn
            // 
            this.sIDDataGridViewTextBoxColumn.DataPropertyName = "SID";
            this.sIDDataGridViewTextBoxColumn.DataSource = this.slopeDefinitionBindingSource;
            dataGridViewCellStyle25.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle25.SelectionForeColor = System.Drawing.Color.Black;
            this.sIDDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle25;
            this.sIDDataGridViewTextBoxColumn.DisplayMember = "Name";
            this.sIDDataGridViewTextBoxColumn.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.sIDDataGridViewTextBoxColumn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sIDDataGridViewTextBoxColumn.HeaderText = "Slope Template";
            this.sIDDataGridViewTextBoxColumn.Name = "sIDDataGridViewTextBoxColumn";
            this.sIDDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.sIDDataGridViewTextBoxColumn.ToolTipText = "Use Ctrl+D to Copy to Selected Cells";
            this.sIDDataGridViewTextBoxColumn.ValueMember = "SID";
            this.sIDDataGridViewTextBoxColumn.Visible = false;
            // 
            // dIDDataGridViewTextBoxColumn
            // 
            this.dIDDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dIDDataGridViewTextBoxColumn.DataPropertyName = "DID";
            this.dIDDataGridViewTextBoxColumn.DataSource = this.drainDefinitionBindingSource;
            dataGridViewCellStyle26.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle26.SelectionForeColor = System.Drawing.Color.Black;
            this.dIDDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle26;
            this.dIDDataGridViewTextBoxColumn.DisplayMember = "Name";
            this.dIDDataGridViewTextBoxColumn.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.dIDDataGridViewTextBoxColumn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.dIDDataGridViewTextBoxColumn.HeaderText = "Drain Template";
            this.dIDDataGridViewTextBoxColumn.Name = "dIDDataGridViewTextBoxColumn";
            this.dIDDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dIDDataGridViewTextBoxColumn.ToolTipText = "Use Ctrl+D to Copy to Selected Cells";
            this.dIDDataGridViewTextBoxColumn.ValueMember = "DID";
            // 
            // Cut
            // 
            this.Cut.DataPropertyName = "Cut";
            dataGridViewCellStyle27.Format = "N3";
            dataGridViewCellStyle27.NullValue = null;
            this.Cut.DefaultCellStyle = dataGridViewCellStyle27;
            this.Cut.HeaderText = "Cut";
            this.Cut.Name = "Cut";
            this.Cut.ReadOnly = true;
            this.Cut.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Cut.Visible = false;
            this.Cut.Width = 80;
            // 
            // Fill
            // 
            this.Fill.DataPropertyName = "Fill";
            dataGridViewCellStyle28.Format = "N3";
            this.Fill.DefaultCellStyle = dataGridViewCellStyle28;
            this.Fill.HeaderText = "Emb.";
            this.Fill.Name = "Fill";
            this.Fill.ReadOnly = true;
            this.Fill.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Fill.Visible = false;
            this.Fill.Width = 80;
            // 
            // Subgrade
            // 
            this.Subgrade.DataPropertyName = "Subgrade";
            dataGridViewCellStyle29.Format = "N3";
            dataGridViewCellStyle29.NullValue = null;
            this.Subgrade.DefaultCellStyle = dataGridViewCellStyle29;
            this.Subgrade.HeaderText = "SG";
            this.Subgrade.Name = "Subgrade";
            this.Subgrade.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Subgrade.Visible = false;
            this.Subgrade.Width = 80;
            // 
            // Column1
            // 
            this.Column1.DataPropertyName = "LD";
            this.Column1.DataSource = this.bsDrain;
            dataGridViewCellStyle30.NullValue = "0";
            dataGridViewCellStyle30.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle30.SelectionForeColor = System.Drawing.Color.Black;
            this.Column1.DefaultCellStyle = dataGridViewCellStyle30;
            this.Column1.DisplayMember = "TextVal";
            this.Column1.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.Column1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Column1.HeaderText = "Left Drain";
            this.Column1.Name = "Column1";
            this.Column1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Column1.ToolTipText = "Use Ctrl+D to Copy to Selected Cells";
            this.Column1.ValueMember = "ID";
            this.Column1.Visible = false;
            this.Column1.Width = 80;
            // 
            // bsDrain
            // 
            this.bsDrain.DataMember = "dtDrain";
            this.bsDrain.DataSource = this.cSData;
            // 
            // Column2
            // 
            this.Column2.DataPropertyName = "RD";
            this.Column2.DataSource = this.bsDrain;
            dataGridViewCellStyle31.NullValue = "0";
            dataGridViewCellStyle31.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle31.SelectionForeColor = System.Drawing.Color.Black;
            this.Column2.DefaultCellStyle = dataGridViewCellStyle31;
            this.Column2.DisplayMember = "TextVal";
            this.Column2.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.Column2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Column2.HeaderText = "Right Drain";
            this.Column2.Name = "Column2";
            this.Column2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Column2.ToolTipText = "Use Ctrl+D to Copy to Selected Cells";
            this.Column2.ValueMember = "ID";
            this.Column2.Visible = false;
            this.Column2.Width = 80;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.pbDecrDecimal);
            this.tabPage3.Controls.Add(this.pbIncrDecimal);
            this.tabPage3.Controls.Add(this.label9);
            this.tabPage3.Controls.Add(this.cBoxInputData);
            this.tabPage3.Controls.Add(this.btnDelete);
            this.tabPage3.Controls.Add(this.dGVInputData);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(444, 504);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Imported Data";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(3, 16);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(41, 13);
            this.label9.TabIndex = 7;
            this.label9.Text = "Group";
            // 
            // cBoxInputData
            // 
            this.cBoxInputData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxInputData.FormattingEnabled = true;
            this.cBoxInputData.Location = new System.Drawing.Point(50, 13);
            this.cBoxInputData.Name = "cBoxInputData";
            this.cBoxInputData.Size = new System.Drawing.Size(231, 21);
            this.cBoxInputData.TabIndex = 6;
            this.cBoxInputData.SelectedIndexChanged += new System.EventHandler(this.cBoxInputData_SelectedIndexChanged);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDelete.Location = new System.Drawing.Point(366, 11);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.Text = "&Delete Data";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // dGVInputData
            // 
            this.dGVInputData.AllowUserToAddRows = false;
            this.dGVInputData.AllowUserToDeleteRows = false;
            this.dGVInputData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dGVInputData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dGVInputData.Location = new System.Drawing.Point(0, 36);
            this.dGVInputData.Name = "dGVInputData";
            this.dGVInputData.ReadOnly = true;
            this.dGVInputData.RowHeadersVisible = false;
            this.dGVInputData.Size = new System.Drawing.Size(444, 465);
            this.dGVInputData.TabIndex = 4;
            this.dGVInputData.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dGVInputData_DataError);
            // 
            // tbChainages
            // 
            this.tbChainages.Controls.Add(this.dgvCLPoints);
            this.tbChainages.Location = new System.Drawing.Point(4, 22);
            this.tbChainages.Name = "tbChainages";
            this.tbChainages.Size = new System.Drawing.Size(444, 504);
            this.tbChainages.TabIndex = 3;
            this.tbChainages.Text = "Center Line Coords";
            this.tbChainages.UseVisualStyleBackColor = true;
            // 
            // dgvCLPoints
            // 
            this.dgvCLPoints.AllowUserToAddRows = false;
            this.dgvCLPoints.AutoGenerateColumns = false;
            this.dgvCLPoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.CLE,
            this.CLN});
            this.dgvCLPoints.DataSource = this.chinageBindingSource;
            this.dgvCLPoints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvCLPoints.Location = new System.Drawing.Point(0, 0);
            this.dgvCLPoints.Name = "dgvCLPoints";
            this.dgvCLPoints.RowHeadersVisible = false;
            this.dgvCLPoints.Size = new System.Drawing.Size(444, 504);
            this.dgvCLPoints.TabIndex = 35;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Chainage";
            dataGridViewCellStyle32.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle32.Format = "N3";
            dataGridViewCellStyle32.NullValue = null;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle32;
            this.dataGridViewTextBoxColumn1.HeaderText = "Chainage";
            this.dataGridViewTextBoxColumn1.MinimumWidth = 60;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Width = 120;
            // 
            // CLE
            // 
            this.CLE.DataPropertyName = "CLE";
            dataGridViewCellStyle33.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle33.Format = "#0.000";
            this.CLE.DefaultCellStyle = dataGridViewCellStyle33;
            this.CLE.HeaderText = "Easting(X)";
            this.CLE.Name = "CLE";
            this.CLE.ReadOnly = true;
            this.CLE.Width = 120;
            // 
            // CLN
            // 
            this.CLN.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.CLN.DataPropertyName = "CLN";
            dataGridViewCellStyle34.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle34.Format = "#0.000";
            this.CLN.DefaultCellStyle = dataGridViewCellStyle34;
            this.CLN.HeaderText = "Northing(Y)";
            this.CLN.Name = "CLN";
            this.CLN.ReadOnly = true;
            // 
            // bgWorkerLoadAcad
            // 
            this.bgWorkerLoadAcad.WorkerReportsProgress = true;
            this.bgWorkerLoadAcad.WorkerSupportsCancellation = true;
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = "NorvaleCutFill.chm";
            // 
            // pbIncrDecimal
            // 
            this.pbIncrDecimal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbIncrDecimal.Image = global::CS.Properties.Resources.increaseDecimals;
            this.pbIncrDecimal.Location = new System.Drawing.Point(287, 10);
            this.pbIncrDecimal.Name = "pbIncrDecimal";
            this.pbIncrDecimal.Size = new System.Drawing.Size(24, 24);
            this.pbIncrDecimal.TabIndex = 8;
            this.pbIncrDecimal.TabStop = false;
            this.toolTipCS.SetToolTip(this.pbIncrDecimal, "Increase Decimal");
            this.pbIncrDecimal.Click += new System.EventHandler(this.pbIncrDecimal_Click);
            // 
            // pbDecrDecimal
            // 
            this.pbDecrDecimal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbDecrDecimal.Image = global::CS.Properties.Resources.decreaseDecimals;
            this.pbDecrDecimal.Location = new System.Drawing.Point(317, 10);
            this.pbDecrDecimal.Name = "pbDecrDecimal";
            this.pbDecrDecimal.Size = new System.Drawing.Size(24, 24);
            this.pbDecrDecimal.TabIndex = 9;
            this.pbDecrDecimal.TabStop = false;
            this.toolTipCS.SetToolTip(this.pbDecrDecimal, "Decrease Decimal");
            this.pbDecrDecimal.Click += new System.EventHandler(this.pbDecrDecimal_Click);
            // 
            // frmCrossSec
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 612);
            this.Controls.Add(this.progressBarCS);
            this.Controls.Add(this.LABEL_PGBARCS2);
            this.Controls.Add(this.panelMainForm);
            this.Controls.Add(this.LABEL_PGBARCS1);
            this.Controls.Add(this.menuStripCS);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStripCS;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(500, 650);
            this.MinimumSize = new System.Drawing.Size(500, 650);
            this.Name = "frmCrossSec";
            this.Text = "Norvale CutFill";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCrossSec_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmCrossSec_KeyPress);
            ((System.ComponentModel.ISupportInitialize)(this.cSData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.projectBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.coordsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chinageBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.topDefinitionBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.slopeDefinitionBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.drainDefinitionBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tDLBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sDLBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tDRBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dDLBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dDRBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sDRBindingSource)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panelBerms.ResumeLayout(false);
            this.panelBerms.PerformLayout();
            this.gbDefTemplate.ResumeLayout(false);
            this.gbDefTemplate.PerformLayout();
            this.tbSelection.ResumeLayout(false);
            this.tbLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvLeft)).EndInit();
            this.tbRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fKChinageCoordsBindingSource)).EndInit();
            this.menuStripCS.ResumeLayout(false);
            this.menuStripCS.PerformLayout();
            this.panelMainForm.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chinageDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsDrain)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dGVInputData)).EndInit();
            this.tbChainages.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvCLPoints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIncrDecimal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDecrDecimal)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

namespace GARDENIA
{
    partial class AutoDimensions
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpNodes = new System.Windows.Forms.TabPage();
            this.dgvNodes = new System.Windows.Forms.DataGridView();
            this.LaneName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Y_Ordinate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.textRotation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TextStyle = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.txtNode = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbStyle = new System.Windows.Forms.ComboBox();
            this.txtRotation = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtHeight = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtAngle = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtLeng = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbOptionList = new System.Windows.Forms.ComboBox();
            this.tpLeadersSDL = new System.Windows.Forms.TabPage();
            this.txtNodeSDL = new System.Windows.Forms.TextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.label33 = new System.Windows.Forms.Label();
            this.cmbStyleSDL = new System.Windows.Forms.ComboBox();
            this.txtRotationSDL = new System.Windows.Forms.TextBox();
            this.label34 = new System.Windows.Forms.Label();
            this.txtHeightSDL = new System.Windows.Forms.TextBox();
            this.label35 = new System.Windows.Forms.Label();
            this.txtAngleSDL = new System.Windows.Forms.TextBox();
            this.label36 = new System.Windows.Forms.Label();
            this.txtLengSDL = new System.Windows.Forms.TextBox();
            this.label37 = new System.Windows.Forms.Label();
            this.label38 = new System.Windows.Forms.Label();
            this.cmbOptionListSDL = new System.Windows.Forms.ComboBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.label31 = new System.Windows.Forms.Label();
            this.cmbFormatArrowValue = new System.Windows.Forms.ComboBox();
            this.txtArrowNode = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbArrowStyle = new System.Windows.Forms.ComboBox();
            this.txtArrowHeight = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtArrowLeng = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.cmbArrowOption = new System.Windows.Forms.ComboBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.label30 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.txtCoOrdDistance = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.txtCoOrdNode = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.cmbCoOrdStyle = new System.Windows.Forms.ComboBox();
            this.txtCoOrdRotation = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.txtCoOrdHeight = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.txtCoOrdAngle = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.txtCoOrdLength = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.cmbCoOrdOption = new System.Windows.Forms.ComboBox();
            this.tabOGLs = new System.Windows.Forms.TabPage();
            this.label21 = new System.Windows.Forms.Label();
            this.cmbOGLtextStyle = new System.Windows.Forms.ComboBox();
            this.txtYOrdLvl = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.txtOGLTextHt = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.txtYOrdOff = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.tabPvmtLayers = new System.Windows.Forms.TabPage();
            this.dgvPvmtLayers = new System.Windows.Forms.DataGridView();
            this.Column2 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.label28 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.cmbPvmtTextStyle = new System.Windows.Forms.ComboBox();
            this.txtPvmtNodeInterval = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.txtPvmtTextHeight = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.tabDataLabels = new System.Windows.Forms.TabPage();
            this.dgvDataLabels = new System.Windows.Forms.DataGridView();
            this.X_OrdR = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Y_OrdR = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AddedValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabExtraLabels = new System.Windows.Forms.TabPage();
            this.dgvExtraLables = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Seed = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Increment = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkShowLeftRightSepartly = new System.Windows.Forms.CheckBox();
            this.cmbDimStyles1 = new System.Windows.Forms.ComboBox();
            this.tabBlocks = new System.Windows.Forms.TabPage();
            this.dgvBlocks = new System.Windows.Forms.DataGridView();
            this.dimIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nodeFromDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nodeToDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.isRelativeDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.isBothDirDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.textSizeIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dimStyleIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dimNodesBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dimSettings = new DimSettings();
            this.pvmtIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pvmtNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.yOrdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.isReqdDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.pvmtLayersChildBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dimSettings1 = new DimSettings();
            this.pvmtLayersBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataLabelIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.textStringDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.textHeightDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.textRotationDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.xOrdDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.yOrdDataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataLabelsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.labelIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.textStringDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.textHeightDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.textRotationDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.xOrdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.yOrdDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.extraLabelsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.blocksBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.blockRefDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.xOrdDataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.yOrdDataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Pick = new System.Windows.Forms.DataGridViewButtonColumn();
            this.optionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.scaleXDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.scaleYDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.scaleZDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rotationAngleDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Nodes = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Offset = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabControl1.SuspendLayout();
            this.tpNodes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvNodes)).BeginInit();
            this.tabPage1.SuspendLayout();
            this.tpLeadersSDL.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabOGLs.SuspendLayout();
            this.tabPvmtLayers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPvmtLayers)).BeginInit();
            this.tabDataLabels.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDataLabels)).BeginInit();
            this.tabExtraLabels.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvExtraLables)).BeginInit();
            this.tabBlocks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBlocks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dimNodesBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dimSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pvmtLayersChildBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dimSettings1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pvmtLayersBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataLabelsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.extraLabelsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.blocksBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpNodes);
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tpLeadersSDL);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabOGLs);
            this.tabControl1.Controls.Add(this.tabPvmtLayers);
            this.tabControl1.Controls.Add(this.tabDataLabels);
            this.tabControl1.Controls.Add(this.tabExtraLabels);
            this.tabControl1.Controls.Add(this.tabBlocks);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(815, 318);
            this.tabControl1.TabIndex = 0;
            // 
            // tpNodes
            // 
            this.tpNodes.Controls.Add(this.dgvNodes);
            this.tpNodes.Location = new System.Drawing.Point(4, 22);
            this.tpNodes.Name = "tpNodes";
            this.tpNodes.Padding = new System.Windows.Forms.Padding(3);
            this.tpNodes.Size = new System.Drawing.Size(807, 292);
            this.tpNodes.TabIndex = 0;
            this.tpNodes.Text = "Dimensions";
            this.tpNodes.UseVisualStyleBackColor = true;
            // 
            // dgvNodes
            // 
            this.dgvNodes.AutoGenerateColumns = false;
            this.dgvNodes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvNodes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dimIDDataGridViewTextBoxColumn,
            this.LaneName,
            this.nodeFromDataGridViewTextBoxColumn,
            this.nodeToDataGridViewTextBoxColumn,
            this.Y_Ordinate,
            this.isRelativeDataGridViewCheckBoxColumn,
            this.isBothDirDataGridViewCheckBoxColumn,
            this.textSizeIDDataGridViewTextBoxColumn,
            this.dimStyleIDDataGridViewTextBoxColumn,
            this.textRotation,
            this.TextStyle});
            this.dgvNodes.DataSource = this.dimNodesBindingSource;
            this.dgvNodes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvNodes.Location = new System.Drawing.Point(3, 3);
            this.dgvNodes.Name = "dgvNodes";
            this.dgvNodes.RowHeadersWidth = 25;
            this.dgvNodes.Size = new System.Drawing.Size(801, 286);
            this.dgvNodes.TabIndex = 0;
            this.dgvNodes.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvNodes_CellClick);
            this.dgvNodes.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvNodes_CellDoubleClick);
            this.dgvNodes.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvNodes_DataError);
            // 
            // LaneName
            // 
            this.LaneName.DataPropertyName = "LaneName";
            this.LaneName.HeaderText = "Lane Name";
            this.LaneName.Name = "LaneName";
            // 
            // Y_Ordinate
            // 
            this.Y_Ordinate.DataPropertyName = "Y_Ordinate";
            this.Y_Ordinate.HeaderText = "Y_Ord";
            this.Y_Ordinate.Name = "Y_Ordinate";
            this.Y_Ordinate.Width = 40;
            // 
            // textRotation
            // 
            this.textRotation.DataPropertyName = "textRotation";
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle1.Format = "N2";
            dataGridViewCellStyle1.NullValue = "0.00";
            this.textRotation.DefaultCellStyle = dataGridViewCellStyle1;
            this.textRotation.HeaderText = "Rotation";
            this.textRotation.Name = "textRotation";
            this.textRotation.Width = 50;
            // 
            // TextStyle
            // 
            this.TextStyle.DataPropertyName = "TextStyle";
            dataGridViewCellStyle2.NullValue = "Standard";
            this.TextStyle.DefaultCellStyle = dataGridViewCellStyle2;
            this.TextStyle.HeaderText = "Text Style";
            this.TextStyle.Name = "TextStyle";
            this.TextStyle.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.TextStyle.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.txtNode);
            this.tabPage1.Controls.Add(this.label7);
            this.tabPage1.Controls.Add(this.label6);
            this.tabPage1.Controls.Add(this.cmbStyle);
            this.tabPage1.Controls.Add(this.txtRotation);
            this.tabPage1.Controls.Add(this.label5);
            this.tabPage1.Controls.Add(this.txtHeight);
            this.tabPage1.Controls.Add(this.label4);
            this.tabPage1.Controls.Add(this.txtAngle);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.txtLeng);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.cmbOptionList);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(807, 292);
            this.tabPage1.TabIndex = 1;
            this.tabPage1.Text = "Leaders TDL";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // txtNode
            // 
            this.txtNode.Location = new System.Drawing.Point(84, 152);
            this.txtNode.Name = "txtNode";
            this.txtNode.Size = new System.Drawing.Size(176, 20);
            this.txtNode.TabIndex = 14;
            this.txtNode.Text = "2";
            this.txtNode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCommaSeparateInt_KeyPress);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(23, 153);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(33, 13);
            this.label7.TabIndex = 13;
            this.label7.Text = "Node";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(23, 130);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(30, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "Style";
            // 
            // cmbStyle
            // 
            this.cmbStyle.FormattingEnabled = true;
            this.cmbStyle.Location = new System.Drawing.Point(84, 128);
            this.cmbStyle.Name = "cmbStyle";
            this.cmbStyle.Size = new System.Drawing.Size(176, 21);
            this.cmbStyle.TabIndex = 11;
            // 
            // txtRotation
            // 
            this.txtRotation.Location = new System.Drawing.Point(84, 105);
            this.txtRotation.Name = "txtRotation";
            this.txtRotation.Size = new System.Drawing.Size(69, 20);
            this.txtRotation.TabIndex = 10;
            this.txtRotation.Text = "90";
            this.txtRotation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtRotation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSignedDouble_KeyPress);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(23, 107);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(47, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Rotation";
            // 
            // txtHeight
            // 
            this.txtHeight.Location = new System.Drawing.Point(84, 82);
            this.txtHeight.Name = "txtHeight";
            this.txtHeight.Size = new System.Drawing.Size(69, 20);
            this.txtHeight.TabIndex = 8;
            this.txtHeight.Text = "0.50";
            this.txtHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(23, 84);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(38, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Height";
            // 
            // txtAngle
            // 
            this.txtAngle.Location = new System.Drawing.Point(84, 59);
            this.txtAngle.Name = "txtAngle";
            this.txtAngle.Size = new System.Drawing.Size(69, 20);
            this.txtAngle.TabIndex = 6;
            this.txtAngle.Text = "45";
            this.txtAngle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtAngle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSignedDouble_KeyPress);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(23, 61);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(34, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Angle";
            // 
            // txtLeng
            // 
            this.txtLeng.Location = new System.Drawing.Point(84, 36);
            this.txtLeng.Name = "txtLeng";
            this.txtLeng.Size = new System.Drawing.Size(69, 20);
            this.txtLeng.TabIndex = 4;
            this.txtLeng.Text = "5";
            this.txtLeng.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtLeng.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(23, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Length";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Options";
            // 
            // cmbOptionList
            // 
            this.cmbOptionList.FormattingEnabled = true;
            this.cmbOptionList.Location = new System.Drawing.Point(84, 12);
            this.cmbOptionList.Name = "cmbOptionList";
            this.cmbOptionList.Size = new System.Drawing.Size(100, 21);
            this.cmbOptionList.TabIndex = 1;
            // 
            // tpLeadersSDL
            // 
            this.tpLeadersSDL.Controls.Add(this.txtNodeSDL);
            this.tpLeadersSDL.Controls.Add(this.label32);
            this.tpLeadersSDL.Controls.Add(this.label33);
            this.tpLeadersSDL.Controls.Add(this.cmbStyleSDL);
            this.tpLeadersSDL.Controls.Add(this.txtRotationSDL);
            this.tpLeadersSDL.Controls.Add(this.label34);
            this.tpLeadersSDL.Controls.Add(this.txtHeightSDL);
            this.tpLeadersSDL.Controls.Add(this.label35);
            this.tpLeadersSDL.Controls.Add(this.txtAngleSDL);
            this.tpLeadersSDL.Controls.Add(this.label36);
            this.tpLeadersSDL.Controls.Add(this.txtLengSDL);
            this.tpLeadersSDL.Controls.Add(this.label37);
            this.tpLeadersSDL.Controls.Add(this.label38);
            this.tpLeadersSDL.Controls.Add(this.cmbOptionListSDL);
            this.tpLeadersSDL.Location = new System.Drawing.Point(4, 22);
            this.tpLeadersSDL.Name = "tpLeadersSDL";
            this.tpLeadersSDL.Padding = new System.Windows.Forms.Padding(3);
            this.tpLeadersSDL.Size = new System.Drawing.Size(807, 292);
            this.tpLeadersSDL.TabIndex = 8;
            this.tpLeadersSDL.Text = "Leaders SDL";
            this.tpLeadersSDL.UseVisualStyleBackColor = true;
            // 
            // txtNodeSDL
            // 
            this.txtNodeSDL.Location = new System.Drawing.Point(84, 152);
            this.txtNodeSDL.Name = "txtNodeSDL";
            this.txtNodeSDL.Size = new System.Drawing.Size(176, 20);
            this.txtNodeSDL.TabIndex = 28;
            this.txtNodeSDL.Text = "2";
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(23, 153);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(33, 13);
            this.label32.TabIndex = 27;
            this.label32.Text = "Node";
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(23, 130);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(30, 13);
            this.label33.TabIndex = 26;
            this.label33.Text = "Style";
            // 
            // cmbStyleSDL
            // 
            this.cmbStyleSDL.FormattingEnabled = true;
            this.cmbStyleSDL.Location = new System.Drawing.Point(84, 128);
            this.cmbStyleSDL.Name = "cmbStyleSDL";
            this.cmbStyleSDL.Size = new System.Drawing.Size(176, 21);
            this.cmbStyleSDL.TabIndex = 25;
            // 
            // txtRotationSDL
            // 
            this.txtRotationSDL.Location = new System.Drawing.Point(84, 105);
            this.txtRotationSDL.Name = "txtRotationSDL";
            this.txtRotationSDL.Size = new System.Drawing.Size(69, 20);
            this.txtRotationSDL.TabIndex = 24;
            this.txtRotationSDL.Text = "90";
            this.txtRotationSDL.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(23, 107);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(47, 13);
            this.label34.TabIndex = 23;
            this.label34.Text = "Rotation";
            // 
            // txtHeightSDL
            // 
            this.txtHeightSDL.Location = new System.Drawing.Point(84, 82);
            this.txtHeightSDL.Name = "txtHeightSDL";
            this.txtHeightSDL.Size = new System.Drawing.Size(69, 20);
            this.txtHeightSDL.TabIndex = 22;
            this.txtHeightSDL.Text = "0.50";
            this.txtHeightSDL.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(23, 84);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(38, 13);
            this.label35.TabIndex = 21;
            this.label35.Text = "Height";
            // 
            // txtAngleSDL
            // 
            this.txtAngleSDL.Location = new System.Drawing.Point(84, 59);
            this.txtAngleSDL.Name = "txtAngleSDL";
            this.txtAngleSDL.Size = new System.Drawing.Size(69, 20);
            this.txtAngleSDL.TabIndex = 20;
            this.txtAngleSDL.Text = "45";
            this.txtAngleSDL.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(23, 61);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(34, 13);
            this.label36.TabIndex = 19;
            this.label36.Text = "Angle";
            // 
            // txtLengSDL
            // 
            this.txtLengSDL.Location = new System.Drawing.Point(84, 36);
            this.txtLengSDL.Name = "txtLengSDL";
            this.txtLengSDL.Size = new System.Drawing.Size(69, 20);
            this.txtLengSDL.TabIndex = 18;
            this.txtLengSDL.Text = "5";
            this.txtLengSDL.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(23, 38);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(40, 13);
            this.label37.TabIndex = 17;
            this.label37.Text = "Length";
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(23, 15);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(43, 13);
            this.label38.TabIndex = 16;
            this.label38.Text = "Options";
            // 
            // cmbOptionListSDL
            // 
            this.cmbOptionListSDL.FormattingEnabled = true;
            this.cmbOptionListSDL.Location = new System.Drawing.Point(84, 12);
            this.cmbOptionListSDL.Name = "cmbOptionListSDL";
            this.cmbOptionListSDL.Size = new System.Drawing.Size(100, 21);
            this.cmbOptionListSDL.TabIndex = 15;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.label31);
            this.tabPage2.Controls.Add(this.cmbFormatArrowValue);
            this.tabPage2.Controls.Add(this.txtArrowNode);
            this.tabPage2.Controls.Add(this.label8);
            this.tabPage2.Controls.Add(this.label9);
            this.tabPage2.Controls.Add(this.cmbArrowStyle);
            this.tabPage2.Controls.Add(this.txtArrowHeight);
            this.tabPage2.Controls.Add(this.label11);
            this.tabPage2.Controls.Add(this.txtArrowLeng);
            this.tabPage2.Controls.Add(this.label13);
            this.tabPage2.Controls.Add(this.label14);
            this.tabPage2.Controls.Add(this.cmbArrowOption);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(807, 292);
            this.tabPage2.TabIndex = 2;
            this.tabPage2.Text = "Arrows";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(11, 130);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(39, 13);
            this.label31.TabIndex = 30;
            this.label31.Text = "Format";
            // 
            // cmbFormatArrowValue
            // 
            this.cmbFormatArrowValue.FormattingEnabled = true;
            this.cmbFormatArrowValue.Items.AddRange(new object[] {
            "Slope%",
            "xH:1V"});
            this.cmbFormatArrowValue.Location = new System.Drawing.Point(74, 130);
            this.cmbFormatArrowValue.Name = "cmbFormatArrowValue";
            this.cmbFormatArrowValue.Size = new System.Drawing.Size(66, 21);
            this.cmbFormatArrowValue.TabIndex = 29;
            // 
            // txtArrowNode
            // 
            this.txtArrowNode.Location = new System.Drawing.Point(72, 100);
            this.txtArrowNode.Name = "txtArrowNode";
            this.txtArrowNode.Size = new System.Drawing.Size(69, 20);
            this.txtArrowNode.TabIndex = 28;
            this.txtArrowNode.Text = "2";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(11, 101);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(33, 13);
            this.label8.TabIndex = 27;
            this.label8.Text = "Node";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(11, 78);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(30, 13);
            this.label9.TabIndex = 26;
            this.label9.Text = "Style";
            // 
            // cmbArrowStyle
            // 
            this.cmbArrowStyle.FormattingEnabled = true;
            this.cmbArrowStyle.Location = new System.Drawing.Point(72, 76);
            this.cmbArrowStyle.Name = "cmbArrowStyle";
            this.cmbArrowStyle.Size = new System.Drawing.Size(176, 21);
            this.cmbArrowStyle.TabIndex = 25;
            // 
            // txtArrowHeight
            // 
            this.txtArrowHeight.Location = new System.Drawing.Point(72, 53);
            this.txtArrowHeight.Name = "txtArrowHeight";
            this.txtArrowHeight.Size = new System.Drawing.Size(69, 20);
            this.txtArrowHeight.TabIndex = 22;
            this.txtArrowHeight.Text = "0.50";
            this.txtArrowHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtArrowHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(11, 55);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(38, 13);
            this.label11.TabIndex = 21;
            this.label11.Text = "Height";
            // 
            // txtArrowLeng
            // 
            this.txtArrowLeng.Location = new System.Drawing.Point(72, 30);
            this.txtArrowLeng.Name = "txtArrowLeng";
            this.txtArrowLeng.Size = new System.Drawing.Size(69, 20);
            this.txtArrowLeng.TabIndex = 18;
            this.txtArrowLeng.Text = "5";
            this.txtArrowLeng.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtArrowLeng.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(11, 32);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(40, 13);
            this.label13.TabIndex = 17;
            this.label13.Text = "Length";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(11, 9);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(43, 13);
            this.label14.TabIndex = 16;
            this.label14.Text = "Options";
            // 
            // cmbArrowOption
            // 
            this.cmbArrowOption.FormattingEnabled = true;
            this.cmbArrowOption.Location = new System.Drawing.Point(72, 6);
            this.cmbArrowOption.Name = "cmbArrowOption";
            this.cmbArrowOption.Size = new System.Drawing.Size(100, 21);
            this.cmbArrowOption.TabIndex = 15;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.label30);
            this.tabPage3.Controls.Add(this.label29);
            this.tabPage3.Controls.Add(this.txtCoOrdDistance);
            this.tabPage3.Controls.Add(this.label20);
            this.tabPage3.Controls.Add(this.txtCoOrdNode);
            this.tabPage3.Controls.Add(this.label10);
            this.tabPage3.Controls.Add(this.label12);
            this.tabPage3.Controls.Add(this.cmbCoOrdStyle);
            this.tabPage3.Controls.Add(this.txtCoOrdRotation);
            this.tabPage3.Controls.Add(this.label15);
            this.tabPage3.Controls.Add(this.txtCoOrdHeight);
            this.tabPage3.Controls.Add(this.label16);
            this.tabPage3.Controls.Add(this.txtCoOrdAngle);
            this.tabPage3.Controls.Add(this.label17);
            this.tabPage3.Controls.Add(this.txtCoOrdLength);
            this.tabPage3.Controls.Add(this.label18);
            this.tabPage3.Controls.Add(this.label19);
            this.tabPage3.Controls.Add(this.cmbCoOrdOption);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(807, 292);
            this.tabPage3.TabIndex = 3;
            this.tabPage3.Text = "Coordinates";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(205, 55);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(256, 13);
            this.label30.TabIndex = 32;
            this.label30.Text = "For leader at Node 1  this angle is always 90 degrees";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(205, 148);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(225, 13);
            this.label29.TabIndex = 31;
            this.label29.Text = "Enter comma separated values to set multiples";
            // 
            // txtCoOrdDistance
            // 
            this.txtCoOrdDistance.Location = new System.Drawing.Point(130, 169);
            this.txtCoOrdDistance.Name = "txtCoOrdDistance";
            this.txtCoOrdDistance.Size = new System.Drawing.Size(65, 20);
            this.txtCoOrdDistance.TabIndex = 30;
            this.txtCoOrdDistance.Text = "0";
            this.txtCoOrdDistance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtCoOrdDistance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSignedDouble_KeyPress);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(10, 172);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(100, 13);
            this.label20.TabIndex = 29;
            this.label20.Text = "X_Offset from Node";
            // 
            // txtCoOrdNode
            // 
            this.txtCoOrdNode.Location = new System.Drawing.Point(130, 145);
            this.txtCoOrdNode.Name = "txtCoOrdNode";
            this.txtCoOrdNode.Size = new System.Drawing.Size(65, 20);
            this.txtCoOrdNode.TabIndex = 28;
            this.txtCoOrdNode.Text = "2";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(8, 151);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(111, 13);
            this.label10.TabIndex = 27;
            this.label10.Text = "Nodes where required";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(8, 128);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(54, 13);
            this.label12.TabIndex = 26;
            this.label12.Text = "Text Style";
            // 
            // cmbCoOrdStyle
            // 
            this.cmbCoOrdStyle.FormattingEnabled = true;
            this.cmbCoOrdStyle.Location = new System.Drawing.Point(130, 121);
            this.cmbCoOrdStyle.Name = "cmbCoOrdStyle";
            this.cmbCoOrdStyle.Size = new System.Drawing.Size(172, 21);
            this.cmbCoOrdStyle.TabIndex = 25;
            // 
            // txtCoOrdRotation
            // 
            this.txtCoOrdRotation.Location = new System.Drawing.Point(130, 98);
            this.txtCoOrdRotation.Name = "txtCoOrdRotation";
            this.txtCoOrdRotation.Size = new System.Drawing.Size(65, 20);
            this.txtCoOrdRotation.TabIndex = 24;
            this.txtCoOrdRotation.Text = "90";
            this.txtCoOrdRotation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtCoOrdRotation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSignedDouble_KeyPress);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(8, 105);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(71, 13);
            this.label15.TabIndex = 23;
            this.label15.Text = "Text Rotation";
            // 
            // txtCoOrdHeight
            // 
            this.txtCoOrdHeight.Location = new System.Drawing.Point(130, 75);
            this.txtCoOrdHeight.Name = "txtCoOrdHeight";
            this.txtCoOrdHeight.Size = new System.Drawing.Size(65, 20);
            this.txtCoOrdHeight.TabIndex = 22;
            this.txtCoOrdHeight.Text = "0.50";
            this.txtCoOrdHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtCoOrdHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(8, 82);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(62, 13);
            this.label16.TabIndex = 21;
            this.label16.Text = "Text Height";
            // 
            // txtCoOrdAngle
            // 
            this.txtCoOrdAngle.Location = new System.Drawing.Point(130, 52);
            this.txtCoOrdAngle.Name = "txtCoOrdAngle";
            this.txtCoOrdAngle.Size = new System.Drawing.Size(65, 20);
            this.txtCoOrdAngle.TabIndex = 20;
            this.txtCoOrdAngle.Text = "45";
            this.txtCoOrdAngle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtCoOrdAngle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSignedDouble_KeyPress);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(8, 59);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(82, 13);
            this.label17.TabIndex = 19;
            this.label17.Text = "Angle of Leader";
            // 
            // txtCoOrdLength
            // 
            this.txtCoOrdLength.Location = new System.Drawing.Point(130, 29);
            this.txtCoOrdLength.Name = "txtCoOrdLength";
            this.txtCoOrdLength.Size = new System.Drawing.Size(65, 20);
            this.txtCoOrdLength.TabIndex = 18;
            this.txtCoOrdLength.Text = "5";
            this.txtCoOrdLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtCoOrdLength.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(8, 36);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(88, 13);
            this.label18.TabIndex = 17;
            this.label18.Text = "Length of Leader";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(8, 13);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(43, 13);
            this.label19.TabIndex = 16;
            this.label19.Text = "Options";
            // 
            // cmbCoOrdOption
            // 
            this.cmbCoOrdOption.FormattingEnabled = true;
            this.cmbCoOrdOption.Location = new System.Drawing.Point(130, 5);
            this.cmbCoOrdOption.Name = "cmbCoOrdOption";
            this.cmbCoOrdOption.Size = new System.Drawing.Size(96, 21);
            this.cmbCoOrdOption.TabIndex = 15;
            // 
            // tabOGLs
            // 
            this.tabOGLs.Controls.Add(this.label21);
            this.tabOGLs.Controls.Add(this.cmbOGLtextStyle);
            this.tabOGLs.Controls.Add(this.txtYOrdLvl);
            this.tabOGLs.Controls.Add(this.label22);
            this.tabOGLs.Controls.Add(this.txtOGLTextHt);
            this.tabOGLs.Controls.Add(this.label23);
            this.tabOGLs.Controls.Add(this.txtYOrdOff);
            this.tabOGLs.Controls.Add(this.label24);
            this.tabOGLs.Location = new System.Drawing.Point(4, 22);
            this.tabOGLs.Name = "tabOGLs";
            this.tabOGLs.Size = new System.Drawing.Size(807, 292);
            this.tabOGLs.TabIndex = 4;
            this.tabOGLs.Text = "OGLs";
            this.tabOGLs.UseVisualStyleBackColor = true;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(8, 71);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(54, 13);
            this.label21.TabIndex = 34;
            this.label21.Text = "Text Style";
            // 
            // cmbOGLtextStyle
            // 
            this.cmbOGLtextStyle.FormattingEnabled = true;
            this.cmbOGLtextStyle.Location = new System.Drawing.Point(143, 68);
            this.cmbOGLtextStyle.Name = "cmbOGLtextStyle";
            this.cmbOGLtextStyle.Size = new System.Drawing.Size(176, 21);
            this.cmbOGLtextStyle.TabIndex = 33;
            // 
            // txtYOrdLvl
            // 
            this.txtYOrdLvl.Location = new System.Drawing.Point(143, 42);
            this.txtYOrdLvl.Name = "txtYOrdLvl";
            this.txtYOrdLvl.Size = new System.Drawing.Size(69, 20);
            this.txtYOrdLvl.TabIndex = 32;
            this.txtYOrdLvl.Text = "90";
            this.txtYOrdLvl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtYOrdLvl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSignedDouble_KeyPress);
            this.txtYOrdLvl.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.txtYOrdLvl_MouseDoubleClick);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(8, 45);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(78, 13);
            this.label22.TabIndex = 31;
            this.label22.Text = "Y-Ord for Level";
            // 
            // txtOGLTextHt
            // 
            this.txtOGLTextHt.Location = new System.Drawing.Point(143, 95);
            this.txtOGLTextHt.Name = "txtOGLTextHt";
            this.txtOGLTextHt.Size = new System.Drawing.Size(69, 20);
            this.txtOGLTextHt.TabIndex = 30;
            this.txtOGLTextHt.Text = "0.50";
            this.txtOGLTextHt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtOGLTextHt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(8, 98);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(62, 13);
            this.label23.TabIndex = 29;
            this.label23.Text = "Text Height";
            // 
            // txtYOrdOff
            // 
            this.txtYOrdOff.Location = new System.Drawing.Point(143, 20);
            this.txtYOrdOff.Name = "txtYOrdOff";
            this.txtYOrdOff.Size = new System.Drawing.Size(69, 20);
            this.txtYOrdOff.TabIndex = 28;
            this.txtYOrdOff.Text = "45";
            this.txtYOrdOff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtYOrdOff.TextChanged += new System.EventHandler(this.txtYOrdOff_TextChanged);
            this.txtYOrdOff.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSignedDouble_KeyPress);
            this.txtYOrdOff.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.txtYOrdOff_MouseDoubleClick);
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(8, 20);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(80, 13);
            this.label24.TabIndex = 27;
            this.label24.Text = "Y-Ord for Offset";
            // 
            // tabPvmtLayers
            // 
            this.tabPvmtLayers.Controls.Add(this.dgvPvmtLayers);
            this.tabPvmtLayers.Controls.Add(this.label28);
            this.tabPvmtLayers.Controls.Add(this.label25);
            this.tabPvmtLayers.Controls.Add(this.cmbPvmtTextStyle);
            this.tabPvmtLayers.Controls.Add(this.txtPvmtNodeInterval);
            this.tabPvmtLayers.Controls.Add(this.label26);
            this.tabPvmtLayers.Controls.Add(this.txtPvmtTextHeight);
            this.tabPvmtLayers.Controls.Add(this.label27);
            this.tabPvmtLayers.Location = new System.Drawing.Point(4, 22);
            this.tabPvmtLayers.Name = "tabPvmtLayers";
            this.tabPvmtLayers.Size = new System.Drawing.Size(807, 292);
            this.tabPvmtLayers.TabIndex = 5;
            this.tabPvmtLayers.Text = "Pvmt Levels";
            this.tabPvmtLayers.UseVisualStyleBackColor = true;
            // 
            // dgvPvmtLayers
            // 
            this.dgvPvmtLayers.AutoGenerateColumns = false;
            this.dgvPvmtLayers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPvmtLayers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.pvmtIDDataGridViewTextBoxColumn,
            this.pvmtNameDataGridViewTextBoxColumn,
            this.yOrdDataGridViewTextBoxColumn,
            this.isReqdDataGridViewCheckBoxColumn,
            this.Column2});
            this.dgvPvmtLayers.DataSource = this.pvmtLayersChildBindingSource;
            this.dgvPvmtLayers.Location = new System.Drawing.Point(20, 96);
            this.dgvPvmtLayers.Name = "dgvPvmtLayers";
            this.dgvPvmtLayers.Size = new System.Drawing.Size(508, 179);
            this.dgvPvmtLayers.TabIndex = 42;
            this.dgvPvmtLayers.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvPvmtLayers_CellClick);
            // 
            // Column2
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.NullValue = "Pick";
            this.Column2.DefaultCellStyle = dataGridViewCellStyle3;
            this.Column2.HeaderText = "";
            this.Column2.Name = "Column2";
            this.Column2.Width = 50;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(234, 13);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(235, 13);
            this.label28.TabIndex = 41;
            this.label28.Text = "0 Value for Nodes and other values for Intervals ";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(8, 39);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(54, 13);
            this.label25.TabIndex = 40;
            this.label25.Text = "Text Style";
            // 
            // cmbPvmtTextStyle
            // 
            this.cmbPvmtTextStyle.FormattingEnabled = true;
            this.cmbPvmtTextStyle.Location = new System.Drawing.Point(143, 36);
            this.cmbPvmtTextStyle.Name = "cmbPvmtTextStyle";
            this.cmbPvmtTextStyle.Size = new System.Drawing.Size(176, 21);
            this.cmbPvmtTextStyle.TabIndex = 39;
            // 
            // txtPvmtNodeInterval
            // 
            this.txtPvmtNodeInterval.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.pvmtLayersBindingSource, "NodeInterval", true));
            this.txtPvmtNodeInterval.Location = new System.Drawing.Point(143, 10);
            this.txtPvmtNodeInterval.Name = "txtPvmtNodeInterval";
            this.txtPvmtNodeInterval.Size = new System.Drawing.Size(69, 20);
            this.txtPvmtNodeInterval.TabIndex = 38;
            this.txtPvmtNodeInterval.Text = "0";
            this.txtPvmtNodeInterval.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPvmtNodeInterval.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(8, 13);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(85, 13);
            this.label26.TabIndex = 37;
            this.label26.Text = "Node Or Interval";
            // 
            // txtPvmtTextHeight
            // 
            this.txtPvmtTextHeight.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.pvmtLayersBindingSource, "TextHeight", true));
            this.txtPvmtTextHeight.Location = new System.Drawing.Point(143, 63);
            this.txtPvmtTextHeight.Name = "txtPvmtTextHeight";
            this.txtPvmtTextHeight.Size = new System.Drawing.Size(69, 20);
            this.txtPvmtTextHeight.TabIndex = 36;
            this.txtPvmtTextHeight.Text = "0.50";
            this.txtPvmtTextHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPvmtTextHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUnsignedDouble_KeyPress);
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(8, 66);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(62, 13);
            this.label27.TabIndex = 35;
            this.label27.Text = "Text Height";
            // 
            // tabDataLabels
            // 
            this.tabDataLabels.Controls.Add(this.dgvDataLabels);
            this.tabDataLabels.Location = new System.Drawing.Point(4, 22);
            this.tabDataLabels.Name = "tabDataLabels";
            this.tabDataLabels.Size = new System.Drawing.Size(807, 292);
            this.tabDataLabels.TabIndex = 6;
            this.tabDataLabels.Text = "Pvmt Qtys";
            this.tabDataLabels.UseVisualStyleBackColor = true;
            // 
            // dgvDataLabels
            // 
            this.dgvDataLabels.AutoGenerateColumns = false;
            this.dgvDataLabels.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDataLabels.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataLabelIDDataGridViewTextBoxColumn,
            this.textStringDataGridViewTextBoxColumn1,
            this.textHeightDataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.textRotationDataGridViewTextBoxColumn1,
            this.xOrdDataGridViewTextBoxColumn1,
            this.yOrdDataGridViewTextBoxColumn2,
            this.X_OrdR,
            this.Y_OrdR,
            this.AddedValue});
            this.dgvDataLabels.DataSource = this.dataLabelsBindingSource;
            this.dgvDataLabels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvDataLabels.Location = new System.Drawing.Point(0, 0);
            this.dgvDataLabels.Name = "dgvDataLabels";
            this.dgvDataLabels.Size = new System.Drawing.Size(807, 292);
            this.dgvDataLabels.TabIndex = 0;
            this.dgvDataLabels.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvDataLabels_CellDoubleClick);
            this.dgvDataLabels.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvDataLabels_DataError);
            // 
            // X_OrdR
            // 
            this.X_OrdR.DataPropertyName = "X_OrdR";
            dataGridViewCellStyle4.Format = "N3";
            dataGridViewCellStyle4.NullValue = "0.000";
            this.X_OrdR.DefaultCellStyle = dataGridViewCellStyle4;
            this.X_OrdR.HeaderText = "X_Ord2";
            this.X_OrdR.Name = "X_OrdR";
            this.X_OrdR.Width = 60;
            // 
            // Y_OrdR
            // 
            this.Y_OrdR.DataPropertyName = "Y_OrdR";
            dataGridViewCellStyle5.Format = "N3";
            dataGridViewCellStyle5.NullValue = "0.000";
            this.Y_OrdR.DefaultCellStyle = dataGridViewCellStyle5;
            this.Y_OrdR.HeaderText = "Y_Ord2";
            this.Y_OrdR.Name = "Y_OrdR";
            this.Y_OrdR.Width = 60;
            // 
            // AddedValue
            // 
            this.AddedValue.DataPropertyName = "AddedValue";
            dataGridViewCellStyle6.Format = "N3";
            dataGridViewCellStyle6.NullValue = "0";
            this.AddedValue.DefaultCellStyle = dataGridViewCellStyle6;
            this.AddedValue.HeaderText = "Added Value";
            this.AddedValue.Name = "AddedValue";
            this.AddedValue.Width = 60;
            // 
            // tabExtraLabels
            // 
            this.tabExtraLabels.Controls.Add(this.dgvExtraLables);
            this.tabExtraLabels.Location = new System.Drawing.Point(4, 22);
            this.tabExtraLabels.Name = "tabExtraLabels";
            this.tabExtraLabels.Padding = new System.Windows.Forms.Padding(3);
            this.tabExtraLabels.Size = new System.Drawing.Size(807, 292);
            this.tabExtraLabels.TabIndex = 7;
            this.tabExtraLabels.Text = "Extra Labels";
            this.tabExtraLabels.UseVisualStyleBackColor = true;
            // 
            // dgvExtraLables
            // 
            this.dgvExtraLables.AutoGenerateColumns = false;
            this.dgvExtraLables.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvExtraLables.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.labelIDDataGridViewTextBoxColumn,
            this.textStringDataGridViewTextBoxColumn,
            this.textHeightDataGridViewTextBoxColumn,
            this.dataGridViewTextBoxColumn1,
            this.textRotationDataGridViewTextBoxColumn,
            this.xOrdDataGridViewTextBoxColumn,
            this.yOrdDataGridViewTextBoxColumn1,
            this.Column1,
            this.Seed,
            this.Increment});
            this.dgvExtraLables.DataSource = this.extraLabelsBindingSource;
            this.dgvExtraLables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvExtraLables.Location = new System.Drawing.Point(3, 3);
            this.dgvExtraLables.Name = "dgvExtraLables";
            this.dgvExtraLables.Size = new System.Drawing.Size(801, 286);
            this.dgvExtraLables.TabIndex = 0;
            this.dgvExtraLables.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvExtraLables_CellContentClick);
            this.dgvExtraLables.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvExtraLables_CellDoubleClick);
            this.dgvExtraLables.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvExtraLables_DataError);
            // 
            // Column1
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle7.NullValue = "Pick";
            this.Column1.DefaultCellStyle = dataGridViewCellStyle7;
            this.Column1.HeaderText = "";
            this.Column1.Name = "Column1";
            this.Column1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Column1.Width = 40;
            // 
            // Seed
            // 
            this.Seed.DataPropertyName = "Seed";
            this.Seed.HeaderText = "Seed";
            this.Seed.Name = "Seed";
            // 
            // Increment
            // 
            this.Increment.DataPropertyName = "Increment";
            this.Increment.HeaderText = "Increment";
            this.Increment.Name = "Increment";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(736, 321);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(655, 321);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkShowLeftRightSepartly
            // 
            this.chkShowLeftRightSepartly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.chkShowLeftRightSepartly.AutoSize = true;
            this.chkShowLeftRightSepartly.Location = new System.Drawing.Point(460, 325);
            this.chkShowLeftRightSepartly.Name = "chkShowLeftRightSepartly";
            this.chkShowLeftRightSepartly.Size = new System.Drawing.Size(188, 17);
            this.chkShowLeftRightSepartly.TabIndex = 3;
            this.chkShowLeftRightSepartly.Text = "Show Left && Right Areas Separatly";
            this.chkShowLeftRightSepartly.UseVisualStyleBackColor = true;
            this.chkShowLeftRightSepartly.Visible = false;
            // 
            // cmbDimStyles1
            // 
            this.cmbDimStyles1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDimStyles1.FormattingEnabled = true;
            this.cmbDimStyles1.Items.AddRange(new object[] {
            "Lane Name / Width",
            "Width / Lane Name",
            "LaneName : Width"});
            this.cmbDimStyles1.Location = new System.Drawing.Point(460, 321);
            this.cmbDimStyles1.Name = "cmbDimStyles1";
            this.cmbDimStyles1.Size = new System.Drawing.Size(189, 21);
            this.cmbDimStyles1.TabIndex = 4;
            this.cmbDimStyles1.Visible = false;
            // 
            // tabBlocks
            // 
            this.tabBlocks.Controls.Add(this.dgvBlocks);
            this.tabBlocks.Location = new System.Drawing.Point(4, 22);
            this.tabBlocks.Name = "tabBlocks";
            this.tabBlocks.Padding = new System.Windows.Forms.Padding(3);
            this.tabBlocks.Size = new System.Drawing.Size(807, 292);
            this.tabBlocks.TabIndex = 9;
            this.tabBlocks.Text = "Blocks";
            this.tabBlocks.UseVisualStyleBackColor = true;
            // 
            // dgvBlocks
            // 
            this.dgvBlocks.AutoGenerateColumns = false;
            this.dgvBlocks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvBlocks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.blockRefDataGridViewTextBoxColumn,
            this.xOrdDataGridViewTextBoxColumn2,
            this.yOrdDataGridViewTextBoxColumn3,
            this.Pick,
            this.optionDataGridViewTextBoxColumn,
            this.scaleXDataGridViewTextBoxColumn,
            this.scaleYDataGridViewTextBoxColumn,
            this.scaleZDataGridViewTextBoxColumn,
            this.rotationAngleDataGridViewTextBoxColumn,
            this.Nodes,
            this.Offset});
            this.dgvBlocks.DataSource = this.blocksBindingSource;
            this.dgvBlocks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvBlocks.Location = new System.Drawing.Point(3, 3);
            this.dgvBlocks.Name = "dgvBlocks";
            this.dgvBlocks.RowHeadersWidth = 25;
            this.dgvBlocks.Size = new System.Drawing.Size(801, 286);
            this.dgvBlocks.TabIndex = 1;
            this.dgvBlocks.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvBlocks_CellContentClick);
            this.dgvBlocks.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvBlocks_DataError);
            // 
            // dimIDDataGridViewTextBoxColumn
            // 
            this.dimIDDataGridViewTextBoxColumn.DataPropertyName = "DimID";
            this.dimIDDataGridViewTextBoxColumn.HeaderText = "ID";
            this.dimIDDataGridViewTextBoxColumn.Name = "dimIDDataGridViewTextBoxColumn";
            this.dimIDDataGridViewTextBoxColumn.Width = 30;
            // 
            // nodeFromDataGridViewTextBoxColumn
            // 
            this.nodeFromDataGridViewTextBoxColumn.DataPropertyName = "NodeFrom";
            this.nodeFromDataGridViewTextBoxColumn.HeaderText = "St Node";
            this.nodeFromDataGridViewTextBoxColumn.Name = "nodeFromDataGridViewTextBoxColumn";
            this.nodeFromDataGridViewTextBoxColumn.Width = 50;
            // 
            // nodeToDataGridViewTextBoxColumn
            // 
            this.nodeToDataGridViewTextBoxColumn.DataPropertyName = "NodeTo";
            this.nodeToDataGridViewTextBoxColumn.HeaderText = "End Node";
            this.nodeToDataGridViewTextBoxColumn.Name = "nodeToDataGridViewTextBoxColumn";
            this.nodeToDataGridViewTextBoxColumn.Width = 50;
            // 
            // isRelativeDataGridViewCheckBoxColumn
            // 
            this.isRelativeDataGridViewCheckBoxColumn.DataPropertyName = "IsRelative";
            this.isRelativeDataGridViewCheckBoxColumn.HeaderText = "IsRelative";
            this.isRelativeDataGridViewCheckBoxColumn.Name = "isRelativeDataGridViewCheckBoxColumn";
            this.isRelativeDataGridViewCheckBoxColumn.Width = 60;
            // 
            // isBothDirDataGridViewCheckBoxColumn
            // 
            this.isBothDirDataGridViewCheckBoxColumn.DataPropertyName = "IsBothDir";
            this.isBothDirDataGridViewCheckBoxColumn.HeaderText = "IsBothDir";
            this.isBothDirDataGridViewCheckBoxColumn.Name = "isBothDirDataGridViewCheckBoxColumn";
            this.isBothDirDataGridViewCheckBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.isBothDirDataGridViewCheckBoxColumn.Width = 60;
            // 
            // textSizeIDDataGridViewTextBoxColumn
            // 
            this.textSizeIDDataGridViewTextBoxColumn.DataPropertyName = "TextSizeID";
            this.textSizeIDDataGridViewTextBoxColumn.HeaderText = "TextSize";
            this.textSizeIDDataGridViewTextBoxColumn.Name = "textSizeIDDataGridViewTextBoxColumn";
            this.textSizeIDDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.textSizeIDDataGridViewTextBoxColumn.Width = 50;
            // 
            // dimStyleIDDataGridViewTextBoxColumn
            // 
            this.dimStyleIDDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dimStyleIDDataGridViewTextBoxColumn.DataPropertyName = "DimStyleID";
            this.dimStyleIDDataGridViewTextBoxColumn.HeaderText = "DimStyle";
            this.dimStyleIDDataGridViewTextBoxColumn.Name = "dimStyleIDDataGridViewTextBoxColumn";
            this.dimStyleIDDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dimStyleIDDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // dimNodesBindingSource
            // 
            this.dimNodesBindingSource.DataMember = "DimNodes";
            this.dimNodesBindingSource.DataSource = this.dimSettings;
            // 
            // dimSettings
            // 
            this.dimSettings.DataSetName = "DimSettings";
            this.dimSettings.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // pvmtIDDataGridViewTextBoxColumn
            // 
            this.pvmtIDDataGridViewTextBoxColumn.DataPropertyName = "PvmtID";
            this.pvmtIDDataGridViewTextBoxColumn.HeaderText = "PvmtID";
            this.pvmtIDDataGridViewTextBoxColumn.Name = "pvmtIDDataGridViewTextBoxColumn";
            this.pvmtIDDataGridViewTextBoxColumn.Width = 50;
            // 
            // pvmtNameDataGridViewTextBoxColumn
            // 
            this.pvmtNameDataGridViewTextBoxColumn.DataPropertyName = "PvmtName";
            this.pvmtNameDataGridViewTextBoxColumn.HeaderText = "PvmtName";
            this.pvmtNameDataGridViewTextBoxColumn.Name = "pvmtNameDataGridViewTextBoxColumn";
            this.pvmtNameDataGridViewTextBoxColumn.Width = 150;
            // 
            // yOrdDataGridViewTextBoxColumn
            // 
            this.yOrdDataGridViewTextBoxColumn.DataPropertyName = "YOrd";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle8.Format = "N3";
            dataGridViewCellStyle8.NullValue = "0.000";
            this.yOrdDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle8;
            this.yOrdDataGridViewTextBoxColumn.HeaderText = "YOrd";
            this.yOrdDataGridViewTextBoxColumn.Name = "yOrdDataGridViewTextBoxColumn";
            this.yOrdDataGridViewTextBoxColumn.Width = 75;
            // 
            // isReqdDataGridViewCheckBoxColumn
            // 
            this.isReqdDataGridViewCheckBoxColumn.DataPropertyName = "IsReqd";
            this.isReqdDataGridViewCheckBoxColumn.HeaderText = "IsReqd";
            this.isReqdDataGridViewCheckBoxColumn.Name = "isReqdDataGridViewCheckBoxColumn";
            this.isReqdDataGridViewCheckBoxColumn.Width = 50;
            // 
            // pvmtLayersChildBindingSource
            // 
            this.pvmtLayersChildBindingSource.DataMember = "PvmtLayersChild";
            this.pvmtLayersChildBindingSource.DataSource = this.dimSettings1;
            // 
            // dimSettings1
            // 
            this.dimSettings1.DataSetName = "DimSettings";
            this.dimSettings1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // pvmtLayersBindingSource
            // 
            this.pvmtLayersBindingSource.DataMember = "PvmtLayers";
            this.pvmtLayersBindingSource.DataSource = this.dimSettings1;
            // 
            // dataLabelIDDataGridViewTextBoxColumn
            // 
            this.dataLabelIDDataGridViewTextBoxColumn.DataPropertyName = "DataLabelID";
            this.dataLabelIDDataGridViewTextBoxColumn.HeaderText = "ID";
            this.dataLabelIDDataGridViewTextBoxColumn.Name = "dataLabelIDDataGridViewTextBoxColumn";
            this.dataLabelIDDataGridViewTextBoxColumn.Width = 40;
            // 
            // textStringDataGridViewTextBoxColumn1
            // 
            this.textStringDataGridViewTextBoxColumn1.DataPropertyName = "TextString";
            this.textStringDataGridViewTextBoxColumn1.HeaderText = "Data Value";
            this.textStringDataGridViewTextBoxColumn1.Name = "textStringDataGridViewTextBoxColumn1";
            this.textStringDataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.textStringDataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.textStringDataGridViewTextBoxColumn1.Width = 150;
            // 
            // textHeightDataGridViewTextBoxColumn1
            // 
            this.textHeightDataGridViewTextBoxColumn1.DataPropertyName = "TextHeight";
            dataGridViewCellStyle9.Format = "N2";
            dataGridViewCellStyle9.NullValue = "0.50";
            this.textHeightDataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle9;
            this.textHeightDataGridViewTextBoxColumn1.HeaderText = "Text Ht";
            this.textHeightDataGridViewTextBoxColumn1.Name = "textHeightDataGridViewTextBoxColumn1";
            this.textHeightDataGridViewTextBoxColumn1.Width = 60;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "TextStyle";
            this.dataGridViewTextBoxColumn2.HeaderText = "Text Style";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.dataGridViewTextBoxColumn2.Width = 150;
            // 
            // textRotationDataGridViewTextBoxColumn1
            // 
            this.textRotationDataGridViewTextBoxColumn1.DataPropertyName = "TextRotation";
            dataGridViewCellStyle10.Format = "N2";
            dataGridViewCellStyle10.NullValue = "0";
            this.textRotationDataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle10;
            this.textRotationDataGridViewTextBoxColumn1.HeaderText = "Text Rotation";
            this.textRotationDataGridViewTextBoxColumn1.Name = "textRotationDataGridViewTextBoxColumn1";
            this.textRotationDataGridViewTextBoxColumn1.Width = 60;
            // 
            // xOrdDataGridViewTextBoxColumn1
            // 
            this.xOrdDataGridViewTextBoxColumn1.DataPropertyName = "X_Ord";
            dataGridViewCellStyle11.Format = "N3";
            dataGridViewCellStyle11.NullValue = "0.000";
            this.xOrdDataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle11;
            this.xOrdDataGridViewTextBoxColumn1.HeaderText = "X_Ord1";
            this.xOrdDataGridViewTextBoxColumn1.Name = "xOrdDataGridViewTextBoxColumn1";
            this.xOrdDataGridViewTextBoxColumn1.Width = 60;
            // 
            // yOrdDataGridViewTextBoxColumn2
            // 
            this.yOrdDataGridViewTextBoxColumn2.DataPropertyName = "Y_Ord";
            dataGridViewCellStyle12.Format = "N3";
            dataGridViewCellStyle12.NullValue = "0.000";
            this.yOrdDataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle12;
            this.yOrdDataGridViewTextBoxColumn2.HeaderText = "Y_Ord1";
            this.yOrdDataGridViewTextBoxColumn2.Name = "yOrdDataGridViewTextBoxColumn2";
            this.yOrdDataGridViewTextBoxColumn2.Width = 60;
            // 
            // dataLabelsBindingSource
            // 
            this.dataLabelsBindingSource.DataMember = "DataLabels";
            this.dataLabelsBindingSource.DataSource = this.dimSettings;
            // 
            // labelIDDataGridViewTextBoxColumn
            // 
            this.labelIDDataGridViewTextBoxColumn.DataPropertyName = "LabelID";
            this.labelIDDataGridViewTextBoxColumn.HeaderText = "LabelID";
            this.labelIDDataGridViewTextBoxColumn.Name = "labelIDDataGridViewTextBoxColumn";
            this.labelIDDataGridViewTextBoxColumn.ReadOnly = true;
            this.labelIDDataGridViewTextBoxColumn.Width = 50;
            // 
            // textStringDataGridViewTextBoxColumn
            // 
            this.textStringDataGridViewTextBoxColumn.DataPropertyName = "TextString";
            this.textStringDataGridViewTextBoxColumn.HeaderText = "TextString";
            this.textStringDataGridViewTextBoxColumn.Name = "textStringDataGridViewTextBoxColumn";
            this.textStringDataGridViewTextBoxColumn.Width = 150;
            // 
            // textHeightDataGridViewTextBoxColumn
            // 
            this.textHeightDataGridViewTextBoxColumn.DataPropertyName = "TextHeight";
            this.textHeightDataGridViewTextBoxColumn.HeaderText = "TextHeight";
            this.textHeightDataGridViewTextBoxColumn.Name = "textHeightDataGridViewTextBoxColumn";
            this.textHeightDataGridViewTextBoxColumn.Width = 50;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "TextStyle";
            dataGridViewCellStyle13.NullValue = "Standard";
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle13;
            this.dataGridViewTextBoxColumn1.HeaderText = "TextStyle";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // textRotationDataGridViewTextBoxColumn
            // 
            this.textRotationDataGridViewTextBoxColumn.DataPropertyName = "TextRotation";
            this.textRotationDataGridViewTextBoxColumn.HeaderText = "TextRotation";
            this.textRotationDataGridViewTextBoxColumn.Name = "textRotationDataGridViewTextBoxColumn";
            this.textRotationDataGridViewTextBoxColumn.Width = 50;
            // 
            // xOrdDataGridViewTextBoxColumn
            // 
            this.xOrdDataGridViewTextBoxColumn.DataPropertyName = "X_Ord";
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle14.Format = "N3";
            dataGridViewCellStyle14.NullValue = "0.00";
            this.xOrdDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle14;
            this.xOrdDataGridViewTextBoxColumn.HeaderText = "X_Ord";
            this.xOrdDataGridViewTextBoxColumn.Name = "xOrdDataGridViewTextBoxColumn";
            this.xOrdDataGridViewTextBoxColumn.Width = 50;
            // 
            // yOrdDataGridViewTextBoxColumn1
            // 
            this.yOrdDataGridViewTextBoxColumn1.DataPropertyName = "Y_Ord";
            dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle15.Format = "N3";
            dataGridViewCellStyle15.NullValue = "0.00";
            this.yOrdDataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle15;
            this.yOrdDataGridViewTextBoxColumn1.HeaderText = "Y_Ord";
            this.yOrdDataGridViewTextBoxColumn1.Name = "yOrdDataGridViewTextBoxColumn1";
            this.yOrdDataGridViewTextBoxColumn1.Width = 50;
            // 
            // extraLabelsBindingSource
            // 
            this.extraLabelsBindingSource.DataMember = "ExtraLabels";
            this.extraLabelsBindingSource.DataSource = this.dimSettings;
            // 
            // blocksBindingSource
            // 
            this.blocksBindingSource.DataMember = "Blocks";
            this.blocksBindingSource.DataSource = this.dimSettings;
            // 
            // blockRefDataGridViewTextBoxColumn
            // 
            this.blockRefDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.blockRefDataGridViewTextBoxColumn.DataPropertyName = "BlockRef";
            this.blockRefDataGridViewTextBoxColumn.HeaderText = "BlockRef";
            this.blockRefDataGridViewTextBoxColumn.Name = "blockRefDataGridViewTextBoxColumn";
            this.blockRefDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.blockRefDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // xOrdDataGridViewTextBoxColumn2
            // 
            this.xOrdDataGridViewTextBoxColumn2.DataPropertyName = "X_Ord";
            this.xOrdDataGridViewTextBoxColumn2.HeaderText = "X_Ord";
            this.xOrdDataGridViewTextBoxColumn2.Name = "xOrdDataGridViewTextBoxColumn2";
            this.xOrdDataGridViewTextBoxColumn2.Visible = false;
            this.xOrdDataGridViewTextBoxColumn2.Width = 50;
            // 
            // yOrdDataGridViewTextBoxColumn3
            // 
            this.yOrdDataGridViewTextBoxColumn3.DataPropertyName = "Y_Ord";
            this.yOrdDataGridViewTextBoxColumn3.HeaderText = "Y_Ord";
            this.yOrdDataGridViewTextBoxColumn3.Name = "yOrdDataGridViewTextBoxColumn3";
            this.yOrdDataGridViewTextBoxColumn3.Visible = false;
            this.yOrdDataGridViewTextBoxColumn3.Width = 50;
            // 
            // Pick
            // 
            dataGridViewCellStyle16.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle16.NullValue = "Pick";
            this.Pick.DefaultCellStyle = dataGridViewCellStyle16;
            this.Pick.HeaderText = "";
            this.Pick.Name = "Pick";
            this.Pick.Visible = false;
            this.Pick.Width = 50;
            // 
            // optionDataGridViewTextBoxColumn
            // 
            this.optionDataGridViewTextBoxColumn.DataPropertyName = "Option";
            this.optionDataGridViewTextBoxColumn.HeaderText = "Option";
            this.optionDataGridViewTextBoxColumn.Name = "optionDataGridViewTextBoxColumn";
            this.optionDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.optionDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.optionDataGridViewTextBoxColumn.Width = 60;
            // 
            // scaleXDataGridViewTextBoxColumn
            // 
            this.scaleXDataGridViewTextBoxColumn.DataPropertyName = "ScaleX";
            this.scaleXDataGridViewTextBoxColumn.HeaderText = "ScaleX";
            this.scaleXDataGridViewTextBoxColumn.Name = "scaleXDataGridViewTextBoxColumn";
            this.scaleXDataGridViewTextBoxColumn.Width = 50;
            // 
            // scaleYDataGridViewTextBoxColumn
            // 
            this.scaleYDataGridViewTextBoxColumn.DataPropertyName = "ScaleY";
            this.scaleYDataGridViewTextBoxColumn.HeaderText = "ScaleY";
            this.scaleYDataGridViewTextBoxColumn.Name = "scaleYDataGridViewTextBoxColumn";
            this.scaleYDataGridViewTextBoxColumn.Width = 50;
            // 
            // scaleZDataGridViewTextBoxColumn
            // 
            this.scaleZDataGridViewTextBoxColumn.DataPropertyName = "ScaleZ";
            this.scaleZDataGridViewTextBoxColumn.HeaderText = "ScaleZ";
            this.scaleZDataGridViewTextBoxColumn.Name = "scaleZDataGridViewTextBoxColumn";
            this.scaleZDataGridViewTextBoxColumn.Width = 50;
            // 
            // rotationAngleDataGridViewTextBoxColumn
            // 
            this.rotationAngleDataGridViewTextBoxColumn.DataPropertyName = "RotationAngle";
            this.rotationAngleDataGridViewTextBoxColumn.HeaderText = "Rotation";
            this.rotationAngleDataGridViewTextBoxColumn.Name = "rotationAngleDataGridViewTextBoxColumn";
            this.rotationAngleDataGridViewTextBoxColumn.Width = 50;
            // 
            // Nodes
            // 
            this.Nodes.DataPropertyName = "Nodes";
            this.Nodes.HeaderText = "Nodes";
            this.Nodes.Name = "Nodes";
            this.Nodes.ToolTipText = "Enter Node Points to set leaders. Use comma separation for multiples. Ex: 2,4,7";
            // 
            // Offset
            // 
            this.Offset.DataPropertyName = "Offset";
            this.Offset.HeaderText = "Offset";
            this.Offset.Name = "Offset";
            this.Offset.ToolTipText = "Enter DISTANCE from Node Points";
            this.Offset.Width = 50;
            // 
            // AutoDimensions
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(815, 347);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.cmbDimStyles1);
            this.Controls.Add(this.chkShowLeftRightSepartly);
            this.Name = "AutoDimensions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Settings";
            this.Load += new System.EventHandler(this.AutoDimensions_Load);
            this.tabControl1.ResumeLayout(false);
            this.tpNodes.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvNodes)).EndInit();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tpLeadersSDL.ResumeLayout(false);
            this.tpLeadersSDL.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabOGLs.ResumeLayout(false);
            this.tabOGLs.PerformLayout();
            this.tabPvmtLayers.ResumeLayout(false);
            this.tabPvmtLayers.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPvmtLayers)).EndInit();
            this.tabDataLabels.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDataLabels)).EndInit();
            this.tabExtraLabels.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvExtraLables)).EndInit();
            this.tabBlocks.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvBlocks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dimNodesBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dimSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pvmtLayersChildBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dimSettings1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pvmtLayersBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataLabelsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.extraLabelsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.blocksBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpNodes;
        private System.Windows.Forms.DataGridView dgvNodes;
        private System.Windows.Forms.DataGridViewComboBoxColumn textSizeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn textStyleDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn textSizeDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn textStyleDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn textSizeDataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn textStyleDataGridViewTextBoxColumn2;
        private DimSettings dimSettings;
        private System.Windows.Forms.BindingSource dimNodesBindingSource;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cmbStyle;
        private System.Windows.Forms.TextBox txtRotation;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtHeight;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtAngle;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtLeng;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbOptionList;
        private System.Windows.Forms.TextBox txtNode;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TextBox txtArrowNode;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cmbArrowStyle;
        private System.Windows.Forms.TextBox txtArrowHeight;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtArrowLeng;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox cmbArrowOption;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TextBox txtCoOrdDistance;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox txtCoOrdNode;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox cmbCoOrdStyle;
        private System.Windows.Forms.TextBox txtCoOrdRotation;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox txtCoOrdHeight;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox txtCoOrdAngle;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtCoOrdLength;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.ComboBox cmbCoOrdOption;
        private System.Windows.Forms.TabPage tabOGLs;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.ComboBox cmbOGLtextStyle;
        private System.Windows.Forms.TextBox txtYOrdLvl;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.TextBox txtOGLTextHt;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox txtYOrdOff;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.TabPage tabPvmtLayers;
        private System.Windows.Forms.TabPage tabDataLabels;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.ComboBox cmbPvmtTextStyle;
        private System.Windows.Forms.TextBox txtPvmtNodeInterval;
        private System.Windows.Forms.BindingSource pvmtLayersBindingSource;
        private DimSettings dimSettings1;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox txtPvmtTextHeight;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.DataGridView dgvPvmtLayers;
        private System.Windows.Forms.BindingSource pvmtLayersChildBindingSource;
        private System.Windows.Forms.TabPage tabExtraLabels;
        private System.Windows.Forms.DataGridView dgvExtraLables;
        private System.Windows.Forms.BindingSource extraLabelsBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn dimIDDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn LaneName;
        private System.Windows.Forms.DataGridViewTextBoxColumn nodeFromDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn nodeToDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Y_Ordinate;
        private System.Windows.Forms.DataGridViewCheckBoxColumn isRelativeDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn isBothDirDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn textSizeIDDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn dimStyleIDDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn textRotation;
        private System.Windows.Forms.DataGridViewComboBoxColumn TextStyle;
        private System.Windows.Forms.DataGridViewTextBoxColumn pvmtIDDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn pvmtNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn yOrdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn isReqdDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewButtonColumn Column2;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.DataGridView dgvDataLabels;
        private System.Windows.Forms.BindingSource dataLabelsBindingSource;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.ComboBox cmbFormatArrowValue;
        private System.Windows.Forms.TabPage tpLeadersSDL;
        private System.Windows.Forms.TextBox txtNodeSDL;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.ComboBox cmbStyleSDL;
        private System.Windows.Forms.TextBox txtRotationSDL;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.TextBox txtHeightSDL;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.TextBox txtAngleSDL;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.TextBox txtLengSDL;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.ComboBox cmbOptionListSDL;
        private System.Windows.Forms.CheckBox chkShowLeftRightSepartly;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataLabelIDDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn textStringDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn textHeightDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn textRotationDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn xOrdDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn yOrdDataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn X_OrdR;
        private System.Windows.Forms.DataGridViewTextBoxColumn Y_OrdR;
        private System.Windows.Forms.DataGridViewTextBoxColumn AddedValue;
        private System.Windows.Forms.ComboBox cmbDimStyles1;
        private System.Windows.Forms.DataGridViewTextBoxColumn labelIDDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn textStringDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn textHeightDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn textRotationDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn xOrdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn yOrdDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewButtonColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Seed;
        private System.Windows.Forms.DataGridViewTextBoxColumn Increment;
        private System.Windows.Forms.TabPage tabBlocks;
        private System.Windows.Forms.DataGridView dgvBlocks;
        private System.Windows.Forms.BindingSource blocksBindingSource;
        private System.Windows.Forms.DataGridViewComboBoxColumn blockRefDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn xOrdDataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn yOrdDataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewButtonColumn Pick;
        private System.Windows.Forms.DataGridViewComboBoxColumn optionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn scaleXDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn scaleYDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn scaleZDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn rotationAngleDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Nodes;
        private System.Windows.Forms.DataGridViewTextBoxColumn Offset;
    }
}

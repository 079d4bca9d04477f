namespace GARDENIA
{
    partial class AutoCommandList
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chkDimensions = new System.Windows.Forms.CheckBox();
            this.autoCammandListBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dimSettings = new GARDENIA.DimSettings();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbToLayers = new System.Windows.Forms.ComboBox();
            this.cmbFromLayers = new System.Windows.Forms.ComboBox();
            this.rbRange = new System.Windows.Forms.RadioButton();
            this.customLayersBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.rbCurrentLayer = new System.Windows.Forms.RadioButton();
            this.rbAll = new System.Windows.Forms.RadioButton();
            this.chkTDLLeaders = new System.Windows.Forms.CheckBox();
            this.chkSDLLeaders = new System.Windows.Forms.CheckBox();
            this.chkArrows = new System.Windows.Forms.CheckBox();
            this.chkOGLData = new System.Windows.Forms.CheckBox();
            this.chkCoords = new System.Windows.Forms.CheckBox();
            this.chkPvmtLevelData = new System.Windows.Forms.CheckBox();
            this.chkPavementQuantities = new System.Windows.Forms.CheckBox();
            this.chlExtraFeatures = new System.Windows.Forms.CheckBox();
            this.chkSlopeProtection = new System.Windows.Forms.CheckBox();
            this.chkStations = new System.Windows.Forms.CheckBox();
            this.chkToeToeMeasure = new System.Windows.Forms.CheckBox();
            this.chkSGtopMeasure = new System.Windows.Forms.CheckBox();
            this.chkPvmtQtys = new System.Windows.Forms.CheckBox();
            this.chkCutFill = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.autoCammandListBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dimSettings)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.customLayersBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // chkDimensions
            // 
            this.chkDimensions.AutoSize = true;
            this.chkDimensions.Checked = true;
            this.chkDimensions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDimensions.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "Dimensions", true));
            this.chkDimensions.Location = new System.Drawing.Point(196, 12);
            this.chkDimensions.Name = "chkDimensions";
            this.chkDimensions.Size = new System.Drawing.Size(80, 17);
            this.chkDimensions.TabIndex = 0;
            this.chkDimensions.Text = "Dimensions";
            this.chkDimensions.UseVisualStyleBackColor = true;
            // 
            // autoCammandListBindingSource
            // 
            this.autoCammandListBindingSource.DataMember = "AutoCammandList";
            this.autoCammandListBindingSource.DataSource = this.dimSettings;
            // 
            // dimSettings
            // 
            this.dimSettings.DataSetName = "DimSettings";
            this.dimSettings.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(364, 202);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(60, 26);
            this.btnCancel.TabIndex = 43;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(430, 202);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(67, 26);
            this.btnOK.TabIndex = 42;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.SystemColors.ControlLight;
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.cmbToLayers);
            this.groupBox2.Controls.Add(this.cmbFromLayers);
            this.groupBox2.Controls.Add(this.rbRange);
            this.groupBox2.Controls.Add(this.rbCurrentLayer);
            this.groupBox2.Controls.Add(this.rbAll);
            this.groupBox2.ForeColor = System.Drawing.Color.Blue;
            this.groupBox2.Location = new System.Drawing.Point(11, 137);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(346, 91);
            this.groupBox2.TabIndex = 41;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Options";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(219, 54);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(19, 13);
            this.label3.TabIndex = 38;
            this.label3.Text = "To";
            // 
            // cmbToLayers
            // 
            this.cmbToLayers.Enabled = false;
            this.cmbToLayers.FormattingEnabled = true;
            this.cmbToLayers.Location = new System.Drawing.Point(244, 51);
            this.cmbToLayers.Name = "cmbToLayers";
            this.cmbToLayers.Size = new System.Drawing.Size(86, 21);
            this.cmbToLayers.TabIndex = 37;
            // 
            // cmbFromLayers
            // 
            this.cmbFromLayers.Enabled = false;
            this.cmbFromLayers.FormattingEnabled = true;
            this.cmbFromLayers.Location = new System.Drawing.Point(111, 51);
            this.cmbFromLayers.Name = "cmbFromLayers";
            this.cmbFromLayers.Size = new System.Drawing.Size(86, 21);
            this.cmbFromLayers.TabIndex = 36;
            this.cmbFromLayers.SelectedIndexChanged += new System.EventHandler(this.cmbFromLayers_SelectedIndexChanged);
            // 
            // rbRange
            // 
            this.rbRange.AutoSize = true;
            this.rbRange.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.customLayersBindingSource, "Range", true));
            this.rbRange.ForeColor = System.Drawing.Color.Black;
            this.rbRange.Location = new System.Drawing.Point(9, 52);
            this.rbRange.Name = "rbRange";
            this.rbRange.Size = new System.Drawing.Size(83, 17);
            this.rbRange.TabIndex = 35;
            this.rbRange.Text = "Range From";
            this.rbRange.UseVisualStyleBackColor = true;
            this.rbRange.CheckedChanged += new System.EventHandler(this.rbAll_CheckedChanged);
            // 
            // customLayersBindingSource
            // 
            this.customLayersBindingSource.DataMember = "CustomLayers";
            this.customLayersBindingSource.DataSource = this.dimSettings;
            // 
            // rbCurrentLayer
            // 
            this.rbCurrentLayer.AutoSize = true;
            this.rbCurrentLayer.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.customLayersBindingSource, "Current", true));
            this.rbCurrentLayer.ForeColor = System.Drawing.Color.Black;
            this.rbCurrentLayer.Location = new System.Drawing.Point(111, 23);
            this.rbCurrentLayer.Name = "rbCurrentLayer";
            this.rbCurrentLayer.Size = new System.Drawing.Size(88, 17);
            this.rbCurrentLayer.TabIndex = 34;
            this.rbCurrentLayer.Text = "Current Layer";
            this.rbCurrentLayer.UseVisualStyleBackColor = true;
            this.rbCurrentLayer.CheckedChanged += new System.EventHandler(this.rbAll_CheckedChanged);
            // 
            // rbAll
            // 
            this.rbAll.AutoSize = true;
            this.rbAll.Checked = true;
            this.rbAll.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.customLayersBindingSource, "All", true));
            this.rbAll.ForeColor = System.Drawing.Color.Black;
            this.rbAll.Location = new System.Drawing.Point(9, 23);
            this.rbAll.Name = "rbAll";
            this.rbAll.Size = new System.Drawing.Size(70, 17);
            this.rbAll.TabIndex = 33;
            this.rbAll.TabStop = true;
            this.rbAll.Text = "All Layers";
            this.rbAll.UseVisualStyleBackColor = true;
            this.rbAll.CheckedChanged += new System.EventHandler(this.rbAll_CheckedChanged);
            // 
            // chkTDLLeaders
            // 
            this.chkTDLLeaders.AutoSize = true;
            this.chkTDLLeaders.Checked = true;
            this.chkTDLLeaders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTDLLeaders.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "TDLLeaders", true));
            this.chkTDLLeaders.Location = new System.Drawing.Point(196, 35);
            this.chkTDLLeaders.Name = "chkTDLLeaders";
            this.chkTDLLeaders.Size = new System.Drawing.Size(88, 17);
            this.chkTDLLeaders.TabIndex = 44;
            this.chkTDLLeaders.Text = "TDL Leaders";
            this.chkTDLLeaders.UseVisualStyleBackColor = true;
            // 
            // chkSDLLeaders
            // 
            this.chkSDLLeaders.AutoSize = true;
            this.chkSDLLeaders.Checked = true;
            this.chkSDLLeaders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSDLLeaders.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "SDLLeaders", true));
            this.chkSDLLeaders.Location = new System.Drawing.Point(196, 58);
            this.chkSDLLeaders.Name = "chkSDLLeaders";
            this.chkSDLLeaders.Size = new System.Drawing.Size(88, 17);
            this.chkSDLLeaders.TabIndex = 45;
            this.chkSDLLeaders.Text = "SDL Leaders";
            this.chkSDLLeaders.UseVisualStyleBackColor = true;
            // 
            // chkArrows
            // 
            this.chkArrows.AutoSize = true;
            this.chkArrows.Checked = true;
            this.chkArrows.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkArrows.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "Arrows", true));
            this.chkArrows.Location = new System.Drawing.Point(196, 81);
            this.chkArrows.Name = "chkArrows";
            this.chkArrows.Size = new System.Drawing.Size(58, 17);
            this.chkArrows.TabIndex = 46;
            this.chkArrows.Text = "Arrows";
            this.chkArrows.UseVisualStyleBackColor = true;
            // 
            // chkOGLData
            // 
            this.chkOGLData.AutoSize = true;
            this.chkOGLData.Checked = true;
            this.chkOGLData.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkOGLData.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "OGLs", true));
            this.chkOGLData.Location = new System.Drawing.Point(363, 12);
            this.chkOGLData.Name = "chkOGLData";
            this.chkOGLData.Size = new System.Drawing.Size(74, 17);
            this.chkOGLData.TabIndex = 47;
            this.chkOGLData.Text = "OGL Data";
            this.chkOGLData.UseVisualStyleBackColor = true;
            // 
            // chkCoords
            // 
            this.chkCoords.AutoSize = true;
            this.chkCoords.Checked = true;
            this.chkCoords.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCoords.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "Coords", true));
            this.chkCoords.Location = new System.Drawing.Point(196, 104);
            this.chkCoords.Name = "chkCoords";
            this.chkCoords.Size = new System.Drawing.Size(82, 17);
            this.chkCoords.TabIndex = 48;
            this.chkCoords.Text = "Coordinates";
            this.chkCoords.UseVisualStyleBackColor = true;
            // 
            // chkPvmtLevelData
            // 
            this.chkPvmtLevelData.AutoSize = true;
            this.chkPvmtLevelData.Checked = true;
            this.chkPvmtLevelData.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPvmtLevelData.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "PvmtLevels", true));
            this.chkPvmtLevelData.Location = new System.Drawing.Point(363, 35);
            this.chkPvmtLevelData.Name = "chkPvmtLevelData";
            this.chkPvmtLevelData.Size = new System.Drawing.Size(108, 17);
            this.chkPvmtLevelData.TabIndex = 49;
            this.chkPvmtLevelData.Text = "Pavement Levels";
            this.chkPvmtLevelData.UseVisualStyleBackColor = true;
            // 
            // chkPavementQuantities
            // 
            this.chkPavementQuantities.AutoSize = true;
            this.chkPavementQuantities.Checked = true;
            this.chkPavementQuantities.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPavementQuantities.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "PvmtQtys", true));
            this.chkPavementQuantities.Location = new System.Drawing.Point(363, 58);
            this.chkPavementQuantities.Name = "chkPavementQuantities";
            this.chkPavementQuantities.Size = new System.Drawing.Size(120, 17);
            this.chkPavementQuantities.TabIndex = 50;
            this.chkPavementQuantities.Text = "All Quantities for QS";
            this.chkPavementQuantities.UseVisualStyleBackColor = true;
            // 
            // chlExtraFeatures
            // 
            this.chlExtraFeatures.AutoSize = true;
            this.chlExtraFeatures.Checked = true;
            this.chlExtraFeatures.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chlExtraFeatures.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "ExtraLabels", true));
            this.chlExtraFeatures.Location = new System.Drawing.Point(363, 81);
            this.chlExtraFeatures.Name = "chlExtraFeatures";
            this.chlExtraFeatures.Size = new System.Drawing.Size(94, 17);
            this.chlExtraFeatures.TabIndex = 51;
            this.chlExtraFeatures.Text = "Extra Features";
            this.chlExtraFeatures.UseVisualStyleBackColor = true;
            // 
            // chkSlopeProtection
            // 
            this.chkSlopeProtection.AutoSize = true;
            this.chkSlopeProtection.Checked = true;
            this.chkSlopeProtection.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSlopeProtection.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "SlopeProtection", true));
            this.chkSlopeProtection.Location = new System.Drawing.Point(363, 104);
            this.chkSlopeProtection.Name = "chkSlopeProtection";
            this.chkSlopeProtection.Size = new System.Drawing.Size(104, 17);
            this.chkSlopeProtection.TabIndex = 52;
            this.chkSlopeProtection.Text = "Slope Protection";
            this.chkSlopeProtection.UseVisualStyleBackColor = true;
            // 
            // chkStations
            // 
            this.chkStations.AutoSize = true;
            this.chkStations.Checked = true;
            this.chkStations.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkStations.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "StationsText", true));
            this.chkStations.Location = new System.Drawing.Point(11, 104);
            this.chkStations.Name = "chkStations";
            this.chkStations.Size = new System.Drawing.Size(83, 17);
            this.chkStations.TabIndex = 57;
            this.chkStations.Text = "Station Text";
            this.chkStations.UseVisualStyleBackColor = true;
            // 
            // chkToeToeMeasure
            // 
            this.chkToeToeMeasure.AutoSize = true;
            this.chkToeToeMeasure.Checked = true;
            this.chkToeToeMeasure.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkToeToeMeasure.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "ToeToeMeasure", true));
            this.chkToeToeMeasure.Location = new System.Drawing.Point(11, 81);
            this.chkToeToeMeasure.Name = "chkToeToeMeasure";
            this.chkToeToeMeasure.Size = new System.Drawing.Size(111, 17);
            this.chkToeToeMeasure.TabIndex = 56;
            this.chkToeToeMeasure.Text = "Toe-Toe Measure";
            this.chkToeToeMeasure.UseVisualStyleBackColor = true;
            // 
            // chkSGtopMeasure
            // 
            this.chkSGtopMeasure.AutoSize = true;
            this.chkSGtopMeasure.Checked = true;
            this.chkSGtopMeasure.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSGtopMeasure.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "SGTopMeasure", true));
            this.chkSGtopMeasure.Location = new System.Drawing.Point(11, 58);
            this.chkSGtopMeasure.Name = "chkSGtopMeasure";
            this.chkSGtopMeasure.Size = new System.Drawing.Size(138, 17);
            this.chkSGtopMeasure.TabIndex = 55;
            this.chkSGtopMeasure.Text = "Subgrade Top Measure";
            this.chkSGtopMeasure.UseVisualStyleBackColor = true;
            // 
            // chkPvmtQtys
            // 
            this.chkPvmtQtys.AutoSize = true;
            this.chkPvmtQtys.Checked = true;
            this.chkPvmtQtys.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPvmtQtys.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "PvmtQtysRev", true));
            this.chkPvmtQtys.Location = new System.Drawing.Point(11, 35);
            this.chkPvmtQtys.Name = "chkPvmtQtys";
            this.chkPvmtQtys.Size = new System.Drawing.Size(158, 17);
            this.chkPvmtQtys.TabIndex = 54;
            this.chkPvmtQtys.Text = "Pavement Layers Quantities";
            this.chkPvmtQtys.UseVisualStyleBackColor = true;
            // 
            // chkCutFill
            // 
            this.chkCutFill.AutoSize = true;
            this.chkCutFill.Checked = true;
            this.chkCutFill.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCutFill.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.autoCammandListBindingSource, "CutFillQty", true));
            this.chkCutFill.Location = new System.Drawing.Point(11, 12);
            this.chkCutFill.Name = "chkCutFill";
            this.chkCutFill.Size = new System.Drawing.Size(107, 17);
            this.chkCutFill.TabIndex = 53;
            this.chkCutFill.Text = "Cut Fill Quantities";
            this.chkCutFill.UseVisualStyleBackColor = true;
            // 
            // AutoCommandList
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(509, 238);
            this.Controls.Add(this.chkStations);
            this.Controls.Add(this.chkToeToeMeasure);
            this.Controls.Add(this.chkSGtopMeasure);
            this.Controls.Add(this.chkPvmtQtys);
            this.Controls.Add(this.chkCutFill);
            this.Controls.Add(this.chkSlopeProtection);
            this.Controls.Add(this.chlExtraFeatures);
            this.Controls.Add(this.chkPavementQuantities);
            this.Controls.Add(this.chkPvmtLevelData);
            this.Controls.Add(this.chkCoords);
            this.Controls.Add(this.chkOGLData);
            this.Controls.Add(this.chkArrows);
            this.Controls.Add(this.chkSDLLeaders);
            this.Controls.Add(this.chkTDLLeaders);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.chkDimensions);
            this.Name = "AutoCommandList";
            this.Text = "Set Auto Commands";
            this.Load += new System.EventHandler(this.AutoCommandList_Load);
            ((System.ComponentModel.ISupportInitialize)(this.autoCammandListBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dimSettings)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.customLayersBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkDimensions;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbToLayers;
        private System.Windows.Forms.ComboBox cmbFromLayers;
        private System.Windows.Forms.RadioButton rbRange;
        private System.Windows.Forms.RadioButton rbCurrentLayer;
        private System.Windows.Forms.RadioButton rbAll;
        private System.Windows.Forms.CheckBox chkTDLLeaders;
        private System.Windows.Forms.CheckBox chkSDLLeaders;
        private System.Windows.Forms.CheckBox chkArrows;
        private System.Windows.Forms.CheckBox chkOGLData;
        private System.Windows.Forms.CheckBox chkCoords;
        private System.Windows.Forms.CheckBox chkPvmtLevelData;
        private System.Windows.Forms.CheckBox chkPavementQuantities;
        private System.Windows.Forms.CheckBox chlExtraFeatures;
        private System.Windows.Forms.CheckBox chkSlopeProtection;
        private System.Windows.Forms.BindingSource autoCammandListBindingSource;
        private DimSettings dimSettings;
        private System.Windows.Forms.BindingSource customLayersBindingSource;
        private System.Windows.Forms.CheckBox chkStations;
        private System.Windows.Forms.CheckBox chkToeToeMeasure;
        private System.Windows.Forms.CheckBox chkSGtopMeasure;
        private System.Windows.Forms.CheckBox chkPvmtQtys;
        private System.Windows.Forms.CheckBox chkCutFill;
    }
}

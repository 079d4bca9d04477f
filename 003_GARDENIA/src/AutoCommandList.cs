/*
 * Shows a dialog for choosing which auto commands run and which numeric station layers they apply
 * to, and returns the chosen layer values in SelectedLayers. The constructor makes sure a settings
 * XML file exists in the user's app data folder, loads it into the shared MenuCommands.xmlDataSet,
 * and adds one default row to each table that is empty. The radio buttons and combo boxes narrow
 * SelectedLayers while the dialog is open. OK recomputes SelectedLayers from the checked option,
 * then accepts and saves the dataset, while Cancel rejects its pending changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;

namespace GARDENIA
{
    public partial class AutoCommandList : Form
    {
        /// <summary>
        /// SelectedLayers starts as the same list instance as AllLayers, not a copy, so the All
        /// Layers path hands back the caller's own list.
        /// </summary>
        public List<double> SelectedLayers, AllLayers;
    
        public AutoCommandList(List<double> Layers)
        {
            InitializeComponent();
            AllLayers = Layers;
            SelectedLayers = AllLayers;
            rbAll.Checked = true;
            FileInfo fl = new FileInfo(Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml");

            // An empty DimSettings is written on first use so that the ReadXml below always finds
            // a file.
            if (!fl.Exists)
            {
                GARDENIA.BIM.MenuCommands.xmlDataSet = new DimSettings();
                GARDENIA.BIM.MenuCommands.xmlDataSet.WriteXml(Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml");
            }

            // Each new dialog replaces the shared dataset with a fresh instance, which drops any
            // earlier in-memory state.
            GARDENIA.BIM.MenuCommands.xmlDataSet = new DimSettings();
            GARDENIA.BIM.MenuCommands.xmlDataSet.ReadXml(Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml");


            // Add default settings if it is first time
            if (GARDENIA.BIM.MenuCommands.xmlDataSet.AutoCammandList.Rows.Count == 0)
            {
                // All fifteen flags are true, so every auto command is on by default.
                GARDENIA.BIM.MenuCommands.xmlDataSet.AutoCammandList.AddAutoCammandListRow(true, true, true, true, true, true, true, true, true, true, true, true, true, true, true);
            }
            if (GARDENIA.BIM.MenuCommands.xmlDataSet.CustomLayers.Rows.Count == 0)
            {
                // Both trailing values are zero rounded to three places, which is simply 0.0.
                GARDENIA.BIM.MenuCommands.xmlDataSet.CustomLayers.AddCustomLayersRow(true, true,true, Math.Round(0.0, 3), Math.Round(0.0, 3));
            }
        }

        private void AutoCommandList_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// All three radio buttons share this handler, and it branches on the button's Text, so
        /// changing a caption breaks the dispatch. Unchecking a button also raises CheckedChanged,
        /// so only the newly checked button acts.
        /// </summary>
        private void rbAll_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                switch (((RadioButton)sender).Text)
                {
                    case "All Layers":
                        SelectedLayers = AllLayers;
                        cmbToLayers.Enabled = false;
                        cmbFromLayers.Enabled = false;
                        break;
                    case "Current Layer":
                        try
                        {
                            cmbFromLayers.Enabled = false;
                            cmbToLayers.Enabled = false;
                            SelectedLayers = new List<double>();
                            // The layer name must parse as a number. For example, "12.500" gives
                            // 12.5, while a non-numeric name throws and SelectedLayers stays
                            // empty.
                            SelectedLayers.Add(Convert.ToDouble((GARDENIA.BIM.MenuCommands.ThisDrawing.ActiveLayer as AutoCAD.IAcadLayer).Name));
                        }
                        catch
                        {
                            MessageBox.Show("Active layer does not belog to Stations Layer");
                        }
                        break;
                    case "Range From":
                        cmbFromLayers.Enabled = true;
                        cmbFromLayers.Items.Clear();
                        foreach (double l in AllLayers)
                            cmbFromLayers.Items.Add(l.ToString("#0.000"));
                        // Setting SelectedIndex raises cmbFromLayers_SelectedIndexChanged, which
                        // fills and enables the To box.
                        if (cmbFromLayers.Items.Count > 0) cmbFromLayers.SelectedIndex = 0;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The To list keeps only layers at or above the From value, so From "5.000" with layers 2,
        /// 5 and 8 offers 5.000 and 8.000. A parse failure is swallowed, which leaves the To box
        /// enabled but empty.
        /// </summary>
        private void cmbFromLayers_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                cmbToLayers.Enabled = true;
                cmbToLayers.Items.Clear();
                foreach (Double l in AllLayers)
                    if (Convert.ToDouble(cmbFromLayers.Text) <= l)
                        cmbToLayers.Items.Add(l.ToString("#0.000"));
                if (cmbToLayers.Items.Count > 0) cmbToLayers.SelectedIndex = 0;
            }
            catch
            {

            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            GARDENIA.BIM.MenuCommands.xmlDataSet.RejectChanges();
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {

            // Both ends of the range are inclusive. For example, with 5.000 to 8.000 and layers 2,
            // 5 and 8, the selection is 5 and 8.
            if (rbRange.Checked)
            {
                SelectedLayers = new List<double>();
                foreach (Double l in AllLayers)
                    if (Convert.ToDouble(cmbFromLayers.Text) <= l && Convert.ToDouble(cmbToLayers.Text) >= l)
                        SelectedLayers.Add(l);
            }
            else if (rbCurrentLayer.Checked)
            {
                SelectedLayers = new List<double>();
                try
                {
                    SelectedLayers.Add(Convert.ToDouble((GARDENIA.BIM.MenuCommands.ThisDrawing.ActiveLayer as AutoCAD.IAcadLayer).Name));
                }
                catch
                {
                    MessageBox.Show("Active layer does not belog to Stations Layer");
                }
            }
            else
            {
                SelectedLayers = AllLayers;
            }
            // Changes are committed before the file is written, so a later RejectChanges cannot
            // undo the saved values.
            GARDENIA.BIM.MenuCommands.xmlDataSet.AcceptChanges();
            GARDENIA.BIM.MenuCommands.xmlDataSet.WriteXml(Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml");
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}

/*
 * Handles the menu, button, mouse and key events of the cross-section form, reading and changing
 * the shared dataset dsCSData and the fields that hold the 2D view state. The top definition
 * import parses a CSV file into TopDefinition, TDL and TDR rows linked to chainage rows, and puts
 * back a copy of the dataset if any step throws. pnlGrp_MouseMove stores the last pointer position
 * in PrevX2D/PrevY2D. The mouse wheel and middle-button drags use that position to change scale2D
 * and the UCX2D/UCY2D origin, then invalidate pnlGrp so its Paint handler redraws through Graph.
 * Key press filters keep numeric text boxes to digits with at most one point, one minus sign or
 * one percent sign. Many handlers catch exceptions and pass them to ErrorSystem.TraceService with
 * a timestamp.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using Microsoft.VisualBasic;
using TerrainLib;

namespace CS
{
    public partial class frmCrossSec : Form
    {
        #region "EventsCode"

        #region "mnu_Events"

        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show("Do you want to continue?", AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Select returns an array of the matching rows, so removing rows from the
                    // table inside this loop does not disturb the enumeration.
                    foreach (CSData.CoordsRow rw in dsCSData.Coords.Select("Type='" + cBoxInputData.SelectedValue + "'"))
                        dsCSData.Coords.RemoveCoordsRow(rw);

                    cBoxInputData.SelectedIndex = SeclecIndex;
                }
            }

            catch (Exception ex)
            {
                // The error is only logged with the current time; the user sees no message.
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + DateTime.Now);
            }
        }

        private void tutorialToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The tutorial PDF is expected beside the executable; OpenDocument chooses how to
                // launch it for the current platform.
                OpenDocument(Application.StartupPath + "//tutorial.pdf");
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + DateTime.Now);
            }
        }

        private void helpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                OpenDocument(Path.Combine(Application.StartupPath, "ProBID.chm"));
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + DateTime.Now);
            }
        }

        // Mono does not hand a document to its viewer itself; on Linux xdg-open does.
        private static void OpenDocument(string path)
        {
            // On Unix the path is wrapped in quotes so a path with spaces reaches xdg-open as one
            // argument; on other platforms the path itself is handed to Process.Start.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", "\"" + path + "\"");
            else
                Process.Start(path);
        }
        #endregion

        private void pnlGrp_Paint(object sender, PaintEventArgs e)
        {
            // Runs on every repaint, including those requested by Invalidate after a zoom or a
            // pan.
            Graph();
        }

        private void pnlSecnalView_MouseDown(object sender, MouseEventArgs e)
        {
       
        }

        private void pnlSecnalView_MouseMove(object sender, MouseEventArgs e)
        {
         
        }

        private void Grp()
        {
            Graphics g1 = pnlGrp.CreateGraphics();

            Pen lpen = new Pen(Color.Red, 1);
            lpen.EndCap = LineCap.ArrowAnchor;

            // Width / 20 is integer division done before the conversion to float, so a 410-pixel
            // panel gives 20, not 20.5; Height * 2 / 3 likewise gives 200 for a height of 301.
            float bX = pnlGrp.Width / 20;
            float bY = pnlGrp.Height * 2 / 3;
        }

        private void pnlSecnalView_MouseHover(object sender, EventArgs e)
        {

            // Sets FlagS and clears FlagG, then gives pnlGrp the focus.
            FlagS = true;
            FlagG = false;
            pnlGrp.Focus();
        }

        private void lnkView_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Views of Cross Sections
            CrossSectionGraphForm frmSection = new CrossSectionGraphForm(ddlDefinition.SelectedItem.ToString(), Convert.ToInt32(ddlTemplate.SelectedValue), chkAddBreakline.Checked, Convert.ToDouble(txtBLeftBreaklineOffset.Text), Convert.ToDouble(txtBRightBreaklineOffset.Text));
            frmSection.ShowDialog(this);
        }

        private void dgvLeft_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            try
            {
                // Only sets the flag; it does not say how many rows were added or where.
                rowAdded = true;
            }
            catch
            {
            }
        }

        private void deregisterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // If Deregister throws, the error is logged there and again here, and its message
                // is shown; the form stays open.
                if (BL.ynMsgBox("Are you sure! Do you want to Deregister?")==DialogResult.Yes   )
                {
                    Deregister();
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + DateTime.Now);
                BL.iMsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Builds a TrialMaker from a registration file in the startup folder and a data file in
        /// the user's application data folder, assigns the key, and calls its Deregister. Failures
        /// are logged and rethrown so the menu handler can show the message.
        /// </summary>
        public void Deregister()
        {
            try
            {

                byte[] TripleDESKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                TrialMaker obj = new TrialMaker("HbZISZY", Application.StartupPath + @"\TuSfWmVw.reg", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\AsEcC.dbf", "", 1, 8, "195", 9, false);
                obj.TripleDESKey = TripleDESKey;
                obj.Deregister();
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + DateTime.Now);
                throw ex;
            }
        }
 
        private void topDefinitionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog OP;

            try
            {
                if (IsApplicationBusy())
                {
                    MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                OP = new OpenFileDialog();
                OP.Filter = "Comma Seperated Values(*.csv)|*.csv";
                OP.Title = "Open a CSV file for importing Top Definition Data";

                if (OP.ShowDialog() == DialogResult.OK)
                {
                    // A full copy of the dataset is taken so the catch below can put every table
                    // back if the import fails part-way.
                    DataSet backup = dsCSData.Copy();
                    try
                    {
                        // TDL and TDR rows and the chainage links to top definitions are dropped
                        // first, then the top definitions themselves.
                        dsCSData.TDR.Clear();
                        dsCSData.TDL.Clear();
                        foreach (CSData.ChinageRow r in dsCSData.Chinage.Rows)
                            r.SetTIDNull();

                        dsCSData.AcceptChanges();

                        dsCSData.TopDefinition.Clear();
                        using (StreamReader sw1 = new StreamReader(OP.FileName))
                        {
                            string strLine = "";
                            string strChainage = "";
                            CSData.TopDefinitionRow rTDRow = null;


                            // Each line holds a chainage, a side, then offset and slope pairs. A
                            // fifth field is read as a breakline name only when the line has
                            // exactly five fields. For example, "0+100,Right,3.5,-2%,BL1" gives
                            // offset 3.5, slope "-2%" and breakline "BL1".
                            while ((strLine = sw1.ReadLine()) != null)
                            {
                                string[] arVar = strLine.Split(',');
                                string Breakline = arVar.Length == 5 ? arVar[4] : "";

                                // A new top definition starts only when the chainage text differs
                                // from the previous line's. Adjacent lines for one chainage share
                                // one definition, while a chainage that comes back later gets a
                                // second definition.
                                if (strChainage != arVar[0])
                                {

                                    strChainage = arVar[0];
                                    // "+" becomes a decimal point, so "0+100" is parsed as 0.1 and
                                    // the lookup uses the text "0.1".
                                    DataRow[] drC = dsCSData.Chinage.Select("Chainage='" + Convert.ToDouble(strChainage.Replace("+", ".")).ToString() + "'");
                                    CSData.ChinageRow rNewChainage = null;
                                    if (drC.Length == 0)
                                    {
                                        // A missing chainage is created and linked to the first
                                        // slope and drain definitions if those tables have rows,
                                        // or to null otherwise.
                                        rNewChainage = dsCSData.Chinage.AddChinageRow(Convert.ToDouble(strChainage.Replace("+", ".")), 0, 0, null, (CSData.SlopeDefinitionRow)(dsCSData.SlopeDefinition.Rows.Count == 0 ? null : dsCSData.SlopeDefinition.Rows[0]), (CSData.DrainDefinitionRow)(dsCSData.DrainDefinition.Rows.Count == 0 ? null : dsCSData.DrainDefinition.Rows[0]), 0, 0, 0, 0, 0, 0, 1, 1);
                                    }
                                    else
                                        rNewChainage = (CSData.ChinageRow)drC[0];

                                    // The definition is named from the raw chainage text, for
                                    // example "TD@0+100", and its TID is stored on the chainage
                                    // row.
                                    rTDRow = dsCSData.TopDefinition.AddTopDefinitionRow("TD@" + arVar[0]);
                                    rNewChainage.TID = rTDRow.TID;
                                }
                                // Lines with more than five fields are read as repeated pairs from
                                // index 2. For example, "0+100,left,3,2%,6,-1%" gives (3, 2%) and
                                // (6, -1%), with no breakline.
                                if (arVar.Length > 5)
                                {
                                    for (int i = 2; i < arVar.Length; i = i + 2)
                                    {
                                        // The side is matched after lowercasing and removing
                                        // spaces, so "Left " counts as left; any other value is
                                        // stored as right. Left offsets are stored as absolute
                                        // values, so -3.5 becomes 3.5, while right offsets keep
                                        // their sign.
                                        if (arVar[1].ToLower().Replace(" ", "") == "left")
                                            dsCSData.TDL.AddTDLRow(rTDRow, Math.Abs(Convert.ToDouble(arVar[i])), arVar[i + 1], Breakline);
                                        else
                                            dsCSData.TDR.AddTDRRow(rTDRow, Convert.ToDouble(arVar[i]), arVar[i + 1], Breakline);
                                    }
                                }
                                else
                                {
                                    if (arVar[1].ToLower().Replace(" ", "") == "left")
                                        dsCSData.TDL.AddTDLRow(rTDRow, Math.Abs(Convert.ToDouble(arVar[2])), arVar[3], Breakline);
                                    else
                                        dsCSData.TDR.AddTDRRow(rTDRow, Convert.ToDouble(arVar[2]), arVar[3], Breakline);
                                }

                            }
                        }

                        foreach (CSData.TDLRow row in dsCSData.TDL)
                        {
                            // Slopes are rewritten with three decimals and a percent sign, so "2%"
                            // becomes "2.000%" and "-1.5" becomes "-1.500%".
                            row.Slope = Convert.ToDouble(row.Slope.Replace("%", "")).ToString("#0.000") + "%";
                        }

                        foreach (CSData.TDRRow row in dsCSData.TDR)
                        {
                            row.Slope = Convert.ToDouble(row.Slope.Replace("%", "")).ToString("#0.000") + "%";
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorSystem.TraceService(ex.ToString() + ", Time: " + DateTime.Now);
                        // Clearing and merging the backup restores the tables as they were before
                        // the import. The return skips the success message and the run-menu check
                        // below.
                        dsCSData.Clear();
                        dsCSData.Merge(backup);
                        ddlDefinition_SelectedIndexChanged(ddlDefinition, e);
                        BL.iMsgBox(ex.Message);
                        return;
                    }

                    // The view is refreshed so it shows the imported rows.
                    ddlDefinition_SelectedIndexChanged(ddlDefinition, e);

                    MessageBox.Show("Top Definition Levels imported! \n Set Templates for TOP, SLOPE and DRAIN definitions before giving command RUN to draw CROSS SECTIONS ", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // Errors that happen outside the import block, such as in the file dialog, are
                // shown but not logged.
                BL.iMsgBox(ex.Message);
                return;
            }

            // This check also runs when the file dialog is cancelled. With zero or one coordinate
            // groups the run menu keeps its current state. Otherwise the menu is enabled as soon
            // as a GL group is found, and disabled if none is.
            if (dsCSData.CoordsGroup.Rows.Count > 1)
            {
                foreach (CSData.CoordsGroupRow r in dsCSData.CoordsGroup.Rows)
                {
                    if (r.Type == (int)CoordsGrpType.GL)
                    {
                        runToolStripMenuItem.Enabled = true;
                        break;
                    }
                    else
                    {
                        runToolStripMenuItem.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Zooms around the last pointer position. Wheel up multiplies the scale by 1.5, and wheel
        /// down multiplies it by 2/3. The origin moves by the same fraction of its distance from
        /// the pointer: with the pointer at 300, origin 100 and scale 2, zooming in gives scale 3
        /// and origin 0, and zooming out from there gives scale 2 and origin 100 again. A delta of
        /// zero still triggers a repaint, and any exception is ignored.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            try
            {
                float PrevX = (float)PrevX2D;
                float PrevY = (float)PrevY2D;
                if (e.Delta > 0)
                {
                    scale2D = scale2D + scale2D * 1 / 2;
                    UCX2D = (UCX2D - ((PrevX - UCX2D) * 1 / 2));
                    UCY2D = (UCY2D - ((PrevY - UCY2D) * 1 / 2));
                }
                else if (e.Delta < 0)
                {
                    scale2D = scale2D - ((float)scale2D * 1 / 3);
                    UCX2D = (UCX2D + (PrevX - UCX2D) * 1 / 3);
                    UCY2D = (UCY2D + (PrevY - UCY2D) * 1 / 3);
                }
                paintReinitiated = true;
                pnlGrp.Invalidate();
            }
            catch
            {
            }
        }
        private void pnlGrp_MouseDown(object sender, MouseEventArgs e)
        {
            // Only sets flgMove2D; panning itself is done in pnlGrp_MouseMove.
            flgMove2D = true;
        }

        private void pnlGrp_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag with the middle button pans by the pointer movement since the last event. For
            // example, moving from (200,150) to (210,140) shifts the origin by +10 and -10. No pan
            // happens while either stored coordinate is 0, which is also the case before any
            // position has been stored.
            if (e.Button == MouseButtons.Middle)
            {
                if ((PrevX2D != 0 && PrevY2D != 0))
                {
                    UCX2D += (float)(e.X - PrevX2D);
                    UCY2D += (float)(e.Y - PrevY2D);
                    paintReinitiated = true;
                    pnlGrp.Invalidate();
                }
            }
            // The position is stored on every move, whatever button is pressed, because
            // OnMouseWheel zooms around it.
            PrevX2D = e.X;
            PrevY2D = e.Y;
        }

        private void pnlGrp_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void dgvLeft_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void pnlGrp_MouseHover(object sender, EventArgs e)
        {
            pnlGrp.Focus();
        }

        private void btnRenameTemplate_Click(object sender, EventArgs e)
        {

            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Builds a display word from the first letter of the selected definition, so "TOP"
            // gives "Top". A definition text not listed keeps only the single letter.
            string Type = ddlDefinition.SelectedItem.ToString().Substring(0, 1).ToUpper();
            switch (ddlDefinition.Text)
            {
                case "TOP":
                    Type = Type + "op";
                    break;
                case "SLOPE":
                    Type = Type + "lope";
                    break;
                case "DRAIN":
                    Type = Type + "rain";
                    break;
            }

            string OldTemplateName = ddlTemplate.Text;
            TerrainLib.InputBoxResult IBR = TerrainLib.InputBox.Show("Enter " + Type + " Template Name", Type + " Template ", OldTemplateName);

            // Cancel and Ignore both leave the name unchanged; entering the same name does nothing
            // either.
            if ((IBR.ReturnCode == DialogResult.Cancel) || (IBR.ReturnCode == DialogResult.Ignore))
            {
                return;
            }

            switch (ddlDefinition.Text)
            {
                case "TOP":
                    try
                    {
                        if (OldTemplateName != IBR.Text)
                        {
                            // Single quotes are doubled for the filter syntax, so a name such as
                            // "Ditch's" is searched as "Ditch''s". The matching row is then
                            // renamed through its primary key.
                            DataRow[] drTemplate = dsCSData.TopDefinition.Select("Name='" + OldTemplateName.Replace("'", "''") + "'");
                            if (drTemplate.Length > 0)
                            {
                                dsCSData.TopDefinition.FindByTID((int)drTemplate[0]["TID"]).Name = IBR.Text;
                                ddlTemplate.SelectedText = IBR.Text;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorSystem.TraceService(ex.ToString() + ", Time: " + DateTime.Now);
                        // Any exception thrown while renaming is reported as the new name already
                        // existing.
                        MessageBox.Show(IBR.Text + " already exists", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
                case "SLOPE":
                    try
                    {
                        if (OldTemplateName != IBR.Text)
                        {
                            DataRow[] drTemplate = dsCSData.SlopeDefinition.Select("Name='" + IBR.Text.Replace("'", "''") + "'");
                            drTemplate = dsCSData.SlopeDefinition.Select("Name='" + OldTemplateName.Replace("'", "''") + "'");
                            if (drTemplate.Length > 0)
                            {
                                dsCSData.SlopeDefinition.FindBySID((int)drTemplate[0]["SID"]).Name = IBR.Text;
                                ddlTemplate.SelectedText = IBR.Text;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(IBR.Text + " already exists", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    break;
                case "DRAIN":
                    try
                    {
                        if (OldTemplateName != IBR.Text)
                        {
                            DataRow[] drTemplate = dsCSData.DrainDefinition.Select("Name='" + IBR.Text.Replace("'", "''") + "'");
                            drTemplate = dsCSData.DrainDefinition.Select("Name='" + OldTemplateName.Replace("'", "''") + "'");
                            if (drTemplate.Length > 0)
                            {
                                dsCSData.DrainDefinition.FindByDID((int)drTemplate[0]["DID"]).Name = IBR.Text;
                                ddlTemplate.SelectedText = IBR.Text;
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(IBR.Text + " already exists", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
            }
        }

        public  void txtUnsignedDouble_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Checks are made against the text with the current selection removed, because the
            // typed character replaces that selection. For example, "1.5" with ".5" selected
            // becomes "1", so a new '.' is accepted. Control characters pass so that keys such as
            // backspace keep working.
            TextBox C = (TextBox)sender;
            string strText = C.Text;

            strText = strText.Remove(C.SelectionStart, C.SelectionLength);

            if (!(char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar) || char.IsNumber(e.KeyChar) || e.KeyChar == '.'))
            {
                e.Handled = true;
                return;
            }
            else if (e.KeyChar == '.' && (strText.Contains(".")))
            {
                e.Handled = true;
                return;
            }
        }

        public  void txtSignedDouble_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same as the unsigned filter but also accepts one '-'; where the minus sign goes is
            // not checked.
            TextBox C = (TextBox)sender;
            string strText = C.Text;

            strText = strText.Remove(C.SelectionStart, C.SelectionLength);

            if (!(char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar) || char.IsNumber(e.KeyChar) || e.KeyChar == '.' || e.KeyChar == '-'))
            {
                e.Handled = true;
                return;
            }
            else if (e.KeyChar == '.' && (strText.Contains(".")))
            {
                e.Handled = true;
                return;
            }
            else if (e.KeyChar == '-' && (strText.Contains("-")))
            {
                e.Handled = true;
                return;
            }
        }

        public  void txtDoubleWithPercent_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox C = (TextBox)sender;
            string strText = C.Text;

            // A '%' is refused if one is already there, if the text is empty, or if it is only
            // "-". A digit typed after an existing '%' is refused: in "2.5%" with the caret at 4 a
            // digit is blocked, while at 0 it is allowed.
            strText = strText.Remove(C.SelectionStart, C.SelectionLength);

            if (!(char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar) || char.IsNumber(e.KeyChar) || e.KeyChar == '.' || e.KeyChar == '-' || e.KeyChar == '%'))
            {
                e.Handled = true;
                return;
            }
            else if (e.KeyChar == '.' && (strText.Contains(".")))
            {
                e.Handled = true;
                return;
            }
            else if (e.KeyChar == '-' && (strText.Contains("-")))
            {
                e.Handled = true;
                return;
            }
            else if (e.KeyChar == '%' && (strText.Contains("%") || strText.Length == 0 || (strText.Length == 1 && strText.Contains("-"))))
            {
                e.Handled = true;
                return;
            }
            else if (char.IsNumber(e.KeyChar) && (strText.LastIndexOf('%') < C.SelectionStart && strText.Contains("%")))
            {
                e.Handled = true;
                return;
            }
        }

        private void crustSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmCrustLayers frmCrustL = new frmCrustLayers();
            // App data is saved only when the crust layer dialog closes with OK.
            if (frmCrustL.ShowDialog(this) == DialogResult.OK)
            {
                SaveAppData();
            }
        }

        private void defineSlopesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Opens the settings window in slope mode without blocking; this form owns it.
            FrmSettings frmSettings1 = new FrmSettings("slope");
            frmSettings1.Show(this);
        }

        private void defineDitchSlopeForCutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Same as the slope settings, but in ditch mode.
            FrmSettings frmSettings1 = new FrmSettings("ditch");
            frmSettings1.Show(this);
        }

        private void dgvLeft_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
        }

        private void registerToAutoCADToolStripMenuItem_Click(object sender, EventArgs e)
        { }
        private void registerToAutoCADToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                // The CAD host's GARDENIACutFillAPP command starts this program from the path kept
                // here. The marker file is written only once and is never overwritten.
                File.WriteAllText(Application.CommonAppDataPath + @"\InstalledPath.txt", Application.ExecutablePath);
                // CADTools.dat is written with a fixed message only when the file does not already
                // exist. Any error here is shown in a message box and not logged.
                FileInfo FI = new FileInfo(Application.CommonAppDataPath + @"\CADTools.dat");
                if (!FI.Exists)
                {
                    using (StreamWriter tr = new StreamWriter(FI.FullName, false))
                    {
                        tr.Write("Contoso CutFill" + " successfully registered in AutoCAD");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void pbIncrDecimal_Click(object sender, EventArgs e)
        {
            // 0+000.9953
            string[] s = InptDataFormateString.Split('.');

            // Adds one decimal place to the input format: "0+000" becomes "0+000.0" and "0+000.00"
            // becomes "0+000.000". BindInputData then rebinds the grid with the new format.
            if (((string[])s).Length == 1)
                InptDataFormateString = s[0] + ".0";
            else
                InptDataFormateString = s[0] + "." + s[1] + "0";

            BindInputData();
        }

        private void pbDecrDecimal_Click(object sender, EventArgs e)
        {
            // 0+000.9953
            string[] s = InptDataFormateString.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            // Removes one decimal place: "0+000.00" becomes "0+000.0", "0+000.0" becomes "0+000",
            // and "0+000" stays as it is. Empty parts are dropped, so "0+000." also becomes
            // "0+000".
            if (s.Length == 1)
                InptDataFormateString = s[0];
            else
                InptDataFormateString = s[0] + (s[1].Length == 1 ? "" : ".") + s[1].Substring(0, s[1].Length - 1);

            BindInputData();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose; the base class
            // then releases the form itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

/*
 * Drives the cross-section form's data work. CSV imports of ground, finished and progress levels
 * fill the shared dataset dsCSData through GetData, LoadFLGLPL is then called, and the Run menu is
 * re-evaluated from the coordinate groups. Starting a run validates the scale and berm inputs,
 * then hands an object array to a background worker whose completion handler logs errors, shows
 * results and resets the progress controls. A separate button computes left and right areas per
 * chainage from a fixed carriageway template and appends them to a CSV file. Projects are saved as
 * XML with schema and added to a recent list capped at seven entries, and most commands first
 * check IsApplicationBusy so that nothing starts while either worker runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Collections;
using TerrainLib;
using MathFunctions = TerrainLib.MathFunctions;
using System.Diagnostics;

using Microsoft.VisualBasic;
using System.Security.Cryptography;




namespace CS
{
    public partial class frmCrossSec : Form
    {
        #region designer
        private void panel4_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Writes RL values from a CSV file into the Type '2' coordinate rows: the n-th row of the
        /// filtered view takes the seventh comma-separated field of the n-th line, and its Offset
        /// is set to 0. The file needs at least as many lines as there are such rows, each with
        /// seven or more fields, or the read or Convert throws out of this handler.
        /// </summary>
        private void btnFRLAdj_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                DataView dataView = dsCSData.Coords.DefaultView;
                // DefaultView is one shared view per table, so this filter stays on
                // dsCSData.Coords.DefaultView after the handler returns, until other code resets
                // it.
                dataView.RowFilter = "Type='2' ";
                StreamReader sReader = new System.IO.StreamReader(@"C:\Users\Sample User\Desktop\AnlignedPathCords_rhs.csv");

                string Position;
                string[] postData;
                foreach (DataRowView rv in dataView)
                {
                    Position = sReader.ReadLine();

                    postData = Position.Split(',');

                    rv["Offset"] = 0;

                    rv["RL"] = Convert.ToDouble(postData[6]);
                }
                sReader.Close();
            }
        }

        /// <summary>
        /// Computes areas per chainage without the background worker. The left and right ground
        /// lines are built from Type '1' points, a fixed template is hung from the Type '2' level
        /// on each side, and each side is intersected with its ground line. One CSV line per
        /// chainage is then appended to a file that first receives a header, and any exception
        /// inside a chainage skips that chainage only.
        /// </summary>
        private void btnCSGen_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {

                float i = 0, j = 0;
                // Scale and introadPts are form fields, so these resets remain visible to other
                // form code after this handler.
                Scale = 4;
                double Level = 0.0;
                introadPts = 0;
                System.Data.DataRow[] drArray = null;
                // Sorting the data into a view for Highway generation
                DataView dataView = dsCSData.Coords.DefaultView;
                dataView.Sort = "Offset asc";
                double[] lwpl1_Coords2D = null, lwpl2_Coords2D = null;

                // The template for each side: x arrays hold cumulative offsets from the first
                // ground point, and y arrays hold each segment's cross-fall as a percentage of its
                // width (entry 0 is never read). Left trace: 1.5 at -2.5 gives -0.0375, 2.0 at
                // -2.5 gives -0.05, 2.5 at -3.5 gives -0.0875, and 1.431 at -3.5 gives about
                // -0.0501, so the outer point sits about 0.225 below the Type '2' level. The right
                // side mirrors the offsets with the same falls.
                double[] sloldx = new double[] { 0.0, -1.5, -3.5, -6.0, -7.431 },
                    sloldy = new double[] {  0.0,  -2.5,  -2.5,  -3.5,   -3.5};
                double[] slordx = new double[] { 0.0,  1.5,  3.5,  6.0,   7.431 },
                    slordy = new double[] { 0.0,  -2.5,  -2.5,  -3.5,   -3.5};
                // Points are stored as interleaved x,y pairs, so five template points take ten
                // doubles; the loops below write index 2*kk for x and 2*kk+1 for y.
                double[] laspoints = new double[2 * sloldx.Length];
                double[] rasPoints = new double[2 * slordx.Length];
                // Only the absolute reciprocals of xscal1 and yscal1 are used, so the area calls
                // receive 1 and 2; the sign of yscal1 has no effect.
                double xscal1 = 1.0, yscal1 = -0.50, cutarea = 0.0, LOC1 = 0.0, LOC2 = 0.0, filarea = 0.0;
                string strText_01 = "";

                // The header is written once before the loop, and each chainage then appends one
                // line to the same file.
                strText_01 = "Chainage,CutAreaL,FillAreaL,CutAreaR,FillAreaR";
                string path = @"E:\";
                // The Substring drops the trailing backslash of the folder string and the
                // concatenation adds one back, so the file name sits directly in that folder.
                string str_cutfilldetails1 = path.Substring(0, path.LastIndexOf('\\')) + "\\AreasFile124.csv";
                TerrainLib.BL.WriteFile(str_cutfilldetails1, strText_01);

                // These arrays are replaced through out parameters of the area calls; dummycrs3
                // receives output from both calls, so the right call overwrites what the left call
                // put there.
                double[] dummycrs1 = new double[3], dummycrs2 = new double[3],dummycrs3 =new double[3];
                double lwpllength = 10.0, intdist = 0.05, str_firsttmes = 1.0, str_secondtimes = 1.0;
                int rowinterval = 1, intpoints = 20;

                TerrainLib.BL.TextHeight = intdist;
                TerrainLib.BL.RowSpan = rowinterval;
                foreach (CSData.ChinageRow drChn in dsCSData.Chinage)
                {
                    try
                    {
                        // Left points are those with negative Offset; sorting descending puts the
                        // point nearest the centre first, e.g. -1, -2, -5.
                        dataView.Sort = "Offset desc";
                        dataView.RowFilter = "Ch_ID='" + drChn.Chainage + "' and Offset<0 and Type='1' ";
                        // If GetLines fails, the side's array is cleared, so that the chainage is
                        // skipped instead of taking the previous chainage's ground line.
                        try { lwpl1_Coords2D = GetLines(dataView, drChn.Chainage, 'L'); }
                        catch { lwpl1_Coords2D = null; }
                        // Right points have positive Offset and are sorted ascending, so again the
                        // nearest point comes first; a point at Offset 0 belongs to neither side.
                        dataView.Sort = "Offset asc";
                        dataView.RowFilter = "Ch_ID='" + drChn.Chainage + "' and Offset>0 and Type='1'";
                        try { lwpl2_Coords2D = GetLines(dataView, drChn.Chainage, 'R'); }
                        catch { lwpl2_Coords2D = null; }
                        // Of the Type '2' rows at this chainage, the loop keeps the last one in
                        // view order, which is the largest Offset because the view is still sorted
                        // ascending. With none, crsSectionRow stays null and reading its RL below
                        // throws, which ends this chainage.
                        dataView.RowFilter = "Ch_ID='" + drChn.Chainage + "' and  Type='2'";
                        CSData.CoordsRow crsSectionRow = null;
                        foreach (DataRowView drvItem in dataView)
                            crsSectionRow = (CSData.CoordsRow)drvItem.Row;
                        double hghwyrl = 0.0;
                        for (int kk = 0; kk < sloldx.Length; kk++)
                        {
                            // Each template x is shifted by the x of the first left ground point.
                            // Its level starts at the Type '2' RL and accumulates the falls
                            // segment by segment.
                            laspoints[2 * kk] = lwpl1_Coords2D[0] + sloldx[kk];
                            if (kk > 0)
                                hghwyrl += sloldy[kk] * Math.Abs(sloldx[kk] - sloldx[kk - 1]) / 100;
                            laspoints[2 * kk + 1] = crsSectionRow.RL + hghwyrl;
                        }
                        // The running fall is reset so that the right side starts again at the
                        // Type '2' RL.
                        hghwyrl = 0.0;
                        for (int kk = 0; kk < slordx.Length; kk++)
                        {
                            rasPoints[2 * kk] = lwpl2_Coords2D[0] + slordx[kk];
                            if (kk > 0)
                                hghwyrl += slordy[kk] * Math.Abs(slordx[kk] - slordx[kk - 1]) / 100;
                            rasPoints[2 * kk + 1] = crsSectionRow.RL + hghwyrl;
                        }

                        // Both left arrays go through Reverse2DPoints together, so the template
                        // and the ground line keep the same point order as each other before they
                        // are intersected.
                        laspoints = Reverse2DPoints(laspoints);
                        lwpl1_Coords2D = Reverse2DPoints(lwpl1_Coords2D);

                        
                            double str_direction=0.0;
                            double[] str_temporary = new double[3];
                            str_temporary[0] = rasPoints[0]; str_temporary[1] = rasPoints[1]; str_temporary[2] = 0.0;
                            // Left side: the slope values 1 and 2 go in the first pair and 0 in
                            // the second. The outputs LOC1 and cutarea are what this side adds to
                            // the CSV line.
                            ArrayList intersectLines = TerrainLib.MathFunctions.CrossSectionsOfTwoLines_Mod(lwpl1_Coords2D, laspoints, Math.Abs(1 / xscal1), Math.Abs(1 / yscal1), 0.0, 0.0, 4, out LOC1, out cutarea, TerrainLib.MathFunctions.CutandFillSlopes.cubic, out dummycrs1, out dummycrs3);
                            try
                            {
                                // For each returned point array, str_direction is set from whether
                                // each x is at or beyond the next one, with the last point
                                // compared to the first through the modulo; e.g. with three
                                // points, jj=2 compares point 2 with point 0. Each pass overwrites
                                // the value, and any cast or index error is swallowed so the areas
                                // are still written.
                                for (int ii = 0; ii < intersectLines.Count; ii++)
                                {
                                    double[] doublePts = (double[])intersectLines[ii];

                                    
                                    for (int jj = 0; jj < doublePts.Length / 2; jj++)
                                    {
                                        if (doublePts[jj * 2] >= doublePts[((jj + 1) % (doublePts.Length / 2)) * 2])
                                            str_direction = -Math.PI / 2;
                                        else
                                            str_direction = Math.PI / 2;
                                    }
                                }
                            }
                            catch
                            {
                            }
                            // Right side: the slope pairs are swapped relative to the left call,
                            // and the outputs are written into filarea and LOC2.
                            intersectLines = TerrainLib.MathFunctions.CrossSectionsOfTwoLines_Mod(lwpl2_Coords2D, rasPoints, 0.0, 0.0, Math.Abs(1 / xscal1), Math.Abs(1 / yscal1), 4, out filarea, out LOC2, TerrainLib.MathFunctions.CutandFillSlopes.cubic, out dummycrs3, out dummycrs2);
                            try
                            {
                                for (int ii = 0; ii < intersectLines.Count; ii++)
                                {
                                    double[] doublePts = (double[])intersectLines[ii];


                                    for (int jj = 0; jj < doublePts.Length / 2; jj++)
                                    {
                                        if (doublePts[jj * 2] >= doublePts[((jj + 1) % (doublePts.Length / 2)) * 2])
                                            str_direction = -Math.PI / 2;
                                        else
                                            str_direction = Math.PI / 2;
                                    }
                                }
                            }
                            catch
                            {
                            }
                            // Values are written in the order chainage, LOC1, cutarea, filarea,
                            // LOC2, each with three decimals, so 12.5 becomes 12.500.
                            strText_01 = drChn.Chainage.ToString("#0.000") + "," + LOC1.ToString("#0.000") + "," + cutarea.ToString("#0.000") + "," + filarea.ToString("#0.000") + "," + LOC2.ToString("#0.000");

                        TerrainLib.BL.WriteFile(str_cutfilldetails1, strText_01);
                        continue;
                    }
                    catch {
                        continue;
                    }
                }
               

            }

        }

        private void btnOpenAcad_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
                TerrainLib.BL.LoadACAD();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {



        }

        /// <summary>
        /// Only letters, digits, underscore, hyphen and control characters such as Backspace reach
        /// the box; any other key is marked handled and is not inserted.
        /// </summary>
        private void txtFName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(char.IsLetterOrDigit(e.KeyChar)
                || e.KeyChar == '_' || e.KeyChar == '-' || char.IsControl(e.KeyChar)))
                e.Handled = true;
        }

        #endregion designer

        /// <summary>
        /// Setting MinimumSize and MaximumSize to the same value as Size fixes the form at one of
        /// the two stored sizes, so the user cannot resize it in either state.
        /// </summary>
        void Resize(bool Maximize) //true-> Workspace open, false-> Workspace Close
        {
            if (Maximize)
            {
                MaximumSize = FormModifdsize;
                MinimumSize = FormModifdsize;
                Size = FormModifdsize;
            }
            else
            {
                MaximumSize = FormActualsize;
                MinimumSize = FormActualsize;
                Size = FormActualsize;
            }
        }

        /// <summary>
        /// Unpacks the argument array built in startProcessToolStripMenuItem_Click: elements 0 and
        /// 1 are boxed ints and elements 2 and 3 are boxed shorts, and they are passed in the order
        /// 2, 3, 0, 1. Unboxing needs the exact type, so a boxed int at index 2 or 3 would throw
        /// InvalidCastException.
        /// </summary>
        private void bgWorkerCSGeneration_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            try
            {
                CrossSectionCalculations(worker, ((short)((object[])e.Argument)[2]), ((short)((object[])e.Argument)[3]), ((int)((object[])e.Argument)[0]), ((int)((object[])e.Argument)[1]));
                // Cancellation is only reported after CrossSectionCalculations returns, so a stop
                // request shows up as Cancelled in the completion handler.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                }
            }
            catch(Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                // Errors are returned as data rather than rethrown, as a two-element array whose
                // first item starts with "Error: ". The completion handler looks for that word to
                // decide whether to write the log.
                e.Result = new object[2] { "Error: " + ex.Message.ToString(), ex };
            }
        }

        /// <summary>
        /// True while either worker runs; commands check this so that a second run or an import
        /// cannot overlap a running one.
        /// </summary>
        private bool IsApplicationBusy()
        {
            if (bgWorkerCSGeneration.IsBusy || bgWorkerLoadAcad.IsBusy)
                return true;
            return false;
        }
        /// <summary>
        /// Runs on the UI thread when the worker ends. An error result overwrites ErrorLog.txt in
        /// the project folder and tells the user, a null result that was not cancelled gives the
        /// success message, and a non-error result gives no message. The menu, progress controls
        /// and input display are reset in every case, even when the message code throws.
        /// </summary>
        private void bgWorkerCSGeneration_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            object[] msgs;
            try
            {
                if (!(e.Result == null))
                {
                    msgs = ((object[])e.Result);
                    if (Convert.ToString(msgs[0]).Contains("Error"))
                    {
                        // The false argument opens the log for overwrite, so only the latest run's
                        // error is kept.
                        using (var sw = new StreamWriter(ProjectLocation + @"\ErrorLog.txt",false))
                        {
                            sw.WriteLine(DateTime.Now.ToLongDateString());
                            sw.WriteLine(Convert.ToString(msgs[0]));
                            sw.WriteLine("Source :: " + ((Exception)msgs[1]).Source);
                            sw.WriteLine(((Exception)msgs[1]).ToString());
                        }
                        MessageBox.Show("Done with some errors!" + Environment.NewLine + "See in erorror log file at " + ProjectLocation + @"\ErrorLog.txt");
                    }
                }
                else if (!e.Cancelled)
                {
                    MessageBox.Show("Cross Sections generated.\n path: " + ProjectLocation + " of the files saved" +
                        " and name of the files\n1." + ProjectName + ".CSV for Area output \n2. " +
                        ProjectName + ".DXF for drawings", AppName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
            stopProcessToolStripMenuItem.Visible = false;
            startProcessToolStripMenuItem1.Enabled = true;
            if (e.Cancelled)
                MessageBox.Show("Process cancelled.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Question);
            LABEL_PGBARCS1.Visible = false;
            LABEL_PGBARCS2.Visible = false;
            progressBarCS.Visible = false;
            // The tab and input-data handlers are called directly to refresh the display;
            // cBoxInputData_SelectedIndexChanged receives a null sender and null arguments, so it
            // has to work without them.
            tbData_SelectedIndexChanged(new object(), new EventArgs());
                try
                {
                    cBoxInputData.SelectedIndex = 0;
                    cBoxInputData_SelectedIndexChanged(null, null);
                }
                catch (Exception ex)
                {
                    ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                }

    
        }

        private void bgWorkerCSGeneration_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
  
                try
                {
                    // UserState carries the percent text for the label; if it is null, ToString
                    // throws here, and the bar is still updated by the assignment after the try.
                    LABEL_PGBARCS2.Text = "..." + e.UserState.ToString() + "% completed";
                    progressBarCS.Value = e.ProgressPercentage;
                }
                catch(Exception ex)
                {
                    ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                }
                progressBarCS.Value = e.ProgressPercentage;
            
        }
        private void chkbxBerm_CheckedChanged(object sender, EventArgs e)
        {
            panelBerms.Enabled = chkbxBerm.Checked;
        }

        /// <summary>
        /// Finding the intersection point of the two defined lines
        /// </summary>
        private static object[] IntersectionofTwoPolylines(double[] LWPL1_Coords2D, double[] LWPL2_Coords2D)
        {
            // Tests every segment of the first polyline against every segment of the second.
            // Coordinates are interleaved x,y, and n points give n-1 segments, so 3 and 4 points
            // make 2 times 3 = 6 tests. Each segment is lifted to 3D with z = 0, and every
            // non-null intersection is kept in the order found. If an exception occurs, the points
            // found so far are returned.
            List<Object> objList = new List<object>();
            try
            {
                double[] interSectPoint = new double[3];



                for (int i = 0; i < LWPL1_Coords2D.Length / 2 - 1; i++)
                {
                    for (int j = 0; j < LWPL2_Coords2D.Length / 2 - 1; j++)
                    {
                        interSectPoint = TerrainLib.MathFunctions.GetIntersectPointTwoLines2D(new double[] { LWPL1_Coords2D[2 * i], LWPL1_Coords2D[2 * i + 1], 0 },
                              new double[] { LWPL1_Coords2D[2 * i + 2], LWPL1_Coords2D[2 * i + 3], 0 },
                              new double[] { LWPL2_Coords2D[2 * j], LWPL2_Coords2D[2 * j + 1], 0 },
                              new double[] { LWPL2_Coords2D[2 * j + 2], LWPL2_Coords2D[2 * j + 3], 0 }, false);
                        if (interSectPoint != null)
                            objList.Add(interSectPoint);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }

            return objList.ToArray();
        }

        private void frmCrossSec_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void chinageDataGridView_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keys pressed in the grid go to BL.DataGridView_FillDown, with the grid itself passed
            // in.
            TerrainLib.BL.DataGridView_FillDown((DataGridView)sender, e);
        }

        /// <summary>
        /// An empty DataError handler still counts as handling the event, so the grid does not show
        /// its default error dialog for bad cell values.
        /// </summary>
        private void dgFL_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }
        private void dgGL_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// Imports original ground levels. LnType and LvlDesc are form fields set before GetData
        /// reads the chosen file, and a failure in LoadFLGLPL is ignored so the import message
        /// still appears. Run is enabled only when there is more than one coordinate group and the
        /// GL group row has a GroupName; with one group or fewer the menu is left as it was.
        /// </summary>
        private void groundDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (IsApplicationBusy())
                {
                    MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                OpenFileDialog ofdTopoData = new OpenFileDialog();
                ofdTopoData.Filter = "Comma Seperated Values(*.csv)|*.csv";                
                ofdTopoData.Title = "Open a CSV file for importing Original Ground Levels (OGL) Data";
                LnType = (short)CoordsGrpType.GL;
                LvlDesc = "Original Ground Levels (OGL)";

                if (ofdTopoData.ShowDialog() == DialogResult.OK)
                {
                    GetData(ofdTopoData.FileName, 1, 2, 3, LnType, LvlDesc);
                    try
                    {
                        LoadFLGLPL();
                    }
                    catch
                    {
                    }
                    MessageBox.Show("Original Ground Levels (OGLs) imported!" +
                        "\n Set Templates for TOP, SLOPE and DRAIN definitions before giving command RUN to draw CROSS SECTIONS",
                        AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                MessageBox.Show(ex.Message, AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (dsCSData.CoordsGroup.Rows.Count > 1)
            {

                CSData.CoordsGroupRow dr = dsCSData.CoordsGroup.FindByType((int)CoordsGrpType.GL);
                if (dr.GroupName != null)
                    runToolStripMenuItem.Enabled = true;
                else
                    runToolStripMenuItem.Enabled = false;
            }
        }
        /// <summary>
        /// This Run check enables the menu when any group has type GL: the loop sets it false for
        /// each earlier row and stops at the first GL row. Groups FL then GL end with it enabled,
        /// and with no GL row it ends disabled.
        /// </summary>
        private void formationLevelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (IsApplicationBusy())
                {
                    MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                OpenFileDialog ofdformationdata = new OpenFileDialog();
                ofdformationdata.Filter = "Comma Seperated Values(*.csv)|*.csv";
                ofdformationdata.Title = "Open a CSV file for importing Finished Reduced Levels (FRL) Data";
                LnType = (short)CoordsGrpType.FL;
                LvlDesc = "Finished Reduced Levels (FRL)";
                if (ofdformationdata.ShowDialog() == DialogResult.OK)
                {
                    GetData(ofdformationdata.FileName, 1, 2, 3, LnType, LvlDesc);
                    try
                    {
                        LoadFLGLPL();
                    }
                    catch
                    {
                    }
                    MessageBox.Show("Finished Reduced Levels (FRL) imported! \n Set Templates for TOP, SLOPE and DRAIN definitions before giving command RUN to draw CROSS SECTIONS "
                        , AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                BL.iMsgBox(ex.Message);
                return;
            }
            if (dsCSData.CoordsGroup.Rows.Count > 1)
            {
                foreach (CSData.CoordsGroupRow dr in dsCSData.CoordsGroup.Rows)
                {
                    if (dr.Type == (int)CoordsGrpType.GL)
                    {
                        runToolStripMenuItem.Enabled = true;
                        break;
                    }
                    else
                        runToolStripMenuItem.Enabled = false;
                }
            }
        }
        private void progressLevelsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (IsApplicationBusy())
                {
                    MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                OpenFileDialog ofdPLData = new OpenFileDialog();
                ofdPLData.Filter = "Comma Seperated Values(*.csv)|*.csv";
                // The suggested description numbers the new level one past the current group
                // count, e.g. "Progress Level 3" when two groups exist.
                InputBoxResult inputboxresult = InputBox.Show("Enter brief description for Progress Level.", TerrainLib.BL.App_Name, "Progress Level " + (dsCSData.CoordsGroup.Rows.Count + 1).ToString());
                if (inputboxresult.ReturnCode == DialogResult.OK)
                {
                    if (string.IsNullOrEmpty(inputboxresult.Text.Trim()))
                    {
                        MessageBox.Show("Please enter description for Progress Level.",AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    // Duplicates are found by comparing the trimmed text with each GroupName
                    // exactly, so names that differ only in case count as different.
                    for (int i = 0; i < dsCSData.CoordsGroup.Rows.Count; i++)
                    {
                        if(inputboxresult.Text.Trim() == dsCSData.CoordsGroup[i].GroupName)
                        {
                            MessageBox.Show("Progress Level with similar description already exists. Retry with different description.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                    }
                    ofdPLData.Title = "Open a CSV file for importing Progress Level Data";

                    if (ofdPLData.ShowDialog() == DialogResult.OK)
                    {
                        // ProgressLevelCount is passed as the group type and is incremented only
                        // after a file was chosen and imported, so each successful import uses the
                        // next value.
                        GetData(ofdPLData.FileName, 1, 2, 3, ProgressLevelCount, inputboxresult.Text);
                        try
                        {
                            LoadFLGLPL();
                        }
                        catch
                        {
                        }
                        MessageBox.Show("Progress Levels (PLs) imported!", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        ProgressLevelCount++;
                    }
                }
                else
                    return;
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                TerrainLib.BL.iMsgBox(ex.Message);
                return;
            }
            if (dsCSData.CoordsGroup.Rows.Count > 1)
            {
                foreach (CSData.CoordsGroupRow dr in dsCSData.CoordsGroup.Rows)
                {
                    if (dr.Type == (int)CoordsGrpType.GL)
                    {
                        runToolStripMenuItem.Enabled = true;
                        break;
                    }
                    else
                        runToolStripMenuItem.Enabled = false;
                }
            }
        }
        private void showDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Opens the input data form modally with argument 0, and this handler waits until that
            // form closes.
            FrmInputData dsfrm = new FrmInputData(0);
            dsfrm.ShowDialog();
        }

        private void startProcessToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                XScale = Convert.ToDouble(txtbHScale.Text);
            }
            catch
            {
                MessageBox.Show("Invalid value at X Scale. Only positive numeric values allowed.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtbHScale.Focus();
                txtbHScale.SelectAll();
                return;
            }

            try
            {
                YScale = Convert.ToDouble(txtbVScale.Text);
            }
            catch
            {
                MessageBox.Show("Invalid value at Y Scale. Only positive numeric values allowed.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtbVScale.Focus();
                txtbVScale.SelectAll();
                return;
            }
            if (XScale <= 0 || YScale <= 0)
            {
                // The message names whichever scales are wrong: when both are, it reads "Invalid
                // values at X & Y Scale."
                MessageBox.Show("Invalid value" + (XScale <= 0 && YScale <= 0 ? "s" : "")
                    + " at " + (XScale <= 0 ? "X " : "") + (XScale <= 0 && YScale <= 0 ? "& " : "")
                    + (YScale <= 0 ? "Y " : "") + "Scale. Only positive numeric values allowed.");
                if (XScale <= 0)
                {
                    txtbHScale.Focus();
                    txtbHScale.SelectAll();
                }
                else
                {
                    txtbVScale.Focus();
                    txtbVScale.SelectAll();
                }
                return;
            }
            try
            {
                // Reading SID throws when the row has no value, and each such row is counted. The
                // run is refused once two chainages lack a SID, so one missing SID is allowed.
                int SIDCount = 0;
                foreach (CSData.ChinageRow dr in dsCSData.Chinage.Rows)
                {
                    try
                    {
                        string SID = dr.SID.ToString();
                    }
                    catch
                    {
                        SIDCount++;
                    }
                    if (SIDCount > 1)
                    {
                        MessageBox.Show("Set Templates for TOP, SLOPE and DRAIN definitions before giving command RUN to draw CROSS SECTIONS ", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
            }
            catch(Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
            FrmStartProcess startProcessForm = new FrmStartProcess();
            if (startProcessForm.ShowDialog(this) == DialogResult.OK)
            {
                dsCSData.Project.Rows[0]["GenerateSubgrade"] = startProcessForm.GenerateSubgrade;

                // The berm values are read from the text boxes when the run starts. The slope
                // boxes show percentages after validation, so "5.0%" becomes 5.0 and then 0.05. A
                // box whose text is not a number throws here, before the worker starts.
                BermConstraintCut = Convert.ToDouble(this.bermConstraintCutTextBox.Text);
                BermConstraintFill = Convert.ToDouble(this.bermConstraintFillTextBox.Text);
                BermCutW = Convert.ToDouble(this.bermCutWTextBox.Text);
                BermFillW = Convert.ToDouble(this.bermFillWTextBox.Text);
                BermSlopeCut = Convert.ToDouble(this.bermSlopeCutTextBox.Text.Replace("%", "")) / 100.0;
                BermSlopeFill = Convert.ToDouble(this.bermSlopeFillTextBox.Text.Replace("%", "")) / 100.0;
     
                     // The layout is two int zeros followed by the two level types, matching the
                     // unpacking in bgWorkerCSGeneration_DoWork.
                     bgWorkerCSGeneration.RunWorkerAsync(new object[4] { 0, 0, startProcessForm.Level1_Type, startProcessForm.Level2_Type });
                startProcessToolStripMenuItem1.Enabled = false;
                stopProcessToolStripMenuItem.Visible = true;
                    LABEL_PGBARCS1.Visible = true;
                    LABEL_PGBARCS2.Visible = true;
                    progressBarCS.Visible = true;

                
            }
        }

        private void stopProcessToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // CancelAsync throws InvalidOperationException when the worker does not support
            // cancellation, so the flag is set first. The request only sets CancellationPending,
            // and the run stops where the worker code reads it.
            bgWorkerCSGeneration.WorkerSupportsCancellation = true;
            bgWorkerCSGeneration.CancelAsync();
        }
        #region file
        /// <summary>
        /// Asks about saving only when the dataset has unsaved changes: Yes saves, No discards, and
        /// Cancel keeps the current project. GetFirstPage then runs.
        /// </summary>
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dsCSData != null)
            {
                if (dsCSData.HasChanges())
                {
                    DialogResult diaResult = MessageBox.Show("Do you wish to save the changes you have made?", AppName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (diaResult == DialogResult.Yes)
                    {
                        SaveProject();
                    }
                    else if (diaResult == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }
            GetFirstPage();

        }
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The project is saved first, then the application data. SaveProject reports its own
            // errors, so SaveAppData still runs after a failed save.
            SaveProject();
            SaveAppData();
        }
        private void PCSSerialize(string path, CSData ds)
        {
            try
            {
                // FileMode.Create replaces any existing file, and WriteSchema stores the schema
                // with the data so the file can be read back into a CSData. Errors are logged and
                // rethrown for SaveProject to report.
                FileStream fs = new FileStream(path, FileMode.Create);
                ds.WriteXml(fs, XmlWriteMode.WriteSchema);
                fs.Close();
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                throw ex;
            }
        }
        /// <summary>
        /// It will deserilize project file from path
        /// </summary>
        private CSData PCSDeserialize(string path)
        {
            // A fresh CSData is filled from the file. Errors are logged and rethrown to the
            // caller, so a partly read dataset is never returned.
            CSData dsTemp = new CSData();
            try
            {
                FileStream fs = new FileStream(path, FileMode.OpenOrCreate);
                dsTemp.ReadXml(fs);
                fs.Close();
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                throw ex;
            }
            return dsTemp;

        }
        
        private void bermSlopeFillTextBox_Leave(object sender, EventArgs e)
        {
            // Any text containing a percent sign is turned into its fraction when focus leaves;
            // text that does not parse is logged and left as typed.
            try
            {
                TextBox tb = sender as TextBox;
                if (tb.Text.Contains("%"))
                {
                    string tbValue = tb.Text;
                    // Only the last percent sign is removed. The box then shows the fraction, so
                    // 5% is shown as 0.05, until its binding has parsed it.
                    tbValue = tbValue.Remove(tbValue.LastIndexOf("%"), 1);
                    double percent = Convert.ToDouble(tbValue) / 100;
                    tb.Text = percent.ToString();
                }
            }
            catch(Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }

        /// <summary>
        /// Values without a percent sign pass through unchanged, so a typed 0.05 is stored as 0.05.
        /// </summary>
        private void bermSlopeFillTextBox_Parse(object sender, ConvertEventArgs e)
        {
            // The box shows a percentage, which is stored as a fraction: "2.5%" gives 0.025.
            if (e.Value.ToString().Contains("%"))
                e.Value = Convert.ToDouble(e.Value.ToString().Replace("%", "")) / 100;
        }

        private void bermSlopeFillTextBox_Validated(object sender, EventArgs e)
        {
            // Mono's binding does not format the value it has just parsed: it is read back, so the
            // box shows the percentage again (0.05 as 5.0%) and the run reads that.
            ((TextBox)sender).DataBindings[0].ReadValue();
        }

        private void SaveProject()
        {
            try
            {
                // Recent projects are kept in the application settings. They are cleared from the
                // project data before saving, so the .pcs file does not carry them. AcceptChanges
                // makes HasChanges false once the file is written; a failed write keeps the
                // changes, so the user is asked again to save them.
                dsCSData.RecentProjects.Clear();
                // Ensures the folder ends with a backslash before the file name is appended, and
                // the field itself keeps the change. An empty ProjectLocation makes the index -1
                // and throws, which leads to the save error message.
                if (ProjectLocation[ProjectLocation.Length - 1] != '\\')
                    ProjectLocation += '\\';
                PCSSerialize(ProjectLocation + ProjectName + ".pcs", dsCSData);
                dsCSData.AcceptChanges();
                RecentProjectsData();
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
                MessageBox.Show("The project could not be saved.\n" + ex.Message, AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        protected internal static void RecentProjectsData()
        {
            // Adds the project to the recent list, then, when the same name and path already
            // appear, removes the first of the matches that Select returns, so the project is not
            // listed twice. Single quotes are doubled for the Select filter, e.g. a'b becomes
            // a''b. The list is then cut to seven rows by removing from the front: with eight
            // rows, row 0 is dropped.
            try
            {
                CSData.RecentProjectsRow[] drTotalProjects = null;
                dsApplicationSettings.RecentProjects.AddRecentProjectsRow(drProj.PrjID.ToString(), ProjectName, ProjectLocation + ProjectName + ".pcs");
                if (dsApplicationSettings.RecentProjects.Rows.Count > 1)
                {
                    drTotalProjects = (CSData.RecentProjectsRow[])dsApplicationSettings.RecentProjects.Select("ProjectName='" + ProjectName.Replace("'", "''") + "' AND ProjectLocation='" + (ProjectLocation + ProjectName).Replace("'", "''") + ".pcs'");
                    if (drTotalProjects.Length > 1)
                        dsApplicationSettings.RecentProjects.RemoveRecentProjectsRow(drTotalProjects[0]);
                }
                while (dsApplicationSettings.RecentProjects.Rows.Count > 7)
                {
                    dsApplicationSettings.RecentProjects.RemoveRecentProjectsRow(dsApplicationSettings.RecentProjects[0]);
                }
                dsApplicationSettings.AcceptChanges();
            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }

        /// <summary>
        /// It will load special slopes data at application start
        /// </summary>
        private static void LoadSpecialSlopes()
        {
            // Loads the saved special slopes into a new SpecialSlope when the file exists;
            // otherwise LoadDefaultSpecialSlopes supplies them. Read errors are logged and not
            // rethrown.
            try
            {
                string filePath = AppDataPath + @"\" + SpecialSlopesFileName;
                FileInfo fiTemp = new FileInfo(filePath);
                if (fiTemp.Exists == true)
                {
                    dsSlopeData = new SpecialSlope();
                    dsSlopeData.ReadXml(filePath);
                }
                else
                {
                    LoadDefaultSpecialSlopes();
                }

            }
            catch (Exception ex)
            {
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + System.DateTime.Now);
            }
        }
    }
}
#endregion

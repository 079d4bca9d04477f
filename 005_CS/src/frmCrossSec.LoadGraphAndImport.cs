/*
 * Sets up the cross-section form when it loads, imports level data from comma-separated files and
 * draws template definitions on a panel. On load, application settings are read from CSData.xml
 * and colour values are copied from its first project row. Then either a file named on the command
 * line is opened or the first wizard page is shown. FormControlsSettings binds the grids and
 * binding sources to the project dataset dsCSData. Graph first measures the chosen definition's
 * left and right rows with FindMaxXnY and then draws them with DrawDefination, and both methods
 * carry a running end point by reference. The two GetData overloads add or replace Coords rows for
 * each chainage in dsCSData, creating Chinage rows as needed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Linq;
using System.IO;

namespace CS
{
    using System.Drawing.Imaging;
    using System.Drawing.Drawing2D;
    public partial class frmCrossSec : Form
    {
        /// <summary>
        /// Gets the first wizard page.
        /// </summary>
        private void GetFirstPage()
        {
            // The wizard is shown modally with this form as owner, so the rest of the method runs
            // only after it closes.
            FirstPage fp = new FirstPage();
            fp.ShowDialog(this);

            // Any result other than OK, such as closing the window, leaves the run and data menus
            // and the main panel disabled, so nothing can act on a project that was not set up.
            if (fp.DialogResult != DialogResult.OK)
            {
                runToolStripMenuItem.Enabled = false;
                dataToolStripMenuItem.Enabled = false;
                panelMainForm.Enabled = false;
            }
            else if (fp.DialogResult == DialogResult.OK)
            {
                // Run stays disabled here. FormControlsSettings enables it only when more than one
                // coordinate group exists and one of them has the GL type.
                runToolStripMenuItem.Enabled = false;
                dataToolStripMenuItem.Enabled = true;
                panelMainForm.Enabled = true;
                // drProj must be set before FormControlsSettings, which writes
                // drProj.AddBreakline. The Project table must hold at least one row or the indexer
                // throws.
                drProj = dsCSData.Project[0];
                ME.FormControlsSettings();
                // The ACI colour values for each layer now come from the project, replacing the
                // ones taken from the application settings in Form1_Load.
                GLACIColor = drProj.GLACI;
                FLACIColor = drProj.FLACI;
                PLACIColor = drProj.PLACI;
                BorderACIColor = drProj.BDACI;
                CutAreaACIColor = drProj.CAACI;
                FillAreaACIColor = drProj.FAACI;
                SGAreaACIColor = drProj.SGACI;
                BKAreaACIColor = drProj.BKACI;
                TxLabelsACIColor = drProj.TXACI;

                try
                {
                    // This defaults to true, so an error further down still leaves area values
                    // shown.
                    ShowAreaValues = true;
                    CSData.dtPrjInfoRow drPrjInfo = dsCSData.dtPrjInfo.FindByPID(1);
                    foreach (CSData.TDLRow TDLDr in dsCSData.TDL)
                    {
                        // Slopes are rewritten to three decimals with a percent sign: "2.5%"
                        // becomes "2.500%" and "-3" becomes "-3.000%". Parsing follows the current
                        // culture. A slope that cannot be parsed throws to the empty catch, which
                        // leaves the remaining rows unformatted and skips the project info step.
                        TDLDr.Slope = Convert.ToDouble(TDLDr.Slope.Replace("%", "")).ToString("#0.000") + "%";
                    }
                    foreach (CSData.TDRRow TDRDr in dsCSData.TDR)
                    {
                        TDRDr.Slope = Convert.ToDouble(TDRDr.Slope.Replace("%", "")).ToString("#0.000") + "%";
                    }
                    // Project info is looked up by key 1. When that row is missing, a row with key
                    // 1 and show-area true is added, which matches the default set above.
                    if (drPrjInfo != null)
                        ShowAreaValues = drPrjInfo.ShowArea;
                    else
                        dsCSData.dtPrjInfo.AdddtPrjInfoRow(1, true, 1, "");
                }
                catch { }
            }
        }

        /// <summary>
        /// Handles the Load event of the Form1 control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                // The panel centre becomes the drawing origin that Graph translates to before
                // scaling. For a 600 by 400 panel the origin is (300, 200).
                UCX2D = (pnlGrp.Width / 2f);
                UCY2D = (pnlGrp.Height / 2f);
                TerrainLib.BL.App_Name = Properties.Settings.Default.Product;
                // LoadAppData is static and fills this dataset, so the dataset must be created
                // first.
                dsApplicationSettings = new CSData();
                LoadAppData();

                // This needs at least one Project row in the application data. If CSData.xml was
                // not found the dataset is empty, the indexer throws, and the catch below logs it
                // and skips the rest of the load.
                GLACIColor = dsApplicationSettings.Project[0].GLACI;
                FLACIColor = dsApplicationSettings.Project[0].FLACI;
                PLACIColor = dsApplicationSettings.Project[0].PLACI;
                BorderACIColor = dsApplicationSettings.Project[0].BDACI;
                CutAreaACIColor = dsApplicationSettings.Project[0].CAACI;
                FillAreaACIColor = dsApplicationSettings.Project[0].FAACI;
                SGAreaACIColor = dsApplicationSettings.Project[0].SGACI;
                BKAreaACIColor = dsApplicationSettings.Project[0].BKACI;
                TxLabelsACIColor = dsApplicationSettings.Project[0].TXACI;

                chkAddBreakline.Checked = false;     //For defaultly addbreakline as unchecked.
                LABEL_PGBARCS1.Visible = false;
                LABEL_PGBARCS2.Visible = false;
                progressBarCS.Visible = false;
                runToolStripMenuItem.Enabled = false;
                // The form goes on screen here, before the command-line file is opened or the
                // modal wizard page appears.
                Show();

                // Element 0 is the program path, so more than one element means a file was passed.
                // OpenFile then loads it, and drProj takes that project's first row.
                string[] arguments = Environment.GetCommandLineArgs();
                if (arguments.Length > 1)
                {
                    OpenFile();
                    drProj = (CSData.ProjectRow)dsCSData.Project.Rows[0];
                    RecentProjectsData();
                }
                else GetFirstPage();

                panelBerms.Enabled = chkbxBerm.Checked;
                this.Text = "AEC CutFill [" + ProjectName + "]";

                // The berm check box and its panel are both switched on here, whatever state the
                // check box had after loading.
                panelBerms.Enabled = chkbxBerm.Checked = true;
                InitailzeGraphics();
            }
            catch (Exception ex)
            {
                // Any failure during load is only logged with the time, and the form stays open in
                // whatever state it reached.
                ErrorSystem.TraceService(ex.ToString() + ", Time: " + DateTime.Now);
            }
        }

        /// <summary>
        /// Loads the application data.
        /// </summary>
        private static void LoadAppData()
        {
            // The copy in AppDataPath takes precedence over the one in strApplicationPath.
            FileInfo fi = new FileInfo(AppDataPath + @"\CSData.xml");
            if (fi.Exists)
                dsApplicationSettings.ReadXml(AppDataPath + @"\CSData.xml");
            else
            {
                fi = new FileInfo(strApplicationPath + "\\CSData.xml");
                if (fi.Exists)
                {
                    // The file from the application folder is written out to AppDataPath, so the
                    // next start reads it from there through the first branch.
                    dsApplicationSettings.ReadXml(strApplicationPath + "\\CSData.xml");
                    dsApplicationSettings.WriteXml(AppDataPath + @"\CSData.xml");
                }
                else
                {
                    // No file is read in this branch, so dsApplicationSettings stays empty and
                    // Form1_Load fails at its first Project[0] access.
                    MessageBox.Show("Application data missing! Please reinstall software.");
                }
            }
            // Every loaded row is marked unchanged, so row states afterwards show only the edits
            // made while running.
            dsApplicationSettings.AcceptChanges();
        }

        /// <summary>
        /// Function is called during the program load to prefill the datagidview. Mostly used for when there is no saved project.
        /// </summary>
        private void FormControlsSettings()
        {
            // Each binding source points at dsCSData with a table name as its member, so the bound
            // grids follow rows added to or removed from those tables.
            projectBindingSource.DataSource = dsCSData;
            projectBindingSource.DataMember = dsCSData.Project.TableName;

            topDefinitionBindingSource.DataSource = dsCSData;
            topDefinitionBindingSource.DataMember = dsCSData.TopDefinition.TableName;

            slopeDefinitionBindingSource.DataSource = dsCSData;
            slopeDefinitionBindingSource.DataMember = dsCSData.SlopeDefinition.TableName;

            drainDefinitionBindingSource.DataSource = dsCSData;
            drainDefinitionBindingSource.DataMember = dsCSData.DrainDefinition.TableName;

            chinageBindingSource.DataSource = dsCSData;
            chinageBindingSource.DataMember = dsCSData.Chinage.TableName;

            bsDrain.DataSource = dsCSData;
            bsDrain.DataMember = dsCSData.dtDrain.TableName;

            // The grids are bound to the tables' DefaultView. Graph and DrawingCut sort and filter
            // views of their own: under Mono a grid on a sorted view loses the rows typed into it.
            dvLeft = dsCSData.TDL.DefaultView;
            dvRight = dsCSData.TDR.DefaultView;

            tDLBindingSource.DataSource = dvLeft;
            tDRBindingSource.DataSource = dvRight;

            // drProj must already hold the project row. The breakline option is reset for every
            // project set up here, which matches the unchecked chkAddBreakline set in Form1_Load.
            drProj.AddBreakline = false;

            // Under Mono a grid builds its columns again when its window is made, which for the
            // Right grid is when its tab is first shown; making it here keeps the columns set up.
            IntPtr rightGrid = dgvRight.Handle;
            // Setting SelectedIndex does not raise SelectedIndexChanged when the index is already
            // 0. The handler is therefore called directly so the screen is filled for the first
            // definition type.
            ddlDefinition.SelectedIndex = 0;
            ddlDefinition_SelectedIndexChanged(null, null);
            // The run item is re-evaluated only when more than one coordinate group exists. With
            // zero or one group it keeps its current state.
            if (dsCSData.CoordsGroup.Rows.Count > 1)
            {
                CSData.CoordsGroupRow drCoordGroup = dsCSData.CoordsGroup.FindByType((int)CoordsGrpType.GL);
                if (drCoordGroup.GroupName != null)
                    runToolStripMenuItem.Enabled = true;
                else
                    runToolStripMenuItem.Enabled = false;
            }
            // This loop settles the final state. Run is enabled as soon as a group of GL type is
            // found and stays disabled if none is found. For example, groups of types FL then GL
            // give false after the first row, then true, and the loop stops.
            if (dsCSData.CoordsGroup.Rows.Count > 1)
            {
                foreach (CSData.CoordsGroupRow drCGR in dsCSData.CoordsGroup.Rows)
                {
                    if (drCGR.Type == (int)CoordsGrpType.GL)
                    {
                        runToolStripMenuItem.Enabled = true;
                        break;
                    }
                    else
                        runToolStripMenuItem.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Drawings the cut.
        /// </summary>
        private void DrawingCut()
        {
            try
            {
                float dx1 = 0f, dy1 = 0f;
                Scale = 4;
                double Prev = 0;
                CSData.TDLRow[] arrTDLs = null;
                CSData.TDRRow[] arrTDRs = null;
                CSData.SDLRow[] arrSDLs = null;
                CSData.SDRRow[] arrSDRs = null;
                CSData.DDLRow[] arrDDLs = null;
                CSData.DDRRow[] arrDDRs = null;
                // The chainage comes from the first cell of the row that holds the first selected
                // cell. With nothing selected the index throws, and the empty catch ends the
                // method.
                DataGridViewRow dgvr = chinageDataGridView.Rows[chinageDataGridView.SelectedCells[0].RowIndex];
                DataView dvView = null;
                // A chainage that is not in the table gives null here, and the next line throws to
                // the catch.
                drChinageRow = dsCSData.Chinage.FindByChainage((double)dgvr.Cells[0].Value);
                if (drChinageRow.TopDefinitionRow != null)
                {
                    // Top rows are gathered through a filtered view rather than a relation. Left
                    // rows are sorted by length descending and right rows ascending, and TID is
                    // compared as text.
                    dvView = new DataView(dsCSData.TDL);
                    dvView.RowFilter = "TID=" + "'" + drChinageRow.TID.ToString() + "'";
                    dvView.Sort = "Length desc";
                    arrTDLs = new CSData.TDLRow[dvView.Count];
                    int ind = 0;
                    foreach (DataRowView dr in dvView)
                    {
                        arrTDLs[ind++] = (CSData.TDLRow)dr.Row;
                    }
                    dvView = new DataView(dsCSData.TDR);
                    dvView.RowFilter = "TID=" + "'" + drChinageRow.TID.ToString() + "'";
                    dvView.Sort = "Length asc";
                    arrTDRs = new CSData.TDRRow[dvView.Count];
                    ind = 0;
                    foreach (DataRowView dr in dvView)
                    {
                        arrTDRs[ind++] = (CSData.TDRRow)dr.Row;
                    }
                }
                // Slope and drain rows come from the definitions' child relations in their stored
                // order, without sorting.
                if (drChinageRow.SlopeDefinitionRow != null)
                {
                    arrSDLs = drChinageRow.SlopeDefinitionRow.GetSDLRows();
                    arrSDRs = drChinageRow.SlopeDefinitionRow.GetSDRRows();
                }
                if (drChinageRow.DrainDefinitionRow != null)
                {
                    arrDDLs = drChinageRow.DrainDefinitionRow.GetDDLRows();
                    arrDDRs = drChinageRow.DrainDefinitionRow.GetDDRRows();
                }

                // Prev carries the last length from the top rows into the slope and drain rows, so
                // each segment starts where the previous one ended. dx1 and dy1 carry the running
                // end point by reference.
                Prev = 0;
                dx1 = 0;
                dy1 = 0;
                // A missing definition leaves its array null. The foreach over it then throws, and
                // the catch ends the method, skipping the remaining rows and the whole right side.
                foreach (CSData.TDLRow dr in arrTDLs)
                {
                    DrawGraphLines(dr.Length, Prev, dr.Slope, ref dx1, ref dy1, 1);
                    Prev = dr.Length;
                }
                foreach (CSData.SDLRow dr in arrSDLs)
                {
                    DrawGraphLines(dr.Length, Prev, dr.Slope, ref dx1, ref dy1, 1);
                    Prev = dr.Length;
                }
                foreach (CSData.DDLRow dr in arrDDLs)
                {
                    DrawGraphLines(dr.Length, Prev, dr.Slope, ref dx1, ref dy1, 1);
                    Prev = dr.Length;
                }

                // The right side restarts from the centre line with the same reset and is drawn
                // with sign -1 instead of 1.
                Prev = 0;
                dx1 = 0; dy1 = 0;
                foreach (CSData.TDRRow dr in arrTDRs)
                {
                    DrawGraphLines(dr.Length, Prev, dr.Slope, ref dx1, ref dy1, -1);
                    Prev = dr.Length;
                }
                foreach (CSData.SDRRow dr in arrSDRs)
                {
                    DrawGraphLines(dr.Length, Prev, dr.Slope, ref dx1, ref dy1, -1);
                    Prev = dr.Length;
                }
                foreach (CSData.DDRRow dr in arrDDRs)
                {
                    DrawGraphLines(dr.Length, Prev, dr.Slope, ref dx1, ref dy1, -1);
                    Prev = dr.Length;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Draws the graph lines.
        /// </summary>
        /// <param name="Length">The length.</param>
        /// <param name="Prev">The previous.</param>
        /// <param name="sSlope">The s slope.</param>
        /// <param name="dx1">The dx1.</param>
        /// <param name="dy1">The dy1.</param>
        /// <param name="Sign">The sign.</param>
        private void DrawGraphLines(double Length, double Prev, string sSlope, ref float dx1, ref float dy1, float Sign)
        {
        }

        /// <summary>
        /// Graphs this instance.
        /// </summary>
        private void Graph()
        {
            // The views drawn here are its own, sorted, not the grids' views.
            DataView dvLeft, dvRight;
            try
            {
                // gr is a field kept between calls, so the previous Graphics is released before a
                // new one is made.
                if (gr != null)
                    gr.Dispose();
                // Drawing done through CreateGraphics is not kept by the panel, so the picture
                // lasts only until the panel repaints or Graph runs again.
                gr = pnlGrp.CreateGraphics();
                gr.Clear(Color.Black);

                gr.SmoothingMode = SmoothingMode.HighSpeed;
                gr.CompositingQuality = CompositingQuality.HighSpeed;
                // The translate is applied first and the scale second, so the origin sits at the
                // panel centre in pixels and one unit equals scale2D pixels. y still grows
                // downward, so negative y is drawn above the horizontal axis.
                gr.TranslateTransform(UCX2D, UCY2D);
                SolidBrush brush = new SolidBrush(Color.Red);
                gr.ScaleTransform(scale2D, scale2D);
                Pen pen = new Pen(Color.Red, 0.005f);
                // The grey axes through the origin run five times the visible width and height in
                // each direction, so they reach past the visible area.
                gr.DrawLine(new Pen(Color.Gray, 0.001f), -gr.VisibleClipBounds.Width * 5, 0f, gr.VisibleClipBounds.Width * 5, 0f);
                gr.DrawLine(new Pen(Color.Gray, 0.001f), 0f, -gr.VisibleClipBounds.Height * 5, 0f, gr.VisibleClipBounds.Height * 5);
                // PreX and PreY hold the running end point. MX and MY collect the largest absolute
                // length and height, which DrawDefination uses to place the length labels.
                double PreX = 0, PreY = 0, MX = 1, MY = 0;
                // The definition type is matched on the combo box text. Any other text draws only
                // the axes.
                if (ddlDefinition.Text == "TOP")
                {
                    dvLeft = new DataView(dsCSData.TDL);
                    dvRight = new DataView(dsCSData.TDR);
                    dvLeft.Sort = "Length ASC";
                    dvRight.Sort = "Length ASC";
                    // When a template is chosen, both sides are limited to rows with that template
                    // id, compared as text. When the text is empty, rows of every template are
                    // drawn together.
                    if (ddlTemplate.Text != "")
                    {
                        dvLeft.RowFilter = "TID='" + ddlTemplate.SelectedValue + "'";
                        dvRight.RowFilter = "TID='" + ddlTemplate.SelectedValue + "'";
                    }
                    // MX and MY start at 0, so they end as the maxima over both sides.
                    PreX = PreY = MX = MY = 0;
                    // The first pass only measures. Left rows are walked with direction -1 and
                    // right rows with 1, and each side starts from (0, 0).
                    foreach (DataRowView dr in dvLeft)
                    {
                        CSData.TDLRow rowTD = (CSData.TDLRow)dr.Row;
                        FindMaxXnY(ref PreX, ref PreY, ref MX, ref MY, rowTD.Length, rowTD.Slope, -1);
                    }
                    PreX = PreY = 0;
                    foreach (DataRowView dr in dvRight)
                    {
                        CSData.TDRRow rowTD = (CSData.TDRRow)dr.Row;
                        FindMaxXnY(ref PreX, ref PreY, ref MX, ref MY, rowTD.Length, rowTD.Slope, 1);
                    }
                    // The second pass draws with the final MX and MY. i numbers the rows of one
                    // side, so each row's length label sits on its own level.
                    PreX = PreY = 0;
                    int i = 0;
                    foreach (DataRowView dr in dvLeft)
                    {
                        CSData.TDLRow rowTD = (CSData.TDLRow)dr.Row;
                        DrawDefination(ref PreX, ref PreY, ref MX, ref MY, rowTD.Length, rowTD.Slope, -1, gr, i);
                        i++;
                    }
                    PreX = PreY = 0;
                    i = 0;
                    foreach (DataRowView dr in dvRight)
                    {
                        CSData.TDRRow rowTD = (CSData.TDRRow)dr.Row;
                        DrawDefination(ref PreX, ref PreY, ref MX, ref MY, rowTD.Length, rowTD.Slope, 1, gr, i);
                        i++;
                    }
                }
                else if (ddlDefinition.Text == "DRAIN")
                {
                    // Drain definitions follow the same two passes as top definitions, keyed by
                    // DID.
                    dvLeft = new DataView(dsCSData.DDL);
                    dvRight = new DataView(dsCSData.DDR);
                    dvLeft.Sort = "Length ASC";
                    dvRight.Sort = "Length ASC";
                    if (ddlTemplate.Text != "")
                    {
                        dvLeft.RowFilter = "DID='" + ddlTemplate.SelectedValue + "'";
                        dvRight.RowFilter = "DID='" + ddlTemplate.SelectedValue + "'";
                    }
                    PreX = PreY = MX = MY = 0;
                    foreach (DataRowView dr in dvLeft)
                    {
                        CSData.DDLRow dDl = (CSData.DDLRow)dr.Row;
                        FindMaxXnY(ref PreX, ref PreY, ref MX, ref MY, dDl.Length, dDl.Slope, -1);
                    }
                    PreX = PreY = 0;
                    foreach (DataRowView dr in dvRight)
                    {
                        CSData.DDRRow dDr = (CSData.DDRRow)dr.Row;
                        FindMaxXnY(ref PreX, ref PreY, ref MX, ref MY, dDr.Length, dDr.Slope, 1);
                    }
                    PreX = PreY = 0;
                    int i = 0;
                    foreach (DataRowView dr in dvLeft)
                    {
                        CSData.DDLRow dDl = (CSData.DDLRow)dr.Row;
                        DrawDefination(ref PreX, ref PreY, ref MX, ref MY, dDl.Length, dDl.Slope, -1, gr, i);
                        i++;
                    }
                    PreX = PreY = 0;
                    i = 0;
                    foreach (DataRowView dr in dvRight)
                    {
                        CSData.DDRRow dDr = (CSData.DDRRow)dr.Row;
                        DrawDefination(ref PreX, ref PreY, ref MX, ref MY, dDr.Length, dDr.Slope, 1, gr, i);
                        i++;
                    }
                }
                else if (ddlDefinition.Text == "SLOPE")
                {
                    dvLeft = new DataView(dsCSData.SDL);
                    dvRight = new DataView(dsCSData.SDR);
                    dvLeft.Sort = "Length ASC";
                    dvRight.Sort = "Length ASC";
                    if (ddlTemplate.Text != "")
                    {
                        dvLeft.RowFilter = "SID='" + ddlTemplate.SelectedValue + "'";
                        dvRight.RowFilter = "SID='" + ddlTemplate.SelectedValue + "'";
                    }
                    // Each slope row is measured as one segment of length 1 from the origin. MX
                    // starts at 1 and MY at 0.
                    PreX = PreY = 0;
                    MX = 1; MY = 0;
                    foreach (DataRowView dr in dvLeft)
                    {
                        CSData.SDLRow sDL = (CSData.SDLRow)dr.Row;
                        // A cut slope is used as stored, and any other type gets a leading minus.
                        // For example, "50%" as cut ends at y = -0.5, above the axis, and as fill
                        // ends at 0.5, below it.
                        if (sDL.SlopeType == "Cut") FindMaxXnY(ref PreX, ref PreY, ref MX, ref MY, 1, sDL.Slope, -1);
                        else FindMaxXnY(ref PreX, ref PreY, ref MX, ref MY, 1, "-" + sDL.Slope, -1);
                    }
                    PreX = PreY = 0;
                    foreach (DataRowView dr in dvRight)
                    {
                        CSData.SDRRow sDr = (CSData.SDRRow)dr.Row;
                        if (sDr.SlopeType == "Cut") FindMaxXnY(ref PreX, ref PreY, ref MX, ref MY, 1, sDr.Slope, 1);
                        else FindMaxXnY(ref PreX, ref PreY, ref MX, ref MY, 1, "-" + sDr.Slope, 1);
                    }
                    PreX = PreY = 0;
                    int i = 0;
                    foreach (DataRowView dr in dvLeft)
                    {
                        // PreX, PreY and i are reset for every row, so every slope starts at the
                        // origin and all length labels share the first level.
                        PreX = PreY = 0; i = 0;
                        CSData.SDLRow sDl = (CSData.SDLRow)dr.Row;
                        if (sDl.SlopeType == "Cut")
                            DrawDefination(ref PreX, ref PreY, ref MX, ref MY, 1, sDl.Slope, -1, gr, i);
                        else
                            DrawDefination(ref PreX, ref PreY, ref MX, ref MY, 1, "-" + sDl.Slope, -1, gr, i);
                        i++;
                    }
                    PreX = PreY = 0;
                    i = 0;
                    foreach (DataRowView dr in dvRight)
                    {
                        PreX = PreY = 0; i = 0;
                        CSData.SDRRow sDr = (CSData.SDRRow)dr.Row;
                        if (sDr.SlopeType == "Cut")
                            DrawDefination(ref PreX, ref PreY, ref MX, ref MY, 1, sDr.Slope, 1, gr, i);
                        else
                            DrawDefination(ref PreX, ref PreY, ref MX, ref MY, 1, "-" + sDr.Slope, 1, gr, i);
                        i++;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Finds the maximum X N Y.
        /// </summary>
        /// <param name="PreX">The pre X.</param>
        /// <param name="PreY">The pre Y.</param>
        /// <param name="MX">The MX.</param>
        /// <param name="MY">The MY.</param>
        /// <param name="Length">The length.</param>
        /// <param name="Slope">The slope.</param>
        /// <param name="Direction">The direction.</param>
        private static void FindMaxXnY(ref double PreX, ref double PreY, ref double MX, ref double MY, double Length, string Slope, int Direction)
        {
            // Length is a distance from the centre line, so a segment's horizontal run is Length
            // minus the previous absolute x, and its drop is run times slope divided by 100. From
            // (0, 0), length 3.5 at "2%" gives y = -0.07. Length 7 at "-4%" then gives a run of
            // 3.5 and y = -0.07 + 0.14 = 0.07.
            double x, y;

            double cLength = Length - Math.Abs(PreX);
            x = Direction * Length;
            // A slope of "0%" makes 100/0 infinite and its inverse 0, so the segment stays level
            // instead of throwing. A slope that fails to parse throws to the caller.
            y = (PreY - cLength * (1D / (100D / Convert.ToDouble(Slope.Replace("%", "")))));
            // MX keeps the largest absolute length and MY the largest absolute height seen, and
            // neither ever decreases.
            if (Math.Abs(Length) > MX)
                MX = Math.Abs(Length);
            if (Math.Abs(y) > MY)
                MY = Math.Abs(y);
            // The new end point is written back so the next row continues from it.
            PreX = x;
            PreY = y;
        }

        /// <summary>
        /// Draws the defination.
        /// </summary>
        /// <param name="PreX">The pre X.</param>
        /// <param name="PreY">The pre Y.</param>
        /// <param name="MX">The MX.</param>
        /// <param name="MY">The MY.</param>
        /// <param name="Length">The length.</param>
        /// <param name="Slope">The slope.</param>
        /// <param name="Direction">The direction.</param>
        /// <param name="gr">The gr.</param>
        private void DrawDefination(ref double PreX, ref double PreY, ref double MX, ref double MY, double Length, string Slope, int Direction, Graphics gr, int Cnt)
        {
            double x, y;

            // The end point is computed exactly as in FindMaxXnY, so the measuring pass and the
            // drawing pass agree on every point.
            double cLength = Length - Math.Abs(PreX);
            x = Direction * Length;
            y = (PreY - cLength * (1D / (100D / Convert.ToDouble(Slope.Replace("%", "")))));
            // Pen widths and font sizes are divided by scale2D to cancel the ScaleTransform, so
            // lines and text keep the same pixel size at any scale.
            Pen pen = new Pen(Color.Red, 0.005f / scale2D);
            gr.DrawLine(pen, Convert.ToSingle(PreX), Convert.ToSingle(PreY), Convert.ToSingle(x), Convert.ToSingle(y));
            // Lengths are labelled with thousands grouping and three decimals in the current
            // culture. For example, 1234.5 shows as "1,234.500".
            SizeF size = gr.MeasureString(Length.ToString("#0,0.000"), new Font("Calibri", 7 / scale2D, FontStyle.Regular));
            Graphics g2 = gr;
            // The silver leader runs at a height of MY plus 1.05 text heights per Cnt, from the
            // centre line across to x and then down to just above the point. Rows therefore stack
            // upward above the highest point without overlapping.
            g2.DrawLines(new Pen(Color.Silver, 0.001f), new PointF[3] {  new PointF(0,-(float)(MY + Cnt * size.Height * 1.05f)),
                                                                        new PointF((float)x,-(float)(MY + Cnt * size.Height * 1.05f)),
                                                                        new PointF((float)x,(float)(y-0.01f))});
            // (x - width) / 2 centres the label on the midpoint between the centre line and x. Its
            // top lies half a text height above the leader, which centres it vertically. The black
            // box hides the leader under the text.
            gr.FillRectangle(new SolidBrush(Color.Black), Convert.ToSingle((x - (double)size.Width) / 2), -(float)((float)MY + size.Height / 2f + Cnt * size.Height * 1.05f), size.Width, size.Height);
            gr.DrawString(Length.ToString("#0,0.000"), new Font("Calibri", 7 / scale2D, FontStyle.Regular), new SolidBrush(Color.Yellow),
                new PointF(Convert.ToSingle((x - (double)size.Width) / 2), -(float)((float)MY + size.Height / 2f + Cnt * size.Height * 1.05f)));
            // A cyan dot 0.02 units across is centred on the new point.
            gr.FillEllipse(new SolidBrush(Color.Cyan), Convert.ToSingle(x - 0.01f), Convert.ToSingle(y - 0.01f), 0.02f, 0.02f);
            size = gr.MeasureString(Slope, new Font("Calibri", 7 / scale2D, FontStyle.Regular));
            // The slope label's top is at the point's level, and the label sits toward the centre
            // line. On the right (Direction 1) it starts 1.4 widths left of x, ending 0.4 widths
            // short of the point. On the left it starts 0.4 widths right of x.
            gr.FillRectangle(new SolidBrush(Color.Black), Convert.ToSingle(x + size.Width * ((Direction == 1) ? -1.4 : (0.4))), Convert.ToSingle(y), size.Width, size.Height);
            gr.DrawString(Slope, new Font("Calibri", 7 / scale2D, FontStyle.Regular), new SolidBrush(Color.Yellow),
                new PointF((Convert.ToSingle(x + size.Width * ((Direction == 1) ? -1.4 : (0.4)))), Convert.ToSingle(y)));
            PreX = x;
            PreY = y;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="Path">The path.</param>
        /// <param name="ChainageColIndex">Index of the chainage col.</param>
        /// <param name="OffsetColIndex">Index of the offset col.</param>
        /// <param name="RLColIndex">Index of the RL col.</param>
        private void GetData(string Path, int ChainageColIndex, int OffsetColIndex, int RLColIndex, short LineType)
        {
            StreamReader sr = null;
            string line;
            string[] lineText;
            CSData.ChinageRow drChinageRow = null;

            CSData.CoordsGroupRow drCoordsGroup = null;

            // The group name depends on the line type: GL and FL map to their long names, and any
            // other type maps to "L".
            string sLType = "L";
            if (LineType == (short)CoordsGrpType.GL) sLType = "Original Ground Levels (OGL)"; else if (LineType == (short)CoordsGrpType.FL) sLType = "Finished Reduced Levels (FRL)";
            // Groups are matched by name, so an existing group with the same name is the one
            // offered for replacement.
            DataRow[] drGroups = dsCSData.CoordsGroup.Select("GroupName='" + sLType + "'");
            bool Addnew = true;
            if (drGroups.Length > 0)
            {
                // Answering No leaves the dataset untouched. Yes switches to replace mode on the
                // existing group.
                if (MessageBox.Show(sLType + " data already exists. Do you want to replace?", AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    drCoordsGroup = (CSData.CoordsGroupRow)drGroups[0];
                    Addnew = false;
                }
                else { return; }
            }
            else
            {
                // A new group gets a type one above the current number of groups instead of the
                // passed line type. With no groups, the first one gets type 1.
                LineType = Convert.ToInt16(dsCSData.CoordsGroup.Rows.Count + 1);
                drCoordsGroup = dsCSData.CoordsGroup.AddCoordsGroupRow(sLType, LineType);
            }
            CSData.TopDefinitionRow drTop = null;
            CSData.SlopeDefinitionRow drSlope = null;
            CSData.DrainDefinitionRow drDrain = null;
            try
            {
                // New chainages get the first top, slope and drain definitions. Each is read on
                // its own: an empty table leaves only its own definition null.
                drTop = (CSData.TopDefinitionRow)(dsCSData.TopDefinition.Rows.Count == 0 ? null : dsCSData.TopDefinition.Rows[0]);
                drSlope = (CSData.SlopeDefinitionRow)(dsCSData.SlopeDefinition.Rows.Count == 0 ? null : dsCSData.SlopeDefinition.Rows[0]);
                drDrain = (CSData.DrainDefinitionRow)(dsCSData.DrainDefinition.Rows.Count == 0 ? null : dsCSData.DrainDefinition.Rows[0]);
            }
            catch { }
            try
            {
                sr = new StreamReader(Path);
                while ((line = sr.ReadLine()) != null)
                {
                    // Fields 0, 1 and 2 of each line are read as chainage, offset and level.
                    lineText = line.Split(new char[] { ',' });

                    drChinageRow = dsCSData.Chinage.FindByChainage(Convert.ToDouble(lineText[0]));

                    // A chainage not yet in the table is added with zero values and the first
                    // definitions found above, so every coordinate has a parent chainage row.
                    if (drChinageRow == null)
                        drChinageRow = dsCSData.Chinage.AddChinageRow(Convert.ToDouble(lineText[0]), 0,
                            0, drTop, drSlope, drDrain, 0, 0, 0, 0, 0, 0, 1, 1);
                    if (Addnew)
                    {
                        dsCSData.Coords.AddCoordsRow(drChinageRow, Convert.ToDouble(lineText[1]),
                            Convert.ToDouble(lineText[2]), drCoordsGroup);
                    }
                    else
                    {
                        try
                        {
                            // Replace mode looks up rows of this chainage and group type. The
                            // first match gets the new offset and level; if there is no match, a
                            // row is added. Errors on this line are swallowed.
                            DataRow[] drPR = dsCSData.Coords.Select("Ch_ID='" + drChinageRow.Chainage + "' and Type='" + drCoordsGroup.Type + "'");
                            if (drPR.Length > 0)
                            {
                                drPR[0]["offset"] = Convert.ToDouble(lineText[1]).ToString();
                                drPR[0]["RL"] = Convert.ToDouble(lineText[2]).ToString();
                            }
                            else
                            {
                                dsCSData.Coords.AddCoordsRow(drChinageRow, Convert.ToDouble(lineText[1]),
                                Convert.ToDouble(lineText[2]), drCoordsGroup);
                            }
                        }
                        catch
                        { }
                    }
                }
            }
            catch
            {
                // Any failure in reading or parsing ends the import with a bare Exception. Rows
                // already added stay in the dataset.
                throw new Exception();
            }
            finally
            {
                // The reader is closed on both success and failure.
                if (sr != null) sr.Close();
            }
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="Path">The path.</param>
        /// <param name="ChainageColIndex">Index of the chainage col.</param>
        /// <param name="OffsetColIndex">Index of the offset col.</param>
        /// <param name="RLColIndex">Index of the RL col.</param>
        /// <param name="LineType">Type of the line.</param>
        /// <param name="LineDescription">The line description.</param>
        private void GetData(string Path, int ChainageColIndex, int OffsetColIndex, int RLColIndex, short LineType, string LineDescription)
        {
            StreamReader sr = null;
            string line;
            string[] lineText;
            CSData.ChinageRow drChinageRow = null;

            CSData.CoordsGroupRow drCoordsGroup = null;
            bool Addnew = true;
            DataRow[] drGroups, cRow;

            // Any failure in this block, including the dialog, is reported as an exception saying
            // the data already exists.
            try
            {
                foreach (CSData.CoordsGroupRow drGroup in dsCSData.CoordsGroup)
                {
                    // Groups are renamed by type first, so a GL or FL group is found below by its
                    // standard name even if it was stored under another name.
                    if (drGroup.Type == (int)CoordsGrpType.FL) drGroup.GroupName = "Finished Reduced Levels (FRL)";
                    else if (drGroup.Type == (int)CoordsGrpType.GL) drGroup.GroupName = "Original Ground Levels (OGL)";
                }
                drGroups = dsCSData.CoordsGroup.Select("GroupName='" + LineDescription + "'");
                // Existing coordinates of this line type decide whether to ask. A group without
                // coordinates is reused silently, and one with coordinates needs a Yes to be
                // replaced.
                cRow = dsCSData.Coords.Select("Type='" + LineType + "'");
                if (drGroups.Length > 0)
                {
                    if (cRow.Length == 0)
                    {
                        drCoordsGroup = (CSData.CoordsGroupRow)drGroups[0];
                        Addnew = false;
                    }
                    else if (MessageBox.Show(LineDescription + " data already exists. Do you want to replace?", AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        drCoordsGroup = (CSData.CoordsGroupRow)drGroups[0];
                        Addnew = false;
                    }
                    else { return; }
                }
                else
                {
                    // When no group has this name, a new one is added with the passed type and
                    // description.
                    drCoordsGroup = dsCSData.CoordsGroup.AddCoordsGroupRow(LineDescription, LineType);
                }

            }
            catch { throw new Exception(LineDescription + " data already exists."); }

            // cLine counts the file's lines from 1 for the error report.
            long cLine = 0;


            CSData.TopDefinitionRow drTop = null;
            CSData.SlopeDefinitionRow drSlope = null;
            CSData.DrainDefinitionRow drDrain = null;
            try
            {
                drTop = (CSData.TopDefinitionRow)(dsCSData.TopDefinition.Rows.Count == 0 ? null : dsCSData.TopDefinition.Rows[0]);
                drSlope = (CSData.SlopeDefinitionRow)(dsCSData.SlopeDefinition.Rows.Count == 0 ? null : dsCSData.SlopeDefinition.Rows[0]);
                drDrain = (CSData.DrainDefinitionRow)(dsCSData.DrainDefinition.Rows.Count == 0 ? null : dsCSData.DrainDefinition.Rows[0]);
            }
            catch { }
            string s = "";

            try
            {
                sr = new StreamReader(Path);
                while ((line = sr.ReadLine()) != null)
                {
                    cLine++;

                    lineText = line.Split(new char[] { ',' });
                    // Each line is parsed in its own try, so a bad line is recorded and the import
                    // goes on with the next one.
                    try
                    {
                        drChinageRow = dsCSData.Chinage.FindByChainage(Convert.ToDouble(lineText[0]));

                        if (drChinageRow == null)
                            drChinageRow = dsCSData.Chinage.AddChinageRow(Convert.ToDouble(lineText[0]), 0,
                                0, drTop, drSlope, drDrain, 0, 0, 0, 0, 0, 0, 1, 1);
                        // A line with exactly five fields also carries CLE and CLN in fields 3 and
                        // 4.
                        if (lineText.Length == 5)
                        {
                            drChinageRow.CLE = Convert.ToDouble(lineText[3]);
                            drChinageRow.CLN = Convert.ToDouble(lineText[4]);
                        }
                        if (Addnew)
                        {
                            dsCSData.Coords.AddCoordsRow(drChinageRow, Convert.ToDouble(lineText[1]),
                                Convert.ToDouble(lineText[2]), drCoordsGroup);
                        }
                        else
                        {
                            try
                            {
                                // Replace mode matches on chainage, type and offset. Each existing
                                // point of a chainage is updated in place, and a new offset is
                                // added as a new row.
                                DataRow[] drPR = dsCSData.Coords.Select("Ch_ID='" + drChinageRow.Chainage +
                                    "' and Type='" + LineType + "' and Offset=" + Convert.ToDouble(lineText[1]));
                                if (drPR.Length > 0)
                                {
                                    drPR[0]["offset"] = Convert.ToDouble(lineText[1]).ToString();
                                    drPR[0]["RL"] = Convert.ToDouble(lineText[2]).ToString();
                                }
                                else
                                {
                                    dsCSData.Coords.AddCoordsRow(drChinageRow, Convert.ToDouble(lineText[1]),
                                                            Convert.ToDouble(lineText[2]), drCoordsGroup);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The error is rethrown to the per-line catch, which records the
                                // line number.
                                throw ex;
                            }
                        }
                    }
                    catch
                    {
                        if (cLine > 1) s += cLine + ", ";
                    }
                }
                // Once all lines are read, the GL group decides whether centre points are filled
                // in. This happens whichever line type was imported.
                drCoordsGroup = dsCSData.CoordsGroup.FindByType((int)CoordsGrpType.GL);
                if (drCoordsGroup != null)
                {
                    DataRow[] drCS;
                    foreach (CSData.ChinageRow drCh in dsCSData.Chinage.Rows)
                    {
                        // Only chainages with no type-1 point at offset 0 get a new one.
                        drCS = dsCSData.Coords.Select("CH_ID='" + drCh.Chainage + "' and Type=1 and Offset=0");
                        if (drCS.Length == 0)
                        {
                            double[] pt1, pt2 = new double[3] { 0, 0, 0 };
                            pt1 = new double[3] { 0, 0, 0 };
                            // pt1 is the nearest point right of the centre line (smallest positive
                            // offset) and pt2 the nearest point left of it (largest negative
                            // offset). The && skips the left search when there is no right point.
                            drCS = dsCSData.Coords.Select("CH_ID='" + drCh.Chainage + "' and Type=1 and Offset>0", "Offset asc");
                            if (drCS.Length > 0)
                            {
                                pt1[0] = Convert.ToDouble(drCS[0]["Offset"]);
                                pt1[1] = Convert.ToDouble(drCS[0]["RL"]);
                            }
                            if (drCS.Length > 0 && (drCS = dsCSData.Coords.Select("CH_ID='" + drCh.Chainage + "' and Type=1 and Offset<0", "Offset desc")).Length > 0)
                            {
                                pt2[0] = Convert.ToDouble(drCS[0]["Offset"]);
                                pt2[1] = Convert.ToDouble(drCS[0]["RL"]);
                                // The second line is vertical at offset 0, from 1 below to 1 above
                                // the left level, so it has a length on flat ground too.
                                // Intersecting it with the line through the two nearest points
                                // gives the level at the centre line. For example, points (-2, 10)
                                // and (2, 12) give (0, 11).
                                double[] ipt = TerrainLib.MathFunctions.GetIntersectPointTwoLines2D(pt2, pt1, new double[3] { 0, pt2[1] - 1, 0 }, new double[3] { 0, pt2[1] + 1, 0 }, true);
                                // The intersection is added to the GL group. A chainage with
                                // points on only one side gets no centre point.
                                dsCSData.Coords.AddCoordsRow(drCh, ipt[0], ipt[1], drCoordsGroup);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An error outside the per-line handling ends the import and goes to the caller
                // after the reader is closed.
                throw ex;
            }
            finally
            {
                if (sr != null) sr.Close();
            }
            cLine = 0;
            // The report appears only when the import finished. Substring drops the trailing ", ",
            // so "4, 9, " shows as "4, 9".
            if (s.Length > 0)
                MessageBox.Show("Some rows are having INVALID/BLANK data. Those rows are " + s.Substring(0, s.Length - 2));
        }
    }
}

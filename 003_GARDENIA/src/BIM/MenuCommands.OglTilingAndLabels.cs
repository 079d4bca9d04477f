/*
 * Adds AutoCAD commands for road cross-section work that read survey data, place per-station
 * geometry and write quantities. PrepareOGL turns a CSV of surveyed points into a sorted,
 * offset-annotated CSV and draws one 3D polyline and label per station. TileCossSections moves
 * everything on each station layer into a grid of columns, and UnTileCossSections shifts each
 * station layer using a CP point found through XData. DataLabelsCutFIllAreas sums the left and
 * right cut and fill areas stored in XData and writes them as text on each station layer. Every
 * numbered selection set is deleted and re-added by name before use, and caught errors are
 * appended to ErrorLogPath.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using AutoCAD;
using System.Linq;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {

        #region Systems

        /// <summary>
        /// Each CSV row is read as easting, northing, elevation, side and station in columns 0 to
        /// 4. The file is read twice: the first pass collects one centre point per station, and the
        /// second pass measures every row against that centre. A station with no row whose side
        /// starts with "C" makes the dictionary lookup in the second pass throw, which ends the
        /// command through the catch below.
        /// </summary>
        [CommandMethod("PrepareOGL")]
        public void PrepareOGL()
        {
            // Set only in the catch, so it selects which closing message box appears.
            bool ErrorB = false;

            try
            {

                System.Windows.Forms.OpenFileDialog openFileDialog1;
                Dictionary<string, double[]> M5;
                openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
                openFileDialog1.Filter = "Comma Separated (*.CSV)|*.CSV";
                M5 = new Dictionary<string, double[]>();

                double[] P5, P3;
                string FilePath, line;
                string[] S;

                FilePath = openFileDialog1.FileName;

                if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FilePath = openFileDialog1.FileName;

                    using (StreamReader SR = new StreamReader(FilePath))
                        while ((line = SR.ReadLine()) != null)
                        {
                            S = line.Split(new char[] { ',' });
                            // Only centre rows are kept in this pass. An empty side field makes
                            // Substring throw, and a short row makes S[3] or S[4] throw.
                            if (S[3].Substring(0, 1).ToUpper() == "C")
                            {
                                P5 = new double[] { Convert.ToDouble(S[0]), Convert.ToDouble(S[1]), Convert.ToDouble(S[2]) };
                                // When a station has several centre rows, the first one read is
                                // kept and later ones are ignored.
                                if (!M5.ContainsKey(S[4].Trim()))
                                {
                                    M5.Add(S[4].Trim(), P5);
                                }
                            }
                        }

                    // The output name drops the last four characters and adds a suffix, so
                    // "road.csv" becomes "road_Formated.csv". Opening with append false empties
                    // any earlier output before the header is written, and the writer at the sort
                    // step then appends to it.
                    using (StreamWriter SWC = new StreamWriter(FilePath.Substring(0, FilePath.Length - 4) + "_Formated.csv", false))
                        SWC.WriteLine("STATION , SIDE, OFFSET, EASTING, NORTHING, ELAVATION, REMARKS");

                    DataTable DT = new DataTable();
                    DT.Columns.Add(new DataColumn("Chainage", typeof(double)));
                    DT.Columns.Add(new DataColumn("STATION", typeof(string)));
                    DT.Columns.Add(new DataColumn("SIDE", typeof(string)));
                    DT.Columns.Add(new DataColumn("iSIDE", typeof(int)));
                    DT.Columns.Add(new DataColumn("OFFSET", typeof(double)));
                    DT.Columns.Add(new DataColumn("EASTING", typeof(double)));
                    DT.Columns.Add(new DataColumn("NORTHING", typeof(double)));
                    DT.Columns.Add(new DataColumn("ELAVATION", typeof(double)));

                    using (StreamReader SR = new StreamReader(FilePath))
                        while ((line = SR.ReadLine()) != null)
                        {
                            DataRow newRow = DT.NewRow();

                            S = line.Split(new char[] { ',' });

                            // The station text becomes a sortable number by turning "+" into a
                            // decimal point, so "12+345" becomes 12.345 and "0+500" becomes 0.5.
                            newRow["Chainage"] = Convert.ToDouble(S[4].Trim().Replace("+", ".").Replace(",", ""));
                            newRow["STATION"] = S[4].Trim();
                            newRow["SIDE"] = S[3].Trim();
                            // Side codes map to -1 for L, 0 for C and 1 for anything else, so an
                            // ascending sort places left points, then the centre, then right
                            // points.
                            newRow["iSIDE"] = S[3].Substring(0, 1).ToUpper() == "C" ? 0 : S[3].Substring(0, 1).ToUpper() == "L" ? -1 : 1;
                            P3 = new double[] { Convert.ToDouble(S[0]), Convert.ToDouble(S[1]), Convert.ToDouble(S[2]) };
                            double[] reference;
                            reference = new double[] { };
                            reference = M5[S[4].Trim()];
                            double Dist;
                            // Dist is the horizontal distance from the station's centre point.
                            // Left points get a negative offset, so a left point 5 units from the
                            // centre has OFFSET -5.
                            Dist = TerrainLib.MathFunctions.GetDistTwoPts2D(reference, P3);
                            if ((int)newRow["iSIDE"] == -1) newRow["OFFSET"] = Dist * -1; else newRow["OFFSET"] = Dist;

                            newRow["EASTING"] = Convert.ToDouble(S[0].Trim());
                            newRow["NORTHING"] = Convert.ToDouble(S[1].Trim());
                            newRow["ELAVATION"] = Convert.ToDouble(S[2].Trim());

                            DT.Rows.Add(newRow);
                        }

                    // Sort and Write to File
                    DataView DV = DT.DefaultView;
                    // The sort is by chainage, then side, then offset. Left offsets are negative,
                    // so a left point at -10 comes before one at -2, and each station runs from
                    // its far left point, through the centre, to its far right point.
                    DV.Sort = "Chainage ASc,iSIDE asc,OFFSET asc";

                    var pts = new List<double>();

                    using (StreamWriter SWC = new StreamWriter(FilePath.Substring(0, FilePath.Length - 4) + "_Formated.csv", true))
                    {
                        // Holds the station of the previous row, and stays empty until the first
                        // row has been read.
                        var nxtStation = "";
                        foreach (DataRowView drv in DV)
                        {
                            // A polyline is drawn only when the station changes, so it is drawn
                            // with the points gathered for the previous station. The last
                            // station's points are drawn after the loop.
                            if (drv["STATION"].ToString() != nxtStation && nxtStation != "")
                            {
                                // Both the polyline and its station label use the points gathered
                                // so far. The label sits at the first, leftmost vertex with a
                                // height of 0.5.
                                ThisDrawing.ModelSpace.Add3DPoly(pts.ToArray());
                                ThisDrawing.ModelSpace.AddText(nxtStation, new[] { pts[0], pts[1], pts[2] }, 0.5);
                                pts = new List<double>();
                            }

                            // Writes six comma-separated values that match the first six header
                            // columns.
                            SWC.WriteLine(drv["STATION"].ToString() + "," + drv["SIDE"].ToString() + "," + drv["OFFSET"].ToString() + "," + drv["EASTING"].ToString() + "," + drv["NORTHING"].ToString() + "," + drv["ELAVATION"], "");

                            // pts is a flat x, y, z sequence, which is the coordinate layout
                            // Add3DPoly takes.
                            pts.Add((double)drv["EASTING"]);
                            pts.Add((double)drv["NORTHING"]);
                            pts.Add((double)drv["ELAVATION"]);



                            nxtStation = drv["STATION"].ToString();


                        }
                        // Draws the final station. The count check also skips drawing when the
                        // file had no rows.
                        if (pts.Count > 0)
                        {
                            ThisDrawing.ModelSpace.Add3DPoly(pts.ToArray());
                            ThisDrawing.ModelSpace.AddText(nxtStation, new[] { pts[0], pts[1], pts[2] }, 0.5);
                        }
                    }

                }
            }
            catch (System.Exception Ex)
            {
                ErrorB = true;
                // The log entry holds the date, a "Layer: " caption with no layer name, the
                // exception text, its target method and its source.
                using (StreamWriter SW = new StreamWriter(ErrorLogPath, true))
                {
                    SW.WriteLine(DateTime.Now.ToLongDateString());
                    SW.WriteLine("Layer: ");
                    SW.WriteLine(Ex.ToString());
                    SW.WriteLine(Ex.TargetSite);
                    SW.WriteLine(Ex.Source);
                }
            }

            if (ErrorB) System.Windows.Forms.MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else System.Windows.Forms.MessageBox.Show("Done!");

        }

        /// <summary>
        /// For each station returned by LayerFirstOnRestOff, every entity on that station's layer
        /// is moved by the vector from P2 to CP. P2 takes X and Y from the first vertex of the
        /// layer's CrustTopL polyline and Z from CP.
        /// </summary>
        [CommandMethod("UnTileCossSections")]
        public void UnTileCossSections()
        {
            string strLayer = "";
            List<double> Stations = LayerFirstOnRestOff(ref strLayer);
            AutoCAD.AcadSelectionSet SSCutFillL = null;
            AutoCAD.AcadSelectionSet SSBound = null;

            double[] P2 = new double[3];
            double[] CG = new double[3];
            double[] CP = new double[3];

            double[] LTC;
            short[] FT; object[] FV;
            foreach (double Station in Stations)
            {
                double SelectLayer = (double)Station;
                // Layer names are stations with three decimals, so 12.5 becomes "12.500". The
                // other commands in this file use the same format.
                strLayer = SelectLayer.ToString("#0.000");

                // If the layer has no CP point, CP comes back null and indexing CP[2] throws. This
                // method has no catch, so that exception ends the command.
                GetXData_CP_CG(strLayer, out CP, out CG);

                SSCutFillL = FilterXDataEntities("AECCUTFILL", "CrustTopL", strLayer);
                // Item(0) throws when no CrustTopL polyline is found. Only the first vertex of
                // that polyline is used.
                LTC = (double[])((AutoCAD.AcadLWPolyline)((AutoCAD.IAcadSelectionSet)(SSCutFillL)).Item(0)).Coordinates;
                P2[0] = LTC[0]; P2[1] = LTC[1]; P2[2] = CP[2];
                // DXF group code 8 filters by layer name, so this selection takes every entity on
                // the station layer.
                FT = new short[] { 8 };
                FV = new object[] { strLayer };
                // Deleting any existing "SSL" set before adding it again lets the same name be
                // reused on each pass. The empty catch covers the first pass, when no such set
                // exists yet.
                try
                {
                    ((AutoCAD.IAcadSelectionSet)(((AutoCAD.IAcadSelectionSets)(ThisDrawing.SelectionSets)).Item("SSL"))).Delete();
                }
                catch {
                }
                SSBound = ((AutoCAD.IAcadSelectionSets)(ThisDrawing.SelectionSets)).Add("SSL");
                SSBound.Select(AutoCAD.AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, FT, FV);

                foreach (AutoCAD.AcadEntity tmpEnt in SSBound)
                {
                    tmpEnt.Move(P2, CP);
                }
            }
        }


        /// <summary>
        /// Grid cells are sized from the line and polyline extents of a chosen block's definition,
        /// measured from the block's origin. Stations are then placed down each column in ascending
        /// order. With a block 20 wide and 10 tall, the default gaps are 40 and Math.Round(2.5) =
        /// 2, because Math.Round rounds halves to the even number.
        /// </summary>
        [CommandMethod("TileCossSections")]
        public void TileCossSections()
        {
            bool ErrorB = false;
            try
            {
                int NumArrCols;
                double[] UpperLeftPoint;

                // Convert.ToInt32 throws on a cancelled or non-numeric entry, which ends up in the
                // catch.
                NumArrCols = System.Convert.ToInt32(Microsoft.VisualBasic.Interaction.InputBox("Enter number of COLUMNS", "", "10"));
                UpperLeftPoint = PointfromEditor("Select UPPER LEFT Starting Point on blank editor  !");

                object O3;
                AutoCAD.AcadBlockReference BRef;
                O3 = "Choose Block Ref Object to ARRAY !";
                BRef = (AutoCAD.AcadBlockReference)GetValidatedEditorInput_GetEntity_AcadBlockRef(O3);

                // Leaving here skips the closing message box.
                if ((BRef == null)) return;

                string BrefName;
                double[] MinP, MaxP, MIP;
                BrefName = BRef.Name;

                // MinP starts at the largest double and MaxP at the smallest, so the first line or
                // polyline found sets both. Only X and Y are tracked.
                MinP = new double[] { Double.MaxValue, Double.MaxValue, 0 };
                MaxP = new double[] { Double.MinValue, Double.MinValue, 0 };

                MIP = (double[])((AutoCAD.AcadBlock)(ThisDrawing.Blocks.Item(BrefName))).Origin;
                foreach (AutoCAD.AcadEntity tmpEnt in ((AutoCAD.AcadBlock)(ThisDrawing.Blocks.Item(BrefName))))
                {
                    object O1, O2;
                    if ((tmpEnt.ObjectName == "AcDbPolyline") | (tmpEnt.ObjectName == "AcDbLine"))
                    {
                        tmpEnt.GetBoundingBox(out O1, out O2);
                        // Each bounding-box corner is shifted by the block origin, so deltaX and
                        // deltaY describe the block's own size, not where it is placed.
                        if (MinP[0] > ((double[])O1)[0] - MIP[0]) MinP[0] = ((double[])O1)[0] - MIP[0];
                        if (MinP[1] > ((double[])O1)[1] - MIP[1]) MinP[1] = ((double[])O1)[1] - MIP[1];
                        if (MaxP[0] < ((double[])O2)[0] - MIP[0]) MaxP[0] = ((double[])O2)[0] - MIP[0];
                        if (MaxP[1] < ((double[])O2)[1] - MIP[1]) MaxP[1] = ((double[])O2)[1] - MIP[1];
                    }
                }

                AutoCAD.AcadEntity Ent = (AutoCAD.AcadEntity)BRef;
                double[] MinP1, MaxPP;
                MinP1 = new double[3]; MaxPP = new double[3];
                GetBoundingBox_AcadEntity(Ent, out MinP1, out MaxPP);
                double[] InsAt = new double[] { (MinP1[0] + MaxPP[0]) / 2, (MinP1[1] + MaxPP[1]) / 2, 0 };

                double deltaX, deltaY, GapX, GapY;
                deltaX = MaxP[0] - MinP[0];
                deltaY = MaxP[1] - MinP[1];
                GapX = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter Gap X", "", (2 * deltaX).ToString()));
                GapY = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter Gap Y", "", (Math.Round(deltaY / 4, 0)).ToString()));

                List<double> SSortedList;
                int rowsPerCol, cols, rows;

                SSortedList = StationLayersSortedList();
                // Stations are placed down a column until rowsPerCol is reached. For example, 23
                // stations with 10 columns gives ceil(2.3) = 3 rows per column, which fills 8
                // columns.
                rowsPerCol = (int)Math.Ceiling(Convert.ToDouble(SSortedList.Count) / Convert.ToDouble(NumArrCols));
                cols = 0; rows = 0;

                double y_adjust = 0;
                // y_adjust is worked out once from the first station and then used for every
                // station. An empty station list makes SSortedList[0] throw.
                AbsoluteYDeltaForGRID(UpperLeftPoint, out y_adjust, SSortedList[0].ToString("#0.000"));

                foreach (double Station in SSortedList)
                {
                    double SelectLayer = (double)Station;
                    string strLayer = SelectLayer.ToString("#0.000");

                    ((AutoCAD.AcadLayer)(ThisDrawing.Layers.Item(strLayer))).LayerOn = true;

                    AutoCAD.AcadSelectionSet SS = null;
                    // Group code 0 filters by entity type, so this set holds only point entities
                    // on the station layer.
                    short[] FT = new short[] { 0, 8 };
                    object[] FV = new object[] { "Point", strLayer };
                    try { ((AutoCAD.IAcadSelectionSet)ThisDrawing.SelectionSets.Item("Points")).Delete(); }
                    catch {
                    }
                    SS = ThisDrawing.SelectionSets.Add("Points");
                    SS.Select(AutoCAD.AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, FT, FV);

                    // A station with no points is skipped and does not advance the grid position.
                    if (SS.Count == 0) continue;

                    double[] gridCP = null;
                    // Looks for the point whose second AECCUTFILL XData value is "gridCP". That
                    // point's coordinates become the base point for moving the whole layer.
                    foreach (AutoCAD.AcadPoint CGPt1 in SS)
                    {
                        object datao;
                        object appnames;
                        CGPt1.GetXData("AECCUTFILL", out datao, out appnames);
                        object[] xdatavals = (object[])appnames;

                        if (!(xdatavals == null))
                        {
                            if (xdatavals[1].ToString() == "gridCP")
                            {
                                gridCP = (double[])CGPt1.Coordinates;
                                break;
                            }
                        }
                    }

                    // gridCP stays null when no matching point exists, and this line then throws,
                    // which stops the remaining stations. Its Y is reduced by the upper-left Y
                    // plus y_adjust before it is used as the move's base point.
                    gridCP[1] = gridCP[1] - (UpperLeftPoint[1] + y_adjust);


                    double[] insertAT;
                    // The cell origin steps right by deltaX + GapX for each column and down by
                    // deltaY + GapY for each row. With deltaX 20 and GapX 40, column 2 starts 120
                    // units right of the picked point.
                    insertAT = new double[] { UpperLeftPoint[0] + (cols * (deltaX + GapX)), UpperLeftPoint[1] - (rows * (deltaY + GapY)), 0 };

                    AutoCAD.AcadSelectionSet SS1 = null;
                    short[] FT1 = new short[] { 0, 8 };
                    // The "*" type matches every entity on the station layer, including the points
                    // and any labels placed there.
                    object[] FV1 = new object[] { "*", strLayer };
                    try { ((AutoCAD.IAcadSelectionSet)ThisDrawing.SelectionSets.Item("ALL")).Delete(); }
                    catch {}
                    SS1 = ThisDrawing.SelectionSets.Add("ALL");
                    SS1.Select(AutoCAD.AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, FT1, FV1);

                    double[] InsertPoint = gridCP;
                    foreach (AutoCAD.AcadEntity Ent1 in SS1)
                        Ent1.Move(InsertPoint, insertAT);

                    // The row counter wraps to zero when a column is full, and the next station
                    // starts at the top of the next column.
                    rows = rows + 1;
                    if (rows == rowsPerCol)
                    {
                        cols = cols + 1;
                        rows = 0;
                    }
                }

            }
            catch (System.Exception Ex)
            {
                ErrorB = true;
                using (StreamWriter SW = new StreamWriter(ErrorLogPath, true))
                {
                    SW.WriteLine(DateTime.Now.ToLongDateString());
                    SW.WriteLine("Layer: ");
                    SW.WriteLine(Ex.ToString());
                    SW.WriteLine(Ex.StackTrace);
                }
            }

            if (ErrorB) System.Windows.Forms.MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else System.Windows.Forms.MessageBox.Show("Done!");
        }


        /// <summary>
        /// Station numbers come from the layer names of entities tagged "CL" in AECCUTFILL XData.
        /// Layer "0" is skipped, and names that are not numbers are dropped by the empty catch. The
        /// list is not deduplicated, and it is sorted numerically, so 9.0 comes before 10.0.
        /// </summary>
        public List<double> StationLayersSortedList()
        {
            List<double> SortedList;
            SortedList = new List<double>();

            AutoCAD.AcadSelectionSet SSCL = FilterXDataEntities("AECCUTFILL", "CL");
            foreach (AutoCAD.AcadEntity tEnt in SSCL)
                try
                {
                    if (tEnt.Layer != "0") SortedList.Add(System.Convert.ToDouble(tEnt.Layer));
                }
                catch {
                }

            SortedList.Sort();
            return SortedList;
        }

        /// <summary>
        /// Lets the user choose a subset of the stations found. Cancelling throws, so callers
        /// without their own catch stop at that point.
        /// </summary>
        public List<double> StationLayersCustomSortedList()
        {
            List<double> SortedList = StationLayersSortedList();
            CustomLayers frmCustomLayers = new CustomLayers(SortedList);
            if (frmCustomLayers.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SortedList = frmCustomLayers.SelectedLayers;
                SortedList.Sort();
            }
            else {
                throw new System.Exception("Operation aborted! Cancelled by User");
            }
            return SortedList;
        }


        /// <summary>
        /// For each station, the label's Y is the grid centre level of that station minus the
        /// offset worked out from a picked point. The label's X comes straight from the picked
        /// point, so each station gets its labels at the same spot in its own cell.
        /// </summary>
        [CommandMethod("DataLabelsCutFIllAreas")]
        public void DataLabelsCutFIllAreas()
        {
            bool ErrorB = false;
            string strLayer = "";
            try
            {
                List<double> LayerList = LayerFirstOnRestOff(ref strLayer);
                double YA = 0;
                double YF = 0;
                double[] InsertCutLabelPoint = PointfromEditor("Pick Point for Cut Area Label ");
                double[] InsertFillLabelPoint = PointfromEditor("Pick Point for Fill Area Label ");
                AbsoluteYDeltaForGRID(InsertCutLabelPoint, out YA, strLayer);
                AbsoluteYDeltaForGRID(InsertFillLabelPoint, out YF, strLayer);

                string textStyle2 = acTextStyles();
                if (textStyle2 == null) return;
                double ht = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Text Height", "Station Text Height", "1.00"));
                bool lyrOn = false;

                foreach (double Station in LayerList)
                {
                    double Sta = (double)Station;
                    // The layer's visibility is saved and then forced on while labelling. The
                    // saved state is put back at the end of each pass, but an exception partway
                    // through leaves the layer on.
                    lyrOn = ThisDrawing.Layers.Item(Sta.ToString("#0.000")).LayerOn;
                    ThisDrawing.Layers.Item(Sta.ToString("#0.000")).LayerOn = true;
                    double gridcenterlevel = GridCenterPointLevel(System.Convert.ToDouble(Sta));
                    double[] insertAtCutLabel = { InsertCutLabelPoint[0], gridcenterlevel - YA, 0 };
                    double[] insertAtFillLabel = { InsertFillLabelPoint[0], gridcenterlevel - YF, 0 };

                    strLayer = Sta.ToString("#0.000");

                    double LC = 0, LF = 0, RC = 0, RF = 0;

                    AutoCAD.AcadSelectionSet SSBound;
                    // Item(0) throws if the station has no OGLL entity, and the catch then ends
                    // the remaining stations.
                    SSBound = FilterXDataEntities("AECCUTFILL", "OGLL", strLayer);
                    AutoCAD.AcadEntity tmpEnt;
                    tmpEnt = SSBound.Item(0);

                    object datao, appnames;
                    tmpEnt.GetXData("AECCUTFILL", out datao, out appnames);
                    object[] xdatavals = (object[])appnames;

                    // XData is scanned as name and value pairs. When a name matches, the next item
                    // is read as its value and skipped over. The bound Length-2 keeps i+1 in
                    // range. For example, the sequence LeftCutArea, 12.5, LeftFillArea, 3 gives LC
                    // 12.5 and LF 3, and any missing name leaves its value at 0.
                    for (int i = 0; i <= xdatavals.Length - 2; i++)
                    {
                        if (xdatavals[i].ToString() == "LeftCutArea")
                        {
                            LC = System.Convert.ToDouble(xdatavals[i + 1]);
                            i = i + 1;
                        }
                        else if (xdatavals[i].ToString() == "LeftFillArea")
                        {
                            LF = System.Convert.ToDouble(xdatavals[i + 1]);
                            i = i + 1;
                        }
                    }

                    SSBound = FilterXDataEntities("AECCUTFILL", "OGLR", strLayer);
                    tmpEnt = SSBound.Item(0);

                    tmpEnt.GetXData("AECCUTFILL", out datao, out appnames);
                    xdatavals = (object[])appnames;

                    for (int i = 0; i <= xdatavals.Length - 2; i++)
                    {
                        if (xdatavals[i].ToString() == "RightCutArea")
                        {
                            RC = System.Convert.ToDouble(xdatavals[i + 1]);
                            i = i + 1;
                        }
                        else if (xdatavals[i].ToString() == "RightFillArea")
                        {
                            RF = System.Convert.ToDouble(xdatavals[i + 1]);
                            i = i + 1;
                        }
                    }

                    // The label shows the total of both sides to three decimals, so LC 12.5 plus
                    // RC 4.25 prints "16.750". The text goes on the station layer, so the
                    // layer-wide selection in TileCossSections picks it up.
                    AutoCAD.AcadText text = ThisDrawing.ModelSpace.AddText((LC + RC).ToString("#0.000"), insertAtCutLabel, ht);
                    text.HorizontalAlignment = AutoCAD.AcHorizontalAlignment.acHorizontalAlignFit;
                    text.TextAlignmentPoint = insertAtCutLabel;
                    text.Alignment = AutoCAD.AcAlignment.acAlignmentMiddleLeft;
                    text.Layer = strLayer;
                    text.StyleName = textStyle2;

                    text = ThisDrawing.ModelSpace.AddText((LF + RF).ToString("#0.000"), insertAtFillLabel, ht);
                    text.HorizontalAlignment = AutoCAD.AcHorizontalAlignment.acHorizontalAlignFit;
                    text.TextAlignmentPoint = insertAtFillLabel;
                    text.Alignment = AutoCAD.AcAlignment.acAlignmentMiddleLeft;
                    text.Layer = strLayer;
                    text.StyleName = textStyle2;

                    ThisDrawing.Layers.Item(Sta.ToString("#0.000")).LayerOn = lyrOn;
                }
            }
            catch (System.Exception Ex)
            {
                ErrorB = true;
                using (StreamWriter SW = new StreamWriter(ErrorLogPath, true))
                {
                    SW.WriteLine(DateTime.Now.ToLongDateString());
                    SW.WriteLine("Layer: ");
                    SW.WriteLine(Ex.ToString());
                }
            }

            if (ErrorB) System.Windows.Forms.MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else System.Windows.Forms.MessageBox.Show("Done!");
        }


        /// <summary>
        /// Selects point entities on the given layer and reads each one with GetXDataGARDENIA. The
        /// coordinate of the last point typed "CP" goes to cp, and the last typed "CG" goes to cg.
        /// Either one stays null when no point of that type exists. Errors are logged and shown
        /// here rather than passed on to the caller.
        /// </summary>
        public void GetXData_CP_CG(string layer, out double[] cp, out double[] cg)
        {
            cp = null;
            cg = null;
            bool ErrorB = false;

            try
            {
                string type;
                double rAngle;
                double[] dir;
                AutoCAD.AcadSelectionSet ss;

                type = "";
                rAngle = 0;
                dir = new double[3];
                ss = null;

                short[] ft = new short[] { 8, 0 };
                object[] fv = new object[] { layer, "Point" };

                try
                {
                    ((AutoCAD.IAcadSelectionSet)ThisDrawing.SelectionSets.Item("SSP")).Delete();
                }
                catch
                {
                }

                ss = ThisDrawing.SelectionSets.Add("SSP");
                // The view is zoomed to the drawing's extents before the selection is made.
                ThisDrawing.Application.ZoomAll();

                ss.Select(AutoCAD.AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, ft, fv);

                foreach (AutoCAD.AcadEntity Ent in ss)
                {
                    GetXDataGARDENIA(Ent, out type, out rAngle, out dir);

                    if (type == "CP")
                    {
                        cp = dir;
                    }
                    else
                    {
                        if (type == "CG")
                        {
                            cg = dir;
                        }
                    }
                }
            }
            catch (System.Exception Ex)
            {
                ErrorB = true;
                using (StreamWriter SW = new StreamWriter(ErrorLogPath, true))
                {
                    SW.WriteLine(DateTime.Now.ToLongDateString());
                    SW.WriteLine("Layer: ");
                    SW.WriteLine(Ex.ToString());
                }
            }

            if (ErrorB) System.Windows.Forms.MessageBox.Show("GetXData_CP_CG >> Done with errors! Check Log File at " + ErrorLogPath);
        }


        /// <summary>
        /// Runs the interactive path with IsAuto set to false.
        /// </summary>
        [CommandMethod("QtysAllToList")]
        public void QtysAllToList()
        {
            QtysAllToList(false);
        }

        /// <summary>
        /// The user first chooses the stations, then the work is passed to the two-argument
        /// overload. Cancelling the chooser throws before that overload runs.
        /// </summary>
        public void QtysAllToList(bool IsAuto)
        {
            List<double> SortedList = StationLayersCustomSortedList();
            QtysAllToList(IsAuto, SortedList);
        }


      
        #endregion


    }
}

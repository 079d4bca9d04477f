/*
 * Adds AutoCAD commands that process one cross-section per drawing layer, where each layer is
 * named after a level formatted as "#0.000". Each command gets its list of levels from
 * LayerFirstOnRestOff or LayerFirstOnRestOffCustom. For each level it uses FilterXDataEntities to
 * find polylines carrying "AECCUTFILL" XData such as SGTopL, SGTopR, CrustTopL or CrustTopR, and
 * reads their flat x,y coordinate arrays. SandDune and SGBottomLine draw new lightweight polylines
 * from those shapes, while SGDataToGRID and PavementLayersLevels write vertical level text into a
 * grid band below the section. Any exception ends the loop over levels, is appended to
 * ErrorLogPath, and the closing message box reports errors. The PreparePvementLayers methods keep
 * the PvmtLayersChild table in xmlDataSet in step with the pavement names found in XData.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using AutoCAD;
using System.Drawing;
using System.Xml.Serialization;
using TerrainLib;
using System.Linq;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        /// <summary>
        /// Of the six prompted values, only the width (dOff) and the subgrade thickness (dScThick)
        /// feed the geometry below. Input that is not numeric makes double.Parse throw before any
        /// level is processed, so the command ends with the error message.
        /// </summary>
        [CommandMethod("SandDune")]
        public void SandDune()
        {
            // Set only in the catch block; it picks which closing message is shown.
            bool err = false;
            try
            {
                double dOff = double.Parse(Interaction.InputBox("Enter Width from Slope!", "Width from Slope !", "2.0"));
                double dScThick = double.Parse(Interaction.InputBox("Enter SubGrade Thickness!", "SubGrade Thickness!", "0.33"));
                double dSndThick = double.Parse(Interaction.InputBox("Enter Sand LayerThickness!", "Sand LayerThickness!", "0.75"));
                double dSndNumberLayer = double.Parse(Interaction.InputBox("Enter Sand No Of Sand Layers!", "Sand No Of Sand Layers!", "3"));
                double dSndBLayerThick = double.Parse(Interaction.InputBox("Enter Borrow LayerThickness!", "Sand Borrow Thickness!", "0.25"));
                double dSlope = double.Parse(Interaction.InputBox("Enter Borrow Sand Fill Slope!", "Sand Fill Slope", "0.5"));
                string strFlag = string.Empty;
                // Returns the levels to process; strFlag is passed by ref but is overwritten with
                // each formatted level inside the loop.
                List<double> lyrs = LayerFirstOnRestOff(ref strFlag);
                AcadSelectionSet ss = null;
                AcadSelectionSet ss1 = null;
                foreach (double dLayr in lyrs)
                {
                    // The formatted level is both the XData value to match and the layer name for
                    // new entities, so 12.5 gives "12.500" and 0.5 gives "0.500".
                    strFlag = dLayr.ToString("#0.000");
                    ss = FilterXDataEntities("AECCUTFILL", "SGTopL", strFlag);
                    // Only the first matching entity is used, and it must be a lightweight
                    // polyline. Otherwise the cast throws and the catch ends processing of all
                    // remaining levels.
                    AutoCAD.AcadLWPolyline LeftPoly = (AutoCAD.AcadLWPolyline)ss.Item(0);
                    // LWPolyline coordinates are flat x,y pairs, so indices 0 to 3 are the first
                    // two vertices and the polyline needs at least two of them.
                    double[] LPoints = (double[])LeftPoly.Coordinates;
                    double[] LPointsStart = new double[3] { LPoints[0], LPoints[1], 0.0 };
                    double[] LPointsEnd = new double[3] { LPoints[2], LPoints[3], 0.0 };
                    // rotLeft is the direction of the first segment of the left subgrade top and
                    // is used both for the parallel offset line and for the width pull-back.
                    double rotLeft = MathFunctions.GetAngleinRadiansOfLine2D(LPointsStart, LPointsEnd);
                    ss1 = FilterXDataEntities("AECCUTFILL", "SGTopR", strFlag);
                    AutoCAD.AcadLWPolyline RightPoly = (AutoCAD.AcadLWPolyline)ss1.Item(0);
                    double[] RPoints = (double[])RightPoly.Coordinates;
                    double[] RPointsStart = new double[3] { RPoints[0], RPoints[1], 0.0 };
                    double[] RPointsEnd = new double[3] { RPoints[2], RPoints[3], 0.0 };
                    double LeftFillLevel = LPointsStart[1] - RPointsStart[1];
                    double rotRight = MathFunctions.GetAngleinRadiansOfLine2D(RPointsStart, RPointsEnd);
                    List<double> Bpt = new List<double>();
                    double[] sgLeftTop = LPoints;
                    // The first left segment is lowered by dScThick and extended 100 units along
                    // rotLeft, then intersected with the whole left polyline to find where the
                    // lowered line meets it again.
                    double[] sgLeftTop1 = new double[3] { LPointsStart[0], LPointsStart[1] - dScThick, 0.0 };
                    double[] sgLeftTop2 = new double[3] { LPointsStart[0] + 100.0 * Math.Cos(rotLeft), LPointsStart[1] - dScThick + 100.0 * Math.Sin(rotLeft), 0.0 };
                    double[] sgintLeft = MathFunctions.GetIntersection_PolylineAndLine(sgLeftTop, sgLeftTop1, sgLeftTop2, false);
                    double[] sgRightTop = RPoints;
                    // Example: left start y 105.2 and right start y 104.8 give LeftFillLevel 0.4,
                    // so the line starts at 104.8 + 0.4 - 0.33 = 104.87, the same as 105.2 - 0.33.
                    double[] sgRightTop1 = new double[3] { RPointsStart[0], RPointsStart[1] + LeftFillLevel - dScThick, 0.0 };
                    double[] sgRightTop2 = new double[3] { RPointsStart[0] + 100.0 * Math.Cos(rotRight), RPointsStart[1] + LeftFillLevel - dScThick + 100.0 * Math.Sin(rotRight), 0.0 };
                    double[] sgintRight = MathFunctions.GetIntersection_PolylineAndLine(sgRightTop, sgRightTop1, sgRightTop2, false);
                    // Moves the intersection back toward the segment start by dOff along rotLeft.
                    // With rotLeft 0 and dOff 2, x drops by 2 and y is unchanged.
                    sgintLeft[0] = sgintLeft[0] - dOff * Math.Cos(rotLeft);
                    sgintLeft[1] = sgintLeft[1] - dOff * Math.Sin(rotLeft);
                    // Vertex order of the new polyline: shifted left intersection, left start
                    // lowered by the thickness, shifted right intersection. The right start point
                    // itself is not added.
                    Bpt.Add(sgintLeft[0]);
                    Bpt.Add(sgintLeft[1]);
                    Bpt.Add(LPointsStart[0]);
                    Bpt.Add(LPointsStart[1] - dScThick);
                    sgintRight[0] = sgintRight[0] - dOff * Math.Cos(rotRight);
                    sgintRight[1] = sgintRight[1] - dOff * Math.Sin(rotRight);
                    Bpt.Add(sgintRight[0]);
                    Bpt.Add(sgintRight[1]);
                    ThisDrawing.ModelSpace.AddLightWeightPolyline(Bpt.ToArray()).Layer = strFlag;
                }
            }
            catch (System.Exception ex)
            {
                err = true;
                // The log entry holds the date, a "Layer: " label and the full exception text.
                using (StreamWriter sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: ");
                    sw.WriteLine(ex.ToString());
                }
            }

            if (err)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done!");
        }

        /// <summary>
        /// For each level, walks the CrustTopL polyline segment by segment and keeps its vertices
        /// up to the first segment that crosses the SGTopL polyline. The result is drawn as a new
        /// polyline on the level layer.
        /// </summary>
        [CommandMethod("SGBottomLine")]
        public void SGBottomLine()
        {
            bool err = false;
            try
            {
                double dScThick = double.Parse(Interaction.InputBox("Enter SubGrade Thickness!", "SubGrade Thickness!", "0.33"));
                string strFlag = string.Empty;
                List<double> lyrs = LayerFirstOnRestOff(ref strFlag);
                AcadSelectionSet ss = null;
                AcadSelectionSet ss1 = null;
                foreach (double dLayr in lyrs)
                {
                    strFlag = dLayr.ToString("#0.000");
                    ss = FilterXDataEntities("AECCUTFILL", "SGTopL", strFlag);
                    AutoCAD.AcadLWPolyline Poly = (AutoCAD.AcadLWPolyline)ss.Item(0);
                    double[] poly = (double[])Poly.Coordinates;

                    ss1 = FilterXDataEntities("AECCUTFILL", "CrustTopL", strFlag);
                    Poly = (AutoCAD.AcadLWPolyline)ss1.Item(0);
                    double[] poly1 = (double[])Poly.Coordinates;

                    List<double> Bpt = new List<double>();
                    bool flgInt = false;

                    // Stopping at Length - 2 keeps i + 3 in range. A 4-vertex polyline (8 values)
                    // gives i = 0, 2, 4, which are segments 0-1, 1-2 and 2-3.
                    for (int i = 0; i < poly1.Length - 2; i += 2)
                    {
                        double[] Start = new double[3] { poly1[i], poly1[i + 1], 0.0 };
                        double[] End = new double[3] { poly1[i + 2], poly1[i + 3], 0.0 };
                        double[] pt = MathFunctions.GetIntersection_PolylineAndLine(poly, Start, End, false);
                        // With vertices A,B,C,D where segment B-C is the first to cross, Bpt
                        // becomes A,B,C. If no segment crosses, Bpt becomes A,B,C and the last
                        // vertex D is left out.
                        if (pt != null)
                        {
                            flgInt = true;
                            Bpt.Add(poly1[i]);
                            Bpt.Add(poly1[i + 1]);
                            Bpt.Add(poly1[i + 2]);
                            Bpt.Add(poly1[i + 3]);
                            break;
                        }
                        Bpt.Add(poly1[i]);
                        Bpt.Add(poly1[i + 1]);
                    }

                    ThisDrawing.ModelSpace.AddLightWeightPolyline(Bpt.ToArray()).Layer = strFlag;
                }
            }
            catch (System.Exception ex)
            {
                err = true;
                using (StreamWriter sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: ");
                    sw.WriteLine(ex.ToString());
                }
            }

            if (err)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done!");
        }

        /// <summary>
        /// Writes the Y value of each SGTopL and SGTopR vertex as vertical text in a grid row. The
        /// text x is the vertex x, and the row height comes from the gridCP point on the level
        /// layer minus a height found once from a picked point.
        /// </summary>
        [CommandMethod("SGDataToGRID")]
        public void SGDataToGRID()
        {
            string strFlag = "";
            bool err = false;
            try
            {
                double[] sP = new double[3];
                double[] bP = new double[3];
                AcadSelectionSet ss = null;
                List<double> lyrs = LayerFirstOnRestOff(ref strFlag);
                AcadText dText = null;
                // Text height for all labels written by this command.
                double dTH = double.Parse(Interaction.InputBox("Enter text height maximum of less than 0.40", "AEC CutFill", "0.40"));
                double[] jdPtAlign = PointfromEditor("Pick Point on the line to place LEVEL TEXT");
                double HLCenter = 0.0;
                double GCPHeight = 0.0;
                // Uses the first level's layer as the active layer and as the reference for the
                // grid height. An empty level list throws here.
                strFlag = lyrs[0].ToString("#0.000");
                ThisDrawing.ActiveLayer = ThisDrawing.Layers.Item(strFlag);
                // GCPHeight is computed only once, from the first level and the picked point, and
                // is reused for every level in the loop.
                AbsoluteYDeltaForGRID(jdPtAlign, out GCPHeight, strFlag);
                foreach (double dLayr in lyrs)
                {
                    strFlag = dLayr.ToString("#0.000");
                    ss = FilterXDataEntities("AECCUTFILL", "SGTopL", strFlag);
                    double[] QtyPoints = (double[])((AcadLWPolyline)ss.Item(0)).Coordinates;
                    // Filter pairs: DXF code 8 (layer name) must equal the level layer, and code 0
                    // (entity type) must be "Point".
                    short[] typCode = new short[] { (short)DxfCode.LayerName, 0 };
                    object[] datVal = new object[] { strFlag, "Point" };
                    AcadPoint pL;
                    AcadPoint pR;
                    try
                    {
                        ThisDrawing.SelectionSets.Item("SSP").Delete();
                    }
                    catch { }

                    AcadSelectionSet Selectpoint = ThisDrawing.SelectionSets.Add("SSP");
                    Selectpoint.Select(AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, typCode, datVal);
                    foreach (AcadEntity item in Selectpoint)
                    {
                        string strFlg = "";
                        double dwgScaleFact = 0.0;
                        double[] jdSelectedPt;
                        // The XData flag sorts each point. "CP" and "CG" fill sP and bP, and
                        // "gridCP" supplies HLCenter through the scale-factor output.
                        GetXDataGARDENIA(item, out strFlg, out dwgScaleFact, out jdSelectedPt);
                        if (strFlg == "CP")
                        {
                            sP = jdSelectedPt;
                            pL = (AcadPoint)item;
                        }
                        else if (strFlg == "CG")
                        {
                            bP = jdSelectedPt;
                        }
                        else if (strFlg == "gridCP")
                        {
                            // HLCenter is declared outside the level loop, so a layer without a
                            // gridCP point keeps the previous level's value, or 0 on the first
                            // level.
                            HLCenter = dwgScaleFact;
                            pR = (AcadPoint)item;
                        }
                    }

                    for (int j = 0; j < QtyPoints.Length; j += 2)
                    {
                        // Example: HLCenter 250.0 and GCPHeight 12.0 put every label of this level
                        // at y 238.0. The text shows the vertex y to three decimals.
                        double[] curOffsetPt = new double[] { QtyPoints[j], HLCenter - GCPHeight, 0 };
                        dText = (AcadText)ThisDrawing.ModelSpace.AddText(QtyPoints[j + 1].ToString("#0.000"), curOffsetPt, dTH);
                        // Rotating 90 degrees about the insertion point makes the label read
                        // vertically above its x station.
                        dText.Rotate(curOffsetPt, Math.PI / 2);
                        dText.Layer = strFlag;
                    }

                    // Repeats the labelling for the right subgrade top, again using only the first
                    // match.
                    ss = FilterXDataEntities("AECCUTFILL", "SGTopR", strFlag);

                    QtyPoints = (double[])((AcadLWPolyline)ss.Item(0)).Coordinates;
                    for (int j = 0; j < QtyPoints.Length; j += 2)
                    {
                        double[] curOffsetPt = new double[] { QtyPoints[j], HLCenter - GCPHeight, 0 };
                        dText = (AcadText)ThisDrawing.ModelSpace.AddText(QtyPoints[j + 1].ToString("#0.000"), curOffsetPt, dTH);
                        dText.Rotate(curOffsetPt, Math.PI / 2);
                        dText.Layer = strFlag;
                    }
                }
            }
            catch (System.Exception ex)
            {
                err = true;
                using (StreamWriter sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: " + strFlag);
                    sw.WriteLine(ex.ToString());
                }
            }
            if (err)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done!");
        }

        /// <summary>
        /// The command entry runs interactively. The bool overload gets levels from
        /// LayerFirstOnRestOffCustom, and the list overload does the work.
        /// </summary>
        [CommandMethod("PavementLayersLevels")]
        public void PavementLayersLevels()
        {
            PavementLayersLevels(false);
        }
        public void PavementLayersLevels(bool IsAuto)
        {
            string strFlag = "";
            List<double> lyrs = LayerFirstOnRestOffCustom(ref strFlag);
            PavementLayersLevels(IsAuto, lyrs);
        }
        public void PavementLayersLevels(bool IsAuto, List<double> lyrs)
        {
            string strFlag = "";
            // In interactive mode the settings dialog must return OK; cancelling leaves the
            // drawing untouched.
            if (!IsAuto)
            {
                AutoDimensions objPopup = new AutoDimensions(6);
                if (objPopup.ShowDialog() == DialogResult.OK)
                    strFlag = "";
                else
                    return;
            }
            bool err = false;
            try
            {
                // Guarantees a settings row, because row 0 below supplies the node interval, text
                // height and text style.
                if (xmlDataSet.PvmtLayers.Rows.Count == 0)
                {
                    xmlDataSet.PvmtLayers.AddPvmtLayersRow(0.0, 0.5, 0, "Standard");
                }
                DimSettings.PvmtLayersRow drwExaggNLevelDtls = ((DimSettings.PvmtLayersRow)xmlDataSet.PvmtLayers.Rows[0]);
                double[] sP = new double[3];
                double[] bP = new double[3];
                AutoCAD.AcadSelectionSet ss = null;
                AcadText pvText = null;
                double dIntvl = drwExaggNLevelDtls.NodeInterval;
                double dTH = drwExaggNLevelDtls.TextHeight;
                string sty = drwExaggNLevelDtls.TextStyle;

                Dictionary<string, double> PavLayers = new Dictionary<string, double>();
                List<string> Skipped = new List<string>();
                string prevLyr = strFlag;
                strFlag = "";
                // Maps each required pavement name to its YOrd row offset, and "EMB" expands to
                // both SGTopL and SGTopR with the same offset. Dictionary.Add throws on a repeated
                // key, for example two required rows with the same name.
                foreach (DimSettings.PvmtLayersChildRow drwLayerNameDtls in xmlDataSet.PvmtLayersChild.Rows)
                {
                    if (drwLayerNameDtls.IsReqd)
                    {
                        if (drwLayerNameDtls.PvmtName != "EMB")
                        {
                            PavLayers.Add(drwLayerNameDtls.PvmtName, drwLayerNameDtls.YOrd);
                        }
                        else
                        {
                            PavLayers.Add("SGTopL", drwLayerNameDtls.YOrd);
                            PavLayers.Add("SGTopR", drwLayerNameDtls.YOrd);
                        }
                    }
                }
                double segNodeLevelTo = 0.0;
                foreach (double dLayr in lyrs)
                {
                    segNodeLevelTo = dLayr;
                    strFlag = dLayr.ToString("#0.000");
                    List<double> bLevels = new List<double>();
                    ss = FilterXDataEntities("AECCUTFILL", "CrustTopL", strFlag);
                    double[] jdLeftPts = (double[])((AcadLWPolyline)ss.Item(0)).Coordinates;
                    ss = FilterXDataEntities("AECCUTFILL", "CrustTopR", strFlag);
                    double[] jdRightPts = (double[])((AcadLWPolyline)ss.Item(0)).Coordinates;
                    // dDiffGL is the base height for this level. Each pavement layer's text row
                    // sits at dDiffGL + YOrd, so layers stack in separate rows.
                    double dDiffGL = GridCenterPointLevel(segNodeLevelTo);
                    foreach (KeyValuePair<string, double> pvmtEntry in PavLayers)
                    {
                        string pvmtName = pvmtEntry.Key;
                        double pvmtLevel = pvmtEntry.Value;
                        // Unlike the other commands, every polyline matching the pavement name is
                        // processed, not only the first.
                        ss = FilterXDataEntities("AECCUTFILL", pvmtName, strFlag);
                        foreach (AutoCAD.AcadLWPolyline Poly in ss)
                        {
                            double[] poly = (double[])(Poly.Coordinates);
                            GetXData_CP_CG(strFlag, out sP, out bP);
                            // Intersections are taken against the topmost line derived from the
                            // pavement polyline.
                            double[] topPoly = MathFunctions.GetTopMostLineOfPolyLine(poly);
                            // A zero interval means node mode. At each crust vertex x, a vertical
                            // line from y+10 down to y-100 is intersected with the top line. A
                            // vertex at (15.0, 102.3) tests the line from (15, 112.3) to (15,
                            // 2.3).
                            if (dIntvl == 0)
                            {
                                for (int i = 0; i < jdLeftPts.Length; i += 2)
                                {
                                    double[] pt = MathFunctions.GetIntersection_PolylineAndLine(topPoly,
                                        new double[] { jdLeftPts[i], jdLeftPts[i + 1] + 10, 0 }, 
                                        new double[] { jdLeftPts[i], jdLeftPts[i + 1] - 100, 0 }, false);
                                    if (pt != null)
                                    {
                                        double[] pNTxt = new double[] { jdLeftPts[i], dDiffGL + pvmtLevel, 0 };
                                        pvText = (AcadText)ThisDrawing.ModelSpace.AddText(pt[1].ToString("#0.000"), pNTxt, dTH);
                                        pvText.Rotate(pNTxt, Math.PI / 2);
                                        pvText.Layer = strFlag;
                                        pvText.StyleName = sty;
                                    }
                                }
                                for (int i = 0; i < jdRightPts.Length; i += 2)
                                {
                                    double[] pt = MathFunctions.GetIntersection_PolylineAndLine(topPoly,
                                        new double[] { jdRightPts[i], jdRightPts[i + 1] + 10, 0 },
                                        new double[] { jdRightPts[i], jdRightPts[i + 1] - 100, 0 }, false);
                                    if (pt != null)
                                    {
                                        double[] pNTxt = new double[] { jdRightPts[i], dDiffGL + pvmtLevel, 0 };
                                        pvText = (AcadText)ThisDrawing.ModelSpace.AddText(pt[1].ToString("#0.000"), pNTxt, dTH);
                                        pvText.Rotate(pNTxt, Math.PI / 2);
                                        pvText.Layer = strFlag;
                                        pvText.StyleName = sty;
                                    }
                                }
                                // Skips interval mode for this polyline once node labels are
                                // written.
                                continue;
                            }
                            // Interval mode: dist is the 2D distance between the first and last
                            // top-line vertices, and it limits how far the stations march.
                            double[] topPolyStart = new double[3] { topPoly[0], topPoly[1], 0 };
                            double[] topPolyEnd = new double[3] { topPoly[topPoly.Length - 2], topPoly[topPoly.Length - 1], 0 };
                            double dist = MathFunctions.GetDistTwoPts2D(topPolyStart, topPolyEnd);
                            double factor = 1;
                            // When the top line runs right to left, factor becomes -1, so stations
                            // step toward smaller x from the crust start point.
                            if (topPoly[topPoly.Length - 2] - topPoly[0] < 0)
                            {
                                dist = Math.Abs(dist);
                                factor = -1;
                            }
                            // Stations are at seg = 0, dIntvl, 2*dIntvl and so on while seg ≤
                            // dist. With an interval of 5 and dist 12, they are 0, 5 and 10.
                            for (double seg = 0; seg <= dist; seg += dIntvl)
                            {
                                // Each station is first measured from the right crust start x with
                                // a tall vertical line (y+1000 to y-100). If that line misses, the
                                // same offset is retried from the left crust start.
                                double[] pt = MathFunctions.GetIntersection_PolylineAndLine(topPoly,
                                    new double[] { jdRightPts[0] + factor * seg, jdRightPts[1] + 1000, 0 },
                                    new double[] { jdRightPts[0] + factor * seg, jdRightPts[1] - 100, 0 }, false);
                                if (pt != null)
                                {
                                    double[] pNTxt = new double[] { jdRightPts[0] + factor * seg, dDiffGL + pvmtLevel, 0 };
                                    pvText = (AcadText)ThisDrawing.ModelSpace.AddText(pt[1].ToString("#0.000"), pNTxt, dTH);
                                    pvText.Rotate(pNTxt, Math.PI / 2);
                                    pvText.Layer = strFlag;
                                }
                                else
                                {
                                    pt = MathFunctions.GetIntersection_PolylineAndLine(topPoly,
                                            new double[] { jdLeftPts[0] + factor * seg, jdLeftPts[1] + 1000, 0 },
                                            new double[] { jdLeftPts[0] + factor * seg, jdLeftPts[1] - 100, 0 }, false);
                                    if (pt != null)
                                    {
                                        double[] pNTxt = new double[] { jdLeftPts[0] + factor * seg, dDiffGL + pvmtLevel, 0 };
                                        pvText = (AcadText)ThisDrawing.ModelSpace.AddText(pt[1].ToString("#0.000"), pNTxt, dTH);
                                        pvText.Rotate(pNTxt, Math.PI / 2);
                                        pvText.Layer = strFlag;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                err = true;
                using (StreamWriter sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: " + strFlag);
                    sw.WriteLine(ex.ToString());
                }
            }
            if (err)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Pavement Layer Levels at designated Intervals/Nodes written!");
        }

        /// <summary>
        /// Collects the distinct pavement names stored at XData index 2 of "LEFT" polylines, in
        /// first-seen order, then appends "EMB". Any name without a PvmtLayersChild row gets one
        /// added with the values 10 and true. For example, names A, B, A give A, B, EMB.
        /// </summary>
        public List<string> PreparePvementLayers_Short()
        {
            string strFlag = "";
            List<double> lyrs = LayerFirstOnRestOff(ref strFlag);
            List<string> PavLayDims = new List<string>();
            // The filter uses strFlag as LayerFirstOnRestOff left it through the ref argument.
            AutoCAD.AcadSelectionSet ss = FilterXDataEntities("AECCUTFILL", "LEFT", strFlag);
            object jdXDataType = null;
            object jdXData = null;
            object[] XDataValue = null;
            double[] insPt = new double[3];
            string ly = strFlag;
            DataRow[] matchRows = null;
            foreach (AutoCAD.AcadLWPolyline Poly in ss)
            {
                Poly.GetXData("AECCUTFILL", out jdXDataType, out jdXData);
                XDataValue = (object[])jdXData;
                if (XDataValue != null)
                {
                    if (!PavLayDims.Contains(XDataValue[2].ToString()))
                    {
                        PavLayDims.Add(XDataValue[2].ToString());
                        // Single quotes are doubled so that a name containing an apostrophe still
                        // forms a valid DataTable.Select string literal.
                        matchRows = xmlDataSet.PvmtLayersChild.Select("PvmtName='" + XDataValue[2].ToString().Replace("'", "''") + "'");
                        if (matchRows.Length == 0)
                        {
                            xmlDataSet.PvmtLayersChild.AddPvmtLayersChildRow(XDataValue[2].ToString(), 10, true);
                        }
                    }
                }
            }
            // "EMB" is appended unconditionally at the end, and its table row is created only if
            // missing.
            PavLayDims.Add("EMB");
            matchRows = xmlDataSet.PvmtLayersChild.Select("PvmtName='EMB'");
            if (matchRows.Length == 0)
            {
                xmlDataSet.PvmtLayersChild.AddPvmtLayersChildRow("EMB", 10, true);
            }
            return PavLayDims;
        }

        /// <summary>
        /// Adds each new pavement key found in the selection to PavLayers and PavLayersDiffYL. The
        /// key is EName when it is non-empty, otherwise XData index 2. Keys in Skipped or already
        /// present are ignored. The method returns the layer to work on.
        /// </summary>
        private string PreparePvementLayers(string ly, AutoCAD.AcadSelectionSet ss, Dictionary<string, double[]> PavLayers,
                Dictionary<string, double> PavLayersDiffYL, string prevLyr, ref List<string> Skipped, string EName)
        {
            object jdXDataType = null;
            object jdXData = null;
            object[] XDataValue = null;
            double[] insPt = new double[3];
            foreach (AutoCAD.AcadLWPolyline Poly in ss)
            {
                Poly.GetXData("AECCUTFILL", out jdXDataType, out jdXData);
                XDataValue = (object[])jdXData;
                if (XDataValue != null)
                {
                    if (Skipped.Contains(EName == "" ? XDataValue[2].ToString() : EName))
                        continue;
                    if (!PavLayers.ContainsKey(EName == "" ? XDataValue[2].ToString() : EName))
                    {
                        // When no layer is chosen yet, the first new polyline's layer is adopted,
                        // switched on, and prevLyr is switched off.
                        if (ly == "")
                        {
                            ly = Poly.Layer;
                            ThisDrawing.Layers.Item(ly).LayerOn = true;
                            ThisDrawing.Layers.Item(prevLyr).LayerOn = false;
                        }
                        // The row lookup always uses XData index 2, even when EName supplies the
                        // key. If no row matches, matchRows[0] throws.
                        DataRow[] matchRows = xmlDataSet.PvmtLayersChild.Select("PvmtName='" + XDataValue[2].ToString().Replace("'", "''") + "'");
                        // Every entry added here references the same insPt array instance, not a
                        // separate copy.
                        PavLayers.Add(EName == "" ? XDataValue[2].ToString() : EName, insPt);
                        // Column index 2 of the matching PvmtLayersChild row is stored as the
                        // key's Y offset.
                        double dD = Convert.ToDouble(matchRows[0].ItemArray[2]);
                        PavLayersDiffYL.Add(EName == "" ? XDataValue[2].ToString() : EName, dD);
                    }
                }
            }
            return ly;
        }

        /// <summary>
        /// Same entry chain as PavementLayersLevels: the command passes IsAuto false, and the bool
        /// overload fetches levels with LayerFirstOnRestOffCustom before calling the overload that
        /// takes the list.
        /// </summary>
        [CommandMethod("QtyPavementLayers")]
        public void QtyPavementLayers()
        {
            QtyPavementLayers(false);
        }
        public void QtyPavementLayers(bool IsAuto)
        {
            string strFlag = "";
            List<double> lyrs = LayerFirstOnRestOffCustom(ref strFlag);
            QtyPavementLayers(IsAuto, lyrs);
        }
    }
}

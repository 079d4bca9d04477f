/*
 * Runs AutoCAD commands on road cross-section entities that carry "AECCUTFILL" or "AECCUTFILL_SDL"
 * extended data: it hatches closed cut, fill, shoulder and median polylines, builds pavement-layer
 * polylines under a carriageway, places leaders at chosen nodes of SDL polylines, and draws slope
 * protection on each side. Entities are located through FilterXDataEntities by a type string and,
 * for most commands, a layer key formatted from the doubles returned by LayerFirstOnRestOffCustom.
 * Settings live in the shared xmlDataSet tables PavementLayers, DimLeaders_SDL and
 * SlopeProtection. Each command shows its dialog before reading row 0 of its table, so the dialog
 * can fill that row first. Errors in the leader and slope commands are appended to ErrorLogPath,
 * and a summary message box follows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Linq;
using System.IO;
using Autodesk.AutoCAD.EditorInput;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;

using TerrainLib;
using System.Data;

using AutoCAD;


namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        /// <summary>
        /// Collects closed polylines of the chosen cut/fill type and hatches them with the pattern,
        /// angle, scale and colour from HatchControl. The left pass runs for every option, and the
        /// right pass runs only when a right type was set.
        /// </summary>
        [CommandMethod("HatchCutFills")]
        public void HatchCutFills()
        {
            List<string> itms = new List<string>();
            itms.AddRange(new string[] {
                                        "Left & Right Cut Regions",
                                        "Left & Right Fill Regions",
                                        "Left & Right Shoulder",
                                        "Left & Right Median",
                                        "Left Cut Regions",
                                        "Right Cut Regions",
                                        "Left Fill Regions",
                                        "Right Fill Regions"});
            SelectList dlg = new SelectList(itms, "Select Option", 0);
            // Cancelling the option list ends the command before anything is drawn. The hatch
            // dialog's result is not checked, so its current values are used whether or not it was
            // confirmed.
            if (dlg.ShowDialog() == DialogResult.Cancel) return;
            string PolyTypeLeft = "", PolyTypeRight = "";
            HatchControl dlgHatch = new HatchControl();
            dlgHatch.ShowDialog();

            AcadSelectionSet ssetEntsWithXData = null;

            // Maps the chosen label to xdata type strings. For example, "Left Fill Regions" sets
            // only PolyTypeLeft to "FILLREGL", which leaves PolyTypeRight empty so the second pass
            // below is skipped.
            switch (dlg.SelectedValue)
            {
                case "Left & Right Cut Regions":
                    PolyTypeLeft = "CUTREGL";
                    PolyTypeRight = "CUTREGR"; break;
                case "Left & Right Fill Regions":
                    PolyTypeLeft = "FILLREGL";
                    PolyTypeRight = "FILLREGR"; break;
                case "Left & Right Shoulder":
                    PolyTypeLeft = "ShldrFillL";
                    PolyTypeRight = "ShldrFillR"; break;
                case "Left & Right Median":
                    PolyTypeLeft = "MedianFillRegL";
                    PolyTypeRight = "MedianFillRegR"; break;
                case "Left Cut Regions":
                    PolyTypeLeft = "CUTREGL"; break;
                case "Left Fill Regions":
                    PolyTypeLeft = "FILLREGL"; break;
                case "Right Cut Regions":
                    PolyTypeRight = "CUTREGR"; break;
                case "Right Fill Regions":
                    PolyTypeRight = "FILLREGR"; break;
            }

            ssetEntsWithXData = FilterXDataEntities("AECCUTFILL", PolyTypeLeft);
            List<AcadLWPolyline> eleL = new List<AcadLWPolyline>();
            // The foreach casts every selected entity to AcadLWPolyline, so the filter is expected
            // to return only lightweight polylines. Open ones are skipped, and only closed ones
            // become hatch boundaries.
            foreach (AcadLWPolyline item in ssetEntsWithXData)
                if (item.Closed) eleL.Add(item);
            // The dialog angle is in degrees and is converted to radians here; for example, 45
            // becomes about 0.785.
            AddHatch(eleL, dlgHatch.PatternType, dlgHatch.PatternName, dlgHatch.Angle * Math.PI / 180, dlgHatch.PatternScale, dlgHatch.PatternColor);
            if (PolyTypeRight != "")
            {
                ssetEntsWithXData = FilterXDataEntities("AECCUTFILL", PolyTypeRight);
                eleL = new List<AcadLWPolyline>();
                foreach (AcadLWPolyline item in ssetEntsWithXData)
                    if (item.Closed) eleL.Add(item);
                AddHatch(eleL, dlgHatch.PatternType, dlgHatch.PatternName, dlgHatch.Angle * Math.PI / 180, dlgHatch.PatternScale, dlgHatch.PatternColor);
            }

            // The message is shown after both passes, however many polylines were hatched.
            MessageBox.Show("All CUT & FILL closed polylines are HATCHED!");
        }

        /// <summary>
        /// Interactively picks a base point and a polyline, explodes the polyline into lines, and
        /// splits them into diagonal and other segments. It then builds a four-line region from the
        /// two remaining segments and two 45-degree construction lines, and finally deletes the
        /// temporary geometry.
        /// </summary>
        public static void RotateTopLines(string old)
        {

            object b = null;
            AcadLWPolyline crust;


            double[] myPoint = new double[8];

            string Msg = "Pick Point";
            // The picked point is kept as an untyped object because the ActiveX Rotate calls below
            // take it directly as the rotation centre.
            b = ThisDrawing.Utility.GetPoint(Type.Missing, Msg);

            object bPoint = null;
            object crustPoly = null;
            ThisDrawing.Utility.GetEntity(out crustPoly, out bPoint, Msg);

            crust =  (AcadLWPolyline) crustPoly;

            double[] Vert = (double[])crust.Coordinates;
            
            // Math.Atan(0) is 0, so both angles are zero radians.
            double Angle = Math.Atan(0);

            double Angle2 = Math.Atan(0);


            object[] explodedEntities;
            // Explode returns the segments as new entities. The foreach below casts each segment
            // to AcadLine, so the polyline must consist of straight segments only.
            explodedEntities = (object[])crust.Explode();
            int B = 0;
            int C = 0;
            AcadLine[] lineCollectionCrown = null;
            AcadLine[] lineCollectionSlopes = null;

            foreach (AcadLine line in explodedEntities)
            {

                // Angles are compared after rounding to one decimal, against π/4 (0.785 → 0.8),
                // 3π/4 (2.356 → 2.4), 5π/4 (3.927 → 3.9) and 7π/4 (5.498 → 5.5). A segment at 0.76
                // rad also rounds to 0.8 and goes into the diagonal array. Each match grows its
                // array by exactly one slot.
                if (Math.Round(line.Angle, 1) == Math.Round(Math.Atan(1.0), 1) || Math.Round(line.Angle, 1) == Math.Round(Math.Atan(1.0) * 5, 1) || Math.Round(line.Angle, 1) == Math.Round(Math.Atan(1.0) * 3, 1) || Math.Round(line.Angle, 1) == Math.Round(Math.Atan(1.0) * 7, 1))
                {
                    Array.Resize(ref lineCollectionCrown, C + 1);
                    lineCollectionCrown[C] = line;
                    C = C + 1;
                }
                else
                {
                    Array.Resize(ref lineCollectionSlopes, B + 1);
                    lineCollectionSlopes[B] = line;
                    B = B + 1;
                }

            }

            AcadLine lineCrownLeftNew = null, lineCrownRightNew = null;

            double[] midPt = new double[3];
            double[] startPoint = null;
            double[] endPoint = null;
            double height2 = 0;
            // Starts far below any drawing Y so the first slope segment's midpoint always becomes
            // the current highest.
            height2 = -10000000000000000;
             
            // Keeps the segment with the highest midpoint Y as the right line. When a new highest
            // appears, the previous highest moves to the left line, and a segment that is not
            // higher simply overwrites the left line. With two segments whose midpoint Y values
            // are 5 then 3, right is the first and left the second; with 3 then 5, right is the
            // second and left the first.
            foreach (AcadLine lineNow in lineCollectionSlopes)
            {
                lineNow.Rotate(b, Angle2);
                startPoint = (double[])lineNow.StartPoint;
                endPoint = (double[])lineNow.EndPoint;
                midPt[0] = (startPoint[0] + endPoint[0]) / 2;
                midPt[1] = (startPoint[1] + endPoint[1]) / 2;
                if (midPt[1]>height2)
                {
                    height2 = Convert.ToDouble(midPt[1]);
                    if (lineCrownRightNew != null) lineCrownLeftNew = lineCrownRightNew;
                    lineCrownRightNew = lineNow;
                }
                else
                {
                    lineCrownLeftNew = lineNow;
                }
            }

            foreach (AcadLine lineNow in lineCollectionSlopes)
            {
                lineNow.Rotate(b, Angle2);
            }

            AcadXline rayCrown1 = null, rayCrown2 = null;
            AcadLine lineCrown1 = null, lineCrown2 = null;
            object resultN1 = null, resultN2 = null;

           
            // An infinite construction line along the right segment is turned 45 degrees about its
            // start point and intersected with the left segment, extended both ways. The returned
            // coordinates are used as the far end of the first side line.
            rayCrown1 = ThisDrawing.ModelSpace.AddXline(lineCrownRightNew.StartPoint, lineCrownRightNew.EndPoint);
            rayCrown1.Rotate(lineCrownRightNew.StartPoint, Math.Atan(1.0));
            resultN1 = null;
            resultN1 = rayCrown1.IntersectWith(lineCrownLeftNew, AcExtendOption.acExtendBoth);
            lineCrown1 = ThisDrawing.ModelSpace.AddLine(lineCrownRightNew.StartPoint, resultN1);

            rayCrown2 = ThisDrawing.ModelSpace.AddXline(lineCrownRightNew.StartPoint, lineCrownRightNew.EndPoint);
            // The second construction line is turned -45 degrees about the right segment's end
            // point, giving the opposite side line.
            rayCrown2.Rotate(lineCrownRightNew.EndPoint, -Math.Atan(1.0));
            resultN2 = null;
            resultN2 = rayCrown2.IntersectWith(lineCrownLeftNew, AcExtendOption.acExtendBoth);
            lineCrown2 = ThisDrawing.ModelSpace.AddLine(lineCrownRightNew.EndPoint, resultN2);

            // Joining the two intersection points replaces the left reference, so the four lines
            // form a closed loop: the right segment, the first side, the new bottom and the second
            // side.
            lineCrownLeftNew = ThisDrawing.ModelSpace.AddLine(resultN1, resultN2);

            AcadLine[] lineCollectionCRush = new AcadLine[4];

            lineCollectionCRush[0] = lineCrownRightNew;
            lineCollectionCRush[1] = lineCrown1;
            lineCollectionCRush[2] = lineCrownLeftNew;
            lineCollectionCRush[3] = lineCrown2;

            object newCrust;
            // The region is built before the exploded lines are deleted, because the right segment
            // is one of its boundary curves.
            newCrust = ThisDrawing.ModelSpace.AddRegion(lineCollectionCRush);

            // Removes every exploded segment and both construction lines, leaving the region and
            // the three added lines.
            foreach (AcadLine lineNow in explodedEntities) lineNow.Delete();
            rayCrown1.Delete();
            rayCrown2.Delete();


        }


        /// <summary>
        /// For each PavementLayers row positioned RIGHT, it fetches the polyline by its stored
        /// handle and marks it red. It then explodes it, turns the higher of its first two
        /// non-diagonal segments about a picked point, and draws a closed yellow four-vertex
        /// polyline from that segment. The row is then repointed to the new polyline's handle.
        /// </summary>
        public void RotateTopLines(double next)
        {

            DimSettings.PavementLayersRow[] pavementRightSideRows = (DimSettings.PavementLayersRow[])xmlDataSet.PavementLayers.Select("Position='RIGHT'");
            AcadSelectionSet selectionSet = FilterXDataEntities("AECCUTFILL", "CrustTopR");
            AcadLWPolyline crust;


            string Msg;

            Msg = "Pick Point";
            double[] FPoint;
            FPoint = PointfromEditor("Select Base Rotation Point");

            // AngleCL - AngleCR is atan(0.02) - atan(-0.02), which is about 0.04 rad (about 2.29
            // degrees), the turn applied to the chosen segment.
            double AngleCR = Math.Atan(-0.02);
            double AngleCL = Math.Atan(0.02);
            foreach (DimSettings.PavementLayersRow rowNow in pavementRightSideRows)
            {
                crust = (AcadLWPolyline)ThisDrawing.HandleToObject(rowNow.Handle.ToString());

                double[] Vert = (double[])crust.Coordinates;
            crust.color = ACAD_COLOR.acRed;

            object[] explodedEntities;
            explodedEntities = (object[])crust.Explode();
            int B = 0;
            int C = 0;
            AcadLine[] lineCollectionCrown = null;
            AcadLine[] lineCollectionSlopes = null;

            foreach (AcadLine line in explodedEntities)
            {

                if (Math.Round(line.Angle, 1) == Math.Round(Math.Atan(1.0), 1) || Math.Round(line.Angle, 1) == Math.Round(Math.Atan(1.0) * 5, 1) || Math.Round(line.Angle, 1) == Math.Round(Math.Atan(1.0) * 3, 1) || Math.Round(line.Angle, 1) == Math.Round(Math.Atan(1.0) * 7, 1))
                {
                    Array.Resize(ref lineCollectionCrown, C + 1);
                    lineCollectionCrown[C] = line;
                    C = C + 1;
                }
                else
                {
                    Array.Resize(ref lineCollectionSlopes, B + 1);
                    lineCollectionSlopes[B] = line;
                    B = B + 1;
                }

            }

            AcadLine lineCrownLeftNew = null, lineCrownRightNew = null;
                double[] startPoint = null;
                double[] endPoint = null;
                // At least two segments must fall outside the diagonal set, because both slots 0
                // and 1 are read here. The segment with the higher midpoint Y becomes
                // lineCrownLeftNew, the one that gets rotated and used.
                double MidY0 = (((double[])lineCollectionSlopes[0].StartPoint)[1] + ((double[])lineCollectionSlopes[0].EndPoint)[1]) / 2;
                double MidY1 = (((double[])lineCollectionSlopes[1].StartPoint)[1] + ((double[])lineCollectionSlopes[1].EndPoint)[1]) / 2;
                if (MidY0 > MidY1)
                {
                    lineCrownLeftNew = lineCollectionSlopes[0];
                    lineCrownRightNew = lineCollectionSlopes[1];
                }
                else
                {
                    lineCrownLeftNew = lineCollectionSlopes[1];
                    lineCrownRightNew = lineCollectionSlopes[0];
                }

                double Deltai, Xi;
                double[] MeetingPoint, Tmp;
                // Deltai is the vertical gap between the two segment midpoints, and Xi is 45
                // degrees in radians. Deltai / sin(Xi) * cos(Xi) therefore equals Deltai, so each
                // bottom corner sits Deltai outward and Deltai down.
                Deltai = Math.Abs(MidY0 - MidY1);
                Xi = 45 * Math.PI / 180;
                lineCrownLeftNew.Rotate(FPoint, AngleCL - AngleCR);
                startPoint = (double[])lineCrownLeftNew.StartPoint;
                endPoint = (double[])lineCrownLeftNew.EndPoint;
                Tmp = null;
                // Swaps the endpoints so that startPoint is the one nearer the picked point, which
                // makes the first vertex the outer corner on that side.
                if (TerrainLib.MathFunctions.GetDistanceBetweenTwo3DPoints(FPoint, startPoint) > TerrainLib.MathFunctions.GetDistanceBetweenTwo3DPoints(FPoint, endPoint))
                {
                    Tmp = startPoint;
                    startPoint = endPoint;
                    endPoint = Tmp;
                }
                // Holds four x,y vertices: the lower outer corner, the start, the end and the
                // opposite lower corner. For example, with Deltai 0.15 and a start at (10,5), the
                // first vertex is (9.85,4.85).
                MeetingPoint = new double[] { startPoint[0] - Deltai / Math.Sin(Xi) * Math.Cos(Xi), startPoint[1] - Deltai, startPoint[0], startPoint[1],
                    endPoint[0], endPoint[1], endPoint[0] + Deltai / Math.Sin(Xi) * Math.Cos(Xi), endPoint[1] - Deltai };
                AcadLWPolyline crown;
                crown = ThisDrawing.ModelSpace.AddLightWeightPolyline(MeetingPoint);
                crown.Closed = true;
                crown.color = ACAD_COLOR.acYellow;

                // The row matching the old polyline's handle is switched to the new polyline, so
                // later handle lookups find the new shape. AcceptChanges then commits the edit in
                // the data set.
                if (xmlDataSet.PavementLayers.Select("Handle='" + rowNow.Handle.ToString() + "'").Length > 0)
                {
                    DimSettings.PavementLayersRow pl = (DimSettings.PavementLayersRow)xmlDataSet.PavementLayers.Select("Handle='" + rowNow.Handle.ToString() + "'")[0];
                    pl.Handle = crown.Handle;
                }
                xmlDataSet.PavementLayers.AcceptChanges();


                foreach (AcadLine lineNow in explodedEntities) lineNow.Delete();

            }
            
        }

        /// <summary>
        /// Prompts for the carriageway base and end points, reads semicolon-separated layer triples
        /// (thickness, edge slope in degrees, offset), and draws one closed yellow polyline per
        /// layer. Each layer hangs below the previous one, because the next layer starts from this
        /// layer's lower outer corners.
        /// </summary>
        public void RotateTopLines()
        {

            DimSettings.PavementLayersRow[] pavementRightSideRows = (DimSettings.PavementLayersRow[])xmlDataSet.PavementLayers.Select("Position='RIGHT'");
            AcadSelectionSet selectionSet = FilterXDataEntities("AECCUTFILL", "CrustTopR");

            string Msg;

            Msg = "Pick Point";

            double[] FPoint;
            double[] LPoint;
            FPoint = PointfromEditor("Select Carriage-way Base Rotation Point (PGL pt)");
            LPoint = PointfromEditor("Select End of  Carriage-way Point");
                        
            double Angle =TerrainLib.MathFunctions.GetAngleinRadiansOfLine2D(FPoint,LPoint); 
            double w = LPoint[0] - FPoint[0];
                        
            double h=LPoint[1] - FPoint[1];
            
            // h / w is the carriageway gradient. Picking both points at the same X makes w zero,
            // which gives an infinite or NaN slope instead of an exception.
            double AngleSlopeCW = Math.Atan(h/w);

            double Scba = h / w;
            double Angle2 =Math.Atan(Scba);
            double w1=w*Scba;

            // InputBox returns an empty string when cancelled, and the method then returns
            // without drawing anything.
            string str = Interaction.InputBox("Enter Comma Separated values! \n Thickness comma Edge Slope comma Offset", "Pavement Layers", "0.05, 45, 0.00; 0.15, 45, 0.15; 0.20, 45, 0.20; 0.30, 45, 0.30", -1, -1);
            // An empty reply, as from Cancel, ends the command with nothing drawn.
            if (str == "") return;
            double[] BPoint = new double[2];
            BPoint[0] = FPoint[0];
            BPoint[1] = FPoint[1];

            double[] TPoint = new double[2];
            TPoint[0] = LPoint[0];
            TPoint[1] = LPoint[1];

            string[] strArray = str.Split(';');
            // Each segment must hold three comma-separated numbers for Double.Parse. A trailing
            // ';' produces an empty segment whose parse throws, which aborts the layers that have
            // not yet been drawn.
            foreach (string strSub in strArray)
            {
                double Thickness, EdgeSlope, Offset;
                Thickness =Double.Parse(strSub.Split(',')[0]);
                EdgeSlope = Double.Parse(strSub.Split(',')[1])*Math.PI/180;
                Offset = Double.Parse(strSub.Split(',')[2]);
                // LBase = T / (cos a · (tan e − tan a)) and lHeight = T / cos a + LBase · tan a.
                // On a flat carriageway (a = 0), with T = 0.05 and e = 45 degrees, LBase = 0.05
                // and lHeight = 0.05. If tan e equals tan a, the denominator is zero and LBase
                // becomes infinite.
                double LBase = Thickness / (Math.Cos(Angle2) * (Math.Tan(EdgeSlope) - Math.Tan(Angle2)));
                double lHeight = Thickness / Math.Cos(Angle2) + LBase * Math.Tan(Angle2);
                // The four vertices are the lower outer left corner, the upper left corner shifted
                // out by Offset, the upper right corner shifted out by Offset, and the lower outer
                // right corner.
                double[] CrustPts = new double[] {BPoint[0] - Offset - LBase, BPoint[1]-lHeight, 
                    BPoint[0]-Offset, BPoint[1],TPoint[0]+Offset, TPoint[1],
                TPoint[0] + Offset + LBase, TPoint[1] - lHeight};
                // The lower outer corners become the upper corners of the next layer, so each
                // layer sits beneath and outside the previous one.
                BPoint[0] = CrustPts[0];
                BPoint[1] =CrustPts[1];
                TPoint[0] = CrustPts[6];
                TPoint[1] = CrustPts[7];


                AcadLWPolyline crust;
                crust = ThisDrawing.ModelSpace.AddLightWeightPolyline(CrustPts);
                crust.Closed = true;
                crust.color = ACAD_COLOR.acYellow;
            }

        }

        /// <summary>
        /// Runs the leader placement interactively, so its dialog is shown first.
        /// </summary>
        [CommandMethod("DimLeadersSDL")]
        public void DimLeadersSDL()
        {
            DimLeadersSDL(false);
        }
        public void DimLeadersSDL(bool IsAuto)
        {
            string layerName = "";
            // Gets the layer values to process; the layer name returned through the ref argument
            // is not used afterwards.
            List<double> lyrs = LayerFirstOnRestOffCustom(ref layerName);
            DimLeadersSDL(IsAuto, lyrs);
        }
        /// <summary>
        /// Places leaders on the left and/or right SDL polyline of each layer at the nodes listed
        /// in the settings, then saves the settings to XML. When IsAuto is true the dialog is
        /// skipped and the stored row is used as is.
        /// </summary>
        public void DimLeadersSDL(bool IsAuto, List<double> lyrs )
        {

            if (!IsAuto)
            {
                AutoDimensions dlgDL = new AutoDimensions(2);
                dlgDL.ShowDialog();
            }
            // Adds a default row when the table is empty, so row 0 always exists before it is
            // read.
            if (xmlDataSet.DimLeaders_SDL.Rows.Count == 0)
                xmlDataSet.DimLeaders_SDL.AddDimLeaders_SDLRow(1, 0, 5.0, 45.0, 0.5, 90.0, 0, "2", "Standard", 1);

            DimSettings.DimLeaders_SDLRow DL = (DimSettings.DimLeaders_SDLRow)xmlDataSet.DimLeaders_SDL.Rows[0];

            string LatDir = "";
            // IsBothDirsID 0, 1 and 2 map to BOTH, LEFT and RIGHT. Any other value leaves LatDir
            // empty, so the switch places no leaders but the settings are still saved and the
            // success message is shown.
            if (DL.IsBothDirsID == 0) LatDir = "BOTH";
            else if (DL.IsBothDirsID == 1) LatDir = "LEFT";
            else if (DL.IsBothDirsID == 2) LatDir = "RIGHT";

            bool ErrorOccurred = false;
            try
            {

                if (LatDir == null) return;
                

                double Length = DL.Length;
                double Angle = DL.Angle * Math.PI / 180;
                double Heigth = DL.Heigth;
                double Rotation = DL.Rotation * Math.PI / 180;
                string StyleVal = DL.StyleVal;
                if (StyleVal == null) return;

                double[] insertPoint=null;
                int c, c1;
                AcadSelectionSet selectionSet=null, selectionSet1=null;
                string NodeVal = "";
                AcadLWPolyline polyCut;


                NodeVal = DL.NodeVal;

                    foreach (double lyrNow in lyrs)
                    {
                        double lyrDbl = (double)lyrNow;
                        // The layer value is formatted with three decimals (12.5 becomes "12.500")
                        // and used as the xdata filter key.
                        string Lyr=lyrDbl.ToString("#0.000");
                    switch (LatDir)
                    {
                        case "LEFT":
                            selectionSet = FilterXDataEntities("AECCUTFILL_SDL", "SDLLeft", Lyr);
                            // When no SDL polyline exists for the layer, GenerateSDL_From_TDLs
                            // runs and the filter is repeated. Only the first entity in the set is
                            // read.
                            if (selectionSet.Count == 0)
                            {
                                GenerateSDL_From_TDLs();
                                selectionSet = FilterXDataEntities("AECCUTFILL_SDL", "SDLLeft", Lyr);
                            }
                            polyCut = (AcadLWPolyline)selectionSet.Item(0);
                            insertPoint = (double[])polyCut.Coordinates;
                    
                            c = insertPoint.Length / 2;
                            // NodeVal holds 1-based node numbers separated by commas. c1 * 2 - 2
                            // turns a node number into the index of its X value in the flat x,y
                            // coordinate array: node 1 gives 0 and node 3 gives 4.
                            foreach (string str in NodeVal.Split(','))
                            {
                                string temstr=str;
                                c1 =Int32.Parse( temstr);

                                if (c1 == 0)
                                {
                                    // Node 0 ends the whole method at once, so no later leaders
                                    // are placed, nothing is saved and no summary message appears.
                                    MessageBox.Show("0 Node NOT Allowed. Instead use 1 for the FIRST NODE!");
                                    return;
                                }
                                    
                                c1 = c1 * 2 - 2;
                                AddLeadersForNCC(selectionSet, "SDLL", Angle, StyleVal, Length, Heigth, Rotation, c1);

                            }

                            break;
                        case "RIGHT":
                            selectionSet1 = FilterXDataEntities("AECCUTFILL_SDL", "SDLRight", Lyr);
                            if (selectionSet1.Count == 0)
                            {
                                GenerateSDL_From_TDLs();
                                selectionSet1 = FilterXDataEntities("AECCUTFILL_SDL", "SDLRight", Lyr);
                            }
                            polyCut = (AcadLWPolyline)selectionSet1.Item(0);
                            insertPoint = (double[])polyCut.Coordinates;
                            c = insertPoint.Length / 2;
                            foreach (string str in NodeVal.Split(','))
                            {
                                string temstr = str;
                                c1 = Int32.Parse(temstr);

                                if (c1 == 0)
                                {
                                    MessageBox.Show("0 Node NOT Allowed. Instead use 1 for the FIRST NODE!");
                                    return;
                                }

                                c1 = c1 * 2 - 2;
                                AddLeadersForNCC(selectionSet1, "SDLR", Angle, StyleVal, Length, Heigth, Rotation, c1);

                            }
                            break;
                        case "BOTH":
                            selectionSet = FilterXDataEntities("AECCUTFILL_SDL", "SDLLeft", Lyr);
                            if (selectionSet.Count == 0)
                            {
                                GenerateSDL_From_TDLs();
                                selectionSet = FilterXDataEntities("AECCUTFILL_SDL", "SDLLeft", Lyr);
                            }
                            polyCut = (AcadLWPolyline)selectionSet.Item(0);
                            insertPoint = (double[])polyCut.Coordinates;
                            c = insertPoint.Length / 2;
                            foreach (string str in NodeVal.Split(','))
                            {
                                string temstr = str;
                                c1 = Int32.Parse(temstr);

                                if (c1 == 0)
                                {
                                    MessageBox.Show("0 Node NOT Allowed. Instead use 1 for the FIRST NODE!");
                                    return;
                                }

                                c1 = c1 * 2 - 2;
                                AddLeadersForNCC(selectionSet, "SDLL", Angle, StyleVal, Length, Heigth, Rotation, c1);

                            }


                            // On the BOTH path the right set is filtered without the empty-set
                            // regeneration step used on the other paths.
                            selectionSet1 = FilterXDataEntities("AECCUTFILL_SDL", "SDLRight", Lyr);
                            foreach (string str in NodeVal.Split(','))
                            {
                                string temstr = str;
                                c1 = Int32.Parse(temstr);

                                if (c1 == 0)
                                {
                                    MessageBox.Show("0 Node NOT Allowed. Instead use 1 for the FIRST NODE!");
                                    return;
                                }

                                c1 = c1 * 2 - 2;
                                AddLeadersForNCC(selectionSet1, "SDLR", Angle, StyleVal, Length, Heigth, Rotation, c1);

                            }
                            break;
                    }

                }
                // Commits and writes the whole data set, including any default row added above, to
                // the user's application data folder.
                xmlDataSet.AcceptChanges();
                xmlDataSet.WriteXml(System.Windows.Forms.Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml");

            }
            catch (System.Exception ex)
            {
                // Because the try wraps the layer loop, the first exception skips every remaining
                // layer and also the save. The details are appended to ErrorLogPath.
                ErrorOccurred = true;
                using (System.IO.StreamWriter objStreamWriter = new System.IO.StreamWriter(ErrorLogPath, true))
                {
                    objStreamWriter.WriteLine(DateTime.Now.ToLongDateString());
                    objStreamWriter.WriteLine("Layer: ");
                    objStreamWriter.WriteLine(ex.ToString());
                    objStreamWriter.WriteLine(ex.TargetSite);
                    objStreamWriter.WriteLine(ex.Source);

                }
            }
            if (ErrorOccurred)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Leaders are inserted at designated locations with details!");
        }

        /// <summary>
        /// Builds slope protection for each layer returned by LayerFirstOnRestOffCustom.
        /// </summary>
        [CommandMethod("SlopeProtection")]
        public void SlopeProtection()
        {
            string layerName = "";
            List<double> lyrs = LayerFirstOnRestOffCustom(ref layerName);
            this.SlopeProtection(lyrs);
        }
        /// <summary>
        /// Shows the SlopeProtection dialog, reads row 0 of its table, and for each layer passes
        /// the left and right settings with that side's crest and shoulder polylines to
        /// createSlopeProtectionLines. Unlike the leader command, it adds no default row, so the
        /// table must already hold one.
        /// </summary>
        public void SlopeProtection(List<double> lyrs)
        {
            bool ErrorOccurred = false;
            try
            {

                string layerName = "";

                // The dialog result is not checked, so the stored row is used even after Cancel.
                SlopeProtection dlgCSlope = new SlopeProtection();
                dlgCSlope.ShowDialog();

                DimSettings.SlopeProtectionRow SP = (DimSettings.SlopeProtectionRow)xmlDataSet.SlopeProtection.Rows[0];

               

                bool StateLeft = SP.ReqdLeft;
                bool StateRight = SP.ReqdRight;
                bool StateGabionLeft = SP.ReqdGabionLeft;
                bool StateGabionRight = SP.ReqdGabionRight;

                double Left_AreasYieldEquivalentLtr = SP.TopThickness;
                double Left_ReadyMixConcreteZ = SP.BottomHorizontalLeg;
                double Left_RoundingR = SP.InnerRoundingRadius;
                double Left_SlopeThick = SP.Slope_Thickness;
                double Left_CurtainWallDEPTH = SP.CurtainWallDEPTH;
                double Left_CurtainWallThickness = SP.CurtainWallThickness;

                double Left_GabionLength = SP.GabionLength;
                double Left_GabionThickness = SP.GabionThickness;
                double Left_WeepHoleDia = SP.WeepHoleDia;
                double Left_FirstWeepHoleOffset = SP.FirstWeepHoleOffset;
                double Left_WeepHoleInterval = SP.WeepHoleInterval;
                double Left_GravelBackingRadius = SP.GravelBackingRadius;

                double Right_AreasYieldEquivalentLtr = SP.TopThicknessR;
                double Right_ReadyMixConcreteZ = SP.BottomHorizontalLegR;
                double Right_RoundingR = SP.InnerRoundingRadiusR;
                double Right_SlopeThick = SP.Slope_ThicknessR;
                double Right_CurtainWallDEPTH = SP.CurtainWallDEPTHR;
                double Right_CurtainWallThickness = SP.CurtainWallThicknessR;

                double Right_GabionLength = SP.GabionLengthR;
                double Right_GabionThickness = SP.GabionThicknessR;
                double Right_WeepHoleDia = SP.WeepHoleDiaR;
                double Right_FirstWeepHoleOffset = SP.FirstWeepHoleOffsetR;
                double Right_WeepHoleInterval = SP.WeepHoleIntervalR;
                double Right_GravelBackingRadius = SP.GravelBackingRadiusR;


                AcadSelectionSet selectionSet=null, selectionSet1=null;
                foreach (double lyrNow in lyrs)
                {
                    double lyrDbl = (double)lyrNow;
                    layerName = lyrDbl.ToString("#0.000");
                    // The crest and shoulder polylines are looked up before StateLeft is checked.
                    // A layer missing either one makes Item(0) throw, which ends the whole run in
                    // the catch even when the left side is switched off.
                    selectionSet = FilterXDataEntities("AECCUTFILL", "CrustTopL", layerName);
                    AcadLWPolyline LCrest =
                    (AcadLWPolyline)selectionSet.Item(0);
                    selectionSet = FilterXDataEntities("AECCUTFILL", "ShldrFillL", layerName);
                    AcadLWPolyline LHardSh =
                    (AcadLWPolyline)selectionSet.Item(0);

                    if (StateLeft)
                    {
                            // The left side passes 1 as the first argument and all its horizontal
                            // values unchanged.
                            createSlopeProtectionLines(1, layerName, Left_AreasYieldEquivalentLtr, Left_ReadyMixConcreteZ, Left_RoundingR, Left_SlopeThick,
                                                            Left_CurtainWallDEPTH, Left_CurtainWallThickness, Left_WeepHoleDia, Left_FirstWeepHoleOffset, Left_WeepHoleInterval, Left_GravelBackingRadius, StateGabionLeft,
                                                            Left_GabionLength, Left_GabionThickness, LCrest, LHardSh);
                    }

                    selectionSet1 = FilterXDataEntities("AECCUTFILL", "CrustTopR", layerName);
                    AcadLWPolyline RCrest =
                    (AcadLWPolyline)selectionSet1.Item(0);
                    selectionSet1 = FilterXDataEntities("AECCUTFILL", "ShldrFillR", layerName);
                    AcadLWPolyline RHardSh =
                    (AcadLWPolyline)selectionSet1.Item(0);

                    if (StateRight)
                    {
                        // The right side passes -1 and negates the bottom leg, slope thickness,
                        // curtain wall thickness and gabion length. The other values, such as
                        // depth, weep-hole settings and gabion thickness, pass unchanged.
                        createSlopeProtectionLines(-1, layerName, Right_AreasYieldEquivalentLtr, -Right_ReadyMixConcreteZ, Right_RoundingR, -Right_SlopeThick,
                                                            Right_CurtainWallDEPTH, -Right_CurtainWallThickness, Right_WeepHoleDia, Right_FirstWeepHoleOffset, Right_WeepHoleInterval, Right_GravelBackingRadius, StateGabionRight,
                                                            -Right_GabionLength, Right_GabionThickness, RCrest, RHardSh);
                
                    }

                }

            }
            catch (System.Exception ex)
            {
                // Logs the date and the exception text to ErrorLogPath; layers after the failing
                // one are not processed.
                ErrorOccurred = true;
                using (System.IO.StreamWriter objStreamWriter = new System.IO.StreamWriter(ErrorLogPath, true))
                {
                    objStreamWriter.WriteLine(DateTime.Now.ToLongDateString());
                    objStreamWriter.WriteLine("Layer: ");
                    objStreamWriter.WriteLine(ex.ToString());

                }
            }
            if (ErrorOccurred)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done!");
        }
        /// <summary>
        /// Forwards the layer values from LayerFirstOnRestOffCustom to the list-taking
        /// UndulationLine overload.
        /// </summary>
        [CommandMethod("UndulationLine")]
        public void UndulationLine()
        {
            string layerName = "";
            List<double> lyrs = LayerFirstOnRestOffCustom(ref layerName);
            UndulationLine(lyrs);
        }
    }
}

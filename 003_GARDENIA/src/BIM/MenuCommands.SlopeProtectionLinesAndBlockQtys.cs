/*
 * Builds per-station reports and slope-protection drawing geometry for a cross-section model. Each
 * station value is formatted to three decimals and used as the key to find tagged polylines and
 * layers. UndulationLine and BlockQtys each ask for a CSV path, write a header, then append rows
 * per station. Any exception is logged to ErrorLogPath and reported in the completion message.
 * createSlopeProtectionLines reads points stored in a polyline's AECCUTFILL XData, draws a closed
 * protection outline with weep holes, gravel backing and an optional gabion, and tags each shape
 * with XData quantities. SeparateSDL_From_TDL copies the tail of a polyline into a new red
 * polyline, and GenerateSDL_From_TDLs runs it on the left and right lines of every station.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.Windows;
using Autodesk.AutoCAD.Geometry;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.PlottingServices;
using AutoCAD;

namespace GARDENIA.BIM

{
    public partial class MenuCommands
    {
        /// <summary>
        /// Writes one CSV row per station. The left and right ground lines are trimmed at the
        /// marker points held in the SGTop lines' XData and joined into one profile. The profile's
        /// length is then split at x = 0 into Left and Right parts. Any exception stops the
        /// remaining stations and is logged.
        /// </summary>
        public void UndulationLine(List<double> lyrs)
        {
            // Set only by the catch block; it chooses which completion message is shown.
            bool flg = false;
            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            string layerData = "", fileData;
            try
            {
                saveFileDialog1.Filter = "*csv|*csv";
                saveFileDialog1.FileName = "UndulationLine";
                saveFileDialog1.AddExtension = true;
                saveFileDialog1.DefaultExt = "csv";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                   

                    layerData = "";
                    fileData = "Station,Left,Right,Total,HorzLen";
                    // Opening with append set to false overwrites any existing file, so the header
                    // is the first line. Each row below is added by its own appending writer.
                    using (StreamWriter outfile = new StreamWriter(saveFileDialog1.FileName, false))
                    {
                        outfile.WriteLine(fileData);
                    }

                    //Selection Sets
                    AcadSelectionSet ss1 = null;
                    AcadSelectionSet ss2 = null;

                    foreach (double station in lyrs)
                    {
                        double lyr = Convert.ToDouble(station);
                        List<double> unPts = new List<double>();

                        // The station formatted to three decimals (1250 becomes "1250.000") is
                        // both the XData key passed to FilterXDataEntities and the Station column.
                        layerData = lyr.ToString("#0.000");

                        ss1 = FilterXDataEntities("AECCUTFILL", "OGLL", layerData);
                        // Only the first entity of the selection is used, read as a flat x,y
                        // coordinate array.
                        AcadLWPolyline lightweightPolyline1 = (AcadLWPolyline)ss1.Item(0);
                        double[] firstPoint1 = (double[])lightweightPolyline1.Coordinates;

                        ss1 = FilterXDataEntities("AECCUTFILL", "SGTopL", layerData);
                        AcadLWPolyline lw1 = (AcadLWPolyline)ss1.Item(0);
                        object xDataType1;
                        object xDataValue1;
                        lw1.GetXData("AECCUTFILL", out xDataType1, out xDataValue1);
                        object[] retVal1 = (object[])xDataValue1;
                        // Element 7 of the SGTopL line's AECCUTFILL XData is read as a point; its
                        // x is where the left part of the profile begins.
                        double[] sbp1 = (double[])retVal1[7];

                        // Walks the left ground line backwards from its last vertex, prepending
                        // each vertex until one lies at or left of the marker x. The marker point
                        // is prepended instead of that vertex, so the list runs left to right.
                        // Example: vertices x = -9, -6, -3, 0 with marker x -7 give marker, -6,
                        // -3, 0. If no vertex qualifies, all are kept and no marker is added.
                        for (int i = firstPoint1.Length - 2; i >= 0; i -= 2)
                        {
                            if (firstPoint1[i] <= sbp1[0])
                            {
                                unPts.Insert(0, sbp1[1]);
                                unPts.Insert(0, sbp1[0]);
                                break;
                            }
                            unPts.Insert(0, firstPoint1[i + 1]);
                            unPts.Insert(0, firstPoint1[i]);
                        }

                        ss1 = FilterXDataEntities("AECCUTFILL", "OGLR", layerData);
                        lightweightPolyline1 = (AcadLWPolyline)ss1.Item(0);
                        firstPoint1 = (double[])lightweightPolyline1.Coordinates;

                        // The same XData element on the SGTopR line gives the right-hand end
                        // marker.
                        ss1 = FilterXDataEntities("AECCUTFILL", "SGTopR", layerData);
                        lw1 = (AcadLWPolyline)ss1.Item(0);
                        lw1.GetXData("AECCUTFILL", out xDataType1, out xDataValue1);
                        retVal1 = (object[])xDataValue1;
                        double[] sbp2 = (double[])retVal1[7];

                        // Continues along the right ground line from its second vertex, so its
                        // first vertex is never added. Vertices are appended until one reaches or
                        // passes the right marker x, which is appended in its place.
                        for (int i = 2; i < firstPoint1.Length - 1; i += 2)
                        {
                            if (firstPoint1[i] >= sbp2[0])
                            {
                                unPts.Add(sbp2[0]);
                                unPts.Add(sbp2[1]);
                                break;
                            }
                            unPts.Add(firstPoint1[i]);
                            unPts.Add(firstPoint1[i + 1]);
                        }

                        // total sums the 2D segment lengths. positiveSum is reset to the running
                        // total whenever a segment ends at x <= 0, so it ends as the length up to
                        // the last such point. Example: points (-4,0), (0,3), (4,0). The first
                        // segment is 5 and ends at x 0, so positiveSum is 5; the second adds 5,
                        // giving a total of 10.
                        double total = 0, positiveSum = 0;
                        // The bound Count - 3 keeps unPts[i + 3] inside the list; with fewer than
                        // two points nothing is summed.
                        for (int i = 0; i < unPts.Count - 3; i += 2)
                        {
                            double[] firstPT = { unPts[i], unPts[i + 1], 0 };
                            double[] secondPT = { unPts[i + 2], unPts[i + 3], 0 };

                            total += TerrainLib.MathFunctions.GetDistTwoPts2D(firstPT, secondPT);
                            if (unPts[i+2] <= 0)
                            {
                                positiveSum = total;
                            }
                        }
                        
                        using (StreamWriter outfile = new StreamWriter(saveFileDialog1.FileName, true))
                        {
                            // Columns are station, Left (positiveSum), Right (total minus Left),
                            // Total, and HorzLen, the absolute x distance between the first and
                            // last profile points (8 in the example above).
                            outfile.WriteLine( layerData + "," + positiveSum.ToString("#0.000") +  ","+ (total - positiveSum).ToString("#0.000") + "," + total.ToString("#0.000")
                                + "," + Math.Abs(unPts[unPts.Count - 2] -unPts[0]).ToString("#0.000") );
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                // The log receives the date, a "Layer: " label and the full exception text.
                flg = true;
                using (StreamWriter outfile = new StreamWriter(ErrorLogPath, true))
                {
                    outfile.WriteLine(DateTime.Now.ToLongDateString());
                    outfile.WriteLine("Layer: ");
                    outfile.WriteLine(ex.ToString());
                }
            }
            if (flg)
                System.Windows.Forms.MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                System.Windows.Forms.MessageBox.Show("Done! Report written at " + saveFileDialog1.FileName);

        }

        /// <summary>
        /// Draws Type 2a slope protection for one side at one station. side is 1 for left and -1
        /// for right, and it flips the bulge signs and gravel direction. lw1's AECCUTFILL XData
        /// supplies tbp1 (element 5) and sbp1 (element 7), while lw1a supplies the end vertices the
        /// outline starts from.
        /// </summary>
        private void createSlopeProtectionLines(double side, string ly,double startDepth,double startBtmHozLeg, double innerRoundingRad, double protectionThickness,
            double curtainDepth, double curtainThickness, double WeepHoleDia, double firstWeepHoleOffset, double weepHoleInterval,
            double gravelBackingH, bool gabbionRequired, double gabionLength, double gabionThickness,  AcadLWPolyline lw1, AcadLWPolyline lw1a)
        {
            object xDataType1;
            object xDataValue1;
            lw1.GetXData("AECCUTFILL", out xDataType1, out xDataValue1);
            object[] retVal1 = (object[])xDataValue1;
            //define TDL, SDL points for SDL left
            double[] tbp1 = (double[])retVal1[5];
            double[] sbp1 = (double[])retVal1[7];

            // This counts the numbers in the flat coordinate array, two per vertex, so lwa1Length
            // / 2 is the vertex count.
            int lwa1Length = ((double[])lw1a.Coordinates).Length;

            // Splits lw1 at the tbp1 vertex into a separate red SDL polyline; the returned
            // polyline is not used further here.
            AcadLWPolyline sdll = SeparateSDL_From_TDL(side, ly, lw1, tbp1);

            // First Segment
            double[] ptOffsetSDL, ptOffsetSDLy,ptSDL;
            // On the left the outline starts at lw1a's second-last vertex and heads to its last;
            // on the right the order is reversed. ptSDL is lw1a's first vertex on the left or its
            // third-last on the right, and it only serves the height test below.
            if (side == 1)
            {
                ptOffsetSDL = new double[2] { ((double[])lw1a.Coordinates)[lwa1Length - 4], ((double[])lw1a.Coordinates)[lwa1Length - 3] };
                ptOffsetSDLy = new double[2] { ((double[])lw1a.Coordinates)[lwa1Length - 2], ((double[])lw1a.Coordinates)[lwa1Length - 1] };
                ptSDL = new double[2] { ((double[])lw1a.Coordinates)[0], ((double[])lw1a.Coordinates)[1] };
            }
            else
            {
                ptOffsetSDL = new double[2] { ((double[])lw1a.Coordinates)[lwa1Length - 2], ((double[])lw1a.Coordinates)[lwa1Length - 1] };
                ptOffsetSDLy = new double[2] { ((double[])lw1a.Coordinates)[lwa1Length - 4], ((double[])lw1a.Coordinates)[lwa1Length - 3] };
                ptSDL = new double[2] { ((double[])lw1a.Coordinates)[lwa1Length - 6], ((double[])lw1a.Coordinates)[lwa1Length - 5] };
            }

            double totalLen = 0,endLen=0;
            AcadLWPolyline lw0 = null;
            // Nothing is drawn unless ptSDL is above sbp1; the weep holes and gabion are inside
            // this block too.
            if (ptSDL[1] > sbp1[1])
            {
                double[] xyVals = { ptOffsetSDL[0], ptOffsetSDL[1], ptOffsetSDLy[0], ptOffsetSDLy[1], sbp1[0], sbp1[1]};
                // lwa1Length / 2 - 2 is the index of the second-last vertex, so this is the bulge
                // of lw1a's last segment. Multiplying by side reuses it on the first segment,
                // since traversing an arc in reverse flips its bulge sign.
                double bulge = lw1a.GetBulge(lwa1Length / 2 - 2);

                lw0 = ThisDrawing.ModelSpace.AddLightWeightPolyline(xyVals);
                lw0.SetBulge(0, side * bulge);
                lw0.Layer = ly;
                lw0.Elevation = sbp1[2];
                // Drops straight down from sbp1 by curtainDepth. totalLen is captured here, so it
                // covers the arc, the line to sbp1 and the curtain drop.
                double[] nextPT1 = { sbp1[0], sbp1[1]- curtainDepth };
                lw0.AddVertex((((double[])lw0.Coordinates).Length) / 2, nextPT1);
                totalLen = lw0.Length;

                // The curtain bottom steps curtainThickness in +x on both sides.
                nextPT1[0] = sbp1[0] + curtainThickness;
                nextPT1[1] = sbp1[1] - curtainDepth;
                lw0.AddVertex((((double[])lw0.Coordinates).Length) / 2, nextPT1);

                // ld1 is a temporary vertical line at the curtain's inner face, running from its
                // bottom to 100 units above sbp1. It only serves to find where the offset face
                // crosses it.
                AcadLine ld1 = ThisDrawing.ModelSpace.AddLine(new double[] { sbp1[0] + curtainThickness, sbp1[1] - curtainDepth, sbp1[2] }, new double[] { sbp1[0] + curtainThickness, sbp1[1] + 100, sbp1[2] });
                // The line from lw1a's far end vertex to sbp1 is offset by protectionThickness to
                // give the inner face of the protection. Only the first entity Offset returns is
                // used, and the source line is deleted.
                AcadLine curtainLine = ThisDrawing.ModelSpace.AddLine(new double[] { ptOffsetSDLy[0], ptOffsetSDLy[1], sbp1[2] }, sbp1);

                object[] lines1 = (object[])curtainLine.Offset(protectionThickness);
                AcadLine curtainLineOffset = (AcadLine)lines1[0];
                curtainLine.Delete();
                // With acExtendNone, the offset face must actually cross ld1 within both lines'
                // lengths.
                double[] intersect1 = (double[])curtainLineOffset.IntersectWith(ld1, AcExtendOption.acExtendNone);
                ld1.Delete();


                nextPT1[0] = intersect1[0];
                nextPT1[1] = intersect1[1];
                lw0.AddVertex((((double[])lw0.Coordinates).Length) / 2, nextPT1);

                // The offset line's start point becomes nextPT2; its height also sets how many
                // weep holes are drawn.
                double[] nextPT2 = { ((double[])curtainLineOffset.StartPoint)[0], ((double[])curtainLineOffset.StartPoint)[1] };
                lw0.AddVertex((((double[])lw0.Coordinates).Length) / 2, nextPT2);
                curtainLineOffset.Delete();

                if (side == 1)
                {
                    // Base corner: the start vertex moved by -startBtmHozLeg in x and -startDepth
                    // in y on both sides.
                    nextPT1[0] = ((double[])lw1a.Coordinates)[lwa1Length - 4] - startBtmHozLeg;
                    nextPT1[1] = ((double[])lw1a.Coordinates)[lwa1Length - 3] - startDepth;
                }
                else
                {
                    nextPT1[0] = ((double[])lw1a.Coordinates)[lwa1Length - 2] - startBtmHozLeg;
                    nextPT1[1] = ((double[])lw1a.Coordinates)[lwa1Length - 1] - startDepth;
                }

                lw0.AddVertex((((double[])lw0.Coordinates).Length) / 2, nextPT1);

                double[] pt1 = { nextPT1[0], nextPT1[1] };
                double[] pt2 = { nextPT1[0], nextPT1[1] - innerRoundingRad };

                // The bulge of an arc is the tangent of a quarter of its included angle, so an
                // angle of pi/2 gives tan(pi/8), about 0.414. Index count - 2 is the segment from
                // nextPT2 to the base corner just added, and -side sets its turn for each side.
                double roundAngle = GetAngleBetweenTwoLines2D(pt1, pt2, nextPT2, pt2);
                double bulge2 = Math.Tan(roundAngle / 4);
                lw0.SetBulge(((((double[])lw0.Coordinates).Length) / 2) - 2, -side * bulge2);

                if (side == 1)
                {
                    // Last vertex is directly below the start vertex by startDepth; Closed then
                    // adds the segment back to the start.
                    nextPT1[0] = ((double[])lw1a.Coordinates)[lwa1Length - 4];
                    nextPT1[1] = ((double[])lw1a.Coordinates)[lwa1Length - 3] - startDepth;
                }
                else
                {
                    nextPT1[0] = ((double[])lw1a.Coordinates)[lwa1Length - 2];
                    nextPT1[1] = ((double[])lw1a.Coordinates)[lwa1Length - 1] - startDepth;
                }

                lw0.AddVertex((((double[])lw0.Coordinates).Length) / 2, nextPT1);
                // Length is read before Closed is set, so the closing segment is excluded.
                // Example: Length 30, totalLen 12, curtainThickness 0.5 gives endLen 17.5 on the
                // left and 18.5 on the right.
                endLen = lw0.Length - totalLen - side * curtainThickness;
                lw0.Closed = true;
                lw0.color = ACAD_COLOR.acYellow;

                // The DXF group codes are 1001 for the application name, 1000 for a string, 1003
                // for a layer name and 1040 for reals. The reals hold totalLen, endLen and area,
                // each rounded to three decimals.
                var xData1 = new short[] { 1001, 1000, 1003, 1040, 1040, 1040 };
                var xData2 = new object[] { "AECCUTFILL_SlopeProt", ((side==1) ? "Type2aLeft" : "Type2aRight"), ly.ToString(), Math.Round(totalLen, 3), Math.Round(endLen, 3), Math.Round(lw0.Area, 3) };

                lw0.SetXData(xData1, xData2);

                //Create Weep Hole
                for (int j = 0; j < (int)(nextPT2[1] - sbp1[1]) / weepHoleInterval; j++)
                {
                    // The cast truncates only the rise from sbp1 to nextPT2 before dividing by the
                    // interval. Example: rise 7.8 and interval 2 give 7 / 2 = 3.5, so j runs 0 to
                    // 3 and four holes are drawn. The first hole sits firstWeepHoleOffset above
                    // sbp1, and the rest follow every weepHoleInterval.
                    double[] wp1 = { sbp1[0], sbp1[1] + firstWeepHoleOffset + j * weepHoleInterval, sbp1[2] };
                    // wp2 lies 10 units toward the side; templine1 is a short horizontal probe
                    // across the outline.
                    double[] wp2 = { sbp1[0] + side * 10, sbp1[1] + firstWeepHoleOffset + j * weepHoleInterval, sbp1[2] };

                    AcadLine templine1 = ThisDrawing.ModelSpace.AddLine(wp1, wp2);
                    double[] centerWeep = new double[3];
                    AcadLWPolyline lightweightPolyline4 = null;
                    // Move shifts by the displacement wp2 - wp1: up half a diameter, down a full
                    // diameter, then up half again. The probe therefore sits at the hole's top
                    // edge, its bottom edge and finally its centre line. The step stays right even
                    // after wp1 is replaced by intersection points.
                    for (int i = 0; i < 3; i++)
                    {
                        if (i == 0 || i == 2)
                        {
                            wp2[0] = wp1[0];
                            wp2[1] = wp1[1] + WeepHoleDia / 2;
                            templine1.Move(wp1, wp2);
                        }
                        if (i == 1)
                        {
                            wp2[0] = wp1[0];
                            wp2[1] = wp1[1] - WeepHoleDia;
                            templine1.Move(wp1, wp2);
                        }
                        double[] test1 = (double[])templine1.IntersectWith(lw0, AcExtendOption.acExtendNone);
                        // A pass expects exactly two crossings (six coordinates) and draws the
                        // chord between them on ly; any other result only shows a message.
                        if (test1.Length == 6)
                        {
                            wp1[0] = test1[0];
                            wp1[1] = test1[1];
                            wp1[2] = test1[2];
                            wp2[0] = test1[3];
                            wp2[1] = test1[4];
                            wp2[2] = test1[5];

                            AcadLine segConcLine = ThisDrawing.ModelSpace.AddLine(wp1, wp2);
                            segConcLine.Layer = ly;
                            // The third pass is the centre line. Its outer crossing (greater x on
                            // the left, smaller on the right) becomes centerWeep, which stays
                            // 0,0,0 if that pass fails.
                            if (i == 2)
                            {
                                segConcLine.LinetypeScale = 1;
                                segConcLine.Lineweight = ACAD_LWEIGHT.acLnWt000;
                                if (side == 1)
                                {
                                    if (wp2[0] > wp1[0])
                                        centerWeep = wp2;
                                    else
                                        centerWeep = wp1;
                                }
                                else
                                {
                                    if (wp2[0] < wp1[0])
                                        centerWeep = wp2;
                                    else
                                        centerWeep = wp1;
                                }
                            }
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Weephole CL intersection error");
                        }
                    }

                    // Gravel backing starts as a two-vertex line one diameter below centerWeep,
                    // running gravelBackingH toward the side. c5 is its start at the outline's
                    // elevation.
                    double[] centerWeepTop = { centerWeep[0], centerWeep[1] - WeepHoleDia, centerWeep[0] + side * gravelBackingH, centerWeep[1] - WeepHoleDia };
                    double[] c5 = { centerWeepTop[0], centerWeepTop[1], sbp1[2] };

                    lightweightPolyline4 = ThisDrawing.ModelSpace.AddLightWeightPolyline(centerWeepTop);

                    // Extending the backing line, its outer crossing with the outline is chosen by
                    // side as above, and the line is moved so it starts there. At least two
                    // crossings are needed for test2[3] to exist.
                    double[] test2 = (double[])lightweightPolyline4.IntersectWith(lw0, AcExtendOption.acExtendThisEntity);
                    if (side == 1)
                    {
                        if (test2[0] > test2[3])
                            centerWeep = new double[3] { test2[0], test2[1], test2[2] };
                        else
                            centerWeep = new double[3] { test2[3], test2[4], test2[5] };
                    }
                    else
                    {
                        if (test2[0] < test2[3])
                            centerWeep = new double[3] { test2[0], test2[1], test2[2] };
                        else
                            centerWeep = new double[3] { test2[3], test2[4], test2[5] };
                    }

                    lightweightPolyline4.Move(c5, centerWeep);

                    // A 0.1 vertical probe from the backing line's end, extended, meets the
                    // outline; the lower crossing becomes the gravel top.
                    nextPT1 = new double[3] { ((double[])lightweightPolyline4.Coordinates)[2], ((double[])lightweightPolyline4.Coordinates)[3], sbp1[2] };
                    AcadLine templine2 = ThisDrawing.ModelSpace.AddLine(nextPT1, new double[] { nextPT1[0], nextPT1[1] + 0.1, sbp1[2] });
                    double[] test3 = (double[])templine2.IntersectWith(lw0, AcExtendOption.acExtendThisEntity);
                    double[] gravelTopPT;
                    if (test3[1] < test3[4])
                        gravelTopPT = new double[2] { test3[0], test3[1] };
                    else
                        gravelTopPT = new double[2] { test3[3], test3[4] };

                    templine2.Delete();
                    // Inserting at index 2 appends a third vertex, and closing makes the backing a
                    // triangle.
                    lightweightPolyline4.AddVertex(2, gravelTopPT);
                    lightweightPolyline4.Closed = true;
                    lightweightPolyline4.color = ACAD_COLOR.acYellow;
                    lightweightPolyline4.Layer = ly;
                    templine1.Delete();
                    // Tags the backing with its side and area, using the same group code pattern
                    // as the outline.
                    var xData3 = new short[] { 1001, 1000, 1003, 1040 };
                    var xData4 = new object[] { "AECCUTFILL_SlopeProt", ((side == 1) ? "WeepHoleGravelBackingLeft" : "WeepHoleGravelBackingRight"), ly.ToString(), Math.Round(lightweightPolyline4.Area, 3) };

                    lightweightPolyline4.SetXData(xData3, xData4);
                }

                if (gabbionRequired)
                {
                    // The gabion is a rectangle hanging from sbp1, gabionLength toward -x on both
                    // sides and gabionThickness deep.
                    double[] nextPT3 = { sbp1[0] - gabionLength, sbp1[1], sbp1[0] - gabionLength, sbp1[1] - gabionThickness, sbp1[0], sbp1[1] - gabionThickness, sbp1[0], sbp1[1] };
                    AcadLWPolyline gLW = ThisDrawing.ModelSpace.AddLightWeightPolyline(nextPT3);
                    gLW.Closed = true;
                    gLW.Layer = ly;
                    gLW.Elevation = sbp1[2];
                    var xData5 = new short[] { 1001, 1000, 1003, 1040 };
                    var xData6 = new object[] { "AECCUTFILL_SlopeProt", ((side == 1) ? "GabionLeft" : "GabionRight"), ly.ToString(), Math.Round(gLW.Area, 3) };
                    gLW.SetXData(xData5, xData6);
                }


            }
        }

        /// <summary>
        /// Finds the first vertex of lw1 equal to sbp1 after rounding both to three decimals, so
        /// 10.0004 matches 10.0001. It copies that vertex and all later ones into a new red
        /// polyline on layer ly, tagged AECCUTFILL_SDL with its side and layer. Callers pass tbp1
        /// as sbp1. It returns null when no vertex matches.
        /// </summary>
        private static AcadLWPolyline SeparateSDL_From_TDL(double side, string ly, AcadLWPolyline lw1, double[] sbp1)
        {
            int noOfElements = ((double[])lw1.Coordinates).Length;

            AcadLWPolyline sdl = null;
            for (int i = 0; i < noOfElements; i += 2)
            {
                if (Math.Round(sbp1[0], 3) == Math.Round(((double[])lw1.Coordinates)[i], 3) &&
                    Math.Round(sbp1[1], 3) == Math.Round(((double[])lw1.Coordinates)[i + 1], 3))
                {
                    // Numbers from index i to the end. Example: 10 numbers (5 vertices) matched at
                    // i = 4 copy 6 numbers, the last three vertices.
                    double[] tdlPts = new double[noOfElements - i];
                    for (int j = 0; j < noOfElements - i; j++)
                    {
                        tdlPts[j] = ((double[])lw1.Coordinates)[i + j];
                    }

                    sdl = ThisDrawing.ModelSpace.AddLightWeightPolyline(tdlPts);
                    sdl.Layer = ly;
                    sdl.color = ACAD_COLOR.acRed;
                    var xData1 = new short[] { 1001, 1000, 1003 };
                    var xData2 = new object[] { "AECCUTFILL_SDL", ((side == 1) ? "SDLLeft" : "SDLRight"), ly.ToString() };

                    sdl.SetXData(xData1, xData2);
                    break;
                }

            }
            return sdl;
        }

        /// <summary>
        /// For each station from LayerFirstOnRestOff, takes the first CrustTopL and CrustTopR
        /// polylines, reads element 5 of each one's XData, and splits an SDL polyline off at that
        /// point. Left is side 1 and right is side -1, and the returned polylines are not kept.
        /// </summary>
        public void GenerateSDL_From_TDLs()
        {
            string layerData = "";
            List<double> lyrs = LayerFirstOnRestOff(ref layerData);
            //Selection Sets
            AcadSelectionSet ss1 = null;

            foreach (double layer in lyrs)
            {
                double lyr = Convert.ToDouble(layer);
                layerData = lyr.ToString("#0.000");

                ss1 = FilterXDataEntities("AECCUTFILL", "CrustTopL", layerData);
                AcadLWPolyline lw1 = (AcadLWPolyline)ss1.Item(0);
                object xDataType1;
                object xDataValue1;
                lw1.GetXData("AECCUTFILL", out xDataType1, out xDataValue1);
                object[] retVal1 = (object[])xDataValue1;
                //define TDL, SDL points for SDL left
                double[] tbp1 = (double[])retVal1[5];

                AcadLWPolyline sdl = SeparateSDL_From_TDL(1, layerData, lw1, tbp1);

                ss1 = FilterXDataEntities("AECCUTFILL", "CrustTopR", layerData);
                lw1 = (AcadLWPolyline)ss1.Item(0);
                lw1.GetXData("AECCUTFILL", out xDataType1, out xDataValue1);
                retVal1 = (object[])xDataValue1;
                //define TDL, SDL points for SDL Right
                tbp1 = (double[])retVal1[5];

                sdl = SeparateSDL_From_TDL(-1, layerData, lw1, tbp1);
            }

        }

        /// <summary>
        /// Command entry: gets the station list from LayerFirstOnRestOffCustom and runs the report
        /// overload.
        /// </summary>
        [CommandMethod("BlockQtys")]

        public void BlockQtys()
        {

            string layerData = "";
            List<double> lyrs = LayerFirstOnRestOffCustom(ref layerData);
            BlockQtys(lyrs);
        }

        /// <summary>
        /// Writes "Station,BlockName,Nos" rows: for each station, the number of inserts of each
        /// block named in xmlDataSet.Blocks on that station's layer.
        /// </summary>
        public void BlockQtys(List<double> lyrs)
        {
            bool flg = false;
            try
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog1.Filter = "*csv|*csv";
                saveFileDialog1.FileName = "BlocksQtys";
                saveFileDialog1.AddExtension = true;
                saveFileDialog1.DefaultExt = "csv";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {

                    string layerData = "", fileData;

                    layerData = "";
                    fileData = "Station,BlockName,Nos";

                    using (StreamWriter outfile = new StreamWriter(saveFileDialog1.FileName, false))
                    {
                        outfile.WriteLine(fileData);
                    }

                    //Selection Sets

                    foreach (double station in lyrs)
                    {
                        double lyr = Convert.ToDouble(station);
                        // Reset per station, so a block name repeated in the table is counted only
                        // once per station.
                        List<string> excludedBlocks = new List<string>();
                        layerData = lyr.ToString("#0.000");
                        ((AcadLayer)ThisDrawing.Layers.Item(layerData)).LayerOn = true;

                        // The station layer is switched on and the view zoomed to the whole
                        // drawing before counting; the layer is switched off again afterwards.
                        ThisDrawing.Application.ZoomAll();

                        foreach (DimSettings.BlocksRow item in xmlDataSet.Blocks.Rows)
                        {
                            if (!excludedBlocks.Contains(item.BlockRef))
                            {
                                excludedBlocks.Add(item.BlockRef);
                                // Filter: code 0 INSERT, code 2 the block name, code 8 the station
                                // layer, so only this block's references on this layer are
                                // counted.
                                short[] groupCodes = new short[3];
                                object[] dataValues = new object[3];
                                groupCodes[0] = (short)DxfCode.Start;
                                dataValues[0] = "INSERT";
                                groupCodes[1] = 2;
                                dataValues[1] = item.BlockRef;
                                groupCodes[2] = 8;
                                dataValues[2] = layerData;


                                AcadSelectionSet SSAdded = null;
                                try
                                {
                                    // An existing set named SSA is deleted so the name can be
                                    // added again. The empty catch covers the case where no such
                                    // set exists.
                                    ThisDrawing.SelectionSets.Item("SSA").Delete();
                                }
                                catch { }
                                SSAdded = ThisDrawing.SelectionSets.Add("SSA");
                                // The window corners are the extreme double values so any
                                // coordinate falls inside; the filter alone decides what is
                                // counted.
                                double[] LLPt = { double.MinValue, double.MinValue, 0 };
                                double[] URPt = { double.MaxValue, double.MaxValue, 0 };
                                SSAdded.Select(AcSelect.acSelectionSetWindow, LLPt, URPt, groupCodes, dataValues);
                                using (StreamWriter outfile = new StreamWriter(saveFileDialog1.FileName, true))
                                {
                                    outfile.WriteLine(layerData + "," + item.BlockRef + "," + SSAdded.Count.ToString());
                                }
                            }
                        }
                        ((AcadLayer)ThisDrawing.Layers.Item(layerData)).LayerOn = false;
                    }
                    // Every station layer is off after the loop, so the first station's layer is
                    // switched back on if there is one.
                    if (lyrs.Count > 0)
                        ((AcadLayer)ThisDrawing.Layers.Item(lyrs[0].ToString("#0.000"))).LayerOn = true;
                }

            }
            catch (System.Exception ex)
            {
                // An exception stops the remaining stations; the date and exception text go to the
                // log.
                flg = true;
                using (StreamWriter outfile = new StreamWriter(ErrorLogPath, true))
                {
                    outfile.WriteLine(DateTime.Now.ToLongDateString());
                    outfile.WriteLine("Layer: ");
                    outfile.WriteLine(ex.ToString());
                }
            }
            if (flg)
                System.Windows.Forms.MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                System.Windows.Forms.MessageBox.Show("Done!");
        }


        /// <summary>
        /// Command entry: gets the station list from LayerFirstOnRestOffCustom and passes it to the
        /// overload that takes the list.
        /// </summary>
        [CommandMethod("MortarRipRapQtys")]
        public void MortarRipRapQtys()
        {

            string layerData = "";
            List<double> lyrs = LayerFirstOnRestOffCustom(ref layerData);
            MortarRipRapQtys(lyrs);
        }

    }
}

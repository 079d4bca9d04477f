/*
 * Splits the cut and fill regions of a cross section at a left and a right breakline offset, and
 * extends the formation line with berm steps before areas are computed. GetBreakLineSectionAreas
 * builds a vertical separation line on each side. For every region it then splits it through
 * RegionSplitting, moves it whole into the breakline outputs, or keeps it, summing the areas of
 * what it moves. The kept parts then replace the caller's region lists.
 * CrossSectionWithBermsAndToePoints reruns MathFunctions.CrossSectionsOfTwoLines_Mod, inserting
 * berm points while a toe rises or falls past the berm constraints, and the rest declares the
 * form's drawing, grid and view state and builds the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using TerrainLib;
using System.Collections;

namespace CS
{
    public partial class frmCrossSec : Form
    {
        /// <summary>
        /// Partitions each side's cut and fill regions against a vertical line offset from the
        /// ground line's end, sending what lies beyond the offset into the Breakline outputs and
        /// leaving the rest in the ref lists. The two sides are independent, and a side whose
        /// offset is zero keeps its lists' contents. Each area output starts at zero and is the sum
        /// of MathFunctions.GetAreaOfPolygon2D over the regions added to the matching Breakline
        /// list.
        /// </summary>
        private static void GetBreakLineSectionAreas(ref ArrayList RegionsArrayListCutL, ref ArrayList RegionsArrayListFillL, ref ArrayList RegionsArrayListCutR, ref ArrayList RegionsArrayListFillR, double[] GlineCoordsL, double[] GlineCoordsR,
                                                     out double BreaklineSectionCutL, out double BreaklineSectionCutR, out double BreaklineSectionFillL, out double BreaklineSectionFillR, out ArrayList BreaklineRegionsCutL, out ArrayList BreaklineRegionsFillL, out ArrayList BreaklineRegionsCutR, out ArrayList BreaklineRegionsFillR)
        {
            double[] Region = null;
            BreaklineSectionCutL = BreaklineSectionCutR = BreaklineSectionFillR = BreaklineSectionFillL = 0;
            BreaklineRegionsCutL = new ArrayList();
            BreaklineRegionsCutR = new ArrayList();
            BreaklineRegionsFillL = new ArrayList();
            BreaklineRegionsFillR = new ArrayList();

            // With a zero offset that side is skipped below, so its temp list starts as a copy of
            // the input and the rebuild at the end leaves the contents as they were. With a
            // nonzero offset it starts empty and receives only the parts kept on the near side of
            // the line.
            ArrayList tempArrayListcutL = drProj.LeftBreaklineOffset != 0 ? new ArrayList() : new ArrayList(RegionsArrayListCutL);
            ArrayList tempArrayListfillL = drProj.LeftBreaklineOffset != 0 ? new ArrayList() : new ArrayList(RegionsArrayListFillL);
            ArrayList tempArrayListcutR = drProj.RightBreakineOffset != 0 ? new ArrayList() : new ArrayList(RegionsArrayListCutR);
            ArrayList tempArrayListfillR = drProj.RightBreakineOffset != 0 ? new ArrayList() : new ArrayList(RegionsArrayListFillR);

            #region LEFT
            try
            {
                if (drProj.LeftBreaklineOffset != 0)
                {
                    // Vertical line at x = last left ground x minus the left offset, spanning
                    // 10000 below to 10000 above the last ground y. For example, a last ground
                    // point of (-12, 100) with offset 5 gives (-17, -9900) to (-17, 10100). The
                    // lower point comes first, which RegionSplitting relies on when it orients its
                    // two pieces.
                    double[] SeperationLine = {(-drProj.LeftBreaklineOffset)+GlineCoordsL[GlineCoordsL.Length-2],-10000+GlineCoordsL[GlineCoordsL.Length-1],
                                            (-drProj.LeftBreaklineOffset)+GlineCoordsL[GlineCoordsL.Length-2],10000+GlineCoordsL[GlineCoordsL.Length-1]};
                    for (int i = 0; i < RegionsArrayListCutL.Count; i++)
                    {
                        Region = (double[])RegionsArrayListCutL[i];
                        double[] Pnts = MathFunctions.PointOfInterSectionOfTwoLWPolylines(SeperationLine, 0, Region, 0);
                        double[] RegionLeft = null, RegionRight = null;

                        // A non-empty result holding more than three values means the line crosses
                        // the region, which is then split; fewer values mean it only touches it.
                        if (Pnts.Length != 0)
                        {
                            if (Pnts.Length > 3)
                            {
                                // On the left side, the piece to the right of the line (between
                                // the offset and the ground line's end, for a positive offset) is
                                // the breakline part. The left piece stays in the section.
                                RegionSplitting(Region, SeperationLine, out RegionLeft, out RegionRight);
                                BreaklineSectionCutL += MathFunctions.GetAreaOfPolygon2D(RegionRight);
                                BreaklineRegionsCutL.Add(RegionRight);
                                tempArrayListcutL.Add(RegionLeft);
                            }
                            else if (Pnts.Length < 4)/////////regions may gets close or overlaps but doesnot gets intersected
                            {
                                // Touching case: the first vertex not lying exactly on the line
                                // decides the side, and vertices with x equal to the line are
                                // skipped. A region whose every vertex is on the line goes into
                                // neither list. For example, vertex xs of -17, -17, -15 against a
                                // line at -17 let the third vertex send the region to the
                                // breakline lists.
                                for (int j = 0; j < Region.Length / 2; j++)
                                {
                                    if (Region[2 * j] > SeperationLine[0])
                                    {
                                        BreaklineSectionCutL += MathFunctions.GetAreaOfPolygon2D(Region);
                                        BreaklineRegionsCutL.Add(Region);
                                        break;
                                    }
                                    if (Region[2 * j] < SeperationLine[0])
                                    {
                                        tempArrayListcutL.Add(Region);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without an intersection the whole region lies on one side, so only
                            // its first vertex is tested. A first vertex exactly on the line
                            // counts as kept.
                            if (Region[0] > SeperationLine[0])
                            {
                                BreaklineSectionCutL += MathFunctions.GetAreaOfPolygon2D(Region);
                                BreaklineRegionsCutL.Add(Region);
                            }
                            else
                                tempArrayListcutL.Add(Region);
                        }
                    }

                    // Left fill regions go through the same three cases as the cut regions and
                    // accumulate into the fill outputs.
                    for (int i = 0; i < RegionsArrayListFillL.Count; i++)
                    {
                        Region = (double[])RegionsArrayListFillL[i];
                        double[] Pnts = MathFunctions.PointOfInterSectionOfTwoLWPolylines(SeperationLine, 0, Region, 0);
                        double[] RegionLeft = null, RegionRight = null;
                        if (Pnts.Length != 0)
                        {
                            if (Pnts.Length > 3)
                            {
                                RegionSplitting(Region, SeperationLine, out RegionLeft, out RegionRight);
                                BreaklineSectionFillL += MathFunctions.GetAreaOfPolygon2D(RegionRight);
                                BreaklineRegionsFillL.Add(RegionRight);
                                tempArrayListfillL.Add(RegionLeft);
                            }
                            else if (Pnts.Length < 4)
                            {
                                for (int j = 0; j < Region.Length / 2; j++)
                                {
                                    if (Region[2 * j] > SeperationLine[0])
                                    {
                                        BreaklineSectionFillL += MathFunctions.GetAreaOfPolygon2D(Region);
                                        BreaklineRegionsFillL.Add(Region);
                                        break;
                                    }
                                    if (Region[2 * j] < SeperationLine[0])
                                    {
                                        tempArrayListfillL.Add(Region);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (Region[0] > SeperationLine[0])
                            {
                                BreaklineSectionFillL += MathFunctions.GetAreaOfPolygon2D(Region);
                                BreaklineRegionsFillL.Add(Region);
                            }
                            else
                                tempArrayListfillL.Add(Region);
                        }
                    }
                }
            }
            catch
            {
                // Any exception in the left pass, including the messages thrown by
                // RegionSplitting, reaches the caller as this one message.
                throw new Exception("Error in breaklines calculation");
            }
            #endregion

            #region RIGHT

            try
            {
                if (drProj.RightBreakineOffset != 0)
                {
                    // Mirror of the left line, at x = first right ground x plus the right offset.
                    // It again runs from 10000 below to 10000 above that ground point's y, with
                    // the lower point first.
                    double[] SeperationLine = {(drProj.RightBreakineOffset)+GlineCoordsR[0],-10000+GlineCoordsR[1],
                                            (drProj.RightBreakineOffset)+GlineCoordsR[0],10000+GlineCoordsR[1]};
                    for (int i = 0; i < RegionsArrayListCutR.Count; i++)
                    {
                        Region = (double[])RegionsArrayListCutR[i];
                        double[] Pnts = MathFunctions.PointOfInterSectionOfTwoLWPolylines(SeperationLine, 0, Region, 0);
                        double[] RegionLeft = null, RegionRight = null;

                        // This side tests for null rather than for an empty array. An empty result
                        // therefore takes the vertex scan below, since its length is under four,
                        // and only a null result reaches the first-vertex test.
                        if (Pnts != null)
                        {
                            if (Pnts.Length > 3)
                            {
                                // On the right side the breakline part is the piece left of the
                                // line, between the ground line's start and the offset; the right
                                // piece stays in the section.
                                RegionSplitting(Region, SeperationLine, out RegionLeft, out RegionRight);
                                BreaklineSectionCutR += MathFunctions.GetAreaOfPolygon2D(RegionLeft);
                                BreaklineRegionsCutR.Add(RegionLeft);
                                tempArrayListcutR.Add(RegionRight);
                            }
                            else if (Pnts.Length < 4)/////////regions may gets close or overlaps but doesnot gets intersected
                            {
                                // Same scan as on the left with the comparisons mirrored: a first
                                // off-line vertex with smaller x sends the region to the breakline
                                // lists.
                                for (int j = 0; j < Region.Length / 2; j++)
                                {
                                    if (Region[2 * j] < SeperationLine[0])
                                    {
                                        BreaklineSectionCutR += MathFunctions.GetAreaOfPolygon2D(Region);
                                        BreaklineRegionsCutR.Add(Region);
                                        break;
                                    }
                                    if (Region[2 * j] > SeperationLine[0])
                                    {
                                        tempArrayListcutR.Add(Region);
                                        break;
                                    }
                                }
                            }
                        }
                        else////////////////////region is with normal shape(triagular or so).
                        {
                            // Mirrored first-vertex test: strictly left of the line goes to the
                            // breakline lists, and on or right of it is kept.
                            if (Region[0] < SeperationLine[0])
                            {
                                BreaklineSectionCutR += MathFunctions.GetAreaOfPolygon2D(Region);
                                BreaklineRegionsCutR.Add(Region);
                            }
                            else
                                tempArrayListcutR.Add(Region);
                        }
                    }

                    // Right fill regions follow the same cases as the right cut regions.
                    for (int i = 0; i < RegionsArrayListFillR.Count; i++)
                    {
                        Region = (double[])RegionsArrayListFillR[i];
                        double[] Pnts = MathFunctions.PointOfInterSectionOfTwoLWPolylines(SeperationLine, 0, Region, 0);
                        double[] RegionLeft = null, RegionRight = null;

                        if (Pnts != null)
                        {
                            if (Pnts.Length > 3)
                            {
                                RegionSplitting(Region, SeperationLine, out RegionLeft, out RegionRight);
                                BreaklineSectionFillR += MathFunctions.GetAreaOfPolygon2D(RegionLeft);
                                BreaklineRegionsFillR.Add(RegionLeft);
                                tempArrayListfillR.Add(RegionRight);
                            }
                            else if (Pnts.Length < 4)/////////regions may gets close or overlaps but doesnot gets intersected
                            {
                                for (int j = 0; j < Region.Length / 2; j++)
                                {
                                    if (Region[2 * j] < SeperationLine[0])
                                    {
                                        BreaklineSectionFillR += MathFunctions.GetAreaOfPolygon2D(Region);
                                        BreaklineRegionsFillR.Add(Region);
                                        break;
                                    }
                                    if (Region[2 * j] > SeperationLine[0])
                                    {
                                        tempArrayListfillR.Add(Region);
                                        break;
                                    }
                                }
                            }
                        }
                        else////////////////////region is with normal  shape(triagular or so).
                        {
                            if (Region[0] < SeperationLine[0])
                            {
                                BreaklineSectionFillR += MathFunctions.GetAreaOfPolygon2D(Region);
                                BreaklineRegionsFillR.Add(Region);
                            }
                            else
                                tempArrayListfillR.Add(Region);
                        }
                    }
                }
            }
            catch
            {
                // Any exception in the right pass is likewise replaced by this single message.
                throw new Exception("Error in breaklines calculation");
            }

            #endregion

            // The caller's ref variables are pointed at new lists holding the kept regions. The
            // ArrayList objects passed in are not changed, so other references to them still see
            // the old regions.
            RegionsArrayListCutL = new ArrayList();
            foreach (double[] region in tempArrayListcutL)
            {
                RegionsArrayListCutL.Add(region);
            }
            RegionsArrayListFillL = new ArrayList();
            foreach (double[] region in tempArrayListfillL)
            {
                RegionsArrayListFillL.Add(region);
            }
            RegionsArrayListCutR = new ArrayList();
            foreach (double[] region in tempArrayListcutR)
            {
                RegionsArrayListCutR.Add(region);
            }
            RegionsArrayListFillR = new ArrayList();
            foreach (double[] region in tempArrayListfillR)
            {
                RegionsArrayListFillR.Add(region);
            }
        }

        /// <summary>
        /// Splits a closed region that a straight line crosses twice into two vertex lists, walking
        /// its edges in clockwise order. Edges before the first crossing and after the second go to
        /// RLeft, and edges between the crossings go to RRight; each crossing ends one list's run
        /// and starts the other's. It throws when the line meets the region at fewer or more than
        /// two distinct points, or when the two points coincide to four decimals.
        /// </summary>
        private static void RegionSplitting(double[] SourceRegionCoordinates, double[] SeperationLineCoordinates, out double[] RegionLeft, out double[] RegionRight)
        {
            // Closes the ring by appending the first point when the last differs, so the loop also
            // visits the closing edge. For example, (0,0),(0,2),(2,2),(2,0) becomes five points
            // ending at (0,0).
            if (SourceRegionCoordinates[0] != SourceRegionCoordinates[SourceRegionCoordinates.Length - 2] ||
                SourceRegionCoordinates[1] != SourceRegionCoordinates[SourceRegionCoordinates.Length - 1])
            {
                List<double> SourceRegionCoordinatesNew = new List<double>();
                SourceRegionCoordinatesNew.AddRange(SourceRegionCoordinates);
                SourceRegionCoordinatesNew.AddRange(new double[] { SourceRegionCoordinates[0], SourceRegionCoordinates[1] });
                SourceRegionCoordinates = SourceRegionCoordinatesNew.ToArray();
            }
            
            double[] DummyArr = new double[SourceRegionCoordinates.Length / 2];
            // Reversing counter-clockwise input gives every region the same winding, which the
            // direction test at the end depends on.
            if (MathFunctions.Is2DPolygoninCCW(SourceRegionCoordinates))
                MathFunctions.Reverse2DPolyline(ref SourceRegionCoordinates, ref DummyArr);
            RegionLeft = null;
            RegionRight = null;
            List<double> RLeft = new List<double>();
            List<double> RRight = new List<double>();
            Points2DList pl2d = new Points2DList();
            double[] Pnt = null;
            // Trace for the clockwise square (0,0),(0,2),(2,2),(2,0),(0,0) and the line x = 1,
            // when only the top and bottom edges meet it. Edge 0 goes whole to RLeft. The top edge
            // hits (1,2), adding (0,2),(1,2) to RLeft and (1,2),(2,2) to RRight. The right edge
            // goes to RRight. The bottom edge hits (1,0), adding (2,0),(1,0) to RRight and
            // (1,0),(0,0) to RLeft. Points shared by consecutive edges appear twice.
            for (int i = 0; i < SourceRegionCoordinates.Length / 2 - 1; i++)
            {
                double[] P1 = { SourceRegionCoordinates[2 * i], SourceRegionCoordinates[2 * i + 1], 0 };
                double[] P2 = { SourceRegionCoordinates[2 * i + 2], SourceRegionCoordinates[2 * i + 3], 0 };
                double[] P3 = { SeperationLineCoordinates[0], SeperationLineCoordinates[1], 0 };
                double[] P4 = { SeperationLineCoordinates[2], SeperationLineCoordinates[3], 0 };
                Pnt = MathFunctions.GetIntersectPointTwoLines2D(P1, P2, P3, P4, false);
                if (Pnt != null)
                {
                    // A crossing already recorded, such as a vertex on the line that both
                    // adjoining edges report, is not counted again. Its edge is added whole to the
                    // list chosen by the current count.
                    if (!pl2d.ContainsPoint(Pnt))
                    {
                        pl2d.AddPoint(Pnt);
                        // First crossing: the edge's start and the crossing end RLeft's run, and
                        // the crossing and the edge's end begin RRight's.
                        if (pl2d.Count() == 1)
                        {
                            RLeft.AddRange(new double[] { SourceRegionCoordinates[2 * i], SourceRegionCoordinates[2 * i + 1] });
                            RLeft.AddRange(new double[] { Pnt[0], Pnt[1] });
                            RRight.AddRange(new double[] { Pnt[0], Pnt[1] });
                            RRight.AddRange(new double[] { SourceRegionCoordinates[2 * i + 2], SourceRegionCoordinates[2 * i + 3] });
                        }
                        else if (pl2d.Count() == 2)
                        {
                            // Second crossing: the edge's start and the crossing close RRight, and
                            // the crossing and the edge's end resume RLeft.
                            RRight.AddRange(new double[] { SourceRegionCoordinates[2 * i], SourceRegionCoordinates[2 * i + 1] });
                            RRight.AddRange(new double[] { Pnt[0], Pnt[1] });
                            RLeft.AddRange(new double[] { Pnt[0], Pnt[1] });
                            RLeft.AddRange(new double[] { SourceRegionCoordinates[2 * i + 2], SourceRegionCoordinates[2 * i + 3] });
                        }
                    }
                    else/////////have to add the last segment
                    {
                        if (pl2d.Count() == 0)
                        {
                            RLeft.AddRange(new double[] { SourceRegionCoordinates[2 * i], SourceRegionCoordinates[2 * i + 1], SourceRegionCoordinates[2 * i + 2], SourceRegionCoordinates[2 * i + 3] });
                        }
                        else if (pl2d.Count() == 1)
                        {
                            RRight.AddRange(new double[] { SourceRegionCoordinates[2 * i], SourceRegionCoordinates[2 * i + 1], SourceRegionCoordinates[2 * i + 2], SourceRegionCoordinates[2 * i + 3] });
                        }
                        else if (pl2d.Count() == 2)
                        {
                            RLeft.AddRange(new double[] { SourceRegionCoordinates[2 * i], SourceRegionCoordinates[2 * i + 1], SourceRegionCoordinates[2 * i + 2], SourceRegionCoordinates[2 * i + 3] });
                        }
                    }
                }/////(Pnt!=null)
                else
                {
                    // Edges without a crossing go to the current run's list: RLeft before the
                    // first crossing, RRight between the crossings, and RLeft again after the
                    // second.
                    if (pl2d.Count() == 0)////////all earlier attempts are of intersection point===null
                    {
                        RLeft.AddRange(new double[] { SourceRegionCoordinates[2 * i], SourceRegionCoordinates[2 * i + 1], SourceRegionCoordinates[2 * i + 2], SourceRegionCoordinates[2 * i + 3] });
                    }
                    else if (pl2d.Count() == 1)
                    {
                        RRight.AddRange(new double[] { SourceRegionCoordinates[2 * i], SourceRegionCoordinates[2 * i + 1], SourceRegionCoordinates[2 * i + 2], SourceRegionCoordinates[2 * i + 3] });
                    }
                    else if (pl2d.Count() == 2)
                    {
                        RLeft.AddRange(new double[] { SourceRegionCoordinates[2 * i], SourceRegionCoordinates[2 * i + 1], SourceRegionCoordinates[2 * i + 2], SourceRegionCoordinates[2 * i + 3] });
                    }
                }////////(Pnt==null)
            }////for pnts

            // More than two recorded points also fails here, because every new distinct crossing
            // is added to pl2d.
            if (pl2d.Count() < 2)
                throw new Exception("Source Region intersects with seperation line only once.");
            else if (pl2d.Count() > 2)
                throw new Exception("Source Region intersects with seperation line at more than two places.");

            // Crossings closer than about 0.00005 round to zero at four decimals; this means the
            // region only touches the line at one spot.
            if (Math.Round(MathFunctions.GetDistTwoPts2D(new double[] { pl2d[0][0], pl2d[0][1], 0 }, new double[] { pl2d[1][0], pl2d[1][1], 0 }), 4) == 0)
                throw new Exception("Invalid Source Region.");
            //////////////checking right region with sequence
            double[] Tempr_Line1 = { SeperationLineCoordinates[0], SeperationLineCoordinates[1], 0 };
            double[] Tempr_Line3 = {SeperationLineCoordinates[2], SeperationLineCoordinates[3], 0 };//line which will give concious about seperation line
            // The separation line runs from its lower to its upper point, so this angle is that of
            // the upward direction.
            double SepLineAngle = MathFunctions.GetAngleinRadiansOfLine2D(Tempr_Line1, Tempr_Line3);
            double[] Line1 = {RRight[0], RRight[1], 0 };
            double[] Line3 = {RRight[RRight.Count-2], RRight[RRight.Count-1], 0 };//line which will give concious about the first and last point in right region
            // RRight starts at the first crossing and ends at the second, so this is the direction
            // from the first crossing met to the second.
            double RightRegionFirstLnAngle = MathFunctions.GetAngleinRadiansOfLine2D(Line1,Line3);
            // When the crossings are met bottom first, the direction matches the separation line
            // and the two lists are swapped. In the square trace they are met top first, (1,2)
            // then (1,0), so there is no swap and RegionRight is the x ≥ 1 half. Angles are
            // compared at three decimals.
            if (Math.Round(SepLineAngle, 3) == Math.Round(RightRegionFirstLnAngle, 3))
            {
                RegionRight = RLeft.ToArray();
                RegionLeft = RRight.ToArray();
            }
            else
            {
                RegionRight = RRight.ToArray();
                RegionLeft = RLeft.ToArray();
            }
        }

        /// <summary>
        /// Runs the left and right sections from the formation line's edges to the ground. While a
        /// toe lies more than a berm constraint above or below the formation edge, it adds a berm:
        /// one point on the slope at the constraint height, then a second point a berm width
        /// further out, raised or lowered by width times the berm slope. Results come back through
        /// the ref parameters. TempPnt is scratch, needs at least two elements, and keeps the last
        /// computed point.
        /// </summary>
        private void CrossSectionWithBermsAndToePoints(ref ArrayList RegionsArrayListL, ref ArrayList RegionsArrayListR, ref double[] ToePointL, ref double[] ToePointR,
                                                     ref double[] SomePoint, double CutSlopeLeft, double FillSlopeLeft, double CutSlopeRight, double FillSlopeRight,
                                                     double[] GlineCoordsL, double[] GlineCoordsR, ref double[] Fline_TDLCrds, ref double[] Fline_TDRCrds, ref double CutAreaL, ref double FillAreaL, ref double CutAreaR, ref double FillAreaR, double[] TempPnt)
        {
            // Working copies; the formation arrays are replaced only after each side's loop ends.
            List<double> L = new List<double>();
            List<double> R = new List<double>();
            L.AddRange(Fline_TDLCrds);
            R.AddRange(Fline_TDRCrds);
            object[] IntersectPoints;
            double[] intPt;
            #region Left
            try
            {
                // When a pass's berm does not meet the ground, the berm end becomes the new
                // formation edge and the section is recomputed. Berms therefore stack until a toe
                // lies within the constraints or a berm segment meets the ground line. A zero
                // constraint or zero width disables that kind of berm.
                while (true)
                {
                    ////////////check added for constraints
                    RegionsArrayListL = MathFunctions.CrossSectionsOfTwoLines_Mod(GlineCoordsL, L.ToArray(), CutSlopeLeft, FillSlopeLeft, 0, 0, 3, out CutAreaL, out FillAreaL, MathFunctions.CutandFillSlopes.EXP3, out ToePointL, out SomePoint);
                    if (ToePointL.Length == 0)
                    {
                        // An empty toe is treated as the formation edge itself, so both height
                        // differences below are zero and the loop ends.
                        ToePointL = new double[3] { L[0], L[1], 0 };
                    }
                    if ((ToePointL[1] - L[1]) > BermConstraintCut && BermConstraintCut != 0 && BermCutW != 0)
                    {
                        // Point on the line from the edge to the toe at BermConstraintCut above
                        // the edge. With edge (0,0), toe (-10,5) and constraint 2, x = 0 -
                        // 2*(0+10)/5 = -4 and y = 2. Inserting at index 0 and then 1 puts x then y
                        // in front, making this the first point.
                        TempPnt[0] = L[0] - (BermConstraintCut * (L[0] - ToePointL[0]) / (ToePointL[1] - L[1]));
                        TempPnt[1] = L[1] + BermConstraintCut;
                        L.Insert(0, TempPnt[0]); L.Insert(1, TempPnt[1]);
                        // The berm's outer end, BermCutW further left and rising BermSlopeCut per
                        // unit of width. With width 3 and slope 0.02 from (-4,2), it is (-7,
                        // 2.06).
                        TempPnt[0] = L[0] - BermCutW;
                        TempPnt[1] = L[1] + BermCutW * BermSlopeCut;
                        L.Insert(0, TempPnt[0]); L.Insert(1, TempPnt[1]);

                        // Only the new berm segment, the first two points of L, is intersected
                        // with the ground. When it hits, the last intersection replaces the berm
                        // end and the section is rerun with zero slopes in mode 4, so the
                        // formation line with its berm closes on the ground. The toe is then set
                        // to the intersection, replacing the rerun's toe output.
                        IntersectPoints = IntersectionofTwoPolylines(GlineCoordsL, new double[4] { L[0], L[1], L[2], L[3] });
                        if (IntersectPoints.Length != 0)
                        {
                            intPt = (double[])IntersectPoints[IntersectPoints.Length - 1];
                            L[0] = intPt[0];
                            L[1] = intPt[1];
                            RegionsArrayListL = MathFunctions.CrossSectionsOfTwoLines_Mod(GlineCoordsL, L.ToArray(), 0, 0, 0, 0, 4, out CutAreaL, out FillAreaL, MathFunctions.CutandFillSlopes.EXP3, out ToePointL, out SomePoint);
                            ToePointL = new double[3] { intPt[0], intPt[1], 0 };
                            break;
                        }
                    }
                    else if ((L[1] - ToePointL[1]) > BermConstraintFill && BermConstraintFill != 0 && BermFillW != 0)
                    {
                        // For example, edge (0,0), toe (-8,-4) and constraint 2 give x = 0 - 2*8/4
                        // = -4 and y = -2.
                        TempPnt[0] = L[0] - (BermConstraintFill * (L[0] - ToePointL[0]) / (L[1] - ToePointL[1]));
                        TempPnt[1] = L[1] - BermConstraintFill;
                        L.Insert(0, TempPnt[0]); L.Insert(1, TempPnt[1]);
                        TempPnt[0] = L[0] - BermFillW;
                        TempPnt[1] = L[1] - BermFillW * BermSlopeFill;
                        L.Insert(0, TempPnt[0]); L.Insert(1, TempPnt[1]);

                        IntersectPoints = IntersectionofTwoPolylines(GlineCoordsL, new double[4] { L[0], L[1], L[2], L[3] });
                        if (IntersectPoints.Length != 0)
                        {
                            intPt = (double[])IntersectPoints[IntersectPoints.Length - 1];
                            L[0] = intPt[0];
                            L[1] = intPt[1];
                            RegionsArrayListL = MathFunctions.CrossSectionsOfTwoLines_Mod(GlineCoordsL, L.ToArray(), 0, 0, 0, 0, 4, out CutAreaL, out FillAreaL, MathFunctions.CutandFillSlopes.EXP3, out ToePointL, out SomePoint);
                            ToePointL = new double[3] { intPt[0], intPt[1], 0 };
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch
            {
                // Any failure in the left pass becomes an Exception with no message.
                throw new Exception();
            }
            // L holds any berm points ahead of the original formation coordinates.
            Fline_TDLCrds = L.ToArray();
            #endregion
            #region Right
            try
            {
                while (true)
                {
                    ////////////check added for constraints
                    RegionsArrayListR = MathFunctions.CrossSectionsOfTwoLines_Mod(GlineCoordsR, R.ToArray(), 0, 0, CutSlopeRight, FillSlopeRight, 3, out CutAreaR, out FillAreaR, MathFunctions.CutandFillSlopes.EXP3, out SomePoint, out ToePointR);
                    if (ToePointR.Length == 0)
                    {
                        // An empty toe falls back to the last formation point.
                        ToePointR = new double[3] { R[R.Count - 2], R[R.Count - 1], 0 };
                    }
                    if ((ToePointR[1] - R[R.Count - 1]) > BermConstraintCut && BermConstraintCut != 0 && BermCutW != 0)
                    {
                        // Mirror of the left side: berm points are appended and move outward to
                        // larger x. With edge (10,0), toe (20,5) and constraint 2, x = 10 + 2*10/5
                        // = 14 and y = 2.
                        TempPnt[0] = R[R.Count - 2] + (BermConstraintCut * (ToePointR[0] - R[R.Count - 2]) / (ToePointR[1] - R[R.Count - 1]));
                        TempPnt[1] = R[R.Count - 1] + BermConstraintCut;
                        R.Add(TempPnt[0]); R.Add(TempPnt[1]);
                        TempPnt[0] = R[R.Count - 2] + BermCutW;
                        TempPnt[1] = R[R.Count - 1] + BermCutW * BermSlopeCut;
                        R.Add(TempPnt[0]); R.Add(TempPnt[1]);

                        // Only the last two points of R, the new berm, are tested. The first
                        // intersection replaces the berm end, where the left side uses the last
                        // one.
                        IntersectPoints = IntersectionofTwoPolylines(GlineCoordsR, new double[4] { R[R.Count - 4], R[R.Count - 3], R[R.Count - 2], R[R.Count - 1] });
                        if (IntersectPoints.Length != 0)
                        {
                            intPt = (double[])IntersectPoints[0];
                            R[R.Count - 2] = intPt[0];
                            R[R.Count - 1] = intPt[1];
                            RegionsArrayListR = MathFunctions.CrossSectionsOfTwoLines_Mod(GlineCoordsR, R.ToArray(), 0, 0, 0, 0, 4, out CutAreaR, out FillAreaR, MathFunctions.CutandFillSlopes.EXP3, out SomePoint, out ToePointR);
                            ToePointR = new double[3] { intPt[0], intPt[1], 0 };
                            break;
                        }
                    }
                    else if ((R[R.Count - 1] - ToePointR[1]) > BermConstraintFill && BermConstraintFill != 0 && BermFillW != 0)
                    {
                        TempPnt[0] = R[R.Count - 2] + (BermConstraintFill * (ToePointR[0] - R[R.Count - 2]) / (R[R.Count - 1] - ToePointR[1]));
                        TempPnt[1] = R[R.Count - 1] - BermConstraintFill;
                        R.Add(TempPnt[0]); R.Add(TempPnt[1]);
                        TempPnt[0] = R[R.Count - 2] + BermFillW;
                        TempPnt[1] = R[R.Count - 1] - BermFillW * BermSlopeFill;
                        R.Add(TempPnt[0]); R.Add(TempPnt[1]);

                        IntersectPoints = IntersectionofTwoPolylines(GlineCoordsR, new double[4] { R[R.Count - 4], R[R.Count - 3], R[R.Count - 2], R[R.Count - 1] });
                        if (IntersectPoints.Length != 0)
                        {
                            intPt = (double[])IntersectPoints[0];
                            R[R.Count - 2] = intPt[0];
                            R[R.Count - 1] = intPt[1];
                            RegionsArrayListR = MathFunctions.CrossSectionsOfTwoLines_Mod(GlineCoordsR, R.ToArray(), 0, 0, 0, 0, 4, out CutAreaR, out FillAreaR, MathFunctions.CutandFillSlopes.EXP3, out SomePoint, out ToePointR);
                            ToePointR = new double[3] { intPt[0], intPt[1], 0 };
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch
            {
                // The right pass passes the original exception on unchanged.
                throw;
            }
            // R holds the original coordinates followed by any berm points.
            Fline_TDRCrds = R.ToArray();
            #endregion
        }

        #region Declarations

        double[] intPtL = null;
        double[] IntPtR = null;
        double[] CodsGL = null;
        double[] CodsGR = null;
        double[] CodsFR = null;
        double[] CodsFL = null;
        double[] tempGLPts = null;
        double[] tempGRPts = null;
        /// <summary>
        /// Three-element arrays, matching the x, y, z layout of the points built in this file.
        /// </summary>
        double[] MovePt1 = new double[3];
        double[] MovePt2 = new double[3];
        double[] RotatePts = new double[3];
        List<double> RoadLPts = new List<double>();
        List<double> RoadRPts = new List<double>();
        /// <summary>
        /// Table named "NewList", created here without columns.
        /// </summary>
        System.Data.DataTable dtNewPoitsList = new DataTable("NewList");
        System.Data.DataRow drNew = null;
        int count = 1;
        object oMV = null;
        System.Collections.ArrayList PointsX = new ArrayList();
        System.Collections.ArrayList PointsY = new ArrayList();
        /// <summary>
        /// Two fixed sizes that differ only in height, the second being 33 taller.
        /// </summary>
        Size FormActualsize = new Size(545, 555);
        Size FormModifdsize = new Size(545, 588);
        /// <summary>
        /// Scale factors start at 1, meaning no scaling until they are set.
        /// </summary>
        double YScale = 1, XScale = 1;
        bool isflg = false;
        System.Drawing.SolidBrush Other = new System.Drawing.SolidBrush(Color.White);
        /// <summary>
        /// str and stringFont are identical 7-point bold Verdana fonts; headFont is the 10-point
        /// one.
        /// </summary>
        Font str = new Font("Verdana", 7, FontStyle.Bold, GraphicsUnit.Point);
        Font stringFont = new Font("Verdana", 7, FontStyle.Bold, GraphicsUnit.Point);
        Font headFont = new Font("Verdana", 10, FontStyle.Bold, GraphicsUnit.Point);
        Pen penlines = new System.Drawing.Pen(Color.Orange);
        Pen OtherPen = new System.Drawing.Pen(Color.Yellow);
        Pen penl = new System.Drawing.Pen(Color.Red);
        public bool IsBindingCompleted = false;
        Int16 ProgressLevelCount = 3;
        string LvlDesc = "";
        Int16 LnType = 0;
        bool rowAdded = false;
        public string CrustFilePath = "";
        int SeclecIndex = 0;
        /// <summary>
        /// Custom numeric format with at least one integer digit and exactly three decimals, so 2.5
        /// formats as "2.500" and 0.12345 as "0.123".
        /// </summary>
        string InptDataFormateString = "#0.000";
        private System.ComponentModel.IContainer components = null;
        #endregion
        /// <summary>
        /// Controls from InitializeComponent exist before LoadSpecialSlopes runs and before the
        /// grid columns are set up, and Instance is assigned only after all of this.
        /// </summary>
        public frmCrossSec()
        {
            InitializeComponent();
            LoadSpecialSlopes();

            #region initializing tables with datasources
            // Four text columns, a Length and Slope pair for each side, bound by DataPropertyName
            // to data columns named "Length" and "Slope". They are created here but not added to
            // any grid in this constructor.
            lengthDataGridViewTextBoxColumnL = new DataGridViewTextBoxColumn();
            slopeDataGridViewTextBoxColumnL = new DataGridViewTextBoxColumn();
            lengthDataGridViewTextBoxColumnR = new DataGridViewTextBoxColumn();
            slopeDataGridViewTextBoxColumnR = new DataGridViewTextBoxColumn();
            lengthDataGridViewTextBoxColumnL.DataPropertyName = "Length";
            lengthDataGridViewTextBoxColumnL.HeaderText = "Length";
            lengthDataGridViewTextBoxColumnL.Name = "lengthDataGridViewTextBoxColumnL";
            slopeDataGridViewTextBoxColumnL.DataPropertyName = "Slope";
            slopeDataGridViewTextBoxColumnL.HeaderText = "Slope";
            slopeDataGridViewTextBoxColumnL.Name = "slopeDataGridViewTextBoxColumnL";
            lengthDataGridViewTextBoxColumnR.DataPropertyName = "Length";
            lengthDataGridViewTextBoxColumnR.HeaderText = "Length";
            lengthDataGridViewTextBoxColumnR.Name = "lengthDataGridViewTextBoxColumnR";
            slopeDataGridViewTextBoxColumnR.DataPropertyName = "Slope";
            slopeDataGridViewTextBoxColumnR.HeaderText = "Slope";
            slopeDataGridViewTextBoxColumnR.Name = "slopeDataGridViewTextBoxColumnR";
            #endregion
            Instance = this;
        }

        private void DoSplash()
        {
            Welcome objWelcome = new Welcome();
            // ShowDialog blocks until the Welcome form is closed.
            objWelcome.ShowDialog();
        }

        private bool FlagS = false, FlagG = false;
        private bool paintReinitiated = false;
        /// <summary>
        /// The 2D view starts at scale 1 with an extent of -100 to 100 on both axes, and the UCX2D
        /// and UCY2D offsets start at zero.
        /// </summary>
        private float scale2D = 1, MinX2D = -100, MaxX2D = 100, MinY2D = -100, MaxY2D = 100;
        private float UCX2D = 0, UCY2D = 0;
        private bool flgMove2D = false;
        private double PrevX2D = 0;
        private double PrevY2D = 0;
        private double PrevZ2D = 0;
        /// <summary>
        /// Starts empty, so it holds no earlier cell value until one is stored.
        /// </summary>
        private string PrevCellValue = "";
        
    }//End Class
    
}

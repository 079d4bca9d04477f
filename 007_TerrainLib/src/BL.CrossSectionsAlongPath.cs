/*
 * Generates terrain cross sections along an alignment in the running AutoCAD session (objACAD): it
 * places stations along a path, builds a line perpendicular to the path at each station and finds
 * ground levels on that line. The two CorssSectionsAlongthePath overloads walk a 3D polyline
 * segment by segment. They carry the distance left over at the end of one segment into the next,
 * so stations stay one interval apart across vertices, and they hand each section to DrawProfile
 * or DrawCS as soon as it is built. The two CrossSectionsAlongthePath methods instead split a 2D
 * path with LWPolylineSegmentation and keep only the nodes whose chainage value also comes out of
 * the PointsMode split. They gather ground levels from edge-line crossings or from GetGlinePnts3D,
 * then pass every section, together with level extents shared across all sections, to
 * DrawingCrossSections in one call. Chainage labels add RoadStartingChainage to the along-path
 * value.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;


namespace TerrainLib
{
    public static partial class BL
    {
        /// <summary>
        /// Asks the user to pick a 3D polyline and draws a section line at every SecInterval along
        /// it in plan. Each section is handed straight to DrawProfile, with CSInterval as its
        /// sampling step. SectionWidth is measured to each side, so every section line is 2 *
        /// SectionWidth long.
        /// </summary>
        public static void CorssSectionsAlongthePath(double SecInterval, double SectionWidth, double CSInterval, double VerticalMagnification, double ScaleFactor)
        {
            System.Windows.Forms.MessageBox.Show("Select Alignement Path");
            object objThing = null;
            object objPickPoint = null;
            // GetEntity and the cast below sit outside the per-segment try blocks, so a cancelled
            // pick or a picked entity that is not a 3D polyline throws to the caller.
            objACAD.ActiveDocument.Utility.GetEntity(out objThing, out objPickPoint, "Select Alignement Path. (Path should be 3D Polyline)");
            AutoCAD.Acad3DPolyline objMyPickedPoly = (AutoCAD.Acad3DPolyline)objThing;
            // Coordinates is a flat array holding x, y, z for each vertex in turn, so vertex n
            // starts at index 3n.
            double[] PlineCoordinates3D = (double[])objMyPickedPoly.Coordinates;

            double[] pt = new double[3];
            double[] pt2 = new double[3];

            double[] GlinePoints = new double[6];
            double Distance;

            // Plan distance walked since the last section that has not yet reached SecInterval; it
            // is carried from one segment into the next.
            double IntervalDist = 0;
            // Station (distance from the segment start) of the last section drawn on the current
            // segment, or 0 when none past the start was drawn.
            double SoftIntervalDist = 0;
            double acos = 0;
            double CSStation = 0;

            List<double> pOutPnts = new List<double>();
            AutoCAD.AcadLWPolyline Ln = null;

            // With n vertices the array holds 3n values; i stops at 3n - 6, so i + 5 is the last
            // index read and each pass handles exactly one segment.
            for (int i = 0; i < PlineCoordinates3D.Length - 3; i += 3)
            {
                pt[0] = PlineCoordinates3D[i];
                pt[1] = PlineCoordinates3D[i + 1];
                pt[2] = PlineCoordinates3D[i + 2];

                pt2[0] = PlineCoordinates3D[i + 3];
                pt2[1] = PlineCoordinates3D[i + 4];
                pt2[2] = PlineCoordinates3D[i + 5];


                // The slope value is treated as degrees and converted to radians for Math.Cos and
                // Math.Sin.
                acos = MathFunctions.GetSlopeOfLine2D(pt, pt2) * Math.PI / 180;

                // Only X and Y count, so stations are spaced by plan length and a steep segment is
                // not stretched by its height change.
                Distance = Math.Round(MathFunctions.GetDistTwoPts2D(pt, pt2), 4);

                try
                {
                    // Both sides are rounded to 2 decimals before comparing. For example, with
                    // SecInterval 10, a carried 7 and a segment of 2 give 9, which goes to the
                    // else branch, and the carry becomes 9.
                    if (Math.Round(Distance + IntervalDist, 2) >= (Math.Round(SecInterval, 2)))
                    {
                        try
                        {
                            SoftIntervalDist = 0;
                            CSStation = 0;
                            if (IntervalDist != 0) // Means there is a space left after interval dist
                                CSStation = Math.Round(SecInterval - IntervalDist, 2); // Draw first CS at this station itself

                            // Stations run from CSStation in steps of SecInterval up to the
                            // rounded segment length. For example, with a carried 7, SecInterval
                            // 10 and a 25-long segment, the first station is 3, then 13 and 23,
                            // and 2 is carried on.
                            for (double j = CSStation; j <= Math.Round(Distance, 2); j += SecInterval)
                            {
                                double x = pt[0] + (j * Math.Cos(acos));
                                double y = pt[1] + (j * Math.Sin(acos));
                                GlinePoints = new double[4];

                                // Endpoints lie SectionWidth to the left (+90 degrees) and to the
                                // right of the station, so the line runs from the left side to the
                                // right side.
                                GlinePoints[0] = x + SectionWidth * Math.Cos(acos + (90 * MathFunctions.convToRad));
                                GlinePoints[1] = y + SectionWidth * Math.Sin(acos + (90 * MathFunctions.convToRad));
                                GlinePoints[2] = x - SectionWidth * Math.Cos(acos + (90 * MathFunctions.convToRad));
                                GlinePoints[3] = y - SectionWidth * Math.Sin(acos + (90 * MathFunctions.convToRad));

                                // The new lightweight polyline is the section line that
                                // DrawProfile samples.
                                Ln = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(GlinePoints);


                                // Moves the point to 2 * SectionWidth on the right side, which is
                                // SectionWidth beyond the section line's right end. That point,
                                // with the Z of the segment's start vertex, is the origin given to
                                // DrawProfile.
                                x += (SectionWidth * 2 * Math.Cos(acos - (90 * MathFunctions.convToRad)));
                                y += (SectionWidth * 2 * Math.Sin(acos - (90 * MathFunctions.convToRad)));

                                // Every section in the run passes the same "1.csv" path in the
                                // system temp folder.
                                DrawProfile(Ln, CSInterval, MathFunctions.PointsMode.NodesInterval, 0, 1, VerticalMagnification, ScaleFactor, new double[] { x, y, PlineCoordinates3D[i + 2] }, System.IO.Path.Combine(System.IO.Path.GetTempPath(), "1.csv"));
                                // Records the station so the leftover after the loop can be worked
                                // out from the last station actually drawn.
                                SoftIntervalDist = j;

                            }
                        }
                        catch (Exception ex)
                        { }

                        // The leftover is the part of the segment past the last station; in the
                        // 25-long example it is 25 - 23 = 2.
                        if (SoftIntervalDist != 0)
                            IntervalDist = Distance - SoftIntervalDist;
                        else
                        {
                            // Reached when no station past the segment start was drawn. The carry
                            // is cleared only when carry plus segment equals SecInterval at 2
                            // decimals; otherwise it is left unchanged.
                            if (Math.Round(Distance + IntervalDist, 2) == Math.Round(SecInterval, 2))
                                IntervalDist = 0;

                        }


                    }
                    else
                    {
                        // The segment ends before the next station is due, so its whole length is
                        // added to the carry.
                        IntervalDist = Distance + IntervalDist;
                    }
                }
                catch (Exception ex)
                { }
            }
        }

        /// <summary>
        /// Walks ac3DPoly in plan and builds a section every SectionInterval, with one extra
        /// section at the path's end vertex. For each section it finds where the section line
        /// crosses each edge 3D polyline and turns those crossings into drawing points. DrawCS then
        /// draws and reports each section, using the CSV at Path. Here SectionWidth is the
        /// half-width on each side of the path.
        /// </summary>
        public static void CorssSectionsAlongthePath(AutoCAD.Acad3DPolyline ac3DPoly, List<AutoCAD.Acad3DPolyline> EdgeLines, double SectionWidth, double SectionInterval, double VerticalMagnification, double ScaleFactor, string Path)
        {
            object objThing = null;
            object objPickPoint = null;
            double[] pt = new double[3];
            double[] pt2 = new double[3];
            double[] GlinePoints = new double[6];
            double Distance;
            double IntervalDist = 0;
            double SoftIntervalDist = 0;
            double acos;
            double CSStation = 0;
            double LowestLevel, ZLevel = 0, HorizontalDist = 0;
            double[] PlineCoordinates3D = (double[])ac3DPoly.Coordinates;
            List<double> pOutPnts = new List<double>();
            List<double> ZValues = new List<double>();
            double[] EdgeCoordinates3D = null;
            double[] ipt = null;
            double[] innpt = null;
            double[] CSLeftPt = new double[3];
            double[] CSRightPt = new double[3];
            AutoCAD.AcadLWPolyline Ln = null;
            List<double> insecPts = new List<double>();
            // Plan length of all segments before the current one; adding the station j on the
            // current segment gives the section's chainage.
            double AccLength = 0;

            // The header row is written before any section is processed.
            WriteFile(Path, "Chanage" + "," + "Area" + "," + "BottomLength");

            for (int i = 0; i < PlineCoordinates3D.Length - 3; i += 3)
            {
                pt[0] = PlineCoordinates3D[i];
                pt[1] = PlineCoordinates3D[i + 1];
                pt[2] = PlineCoordinates3D[i + 2];

                pt2[0] = PlineCoordinates3D[i + 3];
                pt2[1] = PlineCoordinates3D[i + 4];
                pt2[2] = PlineCoordinates3D[i + 5];
                acos = MathFunctions.GetSlopeOfLine2D(pt, pt2) * Math.PI / 180;
                Distance = Math.Round(MathFunctions.GetDistTwoPts2D(pt, pt2), 4);
                try
                {
                    // The i == 0 test forces the first segment into this branch even when it is
                    // shorter than the interval, so the path always gets a section at its start.
                    if (Math.Round(Distance + IntervalDist, 4) >= (Math.Round(SectionInterval, 4)) || i == 0) //Interval Btw Cross Sections Reaches
                    {
                        try
                        {
                            SoftIntervalDist = 0;
                            HorizontalDist = 0;
                            CSStation = 0;

                            // On the first segment CSStation stays 0; later segments start at the
                            // interval minus the carry, rounded to 4 decimals.
                            if (i != 0)
                            {
                                if (IntervalDist != 0) // Means there is a space left after interval dist
                                    CSStation = Math.Round((SectionInterval - IntervalDist), 4); // Draw first CS at this station itself 
                            }
                            else
                                AccLength = 0;


                            for (double j = CSStation; j <= Math.Round(Distance, 2); j += SectionInterval) //j is the station no from the beginning of the polyline
                            {
                                double x = 0, y = 0;
                                // Any station other than the very first is placed j along the
                                // segment's direction from its start vertex.
                                if (i != 0 || j != 0)
                                {
                                    // Find pt at station
                                    x = pt[0] + (j * Math.Cos(acos));
                                    y = pt[1] + (j * Math.Sin(acos));
                                }
                                else
                                {
                                    if (j == 0)
                                    {
                                        // The section at the path start is placed 0.5 units along
                                        // the first segment instead of on the vertex itself, while
                                        // its chainage is still passed as AccLength + 0.
                                        x = pt[0] + (0.5 * Math.Cos(acos));
                                        y = pt[1] + (0.5 * Math.Sin(acos));
                                    }
                                }



                                // Find CS End Points
                                CSLeftPt[0] = x + SectionWidth * Math.Cos(acos - (90 * MathFunctions.convToRad));
                                // CSLeftPt is SectionWidth to the right of the path (acos - 90
                                // degrees) and CSRightPt the same distance to the left. Only X and
                                // Y are set, because the crossing test below works in plan.
                                CSLeftPt[1] = y + SectionWidth * Math.Sin(acos - (90 * MathFunctions.convToRad));
                                CSRightPt[0] = x - SectionWidth * Math.Cos(acos - (90 * MathFunctions.convToRad));
                                CSRightPt[1] = y - SectionWidth * Math.Sin(acos - (90 * MathFunctions.convToRad));

                                // Drawing origin for this section, 5 units beyond CSLeftPt on the
                                // same side. insecPts are built from it.
                                x = x + (SectionWidth + 5) * Math.Cos(acos - (90 * MathFunctions.convToRad));
                                y = y + (SectionWidth + 5) * Math.Sin(acos - (90 * MathFunctions.convToRad));

                                // pOutPnts collects the crossings in model coordinates (x, y, z),
                                // and insecPts collects their drawn positions (x, y). Both are
                                // rebuilt for every section.
                                insecPts = new List<double>();
                                pOutPnts = new List<double>();

                                HorizontalDist = 0;
                                // Crossings are taken in EdgeLines list order. The running
                                // distance below is only a distance across the section when the
                                // edge lines are listed from one side of the section to the other.
                                foreach (AutoCAD.Acad3DPolyline acP in EdgeLines)
                                {
                                    EdgeCoordinates3D = (double[])acP.Coordinates;

                                    // Scans the edge line's segments and stops at the first one
                                    // whose plan line meets the section line. A later crossing of
                                    // the same edge line is ignored.
                                    for (int k = 0; k < EdgeCoordinates3D.Length - 3; k += 3)
                                    {
                                        ipt = new double[] { EdgeCoordinates3D[k], EdgeCoordinates3D[k + 1], EdgeCoordinates3D[k + 2] }; //Point for Intersection
                                        innpt = new double[] { EdgeCoordinates3D[k + 3], EdgeCoordinates3D[k + 4], EdgeCoordinates3D[k + 5] };
                                        // Returns the plan crossing, or null when the two lines do
                                        // not meet.
                                        ipt = MathFunctions.GetIntersectPointTwoLines2D(ipt, innpt, CSLeftPt, CSRightPt, false);
                                        if (ipt != null)
                                        {
                                            double[] SegStartPt = new double[] { EdgeCoordinates3D[k], EdgeCoordinates3D[k + 1], EdgeCoordinates3D[k + 2] };
                                            innpt = new double[] { EdgeCoordinates3D[k + 3], EdgeCoordinates3D[k + 4], EdgeCoordinates3D[k + 5] };
                                            // Lifts the plan crossing onto the edge segment so
                                            // that it gets a Z taken from that 3D segment.
                                            ipt = MathFunctions.GetInterSected3DPoint(SegStartPt, innpt, ipt);
                                            break;
                                        }

                                    }
                                    if (ipt != null)
                                    {
                                        pOutPnts.Add(ipt[0]); pOutPnts.Add(ipt[1]); pOutPnts.Add(ipt[2]);

                                        // The first crossing is drawn at the origin and its Z
                                        // becomes the datum. For example, with first hit
                                        // (100,50,20), second hit (103,54,18), ScaleFactor 2 and
                                        // VerticalMagnification 10, the second point is drawn at
                                        // (x + 10, y - 40).
                                        if (insecPts.Count != 0)
                                        {
                                            double HorDist = HorizontalDist;
                                            double[] P1 = { pOutPnts[pOutPnts.Count - 6], pOutPnts[pOutPnts.Count - 5] };
                                            double[] P2 = { pOutPnts[pOutPnts.Count - 3], pOutPnts[pOutPnts.Count - 2] };
                                            // Adds the plan distance between this crossing and the
                                            // previous one (the last two triples in pOutPnts), so
                                            // HorizontalDist ends as the total length along the
                                            // crossings.
                                            HorizontalDist = HorDist + MathFunctions.GetDistTwoPts2D(P1, P2);

                                            // Horizontal position is scaled by ScaleFactor; the
                                            // height above or below the datum is scaled by both
                                            // VerticalMagnification and ScaleFactor.
                                            insecPts.Add(x + (HorizontalDist * ScaleFactor));
                                            insecPts.Add(y + ((ipt[2] - ZLevel) * VerticalMagnification * ScaleFactor));

                                        }
                                        else
                                        {
                                            // The first crossing fixes ZLevel, which DrawCS also
                                            // receives.
                                            insecPts.Add(x);
                                            insecPts.Add(y);
                                            ZLevel = ipt[2]; //Chainage Z Level
                                        }

                                    }
                                }
                                // AccLength is the path length before this segment, so the
                                // chainage of the section is AccLength + j.
                                DrawCS(Path, ZLevel, HorizontalDist, pOutPnts, ref Ln, insecPts, AccLength + j);

                                // The path end gets one more section after the segment's last
                                // station, unless that station is the end itself.
                                if (i == PlineCoordinates3D.Length - 6 && j < Math.Round(Distance, 2) && j + SectionInterval > Math.Round(Distance, 2)) //Last Chainage
                                {
                                    // PlineCoordinates3D.Length - 6 is the start index of the last
                                    // segment. This extra section stands on pt2, the final vertex,
                                    // and repeats the crossing search above for that line.
                                    x = pt2[0];
                                    y = pt2[1];

                                    // Find CS End Points
                                    CSLeftPt[0] = x + SectionWidth * Math.Cos(acos - (90 * MathFunctions.convToRad));
                                    CSLeftPt[1] = y + SectionWidth * Math.Sin(acos - (90 * MathFunctions.convToRad));
                                    CSRightPt[0] = x - SectionWidth * Math.Cos(acos - (90 * MathFunctions.convToRad));
                                    CSRightPt[1] = y - SectionWidth * Math.Sin(acos - (90 * MathFunctions.convToRad));


                                    // Same origin offset as for the regular sections: 5 units
                                    // beyond the right-side end of the section line.
                                    x = x + (SectionWidth + 5) * Math.Cos(acos - (90 * MathFunctions.convToRad));
                                    y = y + (SectionWidth + 5) * Math.Sin(acos - (90 * MathFunctions.convToRad));

                                    insecPts = new List<double>();
                                    pOutPnts = new List<double>();

                                    HorizontalDist = 0;
                                    foreach (AutoCAD.Acad3DPolyline acP in EdgeLines)
                                    {
                                        EdgeCoordinates3D = (double[])acP.Coordinates;

                                        for (int k = 0; k < EdgeCoordinates3D.Length - 3; k += 3)
                                        {
                                            ipt = new double[] { EdgeCoordinates3D[k], EdgeCoordinates3D[k + 1], EdgeCoordinates3D[k + 2] }; //Point for Intersection
                                            innpt = new double[] { EdgeCoordinates3D[k + 3], EdgeCoordinates3D[k + 4], EdgeCoordinates3D[k + 5] };
                                            ipt = MathFunctions.GetIntersectPointTwoLines2D(ipt, innpt, CSLeftPt, CSRightPt, false);
                                            if (ipt != null)
                                            {
                                                double[] SegStartPt = new double[] { EdgeCoordinates3D[k], EdgeCoordinates3D[k + 1], EdgeCoordinates3D[k + 2] };
                                                innpt = new double[] { EdgeCoordinates3D[k + 3], EdgeCoordinates3D[k + 4], EdgeCoordinates3D[k + 5] };
                                                ipt = MathFunctions.GetInterSected3DPoint(SegStartPt, innpt, ipt);
                                                break;
                                            }

                                        }
                                        if (ipt != null)
                                        {
                                            pOutPnts.Add(ipt[0]); pOutPnts.Add(ipt[1]); pOutPnts.Add(ipt[2]);

                                            if (insecPts.Count != 0)
                                            {
                                                double HorDist = HorizontalDist;
                                                double[] P1 = { pOutPnts[pOutPnts.Count - 6], pOutPnts[pOutPnts.Count - 5] };
                                                double[] P2 = { pOutPnts[pOutPnts.Count - 3], pOutPnts[pOutPnts.Count - 2] };
                                                HorizontalDist = HorDist + MathFunctions.GetDistTwoPts2D(P1, P2);

                                                insecPts.Add(x + (HorizontalDist * ScaleFactor));
                                                insecPts.Add(y + ((ipt[2] - ZLevel) * VerticalMagnification * ScaleFactor));

                                            }
                                            else
                                            {
                                                insecPts.Add(x);
                                                insecPts.Add(y);
                                                ZLevel = ipt[2]; //Chainage Z Level
                                            }

                                        }
                                    }
                                    // The chainage of the end section comes from the polyline's
                                    // Length property, not from AccLength.
                                    DrawCS(Path, ZLevel, HorizontalDist, pOutPnts, ref Ln, insecPts, ac3DPoly.Length );
                                }

                                // Records the last station drawn on this segment, which sets the
                                // carry once the loop ends.
                                SoftIntervalDist = j;

                            }
                        }
                        catch (Exception ex)
                        { }

                        // The first segment's section stands at its start, so all of it is
                        // carried on when it is shorter than the interval.
                        if (SoftIntervalDist != 0 || i == 0)
                            IntervalDist = Distance - SoftIntervalDist;
                        else
                        {
                            // With no station past the start on a later segment, the carry is
                            // cleared only when carry plus segment equals the interval at 2
                            // decimals.
                            if (Math.Round(Distance + IntervalDist, 2) == Math.Round(SectionInterval, 2))
                                IntervalDist = 0;

                        }


                    }
                    else
                    {
                        // The segment ends before the next station is due, so its whole plan
                        // length joins the carry.
                        IntervalDist = Distance + IntervalDist;
                    }
                }
                catch (Exception ex)
                { }
                // Sits outside both try blocks, so a segment whose sections failed still advances
                // the chainage of the sections that follow.
                AccLength += Distance;
            }
        }



        #region "3D POLY PATH CSs"
        /// <summary>
        /// Takes a 3D path and a list of edge 3D polylines. For each selected station it builds a
        /// section line, takes one crossing point from each edge line and draws those points as a
        /// 3D polyline. It labels each station and collects every section into CSObjects, along
        /// with overall level and width extents, and DrawingCrossSections lays them all out in one
        /// call. SectionWidth is the half-width on each side of the path.
        /// </summary>
        public static void CrossSectionsAlongthePathFrom3DLines(BackgroundWorker bgw, double[] PolylineCoordinates3D, List<AutoCAD.Acad3DPolyline> EdgeLines, double SectionInterval, MathFunctions.PointsMode PMode, double SectionWidth, double CSInterval, double VerticalMagnification, double ScaleFactor, string Path, int NoofColsPerRow, double InterGridSpacing, double[] CSGridPoint, string GraphType, double RoadStartingChainage)
        {
            double[] pt = new double[3];
            double[] pt2 = new double[3];
            double[] GlinePoints = new double[6];
            double acos = 0;

            List<double> pOutPnts = new List<double>();
            List<double> insecPts = new List<double>();
            double[] ipt = null;
            double[] innpt = null;
            double[] CSLeftPt = new double[3];
            double[] CSRightPt = new double[3];

            List<double> GPntsForDup = new List<double>();


            // Get 2D Pline from 3D Pline
            double[] ArrPlineCoordinates2D = new double[PolylineCoordinates3D.Length * 2 / 3];


            // Header row for the CSV at Path, written before any section is built.
            WriteFile(Path, "Chainage" + "," + "Area" + "," + "BottomLength");

            // Copies X and Y of each vertex; the array length 2n for n vertices comes from Length
            // * 2 / 3.
            for (int z = 0; z < PolylineCoordinates3D.Length / 3; z++)
            {
                ArrPlineCoordinates2D[z * 2] = PolylineCoordinates3D[z * 3];
                ArrPlineCoordinates2D[z * 2 + 1] = PolylineCoordinates3D[z * 3 + 1];
            }
            double[] Pnts = null;
            double[] Bulges = null;
            ArrPlineCoordinates2D = MathFunctions.RemovingDuplicatePoints(ArrPlineCoordinates2D, false, 4);

            List<object> NodesOut = new List<object>();
            // A zero bulge for every vertex makes all path segments straight. Element 0 of the
            // result is a flat XY point list, and element 1 is a list of values used further down
            // as chainages.
            List<object> AlongPoss = LWPolylineSegmentation(ArrPlineCoordinates2D, new double[ArrPlineCoordinates2D.Length / 2], SectionInterval, PMode);
            Pnts = ((List<double>)AlongPoss[0]).ToArray();
            Bulges = ((List<double>)AlongPoss[1]).ToArray();


            // Points and values are deduplicated separately and written back into the same lists,
            // so the Contains check in the station loop sees the deduplicated values.
            Pnts = MathFunctions.RemovingDuplicatePoints(Pnts, false, 6);
            Bulges = MathFunctions.RemovingDuplicateValues(Bulges, 6);


            ((List<double>)AlongPoss[0]).Clear();
            ((List<double>)AlongPoss[1]).Clear();
            ((List<double>)AlongPoss[0]).AddRange(Pnts);
            ((List<double>)AlongPoss[1]).AddRange(Bulges);


            // NodesOut is the full set of points the station loop walks, and AlongPoss only
            // decides which of them get a section. Any mode other than Nodes falls back to
            // NodesInterval here.
            if (PMode == MathFunctions.PointsMode.Nodes)
                NodesOut = LWPolylineSegmentation(ArrPlineCoordinates2D, new double[ArrPlineCoordinates2D.Length / 2], SectionInterval, MathFunctions.PointsMode.Nodes);
            else
                NodesOut = LWPolylineSegmentation(ArrPlineCoordinates2D, new double[ArrPlineCoordinates2D.Length / 2], SectionInterval, MathFunctions.PointsMode.NodesInterval);


            Pnts = ((List<double>)NodesOut[0]).ToArray();
            Bulges = ((List<double>)NodesOut[1]).ToArray();


            Pnts = MathFunctions.RemovingDuplicatePoints(Pnts, false, 6);
            Bulges = MathFunctions.RemovingDuplicateValues(Bulges, 6);


            ((List<double>)NodesOut[0]).Clear();
            ((List<double>)NodesOut[1]).Clear();
            ((List<double>)NodesOut[0]).AddRange(Pnts);
            ((List<double>)NodesOut[1]).AddRange(Bulges);


            AutoCAD.AcadText objText = null;
            // ChainagePnts holds x, y pairs, and ChainageValues[j] is the chainage of pair j.
            List<double> ChainagePnts = ((List<double>)NodesOut[0]);
            List<double> ChainageValues = ((List<double>)NodesOut[1]);
            double[] CSPnt1 = new double[3];
            double[] CSPnt2 = new double[3];
            // These start at the type's extremes so the first section processed replaces them.
            double LowestLevel = double.MaxValue;
            double HighestLevel = double.MinValue;
            double HighestValue = double.MinValue;
            double WidthValue = double.MinValue;
            double SlopeLength = double.MinValue;
            // One slot per NodesOut point, indexed by j. Slots for skipped stations keep their
            // default value.
            CrossSectionObjects[] CSObjects = new CrossSectionObjects[ChainagePnts.Count / 2];
            List<double> Ypnts = new List<double>();
            


            if (GetAcadStatus())
                ManagerLayer("CrossSections", GetAcadAcCmColor(255, 255, 255));




            for (int j = 0; j < ChainagePnts.Count / 2; j++)
            {
                bgw.ReportProgress((50 * j) / ChainagePnts.Count / 2, "Calculating Ground levels..");
                // Skips points whose chainage did not come out of the PMode segmentation; the
                // match is exact double equality.
                if (((List<double>)AlongPoss[1]).Contains(ChainageValues[j]) == false)
                    continue;

                GPntsForDup.Clear();
                Ypnts.Clear();
                double Distance;

                // The direction runs toward the next point. A point with a zero distance to it at
                // 2 decimals is skipped.
                if (j < ((ChainagePnts.Count / 2) - 1))
                {
                    pt[0] = ChainagePnts[2 * j]; pt[1] = ChainagePnts[2 * j + 1];
                    pt2[0] = ChainagePnts[2 * j + 2]; pt2[1] = ChainagePnts[2 * j + 3];
                    Distance = Math.Round(MathFunctions.GetDistTwoPts2D(pt, pt2), 4);
                    if (Math.Round(MathFunctions.GetDistTwoPts2D(pt, pt2), 2) != 0)
                        acos = MathFunctions.GetAngleinRadiansOfLine2D(pt, pt2);
                    else
                        continue;
                }
                else
                {
                    // The last point has no successor, so the direction is taken from the previous
                    // point to it.
                    pt[0] = ChainagePnts[2 * j]; pt[1] = ChainagePnts[2 * j + 1];
                    pt2[0] = ChainagePnts[2 * j - 2]; pt2[1] = ChainagePnts[2 * j - 1];
                    Distance = Math.Round(MathFunctions.GetDistTwoPts2D(pt, pt2), 4);
                    if (Math.Round(MathFunctions.GetDistTwoPts2D(pt, pt2), 2) != 0)
                        acos = MathFunctions.GetAngleinRadiansOfLine2D(pt2, pt);
                    else
                        continue;
                }

                // Find CS End Points
                CSPnt1[0] = pt[0] + SectionWidth * Math.Cos(acos - (90 * MathFunctions.convToRad));
                // CSPnt1 and CSPnt2 lie SectionWidth to each side of the station, perpendicular to
                // the local direction.
                CSPnt1[1] = pt[1] + SectionWidth * Math.Sin(acos - (90 * MathFunctions.convToRad));
                CSPnt2[0] = pt[0] - SectionWidth * Math.Cos(acos - (90 * MathFunctions.convToRad));
                CSPnt2[1] = pt[1] - SectionWidth * Math.Sin(acos - (90 * MathFunctions.convToRad));

                if (GetAcadStatus())
                {
                    // The "#00+000" format puts a literal plus before the last three digits; for
                    // example, 1250 is shown as "01+250". The label is 0.3 high at the station and
                    // drawn in red.
                    objText = objACAD.ActiveDocument.ModelSpace.AddText((RoadStartingChainage + ChainageValues[j]).ToString("#00+000"), pt , 0.3d);
                    objText.TrueColor = GetAcadAcCmColor(255, 0, 0);
                    // Rotated a quarter turn from the path direction so the label runs along the
                    // section line.
                    objText.Rotate(pt, acos + (90 * MathFunctions.convToRad));
                }



                foreach (AutoCAD.Acad3DPolyline acP in EdgeLines)
                {
                    // Reuses the path parameter to hold the current edge line's coordinates, so
                    // the path coordinates are not available after this point.
                    PolylineCoordinates3D = (double[])acP.Coordinates;

                    for (int k = 0; k < PolylineCoordinates3D.Length - 3; k += 3)
                    {
                        ipt = new double[] { PolylineCoordinates3D[k], PolylineCoordinates3D[k + 1], PolylineCoordinates3D[k + 2] }; //Point for Intersection
                        innpt = new double[] { PolylineCoordinates3D[k + 3], PolylineCoordinates3D[k + 4], PolylineCoordinates3D[k + 5] };
                        ipt = MathFunctions.GetIntersectPointTwoLines2D(ipt, innpt, CSPnt1, CSPnt2, false);
                        if (ipt != null)
                        {
                            double[] SegStartPt = new double[] { PolylineCoordinates3D[k], PolylineCoordinates3D[k + 1], PolylineCoordinates3D[k + 2] };
                            innpt = new double[] { PolylineCoordinates3D[k + 3], PolylineCoordinates3D[k + 4], PolylineCoordinates3D[k + 5] };
                            ipt = MathFunctions.GetInterSected3DPoint(SegStartPt, innpt, ipt);
                            break;
                        }

                    }
                    // Each edge line adds at most one point, taken from its first crossing
                    // segment.
                    if (ipt != null)
                    {
                        Ypnts.Add(ipt[0]); Ypnts.Add(ipt[1]); Ypnts.Add(ipt[2]);
                    }
                }

                double[] MinPt, MaxPt;
                // More than 3 values means at least two crossing points, enough for a line.
                // Stations with fewer are skipped and leave no entry.
                if (Ypnts.Count > 3)
                {
                    // The crossing points are drawn as a 3D polyline in model space.
                    objACAD.ActiveDocument.ModelSpace.Add3DPoly(Ypnts.ToArray());
                    // The bounding box of the crossings gives this section's highest and lowest Z.
                    MathFunctions.GetBoundingBox(Ypnts.ToArray(), true, out MinPt, out MaxPt);
                    HighestValue = MaxPt[2];
                    LowestLevel = MinPt[2];
                }
                else
                {
                    // Skipped stations leave CSObjects[j] at its default value.
                    continue;
                }



                // HighestLevel is the highest ground across all sections, whereas HighestValue is
                // only the current section's.
                if (HighestLevel < HighestValue)
                    HighestLevel = HighestValue;

                // SlopeLength keeps the largest plan distance between a section's bounding-box
                // corners; it later sets the drawn section width.
                if (SlopeLength < MathFunctions.GetDistTwoPts2D(MinPt, MaxPt))
                    SlopeLength = MathFunctions.GetDistTwoPts2D(MinPt, MaxPt);


                // Rounds the level range down to a whole RowSpan and adds two more RowSpans,
                // keeping the largest result. For example, with RowSpan 5 and levels 100 to 112.3,
                // the range 12.3 gives 10 + 5 + 5 = 20.
                if (WidthValue < HighestValue - LowestLevel - ((HighestValue - LowestLevel) % RowSpan) + RowSpan + RowSpan)
                    WidthValue = HighestValue - LowestLevel - ((HighestValue - LowestLevel) % RowSpan) + RowSpan + RowSpan;


                // The crossings are copied into a new array, because Ypnts is cleared for the next
                // station.
                CSObjects[j].GLine3DCoords = new double[Ypnts.Count];
                Ypnts.CopyTo(CSObjects[j].GLine3DCoords, 0);
                CSObjects[j].LowestZLevel = LowestLevel;
                CSObjects[j].HighestZLevel = HighestValue;
                // %%U is the AutoCAD text code for underline. "#0.000" shows three decimals; for
                // example, 1250.4 becomes "1250.400".
                CSObjects[j].ProfileGraphLabel = "%%UCross-Section at Chainage " +( RoadStartingChainage + ChainageValues[j]).ToString("#0.000");
                CSObjects[j].RoadChainageNo = RoadStartingChainage + ChainageValues[j];


            }
            // The width handed on is the widest section rounded down to a whole number plus one;
            // for example, 23.7 gives 24.
            SectionWidth = (int) SlopeLength +1;
            // HighestValue and LowestLevel still hold the values of the last section processed.
            // The final chainage argument is 0, while RoadStartingChainage is already included in
            // each label.
            DrawingCrossSections(bgw, SectionInterval, CSInterval, VerticalMagnification, ScaleFactor, NoofColsPerRow, InterGridSpacing, Path, CSGridPoint, GraphType, SectionWidth, CSObjects, ref WidthValue, ref SlopeLength, HighestLevel, ref HighestValue, ref LowestLevel, true, 0);

        }
        #endregion

        #region "TERRAIN PATH CSs"

        /// <summary>
        /// Works from a 2D path with bulge factors, so arcs are allowed. At each selected station
        /// it builds a section line of total width SectionWidth and takes ground points on it from
        /// GetGlinePnts3D, every CSInterval. It draws the section line and a chainage label, then
        /// passes all sections to DrawingCrossSections.
        /// </summary>
        public static void CrossSectionsAlongthePathFromTerrain(BackgroundWorker bgw, double[] PolylineCoordinates2D, double[] BulgeFactors, double PathInterval, MathFunctions.PointsMode PointsMode, double SectionWidth, double CSInterval, double VerticalMagnification, double ScaleFactor, int NoofColsPerRow, double InterGridSpacing, string PointSavePath, double[] CSGridPoint, string GraphType, double RoadStartingChainage)
        {
            // AlongPoss selects stations in the requested PointsMode, and NodesOut holds every
            // node and interval point. The second list of each is used as chainage values.
            List<object> AlongPoss = LWPolylineSegmentation(PolylineCoordinates2D, BulgeFactors, PathInterval, PointsMode);
            List<object> NodesOut = LWPolylineSegmentation(PolylineCoordinates2D, BulgeFactors, PathInterval, MathFunctions.PointsMode.NodesInterval);
            List<double> Pnts = ((List<double>)NodesOut[0]);
            List<double> Bulges = ((List<double>)NodesOut[1]);


            List<int> Index = new List<int>();



            // Keeps the NodesOut positions whose chainage also appears in AlongPoss. The match is
            // exact double equality, so a point survives only when both splits produce the
            // identical value.
            for (int i = 0; i < Bulges.Count; i++)
            {
                if (((List<double>)AlongPoss[1]).Contains(Bulges[i]) == true)
                    Index.Add(i);
            }

            // SectionWidth is the full width here, so each side of the path gets half of it.
            double radius = 0.5 * SectionWidth;
            double[] pt = new double[3];
            double[] pt2 = new double[3];
            double[] GlinePoints = new double[6];
            double CurAngle = 0;
            double CSLeftx = 0;
            double CSLefty = 0;

            List<double> pOutPnts = new List<double>();
            AutoCAD.AcadLWPolyline presectionline = null;
            AutoCAD.AcadText objText = null;

            List<CrossSectionObjects> CSObjects = new List<CrossSectionObjects>();


            double BaseLevel = double.MinValue;

            // Full section width, passed to DrawingCrossSections by reference.
            double WidthInt = 2 * radius;

            // Double MaxValue to calculate to make all heights same
            double HighestLevel = double.MinValue;
            // Both are overwritten by GetGlinePnts3D for each section. After the loop they hold
            // the last section's highest and lowest levels.
            double HighestValue = double.MinValue;
            double minValue = double.MaxValue;

            try
            {

                // Visits only the selected stations; j is the station's position in NodesOut.
                for (int k = 0; k < Index.Count; k++)
                {
                    // The progress value runs from 0 toward 50 over the stations.
                    bgw.ReportProgress((50 * k) / Index.Count, "Calculating Ground levels..");
                    int j = Index[k];

                    pt[0] = Pnts[2 * j];
                    pt[1] = Pnts[2 * j + 1];

                    // The direction runs toward the next NodesOut point. A zero distance at 4
                    // decimals skips the station.
                    if (j < (Pnts.Count / 2 - 1))
                    {
                        pt2[0] = Pnts[2 * j + 2];
                        pt2[1] = Pnts[2 * j + 3];
                        if (Math.Round(MathFunctions.GetDistTwoPts2D(pt, pt2), 4) != 0)
                            CurAngle = MathFunctions.GetAngleinRadiansOfLine2D(pt, pt2);
                        else
                            continue;
                    }
                    else
                    {
                        // For the last point, the angle from it back to the previous point plus PI
                        // gives the same forward direction as the other stations.
                        pt2[0] = Pnts[2 * j - 2];
                        pt2[1] = Pnts[2 * j - 1];
                        if (Math.Round(MathFunctions.GetDistTwoPts2D(pt, pt2), 4) != 0)
                            CurAngle = MathFunctions.GetAngleinRadiansOfLine2D(pt, pt2) + Math.PI;
                        else
                            continue;
                    }

                    GlinePoints = new double[4];
                    // The section line runs from the left side (+90 degrees) to the right side,
                    // each end radius from the station.
                    GlinePoints[0] = pt[0] + radius * Math.Cos(CurAngle + (90 * MathFunctions.convToRad));
                    GlinePoints[1] = pt[1] + radius * Math.Sin(CurAngle + (90 * MathFunctions.convToRad));
                    GlinePoints[2] = pt[0] - (radius * Math.Cos(CurAngle + (90 * MathFunctions.convToRad)));
                    GlinePoints[3] = pt[1] - (radius * Math.Sin(CurAngle + (90 * MathFunctions.convToRad)));

                    // Entities are added to the drawing only when GetAcadStatus returns true; the
                    // levels below are gathered either way.
                    if (GetAcadStatus())
                        presectionline = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(GlinePoints);


                    if (GetAcadStatus())
                    {
                        // Same "#00+000" label as in the 3D-line method, 0.3 high, red and rotated
                        // to lie along the section.
                        objText = objACAD.ActiveDocument.ModelSpace.AddText((RoadStartingChainage+Bulges[j]).ToString("#00+000"), pt, 0.3d);
                        objText.TrueColor = GetAcadAcCmColor(255, 0, 0);
                        objText.Rotate(pt, CurAngle + (90 * MathFunctions.convToRad));
                    }


                    CSLeftx = pt[0] + (radius * 2 * Math.Cos(CurAngle - (90 * MathFunctions.convToRad)));
                    CSLefty = pt[1] + (radius * 2 * Math.Sin(CurAngle - (90 * MathFunctions.convToRad)));


                    // Get Ground Points
                    List<object> GLine  = LWPolylineSegmentation(GlinePoints, new double[GlinePoints.Length / 2], CSInterval, MathFunctions.PointsMode.NodesInterval);
                    // Get 3D Upper GLine Pnts()
                    double[] Glinepnts = GetGlinePnts3D(((List<double>)GLine[0]).ToArray(), true, out minValue, out HighestValue);


                    // HighestLevel is the highest ground across all sections.
                    if (HighestLevel < HighestValue)
                        HighestLevel = HighestValue;

                    // Same RowSpan rounding as WidthValue in the 3D-line method. BaseLevel also
                    // fills the same argument slot of DrawingCrossSections.
                    if (BaseLevel < HighestValue - minValue - ((HighestValue - minValue) % RowSpan) + RowSpan + RowSpan)
                        BaseLevel = HighestValue - minValue - ((HighestValue - minValue) % RowSpan) + RowSpan + RowSpan;



                    // A new object is created for each section and filled with a copy of its
                    // ground points, levels, underlined label and chainage.
                    CrossSectionObjects objCS = new CrossSectionObjects();
                    objCS.GLine3DCoords = new double[Glinepnts.Length];
                    Glinepnts.CopyTo(objCS.GLine3DCoords, 0);
                    objCS.LowestZLevel = minValue;
                    objCS.HighestZLevel = HighestValue;
                    objCS.ProfileGraphLabel = "%%UCross-Section at Chainage " + (RoadStartingChainage + Bulges[j]).ToString("#0.000");
                    objCS.RoadChainageNo = RoadStartingChainage + Bulges[j]; 
                    CSObjects.Add(objCS);

                  

                }
            }
            catch (Exception ex)
            {
                // Any failure in the station loop reaches the caller as a plain Exception carrying
                // only the original message. In that case nothing is passed to
                // DrawingCrossSections.
                throw new Exception(ex.Message);
            }

            if (GetAcadStatus())
                ManagerLayer("CrossSections", GetAcadAcCmColor(255, 255, 255));


            // Passes BaseLevel and WidthInt in the slots where the 3D-line method passes
            // WidthValue and SlopeLength, and passes false instead of true. RoadStartingChainage
            // is passed as the final argument.
            DrawingCrossSections(bgw, PathInterval, CSInterval, VerticalMagnification, ScaleFactor, NoofColsPerRow, InterGridSpacing, PointSavePath, CSGridPoint, GraphType, SectionWidth, CSObjects.ToArray(), ref BaseLevel, ref WidthInt, HighestLevel, ref HighestValue, ref minValue, false, RoadStartingChainage);
        }
        #endregion




    }
}

/*
 * Samples ground levels along a lightweight polyline from the class-level TriangleList, writes
 * them as CSV rows through WriteFile, and draws the result as an AutoCAD profile: a yellow ground
 * line, a blue level grid, level labels and vertical chainage and level labels.
 * LWPolylineSegmentation turns polyline vertices and bulges into sample points and chainages, and
 * the profile code calls it twice: once in the caller's points mode and once in Interval mode to
 * choose which chainages get grid lines. DrawingCrossSections builds grid or scale blocks, inserts
 * one per cross-section in a rows-by-columns layout, and hands each ground line to
 * DrawProfile_CrossSectionGrid. RemovePointsOnSelectedArea filters a point list by containment in
 * triangles. Most AutoCAD calls are guarded by GetAcadStatus, and progress is reported through the
 * BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using AutoCAD;
using AEC.DelaunayTriangulator;
using System.ComponentModel;

namespace TerrainLib
{
    #region "Class Methods"

    public static partial class BL
    {
        #region Functions Related to Profile Drawing

        /// <summary>
        /// Draws one ground profile into ObjBlk and returns an object[4] whose slot 0 holds the
        /// drawn polyline, slot 1 holds the level of the first sample point, and slots 2 and 3 stay
        /// null. The polyline needs at least two vertices: with fewer, segmentation returns no
        /// chainages, and indexing the last chainage and LevelsArray[0] further down throws.
        /// </summary>
        private static object[] DrawProfile_Mod(AcadLWPolyline poly, double Interval, MathFunctions.PointsMode PMode,
           double StartingChainage, double Direction, double VerticalFactor, double ScaleFactor, double[] ProfileDrawPoint,
           string CoordinatesFilePath, ref AcadBlock ObjBlk, BackgroundWorker BgW, string ProfileLabel)
        {
            #region "Variable Definitions"

            // Flat X,Y pairs of the polyline vertices, as the lightweight polyline's Coordinates
            // returns them.
            double[] PolylineCoords = null;

            // Replaced by a fresh zeroed array on each sample, so a level from one point never
            // carries over through this array.
            double[] query = new double[3]; //X, Y, Z Coords of Ground Level at a Given Profile Point

            object[] ResultsArray = new object[4];
            // Datum for vertical placement: a point plots at ProfileDrawPoint[1] + (level -
            // InitialLevelValue) * VerticalFactor * ScaleFactor, so this level sits on the draw
            // point's Y.
            double InitialLevelValue = 0; //Ground Level of the First Profile Generated Point
            // Seeded at the extremes so the first level found replaces both.
            double MinLevelInSection = Double.MaxValue;
            double MaxLevelInSection = Double.MinValue;

            List<double> LevelPointsArray = new List<double>();

            List<double> InitialLPointsArray = new List<double>();

            List<double> LevelsArray = new List<double>();
            List<double> ChainagesArray = new List<double>();
            List<double> BulgeFactorsArray = new List<double>();
            #endregion "Variable Definitions"

            PolylineCoords = (double[])poly.Coordinates;


            // Segment count is vertex count minus one, e.g. 3 vertices give 6 coordinates and (6 -
            // 2) / 2 = 2 bulges, matching the segment loop in LWPolylineSegmentation.
            for (int i = 0; i < (PolylineCoords.Length - 2) / 2; i++)
            {
                BulgeFactorsArray.Add(poly.GetBulge(i));
            }


            // Result slots are the flat sample points, their chainages along the polyline and the
            // node indexes; a negative Interval is used as its absolute value.
            List<object> Results = LWPolylineSegmentation(PolylineCoords, BulgeFactorsArray.ToArray(), Math.Abs(Interval),
                PMode);

            if (BgW.WorkerReportsProgress)
                BgW.ReportProgress(10, "Generating profile.");



            InitialLPointsArray = (List<double>)Results[0];
            ChainagesArray = (List<double>)Results[1];

            // BFCount numbers the CSV rows from 1; FirstTest turns true once any sample has hit a
            // triangle.
            int BFCount = 1;
            bool FirstTest = false;
            for (int i = 0; i < ChainagesArray.Count; i++)
            {
                double[] q = new double[3];
                q[0] = InitialLPointsArray[i * 2];
                q[1] = InitialLPointsArray[i * 2 + 1];
                query = q;

                // When the lookup succeeds, query[2] holds the ground level at the sample's X,Y.
                if (MathFunctions.GetPlaneInnerPoint(ref query, TriangleList, ScanRadius))
                {
                    // Level Values are found on the Triangles

                    if (i == 0)
                    {
                        InitialLevelValue = query[2];
                    }

                    if (query[2] < MinLevelInSection)
                    {
                        MinLevelInSection = query[2];

                    }

                    if (query[2] > MaxLevelInSection)
                    {
                        MaxLevelInSection = query[2];
                       
                    }

                    // Example: draw point (0,0), chainage 20, ScaleFactor 1, level 103.5,
                    // InitialLevelValue 101.5 and VerticalFactor 10 plot at (20, 20).
                    LevelPointsArray.Add(ProfileDrawPoint[0] + (ChainagesArray[i] * ScaleFactor));
                    LevelPointsArray.Add(ProfileDrawPoint[1] + (query[2] - InitialLevelValue) * VerticalFactor * ScaleFactor);
                    LevelsArray.Add(query[2]);

                    // First hit: every earlier sample, which had no triangle level, is back-filled
                    // with this level, and the datum moves to it, so those samples plot on the
                    // base Y. Their CSV rows, plus the row for this hit, are written here because
                    // misses before the first hit write nothing.
                    if (FirstTest == false)
                    {
                        InitialLevelValue = query[2];
                        MinLevelInSection = query[2];
                        for (int j = 0; j < LevelsArray.Count; j++)
                        {
                            LevelPointsArray[j * 2 + 1] = ProfileDrawPoint[1] + (query[2] - InitialLevelValue) * VerticalFactor * ScaleFactor;
                            LevelsArray[j] = query[2];

                            // Rows hold number, Y, X, level and signed chainage, i.e. northing
                            // before easting, in the same order as the cross-section header.
                            WriteFile(CoordinatesFilePath, (BFCount.ToString()
                                                                        + ("," + (InitialLPointsArray[2 * j + 1]).ToString("#0.000"))
                                                                        + ("," + (InitialLPointsArray[2 * j]).ToString("#0.000"))
                                                                        + ("," + (LevelsArray[j]).ToString("#0.000"))
                                                                        + ("," + (StartingChainage + Direction * ChainagesArray[j]).ToString("#0.000"))));

                            BFCount += 1;
                        }
                    }
                    else
                    {
                        // Later hits write one row. Chainage is StartingChainage + Direction *
                        // distance, e.g. 1000 + (-1) * 25 = 975.000.
                        WriteFile(CoordinatesFilePath, (BFCount.ToString()
                                                        + ("," + query[1].ToString("#0.000"))
                                                        + ("," + query[0].ToString("#0.000"))
                                                        + ("," + query[2].ToString("#0.000"))
                                                        + ("," + (StartingChainage + Direction * ChainagesArray[i]).ToString("#0.000"))));

                        BFCount += 1;
                    }
                    FirstTest = true;
                }
                else
                {
                    // Level Values were not found on the Triangles
                    if (LevelsArray.Count != 0)
                    {
                        // A miss holds the previous level, so gaps in the triangulation plot flat.
                        // With no earlier level, whatever the failed lookup left in query[2] is
                        // used until a later hit back-fills it.
                        query[2] = LevelsArray[LevelsArray.Count - 1];
                    }

                    if (i == 0)
                    {
                        InitialLevelValue = query[2];
                    }

                    LevelPointsArray.Add(ProfileDrawPoint[0] + (ChainagesArray[i] * ScaleFactor));
                    LevelPointsArray.Add(ProfileDrawPoint[1] + (query[2] - InitialLevelValue) * VerticalFactor * ScaleFactor);
                    LevelsArray.Add(query[2]);

                    // Misses are written only after the first hit; earlier ones are covered by the
                    // back-fill.
                    if (FirstTest == true)
                    {
                        WriteFile(CoordinatesFilePath, (BFCount.ToString()
                                                        + ("," + query[1].ToString("#0.000"))
                                                        + ("," + query[0].ToString("#0.000"))
                                                        + ("," + query[2].ToString("#0.000"))
                                                        + ("," + (StartingChainage + Direction * ChainagesArray[i]).ToString("#0.000"))));

                        BFCount += 1;
                    }
                }



              
                // Integer arithmetic maps the sampling loop to progress 10–49.
                if (BgW.WorkerReportsProgress)
                 BgW.ReportProgress(10 + (int)(40 * i / ChainagesArray.Count), "Calculating ground levels.");



            }

            // No sample hit a triangle: the rows are written from drawing coordinates rather than
            // world coordinates, without number formatting. The min and max are set to 0 so the
            // grid starts at level 0.
            if (FirstTest == false)
            {
                for (int j = 0; j < LevelsArray.Count; j++)
                {
                    //Writing File According to AUTOCAD Coordinate System
                    WriteFile(CoordinatesFilePath, (BFCount.ToString() + ","
                                                    + LevelPointsArray[2 * j + 1] + ","
                                                                                + LevelPointsArray[2 * j] + ","
                                                                                + LevelsArray[j] + ","
                                                                                + (StartingChainage + Direction * ChainagesArray[j]).ToString("#0.000")));

                    BFCount += 1;
                }
                MinLevelInSection = 0;
                MaxLevelInSection = 0;
            }


            if (GetAcadStatus())
            {
            }

            // Everything drawn below is sized from this polyline's bounding box, so the grid
            // always spans the drawn profile.
            AcadLWPolyline ProfileLWPolyline = ObjBlk.AddLightWeightPolyline(LevelPointsArray.ToArray());
            ProfileLWPolyline.color = AutoCAD.ACAD_COLOR.acYellow;

            object MinBound, MaxBound;

            ProfileLWPolyline.GetBoundingBox(out MinBound, out MaxBound);

            double[] minpoint = (double[])MinBound;
            double[] maxpoint = (double[])MaxBound;

            // number of level rows of the grid
            double ProfileHeight = (maxpoint[1] - minpoint[1]) / (VerticalFactor * ScaleFactor);
            double size = (ProfileHeight - ProfileHeight % RowSpan + RowSpan) / RowSpan + 1;

            // align the grid base on a whole level
            double orgLevel = MinLevelInSection - (int)MinLevelInSection;

            double[] y1 = new double[3];
            double[] y2 = new double[3];

            // Truncates the base level to its whole part and moves the grid bottom down by the
            // dropped fraction, e.g. 101.37 becomes 101 and the bottom moves down by 0.37 *
            // VerticalFactor * ScaleFactor. For a negative level such as -3.4, the cast truncates
            // toward zero, giving -3, and the bottom moves up.
            MinLevelInSection -= orgLevel;
            orgLevel = orgLevel * VerticalFactor * ScaleFactor;
            minpoint[1] = minpoint[1] - orgLevel;
            // Top grid line sits a whole number of rows above the realigned bottom.
            maxpoint[1] = minpoint[1] + (int)size * (RowSpan * VerticalFactor * ScaleFactor);

            double[] endpoint = new double[3];

            // chainages at the regular interval, which get a grid line and labels
            Results.Clear();
            // Interval mode keeps only points whose chainage falls on a multiple of the interval,
            // plus the final point, so the chainage loop below uses this list to choose which
            // samples get a vertical line and labels.
            Results = LWPolylineSegmentation(PolylineCoords, BulgeFactorsArray.ToArray(), Math.Abs(Interval),
                MathFunctions.PointsMode.Interval);
            List<double> IntervalChainagesArray = (List<double>)Results[1];

            // Inclusive bound: size + 1 horizontal lines, the last one carrying the profile label.
            for (int i = 0; i <= size; i++)
            {
                y1[0] = minpoint[0];
                y1[1] = minpoint[1] + i * (RowSpan * VerticalFactor * ScaleFactor);
                y1[2] = minpoint[2];

                y2[0] = maxpoint[0];
                y2[1] = minpoint[1] + i * (RowSpan * VerticalFactor * ScaleFactor);
                y2[2] = minpoint[2];

                if (GetAcadStatus())
                {
                    ObjBlk.AddLine(y1, y2).color = AutoCAD.ACAD_COLOR.acBlue;

                    // Draw profile name on the top grid line
                    if (i == size && ProfileLabel.Length != 0)
                    {
                        AcadText txt = null;
                        txt = ObjBlk.AddText(ProfileLabel, new double[3] { (y1[0] + y2[0]) * 0.5, (y1[1] + y2[1]) * 0.5, 0 }, 2.0 * TextHeight);
                        (txt).color = AutoCAD.ACAD_COLOR.acRed;
                        (txt).Alignment = AutoCAD.AcAlignment.acAlignmentBottomCenter;
                        (txt).TextAlignmentPoint = new double[3] { (y1[0] + y2[0]) * 0.5, (y1[1] + y2[1]) * 0.5, 0 };
                    }
                }

                // The distance from minpoint to y1 is i rows, so the label is MinLevelInSection +
                // i * RowSpan, e.g. 101, 103, 105 for RowSpan 2.
                AcadText LabelLevel = ObjBlk.AddText((Math.Round((MinLevelInSection + MathFunctions.GetDistTwoPts2D(minpoint, y1) / (VerticalFactor * ScaleFactor)),2)).ToString(), 
                                                     new double[3] { y1[0] - 0.1, y1[1], 0 }, TextHeight);

                LabelLevel.Rotate(new double[3] { y1[0] - 0.1, y1[1], 0 }, 0);
                // Right alignment makes the left label end 0.1 units before the grid.
                LabelLevel.Alignment = AcAlignment.acAlignmentRight;
                LabelLevel.TextAlignmentPoint = new double[3] { y1[0] - 0.1, y1[1], 0 };

                // Same level repeated at the right end of the line, using default alignment.
                AcadText LabelLevel2 = ObjBlk.AddText((Math.Round((MinLevelInSection + MathFunctions.GetDistTwoPts2D(minpoint, y1) / (VerticalFactor * ScaleFactor)),2)).ToString(),
                                                     new double[3] { y2[0] + 0.1, y2[1], 0 }, TextHeight);

                LabelLevel2.Rotate(new double[3] { y2[0] + 0.1, y2[1], 0 }, 0);

                // Maps the grid loop to progress 50–69.
                if (BgW.WorkerReportsProgress)
                       BgW.ReportProgress(50 + (int)(20 * i / size), "Generating profile.");
            }

            //Label vertical axis

            endpoint[0] = minpoint[0] - 5.0 * TextHeight;
            // Captions sit 5 text heights left of the grid.
            endpoint[2] = 0;


            //Test to see maximum chainage value found so
            //that Chainages and their respective profile 
            //Levels are placed (legibly) without colliding 
            //with the graph drawn.
            int Lenoflast = ((int)ChainagesArray[ChainagesArray.Count - 1]).ToString().Length;
            // Each label band reserves at least 10 text heights, or the integer digit count plus 3
            // when that count exceeds 7. With a last chainage of 1234 and a top level of 101, both
            // bands take 10, so the chainage caption sits 20 text heights below the grid.
            int Lenofmax = ((int)MaxLevelInSection).ToString().Length;
            if (Lenoflast > 7)
            {
                Lenoflast = ((int)ChainagesArray[ChainagesArray.Count - 1]).ToString().Length + 3;
            }
            else Lenoflast = 10;

            if (Lenofmax > 7)
            {
                Lenofmax = ((int)MaxLevelInSection).ToString().Length +3;
            }
            else Lenofmax = 10;
            endpoint[1] = minpoint[1] - (Lenoflast + Lenofmax) * TextHeight;

            if (GetAcadStatus())
            {
                //Insert Vertical Texts
                AcadText LabelHVert = ObjBlk.AddText("Chainage", endpoint, TextHeight);
                // Rotated a quarter turn so the caption reads upward.
                LabelHVert.Rotate(endpoint, Math.PI / 2);

                Lenofmax = ((int)MaxLevelInSection).ToString().Length;

                if (Lenofmax > 7)
                {
                    Lenofmax = ((int)MaxLevelInSection).ToString().Length +3;
                }
                else Lenofmax = 10;
                // The "Level" caption goes in the upper band, directly under the grid; chainage
                // values take the band below it.
                endpoint[1] = minpoint[1] - (Lenofmax) * TextHeight;

                AcadText LabelVVert = ObjBlk.AddText("Level", endpoint, TextHeight);
                LabelVVert.Rotate(endpoint, Math.PI / 2);
            }

            //insert chainage no

            for (int k = 0; k < ChainagesArray.Count; k++)
            {
                // Exact double equality works here because both lists come from the same
                // segmentation arithmetic over the same coordinates.
                if (!IntervalChainagesArray.Contains(ChainagesArray[k]))
                {
                    continue;
                }

                // Recomputed on each pass because endpoint[1] is moved up for the level label
                // further down.
                Lenoflast = ((int)ChainagesArray[ChainagesArray.Count - 1]).ToString().Length;
                Lenofmax = ((int)MaxLevelInSection).ToString().Length;
                if (Lenoflast > 7)
                {
                    Lenoflast = ((int)ChainagesArray[ChainagesArray.Count - 1]).ToString().Length + 3;
                }
                else Lenoflast = 10;

                if (Lenofmax > 7)
                {
                    Lenofmax = ((int)MaxLevelInSection).ToString().Length + 3;
                }
                else Lenofmax = 10;
                endpoint[1] = minpoint[1] - (Lenoflast + Lenofmax) * TextHeight;

                y1[0] = minpoint[0] + ChainagesArray[k] * ScaleFactor;
                y1[1] = minpoint[1];
                y1[2] = minpoint[2];

                y2[0] = minpoint[0] + ChainagesArray[k] * ScaleFactor;
                // A one-row grid gets its vertical line raised by one extra row. Setting size to 2
                // means this branch runs at most once.
                if (size == 1 ) 
                {
                    y2[1] = maxpoint[1] + RowSpan * VerticalFactor * ScaleFactor;
                    size = 2;
                }
                else
                   y2[1] = maxpoint[1];

                y2[2] = minpoint[2];

                endpoint[0] = y1[0];
                endpoint[2] = y1[2];

                //Add a line to all the chainages
                if (GetAcadStatus())
                {

                    AcadLine ptLine = ObjBlk.AddLine(y1, y2);
                    ptLine.color = AutoCAD.ACAD_COLOR.acBlue;

                    // Chainage text is anchored by its top-left corner in the lower band and
                    // turned upright.
                    AcadText LabelHVert2 = ObjBlk.AddText((StartingChainage + Direction * ChainagesArray[k]).ToString("#0.000"), endpoint, TextHeight);
                    LabelHVert2.Rotate(endpoint, Math.PI / 2);
                    LabelHVert2.Alignment = AcAlignment.acAlignmentTopLeft;
                    LabelHVert2.TextAlignmentPoint = endpoint;

                    // The level label for the same chainage starts at the bottom of the upper
                    // band.
                    endpoint[1] = minpoint[1] - (Lenofmax)* TextHeight ;



                    // A failure while adding the level label is swallowed, so one bad label does
                    // not stop the rest of the grid from being drawn.
                    try
                    {
                        AcadText LabelHVert3 = ObjBlk.AddText(Convert.ToDouble(LevelsArray[k]).ToString("#0.000"), endpoint, TextHeight);
                        LabelHVert3.Rotate(endpoint, Math.PI / 2);
                        LabelHVert3.Alignment = AcAlignment.acAlignmentTopLeft;
                        LabelHVert3.TextAlignmentPoint = endpoint;
                    }
                    catch
                    {
                    }
                }

            // Reached only for interval chainages; maps this loop to progress 70–89.
            if (BgW.WorkerReportsProgress)
                   BgW.ReportProgress(70 + (int)(20 * k / ChainagesArray.Count), "Generating profile.");
            }

            ResultsArray[0] = ProfileLWPolyline;
            // After any back-fill this is the first sample's level; it throws if no samples were
            // produced.
            ResultsArray[1] = LevelsArray[0];
            if (BgW.WorkerReportsProgress)
                   BgW.ReportProgress(90, "Generating profile.");
            return ResultsArray;
        }
        #endregion "Functions Related to Profile Drawing"

        #region Utility Functions

        /// <summary>
        /// Returns a new list, and SourcePoints is not changed despite being passed by ref. With
        /// RemoveInternalPoints set, the result is the source minus the points inside any triangle;
        /// otherwise it is just the inside points, each listed once. The cost is points × triangles
        /// containment tests.
        /// </summary>
        public static List<Point> RemovePointsOnSelectedArea(ref List<Point> SourcePoints,
                                 List<Triangle> PolyTriangles, bool RemoveInternalPoints)
        {
            List<Point> ReturnPoints = new List<Point>();
            List<Point> RemovalPointsList = new List<Point>();

            double[] PointCoords = new double[3];

            // A point inside several triangles, such as one on a shared edge, is queued once per
            // triangle.
            foreach (Point vertex in SourcePoints)
            {
                double[] p2 = new double[3];
                p2[0] = vertex.X;
                p2[1] = vertex.Y;
                p2[2] = vertex.Z;
                PointCoords = p2;
                foreach (Triangle poly in PolyTriangles)
                {
                    double[] p = new double[3];
                    p[0] = poly.Vertex1.X;
                    p[1] = poly.Vertex1.Y;
                    p[2] = poly.Vertex1.Z;

                    double[] p1 = new double[3];
                    p1[0] = poly.Vertex2.X;
                    p1[1] = poly.Vertex2.Y;
                    p1[2] = poly.Vertex2.Z;

                    double[] p3 = new double[3];
                    p3[0] = poly.Vertex3.X;
                    p3[1] = poly.Vertex3.Y;
                    p3[2] = poly.Vertex3.Z;

                    // Containment is tested against Vertex1, Vertex2 and Vertex3 in that order,
                    // with the point as the last argument.
                    if (MathFunctions.PointInsideTriangle(p, p1, p3, PointCoords))
                    {
                        RemovalPointsList.Add(vertex);
                    }
                }

            }

            //Return the Points Array to the Calling Function with Selected Points Removed or Non-Selected Points Removed
            if (RemoveInternalPoints)
            {
                // Each queued entry removes one matching item, and the Contains guard skips
                // entries whose point has already been removed.
                ReturnPoints.AddRange(SourcePoints.ToArray());
                foreach (Point p in RemovalPointsList)
                {
                    Point item = p;
                    if (ReturnPoints.Contains(item))
                        ReturnPoints.Remove(item);
                }
            }
            else
            {
                foreach (Point p in RemovalPointsList)
                {
                    Point item = p;
                    // The Contains check keeps each point once even when it was queued for several
                    // triangles.
                    if (!ReturnPoints.Contains(item))
                        ReturnPoints.Add(item);
                }
            }

            return ReturnPoints;
        }

        /// <summary>
        /// Walks the polyline segment by segment, splitting straight parts with LineSegmentation
        /// and arcs with ArcSegmentation, and keeps points by mode. Nodes and NodesInterval keep
        /// every segment start; NodesInterval and Interval keep interior points on multiples of
        /// IntervalSize; Interval keeps a segment start only when it is on a multiple; the final
        /// point is always kept. It returns flat X,Y points, chainages from the polyline start, and
        /// the point indexes of the kept segment starts and the final point.
        /// </summary>
        public static List<object> LWPolylineSegmentation(double[] PolylineCoords, double[] BulgeFactors, double IntervalSize,
                                 MathFunctions.PointsMode SegOpts)
        {
            List<double> PointsArray = new List<double>();
            List<double> ChainagesArray = new List<double>();
            List<object> Results = new List<object>();
            List<int> NodeIndexes = new List<int>();
            double[] SegmentStart = new double[3];
            double[] SegmentEnd = new double[3];
            List<object> SegmentResults = new List<object>();
            // CumulativeLength is the chainage at the current segment's start; StartOffset is
            // passed to the segmenters as the remaining distance to the next interval mark.
            double CumulativeLength = 0;
            double StartOffset = 0;
            double Bulge = 0;
            int PointCount = 0;

            // With fewer than two vertices this loop does not run and all three result lists come
            // back empty.
            for (int s = 0; s < PolylineCoords.Length / 2 - 1; s++)
            {
                SegmentStart[0] = PolylineCoords[2 * s];
                SegmentStart[1] = PolylineCoords[2 * s + 1];
                SegmentEnd[0] = PolylineCoords[2 * s + 2];
                SegmentEnd[1] = PolylineCoords[2 * s + 3];
                Bulge = BulgeFactors[s];

                // Straight segments have no bulge, arcs have one
                if (Bulge == 0)
                {
                    SegmentResults = MathFunctions.LineSegmentation(StartOffset, IntervalSize, SegmentStart, SegmentEnd);
                }
                else
                {
                    SegmentResults = MathFunctions.ArcSegmentation(StartOffset, IntervalSize, SegmentStart, SegmentEnd, Bulge);
                }

                // Segment results are flat points, chainages measured from the segment start, and
                // the segment length in slot 2.
                double[] SegmentPoints = (double[])SegmentResults[0];
                double[] SegmentChainages = (double[])SegmentResults[1];

                for (int p = 0; p < SegmentChainages.Length; p++)
                {
                    if (p == 0)
                    {
                        bool SkipPoint;
                        if (SegOpts == MathFunctions.PointsMode.Nodes || SegOpts == MathFunctions.PointsMode.NodesInterval)
                        {
                            SkipPoint = false;
                        }
                        else
                        {
                            // Rounding to 10 decimals absorbs floating error. The second test
                            // catches remainders just under the interval, e.g. 29.9999999999 % 10
                            // = 9.9999999999, and 10 minus that rounds to 0.
                            SkipPoint = SegOpts != MathFunctions.PointsMode.Interval
                                        || (Math.Round(CumulativeLength + SegmentChainages[p], 10) % IntervalSize != 0
                                            && Math.Round(IntervalSize - (CumulativeLength + SegmentChainages[p]) % IntervalSize, 10) != 0);
                        }

                        if (!SkipPoint)
                        {
                            ChainagesArray.Add(CumulativeLength + SegmentChainages[p]);
                            PointsArray.Add(SegmentPoints[2 * p]);
                            PointsArray.Add(SegmentPoints[2 * p + 1]);
                            // NodeIndexes records the point's position in the output, not its
                            // vertex number.
                            NodeIndexes.Add(PointCount);
                            PointCount++;
                            StartOffset = 0;
                        }
                    }
                    else if (p == SegmentChainages.Length - 1 && s == PolylineCoords.Length / 2 - 2)
                    {
                        // Last point of the polyline is always kept
                        ChainagesArray.Add(CumulativeLength + SegmentChainages[p]);
                        PointsArray.Add(SegmentPoints[2 * p]);
                        PointsArray.Add(SegmentPoints[2 * p + 1]);
                        NodeIndexes.Add(PointCount);
                        PointCount++;
                        StartOffset = 0;
                    }
                    else if (SegOpts == MathFunctions.PointsMode.NodesInterval || SegOpts == MathFunctions.PointsMode.Interval)
                    {
                        // Interval points are added without a node index, so NodeIndexes holds
                        // only segment starts and the final point.
                        if (Math.Round((CumulativeLength + SegmentChainages[p]) % IntervalSize, 10) == 0
                            || Math.Round(IntervalSize - (CumulativeLength + SegmentChainages[p]) % IntervalSize, 10) == 0)
                        {
                            ChainagesArray.Add(CumulativeLength + SegmentChainages[p]);
                            PointsArray.Add(SegmentPoints[2 * p]);
                            PointsArray.Add(SegmentPoints[2 * p + 1]);
                            PointCount++;
                            StartOffset = 0;
                        }
                    }
                }

                CumulativeLength += (double)SegmentResults[2];
                // Example: interval 10 and 23 units walked so far give 10 - 23 % 10 = 7 for the
                // next segment.
                StartOffset = IntervalSize - CumulativeLength % IntervalSize;
            }

            Results.Add(PointsArray);
            Results.Add(ChainagesArray);
            Results.Add(NodeIndexes);
            return Results;
        }

        #endregion "Utility Functions"

        #region Functions Related to Cross-Section Graph Drawing

        /// <summary>
        /// Lays out one cross-section per CSObjects entry in a grid of NoofColsPerRow columns: it
        /// prepares the grid or scale blocks for GraphType ("Standard", "Economical" or anything
        /// else for no graph), then inserts a block per section and draws its ground line. MaxXDiff
        /// and MaxYDiff are scaled to drawing units in place. LowestZLevel and HighestZLevel end up
        /// holding the last processed section's values. NoofColsPerRow must be non-zero.
        /// </summary>
        private static void DrawingCrossSections(BackgroundWorker bgw, double PathInterval, double CSInterval, double VerticalMagnification, double ScaleFactor, int NoofColsPerRow, double InterGridSpacing,
                                     string PointSavePath, double[] CSGridPoint,
                                     string GraphType, double SectionWidth, CrossSectionObjects[] CSObjects,
                                     ref double MaxYDiff,
                                     ref double MaxXDiff,
                                     double MaxZLevel,
                                     ref double HighestZLevel,
                                     ref double LowestZLevel,
                                     bool IsXAxisStartValueZero, double RoadChainageNo)
        {
            // RGB colours: light blue for the standard grid lines, and the second for the scale
            // text of the no-graph block.
            AcadAcCmColor LightBlue = GetAcadAcCmColor(227, 252, 252);
            AcadAcCmColor TruecolorText = GetAcadAcCmColor(175, 245, 245);


            // Nothing is drawn and no CSV header is written when there are no sections.
            if (CSObjects.Length == 0)
                return;

            MaxXDiff = MaxXDiff * ScaleFactor;
            // After this, MaxYDiff is a drawing height, so dividing it by VerticalMagnification *
            // ScaleFactor * RowSpan gives a row count.
            MaxYDiff = MaxYDiff * VerticalMagnification * ScaleFactor;

            // Offsets run from -W/2 to W/2, or from 0 to W when IsXAxisStartValueZero is set, e.g.
            // a width of 40 starts at -20.
            double YAxisStartValue = SectionWidth * 0.5;

            double XAxisStartValue = 0;
            if (!IsXAxisStartValueZero)
                XAxisStartValue = 0 - YAxisStartValue;

            string RSet = "#0.000";

            //' Adding Graph Levels Label
            //' Height Requirements

            // The number 2.01 is used rather than 2.0 to insert a small break margin between the Grid and the Label
            try
            {
                double[] ButtomPoint = new double[2];
                // Cell width is the datum text length in text heights plus the grid width, e.g.
                // "Datum: 123.40" is 13 characters.
                ButtomPoint[0] = ("Datum: " + MaxZLevel.ToString("0.00")).Length * TextHeight + MaxXDiff;

                int SNumLen = 0;
                // As in the profile, each label band takes at least 10 text heights.
                if (SectionWidth.ToString(RSet).Length > 10)
                {
                    SNumLen = SectionWidth.ToString(RSet).Length;
                }
                else SNumLen = 10;

                int ZNumLen = 0;
                if (MaxZLevel.ToString(RSet).Length > 10)
                {
                    ZNumLen = MaxZLevel.ToString(RSet).Length;
                }
                else ZNumLen = 10;

                // Cell height is the two label bands plus the grid height plus the margin.
                ButtomPoint[1] = (SNumLen + ZNumLen) * TextHeight + MaxYDiff + TextHeight * 2.01;


                // InterGridSpacing is the gap between neighbouring cells in both directions.
                ButtomPoint[0] = ButtomPoint[0] + InterGridSpacing;
                ButtomPoint[1] = ButtomPoint[1] + InterGridSpacing;

                double[] MovePoint = new double[3];

                //' Setting the First Point At which Blocks should be inserted
                MovePoint[0] = CSGridPoint[0] + TextHeight * 5 + TextHeight;
                // Grid blocks are inserted with their base MaxYDiff below the requested grid
                // point.
                MovePoint[1] = CSGridPoint[1] - MaxYDiff;

                // Maps a row count to its block name, so each distinct economical grid height is
                // built only once.
                Hashtable GridHashTable = new Hashtable();

                if (GraphType == "Standard")
                {
                    if (GetAcadStatus())
                    {
                        // Column count rounds up, e.g. a width of 40 at a CSInterval of 15 gives 2
                        // + 1 = 3.
                        DrawGridBlock(new double[3] { 0.00, 0.00, 0.00 },
                                       "Standard_Grid",
                                       (int)(MaxYDiff / (VerticalMagnification * ScaleFactor * RowSpan)),
                                       (int)(SectionWidth / CSInterval) + (SectionWidth % CSInterval == 0 ? 0 : 1),
                                       XAxisStartValue, CSInterval,
                                       RowSpan, ScaleFactor, (VerticalMagnification * ScaleFactor),
                                       TextHeight, LightBlue, GetAcadAcCmColor(255, 255, 255));
                    }
                }
                else if (GraphType == "Economical")
                {
                    for (int k = 0; k < CSObjects.Length; k++)
                    {
                        // Progress here is called without checking WorkerReportsProgress, so bgw
                        // must have it enabled or BackgroundWorker throws.
                        bgw.ReportProgress(50 + 5 * k / CSObjects.Length, "Drawing Cross-Sections..");

                        LowestZLevel = CSObjects[k].LowestZLevel;
                        HighestZLevel = CSObjects[k].HighestZLevel;

                        // Rounds the section's level range down to a whole row and adds two rows,
                        // e.g. a range of 7.3 with RowSpan 2 gives 7.3 - 1.3 + 2 + 2 = 10, i.e. 5
                        // rows and block "Grid_5".
                        double AdjustedHighestLevel = HighestZLevel - LowestZLevel - ((HighestZLevel - LowestZLevel) % RowSpan) + RowSpan + RowSpan;
                        AdjustedHighestLevel = AdjustedHighestLevel * VerticalMagnification * ScaleFactor;

                        if (!(GridHashTable.Contains((int)(AdjustedHighestLevel / (VerticalMagnification * ScaleFactor * RowSpan)))))
                        {
                            if (GetAcadStatus())
                            {
                                DrawGridBlock(new double[3] { 0.00, 0.00, 0.00 },
                                               "Grid_" + ((int)(AdjustedHighestLevel / (VerticalMagnification * ScaleFactor * RowSpan))).ToString(),
                                               (int)(AdjustedHighestLevel / (VerticalMagnification * ScaleFactor * RowSpan)),
                                               (int)(SectionWidth / CSInterval) + (SectionWidth % CSInterval == 0 ? 0 : 1),
                                               XAxisStartValue, CSInterval,
                                               RowSpan, ScaleFactor, (VerticalMagnification * ScaleFactor),
                                               TextHeight, GetAcadAcCmColor(175, 245, 245), GetAcadAcCmColor(255, 255, 255));
                            }
                            // Recorded even when AutoCAD is unavailable, so a later section with
                            // the same row count never tries to draw the block.
                            GridHashTable.Add(((int)(AdjustedHighestLevel / (VerticalMagnification * ScaleFactor * RowSpan))), "Grid_" + ((int)(AdjustedHighestLevel / (VerticalMagnification * ScaleFactor * RowSpan))).ToString());
                        }
                    }

                }
                else
                {
                    //'No Graph
                    double[] BlockBasePoint = new double[3];
                    // The No_Graph block holds only the offset scale, without grid lines.
                    AcadBlock NoGraphBlock = null;
                    if (GetAcadStatus())
                        NoGraphBlock = CreateBlockIfNone(BlockBasePoint, "No_Graph");

                    AcadText ScaleValueText = null;

                    double[] InitialPnt = new double[3];

                    string LengthValue = "";
                    InitialPnt[1] = BlockBasePoint[1] - TextHeight;
                    InitialPnt[2] = BlockBasePoint[2];
                   
                    // Inclusive bound gives one more label than columns, e.g. a width of 40 with
                    // CSInterval 15 and start -20 gives -20, -5, 10 and 25.
                    for (int j = 0; j <= (int)(SectionWidth / CSInterval) + (SectionWidth % CSInterval == 0 ? 0 : 1); j++)
                    {
                        InitialPnt[0] = BlockBasePoint[0] + (j * CSInterval * ScaleFactor);

                        LengthValue = ((XAxisStartValue) + (j * CSInterval)).ToString(RSet);
                        // Each call is guarded separately, so nothing is dereferenced while the
                        // block and text are null.
                        if (GetAcadStatus())
                            ScaleValueText = NoGraphBlock.AddText(LengthValue, InitialPnt, TextHeight);
                        if (GetAcadStatus())
                            ScaleValueText.TrueColor = TruecolorText;
                        if (GetAcadStatus())
                            ScaleValueText.Rotate(InitialPnt, 90 * Math.PI / 180);
                        if (GetAcadStatus())
                            ScaleValueText.Alignment = AutoCAD.AcAlignment.acAlignmentRight;
                        if (GetAcadStatus())
                            ScaleValueText.TextAlignmentPoint = InitialPnt;

                    }
                }
                //'Writing File According to AUTOCAD Coordinate System
                WriteFile(PointSavePath, "Chainage,Northing,Easting,Level,Offset");

                // Every section gets its own block insert and ground-line drawing, written to the
                // same CSV file.
                for (int j = 0; j < CSObjects.Length; j++)
                {

                    //' Copying the Ground Line Points to be plotted to a Local Variable
                    double[] TPoints = new double[CSObjects[j].GLine3DCoords.Length];
                    // Works on a copy; only its third value, used as the ground line's start
                    // level, is read.
                    CSObjects[j].GLine3DCoords.CopyTo(TPoints, 0);

                    //' Move Point is the Point at which the Block is Inserted (Creation Base Point)
                    MovePoint[0] = CSGridPoint[0] + TextHeight * 5 + TextHeight + ButtomPoint[0] * (j - ((j / NoofColsPerRow) * NoofColsPerRow));
                    // Column is j mod NoofColsPerRow and row is j div NoofColsPerRow, e.g. 3
                    // columns and j = 4 put the section one cell right and one cell down.
                    MovePoint[1] = CSGridPoint[1] - MaxYDiff - ButtomPoint[1] * (j / NoofColsPerRow);

                    // The section's lowest level is the grid datum; the ground line is lifted
                    // above it by its whole-number part.
                    double FirstLevel = CSObjects[j].LowestZLevel;
                    if (GraphType == "Standard")
                    {
                        if (GetAcadStatus())
                            objACAD.ActiveDocument.ModelSpace.InsertBlock(MovePoint, "Standard_Grid", 1, 1, 1, 0, 0);
                        // Example: a start level of 102.6 over a lowest level of 101.8 (truncated
                        // to 101) with VerticalMagnification 5 and ScaleFactor 1 lifts the point
                        // by 8.0.
                        MovePoint[1] = MovePoint[1] +
                                       ((TPoints[2] - (int)FirstLevel) *
                                       (VerticalMagnification * ScaleFactor));

                        double[] GL3DCord = CSObjects[j].GLine3DCoords;
                        double Start = XAxisStartValue;
                        int YCount = (int)(MaxYDiff / (VerticalMagnification * ScaleFactor * RowSpan));
                        // Half-width columns round up, e.g. 20 / 15 gives 1 + 1 = 2.
                        int XCount = (int)((YAxisStartValue) / PathInterval) + ((YAxisStartValue) % PathInterval == 0 ? 0 : 1);


                        // Each section is drawn with a fixed 1 in the fifth argument and false in
                        // the twelfth, and its own label and road chainage.
                        DrawProfile_CrossSectionGrid(
                                                      GL3DCord,
                                                      Start, YCount, XCount, 1,
                                                      VerticalMagnification, ScaleFactor,
                                                      MovePoint, PointSavePath, CSObjects[j].ProfileGraphLabel, FirstLevel, false, CSObjects[j].RoadChainageNo);


                        // Maps the section loop to progress 55–99.
                        bgw.ReportProgress(55 + 45 * j / CSObjects.Length, "Drawing Cross-Sections..");
                    }
                    else if (GraphType == "Economical")
                    {

                        // Recomputes the same row count as the block-building pass so the matching
                        // "Grid_n" block is inserted.
                        LowestZLevel = CSObjects[j].LowestZLevel;
                        HighestZLevel = CSObjects[j].HighestZLevel;

                        double AdjustedHighestLevel = HighestZLevel - LowestZLevel - ((HighestZLevel - LowestZLevel) % RowSpan) + RowSpan + RowSpan;
                        AdjustedHighestLevel = AdjustedHighestLevel * VerticalMagnification * ScaleFactor;

                        if (GetAcadStatus())
                            objACAD.ActiveDocument.ModelSpace.InsertBlock(MovePoint, "Grid_" + ((int)(AdjustedHighestLevel / (VerticalMagnification * ScaleFactor * RowSpan))).ToString(),
                                                                                      1, 1, 1, 0, 0);
                         MovePoint[1] = MovePoint[1] +
                                     ((TPoints[2] - (int)FirstLevel) *
                                     (VerticalMagnification * ScaleFactor));

                        double[] GL3DCord = CSObjects[j].GLine3DCoords;
                        double Start = XAxisStartValue;
                        // The row count comes from the section's own adjusted range, not from
                        // MaxYDiff.
                        int YCount = (int)(AdjustedHighestLevel / (VerticalMagnification * ScaleFactor * RowSpan));
                        int XCount = (int)((YAxisStartValue) / PathInterval) + ((YAxisStartValue) % PathInterval == 0 ? 0 : 1);

                        DrawProfile_CrossSectionGrid(
                                                      GL3DCord,
                                                      Start, YCount, XCount, 1,
                                                      VerticalMagnification, ScaleFactor,
                                                      MovePoint, PointSavePath, CSObjects[j].ProfileGraphLabel, FirstLevel, false, CSObjects[j].RoadChainageNo);

                        bgw.ReportProgress(55 + 45 * j / CSObjects.Length, "Drawing Cross-Sections...");

                    }
                    else
                    {
                        //'No Graph
                        if (GetAcadStatus())
                            objACAD.ActiveDocument.ModelSpace.InsertBlock(MovePoint, "No_Graph", 1, 1, 1, 0, 0);
                         // The same lift is applied as with the grid types, so ground lines line
                         // up with the scale in every mode.
                         MovePoint[1] = MovePoint[1] +
                                       ((TPoints[2] - (int)FirstLevel) *
                                       (VerticalMagnification * ScaleFactor));
                        double[] GL3DCord = CSObjects[j].GLine3DCoords;
                        double Start = XAxisStartValue;
                        int YCount = (int)(MaxYDiff / (VerticalMagnification * ScaleFactor * RowSpan));
                        int XCount = (int)((YAxisStartValue) / PathInterval) + ((YAxisStartValue) % PathInterval == 0 ? 0 : 1);
                        DrawProfile_CrossSectionGrid(
                                                      GL3DCord,
                                                      Start, YCount, XCount, 1,
                                                      VerticalMagnification, ScaleFactor,
                                                      MovePoint, PointSavePath, CSObjects[j].ProfileGraphLabel, FirstLevel, false, CSObjects[j].RoadChainageNo);

                        bgw.ReportProgress(55 + 45 * j / CSObjects.Length, "Drawing Cross-Sections...");

                    }

                }
            }
            catch (Exception Ex)
            {
                // Callers get a plain Exception carrying only the message; the original exception
                // type and stack trace are not kept.
                throw new Exception(Ex.Message);
            }


        }

    #endregion "Functions Related to Cross-Section Graph Drawing"


}
#endregion "Class Methods"
}

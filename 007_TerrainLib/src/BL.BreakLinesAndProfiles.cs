/*
 * Works on a terrain surface stored as a triangle list and draws the results into a running
 * AutoCAD session. It has three jobs. It finds a toe point where a line from a cross-section meets
 * the ground. It splits triangles along a 3D break line. It draws longitudinal profiles with a
 * level and chainage grid, and writes sampled coordinates to a text file. The methods read shared
 * static state of the partial class BL, such as TriangleList, ScanRadius, DecimalPrecision,
 * RowSpan, TextHeight, arSlopedLines, objACAD and dsTerrainData. For break lines, the core
 * BreakLines overload only computes replacement pieces and the indices of the triangles they
 * replace; the in-place overload applies both to the caller's list. For profiles, GetProfiles2 and
 * GetProfiles_Mod walk the ProfilesBoundary rows and pass each polyline to a drawing method, which
 * samples the surface and builds the drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.IO;
// AutoCAD Interop library Using
//Direct AutoCAD Application Interface
using AutoCAD;
using AEC.DelaunayTriangulator;


namespace TerrainLib
{
    public static partial class BL
    {
        /// <summary>
        /// Finds one toe point and appends it to ToePoints as x, y, z. The method first builds a
        /// line in cross-section drawing space and intersects it with the ground polyline
        /// Gline2DCrds, which gives a horizontal run. It then lays that run out in plan from the
        /// first vertex of ActGline3DCrds along Angle and reads the elevation from the triangles.
        /// Fline2DCrds receives the drawing-space line as four values. Any exception is swallowed,
        /// so ToePoints and Fline2DCrds may be left unchanged.
        /// </summary>
        public static void GetSlopedLine(ref List<Triangle> Triangles, ref double[] Fline2DCrds, double[] ActGline3DCrds, double[] Gline2DCrds,
            double GlineElevation, double[] StartPoint, double HDelta, double VDelta,
            double LocX, double LocY, ref double CSNo, double CSDispIntervel,
            double Level, ref List<double> ToePoints, double Angle, bool isSlopeLine, string Boundary)
        {
            double[] scPoint = new double[3] { 0, 0, 0 };
            double[] ePoint = new double[3] { 0, 0, 0 };
            double[] tmpGline2DCrds = null;

            scPoint[0] = StartPoint[0];
            scPoint[1] = StartPoint[1];
            scPoint[2] = StartPoint[2];
            double[] F_line = new double[3];
            try
            {
                // tmpGline2DCrds starts as a copy of the ground polyline, so its first value is
                // the first vertex x. It is later reused to hold intersection results.
                tmpGline2DCrds = new double[Gline2DCrds.Length];
                for (int i = 0; i < Gline2DCrds.Length; i++)
                    tmpGline2DCrds[i] = Gline2DCrds[i];

                // The section start point is drawn at the first ground x. Its y is Level plus the
                // drawing offset LocY plus CSNo section spacings, and it sits at the ground's
                // elevation.
                scPoint = new double[3] { tmpGline2DCrds[0], Level + LocY + (CSNo * CSDispIntervel), GlineElevation };
                ePoint[0] = scPoint[0] + System.Math.Abs(HDelta);
                ePoint[1] = scPoint[1] + (VDelta);
                ePoint[2] = scPoint[2];

                double[] LowerCorner = null, UpperCorner = null;

                MathFunctions.GetBoundingBox(Gline2DCrds, false, out LowerCorner, out UpperCorner);

                // L is five times the diagonal of the ground's bounding box. Pushing ePoint that
                // far along the line's direction makes the ray long enough to reach any part of
                // the ground polyline.
                double L = MathFunctions.GetDistTwoPts2D(LowerCorner, UpperCorner) * 5;
                double angle = MathFunctions.GetAngleinRadiansOfLine2D(scPoint, ePoint);
                ePoint[0] += System.Math.Cos(angle) * L;
                ePoint[1] += System.Math.Sin(angle) * L;


                F_line[0] = scPoint[0];
                F_line[1] = scPoint[1];
                F_line[2] = scPoint[2];
                // The result is read as a flat list of x, y, z triples. An empty array means the
                // ray never met the ground.
                tmpGline2DCrds = MathFunctions.PointOfInterSectionOfTwoLWPolylines(Gline2DCrds, GlineElevation, new double[4] { scPoint[0], scPoint[1], ePoint[0], ePoint[1] }, scPoint[2]);

                double[] tmpF_line;
                if (tmpGline2DCrds.Length > 0)
                {
                    // The drawing-space line runs from the start to the last intersection found,
                    // which is the final triple's x and y.
                    tmpF_line = new double[4] { scPoint[0], scPoint[1], tmpGline2DCrds[tmpGline2DCrds.Length - 3], tmpGline2DCrds[tmpGline2DCrds.Length - 2] };
                }
                else
                {
                    // With no intersection the line has zero length, so F_Len below becomes 0 and
                    // the toe point falls on the start vertex.
                    tmpF_line = new double[4] { scPoint[0], scPoint[1], scPoint[0], scPoint[1] };
                }

                Fline2DCrds = new double[tmpF_line.Length];
                for (int i = 0; i < tmpF_line.Length; i++)
                    Fline2DCrds[i] = tmpF_line[i];

                // F_Len is only the x difference of the drawing-space line. The drawing's
                // horizontal axis is taken as offset from the section line. Example: start x 100
                // and hit x 112.5 give a run of 12.5.
                double F_Len = tmpF_line[2] - tmpF_line[0];

                tmpF_line = new double[ActGline3DCrds.Length];
                for (int i = 0; i < ActGline3DCrds.Length; i++)
                    tmpF_line[i] = ActGline3DCrds[i];

                // From here on scPoint and ePoint are plan coordinates: the start is the first
                // vertex of the actual 3D ground line, at elevation Level.
                scPoint[0] = tmpF_line[0];
                scPoint[1] = tmpF_line[1];
                scPoint[2] = Level;

                // Angle goes straight into Math.Cos and Math.Sin, so it is in radians. Example: a
                // run of 12.5 at Angle 0 moves x by 12.5 and y by 0.
                ePoint[0] = tmpF_line[0] + (F_Len * Math.Cos(Angle));
                ePoint[1] = tmpF_line[1] + (F_Len * Math.Sin(Angle));
                ePoint[2] = 0;


                // The elevation is cleared to 0 first, so a z still 0 after this call is treated
                // as no elevation found on the triangles.
                MathFunctions.GetPlaneInnerPoint(ref ePoint, Triangles, ScanRadius);

                if (ePoint[2] == 0)
                {
                    if (tmpGline2DCrds.Length > 0)
                    {
                        // The fallback converts the drawing back to a level. It takes the first
                        // intersection's y minus the section start y, which is the vertical
                        // drawing offset, and adds Level. Example: hit y 1045, start y 1040, Level
                        // 100 give 105.
                        ePoint[2] = tmpGline2DCrds[1] - F_line[1] + scPoint[2];
                    }
                    else
                    {
                        // Without any intersection, the last value of ActGline3DCrds is used as
                        // the elevation, which is the z of its final vertex.
                        ePoint[2] = ActGline3DCrds[ActGline3DCrds.Length - 1];
                    }
                }

                bool added = true;
                // For a line that is not a slope line, the plan segment is tested against every
                // stored sloped line in arSlopedLines, each held as a start and end array. A
                // crossing with any of them drops this toe point.
                if (!isSlopeLine)
                {
                    foreach (object[] objArr in arSlopedLines)
                    {
                        double[] s_scPoint = (double[])objArr[0];
                        double[] s_ePoint = (double[])objArr[1];

                        tmpGline2DCrds = MathFunctions.GetIntersectPointTwoLines2D(s_scPoint, s_ePoint, scPoint, ePoint, false);
                        if (tmpGline2DCrds != null)
                            added = false;
                    }

                }

                if (added)
                {
                    ToePoints.Add(ePoint[0]);
                    ToePoints.Add(ePoint[1]);
                    ToePoints.Add(ePoint[2]);
                }
            }
            catch (Exception e) { }
        }



        #region BreakLines
        /// <summary>
        /// Splits triangles along the polyline BreakLineCrds, given as flat x, y, z triples. The
        /// method returns only the new pieces, and fills RemoveTrianglesIndices with the indices of
        /// the original triangles they replace. OriginalTriangleList itself is never changed.
        /// AddedPoints gets each edge crossing once for every triangle that reports it, so a
        /// crossing on an edge shared by two triangles appears twice. Every new vertex gets the
        /// empty description, including copies of the original corners.
        /// </summary>
        public static List<Triangle> BreakLines(double[] BreakLineCrds, List<Triangle> OriginalTriangleList, ref List<int> RemoveTrianglesIndices, out List<Point> AddedPoints)
        {
            List<Triangle> tempList = new List<Triangle>();
            AddedPoints = new List<Point>();
            double[] breakPointStart = new double[3], breakPointEnd = new double[3];
            double[] tmpCrds = null, tmpCrds1 = null, tmpCrds2 = null;

            RemoveTrianglesIndices = new List<int>();
            // i walks the start vertex of each segment. For a polyline of n vertices, the last
            // pass reads past the end at i + 3.
            for (int i = 0; i < BreakLineCrds.Length - 2; i += 3)
            {
                string AddedPointDescr = "";

                breakPointStart[0] = BreakLineCrds[i];
                breakPointStart[1] = BreakLineCrds[i + 1];
                breakPointStart[2] = BreakLineCrds[i + 2];

                try
                {
                    // On the final vertex, reading BreakLineCrds[i + 3] throws before
                    // breakPointEnd changes. The catch below then skips that pass, so only n - 1
                    // segments are applied.
                    breakPointEnd[0] = BreakLineCrds[i + 3];
                    breakPointEnd[1] = BreakLineCrds[i + 4];
                    breakPointEnd[2] = BreakLineCrds[i + 5];

                    // Every segment is tested against the original triangles that no earlier
                    // segment split, then against the pieces of those it did: a piece this
                    // segment crosses is split again, the others are kept as they are.
                    List<Triangle> pieces = tempList;
                    // split holds only original indices, because only j values below
                    // OriginalTriangleList.Count are ever recorded. The pieces from the last pass
                    // are indexed after the originals in the loop below.
                    HashSet<int> split = new HashSet<int>(RemoveTrianglesIndices);
                    tempList = new List<Triangle>();
                    // After this loop tempList again holds every current piece: the new splits of
                    // this segment, plus earlier pieces this segment did not cross. Untouched
                    // originals are never copied in; they stay in the caller's list.
                    for (int j = 0; j < OriginalTriangleList.Count + pieces.Count; j++)
                    {
                        if (split.Contains(j))
                            continue;
                        Triangle triangle = j < OriginalTriangleList.Count ? OriginalTriangleList[j] : pieces[j - OriginalTriangleList.Count];
                        double[] pointInTriangle1 = new double[3] { triangle.Vertex1.X, triangle.Vertex1.Y, triangle.Vertex1.Z };
                        double[] pointInTriangle2 = new double[3] { triangle.Vertex2.X, triangle.Vertex2.Y, triangle.Vertex2.Z };
                        double[] pointInTriangle3 = new double[3] { triangle.Vertex3.X, triangle.Vertex3.Y, triangle.Vertex3.Z };

                        // Each edge is intersected with the segment in plan. Each call gets a null
                        // result when they do not cross.
                        tmpCrds = MathFunctions.GetIntersectPointTwoLines2D(pointInTriangle1, pointInTriangle2, breakPointStart, breakPointEnd, false);
                        tmpCrds1 = MathFunctions.GetIntersectPointTwoLines2D(pointInTriangle2, pointInTriangle3, breakPointStart, breakPointEnd, false);
                        tmpCrds2 = MathFunctions.GetIntersectPointTwoLines2D(pointInTriangle3, pointInTriangle1, breakPointStart, breakPointEnd, false);

                        if (tmpCrds != null)
                        {
                            // A crossing that lands on one of the edge's own end vertices is
                            // discarded after rounding x and y to DecimalPrecision. A break line
                            // through a corner therefore does not split the triangle at that
                            // corner.
                            if (Math.Round(tmpCrds[0], DecimalPrecision) == Math.Round(pointInTriangle1[0], DecimalPrecision) &&
                                Math.Round(tmpCrds[1], DecimalPrecision) == Math.Round(pointInTriangle1[1], DecimalPrecision) ||
                                Math.Round(tmpCrds[0], DecimalPrecision) == Math.Round(pointInTriangle2[0], DecimalPrecision) &&
                                Math.Round(tmpCrds[1], DecimalPrecision) == Math.Round(pointInTriangle2[1], DecimalPrecision))
                            {
                                tmpCrds = null;
                            }
                            else
                            {
                                // The plan crossing gets a z from the break line segment through
                                // GetInterSected3DPoint, so new vertices follow the break line,
                                // not the triangle's plane.
                                tmpCrds = MathFunctions.GetInterSected3DPoint(breakPointStart, breakPointEnd, tmpCrds);
                                // The Contains check keeps the index list free of duplicates,
                                // which the index shift in the in-place overload depends on.
                                if (j < OriginalTriangleList.Count && !RemoveTrianglesIndices.Contains(j))
                                    RemoveTrianglesIndices.Add(j);
                            }
                        }

                        if (tmpCrds1 != null)
                        {
                            if (Math.Round(tmpCrds1[0], DecimalPrecision) == Math.Round(pointInTriangle3[0], DecimalPrecision) &&
                                Math.Round(tmpCrds1[1], DecimalPrecision) == Math.Round(pointInTriangle3[1], DecimalPrecision) ||
                                Math.Round(tmpCrds1[0], DecimalPrecision) == Math.Round(pointInTriangle2[0], DecimalPrecision) &&
                                Math.Round(tmpCrds1[1], DecimalPrecision) == Math.Round(pointInTriangle2[1], DecimalPrecision))
                            {
                                tmpCrds1 = null;
                            }
                            else
                            {
                                tmpCrds1 = MathFunctions.GetInterSected3DPoint(breakPointStart, breakPointEnd, tmpCrds1);
                                if (j < OriginalTriangleList.Count && !RemoveTrianglesIndices.Contains(j))
                                    RemoveTrianglesIndices.Add(j);
                            }
                        }

                        if (tmpCrds2 != null)
                        {
                            if (Math.Round(tmpCrds2[0], DecimalPrecision) == Math.Round(pointInTriangle1[0], DecimalPrecision) &&
                                Math.Round(tmpCrds2[1], DecimalPrecision) == Math.Round(pointInTriangle1[1], DecimalPrecision) ||
                                Math.Round(tmpCrds2[0], DecimalPrecision) == Math.Round(pointInTriangle3[0], DecimalPrecision) &&
                                Math.Round(tmpCrds2[1], DecimalPrecision) == Math.Round(pointInTriangle3[1], DecimalPrecision))
                            {
                                tmpCrds2 = null;
                            }
                            else
                            {
                                tmpCrds2 = MathFunctions.GetInterSected3DPoint(breakPointStart, breakPointEnd, tmpCrds2);
                                if (j < OriginalTriangleList.Count && !RemoveTrianglesIndices.Contains(j))
                                    RemoveTrianglesIndices.Add(j);
                            }
                        }

                        // Two crossed edges give three triangles, and one crossed edge gives two.
                        // The vertex arguments are rotated so the crossed edges are always p1–p2
                        // and p2–p3. If all three edges report a crossing, only the first pair is
                        // used. A piece crossed by nothing is carried over unchanged.
                        if (tmpCrds != null && tmpCrds1 != null)
                        {
                            AddNewTraingles(tempList, tmpCrds, tmpCrds1, AddedPointDescr, pointInTriangle1, pointInTriangle2, pointInTriangle3);

                            AddedPoints.Add(new Point(tmpCrds[0], tmpCrds[1], tmpCrds[2], ""));
                            AddedPoints.Add(new Point(tmpCrds1[0], tmpCrds1[1], tmpCrds1[2], ""));
                        }
                        else if (tmpCrds1 != null && tmpCrds2 != null)
                        {
                            AddNewTraingles(tempList, tmpCrds1, tmpCrds2, AddedPointDescr, pointInTriangle2, pointInTriangle3, pointInTriangle1);

                            AddedPoints.Add(new Point(tmpCrds1[0], tmpCrds1[1], tmpCrds1[2], ""));
                            AddedPoints.Add(new Point(tmpCrds2[0], tmpCrds2[1], tmpCrds2[2], ""));
                        }
                        else if (tmpCrds2 != null && tmpCrds != null)
                        {
                            AddNewTraingles(tempList, tmpCrds2, tmpCrds, AddedPointDescr, pointInTriangle3, pointInTriangle1, pointInTriangle2);

                            AddedPoints.Add(new Point(tmpCrds2[0], tmpCrds2[1], tmpCrds2[2], ""));
                            AddedPoints.Add(new Point(tmpCrds[0], tmpCrds[1], tmpCrds[2], ""));
                        }
                        else if (tmpCrds != null)
                        {
                            AddNewTraingles(tempList, tmpCrds, AddedPointDescr, pointInTriangle1, pointInTriangle2, pointInTriangle3);

                            AddedPoints.Add(new Point(tmpCrds[0], tmpCrds[1], tmpCrds[2], ""));
                        }
                        else if (tmpCrds1 != null)
                        {
                            AddNewTraingles(tempList, tmpCrds1, AddedPointDescr, pointInTriangle2, pointInTriangle3, pointInTriangle1);

                            AddedPoints.Add(new Point(tmpCrds1[0], tmpCrds1[1], tmpCrds1[2], ""));
                        }
                        else if (tmpCrds2 != null)
                        {
                            AddNewTraingles(tempList, tmpCrds2, AddedPointDescr, pointInTriangle3, pointInTriangle1, pointInTriangle2);

                            AddedPoints.Add(new Point(tmpCrds2[0], tmpCrds2[1], tmpCrds2[2], ""));
                        }
                        else if (j >= OriginalTriangleList.Count)
                            tempList.Add(triangle);
                    }
                }
                catch { }
            }
            return tempList;
        }

        /// <summary>
        /// Splits a triangle whose edge p1–p2 holds Pnt. It joins Pnt to the opposite corner p3,
        /// which gives triangles Pnt–p1–p3 and Pnt–p2–p3.
        /// </summary>
        private static void AddNewTraingles(List<Triangle> TrianglesList, double[] Pnt, string PointDesc, double[] p1, double[] p2, double[] p3)
        {
            TrianglesList.Add(new Triangle(new Point(Pnt[0], Pnt[1], Pnt[2], PointDesc), new Point(p1[0], p1[1], p1[2], PointDesc), new Point(p3[0], p3[1], p3[2], PointDesc)));
            TrianglesList.Add(new Triangle(new Point(Pnt[0], Pnt[1], Pnt[2], PointDesc), new Point(p2[0], p2[1], p2[2], PointDesc), new Point(p3[0], p3[1], p3[2], PointDesc)));
        }

        /// <summary>
        /// Splits a triangle where Point1 lies on edge p1–p2 and Point2 on edge p2–p3. The corner
        /// triangle Point1–Point2–p2 is cut off. The remaining quadrilateral p1, Point1, Point2, p3
        /// is split along the diagonal from p1 to Point2.
        /// </summary>
        private static void AddNewTraingles(List<Triangle> TrianglesList, double[] Point1, double[] Point2, string PointDesc, double[] p1, double[] p2, double[] p3)
        {
            TrianglesList.Add(new Triangle(new Point(Point1[0], Point1[1], Point1[2], PointDesc), new Point(Point2[0], Point2[1], Point2[2], PointDesc), new Point(p1[0], p1[1], p1[2], PointDesc)));
            TrianglesList.Add(new Triangle(new Point(Point1[0], Point1[1], Point1[2], PointDesc), new Point(Point2[0], Point2[1], Point2[2], PointDesc), new Point(p2[0], p2[1], p2[2], PointDesc)));
            TrianglesList.Add(new Triangle(new Point(p1[0], p1[1], p1[2], PointDesc), new Point(Point2[0], Point2[1], Point2[2], PointDesc), new Point(p3[0], p3[1], p3[2], PointDesc)));
        }

        /// <summary>
        /// Same as the core overload, with the added edge points discarded.
        /// </summary>
        public static List<Triangle> BreakLines(double[] BreakLineCrds, List<Triangle> OriginalTriangleList, ref List<int> RemoveTrianglesIndices)
        {
            List<Point> AddedPoints = new List<Point>();
            return BreakLines(BreakLineCrds, OriginalTriangleList, ref RemoveTrianglesIndices, out AddedPoints);
        }

        /// <summary>
        /// Applies a break line to OriginalTriangleList in place. It removes every split triangle
        /// and appends the pieces that replace them. When AddNewPoints is true, it also appends the
        /// crossing points, duplicates included, to OriginalPointsList.
        /// </summary>
        public static void BreakLines(double[] BreakLineCrds, ref List<Triangle> OriginalTriangleList, bool AddNewPoints, ref List<Point> OriginalPointsList)
        {
            List<Triangle> tempList = new List<Triangle>();
            List<int> RemoveTrianglesIndices = new List<int>();
            List<Point> AddedPoints = new List<Point>();
            tempList = BreakLines(BreakLineCrds, OriginalTriangleList, ref RemoveTrianglesIndices, out AddedPoints);

            // Removing in ascending order moves each later triangle down one place per earlier
            // removal, so the i-th removal subtracts i. Example: indices 2 and 5 remove positions
            // 2 and then 4.
            RemoveTrianglesIndices.Sort();
            for (int i = 0; i < RemoveTrianglesIndices.Count; i++)
                OriginalTriangleList.RemoveAt(RemoveTrianglesIndices[i] - i);
            OriginalTriangleList.AddRange(tempList.ToArray());

            if (AddNewPoints)
                OriginalPointsList.AddRange(AddedPoints.ToArray());
        }
        #endregion



        #region Draw Profiles
        /// <summary>
        /// Draws one profile for each ProfilesBoundary row. The user picks each profile's drawing
        /// position in AutoCAD. Each row's Boundary text is written to the coordinates file ahead
        /// of that row's samples. Every result is the two-element array from DrawProfile2: the
        /// drawn polyline and its first sample's elevation.
        /// </summary>
        public static List<object> GetProfiles2(System.ComponentModel.BackgroundWorker bw, string CoordinatesFilePath)
        {
            bool isRetry = false;
            List<Object> allValues = new List<object>();
            object[] objArr = new object[2];

            // Any failure outside the per-row try, such as the file delete failing, asks the user
            // to close the file and retry. Retry restarts the whole pass from the file delete.
            do
            {
                try
                {
                    isRetry = false;
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(CoordinatesFilePath);
                    // The file is deleted before the first row, so each pass writes a new file by
                    // appending from the start.
                    if (fileInfo.Exists) fileInfo.Delete();

                    foreach (TerrainData.ProfilesBoundaryRow dr in dsTerrainData.ProfilesBoundary.Rows)
                    {
                        WriteFile(CoordinatesFilePath, dr.Boundary);

                        double Interval = 0,
                            StartingChainage = 0,
                            Direction = 0,
                            VerticalFactor = 0,
                            ScaleFactor = 0;
                        MathFunctions.PointsMode PMode = MathFunctions.PointsMode.Nodes;
                        object profile_dp = null;
                        double[] ProfileDrawPoint = new double[3] { 0, 0, 0 };
                        double StartingPointElev = double.MaxValue;

                        if (dr.I >= 0)
                            Direction = 1;
                        else
                            Direction = -1;

                        Interval = System.Math.Abs(dr.I);
                        StartingChainage = dr.SC;
                        VerticalFactor = dr.VM;
                        ScaleFactor = dr.SF;

                        // Both spellings of the combined mode map to NodesInterval. Any other text
                        // keeps the default Nodes.
                        switch (dr.PMode)
                        {
                            case "Interval":
                                PMode = MathFunctions.PointsMode.Interval;
                                break;
                            case "Nodes":
                                PMode = MathFunctions.PointsMode.Nodes;
                                break;
                            case "Nodes & Interval":
                                PMode = MathFunctions.PointsMode.NodesInterval;
                                break;
                            case "NodesInterval":
                                PMode = MathFunctions.PointsMode.NodesInterval;
                                break;
                        }

                        try
                        {
                            // The prompt blocks until the user picks a point. A cancel or failure
                            // here, or a handle that is not a lightweight polyline, is swallowed
                            // and the row is skipped; the remaining rows still run.
                            iMsgBox("Pick up profile draw position.");
                            profile_dp = objACAD.ActiveDocument.Utility.GetPoint(
                                    ProfileDrawPoint, "Pick up Profile draw position");
                            ProfileDrawPoint = (double[])profile_dp;

                            // dr.H is an AutoCAD entity handle, which is resolved to the boundary
                            // polyline in the active document.
                            AutoCAD.AcadLWPolyline poly = (AutoCAD.AcadLWPolyline)objACAD.ActiveDocument.HandleToObject(dr.H);
                            objArr = new object[2];
                            objArr = DrawProfile2(poly, Interval, PMode, StartingChainage, Direction, VerticalFactor, ScaleFactor,
                                ProfileDrawPoint, CoordinatesFilePath);
                            allValues.Add(objArr);
                        }
                        catch { }
                    }

                    iMsgBox(CoordinatesFilePath + " file created in Northing, Easting, Elevation format.");
                }
                catch (Exception ex)
                {
                    if (ariMsgBox(CoordinatesFilePath + " File already in use. " +
                        "close and retry") == System.Windows.Forms.DialogResult.Retry)
                        isRetry = true;
                    else
                        isRetry = false;
                }
            } while (isRetry);
            return allValues;
        }

        /// <summary>
        /// Like GetProfiles2, but takes no user input. Every row is drawn at the given point pt
        /// into the block obtained from CreateBlockIfNone, using DrawProfile_Mod with the worker
        /// and label. Boundary text is not written to the file.
        /// </summary>
        public static List<object> GetProfiles_Mod(System.ComponentModel.BackgroundWorker bw, string CoordinatesFilePath, ref AutoCAD.AcadBlock AcBlk, string BlkName, object pt, string ProfileLabel)
        {
            bool isRetry = false;
            List<Object> allValues = new List<object>();
            object[] objArr = new object[2];

            do
            {
                try
                {
                    isRetry = false;
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(CoordinatesFilePath);
                    if (fileInfo.Exists) fileInfo.Delete();

                    foreach (TerrainData.ProfilesBoundaryRow dr in dsTerrainData.ProfilesBoundary.Rows)
                    {
                        double Interval = 0,
                            StartingChainage = 0,
                            Direction = 0,
                            VerticalFactor = 0,
                            ScaleFactor = 0;
                        MathFunctions.PointsMode PMode = MathFunctions.PointsMode.Nodes;
                        double[] ProfileDrawPoint = new double[3] { 0, 0, 0 };
                        double[] precesseddrawpt = new double[3] { 0, 0, 0 };
                        double StartingPointElev = double.MaxValue;

                        if (dr.I >= 0)
                            Direction = 1;
                        else
                            Direction = -1;

                        Interval = System.Math.Abs(dr.I);
                        StartingChainage = dr.SC;
                        VerticalFactor = dr.VM;
                        ScaleFactor = dr.SF;

                        switch (dr.PMode)
                        {
                            case "Interval":
                                PMode = MathFunctions.PointsMode.Interval;
                                break;
                            case "Nodes":
                                PMode = MathFunctions.PointsMode.Nodes;
                                break;
                            case "Nodes & Interval":
                                PMode = MathFunctions.PointsMode.NodesInterval;
                                break;
                            case "NodesInterval":
                                PMode = MathFunctions.PointsMode.NodesInterval;
                                break;
                        }

                        try
                        {
                            // pt must be a three-value double array. The same point is used for
                            // every row.
                            precesseddrawpt = (double[])pt;
                            // The block is fetched or created again for each row and passed back
                            // through AcBlk, so the caller sees the block of the last row reached.
                            AcBlk = CreateBlockIfNone(precesseddrawpt, BlkName);
                            AutoCAD.AcadLWPolyline poly = (AutoCAD.AcadLWPolyline)objACAD.ActiveDocument.HandleToObject(dr.H);
                            objArr = new object[4];
                            objArr = DrawProfile_Mod(poly, Interval, PMode, StartingChainage, Direction, VerticalFactor, ScaleFactor,
                                precesseddrawpt, CoordinatesFilePath, ref AcBlk, bw, ProfileLabel);
                            allValues.Add(objArr);
                            // The shared TextHeight is reset to 0.3 after each row, both when the
                            // draw succeeds and when it throws, so one row's text size does not
                            // carry over to the next.
                            TextHeight = 0.3;
                        }
                        catch { TextHeight = 0.3; }
                    }

                    iMsgBox(CoordinatesFilePath + " file created in Point No. ,Northing, Easting," +
                        " Elevation, and Description (PNEZD) format.");
                }
                catch (Exception ex)
                {
                    // As in GetProfiles2, Retry reruns the whole pass from the file delete.
                    // TextHeight is also reset here.
                    if (ariMsgBox(CoordinatesFilePath + " File already in use. " +
                        "close and retry") == System.Windows.Forms.DialogResult.Retry)
                        isRetry = true;
                    else
                        isRetry = false;
                    TextHeight = 0.3;
                }
            } while (isRetry);
            return allValues;
        }

        /// <summary>
        /// Samples the surface along poly and draws the profile as a yellow polyline in model
        /// space, with a blue level grid, chainage columns and text labels. It appends one file row
        /// per sample: point number, northing (y), easting (x), level and chainage. It returns the
        /// polyline and the first sample's elevation.
        /// </summary>
        private static object[] DrawProfile2(AutoCAD.AcadLWPolyline poly, double Interval, MathFunctions.PointsMode PMode,
            double StartingChainage, double Direction, double VerticalFactor, double ScaleFactor, double[] ProfileDrawPoint,
            string CoordinatesFilePath)
        {
            double[] tmp = null;
            double[] point1 = new double[3];
            object[] objArr = new object[2];
            double KyPoint = 0, KyPointFraction = 0,
                   StartingPointElev = 0, EndOfString = 0;
            double maxElev = double.MaxValue;
            List<double> xcrds_ycrds = new List<double>(),
                         profileElevations = new List<double>(),
                         yChainages = new List<double>(),
                         allElevations = new List<double>(),
                         bulges = new List<double>();

            tmp = (double[])poly.Coordinates;
            // An LWPolyline's Coordinates are flat x, y pairs, and there is one bulge per segment
            // between vertices. Example: 3 vertices give 6 values and (6 - 2) / 2 = 2 bulges.
            for (int i = 0; i < (tmp.Length - 2) / 2; i++)
            {
                bulges.Add(poly.GetBulge(i));
            }
            // The result holds the sample points as flat x, y values in slot 0, and their
            // distances along the polyline in slot 1, one per sample.
            List<object> polySplitted = LWPolylineSegmentation(tmp, bulges.ToArray(), Math.Abs(Interval), PMode);
            xcrds_ycrds = (List<double>)polySplitted[0];
            yChainages = (List<double>)polySplitted[1];

            WriteFile(CoordinatesFilePath, "Point,Northing,Easting,Level,Chainage");
            int c = 1;
            bool FirstPointRead = false;
            for (int i = 0; i < yChainages.Count; i++)
            {
                point1 = new double[] { xcrds_ycrds[(i * 2)], xcrds_ycrds[(i * 2) + 1], 0 };

                // A true result means the sample lies on the triangles and point1[2] now holds its
                // elevation.
                if (MathFunctions.GetPlaneInnerPoint(ref point1, TriangleList, ScanRadius))
                {
                    if (i == 0)
                        StartingPointElev = point1[2];

                    // Despite its name, maxElev keeps the lowest non-zero elevation seen. It later
                    // sets the base level of the grid.
                    if (point1[2] < maxElev && point1[2] != 0)
                        maxElev = point1[2];

                    // Drawing x is the chainage times ScaleFactor from the picked point. Drawing y
                    // is the height above the start elevation times VerticalFactor and
                    // ScaleFactor. Example: chainage 40 with SF 1 gives x + 40, and 2.5 m above
                    // start with VM 10 gives y + 25.
                    profileElevations.Add(ProfileDrawPoint[0] + (yChainages[i] * ScaleFactor));
                    profileElevations.Add(ProfileDrawPoint[1] + (((point1[2]) - StartingPointElev) * VerticalFactor * ScaleFactor));
                    allElevations.Add(point1[2]);

                    // At the first sample that hits the surface, every sample collected so far,
                    // this one included, takes this elevation and is redrawn at the base line.
                    // Only then are their file rows written, so leading off-surface samples reuse
                    // the first real level.
                    if (!FirstPointRead)
                    {
                        StartingPointElev = point1[2];
                        maxElev = point1[2];

                        for (int j = 0; j < allElevations.Count; j++)
                        {
                            profileElevations[(j * 2) + 1] = ProfileDrawPoint[1] + (((point1[2]) - StartingPointElev) * VerticalFactor * ScaleFactor);
                            allElevations[j] = point1[2];

                            WriteFile(CoordinatesFilePath, c.ToString() + "," + xcrds_ycrds[(j * 2) + 1].ToString() + "," + xcrds_ycrds[(j * 2)] +
                            "," + allElevations[j] + "," + (StartingChainage + (Direction * yChainages[j])).ToString("#0.000"));
                            c++;
                        }
                    }
                    else
                    {
                        WriteFile(CoordinatesFilePath, c.ToString() + "," + (point1[1]).ToString() + "," + point1[0] + "," + (point1[2]) + "," +
                            (StartingChainage + (Direction * yChainages[i])).ToString("#0.000"));
                        c++;
                    }

                    FirstPointRead = true;
                }
                else
                {
                    // A sample off the surface repeats the previous elevation, or 0 before any
                    // hit, in the drawing and in its file row alike.
                    if (allElevations.Count != 0)
                        point1[2] = allElevations[allElevations.Count - 1];

                    if (i == 0)
                        StartingPointElev = point1[2];

                    profileElevations.Add(ProfileDrawPoint[0] + (yChainages[i] * ScaleFactor));
                    profileElevations.Add(ProfileDrawPoint[1] + (((point1[2]) - StartingPointElev) * VerticalFactor * ScaleFactor));
                    allElevations.Add(point1[2]);

                    // Before the first hit, rows are held back, so that the back-fill above or the
                    // pass after the loop writes them in order.
                    if (FirstPointRead)
                    {
                        WriteFile(CoordinatesFilePath, c.ToString() + "," + (point1[1]).ToString() + "," + point1[0] + "," + (point1[2]) + "," +
                            (StartingChainage + (Direction * yChainages[i])).ToString("#0.000"));
                        c++;
                    }
                }
            }

            // With no hit at all, every elevation stays 0, and all rows are written here with
            // level 0.
            if (!FirstPointRead)
            {
                for (int j = 0; j < allElevations.Count; j++)
                {
                    WriteFile(CoordinatesFilePath, c.ToString() + "," + (xcrds_ycrds[(j * 2) + 1]).ToString() + "," + xcrds_ycrds[(j * 2)] +
                    "," + allElevations[j] + "," + (StartingChainage + (Direction * yChainages[j])).ToString("#0.000"));
                    c++;
                }
            }

            // profileElevations holds flat x, y pairs, which is the input form
            // AddLightWeightPolyline takes.
            AutoCAD.AcadLWPolyline polyline = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(profileElevations.ToArray());
            
            polyline.color = AutoCAD.ACAD_COLOR.acYellow;

            object lowerCorner = null, upperCorner = null;
            polyline.GetBoundingBox(out lowerCorner, out upperCorner);

            double [] lCorner = (double[])lowerCorner, uCorner = (double[])upperCorner;
            // This converts the drawn height back to an elevation range h, rounds it down to whole
            // RowSpan steps and adds one step, then counts grid lines. Example: h = 7.3 and
            // RowSpan 2 give (7.3 - 1.3 + 2) / 2 + 1 = 5.
            double NoOfRows = (((uCorner[1] - lCorner[1]) / (VerticalFactor * ScaleFactor)) -
                ((uCorner[1] - lCorner[1]) / (VerticalFactor * ScaleFactor)) % RowSpan + RowSpan) / (RowSpan) + 1;
            double NoOfCols = yChainages.Count + 2;

            // The lowest elevation is split into a whole part and a fraction, using truncation
            // toward zero.
            KyPointFraction = maxElev - ((int)maxElev);

            
            double[] point2 = new double[3], drawTxtPoint = new double[3];

            maxElev = maxElev - KyPointFraction;
            KyPointFraction = KyPointFraction * VerticalFactor * ScaleFactor;

            // Lowering the bottom by the scaled fraction puts the first grid line at a whole
            // level. Example: 102.4 with VM 10 and SF 1 moves the bottom down 4 units, so it reads
            // 102. The top is then set an exact number of row heights above it.
            lCorner[1] -= KyPointFraction;
            uCorner[1] = lCorner[1] + ((int)NoOfRows * (RowSpan * VerticalFactor * ScaleFactor));

            double[] lineStart = new double[3];
            // The loop includes NoOfRows itself, so it draws NoOfRows + 1 horizontal lines.
            for (int i = 0; i <= NoOfRows; i++)
            {
                point1[0] = lCorner[0];
                point1[1] = lCorner[1] + (i * (RowSpan * VerticalFactor * ScaleFactor));
                point1[2] = lCorner[2];

                point2[0] = uCorner[0];
                point2[1] = lCorner[1] + (i * (RowSpan * VerticalFactor * ScaleFactor));
                point2[2] = lCorner[2];

                lineStart[0] = point1[0];
                lineStart[1] = point1[1] - (RowSpan * VerticalFactor * ScaleFactor) - 10;
                lineStart[2] = point1[2];

                AutoCAD.AcadLine line = objACAD.ActiveDocument.ModelSpace.AddLine(point1, point2);
                line.color = AutoCAD.ACAD_COLOR.acBlue;

                // The label is the base level plus the line's distance from the bottom, scaled
                // back to metres, which is i * RowSpan. Example: base 102 with RowSpan 2 gives
                // 102, 104, 106 and so on.
                AutoCAD.AcadText text = objACAD.ActiveDocument.ModelSpace.
                    AddText(Math.Round(maxElev + MathFunctions.GetDistTwoPts2D(lCorner, point1) / (VerticalFactor * ScaleFactor), 2).ToString(), point1, TextHeight);
                text.Rotate(point1, 0);
            }

            // The axis titles sit left of the grid, rotated 90 degrees. Chainage labels go 20 text
            // heights below the grid and level labels 10 text heights below it.
            lineStart[0] = lCorner[0] - 5 * TextHeight;
            lineStart[2] = 0;

            lineStart[1] = lCorner[1] - 20 * TextHeight;
            AutoCAD.AcadText txt = objACAD.ActiveDocument.ModelSpace.
                    AddText("Chainage", lineStart, TextHeight);
            txt.Rotate(lineStart, System.Math.PI / 2);

            lineStart[1] = lCorner[1] - 10 * TextHeight;
            txt = objACAD.ActiveDocument.ModelSpace.
                    AddText("Level", lineStart, TextHeight);
            txt.Rotate(lineStart, System.Math.PI / 2);

            // Each sample gets a vertical line at its scaled chainage, with its chainage and level
            // written under it.
            for (int i = 0; i < yChainages.Count; i++)
            {
                lineStart[1] = lCorner[1] - 20 * TextHeight;

                point1[0] = lCorner[0] + (yChainages[i] * ScaleFactor);
                point1[1] = lCorner[1];
                point1[2] = lCorner[2];

                point2[0] = lCorner[0] + (yChainages[i] * ScaleFactor);

                // When NoOfRows is 1, the top of this column is raised by one row. Setting
                // NoOfRows to 2 sends every later column to the other branch.
                if (NoOfRows == 1)
                {
                    point2[1] = uCorner[1] + (RowSpan * VerticalFactor * ScaleFactor);
                    NoOfRows = 2;
                }
                else
                    point2[1] = uCorner[1];
                point2[2] = lCorner[2];

                lineStart[0] = point1[0];
                lineStart[2] = point1[2];

                AutoCAD.AcadLine line = objACAD.ActiveDocument.ModelSpace.AddLine(point1, point2);
                line.color = AutoCAD.ACAD_COLOR.acBlue;

                txt = objACAD.ActiveDocument.ModelSpace.
                    AddText((StartingChainage + (Direction * yChainages[i])).ToString("#0.000"), lineStart, TextHeight);
                txt.Rotate(lineStart, System.Math.PI / 2);

                lineStart[1] = lCorner[1] - 10 * TextHeight;
                // A failure writing one level label is swallowed so that the remaining columns are
                // still drawn.
                try
                {
                    txt = objACAD.ActiveDocument.ModelSpace.
                    AddText(Convert.ToDouble(allElevations[i]).ToString("#0.000"), lineStart, TextHeight);
                    txt.Rotate(lineStart, System.Math.PI / 2);
                }
                catch { }
            }

            // The second slot holds the first sample's elevation after the back-fill, and it is 0
            // if no sample hit the surface.
            objArr[0] = polyline;
            objArr[1] = allElevations[0];
            return objArr;
        }
        #endregion
    }
}

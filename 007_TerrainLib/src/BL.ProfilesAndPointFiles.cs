/*
 * Adds breakline crossings to a terrain point list and draws chainage/level profiles of picked
 * polylines in AutoCAD. It also crops, deletes or re-levels points inside picked boundaries and
 * writes point files in comma-separated text. The static TriangleList is shared: BreakLines
 * rebuilds it, and DrawProfile and GetPointLevel read it through MathFunctions.GetPlaneInnerPoint,
 * so it must hold the surface before profiles are drawn. GetProfiles loops over the
 * ProfilesBoundary rows, asks for a draw position for each, and hands the row's settings to
 * DrawProfile, which draws the profile and appends its samples to the coordinates file. Every file
 * writer deletes its target, appends line by line through WriteFile, and on any exception shows an
 * Abort/Retry/Ignore box and starts over only on Retry.
 */
using System;
using System.Web.Services;
using System.IO;
using System.Collections;
using System.Data;
using AEC.DelaunayTriangulator;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using AutoCAD;

namespace TerrainLib
{
    public static partial class BL
    {
        /// <summary>
        /// Triangulates the points, then walks the breakline one segment at a time. Each point
        /// where a segment crosses a triangle edge is added to NewTeraainPts, and the surface is
        /// retriangulated before the next segment. BreakLineCoodrs is a flat x,y,z list, and the
        /// list passed in by ref is sorted and grown in place.
        /// </summary>
        public static void BreakLines(double[] BreakLineCoodrs, ref List<Point> NewTeraainPts, bool InsertPointOnCAD, string PointDesc)
        {
            int PointsCount = NewTeraainPts.Count;
            DelaunayTriangulation2d dt = new DelaunayTriangulation2d();
            TriangleList = new List<Triangle>();
            // The sort is done only once, so crossing points added later stay appended at the end
            // of the list when it is retriangulated.
            NewTeraainPts.Sort(Point.XplusYComparison);
            // TriangleList is a shared static field, and replacing it here changes the surface
            // that later profile sampling reads.
            TriangleList = dt.Triangulate(NewTeraainPts, "202019042007");

            double[] P1 = new double[3];
            double[] P2 = new double[3];
            double[] IntersectPoint = null;

            // Each pass takes vertex i/3 as P1 and the next vertex as P2. With 9 values (3
            // vertices) i runs 0, 3, 6, giving segments v0–v1 and v1–v2, and a last pass that has
            // no P2.
            for (int i = 0; i < (BreakLineCoodrs.Length - 2); i += 3)
            {
                P1[0] = BreakLineCoodrs[i];
                P1[1] = BreakLineCoodrs[i + 1];
                P1[2] = BreakLineCoodrs[i + 2];

                try
                {
                    // On the last vertex these reads run past the array. The empty catch swallows
                    // that, so the final pass adds nothing but still retriangulates. Any other
                    // failure inside the try silently skips the rest of that segment.
                    P2[0] = BreakLineCoodrs[i + 3];
                    P2[1] = BreakLineCoodrs[i + 4];
                    P2[2] = BreakLineCoodrs[i + 5];

                    double[] p1, p2, p3;

                    foreach (Triangle tr in TriangleList)
                    {
                        p1 = new double[] { tr.Vertex1.X, tr.Vertex1.Y, tr.Vertex1.Z };
                        p2 = new double[] { tr.Vertex2.X, tr.Vertex2.Y, tr.Vertex2.Z };
                        p3 = new double[] { tr.Vertex3.X, tr.Vertex3.Y, tr.Vertex3.Z };

                        // All three edges of each triangle (1–2, 2–3, 3–1) are tested against the
                        // segment in plan, and a non-null result is taken as a crossing.
                        IntersectPoint = MathFunctions.GetIntersectPointTwoLines2D(p1, p2, P1, P2, false);

                        if (IntersectPoint != null)
                        {
                            // The 3D point is built from the breakline segment P1–P2 and the plan
                            // crossing, not from the triangle's vertices.
                            IntersectPoint = MathFunctions.GetInterSected3DPoint(P1, P2, IntersectPoint);

                            tmpDeluancyPoint = new Point(IntersectPoint[0], IntersectPoint[1], IntersectPoint[2], PointDesc);
                            // The duplicate test covers only the point list. The AutoCAD point is
                            // added on every hit, so an edge shared by two triangles can draw the
                            // same point twice.
                            if (!NewTeraainPts.Contains(tmpDeluancyPoint))
                                NewTeraainPts.Add(new Point(IntersectPoint[0], IntersectPoint[1], IntersectPoint[2], PointDesc));
                            if(InsertPointOnCAD)
                                objACAD.ActiveDocument.ModelSpace.AddPoint(IntersectPoint).Layer = "0";
                        }

                        IntersectPoint = MathFunctions.GetIntersectPointTwoLines2D(p2, p3, P1, P2, false);

                        if (IntersectPoint != null)
                        {
                            IntersectPoint = MathFunctions.GetInterSected3DPoint(P1, P2, IntersectPoint);

                            tmpDeluancyPoint = new Point(IntersectPoint[0], IntersectPoint[1], IntersectPoint[2], PointDesc);
                            if (!NewTeraainPts.Contains(tmpDeluancyPoint))
                                NewTeraainPts.Add(new Point(IntersectPoint[0], IntersectPoint[1], IntersectPoint[2], PointDesc));
                            if (InsertPointOnCAD)
                                objACAD.ActiveDocument.ModelSpace.AddPoint(IntersectPoint).Layer = "0";
                        }

                        IntersectPoint = MathFunctions.GetIntersectPointTwoLines2D(p3, p1, P1, P2, false);

                        if (IntersectPoint != null)
                        {
                            IntersectPoint = MathFunctions.GetInterSected3DPoint(P1, P2, IntersectPoint);

                            tmpDeluancyPoint = new Point(IntersectPoint[0], IntersectPoint[1], IntersectPoint[2], PointDesc);
                            if (!NewTeraainPts.Contains(tmpDeluancyPoint))
                                NewTeraainPts.Add(new Point(IntersectPoint[0], IntersectPoint[1], IntersectPoint[2], PointDesc));
                            if (InsertPointOnCAD)
                                objACAD.ActiveDocument.ModelSpace.AddPoint(IntersectPoint).Layer = "0";
                        }
                    }
                }
                catch { }

                // Retriangulating after each segment lets the next segment be cut against
                // triangles that already include the crossings just added.
                TriangleList = dt.Triangulate(NewTeraainPts, "202019042007");
            }
        }

        #region AutoCAD Methods

        /// <summary>
        /// Builds a one-condition filter and fills a new named selection set with entities crossing
        /// the window between the two corner points, after switching to the top view.
        /// </summary>
        public static void SelectEntitiesOnScreen(ref IAcadApplication objACAD, ref AcadSelectionSet SelSet, string SelectionSetName, string FilterName, object TLPoint, object BRPoint)
        {
            try
            {
                object FilterType = null;
                object FilterData = null;

                // DXF group code 0 is the entity type, so FilterName must be an entity type name
                // such as LWPolyline.
                short[] fType = { 0 };
                object[] fData = { FilterName };
                FilterType = fType;
                FilterData = fData;

                SelSet = CreateSelectionSet(SelectionSetName);

                Top_View();
                // The crossing window is given with BRPoint as the first corner and TLPoint as the
                // second; a crossing selection also takes entities that only touch the window.
                SelSet.Select(AcSelect.acSelectionSetCrossing, BRPoint, TLPoint, FilterType, FilterData);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Same as SelectEntitiesOnScreen but takes caller-built filter code/data arrays and the
        /// selection mode. The two arrays must be the same length, one code per value.
        /// </summary>
        public static void SelectEntitiesOnScreen_MultipleFilter(ref AcadSelectionSet SelSet, string SelectionSetName, short[] FilterType, object[] FilterData, object TopLeftPoint, object BottomRightPoint, AcSelect AcadSelectionType)
        {
            try
            {
                 Top_View();

                SelSet = CreateSelectionSet(SelectionSetName);

                object FilterType1 = null;
                object FilterData1 = null;

                // The arrays are passed as plain objects because the COM Select call takes its
                // filter arguments as variants.
                FilterType1 = FilterType; FilterData1 = FilterData;
                SelSet.Select(AcadSelectionType, TopLeftPoint, BottomRightPoint, FilterType1, FilterData1);
                // Refreshes the AutoCAD display after the selection.
                objACAD.Update();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// This draws one profile per ProfilesBoundary row and appends each row's boundary text and
        /// points to the coordinates file, which is deleted first. Any failure outside a single row, such as
        /// the file being locked, asks to retry and then starts over from an empty file. The result
        /// list is not cleared, though, so it keeps profiles from earlier attempts.
        /// </summary>
        public static List<Object> GetProfiles(BackgroundWorker bw, string CoordinatesFilePath)
        {
            bool tryfile = false;
            List<Object> ProfileDrawPointsList = new List<Object>();
            Object[] obj = new object[2];
            do
            {
                try
                {
                    tryfile = false;
                    FileInfo Flinfo = new FileInfo(CoordinatesFilePath);
                    if (Flinfo.Exists)
                        Flinfo.Delete();

                    foreach (TerrainData.ProfilesBoundaryRow row in dsTerrainData.ProfilesBoundary.Rows)
                    {
                        WriteFile(CoordinatesFilePath, row.Boundary);

                        double Interval = 0;
                        double StartingChainage = 0;
                        double Direction = 0;
                        double VerticalFactor = 0;
                        double ScaleFactor = 0;
                        MathFunctions.PointsMode PMode = MathFunctions.PointsMode.Nodes;
                        object UCSDelPoint = null;
                        double[] point = new double[3];
                        double[] ProfileDrawPoint = new double[3];

                        // The sign of the stored interval gives the chainage direction and its
                        // magnitude the spacing. For example, I = -20 gives Direction -1 and
                        // Interval 20, so chainages count down from SC.
                        if (row.I >= 0)
                            Direction = 1;
                        else
                            Direction = -1;
                        Interval = Math.Abs(row.I);
                        StartingChainage = row.SC;
                        VerticalFactor = row.VM;
                        ScaleFactor = row.SF;
                        // Both spellings of the combined mode map to NodesInterval. Any other text
                        // leaves the Nodes default.
                        switch (row.PMode)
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
                        // Failures for one row are swallowed, so that row is skipped. Its boundary
                        // text has already been written to the file by then.
                        try
                        {
                            iMsgBox("Pick up profile draw position.");
                            // Blocks until the user picks a point in the drawing. The returned
                            // variant is cast to a 3-element double array and used as the
                            // profile's origin.
                            UCSDelPoint = BL.objACAD.ActiveDocument.Utility.GetPoint(point, "Pick up Profile draw position");
                            ProfileDrawPoint = ((double[])UCSDelPoint);
                            // The row stores the polyline's handle. A handle that no longer
                            // resolves, or is not a lightweight polyline, throws here and skips
                            // the row.
                            AcadLWPolyline Poly = (AcadLWPolyline)(BL.objACAD.ActiveDocument.HandleToObject(row.H));
                            obj = DrawProfile(Poly, Interval, PMode, StartingChainage, Direction, VerticalFactor, ScaleFactor, ProfileDrawPoint, CoordinatesFilePath);
                            ProfileDrawPointsList.Add(obj);
                        }
                        catch { }
                    }
                    // Shown once all rows are processed, including rows that were skipped.
                    iMsgBox(CoordinatesFilePath + " file created in Northing, Easting, Elevation format.");
                }
                catch (Exception)
                {
                    // Any exception outside the row try lands here; only Retry repeats the whole
                    // loop, and Abort or Ignore end it with what was collected.
                    if (ariMsgBox(CoordinatesFilePath + " File already in use. close and retry") == DialogResult.Retry)
                        tryfile = true;
                    else
                        tryfile = false;
                }
            }
            while (tryfile);

            return ProfileDrawPointsList;
        }

        /// <summary>
        /// Samples the polyline along its length, reads each sample's level from TriangleList, and
        /// draws the level line scaled from ProfileDrawPoint. It adds a grid with level and
        /// chainage labels under and beside it and appends one CSV line per sample to the
        /// coordinates file. It returns the drawn polyline and the first sample's level.
        /// </summary>
        private static object[] DrawProfile(AcadLWPolyline poly, double Interval, MathFunctions.PointsMode PMode, double StartingChainage, double Direction, double VerticalFactor, double ScaleFactor, double[] ProfileDrawPoint, string CoordinatesFilePath)
        {
            double[] Coords = null;
            double[] point = new double[3];
            Object[] obj = new object[2];

            double InitialChainage = 0;
            double initialX = 0;
            double initialY = 0;
            double initialZ = 0;
            double YDatum = Double.MaxValue;

            List<double> dpoints = new List<double>();
            List<double> dpoints1 = new List<double>();
            List<double> AlignedPoints = new List<double>();
            List<double> ChainAge = new List<double>();
            List<double> bulges = new List<double>();

            Coords = ((double[])poly.Coordinates);

            // Coords holds x,y pairs, so this runs once per segment. For example, 4 vertices give
            // 8 values and (8-2)/2 = 3 bulges.
            for (int i = 0; i < ((Coords.Length - 2) / 2); i++)
            {
                bulges.Add(poly.GetBulge(i));
            }

            // Returns a list whose item 0 is the sampled x,y pairs (flat) and item 1 their
            // chainages along the polyline. Two entries per chainage are read below.
            List<Object> ls = MathFunctions.PolylineSegmentation(Math.Abs(Interval), poly.Elevation, bulges, PMode, Coords);

            AlignedPoints = (List<double>)ls[0];
            ChainAge = (List<double>)ls[1];

            int flg = 1;

            // The header is appended after the row's boundary text, so one coordinates file holds
            // a block per profile.
            WriteFile(CoordinatesFilePath, "Point,Northing,Easting,Level,Chainage");
            for (int n = 0; n < ChainAge.Count; n++)
            {
                double[] point1 = new double[3];
                point1[0] = AlignedPoints[n * 2];
                point1[1] = AlignedPoints[n * 2 + 1];
                point = point1;
                // A first sample off the surface has no vertex before it to repeat: it is drawn
                // here with level 0 (no data), at the height of the first level found later.
                if (MathFunctions.GetPlaneInnerPoint(ref point, TriangleList, ScanRadius) || dpoints.Count == 0)
                {
                    // InitialChainage holds the reference level, not a chainage. It is the first
                    // non-zero level found, and vertex heights are measured from it.
                    if (n == 0 || InitialChainage == 0)
                        InitialChainage = point[2];
                    // YDatum tracks the lowest non-zero level drawn, which becomes the grid's
                    // bottom line.
                    if (point[2] < YDatum && point[2] != 0)
                        YDatum = point[2];
                    // Horizontal position is origin plus chainage times ScaleFactor. Vertical
                    // position is the level above the reference times VerticalFactor and
                    // ScaleFactor. For example, level 103 over reference 101 with VF 10 and SF 1
                    // sits 20 units above the origin.
                    dpoints.Add(ProfileDrawPoint[0] + ChainAge[n] * ScaleFactor);
                    dpoints.Add(ProfileDrawPoint[1] + (point[2] - InitialChainage) * VerticalFactor * ScaleFactor);
                    dpoints1.Add(point[2]);
                }
                else
                {
                    // A sample off the surface repeats the last drawn vertex, so the polyline
                    // keeps one vertex per chainage.
                    dpoints.Add(dpoints[dpoints.Count - 2]);
                    // Trace: after [x0,y0], the first Add appends dpoints[0] = x0 and this one
                    // then reads dpoints[1] = y0, giving [x0,y0,x0,y0].
                    dpoints.Add(dpoints[dpoints.Count - 2]);
                    // The level list repeats the last level for a missing sample, as the drawn
                    // vertex does, so that dpoints1 stays index-aligned with ChainAge when labels
                    // are written.
                    dpoints1.Add(dpoints1[dpoints1.Count - 1]);
                    // The shared MinLevel can also lower the datum when a sample misses the
                    // surface.
                    if (MinLevel < YDatum)
                        YDatum = MinLevel;
                }
                // Writes number, Y as northing, X as easting, level and signed chainage. For
                // example, SC 100, Direction -1 and ChainAge 25 give 75.000.
                WriteFile(CoordinatesFilePath, flg + "," + AlignedPoints[n * 2 + 1] + "," + AlignedPoints[n * 2] + "," + dpoints1[n] + "," + (StartingChainage + Direction * ChainAge[n]).ToString("#0.000"));
                flg++;
            }

            // The flat x,y list becomes one polyline with one vertex per chainage, including
            // repeated vertices.
            AcadLWPolyline objPolyLine = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(dpoints.ToArray());
            objPolyLine.color = ACAD_COLOR.acYellow;

            object botl = null;
            object botr = null;

            // GetBoundingBox returns the minimum corner into _topL and the maximum corner into
            // _botR, despite the names.
            objPolyLine.GetBoundingBox(out botl, out botr);

            double[] _topL;
            double[] _botR;

            _topL = (double[])botl;
            _botR = (double[])botr;

            // Row count from the drawn height h. For example, h 23 and RowSpan 10 give (23 - 3 +
            // 10)/10 + 1 = 4.
            double Rows = (((_botR[1] - _topL[1]) - (_botR[1] - _topL[1]) % RowSpan + RowSpan) / RowSpan) + 1;
            double iterations = ChainAge.Count + 2;

            // ExtraVal is the fractional part of the lowest level, e.g. 101.37 gives 0.37. Taking
            // it off the datum, and off the grid top as drawn (scaled as the heights are), makes
            // the first grid line fall on a whole level.
            double ExtraVal = YDatum - (int)YDatum;

            double[] MinPoint = new double[3];
            double[] MaxPoint = new double[3];

            YDatum = YDatum - ExtraVal;

            _topL[1] = _topL[1] - ExtraVal * VerticalFactor * ScaleFactor;
            // The grid top is set a whole number of rows above the lowered bottom: 4 rows of 10
            // put it 40 units up.
            _botR[1] = _topL[1] + (int)Rows * RowSpan;

            double[] textPoint = new double[3];

            // Runs Rows + 1 times, so 4 rows draw 5 horizontal lines, at offsets 0 to 40.
            for (int n = 0; n <= Rows; n++)
            {
                //For horizontal lines
                MinPoint[0] = _topL[0];
                MinPoint[1] = _topL[1] + n * RowSpan;
                MinPoint[2] = _topL[2];
                MaxPoint[0] = _botR[0];
                MaxPoint[1] = _topL[1] + n * RowSpan;
                MaxPoint[2] = _topL[2];
                textPoint[0] = MinPoint[0];
                textPoint[1] = MinPoint[1] - RowSpan -10;
                textPoint[2] = MinPoint[2];

                objACAD.ActiveDocument.ModelSpace.AddLine(MinPoint, MaxPoint).color = ACAD_COLOR.acBlue;

                // The label converts the line's height above the grid bottom back into a level.
                // With YDatum 101, RowSpan 10, VF 10 and SF 1, line n reads 101 + n.
                AcadText txt = objACAD.ActiveDocument.ModelSpace.AddText(Math.Round(YDatum + (MathFunctions.GetDistTwoPts2D(_topL, MinPoint) / (VerticalFactor * ScaleFactor)), 2).ToString() , MinPoint, TextHeight);
                txt.Rotate(MinPoint, 0);
            }

            // Row headings sit left of the grid, vertical, at the heights used below for each
            // column's chainage (20 text heights down) and level (10 text heights down).
            textPoint[0] = _topL[0] - 5 * TextHeight;
            textPoint[2] = 0;
            textPoint[1] = _topL[1] - 20 * TextHeight;
            objACAD.ActiveDocument.ModelSpace.AddText("Chainage", textPoint, TextHeight).Rotate(textPoint, Math.PI / 2);

            textPoint[1] = _topL[1] - 10 * TextHeight;
            objACAD.ActiveDocument.ModelSpace.AddText("Level", textPoint, TextHeight).Rotate(textPoint, Math.PI / 2);

            // One vertical grid line per sample, at the same x as its profile vertex, spanning
            // bottom to top of the grid.
            for (int n = 0; n < ChainAge.Count; n++)
            {
                //For vertical lines
                double[] point1 = new double[3];
                double[] point2 = new double[3];

                textPoint[1] = _topL[1] - 20 * TextHeight;

                point1[0] = _topL[0] + ChainAge[n] * ScaleFactor;
                point1[1] = _topL[1];
                point1[2] = _topL[2];
                point2[0] = _topL[0] + ChainAge[n] * ScaleFactor;

                if (Rows == 1)
                {
                    point2[1] = _botR[1] + RowSpan;
                    Rows = 2;
                }
                else
                    point2[1] = _botR[1];

                point2[2] = _topL[2];
                textPoint[0] = point1[0];
                textPoint[2] = point1[2];

                objACAD.ActiveDocument.ModelSpace.AddLine(point1, point2).color = ACAD_COLOR.acBlue;
                // Chainage label as written to the file, e.g. SC 0, Direction 1, ChainAge 12.5
                // gives 12.500.
                objACAD.ActiveDocument.ModelSpace.AddText((StartingChainage + Direction * ChainAge[n]).ToString("#0.000"), textPoint, TextHeight).Rotate(textPoint, Math.PI / 2);
                textPoint[1] = _topL[1] - 10 * TextHeight;
                // A failure writing the level label is swallowed so the remaining columns still
                // draw.
                try
                {
                    AcadText txt = objACAD.ActiveDocument.ModelSpace.AddText(Convert.ToDouble(dpoints1[n]).ToString("#0.000"), textPoint, TextHeight);
                    txt.Rotate(textPoint, Math.PI / 2);
                }
                catch { }
            }

            obj[0] = objPolyLine;
            // If the first sample was off the surface this level is 0. An empty sampling leaves
            // dpoints1 empty, so this read throws at the latest, and GetProfiles' row catch skips
            // the row.
            obj[1] = dpoints1[0];

            return obj; ;
        }
        
        /// <summary>
        /// Samples one point against TriangleList and, only if it lies on the surface, appends a
        /// drawn vertex, tracks the lowest level, records the level and appends a CSV line to
        /// AlinedPath. Off the surface nothing changes.
        /// </summary>
        private static void GetPointLevel(double VerticalFactor, double ScaleFactor, string AlinedPath, ArrayList ZLevel, ref double MinLvl, ref double Xprev, ref double Yprev, ref double xVar, List<double> dpoints, double YDatum, double initialZ, double Chainage, ref string StrSW, double Angle, ref double[] NextPoint2)
        {
            if (MathFunctions.GetPlaneInnerPoint(ref NextPoint2, TriangleList, ScanRadius))
            {
                // xVar accumulates scaled plan distance from the previous stored position, which
                // is the offset point set below, not the previous sample itself.
                xVar = xVar + Math.Sqrt((Math.Pow(Convert.ToDouble(NextPoint2[0]) - Xprev, 2) + Math.Pow(Convert.ToDouble(NextPoint2[1]) - Yprev, 2))) * ScaleFactor;
                // The stored position is moved 0.1 units back along the direction at Angle + π/2,
                // and that offset position is what goes into the CSV line.
                Xprev = NextPoint2[0] - 0.1 * Math.Cos(Angle + Math.PI / 2);
                Yprev = NextPoint2[1] - 0.1 * Math.Sin(Angle + Math.PI / 2);

                dpoints.Add(xVar);
                // The vertex height is measured from initialZ and placed above YDatum, scaled as
                // in DrawProfile.
                dpoints.Add(YDatum + (NextPoint2[2] - initialZ) * VerticalFactor * ScaleFactor);
                if (MinLvl > NextPoint2[2])
                    MinLvl = NextPoint2[2];
                // CSV fields: chainage, offset X, offset Y, level, angle. StrSW is overwritten
                // here, not appended to.
                StrSW = Chainage.ToString() + ",";
                StrSW = StrSW + Xprev.ToString() + ",";
                StrSW = StrSW + Yprev.ToString() + ",";
                StrSW = StrSW + NextPoint2[2].ToString() + ",";
                StrSW = StrSW + Angle.ToString();
                ZLevel.Add(NextPoint2[2]);
                WriteFile(AlinedPath, StrSW);
            }
        }

        /// <summary>
        /// Callers treat only Retry as a request to try again; Abort and Ignore both stop.
        /// </summary>
        public static DialogResult ariMsgBox(string msg)
        {
            return MessageBox.Show(msg, App_Name, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
        }

        public static void CropOrDeletePoints(bool IsDelete, string FileName)
        {
            // The user picks boundary polylines on screen; the filter limits the pick to
            // lightweight polylines.
            AcadSelectionSet SelSet = CreateSelectionSet("Boundary");

            short[] iArr = new short[1] { 0 };
            object[] pArr = new object[] { "LWPolyline" };

            short[] fType = new short[2];
            object[] fData = new object[2];

            object UCSDelPoint = null;
            double DelVal = Double.MaxValue;
            double CropVal = double.MinValue;
            double ConstVal = 0;
            double[] point = null;
            double[] _Point = new double[3];

            iMsgBox("Select polylines on the AutoCAD");
            //To select the entities
            SelSet.SelectOnScreen(iArr, pArr);

            int cnt = 0;
            // A crop gathers the points inside each boundary one polyline at a time, so a point
            // that lies within two boundaries can appear twice. A delete takes each boundary's
            // points out of what the boundaries before it left.
            List<Point> PntsList = IsDelete ? new List<Point>(PointsList) : new List<Point>();
            foreach (AcadLWPolyline ObjectAcadEntity in SelSet)
            {
                if (IsDelete)
                    PntsList = RemovePointsOnSelectedArea(PntsList, (double[])ObjectAcadEntity.Coordinates, false, true);
                else
                    PntsList.AddRange(RemovePointsOnSelectedArea(PointsList, (double[])ObjectAcadEntity.Coordinates, false, false).ToArray());
            }
            
            // Nothing is written when no boundary was picked. If boundaries were picked, the file
            // is written even when the resulting list is empty.
            if (SelSet.Count > 0)
            {
                WritePointsFile(PntsList, FileName);
            }
            else
            {
                iMsgBox("No polylines are selected!");
            }
        }

        /// <summary>
        /// Re-levels points inside picked boundaries and writes a PNEZD file of either the edited
        /// points or all points, numbered by position. Each boundary works on the list the previous
        /// one returned. PointsListOrderRetained is only read here, and the edited list is not
        /// stored back.
        /// </summary>
        public static void EditElevations(double RangeFrom, double RangeTo, double LeastCount, double ConstantLevel, bool IsSetToConstantLevel, bool SaveOnlyEditedPoints, string FileName)
        {
            AcadSelectionSet SelSet = CreateSelectionSet("Boundary");

            short[] iArr = new short[1] { 0 };
            object[] pArr = new object[] { "LWPolyline" };

            short[] fType = new short[2];
            object[] fData = new object[2];

            double[] point = new double[3];

            //To select the entities
            iMsgBox("Select polylines on the AutoCAD");
            SelSet.SelectOnScreen(iArr, pArr);

            List<Point> PntsPD = new List<Point>();
            List<Point> PntsNew = new List<Point>();
            List<Point> PntsTmp = new List<Point>();

            // Work starts from the order-retained list, because point numbers are 1-based
            // positions in that order.
            PntsTmp.AddRange(PointsListOrderRetained.ToArray());

            int[] PointNos = null;
            SortedSet<int> EditedNos = new SortedSet<int>();

            // Each call returns the whole list with that boundary's edits. The loop below makes it
            // the input for the next boundary, so overlapping boundaries edit a point twice and
            // the later edit wins.
            foreach (AcadLWPolyline ObjectAcadEntity in SelSet)
            {
                if (IsSetToConstantLevel)
                {
                    // PntsPD and PointNos hold this boundary's edits. The numbers of every
                    // boundary's edits are gathered in EditedNos.
                    PntsNew.AddRange(SetConstantElevationsToPointsOnSelectedArea(PntsTmp, (double[])ObjectAcadEntity.Coordinates, false, ConstantLevel, out PntsPD, out PointNos).ToArray());
                }
                else
                {
                    PntsNew.AddRange(SetRandomElevationsToPointsOnSelectedArea(PntsTmp, (double[])ObjectAcadEntity.Coordinates, false, RangeFrom, RangeTo, LeastCount, out PntsPD, out PointNos).ToArray());
                }
                PntsTmp.Clear();
                PntsTmp.AddRange(PntsNew.ToArray());
                PntsNew.Clear();
                // The sorted set drops repeats. For example, boundaries editing {3,5} and {5,8}
                // give {3,5,8}.
                EditedNos.UnionWith(PointNos);
            }
            // The points that any boundary edited, in list order, as the last boundary left them.
            PointNos = new int[EditedNos.Count];
            EditedNos.CopyTo(PointNos);
            // Each number n maps to position n-1 of the final list, so {3,5,8} picks items 2, 4
            // and 7. This relies on every returned list keeping the original length and order.
            PntsPD = new List<Point>(Array.ConvertAll(PointNos, No => PntsTmp[No - 1]));

            if (SelSet.Count > 0)
            {
                if (SaveOnlyEditedPoints)
                    WritePointsFileWithPointDescriptionandPointNo(PntsPD, FileName, PointNos);
                else
                {
                    // With all points saved, numbers are plain positions 1..N.
                    PointNos = new int[PntsTmp.Count];
                    for (int PntCnt = 0; PntCnt < PointNos.Length; PntCnt++)
                        PointNos[PntCnt] = PntCnt + 1;
                    WritePointsFileWithPointDescriptionandPointNo(PntsTmp, FileName, PointNos);
                }

            }
            else
            {
                iMsgBox("No polylines are selected!");
            }
        }

        /// <summary>
        /// Same edit as the other overload, but afterwards only points whose Desc is in
        /// PointsGroupDescList keep their new level. The result is stored back into
        /// PointsListOrderRetained, so later edits start from it.
        /// </summary>
        public static void EditElevations(double RangeFrom, double RangeTo, double LeastCount, double ConstantLevel, bool IsSetToConstantLevel, bool SaveOnlyEditedPoints, string FileName, ArrayList PointsGroupDescList)
        {
            AcadSelectionSet SelSet = CreateSelectionSet("Boundary");

            short[] iArr = new short[1] { 0 };
            object[] pArr = new object[] { "LWPolyline" };

            short[] fType = new short[2];
            object[] fData = new object[2];

            double[] point = new double[3];

            //To select the entities
            iMsgBox("Select polylines on the AutoCAD");
            SelSet.SelectOnScreen(iArr, pArr);

            List<Point> PntsPD = new List<Point>();
            List<Point> PntsNew = new List<Point>();
            List<Point> PntsTmp = new List<Point>();

            PntsTmp.AddRange(PointsListOrderRetained.ToArray());

            int[] PointNos = null;
            SortedSet<int> EditedNos = new SortedSet<int>();

            foreach (AcadLWPolyline ObjectAcadEntity in SelSet)
            {
                if (IsSetToConstantLevel)
                {
                    PntsNew.AddRange(SetConstantElevationsToPointsOnSelectedArea(PntsTmp, (double[])ObjectAcadEntity.Coordinates, false, ConstantLevel, out PntsPD, out PointNos).ToArray());
                }
                else
                {
                    PntsNew.AddRange(SetRandomElevationsToPointsOnSelectedArea(PntsTmp, (double[])ObjectAcadEntity.Coordinates, false, RangeFrom, RangeTo, LeastCount, out PntsPD, out PointNos).ToArray());
                }
                PntsTmp.Clear();
                PntsTmp.AddRange(PntsNew.ToArray());
                PntsNew.Clear();
                EditedNos.UnionWith(PointNos);
            }
            // The points that any boundary edited, in list order, as the last boundary left them.
            PointNos = new int[EditedNos.Count];
            EditedNos.CopyTo(PointNos);
            PntsPD = new List<Point>(Array.ConvertAll(PointNos, No => PntsTmp[No - 1]));
            // 1-based position numbers for every point, matching the file numbering of the other
            // overload.
            int[] NumsArr = new int[PntsTmp.Count];
            for (int PntCnt = 0; PntCnt < NumsArr.Length; PntCnt++)
                NumsArr[PntCnt] = PntCnt + 1;

            List<Point> PntsList = new List<Point>();
            List<int> PntsNosList = new List<int>();
            for (int PntCnt = 0; PntCnt < PntsTmp.Count; PntCnt++)
            {
                // Points outside the chosen groups take back the level held at the same position
                // in PointsListOrderRetained; this assumes both lists are in the same order.
                if (!PointsGroupDescList.Contains(PntsTmp[PntCnt].Desc))
                {
                    PntsTmp[PntCnt].Z = PointsListOrderRetained[PntCnt].Z;
                }
                PntsNosList.Add(NumsArr[PntCnt]);
                PntsList.Add(PntsTmp[PntCnt]);
            }
            if (SelSet.Count > 0)
            {
                if (SaveOnlyEditedPoints)
                {
                    List<Point> PntsLst = new List<Point>();
                    List<int> NosLst = new List<int>();
                    for (int PntCnt = 0; PntCnt < PntsPD.Count; PntCnt++)
                    {
                        // PntsPD and PointNos are parallel, so a kept point keeps its own number.
                        if (PointsGroupDescList.Contains(PntsPD[PntCnt].Desc))
                        {
                            PntsLst.Add(PntsPD[PntCnt]);
                            NosLst.Add(PointNos[PntCnt]);
                        }
                    }
                    WritePointsFileWithPointDescriptionandPointNo(PntsLst, FileName, NosLst.ToArray());
                }
                else
                    WritePointsFileWithPointDescriptionandPointNo(PntsList, FileName, PntsNosList.ToArray());
                
                // Replaces the shared list only when boundaries were picked; with none selected it
                // stays as it was.
                PointsListOrderRetained.Clear();
                PointsListOrderRetained.AddRange(PntsList.ToArray());

            }
            else
            {
                iMsgBox("No polylines are selected!");
            }
        }
        #endregion

        #region Methods to Write text files

        #region DNE File

        /// <summary>
        /// Writes a headerless NEZ file: one line per point, northing (Y), easting (X), elevation,
        /// four decimals. An empty list leaves no file, since only WriteFile creates it.
        /// </summary>
        public static void WritePointsFile(List<Point> listPoints, string FilePath)
        {
            bool tryfile = false;
            do
            {
                try
                {
                    tryfile = false;
                    FileInfo Flinfo = new FileInfo(FilePath);
                    if (Flinfo.Exists)
                        Flinfo.Delete();

                    string TxtToWrite = "";
                    foreach (Point _Point in listPoints)
                    {
                        // For example, X 500.5, Y 1200, Z 98.25 gives
                        // "1200.0000,500.5000,98.2500".
                        TxtToWrite = _Point.Y.ToString("#0.0000") + "," +
                                     _Point.X.ToString("#0.0000") + "," +
                                     _Point.Z.ToString("#0.0000");
                        WriteFile(FilePath, TxtToWrite);
                    }
                    iMsgBox(FilePath + " file created in Northing, Easting, Elevation (NEZ) format.");
                }
                catch (Exception)
                {
                    // Any exception, not only a locked file, leads here; Retry deletes and
                    // rewrites from the first point.
                    if (ariMsgBox(FilePath + " File already in use. close and retry") == DialogResult.Retry)
                        tryfile = true;
                    else
                        tryfile = false;
                }
            }
            while (tryfile);
        }

        /// <summary>
        /// To WRITE POINT TEXT FILE DELIMITED BY , (NEZD) FORMAT
        /// </summary>
        /// <param name="listPoints">The List of points to write in file</param>
        /// <param name="FilePath">The Path of the file to be manipulated</param>
        public static void WritePointsFileWithPointDescription(List<Point> listPoints, string FilePath)
        {
            // The header is written first, so the file exists even for an empty list.
            bool tryfile = false;
            do
            {
                try
                {
                    tryfile = false;
                    FileInfo Flinfo = new FileInfo(FilePath);
                    if (Flinfo.Exists)
                        Flinfo.Delete();

                    string TxtToWrite = "Northing,Easting,Elevation,Description";
                    WriteFile(FilePath, TxtToWrite);
                    foreach (Point _Point in listPoints)
                    {
                        TxtToWrite = _Point.Y.ToString("#0.0000") + "," +
                                     _Point.X.ToString("#0.0000") + "," +
                                     _Point.Z.ToString("#0.0000") + "," +
                                     _Point.Desc;
                        WriteFile(FilePath, TxtToWrite);
                    }
                    iMsgBox(FilePath + " file created in Northing, Easting, Elevation, Description (NEZD) format.");
                }
                catch (Exception)
                {
                    if (ariMsgBox(FilePath + " File already in use. close and retry") == DialogResult.Retry)
                        tryfile = true;
                    else
                        tryfile = false;
                }
            }
            while (tryfile);
        }

        /// <summary>
        /// Writes a PNEZD file whose point numbers come from PointNos, paired by index with
        /// listPoints.
        /// </summary>
        public static void WritePointsFileWithPointDescriptionandPointNo(List<Point> listPoints, string FilePath, int[] PointNos)
        {
            bool tryfile = false;
            do
            {
                try
                {
                    tryfile = false;
                    FileInfo Flinfo = new FileInfo(FilePath);
                    if (Flinfo.Exists)
                        Flinfo.Delete();

                    string TxtToWrite = "Point,Northing,Easting,Elevation,Description";
                    WriteFile(FilePath, TxtToWrite);
                    // PointNos sets the count. Extra points are ignored, and a shorter listPoints
                    // throws here, which shows the in-use retry box.
                    for (int i = 0; i < PointNos.Length; i++)
                    {
                        // Point numbers use the same four-decimal format, so 7 is written as
                        // "7.0000".
                        TxtToWrite = PointNos[i].ToString("#0.0000") + "," +
                                     listPoints[i].Y.ToString("#0.0000") + "," +
                                     listPoints[i].X.ToString("#0.0000") + "," +
                                     listPoints[i].Z.ToString("#0.0000") + "," +
                                     listPoints[i].Desc;
                        WriteFile(FilePath, TxtToWrite);
                    }
                    iMsgBox(FilePath + " file created in Point, Northing, Easting, Elevation, Description (PNEZD) format.");
                }
                catch (Exception)
                {
                    if (ariMsgBox(FilePath + " File already in use. close and retry") == DialogResult.Retry)
                        tryfile = true;
                    else
                        tryfile = false;
                }
            }
            while (tryfile);
        }
        #endregion

        /// <summary>
        /// Appends one line to the file, creating it if needed, and closes it after every call. A
        /// failure opening the file propagates to the caller's retry loop.
        /// </summary>
        public static void WriteFile(string Path, string Text)
        {
            bool Check = true;
            double[] p = new double[3];
            // Opening is outside both try blocks, so a locked or missing-folder path throws to the
            // caller.
            System.IO.StreamWriter SW = File.AppendText(Path);
            try
            {
                {
                    try
                    {
                        // A failed write is swallowed here, so that line is lost without any
                        // message.
                        SW.WriteLine(Text);
                    }
                    catch { }
                }

            }
            finally { SW.Close(); }
        }
        #endregion
    }
}

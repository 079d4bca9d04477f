/*
 * Draws terrain and cross-section geometry into the active AutoCAD document's model space through
 * the shared objACAD COM object, and reads shared class state such as TextHeight, ScanRadius,
 * CrossectionIntervel and TriangleList. Terrain points are triangulated with a 2D Delaunay
 * triangulator and kept only where every triangle edge is within ScanRadius. Those triangles are
 * then either returned, drawn as 3D faces, cut by break lines to yield extra terrain points, or
 * sampled along a line to build a ground profile. GetGlineFromTerrain returns xyz triples and xy
 * pairs, the same layouts DrawCS reads when it draws a section, labels it and appends a CSV row.
 * The remaining methods center-line, join or add simple line symbols and recreate block
 * definitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoCAD;
using AEC.DelaunayTriangulator;
using System.ComponentModel;
using System.Windows.Forms;



namespace TerrainLib
{
    public static partial class BL
    {
        #region Cross section Area MOdule
        /// <summary>
        /// Draws one cross section: the 3D ground line from CSLine (x,y,z triples) and a 2D
        /// polyline from CSPolyPoints (x,y pairs, one pair per CSLine vertex) at elevation
        /// initialZ. The new polyline is returned through poly. Its Area, the Distance chainage and
        /// PrevDist are written as text and appended to the CSV file at Path. The Level, Northing
        /// and Easting of each vertex are then written in rotated columns.
        /// </summary>
        private static void DrawCS(string Path, double initialZ, double PrevDist, List<double> CSLine, ref AcadLWPolyline poly, List<double> CSPolyPoints, double Distance)
        {
            double[] pt = null;
            objACAD.ActiveDocument.ModelSpace.Add3DPoly(CSLine.ToArray());
            poly = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(CSPolyPoints.ToArray());
            // Area is read from this polyline both for the text and for the CSV row, so it must be
            // created before either.
            poly.Elevation = initialZ;
            // The summary texts start 1.5 text heights below the first vertex, and each following
            // line is 2 text heights lower.
            pt = new double[3] {  CSPolyPoints[0],CSPolyPoints[1] -TextHeight*1.5, initialZ};
            objACAD.ActiveDocument.ModelSpace.AddText("Chainage : " + Distance.ToString("#0.000"), pt, TextHeight);
            pt[1] -= TextHeight * 2;
            objACAD.ActiveDocument.ModelSpace.AddText("Area : " + poly.Area.ToString("#0.000"), pt, TextHeight);
            pt[1] -= TextHeight * 2;
            objACAD.ActiveDocument.ModelSpace.AddText("Bottom Length : " + PrevDist.ToString("#0.000"), pt, TextHeight);

            //Writing to CSV File
            WriteFile(Path, Distance.ToString("#0.000") + "," + poly.Area.ToString("#0.000") + "," + PrevDist.ToString("#0.000"));

            //Adding LEvel
            pt = new double[3] { CSPolyPoints[0]-TextHeight*6,CSPolyPoints[1] -TextHeight*15, initialZ};
            (objACAD.ActiveDocument.ModelSpace.AddText("Level", pt, TextHeight)).Rotate(pt, (Math.PI / 2));
            // The header column sits 6 text heights left of the first vertex, rotated a quarter
            // turn. Its three rows are 15, 25 and 35 text heights below the first vertex's Y, the
            // same offsets the value loop uses, so values line up with their headers.
            pt[1] -= TextHeight * 10;

            (objACAD.ActiveDocument.ModelSpace.AddText("Northing", pt, TextHeight)).Rotate(pt, (Math.PI / 2));
            pt[1] -= TextHeight * 10;

            (objACAD.ActiveDocument.ModelSpace.AddText("Easting", pt, TextHeight)).Rotate(pt, (Math.PI / 2));
            // Any exception while writing the vertex values is swallowed, so the CSV row and the
            // completion message are not lost when CSLine is shorter than the pairs require.
            try
            {
                // i walks CSPolyPoints two at a time, so vertex k = i/2 maps to CSLine index 3k.
                // For example, i = 2 gives (2*3)/2 = 3, so Z, Y and X are read from indices 5, 4
                // and 3. Every column uses the first vertex's Y, which keeps the table on one
                // baseline.
                for (int i = 0; i < CSPolyPoints.Count - 1; i += 2)
                {
                    pt = new double[] { CSPolyPoints[i],CSPolyPoints[1] -TextHeight*15, initialZ};
                    (objACAD.ActiveDocument.ModelSpace.AddText(CSLine[(i * 3) / 2 + 2].ToString("#0.000"), pt, TextHeight)).Rotate(pt, (Math.PI / 2));
                    pt[1] -= TextHeight * 10;
                    (objACAD.ActiveDocument.ModelSpace.AddText(CSLine[(i * 3) / 2 + 1].ToString("#0.000"), pt, TextHeight)).Rotate(pt, (Math.PI / 2));
                    pt[1] -= TextHeight * 10;
                    (objACAD.ActiveDocument.ModelSpace.AddText(CSLine[(i * 3) / 2 + 0].ToString("#0.000"), pt, TextHeight)).Rotate(pt, (Math.PI / 2));
                }
            }
            catch { }
            iMsgBox("Done!");
        }
        #endregion


        #region CenterLine Calc MOdule
        /// <summary>
        /// Builds a center line from the first two polylines in Lines by pairing their vertices by
        /// index, not by nearest position. Each pair's 2D midpoint, with Factor added to its Z,
        /// becomes one vertex of a new 3D polyline. Any polylines after the first two are ignored.
        /// </summary>
        public static void MakeCenterLine(List<Acad3DPolyline> Lines, double Factor)
        {
            double[] PT1 = null;
            double[] PT2 = null;
            double[] PT = null;
            List<double> CLine = new List<double>();
            if (Lines.Count >= 2)
            {
                Acad3DPolyline Line1 = Lines[0];
                Acad3DPolyline Line2 = Lines[1];
                PT1 = (double[])Line1.Coordinates;
                PT2 = (double[])Line2.Coordinates;
                // Only as many vertices as the shorter polyline has are paired, so indexing the
                // other array never runs past its end. Extra vertices on the longer line get no
                // midpoint.
                if (PT1.Length < PT2.Length) PT = PT1;
                else PT = PT2;
                // The bound PT.Length - 2 keeps i + 2 inside the array. With 9 coordinates, i
                // takes the values 0, 3 and 6.
                for (int i = 0; i < (PT.Length - 2); i += 3)
                {
                    double[] pnt1 = new double[3] { PT1[i], PT1[i + 1], PT1[i + 2] };
                    double[] pnt2 = new double[3] { PT2[i], PT2[i + 1], PT2[i + 2] };
                    double[] midPoint = MathFunctions.GetMidPoint2D(pnt1, pnt2);
                    // Factor raises the Z that GetMidPoint2D returns. For example, a returned Z of
                    // 10 with Factor 0.5 gives 10.5.
                    midPoint[2] += Factor;
                    CLine.AddRange(midPoint);
                }
                objACAD.ActiveDocument.ModelSpace.Add3DPoly(CLine.ToArray());
                iMsgBox("Done!");
            }
            else
            {
                // With fewer than two polylines nothing is drawn and only a warning is shown.
                wMsgBox("Two 3D POlines required!");
            }
        }

        #endregion

        #region Join 3D Polylines MOdule
        /// <summary>
        /// Merges 3D polylines that PELine.Join accepts into longer chains and draws each chain as
        /// a new 3D polyline. The input polylines are left in the drawing.
        /// </summary>
        public static void Join3DPolylines(List<Acad3DPolyline> Lines)
        {
            Acad3DPolyline line = null;
            PELine FirstLine = null;
            PELine NextLine = null;
            bool Joined = false;
            Double[] Coords = null;
            List<PELine> PoLines = new List<PELine>();
            foreach (Acad3DPolyline P in Lines)
            {
                Coords = (double[])P.Coordinates;
                // Each wrapper holds its first and last vertex as end points, and its Coords list
                // is replaced with the full flat coordinate array. Join therefore works on the
                // complete vertex list.
                PELine p1 = new PELine(new PEPoint(Coords[0], Coords[1], Coords[2]), new PEPoint(Coords[Coords.Length - 3], Coords[Coords.Length - 2], Coords[Coords.Length - 1]));
                p1.Coords.Clear();
                p1.Coords.AddRange(Coords);
                PoLines.Add(p1);
            }

            if (PoLines != null)
            {
                // Each surviving line tries to absorb every later one. Merged lines are set to
                // null, so the later null checks skip them, and i only advances once a full pass
                // over line i makes no join.
                for (int i = 0; i < PoLines.Count - 1; i++)
                {
                    Joined = false;
                    FirstLine = PoLines[i];
                    if (FirstLine != null)
                    {
                        for (int j = i + 1; j < PoLines.Count; j++)
                        {
                            NextLine = PoLines[j];
                            if (NextLine != null)
                            {
                                if (j != i)
                                {
                                    // A successful join merges NextLine into FirstLine, which is
                                    // the line kept at index i.
                                    if (FirstLine.Join(NextLine))
                                    {
                                        // Nulling the absorbed line stops it from being joined
                                        // again or drawn as a separate polyline.
                                        PoLines[j] = null;
                                        Joined = true;
                                    }
                                }
                            }
                        }
                    }
                    if (Joined)
                    {
                        // When any join on this line succeeded, the same line is scanned
                        // again so its new ends can take further lines.
                        i--;
                    }
                }

                for (int i = 0; i < PoLines.Count; i++)
                {
                    FirstLine = PoLines[i];
                    if (FirstLine != null)
                    {
                        double[] PointC = FirstLine.Coords.ToArray();

                        // Duplicate vertices in the merged coordinate list are removed by the
                        // helper before the chain is drawn.
                        PointC = MathFunctions.RemovingDuplicatePoints(PointC, true, 4);

                        line = objACAD.ActiveDocument.ModelSpace.Add3DPoly(PointC);
                    }
                }
                iMsgBox("Done!");
            }

        }

        #endregion

        #region MakeBlocksMOdule
        /// <summary>
        /// Adds a plain circle in model space at InsertionPoint with the given true color. No block
        /// definition is created.
        /// </summary>
        public static void MakeCircleBlock(double[] InsertionPoint, double Dia, AcadAcCmColor AcCmColor)
        {
            AcadEntity entity = null;

            // Dia is passed as AddCircle's second argument, which AutoCAD takes as the radius.
            entity = objACAD.ActiveDocument.ModelSpace.AddCircle(InsertionPoint, Dia);
            entity.TrueColor = AcCmColor;

        }
        /// <summary>
        /// Draws one line of the given Length, centered on InsertionPoint and turned by Rotation
        /// radians.
        /// </summary>
        public static void MakeCrossLineBlock(double[] InsertionPoint, double Length, double Rotation, AcadAcCmColor AcCmColor)
        {
            AutoCAD.AcadEntity entity = null;
            AcadModelSpace modelSpace = objACAD.ActiveDocument.ModelSpace; double[] startpt = null; double[] endpt = null;
            startpt = new double[3] { -Length / 2, 0, 0 };
            endpt = new double[3] { Length / 2, 0, 0 };
            entity = modelSpace.AddLine(startpt, endpt);
            // The line is built centered on the origin, rotated about the origin, and only then
            // moved. Moving first would swing it about the world origin instead of its own center.
            entity.Rotate(new double[] { 0, 0, 0 }, Rotation);
            entity.Move(new double[] { 0, 0, 0 }, InsertionPoint);
            entity.TrueColor = AcCmColor;
        }
        /// <summary>
        /// Draws an X: the two diagonals of a Length by Length square, centered on InsertionPoint
        /// and rotated by Rotation.
        /// </summary>
        public static void MakeCrossMarkBlock(double[] InsertionPoint, double Length, double Rotation, AcadAcCmColor AcCmColor)
        {
            AutoCAD.AcadEntity entity = null;
            AcadModelSpace modelSpace = objACAD.ActiveDocument.ModelSpace; double[] startpt = null; double[] endpt = null;
            // With Length 2 the first diagonal runs from (-1,-1) to (1,1), so each arm is Length
            // times √2 long.
            startpt = new double[3] { -Length / 2, -Length / 2, 0 };
            endpt = new double[3] { Length / 2, Length / 2, 0 };
            entity = modelSpace.AddLine(startpt, endpt);
            entity.Rotate(new double[] { 0, 0, 0 }, Rotation);
            entity.Move(new double[] { 0, 0, 0 }, InsertionPoint);
            entity.TrueColor = AcCmColor;


            modelSpace = objACAD.ActiveDocument.ModelSpace;
            startpt = new double[3] { -Length / 2, Length / 2, 0 };
            endpt = new double[3] { Length / 2, -Length / 2, 0 };
            entity = modelSpace.AddLine(startpt, endpt);
            entity.Rotate(new double[] { 0, 0, 0 }, Rotation);
            entity.Move(new double[] { 0, 0, 0 }, InsertionPoint);
            entity.TrueColor = AcCmColor;
        }
        /// <summary>
        /// Draws a culvert symbol as six lines built about the origin, each rotated by Rotation and
        /// then moved to InsertionPoint. Two parallel sides of length Length lie Width apart, and
        /// four wing lines splay out from their corners.
        /// </summary>
        public static void MakeCulvertBlock(double[] InsertionPoint, double Length, double Width, double Rotation, AcadAcCmColor AcCmColor)
        {
            AutoCAD.AcadEntity entity = null;
            AcadModelSpace modelSpace = objACAD.ActiveDocument.ModelSpace; double[] startpt = null; double[] endpt = null;
            // The first two lines are the sides at y = +Width/2 and y = -Width/2. For Length 4 and
            // Width 2 they run from x = -2 to 2 at y = 1 and y = -1.
            startpt = new double[3] { -Length / 2, Width / 2, 0 };
            endpt = new double[3] { Length / 2, Width / 2, 0 };
            entity = modelSpace.AddLine(startpt, endpt);
            entity.Rotate(new double[] { 0, 0, 0 }, Rotation);
            entity.Move(new double[] { 0, 0, 0 }, InsertionPoint);
            entity.TrueColor = AcCmColor;


            modelSpace = objACAD.ActiveDocument.ModelSpace;
            startpt = new double[3] { -Length / 2, -Width / 2, 0 };
            endpt = new double[3] { Length / 2, -Width / 2, 0 };
            entity = modelSpace.AddLine(startpt, endpt);
            entity.Rotate(new double[] { 0, 0, 0 }, Rotation);
            entity.Move(new double[] { 0, 0, 0 }, InsertionPoint);
            entity.TrueColor = AcCmColor;


            modelSpace = objACAD.ActiveDocument.ModelSpace;
            startpt = new double[3] { Length / 2, -Width / 2, 0 };
            // Each wing runs from a side corner out to x = ±(Length/2 + 0.2) and y = ±(Length/4 +
            // 1.2). Its reach depends on Length, not Width. For Length 4 the wing goes from (2,-1)
            // to (2.2,-2.2).
            endpt = new double[3] { Length / 2 + 0.2, -(Length / 4 + 1.2), 0 };
            entity = modelSpace.AddLine(startpt, endpt);
            entity.Rotate(new double[] { 0, 0, 0 }, Rotation);
            entity.Move(new double[] { 0, 0, 0 }, InsertionPoint);
            entity.TrueColor = AcCmColor;

            modelSpace = objACAD.ActiveDocument.ModelSpace;
            startpt = new double[3] { -Length / 2, -Width / 2, 0 };
            endpt = new double[3] { -(Length / 2 + 0.2), -(Length / 4 + 1.2), 0 };
            entity = modelSpace.AddLine(startpt, endpt);
            entity.Rotate(new double[] { 0, 0, 0 }, Rotation);
            entity.Move(new double[] { 0, 0, 0 }, InsertionPoint);
            entity.TrueColor = AcCmColor;

            modelSpace = objACAD.ActiveDocument.ModelSpace;
            startpt = new double[3] { -Length / 2, Width / 2, 0 };
            endpt = new double[3] { -(Length / 2 + 0.2), Length / 4 + 1.2, 0 };
            entity = modelSpace.AddLine(startpt, endpt);
            entity.Rotate(new double[] { 0, 0, 0 }, Rotation);
            entity.TrueColor = AcCmColor;
            entity.Move(new double[] { 0, 0, 0 }, InsertionPoint);


            modelSpace = objACAD.ActiveDocument.ModelSpace;
            startpt = new double[3] { Length / 2, Width / 2, 0 };
            endpt = new double[3] { Length / 2 + 0.2, Length / 4 + 1.2, 0 };
            entity = modelSpace.AddLine(startpt, endpt);
            entity.Rotate(new double[] { 0, 0, 0 }, Rotation);
            entity.TrueColor = AcCmColor;
            entity.Move(new double[] { 0, 0, 0 }, InsertionPoint);
        }

        #endregion

        #region Loading BlocksMOdule
        /// <summary>
        /// Recreates the block definition named BlkName. If one exists, its inserts and the
        /// definition are removed, and then a fresh empty block with base point InsertPt is added.
        /// Returns null if Blocks.Add throws. An empty BlkName never matches, so nothing is erased
        /// for it.
        /// </summary>
        public static AcadBlock CreateBlockIfNone(double[] InsertPt, string BlkName)
        {
            AcadBlock blk = null;
            AcadSelectionSet SelSet = null;
            foreach (AcadBlock Block in objACAD.ActiveDocument.Blocks)
            {
                if (Block.Name == BlkName && BlkName != "")
                {
                    // DXF group code 2 filters the selection to entities whose name field equals
                    // BlkName, which selects the block's inserts.
                    short[] selectMode = new short[1] { 2 };
                    object[] selectFilter = new object[1] { BlkName };
                    try
                    {
                        // Any selection set already named BlkName is deleted first, because
                        // SelectionSets.Add fails on a name that already exists. The catch covers
                        // the case where none exists.
                        objACAD.ActiveDocument.SelectionSets.Item(BlkName).Delete();
                    }
                    catch { }
                    SelSet = objACAD.ActiveDocument.SelectionSets.Add(BlkName);
                    SelSet.Select(AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, selectMode, selectFilter);
                    // The inserts are erased before the definition is deleted, because AutoCAD
                    // will not delete a block that is still referenced.
                    SelSet.Erase();
                    objACAD.ActiveDocument.Blocks.Item(BlkName).Delete();
                    break;
                }
            }
            try
            {
                // A failed Add leaves blk null, so callers must check the result.
                blk = objACAD.ActiveDocument.Blocks.Add(InsertPt, BlkName);
            }
            catch { }
            return blk;
        }
        #endregion

        #region WICHEVER THE USE - WHERE THE USE I DONT KNOW
        /// <summary>
        /// Returns in NewAddedTeraainPts the points where each break-line segment crosses a
        /// triangle edge of the Delaunay triangulation of TerrainPts. Each crossing point lies on
        /// the break line in 3D and carries PointDesc. Points already in TerrainPts or already
        /// collected are skipped. When InsertPointOnCAD is true, each crossing is also drawn as a
        /// point.
        /// </summary>
        public static void BreakLines_Mod(double[] BreakLineCoodrs, List<Point> TerrainPts, bool InsertPointOnCAD, string PointDesc, out List<Point> NewAddedTeraainPts)
        {
            int iCount = TerrainPts.Count;
            DelaunayTriangulation2d deluanvctor = new DelaunayTriangulation2d();
            TriangleList = new List<Triangle>();

            // Sorting reorders the caller's TerrainPts list in place before triangulation.
            TerrainPts.Sort(Point.XplusYComparison);

            // The triangles are stored in the shared TriangleList field, replacing any earlier
            // set.
            TriangleList = deluanvctor.Triangulate(TerrainPts, "202019042007");
            NewAddedTeraainPts = new List<Point>();
            double[] StartPt = new double[3];
            double[] EndPt = new double[3];
            double[] Coords = null;
            // Each vertex starts a segment to the next vertex. For 3 vertices (9 values), i takes
            // the values 0, 3 and 6.
            for (int i = 0; i < BreakLineCoodrs.Length - 2; i += 3)
            {
                StartPt[0] = BreakLineCoodrs[i + 0];
                StartPt[1] = BreakLineCoodrs[i + 1];
                StartPt[2] = BreakLineCoodrs[i + 2];
                try
                {
                    // At the last vertex, index i + 3 is past the array, and the catch ends that
                    // pass without a segment. An exception anywhere in the triangle loop likewise
                    // skips the rest of that segment.
                    EndPt[0] = BreakLineCoodrs[i + 3];
                    EndPt[1] = BreakLineCoodrs[i + 4];
                    EndPt[2] = BreakLineCoodrs[i + 5];
                    foreach (Triangle Triang1 in TriangleList)
                    {
                        double[] Point1 = new double[3] { Triang1.Vertex1.X, Triang1.Vertex1.Y, Triang1.Vertex1.Z };
                        double[] Point2 = new double[3] { Triang1.Vertex2.X, Triang1.Vertex2.Y, Triang1.Vertex2.Z };
                        double[] Point3 = new double[3] { Triang1.Vertex3.X, Triang1.Vertex3.Y, Triang1.Vertex3.Z };


                        // All three edges of each triangle are tested against the segment in 2D.
                        // An edge shared by two triangles yields the same crossing twice, so the
                        // duplicate check below keeps it once when the points compare equal.
                        Coords = MathFunctions.GetIntersectPointTwoLines2D(Point1, Point2, StartPt, EndPt, false);
                        if (Coords != null)
                        {
                            // The 2D crossing is turned into a 3D point using the segment's end
                            // points, so it takes the break line's height rather than the triangle
                            // edge's.
                            Coords = MathFunctions.GetInterSected3DPoint(StartPt, EndPt, Coords);

                            tmpDeluancyPoint = new Point(Coords[0], Coords[1], Coords[2], PointDesc);
                            if (!TerrainPts.Contains(tmpDeluancyPoint) && !NewAddedTeraainPts.Contains(tmpDeluancyPoint))
                                NewAddedTeraainPts.Add(new Point(Coords[0], Coords[1], Coords[2], PointDesc));
                            // The CAD point on layer "0" is added whether or not the crossing was
                            // a duplicate.
                            if (InsertPointOnCAD)
                                objACAD.ActiveDocument.ModelSpace.AddPoint(Coords).Layer = "0";

                        }
                        Coords = MathFunctions.GetIntersectPointTwoLines2D(Point2, Point3, StartPt, EndPt, false);
                        if (Coords != null)
                        {
                            Coords = MathFunctions.GetInterSected3DPoint(StartPt, EndPt, Coords);

                            tmpDeluancyPoint = new Point(Coords[0], Coords[1], Coords[2], PointDesc);
                            if (!TerrainPts.Contains(tmpDeluancyPoint) && !NewAddedTeraainPts.Contains(tmpDeluancyPoint))
                                NewAddedTeraainPts.Add(new Point(Coords[0], Coords[1], Coords[2], PointDesc));
                            if (InsertPointOnCAD)
                                objACAD.ActiveDocument.ModelSpace.AddPoint(Coords).Layer = "0";
                        }
                        Coords = MathFunctions.GetIntersectPointTwoLines2D(Point3, Point1, StartPt, EndPt, false);
                        if (Coords != null)
                        {
                            Coords = MathFunctions.GetInterSected3DPoint(StartPt, EndPt, Coords);

                            tmpDeluancyPoint = new Point(Coords[0], Coords[1], Coords[2], PointDesc);
                            if (!TerrainPts.Contains(tmpDeluancyPoint) && !NewAddedTeraainPts.Contains(tmpDeluancyPoint))
                                NewAddedTeraainPts.Add(new Point(Coords[0], Coords[1], Coords[2], PointDesc));
                            if (InsertPointOnCAD)
                                objACAD.ActiveDocument.ModelSpace.AddPoint(Coords).Layer = "0";
                        }
                    }

                }
                catch
                { }
            }
        }
        /// <summary>
        /// Triangulates TerrainPoints and returns only the triangles whose three 2D edge lengths
        /// are all at most ScanRadius. This drops long, thin triangles across gaps and around the
        /// hull. Nothing is drawn.
        /// </summary>
        public static void TerrainModal(List<Point> TerrainPoints, double ScanRadius, out List<Triangle> TriangleFaceList)
        {
            DelaunayTriangulation2d deluanvctor = new DelaunayTriangulation2d();
            // The full, unfiltered triangulation is also left in the shared TriangleList field.
            TriangleList = deluanvctor.Triangulate(TerrainPoints, "202019042007");

            double[] Vertex1 = new double[3];
            double[] Vertex2 = new double[3];
            double[] Vertex3 = new double[3];
            Random ColRandom = new Random(5);
            Random ColRandom1 = new Random(15);
            Random ColRandom2 = new Random(25);
            short[] selectMode = new short[2];
            object[] selectFilter = new object[2];
            TriangleFaceList = new List<Triangle>();
            foreach (Triangle Triang in TriangleList)
            {

                Vertex1[0] = Triang.Vertex1.X;
                Vertex1[1] = Triang.Vertex1.Y;
                Vertex1[2] = Triang.Vertex1.Z;
                Vertex2[0] = Triang.Vertex2.X;
                Vertex2[1] = Triang.Vertex2.Y;
                Vertex2[2] = Triang.Vertex2.Z;
                Vertex3[0] = Triang.Vertex3.X;
                Vertex3[1] = Triang.Vertex3.Y;
                Vertex3[2] = Triang.Vertex3.Z;

                // For example, with ScanRadius 50, a triangle with edges 30, 40 and 60 is dropped,
                // while one with edges 30, 40 and 50 is kept.
                if (MathFunctions.GetDistTwoPts2D(Vertex1, Vertex2) <= ScanRadius
                   && MathFunctions.GetDistTwoPts2D(Vertex2, Vertex3) <= ScanRadius
                   && MathFunctions.GetDistTwoPts2D(Vertex1, Vertex3) <= ScanRadius)
                {
                    TriangleFaceList.Add(Triang);
                }
            }
        }
        /// <summary>
        /// Draws a 3D face in model space for each triangle that passes the same ScanRadius edge
        /// test. The BackgroundWorker is polled for cancellation before every triangle.
        /// </summary>
        public static void TerrainModal(List<Triangle> TriangleFaceList, double ScanRadius, BackgroundWorker bw)
        {
            double[] Vertex1 = new double[3];
            double[] Vertex2 = new double[3];
            double[] Vertex3 = new double[3];
            Random ColRandom = new Random(5);
            Random ColRandom1 = new Random(15);
            Random ColRandom2 = new Random(25);
            short[] selectMode = new short[2];
            object[] selectFilter = new object[2];
            Acad3DFace face;
            foreach (Triangle Triang in TriangleFaceList)
            {
                // On cancellation a progress message is reported and the method returns, leaving
                // faces already drawn in place.
                if (bw.CancellationPending)
                {
                    bw.ReportProgress(00, "Cancelling process...");
                    return;
                }
                Vertex1[0] = Triang.Vertex1.X;
                Vertex1[1] = Triang.Vertex1.Y;
                Vertex1[2] = Triang.Vertex1.Z;
                Vertex2[0] = Triang.Vertex2.X;
                Vertex2[1] = Triang.Vertex2.Y;
                Vertex2[2] = Triang.Vertex2.Z;
                Vertex3[0] = Triang.Vertex3.X;
                Vertex3[1] = Triang.Vertex3.Y;
                Vertex3[2] = Triang.Vertex3.Z;
                face = null;
                // build 3d faces and add on 3d model space
                if (MathFunctions.GetDistTwoPts2D(Vertex1, Vertex2) <= ScanRadius
                   && MathFunctions.GetDistTwoPts2D(Vertex2, Vertex3) <= ScanRadius
                   && MathFunctions.GetDistTwoPts2D(Vertex1, Vertex3) <= ScanRadius)
                {
                    // Drawing stops as soon as GetAcadStatus reports false.
                    if (!GetAcadStatus()) return;
                    // A 3D face takes four corners, and repeating the third vertex makes it a
                    // triangle.
                    face = objACAD.ActiveDocument.ModelSpace.Add3DFace(Vertex1, Vertex2, Vertex3, Vertex3);
                }
            }


        }
        #endregion

        #region CAD RELATED UTIL
        /// <summary>
        /// Shows a Yes/No/Cancel warning box titled with App_Name and returns the button the user
        /// chose.
        /// </summary>
        public static DialogResult yncMsgBox(string sMessage)
        {
            return MessageBox.Show(sMessage, App_Name, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
        }

        #endregion

        /// <summary>
        /// Samples the ground along the line from Point1 to Point2 at steps of half
        /// CrossectionIntervel and takes each sample's level from Triangles. ActGline3DCrds
        /// receives the samples as x,y,z triples. Gline2DCrds receives x,y pairs for drawing:
        /// distance from Point1 plus LocX, and level plus LocY shifted by CSNo times
        /// CSDispIntervel.
        /// </summary>
        public static void GetGlineFromTerrain(ref List<Triangle> Triangles, ref double[] ActGline3DCrds, ref double[] Gline2DCrds, double[] Point1, double[] Point2, double LocX, double LocY, ref double CSNo, double CSDispIntervel, double Level, double MinLevel, double MaxLevel, double Slope)
        {
            List<double> points = new List<double>();
            List<double> actualpoints = new List<double>();
            double[] intersect = null;
            double[] PointC = null;
            double[] PointD = new double[3];
            // The helper returns degrees, which are converted to radians for Math.Cos and
            // Math.Sin.
            double Angle = MathFunctions.GetAngleinDegreesOfLine2D(Point1, Point2) * Math.PI / 180;
            double offset = MathFunctions.GetDistTwoPts2D(Point1, Point2);

            // Clamping writes the shared CrossectionIntervel field, so a short line also shortens
            // the step for later calls.
            if (CrossectionIntervel > offset && offset > 0) CrossectionIntervel = offset;
            // For a line shorter than 1, its length is replaced by the larger level difference
            // times Slope plus 1. For example, Level 100, MinLevel 95, MaxLevel 108 and Slope 2
            // give 8 × 2 + 1 = 17.
            if (offset < 1)
            {
                if (Math.Abs(MaxLevel - Level) > Math.Abs(MinLevel - Level))
                {
                    offset = (Math.Abs(MaxLevel - Level) * Slope) + 1;
                }
                else
                {
                    offset = (Math.Abs(MinLevel - Level) * Slope) + 1;
                }
            }
            PointD[0] = Point1[0];
            PointD[1] = Point1[1];
            PointD[2] = Point1[2];
            // d runs to offset + 1, and samples past offset are pinned to the end point. For
            // example, offset 10 with a step of 1.5 gives 0, 1.5, …, 9, and then d = 10.5 is
            // placed at 10. A positive CrossectionIntervel is required for d to advance.
            for (double d = 0; d <= offset + 1; d += (CrossectionIntervel / 2))
            {
                if (d > offset)
                {
                    PointD[0] = Point1[0] + (offset * Math.Cos(Angle));
                    PointD[1] = Point1[1] + (offset * Math.Sin(Angle));

                }
                else
                {
                    PointD[0] = Point1[0] + (d * Math.Cos(Angle));
                    PointD[1] = Point1[1] + (d * Math.Sin(Angle));

                }
                PointD[2] = 0;

                // Z is reset to 0 before the triangle lookup. Where no triangle supplies a level,
                // the first sample uses MinLevel and later samples reuse the previous sample's Z,
                // which is the last value added to actualpoints.
                if (!MathFunctions.GetPlaneInnerPoint(ref PointD, Triangles, ScanRadius))
                {
                    if (actualpoints.Count == 0) PointD[2] = MinLevel;
                    else PointD[2] = actualpoints[actualpoints.Count - 1];
                }
                actualpoints.Add(PointD[0]);
                actualpoints.Add(PointD[1]);
                actualpoints.Add(PointD[2]);
                // The profile's X is the horizontal distance from Point1, and its Y is the level.
                // CSNo × CSDispIntervel stacks successive sections apart vertically.
                points.Add(MathFunctions.GetDistTwoPts2D(Point1, PointD) + LocX);
                points.Add((PointD[2]) + LocY + (CSNo * CSDispIntervel));
            }
            // The 3D array holds three values per sample and the 2D array two, so vertex k sits at
            // 3k and 2k. This is the pairing DrawCS relies on.
            Gline2DCrds = points.ToArray();
            ActGline3DCrds = actualpoints.ToArray();
        }
    }
}

/*
 * Holds the terrain module's shared state and the workflows that use it: importing survey points
 * from comma-separated files, cutting foundation excavations into the triangulated ground, and a
 * grid fill-down helper. ImportPoints erases the drawing's point entities, parses each file into
 * per-layer groups and PointsList, triangulates PointsList into TriangleList and replaces
 * dsTerrainData with an empty dataset. FootingExcavation1 reads foundation outlines from
 * dsTerrainData.FoundationBoundary and drapes them on TriangleList to build bottom, slope and
 * daylight points. It labels the volume between two triangulated point sets, merges the new points
 * into PointsList and rebuilds TriangleList with the outlines as break lines. Both methods report
 * progress through the BackgroundWorker and draw into objACAD.ActiveDocument, so they need an open
 * AutoCAD document.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using AutoCAD;
using AEC.DelaunayTriangulator;
using System.Reflection;
using System.IO;

namespace TerrainLib
{
    public static partial class BL
    {
        #region "Globle Variables"
        /// <summary>
        /// Terrain points shared by the methods here. ImportPoints replaces the list with the
        /// imported points. FootingExcavation1 reassigns it through RemovePointsOnSelectedArea,
        /// then adds bottom, daylight and edge points before retriangulating.
        /// </summary>
        public static List<Point> PointsList = new List<Point>();
        public static List<Point> PointsListOrderRetained = new List<Point>();

        /// <summary>
        /// Current ground triangulation. The GetPlaneInnerPoint calls read it for elevations, and
        /// both methods replace it with a fresh Triangulate result, so a reference taken earlier no
        /// longer matches after they run.
        /// </summary>
        public static List<Triangle> TriangleList = new List<Triangle>();
        public static List<Triangle> ListOLDTriangles = new List<Triangle>();
        public static List<Triangle> ListNewTriangles = new List<Triangle>();

        public static double TextHeight = 0.3;
        public static double CrossectionIntervel = 3;
        public static double BermConstant = 6;
        /// <summary>
        /// Search radius passed to every GetPlaneInnerPoint call, to the volume computation and to
        /// TerrainModal.
        /// </summary>
        public static double ScanRadius = 100;
        public static int DecimalPrecision = 1;

        public static String App_Name = "AEC ERP";

        public static Hashtable htBoundaries = new Hashtable();

        /// <summary>
        /// FootingExcavation1 reads its foundation rows from this dataset. ImportPoints replaces it
        /// with an empty TerrainData at its end, so foundation rows must be loaded after points are
        /// imported.
        /// </summary>
        public static TerrainData dsTerrainData = new TerrainData();

        /// <summary>
        /// Built from Application.StartupPath, so the file sits in the running executable's folder;
        /// the other two paths below are built the same way.
        /// </summary>
        public static string LevelPad_File_Path = Application.StartupPath + @"\LevelPad_Coordinates.csv";

        public static double ExcavationDepth = 1;
        public static double Found_Cut_Slope = 0.5;
        public static string Found_File_Path = Application.StartupPath + @"\Found_Coordinates.csv";

        public enum CarriagewaySide
        {
            left,
            right,
            both
        }

        private struct CrossSectionObjects
        {
            internal double[] GLine3DCoords;
            internal double LowestZLevel;
            internal double HighestZLevel;
            internal string ProfileGraphLabel;
            internal double RoadChainageNo;
        }

        public static double SectionInterval = 1;
        public static double RowSpan = 10;
        public static double ColSapn = 10;
        public static double TextLeftOffset = 10;
        public static double TextBottomOffset = 10;

        public static string Profile_File_Path = Application.StartupPath + @"\Profile_Coordinates.csv";
        public static string Path_Name_Local = "", FName = "";
        public static int ComID = 0, GComID = 0, FileID = 0;
        #endregion

        #region "Basic Methods"

        /// <summary>
        /// Handles every FoundationBoundary row in turn. It fetches the outline polyline by its
        /// handle, makes it counter-clockwise, strips repeated and closing vertices and lowers the
        /// corners to MinLevel minus Level. At each corner a cut slope with ratio Cut runs outward
        /// along the corner bisector until it meets the ground. After the loop PointsList is
        /// retriangulated, with the bottom, daylight and slope lines used as break lines. With no
        /// rows nothing runs and no progress is reported.
        /// </summary>
        public static void FootingExcavation1(BackgroundWorker bw)
        {
            #region "Extract data from db"

            // These are only defaults; each foundation row overwrites m with its Cut and h with
            // its Level.
            double m = 0.5,
         h = 1;

            AcadLWPolyline[] ap = null;

            object varDyn = null;
            Object[] ad = null;
            object ObjNull = null;

            double[] coor = null;

            AcadLWPolyline lWPolyline = null;

            double[] Coords3D = new double[3], PointFar = new double[3], PointClose = new double[3];

            int j = 0;
            // Overwritten for each row with MinLevel; h is subtracted from it to set the
            // excavation bottom.
            var SecondPointExpected = double.MaxValue;

            AcadLWPolyline PolyLine = null;
            var pcolorRead = new short[1];
            var strdxfcodeRead = new Object[1];

            // One triangulator instance serves the per-foundation triangulations and the final
            // retriangulation.
            var fndTriangulationZMax = new DelaunayTriangulation2d();
            AcadSelectionSet sset = null;

            var Points1 = default(double[]);

            double[] SubFoundaionCoords = null;

            double OldVol = 0, NewVol = 0;

            System.Collections.Generic.List<Point> LPoints = null;
            System.Collections.Generic.List<Point> HPoints = null;

            System.Collections.Generic.List<Triangle> LowPointTriangles = new System.Collections.Generic.List<Triangle>();
            System.Collections.Generic.List<Triangle> HighPointTriangles = new System.Collections.Generic.List<Triangle>();

            // BermPts1 collects two-vertex slope lines for all foundations in one flat list.
            // BermPts2 and BermPts3 hold one daylight and one bottom outline per foundation.
            // BermCounts records how many BermPts1 entries each foundation added, so the later
            // loop can split the flat list back up.
            System.Collections.Generic.List<double[]> BermPts1 = new System.Collections.Generic.List<double[]>();
            System.Collections.Generic.List<double[]> BermPts2 = new System.Collections.Generic.List<double[]>();
            System.Collections.Generic.List<double[]> BermPts3 = new System.Collections.Generic.List<double[]>();
            System.Collections.Generic.List<int> BermCounts = new System.Collections.Generic.List<int>();

            double[] PointArray = new double[6];
            #endregion

            if (dsTerrainData.FoundationBoundary.Rows.Count != 0)
            {
                AcadSelectionSet SS = null;

                int cnt = 0;
                // Rows spread over 60 progress points. Example: 30 foundations give 2 per
                // foundation, so the reported value climbs from 10 toward 70.
                double progrsnperid = 60.0 / dsTerrainData.FoundationBoundary.Rows.Count;
                int pgrsCounter = 10;

                AcadLWPolyline item = null;

                foreach (TerrainData.FoundationBoundaryRow item_Loopvariable in dsTerrainData.FoundationBoundary.Rows)
                {
                    var tempVar = item_Loopvariable;
                    // The row's H value is a drawing handle; HandleToObject resolves it in the
                    // active document, and the cast requires a lightweight polyline.
                    item = (AcadLWPolyline)objACAD.ActiveDocument.HandleToObject(tempVar.H);

                    OldVol = 0;
                    NewVol = 0;
                    m = tempVar.Cut;
                    h = tempVar.Level;

                    // Fresh lists for each row, so the triangulations and the volume use only this
                    // foundation's points.
                    HPoints = new System.Collections.Generic.List<Point>();
                    LPoints = new System.Collections.Generic.List<Point>();

                    HighPointTriangles = new System.Collections.Generic.List<Triangle>();
                    LowPointTriangles = new System.Collections.Generic.List<Triangle>();

                    SecondPointExpected = tempVar.MinLevel;
                    PolyLine = item;
                    // The bisector directions computed below depend on vertex order, so fixing the
                    // order to counter-clockwise keeps them consistent across foundations.
                    PolyLineToCounterClockWise(ref PolyLine);

                    coor = (double[])PolyLine.Coordinates;
                    // Repeated vertices would hand zero-length edges to the slope calculations
                    // below.
                    coor = MathFunctions.RemovingDuplicatePoints(coor, false, 4);

                    // Checking if starting and ending point reference are same point, then deleting closing point.

                    if ((Math.Round(coor[0], 4) == Math.Round(coor[coor.Length - 2], 4)) && (Math.Round(coor[1], 4) == Math.Round(coor[coor.Length - 1], 4)))
                    {
                        // Dropping the closing pair keeps one entry per corner, and the
                        // wrap-around to coor[0] below closes the outline instead. Example: a
                        // square given as 5 vertices (10 values) becomes 4 vertices (8 values).
                        var lst = new System.Collections.Generic.List<double>();
                        lst.AddRange(coor);
                        lst.RemoveRange(coor.Length - 2, 2);
                        coor = lst.ToArray();
                    }

                    // coor holds x,y pairs, so three slots per pair give room for x, y and z of
                    // each corner: 8 values become 12.
                    Points1 = new double[coor.Length * 3 / 2];
                    SubFoundaionCoords = new double[coor.Length * 3 / 2];

                    j = 0;

                    #region "Retaining surface coordinates"

                    for (int i = 0; i <= coor.Length - 2; i += 2)
                    {
                        // Coords3D is passed by ref starting at z 0, and whatever
                        // GetPlaneInnerPoint leaves in it is copied out as the corner's ground
                        // point before the array is reused.
                        Coords3D[0] = coor[i];
                        Coords3D[1] = coor[i + 1];
                        Coords3D[2] = 0;

                        MathFunctions.GetPlaneInnerPoint(ref Coords3D, TriangleList, ScanRadius);

                        // Seting existing ground elevation points
                        SubFoundaionCoords[j++] = Coords3D[0];
                        SubFoundaionCoords[j++] = Coords3D[1];
                        SubFoundaionCoords[j++] = Coords3D[2];
                    }

                    #endregion

                    #region "Start Point3D For Berms 1,2,3"

                    // n is the last x index to visit; with the closing pair already removed, the
                    // loop below covers every corner.
                    var n = coor.Length - 1;

                    double[] Point1 = new double[2], Point2 = new double[2], Point3 = new double[2], Point4 = new double[2];

                    double slop3 = 0, slop4 = 0, slop34 = 0;

                    // Defing the first point of polyline
                    if (Math.Round(coor[0], 4) == Math.Round(coor[coor.Length - 2], 4) && Math.Round(coor[1], 4) == Math.Round(coor[coor.Length - 1], 4))
                    {
                        n = coor.Length - 3;

                        PointFar[0] = coor[coor.Length - 4];
                        PointFar[1] = coor[coor.Length - 3];
                    }
                    else
                    {
                        // For corner 0 the previous vertex is the last one, so the first incoming
                        // edge wraps around the outline.
                        PointFar[0] = coor[coor.Length - 2];
                        PointFar[1] = coor[coor.Length - 1];
                    }

                    j = 0;

                    var bermStart = BermPts1.Count;

                    // Ordered list of berm points
                    double[] StartPt1 = null;
                    double[] StartPt2 = null;
                    double[] StartPt3 = null;
                    double[] StartPt4 = null;

                    // Walks the corners in order; j points just past the current corner's x,y,z
                    // triple in SubFoundaionCoords and Points1.
                    for (int i = 0; i <= n - 1; i += 2)
                    {
                        j += 3;
                        // The ground elevation from the first pass is replaced by the excavation
                        // bottom, MinLevel minus Level. Example: MinLevel 100 and Level 1.5 give a
                        // bottom at 98.5.
                        SubFoundaionCoords[j - 1] = SecondPointExpected - h;

                        if (i != 0)
                        {
                            PointFar[0] = coor[i - 2];
                            PointFar[1] = coor[i - 1];
                        }

                        PointClose[0] = coor[i];
                        PointClose[1] = coor[i + 1];

                        Point1[0] = coor[i];
                        Point1[1] = coor[i + 1];

                        try
                        {
                            // For the last corner coor[i + 2] is past the end, and the catch wraps
                            // the outgoing edge back to the first vertex.
                            Point2[0] = coor[i + 2];
                            Point2[1] = coor[i + 3];
                        }
                        catch (Exception ex)
                        {
                            Point2[0] = coor[0];
                            Point2[1] = coor[1];
                        }

                        // These are the angles of the incoming edge (previous to current) and the
                        // outgoing edge (current to next). They are treated as degrees and
                        // converted to radians for the bisector.
                        slop3 = MathFunctions.GetSlopeOfLine2D(PointFar, PointClose);
                        slop4 = MathFunctions.GetSlopeOfLine2D(Point1, Point2);

                        var perpendicularSlope = MathFunctions.GetBisectionAngleofTwoLines(slop3 * Math.PI / 180, slop4 * Math.PI / 180);

                        // Adding 360 keeps the turn from the incoming to the outgoing edge
                        // non-negative. Example: incoming 350 and outgoing 10 give a turn of 20
                        // degrees, which is halved to 10 and kept in radians.
                        if (slop4 < slop3)
                            slop4 = slop4 + 360;

                        slop34 = (slop4 - slop3) * Math.PI / 180;
                        slop34 = slop34 / 2;

                        AcadRay ray = null;
                        double[] CurPt1 = new double[3], CurPt2 = new double[3], Point_A = new double[3], Point_B = new double[3];
                        double[] IntersectPt = null;

                        // Point_A is the corner at bottom level and Point_B a point 4·m·h further
                        // along the bisector. Both are then draped on the terrain, giving two
                        // ground samples along the bisector. Example: m 0.5 and h 1 put Point_B 2
                        // units out.
                        Point_A[0] = SubFoundaionCoords[j - 3];
                        Point_A[1] = SubFoundaionCoords[j - 2];
                        Point_A[2] = SubFoundaionCoords[j - 1];

                        Point_B[0] = SubFoundaionCoords[j - 3] + 4 * m * h * Math.Cos(perpendicularSlope);
                        Point_B[1] = SubFoundaionCoords[j - 2] + 4 * m * h * Math.Sin(perpendicularSlope);
                        Point_B[2] = SubFoundaionCoords[j - 1];

                        MathFunctions.GetPlaneInnerPoint(ref Point_A, TriangleList, ScanRadius);
                        MathFunctions.GetPlaneInnerPoint(ref Point_B, TriangleList, ScanRadius);

                        // Getting angle of rotation

                        var SlopeOfMN = m / Math.Cos(slop34);
                        var x = 1.0;

                        // The four points form a section along the bisector, with x as horizontal
                        // distance from the corner and y as elevation. pt11 to pt12 is the ground
                        // line through the two samples; pt21 to pt22 is the cut slope, rising 1
                        // for every SlopeOfMN from the bottom level.
                        var pt11 = new double[] { 0, Point_A[2], 0 };
                        var pt12 = new double[] { MathFunctions.GetDistTwoPts2D(Point_A, Point_B), Point_B[2], 0 };
                        var pt21 = new double[] { 0, SubFoundaionCoords[j - 1], 0 };
                        var pt22 = new double[] { pt21[0] + SlopeOfMN * 1000, pt21[1] + x * 1000, 0 };

                        // The false argument is passed through unchanged. A null result means no
                        // intersection was found, and then this corner adds no slope line and its
                        // daylight point is the ground point at the corner.
                        var data = MathFunctions.GetIntersectPointTwoLines2D(pt11, pt12, pt21, pt22, false);

                        if (data != null)
                        {
                            var Change = data[0] - pt21[0];
                            CurPt1[0] = SubFoundaionCoords[j - 3];
                            CurPt1[1] = SubFoundaionCoords[j - 2];
                            CurPt1[2] = SubFoundaionCoords[j - 1];

                            // The daylight point lies Change along the bisector from the corner
                            // and then takes its elevation from the terrain.
                            CurPt2[0] = CurPt1[0] + Change * Math.Cos(perpendicularSlope);
                            CurPt2[1] = CurPt1[1] + Change * Math.Sin(perpendicularSlope);
                            CurPt2[2] = SubFoundaionCoords[j - 1];

                            MathFunctions.GetPlaneInnerPoint(ref CurPt2, TriangleList, ScanRadius);

                            // Each entry is a two-vertex 3D line from the bottom corner to the
                            // daylight point; the loop after all foundations draws it and uses it
                            // as a break line.
                            BermPts1.Add(new double[] { CurPt1[0], CurPt1[1], CurPt1[2], CurPt2[0], CurPt2[1], CurPt2[2] });
                            Points1[j - 3] = CurPt2[0];
                            Points1[j - 2] = CurPt2[1];
                            Points1[j - 1] = CurPt2[2];

                            // HPoints gets both the bottom corner and the daylight point, LPoints
                            // only the daylight point, so the two surfaces built below share the
                            // daylight points and differ at the bottom corners.
                            HPoints.Add(new Point(SubFoundaionCoords[j - 3], SubFoundaionCoords[j - 2], SubFoundaionCoords[j - 1], tempVar.Boundary));
                            HPoints.Add(new Point(CurPt2[0], CurPt2[1], CurPt2[2], tempVar.Boundary));
                            LPoints.Add(new Point(CurPt2[0], CurPt2[1], CurPt2[2], tempVar.Boundary));

                            // Ordered Berm coordinates preperation

                            switch (j)
                            {
                                case 3:
                                    StartPt1 = new double[3] { CurPt2[0], CurPt2[1], CurPt2[2] };
                                    break;
                                case 6:
                                    StartPt2 = new double[3] { CurPt2[0], CurPt2[1], CurPt2[2] };
                                    break;
                                case 9:
                                    StartPt3 = new double[3] { CurPt2[0], CurPt2[1], CurPt2[2] };
                                    break;
                                case 12:
                                    StartPt4 = new double[3] { CurPt2[0], CurPt2[1], CurPt2[2] };
                                    break;
                            }
                        }
                        else
                        {
                            // Without an intersection the daylight slot takes the draped corner,
                            // so Points1 still holds one triple per corner.
                            Points1[j - 3] = Point_A[0];
                            Points1[j - 2] = Point_A[1];
                            Points1[j - 1] = Point_A[2];
                        }
                    }
                    #endregion

                    #region "Keep Points"
                    // PointsList is reassigned from RemovePointsOnSelectedArea, with the daylight
                    // outline Points1 as the area.
                    PointsList = RemovePointsOnSelectedArea(PointsList, Points1, true, true);

                    // Displaying in AutoCAd 3D Polyline Existing Ground Level of Polyline Edges
                    objACAD.ActiveDocument.ModelSpace.Add3DPoly(Points1);
                    objACAD.ActiveDocument.ModelSpace.Add3DPoly(SubFoundaionCoords);
                    #endregion

                    GC.Collect();

                    var CG = new double[3];
                    var earthPt1 = new double[3];
                    var earthPt2 = new double[3];

                    // Both arrays are allocated anew for each row, so each stored entry stays this
                    // foundation's outline.
                    BermPts2.Add(Points1);
                    BermPts3.Add(SubFoundaionCoords);
                    BermCounts.Add(BermPts1.Count - bermStart);

                    // The string argument is passed unchanged to every Triangulate call in this
                    // file.
                    LowPointTriangles = fndTriangulationZMax.Triangulate(LPoints, "202019042007");
                    HighPointTriangles = fndTriangulationZMax.Triangulate(HPoints, "202019042007");

                    // OldVol and NewVol come back as out values; only OldVol is written to the row
                    // and shown in the label.
                    MathFunctions.GetVolumebetweenTwoTerrains(ref LowPointTriangles, ref HighPointTriangles,
                            ScanRadius, out OldVol, out NewVol);

                    // The label sits at the midpoint of the first bottom edge, at the first
                    // daylight point's elevation, which needs at least two corners in the outline.
                    CG[0] = (SubFoundaionCoords[0] + SubFoundaionCoords[3]) / 2;
                    CG[1] = (SubFoundaionCoords[1] + SubFoundaionCoords[4]) / 2;
                    CG[2] = Points1[2];

                    tempVar.Vol = OldVol;

                    // The format adds thousands separators and three decimals, so 1234.5 shows as
                    // 1,234.500.
                    objACAD.ActiveDocument.ModelSpace.AddText("Vol: " + OldVol.ToString("#,#0.000"), CG, TextHeight);

                    double[] point = null, Pt1 = new double[3], Pt2 = new double[3];

                    // Getting points for displyed 3d polylines kept at different distance for each 25%/50%/75%

                    for (int p = 0; p <= SubFoundaionCoords.Length - 1 - 2; p += 3)
                    {
                        if (p == 0)
                        {
                            Pt1[0] = SubFoundaionCoords[SubFoundaionCoords.Length - 3];
                            Pt1[1] = SubFoundaionCoords[SubFoundaionCoords.Length - 2];
                            Pt1[2] = SubFoundaionCoords[SubFoundaionCoords.Length - 1];
                        }
                        else
                        {
                            Pt1[0] = SubFoundaionCoords[p - 3];
                            Pt1[1] = SubFoundaionCoords[p - 2];
                            Pt1[2] = SubFoundaionCoords[p - 1];
                        }

                        Pt2[0] = SubFoundaionCoords[p];
                        Pt2[1] = SubFoundaionCoords[p + 1];
                        Pt2[2] = SubFoundaionCoords[p + 2];

                        // Each bottom corner, each daylight corner and the points at ratios 0.25,
                        // 0.5 and 0.75 between consecutive corners are added to PointsList unless
                        // Contains already finds them, so the retriangulation follows the outline
                        // edges.
                        var newPoint = new Point(SubFoundaionCoords[p], SubFoundaionCoords[p + 1], SubFoundaionCoords[p + 2], tempVar.Boundary);

                        if (!PointsList.Contains(newPoint))
                            PointsList.Add(newPoint);

                        newPoint = new Point(Points1[p], Points1[p + 1], Points1[p + 2], tempVar.Boundary);
                        if (!PointsList.Contains(newPoint))
                            PointsList.Add(newPoint);

                        point = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Pt1, Pt2, 0.25);

                        newPoint = new Point(point[0], point[1], point[2], tempVar.Boundary);
                        if (!PointsList.Contains(newPoint))
                            PointsList.Add(newPoint);

                        point = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Pt1, Pt2, 0.5);

                        newPoint = new Point(point[0], point[1], point[2], tempVar.Boundary);
                        if (!PointsList.Contains(newPoint))
                            PointsList.Add(newPoint);

                        point = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Pt1, Pt2, 0.75);

                        newPoint = new Point(point[0], point[1], point[2], tempVar.Boundary);
                        if (!PointsList.Contains(newPoint))
                            PointsList.Add(newPoint);

                        // The same three ratios are taken along the daylight outline, wrapping
                        // from its last corner when p is 0.
                        if (p == 0)
                        {
                            Pt1[0] = Points1[Points1.Length - 3];
                            Pt1[1] = Points1[Points1.Length - 2];
                            Pt1[2] = Points1[Points1.Length - 1];
                        }
                        else
                        {
                            Pt1[0] = Points1[p - 3];
                            Pt1[1] = Points1[p - 2];
                            Pt1[2] = Points1[p - 1];
                        }

                        Pt2[0] = Points1[p];
                        Pt2[1] = Points1[p + 1];
                        Pt2[2] = Points1[p + 2];

                        point = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Pt1, Pt2, 0.25);

                        newPoint = new Point(point[0], point[1], point[2], tempVar.Boundary);
                        if (!PointsList.Contains(newPoint)) PointsList.Add(newPoint);

                        point = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Pt1, Pt2, 0.5);

                        newPoint = new Point(point[0], point[1], point[2], tempVar.Boundary);
                        if (!PointsList.Contains(newPoint)) PointsList.Add(newPoint);

                        point = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Pt1, Pt2, 0.75);

                        newPoint = new Point(point[0], point[1], point[2], tempVar.Boundary);
                        if (!PointsList.Contains(newPoint))
                            PointsList.Add(newPoint);
                    }

                    cnt += 1;
                    // Example: with 3 rows progrsnperid is 20, so the reports read 30, 50 and 70.
                    pgrsCounter = 10 + (int)(cnt * progrsnperid);
                    bw.ReportProgress(pgrsCounter, (cnt.ToString() + " Foundation out of " + dsTerrainData.FoundationBoundary.Rows.Count.ToString() + " generated"));
                }

                #region "Complete Rework with Sorted Points along perimeter:"

                // Retriangulation of Main terrain
                fndTriangulationZMax = new DelaunayTriangulation2d();
                TriangleList = new List<Triangle>();
                TriangleList = fndTriangulationZMax.Triangulate(PointsList, "202019042007");

                // Rebuilding jointed slope points along perimeter.
                double[] arrTemp = null;
                int idx = 0;

                // For each foundation, the closed bottom outline, the closed daylight outline and
                // its slope lines are drawn in the colour from GetAcadAcCmColor(0, 255, 0). Each
                // is also passed to BreakLines, which takes TriangleList and PointsList by ref and
                // can change both.
                for (var BermPtsCount = 0; BermPtsCount <= BermPts3.Count - 1; BermPtsCount++)
                {
                    var arr = BermPts3[BermPtsCount];
                    // Copying the first vertex onto the end closes the outline: 12 values become
                    // 15.
                    arrTemp = new double[arr.Length + 3];
                    arr.CopyTo(arrTemp, 0);
                    arrTemp.SetValue(arr[0], arrTemp.Length - 3);
                    arrTemp.SetValue(arr[1], arrTemp.Length - 2);
                    arrTemp.SetValue(arr[2], arrTemp.Length - 1);


                    objACAD.ActiveDocument.ModelSpace.Add3DPoly(arrTemp).TrueColor = GetAcadAcCmColor(0, 255, 0);

                    BreakLines(arrTemp, ref TriangleList, true, ref PointsList);

                    arr = BermPts2[BermPtsCount];

                    arrTemp = new double[arr.Length + 3];
                    arr.CopyTo(arrTemp, 0);
                    arrTemp.SetValue(arr[0], arrTemp.Length - 3);
                    arrTemp.SetValue(arr[1], arrTemp.Length - 2);
                    arrTemp.SetValue(arr[2], arrTemp.Length - 1);

                    objACAD.ActiveDocument.ModelSpace.Add3DPoly(arrTemp).TrueColor = GetAcadAcCmColor(0, 255, 0);

                    BreakLines(arrTemp, ref TriangleList, true, ref PointsList);

                    // idx advances over BermPts1 by the number of slope segments this foundation
                    // added, as recorded in BermCounts.
                    var bermEnd = idx + BermCounts[BermPtsCount];
                    while (idx < bermEnd)
                    {
                        arr = BermPts1[idx++];

                        objACAD.ActiveDocument.ModelSpace.Add3DPoly(arr).TrueColor = GetAcadAcCmColor(0, 255, 0);

                        BreakLines(arr, ref TriangleList, true, ref PointsList);
                    }

                    arr = BermPts2[BermPtsCount];

                    arrTemp = new double[arr.Length + 3];
                    arr.CopyTo(arrTemp, 0);
                    arrTemp.SetValue(arr[0], arrTemp.Length - 3);
                    arrTemp.SetValue(arr[1], arrTemp.Length - 2);
                    arrTemp.SetValue(arr[2], arrTemp.Length - 1);

                    objACAD.ActiveDocument.ModelSpace.Add3DPoly(arrTemp).TrueColor = GetAcadAcCmColor(0, 255, 0);

                    BreakLines(arrTemp, ref TriangleList, true, ref PointsList);
                }

                bw.ReportProgress(80, (("Total " + TriangleList.Count.ToString()) + " Triangles generated"));
                bw.ReportProgress(90, (("Total " + TriangleList.Count.ToString()) + " Triangles generated"));

                // After the break lines have updated PointsList, the terrain is triangulated once
                // more from it.
                TriangleList = new List<Triangle>();
                TriangleList = fndTriangulationZMax.Triangulate(PointsList, "202019042007");

                bw.ReportProgress(95, (("Total " + TriangleList.Count.ToString()) + " Triangles generated"));

                TerrainModal(PointsList, ScanRadius, false, FoundationsSurface, "Foundation", 1);

                bw.ReportProgress(100, ("Done!"));

                #endregion
            }
        }

        /// <summary>
        /// Ctrl+D arrives in KeyPress as character code 4, so only that key fills down the
        /// selection; other keys are ignored.
        /// </summary>
        public static void DataGridView_FillDown(DataGridView DataGridViewObject, KeyPressEventArgs e)
        {
            if (e.KeyChar == 4)
                DataGridView_FillDown(DataGridViewObject);
        }

        /// <summary>
        /// Copies the value of the topmost selected cell into every writable selected cell.
        /// Example: cells in rows 5, 3 and 7 of one column all take the row 3 value. If the
        /// selection spans more than one column nothing changes; with no selection both loops are
        /// empty.
        /// </summary>
        private static void DataGridView_FillDown(DataGridView DataGridViewObject)
        {
            var cells = DataGridViewObject.SelectedCells;
            try
            {
                var row = int.MaxValue;
                object value = null;
                foreach (DataGridViewCell cell in cells)
                {
                    // The strict comparison keeps the first cell found on the lowest row.
                    if (row > cell.RowIndex)
                    {
                        row = cell.RowIndex;
                        value = cell.Value;
                    }
                    // Any cell outside the first cell's column aborts before a value is written,
                    // so the grid is never partly filled.
                    if (cell.ColumnIndex != cells[0].ColumnIndex)
                        return;
                }

                foreach (DataGridViewCell cell in cells)
                {
                    // Read-only cells are skipped instead of raising an error.
                    if (!cell.ReadOnly)
                        cell.Value = value;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region "Improting Data"

        /// <summary>
        /// Replaces the drawing's point entities and the shared point state with the contents of
        /// FileNames. Each line is split on commas and its columns are picked by PointFormat.
        /// Points go to the layer and group named by the description column, or to "Points" without
        /// one. alPointGroups is replaced with a new list of group names in order of first
        /// appearance.
        /// </summary>
        public static void ImportPoints(ref System.Collections.ArrayList alPointGroups, string PointFormat, string[] FileNames, BackgroundWorker bw)
        {

            // First deleting existing points
            var pcolorPoint = new short[1];
            var strdxfcodePoint = new Object[1];
            pcolorPoint[0] = 0;
            strdxfcodePoint[0] = "Point";
            AcadSelectionSet SSPoint = null;

            try
            {
                // Deleting a leftover set with this name lets the Add below succeed; the empty
                // catch covers the case where none exists.
                objACAD.ActiveDocument.SelectionSets.Item("remobjects").Delete();
            }
            catch (Exception ex)
            {
            }

            SSPoint = objACAD.ActiveDocument.SelectionSets.Add("remobjects");
            // DXF group code 0 with "Point" limits the whole-drawing selection to point entities,
            // which Erase then removes.
            SSPoint.Select(AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, pcolorPoint, strdxfcodePoint);
            SSPoint.Erase();

            alPointGroups = new System.Collections.ArrayList();

            var northIdx = 0;
            var eastIdx = 1;
            var levelIdx = 2;
            // Index 5 means there is no description column, so all points go to the "Points" layer
            // unless the format sets descIdx below 5. A levelIdx of 5 likewise means there is no
            // level column, and the points take level 0.
            var etc = 3;
            var descIdx = 5;

            // A format not listed keeps the NEZ defaults with no description column. Formats
            // starting with P have a point number first, so the coordinates start one column
            // later. Example: "PENZD" reads east from column 1, north from 2, level from 3 and
            // layer from 4.
            switch (PointFormat)
            {
                case "NEZ":
                    northIdx = 0;
                    eastIdx = 1;
                    levelIdx = 2;
                    break;
                case "ENZ":
                    northIdx = 1;
                    eastIdx = 0;
                    levelIdx = 2;
                    break;
                case "PNEZ":
                    etc = 0;
                    northIdx = 1;
                    eastIdx = 2;
                    levelIdx = 3;
                    break;
                case "PENZ":
                    etc = 0;
                    northIdx = 2;
                    eastIdx = 1;
                    levelIdx = 3;
                    break;
                case "PNEZD":
                    etc = 0;
                    northIdx = 1;
                    eastIdx = 2;
                    levelIdx = 3;
                    descIdx = 4;
                    break;
                case "NEZD":
                    northIdx = 0;
                    eastIdx = 1;
                    levelIdx = 2;
                    descIdx = 3;
                    break;
                case "ENZD":
                    northIdx = 1;
                    eastIdx = 0;
                    levelIdx = 2;
                    descIdx = 3;
                    break;
                case "NE":
                    northIdx = 0;
                    eastIdx = 1;
                    levelIdx = 5;
                    break;
                case "EN":
                    northIdx = 1;
                    eastIdx = 0;
                    levelIdx = 5;
                    break;
                case "PNE":
                    etc = 0;
                    northIdx = 1;
                    eastIdx = 2;
                    levelIdx = 5;
                    break;
                case "PEN":
                    etc = 0;
                    northIdx = 2;
                    eastIdx = 1;
                    levelIdx = 5;
                    break;
                case "PENZD":
                    etc = 0;
                    northIdx = 2;
                    eastIdx = 1;
                    levelIdx = 3;
                    descIdx = 4;
                    break;
            }

            htPointsGroup = new Hashtable();
            PointsList = new List<Point>();

            var pointText = "";

            var TempPointText = "";
            string[] pointParts;
            AutoCAD.Acad3DPolyline SubPolyline = null;
            var SubFoundaionCoords = new List<double>();
            var layerName = "Points";

            var plist = new System.Collections.Generic.List<Point>();

            // Starting from the int extremes lets the first level read set both bounds.
            MinLevel = int.MaxValue;
            MaxLevel = int.MinValue;
            var loopflag = false;

            bw.ReportProgress(15, "Points Initialized.");

            // Integer division, so an empty FileNames array throws DivideByZeroException here.
            // Example: 2 files give 42.
            var subpr = (85 / FileNames.Length);
            var prnm = 0;

            foreach (var FileName in FileNames)
            {
                StreamReader objreader = null;

                while (true)
                {
                    try
                    {
                        // Example with 2 files: 15 + 0 + 21 + 2 = 38 for the first file and 15 +
                        // 42 + 21 + 2 = 80 for the second.
                        bw.ReportProgress(Convert.ToInt32(15 + (prnm * subpr) + (subpr / 2) + Convert.ToInt32(subpr % 10)), "Reading points from '" + FileName + "'.");
                        objreader = new StreamReader(FileName);
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Retry loops back to open the file again; Cancel leaves objreader null,
                        // and the file is skipped below.
                        if ((MessageBox.Show("Points file may be in use. please close and retry", App_Name, MessageBoxButtons.RetryCancel, MessageBoxIcon.Stop)) == DialogResult.Retry)
                        {
                            loopflag = false;
                        }
                        else
                        {
                            loopflag = true;
                            break;
                        }
                    }
                }

                if (objreader == null)
                {
                    prnm++;
                    continue;
                }

                try
                {
                    while ((pointText = objreader.ReadLine()) != null)
                    {
                        try
                        {
                            TempPointText = TempPointText + pointText + Environment.NewLine;
                            // RemoveEmptyEntries drops empty fields, so a blank column moves the
                            // later columns one index to the left.
                            pointParts = pointText.Split(new[] {
                                ','
                    }, StringSplitOptions.RemoveEmptyEntries);

                            // Without a description column layerName is never changed and stays
                            // "Points" for the whole import.
                            if (descIdx < 5)
                            {
                                layerName = pointParts[descIdx];
                            }

                            // A line whose level does not parse, such as a header, throws, and the
                            // catch below skips it. The level bounds are updated before the
                            // coordinates are parsed, so a line that fails later still counts
                            // toward them.
                            var level = levelIdx < 5 ? Convert.ToDouble(pointParts[levelIdx]) : 0;
                            if (MinLevel > level)
                                MinLevel = level;
                            if (MaxLevel < level)
                                MaxLevel = level;
                            try
                            {

                                // Point group sorting
                                if ((!htPointsGroup.Contains(layerName)))
                                {
                                    plist = new List<Point>();
                                    alPointGroups.Add(layerName);
                                    htPointsGroup.Add(layerName, plist);
                                    objACAD.ActiveDocument.Layers.Add(layerName);
                                }
                                else
                                {
                                    plist = (List<Point>)(htPointsGroup[layerName]);
                                }
                            } catch
                            {}

                            var TriPoint = new double[3];
                            // AutoCAD x comes from the east column and y from the north column.
                            TriPoint[0] = Convert.ToDouble(pointParts[eastIdx]);
                            TriPoint[1] = Convert.ToDouble(pointParts[northIdx]);
                            TriPoint[2] = level;

                            // Drawing poitns
                            AutoCAD.AcadPoint objAcadPoint = objACAD.ActiveDocument.ModelSpace.AddPoint(TriPoint);
                            objAcadPoint.Layer = layerName;

                            // The point joins its group and the terrain's points.
                            AddAECPoint(ref plist, TriPoint[0], TriPoint[1], TriPoint[2], layerName);
                            AddAECPoint(ref PointsList, TriPoint[0], TriPoint[1], TriPoint[2], layerName);

                            
                        }
                        catch (Exception ex)
                        {
                        }
                    }

                }
                catch (Exception ex)
                {
                }

                objreader.Close();
                prnm++;
            }

            // Triangulation of Main terrain
            var TriTriangulation = new DelaunayTriangulation2d();

            TriangleList = new List<Triangle>();

            // Triangulates PointsList, which now holds the imported points.
            TriangleList = TriTriangulation.Triangulate(PointsList, "202019042007");

            Top_View();

            bw.ReportProgress(100, "Done");

            // The new dataset has no foundation rows, so FootingExcavation1 finds none until the
            // dataset is filled again.
            dsTerrainData = new TerrainData();

        }

        #endregion

        /// <summary>
        /// Adds a point only when Contains finds no equal Point, so what counts as a duplicate
        /// follows the Point type's Equals; the check scans the whole list on every call.
        /// </summary>
        public static void AddAECPoint(ref List<Point> SourcePointsList, double x, double y, double z)
        {
            Point tmpPoint = new Point(x, y, z);
            if (!SourcePointsList.Contains(tmpPoint))
                SourcePointsList.Add(tmpPoint);
        }
    }
}

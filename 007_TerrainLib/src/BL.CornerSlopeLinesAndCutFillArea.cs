/*
 * Derives corner slope lines and cut/fill areas from a triangulated terrain, using AutoCAD's COM
 * object model for geometry. For each chosen corner of a flat boundary polygon, the corner-slope
 * methods find the nearest distinct neighbours on each side and bisect the corner angle. They
 * sample a ground line outward along that bisector with GetGlineFromTerrain and record where a cut
 * or fill slope from the excavation level meets that ground, appending start/end pairs to the
 * class-level arSlopedLines list, which each call starts afresh. GetCutFillArea explodes a ground
 * section and a design line into segments, builds regions from them, and sums region areas picked
 * by fence lines just above and below the design line. GetGlineFromTerrain reads the class-level
 * CrossectionIntervel, ScanRadius and objACAD, so these must hold usable values before any of
 * these methods run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Drawing;

using AutoCAD;
using AEC.DelaunayTriangulator;

namespace TerrainLib
{
    public static partial class BL
    {
        /// <summary>
        /// Builds one slope line per listed corner of a flat boundary polygon, from the corner at
        /// the excavation level along the corner's bisector to where it meets the terrain. BdCoords
        /// holds x,y pairs and each NodesIndexes entry is the offset of a corner's x value, so
        /// entries must be even. An AutoCAD ray and ground polyline do the intersection.
        /// </summary>
        private static void GetCornerSlopeLines(double[] BdCoords, int[] NodesIndexes, TerrainData.BoundaryRow boundaryRow, double ExcavationLevel)
        {
            double[] Point1 = new double[] { 0, 0, 0 };
            double[] Point2 = new double[] { 0, 0, 0 };
            double[] iPts = null;
            // Each call starts a new list, so results from a previous run are dropped from
            // arSlopedLines.
            arSlopedLines = new ArrayList();

            double SLOPERepresentingAngle = 0;
            double Angle2 = 0;
            double ActSlope = 0;

            double[] Point3 = new double[] { 0, 0, 0 };

            double BdryCoordsCount = BdCoords.GetLength(0);
            double[] pt1 = new double[2];
            double[] pt2 = new double[2];
            double[] pt3 = new double[2];
            double[] pt4 = new double[2];

            // A closed polygon repeats its first point as the last pair; the count then leaves out
            // that duplicate and the vertex before it becomes the initial previous neighbour.
            if (BdCoords[0] == BdCoords[BdCoords.GetLength(0) - 2] && BdCoords[1] == BdCoords[BdCoords.GetLength(0) - 1])
            {
                BdryCoordsCount = BdCoords.GetLength(0) - 2;
                pt1[0] = BdCoords[BdCoords.GetLength(0) - 4];
                pt1[1] = BdCoords[BdCoords.GetLength(0) - 3];
            }
            else
            {
                pt1[0] = BdCoords[BdCoords.GetLength(0) - 2];
                pt1[1] = BdCoords[BdCoords.GetLength(0) - 1];
                // For an open list the last vertex's offset is appended if it isn't already the
                // final entry: 6 pairs (12 numbers) with NodesIndexes {0,4} become {0,4,10}, so
                // the end vertex is treated as a corner too.
                if ((NodesIndexes[NodesIndexes.GetLength(0) - 1] != BdCoords.GetLength(0) - 2))
                {
                    List<int> NodesList = new List<int>();
                    NodesList.AddRange(NodesIndexes);
                    NodesList.Add(BdCoords.GetLength(0) - 2);
                    NodesIndexes = NodesList.ToArray();
                }
            }
            foreach (int index in NodesIndexes)
            {
                int i = 0;
                // Walks backwards from the vertex before the corner, two numbers at a time, until
                // a point at least 0.01 away (rounded to two decimals) is found, skipping repeated
                // vertices. An offset below zero throws and the catch reads from the array's end,
                // so the search wraps: for index 0 in a closed array of 10 numbers, i=0 reads
                // offsets 8,9 (the repeated first point, distance 0), then i=-2 reads 6,7.
                do
                {
                    try
                    {
                        pt1[0] = BdCoords[index - 2 + i];
                        pt1[1] = BdCoords[index - 1 + i];
                    }
                    catch
                    {
                        pt1[0] = BdCoords[BdCoords.GetLength(0) - 2 + i];
                        pt1[1] = BdCoords[BdCoords.GetLength(0) - 1 + i];
                    }
                    pt2[0] = BdCoords[index];
                    pt2[1] = BdCoords[index + 1];

                    // pt3 is the corner again, kept separately as the start of the outgoing edge.
                    pt3[0] = BdCoords[index];
                    pt3[1] = BdCoords[index + 1];

                    i = i - 2;
                }
                while (!(Math.Round(MathFunctions.GetDistTwoPts2D(pt1, pt2), 2) != 0));

                i = 0;
                // Walks forwards the same way for the next distinct point. Running past the end
                // falls back to the first point; if that coincides with the corner the loop breaks
                // with a zero-length outgoing edge, so the test below skips this corner, as
                // happens for the repeated last vertex of a closed polygon.
                do
                {
                    try
                    {
                        pt4[0] = BdCoords[index + 2 + i];
                        pt4[1] = BdCoords[index + 3 + i];
                    }
                    catch (Exception ex)
                    {
                        pt4[0] = BdCoords[0];
                        pt4[1] = BdCoords[1];
                        if (Math.Round(MathFunctions.GetDistTwoPts2D(pt3, pt4), 2) == 0)
                            break;
                    }
                    i = i + 2;
                }
                while (!(Math.Round(MathFunctions.GetDistTwoPts2D(pt3, pt4), 2) != 0));

                // Corners without a distinct neighbour on both sides get no slope line.
                if (Math.Round(MathFunctions.GetDistTwoPts2D(pt1, pt2), 2) != 0 && Math.Round(MathFunctions.GetDistTwoPts2D(pt3, pt4), 2) != 0)
                {
                    // Edge directions are treated as degrees, since they are converted with PI/180
                    // below; equal directions mean a straight run with no corner, which is
                    // skipped.
                    double Angle1 = MathFunctions.GetSlopeOfLine2D(pt1, pt2);
                    Angle2 = MathFunctions.GetSlopeOfLine2D(pt3, pt4);

                    if (Angle1 != Angle2)
                    {
                        // SLOPERepresentingAngle is the bisector direction in radians, used for
                        // every offset from the corner below.
                        SLOPERepresentingAngle = MathFunctions.GetBisectionAngleofTwoLines(Angle1 * Math.PI / 180, Angle2 * Math.PI / 180);
                        // Adding 360 keeps the turn from incoming to outgoing direction within 0
                        // to 360; ActSlope is half of it in radians, so directions 0 and 90 give
                        // ActSlope = 45° ≈ 0.785.
                        if (Angle2 < Angle1) Angle2 += 360;
                        ActSlope = ((Angle2 - Angle1) * Math.PI / 180);
                        ActSlope /= 2;
                        Point1[0] = BdCoords[index];
                        Point1[1] = BdCoords[index + 1];
                        Point1[2] = ExcavationLevel;

                        // The trial ground line runs along the bisector for ten times the larger
                        // of Cut and Fill: Cut 1.5 and Fill 2 give 20 units.
                        double CutFillMax = 0;
                        if (boundaryRow.Cut > boundaryRow.Fill) CutFillMax = boundaryRow.Cut; else CutFillMax = boundaryRow.Fill;

                        Point2[0] = Point1[0] + 10 * CutFillMax * Math.Cos(SLOPERepresentingAngle);
                        Point2[1] = Point1[1] + 10 * CutFillMax * Math.Sin(SLOPERepresentingAngle);
                        Point2[2] = ExcavationLevel;


                        Acad3DPolyline ActualGLineObj = null;
                        AcadRay objAcadRay = null;
                        AcadLWPolyline GLineObj = null;
                        double CSNo = 1;
                        double SLOPETemp = 0;
                        if (boundaryRow.Cut > boundaryRow.Fill) SLOPETemp = boundaryRow.Cut; else SLOPETemp = boundaryRow.Fill;
                        // Samples the terrain from Point1 to Point2, adding a 3D ground line and a
                        // 2D section line to model space; both are deleted at the end of this
                        // corner.
                        GetGlineFromTerrain(ref TriangleList, ref ActualGLineObj, ref GLineObj, Point1, Point2, 0, 0, ref CSNo, 1, ExcavationLevel, boundaryRow.MinLevel, boundaryRow.MaxLevel, SLOPETemp);

                        // The first vertex of the 3D ground line carries the sampled terrain level
                        // at the corner, which decides between cut and fill.
                        double[] Coords3D = (double[])ActualGLineObj.Coordinates;
                        if (Coords3D[2] != ExcavationLevel)
                        {
                            double FillCutActual = 0;
                            double CutFillFlag = 0;
                            // Ground above the excavation level means cut, so Point3 rises one
                            // unit over a run of Cut/cos(ActSlope); ground below means fill and it
                            // drops one unit over Fill/cos(ActSlope). With Cut 1.5 at a 90° corner
                            // (ActSlope 45°) the run is 1.5/0.707 ≈ 2.12 per unit of rise.
                            if (Coords3D[2] > ExcavationLevel)
                            {
                                FillCutActual = boundaryRow.Cut / Math.Cos(ActSlope);
                                CutFillFlag = 1;
                            }
                            else if (Coords3D[2] < ExcavationLevel)
                            {
                                FillCutActual = boundaryRow.Fill / Math.Cos(ActSlope);
                                CutFillFlag = -1;
                            }

                            // Point3 lies along the bisector, so Point1 to Point3 fixes only the
                            // slope's 3D direction; the ray below carries it on to the ground.
                            Point3[0] = Point1[0] + System.Math.Abs(FillCutActual) * Math.Cos(SLOPERepresentingAngle);
                            Point3[1] = Point1[1] + System.Math.Abs(FillCutActual) * Math.Sin(SLOPERepresentingAngle);
                            Point3[2] = Point1[2] + CutFillFlag;
                        }


                        // An unbounded ray from the corner through Point3 is intersected with the
                        // ground line with no extension; the first xyz triple of the result is
                        // taken as where the slope meets the terrain.
                        objAcadRay = objACAD.ActiveDocument.ModelSpace.AddRay(Point1, Point3);
                        iPts = (double[])ActualGLineObj.IntersectWith(objAcadRay, AcExtendOption.acExtendNone);


                        if (iPts.Length != 0)
                        {
                            Point3[0] = iPts[0];
                            Point3[1] = iPts[1];
                            Point3[2] = iPts[2];
                            System.GC.Collect();
                            // New arrays are stored because Point1 and Point3 are reused for the
                            // next corner; each entry is an object[] holding start and end xyz.
                            arSlopedLines.Add(new object[] { new double[] { Point1[0], Point1[1], Point1[2] }, new double[] { Point3[0], Point3[1], Point3[2] } });
                        }
                        // The ray and both sampled lines are helpers only and are removed from the
                        // drawing after each corner; an error while deleting the 3D line is
                        // ignored.
                        objAcadRay.Delete();
                      
                        try
                        {
                            ActualGLineObj.Delete();
                        }
                        catch
                        {

                        }
                        GLineObj.Delete();

                    }

                }

            }

        }

        /// <summary>
        /// Same corner search and bisector geometry as GetCornerSlopeLines, but the ground line
        /// comes back as flat xyz arrays and the meeting point is found by intersecting two
        /// profiles in a distance-versus-level plane, with no AutoCAD ray. Corners where that
        /// intersection throws get no entry in arSlopedLines.
        /// </summary>
        private static void GetCornerSlopeLines2(double[] BdCoords, int[] NodesIndexes, TerrainData.BoundaryRow boundaryRow, double ExcavationLevel)
        {
            double[] Point1 = new double[] { 0, 0, 0 };
            double[] Point2 = new double[] { 0, 0, 0 };
            double[] iPts = null;
            arSlopedLines = new ArrayList();

            double SLOPERepresentingAngle = 0;
            double Angle2 = 0;
            double ActSlope = 0;

            double[] Point3 = new double[] { 0, 0, 0 };

            double BdryCoordsCount = BdCoords.GetLength(0);
            double[] pt1 = new double[2];
            double[] pt2 = new double[2];
            double[] pt3 = new double[2];
            double[] pt4 = new double[2];

            // Closed polygons drop the repeated last point and open ones get their last vertex
            // appended as a corner, as in GetCornerSlopeLines.
            if (BdCoords[0] == BdCoords[BdCoords.GetLength(0) - 2] && BdCoords[1] == BdCoords[BdCoords.GetLength(0) - 1])
            {
                BdryCoordsCount = BdCoords.GetLength(0) - 2;
                pt1[0] = BdCoords[BdCoords.GetLength(0) - 4];
                pt1[1] = BdCoords[BdCoords.GetLength(0) - 3];
            }
            else
            {
                pt1[0] = BdCoords[BdCoords.GetLength(0) - 2];
                pt1[1] = BdCoords[BdCoords.GetLength(0) - 1];
                if ((NodesIndexes[NodesIndexes.GetLength(0) - 1] != BdCoords.GetLength(0) - 2))
                {
                    List<int> NodesList = new List<int>();
                    NodesList.AddRange(NodesIndexes);
                    NodesList.Add(BdCoords.GetLength(0) - 2);
                    NodesIndexes = NodesList.ToArray();
                }
            }
            // Neighbour search with wrap-around and skipping of coincident points works as in
            // GetCornerSlopeLines.
            foreach (int index in NodesIndexes)
            {
                int i = 0;
                do
                {
                    try
                    {
                        pt1[0] = BdCoords[index - 2 + i];
                        pt1[1] = BdCoords[index - 1 + i];
                    }
                    catch
                    {
                        pt1[0] = BdCoords[BdCoords.GetLength(0) - 2 + i];
                        pt1[1] = BdCoords[BdCoords.GetLength(0) - 1 + i];
                    }
                    pt2[0] = BdCoords[index];
                    pt2[1] = BdCoords[index + 1];

                    pt3[0] = BdCoords[index];
                    pt3[1] = BdCoords[index + 1];

                    i = i - 2;
                }
                while (!(Math.Round(MathFunctions.GetDistTwoPts2D(pt1, pt2), 2) != 0));

                i = 0;
                do
                {
                    try
                    {
                        pt4[0] = BdCoords[index + 2 + i];
                        pt4[1] = BdCoords[index + 3 + i];
                    }
                    catch (Exception ex)
                    {
                        pt4[0] = BdCoords[0];
                        pt4[1] = BdCoords[1];
                        if (Math.Round(MathFunctions.GetDistTwoPts2D(pt3, pt4), 2) == 0)
                            break;
                    }
                    i = i + 2;
                }
                while (!(Math.Round(MathFunctions.GetDistTwoPts2D(pt3, pt4), 2) != 0));

                if (Math.Round(MathFunctions.GetDistTwoPts2D(pt1, pt2), 2) != 0 && Math.Round(MathFunctions.GetDistTwoPts2D(pt3, pt4), 2) != 0)
                {
                    double Angle1 = MathFunctions.GetSlopeOfLine2D(pt1, pt2);
                    Angle2 = MathFunctions.GetSlopeOfLine2D(pt3, pt4);

                    if (Angle1 != Angle2)
                    {
                        SLOPERepresentingAngle = MathFunctions.GetBisectionAngleofTwoLines(Angle1 * Math.PI / 180, Angle2 * Math.PI / 180);
                        if (Angle2 < Angle1) Angle2 += 360;
                        ActSlope = ((Angle2 - Angle1) * Math.PI / 180);
                        ActSlope /= 2;
                        Point1[0] = BdCoords[index];
                        Point1[1] = BdCoords[index + 1];
                        Point1[2] = ExcavationLevel;

                        double CutFillMax = 0;
                        if (boundaryRow.Cut > boundaryRow.Fill) CutFillMax = boundaryRow.Cut; else CutFillMax = boundaryRow.Fill;

                        // The trial length grows with the level spread: Max−Min when the
                        // excavation level lies within the boundary's range, otherwise the
                        // distance from the level to the farther limit, at least 10, times
                        // CutFillMax, rounded, plus 1; Point2 is that value times CutFillMax away.
                        // Min 100, Max 104, level 102, Cut 1.5, Fill 2: span 4 becomes 10,
                        // round(2×10)+1 = 21, so Point2 is 42 units out.
                        double LevelDiffMax = 0;
                        if (ExcavationLevel >= boundaryRow.MinLevel && ExcavationLevel <= boundaryRow.MaxLevel) LevelDiffMax = boundaryRow.MaxLevel - boundaryRow.MinLevel;
                        else if (ExcavationLevel > boundaryRow.MaxLevel) LevelDiffMax = ExcavationLevel - boundaryRow.MinLevel;
                        else if (ExcavationLevel < boundaryRow.MinLevel) LevelDiffMax = boundaryRow.MaxLevel - ExcavationLevel;
                        if (LevelDiffMax < 10) LevelDiffMax = 10;
                        LevelDiffMax = Math.Round(CutFillMax * LevelDiffMax, 0) + 1;

                        Point2[0] = Point1[0] + LevelDiffMax * CutFillMax * Math.Cos(SLOPERepresentingAngle);
                        Point2[1] = Point1[1] + LevelDiffMax * CutFillMax * Math.Sin(SLOPERepresentingAngle);
                        Point2[2] = ExcavationLevel;


                        double[] ActualGLineObj = null;
                        double[] GLineObj = null;
                        double CSNo = 1;
                        double SLOPETemp = 0;
                        if (boundaryRow.Cut > boundaryRow.Fill) SLOPETemp = boundaryRow.Cut; else SLOPETemp = boundaryRow.Fill;
                        // ActualGLineObj and GLineObj are returned as flat coordinate arrays; only
                        // the 3D ground array is read here.
                        GetGlineFromTerrain(ref TriangleList, ref ActualGLineObj, ref GLineObj, Point1, Point2, 0, 0, ref CSNo, 1, ExcavationLevel, boundaryRow.MinLevel, boundaryRow.MaxLevel, SLOPETemp);

                        // Coords3D is a copy whose z at offset 2 is the ground level at the
                        // corner.
                        double[] Coords3D = new double[ActualGLineObj.Length];
                        ActualGLineObj.CopyTo(Coords3D, 0);
                        // Same cut/fill choice as GetCornerSlopeLines: Point3 sits one unit above
                        // or below the corner along the bisector.
                        if (Coords3D[2] != ExcavationLevel)
                        {
                            double FillCutActual = 0;
                            double CutFillFlag = 0;
                            if (Coords3D[2] > ExcavationLevel)
                            {
                                FillCutActual = boundaryRow.Cut / Math.Cos(ActSlope);
                                CutFillFlag = 1;
                            }
                            else if (Coords3D[2] < ExcavationLevel)
                            {
                                FillCutActual = boundaryRow.Fill / Math.Cos(ActSlope);
                                CutFillFlag = -1;
                            }

                            Point3[0] = Point1[0] + System.Math.Abs(FillCutActual) * Math.Cos(SLOPERepresentingAngle);
                            Point3[1] = Point1[1] + System.Math.Abs(FillCutActual) * Math.Sin(SLOPERepresentingAngle);
                            Point3[2] = Point1[2] + CutFillFlag;
                        }

                        iPts = null;
                        try
                        {

                            // Plan direction of the ground line from its first to its last vertex,
                            // used to turn a profile distance back into x,y.
                            double angle = MathFunctions.GetAngleinRadiansOfLine2D(
                                                new double[] { ActualGLineObj[0], ActualGLineObj[1], ActualGLineObj[2] }, 
                                                new double[] { ActualGLineObj[ActualGLineObj.Length - 3], ActualGLineObj[ActualGLineObj.Length - 2], ActualGLineObj[ActualGLineObj.Length - 1] }
                                                );
                            // The ground line and the slope segment are each flattened into
                            // (distance from their first point, level) pairs, so meeting them
                            // becomes a 2D polyline intersection.
                            double[] Profile1 = Map3DLineTo_DistanceOnXYPlaneVSZLevel_2DLine(ActualGLineObj);
                            double[] SlopePts = new double[6] { Point1[0], Point1[1], Point1[2], Point3[0], Point3[1], Point3[2] };
                            double[] Profile2 = Map3DLineTo_DistanceOnXYPlaneVSZLevel_2DLine(SlopePts);
                            double[] pmax = null;
                            double[] pmin = null;
                            // Bounding box of the ground profile, used only to size the slope
                            // segment's extension.
                            MathFunctions.GetBoundingBox(Profile1, false, out pmin, out pmax);
                            double angle1 = MathFunctions.GetAngleinRadiansOfLine2D(
                                                    new double[] { Profile2[0], Profile2[1] }, 
                                                    new double[] { Profile2[2], Profile2[3] }
                                                    );
                            // The slope segment is only one unit high, so its end is pushed out
                            // along its own direction by the ground profile's bounding-box
                            // diagonal plus the level gap between the two profiles' first points,
                            // to reach across the ground profile.
                            double LineLength = MathFunctions.GetDistTwoPts2D(pmin, pmax) + Math.Abs(Profile2[1] - Profile1[1]);
                            Profile2[2] = Profile2[2] + LineLength * Math.Cos(angle1);
                            Profile2[3] = Profile2[3] + LineLength * Math.Sin(angle1);

                            // IntersectPt[0] is a distance along the profile and IntersectPt[1] a
                            // level; they map back to 3D by stepping that distance from the ground
                            // line's first vertex in direction angle.
                            double[] IntersectPt = MathFunctions.PointOfInterSectionOfTwoLWPolylines(Profile1, 0, Profile2, 0);

                            double[] iPt = new double[3] { ActualGLineObj[0] + IntersectPt[0] * Math.Cos(angle), ActualGLineObj[1] + IntersectPt[0] * Math.Sin(angle), IntersectPt[1] };

                            double[] Pt3 = new double[3] {
                                ActualGLineObj[0] + IntersectPt[0] * Math.Cos(angle),
                                ActualGLineObj[1] + IntersectPt[0] * Math.Sin(angle),
                                IntersectPt[1]};
                            iPts = Pt3;
                        }
                        catch (Exception ex)
                        {

                        }
                        // Any exception in the block above leaves iPts null and the corner is
                        // skipped; otherwise copies are stored as in GetCornerSlopeLines.
                        if (iPts != null && iPts.Length != 0)
                        {
                            Point3[0] = iPts[0];
                            Point3[1] = iPts[1];
                            Point3[2] = iPts[2];
                            System.GC.Collect();
                            arSlopedLines.Add(new object[] { new double[] { Point1[0], Point1[1], Point1[2] }, new double[] { Point3[0], Point3[1], Point3[2] } });
                        }

                    }

                }

            }

        }

        /// <summary>
        /// Turns a flat xyz array into pairs of (plan distance from the first vertex, z); distance
        /// is measured straight from the first vertex, not along the path, and the length must be a
        /// multiple of 3. (0,0,5),(3,4,7) gives (0,5),(5,7).
        /// </summary>
        private static double[] Map3DLineTo_DistanceOnXYPlaneVSZLevel_2DLine(double[] Coordinates3D)
        {
            double[] lineToMap = new double[Coordinates3D.Length * 2 / 3];
            int index = 0;
            for (int i = 0; i < Coordinates3D.Length; i += 3)
            {
                // Triple offset i maps to pair offset 2i/3: i=3 gives 2, i=6 gives 4.
                index = i * 2 / 3;
                lineToMap[index] = MathFunctions.GetDistTwoPts2D(new double[] { Coordinates3D[0], Coordinates3D[1] }, new double[] { Coordinates3D[i], Coordinates3D[i + 1] });
                lineToMap[index + 1] = Coordinates3D[i + 2];
            }
            return lineToMap;
        }

        //Convert 2DPolylin to anticlockwise
        public static void PolyLineToCounterClockWise(ref AcadLWPolyline PolySource)
        {
            try
            {
                double[] Array = null;
                // Coordinates are read only when GetAcadStatus returns true; a clockwise outline
                // is replaced through the ref parameter by the result of Reverse2DPolyline, so the
                // caller's variable then refers to that result.
                if (GetAcadStatus()) Array = (double[])PolySource.Coordinates;
                if (MathFunctions.Is2DPolygoninCCW(Array) == false)
                {
                    PolySource = Reverse2DPolyline(PolySource);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Switches to top view, creates the named selection set and lets the user pick entities
        /// with the given selection mode, restricted by DXF group-code filters; the filter arrays
        /// are passed as object for the COM call and both point arguments are left as Type.Missing.
        /// SelSet receives the new set.
        /// </summary>
        public static void SelectEntitiesOnScreen_MultipleFilter(ref AcadSelectionSet SelSet, string SelectionSetName, short[] FilterType, object[] FilterData, AcSelect AcadSelectionType)
        {
            try
            {
                Top_View();
                SelSet = CreateSelectionSet(SelectionSetName);

                object ActualFilterType = null;
                object ActualFilterData = null;
                ActualFilterType = FilterType;
                ActualFilterData = FilterData;

                SelSet.Select(AcadSelectionType, Type.Missing, Type.Missing, ActualFilterType, ActualFilterData);
                objACAD.Update();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Selects using an entity's outline: a lightweight polyline's x,y vertices or a 3D
        /// polyline's vertices become xyz triples with z set to 0. Only the crossing-polygon and
        /// window-polygon modes use that outline; window mode calls the on-screen overload and
        /// ignores the entity, and the other modes leave SelSet as passed. Entities of any other
        /// type leave the outline null.
        /// </summary>
        public static void SelectEntitiesOnScreen_MultipleFilter(ref AcadSelectionSet SelSet, string SelectionSetName, AcadEntity objEntity, short[] FilterType, object[] FilterData, AcSelect AcadSelectionType)
        {
            try
            {
                object Minpoint = null;
                object Maxpoint = null;
                objEntity.GetBoundingBox(out Minpoint, out Maxpoint);

                double[] Point3d = null;
                double[] Vertices = null;
                AcadLWPolyline ActPolyline = null;
                int j = 0;

                if (objEntity.ObjectName == "AcDbPolyline")
                {
                    ActPolyline = (AcadLWPolyline)objEntity;
                    Vertices = (double[])ActPolyline.Coordinates;
                    // Lightweight polyline coordinates are x,y pairs, so n numbers become 3n/2:
                    // (0,0,10,0,10,5) becomes (0,0,0,10,0,0,10,5,0).
                    Point3d = new double[3 * Vertices.Length / 2];
                    for (int i = 0; i < Vertices.Length; i = i + 2)
                    {
                        Point3d[j] = Vertices[i];
                        Point3d[j + 1] = Vertices[i + 1];
                        Point3d[j + 2] = 0;
                        j = j + 3;
                    }
                }
                else if (objEntity.ObjectName == "AcDb3dPolyline")
                {
                    Acad3DPolyline ActPolyline3D = (Acad3DPolyline)objEntity;
                    Point3d = (double[])ActPolyline3D.Coordinates;
                    // For a 3D polyline the z of every vertex is set to 0 in the array returned by
                    // Coordinates.
                    for (int i = 0; i < Point3d.Length; i = i + 3)
                    {
                        Point3d[i + 2] = 0;
                    }
                }

                Top_View();
                switch (AcadSelectionType)
                {
                    case AcSelect.acSelectionSetAll:
                        break;

                    case AcSelect.acSelectionSetCrossing:
                        break;

                    case AcSelect.acSelectionSetCrossingPolygon:
                        SelSet = CreateSelectionSet(SelectionSetName);
                        SelSet.SelectByPolygon(AcadSelectionType, Point3d, FilterType, FilterData);
                        break;

                    case AcSelect.acSelectionSetFence:
                        break;

                    case AcSelect.acSelectionSetLast:
                        break;

                    case AcSelect.acSelectionSetPrevious:
                        break;

                    case AcSelect.acSelectionSetWindow:
                        SelectEntitiesOnScreen_MultipleFilter(ref SelSet, SelectionSetName, FilterType, FilterData, AcadSelectionType);
                        break;

                    case AcSelect.acSelectionSetWindowPolygon:
                       SelSet = CreateSelectionSet(SelectionSetName);
                       // The flattened outline is passed to the COM call as an object, here
                       // through the Minpoint variable.
                       Minpoint = Point3d;
                       SelSet.SelectByPolygon(AcadSelectionType, Minpoint, FilterType, FilterData);
                        break;


                }



            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Computes cut and fill areas between a ground section Gline and a design line Fline. Both
        /// are exploded into line segments, the crossing points go to BreakIntersectingLines,
        /// regions are built from the segments, and region areas are summed from fence selections
        /// just above (cut) and just below (fill) Fline. Both input polylines and all helpers are
        /// deleted, and every exception is swallowed, so a failure leaves the areas at what was
        /// summed from 0.
        /// </summary>
        public static void GetCutFillArea(ref int cnt, AcadLWPolyline Gline, AcadLWPolyline Fline, ref double CutArea, ref double FillArea)
        {
            AcadEntity[] ents1 = null, ents2 = null, ents3 = null, ents4 = null;
            object[] Ents = null;
            double[] MinPoint = new double[2];
            try
            {

                CutArea = 0;
                FillArea = 0;

                // Fline is moved to Gline's elevation so both lie in one plane for the
                // intersection and the regions.
                Fline.Elevation = Gline.Elevation;
                double[] Verts = (double[])Gline.Coordinates;
                double[] Verts1 = (double[])Fline.Coordinates;
                System.Collections.Hashtable ActLineObjList = new System.Collections.Hashtable();

                double[] ipt = (double[])Gline.IntersectWith(Fline, AcExtendOption.acExtendNone);
                Ents = (object[])Gline.Explode();
                // Each exploded segment is stored under its handle; this table is the working set
                // of boundary lines handed to BreakIntersectingLines and then to AddRegion.
                foreach (Object obj in Ents)
                {
                    AcadLine objLine = (AcadLine)obj;
                    ActLineObjList.Add(objLine.Handle, objLine);
                    objLine.color = ACAD_COLOR.acCyan;
                }


                Ents = (object[])Fline.Explode();
                foreach (Object obj in Ents)
                {
                    AcadLine objLine = (AcadLine)obj;
                    ActLineObjList.Add(objLine.Handle, objLine);
                    objLine.color = ACAD_COLOR.acCyan;
                }

                // DXF group code 0 filters on entity type, here lines.
                short[] DummyFilterType = new short[1] { 0 };
                object[] DummyFilterData = new object[1] { "Line" };
                object FilterType1 = DummyFilterType;
                object FilterData1 = DummyFilterData;
                int j = 0, Count = 0, m = 0;
                double[] Point3D = new double[] { 0, 0, 0 };

                double[] FilterObjectCoord = new double[12];

                if ((ipt != null))
                {
                    try
                    {
                        // More than three numbers means at least two crossing points. When the
                        // first vertices of both lines share a y value, m is set to 3 (one xyz
                        // triple) before ipt and m go to BreakIntersectingLines.
                        if ((ipt.Length > 3))
                        {
                            j = 0;
                            m = 0;
                            if (Verts1[1] == Verts[1])
                            {
                                m = m + 3;
                                j = j + 2;
                            }
                            BreakIntersectingLines(ActLineObjList, m, ipt, FilterType1, FilterData1);
                        }
                    }
                    catch { }
                }

                objACAD.Update();
                // The table's current segments are copied into the array used both to build
                // regions and later to delete them.
                AcadLine[] ArrRegionObjs = new AcadLine[ActLineObjList.Count];
                j = 0;

                foreach (System.Collections.DictionaryEntry obj in ActLineObjList)
                {
                    ArrRegionObjs[j++] = (AcadLine)obj.Value;
                }

                object varRegions = null;
                try
                {
                    // If the segments form no region, AddRegion's failure is ignored and
                    // varRegions stays null, so no areas are found.
                    varRegions = objACAD.ActiveDocument.ModelSpace.AddRegion(ArrRegionObjs);
                }
                catch { }

                AcadSelectionSet SsetCut = null;
                SsetCut = CreateSelectionSet("SsetCutName");

                AcadSelectionSet SsetFill = null;
                SsetFill = CreateSelectionSet("SsetFillName");

                // The filter now picks only regions.
                DummyFilterType[0] = 0;
                DummyFilterData[0] = "Region";

                FilterType1 = DummyFilterType;
                FilterData1 = DummyFilterData;

                Verts1 = (double[])Fline.Coordinates;
                // Fence points are Fline's vertices as xyz at its elevation, shifted 0.0001 up in
                // y for the cut pass and 0.0001 down for the fill pass, so the fence runs beside
                // the design line rather than on shared edges; 4 vertices give 12 numbers and cnt
                // ends at 12.
                double[] Coordinates = new double[Verts1.Length * 3 / 2];

                cnt = 0;
                for (int i = 0; i < Verts1.Length; i = i + 2)
                {
                    Coordinates[cnt++] = Verts1[i];
                    Coordinates[cnt++] = Verts1[i + 1] + 0.0001; //To avoid encountering with overlaps...
                    Coordinates[cnt++] = Fline.Elevation;
                }

                double[] Min = null;
                double[] Max = null;
                object Min1 = null;
                object Max1 = null;
                // A temporary 3D polyline along the fence yields its bounding box, padded by 1 in
                // y, and the view is zoomed to it so the fence area is on screen for the
                // selections.
                Acad3DPolyline FencePoly = objACAD.ActiveDocument.ModelSpace.Add3DPoly(Coordinates);
                FencePoly.GetBoundingBox(out Min1, out Max1);
                FencePoly.Delete();
                Min = (double[])Min1;
                Max = (double[])Max1;
                Min[1] = Min[1] - 1;
                Max[1] = Max[1] + 1;
                objACAD.ZoomWindow(Min, Max);
                // Regions crossed by the upper fence count as cut.
                SsetCut.SelectByPolygon(AcSelect.acSelectionSetFence, Coordinates, FilterType1, FilterData1);
                foreach (AcadRegion objRegion in SsetCut)
                {
                    CutArea = CutArea + objRegion.Area;
                }


                cnt = 0;
                cnt = 0;
                for (int i = 0; i < Verts1.Length; i = i + 2)
                {
                    Coordinates[cnt++] = Verts1[i];
                    Coordinates[cnt++] = Verts1[i + 1] - 0.0001;//To avoid encountering with overlaps...;
                    Coordinates[cnt++] = Fline.Elevation;
                }


                objACAD.Update();
                // The lower fence reuses the same view; regions it crosses count as fill.
                SsetFill.SelectByPolygon(AcSelect.acSelectionSetFence, Coordinates, FilterType1, FilterData1);
                foreach (AcadRegion objRegion in SsetFill)
                {
                    FillArea = FillArea + objRegion.Area;
                }
                // Cleanup removes the segments, the regions and then the two input polylines, so
                // callers can't use Gline or Fline afterwards.
                foreach (AcadLine objLine in ArrRegionObjs)
                {
                    objLine.Delete();
                }
                if (varRegions != null)
                {
                    foreach (object objReg in (object[])varRegions)
                    {
                        ((AcadRegion)objReg).Delete();
                    }
                }

                ActLineObjList.Clear();
                Gline.Delete();
                Fline.Delete();

            }
            catch { }
        }
 
        /// <summary>
        /// Samples terrain levels along Point1→Point2 every half CrossectionIntervel and builds a
        /// yellow 3D ground polyline plus a 2D section polyline whose x is plan distance plus LocX
        /// and whose y is level plus LocY plus CSNo×CSDispIntervel, which offsets stacked sections.
        /// Reads ScanRadius and may shorten the class-level CrossectionIntervel.
        /// </summary>
        public static void GetGlineFromTerrain(ref List<Triangle> Triangles, ref Acad3DPolyline ActGline, ref AcadLWPolyline Gline, double[] Point1, double[] Point2, double LocX, double LocY, ref double CSNo, double CSDispIntervel, double Level, double MinLevel, double MaxLevel, double Slope)
        {
            List<double> arTempPointList = new List<double>();
            List<double> arTempPointList2 = new List<double>();

            double[] Verts = null;
            double[] Verts2 = null;
            double[] Point3 = new double[3];

            double Angle = MathFunctions.GetAngleinDegreesOfLine2D(Point1, Point2) * Math.PI / 180;
            double GLineLength = MathFunctions.GetDistTwoPts2D(Point1, Point2);
            // An interval longer than a non-zero line is cut to the line length, and this change
            // stays in the shared field for later calls; the interval must be positive or i never
            // advances.
            if (CrossectionIntervel > GLineLength && GLineLength > 0) CrossectionIntervel = GLineLength;
            // Lines shorter than 1 are lengthened along the original direction to the larger gap
            // from Level to MinLevel or MaxLevel times Slope, plus 1: Level 100, Min 95, Max 108,
            // Slope 1.5 give 8×1.5+1 = 13.
            if (GLineLength < 1)
            {
                if (System.Math.Abs(MaxLevel - Level) > System.Math.Abs(MinLevel - Level))
                {
                    GLineLength = System.Math.Abs(MaxLevel - Level) * Slope + 1;
                }
                else
                {
                    GLineLength = System.Math.Abs(MinLevel - Level) * Slope + 1;
                }
            }

            Point3[0] = Point1[0];
            Point3[1] = Point1[1];
            Point3[2] = Point1[2];

            // The loop runs to GLineLength+1 and clamps samples past the end onto the end point,
            // so the end is always included: length 10 with interval 4 samples at 0,2,…,10 and
            // again at the end for i=11.
            for (double i = 0; i <= GLineLength + 1; i = i + CrossectionIntervel / 2)
            {
                if (i > GLineLength)
                {
                    Point3[0] = Point1[0] + GLineLength * Math.Cos(Angle);
                    Point3[1] = Point1[1] + GLineLength * Math.Sin(Angle);
                }
                else
                {
                    Point3[0] = Point1[0] + i * Math.Cos(Angle);
                    Point3[1] = Point1[1] + i * Math.Sin(Angle);
                }
                Point3[2] = Level;


                // The level is preset to Level and Point3 is handed to GetPlaneInnerPoint by
                // reference; when that returns true with a level of exactly 0, the previous
                // sample's level is reused, or MinLevel for the first sample.
                if (MathFunctions.GetPlaneInnerPoint(ref Point3, Triangles, ScanRadius) == true && Point3[2] == 0)
                {
                    if (arTempPointList2.Count == 0) Point3[2] = MinLevel; else Point3[2] = arTempPointList2[arTempPointList2.Count - 1];
                }

                arTempPointList2.Add(Point3[0]);
                arTempPointList2.Add(Point3[1]);
                arTempPointList2.Add(Point3[2]);

                // Section x is the straight distance from Point1, equal to i for samples up to the
                // end.
                arTempPointList.Add(MathFunctions.GetDistTwoPts2D(Point1, Point3) + LocX);
                arTempPointList.Add(Point3[2] + LocY + CSNo * CSDispIntervel);

            }
            Verts = arTempPointList.ToArray();
            // Both entities are added to model space and left there; GetCornerSlopeLines deletes
            // them after use.
            Gline = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(Verts);

            Verts2 = arTempPointList2.ToArray();
            ActGline = objACAD.ActiveDocument.ModelSpace.Add3DPoly(Verts2);
            ActGline.color = ACAD_COLOR.acYellow;
        }


    }

}

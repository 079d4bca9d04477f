/*
 * Turns polylines, given as flat coordinate arrays, into triangles, point filters and elevation
 * edits, and adds AutoCAD commands that reverse, convert and sample polylines.
 * PolyLineTriangulation ear-cuts the polyline's XY outline, and the ref overload of
 * RemovePointsOnSelectedArea uses those triangles to find the points inside it. The other filter
 * overload and EditPointsElevationsOnSelectedArea close the ring themselves and cast a horizontal
 * ray from each point, with PointLiesOn2dPolyline treating boundary points as inside. The AutoCAD
 * routines go through objACAD.ActiveDocument, and GetGridPoints also reads BL.TriangleList and
 * BL.ScanRadius. Both point-gathering commands end in WritePointsFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Web;

using AEC.DelaunayTriangulator;
using AcadApp = AutoCAD;

namespace TerrainLib
{
    public static partial class BL
    {
        #region Triangulation of Simple Polyline

        /// <summary>
        /// Triangulation of a polyline by ear cutting.
        /// </summary>
        /// <param name="Coordinates"></param>
        /// <param name="is3D"></param>
        public static List<AEC.DelaunayTriangulator.Triangle> PolyLineTriangulation(double[] Coordinates, bool is3D)
        {
            int NoOfPointsInPolyline = 0;
            int StepSize = 2; // step size with only two coordinates

            // Coordinates is replaced by the result of MathFunctions.RemovingDuplicatePoints
            // before any count is taken, so every index below refers to the cleaned array.
            Coordinates = MathFunctions.RemovingDuplicatePoints(Coordinates, is3D, 2);


            List<AEC.DelaunayTriangulator.Triangle> mTriangles = new List<AEC.DelaunayTriangulator.Triangle>();

            // Stride is 3 for x,y,z input and 2 for x,y input; integer division drops a trailing
            // partial tuple, e.g. 12 doubles in 3D give 4 points.
            if (is3D)
            {
                NoOfPointsInPolyline = Coordinates.Length / 3;
                StepSize = 3;
            }
            else // input is in 2d
            {
                NoOfPointsInPolyline = Coordinates.Length / 2;
                StepSize = 2;
            }

            // Each pass compares the first vertex with the current last vertex and, on a match,
            // shortens the ring by one, so repeated closing copies are all dropped. 2D example:
            // [0,0, 4,0, 4,3, 0,0] has 4 points, the last equals the first and the count becomes
            // 3; the next pass compares (0,0) with (4,3) and stops.
            bool IsClosePoints = true;

            // removing duplicate close points
            do
            {
                if (StepSize == 2)
                {
                    if (Coordinates[0] == Coordinates[NoOfPointsInPolyline * StepSize - StepSize]
                        && Coordinates[1] == Coordinates[StepSize * NoOfPointsInPolyline - 1])
                    {
                        NoOfPointsInPolyline = NoOfPointsInPolyline - 1;
                    }
                    else
                        IsClosePoints = false;
                }
                else
                {
                    // In 3D all three values must match, so a closing vertex that differs from the
                    // first only in Z is kept as a separate vertex.
                    if (Coordinates[0] == Coordinates[NoOfPointsInPolyline * StepSize - StepSize]
                        && Coordinates[1] == Coordinates[NoOfPointsInPolyline * StepSize - 2]
                        && Coordinates[2] == Coordinates[StepSize * NoOfPointsInPolyline - 1])
                    {
                        NoOfPointsInPolyline = NoOfPointsInPolyline - 1;
                    }
                    else
                        IsClosePoints = false;
                }
            }
            while (IsClosePoints);

            // Only X and Y go into the polygon, so the triangulation is planar and the input Z
            // values play no part in it.
            GeometryUtility.CPoint2D[] mCPoint2D = new GeometryUtility.CPoint2D[NoOfPointsInPolyline];

            for (int index = 0; index < NoOfPointsInPolyline; index++)
            {
                mCPoint2D[index] = new GeometryUtility.CPoint2D(Coordinates[index * StepSize], Coordinates[index * StepSize + 1]);
            }

            PolygonCuttingEar.CPolygonShape mPolygon = new PolygonCuttingEar.CPolygonShape(mCPoint2D);
            // CutEar fills the polygon's Polygons collection, which the loop below reads through
            // NumberOfPolygons.
            mPolygon.CutEar();

            if (mPolygon == null)
                return mTriangles;

            // Each resulting polygon becomes one triangle from its first three vertices; the new
            // points get Z = 0 and an empty description, so the triangles carry no elevation.
            for (int index = 0; index < mPolygon.NumberOfPolygons; index++)
            {
                mTriangles.Add(new AEC.DelaunayTriangulator.Triangle(
                                    new AEC.DelaunayTriangulator.Point(mPolygon.Polygons(index)[0].X, mPolygon.Polygons(index)[0].Y, 0, ""),
                                    new AEC.DelaunayTriangulator.Point(mPolygon.Polygons(index)[1].X, mPolygon.Polygons(index)[1].Y, 0, ""),
                                    new AEC.DelaunayTriangulator.Point(mPolygon.Polygons(index)[2].X, mPolygon.Polygons(index)[2].Y, 0, "")));
            }

            return mTriangles;
        }


        #endregion        

        #region Selected Area Manipulation Functions

        #region Region Removers

        /// <summary>
        /// check if the points are within the contigous polyline and return
        /// polypoints with outer or inner points
        /// </summary>
        /// <param name="SourcePoints"></param>
        /// <param name="Coordinates"></param>
        /// <param name="InputIn3D"></param>
        /// <returns></returns>
        public static List<AEC.DelaunayTriangulator.Point> RemovePointsOnSelectedArea(ref List<AEC.DelaunayTriangulator.Point> SourcePoints, double[] Coordinates, bool InputIn3D, bool RemoveInternalPoints)
        {
            // SourcePoints is only read here; the result is always a new list.
            List<AEC.DelaunayTriangulator.Point> PointsList = new List<AEC.DelaunayTriangulator.Point>();
            List<AEC.DelaunayTriangulator.Triangle> CoveredArea;

            // The polyline is triangulated once, and every source point is then tested against
            // every triangle.
            CoveredArea = PolyLineTriangulation(Coordinates, InputIn3D);

            List<AEC.DelaunayTriangulator.Point> OuterTriangleVertices = new List<AEC.DelaunayTriangulator.Point>();

            double[] SourcePoint = new double[3];
            double[] vertice1, vertice2, vertice3;
            foreach (AEC.DelaunayTriangulator.Point point in SourcePoints)
            {
                SourcePoint = new double[] { point.X, point.Y, point.Z };
                foreach (AEC.DelaunayTriangulator.Triangle Triangle1 in CoveredArea)
                {
                    vertice1 = new double[] { Triangle1.Vertex1.X, Triangle1.Vertex1.Y, Triangle1.Vertex1.Z };
                    vertice2 = new double[] { Triangle1.Vertex2.X, Triangle1.Vertex2.Y, Triangle1.Vertex2.Z };
                    vertice3 = new double[] { Triangle1.Vertex3.X, Triangle1.Vertex3.Y, Triangle1.Vertex3.Z };

                    // A point reported inside more than one triangle is added once per hit; those
                    // repeats are harmless because the steps below use Contains before Remove and
                    // before Add.
                    if (MathFunctions.PointInsideTriangle(vertice1, vertice2, vertice3, SourcePoint))
                    {
                        OuterTriangleVertices.Add(point);
                    }
                }

            }
            // With RemoveInternalPoints the result is all source points minus those found inside;
            // otherwise it is only the inside points, each listed once. Matching uses
            // List.Contains and List.Remove, so it relies on the Point type's equality.
            if (RemoveInternalPoints)
            {
                PointsList.AddRange(SourcePoints.ToArray());
                foreach (AEC.DelaunayTriangulator.Point point in OuterTriangleVertices)
                {
                    if (PointsList.Contains(point))
                        PointsList.Remove(point);
                }
            }
            else
            {
                foreach (AEC.DelaunayTriangulator.Point point in OuterTriangleVertices)
                {
                    if (!PointsList.Contains(point))
                        PointsList.Add(point);
                }
            }

            return PointsList;
        }


        /// <summary>
        ///  3D and 2D Both Source Points list
        /// are filtered and returned with used input Polyline coordinates
        /// </summary>
        /// <param name="SourcePointsList"></param>
        /// <param name="Coordinates"></param>
        /// <param name="IsInput3D"></param>
        /// <param name="RemoveInternalPoints"></param>
        /// <returns></returns>
        public static List<AEC.DelaunayTriangulator.Point> RemovePointsOnSelectedArea(List<AEC.DelaunayTriangulator.Point> SourcePointsList, double[] Coordinates, bool IsInput3D, bool RemoveInternalPoints)
        {
            double[] MaxValue = new double[3];
            double[] MinValue = new double[3];

            double[] SourcePoint = new double[3];
            double[] SourcePointMoved = new double[3];

            List<double> PolyCoordinates = new List<double>();

            bool IsIndexPoint = false;

            List<AEC.DelaunayTriangulator.Point> PointsList = new List<AEC.DelaunayTriangulator.Point>();
            List<AEC.DelaunayTriangulator.Point> OuterTriangleVertices = new List<AEC.DelaunayTriangulator.Point>();

            // The ring is rebuilt as X,Y pairs with Z dropped, and the first vertex is appended
            // when the ring is not closed, so the segment back to the start is tested too. 2D
            // example: [0,0, 10,0, 10,10] becomes [0,0, 10,0, 10,10, 0,0], 4 vertices and 3
            // segments.
            if (IsInput3D)
            {
                for (int i = 0; i < Coordinates.Length / 3; i++) // loading Coordinates into PolyCoordinates
                {
                    PolyCoordinates.AddRange(new double[] { Coordinates[3 * i], Coordinates[3 * i + 1] });
                }
                // The closing check also compares Z, so a ring whose last vertex matches the first
                // in XY but not in Z still gets the first point appended, adding a zero-length
                // segment.
                if (Coordinates[0] != Coordinates[Coordinates.Length - 3]
                    || Coordinates[1] != Coordinates[Coordinates.Length - 2]
                    || Coordinates[2] != Coordinates[Coordinates.Length - 1]
                    )
                {
                    PolyCoordinates.AddRange(new double[] { Coordinates[0], Coordinates[1] });
                }

            }
            else
            {
                PolyCoordinates.AddRange(Coordinates);
                if (Coordinates[0] != Coordinates[Coordinates.Length - 2]
                    || Coordinates[1] != Coordinates[Coordinates.Length - 1]
                    )
                {
                    PolyCoordinates.AddRange(new double[] { Coordinates[0], Coordinates[1] });
                }
            }
            Coordinates = PolyCoordinates.ToArray();

            // Only MaxValue[0] is used below, to place the end of the test ray.
            MathFunctions.GetBoundingBox(Coordinates, false, out MinValue, out MaxValue);

            foreach (AEC.DelaunayTriangulator.Point point in SourcePointsList)
            {
                SourcePoint[0] = point.X;
                SourcePoint[1] = point.Y;
                SourcePoint[2] = point.Z;

                // The ray runs horizontally from the point to 1000 units beyond the polyline's
                // largest X, at the point's own Y.
                SourcePointMoved[0] = MaxValue[0] + 1000;
                SourcePointMoved[1] = point.Y;
                SourcePointMoved[2] = point.Z;

                // A point on the boundary, to 6 decimals, is counted as inside at once and skips
                // the ray test.
                if (!BL.PointLiesOn2dPolyline(Coordinates, false, SourcePoint, out IsIndexPoint, 6))
                {
                    double[] PointOfIntersectionOfTwoLines = MathFunctions.PointOfInterSectionOfTwoLWPolylines(
                        new double[] { SourcePoint[0], SourcePoint[1], SourcePointMoved[0], SourcePointMoved[1] }, SourcePoint[2],
                                            Coordinates, SourcePoint[2]);

                    // The point is taken as inside when the length of the returned intersection
                    // array is odd (even–odd ray casting). A ray from inside a convex ring crosses
                    // it once, and one from outside crosses it zero or two times.
                    if (PointOfIntersectionOfTwoLines.Length % 2 != 0)
                        OuterTriangleVertices.Add(point);
                }
                else OuterTriangleVertices.Add(point);
            }

            // This selection is the same as in the triangulation overload; only the inside test
            // differs.
            if (RemoveInternalPoints)
            {
                PointsList.AddRange(SourcePointsList.ToArray());
                foreach (AEC.DelaunayTriangulator.Point point in OuterTriangleVertices)
                {
                    if (PointsList.Contains(point))
                        PointsList.Remove(point);
                }
            }
            else
            {
                foreach (AEC.DelaunayTriangulator.Point point in OuterTriangleVertices)
                {
                    if (!PointsList.Contains(point))
                        PointsList.Add(point);
                }
            }

            return PointsList;
        }

        #endregion


        #region Region Elevation Editors

        /// <summary>
        /// Finds the points inside or on a polyline with the same ray test as
        /// RemovePointsOnSelectedArea, then either sets their Z to ConstantLevel or adds a random
        /// height to it. It returns every copied point, edited or not. EditedPoints holds the same
        /// objects that were changed, not further copies, and EditedPointsNo holds their 1-based
        /// positions.
        /// </summary>
        public static List<AEC.DelaunayTriangulator.Point> EditPointsElevationsOnSelectedArea(List<AEC.DelaunayTriangulator.Point> SourcePointsList, double[] Coordinates, bool IsInput3D,
                    double RangeFrom, double RangeTo, double LeastCount,
                     double ConstantLevel, bool IsSetToConstantLevel, out List<AEC.DelaunayTriangulator.Point> EditedPoints, out int[] EditedPointsNo)
        {
            List<int> mEditedPointsNo = new List<int>();

            double[] MaxValue;
            double[] MinValue;

            double[] SourcePoint = new double[3];
            double[] SourcePointMoved = new double[3];

            List<double> PolyCoordinates = new List<double>();

            bool IsIndexPoint = false;

            List<AEC.DelaunayTriangulator.Point> PointsList = new List<AEC.DelaunayTriangulator.Point>();

            // coping to isolate the actual source points
            foreach (AEC.DelaunayTriangulator.Point p in SourcePointsList)
                PointsList.Add(new AEC.DelaunayTriangulator.Point(p.X, p.Y, p.Z, p.Desc));

            // Because EditedPoints shares objects with the returned list, a later change to a
            // point through either list shows in both.
            EditedPoints = new List<AEC.DelaunayTriangulator.Point>();
            Random Rnd = new Random();

            // pointCount is 1-based and advances for every point, edited or not, so the numbers
            // are positions in the returned list. With 5 points where only the 2nd and 4th lie
            // inside, EditedPointsNo is {2, 4}.
            int pointCount = 1;

            // Ring closing and Z stripping are done exactly as in the ray-casting overload of
            // RemovePointsOnSelectedArea.
            if (IsInput3D)
            {
                for (int i = 0; i < Coordinates.Length / 3; i++) // loading Coordinates into PolyCoordinates
                {
                    PolyCoordinates.AddRange(new double[] { Coordinates[3 * i], Coordinates[3 * i + 1] });
                }
                if (Coordinates[0] != Coordinates[Coordinates.Length - 3]
                    || Coordinates[1] != Coordinates[Coordinates.Length - 2]
                    || Coordinates[2] != Coordinates[Coordinates.Length - 1]
                    )
                {
                    PolyCoordinates.AddRange(new double[] { Coordinates[0], Coordinates[1] });
                }

            }
            else
            {
                PolyCoordinates.AddRange(Coordinates);
                if (Coordinates[0] != Coordinates[Coordinates.Length - 2]
                    || Coordinates[1] != Coordinates[Coordinates.Length - 1]
                    )
                {
                    PolyCoordinates.AddRange(new double[] { Coordinates[0], Coordinates[1] });
                }
            }
            Coordinates = PolyCoordinates.ToArray();

            MathFunctions.GetBoundingBox(Coordinates, false, out MinValue, out MaxValue);

            // Only Z of each copied point changes during this loop, so enumerating PointsList
            // while editing is fine.
            foreach (AEC.DelaunayTriangulator.Point point in PointsList)
            {
                SourcePoint[0] = point.X;
                SourcePoint[1] = point.Y;
                SourcePoint[2] = point.Z;

                SourcePointMoved[0] = MaxValue[0] + 1000;
                SourcePointMoved[1] = point.Y;
                SourcePointMoved[2] = point.Z;

                if (!BL.PointLiesOn2dPolyline(Coordinates, false, SourcePoint, out IsIndexPoint, 6))
                {
                    double[] PointOfIntersectionOfTwoLines = MathFunctions.PointOfInterSectionOfTwoLWPolylines(
                        new double[] { SourcePoint[0], SourcePoint[1], SourcePointMoved[0], SourcePointMoved[1] }, SourcePoint[2],
                                            Coordinates, SourcePoint[2]);

                    if (PointOfIntersectionOfTwoLines.Length % 2 != 0)
                    {
                        if (IsSetToConstantLevel)
                        {
                            point.Z = ConstantLevel;
                        }
                        else
                        {
                            // The step count is |RangeTo − RangeFrom| / LeastCount, rounded by
                            // Convert.ToInt32, and Rnd.Next returns 0 to count−1. With RangeFrom
                            // 1, RangeTo 2 and LeastCount 0.25 the count is 4, so heights of 1,
                            // 1.25, 1.5 or 1.75 are added to the existing Z; RangeTo itself is
                            // never reached. A count of 0 yields Next(0) = 0, giving RangeFrom.
                            // LeastCount 0 makes the quotient infinite or NaN, and Convert.ToInt32
                            // throws OverflowException.
                            int CountLocater = Convert.ToInt32(Math.Abs((RangeTo - RangeFrom) / LeastCount));
                            int RandomMultiple = Rnd.Next(CountLocater);
                            // The conditional keeps the height from falling below RangeFrom, which
                            // can only happen when the step product is negative.
                            double RandomHeight = RandomMultiple * LeastCount + RangeFrom >= RangeFrom ? RandomMultiple * LeastCount + RangeFrom : RangeFrom;

                            point.Z = point.Z + RandomHeight;
                        }
                        EditedPoints.Add(point);
                        mEditedPointsNo.Add(pointCount);
                    }
                }
                else
                {
                    // Boundary points, found without the ray test, are edited the same way as
                    // interior points.
                    if (IsSetToConstantLevel)
                    {
                        point.Z = ConstantLevel;
                    }
                    else
                    {
                        int CountLocater = Convert.ToInt32(Math.Abs((RangeTo - RangeFrom) / LeastCount));
                        int RandomMultiple = Rnd.Next(CountLocater);
                        double RandomHeight = RandomMultiple * LeastCount + RangeFrom >= RangeFrom ? RandomMultiple * LeastCount + RangeFrom : RangeFrom;

                        point.Z = point.Z + RandomHeight;
                    }

                    EditedPoints.Add(point);
                    mEditedPointsNo.Add(pointCount);
                }
                pointCount++;
            }

            EditedPointsNo = mEditedPointsNo.ToArray();

            return PointsList;
        }



        /// <summary>
        /// Passes zeros for RangeFrom, RangeTo and LeastCount; they are never read, because
        /// IsSetToConstantLevel is true and the random branch, with its division by LeastCount, is
        /// skipped.
        /// </summary>
        public static List<AEC.DelaunayTriangulator.Point> SetConstantElevationsToPointsOnSelectedArea(List<AEC.DelaunayTriangulator.Point> SourcePointsList, double[] Coordinates,
            bool IsInput3D, double ConstantLevel,out List<AEC.DelaunayTriangulator.Point> EditedPoints, out int[] EditedPointsNo)
        {
            // This assignment is replaced by the out value the called method sets.
            EditedPoints = new List<AEC.DelaunayTriangulator.Point>();
            return EditPointsElevationsOnSelectedArea(SourcePointsList, Coordinates, IsInput3D, 0, 0, 0, ConstantLevel, true, out EditedPoints, out EditedPointsNo);
        }

        /// <summary>
        /// Passes 0 for ConstantLevel, which is unused because IsSetToConstantLevel is false; each
        /// inside point's Z is raised by a random step.
        /// </summary>
        public static List<AEC.DelaunayTriangulator.Point> SetRandomElevationsToPointsOnSelectedArea(List<AEC.DelaunayTriangulator.Point> SourcePointsList, double[] Coordinates,
            bool IsInput3D, double RangeFrom, double RangeTo, double LeastCount, out List<AEC.DelaunayTriangulator.Point> EditedPoints, out int[] EditedPointsNo)
        {
            EditedPoints = new List<AEC.DelaunayTriangulator.Point>();
            return EditPointsElevationsOnSelectedArea(SourcePointsList, Coordinates, IsInput3D, RangeFrom, RangeTo, LeastCount, 0, false, out EditedPoints, out EditedPointsNo);
        }
        #endregion #region Region Elevation Editor        

        #endregion 


        #region Point Finding Functions
        /// <summary>
        /// Check it any point lies on a 2D polyline, including the case for index point
        /// </summary>
        /// <param name="PolyCoords"></param>
        /// <param name="Is3D"></param>
        /// <param name="SourcePoint"></param>
        /// <param name="IsIndexPoint"></param>
        /// <returns></returns>
        public static bool PointLiesOn2dPolyline(double[] PolyCoords, bool Is3D, double[] SourcePoint, out bool IsIndexPoint, int DecimalPrecision)
        {
            // Is3D only sets the stride, and only X and Y are compared. The loop walks segments
            // from vertex i to i+1 without wrapping to the start, so callers pass a ring that is
            // already closed. With fewer than two vertices the loop does not run and the result is
            // false.
            IsIndexPoint = false;
            int NoOfStep = !Is3D ? 2 : 3;

            for (int i = 0; i < PolyCoords.Length / NoOfStep - 1; i++)
            {
                // A match with either end of the segment, after rounding X and Y to
                // DecimalPrecision, reports a vertex hit through IsIndexPoint and returns
                // immediately.
                if (Math.Round(SourcePoint[0], DecimalPrecision) == Math.Round(PolyCoords[NoOfStep * i], DecimalPrecision)
                    && Math.Round(SourcePoint[1], DecimalPrecision) == Math.Round(PolyCoords[NoOfStep * i + 1], DecimalPrecision)
                    ||
                    Math.Round(SourcePoint[0], DecimalPrecision) == Math.Round(PolyCoords[NoOfStep * (i + 1)], DecimalPrecision)
                    && Math.Round(SourcePoint[1], DecimalPrecision) == Math.Round(PolyCoords[NoOfStep * (i + 1) + 1], DecimalPrecision)
                    )
                {
                    IsIndexPoint = true;
                    return true;
                }
                // Otherwise the point is on the segment when its distances to both ends add up to
                // the segment length after rounding. For segment (0,0)–(4,0), the point (1,0)
                // gives 1 + 3 = 4 and is on it, while (1,1) gives about 1.414 + 3.162 = 4.576 and
                // is not. IsIndexPoint stays false in this case.
                if (Math.Round(
                        MathFunctions.GetDistTwoPts2D(SourcePoint, new double[] { PolyCoords[NoOfStep * i], PolyCoords[NoOfStep * i + 1], 0 }) +
                        MathFunctions.GetDistTwoPts2D(SourcePoint, new double[] { PolyCoords[NoOfStep * (i + 1)], PolyCoords[NoOfStep * (i + 1) + 1], 0 })
                        , DecimalPrecision)
                          ==
                        Math.Round(MathFunctions.GetDistTwoPts2D(new double[] { PolyCoords[NoOfStep * i], PolyCoords[NoOfStep * i + 1], 0 },
                        new double[] { PolyCoords[NoOfStep * (i + 1)], PolyCoords[NoOfStep * (i + 1) + 1], 0 })
                        , DecimalPrecision)
                        )

                    return true;
            }
            return false;
        }

        #endregion

        #region Polyline Reversers
        /// <summary>
        /// Replaces the polyline with a new one whose vertices run the other way. The original
        /// entity is deleted, so callers use the returned object, not the one passed in. Every
        /// AutoCAD call here is guarded by GetAcadStatus().
        /// </summary>
        public static AcadApp.AcadLWPolyline Reverse2DPolyline(AcadApp.AcadLWPolyline acLWPoly)
        {
            try
            {
                // Coordinates, one bulge per vertex and the Closed flag are all read before the
                // entity is deleted, since the rebuild needs them afterwards.
                double[] Coordinates = (double[])acLWPoly.Coordinates;
                double[] ReversedBulges = new double[Coordinates.Length / 2];

                List<double> BulgesList = new List<double>();

                bool IsClosed = acLWPoly.Closed;

                for (int i = 0; i < Coordinates.Length / 2; i++)
                {
                    if (GetAcadStatus())
                        BulgesList.Add(acLWPoly.GetBulge(i));
                }
                ReversedBulges = BulgesList.ToArray();
                // Vertices and bulges are reversed in the same call, both by ref, so that after
                // the rebuild bulge i is applied to vertex i of the new order.
                MathFunctions.Reverse2DPolyline(ref Coordinates, ref ReversedBulges);

                if (GetAcadStatus())
                    acLWPoly.Delete();


                if (GetAcadStatus())
                    acLWPoly = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(Coordinates);

                // Bulges are set by index on the new polyline, which holds the reversed vertices
                // in the same order.
                for (int i = 0; i < ReversedBulges.Length; i++)
                {
                    if (GetAcadStatus())
                        acLWPoly.SetBulge(i, ReversedBulges[i]);
                }
                if (GetAcadStatus())
                    acLWPoly.Closed = IsClosed;

            }
            catch { throw; }
            return acLWPoly;
        }
        /// <summary>
        /// Works like Reverse2DPolyline for a 3D polyline: reversed coordinates from
        /// MathFunctions.Reverse3DPolyline go into a new Add3DPoly entity after the original is
        /// deleted. No bulges or Closed flag are copied, and calls are not guarded by
        /// GetAcadStatus.
        /// </summary>
        public static AcadApp.Acad3DPolyline Reverse3DPolyline(AcadApp.Acad3DPolyline ac3DPoly)
        {
            try
            {
                double[] Coordinates = (double[])ac3DPoly.Coordinates;
                List<double> ReversedCoordinates = new List<double>();

                ReversedCoordinates.AddRange(MathFunctions.Reverse3DPolyline(Coordinates));

                ac3DPoly.Delete();
                ac3DPoly = objACAD.ActiveDocument.ModelSpace.Add3DPoly(ReversedCoordinates.ToArray());

            }
            catch { throw; }

            return ac3DPoly;
        }
        #endregion

        #region Polyline Converters
        /// <summary>
        /// Builds a lightweight polyline from each vertex's X and Y; the new polyline's single
        /// Elevation is the first vertex's Z, so other Z values are lost. The source 3D polyline
        /// stays in the drawing. Any exception is swallowed and the method returns null, or the new
        /// polyline if the failure came after it was created.
        /// </summary>
        public static AcadApp.AcadLWPolyline Convert3DPolylinetoLWPolyLine(AcadApp.Acad3DPolyline poly3d)
        {
            AcadApp.AcadLWPolyline acLWPoly = null;
            try
            {
                double[] Coordinates = (double[])poly3d.Coordinates;
                // Two values are kept out of every three, e.g. 3 vertices give 9 doubles in and 6
                // out.
                double[] coordinates2d = new double[Coordinates.Length * 2 / 3];
                int j = 0;

                for (int i = 0; i < Coordinates.Length - 2; i += 3)
                {
                    coordinates2d[j++] = Coordinates[i];
                    coordinates2d[j++] = Coordinates[i + 1];

                }

                acLWPoly = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(coordinates2d);
                acLWPoly.Elevation = Coordinates[2];
            }
            catch { }
            return acLWPoly;
        }

        /// <summary>
        /// Builds a 3D polyline in model space whose vertices take the lightweight polyline's X, Y
        /// and its Elevation as Z; only coordinates are read, not bulges. The source polyline is
        /// kept. Exceptions are swallowed and the method returns null.
        /// </summary>
        public static AcadApp.Acad3DPolyline ConvertLWPolylineto3DPolyLine(AcadApp.AcadLWPolyline acLWPoly)
        {
            AcadApp.Acad3DPolyline acPoly3D = null;
            try
            {
                double[] Coordinates = (double[])acLWPoly.Coordinates;
                // Each X,Y pair grows to X,Y,Z, e.g. 4 vertices give 8 doubles in and 12 out.
                double[] coordinates3d = new double[Coordinates.Length * 3 / 2];
                int j = 0;

                for (int i = 0; i < Coordinates.Length - 1; i += 2)
                {
                    coordinates3d[j++] = Coordinates[i];
                    coordinates3d[j++] = Coordinates[i + 1];
                    coordinates3d[j++] = acLWPoly.Elevation;
                }

                acPoly3D = objACAD.ActiveDocument.ModelSpace.Add3DPoly(coordinates3d);

            }
            catch { }
            return acPoly3D;
        }
        #endregion

        #region Point/Line Finding/Generation from Contours Lines

        #region Find Grid points from Contour Lines
        /// <summary>
        /// Gets grid points from the selected contour lines.
        /// </summary>
        /// <param name="VerticalInterval">Horizontal distance between the grid points.</param>
        /// <param name="HorizontalInterval">Vertical distance between the grid points</param>
        /// <param name="FilePath">File path where the points file is saved.</param>
        public static void GetGridPoints(double VerticalInterval, double HorizontalInterval, string FilePath)
        {
            // Samples elevations on a regular grid inside a user-picked rectangle and writes the
            // nodes that get a height to FilePath. X advances by VerticalInterval and Y by
            // HorizontalInterval, whatever the parameter notes say. Any exception, including a
            // cancelled pick, ends in the "Invalid Operation!" message.
            try
            {
                List<AEC.DelaunayTriangulator.Point> Points = new List<AEC.DelaunayTriangulator.Point>();

                double x1 = 0, y1 = 0, x2 = 0, y2 = 0; // end points

                object point = null;
                double[] SelectedPoint = null;

                iMsgBox("Select top-left point");
                point = objACAD.ActiveDocument.Utility.GetPoint(Type.Missing, "Select Top-Left Point");
                SelectedPoint = (double[])point;
                // The top-left pick supplies the smallest X and largest Y, and the bottom-right
                // pick the largest X and smallest Y, so both loops count upward. Picks in the
                // wrong corners make x1 > x2 or y1 > y2, and then no points are produced.
                x1 = SelectedPoint[0];
                y2 = SelectedPoint[1];

                iMsgBox("Select bottom-right Point");
                point = objACAD.ActiveDocument.Utility.GetPoint(Type.Missing, "Select Bottom-Right Point");
                SelectedPoint = (double[])point;
                x2 = SelectedPoint[0];
                y1 = SelectedPoint[1];



                // SelectedPoint is reused as the probe for every node; its Z is reset to 0 each
                // time because GetPlaneInnerPoint receives it by ref.
                SelectedPoint[0] = x1;
                SelectedPoint[1] = y1;
                SelectedPoint[2] = 0;

                // Both bounds are inclusive, so x1 = 0, x2 = 10 and an interval of 5 give X = 0,
                // 5, 10, though accumulated rounding can drop the last column. The intervals must
                // be positive, or the loops never end.
                for (double XVal = x1; XVal <= x2; XVal += VerticalInterval)
                {
                    SelectedPoint[0] = XVal;
                    for (double YVal = y1; YVal <= y2; YVal += HorizontalInterval)
                    {
                        SelectedPoint[1] = YVal;
                        SelectedPoint[2] = 0;
                        // Nodes for which GetPlaneInnerPoint returns false are skipped; the rest
                        // keep the Z it wrote, looked up in BL.TriangleList within BL.ScanRadius.
                        if (MathFunctions.GetPlaneInnerPoint(ref SelectedPoint, BL.TriangleList, BL.ScanRadius))
                        {
                            Points.Add(new AEC.DelaunayTriangulator.Point(XVal, YVal, SelectedPoint[2], "Points"));
                        }
                    }
                }

             
                    WritePointsFile(Points, FilePath);                
            }
            catch
            {
                wMsgBox("Invalid Operation!");
            }
        }
        #endregion

        #region Find Points from AutoCAD Contour Lines



        /// <summary>
        /// Gets the points that lies on contours from the selected AutoCAD polylines.
        /// </summary>
        /// <param name="FilePath">file path where the points to be saved.</param>

        public static void GetPointsFromContours(string FilePath)
        {
            // Lets the user select contour entities and writes a point for each vertex, using Z or
            // Elevation as height, to FilePath. Long 3D polyline segments also get intermediate
            // points.
            List<AEC.DelaunayTriangulator.Point> Points = new List<AEC.DelaunayTriangulator.Point>();
            AcadApp.AcadSelectionSet SS1 = CreateSelectionSet("PointsSelection");
            // Group code -4 with "<Or" and "Or>" brackets the alternatives, and code 0 filters by
            // entity type.
            short[] FilterType1 = new short[6]; object[] FilterData1 = new object[6];
            FilterType1[0] = -4; FilterData1[0] = "<Or";
            FilterType1[1] = 0; FilterData1[1] = "Polyline";
            FilterType1[2] = 0; FilterData1[2] = "Line";
            FilterType1[3] = 0; FilterData1[3] = "LWPolyline";
            FilterType1[4] = 0; FilterData1[4] = "Arc";
            // Index 4 is assigned twice and the later value, Circle, is the one used, so the Or
            // group is Polyline, Line, LWPolyline and Circle.
            FilterType1[4] = 0; FilterData1[4] = "Circle";
            FilterType1[5] = -4; FilterData1[5] = "Or>";

            double[] mPoint = null;
            double[] mPvtPointM = new double[3];

            iMsgBox("Select contour line(s) on AutoCAD.");
            SS1.SelectOnScreen(FilterType1, FilterData1);

            AcadApp.AcadLine _Contour2DLine = null;
            AcadApp.Acad3DPolyline _Contour3DPoly = null;
            AcadApp.AcadLWPolyline _PolyLine = null;


            AEC.DelaunayTriangulator.Point newPoint = null;

            // ObjectName picks the handling: AcDb3dPolyline, AcDbLine and AcDbPolyline
            // (lightweight) add points, while AcDbCircle, AcDbArc and any other name add none.
            foreach (AcadApp.AcadEntity contourT in SS1)
            {
                switch (contourT.ObjectName)
                {
                    case "AcDb3dPolyline":
                        _Contour3DPoly = (AcadApp.Acad3DPolyline)contourT;
                        mPoint = (double[])_Contour3DPoly.Coordinates;
                        // The first vertex is added before the loop, because the loop only adds
                        // points from the far end of each segment. Like every vertex point here,
                        // it takes its Z as its description.
                        Points.Add(new AEC.DelaunayTriangulator.Point(mPoint[0], mPoint[1], mPoint[2], mPoint[2].ToString()));
                        // k steps over segment starts; k < Length − 5 keeps k + 5 in range, so n
                        // vertices give n − 1 segments, e.g. 9 doubles give k = 0 and 3.
                        for (int k = 0; k < mPoint.Length - 5; k += 3)
                        {
                            #region long 3D polyline segment is divided into five points
                            // Only segments longer than 5 units in plan are subdivided, e.g. a
                            // 10-unit segment is split and a 4-unit one only adds its end vertex.
                            if (MathFunctions.GetDistTwoPts2D(new double[] { mPoint[k], mPoint[k + 1] }, new double[] { mPoint[k + 3], mPoint[k + 4] }) > 5)// if distance between them is more than 5m then
                            {

                                double[] pt1 = new double[] { mPoint[k], mPoint[k + 1], mPoint[k + 2] };
                                double[] pt2 = new double[] { mPoint[k + 3], mPoint[k + 4], mPoint[k + 5] };

                                // Five points are placed at ratios 0.2, 0.4, 0.6, 0.8 and 1 from
                                // the start vertex. They get empty descriptions and are added only
                                // when the list does not already hold an equal point.
                                mPvtPointM = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(pt1, pt2, 0.2);
                                newPoint = new AEC.DelaunayTriangulator.Point(mPvtPointM[0], mPvtPointM[1], mPvtPointM[2], "");

                                if (!Points.Contains(newPoint))
                                    Points.Add(newPoint);

                                mPvtPointM = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[] { mPoint[k], mPoint[k + 1], mPoint[k + 2] },
                                    new double[] { mPoint[k + 3], mPoint[k + 4], mPoint[k + 5] }, 0.4);
                                newPoint = new AEC.DelaunayTriangulator.Point(mPvtPointM[0], mPvtPointM[1], mPvtPointM[2], "");
                                if (!Points.Contains(newPoint))
                                    Points.Add(newPoint);

                                mPvtPointM = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[] { mPoint[k], mPoint[k + 1], mPoint[k + 2] },
                                    new double[] { mPoint[k + 3], mPoint[k + 4], mPoint[k + 5] }, 0.6);
                                newPoint = new AEC.DelaunayTriangulator.Point(mPvtPointM[0], mPvtPointM[1], mPvtPointM[2], "");
                                if (!Points.Contains(newPoint))
                                    Points.Add(newPoint);

                                mPvtPointM = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[] { mPoint[k], mPoint[k + 1], mPoint[k + 2] },
                                    new double[] { mPoint[k + 3], mPoint[k + 4], mPoint[k + 5] }, 0.8);
                                newPoint = new AEC.DelaunayTriangulator.Point(mPvtPointM[0], mPvtPointM[1], mPvtPointM[2], "");
                                if (!Points.Contains(newPoint))
                                    Points.Add(newPoint);

                                mPvtPointM = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[] { mPoint[k], mPoint[k + 1], mPoint[k + 2] },
                                    new double[] { mPoint[k + 3], mPoint[k + 4], mPoint[k + 5] }, 1);
                                newPoint = new AEC.DelaunayTriangulator.Point(mPvtPointM[0], mPvtPointM[1], mPvtPointM[2], "");
                                if (!Points.Contains(newPoint))
                                    Points.Add(newPoint);
                            }
                            #endregion
                            else
                                Points.Add(new AEC.DelaunayTriangulator.Point(mPoint[k + 3], mPoint[k + 4], mPoint[k + 5], mPoint[k + 5].ToString()));
                        }

                        break;
                    case "AcDbCircle":
                        break;
                    case "AcDbLine":
                        _Contour2DLine = (AcadApp.AcadLine)contourT;
                        // A line gives its start and end points, each with its Z as elevation and
                        // description.
                        mPoint = (double[])_Contour2DLine.StartPoint;
                        Points.Add(new AEC.DelaunayTriangulator.Point(mPoint[0], mPoint[1], mPoint[2], mPoint[2].ToString()));
                        mPoint = (double[])_Contour2DLine.EndPoint;
                        Points.Add(new AEC.DelaunayTriangulator.Point(mPoint[0], mPoint[1], mPoint[2], mPoint[2].ToString()));

                        break;
                    case "AcDbArc":
                        break;
                    case "AcDbPolyline":
                        _PolyLine = (AcadApp.AcadLWPolyline)contourT;
                        mPoint = (double[])_PolyLine.Coordinates;

                        // Every vertex of a lightweight polyline shares the polyline's single
                        // Elevation as Z and as description.
                        for (int k = 0; k < mPoint.Length - 1; k += 2)
                        {
                            Points.Add(new AEC.DelaunayTriangulator.Point(mPoint[k], mPoint[k + 1], _PolyLine.Elevation, _PolyLine.Elevation.ToString()));
                        }

                        break;
                    default:
                        break;
                }
            }

            // The file is written only when at least one point was collected; otherwise the user
            // is told that nothing was selected.
            if (Points.Count > 0)
            {                     
                    WritePointsFile(Points, FilePath);               
            }
            else
                iMsgBox("No contour line(s) are selected!");
        }

        #endregion

        #endregion #region Point/Line Finding/Generation from Contours Lines        
    }
}

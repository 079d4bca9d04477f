using System;
using System.Collections.Generic;
using System.Linq;
using AEC.DelaunayTriangulator;
using TerrainLib;
using Xunit;

namespace TerrainLib.Tests
{
    /// <summary>Jobs on a TIN: contours, breaklines, ground lines and slope toes.</summary>
    [Collection("BL state")]
    public class SurfaceTests
    {
        /// <summary>A TIN over a grid of points at the given spacing, levels from the plane given.</summary>
        static List<Triangle> Tin(double from, double to, double step, Func<double, double, double> level)
        {
            var points = new List<Point>();
            for (double x = from; x <= to; x += step)
                for (double y = from; y <= to; y += step)
                    points.Add(new Point(x, y, level(x, y)));
            return BL.TriangulatePoints(points);
        }

        static double Area(Triangle t)
        {
            return MathFunctions.GetAreaofTriangle(new[] { t.Vertex1.X, t.Vertex1.Y }, new[] { t.Vertex2.X, t.Vertex2.Y }, new[] { t.Vertex3.X, t.Vertex3.Y });
        }

        [Fact]
        public void ContourLineJoinsTheTwoEdgesTheLevelCrosses()
        {
            BL.MaxLevel = 20;

            var line = BL.getConturLine(new double[] { 0, 0, 10 }, new double[] { 10, 0, 20 }, new double[] { 0, 10, 10 }, 15, 100);

            Assert.Equal(new[] { 5.0, 0, 15, 5, 5, 15 }, line.Coords.Select(c => Math.Round(c, 3)));
        }

        [Fact]
        public void ContourLineIsNullWhenTheLevelMissesTheTriangle()
        {
            BL.MaxLevel = 20;

            Assert.Null(BL.getConturLine(new double[] { 0, 0, 10 }, new double[] { 10, 0, 20 }, new double[] { 0, 10, 10 }, 25, 100));
        }

        [Fact]
        public void ContourPointOnAnEdgeIsWhereTheEdgeReachesTheLevel()
        {
            var p1 = new double[] { 0, 0, 10 };
            var p2 = new double[] { 10, 0, 20 };
            var tri = new Triangle(new Point(0, 0, 10), new Point(10, 0, 20), new Point(0, 10, 10));

            var point = BL.getConturLine(tri, p1, p2, 12.5, 100);

            Assert.Equal(new[] { 2.5, 0, 12.5 }, new[] { point.X, point.Y, point.Z });
            Assert.Equal("12.5", point.Desc);
        }

        [Fact]
        public void BreakLineSplitsTheTrianglesItCrosses()
        {
            var triangles = Tin(0, 10, 10, (x, y) => 0);
            var points = new List<Point>();

            BL.BreakLines(new double[] { 5, -1, 2, 5, 11, 2 }, ref triangles, true, ref points);

            // Each of the two triangles is crossed on two edges and becomes three.
            Assert.Equal(6, triangles.Count);
            Assert.Equal(100, triangles.Sum(Area), 6);
            // The crossings take their level from the break line.
            Assert.Equal(4, points.Count);
            Assert.All(points, p => Assert.Equal(2, p.Z, 6));
            Assert.All(points, p => Assert.Equal(5, p.X, 6));
        }

        [Fact]
        public void BreakLineModListsEachCrossingOnce()
        {
            var points = new List<Point>();
            for (int x = 0; x <= 20; x += 10)
                for (int y = 0; y <= 20; y += 10)
                    points.Add(new Point(x, y, 0));
            List<Point> added;

            BL.BreakLines_Mod(new double[] { 5, -1, 2, 5, 21, 2 }, points, false, "BL", out added);

            // x = 5 crosses the grid lines y = 0, 10, 20 and the cells' diagonals at y = 5, 15;
            // the inner crossings lie on edges of two triangles.
            Assert.Equal(new[] { 0.0, 5, 10, 15, 20 }, added.Select(p => Math.Round(p.Y, 6)).OrderBy(y => y));
        }

        [Fact]
        public void GroundLineTakesLevelsFromTheTin()
        {
            BL.TriangleList = Tin(0, 10, 5, (x, y) => 2 * x + y + 1);
            double min, max;

            var line = BL.GetGlinePnts3D(new double[] { -5, 5, 2, 3, 7, 4 }, true, out min, out max);

            // The first vertex is off the surface and takes the first level found.
            Assert.Equal(new[] { -5.0, 5, 8, 2, 3, 8, 7, 4, 19 }, line.Select(c => Math.Round(c, 6)));
            Assert.Equal(8, min, 6);
            Assert.Equal(19, max, 6);
        }

        [Fact]
        public void ToePointsOnBothSidesOfAnEmbankment()
        {
            BL.TriangleList = Tin(-50, 50, 10, (x, y) => 0);
            var road = new double[] { 0, 3, 5, 10, 3, 5 };

            var both = BL.GetCut_FillToePoints(1, 2, MathFunctions.CutandFillSlopes.Both, road);
            var right = BL.GetCut_FillToePoints(1, 2, MathFunctions.CutandFillSlopes.Right, road);

            // Fill at 2 horizontal per 1 vertical from level 5 meets the ground 2.5 out.
            Assert.Equal(new[] { -2.5, 3, 0, 12.5, 3, 0 }, both.Select(c => Math.Round(c, 6)));
            Assert.Equal(new[] { 12.5, 3, 0 }, right.Select(c => Math.Round(c, 6)));
        }

        [Fact]
        public void ToePointIsTheNearestOfSeveralGroundCrossings()
        {
            // Ground falling westwards from the road end (0, 50, 100), level along y: 98 at x = 0,
            // 97 at -4, 90 at -8, 89 at -12. The fill slope of 1 in 1 crosses it 2.667, 5.333
            // and 10.667 out; the triangles come far, near, middle.
            Func<double, double, double, double, Triangle> strip = (x1, z1, x2, z2) => new Triangle(new Point(x1, 20, z1), new Point(x1, 80, z1), new Point(x2, 50, z2));
            BL.TriangleList = new List<Triangle> { strip(-8, 90, -12, 89), strip(0, 98, -4, 97), strip(-4, 97, -8, 90) };

            var toes = BL.GetCut_FillToePoints(1, 1, MathFunctions.CutandFillSlopes.Both, new double[] { 0, 50, 100, 10, 50, 100 });

            Assert.Equal(new[] { -2.667, 50, 97.333 }, toes.Select(c => Math.Round(c, 3)));
        }

        [Fact]
        public void NoSideGivesNoToePoints()
        {
            Assert.Null(BL.GetCut_FillToePoints(1, 2, MathFunctions.CutandFillSlopes.None, new double[] { 0, 3, 5, 10, 3, 5 }));
        }
    }
}

/*
 * Tests that BL.TriangulatePoints builds a Delaunay TIN covering the points' hull and merges
 * repeated plan positions, and that BL.AddAECPoint skips a point already listed. The "BL state"
 * collection is shared with the surface tests, so xUnit never runs these classes in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AEC.DelaunayTriangulator;
using TerrainLib;
using Xunit;

namespace TerrainLib.Tests
{
    [Collection("BL state")]
    public class TriangulationTests
    {
        static bool InCircumcircle(Triangle t, Point p)
        {
            double ax = t.Vertex1.X - p.X, ay = t.Vertex1.Y - p.Y;
            double bx = t.Vertex2.X - p.X, by = t.Vertex2.Y - p.Y;
            double cx = t.Vertex3.X - p.X, cy = t.Vertex3.Y - p.Y;
            // Incircle determinant with p moved to the origin; it is positive when p lies inside
            // the circumcircle of a counterclockwise triangle.
            double det = (ax * ax + ay * ay) * (bx * cy - cx * by) - (bx * bx + by * by) * (ax * cy - cx * ay) + (cx * cx + cy * cy) * (ax * by - bx * ay);
            // Multiplying by the orientation sign makes the test work for clockwise triangles too;
            // the 1e-9 margin lets cocircular points count as outside.
            double orient = (t.Vertex2.X - t.Vertex1.X) * (t.Vertex3.Y - t.Vertex1.Y) - (t.Vertex2.Y - t.Vertex1.Y) * (t.Vertex3.X - t.Vertex1.X);
            return det * Math.Sign(orient) > 1e-9;
        }

        static double Area(Triangle t)
        {
            return MathFunctions.GetAreaofTriangle(new[] { t.Vertex1.X, t.Vertex1.Y }, new[] { t.Vertex2.X, t.Vertex2.Y }, new[] { t.Vertex3.X, t.Vertex3.Y });
        }

        [Fact]
        public void TriangulatePointsGivesADelaunayTinOverTheHull()
        {
            var random = new Random(7);
            // The four corners fix the hull at h = 4, so 44 points give 2 × 44 − 2 − 4 = 82
            // triangles.
            var points = new List<Point> { new Point(0, 0, 1, "a"), new Point(50, 0, 2, "a"), new Point(50, 40, 3, "a"), new Point(0, 40, 4, "a") };
            for (int i = 0; i < 40; i++)
                points.Add(new Point(1 + random.NextDouble() * 48, 1 + random.NextDouble() * 38, random.NextDouble() * 10, "a"));

            var triangles = BL.TriangulatePoints(points);

            // A triangulation of n points with h on the hull has 2n - 2 - h triangles.
            Assert.Equal(2 * points.Count - 2 - 4, triangles.Count);
            // The triangles must tile the 50 by 40 rectangle, 2000 in all, with no gaps or
            // overlaps.
            Assert.Equal(50 * 40, triangles.Sum(Area), 6);
            Assert.DoesNotContain(triangles, t => points.Any(p => InCircumcircle(t, p)));
            // The vertices are the points given, with their levels.
            Assert.All(triangles, t => Assert.Contains(t.Vertex1, points));
        }

        [Fact]
        public void PointsRepeatingAPlanPositionAreTriangulatedOnce()
        {
            // The fourth point repeats (0, 0) at another level, leaving one triangle of area 10 ×
            // 10 / 2 = 50.
            var points = new List<Point> { new Point(0, 0, 1), new Point(10, 0, 1), new Point(0, 10, 1), new Point(0, 0, 5) };

            var triangles = BL.TriangulatePoints(points);

            Assert.Single(triangles);
            Assert.Equal(50, Area(triangles[0]), 6);
        }

        [Fact]
        public void AddAECPointDropsAPointAlreadyInTheList()
        {
            var list = new List<Point>();

            BL.AddAECPoint(ref list, 1, 2, 3, "first");
            BL.AddAECPoint(ref list, 1, 2, 3, "second");
            BL.AddAECPoint(ref list, 1, 2, 4);

            // "second" matches all three coordinates and is dropped; (1, 2, 4) differs in level
            // and is kept.
            Assert.Equal(2, list.Count);
            Assert.Equal("first", list[0].Desc);
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AEC.DelaunayTriangulator;
using TerrainLib;
using Xunit;

namespace TerrainLib.Tests
{
    /// <summary>The intersections and areas that the cross-section program relies on.</summary>
    public class MathFunctionsTests
    {
        [Fact]
        public void SegmentsCrossAtOnePointWithLevelAlongTheFirst()
        {
            var p = MathFunctions.GetIntersectPointTwoLines2D(new double[] { 0, 0, 2 }, new double[] { 10, 10, 12 }, new double[] { 0, 10 }, new double[] { 10, 0 }, false);

            Assert.Equal(new double[] { 5, 5, 7 }, p);
        }

        [Fact]
        public void SegmentsThatMissMeetOnlyWhenExtended()
        {
            var a1 = new double[] { 0, 0 };
            var a2 = new double[] { 1, 1 };
            var b1 = new double[] { 0, 10 };
            var b2 = new double[] { 10, 0 };

            Assert.Null(MathFunctions.GetIntersectPointTwoLines2D(a1, a2, b1, b2, false));
            Assert.Equal(new double[] { 5, 5, 0 }, MathFunctions.GetIntersectPointTwoLines2D(a1, a2, b1, b2, true));
        }

        [Fact]
        public void ParallelLinesHaveNoIntersection()
        {
            Assert.Null(MathFunctions.GetIntersectPointTwoLines2D(new double[] { 0, 0 }, new double[] { 10, 0 }, new double[] { 0, 1 }, new double[] { 10, 1 }, true));
        }

        [Fact]
        public void LineMeetsTheClosingEdgeOfAPolylineFirst()
        {
            var square = new double[] { 0, 0, 10, 0, 10, 10, 0, 10 };

            var p = MathFunctions.GetIntersection_PolylineAndLine(square, new double[] { -5, 5 }, new double[] { 15, 5 });

            Assert.Equal(new double[] { 0, 5, 0 }, p);
        }

        [Fact]
        public void ClosingEdgeIsCrossedAtAnyAngleAndAnUncrossedArcLeavesNoPoint()
        {
            var square = new double[] { 0, 0, 10, 0, 10, 10, 0, 10 };

            // The line runs at about 169 degrees: it crosses the closing edge and the right edge.
            var points = MathFunctions.GetMultiIntersection_PolylineAndLine(square, new double[] { 20, 0 }, new double[] { -20, 8 }, false);
            Assert.Equal(new[] { "0,4", "10,2" }, points.Select(p => Math.Round(p[0], 6) + "," + Math.Round(p[1], 6)));

            // The closing edge, bulged by the first bulge, is not crossed: the right edge is.
            var p1 = MathFunctions.GetIntersection_PolylineAndLine(square, new double[] { 0.5, 0, 0, 0 }, new double[] { 20, 5 }, new double[] { 5, 5 }, true);
            Assert.Equal(new double[] { 10, 5 }, p1.Take(2).Select(v => Math.Round(v, 6)));
        }

        [Fact]
        public void VerticalLinesCrossCirclesAndArcs()
        {
            // The circle through (2,0), (8,0), (10,2)... meets each side of the square twice.
            var points = MathFunctions.IntersectionPointsOfPolylineAndCircle(new double[] { 5, 5 }, Math.Sqrt(34), new double[] { 0, 0, 10, 0, 10, 10, 0, 10 });
            Assert.Equal(new[] { "0,2", "0,8", "10,2", "10,8", "2,0", "2,10", "8,0", "8,10" }, points.Select(p => Math.Round(p[0], 6) + "," + Math.Round(p[1], 6)).OrderBy(t => t, StringComparer.Ordinal));

            // The half circle of bulge 1 over (0,0)-(10,0) is crossed at its middle.
            var p1 = MathFunctions.GetIntersection_PolylineAndLine(new double[] { 0, 0, 10, 0 }, new double[] { 1, 0 }, new double[] { 5, -10 }, new double[] { 5, 10 }, false);
            Assert.Equal(new double[] { 5, -5 }, p1.Take(2).Select(v => Math.Round(v, 6)));
        }

        [Fact]
        public void PolylinesCrossingsAreListedAsTriples()
        {
            var p = MathFunctions.PointOfInterSectionOfTwoLWPolylines(new double[] { -5, 5, 15, 5 }, 3, new double[] { 0, 0, 10, 0, 10, 10, 0, 10, 0, 0 }, 0);

            Assert.Equal(new double[] { 10, 5, 3, 0, 5, 3 }, p);
        }

        [Fact]
        public void PolygonAreaIsTheSameEitherWayRound()
        {
            var lShape = new double[] { 0, 0, 10, 0, 10, 4, 4, 4, 4, 10, 0, 10 };
            var reversed = new double[] { 0, 10, 4, 10, 4, 4, 10, 4, 10, 0, 0, 0 };

            Assert.Equal(64, MathFunctions.GetAreaOfPolygon2D(lShape));
            Assert.Equal(64, MathFunctions.GetAreaOfPolygon2D(reversed));
        }

        [Fact]
        public void EmbankmentCrossSectionIsAllFill()
        {
            double cut, fill;
            double[] toeLeft, toeRight;
            var ground = new double[] { -20, 0, 20, 0 };
            var formation = new double[] { -5, 1, 5, 1 };

            MathFunctions.CrossSectionsOfTwoLines_Mod(ground, formation, 1, 2, 1, 2, 3, out cut, out fill, MathFunctions.CutandFillSlopes.Both, out toeLeft, out toeRight);

            // A trapezoid 10 wide on top, 14 at the bottom (2 to 1 side slopes) and 1 high.
            Assert.Equal(12, fill);
            Assert.Equal(0, cut);
            Assert.Equal(new double[] { -7, 0 }, toeLeft.Take(2).Select(v => Math.Round(v, 9)));
            Assert.Equal(new double[] { 7, 0 }, toeRight.Take(2).Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void CuttingCrossSectionIsAllCut()
        {
            double cut, fill;

            MathFunctions.CrossSectionsOfTwoLines_Mod(new double[] { -20, 0, 20, 0 }, new double[] { -5, -1, 5, -1 }, 1, 2, 1, 2, 3, out cut, out fill, MathFunctions.CutandFillSlopes.Both);

            // 10 wide at the bottom, 12 at the ground (1 to 1 side slopes), 1 deep.
            Assert.Equal(11, cut);
            Assert.Equal(0, fill);
        }

        [Fact]
        public void GroundLineIsCarriedOnLevelPastEachOfItsEnds()
        {
            double cut, fill;

            // The ground rises from (-10,0) to (5,15). The right cut slope meets it only on its
            // level run past that end, at (8,15); the left fill slope meets it at (-23,0).
            MathFunctions.CrossSectionsOfTwoLines(new double[] { -10, 0, 5, 15 }, new double[] { -3, 10, 3, 10 }, 1, 2, 3, out cut, out fill, MathFunctions.CutandFillSlopes.Both);

            Assert.Equal(15, cut);
            Assert.Equal(80, fill);
            // At x = 8 the level run is at 15, above a formation end at 14.98: the right side is cut.
            int left, right;
            MathFunctions.CheckIfIsCutORFill(new double[] { -10, 0, 5, 15 }, new double[] { -3, 10, 8, 14.98 }, 3, out left, out right);
            Assert.Equal(-1, right);
        }

        [Fact]
        public void WithoutSideSlopesTheSidesAreVertical()
        {
            double cut, fill;

            MathFunctions.CrossSectionsOfTwoLines_Mod(new double[] { -20, 0, 20, 0 }, new double[] { -5, 1, 5, 1 }, 1, 2, 1, 2, 3, out cut, out fill, MathFunctions.CutandFillSlopes.None);

            Assert.Equal(10, fill);
        }

        [Fact]
        public void FormationOutOfReachOfTheGroundLineIsRejected()
        {
            double cut, fill;

            var e = Assert.Throws<InvalidOperationException>(() => MathFunctions.CrossSectionsOfTwoLines_Mod(new double[] { -20, 5000, 20, 5000 }, new double[] { -5, 1, 5, 1 }, 1, 2, 1, 2, 3, out cut, out fill, MathFunctions.CutandFillSlopes.Both));

            Assert.Contains("Left Edge", e.Message);
        }

        /// <summary>A design triangle given by its corners' x, y and rise above the ground.</summary>
        static Triangle Face(params double[] v)
        {
            Func<int, Point> corner = i => new Point(v[i], v[i + 1], 0.1 * (v[i] + v[i + 1]) + v[i + 2]);
            return new Triangle(corner(0), corner(3), corner(6));
        }

        static double[] Volumes(double scanRadius, params Triangle[] design)
        {
            // The ground: the plane z = 0.1 (x + y) over the square 0..10.
            var ground = new List<Triangle>
            {
                new Triangle(new Point(0, 0, 0), new Point(10, 0, 1), new Point(10, 10, 2)),
                new Triangle(new Point(0, 0, 0), new Point(10, 10, 2), new Point(0, 10, 1))
            };
            var surface = design.ToList();
            double cut, fill;
            MathFunctions.GetVolumebetweenTwoTerrains(ref ground, ref surface, scanRadius, out cut, out fill);
            return new[] { Math.Round(cut, 3), Math.Round(fill, 3) };
        }

        [Fact]
        public void VolumeBetweenTwoSurfacesSplitsACrossingTriangleIntoCutAndFill()
        {
            // Up 1 at one corner and down 1 at the other two: a pyramid of fill over the corner's
            // 0.5 and cut under the rest, 1.5 * (0 + 0 + 1 + 1) / 4.
            Assert.Equal(new[] { 0.75, 0.167 }, Volumes(100, Face(1, 1, 1, 3, 1, -1, 1, 3, -1)));
            // Down 1 at one corner: a pyramid of cut, and fill of 0.75 over the rest, not rounded.
            Assert.Equal(new[] { 0.167, 0.75 }, Volumes(100, Face(1, 1, 1, 3, 1, -1, 3, 3, 1)));
            // A corner past the ground's edge adds no depth, whatever the triangle before had:
            // 2 * 3 / 3 under the first, 2 * 1 / 3 under the second.
            Assert.Equal(new[] { 2.667, 0.0 }, Volumes(100, Face(1, 1, -1, 3, 1, -1, 1, 3, -1), Face(9, 9, -1, 11, 9, -1, 9, 11, -1)));
            // Ground triangles with a side over the scan radius are passed over at every corner.
            Assert.Equal(new[] { 0.0, 0.0 }, Volumes(5, Face(1, 1, -1, 3, 1, -1, 1, 3, -1)));
        }

        [Fact]
        public void CentroidOfAnLShapeWeighsItsEars()
        {
            var c = MathFunctions.GetCentroidOfPolyline(new double[] { 0, 0, 10, 0, 10, 4, 4, 4, 4, 10, 0, 10 });

            // The 10 x 4 strip (centroid 5,2) and the 4 x 6 block (centroid 2,7): (5*40 + 2*24) / 64.
            Assert.Equal(3.875, c[0], 9);
            Assert.Equal(3.875, c[1], 9);
        }
    }
}

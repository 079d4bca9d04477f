using System;
using System.Collections.Generic;
using System.Linq;
using AEC.DelaunayTriangulator;
using TerrainLib;
using Xunit;

namespace TerrainLib.Tests
{
    /// <summary>Point filters, segmentation and offsets of polylines.</summary>
    [Collection("BL state")]
    public class PolylineTests
    {
        // An L-shaped outline: the square 10 x 10 without its upper-right 6 x 6 corner.
        static readonly double[] LShape = { 0, 0, 10, 0, 10, 4, 4, 4, 4, 10, 0, 10 };

        static List<Point> Probes()
        {
            return new List<Point> { new Point(2, 2, 1), new Point(8, 2, 1), new Point(2, 8, 1), new Point(8, 8, 1), new Point(12, 2, 1) };
        }

        [Fact]
        public void EarCutOutlineKeepsThePointsInside()
        {
            var probes = Probes();

            var inside = BL.RemovePointsOnSelectedArea(ref probes, LShape, false, false);

            Assert.Equal(new[] { "2,2", "8,2", "2,8" }, inside.Select(p => p.X + "," + p.Y));
        }

        [Fact]
        public void CrossingCountRemovesThePointsInside()
        {
            // Each probe's ray to the right crosses the outline at least once.
            var probes = new List<Point> { new Point(2, 2, 1), new Point(-2, 2, 1), new Point(2, 8, 1), new Point(-2, 8, 1) };

            var outside = BL.RemovePointsOnSelectedArea(probes, LShape, false, true);

            Assert.Equal(new[] { "-2,2", "-2,8" }, outside.Select(p => p.X + "," + p.Y));
        }

        [Fact]
        public void SegmentationStationsTheNodesAndIntervals()
        {
            var result = MathFunctions.PolylineSegmentation(4, 7, new List<double> { 0, 0, 0 }, MathFunctions.PointsMode.NodesInterval, new double[] { 0, 0, 10, 0, 10, 6 });

            // Points every 4 along the run, plus the corner at 10 and the end at 16.
            Assert.Equal(new double[] { 0, 0, 4, 0, 8, 0, 10, 0, 10, 2, 10, 6 }, (List<double>)result[0]);
            Assert.Equal(new double[] { 0, 4, 8, 10, 12, 16 }, (List<double>)result[1]);
            Assert.Equal(new[] { 0, 6 }, (List<int>)result[2]);
        }

        [Fact]
        public void RoundedSegmentationStationsEverySegmentFromTheFirst()
        {
            var result = MathFunctions.DPolylineSegmentation(10, 0, new List<double> { 0, 0, 0 }, MathFunctions.PointsMode.Interval, new double[] { 0, 0, 25, 0, 25, 20 });

            // Every 10 along the run, carried round the corner, and the end at 45.
            Assert.Equal(new double[] { 0, 0, 10, 0, 20, 0, 25, 5, 25, 15, 25, 20 }, (List<double>)result[0]);
            Assert.Equal(new double[] { 0, 10, 20, 30, 40, 45 }, (List<double>)result[1]);

            // A first segment that is an arc: the half circle under (0,0)-(10,0), 5 * PI long.
            result = MathFunctions.DPolylineSegmentation(5, 0, new List<double> { 1, 0 }, MathFunctions.PointsMode.Interval, new double[] { 0, 0, 10, 0 });
            Assert.Equal(new double[] { 0, 5, 10, 15, 15.708 }, (List<double>)result[1]);
        }

        [Fact]
        public void RepeatedVerticesAreDroppedWithTheBulgeOfEachSegmentKept()
        {
            // (10,0) stands twice: the arc of bulge 0.5 leaves the second one.
            var coords = new double[] { 0, 0, 10, 0, 10, 0, 20, 0, 20, 10 };
            var bulges = new double[] { 0.1, 0, 0.5, 0.2, 0 };

            MathFunctions.RemovingDuplicateVrtex(ref coords, ref bulges, false, 4);

            Assert.Equal(new double[] { 0, 0, 10, 0, 20, 0, 20, 10 }, coords);
            Assert.Equal(new[] { 0.1, 0.5, 0.2, 0 }, bulges);

            // The extrusion hands back its path as swept, without the repeated vertex.
            var path = new double[] { 0, 0, 0, 10, 0, 0, 10, 0, 0, 10, 10, 0 };
            var rings = MathFunctions.ExturdeAlongthePathin3D(ref path, new double[] { 0, 0, 0, 1, 0, 0 }, new double[] { 0, 0, 0 }, false);
            Assert.Equal(new double[] { 0, 0, 0, 10, 0, 0, 10, 10, 0 }, path);
            Assert.Equal(3, rings.Count);
        }

        [Fact]
        public void RoadEdgesLieEitherSideOfTheCentreLine()
        {
            List<double> left, right;

            MathFunctions.GetRoadPoints(new List<double> { 0, 0, 10, 0, 20, 0 }, 3, out left, 4, out right);

            // Eastward, the right edge is 4 to the south of the middle vertex, the left 3 to the north.
            Assert.Equal(new double[] { 10, -4 }, right.Skip(2).Take(2).Select(v => Math.Round(v, 9)));
            Assert.Equal(new double[] { 10, 3 }, left.Skip(2).Take(2).Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void OffsetPointsMovesEachVertexAlongTheBisector()
        {
            var result = BL.OffsetPoints(new double[] { 0, 0, 5, 10, 0, 5, 10, 10, 5 }, true, BL.CarriagewaySide.both, 2);

            // The second side comes first: left of the direction of travel, the inner side of
            // the turn, where the corner moves 2 along the bisector.
            Assert.Equal(new[] { 0, 2, 5, 8.5858, 1.4142, 5, 8, 10, 5 }, ((double[])result[0]).Select(c => Math.Round(c, 4)));
            Assert.Equal(new[] { 0, -2, 5, 11.4142, -1.4142, 5, 12, 10, 5 }, ((double[])result[1]).Select(c => Math.Round(c, 4)));
        }

        [Fact]
        public void OffsetPointsOfA2DLineKeepEveryVertex()
        {
            var result = BL.OffsetPoints(new double[] { 0, 0, 10, 0, 20, 0, 30, 0 }, false, BL.CarriagewaySide.left, 2);

            Assert.Equal(new[] { 0, 2, 10, 2, 20, 2, 30, 2.0 }, ((double[])result[0]).Select(c => Math.Round(c, 6)));
        }
    }
}

using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace GARDENIA.Tests
{
    /// <summary>The plain geometry and file writers that the commands rest on.</summary>
    public class HelperTests
    {
        static Line3D L(double x1, double y1, double x2, double y2)
        {
            return new Line3D(new[] { x1, y1, 0 }, new[] { x2, y2, 0 });
        }

        [Fact]
        public void TopDefinitionTracesTheOutlineOutFromTheCentreOnBothSides()
        {
            var lines = new List<Line3D> { L(-5, 1, 0, 2), L(0, 2, 5, 1), L(-10, 0, -5, 1), L(5, 1, 10, 0) };
            var left = new List<double>();
            var right = new List<double>();

            TopDefinition.GetTopDefinitions(new double[] { 0, 0, 0 }, lines, ref left, ref right);

            Assert.Equal(new double[] { 0, 2, -5, 1, -10, 0 }, left);
            Assert.Equal(new double[] { 0, 2, 5, 1, 10, 0 }, right);
        }

        [Fact]
        public void TopDefinitionFollowsTheUpperBranchWhereTwoSegmentsMeet()
        {
            var lines = new List<Line3D> { L(-5, 1, 0, 2), L(-10, 0, -5, 1), L(-8, 3, -5, 1) };
            var left = new List<double>();
            var right = new List<double>();

            TopDefinition.GetTopDefinitions(new double[] { 0, 0, 0 }, lines, ref left, ref right);

            Assert.Equal(new double[] { 0, 2, -5, 1, -8, 3 }, left);
            Assert.Empty(right);
        }

        [Fact]
        public void SegmentsAreAdjacentOnlyWhenTheyShareAnEndPoint()
        {
            Assert.True(L(0, 0, 5, 5).IsAdjacent(L(7, 1, 5, 5)));
            Assert.False(L(0, 0, 5, 5).IsAdjacent(L(1, 1, 4, 4)));
        }

        [Fact]
        public void BoxBlockIsWrittenAsSixFacesUpToItsHeight()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            DXF.WriteDXFSolidBoxBlockReference(new double[] { 10, 20, 1 }, 4, 2, 3, new double[] { 0, 0, 0 }, 0);

            var lines = File.ReadAllLines(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "SolidBoxBlockRefFile.dxf"));
            Assert.Equal(6, lines.Count(l => l == "3DFACE"));
            var levels = Enumerable.Range(0, lines.Length - 1).Where(i => lines[i] == "30" || lines[i] == "31" || lines[i] == "32" || lines[i] == "33").Select(i => double.Parse(lines[i + 1], CultureInfo.InvariantCulture)).Distinct().OrderBy(z => z);
            Assert.Equal(new double[] { 0, 1, 4 }, levels);
            Assert.Contains("INSERT", lines);
        }

        [Fact]
        public void FaceIsWrittenWithItsFourCornersInOrder()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var lines = new List<string>();

            DXF.WriteDXF_3DFace(new double[] { 0, 0, 0 }, new double[] { 1, 0, 0.5 }, new double[] { 1, 1, 0.5 }, new double[] { 0, 1, 0 }, ref lines);

            Assert.Equal(new[] { "0", "3DFACE", "100", "AcdbFace", "8", "3DFLayer", "10", "0", "20", "0", "30", "0", "11", "1", "21", "0", "31", "0.5" }, lines.Take(18));
            Assert.Equal(new[] { "13", "0", "23", "1", "33", "0" }, lines.Skip(lines.Count - 6));
        }
    }
}

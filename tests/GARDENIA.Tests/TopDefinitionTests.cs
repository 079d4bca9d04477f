using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadHost;
using Xunit;
using static GARDENIA.Tests.PlanDriver;

namespace GARDENIA.Tests
{
    /// <summary>The top-definition commands on a plan and on a cross section, as the host runs them.</summary>
    [Collection("host")]
    public class TopDefinitionTests
    {
        static string[] Rows(string file)
        {
            return System.IO.File.ReadAllLines(file);
        }

        [Fact]
        public void OffsetsFromDrgPlanDrawsTheCentreLineAndWritesTheKerbOffsets()
        {
            var db = Open("TopDefPlan.dxf");
            Type("Kerb");
            string csv = Path.Combine(NewFolder(), "offsets.csv");

            Run("OffsetsFromDrgPlan", Fields("10", "30", "8", Path.Combine(Data, "TopDefCamber.csv"), csv), Click("OK"));

            // Every station, the last one too, gets the rays of its corridor: the kerb line at 3.5
            // left, the kerb polyline at 3.5 right (4 at station 30, where it bends out) and, at
            // station 20 only, the bellmouth arc at 5 right.
            Assert.Equal(new[]
            {
                "10.000,LEFT,-3.500,-2.500%", "10.000,RIGHT,3.500,-3.000%",
                "20.000,LEFT,-3.500,-2.500%", "20.000,RIGHT,3.500,-3.000%,5.000,-3.000%",
                "30.000,LEFT,-3.500,-2.500%", "30.000,RIGHT,4.000,-3.000%"
            }, Rows(csv));
            var all = Host.AllEntities(db).ToList();
            Assert.Equal(new[] { new Point3d(0, 10, 100.5), new Point3d(0, 20, 101), new Point3d(0, 30, 101.5) }, all.OfType<Polyline3d>().Single().ListPoints());
            Assert.Equal(new[] { "+010", "+020", "+030" }, all.OfType<DBText>().Where(t => t.Layer != "Notes").Select(t => t.TextString));
            var stations = all.OfType<BlockReference>().ToList();
            Assert.Equal(new[] { new Point3d(0, 10, 100.5), new Point3d(0, 20, 101), new Point3d(0, 30, 101.5) }, stations.Select(b => b.Position));
            Assert.All(stations, b => Assert.Equal(Math.PI, b.Rotation, 9));
            // Each station's two rays get a green copy of the arc.
            Assert.Equal(6, all.OfType<Polyline>().Count(p => p.ColorIndex == 3));
            // FLATTEN put the kerbs on the plan.
            Assert.All(all.Where(e => e.Layer == "Kerb"), e => Assert.All(e.ListPoints(), p => Assert.Equal(0, p.Z)));
        }

        [Fact]
        public void TopDefinitionTopObjectsDrawsBothSidesWithTheirShoulderBreakPoints()
        {
            var db = Open("TopDefSections.dxf");
            string csv = Path.Combine(NewFolder(), "topdef.csv");
            // Whole drawing (kept for the later boundary checks), the crust layer, a rotated dimension, the section frame.
            Type("", Handle(db, "Crust"), Handle(db, "Dims"), Handle(db, "Frame"));

            Run("TopDefinitionTopObjects", Then(Click("Yes"), Click("OK"), Click("Yes"), Click("No"), Click("OK"), File(csv), Ok(3)));

            // Each side runs out from the centre and ends at its shoulder break point.
            Assert.Equal(new[]
            {
                "0.100,Left,8,-2.000%", "0.100,Left,10,-25.000%", "0.100,Left,8,-25.000%",
                "0.100,Right,8,-2.000%", "0.100,Right,10,-25.000%", "0.100,Right,8,-25.000%"
            }, Rows(csv));
            var sides = Host.AllEntities(db).OfType<Polyline>().Where(p => p.ColorIndex == 6).ToList();
            Assert.Equal(new[] { 20, 10, 12, 9.84, 10, 9.34, 12, 9.84 }, sides[0].ListPoints().SelectMany(p => new[] { p.X, p.Y }));
            Assert.Equal(new[] { 20, 10, 28, 9.84, 30, 9.34, 28, 9.84 }, sides[1].ListPoints().SelectMany(p => new[] { p.X, p.Y }));
            Assert.Equal(new[] { new Point3d(12, 9.84, 0), new Point3d(28, 9.84, 0) }, Host.AllEntities(db).OfType<DBPoint>().Where(p => p.Layer == "SBP").Select(p => p.Position));
        }
        [Fact]
        public void TopDefinitionEquationWritesTheOffsetsAndSlopesOfAPickedPolyline()
        {
            var db = Open("TopDefSections.dxf");
            string csv = Path.Combine(NewFolder(), "equation.csv");
            Type(Handle(db, "TopDef"));

            Run("TopDefinitionEquation", Then(File(csv), Ok(3)));

            // The polyline runs left to right: the left rows measure back from its right end,
            // each slope rising outward (to the left) as on the right side, so the same section.
            Assert.Equal(new[]
            {
                "0+000,Left,2,25.000%", "0+000,Left,10,2.000%", "0+000,Left,18,-2.000%", "0+000,Left,20,-25.000%",
                "0+000,Right,2,25.000%", "0+000,Right,10,2.000%", "0+000,Right,18,-2.000%", "0+000,Right,20,-25.000%"
            }, Rows(csv));
        }

        [Fact]
        public void TopDefinitionEquationReadsAPolylineDrawnRightToLeftAsTheSameSection()
        {
            var db = Open("TopDefSections.dxf");
            string csv = Path.Combine(NewFolder(), "equation.csv");
            var top = (AutoCAD.AcadLWPolyline)Host.AllEntities(db).First(e => e.Layer == "TopDef").AcadObject;
            var xy = (double[])top.Coordinates;
            top.Coordinates = Enumerable.Range(0, xy.Length / 2).Reverse().SelectMany(i => new[] { xy[2 * i], xy[2 * i + 1] }).ToArray();
            Type(Handle(db, "TopDef"));

            Run("TopDefinitionEquation", Then(File(csv), Ok(3)));

            // Every segment of the right side, the outermost too, with its slope.
            Assert.Equal(new[]
            {
                "0+000,Left,2,25.000%", "0+000,Left,10,2.000%", "0+000,Left,18,-2.000%", "0+000,Left,20,-25.000%",
                "0+000,Right,2,25.000%", "0+000,Right,10,2.000%", "0+000,Right,18,-2.000%", "0+000,Right,20,-25.000%"
            }, Rows(csv));
        }

        [Fact]
        public void TopDefinitionsFollowTwoVerticalSegmentsEndToEndAndStop()
        {
            // The left side steps down a kerb face drawn as two vertical segments.
            var lines = new System.Collections.Generic.List<Line3D>
            {
                new Line3D(new double[] { 0, 10, 0 }, new double[] { -5, 10, 0 }),
                new Line3D(new double[] { -5, 9, 0 }, new double[] { -5, 10, 0 }),
                new Line3D(new double[] { -5, 8, 0 }, new double[] { -5, 9, 0 }),
                new Line3D(new double[] { 0, 10, 0 }, new double[] { 5, 10, 0 })
            };
            var left = new System.Collections.Generic.List<double>();
            var right = new System.Collections.Generic.List<double>();

            var run = System.Threading.Tasks.Task.Run(() => TopDefinition.GetTopDefinitions(new double[] { 0, 20, 0 }, lines, ref left, ref right));

            Assert.True(run.Wait(10000));
            Assert.Equal(new double[] { 0, 10, -5, 10, -5, 9, -5, 8 }, left);
            Assert.Equal(new double[] { 0, 10, 5, 10 }, right);
        }

        [Fact]
        public void GenerateShoulderBreakPointsMarksTheDimensionPointsOverTheArcs()
        {
            var db = Open("TopDefSections.dxf");
            string csv = Path.Combine(NewFolder(), "sbp.csv");
            Type("", Handle(db, "Dims"), Handle(db, "Crust"), Handle(db, "Frame"));

            Run("GenerateShoulderBreakPoints", Then(Click("Yes"), Click("Yes"), Click("Yes"), Click("OK"), Click("OK"), File(csv), Ok(2)));

            Assert.Equal(new[] { "0_100_LEFT,12,9.84,0", "0_100_RIGHT,28,9.84,0" }, Rows(csv));
            Assert.Equal(new[] { new Point3d(12, 9.84, 0), new Point3d(28, 9.84, 0) }, Host.AllEntities(db).OfType<DBPoint>().Where(p => p.Layer == "SBP").Select(p => p.Position));
            Assert.Equal(34, db.Pdmode);
        }
        [Fact]
        public void TDStretchesFromPlanJoinsTheTouchingPiecesOfTheCurrentLayer()
        {
            var db = Open("TopDefStretches.dxf");
            // The polyline from (20,10) to (20,20) is a half circle round (20,15), bulging east.
            Host.AllEntities(db).OfType<Polyline>().First().SetBulgeAt(0, 1);
            Type(Handle(db, "Frame"));

            Run("TDStretchesFromPlan");

            // Line, arc (in chords about 10 long) and polyline (in stations 1 apart along its arc)
            // join end to end; the far line stays alone.
            var joined = Host.AllEntities(db).OfType<Polyline>().Where(p => p.ColorIndex == 2).ToList();
            Assert.Equal(2, joined.Count);
            var points = joined[0].ListPoints();
            Assert.Equal(new[] { 0, 0, 10, 0, 10, 0, Math.Round(10 + 10 * Math.Sin(1), 9), Math.Round(10 - 10 * Math.Cos(1), 9), 20, 10 },
                points.Take(5).SelectMany(p => new[] { Math.Round(p.X, 9), Math.Round(p.Y, 9) }));
            var half = points.Skip(5).ToList();
            Assert.Equal(17, half.Count);
            Assert.Equal(new Point3d(20, 20, 0), half.Last());
            Assert.All(half, p => Assert.Equal(5, p.DistanceTo(new Point3d(20, 15, 0)), 6));
            Assert.Equal(25, half.Max(p => p.X), 1);
            Assert.Equal(new[] { new Point3d(30, 0, 0), new Point3d(40, 0, 0) }, joined[1].ListPoints());
        }
    }
}

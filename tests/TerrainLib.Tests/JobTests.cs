/*
 * Runs TerrainLib's BL jobs end to end against a drawing opened through CadHost, then checks the
 * files they write, the entities they draw and the rows they leave in BL's data set. Every test
 * object opens a host document, loads BL's CAD link, gives BL a fresh TerrainData and clears its
 * boundary table, because BL keeps all of this in static fields. The xunit collection stops these
 * tests from running in parallel. Ground fills BL's points, triangles and level range with a
 * sloped survey, Poly and Answer set up entities and prompt replies, a timer dismisses modal
 * boxes, and Row turns file lines into rounded numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AEC.DelaunayTriangulator;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD;
using TerrainLib;
using Xunit;
using Point = AEC.DelaunayTriangulator.Point;

namespace TerrainLib.Tests
{
    /// <summary>
    /// TerrainLib's jobs through BL on the CAD host stand-in, as a caller runs them: the host's
    /// prompts get their answers, and the message boxes are answered OK (or Cancel, Abort, No).
    /// </summary>
    [Collection("BL state")]
    public class JobTests : IDisposable
    {
        /// <summary>
        /// The database of the document opened in the constructor; tests list its entities through
        /// CadHost.Host.AllEntities to see what a job drew.
        /// </summary>
        readonly Database db;
        /// <summary>
        /// A GUID makes the folder unique to each test object, so output files never clash between
        /// tests; Dispose deletes it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "terrain-jobs-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Jobs are called directly and never run on this worker; progress reporting is switched on
        /// because BackgroundWorker.ReportProgress throws InvalidOperationException when it is off.
        /// </summary>
        readonly BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
        /// <summary>
        /// A WinForms timer ticks only on a thread that pumps messages; a modal box runs its own
        /// message loop, so the timer fires while the box blocks the job.
        /// </summary>
        readonly System.Windows.Forms.Timer boxes = new System.Windows.Forms.Timer { Interval = 50 };

        public JobTests()
        {
            // Number files such as "7.0000" and inputs such as "0,-50" must use a dot for the
            // decimal point whatever the machine's culture is.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Directory.CreateDirectory(dir);
            db = CadHost.Host.Open(null).Database;
            // Poly, Edge and the handles passed to Answer all reach the drawing through
            // BL.objACAD, so this call must come before any of them.
            BL.LoadACAD();
            // BL's data set and boundary table are static and keep their rows between tests, so
            // each test starts them again from empty.
            BL.dsTerrainData = new TerrainData();
            BL.htBoundaries.Clear();
            boxes.Tick += (s, e) =>
            {
                // The last visible modal form is the box on top, the one currently blocking.
                Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (box != null)
                    new[] { "OK", "Cancel", "Abort", "No" }.Select(t => box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == t)).First(b => b != null).PerformClick();
            };
            // Started here so that a box raised during any test is answered.
            boxes.Start();
        }

        public void Dispose()
        {
            // The timer is stopped before the folder goes, so no tick runs during the teardown.
            boxes.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>Survey points on a grid 0..100 (nudged off the grid), levels 90 + slope * x.</summary>
        static void Ground(double slope)
        {
            // A fixed seed gives the same nudges on every run, so the levels and positions the
            // tests check stay the same.
            var random = new Random(5);
            var points = new List<Point>();
            // An 11 by 11 grid gives 121 points.
            for (int i = 0; i <= 10; i++)
                for (int j = 0; j <= 10; j++)
                {
                    // Rows and columns 0 and 10 are not nudged, so the border stays exactly on 0
                    // and 100 and the survey covers the square 0..100. For example i = 3 gives x
                    // between 29.5 and 30.5.
                    double x = i * 10 + (i % 10 == 0 ? 0 : random.NextDouble() - 0.5), y = j * 10 + (j % 10 == 0 ? 0 : random.NextDouble() - 0.5);
                    points.Add(new Point(x, y, 90 + slope * x, "GROUND"));
                }
            BL.PointsList = points;
            // A separate copy, so a job that reorders or edits PointsList leaves the file order in
            // PointsListOrderRetained unchanged.
            BL.PointsListOrderRetained = points.ToList();
            BL.TriangleList = BL.TriangulatePoints(points);
            // The level range follows from the plane for slope 0 or more: slope 0.1 gives 90 to
            // 100, and slope 0 gives 90 to 90.
            BL.MinLevel = 90;
            BL.MaxLevel = 90 + slope * 100;
        }

        static AcadLWPolyline Poly(bool closed, params double[] xy)
        {
            // The coordinates are flat x, y pairs: four pairs give a four-corner polyline.
            AcadLWPolyline pl = BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(xy);
            pl.Closed = closed;
            return pl;
        }

        static void Answer(params string[] lines)
        {
            // Each answer goes on its own line, and a final newline ends the last one. Call this
            // before the job prompts, because the prompts read from this reader.
            CadHost.Host.SetInput(new StringReader(string.Join("\n", lines) + "\n"));
        }

        /// <summary>
        /// This method hides System.IO.File, so the tests write System.IO.File in full when they
        /// mean the class.
        /// </summary>
        string File(string name)
        {
            return Path.Combine(dir, name);
        }

        static double[] Row(string line)
        {
            // v is only the target of TryParse. Fields that do not parse, such as a description or
            // a header word, are dropped. The rest are parsed again and rounded to 3 places, so
            // "9.0000,101.0000,210.5000,6.2500,TREE" becomes 9, 101, 210.5, 6.25.
            double v = 0;
            return line.Split(',').Where(t => double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out v)).Select(t => Math.Round(double.Parse(t, CultureInfo.InvariantCulture), 3)).ToArray();
        }

        [Fact]
        public void ImportPointsReadsTheColumnsOfTheFormatIntoGroups()
        {
            // The first line is a header and gives no point, since only three points are expected.
            // For example "1;100;200;5;GROUND" becomes X 200 from E, Y 100 from N and Z 5.
            System.IO.File.WriteAllLines(File("survey.txt"), new[] { "P;N;E;Z;D", "1;100;200;5;GROUND", "2;110;200;6;GROUND", "3;100;210;7.5;TREE" });
            var groups = new ArrayList();

            BL.ImportPoints(ref groups, "PNEZD", ';', new[] { File("survey.txt") }, worker);

            Assert.Equal(new[] { "GROUND", "TREE" }, groups.Cast<string>());
            Assert.Equal(new[] { "200,100,5,GROUND", "200,110,6,GROUND", "210,100,7.5,TREE" }, BL.PointsListOrderRetained.Select(p => p.X + "," + p.Y + "," + p.Z + "," + p.Desc));
            Assert.Equal(new[] { "GROUND", "GROUND", "TREE" }, CadHost.Host.AllEntities(db).OfType<DBPoint>().Select(p => p.Layer));
            Assert.Equal(new[] { 5, 7.5 }, new[] { BL.MinLevel, BL.MaxLevel });
            // Three points make exactly one triangle.
            Assert.Single(BL.TriangleList);
        }

        [Fact]
        public void ImportPointsTakesEachFileItsOwnLayoutRowAfterARowWithAnEmptyColumn()
        {
            System.IO.File.WriteAllLines(File("a.txt"), new[] { "1,100,200,5" });
            System.IO.File.WriteAllLines(File("b.txt"), new[] { "200,110,6,TREE" });
            var layouts = new System.Data.DataTable();
            foreach (string column in new[] { "P", "N", "E", "Z", "D" })
                layouts.Columns.Add(column, typeof(int));
            // The first file has no description column, left empty in its row.
            layouts.Rows.Add(1, 2, 3, 4, DBNull.Value);
            // Layout values are 1-based field positions, and 0 means no such field. In
            // "200,110,6,TREE", E = 1 gives 200, N = 2 gives 110, Z = 3 gives 6 and D = 4 gives
            // TREE.
            layouts.Rows.Add(0, 2, 1, 3, 4);
            var groups = new ArrayList();

            BL.ImportPoints(ref groups, "PNEZD", ',', new[] { File("a.txt"), File("b.txt") }, worker, layouts);

            Assert.Equal(new[] { "200,100,5", "200,110,6" }, BL.PointsListOrderRetained.Select(p => p.X + "," + p.Y + "," + p.Z));
        }

        [Fact]
        public void ImportPointsOfATwoColumnFormatGivesThemLevelZero()
        {
            System.IO.File.WriteAllLines(File("plan.txt"), new[] { "100,200", "110,200", "100,210" });
            var groups = new ArrayList();
            double min, max;

            // The reader on its own leaves the description empty, while both ImportPoints
            // overloads below put the points in the group "Points".
            var read = BL.ImportPointsFromFile(File("plan.txt"), "NE", ',', worker, out min, out max);
            BL.ImportPoints(ref groups, "NE", new[] { File("plan.txt") }, worker);
            var imported = BL.PointsList.ToList();
            BL.ImportPoints(ref groups, "NE", ',', new[] { File("plan.txt") }, worker);

            var expected = new[] { "200,100,0,Points", "200,110,0,Points", "210,100,0,Points" };
            Assert.Equal(new[] { "200,100,0,", "200,110,0,", "210,100,0," }, read.Select(p => p.X + "," + p.Y + "," + p.Z + "," + p.Desc));
            Assert.Equal(expected, imported.Select(p => p.X + "," + p.Y + "," + p.Z + "," + p.Desc));
            Assert.Equal(expected, BL.PointsList.Select(p => p.X + "," + p.Y + "," + p.Z + "," + p.Desc));
            Assert.Equal(new[] { 0.0, 0, 0, 0 }, new[] { min, max, BL.MinLevel, BL.MaxLevel });
        }

        [Fact]
        public void PointsFileWithNumbersHasAHeaderAndOneRowPerNumber()
        {
            var points = new List<Point> { new Point(200, 100, 5, "GROUND"), new Point(210.5, 101, 6.25, "TREE") };

            // The numbers 7 and 9 fill the Point column in the same order as the points.
            BL.WritePointsFileWithPointDescriptionandPointNo(points, File("points.csv"), new[] { 7, 9 });

            Assert.Equal(new[] { "Point,Northing,Easting,Elevation,Description", "7.0000,100.0000,200.0000,5.0000,GROUND", "9.0000,101.0000,210.5000,6.2500,TREE" }, System.IO.File.ReadAllLines(File("points.csv")));
        }

        [Fact]
        public void TerrainHasContoursAtEveryLevelAndTheBreaklinePoints()
        {
            Ground(0.1);
            BL.htPointsGroup = new Hashtable { { "GROUND", BL.PointsList.ToList() } };
            var groups = new ArrayList { "GROUND" };
            // The breakline lies on the surface: at x = 20 the plane gives 92 and at x = 80 it
            // gives 98. BL2's vertices also lie on the plane, so neither breakline bends the
            // contours.
            BL.dsTerrainData.BreakLines.Rows.Add("BL1", "20,50,92,80,50,98", false);
            // A short bent one whose two segments both cross the triangle the bend lies in.
            BL.dsTerrainData.BreakLines.Rows.Add("BL2", "53,60.5,95.3,55.3,56.4,95.53,59,54,95.9", false);

            // The 2 matches the step of the contour levels checked below, 90 to 100.
            BL.GenerateTerrain(ref groups, true, BL.ExistingSuface, "Terrain", 2, worker);

            // On the plane z = 90 + x / 10 the contour of level L runs along x = 10 (L - 90).
            var contours = CadHost.Host.AllEntities(db).OfType<Polyline3d>().ToList();
            // Sorted as strings, so "Contours 100" comes before "Contours 90".
            var levels = new[] { "Contours 100", "Contours 90", "Contours 92", "Contours 94", "Contours 96", "Contours 98" };
            Assert.Equal(levels, contours.Select(c => c.Layer).Distinct().OrderBy(l => l));
            // Substring(9) drops "Contours ", so "Contours 94" gives 94, and the contour must lie
            // at x = 40.
            Assert.All(contours, c => Assert.All(c.ListPoints(), v => Assert.Equal(10 * (double.Parse(c.Layer.Substring(9)) - 90), v.X, 2)));
            Assert.Equal(levels, CadHost.Host.AllEntities(db).OfType<BlockReference>().Select(b => b.Layer).Distinct().OrderBy(l => l));
            Assert.Equal(new[] { 32.0, 44, 56, 68 }, BL.PointsList.Where(p => p.Desc == "BL1").Select(p => Math.Round(p.X, 6)).OrderBy(x => x));
            Assert.Equal(BL.TriangleList.Count, CadHost.Host.AllEntities(db).OfType<Face>().Count(f => f.Layer == "Terrain"));
            // The triangles cover the 100 x 100 survey once, without overlaps.
            Assert.Equal(10000, BL.TriangleList.Sum(t => Math.Abs((t.Vertex2.X - t.Vertex1.X) * (t.Vertex3.Y - t.Vertex1.Y) - (t.Vertex3.X - t.Vertex1.X) * (t.Vertex2.Y - t.Vertex1.Y)) / 2), 6);
        }

        [Fact]
        public void LevelPadRecordsTheBoundaryAndTheCutAndFillAreasOfItsSections()
        {
            Ground(0.1);
            // A 24 x 20 rectangle, area 480. The ground at its sides is 93.8 at x = 38 and 96.2 at
            // x = 62.
            AcadLWPolyline pad = Poly(true, 38, 38, 62, 38, 62, 58, 38, 58);
            pad.Layer = "TAEC_Boundary";
            BL.objACAD.ActiveDocument.Layers.Add("CrossSections");
            // The boundary selection prompt reads this handle.
            Answer(pad.Handle);

            BL.SelectBoundaries();
            TerrainData.BoundaryRow boundary = (TerrainData.BoundaryRow)BL.dsTerrainData.Boundary.Rows[0];
            boundary.Level = 94.6;
            BL.CutBoundaries(ref pad, boundary, false);

            Assert.Equal(new[] { 480, 93.8, 96.2 }, new[] { boundary.Area, Math.Round(boundary.MinLevel, 6), Math.Round(boundary.MaxLevel, 6) });
            // Across the pad at the row's level 94.6 the ground rises from 93.8 to 96.2: fill up
            // to x = 46, cut beyond it.
            var first = BL.dsTerrainData.CrossSection.Rows[0];
            // Fill from x = 38 to 46 is a triangle 8 wide and 0.8 deep, so 3.2. Cut from 46 to 62
            // is 16 wide and 1.6 high, so 12.8. Cut comes before fill.
            Assert.Equal(new object[] { "B1", "CS 0", "12.800", "3.200" }, first.ItemArray);
        }

        [Fact]
        public void LevelPadAddsUpTheSpansOfASectionAndReachesItsFarEnd()
        {
            Ground(0.1);
            // A U-shaped pad 21.4 wide, open to the north between x = 44 and 56 above y = 44.
            AcadLWPolyline pad = Poly(true, 38, 38, 59.4, 38, 59.4, 58, 56, 58, 56, 44, 44, 44, 44, 58, 38, 58);
            pad.Layer = "TAEC_Boundary";
            BL.objACAD.ActiveDocument.Layers.Add("CrossSections");
            Answer(pad.Handle);

            BL.SelectBoundaries();
            TerrainData.BoundaryRow boundary = (TerrainData.BoundaryRow)BL.dsTerrainData.Boundary.Rows[0];
            boundary.Level = 94.6;
            BL.CutBoundaries(ref pad, boundary, false);

            // At the level 94.6 the ground is in fill up to x = 46 and in cut beyond it. Across
            // the bottom the section runs to x = 59.4; at y = 50 it crosses both arms, 38 to 44
            // (fill) and 56 to 59.4 (cut).
            var rows = BL.dsTerrainData.CrossSection.Rows.Cast<System.Data.DataRow>().Select(r => string.Join(",", r.ItemArray)).ToList();
            // Along the bottom, cut runs from 46 to 59.4: 13.4 x 1.34 / 2 = 8.978, and the fill is
            // 3.2 as for the plain pad.
            Assert.Contains("B1,CS 0,8.978,3.200", rows);
            // Across the arms, fill from 38 to 44 has depths 0.8 to 0.2, so 6 x 1 / 2 = 3.0. Cut
            // from 56 to 59.4 has heights 1.0 to 1.34, so 3.4 x 2.34 / 2 = 3.978.
            Assert.Contains("B1,CS 4,3.978,3.000", rows);
        }

        [Fact]
        public void FootingExcavationWritesThePitVolume()
        {
            Ground(0);
            AcadLWPolyline footing = Poly(true, 72, 22, 78, 22, 78, 28, 72, 28);
            BL.dsTerrainData.FoundationBoundary.Rows.Add("F1", footing.Handle, 90.0, 1.5, 0.5, 0.0);

            BL.FootingExcavation(worker);

            // A 6 x 6 pit 1.5 deep with sides of 0.5 across to 1 up: a frustum from 6 x 6 to
            // 7.5 x 7.5 of 68.625 (the prisms are summed with areas rounded to 0.001).
            var row = (TerrainData.FoundationBoundaryRow)BL.dsTerrainData.FoundationBoundary.Rows[0];
            // The sides move out 0.75 each way, giving a 7.5 x 7.5 top. The frustum is 1.5 / 3 x
            // (36 + 56.25 + sqrt(36 x 56.25)) = 0.5 x 137.25 = 68.625.
            Assert.InRange(row.Vol, 68.62, 68.63);
            Assert.Contains(CadHost.Host.AllEntities(db).OfType<DBText>(), t => t.TextString == "Vol: " + row.Vol.ToString("0.000"));
        }

        [Fact]
        public void FootingExcavationOfAThreeCornerFootingWritesThePitVolume()
        {
            Ground(0);
            // Only three corners, so the volume is only checked to be positive and to match its
            // label.
            AcadLWPolyline footing = Poly(true, 72, 22, 78, 22, 75, 28);
            BL.dsTerrainData.FoundationBoundary.Rows.Add("F1", footing.Handle, 90.0, 1.5, 0.5, 0.0);

            BL.FootingExcavation1(worker);

            var row = (TerrainData.FoundationBoundaryRow)BL.dsTerrainData.FoundationBoundary.Rows[0];
            Assert.True(row.Vol > 0);
            Assert.Contains(CadHost.Host.AllEntities(db).OfType<DBText>(), t => t.TextString == "Vol: " + row.Vol.ToString("0.000"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ProfileFileListsTheGroundLevelsAlongTheLineAndTheGridItsChainages(bool points2)
        {
            Ground(0.1);
            AcadLWPolyline line = Poly(false, 5, 15, 95, 15);
            BL.dsTerrainData.ProfilesBoundary.Rows.Add("P1", line.Handle, 30.0, 100.0, 2.0, 1.0, "Nodes & Interval");
            // The draw point for the profile drawing.
            Answer("0,-50");

            if (points2)
                BL.GetProfiles2(worker, File("profile.csv"));
            else
                BL.GetProfiles(worker, File("profile.csv"));

            string[] lines = System.IO.File.ReadAllLines(File("profile.csv"));
            Assert.Equal(new[] { "P1", "Point,Northing,Easting,Level,Chainage" }, lines.Take(2));
            // The rows show 100 as the first chainage and 30 as the step. For example x = 35 is
            // chainage 130, with level 90 + 3.5 = 93.5.
            Assert.Equal(new[] { "1,15,5,90.5,100", "2,15,35,93.5,130", "3,15,65,96.5,160", "4,15,95,99.5,190" }, lines.Skip(2).Select(l => string.Join(",", Row(l))));
            // The chainage lines stand at the draw point plus chainage times the scale factor.
            Assert.Equal(new[] { 0.0, 30, 60, 90 }, CadHost.Host.AllEntities(db).OfType<Line>().Where(l => l.StartPoint.X == l.EndPoint.X).Select(l => Math.Round(l.StartPoint.X, 6)));
            // The level lines are scaled as the profile's heights are: 90, the whole level under
            // the first, 90.5, at the draw point, is twice 0.5 below it, and 100 is 19 above it.
            var labels = CadHost.Host.AllEntities(db).OfType<DBText>().Select(t => t.TextString + "@" + Math.Round(t.Position.Y, 6)).ToList();
            Assert.Contains("90@-51", labels);
            Assert.Contains("100@-31", labels);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void ProfileFileCarriesTheLevelsPastTheEndsOfTheSurface(int job)
        {
            Ground(0.1);
            // The line starts before the surface and runs on past it, which ends at x = 100.
            AcadLWPolyline line = Poly(false, -25, 15, 125, 15);
            BL.dsTerrainData.ProfilesBoundary.Rows.Add("P1", line.Handle, 30.0, 100.0, 2.0, 1.0, "Nodes & Interval");
            Answer("0,-50");
            // Only GetProfiles_Mod takes this block, by reference.
            AcadBlock block = null;

            if (job == 1)
                BL.GetProfiles(worker, File("profile.csv"));
            else if (job == 2)
                BL.GetProfiles2(worker, File("profile.csv"));
            else
                BL.GetProfiles_Mod(worker, File("profile.csv"), ref block, "Profiles", new double[] { 0, -50, 0 }, "P1");

            var rows = System.IO.File.ReadAllLines(File("profile.csv")).Select(l => string.Join(",", Row(l)));
            Assert.Contains(rows, r => r.StartsWith("1,15,-25,"));
            // Beyond the surface the level stays at 99.5, the level at x = 95, and not the plane's
            // 102.5 at x = 125.
            Assert.Contains("5,15,95,99.5,220", rows);
            Assert.Contains("6,15,125,99.5,250", rows);
        }

        [Fact]
        public void CrossSectionsAlongAPathListTheGroundAcrossEachStation()
        {
            Ground(0.1);

            // The path runs north from (50,20) to (50,80), 60 long. With stations 30 apart this
            // gives chainages 0, 30 and 60. The rows show each section 20 wide with a point every
            // 5.
            BL.CrossSectionsAlongthePathFromTerrain(worker, new double[] { 50, 20, 50, 80 }, new double[2], 30, MathFunctions.PointsMode.NodesInterval, 20, 5, 1, 1, 3, 5, File("sections.csv"), new double[] { 0, -100, 0 }, "Standard", 0);

            string[] lines = System.IO.File.ReadAllLines(File("sections.csv"));
            Assert.Equal("Chainage,Northing,Easting,Level,Offset", lines[0]);
            // Across the northward path the sections run from x = 40 to x = 60.
            Assert.Equal(new[] { "0,20,40,94,-10", "0,20,45,94.5,-5", "0,20,50,95,0", "0,20,55,95.5,5", "0,20,60,96,10" }, lines.Skip(1).Take(5).Select(l => string.Join(",", Row(l))));
            Assert.Equal(new[] { 0.0, 30, 60 }, lines.Skip(1).Select(l => Row(l)[0]).Distinct());
        }

        [Fact]
        public void SectionsAlongAPickedPathAreDrawnAtTheGivenIntervalAndScales()
        {
            Ground(0.1);
            // The handle of the picked path, read by the job's prompt.
            Answer(BL.objACAD.ActiveDocument.ModelSpace.Add3DPoly(new double[] { 50, 20, 0, 50, 80, 0 }).Handle);

            BL.CorssSectionsAlongthePath(30, 10, 5, 2, 1);

            // The first section runs from x = 40 to 60, where the ground rises 0.5 every 5; it is
            // drawn from x = 70 with twice its rise.
            var drawn = CadHost.Host.AllEntities(db).OfType<Polyline>().Select(p => string.Join(",", Enumerable.Range(0, p.NumberOfVertices).Select(i => Math.Round(p.GetPoint2dAt(i).X, 6) + "," + Math.Round(p.GetPoint2dAt(i).Y, 6))));
            Assert.Contains("70,20,75,21,80,22,85,23,90,24", drawn);
        }

        [Fact]
        public void SectionsBetweenEdgeLinesTakeTheirChainageAlongThePathToItsEnd()
        {
            // A V ditch along y = 20: edges 3 either side of its bottom and 1 above it.
            var edges = new List<Acad3DPolyline> { Edge(17, 1), Edge(20, 0), Edge(23, 1) };

            // The short path is 30 long, so its stations are 0, 10, 20 and 30. The long path is 32
            // long and also gets a station at its end, 32.
            BL.CorssSectionsAlongthePath(BL.objACAD.ActiveDocument.ModelSpace.Add3DPoly(new double[] { 0, 20, 0, 5, 20, 0, 30, 20, 0 }), edges, 10, 10, 1, 1, File("short.csv"));
            BL.CorssSectionsAlongthePath(BL.objACAD.ActiveDocument.ModelSpace.Add3DPoly(new double[] { 0, 20, 0, 15, 20, 0, 32, 20, 0 }), edges, 10, 10, 1, 1, File("long.csv"));

            // Each section is the ditch's triangle, 6 wide and 1 deep: area 3. The first segment,
            // shorter than the interval, counts towards the next station.
            Assert.Equal(new[] { "0,3,6", "10,3,6", "20,3,6", "30,3,6" }, System.IO.File.ReadAllLines(File("short.csv")).Skip(1).Select(l => string.Join(",", Row(l))));
            Assert.Equal(new[] { 0.0, 10, 20, 30, 32 }, System.IO.File.ReadAllLines(File("long.csv")).Skip(1).Select(l => Row(l)[0]));
        }

        static Acad3DPolyline Edge(double y, double z)
        {
            return BL.objACAD.ActiveDocument.ModelSpace.Add3DPoly(new double[] { -5, y, z, 40, y, z });
        }

        [Fact]
        public void SectionsAlongATwoVertex3DAlignmentAreCut()
        {
            var edges = new List<Acad3DPolyline> { Edge(17, 1), Edge(20, 0), Edge(23, 1) };

            BL.CrossSectionsAlongthePathFrom3DLines(worker, new double[] { 0, 20, 0, 30, 20, 0 }, edges, 10, MathFunctions.PointsMode.Interval, 10, 1, 1, 1, File("sections.csv"), 4, 5, new double[] { 0, -100, 0 }, "Standard", 0);

            // The first two lines of the file hold no section rows.
            Assert.Equal(new[] { 0.0, 10, 20, 30 }, System.IO.File.ReadAllLines(File("sections.csv")).Skip(2).Select(l => Row(l)[0]).Distinct());
        }

        [Fact]
        public void Join3DPolylinesJoinsAChainPickedOutOfOrder()
        {
            // The pieces cover 0..1, 2..3, 1..2 and 3..4, so only the order of the list is
            // scrambled.
            var pieces = new[] { 0, 2, 1, 3 }.Select(x => BL.objACAD.ActiveDocument.ModelSpace.Add3DPoly(new double[] { x, 0, 0, x + 1, 0, 0 })).ToList();

            BL.Join3DPolylines(pieces);

            // Skipping the four pieces leaves just the polyline that the join adds.
            var joined = CadHost.Host.AllEntities(db).OfType<Polyline3d>().Skip(4).Select(p => string.Join(",", p.ListPoints().Select(v => v.X)));
            Assert.Equal(new[] { "0,1,2,3,4" }, joined);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CropWritesThePointsInsideTheSelectedBoundariesAndDeleteTheOthers(bool delete)
        {
            Ground(0.1);
            // Both handles go on one answer line, separated by a space.
            Answer(Poly(true, 8, 8, 32, 8, 32, 30, 8, 30).Handle + " " + Poly(true, 58, 58, 82, 58, 82, 80, 58, 80).Handle);

            BL.CropOrDeletePoints(delete, File("crop.nez"));

            // The test is strict, so points on a boundary count as outside. With delete set, the
            // != flips it, and the points outside are the ones kept. Lines are written northing
            // first, with four decimals.
            var inside = BL.PointsList.Where(p => (p.X > 8 && p.X < 32 && p.Y > 8 && p.Y < 30 || p.X > 58 && p.X < 82 && p.Y > 58 && p.Y < 80) != delete).Select(p => p.Y.ToString("0.0000") + "," + p.X.ToString("0.0000") + "," + p.Z.ToString("0.0000"));
            Assert.Equal(inside.OrderBy(s => s), System.IO.File.ReadAllLines(File("crop.nez")).OrderBy(s => s));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void EditElevationsSetsTheLevelOfThePointsInsideAndNumbersThem(bool grouped)
        {
            Ground(0.1);
            Answer(Poly(true, 8, 8, 32, 8, 32, 30, 8, 30).Handle + " " + Poly(true, 58, 58, 82, 58, 82, 80, 58, 80).Handle);

            if (grouped)
                BL.EditElevations(0, 0, 0, 95, true, true, File("edited.csv"), new ArrayList { "GROUND" });
            else
                BL.EditElevations(0, 0, 0, 95, true, true, File("edited.csv"));

            // Points are numbered from 1 by their place in file order. Row normalises both sides
            // so that the comparison ignores formatting.
            var inside = BL.PointsListOrderRetained.Select((p, i) => new { p, n = i + 1 }).Where(q => q.p.X > 8 && q.p.X < 32 && q.p.Y > 8 && q.p.Y < 30 || q.p.X > 58 && q.p.X < 82 && q.p.Y > 58 && q.p.Y < 80);
            Assert.Equal(inside.Select(q => string.Join(",", Row(q.n + "," + q.p.Y + "," + q.p.X + ",95"))), System.IO.File.ReadAllLines(File("edited.csv")).Skip(1).Select(l => string.Join(",", Row(l))));
        }

        [Fact]
        public void GridPointsTakeTheirLevelsFromTheTerrain()
        {
            Ground(0.1);
            // The two corners of the grid area, read by the job's two prompts.
            Answer("8,30", "32,8");

            BL.GetGridPoints(5, 10, File("grid.nez"));

            // x from 8 by 5 to 28, y from 8 by 10 to 28; levels on the plane.
            var expected = new[] { 8, 13, 18, 23, 28 }.SelectMany(x => new[] { 8, 18, 28 }.Select(y => y + "," + x + "," + (90 + x / 10.0)));
            // x runs outer and y inner, matching the order of the file lines.
            Assert.Equal(expected, System.IO.File.ReadAllLines(File("grid.nez")).Select(l => string.Join(",", Row(l))));
        }

        [Fact]
        public void PointsFromContoursAddPointsAlongLongSegments()
        {
            // A flat contour at 95 with a 10-long segment and then a 4-long one.
            Acad3DPolyline contour = BL.objACAD.ActiveDocument.ModelSpace.Add3DPoly(new double[] { 0, 0, 95, 10, 0, 95, 10, 4, 95 });
            AcadLWPolyline flat = Poly(false, 0, 20, 5, 20);
            // A flat polyline gives its level through Elevation, not through vertex z.
            flat.Elevation = 96;
            Answer(contour.Handle + " " + flat.Handle);

            BL.GetPointsFromContours(File("contours.nez"));

            // A segment longer than 5 gets points every fifth of it; a shorter one adds its end
            // vertex.
            Assert.Equal(new[] { "0,0,95", "0,2,95", "0,4,95", "0,6,95", "0,8,95", "0,10,95", "4,10,95", "20,0,96", "20,5,96" }, System.IO.File.ReadAllLines(File("contours.nez")).Select(l => string.Join(",", Row(l))));
        }
    }
}

/*
 * These tests run static BL routines that draw through a COM application object, then read the
 * resulting entities back from the database that the host opened. BL keeps its points, triangles
 * and levels in static fields. Sharing the "BL state" collection makes these test classes run one
 * after another, not in parallel. xUnit builds a new instance for each test, so the constructor
 * opens a fresh drawing before every test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using AEC.DelaunayTriangulator;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD;
using TerrainLib;
using Xunit;

namespace TerrainLib.Tests
{
    /// <summary>Jobs that draw into the CAD host's drawing through its COM view.</summary>
    [Collection("BL state")]
    public class DrawingTests
    {
        readonly Database db;

        public DrawingTests()
        {
            db = CadHost.Host.Open(null).Database;
            // BL draws through this object, so it must be set before any BL call.
            BL.objACAD = new AcadApplicationClass();
        }

        IEnumerable<Entity> Drawn()
        {
            return CadHost.Host.AllEntities(db);
        }

        [Fact]
        public void TerrainModelDrawsFacesAndEveryContourLevel()
        {
            var random = new Random(3);
            var points = new List<Point>();
            // A 5 x 5 grid from 0 to 40, each point shifted by less than 1 by the seeded random; z
            // rises linearly from 10.3 at (0,0) to 10.3 + 80 * 10.4 / 80 = 20.7 at (40,40).
            for (int x = 0; x <= 40; x += 10)
                for (int y = 0; y <= 40; y += 10)
                    points.Add(new Point(x + random.NextDouble(), y + random.NextDouble(), 10.3 + (x + y) * 10.4 / 80));
            BL.MinLevel = 10.3;
            BL.MaxLevel = 20.7;

            BL.TerrainModal(points, 100, true, BL.GetAcadAcCmColor(0, 255, 0), "Terrain", 3);

            // One face on the Terrain layer for each triangle the model built.
            Assert.Equal(BL.TriangleList.Count, Drawn().OfType<Face>().Count(f => f.Layer == "Terrain"));
            // Contours are drawn at 20, 17, 14 and 11: the levels stepped down from the top.
            var contourLayers = Drawn().OfType<Polyline3d>().Select(p => p.Layer).Distinct().OrderBy(l => l);
            Assert.Equal(new[] { "Contours 11", "Contours 14", "Contours 17", "Contours 20" }, contourLayers);
        }

        [Fact]
        public void CutAndFillAreasBetweenGroundAndDesignLines()
        {
            var ground = BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(new double[] { 0, 0, 20, 0 });
            var design = BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(new double[] { 0, 0, 5, 3, 15, -1, 20, 0 });
            int count = 0;
            double cut = 0, fill = 0;

            BL.GetCutFillArea(ref count, ground, design, ref cut, ref fill);

            // The design line crosses the ground at x = 12.5: fill below it on the left, cut
            // above it on the right.
            Assert.Equal(18.75, fill, 6);
            // Fill is the triangle 12.5 wide peaking 3 high at x = 5: 12.5 * 3 / 2 = 18.75. Cut is
            // 7.5 wide and 1 deep at x = 15: 7.5 * 1 / 2 = 3.75.
            Assert.Equal(3.75, cut, 6);
            // Computing the areas leaves no regions, lines or 3D polylines in the drawing.
            Assert.Empty(Drawn().OfType<Region>());
            Assert.Empty(Drawn().OfType<Line>());
            Assert.Empty(Drawn().OfType<Polyline3d>());
        }

        [Fact]
        public void ImportPointsStoresGroupsLayersAndTheTin()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            string file = Path.GetTempFileName();
            // NEZD columns are northing, easting, elevation, description; the descriptions become
            // groups and layers.
            File.WriteAllLines(file, new[] { "Northing,Easting,Elevation,Description", "100,200,5,GROUND", "110,200,6,GROUND", "100,210,7,GROUND", "110,210,9,TREE" });
            var groups = new ArrayList();
            // A point of an earlier survey: the import starts a new list.
            BL.PointsList = new List<Point> { new Point(0, 0, 0) };
            var worker = new BackgroundWorker { WorkerReportsProgress = true };

            try
            {
                BL.ImportPoints(ref groups, "NEZD", new[] { file }, worker);
            }
            finally
            {
                File.Delete(file);
            }

            Assert.Equal(new[] { "GROUND", "TREE" }, groups.Cast<string>());
            Assert.Equal(4, BL.PointsList.Count);
            // X holds the easting (200) and Y the northing (100).
            Assert.Equal(new[] { 200.0, 100, 5 }, new[] { BL.PointsList[0].X, BL.PointsList[0].Y, BL.PointsList[0].Z });
            Assert.Equal(3, ((List<Point>)BL.htPointsGroup["GROUND"]).Count);
            Assert.Equal(2, BL.TriangleList.Count);
            Assert.Equal(new[] { "GROUND", "GROUND", "GROUND", "TREE" }, Drawn().OfType<DBPoint>().Select(p => p.Layer));
            // The levels come from the imported elevations, 5 to 9.
            Assert.Equal(5, BL.MinLevel);
            Assert.Equal(9, BL.MaxLevel);
        }
    }
}

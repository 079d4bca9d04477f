using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AutoCAD;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadHost;
using GARDENIA.BIM;
using Xunit;

namespace GARDENIA.Tests
{
    /// <summary>
    /// The BIM, rebar and managed-API commands on small building plans of Data/bim-*.dxf, typed as
    /// at the host's command line: each line answers the next prompt or dialog (the host answers a
    /// message box or input box from the next line).
    /// </summary>
    [Collection("host")]
    public class BimPlanTests
    {
        static readonly string Data = PlanDriver.Data;
        string folder;
        Database db;

        /// <summary>Opens a copy of the plan in a new folder, with no boundary picked yet.</summary>
        void Open(string drawing)
        {
            folder = Path.Combine(Path.GetTempPath(), "gardenia-bim-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(Data, drawing), Path.Combine(folder, drawing));
            db = Host.Open(Path.Combine(folder, drawing)).Database;
            MenuCommands.IsBoundary = false;
            MenuCommands.ByPL = null;
        }

        /// <summary>Types the lines at the command line; returns what the session printed.</summary>
        string Type(params string[] lines)
        {
            return CrossSectionDriver.Session(lines);
        }

        IEnumerable<T> On<T>(string layer) where T : Entity
        {
            return Host.AllEntities(db).OfType<T>().Where(e => e.Layer == layer);
        }

        /// <summary>A polyline's vertices as "x,y" rounded to 3 places.</summary>
        static string Corners(Polyline pl)
        {
            return string.Join(" ", Enumerable.Range(0, pl.NumberOfVertices).Select(i => Point(pl.GetPoint3dAt(i))));
        }

        /// <summary>The corners of a traced outline, from the lowest-left one on.</summary>
        static string Outline(Polyline pl)
        {
            var points = Enumerable.Range(0, pl.NumberOfVertices).Select(pl.GetPoint3dAt).ToList();
            int first = points.IndexOf(points.OrderBy(p => Math.Round(p.X, 6)).ThenBy(p => Math.Round(p.Y, 6)).First());
            return string.Join(" ", points.Skip(first).Concat(points.Take(first)).Select(Point));
        }

        static IEnumerable<string> Sorted(IEnumerable<string> texts)
        {
            return texts.OrderBy(t => t, StringComparer.Ordinal);
        }

        static string Point(Point3d p)
        {
            return Math.Round(p.X, 3).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(p.Y, 3).ToString(CultureInfo.InvariantCulture);
        }

        static string Ends(Line l)
        {
            return Point(l.StartPoint) + " " + Point(l.EndPoint);
        }

        /// <summary>An xline as its direction ("-" or "|") and the line it lies on.</summary>
        static string Across(Xline x)
        {
            return Math.Abs(x.UnitDir.Y) < 1e-9 ? "y=" + Math.Round(x.BasePoint.Y, 3).ToString(CultureInfo.InvariantCulture) : "x=" + Math.Round(x.BasePoint.X, 3).ToString(CultureInfo.InvariantCulture);
        }

        string[] Lines(string file)
        {
            return File.ReadAllLines(Path.Combine(folder, file));
        }

        [Fact]
        public void CleanUpCommandsJoinWallsConvertColumnsAndDimensionsAndExplodeTheBlocks()
        {
            Open("bim-cleanup.dxf");

            Type("BIM", "CLAYER", "Walls",
                "Lines_to_PLs_Few", "101", "Yes", "OK", "102 103 104 105 106 107 108", "OK", "OK", "Yes", "No", "OK",
                "JoinTwoPLs", "109", "109", "", "10A", "", "109");

            // PEDIT joined the lines (and the polyline with its two lines) into closed rooms; JOIN the two polylines.
            Assert.Empty(On<Line>("Walls"));
            Assert.Equal(new[] { "0,0 6,0 6,4 0,4", "12,0 14,0 14,2 12,2", "7,0 10,0 10,4 7,4" }, Sorted(On<Polyline>("Walls").Select(Corners)));

            Type("Convert_LINES_TO_PLINES", "Yes",
                "CLAYER", "Columns", "Convert_CIRCLES_TO_POLIES", "OK", "ELLIPSE_To_CIRCLES", "Yes", "OK",
                "CLAYER", "Dims", "Convert_Dimensions_Rotated_TO_Aligned", "Yes", "OK", "all", "OK",
                "CLAYER", "0", "BlockToSingleLayer", "OK", "116", "OK", "Yes", "Yes", "OK",
                "CLAYER", "Furniture", "BlockINSERT_ToCurrentLayer", "OK", "115", "OK",
                "ExplodeAllBlocks", "Yes", "Yes", "3");

            // The rooms are exploded back into their twelve wall lines.
            Assert.Empty(On<Polyline>("Walls"));
            Assert.Equal(12, On<Line>("Walls").Count());
            Assert.Contains("12,2 12,0", On<Line>("Walls").Select(Ends));
            // Each circle is a closed polyline of two half circles; the ellipse a circle of its area.
            Assert.Equal(new[] { "2,6.3 2,5.7 2,6.3", "4,6.3 4,5.7 4,6.3" }, On<Polyline>("Columns").Select(Corners));
            Assert.All(On<Polyline>("Columns"), p => Assert.Equal(1, p.GetBulgeAt(0)));
            Assert.Equal(Math.Sqrt(0.125), On<Circle>("Columns").Single().Radius, 9);
            Assert.Empty(Host.AllEntities(db).OfType<Ellipse>());
            // The rotated dimension is now an aligned one along its exploded dimension line.
            Assert.Empty(Host.AllEntities(db).OfType<RotatedDimension>());
            Assert.Equal(new[] { "0,9 4,9", "5,8 8,10" }, Sorted(On<AlignedDimension>("Dims").Select(d => Point(d.XLine1Point) + " " + Point(d.XLine2Point))));
            // No insert is left; each part keeps the layer it has in its block.
            Assert.Empty(Host.AllEntities(db).OfType<BlockReference>());
            Assert.Equal(new[] { "15,6 16.2,6 16.2,6.8 15,6.8", "15,9 16.2,9 16.2,9.8 15,9.8" }, On<Polyline>("0").Select(Corners));
            Assert.Equal(new[] { "15.4,5.5 15.8,5.5 15.8,5.9 15.4,5.9", "15.4,8.5 15.8,8.5 15.8,8.9 15.4,8.9" }, On<Polyline>("Furniture").Select(Corners));
            Assert.Equal("1,0 1,0.9", Ends(On<Line>("Furniture").Single()));
            Assert.Equal(new Point3d(1, 0, 0), On<Arc>("Furniture").Single().Center);
        }

        [Fact]
        public void GroupsOfEqualColumnsAndReferenceLinesThroughTheirCentroids()
        {
            Open("bim-columns.dxf");

            string said = Type("BIM", "CLAYER", "Columns",
                "GROUP_OBJECTS", "Yes", "101", "OK", "all", "OK", "OK",
                "DELETE_GROUPED_OBJECTS", "Yes", "No", "Yes");

            Assert.Contains("There are 2 groups of polylines/circles in the drawing.", said);
            // Gp-2 (the two oblong columns) was erased with its labels; Gp-1 keeps the six squares.
            var groups = new AcadApplicationClass().ActiveDocument.Groups;
            Assert.Equal("Gp-1", groups.Cast<AcadGroup>().Single().Name);
            Assert.Equal(6, groups.Item("Gp-1").Count);
            Assert.Equal(6, On<DBText>("Columns").Count(t => t.TextString == "Gp-1"));
            Assert.Empty(On<DBText>("Columns").Where(t => t.TextString == "Gp-2"));

            // The menu's Ungroup removes the group of the picked square and keeps its objects.
            var groupMenu = new AcadApplicationClass().MenuBar.Cast<AcadPopupMenu>().Single(m => m.Name == "AEC_&BIM")
                .Cast<AcadPopupMenuItem>().Single(i => i.Label == "&Group Objects").SubMenu;
            Type(groupMenu.Cast<AcadPopupMenuItem>().Single(i => i.Label == "Ungroup").Macro.Trim(), "102", "");
            Assert.Empty(groups);
            Assert.Equal(6, On<Polyline>("Columns").Count());

            said = Type("CIRCLE", "12,6", "0.3", "RX_LINES_THRU_CENTROIDS", "Yes", "No",
                "LAY_WALK", "Boundary", "",
                "OBJECTS_To_BLOCK", "Yes", "Yes");

            // One reference line through each row and column of centroids, and upright and level
            // ones through the circle's centre; duplicates are erased.
            Assert.Equal(new[] { "x=0", "x=10", "x=12", "x=5", "y=0", "y=5", "y=6" }, Sorted(On<Xline>("Columns").Select(Across)));
            // LAYWALK showed the boundary alone, then put the layers back on.
            Assert.Contains("LWPOLYLINE 101 layer=Boundary", said);
            Assert.All(((LayerTable)db.LayerTableId.GetObject(OpenMode.ForRead)).Cast<ObjectId>(), id => Assert.False(((LayerTableRecord)id.GetObject(OpenMode.ForRead)).IsOff));
            // The columns and their labels went into a block inserted where they were.
            var insert = On<BlockReference>("Columns").Single();
            Assert.Equal("Columns+Block", insert.Name);
            Assert.Equal(13, ((BlockTableRecord)insert.BlockTableRecord.GetObject(OpenMode.ForRead)).Cast<ObjectId>().Count());
            Assert.Empty(On<Polyline>("Columns"));
        }

        [Fact]
        public void ObjectsToBlockRunAgainMakesTheLayersBlockAfreshOfItsObjects()
        {
            Open("bim-columns.dxf");

            Type("BIM", "CLAYER", "Columns", "OBJECTS_To_BLOCK", "Yes", "", "Yes", "OBJECTS_To_BLOCK", "Yes", "Yes");

            // The second run takes the old block apart and makes it again of the same eight columns.
            var block = (BlockTableRecord)On<BlockReference>("Columns").Single().BlockTableRecord.GetObject(OpenMode.ForRead);
            Assert.Equal(new[] { "Polyline" }, block.Cast<ObjectId>().Select(id => id.GetObject(OpenMode.ForRead).GetType().Name).Distinct());
            Assert.Equal(8, block.Cast<ObjectId>().Count());
            Assert.Empty(On<Polyline>("Columns"));
        }

        [Fact]
        public void ObjectsToBlockKeepsWhatItCannotCopyWhenTheOriginalsStay()
        {
            Open("bim-cleanup.dxf");

            Type("BIM", "CLAYER", "Columns", "OBJECTS_To_BLOCK", "Yes", "", "No");

            // The block has no copy of the ellipse; No keeps every original.
            Assert.Single(On<Ellipse>("Columns"));
            Assert.Equal(2, On<Circle>("Columns").Count());
        }

        [Fact]
        public void ReferenceLinesThroughCentroidsFollowTwoPickedOrientationLines()
        {
            Open("bim-columns.dxf");

            Type("BIM", "CLAYER", "Columns", "LINE", "20,0", "21,1", "", "LINE", "20,0", "19,1", "",
                "RX_LINES_THRU_CENTROIDS", "Yes", "101", "Yes", "21,1", "19,1");

            // Every reference line runs at 45 or 135 degrees; the oblong columns lie on the
            // diagonals of the square ones, so their lines are duplicates and erased.
            var xlines = On<Xline>("Columns").ToList();
            Assert.Equal(8, xlines.Count);
            Assert.All(xlines, x => Assert.Equal(Math.Sqrt(0.5), Math.Abs(x.UnitDir.X), 9));
        }

        [Fact]
        public void DeletingAGroupOfCirclesTellsItsArea()
        {
            Open("bim-columns.dxf");

            string said = Type("BIM", "CLAYER", "Columns", "CIRCLE", "20,0", "0.3", "CIRCLE", "25,0", "0.3",
                "GROUP_OBJECTS", "Yes", "", "OK", "all", "OK", "OK", "OK", "all", "OK", "OK",
                "DELETE_GROUPED_OBJECTS", "Yes", "No", "No", "Yes");

            Assert.Contains("Group Name: <Gc-1> has objects with area = 0.28274", said);
            Assert.Empty(On<Circle>("Columns"));
        }

        [Fact]
        public void CloseLinesAreKilledAndPairedWallLinesGetOneCentreLineEach()
        {
            Open("bim-walls.dxf");

            // Enter takes the whole drawing as the boundary, for every command after too.
            Type("BIM", "CLAYER", "Ref",
                "CLOSE_KILL_Lines", "OK", "Yes", "", "0.1", "OK",
                "CLOSE_KILL_XLines", "2",
                "CLAYER", "Walls", "RX_LINES_THRU_PAIRED_LINES", "Yes", "Yes", "",
                "RX_LINES_THRU_PAIRED_LINES_SELECTED", "Yes", "Yes", "OK", "102 103", "OK", "");

            // The base line stays; its parallel twin 0.05 away is killed, the one 3 away is not.
            Assert.Equal(new[] { "0,10 10,10", "0,13 10,13" }, On<Line>("Ref").Select(Ends));
            // Of the grid xlines within 2 of each other, one is killed: level ones and upright ones.
            // The last twin killed ends the scan, and the survivors are drawn as centre lines.
            Assert.Equal(new[] { "y=20", "y=25", "x=5" }, On<Xline>("Grid").Select(Across));
            Assert.All(On<Xline>("Grid"), x => Assert.Equal("CENTER", x.Linetype));
            // The wall's centre line, found twice, is kept once.
            Assert.Equal(new[] { "x=12.1", "y=0.1", "y=6.1" }, Sorted(On<Xline>("Walls").Select(Across)));
        }

        [Fact]
        public void CentreLinesAreTrimmedToTheSlabAndColumnsAndRectanglesDrawnFromLines()
        {
            Open("bim-frame.dxf");

            string said = Type("BIM", "CLAYER", "Grid",
                "Trim_RX_to_OPL", "Yes", "101", "OK", "102", "OK", "OK", "all", "OK", "OK",
                "CLAYER", "Frame", "Trim_Ls_to_IPLs", "Yes", "Yes", "0.5", "OK", "OK",
                "CLAYER", "Copies", "COPY_CLs_To_CLAYER", "Yes", "10C",
                "CLAYER", "Beams", "RECTANGLES_From_LINES", "OK", "Yes", "0.3", "OK", "10D 10E", "OK",
                "CLs_TO_RECTANGLES", "OK", "Yes", "0.2", "OK", "all", "OK",
                "ARCs_TO_RECTANGLES", "Yes", "wide", "OK",
                "ARCs_TO_RECTANGLES", "Yes", "0.4", "OK", "all", "OK");

            // The reference lines end 0.05 outside the slab.
            Assert.Equal(new[] { "0,6.05 0,-1.05", "10,6.05 10,-1.05", "11.05,0 -1.05,0", "11.05,5 -1.05,5", "5,6.05 5,-1.05" }, Sorted(On<Line>("Grid").Select(Ends)));
            // The line over three columns is cut to the gaps between them; the one over a single column stays.
            Assert.Equal(new[] { "0,7 0,9.5", "0.2,8 4.8,8", "5.2,8 9.8,8" }, Sorted(On<Line>("Frame").Select(Ends)));
            Assert.Equal(Sorted(On<Line>("Frame").Select(Ends)), Sorted(On<Line>("Copies").Select(Ends)));
            // Rectangles round the picked lines (0.3) and the centre line (0.2), not the plain line.
            var rectangles = On<Polyline>("Beams").ToList();
            Assert.Equal(4, rectangles.Count);
            Assert.Equal("0,10.15 0,9.85 4,9.85 4,10.15", Corners(rectangles[0]));
            Assert.Equal("-0.106,12.106 0.106,11.894 3.106,14.894 2.894,15.106", Corners(rectangles[1]));
            Assert.Equal("6,10.1 6,9.9 10,9.9 10,10.1", Corners(rectangles[2]));
            // A width that is no number stops the arc command before it picks anything.
            Assert.Contains("Program halted!", said);
            // A width of 0.4 makes the quarter arc of radius 2 an annular band 1.8 to 2.2 round it.
            Assert.Equal("4.2,14 3.8,14 2,15.8 2,16.2", Corners(rectangles[3]));
            Assert.Equal(Math.Tan(Math.PI / 8), rectangles[3].GetBulgeAt(1), 9);
            Assert.Equal(-Math.Tan(Math.PI / 8), rectangles[3].GetBulgeAt(3), 9);
        }

        [Fact]
        public void LinesOfTheWholeDrawingAreTrimmedBetweenSquareAndRoundColumns()
        {
            Open("bim-frame.dxf");

            Type("BIM", "CLAYER", "Frame", "ERASE", "109", "", "CIRCLE", "5,8", "0.2",
                "Trim_Ls_to_IPLs", "Yes", "", "Yes", "0.5", "OK", "OK");

            // The middle column is round now: the line is cut at its circle as at the squares.
            Assert.Equal(new[] { "0,7 0,9.5", "0.2,8 4.8,8", "5.2,8 9.8,8" }, Sorted(On<Line>("Frame").Select(Ends)));
        }

        [Fact]
        public void OpeningsAreCutWhereDoorsMeetWallsAndFloorsTracedRoundTheirTexts()
        {
            Open("bim-rooms.dxf");
            // A copy of the first door, 5 lower, by a copy of its wall left open: no opening there.
            var wall = (AcadLWPolyline)((AcadLWPolyline)On<Polyline>("Walls").First().AcadObject).Copy();
            var door = (AcadBlockReference)((AcadBlockReference)On<BlockReference>("DOOR").First().AcadObject).Copy();
            wall.Closed = false;
            wall.Move(new double[] { 0, 5, 0 }, new double[3]);
            door.Move(new double[] { 0, 5, 0 }, new double[3]);

            Type("BIM", "CLAYER", "Walls",
                "OPENINGS_FROM_BLOCKs_Manual", "Yes", "101", "OK", "106 " + door.Handle, "OK");
            Assert.Equal(new[] { "1,10.2 1,10 1.9,10 1.9,10.2" }, On<Polyline>("Openings").Select(Corners));

            Type("OPENINGS_FROM_BLOCKs_Auto", "Yes",
                "CLAYER", "Flooring",
                "FLOORING_PLANS", "OK", "Yes", "OK", "10F", "OK", "OK", "all", "OK", "OK", "OK", "OK",
                "FLOORING_PLANS", "OK", "No", "OK", "Yes");

            // The opening rectangles span the door's width through the wall's thickness, on its centre line.
            Assert.Equal(new[] { "1,10.2 1,10 1.9,10 1.9,10.2", "1,10.2 1,10 1.9,10 1.9,10.2", "6,12 6.2,12 6.2,12.9 6,12.9" }, Sorted(On<Polyline>("Openings").Select(Corners)));
            Assert.Contains("6.1,12 6.1,12.9", On<Line>("Openings").Select(Ends));
            // One floor outline round each floor text; the floor lines (with the copied reference lines) are removed.
            var floors = On<Polyline>("Flooring").ToList();
            Assert.Equal(new[] { "0,0 6,0 6,6 0,6", "6,0 10,0 10,6 6,6" }, floors.Select(Outline));
            Assert.Equal(new[] { 36.0, 24.0 }, floors.Select(f => Math.Round(((AcadLWPolyline)f.AcadObject).Area, 9)));
            Assert.Empty(On<Line>("Flooring"));
        }

        [Fact]
        public void TextsAttributesAndTablesGoToFilesAndTheEditedFileDrawsTheBeams()
        {
            Open("bim-texts.dxf");

            Type("BIM", "CLAYER", "Tags", "ACAD_TEXT_To_FILE", "OK", "OK", "OK", "Yes", "101", "OK",
                "CLAYER", "Doors", "BLOCK_ATTRIBUTES", "OK", "Yes", "OK",
                "CLAYER", "Legend", "TEXT_Tables_To_FILE", "Yes", "OK", "2", "OK", "OK", "106 107", "OK", "OK", "108 109", "OK", "OK");

            Assert.Equal(new[] { "102\t8\t10.3\t", "101\t2\t10.3\t" }, Lines("AEC_TextData_Tags.txt"));
            Assert.Equal(new[] { "D2\t1000x2100\t", "D1\t900x2100\t" }, Lines("AEC_TextData_Block_Attributes_Doors.txt"));
            Assert.Equal(new[] { "Field 1\tField 2", "B2\t250x400\t", "B1\t300x450\t" }, Lines("AEC_TextTableData_Legend.txt"));

            // The user adds each tag's width and depth (mm) to the exported lines and saves the data file.
            File.WriteAllLines(Path.Combine(folder, "AEC_TextData_Beams.txt"), Lines("AEC_TextData_Tags.txt").Select(l => l + (l.StartsWith("101") ? "300\t450" : "250\t400")));
            Type("CLAYER", "Beams", "RECTANGLES_From_LINES_File", "Yes", "OK", "OK", "", "OK", "102 103", "OK", "OK");

            var beams = On<Polyline>("Beams").ToList();
            Assert.Equal(new[] { "0,10.15 0,9.85 4,9.85 4,10.15", "6,10.125 6,9.875 10,9.875 10,10.125" }, beams.Select(Corners));
            Assert.Equal(new[] { "101\t" + beams[0].Handle + "\t0.3\t0.45", "102\t" + beams[1].Handle + "\t0.25\t0.4" }, Lines("AEC_XData_Depth_Beams.txt"));
            Assert.Equal(new[] { "101", "102" }, On<DBText>("Beams").Select(t => t.TextString));
        }

        [Fact]
        public void RebarCommandsDistributeTheBarOverItsDimensionAndWriteTheSchedule()
        {
            Open("bim-rebar.dxf");
            // A pick without the label is turned away; with all three the bars are drawn.
            string said = Type("BIM", "CLAYER", "Rebar", "RebarOverRange_SingleSet", "Yes", "101", "OK", "102 103", "OK", "OK",
                "RebarOverRange_SingleSet", "Yes", "OK", "102 103 104", "OK");
            Assert.Contains("Selection does not contain matching fields", said);

            // 3.000 / 0.150 = 20 bars from one end of the dimension to the other.
            var bars = On<BlockReference>("Rebar").ToList();
            Assert.Equal(20, bars.Count);
            Assert.All(bars, b => Assert.Equal("12_5.600_2.000_0.000", b.Name));
            Assert.Equal("2,0 2,3", Point(bars[0].Position) + " " + Point(bars[19].Position));
            string header = "Dia\tX-Coord\tY-Coord\tLength\tRange\tSpacing\tNos\tKg/m\tKgs\tBlockName\t";
            Assert.Equal(new[] { header, "12\t2.000\t0.000\t5.600\t3.000\t150\t20\t0.888\t99.435\t12_5.600_2.000_0.000\t" }, Lines("AEC_Rebar_.txt"));

            Open("bim-rebar.dxf");
            // The first bar ends in a hook, a half circle of diameter 0.3.
            ((AcadLWPolyline)On<Polyline>("Rebar").First().AcadObject).SetBulge(2, 1);
            said = Type("BIM", "CLAYER", "Rebar", "RebarOverRange_Multiple", "Yes", "101", "OK");

            // The bar with neither range nor label is left without bars and marked magenta.
            Assert.Contains("does not contain both Dimension AND Text Objects", said);
            Assert.Equal(6, On<Polyline>("Rebar").Last().ColorIndex);
            // The pieces that the bars were exploded into for the test, the hook too, are gone.
            Assert.Empty(On<Arc>("Rebar"));
            Assert.Equal(new[] { 20, 10 }, On<BlockReference>("Rebar").GroupBy(b => b.Name).Select(g => g.Count()));
            Assert.Equal(new[] { header, "12\t2.000\t0.000\t5.771\t3.000\t150\t20\t0.888\t102.476\t12_5.771_2.000_0.000\t", "16\t3.000\t5.000\t5.000\t2.000\t200\t10\t1.578\t78.917\t16_5.000_3.000_5.000\t" }, Lines("AEC_Rebar_Raft_bars.txt"));
        }

        [Fact]
        public void ManagedCommandsInsertSelectAttachXDataTraceBoundariesAndAddPoints()
        {
            Open("bim-managed.dxf");

            string said = Type("BIM", "InsertingABlock", "Marker",
                "FilterSelectionSet", "-1,-1", "9,6", "LINE,CIRCLE",
                "AttachXDataToSelectionSetObjects", "101 106", "",
                "ViewXData", "101 102", "",
                "QH", "107",
                "BoundaryCommandLine", "2,4",
                "HPBOUND", "0", "BoundaryCommandLine", "6,2", "HPBOUND", "1",
                "AddPoints");

            Assert.Equal("Marker", On<BlockReference>("0").Single().Name);
            Assert.Contains("Number of objects selected: 6", said);
            Assert.Equal(new[] { "101", "106" }, Host.AllEntities(db).Where(e => e.GetXDataForApplication("MY_APP") != null).Select(e => e.Handle.ToString()));
            Assert.Contains("MY_APP xdata on Autodesk.AutoCAD.DatabaseServices.Line:\n\n1001:MY_APP\n1000:This is some xdata", said.Replace("\r", ""));
            Assert.Contains("NONE", said);
            Assert.Contains("Hatch origin: (0,0)", said);
            // -boundary made the room's outline, then (HPBOUND 0) a region, which the command reads without a cast error.
            Assert.Equal("0,0 5,0 5,5 0,5", Outline(On<Polyline>("0").Single()));
            Assert.Equal(15, ((AcadRegion)On<Region>("0").Single().AcadObject).Area, 9);
            Assert.Equal(34 * 34, Host.AllEntities(db).OfType<DBPoint>().Count());
            Assert.Equal(34, db.Pdmode);

            // Under a decimal comma the pick still reaches -boundary as "2.5,4", inside the room.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Host.SetInput(new StringReader("2.5,4\n"));
                Host.Execute("BoundaryCommandLine");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            }
            Assert.Equal(new[] { "0,0 5,0 5,5 0,5", "0,0 5,0 5,5 0,5" }, On<Polyline>("0").Select(Outline));
        }
    }
}

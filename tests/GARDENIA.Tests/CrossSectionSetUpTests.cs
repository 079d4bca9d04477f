using System.Linq;
using AutoCAD;
using Autodesk.AutoCAD.DatabaseServices;
using GARDENIA.BIM;
using Xunit;

namespace GARDENIA.Tests
{
    /// <summary>The set-up and layer commands of the cross-section drawing, as typed at the host's command line.</summary>
    [Collection("host")]
    public class CrossSectionSetUpTests
    {
        [Fact]
        public void TitleBlockTilingAndBoundary()
        {
            using (var cs = new CrossSectionDriver())
            {
                cs.Type("CUTFILL",
                    "SetTitleBlock", "Yes", "A0", "GRID", "60,92", "", "5", "", "Standard", "");

                // Each station gets the grid point at its ground level snapped down to the 5 m
                // grid, the title block there and the datum levels on both grid edges.
                var grids = Enumerable.Range(0, 3).Select(i => new { Layer = new[] { "100.000", "120.000", "140.000" }[i], Level = new[] { 95.0, 95.0, 100.0 }[i] });
                foreach (var g in grids)
                {
                    Assert.Equal(2, cs.On<DBPoint>(g.Layer).Count(p => CrossSectionDriver.Tag(p) == "gridCP" && p.Position.Y == g.Level));
                    Assert.Equal(g.Level, cs.On<BlockReference>(g.Layer).Single(b => b.Name == "TB").Position.Y);
                }
                // Five grid lines, five labels: 85 to 105 around the grid point at 95, none below.
                Assert.Contains("85@-18,85", cs.Texts("100.000"));
                Assert.DoesNotContain("80@-18,80", cs.Texts("100.000"));
                Assert.Contains("105@18,105", cs.Texts("100.000"));
                Assert.Contains("110@18,110", cs.Texts("140.000"));
                Assert.Empty(cs.On<BlockReference>("0"));
                string tb = cs.On<BlockReference>("100.000").Single().Handle.ToString();

                cs.Type("TileCossSections", "2", "-100,300", tb, "", "", "");

                // Down the first column, then the second: the section moves with its grid point.
                var crust = cs.Tagged<Polyline>("CrustTopL", "140.000");
                Assert.Equal("20,397", CrossSectionDriver.Vertices(crust).Split(' ')[0]);
                Assert.Equal("-100,371.5", CrossSectionDriver.Vertices(cs.Tagged<Polyline>("CrustTopL", "120.000")).Split(' ')[0]);

                cs.Type("UnTileCossSections", "SetOtherDocumentActive", "RefreshBoundary", "");

                Assert.Equal("0,102 -3.5,101.93 -5,101.9 -8.8,100", CrossSectionDriver.Vertices(crust));
                Assert.Equal("0,101", CrossSectionDriver.Vertices(cs.Tagged<Polyline>("CrustTopL", "100.000")).Split(' ')[0]);
                // RefreshBoundary's whole-drawing answer is a boundary like a picked one.
                Assert.True(MenuCommands.IsBoundary);
                Assert.True(MenuCommands.LLEFT[0] <= -15 && MenuCommands.URIGHT[0] >= 15);

                cs.Type("SetTitleBlocOld", "Yes", tb, "", "0,95", "5", "Standard", "");

                Assert.Equal(2, cs.On<BlockReference>("120.000").Count(b => b.Name == "TB" && b.Position.Y == 95));
                Assert.Equal(2, cs.Texts("140.000").Count(t => t == "90@-18,90"));
            }
        }

        [Fact]
        public void LayersObjectWiseLeavesTheDrawingAsItIsForAnUnlistedObjectType()
        {
            using (var cs = new CrossSectionDriver())
            {
                var circle = new AcadApplicationClass().ActiveDocument.ModelSpace.AddCircle(new double[] { 0, 0, 0 }, 1);
                var layers = CadHost.Host.AllEntities(cs.Db).Select(e => e.Layer).ToList();

                // A circle is none of the types the command groups by, so nothing is asked or moved.
                cs.Type("CUTFILL", "LayersObjectWise", circle.Handle, "", "MOVED");

                Assert.Equal(layers, CadHost.Host.AllEntities(cs.Db).Select(e => e.Layer));
            }
        }

        [Fact]
        public void LayersBlocksAndTextsMoveAndComeBack()
        {
            using (var cs = new CrossSectionDriver())
            {
                var drawing = new AcadApplicationClass().ActiveDocument;
                cs.Type("CUTFILL",
                    "LayersObjectWise", "101", "", "FRL",
                    "LayersObjectWiseMGD", "10A", "", "SGT");

                // The open red polylines (crust tops and centre lines) and the green ones (subgrade
                // tops) go to their layers, each remembering its station layer.
                Assert.Equal(9, cs.On<Polyline>("FRL").Count());
                Assert.Equal(6, cs.On<Polyline>("SGT").Count());
                var moved = cs.On<Polyline>("FRL").First();
                Assert.Equal("100.000", moved.GetXDataForApplication("AECCUTFILL_Layered").AsArray().Single(v => v.TypeCode == 1003).Value);
                Assert.Equal("Continuous", drawing.Layers.Item("FRL").Linetype, true);

                cs.Type("LayersBackToOriginalCrossSections",
                    "Block_Multi_to_SingleLayer", "A0", "");

                Assert.Empty(cs.On<Polyline>("FRL"));
                Assert.Equal(7, cs.On<Polyline>("140.000").Count(p => p.Closed == false));
                var blockLayers = drawing.Blocks.Item("TB").Cast<AcadEntity>().Select(e => e.Layer).Distinct().ToList();
                Assert.Equal(new[] { "0" }, blockLayers);
                // A stored layer that has gone from the drawing is made again under its own name.
                drawing.Layers.Item("GRID").Name = "GRID_OLD";

                cs.Type("BlockBackToOriginalLayers", "A0",
                    "DeleteCSTextObjects", "117", "Yes",
                    "CREATE_LAYERS_CutFill", "",
                    "StationTextToStationLayer", "115", "", "",
                    "CL_LineToCL_Layer", "", "", "116", "", "");

                Assert.Equal(new[] { "GRID", "TB_BORDER" }, drawing.Blocks.Item("TB").Cast<AcadEntity>().Select(e => e.Layer).Distinct().OrderBy(l => l).ToArray());
                Assert.Equal("GRID", drawing.Layers.Item("GRID").Name);
                Assert.DoesNotContain(cs.Texts("120.000"), t => t.StartsWith("FILL"));
                Assert.All(new[] { "Boundary", "StationText", "CenterLine", "CrustObjects", "TitleBlock", "PGL_Text" }, l => Assert.Equal(l, drawing.Layers.Item(l).Name));
                Assert.Equal(new[] { "CH: 0+100.000@-2,103", "CH: 0+120.000@-2,103.5", "CH: 0+140.000@-2,104" }, cs.Texts("StationText"));
                Assert.Equal(3, cs.On<Line>("CenterLine").Count());
            }
        }
    }
}

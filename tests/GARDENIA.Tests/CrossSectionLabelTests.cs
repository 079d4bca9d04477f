using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace GARDENIA.Tests
{
    /// <summary>The level and label texts that the commands write into each station's grid.</summary>
    [Collection("host")]
    public class CrossSectionLabelTests
    {
        [Fact]
        public void LevelsOffsetsAndLabelsGoIntoEveryStationGrid()
        {
            using (var cs = new CrossSectionDriver())
            {
                cs.Type("CUTFILL",
                    "OGLDataToGRID", "OK", "", "", "", "",
                    "FRLDataToGRID", "", "", "0,93", "Yes", "0,90", "",
                    "SGDataToGRID", "", "0,88", "",
                    "PavementLayersLevels", "OK", "", "", "",
                    "DataLabelsStations", "OK", "", "",
                    "ExtraTexts", "OK", "", "",
                    "ExtraLines", "-15,92", "15,92", "", "", "", "",
                    "ExtraBlocksRef", "OK", "", "",
                    "DataLabelsCutFIllAreas", "-14,87", "6,87", "", "", "");

                // Ground offsets from the centre point and ground levels, at the grid level plus
                // the settings' rows (86 and 81).
                var at100 = cs.Texts("100.000");
                Assert.Contains("-15.000@-15,181", at100);
                Assert.Contains("98.900@-15,176", at100);
                // Finished levels and offsets on the rows picked on the first station, kept at the
                // same height above each station's own grid.
                Assert.Contains("100.930@-3.5,93", at100);
                Assert.Contains("-8.800@-8.8,90", at100);
                Assert.Contains("101.930@-3.5,98", cs.Texts("140.000"));
                // Subgrade levels at the subgrade nodes.
                Assert.Contains("100.275@-6.25,88", at100);
                // Pavement layer levels where each layer's top meets the crust nodes, on its row.
                Assert.Contains("100.880@-3.5,105", at100);
                Assert.Contains("100.300@-5,105", at100);
                Assert.Contains("100+000@0,91", at100);
                Assert.Contains("140+000@0,96", cs.Texts("140.000"));
                Assert.Contains("Alex Morgan@20,115", at100);
                Assert.Equal("-15,97 15,97", string.Join(" ", cs.On<Line>("140.000").Select(l => CrossSectionDriver.Xy(l.StartPoint.X, l.StartPoint.Y) + " " + CrossSectionDriver.Xy(l.EndPoint.X, l.EndPoint.Y))));
                // Road furniture at node 3 (the shoulder break), 0.5 further out along the slope.
                Assert.Equal(new[] { "-5.5,100.65", "5.5,100.65" }, cs.On<BlockReference>("100.000").Where(b => b.Name == "POST").Select(b => CrossSectionDriver.Xy(b.Position.X, b.Position.Y)).ToArray());
                // Cut and fill areas from the ground lines' data: left plus right.
                Assert.Contains("0.000@-14,87", at100);
                Assert.Contains("19.970@6,87", at100);
                Assert.Contains("3.315@-14,87", cs.Texts("120.000"));
            }
        }
    }
}

using System;
using System.Linq;
using AutoCAD;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace GARDENIA.Tests
{
    /// <summary>The dimension, leader, arrow and hatch commands on every station.</summary>
    [Collection("host")]
    public class CrossSectionDimensionTests
    {
        static string Dims(CrossSectionDriver cs, string layer)
        {
            return string.Join(" | ", cs.On<RotatedDimension>(layer).Select(d => d.DimensionText.Replace("\n", "/") + "=" + Math.Round(d.Measurement, 3)));
        }

        [Fact]
        public void NodesControlPointsLeadersArrowsAndHatches()
        {
            using (var cs = new CrossSectionDriver())
            {
                cs.Type("CUTFILL",
                    "DimFRLNodes", "OK", "", "",
                    "DimSelectedNodes", "Yes", "101", "1", "3", "Lane", "", "", "0,91", "No", "",
                    "DimControlPoints", "Dimension Toe to Toe", "", "0,89", "2,3", "", "", "", "",
                    "DimSGTop", "0,87", "", "", "", "",
                    "DimLeaders", "OK", "", "", "", "", "", "",
                    "DimLeadersSDL", "OK", "", "", "", "", "", "",
                    "DimArrows", "OK", "", "", "", "",
                    "DimCoordinates", "OK", "", "", "", "", "", "", "",
                    "SBPRounding", "",
                    "HatchCutFills", "Left & Right Fill Regions", "", "", "45", "", "", "");

                // The settings' node pairs (carriageway both sides, formation shoulder break to
                // shoulder break), the picked nodes 1 to 3, toe to toe widened by 2 and 3, and the
                // subgrade top edges.
                Assert.Equal("(Carriageway)/3.500=3.5 | (Carriageway)/3.500=3.5 | (Formation)/10.000=10 | 5.000/Lane=5 | 22.600/Toe to Toe=22.6 | 12.500=12.5",
                    Dims(cs, "140.000"));
                Assert.Equal(new[] { 92.0, 92, 90, 91.5, 89, 87 }, cs.On<RotatedDimension>("120.000").Select(d => Math.Round(d.DimLinePoint.Y, 3)).ToArray());

                var leaders = cs.On<MLeader>("100.000").Select(l => l.TextString.Replace("\n", "/")).ToList();
                Assert.Contains("Off: -3.500/Lvl: 100.930", leaders);
                Assert.Contains("Off: 8.800/Lvl: 99.000", leaders);
                Assert.Contains("-2.000%", cs.Texts("100.000").Select(t => t.Split('@')[0]));
                // Coordinates in plan: the first station is offset square to the line to the
                // next one, which runs a little east of north.
                Assert.Contains(leaders, l => l.StartsWith("E: 996.517/N: 5100.348"));
                // Shoulder break roundings: one arc on each side, from the crust top 0.5 inside the
                // break (on the 2 % carriageway) to 0.5 outside it (on the 1:2 slope).
                Assert.Equal(new[] { "-4.5,100.91 -5.5,100.65", "4.5,100.91 5.5,100.65" },
                    cs.On<Polyline>("100.000").Where(p => p.NumberOfVertices == 2 && p.GetBulgeAt(0) != 0).Select(CrossSectionDriver.Vertices));

                var hatches = cs.On<Hatch>("120.000").ToList();
                Assert.Equal(2, hatches.Count);
                var fill = (AcadHatch)hatches[1].AcadObject;
                Assert.Equal("ANSI31", fill.PatternName);
                Assert.Equal(Math.PI / 4, fill.PatternAngle, 6);
                Assert.Equal(CrossSectionDriver.Vertices(cs.Tagged<Polyline>("FILLREGR", "120.000")), string.Join(" ", hatches[1].ListPoints().Select(p => CrossSectionDriver.Xy(p.X, p.Y))));
            }
        }
    }
}

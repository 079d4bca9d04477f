using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace GARDENIA.Tests
{
    /// <summary>The design geometry drawn into every station: sand dune, subgrade bottom and slope protection.</summary>
    [Collection("host")]
    public class CrossSectionDesignTests
    {
        [Fact]
        public void SandDuneSubgradeBottomAndSlopeProtectionAreDrawn()
        {
            using (var cs = new CrossSectionDriver())
            {
                var before = cs.On<Polyline>("120.000").ToList();
                cs.Type("CUTFILL",
                    "SandDune", "", "", "", "", "", "", "",
                    "SGBottomLine", "", "",
                    "SlopeProtection", "OK", "", "");
                string said = cs.Type("SlopeAssys", "1.0", "1.0", "1.0", "0.5", "");

                var drawn = cs.On<Polyline>("120.000").Except(before).ToList();
                // The sand dune line: 0.33 below the subgrade top at the centre, out to where the
                // line parallel to it meets the subgrade slopes, 2 m back from them.
                Assert.Equal("-4.938,100.471 0,100.57 4.938,100.471", CrossSectionDriver.Vertices(drawn[0]));
                // The subgrade bottom line follows the crust top to the segment crossing the subgrade top.
                Assert.Equal("0,101.5 -3.5,101.43 -5,101.4 -8.8,99.5", CrossSectionDriver.Vertices(drawn[1]));
                // Slope protection: the shoulder-to-toe part of each crust top, the protection
                // outline and its gabion of 1 m by 0.5 m at the toe, tagged with their areas.
                Assert.Equal("-5,101.4 -8.8,99.5", CrossSectionDriver.Vertices(drawn.Single(p => CrossSectionDriver.Tag(p, "AECCUTFILL_SDL") == "SDLLeft")));
                var gabion = drawn.Single(p => CrossSectionDriver.Tag(p, "AECCUTFILL_SlopeProt") == "GabionRight");
                Assert.Equal("9.8,99.5 9.8,99 8.8,99 8.8,99.5", CrossSectionDriver.Vertices(gabion));
                Assert.Equal(0.5, gabion.GetXDataForApplication("AECCUTFILL_SlopeProt").AsArray().Last().Value);
                // The section is mirrored, so are the protections: the right one runs from the
                // shoulder fill's inner bottom (3.5,101.19) out and down the 3.69 m face to the toe
                // and the 1 m curtain (face length 6.69; 6.186 more round the outline, less the
                // 0.4 m curtain thickness), back up the face 0.3 m inside it and in under the
                // shoulder; the left one and its weep-hole backing have the same lengths and areas.
                var sides = new[] { "Left", "Right" }.Select(side => drawn.Where(p => p.Closed && (CrossSectionDriver.Tag(p, "AECCUTFILL_SlopeProt") ?? "").EndsWith(side)).ToList()).ToList();
                Assert.Equal("3.5,101.19 5.5,101.15 8.8,99.5 8.8,98.5 8.4,98.5 8.4,99.365 5.366,100.882 4.5,100.69 3.5,100.69", CrossSectionDriver.Vertices(sides[1][0]));
                Assert.Equal(new object[] { 6.69, 6.186, 2.197 }, sides[1][0].GetXDataForApplication("AECCUTFILL_SlopeProt").AsArray().Skip(3).Select(v => v.Value));
                Func<Polyline, string> mirrored = p => CrossSectionDriver.Tag(p, "AECCUTFILL_SlopeProt").Replace("Left", "").Replace("Right", "") + " "
                    + string.Join(" ", p.GetXDataForApplication("AECCUTFILL_SlopeProt").AsArray().Skip(3).Select(v => v.Value)) + " "
                    + string.Join(" ", p.ListPoints().Select(q => CrossSectionDriver.Xy(Math.Abs(q.X), q.Y)));
                Assert.Equal(3, sides[0].Count);
                Assert.Equal(sides[1].Select(mirrored), sides[0].Select(mirrored));
                // Slope assemblies: two outlines a station, the first from the start leg 1 m out
                // from the crust point (-5,101.4) to its 0.5 m thickness below.
                Assert.DoesNotContain("errors", said);
                var assemblies = cs.On<Polyline>("0").ToList();
                Assert.Equal(6, assemblies.Count);
                Assert.StartsWith("-4,101.4 -5,101.4 -8.8,99.5", CrossSectionDriver.Vertices(assemblies[2]));
                Assert.EndsWith("-4,100.9", CrossSectionDriver.Vertices(assemblies[2]));
                // The second, from the subgrade point along the 1 m end leg and down its thickness.
                Assert.StartsWith("-8.8,99.5 -7.8,99.5 -7.8,99 ", CrossSectionDriver.Vertices(assemblies[3]));
            }
        }
    }
}

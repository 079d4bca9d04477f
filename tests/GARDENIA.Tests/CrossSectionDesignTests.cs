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
                Assert.Single(drawn, p => CrossSectionDriver.Tag(p, "AECCUTFILL_SlopeProt") == "Type2aLeft" && p.Closed);
                // Slope assemblies: two outlines a station, the first from the start leg 1 m out
                // from the crust point (-5,101.4) to its 0.5 m thickness below.
                Assert.DoesNotContain("errors", said);
                var assemblies = cs.On<Polyline>("0").ToList();
                Assert.Equal(6, assemblies.Count);
                Assert.StartsWith("-4,101.4 -5,101.4 -8.8,99.5", CrossSectionDriver.Vertices(assemblies[2]));
                Assert.EndsWith("-4,100.9", CrossSectionDriver.Vertices(assemblies[2]));
            }
        }
    }
}

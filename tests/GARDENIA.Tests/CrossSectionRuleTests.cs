using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadHost;
using GARDENIA.BIM;
using Xunit;

namespace GARDENIA.Tests
{
    /// <summary>
    /// The rules the cross-section commands rest on: how XData finds a station's entities, the
    /// order of the station layers, the sums of the quantities, and the whole automatic drafting.
    /// </summary>
    [Collection("host")]
    public class CrossSectionRuleTests
    {
        static MenuCommands Commands(Database db)
        {
            var command = typeof(Host).GetField("Commands", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var entry = ((System.Collections.IDictionary)command)["CUTFILL"];
            var instances = (System.Collections.IDictionary)entry.GetType().GetField("Instances").GetValue(entry);
            return (MenuCommands)instances[Application.DocumentManager.MdiActiveDocument];
        }

        [Fact]
        public void XDataFindsTheTagOfOneStationAndOneExactLevel()
        {
            using (var cs = new CrossSectionDriver())
            {
                cs.Type("CUTFILL");
                var commands = Commands(cs.Db);

                Assert.Equal(3, commands.FilterXDataEntities("AECCUTFILL", "CrustTopL").Count);
                var one = commands.FilterXDataEntities("AECCUTFILL", "CrustTopL", "120.000");
                Assert.Equal("118", one.Item(0).Handle);
                Assert.Equal(1, one.Count);
                Assert.Equal(1, commands.FilterXDataEntities("AECCUTFILL", "CrustTopL", "120.000", 101.5).Count);
                Assert.Equal(0, commands.FilterXDataEntities("AECCUTFILL", "CrustTopL", "120.000", 101.5000001).Count);
                Assert.Equal(0, commands.FilterXDataEntities("AECCUTFILL", "CrustTop", "120.000").Count);
            }
        }

        [Fact]
        public void StationLayersAreOrderedByChainageNotByName()
        {
            using (var cs = new CrossSectionDriver())
            {
                cs.Type("CUTFILL");
                var drawing = new AcadApplicationClass().ActiveDocument;
                drawing.Layers.Add("95.500");
                var cl = drawing.ModelSpace.AddLightWeightPolyline(new double[] { 0, 98, 0, 102 });
                cl.Layer = "95.500";
                cl.SetXData(new short[] { 1001, 1003, 1000 }, new object[] { "AECCUTFILL", "95.500", "CL" });

                Assert.Equal(new[] { 95.5, 100, 120, 140 }, Commands(cs.Db).StationLayersSortedList());
            }
        }

        [Fact]
        public void SeparateAreasWritesLeftAndRightFillWithTheirShoulderAndMedian()
        {
            using (var cs = new CrossSectionDriver())
            {
                string settings = Path.Combine(System.Windows.Forms.Application.UserAppDataPath, "AEC_CutFill_DimSettings.xml");
                var saved = new DimSettings();
                saved.ReadXml(settings);
                saved.Options.AddOptionsRow(true);
                saved.WriteXml(settings);

                cs.Type("CUTFILL", "QtyNetCutFill", "OK", "", "");

                // Fill region 9.985 + shoulder 0.42 + median 0.0975 on each side; the right ones at
                // the labels' right positions.
                Assert.Contains("10.503@6,88", cs.Texts("100.000"));
                Assert.Contains("10.503@12,88", cs.Texts("100.000"));
                Assert.Contains("3.315@2,88", cs.Texts("120.000"));
                Assert.Contains("0.000@-14,88", cs.Texts("120.000"));
            }
        }

        [Fact]
        public void CutFillRunTwiceWatchesTheDocumentsOnce()
        {
            using (var cs = new CrossSectionDriver())
            {
                cs.Type("CUTFILL", "CUTFILL");

                var field = typeof(DocumentCollection).GetField("DocumentActivated", BindingFlags.Instance | BindingFlags.NonPublic);
                var handlers = ((Delegate)field.GetValue(Application.DocumentManager)).GetInvocationList();
                Assert.Single(handlers, h => h.Target == Commands(cs.Db));
            }
        }

        [Fact]
        public void PlanLinesOfTheFirstStationLieOnTheSameSidesAsTheOthers()
        {
            using (var cs = new CrossSectionDriver())
            {
                string plan = Path.Combine(cs.Folder, "plan.dwg");
                cs.Type("CUTFILL", "PLOT2PLAN", plan, "");

                // The road runs a little east of north: left crust tops go west of the centre line.
                var lines = File.ReadAllLines(plan).Where(l => l.StartsWith("POLYLINE")).ToList();
                Assert.StartsWith("(1000,5100,101) (996.517", lines[0].Substring(lines[0].IndexOf('(')));
                Assert.StartsWith("(1006,5140,102) (1002.5", lines[4].Substring(lines[4].IndexOf('(')));
            }
        }

        [Fact]
        public void AutoDraftingRunsEveryStepOnEveryStation()
        {
            using (var cs = new CrossSectionDriver())
            {
                cs.Type(new[] { "CUTFILL", "AutoDrafting", "", "OK", "" }.Concat(Enumerable.Repeat("", 14)).ToArray());

                var at140 = cs.Texts("140.000");
                Assert.Contains("-15.000@-15,186", at140);
                Assert.Contains("101.930@-3.5,110", at140);
                Assert.Contains("21.005@6,93", at140);
                Assert.Contains("0.350@-14,87", at140);
                Assert.Contains("12.500@0,91", at140);
                Assert.Contains("17.600@0,89", at140);
                Assert.Contains("140+000@0,96", at140);
                Assert.Contains("Assembly@20,110", at140);
                Assert.Contains("Alex Morgan@20,120", at140);
                Assert.Contains("-2.000%", at140.Select(t => t.Split('@')[0]));
                Assert.Equal(4, cs.On<MLeader>("140.000").Count(l => l.TextString.StartsWith("Off:")));
                Assert.Equal(2, cs.On<MLeader>("140.000").Count(l => l.TextString.StartsWith("E:")));
                Assert.Equal(new[] { 3.5, 3.5, 10 }, cs.On<RotatedDimension>("140.000").Select(d => Math.Round(d.Measurement, 3)).ToArray());
            }
        }
    }
}

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CS;
using CS.Tests;
using Xunit;

namespace GARDENIA.Tests
{
    /// <summary>The quantity commands: areas and lengths written as texts and as CSV reports.</summary>
    [Collection("host")]
    public class CrossSectionQuantityTests
    {
        [Fact]
        public void AreasAndLengthsOfEveryStationAreWrittenAndReported()
        {
            using (var cs = new CrossSectionDriver())
            {
                string csv = Path.Combine(cs.Folder, "{0}.csv");
                cs.Type("CUTFILL",
                    "QtyNetCutFill", "OK", "", "",
                    "QtyPavementLayers", "OK", "", "",
                    "QtysAllToList", "OK", "", "",
                    "SGTopMeasurement", "OK", "", "",
                    "ToeToeMeasurement", "OK", "", "",
                    "UndulationLine", "OK", string.Format(csv, "undulation"), "",
                    "ExtraBlocksRef", "OK", "", "",
                    "BlockQtys", "OK", string.Format(csv, "blocks"), "",
                    "SlopeProtection", "OK", "", "",
                    "MortarRipRapQtys", "OK", string.Format(csv, "mortar"), "",
                    "SGTopLenInCut", "OK", string.Format(csv, "sgtop"), "");

                var at100 = cs.Texts("100.000");
                // Net fill: both fill regions (9.985 each) with the shoulders (0.42) and medians (0.0975).
                Assert.Contains("21.005@6,88", at100);
                Assert.Contains("0.000@-14,88", at100);
                Assert.Contains("3.315@-14,88", cs.Texts("120.000"));
                // Pavement layers: left and right quantities from the layers' data, summed.
                Assert.Contains("0.350@-14,82", at100);
                Assert.Contains("3.850@-14,80", at100);
                // Every closed component with its area and side, sorted by name.
                Assert.Contains("FILLREGR@20,100.5", at100);
                Assert.Contains("9.985@27.2,100.5", at100);
                Assert.Contains("RIGHT@34.4,100.5", at100);
                // Subgrade top width between the second vertices, toe to toe width.
                Assert.Contains("12.500@0,86", at100);
                Assert.Contains("17.600@0,84", at100);

                Assert.Equal(new[] { "Station,Left,Right,Total,HorzLen", "100.000,8.800,8.800,17.600,17.600", "120.000,8.800,8.800,17.600,17.600", "140.000,8.800,8.800,17.600,17.600" },
                    File.ReadAllLines(string.Format(csv, "undulation")));
                Assert.Equal(new[] { "Station,BlockName,Nos", "100.000,POST,2", "120.000,POST,2", "140.000,POST,2" }, File.ReadAllLines(string.Format(csv, "blocks")));
                var mortar = File.ReadAllLines(string.Format(csv, "mortar"));
                Assert.Equal(4, mortar.Length);
                // The gabions are 1 m by 0.5 m; on the mirrored section each station's left
                // protection, weep-hole backing and gabion have the areas of its right ones.
                Assert.Equal(new[] { "0.5", "0.5" }, new[] { mortar[1].Split(',')[3], mortar[1].Split(',')[6] });
                Assert.All(mortar.Skip(1), row => Assert.Equal(row.Split(',').Skip(4), row.Split(',').Skip(1).Take(3)));
                Assert.StartsWith("2.1967", mortar[1].Split(',')[1]);
                // Only station 120 has a cut region: it lies on the right subgrade slope from the
                // subgrade edge (6.25, 100.775) to the toe (8.8, 99.5).
                var sgtop = File.ReadAllLines(string.Format(csv, "sgtop"));
                Assert.Equal("120.000,Right", string.Join(",", sgtop[1].Split(',').Take(2)));
                Assert.Equal(2.851, double.Parse(sgtop[1].Split(',')[2], System.Globalization.CultureInfo.InvariantCulture), 3);
                Assert.Equal(2, sgtop.Length);
            }
        }

        [Fact]
        public void SubgradeTopInCutGoesOnPastAStationWithoutASubgradeTop()
        {
            using (var cs = new CrossSectionDriver())
            {
                string csv = Path.Combine(cs.Folder, "sgtop.csv");
                cs.Tagged<Autodesk.AutoCAD.DatabaseServices.Polyline>("SGTopL", "100.000").Erase();

                cs.Type("CUTFILL", "SGTopLenInCut", "OK", csv, "");

                // Station 100 has nothing to measure on its left; the cut region of 120 is still reported.
                Assert.StartsWith("120.000,Right,2.85", File.ReadAllLines(csv)[1]);
            }
        }

        [Fact]
        public void NetCutAndFillOfADrawingThatCSWrote()
        {
            // CS: level ground at 100, the finished level 101.8 at chainage 0 over a 0.5 m median,
            // a 3.5 m carriageway and a 1 m shoulder a side, one 0.5 m crust layer widening 1:1.
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                CSData ds = frmCrossSec.dsCSData;
                CSData.TopDefinitionRow td = ds.TopDefinition.AddTopDefinitionRow("TD1");
                foreach (double length in new double[] { 0.5, 4, 5 })
                {
                    ds.TDL.AddTDLRow(td, length, "0%", "");
                    ds.TDR.AddTDRRow(td, length, "0%", "");
                }
                CSData.ChinageRow ch = ds.Chinage.AddChinageRow(0, 1000, 5000, td, ds.SlopeDefinition[0], null, 0, 0, 0, 0, 0, 0, 1, 1);
                CSData.CoordsGroupRow gl = ds.CoordsGroup.AddCoordsGroupRow("Original Ground Levels (OGL)", 1);
                foreach (double offset in new double[] { -30, 0, 30 })
                    ds.Coords.AddCoordsRow(ch, offset, 100, gl);
                ds.Coords.AddCoordsRow(ch, 0, 101.8, ds.CoordsGroup.AddCoordsGroupRow("Finished Reduced Levels (FRL)", 2));
                ds.CrustLayer.Rows.Add(1, 0.5, 0, 0, 1, 1);
                string[] areas = Ui.StartProcess(form, f =>
                {
                    Ui.Field<RadioButton>(f, "radioBtn_GLFL").Checked = true;
                    Ui.Field<CheckBox>(f, "chkTopDefinition").Checked = true;
                    Ui.Field<TextBox>(f, "txtCrustThickness").Text = "0.5";
                    Ui.Field<CheckBox>(f, "chkverticalThickness").Checked = true;
                })[1].Split(',');
                double fill = double.Parse(areas[2], CultureInfo.InvariantCulture) + double.Parse(areas[4], CultureInfo.InvariantCulture);

                using (var cs = new CrossSectionDriver(Path.Combine(frmCrossSec.ProjectLocation, "road.dxf")))
                {
                    cs.Type("CUTFILL", "QtyNetCutFill", "OK", "", "");

                    // Net fill: CS's fill areas of both sides with the shoulders under the 1 m
                    // shoulder, 0.5 * (1 + 1.5) / 2, and the medians, 0.5 * 0.5 / 2, at 7 below the
                    // datum 99.
                    Assert.Contains((fill + 1.5).ToString("#0.000", CultureInfo.InvariantCulture) + "@6,92", cs.Texts("0.000"));
                    Assert.Contains("0.000@-14,92", cs.Texts("0.000"));
                }
            }
        }
    }
}

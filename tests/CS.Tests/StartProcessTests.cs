using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CS;
using Xunit;

namespace CS.Tests
{
    /// <summary>
    /// Run > Start Process in each mode: the areas written to the project's CSV, checked by hand,
    /// the drawing beside it, and Stop Process.
    /// </summary>
    public class StartProcessTests
    {
        public StartProcessTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// A new project whose chainages have level ground from -30 to 30 and a finished level at
        /// the centre line (chainage, ground RL, finished RL). Its top definition is a 0.5 m
        /// median, a 3.5 m carriageway and a 1 m shoulder on each side, all level, and the shipped
        /// slope template (and soil) gives cut 1:1 and fill 2:1.
        /// </summary>
        private static frmCrossSec Project(params double[][] sections)
        {
            frmCrossSec form = Ui.NewProjectWindow();
            CSData ds = frmCrossSec.dsCSData;
            CSData.CoordsGroupRow gl = ds.CoordsGroup.AddCoordsGroupRow("Original Ground Levels (OGL)", 1);
            CSData.CoordsGroupRow fl = ds.CoordsGroup.AddCoordsGroupRow("Finished Reduced Levels (FRL)", 2);
            CSData.TopDefinitionRow td = ds.TopDefinition.AddTopDefinitionRow("TD1");
            foreach (double length in new double[] { 0.5, 4, 5 })
            {
                ds.TDL.AddTDLRow(td, length, "0%", "");
                ds.TDR.AddTDRRow(td, length, "0%", "");
            }
            foreach (double[] s in sections)
            {
                CSData.ChinageRow ch = ds.Chinage.AddChinageRow(s[0], 0, 0, td, ds.SlopeDefinition[0], null, 0, 0, 0, 0, 0, 0, 1, 1);
                foreach (double offset in new double[] { -30, 0, 30 })
                    ds.Coords.AddCoordsRow(ch, offset, s[1], gl);
                ds.Coords.AddCoordsRow(ch, 0, s[2], fl);
            }
            // The window opens with Add Berms ticked.
            Ui.Field<CheckBox>(form, "chkbxBerm").Checked = true;
            return form;
        }

        [Fact]
        public void GroundAgainstFinishedLevelsFillsCutsAndBerms()
        {
            using (frmCrossSec form = Project(new double[] { 0, 100, 101 }, new double[] { 20, 102, 101 }, new double[] { 40, 100, 110 }, new double[] { 60, 100, 100.5 }))
            {
                Ui.Field<TextBox>(form, "bermSlopeFillTextBox").Text = "5%";
                string[] csv = Ui.StartProcess(form, f =>
                {
                    Ui.Field<RadioButton>(f, "radioBtn_GLFL").Checked = true;
                    Ui.Field<CheckBox>(f, "chkTopDefinition").Checked = false;
                });

                Assert.Equal("Chainage,Cut Area Left,Fill Area Left,Cut Area Right,Fill Area Right", csv[0]);
                // 1 m of fill under the 5 m top, then a 2:1 slope to the ground at 7 m: (5 + 7) / 2.
                Assert.Equal("0.000,0.000,6.000,0.000,6.000", csv[1]);
                // 1 m of cut over the 5 m top, then a 1:1 slope up to the ground at 6 m: (5 + 6) / 2.
                Assert.Equal("20.000,5.500,0.000,5.500,0.000", csv[2]);
                // 10 m of fill: the slope stops 6 m down at 17 m, a 2 m berm falls 5% to 103.9 and
                // the slope goes on to the ground at 26.8 m: 5 * 10 + 12 * (10 + 4) / 2
                // + 2 * (4 + 3.9) / 2 + 7.8 * 3.9 / 2.
                Assert.Equal("40.000,0.000,157.110,0.000,157.110", csv[3]);
                // 0.5 m of fill, no more than the crust: the cut slope never meets the ground, and
                // the 2:1 fill slope meets it at 6 m: 0.5 * (5 + 6) / 2.
                Assert.Equal("60.000,0.000,2.750,0.000,2.750", csv[4]);
                Assert.Equal(11.0, frmCrossSec.dsCSData.Chinage.FindByChainage(20).Cut, 9);
                string dxf = File.ReadAllText(Path.Combine(frmCrossSec.ProjectLocation, "road.dxf"));
                Assert.Contains("40.000", dxf);
            }
        }

        [Fact]
        public void BreaklinesAtTheCentreLineKeepTheCutAndFillRegions()
        {
            using (frmCrossSec form = Project(new double[] { 0, 100, 101 }, new double[] { 20, 102, 101 }))
            {
                // Add Breakline ticked with both offsets left at 0, as the settings seed them.
                frmCrossSec.drProj.AddBreakline = true;
                string[] csv = Ui.StartProcess(form, f =>
                {
                    Ui.Field<RadioButton>(f, "radioBtn_GLFL").Checked = true;
                    Ui.Field<CheckBox>(f, "chkTopDefinition").Checked = false;
                });

                Assert.Equal("0.000,0.000,6.000,0.000,6.000", csv[1]);
                Assert.Equal("20.000,5.500,0.000,5.500,0.000", csv[2]);
                string dxf = File.ReadAllText(Path.Combine(frmCrossSec.ProjectLocation, "road.dxf"));
                foreach (string tag in new[] { "FILLREGL", "FILLREGR", "CUTREGL", "CUTREGR" })
                    Assert.Contains(tag, dxf);
            }
        }

        [Fact]
        public void CrustTopGivesTheSubgradeLayersDitchesAndQuantities()
        {
            using (frmCrossSec form = Project(new double[] { 0, 100, 101 }, new double[] { 20, 102, 101 }))
            {
                frmCrossSec.dsCSData.CrustLayer.Rows.Add(1, 0.2, 0, 0, 1, 1);
                frmCrossSec.dsCSData.CrustLayer.Rows.Add(1, 0.3, 0, 0, 1, 1);
                frmCrossSec.dsCSData.ShoulderDrain.Rows.Add("d1", 1.0, -1.0);
                frmCrossSec.dsCSData.ShoulderDrain.Rows.Add("d2", 0.5, 0.0);
                string[] csv = Ui.StartProcess(form, f =>
                {
                    Ui.Field<RadioButton>(f, "radioBtn_GLFL").Checked = true;
                    Ui.Field<CheckBox>(f, "chkTopDefinition").Checked = true;
                    Ui.Field<TextBox>(f, "txtCrustThickness").Text = "0.5";
                    Ui.Field<CheckBox>(f, "chkverticalThickness").Checked = true;
                    Ui.Field<CheckBox>(f, "chkbxSGThnkness").Checked = true;
                });

                // Fill: the crust bottom at 100.5 meets the 2:1 slope at 6 m, the ground at 7 m:
                // 0.5 * (6 + 7) / 2.
                Assert.Equal("0.000,0.000,3.250,0.000,3.250", csv[1]);
                // Cut: 1.5 m down to the crust bottom over 5.5 m, the ditch falls to 100 at 6 m and
                // runs to 6.5 m, then a 1:1 slope up to 102 at 8.5 m:
                // 5.5 * 1.5 + 0.5 * 1.75 + 0.5 * 2 + 2 * 2 / 2.
                Assert.Equal("20.000,12.125,0.000,12.125,0.000", csv[2]);
                // Layers 3.5 m on top widening 1:1: 0.2 * (3.5 + 3.9) / 2 + 0.3 * (3.9 + 4.5) / 2 a side.
                Assert.Equal(4.0, frmCrossSec.dsCSData.Chinage.FindByChainage(0).Subgrade, 9);
                // Average end areas over the 20 m: (0 + 12.125) / 2 * 20.
                dstemp report = Ui.Field<dstemp>(null, typeof(frmCrossSec), "dsReport");
                DataRow excavation = report.dtTemp.Select("Description LIKE 'Left side excavation*'").Single();
                Assert.Equal(121.25m, (decimal)excavation["Quantity"]);
            }
        }

        [Fact]
        public void CrustLayersOfOptionsThreeAndFourReachTheirEnds()
        {
            // Layers 0.2 and 0.3 thick, outer slopes 1:1, on the fill section of the test above.
            // Option 3 starts at the centre line and is widened at its end by the end offset:
            // 0.2 * (4.4 + 4.6) / 2 + 0.3 * (5 + 5.3) / 2 a side. Option 4 runs from the centre
            // line to the outline's 2:1 slope: 0.2 * (5 + 5.4) / 2 + 0.3 * (5.4 + 6) / 2 a side.
            foreach (double[] layer in new[] { new double[] { 3, 0, 0.4, 4.89 }, new double[] { 4, 0, 0, 5.5 } })
            {
                using (frmCrossSec form = Project(new double[] { 0, 100, 101 }))
                {
                    frmCrossSec.dsCSData.CrustLayer.Rows.Add((int)layer[0], 0.2, layer[1], layer[2], 1, 1);
                    frmCrossSec.dsCSData.CrustLayer.Rows.Add((int)layer[0], 0.3, layer[1], layer[2], 1, 1);
                    string[] csv = Ui.StartProcess(form, f =>
                    {
                        Ui.Field<RadioButton>(f, "radioBtn_GLFL").Checked = true;
                        Ui.Field<CheckBox>(f, "chkTopDefinition").Checked = true;
                        Ui.Field<TextBox>(f, "txtCrustThickness").Text = "0.5";
                        Ui.Field<CheckBox>(f, "chkverticalThickness").Checked = true;
                        Ui.Field<CheckBox>(f, "chkbxSGThnkness").Checked = true;
                    });

                    Assert.Equal("0.000,0.000,3.250,0.000,3.250", csv[1]);
                    Assert.Equal(layer[3], frmCrossSec.dsCSData.Chinage.FindByChainage(0).Subgrade, 9);
                }
            }
        }

        [Fact]
        public void TwoLevelModesCompareTheGroupsAsTheyAre()
        {
            using (frmCrossSec form = Project(new double[] { 0, 100, 101 }))
            {
                CSData ds = frmCrossSec.dsCSData;
                CSData.ChinageRow ch = ds.Chinage.FindByChainage(0);
                CSData.CoordsGroupRow pl3 = ds.CoordsGroup.AddCoordsGroupRow("Progress Level 3", 3);
                CSData.CoordsGroupRow pl4 = ds.CoordsGroup.AddCoordsGroupRow("Progress Level 4", 4);
                foreach (double offset in new double[] { -10, 0, 10 })
                {
                    ds.Coords.AddCoordsRow(ch, offset, 100.5, pl3);
                    ds.Coords.AddCoordsRow(ch, offset, 101.5, pl4);
                }

                string[] csv = Ui.StartProcess(form, f =>
                {
                    Ui.Field<RadioButton>(f, "radioBtn_GLPL").Checked = true;
                    Ui.Field<ComboBox>(f, "cBoxProgressLevel").SelectedIndex = 0;
                });
                // 0.5 m of fill over the 10 m of each side that the progress level covers.
                Assert.Equal("0.000,0.000,5.000,0.000,5.000", csv[1]);

                csv = Ui.StartProcess(form, f =>
                {
                    Ui.Field<RadioButton>(f, "radioBtn_PL1PL2").Checked = true;
                    Ui.Field<ComboBox>(f, "cBoxProgressLevel1").SelectedIndex = 0;
                    Ui.Field<ComboBox>(f, "cBoxProgressLevel2").SelectedIndex = 1;
                });
                // 1 m between the two progress levels over 10 m a side.
                Assert.Equal("0.000,0.000,10.000,0.000,10.000", csv[1]);
                Assert.True(File.Exists(Path.Combine(frmCrossSec.ProjectLocation, "road.dxf")));
            }
        }

        [Fact]
        public void StopProcessCancelsBeforeTheDrawing()
        {
            using (frmCrossSec form = Project(new double[] { 0, 100, 101 }, new double[] { 20, 102, 101 }))
            {
                // Stop Process is chosen as the run starts, before its first section.
                BackgroundWorker worker = Ui.Field<BackgroundWorker>(form, "bgWorkerCSGeneration");
                DoWorkEventHandler doWork = (DoWorkEventHandler)Delegate.CreateDelegate(typeof(DoWorkEventHandler), form, "bgWorkerCSGeneration_DoWork");
                worker.DoWork -= doWork;
                worker.DoWork += (s, e) =>
                {
                    Ui.Call(form, "stopProcessToolStripMenuItem_Click", null, EventArgs.Empty);
                    doWork(s, e);
                };
                string[] csv = Ui.StartProcess(form, f => Ui.Field<RadioButton>(f, "radioBtn_GLFL").Checked = true);

                Assert.Single(csv);
                Assert.False(File.Exists(Path.Combine(frmCrossSec.ProjectLocation, "road.dxf")));
                Assert.Equal(0.0, frmCrossSec.dsCSData.Chinage.FindByChainage(20).Cut);
            }
        }
    }
}

using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CS;
using Xunit;

namespace CS.Tests
{
    public class ScratchTests
    {
        [Fact]
        public void Scratch()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                CSData ds = frmCrossSec.dsCSData;
                CSData.CoordsGroupRow gl = ds.CoordsGroup.AddCoordsGroupRow("Original Ground Levels (OGL)", 1);
                CSData.CoordsGroupRow fl = ds.CoordsGroup.AddCoordsGroupRow("Finished Reduced Levels (FRL)", 2);
                CSData.TopDefinitionRow td = ds.TopDefinition.AddTopDefinitionRow("TD1");
                foreach (double l in new double[] { 0.5, 4, 5 }) { ds.TDL.AddTDLRow(td, l, "0%", ""); ds.TDR.AddTDRRow(td, l, "0%", ""); }
                CSData.SlopeDefinitionRow sd = ds.SlopeDefinition.AddSlopeDefinitionRow("S1");
                ds.SDL.AddSDLRow(sd, 10, "100%", "Cut"); ds.SDL.AddSDLRow(sd, 10, "50%", "Fill");
                ds.SDR.AddSDRRow(sd, 10, "100%", "Cut"); ds.SDR.AddSDRRow(sd, 10, "50%", "Fill");
                CSData.DrainDefinitionRow dd = ds.DrainDefinition.AddDrainDefinitionRow("D1");
                double[][] levels = { new double[] { 0, 100, 101 }, new double[] { 20, 102, 101 } };
                foreach (double[] lv in levels)
                {
                    CSData.ChinageRow ch = ds.Chinage.AddChinageRow(lv[0], 0, 0, td, sd, dd, 0, 0, 0, 0, 0, 0, 1, 1);
                    foreach (double off in new double[] { -20, -10, 0, 10, 20 }) ds.Coords.AddCoordsRow(ch, off, lv[1], gl);
                    ds.Coords.AddCoordsRow(ch, 0, lv[2], fl);
                }
                string mode = Environment.GetEnvironmentVariable("CSMODE") ?? "plain";
                Ui.Field<CheckBox>(form, "chkbxBerm").Checked = !mode.Contains("noberm");
                if (mode.Contains("sg")) { ds.CrustLayer.Rows.Add(1, 0.2, 0, 0, 1, 1); ds.CrustLayer.Rows.Add(1, 0.3, 0, 0, 1, 1); }
                if (mode.Contains("camber")) { foreach (CSData.TDLRow t in ds.TDL) t.Slope = "-2.5%"; foreach (CSData.TDRRow t in ds.TDR) t.Slope = "2.5%"; }
                if (mode.Contains("ditch")) { ds.ShoulderDrain.Rows.Add("d1", 1.0, -1.0); ds.ShoulderDrain.Rows.Add("d2", 0.5, 0.0); }
                if (mode.Contains("bl")) { frmCrossSec.drProj.AddBreakline = true; frmCrossSec.drProj.LeftBreaklineOffset = 2; frmCrossSec.drProj.RightBreakineOffset = 3; }
                if (mode.Contains("drain")) { ds.DDL.Rows.Add(dd.DID, 1.0, "-50%", ""); ds.DDR.Rows.Add(dd.DID, 1.0, "-50%", ""); }
                if (mode.Contains("deep")) { foreach (CSData.CoordsRow c in ds.Coords.Select("Type=2")) c.RL = 110; }
                BackgroundWorker w = Ui.Field<BackgroundWorker>(form, "bgWorkerCSGeneration");
                Ui.Answering(() =>
                {
                    Ui.Call(form, "startProcessToolStripMenuItem_Click", null, EventArgs.Empty);
                    while (w.IsBusy) Application.DoEvents();
                }, f =>
                {
                    Ui.Field<RadioButton>(f, "radioBtn_GLFL").Checked = true;
                    Ui.Field<CheckBox>(f, "chkTopDefinition").Checked = mode.Contains("crust");
                    Ui.Field<TextBox>(f, "txtCrustThickness").Text = "0.5";
                    Ui.Field<CheckBox>(f, "chkAppendDrains").Checked = mode.Contains("drain");
                    Ui.Field<CheckBox>(f, "chkSBPRoundingRequired").Checked = mode.Contains("sbp");
                    Ui.Field<CheckBox>(f, "chkbxSGThnkness").Checked = mode.Contains("sg");
                    Ui.Field<Button>(f, "btnStart").PerformClick();
                }, f => { Console.WriteLine("BOX: " + Ui.Find<Label>(f, l => true)?.Text); Ui.Click("OK")(f); });
                Console.WriteLine(File.ReadAllText(Path.Combine(frmCrossSec.ProjectLocation, "road.csv")));
                string log = Path.Combine(frmCrossSec.ProjectLocation, "ErrorLog.txt");
                if (File.Exists(log)) Console.WriteLine(File.ReadAllText(log));
                foreach (CSData.ChinageRow c in ds.Chinage) Console.WriteLine("ROW " + c.Chainage + " " + c.Cut + " " + c.Fill + " " + c.Subgrade);
                foreach (System.Data.DataRow r in Ui.Field<dstemp>(null, typeof(frmCrossSec), "dsReport").dtTemp.Rows) Console.WriteLine("BOQ " + string.Join("|", r.ItemArray));
                Console.WriteLine("DXF exists: " + File.Exists(Path.Combine(frmCrossSec.ProjectLocation, "road.dxf")) + " " + frmCrossSec.ProjectLocation);
            }
        }
    }
}

using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CS;
using Xunit;

namespace CS.Tests
{
    public class Scratch3Tests
    {
        [Fact]
        public void MakeProject()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            string run = "/tmp/cs7/run";
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                Func<string, ToolStripMenuItem> m = n => Ui.Field<ToolStripMenuItem>(form, n);
                Ui.Answering(() => m("topDefinitionsToolStripMenuItem").PerformClick(), Ui.File(run + "/td.csv"), Ui.Click("OK"));
                Ui.Answering(() => m("groundLevelsOGLsToolStripMenuItem").PerformClick(), Ui.File(run + "/ogl.csv"), Ui.Click("OK"));
                Ui.Answering(() => m("formationLevelsFLsToolStripMenuItem").PerformClick(), Ui.File(run + "/frl.csv"), Ui.Click("OK"));
                Ui.Answering(() => m("progressLevelsToolStripMenuItem").PerformClick(), Ui.Type("Progress Level 3"), Ui.File(run + "/pl1.csv"), Ui.Click("OK"));
                Ui.Answering(() => m("progressLevelsToolStripMenuItem").PerformClick(), Ui.Type("Progress Level 4"), Ui.File(run + "/pl2.csv"), Ui.Click("OK"));
                frmCrossSec.dsCSData.CrustLayer.Rows.Add(1, 0.2, 0, 0, 1, 1);
                frmCrossSec.dsCSData.CrustLayer.Rows.Add(1, 0.3, 0, 0, 1, 1);
                frmCrossSec.dsCSData.ShoulderDrain.Rows.Add("d1", 1.0, -1.0);
                frmCrossSec.dsCSData.ShoulderDrain.Rows.Add("d2", 0.5, 0.0);
                frmCrossSec.ProjectLocation = run + "/";
                frmCrossSec.ProjectName = "road";
                Ui.Call(form, "SaveProject");
                Console.WriteLine("groups " + frmCrossSec.dsCSData.CoordsGroup.Count + " coords " + frmCrossSec.dsCSData.Coords.Count);
            }
        }
    }
}

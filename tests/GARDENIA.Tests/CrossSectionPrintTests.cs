using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AutoCAD;
using Autodesk.AutoCAD.DatabaseServices;
using GARDENIA.BIM;
using Xunit;

namespace GARDENIA.Tests
{
    /// <summary>Printing the sections, one layout and file per station, and the plot styles of their entities.</summary>
    [Collection("host")]
    public class CrossSectionPrintTests
    {
        [Fact]
        public void EachStationIsPlottedToItsFileAndRestyled()
        {
            DateTime started = DateTime.Now.AddSeconds(-1);
            using (var cs = new CrossSectionDriver())
            {
                cs.Type("CUTFILL",
                    "SetTitleBlock", "Yes", "A0", "GRID", "60,92", "", "5", "", "Standard", "",
                    "PrintCS", "DWF6 ePlot.pc3", "ISO_A3", "", cs.Folder, ".plt", "", "", "TB", "",
                    "PlotLayout",
                    // The plot settings window, shown modeless, is answered from the input too: the
                    // user sets the crust top (FRL, row 1) to yellow dashed lines and confirms.
                    "CSPrintSettings", "1 Color=2", "1 LineType=DASHED", "1 LineWeight=acLnWt050", "OK",
                    "SetPlotStyles", "");

                // A layout per station shows its own section only, framed by its title block.
                string plot = File.ReadAllText(Path.Combine(cs.Folder, "120_000.plt"));
                Assert.StartsWith("Plot of layout 120_000", plot);
                Assert.Contains("(0,101.5,0) (-3.5,101.43,0) (-5,101.4,0) (-8.8,99.5,0)", plot);
                Assert.Contains("INSERT", plot);
                Assert.DoesNotContain("layer=100.000", plot);
                Assert.True(File.Exists(Path.Combine(cs.Folder, "140_000.plt")));
                // The current layout goes to the plot file in the documents folder.
                Assert.True(File.GetLastWriteTime(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "myplot")) >= started);

                // The settings are saved and the next command restyles with them.
                var saved = new DimSettings();
                saved.ReadXml(Path.Combine(Application.UserAppDataPath, "AEC_CutFill_DimSettings.xml"));
                Assert.Equal("DASHED", saved.EntitySettings.FindByEntity("FRL").LineType);
                var crust = (AcadEntity)cs.Tagged<Polyline>("CrustTopR", "140.000").AcadObject;
                Assert.Equal(ACAD_COLOR.acYellow, crust.color);
                Assert.Equal("DASHED", crust.Linetype);
                Assert.Equal(ACAD_LWEIGHT.acLnWt050, crust.Lineweight);
                Assert.Equal(256, cs.Tagged<Polyline>("SGTopR", "140.000").ColorIndex);
            }
        }

        [Fact]
        public void PrintingOverALeftOverSectionLayoutKeepsTheOtherLayouts()
        {
            using (var cs = new CrossSectionDriver())
            {
                var layouts = new AcadApplicationClass().ActiveDocument.Layouts;
                layouts.Add("Sheet A");
                layouts.Add("120_000");

                cs.Type("CUTFILL",
                    "SetTitleBlock", "Yes", "A0", "GRID", "60,92", "", "5", "", "Standard", "",
                    "PrintCS", "DWF6 ePlot.pc3", "ISO_A3", "", cs.Folder, ".plt", "", "", "TB", "");

                // The left-over 120_000 is made afresh and plotted; the user's layout stays.
                Assert.StartsWith("Plot of layout 120_000", File.ReadAllText(Path.Combine(cs.Folder, "120_000.plt")));
                Assert.Contains("Sheet A", layouts.Cast<AcadLayout>().Select(l => l.Name));
            }
        }
    }
}

/*
 * Integration tests that drive the plan, survey and export commands as a user would, through the
 * PlanDriver helpers. Each test opens a fresh copy of a sample drawing with Open, which also runs
 * CUTFILL. Type queues the prompt answers and Run answers the modal dialogs in the order they
 * appear. The test then reads back the CSV or DXF files written, or the entities left in the
 * drawing. The tests share MenuCommands' static state and fixed files under My Documents and the
 * program data folder, so the "host" collection keeps them from running in parallel.
 */
using System;
using System.IO;
using System.Linq;
using AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadHost;
using GARDENIA.BIM;
using Xunit;
using static GARDENIA.Tests.PlanDriver;

namespace GARDENIA.Tests
{
    /// <summary>The survey, plan and export commands and the start of the CS program, as the host runs them.</summary>
    [Collection("host")]
    public class PlanExportTests
    {
        /// <summary>
        /// Flattens an entity's points into x, y, z triples rounded to six places, so results of
        /// floating arithmetic such as 49.93 compare exactly with literals; a three-point polyline
        /// gives nine values.
        /// </summary>
        static double[] Flat(Entity e)
        {
            return e.ListPoints().SelectMany(p => new[] { p.X, p.Y, p.Z }).Select(v => Math.Round(v, 6)).ToArray();
        }

        [Fact]
        public void PrepareOGLSortsTheSurveyByStationAndSideAndDrawsEachStation()
        {
            var db = Open("TopDefSections.dxf");
            // The survey is copied into its own folder because the command writes its formatted
            // output beside it: ChangeExtension with null strips ".CSV", so the expected file is
            // ".../survey_Formated.csv".
            string survey = Path.Combine(NewFolder(), "survey.CSV");
            System.IO.File.Copy(Path.Combine(Data, "TopDefSurvey.csv"), survey);

            // Run throws unless both the file dialog and the closing message box come up; a
            // missing dialog fails the test here, not at the asserts.
            Run("PrepareOGL", File(survey), Click("OK"));

            // Offsets are plan distances from the station's C point, negative on the left.
            Assert.Equal(new[]
            {
                "STATION , SIDE, OFFSET, EASTING, NORTHING, ELAVATION, REMARKS",
                "0+010,L,-6,1010,2006,49.8", "0+010,L,-3,1010,2003,50.2", "0+010,C,0,1010,2000,50.5", "0+010,R,4,1010,1996,50.1",
                "0+020,L,-4,1020,2004,50.3", "0+020,C,0,1020,2000,50.7", "0+020,R,3,1020,1997,50.4",
                "0+030,L,-2,1030,2002,50.9", "0+030,C,0,1030,2000,51"
            }, System.IO.File.ReadAllLines(Path.ChangeExtension(survey, null) + "_Formated.csv"));
            // Each station is drawn left to right, the last one too.
            var polylines = Host.AllEntities(db).OfType<Polyline3d>().ToList();
            // Polylines come back in drawing order, so index 0 is station 0+010, with its four
            // survey points ordered L, L, C, R.
            Assert.Equal(new double[] { 1010, 2006, 49.8, 1010, 2003, 50.2, 1010, 2000, 50.5, 1010, 1996, 50.1 }, Flat(polylines[0]));
            Assert.Equal(new double[] { 1020, 2004, 50.3, 1020, 2000, 50.7, 1020, 1997, 50.4 }, Flat(polylines[1]));
            Assert.Equal(new double[] { 1030, 2002, 50.9, 1030, 2000, 51 }, Flat(polylines[2]));
            Assert.Equal(3, polylines.Count);
            var labels = Host.AllEntities(db).OfType<DBText>().Where(t => t.Layer == "0").ToList();
            Assert.Equal(new[] { "0+010", "0+020", "0+030" }, labels.Select(t => t.TextString));
            // Each station label sits at the station's first, leftmost survey point,
            // (1010,2006,49.8) for 0+010.
            Assert.Equal(new Point3d(1010, 2006, 49.8), labels[0].Position);
        }

        [Fact]
        public void Plot2PlanDrawsTheCrustEdgesInPlanInANewDrawingSavedUnderTheChosenName()
        {
            var db = Open("TopDefCutFill.dxf");
            string saved = Path.Combine(NewFolder(), "plan.dwg");

            Run("PLOT2PLAN", File(saved), Click("OK"));

            // From each station's centre point, across the road by the section's offsets, at the
            // centre level plus the section's rise: each station's left side to +y, its right to -y.
            var plan = Application.DocumentManager.Cast<Document>().Last().Database;
            Assert.NotSame(db, plan);
            Assert.Equal(new[]
            {
                new double[] { 100, 200, 50, 100, 203.5, 49.93, 100, 206, 49.3 },
                new double[] { 100, 200, 50, 100, 196.5, 49.93, 100, 194, 49.3 },
                new double[] { 110, 200, 50.2, 110, 203.5, 50.13, 110, 206, 49.5 },
                new double[] { 110, 200, 50.2, 110, 196.5, 50.13, 110, 194, 49.5 }
            }, Host.AllEntities(plan).Select(Flat));
            // Four polylines, one per crust edge per side for two stations, must appear in the
            // saved file, not only in memory.
            Assert.Equal(4, System.IO.File.ReadAllLines(saved).Count(l => l.StartsWith("POLYLINE")));
            // After saving, the original drawing is active again.
            Assert.Same(db, Application.DocumentManager.MdiActiveDocument.Database);
        }

        [Fact]
        public void CrustProfileToDXFFileWritesEachSectionAsABlockAboutItsCentre()
        {
            var db = Open("TopDefSections.dxf");
            string dxf = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "RoadCrustProfileFile.dxf");
            // The output path is fixed, so any earlier file is deleted first; otherwise a stale
            // file could satisfy the asserts. File.Delete does not throw when the file is absent.
            System.IO.File.Delete(dxf);
            // A crust block of one unit line, inserted at (25,5) turned 90 degrees and scaled 2.
            var doc = new AcadApplicationClass().ActiveDocument;
            // new double[3] is the origin, so the block holds a unit line from (0,0) to (1,0).
            // Scaled by 2 and turned 90 degrees at (25,5), it becomes (25,5) to (25,7). Moved by
            // the centre (20,10), that is (5,-5) to (5,-3), which is checked below.
            doc.Blocks.Add(new double[3], "Kerb").AddLine(new double[3], new double[] { 1, 0, 0 });
            doc.ModelSpace.InsertBlock(new double[] { 25, 5, 0 }, "Kerb", 2, 2, 2, Math.PI / 2).Layer = "Crust";
            // Snapshot of every entity, compared at the end to show the command restores what it
            // moved.
            var before = Host.AllEntities(db).Select(Host.Describe).ToList();
            // Handle picks the first entity on the named layer in drawing order.
            Type("", Handle(db, "Crust"), Handle(db, "Frame"), "");

            Run("CrustProfileToDXFFile", Click("Yes"), Click("Yes"), Click("Yes"), Click("OK"), Click("OK"), Click("OK"));

            // Lines are trimmed and joined with "|", so DXF group-code/value pairs can be matched
            // as one substring whatever their padding.
            string text = string.Join("|", System.IO.File.ReadAllLines(dxf).Select(l => l.Trim()));
            // The block 0_100 holds the station text, the centre line and the crust objects moved
            // from the centre (20,10) to the origin; one insert of it follows in ENTITIES.
            Assert.Contains("0|BLOCK|8|0_100|2|0_100|70|0|10|0|20|0|30|0|3|0_100", text);
            Assert.Contains("0|TEXT|8|0_100|10|-18|20|-8|30|0|40|1|1|0+100", text);
            Assert.Contains("0|LINE|100|AcdbLine|8|0_100|62|256|10|0|20|-8|30|0|11|0|21|8|31|0", text);
            Assert.Contains("0|LINE|100|AcdbLine|8|0_100|62|256|10|0|20|0|30|0|11|-8|21|-0.16|31|0", text);
            Assert.Contains("0|LINE|100|AcdbLine|8|0_100|62|256|10|8|20|-0.16|30|0|11|10|21|-0.66|31|0", text);
            // An arc of radius 1 about (-8,-1.5), with DXF angles in degrees from 45 to 135.
            Assert.Contains("0|ARC|100|AcdbArc|8|0_100|62|256|10|-8|20|-1.5|30|0|40|1|50|45|51|135", text);
            Assert.Contains("0|LINE|100|AcdbLine|8|0_100|62|256|10|5|20|-5|30|0|11|5|21|-3|31|0", text);
            Assert.Contains("ENTITIES|0|INSERT|8|0_100|2|0_100|10|0|20|0|30|0", text);
            // Everything moved back.
            Assert.Equal(before, Host.AllEntities(db).Select(Host.Describe));
        }
        [Fact]
        public void BlockObjectsToDXFWritesOneBlockAndOneInsertForEachLayerPicked()
        {
            Open("bim-walls.dxf");
            string dxf = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ProcessFile.dxf");
            System.IO.File.Delete(dxf);
            // "all" answers the selection prompt, so every entity in the drawing is considered.
            Type("all");

            DXF.ProcessSteps_BlockObjectstoDXF();

            string text = string.Join("|", System.IO.File.ReadAllLines(dxf).Select(l => l.Trim()));
            // Walls, Ref and Grid each have several entities picked: one block and one insert each.
            var blocks = text.Split(new[] { "0|BLOCK|8|" }, StringSplitOptions.None).Skip(1).Select(b => b.Split('|')[0]);
            Assert.Equal(new[] { "Boundary", "Walls", "Ref", "Grid" }, blocks);
            Assert.Contains("ENTITIES|0|INSERT|8|Boundary|2|Boundary|10|0|20|0|30|0|", text);
            // The number of INSERT markers is the split count minus one, so four inserts match the
            // four blocks.
            Assert.Equal(4, text.Split(new[] { "|INSERT|" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void CrustProfileToTextFileWritesTheAssembliesAboutThePickedCentre()
        {
            var db = Open("TopDefSections.dxf");
            // xmlDataSet is static and outlives a test, so its pavement rows are cleared first;
            // the area check then counts only this run's rows.
            MenuCommands.xmlDataSet.PavementLayers.Clear();
            string csv = Path.Combine(NewFolder(), "assemblies.csv");
            // A second template 30 above the first: its frame and pavement layers copied up.
            var drawing = new AcadApplicationClass().ActiveDocument;
            // The four entities with these handles are copied and moved 30 up, giving a second
            // template whose centre is picked as (20,40).
            foreach (var copy in new[] { "27", "39", "3A", "3B" }.Select(h => (AcadEntity)((AcadEntity)drawing.HandleToObject(h)).Copy()))
                copy.Move(new double[] { 0, 0, 0 }, new double[] { 0, 30, 0 });
            Type("", Handle(db, "Pavement"), Handle(db, "Frame"), "20,10", "20,40");

            // The command writes one CSV per picked template: the second goes to
            // "assemblies.csv2".
            Run("CrustProfileToTextFile", Click("Yes"), Click("OK"), Click("OK"), Click("OK"), File(csv), Click("OK"), Click("OK"), File(csv + "2"), Click("OK"));

            // Name, side of the picked centre, then the vertices moved so that the centre is the
            // origin: the second template writes its own polylines, the same about its centre.
            var assemblies = new[]
            {
                "Assembly:1", "LEFT", "-8.0000,-0.2000,-1.0000,-0.2000,-1.0000,-0.6000,-8.0000,-0.6000",
                "Assembly:2", "CENTER", "-1.0000,-0.2000,1.0000,-0.2000,1.0000,-0.6000,-1.0000,-0.6000",
                "Assembly:3", "RIGHT", "1.0000,-0.2000,8.0000,-0.2000,8.0000,-0.6000,1.0000,-0.6000"
            };
            Assert.Equal(assemblies, System.IO.File.ReadAllLines(csv));
            Assert.Equal(assemblies, System.IO.File.ReadAllLines(csv + "2"));
            // Each area is width times depth from the rows above: left runs -8 to -1 at -0.2 to
            // -0.6, so 7 × 0.4 = 2.8; centre 2 × 0.4 = 0.8.
            Assert.Equal(new[] { 2.8, 0.8, 2.8 }, MenuCommands.xmlDataSet.PavementLayers.Rows.Cast<System.Data.DataRow>().Select(r => (double)r["Area"]));
        }

        [Fact]
        public void PglTextToFileWritesTheLevelTextNextToEachCentreLine()
        {
            var db = Open("TopDefSections.dxf");
            string csv = Path.Combine(NewFolder(), "pgl.csv");
            Type("", Handle(db, "PGL_TEXT"), Handle(db, "Frame"), "");

            Run("PGL_Text_to_File", Click("OK"), Click("Yes"), Click("OK"), Click("OK"), File(csv), Click("OK"));

            Assert.Equal(new[] { "0+100,100.000" }, System.IO.File.ReadAllLines(csv));
            // The level text ends up on the layer spelled PGL_Text.
            Assert.Equal("PGL_Text", Host.AllEntities(db).OfType<DBText>().Single(t => t.TextString == "100.000").Layer);
            // The probe circle is gone again.
            Assert.Empty(Host.AllEntities(db).OfType<Circle>());
        }

        [Fact]
        public void FilterEntitiesFromXDataSelectsTheEntitiesOfTheApplicationAndName()
        {
            var db = Open("TopDefCutFill.dxf");
            // The two prompt answers are the XData application name and the value to filter on.
            Type("AECCUTFILL", "CL");

            Run("FilterEntitiesFromXData");

            var chosen = new AcadApplicationClass().ActiveDocument.SelectionSets.Item("SSNA").Cast<AcadEntity>().Select(e => e.Handle);
            // Expected entities are those with any XData value equal to "CL", in drawing order,
            // matched against the SSNA selection set.
            Assert.Equal(Host.AllEntities(db).Where(e => e.XData.AsArray().Any(v => (string)v.Value == "CL")).Select(e => e.Handle.ToString()), chosen);
            Assert.Equal(2, chosen.Count());
        }

        [Fact]
        public void GardeniaCutFillAppWithoutARecordedProgramStartsNothing()
        {
            // Precondition: no program path is recorded, so the command below has to return
            // without starting anything or throwing.
            Assert.False(System.IO.File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CS", "InstalledPath.txt")));
            using (var cs = new CrossSectionDriver())
                cs.Type("CUTFILL", "GARDENIACutFillAPP");
        }

        [Fact]
        public void GardeniaCutFillAppStartsTheProgramThatLoadToCadRecorded()
        {
            // What CS's "Load to CAD" leaves under the program data CS folder: the path of the program.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CS");
            string record = Path.Combine(folder, "InstalledPath.txt");
            Assert.False(System.IO.File.Exists(record), "a recorded program is in the way");
            // A shell script stands in as the program; when it runs, it writes the "started" file.
            string dir = NewFolder(), program = Path.Combine(dir, "cs.sh"), started = Path.Combine(dir, "started");
            System.IO.File.WriteAllText(program, "#!/bin/sh\necho started > '" + started + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x '" + program + "'").WaitForExit();
            Directory.CreateDirectory(folder);
            // The record holds a blank line before the path, so the command must still find the
            // path among blank lines.
            System.IO.File.WriteAllText(record, "\n" + program + "\n");
            try
            {
                Open("TopDefPlan.dxf");
                // Loading the drawing also installs the GARDENIA menu; the item's macro is
                // expected to be the command name with a trailing space.
                Assert.Equal("GARDENIACutFillAPP ", new AcadApplicationClass().MenuBar.Cast<AcadPopupMenu>().Single(m => m.Name == "&GARDENIA_CutFill")
                    .Cast<AcadPopupMenuItem>().Single(i => i.Label == "&Generate Cross Sections").Macro);

                Run("GARDENIACutFillAPP");

                // The program starts asynchronously, so the test polls for up to 100 × 50 ms = 5
                // s.
                for (int i = 0; i < 100 && !System.IO.File.Exists(started); i++)
                    System.Threading.Thread.Sleep(50);
                Assert.True(System.IO.File.Exists(started));
            }
            finally
            {
                // The record is removed even on failure, so the no-program test's precondition
                // holds on later runs.
                System.IO.File.Delete(record);
            }
        }
    }
}

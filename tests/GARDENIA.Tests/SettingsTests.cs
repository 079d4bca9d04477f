/*
 * Checks the drafting settings data set end to end: rows added in memory are written to XML and
 * come back with their keys and values, a change made in the settings window is saved to the
 * per-user file and used by the next command, and AddOrUpdateDataLabels keeps the first row it
 * gets for a text string. The tests share the host collection, so xUnit runs them one after
 * another against the same static MenuCommands state.
 */
using System;
using System.IO;
using System.Linq;
using GARDENIA.BIM;
using Xunit;

namespace GARDENIA.Tests
{
    /// <summary>The drafting settings file: written by the dialogs, read back by the commands.</summary>
    [Collection("host")]
    public class SettingsTests
    {
        /// <summary>
        /// A GUID in the name gives each call its own file under the temp folder, so no test reads
        /// another's output.
        /// </summary>
        static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), "gardenia-settings-" + Guid.NewGuid().ToString("N") + ".xml");
        }

        [Fact]
        public void SettingsReadBackWithTheirRowsAndKeys()
        {
            var settings = new DimSettings();
            settings.Options.AddOptionsRow(true);
            // The finds below look rows up by their key, so the test also checks that keys survive
            // the write and the read.
            settings.DimLeaders_New.AddDimLeaders_NewRow(1, 2, 5, 45, 0.5, 90, 0, "2", "Standard", 1);
            settings.OGLs.AddOGLsRow(86, 81, 0.5, 0, "Standard");
            settings.DataLabels.AddDataLabelsRow("QtyNetCut", 1.2, "Standard", 0, 100, 102, 0, false, 0, 0);
            string file = TempFile();

            settings.WriteXml(file);
            var read = new DimSettings();
            read.ReadXml(file);

            Assert.True(read.Options[0].SeparateAreas);
            Assert.Equal(2, read.DimLeaders_New.FindByDimID(1).IsBothDirsID);
            Assert.Equal(81, read.OGLs.FindByOGLID(1).Y_OrdLvl);
            // DataLabels is searched by a DataTable filter on TextString; Single also fails if the
            // row came back twice.
            var label = (DimSettings.DataLabelsRow)read.DataLabels.Select("TextString='QtyNetCut'").Single();
            Assert.Equal(102, label.Y_Ord);
        }

        [Fact]
        public void TheSettingsWindowChangesASettingThatTheNextCommandUses()
        {
            using (var cs = new CrossSectionDriver())
            {
                // The settings window, shown modeless, takes its input before the next command.
                cs.Type("CUTFILL", "DimSettings", "1 Lane Name=Main", "OK", "DimFRLNodes", "OK", "", "");

                var saved = new DimSettings();
                // A fresh DimSettings read from disk proves the window's value reached the file,
                // not only memory.
                saved.ReadXml(Path.Combine(System.Windows.Forms.Application.UserAppDataPath, "AEC_CutFill_DimSettings.xml"));
                Assert.Equal("Main", saved.DimNodes.Rows[0]["LaneName"]);
                Assert.Equal(2, cs.On<Autodesk.AutoCAD.DatabaseServices.RotatedDimension>("100.000").Count(d => d.DimensionText.StartsWith("(Main)")));
            }
        }

        [Fact]
        public void DataLabelsAreAddedOnceAndNeverOverwritten()
        {
            // A new data set replaces the static one so that rows from earlier tests cannot be
            // counted.
            MenuCommands.xmlDataSet = new DimSettings();

            MenuCommands.AddOrUpdateDataLabels("Stations", 1.5, "Standard", 0, 0, 0, 0);
            // Same text string, other height and style: the asserts show the first values are kept
            // and Single shows no second row was added.
            MenuCommands.AddOrUpdateDataLabels("Stations", 3, "Bold", 0, 0, 0, 0);

            var row = (DimSettings.DataLabelsRow)MenuCommands.xmlDataSet.DataLabels.Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(1.5, row.TextHeight);
            Assert.Equal("Standard", row.TextStyle);
        }
    }
}

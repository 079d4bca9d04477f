/*
 * Drives the cross-section program's main window, and the crust-layer and settings dialogs it
 * opens, through their own menus, buttons, grids and handlers, then checks the project data they
 * leave behind. Each test opens a window with Ui.NewProjectWindow and gives Ui.Answering an action
 * plus the answers for the dialogs that action opens, in the order they open: a file, typed text
 * or a button click. Handlers that no control reaches directly are called by name through Ui.Call.
 * The project lives in static fields of frmCrossSec (dsCSData, drProj, ProjectName,
 * ProjectLocation), so it outlives any one window. Tests that need no project, or a project read
 * back from disk, set dsCSData to null first.
 */
using System;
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
    /// The jobs of the main window, each done through its own menus, buttons and handlers.
    /// </summary>
    public class FrmCrossSecTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the invariant culture is set on the
        /// running thread before every test. The decimals in the CSV lines (12.5) and the
        /// percentage texts ("2.000%", "5.0%") then use a dot whatever the machine's culture is.
        /// </summary>
        public FrmCrossSecTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Writes the lines one per row into dir/name and returns the full path, which the tests
        /// pass to the file dialog as its answer.
        /// </summary>
        private static string Csv(string dir, string name, params string[] lines)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// Finds the menu item by its field name, so a test clicks the same item a user would
        /// rather than calling the item's handler.
        /// </summary>
        private static ToolStripMenuItem Menu(frmCrossSec form, string name)
        {
            return Ui.Field<ToolStripMenuItem>(form, name);
        }

        /// <summary>Clicks New beside the templates and names the template in its input box.</summary>
        private static void NewTemplate(frmCrossSec form, string name)
        {
            Ui.Answering(() => Ui.Field<Button>(form, "btnAddTemplate").PerformClick(), Ui.Type(name));
        }

        [Fact]
        public void WizardMakesTheProjectFromTheSettings()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                CSData.ProjectRow row = frmCrossSec.dsCSData.Project[0];
                Assert.Equal("road", row.Name);
                Assert.Equal("road", frmCrossSec.ProjectName);
                Assert.Equal(frmCrossSec.AppDataPath, frmCrossSec.ProjectLocation);
                // The new project's DXF ground-line colour is copied from the project row of the
                // application settings.
                Assert.Equal(frmCrossSec.dsApplicationSettings.Project[0].GLACI, row.GLACI);
            }
        }

        [Fact]
        public void GroundLevelsImportAddsTheRowsAndACentrePoint()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                // A header line and seven levels at chainages 0, 20 and 40. Chainage 20 already
                // has a level at offset 0; chainages 0 and 40 do not.
                string csv = Csv(frmCrossSec.ProjectLocation, "ogl.csv", "Chainage,Offset,RL", "0,-5,10", "0,5,12", "20,-5,11", "20,0,11.5", "20,5,13", "40,-10,100", "40,10,100");
                Ui.Answering(() => Menu(form, "groundLevelsOGLsToolStripMenuItem").PerformClick(), Ui.File(csv), Ui.Click("OK"));

                // There is one chainage row for each distinct chainage: 0, 20 and 40.
                Assert.Equal(3, frmCrossSec.dsCSData.Chinage.Count);
                Assert.Equal("Original Ground Levels (OGL)", frmCrossSec.dsCSData.CoordsGroup.FindByType(1).GroupName);
                // Chainage 0 has no level at offset 0: it gets the level midway between -5 and 5.
                DataRow[] centre = frmCrossSec.dsCSData.Coords.Select("Ch_ID=0 and Offset=0");
                Assert.Equal(11.0, (double)centre.Single()["RL"], 6);
                // On flat ground too.
                Assert.Equal(100.0, (double)frmCrossSec.dsCSData.Coords.Select("Ch_ID=40 and Offset=0").Single()["RL"], 6);
                // The seven imported levels plus the two centre points added at chainages 0 and 40
                // make nine.
                Assert.Equal(9, frmCrossSec.dsCSData.Coords.Select("Type=1").Length);
                // The project has no top definition yet: the chainages still get the slope template.
                Assert.All(frmCrossSec.dsCSData.Chinage, r => Assert.Same(frmCrossSec.dsCSData.SlopeDefinition[0], r.SlopeDefinitionRow));
            }
        }

        [Fact]
        public void GroundLevelsImportGoesOnPastAChainageWithLevelsOnOneSideOnly()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                // This file has no header line. Chainage 20 has levels only at offsets 5 and 10,
                // both right of the centre line.
                string csv = Csv(frmCrossSec.ProjectLocation, "ogl.csv", "0,-5,10", "0,5,12", "20,5,11", "20,10,12", "40,-5,1", "40,5,3");
                Ui.Answering(() => Menu(form, "groundLevelsOGLsToolStripMenuItem").PerformClick(), Ui.File(csv), Ui.Click("OK"));

                // Chainage 20 has no level left of the centre line, so it gets no centre point;
                // the chainages before and after it do.
                Assert.Empty(frmCrossSec.dsCSData.Coords.Select("Ch_ID=20 and Offset=0"));
                Assert.Equal(11.0, (double)frmCrossSec.dsCSData.Coords.Select("Ch_ID=0 and Offset=0").Single()["RL"], 6);
                // At chainage 40 the levels 1 at -5 and 3 at 5 sit equally either side of the
                // centre, so the centre level is 2.
                Assert.Equal(2.0, (double)frmCrossSec.dsCSData.Coords.Select("Ch_ID=40 and Offset=0").Single()["RL"], 6);
            }
        }

        [Fact]
        public void FinishedLevelsImportKeepsTheCentreLineCoordinates()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                // Each line holds chainage, offset, level, then the centre line's easting and
                // northing. The last two end up in the chainage row's CLE and CLN.
                string csv = Csv(frmCrossSec.ProjectLocation, "frl.csv", "0,0,12.5,1000.5,2000.25", "20,0,12.7,1019.5,2006.5");
                Ui.Answering(() => Menu(form, "formationLevelsFLsToolStripMenuItem").PerformClick(), Ui.File(csv), Ui.Click("OK"));

                Assert.Equal("Finished Reduced Levels (FRL)", frmCrossSec.dsCSData.CoordsGroup.FindByType(2).GroupName);
                CSData.ChinageRow ch = frmCrossSec.dsCSData.Chinage.FindByChainage(20);
                Assert.Equal(1019.5, ch.CLE);
                Assert.Equal(2006.5, ch.CLN);
                Assert.Equal(2, frmCrossSec.dsCSData.Coords.Select("Type=2").Length);
            }
        }

        [Fact]
        public void ProgressLevelsImportAsANewGroup()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                string csv = Csv(frmCrossSec.ProjectLocation, "pl.csv", "0,0,11.8", "20,0,12.1");
                // The handler is called by its name. The group name "Week 1" is typed first, then
                // the file is picked and OK clicked, which is the order the dialogs open; the
                // typed name becomes the type 3 group's name.
                Ui.Answering(() => Ui.Call(form, "progressLevelsToolStripMenuItem_Click", null, EventArgs.Empty), Ui.Type("Week 1"), Ui.File(csv), Ui.Click("OK"));

                Assert.Equal("Week 1", frmCrossSec.dsCSData.CoordsGroup.FindByType(3).GroupName);
                Assert.Equal(2, frmCrossSec.dsCSData.Coords.Select("Type=3").Length);
            }
        }

        [Fact]
        public void TopDefinitionsImportMakesATemplatePerChainage()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                // Each line holds a station, a side, then offset and slope pairs. The third line
                // adds two right-hand segments, so the right side gets three rows and the left
                // side one.
                string csv = Csv(frmCrossSec.ProjectLocation, "td.csv", "1+250,Left,3.5,2%", "1+250,Right,3.5,2", "1+250,Right,5,4%,7,6%");
                Ui.Answering(() => Menu(form, "topDefinitionsToolStripMenuItem").PerformClick(), Ui.File(csv), Ui.Click("OK"));

                CSData.TopDefinitionRow td = frmCrossSec.dsCSData.TopDefinition.Single();
                Assert.Equal("TD@1+250", td.Name);
                // Station 1+250 is stored as chainage 1.25 and linked to the single template,
                // which is named after the station.
                Assert.Equal(td.TID, frmCrossSec.dsCSData.Chinage.FindByChainage(1.25).TID);
                Assert.Equal("2.000%", frmCrossSec.dsCSData.TDL.Single().Slope);
                // The bare 2 is read as a percentage, like the values typed with a sign. Every
                // slope is kept with three decimals.
                Assert.Equal(new[] { "2.000%", "4.000%", "6.000%" }, frmCrossSec.dsCSData.TDR.Select(r => r.Slope).ToArray());
            }
        }

        [Fact]
        public void TopDefinitionsImportThatFailsKeepsTheDefinitionsItHad()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                string good = Csv(frmCrossSec.ProjectLocation, "td.csv", "1+250,Left,3.5,2%", "1+250,Right,3.5,2%");
                string bad = Csv(frmCrossSec.ProjectLocation, "bad.csv", "2+000,Left,3.5,2%", "2+000,Right,wide,2%");
                Ui.Answering(() => Menu(form, "topDefinitionsToolStripMenuItem").PerformClick(), Ui.File(good), Ui.Click("OK"));
                // The second file cannot be read because of "wide" in its offset column. Its whole
                // import is dropped, the valid left-hand line and chainage 2 included, and the
                // first file's template is kept.
                Ui.Answering(() => Menu(form, "topDefinitionsToolStripMenuItem").PerformClick(), Ui.File(bad), Ui.Click("OK"));

                CSData.TopDefinitionRow td = frmCrossSec.dsCSData.TopDefinition.Single();
                Assert.Equal("TD@1+250", td.Name);
                Assert.Equal(td.TID, frmCrossSec.dsCSData.Chinage.FindByChainage(1.25).TID);
                Assert.Null(frmCrossSec.dsCSData.Chinage.FindByChainage(2));
                Assert.Single(frmCrossSec.dsCSData.TDL);
                Assert.Single(frmCrossSec.dsCSData.TDR);
            }
        }

        [Fact]
        public void ImportedDataIsShownAndDeletedByGroup()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                string ogl = Csv(frmCrossSec.ProjectLocation, "ogl.csv", "0,-5,10", "0,0,11", "0,5,12");
                string frl = Csv(frmCrossSec.ProjectLocation, "frl.csv", "0,0,12.5");
                Ui.Answering(() => Menu(form, "groundLevelsOGLsToolStripMenuItem").PerformClick(), Ui.File(ogl), Ui.Click("OK"));
                Ui.Answering(() => Menu(form, "formationLevelsFLsToolStripMenuItem").PerformClick(), Ui.File(frl), Ui.Click("OK"));
                // The window is shown and switched to the input data page so its group list and
                // grid fill. The first group, the three ground levels, is the one listed in the
                // grid.
                form.Show();
                TabControl tabs = Ui.Field<TabControl>(form, "tabControl1");
                tabs.SelectedTab = Ui.Field<TabPage>(form, "tabPage3");
                ComboBox groups = Ui.Field<ComboBox>(form, "cBoxInputData");
                DataGridView grid = Ui.Field<DataGridView>(form, "dGVInputData");
                Assert.Equal(2, groups.Items.Count);
                Assert.Equal(3, grid.Rows.Count);

                // Delete, confirmed with Yes, removes only the group shown: every ground level
                // goes, and the one finished level stays.
                Ui.Answering(() => Ui.Field<Button>(form, "btnDelete").PerformClick(), Ui.Click("Yes"));
                Assert.Empty(frmCrossSec.dsCSData.Coords.Select("Type=1"));
                Assert.Single(frmCrossSec.dsCSData.Coords.Select("Type=2"));
            }
        }

        [Fact]
        public void TemplatesAreAddedCopiedToTheRightAndRenamed()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                form.Show();
                NewTemplate(form, "Urban");
                CSData.TopDefinitionRow td = frmCrossSec.dsCSData.TopDefinition.Single();
                Assert.Equal(td.TID, Ui.Field<ComboBox>(form, "ddlTemplate").SelectedValue);
                frmCrossSec.dsCSData.TDL.AddTDLRow(td, 3.5, "2.000%", "Lane");
                frmCrossSec.dsCSData.TDL.AddTDLRow(td, 5, "4.000%", "Shoulder");

                // Copy gives the right side the left side's rows, with their offsets 3.5 and 5 in
                // the same order.
                Ui.Field<Button>(form, "btnCopy").PerformClick();
                Assert.Equal(new[] { 3.5, 5 }, frmCrossSec.dsCSData.TDR.Select(r => r.Length).ToArray());

                Ui.Answering(() => Ui.Field<Button>(form, "btnRenameTemplate").PerformClick(), Ui.Type("Rural"));
                Assert.Equal("Rural", td.Name);
            }
        }

        [Fact]
        public void TemplateGridKeepsRowsAsTypedAndDropsRowsWithOnlyTheirKey()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                form.Show();
                NewTemplate(form, "Urban");
                CSData.TopDefinitionRow td = frmCrossSec.dsCSData.TopDefinition.Single();
                frmCrossSec.dsCSData.TDL.AddTDLRow(td, 5, "0%", "");
                // This row has only its template key, with no offset, slope or name. Once the grid
                // is left, the row must be gone from the table, which leaves it Detached.
                DataRow keyOnly = frmCrossSec.dsCSData.TDL.Rows.Add(td.TID);
                frmCrossSec.dsCSData.TDL.AddTDLRow(td, 3.5, "0%", "");
                DataGridView grid = Ui.Field<DataGridView>(form, "dgvLeft");
                // The end of an edit and the grid losing focus are raised by hand, in the order a
                // user's edit raises them.
                Ui.Call(form, "dgvDefinitionsTemplate_CellEndEdit", grid, new DataGridViewCellEventArgs(1, 0));
                Ui.Call(form, "dgvDefinitionsTemplate_Leave", grid, EventArgs.Empty);

                // The preview leaves the grid's rows in the order typed: under Mono a grid loses
                // the rows it commits into a sorted view.
                Assert.Equal(new[] { 5.0, 3.5 }, ((BindingSource)grid.DataSource).List.Cast<DataRowView>().Where(r => r["Length"] != DBNull.Value).Select(r => (double)r["Length"]).ToArray());
                Assert.Equal(DataRowState.Detached, keyOnly.RowState);
            }
        }

        [Fact]
        public void TemplateMadeWhileTheGridIsInItsNewRowGetsTheNextRowTyped()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                form.Show();
                DataGridView grid = Ui.Field<DataGridView>(form, "dgvLeft");
                NewTemplate(form, "Urban");
                // The grid is left sitting on the new row of Urban while the next template, Rural,
                // is made.
                grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[1];
                NewTemplate(form, "Rural");

                // Stepping into the new template's new row gives it a data row of that template.
                grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[1];
                DataRowView typed = grid.CurrentRow.DataBoundItem as DataRowView;
                Assert.NotNull(typed);
                // The row gets Rural's TID, even though the grid was in Urban's new row when Rural
                // was made.
                Assert.Equal(frmCrossSec.dsCSData.TopDefinition.Single(t => t.Name == "Rural").TID, typed["TID"]);
            }
        }

        [Fact]
        public void RightTemplateGridKeepsItsColumnsWhenItsTabIsShown()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                form.Show();
                Ui.Field<TabControl>(form, "tbSelection").SelectedTab = Ui.Field<TabPage>(form, "tbRight");
                DataGridView grid = Ui.Field<DataGridView>(form, "dgvRight");
                // Showing the right-hand tab must not rebuild the columns: the key column stays
                // hidden and column 1 keeps the header "Offset".
                Assert.False(grid.Columns["TID"].Visible);
                Assert.Equal("Offset", grid.Columns[1].HeaderText);
            }
        }

        [Fact]
        public void TemplateChosenAgainKeepsARowTypedIntoItsNewRow()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                form.Show();
                DataGridView grid = Ui.Field<DataGridView>(form, "dgvLeft");
                NewTemplate(form, "Urban");
                CSData.TopDefinitionRow urban = frmCrossSec.dsCSData.TopDefinition.Single();
                frmCrossSec.dsCSData.TDL.AddTDLRow(urban, 5, "2%", "");
                NewTemplate(form, "Rural");
                // Urban is chosen again after Rural was made and selected.
                Ui.Field<ComboBox>(form, "ddlTemplate").SelectedValue = urban.TID;

                // The user steps into the new row, types an offset and goes on to the slope.
                grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[1];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "7";
                grid.CurrentCell = grid.CurrentRow.Cells[2];

                // Urban keeps its first row with offset 5 and gains the 7 that was typed. Moving
                // to the slope cell is what commits the 7 to the table.
                Assert.Equal(new object[] { 5.0, 7.0 }, frmCrossSec.dsCSData.TDL.Where(r => (int)r["TID"] == urban.TID).Select(r => r["Length"]).ToArray());
            }
        }

        [Fact]
        public void TemplateGridEditingBoxTakesTheKeysOfTheColumnItEdits()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                // A template grid's columns: its key, offset, slope and name.
                DataGridView grid = new DataGridView { ColumnCount = 4 };
                form.Controls.Add(grid);
                form.Show();
                // The grid hands one editing box to every cell that it edits in turn.
                TextBox box = new TextBox();
                // Moves to column 'column' of row 0, raises the editing handler with the shared
                // box, types "2" with the caret after it and presses 'key'. It returns true when
                // the handler let the key through, that is, when it left Handled false.
                Func<int, char, bool> takes = (column, key) =>
                {
                    grid.CurrentCell = grid.Rows[0].Cells[column];
                    Ui.Call(form, "dgvRight_EditingControlShowing", grid, new DataGridViewEditingControlShowingEventArgs(box, grid.DefaultCellStyle));
                    box.Text = "2";
                    box.SelectionStart = 1;
                    KeyPressEventArgs press = new KeyPressEventArgs(key);
                    Ui.Call(box, "OnKeyPress", press);
                    return !press.Handled;
                };

                // The offset column refuses '%', the slope column takes '%' but refuses letters,
                // and the name column takes letters. Because one box serves every column, its key
                // rule has to follow the column being edited.
                Assert.False(takes(1, '%'));
                Assert.True(takes(2, '%'));
                Assert.False(takes(2, 'a'));
                Assert.True(takes(3, 'a'));
            }
        }

        [Fact]
        public void CtrlDFillsTheSelectedTemplateCellsDown()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                CSData.TopDefinitionRow a = frmCrossSec.dsCSData.TopDefinition.AddTopDefinitionRow("A");
                CSData.TopDefinitionRow b = frmCrossSec.dsCSData.TopDefinition.AddTopDefinitionRow("B");
                for (int ch = 0; ch < 3; ch++)
                    frmCrossSec.dsCSData.Chinage.AddChinageRow(ch * 20, 0, 0, ch == 0 ? b : a, null, null, 0, 0, 0, 0, 0, 0, 1, 1);
                form.Show();
                Ui.Field<TabControl>(form, "tabControl1").SelectedTab = Ui.Field<TabPage>(form, "tabPage2");
                DataGridView grid = Ui.Field<DataGridView>(form, "chinageDataGridView");
                grid.CurrentCell = grid.Rows[2].Cells[1];
                for (int r = 0; r < 3; r++)
                    grid.Rows[r].Cells[1].Selected = true;

                // Under Mono the key puts the current cell in edit before the fill; the cell is then left.
                grid.BeginEdit(true);
                // Char 4 is what Ctrl+D gives in a KeyPress. The top selected cell's B is filled
                // into the selected cells below it.
                Ui.Call(form, "chinageDataGridView_KeyPress", grid, new KeyPressEventArgs((char)4));
                grid.EndEdit();
                // The binding source's edit is ended so that the current row's change reaches the
                // table before the check.
                Ui.Field<BindingSource>(form, "chinageBindingSource").EndEdit();
                Assert.All(frmCrossSec.dsCSData.Chinage, r => Assert.Equal(b.TID, r.TID));
            }
        }

        [Fact]
        public void TemplatePickedForAChainageIsStoredByItsIdAndShownByItsName()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                CSData.TopDefinitionRow a = frmCrossSec.dsCSData.TopDefinition.AddTopDefinitionRow("A");
                CSData.TopDefinitionRow b = frmCrossSec.dsCSData.TopDefinition.AddTopDefinitionRow("B");
                frmCrossSec.dsCSData.Chinage.AddChinageRow(0, 0, 0, a, null, null, 0, 0, 0, 0, 0, 0, 1, 1);
                frmCrossSec.dsCSData.Chinage.AddChinageRow(20, 0, 0, a, null, null, 0, 0, 0, 0, 0, 0, 1, 1);
                form.Show();
                Ui.Field<TabControl>(form, "tabControl1").SelectedTab = Ui.Field<TabPage>(form, "tabPage2");
                DataGridView grid = Ui.Field<DataGridView>(form, "chinageDataGridView");
                Assert.Equal("A", grid.Rows[0].Cells[1].FormattedValue);

                grid.CurrentCell = grid.Rows[0].Cells[1];
                grid.BeginEdit(true);
                ((ComboBox)grid.EditingControl).SelectedValue = b.TID;
                grid.EndEdit();
                Assert.Equal(b.TID, frmCrossSec.dsCSData.Chinage.FindByChainage(0).TID);
                Assert.Equal("B", grid.Rows[0].Cells[1].FormattedValue);

                // The next chainage's list opens on its own template, not on the one just picked.
                grid.CurrentCell = grid.Rows[1].Cells[1];
                grid.BeginEdit(true);
                Assert.Equal("A", grid.EditingControl.Text);
            }
        }

        [Fact]
        public void CrustLayersCancelDropsTheEdits()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                // A single layer with thickness 0.2, accepted so it counts as saved before the
                // dialog opens.
                frmCrossSec.dsCSData.CrustLayer.Rows.Add(1, 0.2, 0, 0, 0, 0);
                frmCrossSec.dsCSData.CrustLayer.AcceptChanges();
                using (frmCrustLayers layers = new frmCrustLayers())
                {
                    // The added 0.3 layer and the Cancel click run once the dialog is shown,
                    // inside ShowDialog. Cancel must drop that layer and leave only the 0.2 one.
                    layers.Shown += (s, e) =>
                    {
                        frmCrossSec.dsCSData.CrustLayer.Rows.Add(1, 0.3, 0, 0, 0, 0);
                        Ui.Find<Button>(layers, x => x.Text == "Cancel").PerformClick();
                    };
                    Assert.Equal(DialogResult.Cancel, layers.ShowDialog(form));
                }
                Assert.Equal(0.2, frmCrossSec.dsCSData.CrustLayer.Single().Thk);
            }
        }

        [Fact]
        public void BermSlopeIsShownAndReadBackAsAPercentage()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                form.Show();
                Ui.Field<CheckBox>(form, "chkbxBerm").Checked = true;
                TextBox fill = Ui.Field<TextBox>(form, "bermSlopeFillTextBox");
                Assert.Equal("2.5%", fill.Text);

                // Focus moves on to the cut box so the fill box's text is read when it is left.
                // "5%" is stored as the fraction 0.05 and shown again with one decimal.
                fill.Focus();
                fill.Text = "5%";
                Ui.Field<TextBox>(form, "bermSlopeCutTextBox").Focus();
                Assert.Equal(0.05, frmCrossSec.drProj.BermSlopeFill, 9);
                Assert.Equal("5.0%", fill.Text);
            }
        }

        [Fact]
        public void SettingsOpenOnTheTabAsked()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                // Each argument given to the settings constructor picks the tab the window opens
                // on.
                foreach (var pair in new[] { Tuple.Create("dxf", "tbDXFOutput"), Tuple.Create("slope", "tbSlopDef"), Tuple.Create("ditch", "tbShoulderDrain") })
                {
                    using (FrmSettings settings = new FrmSettings(pair.Item1))
                    {
                        Assert.Same(Ui.Field<TabPage>(settings, pair.Item2), Ui.Field<TabControl>(settings, "tabCtrlSettings").SelectedTab);
                    }
                }
            }
        }

        [Fact]
        public void SlopeTypedAsAPercentageIsStoredAsAFraction()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            using (FrmSettings settings = new FrmSettings("slope"))
            {
                settings.Show(form);
                DataGridView grid = Ui.Field<DataGridView>(settings, "dgvSlopeDef");
                grid.CurrentCell = grid.Rows[0].Cells["slopeDataGridViewTextBoxColumn"];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "40%";
                grid.EndEdit();
                // The typed "40%" is stored in the row as the fraction 0.4.
                Assert.Equal(0.4, (double)((DataRowView)grid.Rows[0].DataBoundItem)["Slope"], 9);
            }
        }

        [Fact]
        public void DxfOutputColourIsPickedInTheColourDialog()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            using (FrmSettings settings = new FrmSettings("dxf"))
            {
                settings.Show(form);
                TextBox gl = Ui.Field<TextBox>(settings, "txtGLColor");
                // In the colour dialog, ACI 12 is clicked and then OK. The choice must reach the
                // project row, the static GLACIColor field, read here by reflection, and the text
                // box's back colour.
                Ui.Answering(() => Ui.Call(settings, "ColorChange_OnClick", gl, EventArgs.Empty),
                    f => { Ui.Find<Button>(f, b => b.Name == "btnACI12").PerformClick(); Ui.Find<Button>(f, b => b.Name == "btnOK").PerformClick(); });

                Assert.Equal(12, frmCrossSec.drProj.GLACI);
                Assert.Equal(12, Ui.Field<int>(null, typeof(frmCrossSec), "GLACIColor"));
                Assert.Equal(System.Drawing.Color.FromArgb(189, 0, 0), gl.BackColor);
            }
        }

        [Fact]
        public void HelpItemsOpenTheirFilesBesideTheProgram()
        {
            // An xdg-open of the test's own, first on the path, notes the file it is handed.
            string dir = Ui.NewFolder(), opened = Path.Combine(dir, "opened");
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + opened + "'\n");
            // The script needs its execute bit set before it can be run as a command.
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // The folder is put at the head of PATH so the test's script is found before any
            // installed opener. The old PATH is put back in the finally block, even when a click
            // throws.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                using (frmCrossSec form = Ui.NewProjectWindow())
                {
                    Menu(form, "tutorialToolStripMenuItem").PerformClick();
                    Menu(form, "helpToolStripMenuItem1").PerformClick();
                }
                // The opener runs in its own process, so the file is polled: up to 50 waits of 100
                // ms, 5 seconds in all, until both lines are there.
                for (int i = 0; i < 50 && (!File.Exists(opened) || File.ReadAllLines(opened).Length < 2); i++)
                    Thread.Sleep(100);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            string[] files = File.ReadAllLines(opened);
            // The names are sorted ordinally before the check because the two openings may finish
            // in either order.
            Assert.Equal(new[] { "ProBID.chm", "tutorial.pdf" }, files.Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal).ToArray());
            // Under the test runner the program's folder is the runner's; the files ship beside CS.exe.
            string folder = Path.GetDirectoryName(typeof(frmCrossSec).Assembly.Location);
            Assert.All(files, f => Assert.True(File.Exists(Path.Combine(folder, Path.GetFileName(f))), f));
        }

        [Fact]
        public void SavedProjectOpensAgainAndIsListedAsRecent()
        {
            string path;
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                frmCrossSec.dsCSData.TopDefinition.AddTopDefinitionRow("Urban");
                Menu(form, "saveToolStripMenuItem").PerformClick();
                // The location may end in a backslash, which is trimmed before the file name is
                // joined on.
                path = Path.Combine(frmCrossSec.ProjectLocation.TrimEnd('\\'), "road.pcs");
                Assert.True(File.Exists(path));
                Assert.False(frmCrossSec.dsCSData.HasChanges());
            }
            // The static dataset is cleared so the second window starts with no project, as at
            // program start, and all it shows must come from the file.
            frmCrossSec.dsCSData = null;
            using (frmCrossSec form = new frmCrossSec())
            {
                Ui.Call(form, "OpenFile", path);
                Assert.Equal("Urban", frmCrossSec.dsCSData.TopDefinition.Single().Name);
                Assert.Equal("road", frmCrossSec.ProjectName);
                Assert.Equal("road", frmCrossSec.drProj.Name);
            }
            CSData.RecentProjectsRow recent = frmCrossSec.dsApplicationSettings.RecentProjects.Single();
            Assert.Equal("road", recent.ProjectName);
            // The stored location may hold backslashes; they become '/' so the path resolves on
            // this system before the comparison.
            Assert.Equal(path, Path.GetFullPath(recent.ProjectLocation.Replace('\\', '/')));
        }

        [Fact]
        public void SaveThatCannotWriteTheFileSaysSoAndKeepsTheChanges()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                frmCrossSec.dsCSData.TopDefinition.AddTopDefinitionRow("Urban");
                // A folder that does not exist, inside a new empty one, so writing the .pcs file
                // fails and the error message is answered with OK.
                frmCrossSec.ProjectLocation = Path.Combine(Ui.NewFolder(), "gone");

                Ui.Answering(() => Menu(form, "saveToolStripMenuItem").PerformClick(), Ui.Click("OK"));

                Assert.True(frmCrossSec.dsCSData.HasChanges());
            }
        }

        [Fact]
        public void SaveAsWritesTheProjectUnderTheNewName()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                string target = Path.Combine(frmCrossSec.ProjectLocation, "bypass.pcs");
                Ui.Answering(() => Menu(form, "saveAsToolStripMenuItem").PerformClick(), Ui.File(target));

                Assert.True(File.Exists(target));
                // The project takes its new name from the chosen file's name without the
                // extension.
                Assert.Equal("bypass", frmCrossSec.ProjectName);
                Assert.Equal("bypass", frmCrossSec.drProj.Name);
            }
        }

        [Fact]
        public void ExitAsksToSaveAndCancelKeepsTheWindowOpen()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                form.Show();
                frmCrossSec.dsCSData.TopDefinition.AddTopDefinitionRow("Urban");
                // There are unsaved changes, so Exit asks to save them. Cancel keeps the window;
                // Yes writes road.pcs and then closes the window.
                Ui.Answering(() => Menu(form, "exitToolStripMenuItem").PerformClick(), Ui.Click("Cancel"));
                Assert.True(form.Visible);

                Ui.Answering(() => Menu(form, "exitToolStripMenuItem").PerformClick(), Ui.Click("Yes"));
                Assert.False(form.Visible);
                Assert.True(File.Exists(Path.Combine(frmCrossSec.ProjectLocation.TrimEnd('\\'), "road.pcs")));
            }
        }

        [Fact]
        public void ClosingWithNoProjectLoadedDoesNotThrow()
        {
            // With no dataset loaded, the closing handler must neither throw nor cancel the close.
            frmCrossSec.dsCSData = null;
            using (frmCrossSec form = new frmCrossSec())
            {
                var closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
                Ui.Call(form, "frmCrossSec_FormClosing", form, closing);
                Assert.False(closing.Cancel);
            }
        }

        [Fact]
        public void NewProjectWithChangesCanBeCancelled()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                CSData before = frmCrossSec.dsCSData;
                before.TopDefinition.AddTopDefinitionRow("Urban");
                // The unsaved change makes New ask first. Cancel must keep the very same dataset
                // object, not a new one.
                Ui.Answering(() => Menu(form, "newToolStripMenuItem").PerformClick(), Ui.Click("Cancel"));
                Assert.Same(before, frmCrossSec.dsCSData);
            }
        }
    }
}

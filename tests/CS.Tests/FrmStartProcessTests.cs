/*
 * Exercises the Start Process dialog against a new project window: building the dialog reads the
 * project's crust layers, and pressing Start copies the ticked options into frmCrossSec's shared
 * static dataset and flags. The project window is opened first, and the clicks run from the Shown
 * handler because ShowDialog blocks until the dialog closes.
 */
using System;
using System.Windows.Forms;
using CS;
using Xunit;

namespace CS.Tests
{
    /// <summary>
    /// The Start Process dialog: what it takes from the project and what its Start keeps.
    /// </summary>
    public class FrmStartProcessTests
    {
        [Fact]
        public void OpensWithNoCrustLayersAndSumsThemOtherwise()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                // Built with no crust layer rows; the test only needs this not to throw.
                using (new FrmStartProcess())
                {
                }
                frmCrossSec.dsCSData.CrustLayer.Rows.Add(1, 0.2, 0, 0, 0, 0);
                frmCrossSec.dsCSData.CrustLayer.Rows.Add(1, 0.3, 0, 0, 0, 0);
                // With layers 0.2 and 0.3 the constructor sets SubgradeThickness to their sum, 0.2
                // + 0.3 = 0.5, compared to nine decimal places.
                using (new FrmStartProcess())
                {
                    Assert.Equal(0.5, frmCrossSec.drProj.SubgradeThickness, 9);
                }
            }
        }

        [Fact]
        public void StartKeepsTheOptionsTicked()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                // Seeds a ground level group before the dialog is built.
                frmCrossSec.dsCSData.CoordsGroup.AddCoordsGroupRow("Original Ground Levels (OGL)", 1);
                using (FrmStartProcess start = new FrmStartProcess())
                {
                    // Shown fires once the modal loop runs, so the ticks and the Start click
                    // happen while ShowDialog is waiting.
                    start.Shown += (s, e) =>
                    {
                        Ui.Field<RadioButton>(start, "radioBtn_GLFL").Checked = true;
                        Ui.Field<CheckBox>(start, "chkverticalThickness").Checked = false;
                        Ui.Field<CheckBox>(start, "chkAppendDrains").Checked = true;
                        Ui.Field<CheckBox>(start, "chkbxSGThnkness").Checked = true;
                        Ui.Field<Button>(start, "btnStart").PerformClick();
                    };
                    Assert.Equal(DialogResult.OK, start.ShowDialog(form));
                    Assert.True(start.GenerateSubgrade);
                }
                CSData.RunOptionsRow options = frmCrossSec.dsCSData.RunOptions[0];
                Assert.False(options.VerticleThickness);
                Assert.True(options.AppendDrains);
                // Start also sets frmCrossSec's static flags, not only the RunOptions row.
                Assert.False(frmCrossSec.haveVerticalThickness);
                Assert.True(frmCrossSec.bAppendDrains);
            }
        }

        [Fact]
        public void StartWithAnEmptyNumberBoxSaysSoAndStaysOpen()
        {
            using (frmCrossSec form = Ui.NewProjectWindow())
            {
                frmCrossSec.dsCSData.CoordsGroup.AddCoordsGroupRow("Original Ground Levels (OGL)", 1);
                using (FrmStartProcess start = new FrmStartProcess())
                {
                    bool stayedOpen = false;
                    start.Shown += (s, e) =>
                    {
                        Ui.Field<RadioButton>(start, "radioBtn_GLFL").Checked = true;
                        // With this box empty, Start shows a message and leaves DialogResult at
                        // None, so the dialog stays open. The second click, with 2 in the box,
                        // closes it.
                        Ui.Field<TextBox>(start, "txtFSFFN").Text = "";
                        Ui.Field<Button>(start, "btnStart").PerformClick();
                        stayedOpen = start.DialogResult == DialogResult.None;
                        Ui.Field<TextBox>(start, "txtFSFFN").Text = "2";
                        Ui.Field<Button>(start, "btnStart").PerformClick();
                    };
                    // Ui.Answering clicks OK on the message the first Start raises, so ShowDialog
                    // can return.
                    Ui.Answering(() => Assert.Equal(DialogResult.OK, start.ShowDialog(form)), Ui.Click("OK"));
                    Assert.True(stayedOpen);
                }
                // The value accepted from txtFSFFN is stored as ExTDLStartSegment.
                Assert.Equal(2, frmCrossSec.dsCSData.RunOptions[0].ExTDLStartSegment);
            }
        }
    }
}

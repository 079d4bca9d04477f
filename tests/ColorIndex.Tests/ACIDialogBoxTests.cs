/*
 * Runs the colour dialog with no user: opened on index 7, it clicks a swatch and then OK or Cancel
 * from the Shown event, and expects OK to report the picked index with its RGB and Color and
 * Cancel to keep index 7 and its white.
 */
using System;
using System.Windows.Forms;
using ColorIndex;
using Xunit;

namespace ColorIndex.Tests
{
    public class ACIDialogBoxTests
    {
        // Shows the dialog opened on index 7, clicks the swatch of 'pick', then the button named.
        private static DialogResult PickAndClose(ACIDialogBox dialog, int pick, string closeButton)
        {
            // Shown fires once the modal form is up, so the clicks run inside ShowDialog's loop;
            // Find with false searches only the dialog's direct children, and [0] throws if no
            // control has that name.
            dialog.Shown += (s, e) =>
            {
                ((Button)dialog.Controls.Find("btnACI" + pick, false)[0]).PerformClick();
                ((Button)dialog.Controls.Find(closeButton, false)[0]).PerformClick();
            };
            return dialog.ShowDialog();
        }

        [Fact]
        public void OkReturnsThePickedIndexAndItsRgb()
        {
            using (var dialog = new ACIDialogBox(7))
            {
                Assert.Equal(DialogResult.OK, PickAndClose(dialog, 12, "btnOK"));
                Assert.Equal(12, dialog.ACIColorIndex);
                Assert.Equal(new byte[] { 189, 0, 0 }, new[] { dialog.R, dialog.G, dialog.B });
                Assert.Equal(System.Drawing.Color.FromArgb(189, 0, 0), dialog.Color);
            }
        }

        [Fact]
        public void CancelKeepsTheOpeningIndex()
        {
            using (var dialog = new ACIDialogBox(7))
            {
                Assert.Equal(DialogResult.Cancel, PickAndClose(dialog, 12, "btnCancel"));
                Assert.Equal(7, dialog.ACIColorIndex);
                Assert.Equal(new byte[] { 255, 255, 255 }, new[] { dialog.R, dialog.G, dialog.B });
            }
        }
    }
}

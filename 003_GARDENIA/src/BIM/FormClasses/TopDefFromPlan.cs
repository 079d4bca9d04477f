/*
 * Collects a station range, a corridor width and two CSV paths; double-clicking a path box opens a
 * file dialog, and OK converts the numbers and copies the paths.
 */
using System;
using System.Windows.Forms;

namespace GARDENIA.BIM
{
    /// <summary>The station range, corridor width and files of the offsets-from-plan command.</summary>
    public class TopDefFromPlan : DialogForm
    {
        readonly TextBox stationFrom, stationTo, corridorWidth, clCamberPath, tdlPath;

        public TopDefFromPlan() : base("Offsets from Drawing Plan")
        {
            stationFrom = AddText("Station From", "0");
            stationTo = AddText("Station To", "0");
            corridorWidth = AddText("Corridor Width", "0");
            // The doubled ampersand shows as one & in the label, where a single one would
            // underline the next letter as a mnemonic.
            clCamberPath = AddText("Centerline && Camber CSV", "");
            clCamberPath.DoubleClick += (s, e) => Browse(new OpenFileDialog(), clCamberPath);
            tdlPath = AddText("Offsets Output CSV", "");
            tdlPath.DoubleClick += (s, e) => Browse(new SaveFileDialog(), tdlPath);
        }

        public double StationFrom { get; private set; }
        public double StationTo { get; private set; }
        public double CorridorWidth { get; private set; }
        public string CLCampberPath { get; private set; }
        public string TDLPath { get; private set; }

        static void Browse(FileDialog dialog, TextBox box)
        {
            dialog.Filter = "Comma Separated (*.CSV)|*.CSV";
            // Starting from the box text preselects the current path, and the box changes only
            // when the user confirms.
            dialog.FileName = box.Text;
            if (dialog.ShowDialog() == DialogResult.OK)
                box.Text = dialog.FileName;
        }

        protected override void Accept()
        {
            // Empty or non-numeric text throws and keeps the dialog open; the paths are copied as
            // typed, even when empty.
            StationFrom = Convert.ToDouble(stationFrom.Text);
            StationTo = Convert.ToDouble(stationTo.Text);
            CorridorWidth = Convert.ToDouble(corridorWidth.Text);
            CLCampberPath = clCamberPath.Text;
            TDLPath = tdlPath.Text;
        }
    }
}

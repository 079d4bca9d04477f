/*
 * Lets the user tick the station layers to print and edit the printer, paper, plot style, output
 * folder and extension, rotation, paper units and custom scale. The print settings live in public
 * static fields, so each new dialog opens with the values accepted last in this session, and the
 * plotting code reads them after OK; the ticked layers come back through SelectedLayers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AutoCAD;

namespace GARDENIA.BIM
{
    /// <summary>
    /// Chooses the station layers to print and the print settings, which it keeps in static
    /// fields for the plotting code.
    /// </summary>
    public class frmPrintLayers : DialogForm
    {
        public static string printerName = "", pprSize = "", PlotStyle = "";
        /// <summary>
        /// Output goes to the user's Documents folder with the .plt extension until the user
        /// changes them.
        /// </summary>
        public static string outputfileLocation = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), outputfileextension = ".plt";
        public static AcPlotRotation acpltrotatn = AcPlotRotation.ac0degrees;
        public static AcPlotPaperUnits acpltpaperunits = AcPlotPaperUnits.acMillimeters;
        public static double CustomScaleNum = 1, CustomScaleDen = 1;

        readonly CheckedListBox list = new CheckedListBox { Width = 240, Height = 160, CheckOnClick = true };
        readonly TextBox printer, paper, style, location, extension, scaleNum, scaleDen;
        readonly ComboBox rotation = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 240 };
        readonly ComboBox units = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 240 };
        readonly List<double> layers;

        public frmPrintLayers(List<double> Layers) : base("Print Cross Sections")
        {
            layers = Layers;
            // All layers start ticked and keep list order, so an index in CheckedIndices is also
            // an index into layers.
            foreach (double layer in Layers)
                list.Items.Add(layer.ToString("#0.000"), true);
            AddField(null, list);
            printer = AddText("Printer / Plotter", printerName);
            paper = AddText("Paper Size", pprSize);
            style = AddText("Plot Style Table", PlotStyle);
            location = AddText("Output Folder", outputfileLocation);
            extension = AddText("Output Extension", outputfileextension);
            // The combos hold the enum names and preselect the saved value's name, so Enum.Parse
            // in Accept gets a name it knows.
            rotation.Items.AddRange(Enum.GetNames(typeof(AcPlotRotation)));
            rotation.SelectedItem = acpltrotatn.ToString();
            AddField("Rotation", rotation);
            units.Items.AddRange(Enum.GetNames(typeof(AcPlotPaperUnits)));
            units.SelectedItem = acpltpaperunits.ToString();
            AddField("Paper Units", units);
            scaleNum = AddText("Scale Numerator", CustomScaleNum.ToString());
            scaleDen = AddText("Scale Denominator", CustomScaleDen.ToString());
        }

        public List<double> SelectedLayers { get; private set; }

        protected override void Accept()
        {
            // The statics are overwritten one by one: a bad scale text throws after the earlier
            // settings have already changed, and those stay changed if the user then cancels.
            SelectedLayers = list.CheckedIndices.Cast<int>().Select(i => layers[i]).ToList();
            printerName = printer.Text;
            pprSize = paper.Text;
            PlotStyle = style.Text;
            outputfileLocation = location.Text;
            outputfileextension = extension.Text;
            acpltrotatn = (AcPlotRotation)Enum.Parse(typeof(AcPlotRotation), (string)rotation.SelectedItem);
            acpltpaperunits = (AcPlotPaperUnits)Enum.Parse(typeof(AcPlotPaperUnits), (string)units.SelectedItem);
            CustomScaleNum = Convert.ToDouble(scaleNum.Text);
            CustomScaleDen = Convert.ToDouble(scaleDen.Text);
        }
    }
}

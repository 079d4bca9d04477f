/*
 * Collects a line type, a line weight picked from the ACAD_LWEIGHT names, a line-type scale and a
 * thickness, and turns them into typed properties only when OK succeeds.
 */
using System;
using System.Windows.Forms;
using AutoCAD;

namespace GARDENIA.BIM
{
    /// <summary>The line settings of the extra lines drawn in every section.</summary>
    public class GenDimensions : DialogForm
    {
        readonly TextBox lineType, lineTypeScale, thickness;
        readonly ComboBox lineWeight = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 240 };

        public GenDimensions() : base("Line Settings")
        {
            lineType = AddText("Line Type", "ByLayer");
            // The entries are the enum names, so Enum.Parse in Accept turns the chosen one
            // straight back; acLnWtByLayer is chosen at first.
            lineWeight.Items.AddRange(Enum.GetNames(typeof(ACAD_LWEIGHT)));
            lineWeight.SelectedItem = ACAD_LWEIGHT.acLnWtByLayer.ToString();
            AddField("Line Weight", lineWeight);
            lineTypeScale = AddText("Line Type Scale", "1");
            thickness = AddText("Thickness", "0");
        }

        public string LineType { get; private set; }
        public ACAD_LWEIGHT LineWeight { get; private set; }
        public double LineTypeScale { get; private set; }
        public double Thickness { get; private set; }

        protected override void Accept()
        {
            LineType = lineType.Text;
            LineWeight = (ACAD_LWEIGHT)Enum.Parse(typeof(ACAD_LWEIGHT), (string)lineWeight.SelectedItem);
            // Empty or non-numeric text throws FormatException; the dialog shows the message and
            // stays open.
            LineTypeScale = Convert.ToDouble(lineTypeScale.Text);
            Thickness = Convert.ToDouble(thickness.Text);
        }
    }
}

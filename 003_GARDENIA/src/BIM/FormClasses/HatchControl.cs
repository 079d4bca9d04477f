/*
 * Collects the hatch pattern type, name, angle, scale and colour index as text and converts them
 * into typed properties.
 */
using System;
using System.Windows.Forms;

namespace GARDENIA.BIM
{
    /// <summary>The hatch pattern, its angle in degrees, scale and colour index.</summary>
    public class HatchControl : DialogForm
    {
        readonly TextBox patternType, patternName, angle, patternScale, patternColor;

        public HatchControl() : base("Hatch Settings")
        {
            patternType = AddText("Pattern Type", "1");
            patternName = AddText("Pattern Name", "ANSI31");
            angle = AddText("Angle (degrees)", "0");
            patternScale = AddText("Scale", "1");
            patternColor = AddText("Colour Index", "256");
            // Running Accept here fills the properties from the defaults, so a caller that reads
            // them after Cancel gets type 1, ANSI31, angle 0, scale 1 and colour 256.
            Accept();
        }

        public int PatternType { get; private set; }
        public string PatternName { get; private set; }
        public double Angle { get; private set; }
        public double PatternScale { get; private set; }
        public short PatternColor { get; private set; }

        protected override void Accept()
        {
            PatternType = Convert.ToInt32(patternType.Text);
            PatternName = patternName.Text;
            Angle = Convert.ToDouble(angle.Text);
            PatternScale = Convert.ToDouble(patternScale.Text);
            // Convert.ToInt16 throws for text outside -32768 to 32767, which keeps the dialog
            // open.
            PatternColor = Convert.ToInt16(patternColor.Text);
        }
    }
}

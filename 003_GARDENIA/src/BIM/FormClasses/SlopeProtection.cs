namespace GARDENIA.BIM
{
    /// <summary>Edits the slope protection settings and saves them.</summary>
    public class SlopeProtection : DialogForm
    {
        public SlopeProtection() : base("Slope Protection")
        {
            AddGrid(MenuCommands.xmlDataSet.SlopeProtection);
        }

        protected override void Accept()
        {
            SaveSettings();
        }
    }
}

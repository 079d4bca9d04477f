namespace GARDENIA.BIM
{
    /// <summary>
    /// Edits the plot settings (colour, line type, scale and weight) of each kind of cross-section
    /// entity that SetPlotStyles restyles, and saves them.
    /// </summary>
    public class CTB : DialogForm
    {
        static readonly string[] Entities = { "FRL", "SGT", "OGL", "Fill Region", "Cut Region", "Pavment Layers" };

        public CTB() : base("Cross Section Plot Settings")
        {
            var table = MenuCommands.xmlDataSet.EntitySettings;
            foreach (var entity in Entities)
                if (table.FindByEntity(entity) == null)
                    table.Rows.Add(entity, 256, "ByLayer", 1.0, "acLnWtByLayer");
            AddGrid(table);
        }

        protected override void Accept()
        {
            SaveSettings();
        }
    }
}

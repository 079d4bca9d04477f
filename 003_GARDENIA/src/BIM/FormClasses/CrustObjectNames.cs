using System.Windows.Forms;

namespace GARDENIA.BIM.FormClasses
{
    /// <summary>Lets the user name the pavement assemblies found (the PavementLayers settings).</summary>
    public class CrustObjectNames : DialogForm
    {
        public CrustObjectNames() : base("Pavement Assembly Names")
        {
            AddGrid(MenuCommands.xmlDataSet.PavementLayers);
        }
    }
}

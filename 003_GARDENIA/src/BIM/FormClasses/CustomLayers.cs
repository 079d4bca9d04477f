/*
 * Lists each station layer as a checked entry shown to three decimals, such as 12.5 as 12.500, and
 * on OK turns the ticked entries back into their original values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GARDENIA.BIM
{
    /// <summary>Lets the user tick the station layers to work on; all are ticked at first.</summary>
    public class CustomLayers : DialogForm
    {
        readonly CheckedListBox list = new CheckedListBox { Width = 240, Height = 240, CheckOnClick = true };
        readonly List<double> layers;

        public CustomLayers(List<double> Layers) : base("Select Station Layers")
        {
            layers = Layers;
            foreach (double layer in Layers)
                list.Items.Add(layer.ToString("#0.000"), true);
            AddField(null, list);
        }

        public List<double> SelectedLayers { get; private set; }

        protected override void Accept()
        {
            // CheckedIndices follows list order, which matches layers; ticking none gives an empty
            // list.
            SelectedLayers = list.CheckedIndices.Cast<int>().Select(i => layers[i]).ToList();
        }
    }
}

/*
 * Shows the strings in a list box and preselects selectedIndex only when it lies within the list.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace GARDENIA.BIM
{
    /// <summary>Lets the user choose one item of a list.</summary>
    public class SelectList : DialogForm
    {
        readonly ListBox list = new ListBox { Width = 320, Height = 200 };

        public SelectList(List<string> items, string title, int selectedIndex) : base(title)
        {
            list.Items.AddRange(items.ToArray());
            if (selectedIndex >= 0 && selectedIndex < items.Count)
                list.SelectedIndex = selectedIndex;
            AddField(null, list);
        }

        /// <summary>
        /// Both read the box live: with nothing chosen, SelectedValue is null and SelectedIndex is
        /// -1.
        /// </summary>
        public string SelectedValue { get { return (string)list.SelectedItem; } }
        public int SelectedIndex { get { return list.SelectedIndex; } }
    }
}

/*
 * WPF collection view source that hides dependent styles and names ending in a listed child suffix
 * after the last '$'. The constructor attaches the filter handler, which reads each item's
 * properties through TypeDescriptor.
 */
using System;
using System.Windows.Data;
using System.ComponentModel;

namespace Autodesk.AutoCAD.Ribbon
{
    class DimensionCollectionViewSource : CollectionViewSource
    {
        public DimensionCollectionViewSource()
            : base()
        {
            // set the filter
            this.Filter += new System.Windows.Data.FilterEventHandler(DimensionCollectionViewSource_Filter);
        }

        private void DimensionCollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            // apply filter to remove 1) dependent style or 2) dim child like "xxx$2" "xxx$3" 
            PropertyDescriptorCollection col = TypeDescriptor.GetProperties(e.Item);
            // Find ignores case. Each item must expose a bool IsDependent and a string Name,
            // because their values are cast directly.
            PropertyDescriptor pd = col.Find("IsDependent", true);
            bool isDependent = (bool)pd.GetValue(e.Item);
            pd = col.Find("Name", true);
            string name = (string)pd.GetValue(e.Item);
            if (!isDependent && this.ChildStyleSuffixIndex(name) <= 0)
            {
                e.Accepted = true;
            }
            else
            {
                e.Accepted = false;
            }

        }

        /// <summary>
        /// Returns the position of the last '$' when the text from it is one of the listed
        /// suffixes, and -1 otherwise. For example, "Std$2" gives 3 and is hidden, while "Std$5"
        /// gives -1 and stays; a '$' at position 0 is ignored, so "$2" stays.
        /// </summary>
        private int ChildStyleSuffixIndex(string name)
        {
            int index = name.LastIndexOf('$');
            if (index > 0)
            {
                string suffix = name.Substring(index);
                if (suffix == "$0" || suffix == "$2" || suffix == "$3" || suffix == "$4" || suffix == "$6" || suffix == "$7" || suffix == "$SF" || suffix == "$SH" || suffix == "$HC")
                {
                    return index;
                }
            }
            return -1;
        }
    }
}

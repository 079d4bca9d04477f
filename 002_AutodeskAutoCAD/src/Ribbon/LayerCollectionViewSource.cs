/*
 * Filters a layer list so dependent and frozen layers are hidden, reading IsDependent and IsFrozen
 * by name, ignoring case, from whatever item the view holds.
 */
using System.Windows.Data;
using System.ComponentModel;

namespace Autodesk.AutoCAD.Ribbon
{
    class LayerCollectionViewSource : CollectionViewSource
    {
        public LayerCollectionViewSource()
            : base()
        {
            // set the filter
            this.Filter += new System.Windows.Data.FilterEventHandler(LayerCollectionViewSource_Filter);
        }

        private void LayerCollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            PropertyDescriptorCollection col = TypeDescriptor.GetProperties(e.Item);
            PropertyDescriptor pdIsDepend = col.Find("IsDependent", true);
            bool isDependent = (bool)pdIsDepend.GetValue(e.Item);
            // Dependent items are rejected before IsFrozen is read. Items passing both tests keep
            // Accepted as it came in.
            if (isDependent)
            {
                e.Accepted = false;
                return;
            }
            PropertyDescriptor pdIsFrozen = col.Find("IsFrozen", true);
            bool isFrozen = (bool)pdIsFrozen.GetValue(e.Item);
            if (isFrozen)
            {
                e.Accepted = false;
            }
        }

    }
}

/*
 * Filters a text style list so dependent styles are hidden, reading IsDependent by name, ignoring
 * case, from each item.
 */
using System.Windows.Data;
using System.ComponentModel;

namespace Autodesk.AutoCAD.Ribbon
{
    class TextStyleCollectionViewSource : CollectionViewSource
    {
        public TextStyleCollectionViewSource()
            : base()
        {
            // set the filter
            this.Filter += new System.Windows.Data.FilterEventHandler(TextStyleCollectionViewSource_Filter);
        }

        private void TextStyleCollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            PropertyDescriptorCollection col = TypeDescriptor.GetProperties(e.Item);
            PropertyDescriptor pd = col.Find("IsDependent", true);
            bool isDependent = (bool)pd.GetValue(e.Item);
            // Only dependent styles are rejected; the rest keep Accepted as it came in.
            if (isDependent)
            {
                e.Accepted = false;
            }
        }
    }
}

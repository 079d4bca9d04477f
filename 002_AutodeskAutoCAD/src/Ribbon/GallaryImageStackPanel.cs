/*
 * Re-pulls the Source binding of the child Image named mGalleryImage whenever the panel becomes
 * visible, caching the binding expression after the first successful lookup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Autodesk.AutoCAD.Ribbon
{
    class GallaryImageStackPanel : StackPanel
    {
        System.Windows.Data.BindingExpression mBinding;
        public GallaryImageStackPanel()
        {
            IsVisibleChanged += OnVisibleChanged;
        }

        private void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible && e.NewValue.Equals(IsVisible))
            {
                if (mBinding == null)
                {
                    Image childNode = Util.FindChildByName(this, "mGalleryImage") as Image;
                    if (childNode!= null)
                        mBinding = childNode.GetBindingExpression(Image.SourceProperty);
                    // If no expression was found, the cache stays null, so the search is retried
                    // on the next visible event.
                    if (mBinding == null) 
                        return;
                }
                mBinding.UpdateTarget();
            } 
        }
    }
}

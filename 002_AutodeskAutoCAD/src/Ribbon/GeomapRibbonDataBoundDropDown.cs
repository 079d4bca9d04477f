using System;

namespace Autodesk.AutoCAD.Ribbon
{
    /// <summary>
    /// A RibbonDataBoundDropDown for displaying geomap image types.
    /// </summary>
    public class GeomapRibbonDataBoundDropDown : RibbonDataBoundDropDown
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GeomapRibbonDataBoundDropDown()
        {
        }     

        /// <summary>
        /// This method is called by Autodesk.Windows.RibbonControl for this class whenever 
        /// this class is being initialized.
        /// </summary>
        /// <param name="sender">The object that raised the initialized event.</param>
        /// <param name="e">The initialized event args.</param>
        protected override void OnInitialized(object sender, EventArgs e)
        {
        }
    }
}

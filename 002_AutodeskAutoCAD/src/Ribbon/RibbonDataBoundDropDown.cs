namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using Autodesk.Windows;

    /// <summary>
    /// A drop-down whose entries come from a data binding; a derived drop-down fills itself when
    /// it is initialized.
    /// </summary>
    public class RibbonDataBoundDropDown : RibbonCombo
    {
        protected virtual void OnInitialized(object sender, EventArgs e)
        {
        }
    }
}

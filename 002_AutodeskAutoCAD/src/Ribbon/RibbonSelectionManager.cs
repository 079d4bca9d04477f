namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using Autodesk.AutoCAD.Windows.Data;
    using Autodesk.Internal.Windows;
    using Autodesk.Windows;

    /// <summary>
    /// Keeps the selection when a ribbon item runs a command on it, so the objects stay selected
    /// for the contextual tab that shows them.
    /// </summary>
    internal class RibbonSelectionManager
    {
        readonly RibbonPaletteSet mPaletteSet;

        internal RibbonSelectionManager(RibbonPaletteSet paletteSet)
        {
            mPaletteSet = paletteSet;
        }

        internal void Initialize()
        {
            ComponentManager.ItemExecuted += ComponentManager_ItemExecuted;
        }

        internal void Uninitialize()
        {
            ComponentManager.ItemExecuted -= ComponentManager_ItemExecuted;
        }

        void ComponentManager_ItemExecuted(object sender, RibbonItemExecutedEventArgs e)
        {
            if (e.ItemHost != RibbonItemHost.Ribbon || e.Tab == null || !e.Tab.IsContextualTab || !mPaletteSet.Visible)
            {
                return;
            }
            DataItemCollection selection = Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.Collections.Selection;
            if (selection.Count > 0)
            {
                selection.IsContinuing = true;
            }
        }
    }
}

namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Collections.ObjectModel;
    using Autodesk.Windows;

    /// <summary>
    /// The contextual tabs about to be shown and hidden after a rule evaluation.
    /// </summary>
    public class ContextualTabEventArgs : EventArgs
    {
        public ContextualTabEventArgs(Collection<RibbonTab> shownTabs, Collection<RibbonTab> hiddenTabs)
        {
            ShownTabs = shownTabs;
            HiddenTabs = hiddenTabs;
        }

        public Collection<RibbonTab> ShownTabs { get; private set; }

        public Collection<RibbonTab> HiddenTabs { get; private set; }
    }
}

// Stand-in for the CAD host: the layout manager's events. Making a layout current raises
// LayoutSwitched; the console has no layout tabs, so layouts are not made, copied, renamed,
// removed or reordered and those events are not raised.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class LayoutEventArgs : EventArgs
    {
        public string Name { get; internal set; }
        public ObjectId LayoutId { get; internal set; }
    }

    public partial class LayoutCopiedEventArgs : LayoutEventArgs
    {
        public string NewName { get; internal set; }
    }

    public partial class LayoutRenamedEventArgs : LayoutEventArgs
    {
        public string NewName { get; internal set; }
    }

    public partial class PlotStyleTableChangedEventArgs : EventArgs
    {
        public string NewName { get; internal set; }
    }

    public delegate void LayoutEventHandler(object sender, LayoutEventArgs e);

    public delegate void LayoutCopiedEventHandler(object sender, LayoutCopiedEventArgs e);

    public delegate void LayoutRenamedEventHandler(object sender, LayoutRenamedEventArgs e);

    public delegate void PlotStyleTableChangedEventHandler(object sender, PlotStyleTableChangedEventArgs e);

    /// <summary>The events belong to the one layout manager, whichever LayoutManager.Current object is used.</summary>
    public partial class LayoutManager
    {
        static LayoutEventHandler layoutSwitched;
        static LayoutEventHandler layoutCreated, layoutRemoved, abortLayoutCopied, abortLayoutRemoved, layoutToBeCopied, layoutToBeRemoved;
        static LayoutCopiedEventHandler layoutCopied;
        static LayoutRenamedEventHandler layoutRenamed, abortLayoutRename, layoutToBeRenamed;
        /// <summary>
        /// PlotStyleTableChanged is never raised here either; AutoCAD raises it when a layout's
        /// plot style table changes.
        /// </summary>
        static PlotStyleTableChangedEventHandler plotStyleTableChanged;
        static EventHandler layoutsReordered;

        public event LayoutEventHandler LayoutSwitched { add { layoutSwitched += value; } remove { layoutSwitched -= value; } }
        public event LayoutEventHandler LayoutCreated { add { layoutCreated += value; } remove { layoutCreated -= value; } }
        public event LayoutEventHandler LayoutRemoved { add { layoutRemoved += value; } remove { layoutRemoved -= value; } }
        public event LayoutCopiedEventHandler LayoutCopied { add { layoutCopied += value; } remove { layoutCopied -= value; } }
        public event LayoutRenamedEventHandler LayoutRenamed { add { layoutRenamed += value; } remove { layoutRenamed -= value; } }
        public event EventHandler LayoutsReordered { add { layoutsReordered += value; } remove { layoutsReordered -= value; } }
        public event LayoutEventHandler AbortLayoutCopied { add { abortLayoutCopied += value; } remove { abortLayoutCopied -= value; } }
        public event LayoutEventHandler AbortLayoutRemoved { add { abortLayoutRemoved += value; } remove { abortLayoutRemoved -= value; } }
        public event LayoutRenamedEventHandler AbortLayoutRename { add { abortLayoutRename += value; } remove { abortLayoutRename -= value; } }
        public event LayoutEventHandler LayoutToBeCopied { add { layoutToBeCopied += value; } remove { layoutToBeCopied -= value; } }
        public event LayoutEventHandler LayoutToBeRemoved { add { layoutToBeRemoved += value; } remove { layoutToBeRemoved -= value; } }
        public event LayoutRenamedEventHandler LayoutToBeRenamed { add { layoutToBeRenamed += value; } remove { layoutToBeRenamed -= value; } }
        public event PlotStyleTableChangedEventHandler PlotStyleTableChanged { add { plotStyleTableChanged += value; } remove { plotStyleTableChanged -= value; } }

        void OnLayoutSwitched(string name)
        {
            if (layoutSwitched != null)
                layoutSwitched(this, new LayoutEventArgs { Name = name, LayoutId = GetLayoutId(name) });
        }
    }
}

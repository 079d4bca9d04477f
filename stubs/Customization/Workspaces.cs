// Stand-in for the customization-file library: a workspace's ribbon settings (its tabs and their
// panels, docking, auto-hide and lock modes).
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.Customization
{
    public enum RibbonPanelOrient
    {
        Docked,
        Floating
    }

    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    public enum RibbonAutoHideMode
    {
        None,
        PanelButtons,
        PanelTitles,
        Tabs
    }

    public enum RibbonLockMode
    {
        None,
        Position,
        Size,
        PositionAndSize
    }

    public class WorkspaceRibbonRoot : CustomizationElement
    {
        public WorkspaceRibbonRoot()
        {
            WorkspaceTabs = new Collection<WSRibbonTabSourceReference>();
        }

        public Collection<WSRibbonTabSourceReference> WorkspaceTabs { get; private set; }
    }

    public class WSRibbonRoot : WorkspaceRibbonRoot
    {
        public bool ShowPanelTitleInHorizontalOrientation { get; set; }
        public bool ShowPanelTitleInVerticalOrientation { get; set; }
        public RibbonAutoHideMode AutoHideMode { get; set; }
        public RibbonLockMode LockMode { get; set; }

        /// <summary>Takes over the other root's settings and tab references.</summary>
        public void CopyFrom(WSRibbonRoot other)
        {
            if (other == null)
                return;
            ShowPanelTitleInHorizontalOrientation = other.ShowPanelTitleInHorizontalOrientation;
            ShowPanelTitleInVerticalOrientation = other.ShowPanelTitleInVerticalOrientation;
            AutoHideMode = other.AutoHideMode;
            LockMode = other.LockMode;
            WorkspaceTabs.Clear();
            foreach (WSRibbonTabSourceReference tab in other.WorkspaceTabs)
                WorkspaceTabs.Add(tab);
        }
    }

    public class WSRibbonTabSourceReference : CustomizationElement
    {
        public WSRibbonTabSourceReference()
        {
            Panels = new Collection<WSRibbonPanelSourceReference>();
            Show = true;
        }

        public string MenuGroup { get; set; }
        public string TabId { get; set; }
        public bool Show { get; set; }
        public bool IsActive { get; set; }
        public string ToolPaletteGroupName { get; set; }
        public WorkspaceRibbonRoot Parent { get; set; }
        public Collection<WSRibbonPanelSourceReference> Panels { get; private set; }
    }

    public class WSRibbonPanelSourceReference : CustomizationElement
    {
        public WSRibbonPanelSourceReference()
        {
            Show = true;
        }

        public string PanelId { get; set; }
        public bool Show { get; set; }
        public RibbonPanelOrient Orientation { get; set; }
        public Orientation FloatingOrientation { get; set; }
        public int XCoordinate { get; set; }
        public int YCoordinate { get; set; }
        public int FloatingGroup { get; set; }
        public int FloatingOrder { get; set; }
        public int PanelResizeOrder { get; set; }
    }
}

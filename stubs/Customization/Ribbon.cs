// Stand-in for the customization-file library: the ribbon elements of a customization file (tabs,
// panels, rows and their items) and the tab selectors that name contextual-tab rules.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.Customization
{
    public enum ContextualTabDisplayType
    {
        Tab,
        Merged
    }

    public enum TabWorkspaceBehavior
    {
        Show,
        Hide
    }

    public enum RibbonPanelResizeStyle
    {
        Default,
        NeverChangeImageSize,
        NeverHideText,
        NeverCollapse
    }

    public class AliasCollection : Collection<string>
    {
    }

    public class RibbonRoot : CustomizationElement
    {
        public RibbonRoot()
        {
            RibbonPanelSources = new Collection<RibbonPanelSource>();
            RibbonTabSources = new Collection<RibbonTabSource>();
            RibbonTabSelectors = new Collection<RibbonTabSelector>();
        }

        public Collection<RibbonPanelSource> RibbonPanelSources { get; private set; }
        public Collection<RibbonTabSource> RibbonTabSources { get; private set; }
        public Collection<RibbonTabSelector> RibbonTabSelectors { get; private set; }
    }

    /// <summary>Names the contextual tabs that a rule shows.</summary>
    public class RibbonTabSelector : CustomizationElement
    {
        public string Rule { get; set; }
        public string[] Tabs { get; set; }
    }

    public class RibbonTabSource : CustomizationElement
    {
        public RibbonTabSource()
        {
            Items = new Collection<RibbonPanelSourceReference>();
            Aliases = new AliasCollection();
        }

        public string Id { get; set; }
        public string Text { get; set; }
        public string KeyTip { get; set; }
        public ContextualTabDisplayType DisplayType { get; set; }
        public TabWorkspaceBehavior WorkspaceBehavior { get; set; }
        public AliasCollection Aliases { get; private set; }
        public Collection<RibbonPanelSourceReference> Items { get; private set; }
    }

    public class RibbonPanelSourceReference : CustomizationElement
    {
        public string PanelId { get; set; }
        public RibbonPanelResizeStyle ResizeStyle { get; set; }
    }

    public class RibbonItem : CustomizationElement
    {
        public string Id { get; set; }
    }

    public class RibbonItemCollection : Collection<RibbonItem>
    {
    }

    public class RibbonPanelSource : RibbonItem
    {
        public RibbonPanelSource()
        {
            Items = new RibbonItemCollection();
        }

        public RibbonItemCollection Items { get; private set; }
        public RibbonDialogBoxLauncher DialogBoxLauncher { get; set; }

        /// <summary>The item with this element id among the panel's items and their children.</summary>
        public RibbonItem FindItem(string uid)
        {
            return FindItem(Items, uid);
        }

        static RibbonItem FindItem(IEnumerable<RibbonItem> items, string uid)
        {
            foreach (RibbonItem item in items)
            {
                if (item.ElementID == uid)
                    return item;
                IEnumerable<RibbonItem> children = null;
                if (item is RibbonRow)
                    children = ((RibbonRow)item).Items;
                else if (item is RibbonRowPanel)
                    children = ((RibbonRowPanel)item).Items;
                else if (item is RibbonSplitButton)
                    children = ((RibbonSplitButton)item).Items;
                else if (item is RibbonFoldPanel)
                    children = ((RibbonFoldPanel)item).Items;
                if (children != null)
                {
                    RibbonItem found = FindItem(children, uid);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }
    }

    public class RibbonRow : RibbonItem
    {
        public RibbonRow()
        {
            Items = new RibbonItemCollection();
        }

        public RibbonItemCollection Items { get; private set; }
    }

    public class RibbonRowPanel : RibbonItem
    {
        public RibbonRowPanel()
        {
            Items = new RibbonItemCollection();
        }

        public RibbonItemCollection Items { get; private set; }
    }

    public class RibbonSplitButton : RibbonItem
    {
        public RibbonSplitButton()
        {
            Items = new RibbonItemCollection();
        }

        public RibbonItemCollection Items { get; private set; }
    }

    public class RibbonFoldPanel : RibbonItem
    {
        public RibbonFoldPanel()
        {
            Items = new RibbonItemCollection();
        }

        public RibbonItemCollection Items { get; private set; }

        /// <summary>A fold panel holds buttons and controls; rows and panels cannot be folded.</summary>
        public static bool IsValidChildType(RibbonItem item)
        {
            return !(item is RibbonRow || item is RibbonRowPanel || item is RibbonFoldPanel || item is RibbonPanelSource);
        }
    }

    public class RibbonControlBase : RibbonItem
    {
    }

    public class RibbonButton : RibbonItem
    {
    }

    public class RibbonToggleButton : RibbonItem
    {
    }

    public class RibbonDataBoundDropDown : RibbonItem
    {
    }

    public class RibbonCommandButton : RibbonItem
    {
        public string MacroID { get; set; }
    }

    public class RibbonDialogBoxLauncher : RibbonItem
    {
        public string CommandID { get; set; }
    }
}

// Stand-in for the CAD host: the COM view of its menus. Menus are not drawn on screen; the
// groups, pop-up menus and items are kept so that the code after them runs and the host can
// list them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace AutoCAD
{
    public partial class AcadApplication
    {
        static readonly AcadMenuGroups menuGroups = new AcadMenuGroups();
        static readonly AcadMenuBar menuBar = new AcadMenuBar();

        public AcadMenuGroups MenuGroups { get { return menuGroups; } }
        public AcadMenuBar MenuBar { get { return menuBar; } }

        /// <summary>Prints the menu bar: each pop-up menu and its items, sub-menus indented.</summary>
        internal static void ListMenus(TextWriter writer)
        {
            if (menuBar.Menus.Count == 0)
                return;
            writer.WriteLine("Menu bar:");
            foreach (var menu in menuBar.Menus)
                menu.List(writer, "  ");
        }
    }

    public partial class AcadDocument
    {
        public AcadApplication Application { get { return AcadApplication.Instance; } }
    }

    /// <summary>The loaded menu groups; the host's own group comes first.</summary>
    public partial class AcadMenuGroups : IEnumerable
    {
        readonly List<AcadMenuGroup> groups = new List<AcadMenuGroup> { new AcadMenuGroup("Main") };

        public int Count { get { return groups.Count; } }

        public AcadMenuGroup Item(object index)
        {
            return ComCollection.Item(groups, index, g => g.Name);
        }

        public IEnumerator GetEnumerator() { return groups.GetEnumerator(); }
    }

    public partial class AcadMenuGroup
    {
        internal AcadMenuGroup(string name)
        {
            Name = name;
            Menus = new AcadPopupMenus();
        }

        public string Name { get; private set; }
        public AcadPopupMenus Menus { get; private set; }
    }

    /// <summary>The pop-up menus of a group.</summary>
    public partial class AcadPopupMenus : IEnumerable
    {
        readonly List<AcadPopupMenu> menus = new List<AcadPopupMenu>();

        public int Count { get { return menus.Count; } }

        public AcadPopupMenu Add(string menuName)
        {
            var menu = new AcadPopupMenu(menuName);
            menus.Add(menu);
            return menu;
        }

        public AcadPopupMenu Item(object index)
        {
            return ComCollection.Item(menus, index, m => m.Name);
        }

        public IEnumerator GetEnumerator() { return menus.ToList().GetEnumerator(); }
    }

    /// <summary>The pop-up menus shown on the menu bar, in order.</summary>
    public partial class AcadMenuBar : IEnumerable
    {
        internal readonly List<AcadPopupMenu> Menus = new List<AcadPopupMenu>();

        public int Count { get { return Menus.Count; } }

        public AcadPopupMenu Item(object index)
        {
            return ComCollection.Item(Menus, index, m => m.Name);
        }

        public IEnumerator GetEnumerator() { return Menus.ToList().GetEnumerator(); }
    }

    /// <summary>A pop-up menu: its items in order; an item may lead to a sub-menu.</summary>
    public partial class AcadPopupMenu : IEnumerable
    {
        internal readonly List<AcadPopupMenuItem> Items = new List<AcadPopupMenuItem>();

        internal AcadPopupMenu(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public int Count { get { return Items.Count; } }
        public bool OnMenuBar { get { return AcadApplication.Instance.MenuBar.Menus.Contains(this); } }

        public AcadPopupMenuItem Item(object index)
        {
            var item = Items.ElementAtOrDefault(Convert.ToInt32(index));
            if (item == null)
                throw new COMException("Invalid index");
            return item;
        }

        /// <summary>Inserts at the index (a number past the end appends).</summary>
        AcadPopupMenuItem Insert(object index, AcadPopupMenuItem item)
        {
            int at = Math.Max(0, Math.Min(Convert.ToInt32(index), Items.Count));
            Items.Insert(at, item);
            return item;
        }

        public AcadPopupMenuItem AddMenuItem(object index, string label, string macro)
        {
            return Insert(index, new AcadPopupMenuItem(this, label, macro, null));
        }

        public AcadPopupMenu AddSubMenu(object index, string label)
        {
            var sub = new AcadPopupMenu(label);
            Insert(index, new AcadPopupMenuItem(this, label, null, sub));
            return sub;
        }

        public AcadPopupMenuItem AddSeparator(object index)
        {
            var item = new AcadPopupMenuItem(this, "", null, null) { Type = AcMenuItemType.acMenuSeparator };
            // The index argument is ignored here and the separator always goes at the end of the
            // menu; in the host, AddSeparator puts the separator at the given index.
            return Insert(Items.Count, item);
        }

        public void InsertInMenuBar(object index)
        {
            var bar = AcadApplication.Instance.MenuBar.Menus;
            bar.Remove(this);
            bar.Insert(Math.Max(0, Math.Min(Convert.ToInt32(index), bar.Count)), this);
        }

        public void RemoveFromMenuBar()
        {
            AcadApplication.Instance.MenuBar.Menus.Remove(this);
        }

        internal void List(TextWriter writer, string indent)
        {
            writer.WriteLine(indent + Name);
            foreach (var item in Items)
            {
                if (item.Type == AcMenuItemType.acMenuSeparator)
                    writer.WriteLine(indent + "  ----");
                else if (item.SubMenu != null)
                    item.SubMenu.List(writer, indent + "  ");
                else
                    writer.WriteLine(indent + "  " + item.Label + " = " + item.Macro.TrimEnd() + (item.Enable ? "" : " (disabled)"));
            }
        }

        public IEnumerator GetEnumerator() { return Items.ToList().GetEnumerator(); }
    }

    public enum AcMenuItemType
    {
        acMenuItem = 0,
        acMenuSeparator = 1,
        acMenuSubMenu = 2
    }

    public partial class AcadPopupMenuItem
    {
        readonly AcadPopupMenu parent;

        internal AcadPopupMenuItem(AcadPopupMenu parent, string label, string macro, AcadPopupMenu subMenu)
        {
            this.parent = parent;
            Label = label;
            Macro = macro;
            SubMenu = subMenu;
            Type = subMenu == null ? AcMenuItemType.acMenuItem : AcMenuItemType.acMenuSubMenu;
            Enable = true;
            HelpString = "";
        }

        public string Label { get; set; }
        public string Macro { get; set; }
        public string HelpString { get; set; }
        public bool Enable { get; set; }
        public AcMenuItemType Type { get; internal set; }
        public AcadPopupMenu SubMenu { get; private set; }

        public void Delete()
        {
            parent.Items.Remove(this);
        }
    }
}

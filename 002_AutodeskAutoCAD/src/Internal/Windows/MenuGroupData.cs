using System.Collections.Generic;
using Autodesk.AutoCAD.Customization;

namespace Autodesk.AutoCAD.Internal.Windows
{
    /// <summary>
    /// The kind of a loaded menu group: the main customization file, the extended (workspace)
    /// file, or a partial menu of one of them.
    /// </summary>
    public enum MenuGroupTypeEnum
    {
        MainMenu,
        ExtendedMenu,
        PartialMenu
    }

    /// <summary>
    /// A loaded menu group: its customization file, its partial menus and its command macros,
    /// which are read from the file once, on first use.
    /// </summary>
    public class MenuGroupData
    {
        private Dictionary<string, RibbonMenuMacro> mMacros;

        public MenuGroupData(string name, string fileName, MenuGroupTypeEnum type)
        {
            Name = name;
            FileName = fileName;
            MenuGroupType = type;
            PartialMenus = new List<MenuGroupData>();
        }

        public string Name { get; private set; }

        public string FileName { get; private set; }

        public MenuGroupTypeEnum MenuGroupType { get; private set; }

        public List<MenuGroupData> PartialMenus { get; private set; }

        /// <summary>
        /// The group's macros by element id.
        /// </summary>
        public Dictionary<string, RibbonMenuMacro> GetMenuMacro()
        {
            if (mMacros == null)
            {
                mMacros = new Dictionary<string, RibbonMenuMacro>();
                CustomizationSection section = new CustomizationSection(FileName, Name, MenuGroupType == MenuGroupTypeEnum.PartialMenu, true, new string[] { "MacroGroup.cui" });
                foreach (MacroGroup macroGroup in section.MenuGroup.MacroGroups)
                {
                    foreach (MenuMacro macro in macroGroup.MenuMacros)
                    {
                        if (!string.IsNullOrEmpty(macro.ElementID) && !mMacros.ContainsKey(macro.ElementID))
                        {
                            mMacros.Add(macro.ElementID, new RibbonMenuMacro(macro));
                        }
                    }
                }
            }
            return mMacros;
        }

        /// <summary>
        /// The macro with this element id, or null.
        /// </summary>
        public RibbonMenuMacro GetMenuMacro(string id)
        {
            RibbonMenuMacro macro;
            if (string.IsNullOrEmpty(id) || !GetMenuMacro().TryGetValue(id, out macro))
            {
                return null;
            }
            return macro;
        }
    }
}

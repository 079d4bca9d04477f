using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.Internal.Windows
{
    /// <summary>
    /// Where the ribbon's data comes from: the host's loaded menu groups, the default tooltip
    /// content files and the profile file the ribbon workspace is saved in.
    /// </summary>
    internal static class RibbonData
    {
        /// <summary>
        /// The main menu group, from the customization file named by MENUNAME; an empty list when
        /// the host has loaded none.
        /// </summary>
        internal static List<MenuGroupData> GetMenuGroups()
        {
            List<MenuGroupData> groups = new List<MenuGroupData>();
            string menuName = Application.GetSystemVariable("MENUNAME") as string;
            if (string.IsNullOrEmpty(menuName))
            {
                return groups;
            }
            string fileName = Path.HasExtension(menuName) ? menuName : menuName + ".cuix";
            groups.Add(new MenuGroupData(Path.GetFileNameWithoutExtension(fileName), fileName, MenuGroupTypeEnum.MainMenu));
            return groups;
        }

        /// <summary>
        /// The tooltip content files searched after an item's own; this layer ships none.
        /// </summary>
        internal static Collection<Uri> GetDefaultToolTipContentSources()
        {
            return new Collection<Uri>();
        }

        /// <summary>
        /// The file of the current profile that keeps the ribbon workspace.
        /// </summary>
        internal static string GetProfileStorageFilename()
        {
            string profile = Convert.ToString(Application.GetSystemVariable("CPROFILE"));
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                HostApplicationServices.Current.Product, "Profiles", string.IsNullOrEmpty(profile) ? "Default" : profile, "Ribbon.xml");
        }
    }
}

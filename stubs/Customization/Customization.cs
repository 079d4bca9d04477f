// Stand-in for the customization-file library (the CAD host's menu customization files): a
// customization section, its menu group and workspaces, and the package that holds its parts.
// No customization file is parsed: a section keeps the names it is opened with and starts with an
// empty menu group and no workspaces. A package is a zip file whose part dates are read for real.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;

namespace Autodesk.AutoCAD.Customization
{
    public class CustomizationElement
    {
        public string ElementID { get; set; }
        public string Name { get; set; }
    }

    public class CustomizationSection
    {
        public CustomizationSection(string fileName, string menuGroupName, bool mustBeSecondary, bool decryptToWide, string[] includeParts)
            : this(fileName, menuGroupName, mustBeSecondary, decryptToWide, includeParts, null)
        {
        }

        public CustomizationSection(string fileName, string menuGroupName, bool mustBeSecondary, bool decryptToWide, string[] includeParts, string[] excludeRoots)
        {
            CUIFileName = fileName;
            MenuGroupName = menuGroupName;
            MenuGroup = new MenuGroup();
            Workspaces = new Collection<Workspace>();
        }

        public string CUIFileName { get; private set; }
        public string MenuGroupName { get; private set; }
        public MenuGroup MenuGroup { get; private set; }
        public Collection<Workspace> Workspaces { get; private set; }
    }

    public class MenuGroup
    {
        /// <summary>Null when the group has no ribbon part.</summary>
        public RibbonRoot RibbonRoot { get; set; }

        public Collection<MacroGroup> MacroGroups { get; } = new Collection<MacroGroup>();
    }

    public class MacroGroup : CustomizationElement
    {
        public Collection<MenuMacro> MenuMacros { get; } = new Collection<MenuMacro>();
    }

    /// <summary>A command macro: its text, help string and command line name.</summary>
    public class MenuMacro : CustomizationElement
    {
        public CustomizationSection CustomizationSection { get; set; }
        public string Command { get; set; }
        public string HelpString { get; set; }
        public string CLICommand { get; set; }
    }

    public class Workspace : CustomizationElement
    {
        public WSRibbonRoot WorkspaceRibbonRoot { get; set; }
    }

    public class WorkspaceQuickAccessToolbar : CustomizationElement
    {
    }

    /// <summary>A customization package: a zip file of named parts.</summary>
    public class MenuPackage : IDisposable
    {
        ZipArchive mArchive;

        public void OpenPackageForRead(string fileName)
        {
            mArchive = ZipFile.OpenRead(fileName);
        }

        public bool TryGetPartModifiedDate(string partName, out DateTime date)
        {
            date = DateTime.MinValue;
            if (mArchive == null)
                return false;
            foreach (ZipArchiveEntry entry in mArchive.Entries)
            {
                if (string.Equals(Path.GetFileName(entry.FullName), partName, StringComparison.OrdinalIgnoreCase))
                {
                    date = entry.LastWriteTime.LocalDateTime;
                    return true;
                }
            }
            return false;
        }

        public void Dispose()
        {
            if (mArchive != null)
                mArchive.Dispose();
            mArchive = null;
        }
    }

    /// <summary>Ids of ribbon elements: "MENUGROUP.ID" joins a menu group name and an element id.</summary>
    public static class RibbonUtil
    {
        public static string FormatId(string menuGroup, string id)
        {
            return string.IsNullOrEmpty(menuGroup) ? id : menuGroup + "." + id;
        }

        public static void SplitId(string fullId, out string menuGroup, out string id)
        {
            menuGroup = ExtractMenuGroupName(fullId);
            id = ExtractId(fullId);
        }

        public static string ExtractMenuGroupName(string fullId)
        {
            if (string.IsNullOrEmpty(fullId))
                return null;
            int dot = fullId.IndexOf('.');
            return dot < 0 ? null : fullId.Substring(0, dot);
        }

        public static string ExtractId(string fullId)
        {
            if (string.IsNullOrEmpty(fullId))
                return fullId;
            int dot = fullId.IndexOf('.');
            return dot < 0 ? fullId : fullId.Substring(dot + 1);
        }
    }
}

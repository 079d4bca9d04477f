namespace Autodesk.AutoCAD.Ribbon
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Autodesk.Windows;

    /// <summary>
    /// Tab aliases are kept in the tab's Tag, a dictionary, under AliasKey.
    /// </summary>
    public static class ExtensionMethod
    {
        public const string AliasKey = "Aliases";

        /// <summary>
        /// The tab's aliases, or null when it has none.
        /// </summary>
        public static Collection<string> GetAlias(this RibbonTab tab)
        {
            Dictionary<string, object> tag = tab.Tag as Dictionary<string, object>;
            object aliases;
            if (tag == null || !tag.TryGetValue(AliasKey, out aliases))
            {
                return null;
            }
            return aliases as Collection<string>;
        }

        public static bool HasAlias(this RibbonTab tab, string alias)
        {
            Collection<string> aliases = tab.GetAlias();
            return aliases != null && aliases.Contains(alias);
        }
    }
}

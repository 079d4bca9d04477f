/*
 * Sorts ribbon items and command macros into best, normal and relative match lists that the caller
 * owns and passes in. ConvertSearchStringToRecords turns the search text into keyword records, and
 * RemoveAllInvalidSearchKeys can then drop keywords without letters or digits. SearchRibbonItem
 * walks an item and the items it holds, trying the shown name first and checking command, tag and
 * tooltip only when the name gave no hit. SearchMacro checks a macro's name and command. Match
 * writes IsFound on each keyword it tests, so those flags reflect the latest call that reached
 * them.
 */
using System;
using System.Collections.Generic;
using Autodesk.Internal.Windows;
using Autodesk.Windows;

namespace Autodesk.AutoCAD.Internal.Windows
{
    /// <summary>
    /// How a search text matched a name: every keyword found, or the whole text equal to it.
    /// </summary>
    internal enum MatchType
    {
        None,
        Normal,
        Best
    }

    /// <summary>
    /// Where keywords were found when the name itself did not match.
    /// </summary>
    [Flags]
    internal enum RelativeMatchType
    {
        /// <summary>
        /// Flags combine when several sources match, e.g. InCommand | InTooltip is 5.
        /// </summary>
        None = 0,
        InCommand = 1,
        InTag = 2,
        InTooltip = 4
    }

    /// <summary>
    /// The application menu search: keywords are the words of the search text, compared without
    /// regard to case. A name equal to the whole text is a best match, a name holding every keyword
    /// a normal match, and an item whose command, tag or tooltip holds every keyword a relative
    /// match.
    /// </summary>
    internal static class SearchUtil
    {
        internal static SearchRecords ConvertSearchStringToRecords(string searchText)
        {
            List<KeywordRecord> keys = new List<KeywordRecord>();
            // Only spaces and tabs split the text, and runs of them give no empty keywords: "
            // line  width" yields "line" and "width".
            foreach (string word in searchText.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                keys.Add(new KeywordRecord(word));
            }
            // The trimmed whole text is kept for the best-match test in Match; it keeps inner
            // spacing, so "line  width" with two spaces equals only a name spaced the same way.
            return new SearchRecords(searchText.Trim(), keys);
        }

        /// <summary>
        /// Removes keywords with no letter or digit in them.
        /// </summary>
        internal static void RemoveAllInvalidSearchKeys(List<KeywordRecord> keys)
        {
            // For example, "-" and "..." are removed while "3d" stays.
            keys.RemoveAll(key => !HasLetterOrDigit(key.Keyword));
        }

        static bool HasLetterOrDigit(string text)
        {
            foreach (char c in text)
            {
                if (char.IsLetterOrDigit(c))
                {
                    return true;
                }
            }
            return false;
        }

        static MatchType Match(string text, SearchRecords records)
        {
            if (string.IsNullOrEmpty(text))
            {
                return MatchType.None;
            }
            // The whole-text test comes before the keyword test and ignores case under the current
            // culture, so a name "Line" is a best match for the search "line".
            if (string.Equals(text.Trim(), records.SearchText, StringComparison.CurrentCultureIgnoreCase))
            {
                return MatchType.Best;
            }
            // Each keyword must occur somewhere in the text. The first missing one returns None at
            // once and leaves later keywords' IsFound unchanged. With no keywords, any text that
            // is not equal to the search text reaches Normal.
            foreach (KeywordRecord key in records.Keys)
            {
                key.IsFound = text.IndexOf(key.Keyword, StringComparison.CurrentCultureIgnoreCase) >= 0;
                if (!key.IsFound)
                {
                    return MatchType.None;
                }
            }
            return MatchType.Normal;
        }

        static SearchResult CreateResult(string name, string category, object tag)
        {
            SearchResult result = new SearchResult();
            result.Name = name;
            result.Category = category;
            result.Tag = tag;
            return result;
        }

        /// <summary>
        /// Adds the name as a best or normal match.
        /// </summary>
        internal static void SearchNamedItem(string name, SearchRecords records, List<SearchResult> bestMatches, List<SearchResult> normalMatches,
            string relativeCategory, string category, RibbonItem item, object tag)
        {
            MatchType match = Match(name, records);
            if (match == MatchType.Best)
            {
                bestMatches.Add(CreateResult(name, category, tag));
            }
            else if (match == MatchType.Normal)
            {
                normalMatches.Add(CreateResult(name, category, tag));
            }
        }

        /// <summary>
        /// Searches an item and the items it holds.
        /// </summary>
        internal static void SearchRibbonItem(RibbonItem item, SearchRecords records, ISearchResults feedback, List<SearchResult> bestMatches,
            List<SearchResult> normalMatches, List<SearchResult> relativeMatches, string relativeCategory, string category)
        {
            // A hidden item or separator is skipped together with everything it holds.
            if (item == null || !item.IsVisible || item is RibbonSeparator)
            {
                return;
            }

            // Text is preferred and Name is the fallback; the chosen string is both matched and
            // shown in the result.
            string name = string.IsNullOrEmpty(item.Text) ? item.Name : item.Text;
            // SearchNamedItem returns nothing, so an unchanged total of both lists shows that the
            // name gave no hit and relative sources should be tried.
            int before = bestMatches.Count + normalMatches.Count;
            SearchNamedItem(name, records, bestMatches, normalMatches, relativeCategory, category, item, item);
            if (bestMatches.Count + normalMatches.Count == before)
            {
                RelativeMatchType relative = RelativeMatchType.None;
                RibbonCommandItem commandItem = item as RibbonCommandItem;
                // CommandParameter, Tag and ToolTip count only when they are strings; other values
                // become null and Match gives None. Each source must hold every keyword on its
                // own, so "line" in the command and "width" in the tooltip give no result.
                if (commandItem != null && Match(commandItem.CommandParameter as string, records) != MatchType.None)
                {
                    relative |= RelativeMatchType.InCommand;
                }
                if (Match(item.Tag as string, records) != MatchType.None)
                {
                    relative |= RelativeMatchType.InTag;
                }
                if (Match(item.ToolTip as string, records) != MatchType.None)
                {
                    relative |= RelativeMatchType.InTooltip;
                }
                if (relative != RelativeMatchType.None)
                {
                    // Relative results go under relativeCategory and carry the item itself as
                    // their tag.
                    SearchResult result = CreateResult(name, relativeCategory, item);
                    result.RelativeMatchType = relative;
                    relativeMatches.Add(result);
                }
            }

            // Children are searched whether or not the parent matched; only list buttons, menu
            // items and row panels are descended into.
            IEnumerable<RibbonItem> children = null;
            if (item is RibbonListButton)
            {
                children = ((RibbonListButton)item).Items;
            }
            else if (item is RibbonMenuItem)
            {
                children = ((RibbonMenuItem)item).Items;
            }
            else if (item is RibbonRowPanel)
            {
                children = ((RibbonRowPanel)item).Items;
            }
            if (children != null)
            {
                foreach (RibbonItem child in children)
                {
                    // Cancellation is checked before each child; results already added stay in the
                    // lists.
                    if (feedback.IsSearchCanceled)
                    {
                        break;
                    }
                    SearchRibbonItem(child, records, feedback, bestMatches, normalMatches, relativeMatches, relativeCategory, category);
                }
            }
        }

        /// <summary>
        /// A macro whose name or command holds every keyword is a relative match.
        /// </summary>
        internal static void SearchMacro(RibbonMenuMacro macro, SearchRecords records, ISearchResults feedback, List<SearchResult> relativeMatches)
        {
            if (feedback.IsSearchCanceled)
            {
                return;
            }
            RelativeMatchType relative = RelativeMatchType.None;
            if (Match(macro.Name, records) != MatchType.None)
            {
                // The macro's name is reported as a tag match and its command as a command match.
                relative |= RelativeMatchType.InTag;
            }
            if (Match(macro.Macro, records) != MatchType.None)
            {
                relative |= RelativeMatchType.InCommand;
            }
            if (relative != RelativeMatchType.None)
            {
                // The result has an empty category and wraps the macro in a MacroResultItem as its
                // tag.
                SearchResult result = CreateResult(macro.Name, "", new MacroResultItem(macro));
                result.RelativeMatchType = relative;
                relativeMatches.Add(result);
            }
        }
    }
}

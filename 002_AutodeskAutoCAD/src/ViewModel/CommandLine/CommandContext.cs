/*
 * Command-line hint searchers match the user's typed input against commands, system variables,
 * auto-correct candidates and named drawing content, and return ranked hint lists. Each searcher
 * receives a shared HintSearchContext through Search and also writes its results back onto it.
 * Order matters: the auto-complete searcher records its result and first start-with item on the
 * context, and DwgContentSearcher reads them to derive RelativeCommandName. NamedContentSearcher
 * then uses that name, or a per-type keyword, to list every content name even when the input
 * matches none of them.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows.Data;
using System.Collections.Specialized;
using System;

namespace Autodesk.AutoCAD.ViewModel.CommandLine
{
    /// <summary>
    /// Classifies how well the input matches a name, from strongest to weakest, ignoring case.
    /// </summary>
    internal class HintNameComparer
    {
        internal static HintMatchType Match(string wholeWord, string matchWord, bool removePrefix)
        {
            // Strips leading quote, underscore and double-quote characters from both strings, so
            // "_line" against "LINE" counts as a hundred percent match.
            if (removePrefix)
            {
                matchWord = matchWord.TrimStart('\'', '_', '"');
                wholeWord = wholeWord.TrimStart('\'', '_', '"');
            }
            // Parameterless ToUpper uses the current culture. For "LAYER", input "lay" gives
            // PrefixMatch and "AYE" gives MidStringMatch. An empty input is a PrefixMatch for any
            // non-empty name.
            wholeWord = wholeWord.ToUpper();
            matchWord = matchWord.ToUpper();
            if (wholeWord == matchWord)
                return HintMatchType.HundredPercentMatch;
            if (wholeWord.StartsWith(matchWord))
                return HintMatchType.PrefixMatch;
            if (wholeWord.Contains(matchWord))
                return HintMatchType.MidStringMatch;
            return HintMatchType.NoMatch;
        }
    }

    /// <summary>
    /// Template method: Search validates and stores the context, optionally runs ContextCheck, then
    /// delegates to DoSearch.
    /// </summary>
    internal abstract class HintSearcher : IHintSearcher
    {
        public HintSearchContext Context { get; protected set; }

        public HintSearchResult Search(HintSearchContext context)
        {
            // A null context returns an empty result without replacing Context, so the previous
            // context stays in place.
            if (context == null)
            {
                return HintSearchResult.CreateEmptySearchResult(this);
            }

            // Context must be assigned before ContextCheck, because overrides read it, for example
            // FastSearch.
            Context = context;
            // ContextCheck is consulted only for contextual searches; otherwise DoSearch always
            // runs.
            if (Context.ContextualSearch && !ContextCheck())
            {
                return HintSearchResult.CreateEmptySearchResult(this);
            }
            return this.DoSearch();
        }

        protected virtual bool ContextCheck()
        {
            return true;
        }

        public abstract HintSearchResult DoSearch();
    }

    internal class DwgContentSearcher : CompositeHintSearcher
    {
        /// <summary>
        /// Maps each built-in named-content type to its searcher. It is filled once in the
        /// constructor and used to rebuild SubSearchers in the user-configured order.
        /// </summary>
        private Dictionary<HintItemType, HintSearcher> mSearcherTypeMap = new Dictionary<HintItemType, HintSearcher>();

        public DwgContentSearcher()
        {
            SubSearchers.Add(new BlockSearcher());
            SubSearchers.Add(new LayerSearcher());
            SubSearchers.Add(new HatchPatternSearcher());
            SubSearchers.Add(new BOLSearcher(HintItemType.TextStyle, "TextStyle", Autodesk.AutoCAD.Ribbon.Util.CreateStringCollection("STYLE", "-STYLE"), "TEXTSTYLE"));
            SubSearchers.Add(new DimStyleSearcher());
            SubSearchers.Add(new VisualStyleSearcher());
            // Only NamedContentSearcher instances are registered; Dictionary.Add throws if two
            // share a HintItemType.
            foreach (var subSearcher in SubSearchers)
            {
                if (subSearcher is NamedContentSearcher namedContentSearcher)
                {
                    mSearcherTypeMap.Add(namedContentSearcher.HintItemType, namedContentSearcher);
                }
            }
        }

        protected override bool ContextCheck()
        {
            // Content search is skipped entirely when the setting is off or during a fast search.
            if (!CommandLineSettings.Instance.SearchContent)
            {
                return false;
            }
            if (Context.FastSearch)
            {
                return false;
            }

            // When an order list exists, SubSearchers is rebuilt on every check, in list order,
            // and disabled items are dropped. Types with no built-in searcher are resolved through
            // VerticalContentSearcherService, and a null answer is skipped. With no list, the
            // constructor's order is kept.
            var orderList = CommandLineSettings.Instance.ContentOrderList;
            if (orderList != null)
            {
                SubSearchers.Clear();
                HintSearcher hintSearcher;
                foreach (var item in orderList)
                {
                    if (item.Enabled)
                    {
                        if (mSearcherTypeMap.TryGetValue(item.Type, out hintSearcher))
                        {
                            SubSearchers.Add(hintSearcher);
                        }
                        else
                        {
                            hintSearcher = VerticalContentSearcherService.Instance.ContextCheck(item);
                            if (hintSearcher != null)
                            {
                                SubSearchers.Add(hintSearcher);
                            }
                        }
                    }
                }
            }

            return true;
        }

        public override HintSearchResult DoSearch()
        {
            // for every search, need to reset the RelativeCommandName
            // relative command name will be set there is a autocomplete hint 
            // and the underlying command has a exact match or start with match
            // relative command name will be reset even if there is no relative command found
            Context.RelativeCommandName = string.Empty;

            // Prefers the start-with item already chosen by AutoCompleteSearcher and falls back to
            // the first hint of the auto-complete result. The name is upper-cased for later
            // comparison against RelativeCommands.
            var autoCompleteSearchResult = Context.AutoCompleteSearchResult;
            if (autoCompleteSearchResult != null)
            {
                // has autocomplete content result
                var sysvarHint = Context.FirstStartWithItemInAutoComplete ?? CommandSysvarSearcher.GetFirstHintItem(autoCompleteSearchResult);
                if (sysvarHint != null && !String.IsNullOrEmpty(sysvarHint.UnderlyingCommand))
                {
                    Context.RelativeCommandName = sysvarHint.UnderlyingCommand.ToUpper();
                }
            }

            // The combined result is both returned and stored on the context.
            return Context.DwgContentSearchResult = base.DoSearch();
        }
    }

    /// <summary>
    /// Wraps every command-line item as a hint in list order, but tests only the first item for a
    /// full match.
    /// </summary>
    internal abstract class CommandLineItemSearcher : HintSearcher
    {
        public override HintSearchResult DoSearch()
        {
            HintItem mHundredPercentMatch = null;
            List<HintItem> contentHintItems = new List<HintItem>();
            int index = 0;
            foreach (CommandLineItem item in this.GetCommandLineItemCollection())
            {
                HintItem hintItem = new CommandSysvarHintItem(item);

                contentHintItems.Add(hintItem);
                // If input "_line" yields LINE first, it becomes the hundred percent match. If
                // LINE came second, no full match would be recorded.
                if (index == 0)
                {
                    if (HintNameComparer.Match(item.Value, Context.UserInput, true) == HintMatchType.HundredPercentMatch)
                    {
                        mHundredPercentMatch = hintItem;
                    }
                }
                index++;
            }
            return new HintSearchResult(this, contentHintItems, mHundredPercentMatch);
        }

        protected abstract IEnumerable<CommandLineItem> GetCommandLineItemCollection();
    }

    internal class AutoCompleteSearcher : CommandLineItemSearcher
    {
        public override HintSearchResult DoSearch()
        {
            // Stores the result on the context before computing the start-with item, which
            // DwgContentSearcher later reads.
            HintSearchResult result = Context.AutoCompleteSearchResult = base.DoSearch();
            Context.FirstStartWithItemInAutoComplete = FirstStartWithItem(result);
            return result;
        }

        protected override IEnumerable<CommandLineItem> GetCommandLineItemCollection()
        {
            // The using block inside the iterator disposes the list when enumeration ends or the
            // enumerator is disposed, which the base class's foreach guarantees.
            using (AutoCompleteList autoCompList = new AutoCompleteList(Context.UserInput, CommandCompletionType.Commands))
            {
                // Iterate through the list
                for (int i = 0; i < autoCompList.Length; i++)
                {
                    yield return autoCompList[i];
                }
            }
        }

        private CommandSysvarHintItem FirstStartWithItem(HintSearchResult result)
        {
            if (!result.HasResult)
                return null;
            CommandSysvarHintItem firstStartWithItem = null;
            // An exact match wins outright; the as-cast yields null for hints of another type.
            firstStartWithItem = result.HundredPercentMatch as CommandSysvarHintItem;
            if (firstStartWithItem != null)
                return firstStartWithItem;
            // Without SeparateSysvar, only an exact match can be returned.
            if (CommandLineSettings.Instance.SeparateSysvar)
            {
                foreach (var item in result.Hints)
                {
                    HintMatchType match = HintNameComparer.Match(item.Value, Context.UserInput, true);
                    if (match == HintMatchType.PrefixMatch)
                    {
                        // A system-variable prefix match is returned at once, even if an earlier
                        // command prefix match was already remembered.
                        if (item.Type == HintItemType.Sysvar)
                        {
                            // command like LI must be excluded, so stop here
                            return item as CommandSysvarHintItem;
                        }
                        // Otherwise the first prefix-matching hint is kept as the fallback.
                        if (firstStartWithItem == null)
                        {
                            firstStartWithItem = item as CommandSysvarHintItem;
                        }
                    }
                    else if (match == HintMatchType.MidStringMatch)
                    {
                        // not in order, break right now
                        break;
                    }
                }
            }
            return firstStartWithItem;
        }
    }

    /// <summary>
    /// Narrows the auto-complete result to the exact match only. The base class computes
    /// FirstStartWithItemInAutoComplete from the full list before the hints are cleared.
    /// </summary>
    internal class HundredPercentMatchAutoCompleteSearcher : AutoCompleteSearcher
    {
        public override HintSearchResult DoSearch()
        {
            HintSearchResult result = base.DoSearch();
            if (result.HasResult)
            {
                // When there is no exact match, the hint list ends up empty.
                result.Hints.Clear();
                if (result.HundredPercentMatch != null)
                {
                    result.Hints.Add(result.HundredPercentMatch);
                }
            }
            return result;
        }

        protected override IEnumerable<CommandLineItem> GetCommandLineItemCollection()
        {
            using (AutoCompleteList autoCompList = new AutoCompleteList(Context.UserInput, CommandCompletionType.Commands))
            {
                // Iterate through the list
                for (int i = 0; i < autoCompList.Length; i++)
                {
                    yield return autoCompList[i];
                }
            }
        }
    }

    internal class AutoCorrectSearcher : CommandLineItemSearcher
    {
        public override HintSearchResult DoSearch()
        {
            HintSearchResult result = base.DoSearch();
            // A fast search keeps only the top correction when it is a clear winner, and otherwise
            // returns nothing.
            if (Context.FastSearch)
            {
                // if not a clear winner, no need to continue
                if (!Context.AutoCorrectHasClearWinner)
                {
                    result = HintSearchResult.CreateEmptySearchResult(this);
                }
                else
                {
                    // Removes hints from the end down to index 1, so only index 0 survives; with 3
                    // hints, indices 2 and then 1 are removed.
                    for (var i = result.Hints.Count - 1; i > 0; i--)
                    {
                        result.Hints.RemoveAt(i);
                    }
                }
            }
            return Context.AutoCorrectSearchResult = result;
        }

        protected override IEnumerable<CommandLineItem> GetCommandLineItemCollection()
        {
            var command = AutoCorrectType.AllType;
            using (AutoCorrectList autoCompList = new AutoCorrectList(Context.UserInput, command))
            {
                // The iterator runs lazily, so this flag is set only once base.DoSearch begins
                // enumerating; it is therefore set before DoSearch reads it.
                Context.AutoCorrectHasClearWinner = autoCompList.HasClearWinner;
                // Iterate through the list
                for (int i = 0; i < autoCompList.Length; i++)
                {
                    yield return autoCompList[i];
                }
            }
        }
    }

    internal class InternalCommandSearcher : CommandLineItemSearcher
    {
        public override HintSearchResult DoSearch()
        {
            // Same as the auto-correct search but restricted to MacroType, with the result stored
            // separately on the context.
            return Context.InternalCommandSearchResult = base.DoSearch();
        }

        protected override IEnumerable<CommandLineItem> GetCommandLineItemCollection()
        {
            using (AutoCorrectList autoCompList = new AutoCorrectList(Context.UserInput, AutoCorrectType.MacroType))
            {
                // Iterate through the list
                for (int i = 0; i < autoCompList.Length; i++)
                {
                    yield return autoCompList[i];
                }
            }
        }
    }

    internal abstract class NamedContentSearcher : HintSearcher
    {
        public HintItemType HintItemType { get; set; }
        /// <summary>
        /// Typing this keyword, in any case, makes every content name of this type match as
        /// CommonMatch.
        /// </summary>
        private string CommonMatchString { get; set; }
        /// <summary>
        /// Compared with StringCollection.Contains, which is case-sensitive, against the
        /// upper-cased RelativeCommandName.
        /// </summary>
        protected StringCollection RelativeCommands { get; set; }

        public NamedContentSearcher(HintItemType hintItemType, string commonMatchString, StringCollection relativeCmds)
        {
            HintItemType = hintItemType;
            CommonMatchString = commonMatchString;
            RelativeCommands = relativeCmds;
        }

        public override HintSearchResult DoSearch()
        {
            // The SortedList orders the hints by name with the default string comparer. A later
            // item with the same name overwrites the earlier entry.
            var orderedHints = new SortedList<string, HintItem>();
            HintItem hundredPercentMatch = null;
            var dItems = GetNameValueCollection();
            foreach (var item in dItems)
            {
                HintMatchType matchResult = this.Match(item.Name, Context.UserInput);
                if (matchResult != HintMatchType.NoMatch)
                {
                    var hintItem = CreateHintItem(item);
                    if (hintItem != null)
                    {
                        // no duplicate name
                        orderedHints[item.Name] = hintItem;
                    }
                    // Only the first full match is kept; if CreateHintItem returned null for it, a
                    // later full match can still fill the slot.
                    if (matchResult == HintMatchType.HundredPercentMatch && hundredPercentMatch == null)
                        hundredPercentMatch = hintItem;
                }
            }
            return new HintSearchResult(this, orderedHints.Values, hundredPercentMatch);
        }

        protected abstract IEnumerable<NameValuePair> GetNameValueCollection();

        /// <summary>
        /// Matches by name ignoring case but without stripping prefixes. If that fails, it falls
        /// back to the keyword, or to the relative command: when auto-complete's underlying command
        /// is STYLE, every text style matches.
        /// </summary>
        private HintMatchType Match(string contentName, string sUserInput)
        {
            var matchResult = HintNameComparer.Match(contentName, sUserInput, false);
            if (matchResult == HintMatchType.NoMatch)
            {
                // use command name for fuzzy match
                if (String.Compare(sUserInput, CommonMatchString, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    matchResult = HintMatchType.CommonMatch;
                }
                else if (RelativeCommands != null && !String.IsNullOrEmpty(Context.RelativeCommandName))
                {
                    if (RelativeCommands.Contains(Context.RelativeCommandName))
                    {
                        matchResult = HintMatchType.CommonMatch;
                    }
                }
            }
            return matchResult;
        }

        /// <summary>
        /// The factory builds the hint from the item's Value. A null result leaves the name out of
        /// the hint list.
        /// </summary>
        protected virtual HintItem CreateHintItem(NameValuePair item)
        {
            return HintItemFactory.CreateHintItem(HintItemType, item.Value);
        }
    }
}

/*
 * Searches the quick access toolbar, the application menu, the visible ribbon tabs and the system
 * macros for the keywords in a search string. Search parses and filters the keywords, then runs
 * the scanning and the result post-processing on the dispatcher captured at construction. Hits are
 * collected into best, normal and relative lists, and feedback receives them in that order. A
 * source is skipped when its field is null. The ribbon scan depends on LoadTabContentsForSearch
 * refilling mVisibleTabs first, and macros only ever add relative matches.
 */
using Autodesk.Internal.Windows;
using Autodesk.Windows;
using Autodesk.Windows.ToolBars;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using x = Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.Internal.Windows
{
    internal class SearchContent : ISearchable
    {
        private QuickAccessToolBarSource mQatSource;
        private MenuContent mMenuContent;
        private RibbonTabCollection mTabs;
        /// <summary>
        /// Each dictionary is one macro category; only its values are searched, and the string keys
        /// are ignored.
        /// </summary>
        private List<Dictionary<string, RibbonMenuMacro>> mMacros; // This is essentially SystemMacros
        /// <summary>
        /// Keyed by tab Id and rebuilt on every search, so it only reflects the ribbon state at the
        /// moment of the last search.
        /// </summary>
        private Dictionary<string, RibbonTab> mVisibleTabs;
        /// <summary>
        /// All ribbon and menu access is marshalled onto this dispatcher through Invoke, so callers
        /// of Search may be on another thread.
        /// </summary>
        private Dispatcher mMainDispatcher;
        /// <summary>
        /// The delegates below give Dispatcher.Invoke a typed target; ProcessSearch takes a single
        /// SearchParameters object so that one argument can carry all its inputs.
        /// </summary>
        private delegate void ProcessSearchDelegate(SearchParameters searchParams);
        private delegate void loadTabContentsDelegate();
        private delegate void postProcessResultsDelegate(List<SearchResult> results);

        public SearchContent(QuickAccessToolBarSource qatSource,
                             MenuContent menuContent,
                             RibbonTabCollection tabs,
                             List<Dictionary<string, RibbonMenuMacro>> macros)
        {
            mQatSource = qatSource;
            mMenuContent = menuContent;
            mTabs = tabs;
            mMacros = macros;
            // Dispatcher.CurrentDispatcher belongs to the constructing thread, so the object must
            // be created on the thread that owns the ribbon and menu objects.
            mMainDispatcher = Dispatcher.CurrentDispatcher;
            mVisibleTabs = new Dictionary<string, RibbonTab>();
        }

        public void Search(string searchText, ISearchResults feedback)
        {
            // A null or empty string returns without touching feedback.
            if (string.IsNullOrEmpty(searchText))
                return;

            // Convert search string to useable arrays
            SearchRecords searchRecords = SearchUtil.ConvertSearchStringToRecords(searchText);

            // Remove invalid search keywords
            SearchUtil.RemoveAllInvalidSearchKeys(searchRecords.Keys);
            // If every keyword was removed as invalid, nothing is searched and feedback gets no
            // results.
            if (searchRecords.Keys.Count == 0)
                return;

            // The three buckets set the ranking: everything in bestMatches is reported before any
            // normal match, and relative matches come last.
            List<SearchResult> bestMatches = new List<SearchResult>();
            List<SearchResult> normalMatches = new List<SearchResult>();
            List<SearchResult> relativeMatches = new List<SearchResult>();

            // Invoke blocks until the delegate finishes, so the lists are fully filled before the
            // post-processing calls read them. Each bucket is then post-processed separately.
            mMainDispatcher.Invoke(DispatcherPriority.Normal, new ProcessSearchDelegate(ProcessSearch), new SearchParameters(searchRecords, feedback, bestMatches, normalMatches, relativeMatches));
            mMainDispatcher.Invoke(DispatcherPriority.Normal, new postProcessResultsDelegate(PostProcessSearchResults), bestMatches);
            mMainDispatcher.Invoke(DispatcherPriority.Normal, new postProcessResultsDelegate(PostProcessSearchResults), normalMatches);
            mMainDispatcher.Invoke(DispatcherPriority.Normal, new postProcessResultsDelegate(PostProcessSearchResults), relativeMatches);

            // Results reach feedback only after all sources have been scanned and post-processed,
            // and this happens on the thread that called Search.
            foreach (SearchResult result in bestMatches)
            {
                feedback.Add(result);
            }

            foreach (SearchResult result in normalMatches)
            {
                feedback.Add(result);
            }

            foreach (SearchResult result in relativeMatches)
            {
                feedback.Add(result);
            }
        }

        /// <summary>
        /// Runs on the dispatcher thread and scans in a fixed order: QAT, application menu, ribbon,
        /// then macros.
        /// </summary>
        private void ProcessSearch(SearchParameters searchParams)
        {
            if (mQatSource != null)
            {
                SearchInQAT(searchParams.SearchRecords, searchParams.Feedback, searchParams.BestMatches, searchParams.NormalMatches, searchParams.RelativeMatches);
            }

            if (mMenuContent != null)
            {
                SearchInAppMenu(searchParams.SearchRecords, searchParams.Feedback, searchParams.BestMatches, searchParams.NormalMatches, searchParams.RelativeMatches);
            }

            if (mTabs != null)
            {
                // Must run before SearchInRibbon, because SearchInRibbon only walks mVisibleTabs,
                // which this call clears and refills.
                mMainDispatcher.Invoke(DispatcherPriority.Normal, new loadTabContentsDelegate(LoadTabContentsForSearch));
                SearchInRibbon(searchParams.SearchRecords, searchParams.Feedback, searchParams.BestMatches, searchParams.NormalMatches, searchParams.RelativeMatches);
            }

            if (mMacros != null)
            {
                // Macros can only produce relative matches, and unlike the other scans this loop
                // does not check for cancellation.
                SearchInMacros(searchParams.SearchRecords, searchParams.Feedback, searchParams.RelativeMatches);
            }
        }

        private void SearchInQAT(SearchRecords searchRecords, ISearchResults feedback, List<SearchResult> bestMatches, List<SearchResult> normalMatches, List<SearchResult> relativeMatches)
        {
            string searchResultCategory = x.ResxResource.GetString("SearchGroupQAT");
            // Because the relative category is empty, relative matches from the QAT carry no
            // source label, while the main category still names the QAT.
            string relativeCategory = ""; // leave blank since there isn't a clear category this comes from. Should leave the module tag in the end, but also doesn't exist.
            foreach (RibbonItem item in mQatSource.Items)
            {
                if (feedback.IsSearchCanceled)
                    break;
                SearchUtil.SearchRibbonItem(item, searchRecords, feedback, bestMatches, normalMatches, relativeMatches, relativeCategory, searchResultCategory);
            }
        }

        private void SearchInAppMenu(SearchRecords searchRecords, ISearchResults feedback, List<SearchResult> bestMatches, List<SearchResult> normalMatches, List<SearchResult> relativeMatches)
        {
            string searchResultCategory = x.ResxResource.GetString("SearchGroupAppMenu");
            string relativeCategory = ""; // leave blank since there isn't a clear category this comes from. Should leave the module tag in the end, but also doesn't exist.

            foreach (RibbonItem item in mMenuContent.Items)
            {
                if (feedback.IsSearchCanceled)
                    break;
                SearchUtil.SearchRibbonItem(item, searchRecords, feedback, bestMatches, normalMatches, relativeMatches, relativeCategory, searchResultCategory);
            }
        }

        /// <summary>
        /// Cancellation is checked at the tab, panel and item levels, so a cancel stops the scan
        /// within the current item.
        /// </summary>
        private void SearchInRibbon(SearchRecords searchRecords, ISearchResults feedback, List<SearchResult> bestMatches, List<SearchResult> normalMatches, List<SearchResult> relativeMatches)
        {
            foreach (RibbonTab tab in mVisibleTabs.Values)
            {
                if (feedback.IsSearchCanceled)
                    break;
                // Replace parameter with ribbon.
                string searchResultCategory = String.Format(x.ResxResource.GetString("SearchGroupRibbon"), tab.Title);
                foreach (RibbonPanel panel in tab.Panels)
                {
                    if (feedback.IsSearchCanceled)
                        break;
                    // The panel title is matched as a result in its own right, with the panel as
                    // the tag; PostProcessSearchResults gives such results the panel icon.
                    SearchUtil.SearchNamedItem(panel.Source.Title, searchRecords, bestMatches, normalMatches, "", searchResultCategory, null, panel);
                    // Items inside the panel use the panel title as their relative category.
                    string relativeCategory = panel.Source.Title;
                    foreach (RibbonItem panelItem in panel.Source.Items)
                    {
                        if (feedback.IsSearchCanceled)
                            break;
                        SearchUtil.SearchRibbonItem(panelItem, searchRecords, feedback, bestMatches, normalMatches, relativeMatches, relativeCategory, searchResultCategory);
                    }
                }
            }
        }

        private void SearchInMacros(SearchRecords searchRecords, ISearchResults feedback, List<SearchResult> relativeMatches)
        {
            foreach (Dictionary<string, RibbonMenuMacro> systemMacroCategory in mMacros)
            {
                foreach (RibbonMenuMacro macro in systemMacroCategory.Values)
                {
                    SearchUtil.SearchMacro(macro, searchRecords, feedback, relativeMatches);
                }
            }
        }

        /// <summary>
        /// Rebuilds mVisibleTabs from mTabs and keeps only the tabs that should be searched right
        /// now.
        /// </summary>
        private void LoadTabContentsForSearch()
        {
            // Don't bother searching but reset if not visible
            mVisibleTabs.Clear();
            // A hidden or disabled ribbon leaves mVisibleTabs empty, so the ribbon scan finds
            // nothing. If ComponentManager.Ribbon is null the method continues, the snapshot stays
            // empty, and every contextual tab is skipped.
            if (ComponentManager.Ribbon != null && (!ComponentManager.Ribbon.IsVisible || !ComponentManager.Ribbon.IsEnabled))
                return;

            // Remember old visibility state of contextual tabs
            StringCollection contextualTabsToShow = new StringCollection();
            if (ComponentManager.Ribbon != null)
            {
                foreach (RibbonTab minitab in ComponentManager.Ribbon.Tabs)
                {
                    if (minitab.IsContextualTab && minitab.IsVisible)
                    {
                        contextualTabsToShow.Add(minitab.Id);
                    }
                }
            }

            Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.LoadTabContents(false);

            foreach (RibbonTab tab in mTabs)
            {
                // Ensure we want to check this tab
                if ((tab.IsContextualTab && !contextualTabsToShow.Contains(tab.Id)))
                    continue;
                // Dictionary.Add throws on a duplicate key, so two tabs in mTabs with the same Id
                // would abort the load.
                mVisibleTabs.Add(tab.Id, tab);
            }
        }

        /// <summary>
        /// Runs once per bucket and changes results in place: it fills missing images, turns
        /// split-button hits into their current item, and attaches a checked-state binding for
        /// toggle buttons.
        /// </summary>
        private void PostProcessSearchResults(List<SearchResult> results)
        {
            foreach (SearchResult result in results)
            {
                // Need to set image if none on item (qat and menu item being used for pass through
                // and for command buttons)
                if (result.Image == null)
                {
                    RibbonCommandItem tagItem = result.Tag as RibbonCommandItem;
                    if (tagItem != null)
                    {
                        // The first choice for a missing image is a RibbonMenuMacro stored in the
                        // tag of the command item.
                        RibbonMenuMacro macroTag = tagItem.Tag as RibbonMenuMacro;
                        if (macroTag != null)
                        {
                            result.Image = macroTag.SmallImage;
                            result.LargeImage = macroTag.LargeImage;
                        }
                    }

                    if (result.Image == null)
                    {
                        // Fallback icons are used when no macro image exists: panel-title hits get
                        // the panel icon, and other items get the panel-item icon. Macro results
                        // are left alone because they are handled just below.
                        if (result.Tag is RibbonPanel)
                        {
                            result.Image = Autodesk.AutoCAD.Windows.Module.Resources["SearchResultPanel"] as ImageSource;
                        }
                        else if (!(result.Tag is MacroResultItem))
                        {
                            result.Image = Autodesk.AutoCAD.Windows.Module.Resources["SearchResultPanelItem"] as ImageSource;
                        }
                    }
                }

                // Need to set image if macro. For buttons without macro results, use the currently
                // set image on the control.
                if (result.Tag is MacroResultItem)
                {
                    MacroResultItem mritem = result.Tag as MacroResultItem;
                    result.Image = mritem.Macro.SmallImage;
                    result.LargeImage = mritem.Macro.LargeImage;
                }

                // Need to handle the actual launching correctly
                RibbonSplitButton splitButton = result.Tag as RibbonSplitButton;
                // A split button is replaced in the result by its current item. If no item is
                // current, the first visible, enabled item that is not a separator is made current
                // on the button itself. If no item qualifies, the tag becomes null.
                if ((splitButton != null))
                {
                    if (splitButton.Current == null)
                    {
                        foreach (RibbonItem item in splitButton.Items)
                        {
                            if (item.IsVisible && item.IsEnabled && !(item is RibbonSeparator))
                            {
                                splitButton.Current = item;
                                break;
                            }
                        }
                    }

                    result.Tag = splitButton.Current;
                }

                // This check runs after the split-button replacement, so a split button whose
                // current item is a toggle button also gets a binding. The separate target mirrors
                // the button's IsChecked binding, which lets the result show the live toggle
                // state.
                RibbonToggleButton ribbonToggleButton = result.Tag as RibbonToggleButton;
                if ((ribbonToggleButton != null))
                {
                    BindingTargetForToggleButton isCheckedTarget = new BindingTargetForToggleButton();
                    BindingOperations.SetBinding(isCheckedTarget, BindingTargetForToggleButton.IsCheckedProperty, ribbonToggleButton.IsCheckedBinding);
                    result.IsCheckedBindingTarget = isCheckedTarget;
                }
            }
        }

        private class SearchParameters
        {
            private SearchRecords mSearchRecords;
            private ISearchResults mFeedback;
            private List<SearchResult> mBestMatches;
            private List<SearchResult> mNormalMatches;
            private List<SearchResult> mRelativeMatches;

            public SearchParameters(SearchRecords searchRecords, ISearchResults feedback, List<SearchResult> bestMatches, List<SearchResult> normalMatches, List<SearchResult> relativeMatches)
            {
                mSearchRecords = searchRecords;
                mFeedback = feedback;
                mBestMatches = bestMatches;
                mNormalMatches = normalMatches;
                mRelativeMatches = relativeMatches;
            }

            public SearchRecords SearchRecords { get { return mSearchRecords; } }
            public ISearchResults Feedback { get { return mFeedback; } }
            public List<SearchResult> BestMatches { get { return mBestMatches; } }
            public List<SearchResult> NormalMatches { get { return mNormalMatches; } }
            public List<SearchResult> RelativeMatches { get { return mRelativeMatches; } }
        }
    }
}

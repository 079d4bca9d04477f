/*
 * Checks two library results: a cloned search record keeps its text and keyword words in new
 * keyword objects but clears the found flags and both match kinds, and a merged toolbar dictionary
 * takes the incoming entry under a shared key, after which CleanUp removes the null entry.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.Internal.Windows;
using Xunit;

namespace AcWindows.Tests
{
    public class SearchAndWorkspaceTests
    {
        [Fact]
        public void SearchRecordsCloneStartsWithNoKeywordFound()
        {
            var keys = new List<KeywordRecord> { new KeywordRecord("line"), new KeywordRecord("type") };
            var records = new SearchRecords("line type", keys);
            // The found flag and both match kinds are first moved off their defaults, so false and
            // None on the clone can only come from Clone resetting them.
            records.Keys[0].IsFound = true;
            records.MatchType = MatchType.Best;
            records.RelativeMatchType = RelativeMatchType.InTag;

            SearchRecords clone = records.Clone();

            Assert.Equal("line type", clone.SearchText);
            Assert.Equal(new[] { "line", "type" }, clone.Keys.ConvertAll(k => k.Keyword));
            Assert.All(clone.Keys, k => Assert.False(k.IsFound));
            Assert.NotSame(records.Keys[0], clone.Keys[0]);
            Assert.Equal(MatchType.None, clone.MatchType);
            Assert.Equal(RelativeMatchType.None, clone.RelativeMatchType);
        }

        [Fact]
        public void QuickAccessToolbarsMergeOverwritesAndCleanUpDropsEmptyEntries()
        {
            var mine = new WorkspaceQuickAccessToolbarDictionary();
            var kept = new WorkspaceQuickAccessToolbar();
            mine["Drafting"] = kept;
            mine["3D"] = new WorkspaceQuickAccessToolbar();
            var other = new WorkspaceQuickAccessToolbarDictionary();
            var replacement = new WorkspaceQuickAccessToolbar();
            other["3D"] = replacement;
            // A null value under a key that mine lacks; once MergeAndOverwrite and CleanUp have
            // both run, that key must be gone.
            other["Annotation"] = null;

            mine.MergeAndOverwrite(other);
            mine.CleanUp();

            Assert.Equal(2, mine.Count);
            // kept is a freshly made toolbar with nothing added, so CleanUp spares it, and the
            // count of 2 is Drafting plus the replaced 3D.
            Assert.Same(kept, mine["Drafting"]);
            Assert.Same(replacement, mine["3D"]);
            Assert.False(mine.ContainsKey("Annotation"));
        }
    }
}

/*
 * Checks the command-line hint search. A search of drawing content returns the layer names that
 * contain the typed text. The name comparer ranks exact, prefix and mid-string matches. A leading
 * quote or underscore is dropped only when the comparer's flag asks for it.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ViewModel.CommandLine;
using CadHost;
using Xunit;

namespace AcWindows.Tests
{
    public class CommandLineSearchTests
    {
        [Fact]
        public void DrawingContentSearchListsNamesThatMatchTheInput()
        {
            Document doc = Host.Open(null);
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                LayerTable layers = (LayerTable)tr.GetObject(doc.Database.LayerTableId, OpenMode.ForWrite);
                layers.Add(new LayerTableRecord { Name = "Walls" });
                layers.Add(new LayerTableRecord { Name = "Doors" });
                tr.Commit();
            }

            // "wal" matches "Walls" only as a case-insensitive prefix, and "Doors" not at all. So
            // the search gives one layer hint and no hundred-percent match.
            HintSearchResult result = new DwgContentSearcher().Search(new HintSearchContext("wal", true, false));

            HintItem hint = Assert.Single(result.Hints);
            Assert.Equal("Walls", hint.Value);
            Assert.Equal(HintItemType.Layer, hint.Type);
            Assert.Null(result.HundredPercentMatch);
        }

        [Fact]
        public void MatchRanksExactThenPrefixThenMidString()
        {
            // Case is ignored in every check: "line" is an exact match for "LINE", "LI" is a
            // prefix, "IN" is found inside the name, and "ARC" does not match.
            Assert.Equal(HintMatchType.HundredPercentMatch, HintNameComparer.Match("LINE", "line", false));
            Assert.Equal(HintMatchType.PrefixMatch, HintNameComparer.Match("LINE", "LI", false));
            Assert.Equal(HintMatchType.MidStringMatch, HintNameComparer.Match("LINE", "IN", false));
            Assert.Equal(HintMatchType.NoMatch, HintNameComparer.Match("LINE", "ARC", false));
        }

        [Fact]
        public void LeadingQuoteAndUnderscoreAreIgnoredOnlyWhenAsked()
        {
            // With the flag set, "_LINE" and "'line" both reduce to LINE and match exactly.
            // Without it, the quote in the input is not in the name, so nothing matches.
            Assert.Equal(HintMatchType.HundredPercentMatch, HintNameComparer.Match("_LINE", "'line", true));
            Assert.Equal(HintMatchType.NoMatch, HintNameComparer.Match("_LINE", "'line", false));
        }
    }
}

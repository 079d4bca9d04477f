using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows.Data;

namespace Autodesk.AutoCAD.ViewModel.CommandLine
{
    /// <summary>
    /// How well a name matches what was typed, from the strongest to the weakest; CommonMatch
    /// lists a whole kind of content because its command name was typed.
    /// </summary>
    internal enum HintMatchType
    {
        HundredPercentMatch,
        PrefixMatch,
        MidStringMatch,
        CommonMatch,
        NoMatch
    }

    /// <summary>
    /// The kinds of hints the command line offers: commands, system variables and the named
    /// contents of the drawing.
    /// </summary>
    internal enum HintItemType
    {
        Command,
        Sysvar,
        Block,
        Layer,
        HatchPattern,
        TextStyle,
        DimStyle,
        VisualStyle
    }

    internal interface IHintSearcher
    {
        HintSearchResult Search(HintSearchContext context);
    }

    /// <summary>
    /// One search of the command line input: what was typed, how to search, and what each
    /// searcher found, which later searchers read.
    /// </summary>
    internal class HintSearchContext
    {
        public HintSearchContext(string userInput, bool contextualSearch, bool fastSearch)
        {
            UserInput = userInput;
            ContextualSearch = contextualSearch;
            FastSearch = fastSearch;
        }

        public string UserInput { get; private set; }
        public bool ContextualSearch { get; private set; }
        public bool FastSearch { get; private set; }
        public string RelativeCommandName { get; set; }
        public bool AutoCorrectHasClearWinner { get; set; }
        public CommandSysvarHintItem FirstStartWithItemInAutoComplete { get; set; }
        public HintSearchResult AutoCompleteSearchResult { get; set; }
        public HintSearchResult AutoCorrectSearchResult { get; set; }
        public HintSearchResult InternalCommandSearchResult { get; set; }
        public HintSearchResult DwgContentSearchResult { get; set; }
    }

    internal class HintSearchResult
    {
        public HintSearchResult(IHintSearcher searcher, IEnumerable<HintItem> hints, HintItem hundredPercentMatch)
        {
            Searcher = searcher;
            Hints = new List<HintItem>(hints);
            HundredPercentMatch = hundredPercentMatch;
        }

        public static HintSearchResult CreateEmptySearchResult(IHintSearcher searcher)
        {
            return new HintSearchResult(searcher, new HintItem[0], null);
        }

        public IHintSearcher Searcher { get; private set; }
        public List<HintItem> Hints { get; private set; }
        public HintItem HundredPercentMatch { get; private set; }

        public bool HasResult
        {
            get { return Hints.Count > 0; }
        }
    }

    internal class HintItem
    {
        public HintItem(HintItemType type, string value)
        {
            Type = type;
            Value = value;
        }

        public HintItemType Type { get; private set; }
        public string Value { get; private set; }
    }

    /// <summary>
    /// A command or system variable hint; UnderlyingCommand is the command a name stands for (the
    /// command itself, or the command of an alias).
    /// </summary>
    internal class CommandSysvarHintItem : HintItem
    {
        public CommandSysvarHintItem(CommandLineItem item)
            : base(item.IsSysvar ? HintItemType.Sysvar : HintItemType.Command, item.Value)
        {
            UnderlyingCommand = item.UnderlyingCommand;
        }

        public string UnderlyingCommand { get; private set; }
    }

    internal static class HintItemFactory
    {
        public static HintItem CreateHintItem(HintItemType type, object value)
        {
            return value == null ? null : new HintItem(type, value.ToString());
        }
    }

    internal class NameValuePair
    {
        public NameValuePair(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    /// <summary>
    /// Runs its searchers in order on the same context and joins their hints; the first exact
    /// match found is the exact match of the whole.
    /// </summary>
    internal class CompositeHintSearcher : HintSearcher
    {
        public List<HintSearcher> SubSearchers { get; private set; } = new List<HintSearcher>();

        public override HintSearchResult DoSearch()
        {
            List<HintItem> hints = new List<HintItem>();
            HintItem hundredPercentMatch = null;
            foreach (HintSearcher searcher in SubSearchers)
            {
                HintSearchResult result = searcher.Search(Context);
                hints.AddRange(result.Hints);
                if (hundredPercentMatch == null)
                {
                    hundredPercentMatch = result.HundredPercentMatch;
                }
            }
            return new HintSearchResult(this, hints, hundredPercentMatch);
        }
    }

    internal static class CommandSysvarSearcher
    {
        /// <summary>
        /// The exact match of a command or system variable search, else its first hint.
        /// </summary>
        public static CommandSysvarHintItem GetFirstHintItem(HintSearchResult result)
        {
            if (result == null || !result.HasResult)
            {
                return null;
            }
            return (result.HundredPercentMatch ?? result.Hints[0]) as CommandSysvarHintItem;
        }
    }

    /// <summary>
    /// Named content of a symbol table of the drawing; names that start with '*' (model and
    /// paper space, anonymous blocks) are not offered.
    /// </summary>
    internal abstract class SymbolTableContentSearcher : NamedContentSearcher
    {
        protected SymbolTableContentSearcher(HintItemType hintItemType, string commonMatchString, StringCollection relativeCmds)
            : base(hintItemType, commonMatchString, relativeCmds)
        {
        }

        protected abstract ObjectId GetTableId(Database db);

        protected override IEnumerable<NameValuePair> GetNameValueCollection()
        {
            List<NameValuePair> names = new List<NameValuePair>();
            Database db = HostApplicationServices.WorkingDatabase;
            if (db == null)
            {
                return names;
            }
            using (Transaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                SymbolTable table = (SymbolTable)tr.GetObject(GetTableId(db), OpenMode.ForRead);
                foreach (ObjectId id in table)
                {
                    SymbolTableRecord record = (SymbolTableRecord)tr.GetObject(id, OpenMode.ForRead);
                    if (!record.Name.StartsWith("*"))
                    {
                        names.Add(new NameValuePair(record.Name, record.Name));
                    }
                }
            }
            return names;
        }
    }

    internal class BlockSearcher : SymbolTableContentSearcher
    {
        public BlockSearcher()
            : base(HintItemType.Block, "Block", Autodesk.AutoCAD.Ribbon.Util.CreateStringCollection("INSERT", "-INSERT", "BLOCK", "-BLOCK"))
        {
        }

        protected override ObjectId GetTableId(Database db)
        {
            return db.BlockTableId;
        }
    }

    internal class LayerSearcher : SymbolTableContentSearcher
    {
        public LayerSearcher()
            : base(HintItemType.Layer, "Layer", Autodesk.AutoCAD.Ribbon.Util.CreateStringCollection("LAYER", "-LAYER"))
        {
        }

        protected override ObjectId GetTableId(Database db)
        {
            return db.LayerTableId;
        }
    }

    internal class DimStyleSearcher : SymbolTableContentSearcher
    {
        public DimStyleSearcher()
            : base(HintItemType.DimStyle, "DimStyle", Autodesk.AutoCAD.Ribbon.Util.CreateStringCollection("DIMSTYLE", "-DIMSTYLE"))
        {
        }

        protected override ObjectId GetTableId(Database db)
        {
            return db.DimStyleTableId;
        }
    }

    /// <summary>
    /// Named content of a kind given by its symbol table name (TEXTSTYLE, LAYER, BLOCK, DIMSTYLE).
    /// </summary>
    internal class BOLSearcher : SymbolTableContentSearcher
    {
        readonly string mTableName;

        public BOLSearcher(HintItemType hintItemType, string commonMatchString, StringCollection relativeCmds, string tableName)
            : base(hintItemType, commonMatchString, relativeCmds)
        {
            mTableName = tableName;
        }

        protected override ObjectId GetTableId(Database db)
        {
            switch (mTableName.ToUpperInvariant())
            {
                case "LAYER":
                    return db.LayerTableId;
                case "BLOCK":
                    return db.BlockTableId;
                case "DIMSTYLE":
                    return db.DimStyleTableId;
                default:
                    return db.TextStyleTableId;
            }
        }
    }

    internal class HatchPatternSearcher : NamedContentSearcher
    {
        public HatchPatternSearcher()
            : base(HintItemType.HatchPattern, "Hatch", Autodesk.AutoCAD.Ribbon.Util.CreateStringCollection("HATCH", "-HATCH", "BHATCH"))
        {
        }

        protected override IEnumerable<NameValuePair> GetNameValueCollection()
        {
            return HatchPatterns.PatternNames.Select(name => new NameValuePair(name, name));
        }
    }

    internal class VisualStyleSearcher : NamedContentSearcher
    {
        public VisualStyleSearcher()
            : base(HintItemType.VisualStyle, "VisualStyles", Autodesk.AutoCAD.Ribbon.Util.CreateStringCollection("VSCURRENT", "-VISUALSTYLES"))
        {
        }

        protected override IEnumerable<NameValuePair> GetNameValueCollection()
        {
            List<NameValuePair> names = new List<NameValuePair>();
            Database db = HostApplicationServices.WorkingDatabase;
            if (db == null)
            {
                return names;
            }
            using (Transaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                DBDictionary styles = (DBDictionary)tr.GetObject(db.VisualStyleDictionaryId, OpenMode.ForRead);
                foreach (DBDictionaryEntry entry in styles)
                {
                    names.Add(new NameValuePair(entry.Key, entry.Key));
                }
            }
            return names;
        }
    }

    /// <summary>
    /// Searchers of the content kinds that add-on products bring; none is installed here, so no
    /// other kind has a searcher.
    /// </summary>
    internal class VerticalContentSearcherService
    {
        public static VerticalContentSearcherService Instance { get; } = new VerticalContentSearcherService();

        public HintSearcher ContextCheck(CommandLineSettings.ContentItem item)
        {
            return null;
        }
    }
}

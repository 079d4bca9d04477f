using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.ViewModel.CommandLine
{
    /// <summary>
    /// The input search options of the command line (set with INPUTSEARCHOPTIONS): what the
    /// command line suggests while typing, after how long, and in which order the kinds of
    /// drawing content are searched.
    /// </summary>
    internal class CommandLineSettings
    {
        /// <summary>
        /// A kind of drawing content in the search order, by the name of its hint kind.
        /// </summary>
        public class ContentItem
        {
            public string Name { get; private set; }
            public bool Enabled { get; private set; }
            public HintItemType Type { get; private set; }

            public static ContentItem CreateWithName(string name, bool enabled)
            {
                return new ContentItem { Name = name, Enabled = enabled, Type = (HintItemType)Enum.Parse(typeof(HintItemType), name, true) };
            }
        }

        public static CommandLineSettings Instance { get; } = new CommandLineSettings();

        CommandLineSettings()
        {
            AutoComplete = true;
            AutoCorrect = true;
            SupportAutoCorrect = true;
            DelayTime = 300;
            MisTypeTimes = 3;
            RememberMisType = true;
            SearchContent = true;
            MidString = true;
            DisplaySysvar = true;
            SeparateSysvar = true;
            SortByUsage = true;
            ContentOrderList = new List<ContentItem>();
            foreach (HintItemType type in new[] { HintItemType.Block, HintItemType.Layer, HintItemType.HatchPattern, HintItemType.TextStyle, HintItemType.DimStyle, HintItemType.VisualStyle })
            {
                ContentOrderList.Add(ContentItem.CreateWithName(type.ToString(), true));
            }
        }

        public bool AutoComplete { get; set; }
        public bool AutoCorrect { get; set; }
        public bool SupportAutoCorrect { get; set; }
        public int DelayTime { get; set; }
        public int MisTypeTimes { get; set; }
        public bool RememberMisType { get; set; }
        public bool SearchContent { get; set; }
        public bool MidString { get; set; }
        public bool DisplaySysvar { get; set; }
        public bool SeparateSysvar { get; set; }
        public bool SortByUsage { get; set; }
        public List<ContentItem> ContentOrderList { get; set; }

        /// <summary>
        /// The host is the full product, not the 2D-only one, so 3D effects are offered.
        /// </summary>
        public bool IsAcadLT
        {
            get { return false; }
        }
    }
}

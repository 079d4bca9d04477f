/*
 * Holds the raw search text and its keyword records, along with match-type values that other code
 * sets. The constructor copies each keyword into a new KeywordRecord, so the IsFound flags start
 * false and are never shared with the input list. Clone relies on this to produce a copy with its
 * flags reset. RelativeMatchType and MatchType are not carried over by Clone; the copy starts with
 * the default and MatchType.None.
 */
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Internal.Windows
{
    internal class SearchRecords
    {
        private string mSearchText;
        private List<KeywordRecord> mKeys;
        private RelativeMatchType mRelativeMatchType;
        private MatchType mMatchType = MatchType.None;

        public SearchRecords(string sSearchText, List<KeywordRecord> searchRecords)
        {
            mSearchText = sSearchText;
            mKeys = new List<KeywordRecord>();
            foreach (KeywordRecord keyRec in searchRecords)
            {
                mKeys.Add(new KeywordRecord(keyRec.Keyword));
            }
        }

        public SearchRecords Clone()
        {
            return new SearchRecords(SearchText, Keys);
        }

        public string SearchText { get { return mSearchText; } }
        public List<KeywordRecord> Keys
        {
            get
            {
                if (mKeys == null)
                {
                    mKeys = new List<KeywordRecord>();
                }
                return mKeys;
            }
        }

        public RelativeMatchType RelativeMatchType { get { return mRelativeMatchType; } set { mRelativeMatchType = value; } }
        public MatchType MatchType { get { return mMatchType; } set { mMatchType = value; } }
    }
}

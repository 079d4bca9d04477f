namespace Autodesk.AutoCAD.Internal.Windows
{
    /// <summary>
    /// An internal class that represents a keyword/'found' flag set.
    /// </summary>
    internal class KeywordRecord
    {
        /// <summary>
        /// The found flag starts false and is set during matching.
        /// </summary>
        private string mKeyword;
        private bool mbFound;

        public string Keyword { get { return mKeyword; } }

        public bool IsFound { get { return mbFound; } set { mbFound = value; } }

        public KeywordRecord(string keyword)
        {
            mKeyword = keyword;
        }
    }
}

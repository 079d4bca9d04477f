/*
 * Extends the shared search result with relative-match flags and a binding target for toggle
 * buttons. Each FoundIn property tests a single bit of the stored flags, so a result matched in
 * both the command and the tooltip reports true for both. IsCheckedBindingTarget is set by
 * SearchContent post-processing for toggle-button results.
 */
using Autodesk.Internal.Windows;

namespace Autodesk.AutoCAD.Internal.Windows
{
    internal class SearchResult : Autodesk.Internal.Windows.SearchResult
    {
        RelativeMatchType mRelativeMatchType;
        private BindingTargetForToggleButton mIsCheckedBindingTarget;

        /// <summary>
        /// The flags are write-only here; they are read only through the FoundIn properties.
        /// </summary>
        internal RelativeMatchType RelativeMatchType { set { mRelativeMatchType = value; } }

        #region - Additional	meta	properties	for	AutoCAD -

        public bool FoundInCommand
        {
            get
            {
                return ((this.mRelativeMatchType & RelativeMatchType.InCommand) == RelativeMatchType.InCommand);
            }
        }

        public bool FoundInTag
        {
            get
            {
                return ((this.mRelativeMatchType & RelativeMatchType.InTag) == RelativeMatchType.InTag);
            }
        }

        public bool FoundInTooltip
        {
            get
            {
                return ((this.mRelativeMatchType & RelativeMatchType.InTooltip) == RelativeMatchType.InTooltip);
            }
        }

        public BindingTargetForToggleButton IsCheckedBindingTarget
        {
            get { return mIsCheckedBindingTarget; }
            set { mIsCheckedBindingTarget = value; }
        }

        #endregion
    }

}

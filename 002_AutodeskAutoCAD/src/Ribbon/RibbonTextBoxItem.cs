using Autodesk.Windows;
using System;

namespace Autodesk.AutoCAD.Ribbon
{
    /// <summary>
    /// Implementation of RibbonItem with text box property
    /// </summary>
    class RibbonTextBoxItem : RibbonItem
    {
        // Member variables
        bool mIsReadOnly = false;
        string mTextBoxText;

        /// <summary>
        /// Default constructor
        /// </summary>
        public RibbonTextBoxItem()
        {
        }

        /// <summary>
        /// Text content in ribbon edit box
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public String TextBoxText
        {
            get
            {
                return mTextBoxText;
            }
            set
            {
                // The equality check avoids raising a change notification when the same text is
                // assigned again.
                if (mTextBoxText == value)
                {
                    return;
                }
                mTextBoxText = value;
                NotifyPropertyChanged("TextBoxText");
            }
        }

        /// <summary>
        /// Indicator if the edit box is read only
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool IsReadOnly
        {
            get
            {
                return mIsReadOnly;
            }
            set
            {
                // Only real changes raise IsReadOnly notifications, so bindings are not refreshed
                // needlessly.
                if (mIsReadOnly == value)
                {
                    return;
                }
                mIsReadOnly = value;
                NotifyPropertyChanged("IsReadOnly");
            }
        }

    }
}

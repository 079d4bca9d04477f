/*
 * Carries a drawing's title before and after a save, or after loading with no previous title. A
 * null or empty argument leaves the matching property null rather than storing an empty string.
 */
using System;

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    internal class DrawingSaveCompleteEventArgs : EventArgs
    {
        #region Constructor

        public DrawingSaveCompleteEventArgs(string prevDrawingName, string  newDrawingName)
        {
            if (!string.IsNullOrEmpty( prevDrawingName))
            {
                PrevName = prevDrawingName;
            }
            if (!string.IsNullOrEmpty(newDrawingName))
            {
                NewName = newDrawingName;
            }
        }

        #endregion Constructor

        #region Properties

        public string PrevName
        {
            get;
            private set;
        }

        public string NewName
        {
            get;
            private set;
        }

        #endregion Properties
    }
}

using System;

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    /// <summary>
    /// The EventArgs carrying the window whose layout was activated.
    /// </summary>
    internal class LayoutActivatedEventArgs : EventArgs
    {
        #region Properties
        /// <summary>
        /// The window whose layout was switched; set by the code that raises the event.
        /// </summary>
        public WindowData WindowData
        {
            get;
            set;
        }
        #endregion
    }
}

/*
 * Backs a tab for a window that has no drawing. Its state is fixed at construction from the window
 * title, and it cannot be saved. It has no tooltip or thumbnail, and layout requests reduce to
 * plain window activation.
 */
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    internal class NonDrawingWindowData : WindowData
    {
        #region Constructor

        public NonDrawingWindowData(DocumentWindow docWindow)
        {
            DocWindow						= docWindow;
            IsReadOnly						= false;
            FileExists						= true;
            IsFileBased						= false;
            HasTooltip						= false;
            IsDrawingPartiallyLoaded		= false;
            Title							= docWindow.Title;
            Tooltip							= docWindow.Title;
            IsSaveAllowed					= false;
        }

        #endregion

        #region Public Methods

        public override void Close()
        {
            DocWindow.Close();
        }

        /// <summary>
        /// The layout name and quick-switch flag are ignored; only the window is activated.
        /// </summary>
        public override bool Activate(string layoutName, bool quickSwitch)
        {
            return Activate();
        }

        public override bool IsActive(string layoutName)
        {            
            return IsActive();
        }

        public override bool HasThumbnail
        {
            get
            {
                return false;
            }
        }

        #endregion

    }
}

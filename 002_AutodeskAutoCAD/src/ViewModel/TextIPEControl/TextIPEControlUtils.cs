using System.Windows;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.ViewModel.TextIPEControl
{
    /// <summary>
    /// The entry of MText TextIPEControl, to manage all the methods and members.
    /// </summary>
	public static class TextIPEControlUtils
	{
        #region AutoNumbering TextIPEControl member
        /// <summary>
        /// member of AutoNumbering window
        /// </summary>
        private static TextIPECtrlWindow mTextIPECtrlWindow = null;

        /// <summary>
        /// Property to get/set TextIPECtrlWindow instance
        /// </summary>
        private static TextIPECtrlWindow IPEAutoNumberingWindow
        {
            // Every use of this property creates the window if none exists, including Hide and the
            // status setters. Creating it also subscribes it to Application.Idle.
            get
            {
                if (mTextIPECtrlWindow == null)
                {
                    mTextIPECtrlWindow = new TextIPECtrlWindow(TransientType.AutoNumbering);
                }
                return mTextIPECtrlWindow;
            }
            set
            {
                // Replacing the window destroys the old one first. Assigning the same instance
                // does nothing. Assigning null leaves the field empty, so the next get builds a
                // fresh window.
                if (mTextIPECtrlWindow != value)
                {
                    if (mTextIPECtrlWindow != null)
                    {
                        mTextIPECtrlWindow.Destroy();
                    }
                    mTextIPECtrlWindow = value;
                }
            }
        }
        #endregion

        #region AutoStack TextIPEControl member
        /// <summary>
        /// member of AutoStack window
        /// </summary>
        private static TextIPECtrlWindow mTextIPEAutoStackWindow = null;

        /// <summary>
        /// Property to get/set TextIPECtrlWindow instance
        /// </summary>
        private static TextIPECtrlWindow IPEAutoStackWindow
        {
            // This follows the same lazy-create rule as the auto-numbering window, but for the
            // stack popup.
            get
            {
                if (mTextIPEAutoStackWindow == null)
                {
                    mTextIPEAutoStackWindow = new TextIPECtrlWindow(TransientType.AutoStack);
                }
                return mTextIPEAutoStackWindow;
            }
            set
            {
                if (mTextIPEAutoStackWindow != value)
                {
                    if (mTextIPEAutoStackWindow != null)
                    {
                        mTextIPEAutoStackWindow.Destroy();
                    }
                    mTextIPEAutoStackWindow = value;
                }
            }
        }
        #endregion

        #region Public transient window function
        /// <summary>
        /// For Automation method to Destroy TextIPEControl instance
        /// </summary>
        /// <param name="type"></param>
        public static void DestroyTextIPEControl(TransientType type)
        {
            // Any type other than these two is ignored.
            switch (type)
            {
                case TransientType.AutoNumbering:
                    // Assigning null destroys the window. Any later call on this type creates a
                    // new one.
                    IPEAutoNumberingWindow = null;
                    break;
                case TransientType.AutoStack:
                    IPEAutoStackWindow = null;
                    break;
            }
        }

        /// <summary>
        /// For Automation method to show TextIPEControl.
        /// </summary>
        /// <param name="position">Window position</param>
        /// <param name="type">TransientType</param>
        public static void ShowTextIPEControl(Point position, TransientType type)
        {
            switch (type)
            {
                case TransientType.AutoNumbering:
                    // Set the position before Show so the window first appears at the given point.
                    IPEAutoNumberingWindow.Left = position.X;
                    IPEAutoNumberingWindow.Top = position.Y;
                    IPEAutoNumberingWindow.Show();
                    break;
                case TransientType.AutoStack:
                    IPEAutoStackWindow.Left = position.X;
                    IPEAutoStackWindow.Top = position.Y;
                    IPEAutoStackWindow.Show();
                    break;
            }
        }

        /// <summary>
        /// For Automation method to hide TextIPEControl.
        /// </summary>
        /// <param name="type">TransientType</param>
        public static void HideTextIPEControl(TransientType type)
        {
            // If the window was never created, Hide still creates it through the getter and then
            // hides it.
            switch (type)
            {
                case TransientType.AutoNumbering:
                    IPEAutoNumberingWindow.Hide();
                    break;
                case TransientType.AutoStack:
                    IPEAutoStackWindow.Hide();
                    break;
            }
        }

        /// <summary>
        /// For Automation method to load TextIPEControl,
        /// All the command of TextIPEControl rely on the UI load,
        /// Automation should call Load() when construct TextIPEControl
        /// </summary>
        /// <param name="type">TransientType</param>
        public static void Load(TransientType type)
        {
            // Commands rely on the control's UI being loaded, so call this after the window is
            // created and before commands run.
            switch (type)
            {
                case TransientType.AutoNumbering:
                    IPEAutoNumberingWindow.Load();
                    break;
                case TransientType.AutoStack:
                    IPEAutoStackWindow.Load();
                    break;
            }
        }

        /// <summary>
        /// For Automation method to get TextIPEControl image.
        /// </summary>
        /// <param name="type">TransientType</param>
        /// <returns></returns>
        public static BitmapSource GetTextIPEControlImage(TransientType type)
        {
            // Any other type returns null.
            switch (type)
            {
                case TransientType.AutoNumbering:
                    return IPEAutoNumberingWindow.GetWindowImage();
                case TransientType.AutoStack:
                    return IPEAutoStackWindow.GetWindowImage();
            }
            return null;
        }
        #endregion

        #region TextIPEControl C_Sharp side API
        /// <summary>
        /// TextIPEControl C_Sharp side API to setMenuItem Status in AutoNumberingCtrl
        /// </summary>
        /// <param name="isRedo">Redo MenuItem status</param>
        /// <returns>return operation status</returns>
        public static bool setAutoNumberingMenuStatus(bool isRedo)
        {
            // Returns false when the content is not a numbering control. The window is created
            // first if needed.
            TextIPENumberingCtrl ctrl = IPEAutoNumberingWindow.Content as TextIPENumberingCtrl;
            if (ctrl != null)
            {
                ctrl.setMenuItemStatus(isRedo);
                return true;
            }

            return false;
        }

        /// <summary>
        /// TextIPEControl C_Sharp side API to set fraction style in AutoStackCtrl
        /// </summary>
        /// <param name="iFractionStyle">An integer value for mutex fraction style.</param>
        /// <returns>return operation status</returns>
        public static bool setAutoStackFractionStyle(int iFractionStyle)
        {
            // Returns false when the content is not a stack control.
            TextIPEStackCtrl ctrl = IPEAutoStackWindow.Content as TextIPEStackCtrl;
            if (ctrl != null)
            {
                // The enum cast does not check the value, so any integer is stored, even one with
                // no named FractionStyle.
                ctrl.MutexFractionStatus = (TextIPEStackCtrl.FractionStyle)iFractionStyle;
                return true;
            }
            return false;
        }
        #endregion
    }
}

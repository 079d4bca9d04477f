using System;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.ViewModel.LayoutSwitch
{
    /// <summary>
    /// The host's context menu of the layout tabs. The flags turn menu items off (each item is one
    /// bit, the value of its Command); the host runs the item chosen, and the items that belong
    /// to the tab control (rename, select all, the orientation items) go to the handler.
    /// </summary>
    public class LayoutContextMenu
    {
        public enum Command
        {
            Rename = 0x8,
            SelectAll = 0x20
        }

        public delegate bool CommandHandler(Command cmd);

        readonly CommandHandler mHandler;
        readonly uint mDisabledFlags;
        readonly uint mCheckedFlags;

        public LayoutContextMenu(CommandHandler handler, uint disabledFlags, uint checkedFlags)
        {
            mHandler = handler;
            mDisabledFlags = disabledFlags;
            mCheckedFlags = checkedFlags;
        }

        /// <summary>
        /// Shows the menu for the layout at layoutIndex; true when the handler asked for the tab
        /// titles to be fitted again.
        /// </summary>
        public bool Invoke(Document doc, int layoutIndex, IntPtr owner)
        {
            int chosen = Autodesk.AutoCAD.Internal.Utils.TrackLayoutContextMenu(doc, layoutIndex, mDisabledFlags, mCheckedFlags, owner);
            if (chosen == 0 || mHandler == null)
            {
                return false;
            }
            return mHandler((Command)chosen);
        }
    }
}

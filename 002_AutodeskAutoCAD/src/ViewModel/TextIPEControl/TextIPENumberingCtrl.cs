using System.Windows;
using System.Windows.Controls;

namespace Autodesk.AutoCAD.ViewModel.TextIPEControl
{
    /// <summary>
    /// The pop-up shown after the text editor numbered a paragraph: it undoes the automatic
    /// numbering, or redoes it once undone.
    /// </summary>
    public class TextIPENumberingCtrl : UserControl
    {
        readonly MenuItem mUndoRedoItem = new MenuItem();
        bool mIsRedo;

        public TextIPENumberingCtrl()
        {
            Width = 220;
            Height = 24;
            mUndoRedoItem.Click += MI_UndoRedo_Click;
            Menu menu = new Menu();
            menu.Items.Add(mUndoRedoItem);
            Content = menu;
            setMenuItemStatus(false);
        }

        /// <summary>
        /// Shows the redo item when the numbering was just undone, the undo item otherwise.
        /// </summary>
        public void setMenuItemStatus(bool isRedo)
        {
            mIsRedo = isRedo;
            mUndoRedoItem.Header = isRedo ? "Redo automatic numbering" : "Undo automatic numbering";
        }

        void MI_UndoRedo_Click(object sender, RoutedEventArgs e)
        {
            if (mIsRedo)
            {
                Autodesk.AutoCAD.Internal.TextIPEUtils.RedoAutoNumbering();
            }
            else
            {
                Autodesk.AutoCAD.Internal.TextIPEUtils.UndoAutoNumbering();
            }
            setMenuItemStatus(!mIsRedo);
        }
    }
}

/*
 * User control for text-stacking menu items that tracks the current stack style and exposes
 * IsDiagonal and IsHorizontal for binding. Each menu handler calls a TextIPEUtils routine. The
 * horizontal and diagonal handlers call it only when that style isn't already current, and record
 * the new style only when the call returns true. Changing MutexFractionStatus raises notifications
 * for the two derived flags, not for itself.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.AutoCAD.ViewModel.TextIPEControl
{
    public partial class TextIPEStackCtrl : UserControl, INotifyPropertyChanged
    {
        #region Member variables

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// kNumStackTypes sits one past the last real style; kInvalidStack means no style.
        /// </summary>
        public enum FractionStyle
        {
            kInvalidStack = -1,
            ///<summary>Horizontal Stack</summary>
            kHorizontalStack = 0,
            ///<summary>Diagonal Stack</summary>
            kDiagonalStack = 1,
            kToleranceStack = 2,
            kDecimalStack = 3,
            kNumStackTypes = 4
        }

        private FractionStyle mutexStyle;
        public FractionStyle MutexFractionStatus
        {
            get { return mutexStyle; }
            set
            {
                // An equal value returns early, so no notifications fire; the two bool properties
                // are named because both derive from this field.
                if (value == mutexStyle)
                    return;

                mutexStyle = value;
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsDiagonal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("IsHorizontal"));
                }
            }
        }

        public bool IsDiagonal
        {
            get { return MutexFractionStatus == FractionStyle.kDiagonalStack; }
        }

        public bool IsHorizontal
        {
            get { return MutexFractionStatus == FractionStyle.kHorizontalStack; }
        }

        #endregion

        #region Constructor

        public TextIPEStackCtrl()
        {
            // mutexStyle starts as kHorizontalStack (0), so assigning kInvalidStack is a real
            // change; with no subscribers yet, it just leaves both flags false.
            this.MutexFractionStatus = FractionStyle.kInvalidStack;
            InitializeComponent();
        }

        #endregion

        #region Button Events Handler

        private void MI_Unstack_Click(object sender, RoutedEventArgs e)
        {
            Autodesk.AutoCAD.Internal.TextIPEUtils.Unstack();
        }

        private void MI_Horizontal_Click(object sender, RoutedEventArgs e)
        {
            // && short-circuits: when already horizontal, Horizontal() is not called, and a false
            // return leaves the state unchanged.
            if (!this.IsHorizontal && Autodesk.AutoCAD.Internal.TextIPEUtils.Horizontal())
            {
                this.MutexFractionStatus = FractionStyle.kHorizontalStack;
            }
        }

        private void MI_Diagonal_Click(object sender, RoutedEventArgs e)
        {
            if (!this.IsDiagonal && Autodesk.AutoCAD.Internal.TextIPEUtils.Diagonal())
            {
                this.MutexFractionStatus = FractionStyle.kDiagonalStack;
            }
        }

        private void MI_Stack_Properties_Click(object sender, RoutedEventArgs e)
        {
            Autodesk.AutoCAD.Internal.TextIPEUtils.StackProperties();
        }

        #endregion
    }
}

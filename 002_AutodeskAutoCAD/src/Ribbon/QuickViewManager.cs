/*
 * Base for quick-view popup managers. It owns a frameless, transparent WPF frame owned by the
 * AutoCAD main window, hooks application, document, display, modal and plot events, and applies
 * pending UI updates in an idle pass. A subclass passes the allowed hierarchy depth to the
 * constructor, overrides InvokeQVCtrl to add content after the base has built the frame, and sets
 * the update flags that the idle handler consumes. The frame is hidden when no document is active,
 * while the main window is minimized or being moved, and during plot preview, and is shown again
 * afterwards. Its window is disabled while the application is modal. Closing the frame frees the
 * data manager and removes the hooks, which InvokeQVCtrl adds again when mPlotReactorManager is
 * null.
 */
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace  Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Input;
    using System.Windows.Interop;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.Internal.Reactors;
    using Autodesk.AutoCAD.PlottingServices;
    using Autodesk.AutoCAD.Windows;
    using Autodesk.AutoCAD.EditorInput;
    using System.Runtime.InteropServices;
    using System.Windows.Threading;
    using Autodesk.AutoCAD.Internal;

    internal abstract class QuickViewManager
    {   
        /// <summary>
        /// True from a DocumentActivated with no document until the next one that has a document;
        /// the idle, end-of-plot and window-move handlers do nothing while it is set.
        /// </summary>
        private bool mNoActiveDoc = false;
        protected QuickViewFrame mQVFrame = null;    
        protected QuickViewDataManager mQVDataMgr = null;
        protected bool mUpdateData = false;
        protected bool mUpdateMargin = false;
        protected WindowInteropHelper mWih = null;
        /// <summary>
        /// Delays showing the frame again after the main window is moved or sized; Tick is hooked
        /// in AddAcadEventHandlers.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer mAcadResponseTimer = new System.Windows.Threading.DispatcherTimer(); 
        private int mMaxLevel = 1;            // The levels of hierarchy allowed, at least 1
        /// <summary>
        /// Also shows whether the events are hooked: RemoveAcadEventHandlers sets it to null, and
        /// InvokeQVCtrl checks for that.
        /// </summary>
        protected PlotReactorManager mPlotReactorManager = null; 

        /// <summary>
        /// Events are hooked here, before any derived constructor body runs.
        /// </summary>
        public QuickViewManager(int nLevel)
        {
            mMaxLevel = nLevel;
            AddAcadEventHandlers();
        }

        [DllImport("user32.dll")]
        protected static extern IntPtr SetFocus(IntPtr hWnd);   

        [DllImport("user32.dll")]
        private static extern bool EnableWindow(IntPtr hwnd, bool bEnable);      

        protected abstract void QuickViewFrame_Closing(object sender, System.ComponentModel.CancelEventArgs e);
        
        virtual protected void UpdateQVPinButtonState(bool bPin)
        {
            QuickViewControl QVCtrl = (QuickViewControl)mQVFrame.Content;
            if (QVCtrl == null)
            {
                return;
            }

            QVCtrl.UpdatePinState(bPin);
            // After a pin, keyboard focus returns to the AutoCAD main window.
            if (QVCtrl.IsPinned)
            {
                SetFocus(AcadApplication.MainWindow.Handle);
            }
        }
        
        public QuickViewFrame QVFrame
        {
            get { return mQVFrame; }
        }

        public bool UpdateData
        {
            get { return mUpdateData; }
            set { mUpdateData = value; }
        }
        public bool UpdateMargin
        {
            get { return mUpdateMargin; }
            set { mUpdateMargin = value; }
        }

        virtual public void InvokeQVCtrl()
        {
            // Try to get rid of the old window in case we moved the mouse quickly over to a new preview target
            CloseHiddenQVWindow();
            if (mPlotReactorManager == null)
            {
                // A previous frame's Closed handler unhooked the events; hook them again for this frame.
                AddAcadEventHandlers();
            }
            // Each call creates a new frame with the configured hierarchy depth; subclasses set
            // its content afterwards.
            mQVFrame = new QuickViewFrame(mMaxLevel);
            mQVFrame.SizeToContent = SizeToContent.Width;
            mQVFrame.WindowStyle = WindowStyle.None;
            mQVFrame.ShowInTaskbar = false;
            mQVFrame.AllowsTransparency = true;
            mQVFrame.Background = Brushes.Transparent;
            mQVFrame.Deactivated += new EventHandler(QuickViewFrame_Deactivated);
            mQVFrame.Closing += new System.ComponentModel.CancelEventHandler(QuickViewFrame_Closing);
            mQVFrame.Closed += new EventHandler(QuickViewFrame_Closed);
            mQVFrame.MouseLeave += new MouseEventHandler(QuickViewFrame_MouseLeave);
            mQVFrame.MouseEnter += new MouseEventHandler(QuickViewFrame_MouseEnter);   
            mQVFrame.KeyDown += new KeyEventHandler(QuickViewFrame_KeyDown);
            mQVFrame.SourceInitialized += new System.EventHandler(QuickViewFrame_SourceInitialized);
            mWih = new WindowInteropHelper(mQVFrame);
            // Owning the frame by the main window keeps it with AutoCAD's window instead of being
            // a separate top-level window.
            mWih.Owner = AcadApplication.MainWindow.Handle;
        }

        private void QuickViewFrame_SourceInitialized(object sender, System.EventArgs e)
		{
			// The frame's native handle exists only once SourceInitialized fires, so it is passed
			// on here.
			Utils.SetQuickViewWindowHandle(mWih.Handle);
		}

        private void QuickViewFrame_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Escape != e.Key)
                return;

            if (mQVFrame == null)
            {
                return;
            }
            QuickViewControl QVCtrl = (QuickViewControl)mQVFrame.Content;
            if (QVCtrl == null)
            {
                return;
            }

            // Escape hides the frame but does not close it, and only when it is unpinned and not
            // editing; a later idle pass closes the hidden frame through CloseHiddenQVWindow.
            if(!QVCtrl.IsPinned && !QVCtrl.IsEditMode)
                this.mQVFrame.Hide();
        }

        public void CloseQVCtrl()
        {
            if(mQVFrame != null)
            {
                // Close raises Closed, whose handler already clears mQVFrame.
                mQVFrame.Close();
                mQVFrame = null;
            }
        }

        private void HideQVCtrl()
        {
            // Stops idle processing while hidden; RestoreQVCtrl adds the handler again.
            AcadApplication.Idle -= new EventHandler(AcadApplication_Idle);
            if(mQVFrame != null)
            {
                mQVFrame.Visibility = Visibility.Hidden;
            }
        }

        private void RestoreQVCtrl()
        {
            if (mQVFrame != null)
            {
                mQVFrame.UpdateQuickViewPlacement(mQVFrame.ActualHeight, true, true);
                // Placement is updated in any case, but the frame stays hidden while the main
                // window is minimized.
                if (AcadApplication.MainWindow.WindowState != Autodesk.AutoCAD.Windows.Window.State.Minimized)
                {
                    mQVFrame.Visibility = Visibility.Visible;
                }
            }
            AcadApplication.Idle += new EventHandler(AcadApplication_Idle);
        }

        virtual protected void AcadApplication_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {
            // A STATUSBAR change moves the frame to a new place.
            if (e.Changed && System.String.CompareOrdinal(e.Name, "STATUSBAR") == 0)
            {
                if (mQVFrame != null)
                {
                    mQVFrame.UpdateQuickViewPlacement(mQVFrame.ActualHeight, true, false);
                }
            }
        }

        virtual protected void QuickViewFrame_Closed(object sender, EventArgs e)
        {
            if(mQVDataMgr != null)
            {
                // After this handler, mQVDataMgr and mQVFrame are null and the hooks are gone,
                // until InvokeQVCtrl adds them again.
                mQVDataMgr.FreeData();
                mQVDataMgr = null;
            }
            RemoveAcadEventHandlers();
            mQVFrame = null;
        }

        protected void UpdateQuickViewUI(bool bUpdateData, bool bUpdateMargin)
        {
            if (mQVFrame != null && mQVFrame.Content != null)
            {
                ((QuickViewControl)mQVFrame.Content).UpdateQuickViewUI(bUpdateData, bUpdateMargin);
            }
        }

        virtual protected void DocCollection_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            // Acts only on transitions: repeated activations without a document do not hide the
            // frame again, and repeated ones with a document do not restore it.
            if (e.Document == null && !mNoActiveDoc)
            {
                // Without an active view we don't need to show any quick view windows.
                HideQVCtrl();
                mNoActiveDoc = true;
            }
            else if (e.Document != null && mNoActiveDoc)
            {
                RestoreQVCtrl();
                mNoActiveDoc = false;
            }
        }

        virtual protected void DocCollection_DocumentDestroyed(object sender, DocumentDestroyedEventArgs e)
        {
            // Hides the frame when the document count reads 1 as the destroyed event is handled;
            // mNoActiveDoc is left unchanged.
            if (AcadApplication.DocumentManager.Count == 1)
            {
                // If the active document is the last one, no need for quick view
                HideQVCtrl();
            }
        }                

        virtual protected void QuickViewFrame_MouseLeave(object sender, MouseEventArgs e)
        {
            if (mQVFrame == null)
            {
                return;
            }
            QuickViewControl QVCtrl = (QuickViewControl)mQVFrame.Content;
            if (QVCtrl == null)
            {
                return;
            }

            // When a pinned, active frame that is not editing loses the mouse, focus returns to
            // the main window. If a context menu is open, only its flag is cleared, so the next
            // mouse leave returns focus. Errors from SetFocus are ignored.
            if (QVCtrl.IsPinned && !QVCtrl.IsEditMode && mQVFrame.IsActive)
            {
                if( ! QVCtrl.IsContextMenuVisible)
                {
                try
                {
                    SetFocus(AcadApplication.MainWindow.Handle);
                }
                catch { }
                }
                else
                {
                    QVCtrl.IsContextMenuVisible = false;
                }
            }
        }

        protected void EnableQVFrame(bool bEnable)
        {
            if (mQVFrame != null)
            {
                QuickViewControl QVCtrl = (QuickViewControl)mQVFrame.Content;
                if (QVCtrl != null)
                {
                    // The control's Idle property serves as the enabled state; subclasses reject
                    // task requests while it is false.
                    if (QVCtrl.Idle != bEnable)
                    {
                        QVCtrl.Idle = bEnable;
                    }
                }
            }
        }
        
        private void QuickViewFrame_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void QuickViewFrame_Deactivated(object sender, EventArgs e)
        {
            if (mQVFrame == null)
            {
                return;
            }
            QuickViewControl QVCtrl = (QuickViewControl)mQVFrame.Content;
            if (QVCtrl == null)
            {
                return;
            }

            // Commits a pending text edit when the frame loses activation; an unpinned, visible
            // frame is then hidden.
            if (QVCtrl.IsEditMode)
            {
                QVCtrl.UpdateText();
            }
            
            if (!QVCtrl.IsPinned && mQVFrame.IsVisible)
            {
                mQVFrame.Hide();
            }
        }

        private void AddAcadEventHandlers()
        {
            // Each subscription added here is removed in RemoveAcadEventHandlers. The new
            // delegates there compare equal to these because they have the same target and method.
            AcadApplication.SystemVariableChanged += new SystemVariableChangedEventHandler(AcadApplication_SystemVariableChanged);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            AcadApplication.Idle += new EventHandler(AcadApplication_Idle);
            DocumentCollection docMgr = AcadApplication.DocumentManager;
            docMgr.DocumentDestroyed += new DocumentDestroyedEventHandler(DocCollection_DocumentDestroyed);
            docMgr.DocumentActivated += new DocumentCollectionEventHandler(DocCollection_DocumentActivated);

            ApplicationEventManager appEventMgr = ApplicationEventManager.Instance();
            appEventMgr.ApplicationMainWindowMoved += new ApplicationMainWindowMovedEventHandler(ApplicationEventManager_ApplicationMainWindowMovedSized);
            appEventMgr.ApplicationMainWindowSized += new ApplicationMainWindowSizedEventHandler(ApplicationEventManager_ApplicationMainWindowMovedSized);
            mAcadResponseTimer.Tick += new EventHandler(AcadResponseTimer_Tick);

            AcadApplication.EnterModal += new System.EventHandler(AcadApplication_EnterModal);
            AcadApplication.LeaveModal += new System.EventHandler(AcadApplication_LeaveModal);

            // A new plot reactor manager is created on every hook, and its non-null value marks
            // the hooks as active.
            mPlotReactorManager = new PlotReactorManager();
            mPlotReactorManager.BeginPlot += new BeginPlotEventHandler(PlotReactorManager_BeginPlot);
            mPlotReactorManager.EndPlot += new EndPlotEventHandler(PlotReactorManager_EndPlot);

        }

        private void PlotReactorManager_EndPlot(object sender, EndPlotEventArgs e)
        {
            if (mNoActiveDoc)
            {
                return;
            }

            // After any plot, a hidden frame is shown again unless there is no active document.
            if (mQVFrame != null && mQVFrame.Visibility == Visibility.Hidden)
            {
                mQVFrame.Visibility = Visibility.Visible;
            }
        }

        private void PlotReactorManager_BeginPlot(object sender, BeginPlotEventArgs e)
        {
            // Only plot previews hide the frame; other plot types leave it visible.
            if ((e != null) && (e.PlotType == PlotType.Preview))
            {
                if (mQVFrame != null)
                {
                    mQVFrame.Visibility = Visibility.Hidden;
                }
            }
        }

        private void RemoveAcadEventHandlers()
        {
            AcadApplication.SystemVariableChanged -= new SystemVariableChangedEventHandler(AcadApplication_SystemVariableChanged);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            AcadApplication.Idle -= new EventHandler(AcadApplication_Idle);
            DocumentCollection docMgr = AcadApplication.DocumentManager;
            docMgr.DocumentDestroyed -= new DocumentDestroyedEventHandler(DocCollection_DocumentDestroyed);
            docMgr.DocumentActivated -= new DocumentCollectionEventHandler(DocCollection_DocumentActivated);
            ApplicationEventManager appEventMgr = ApplicationEventManager.Instance();
            appEventMgr.ApplicationMainWindowMoved -= new ApplicationMainWindowMovedEventHandler(ApplicationEventManager_ApplicationMainWindowMovedSized);
            appEventMgr.ApplicationMainWindowSized -= new ApplicationMainWindowSizedEventHandler(ApplicationEventManager_ApplicationMainWindowMovedSized);
            mAcadResponseTimer.Tick -= new EventHandler(AcadResponseTimer_Tick);

            AcadApplication.EnterModal -= new System.EventHandler(AcadApplication_EnterModal);
            AcadApplication.LeaveModal -= new System.EventHandler(AcadApplication_LeaveModal);

            mPlotReactorManager.BeginPlot -= new BeginPlotEventHandler(PlotReactorManager_BeginPlot);
            mPlotReactorManager.EndPlot -= new EndPlotEventHandler(PlotReactorManager_EndPlot);

            mPlotReactorManager = null;
        }

        private void AcadApplication_LeaveModal(object sender, System.EventArgs e)
        {
            if (mWih != null)
            {
                // Re-enables input to the frame's window, which AcadApplication_EnterModal
                // disabled.
                QuickViewManager.EnableWindow(mWih.Handle, true);
            }
        }

        private void AcadApplication_EnterModal(object sender, System.EventArgs e)
        {
            if (mWih != null)
            {
                QuickViewManager.EnableWindow(mWih.Handle, false);
            }
        }
        
        private void ApplicationEventManager_ApplicationMainWindowMovedSized(object sender, EventArgs e)
        {
            if (mNoActiveDoc)
            {
                return;
            }

            // When an application window is moved/sized, the QV window will also be moved.  The operation usually takes a bit to complete.
            // It's possible the UI won't be up to date after the move/size has been complete - so take advantage of the time passed to
            // acad to update both itself and the QV in the idle event.
            if (mQVFrame != null)
            {
                // Example: moves at 0, 200 and 400 ms. The first hides the visible frame and
                // starts the 500 ms timer; the later ones restart it, so the frame reappears about
                // 500 ms after the last move. If the frame is already hidden while the timer is
                // stopped, the last branch starts the timer, and the tick shows the frame.
                if (AcadApplication.MainWindow.WindowState == Autodesk.AutoCAD.Windows.Window.State.Minimized)
                {
                    mQVFrame.Visibility = Visibility.Hidden;
                }
                else if(!mAcadResponseTimer.IsEnabled && mQVFrame.Visibility != Visibility.Hidden)
                {
                        mAcadResponseTimer.Interval = TimeSpan.FromMilliseconds(500);
                        mAcadResponseTimer.Start();
                        mQVFrame.Visibility = Visibility.Hidden;
                }
                else
                {
                    mAcadResponseTimer.Stop();
                    mAcadResponseTimer.Start();
                }
            }
        }

        private void AcadResponseTimer_Tick(object sender, EventArgs e)
        {
            // The timer is used once per move sequence, so it stops at its first tick.
            mAcadResponseTimer.Stop();
            if (mQVFrame != null)
            {
                // A margin-only refresh and a new placement come before the frame is made visible
                // again.
                UpdateQuickViewUI(false, true);
                mQVFrame.UpdateQuickViewPlacement(mQVFrame.ActualHeight, true, true);
                mQVFrame.Visibility = Visibility.Visible;
            }
        }

        private void CloseHiddenQVWindow()
        {
            // Close window if it is not used and hidden
            if (mQVFrame != null && mQVFrame.Content != null && !((QuickViewControl)mQVFrame.Content).IsPinned && !mQVFrame.IsVisible)
            {
                // Windows owned by the frame are moved to the main window before the frame closes,
                // so they are not closed along with it.
                WindowCollection wc = mQVFrame.OwnedWindows;
                foreach (System.Windows.Window wTemp in wc)
                {
                    WindowInteropHelper wihTemp = new WindowInteropHelper(wTemp);
                    wihTemp.Owner = AcadApplication.MainWindow.Handle;
                }
                SetFocus(AcadApplication.MainWindow.Handle);
                mQVFrame.Close();
            }
        }

        virtual protected void AcadApplication_Idle(object sender, EventArgs e)
        {
            if (mNoActiveDoc)
            {
                return;
            }

            // While an animation runs, the whole pass is skipped and the update flags stay set.
            // The cast assumes the frame has content.
            if (mQVFrame != null && ((QuickViewControl)mQVFrame.Content).AnimationON)
            {
                return;
            }

            CloseHiddenQVWindow();

            if (mQVDataMgr != null)
            {
                // Give the data manager a chance to Update the data if needed
                mQVDataMgr.OnIdle();
            }

            // The update flags are cleared and the frame re-enabled on every pass that gets this
            // far, whether or not the flags were set.
            if (mUpdateData || mUpdateMargin)
            {
                UpdateQuickViewUI(mUpdateData, mUpdateMargin);
            }
            EnableQVFrame(true);
            mUpdateData = false;
            mUpdateMargin = false;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // A display change only requests a margin update, which the next idle pass applies.
            mUpdateMargin = true;
        }
    }
}

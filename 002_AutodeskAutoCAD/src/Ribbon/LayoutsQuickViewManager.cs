/*
 * Shows and drives the quick-view popup of layout thumbnails for the active drawing. One shared
 * instance comes from GetInstance; its constructor creates the layout data manager and a listener
 * for layout changes on the active document's database. InvokeQVCtrl lets the base class build the
 * frame, then fills it with a layouts control sized from QVDRAWINGPREVIEWSIZE and matches its pin
 * state to QVLAYOUTPIN. On each idle pass the listener's state is turned into update flags before
 * the base idle runs, and layout data is refreshed afterwards. Clicks in the control return
 * through PerformTask and are sent on to activate, plot, publish or rename a layout. Closing the
 * frame saves the preview size, unhooks events and clears the shared instance.
 */
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace  Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Collections.Generic;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Windows;
    using Autodesk.AutoCAD.Runtime;

    internal class LayoutsQuickViewManager : QuickViewManager
    {
        /// <summary>
        /// Cached instance returned by GetInstance; reset to null in QuickViewFrame_Closed, so the
        /// next GetInstance after a close builds a new manager with a new data manager and
        /// listener.
        /// </summary>
        private static LayoutsQuickViewManager mSelf = null;
        private bool mGettingListBoxData = false;
        /// <summary>
        /// Set on idle when the listener reports a modified layout; cleared in the same pass once
        /// RefreshLayoutData has run.
        /// </summary>
        private bool mUpdateLayout = false;
        /// <summary>
        /// Starts true so the first idle pass after construction does a full refresh; set again on
        /// every document activation and passed to RefreshLayoutData as its argument.
        /// </summary>
        private bool mRegenAll = true;
        /// <summary>
        /// Bound to a single database; replaced when another document is activated, and may stay
        /// null when there is no active document.
        /// </summary>
        private QuickViewLayoutEventsListener mEventsListener = null;       
        
        public bool GettingListBoxData
        {
            get { return mGettingListBoxData; }
            set { mGettingListBoxData = value; }
        }

        public static LayoutsQuickViewManager GetInstance()
        {  
            if (mSelf == null)
            {
                mSelf = new LayoutsQuickViewManager();
            }
            return mSelf;
        }

        /// <summary>
        /// The base constructor has already hooked the application events when this body runs, so
        /// the data manager and listener are attached after those hooks exist.
        /// </summary>
        private LayoutsQuickViewManager() : base(1) 
        {
            mQVDataMgr = new LayoutsQuickViewDataManager(this);
            AddAdditionalAcadEventHandlers();
        }

        private void AddAdditionalAcadEventHandlers()
        {
            // Activate the listening for modified layouts
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc != null && doc.Database != null)
            {
                mEventsListener = new QuickViewLayoutEventsListener(doc.Database);
            }
        }

        private void RemoveAdditionalAcadEventHandlers()
        {
            if (mEventsListener != null)
            {
                // Only unsubscribes; the field keeps its reference, which
                // DocCollection_DocumentActivated replaces.
                mEventsListener.UnsubscribeLayoutEvents();
            }
        }

        override public void InvokeQVCtrl()
        {
            base.InvokeQVCtrl();
            if(mQVFrame != null)
            {
                int size = (Int16)AcadApplication.GetSystemVariable("QVDRAWINGPREVIEWSIZE");
                // The control pulls its items through a delegate to the data manager, so the list
                // contents always come from mQVDataMgr.
                QuickViewLayoutsControl layoutsCtrl = new QuickViewLayoutsControl(new QuickViewControl.GetListBoxData(mQVDataMgr.GetListBoxData), size);
                layoutsCtrl.PerformTask += new QuickViewControl.PerformTaskEventHandler(QuickViewLayoutsControl_PerformTask);
                mQVFrame.Content = layoutsCtrl;
                mQVFrame.Title = ResxResource.GetString("QV_LayoutsTitle");
                mQVFrame.Show();
                // Runs after Content is set, because UpdatePopupStyle reads the control from the
                // frame.
                UpdatePopupStyle();
                QuickViewManagerUtility.CIPQVLayoutOpenedStateLog((layoutsCtrl.IsPinned ? "PINNED" : "UNPINNED") );
            }
        }

        public void QuickViewLayoutsControl_PerformTask(object sender, QuickViewControl.PerformTaskEventArgs e)
        {
            if (e == null)
                return;

            QuickViewControl content = (QuickViewControl)this.mQVFrame.Content;
            // Requests are ignored while the control is busy. EnableQVFrame(false) below marks it
            // busy until the base idle pass calls EnableQVFrame(true), so a second click before
            // the next idle is dropped.
            if (content != null && content.Idle == false)
                return;

            this.EnableQVFrame(false);
            int level = e.Level; // 0 - root level, 1 - vport level

            // Only level 0 is handled; any other level leaves the frame disabled until the next
            // idle pass.
            switch (level)
            {
                case 0: // Root level
                    LayoutTask(e);
                    break;
            }
        }

        override protected void QuickViewFrame_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // do nothing if invoked within external UI
            if (this.mQVFrame != null && this.mQVFrame.Content != null)
            {
                // The cast assumes the content is a layouts control. While it reports an external
                // UI, the base handling that returns focus on mouse leave is skipped.
                QuickViewLayoutsControl layoutCtrl = (QuickViewLayoutsControl)this.mQVFrame.Content;
                if (!layoutCtrl.InvokedExternalUI)
                {
                    base.QuickViewFrame_MouseLeave(sender, e);
                }
            }
        }

        private void UpdatePopupStyle()
        {
            QuickViewControl layoutCtrl = (QuickViewControl)this.mQVFrame.Content;
            if (layoutCtrl == null)
            {
                return;
            }

            // A QVLAYOUTPIN value of 1 means pinned; any other value means unpinned. The control
            // and pin button change only when they disagree with it.
            bool bIsPinned = ((short)AcadApplication.GetSystemVariable("QVLAYOUTPIN") == 1) ? true : false;
            if (bIsPinned != layoutCtrl.IsPinned)
            {
                layoutCtrl.IsPinned = bIsPinned;
                UpdateQVPinButtonState(bIsPinned);
            }
        }        

        /// <summary>
        /// Empty override, so closing the frame is never cancelled here.
        /// </summary>
        override protected void QuickViewFrame_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        override protected void QuickViewFrame_Closed(object sender, System.EventArgs e)
        {
            try
            {
                if (this.mQVFrame != null)
                {
                    // here we double check a QVFrame has its content
                    // the content may be set to null before QM got chance to listen to the closed event.
                    QuickViewControl qvCtrl = (QuickViewControl)this.mQVFrame.Content;
			        if (qvCtrl != null)
                    {
                        // Stores the control's wheel-adjusted size as QVDRAWINGPREVIEWSIZE, so the
                        // next InvokeQVCtrl opens at that size. AutoCAD runtime exceptions are
                        // swallowed so the close cleanup below still runs.
                        AcadApplication.SetSystemVariable("QVDRAWINGPREVIEWSIZE", qvCtrl.nMouseWheel);
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {}

            // The base frees the data manager, unhooks application events and clears mQVFrame; the
            // listener is then unsubscribed and the singleton cleared.
            base.QuickViewFrame_Closed(sender, e);
            RemoveAdditionalAcadEventHandlers();
            mSelf = null;
        }

        override protected void AcadApplication_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {
            base.AcadApplication_SystemVariableChanged(sender, e); 
            // Same pin sync as UpdatePopupStyle. When the frame becomes unpinned, focus also moves
            // to the frame's own window.
            if (e.Changed && System.String.CompareOrdinal(e.Name, "QVLAYOUTPIN") == 0 )
            {
                if(this.mQVFrame != null && this.mQVFrame.Content != null)
                {
                    QuickViewLayoutsControl layoutCtrl = (QuickViewLayoutsControl)this.mQVFrame.Content;
                    bool bIsPinned = ((short)AcadApplication.GetSystemVariable("QVLAYOUTPIN") == 1) ? true : false;
                    if (bIsPinned != layoutCtrl.IsPinned)
                    {
                        layoutCtrl.IsPinned = bIsPinned;
                        UpdateQVPinButtonState(bIsPinned);
                        if (!bIsPinned && mWih != null)
                        {
                            SetFocus(mWih.Handle);
                        }
                    }
                }
            }
        }	
	
        override protected void AcadApplication_Idle(object sender, System.EventArgs e)
        {
            if (mEventsListener != null)
            {
                // The flags are set before the base idle runs, so its UpdateQuickViewUI call in
                // this same pass picks them up. Example: eLayoutModified sets mUpdateData and
                // mUpdateLayout, the base redraws the data, and RefreshLayoutData(false) then
                // runs.
                switch (mEventsListener.State)
                {
                    case QuickViewLayoutUpdateState.eLayoutModified:
                        {
                            mUpdateData = true;
                            mUpdateLayout = true;
                        }
                        break;
                    case QuickViewLayoutUpdateState.eLayoutDictionaryModified:
                        {
                            mUpdateData = true;
                            mUpdateMargin = true;
                        }
                        break;
                }
            }

            base.AcadApplication_Idle(sender, e);

            // The flags are cleared only when a data manager exists; otherwise they stay set for a
            // later pass.
            if (mUpdateLayout || mRegenAll)
            {
                if(mQVDataMgr != null)
                {
                    ((LayoutsQuickViewDataManager)mQVDataMgr).RefreshLayoutData(mRegenAll);
                    mUpdateLayout = false;
                    mRegenAll = false;
                }
            }
            if (mEventsListener != null)
            {
                // Reset after every idle pass, so each change is turned into flags once.
                mEventsListener.ResetState();
            }
        }

        override protected void DocCollection_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            base.DocCollection_DocumentActivated(sender, e);
            mUpdateData = true;
            mUpdateMargin = true;
            // A newly activated document needs a full data, margin and layout refresh on the next
            // idle pass.
            mRegenAll = true;

            if (mEventsListener != null)
            {
                // The old listener is unsubscribed before it is replaced, so the previous
                // document's database stops feeding state into idle.
                mEventsListener.UnsubscribeLayoutEvents();
                mEventsListener = null;
            }

            // Activate the listening for modified layouts
            Document doc = e.Document;
            if (doc != null && doc.Database != null)
            {
                mEventsListener = new QuickViewLayoutEventsListener(doc.Database);
            }            
        }

        private void LayoutTask(QuickViewControl.PerformTaskEventArgs e)
        {
            if(mQVDataMgr == null || e == null)
            {
                return;
            }

            // Dispatches on the part of the item that was clicked; the index selects an entry in
            // LayoutDataList.
            QuickViewControl.TaskSource taskSource = e.TaskSource;
            int index = e.Index;
            switch (taskSource)
            {
                case QuickViewControl.TaskSource.LeftIcon:
                    {
                        // Makes the clicked layout current, then plots.
                        QuickViewManagerUtility.ActivateLayout(((LayoutsQuickViewDataManager)mQVDataMgr).LayoutDataList, index);
                        QuickViewManagerUtility.Plot();
                    }
                    break;
                case QuickViewControl.TaskSource.RightIcon:
                    {
                        // Publishes without using the index.
                        QuickViewManagerUtility.Publish();
                    }
                    break;
                case QuickViewControl.TaskSource.Thumbnail:
                    {
                        QuickViewManagerUtility.ActivateLayout( ((LayoutsQuickViewDataManager)mQVDataMgr).LayoutDataList, index);
                        // A thumbnail click re-enables the frame at once; the other cases wait for
                        // the next idle pass.
                        EnableQVFrame(true);
                    }
                    break;
                case QuickViewControl.TaskSource.TextLabel:
                    {
                        // TextLabel we need the updated text from QVCtl.
                        QuickViewControl.RenameTaskEventArgs land = null;
                        // land stays null unless the arguments are rename arguments; the index and
                        // the old and new names are read from land rather than from e.Index.
                        if (e is QuickViewControl.RenameTaskEventArgs)
                            land = e as QuickViewControl.RenameTaskEventArgs;

                        QuickViewControl layoutsCtrl  = (QuickViewControl)this.mQVFrame.Content;
                        if (layoutsCtrl != null)
                        {
                            List<QuickViewData> lq = ((LayoutsQuickViewDataManager)mQVDataMgr).LayoutDataList;
                            QuickViewManagerUtility.RenameLayout(this.mWih.Handle, lq, land.Index, land.OldName, land.NewName);
                        }
               }
                break;
            }
        }
    }
}

/*
 * Shows one quick view of the open drawings at level 0 and, at level 1, the layouts of one chosen
 * drawing. The manager is a singleton: GetInstance creates it on demand and QuickViewFrame_Closed
 * clears it, so the next call builds a new one. The QuickViewControl gets each level's items
 * through a delegate to DocumentsQuickViewDataManager.GetListBoxData. At level 1 that data manager
 * stores the chosen drawing's index and its layout list, and QuickViewDrawingsControl_PerformTask
 * reads both when a layout item is clicked. The preview size and pin state are kept in the
 * QVDRAWINGPREVIEWSIZE and QVDRAWINGPIN system variables.
 */
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Collections.Generic;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.Windows;

    /// <summary>
    /// The quick view of the open drawings (QVDRAWING): level 0 lists the drawings (thumbnail
    /// activates, the buttons save and close), level 1 the layouts of the drawing chosen
    /// (thumbnail activates drawing and layout, the buttons plot and publish). One instance at a
    /// time; it is dropped when its frame closes.
    /// </summary>
    internal class DocumentsQuickViewManager : QuickViewManager
    {
        /// <summary>
        /// Null until GetInstance runs, and set back to null once the frame has closed.
        /// </summary>
        static DocumentsQuickViewManager mSelf = null;

        public static DocumentsQuickViewManager GetInstance()
        {
            if (mSelf == null)
            {
                mSelf = new DocumentsQuickViewManager();
            }
            return mSelf;
        }

        DocumentsQuickViewManager() : base(2)
        {
            // The data manager is created here because the GetListBoxData delegate built in
            // InvokeQVCtrl needs it as its target.
            mQVDataMgr = new DocumentsQuickViewDataManager();
        }

        public override void InvokeQVCtrl()
        {
            base.InvokeQVCtrl();
            // The base call can leave mQVFrame null, and then nothing is built or shown.
            if (mQVFrame != null)
            {
                // The boxed value is unboxed as Int16 and then widened, because unboxing a boxed
                // Int16 straight to int throws.
                int size = (Int16)AcadApplication.GetSystemVariable("QVDRAWINGPREVIEWSIZE");
                QuickViewControl ctrl = new QuickViewControl(new QuickViewControl.GetListBoxData(mQVDataMgr.GetListBoxData), size);
                ctrl.PerformTask += new QuickViewControl.PerformTaskEventHandler(QuickViewDrawingsControl_PerformTask);
                mQVFrame.Content = ctrl;
                mQVFrame.Title = ResxResource.GetString("QV_DrawingsTitle");
                mQVFrame.Show();
                // Runs after Show so that the pin state of a newly opened control matches
                // QVDRAWINGPIN.
                UpdatePopupStyle();
            }
        }

        /// <summary>
        /// This override is empty, so none of the base class's closing logic runs for this view.
        /// </summary>
        protected override void QuickViewFrame_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        protected override void QuickViewFrame_Closed(object sender, EventArgs e)
        {
            try
            {
                if (mQVFrame != null)
                {
                    QuickViewControl ctrl = (QuickViewControl)mQVFrame.Content;
                    if (ctrl != null)
                    {
                        // Saves the size the user set with the mouse wheel, which the next
                        // InvokeQVCtrl reads back. Runtime exceptions are swallowed so that the
                        // base close and the singleton reset still run.
                        AcadApplication.SetSystemVariable("QVDRAWINGPREVIEWSIZE", ctrl.nMouseWheel);
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
            }
            base.QuickViewFrame_Closed(sender, e);
            // Cleared last, so GetInstance builds a new manager the next time the view opens.
            mSelf = null;
        }

        protected override void AcadApplication_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {
            base.AcadApplication_SystemVariableChanged(sender, e);
            // Only a change to QVDRAWINGPIN restyles the popup. The ordinal compare is
            // case-sensitive.
            if (e.Changed && string.CompareOrdinal(e.Name, "QVDRAWINGPIN") == 0)
            {
                UpdatePopupStyle();
            }
        }

        protected override void DocCollection_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            base.DocCollection_DocumentActivated(sender, e);
            // Switching documents marks the data as out of date.
            mUpdateData = true;
        }

        void UpdatePopupStyle()
        {
            if (mQVFrame == null || mQVFrame.Content == null)
            {
                return;
            }
            QuickViewControl ctrl = (QuickViewControl)mQVFrame.Content;
            // A value of 1 means pinned; any other value means unpinned.
            bool bPin = (short)AcadApplication.GetSystemVariable("QVDRAWINGPIN") == 1;
            // The control and the pin button are touched only when the state really changes.
            if (bPin != ctrl.IsPinned)
            {
                ctrl.IsPinned = bPin;
                UpdateQVPinButtonState(bPin);
            }
        }

        void QuickViewDrawingsControl_PerformTask(object sender, QuickViewControl.PerformTaskEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            // At level 0, e.Index is a drawing's position. At level 1 it is a layout's position,
            // so the drawing comes from ChosenDocument. For example, clicking the third layout of
            // the second drawing gives Level 1, Index 2 and ChosenDocument 1.
            Document doc = DocumentsQuickViewDataManager.GetDocument(e.Level == 0 ? e.Index : ((DocumentsQuickViewDataManager)mQVDataMgr).ChosenDocument);
            // A drawing closed since the list was built gives null, and the click is then ignored.
            if (doc == null)
            {
                return;
            }
            EnableQVFrame(false);
            if (e.Level == 0)
            {
                switch (e.TaskSource)
                {
                    case QuickViewControl.TaskSource.Thumbnail:
                        AcadApplication.DocumentManager.MdiActiveDocument = doc;
                        break;
                    case QuickViewControl.TaskSource.LeftIcon:
                        // The left button saves the drawing and the right button closes it. The
                        // underscore prefix sends the global command names.
                        QuickViewManagerUtility.RunCommand(doc, "_qsave", "", false, true, false);
                        break;
                    case QuickViewControl.TaskSource.RightIcon:
                        QuickViewManagerUtility.RunCommand(doc, "_close", "", true, false, false);
                        break;
                }
            }
            else
            {
                // Every level-1 action first activates the chosen drawing, because ActivateLayout,
                // Plot, Publish and RenameLayout all work on MdiActiveDocument.
                AcadApplication.DocumentManager.MdiActiveDocument = doc;
                List<QuickViewData> layouts = ((DocumentsQuickViewDataManager)mQVDataMgr).LayoutDataList;
                switch (e.TaskSource)
                {
                    case QuickViewControl.TaskSource.Thumbnail:
                        QuickViewManagerUtility.ActivateLayout(layouts, e.Index);
                        break;
                    case QuickViewControl.TaskSource.LeftIcon:
                        // Plot first switches to the clicked layout so that it plots that layout.
                        // Publish does not switch layouts.
                        QuickViewManagerUtility.ActivateLayout(layouts, e.Index);
                        QuickViewManagerUtility.Plot();
                        break;
                    case QuickViewControl.TaskSource.RightIcon:
                        QuickViewManagerUtility.Publish();
                        break;
                    case QuickViewControl.TaskSource.TextLabel:
                        // A rename arrives as the RenameTaskEventArgs subclass. Text-label clicks
                        // of any other kind are ignored.
                        QuickViewControl.RenameTaskEventArgs rename = e as QuickViewControl.RenameTaskEventArgs;
                        if (rename != null)
                        {
                            QuickViewManagerUtility.RenameLayout(mWih.Handle, layouts, rename.Index, rename.OldName, rename.NewName);
                        }
                        break;
                }
            }
            // Any task that gets this far marks the data as out of date.
            mUpdateData = true;
        }
    }

    /// <summary>
    /// Level 0: the open drawings in the order of the document manager; level 1: the layouts of
    /// the drawing at iPrevLevelItem.
    /// </summary>
    internal class DocumentsQuickViewDataManager : QuickViewDataManager
    {
        public List<QuickViewData> LayoutDataList { get; private set; }

        public int ChosenDocument { get; private set; }

        /// <summary>
        /// Walks the document manager in the same order that GetListBoxData numbers the drawings,
        /// so an index maps back to the same drawing. A negative or too-large index gives null.
        /// </summary>
        public static Document GetDocument(int index)
        {
            int i = 0;
            foreach (Document doc in AcadApplication.DocumentManager)
            {
                if (i++ == index)
                {
                    return doc;
                }
            }
            return null;
        }

        public override List<QuickViewData> GetListBoxData(int iLevel, int iPrevLevelItem)
        {
            List<QuickViewData> list = new List<QuickViewData>();
            if (iLevel == 0)
            {
                int index = 0;
                foreach (Document doc in AcadApplication.DocumentManager)
                {
                    // The index given here is the one that GetDocument and e.Index use later.
                    QuickViewData data = new QuickViewData(0, index++);
                    data.ImageName = Util.GetFileNameWithoutExtension(doc.Name, Autodesk.AutoCAD.ViewModel.DocumentSwitch.DocumentSwitchUtility.ExtensionsToRemoveList());
                    // HasChild lets the user drill down into the drawing's layouts at level 1.
                    data.HasChild = true;
                    // Every drawing shows the default model image, not a thumbnail of its own.
                    System.Drawing.Bitmap image = Util.GetDefaultImageBitmap(DefaultImageType.eModel);
                    data.Image = image == null ? null : QuickViewManagerUtility.CreateBitmapSourceFromBitmap(image);
                    list.Add(data);
                }
            }
            else if (iLevel == 1)
            {
                // Recorded so that level-1 clicks know which drawing they belong to. The list
                // stored in LayoutDataList is the same instance that is returned, so when
                // RenameLayout changes an item's name, the item the control shows changes too.
                ChosenDocument = iPrevLevelItem;
                QuickViewManagerUtility.AddQVDataForLayoutImages(list, GetDocument(iPrevLevelItem), iLevel);
                LayoutDataList = list;
            }
            // Any level other than 0 or 1 gets an empty list.
            return list;
        }
    }
}

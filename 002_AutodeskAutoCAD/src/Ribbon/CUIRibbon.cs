/*
 * Supplies list data for quick-view panels that show drawing layouts. The abstract base declares a
 * per-level data request plus release and idle hooks that do nothing by default. The layouts
 * manager builds data only for level 0 from the active document and keeps the built list so it can
 * later be refreshed in place or cleared. It also raises the owning manager's GettingListBoxData
 * flag while it works.
 */
using System.Collections.Generic;
using System.Windows;

using Autodesk.Windows;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Data;

using AcWin = Autodesk.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.Ribbon
{
    internal abstract class QuickViewDataManager
    {
        public abstract List<QuickViewData> GetListBoxData(int iLevel, int iPrevLevelItem);
        public virtual void FreeData()
        {
        }

        public virtual void OnIdle()
        {
        }

        protected QuickViewDataManager()
        {
        }
    }

    internal class LayoutsQuickViewDataManager : QuickViewDataManager
    {
        /// <summary>
        /// Null until GetListBoxData is called with level 0; each such call replaces it with a
        /// newly built list.
        /// </summary>
        private List<QuickViewData> mLayoutDataList;
        private LayoutsQuickViewManager mLayoutsQuickViewManager;

        public List<QuickViewData> LayoutDataList
        {
            get
            {
                return this.mLayoutDataList;
            }
        }

        public LayoutsQuickViewDataManager(LayoutsQuickViewManager layoutsQuickViewManager)
        {
            this.mLayoutsQuickViewManager = layoutsQuickViewManager;
        }

        /// <summary>
        /// Empties the stored list but keeps the reference, so LayoutDataList then returns an empty
        /// list rather than null.
        /// </summary>
        public override void FreeData()
        {
            base.FreeData();
            if (this.mLayoutDataList != null)
                this.mLayoutDataList.Clear();
        }

        /// <summary>
        /// Updates the images of the list kept from the last level-0 request for the current active
        /// document, with the owner's flag raised around the update.
        /// </summary>
        public void RefreshLayoutData(bool bRegenAll)
        {
            this.mLayoutsQuickViewManager.GettingListBoxData = true;
            Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
            QuickViewManagerUtility.UpdateQVDataForLayoutImages(this.mLayoutDataList, mdiActiveDocument, bRegenAll);
            this.mLayoutsQuickViewManager.GettingListBoxData = false;
        }

        /// <summary>
        /// Any level other than 0 returns a new empty list and leaves the stored list unchanged.
        /// For example, level 1 with any previous item yields no entries.
        /// </summary>
        public override List<QuickViewData> GetListBoxData(int iLevel, int iPrevLevelItem)
        {
            List<QuickViewData> list = new List<QuickViewData>();
            if (iLevel == 0)
            {
                this.mLayoutsQuickViewManager.GettingListBoxData = true;
                Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
                QuickViewManagerUtility.AddQVDataForLayoutImages(list, mdiActiveDocument, iLevel);
                // Images are updated straight away only when the owning manager's UpdateData asks
                // for it, and then without regenerating all of them.
                if (this.mLayoutsQuickViewManager.UpdateData)
                    QuickViewManagerUtility.UpdateQVDataForLayoutImages(list, mdiActiveDocument, false);
                this.mLayoutDataList = list;
                this.mLayoutsQuickViewManager.GettingListBoxData = false;
            }
            return list;
        }
    }
}

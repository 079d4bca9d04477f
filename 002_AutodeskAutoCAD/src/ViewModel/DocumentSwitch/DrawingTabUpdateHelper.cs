/*
 * Tracks the modified (DBMOD) state of every registered drawing window and pushes changes onto
 * each window's IsModified in batches during application idle. A DBMOD change or a call to
 * UpdateDocumentTabState compares the current DBMOD value with the saved state. When they differ,
 * it stores the new value, flags the entry and sets mUpdateOnIdle. The next Idle event copies
 * flagged values to the windows and clears the flags. The single instance is created on first use
 * of Instance and keeps its application event subscriptions from then on.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    internal class DrawingTabUpdateHelper
    {
        private static DrawingTabUpdateHelper mDrawingTabUpdateHelperInst;
        /// <summary>
        /// Set when any entry has a pending change, so the idle handler can skip the scan when
        /// nothing changed.
        /// </summary>
        private bool mUpdateOnIdle;
        /// <summary>
        /// Keyed by the window objects; each value holds the last seen modified state and whether
        /// it still has to be copied to the window.
        /// </summary>
        private Dictionary<DrawingWindowData, DrawingTabUpdateData> mDocumentList;

        private DrawingTabUpdateHelper()
        {
            mDocumentList = new Dictionary<DrawingWindowData, DrawingTabUpdateData>();
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SystemVariableChanged += new SystemVariableChangedEventHandler(AcadApplication_SystemVariableChanged);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += OnIdleUpdateDrawingTabs;
        }

        private void AcadApplication_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {
            // Only a DBMOD change triggers an update, and the update is applied to the current
            // document.
            if(e.Changed && e.Name.Equals("DBMOD", StringComparison.InvariantCultureIgnoreCase))
                UpdateDocumentTabState(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument);
        }
         
        private void OnIdleUpdateDrawingTabs(object sender, EventArgs e)
        {
            if (mUpdateOnIdle)
            {
                // The flag is cleared first. Flagged entries have their window updated and are
                // collected, and their flags are reset in a second pass after the enumeration
                // ends.
                mUpdateOnIdle = false;
                List<DrawingWindowData> keyList = new List<DrawingWindowData>();
                foreach(KeyValuePair<DrawingWindowData, DrawingTabUpdateData> wnd in mDocumentList)
                {
                    if (wnd.Value.UpdateNeeded)
                    {
                        if (wnd.Key.IsModified != wnd.Value.IsModified)
                            wnd.Key.IsModified = wnd.Value.IsModified;

                        keyList.Add(wnd.Key);
                    }
                }

                foreach (var key in keyList)
                {
                    var tempVal = mDocumentList[key];
                    tempVal.UpdateNeeded = false;
                }
            }
        }

        /// <summary>
        /// Does nothing for a null document or one with no registered window. DBMOD is read as a
        /// short and any nonzero value counts as modified. Example: with saved IsModified false and
        /// DBMOD 1, the entry is flagged with IsModified true; a later DBMOD 0 flags it back to
        /// false. AutoCAD runtime exceptions leave the saved state unchanged.
        /// </summary>
        public void UpdateDocumentTabState(Document doc)
        {
            if (doc != null)
            {
                DrawingWindowData mdiDrawingWindow = GetWindowData(doc);
                if(mdiDrawingWindow == null)
                    return;

                if (mDocumentList.ContainsKey(mdiDrawingWindow))
                {
                    try
                    {
                        bool isDrawingModified = (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("DBMOD") == 0 ? false : true;
                        DrawingTabUpdateData savedState;
                        if (mDocumentList.TryGetValue(mdiDrawingWindow, out savedState))
                        {
                            if (savedState.IsModified != isDrawingModified)
                            {
                                savedState.UpdateNeeded = true;
                                savedState.IsModified = isDrawingModified;
                                mDocumentList[mdiDrawingWindow] = savedState;
                                mUpdateOnIdle = true;
                            }
                        }
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception)
                    { }
                }
            }
        }

        /// <summary>
        /// Searches the registered windows linearly for the one whose Doc is this document, and
        /// returns null when none matches.
        /// </summary>
        private DrawingWindowData GetWindowData(Document doc)
        {
            DrawingWindowData dwd = null;
            foreach (DrawingWindowData wnd in mDocumentList.Keys)
            {
                if (wnd.Doc == doc)
                {
                    dwd = wnd;
                    break;
                }
            }

            return dwd;
        }

        /// <summary>
        /// Created lazily on first access, with no locking.
        /// </summary>
        public static DrawingTabUpdateHelper Instance
        {
            get
            {
                if (mDrawingTabUpdateHelperInst == null)
                {
                    mDrawingTabUpdateHelperInst = new DrawingTabUpdateHelper();
                }
                return mDrawingTabUpdateHelperInst;
            }
        }
        /// <summary>
        /// A new window starts as not modified with UpdateNeeded true. It is pushed on the next
        /// idle pass that runs after some change sets mUpdateOnIdle. Duplicate adds are ignored.
        /// </summary>
        public void AddDrawingData(DrawingWindowData newDrawingData)
        {
            if (!mDocumentList.ContainsKey(newDrawingData))
            {
                mDocumentList.Add(newDrawingData, new DrawingTabUpdateData(true, false));
            }
        }
        public void RemoveDrawingData(DrawingWindowData newDrawingData)
        {
            if(mDocumentList.ContainsKey(newDrawingData))
            {
                mDocumentList.Remove(newDrawingData);
            }
        }
    }
    /// <summary>
    /// Per-window saved state: IsModified is the last DBMOD-derived value, and UpdateNeeded marks
    /// it as not yet copied to the window.
    /// </summary>
    internal class DrawingTabUpdateData
    {
        public bool IsModified { get; set; }
        public bool UpdateNeeded { get; set; }
        public DrawingTabUpdateData(bool updateNeeded, bool isModified)
        {
            UpdateNeeded = updateNeeded;
            IsModified = isModified;
        }

    }
}

/*
 * Mirrors the application's document windows as file tabs, using two collections.
 * TabsDropDownCollection holds every tracked window in document-window order. TabsCollection holds
 * the leading subset whose measured widths fit the available tab space, and mCurrentTabItemsWidth
 * keeps the running width total through the UpdateTabWidth overloads. The constructor fills both
 * collections from the existing windows and then subscribes to window add/remove/move/replace,
 * activation, main-window resize, idle, system-variable and document-activation events, whose
 * handlers call the base class's UpdateTabs and UpdateVisibleTabs. Setting CurrentWindow records a
 * pending window; ActivatePendingTab selects and activates it, either at once or on the next idle
 * pass. Replacing a window takes two steps: mToBeReplacedWindowData queues old/new pairs, and
 * ReplaceDocumentWindow swaps them in, at once for non-drawing windows or once a drawing window
 * reports it has loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Features;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.Reactors;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.UserControls;
using System.Diagnostics;

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    /// <summary>
    /// TabsData for document windows: each base hook casts TabItemData with as to WindowData and
    /// treats any other item as absent, returning 0, false or doing nothing.
    /// </summary>
    class FileTabsData : TabsData
    {
        /// <summary>
        /// Set by the resize handler and cleared by the idle handler, so any number of resize
        /// events between two idle passes leads to a single recomputation of the visible tabs.
        /// </summary>
        private bool mbRefreshTabsCollection = false;
        /// <summary>
        /// Main-window width at the last refresh; the idle handler compares the current width
        /// against it to decide whether UpdateVisibleTabs is told the frame grew (true) or not
        /// (false).
        /// </summary>
        private double lastWidthMainFrame = Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.DeviceIndependentSize.Width;
        /// <summary>
        /// While true, a change of CurrentWindow only records the pending window and the idle
        /// handler activates it. The CurrentWindow setter clears it for any non-null value, but WPF
        /// bindings call SetValue directly and skip that setter, so a selection made through a
        /// binding leaves the flag as it is.
        /// </summary>
        private bool mbKeepActivationPending = true;
        /// <summary>
        /// DateTime ticks of the previous NewTab or NewDoc call; both handlers share it, so a click
        /// on either one within the threshold also suppresses the other.
        /// </summary>
        private long mPrevTicks = 0;

        private ICommand mNewTabCommand;
        private ICommand mQuickStartCommand;
        private ICommand mNewCommand;
        private ICommand mOpenCommand;
        private ICommand mSaveAllCommand;
        private ICommand mCloseAllCommand;
        private ICommand mCloseAllExceptThisCommand;

        /// <summary>
        /// Working copy rebuilt by CreateBindableTabCollection from the base's mNewTabCollection;
        /// it is edited in place and then assigned to TabsCollection as a whole.
        /// </summary>
        protected ObservableCollection<WindowData> mNewWindowTabCollection;

        // Dependency Property
        public static readonly DependencyProperty IsOEMReadOnlyProperty =
            DependencyProperty.Register("IsOEMReadOnly", typeof(bool), 
            typeof(FileTabsData), new PropertyMetadata(false));

        /// <summary>
        /// Read once in the constructor; later changes of the flag are not picked up.
        /// </summary>
        public bool IsOEMReadOnly
        {
            get 
            { 
                return (bool)GetValue(IsOEMReadOnlyProperty); 
            }
            set 
            { 
                SetValue(IsOEMReadOnlyProperty, value); 
            }
        }

        /// <summary>
        /// A WPF metadata default value is a single instance, so every FileTabsData that never
        /// assigns this property adds to the same collection.
        /// </summary>
        public static readonly DependencyProperty TabsDropDownCollectionProperty =
            DependencyProperty.Register("TabsDropDownCollection", typeof(ObservableCollection<WindowData>),
            typeof(FileTabsData), new PropertyMetadata(new ObservableCollection<WindowData>()));

        /// <summary>
        /// Every tracked window, in the same order as the document-window collection; drop indexes
        /// and moves are expressed in this order, and visible tabs are a subset of it.
        /// </summary>
        public ObservableCollection<WindowData> TabsDropDownCollection
        {
            get 
            { 
                return (ObservableCollection<WindowData>)GetValue(TabsDropDownCollectionProperty); 
            }
            set 
            { 
                SetValue(TabsDropDownCollectionProperty, value); 
            }
        }

        public static readonly DependencyProperty TabsCollectionProperty =
            DependencyProperty.Register("TabsCollection", typeof(ObservableCollection<WindowData>),
            typeof(FileTabsData), new PropertyMetadata(new ObservableCollection<WindowData>()));

        /// <summary>
        /// Replaced wholesale by AssignUpdatedTabCollection and DocumentWindowMoved, so consumers
        /// must follow the property rather than keep a reference to an old instance; it shares its
        /// metadata default instance in the same way as the drop-down list.
        /// </summary>
        public ObservableCollection<WindowData> TabsCollection
        {
            get 
            { 
                return (ObservableCollection<WindowData>)GetValue(TabsCollectionProperty); 
            }
            set 
            { 
                SetValue(TabsCollectionProperty, value);
            }
        }

        public static readonly DependencyProperty TabItemExceedsAvailableSpaceProperty =
            DependencyProperty.Register("TabItemExceedsAvailableSpace", typeof(bool),
            typeof(FileTabsData), new PropertyMetadata(false));

        /// <summary>
        /// True only when exactly one tab is visible and its measured width is larger than the
        /// available tab width; only UpdateTabItemExceedsAvailableSpaceProperty writes it.
        /// </summary>
        public bool TabItemExceedsAvailableSpace
        {
            get 
            { 
                return (bool)GetValue(TabItemExceedsAvailableSpaceProperty); 
            }
            private set 
            { 
                SetValue(TabItemExceedsAvailableSpaceProperty, value); 
            }
        }

        public static readonly DependencyProperty CanCloseProperty =
            DependencyProperty.Register("CanClose", typeof(bool),
            typeof(FileTabsData), new PropertyMetadata(false));

        /// <summary>
        /// Written by UpdateCanClose: false with no windows, true with two or more, and with
        /// exactly one it follows that window's own DocWindow.CanClose.
        /// </summary>
        public bool CanClose
        {
            get 
            { 
                return (bool)GetValue(CanCloseProperty); 
            }
            private set 
            { 
                SetValue(CanCloseProperty, value); 
            }
        }

        public static readonly DependencyProperty CanSaveAllProperty =
            DependencyProperty.Register("CanSaveAll", typeof(bool),
            typeof(FileTabsData), new PropertyMetadata(false));

        /// <summary>
        /// Written by UpdateCanSaveAll: true as soon as any tracked window is a drawing window.
        /// </summary>
        public bool CanSaveAll
        {
            get 
            { 
                return (bool)GetValue(CanSaveAllProperty); 
            }
            private set 
            { 
                SetValue(CanSaveAllProperty, value); 
            }
        }

        public static readonly DependencyProperty IsPreviewHorizontalListProperty =
            DependencyProperty.Register("IsPreviewHorizontalList", typeof(bool),
            typeof(FileTabsData), new PropertyMetadata(true));

        /// <summary>
        /// Taken from the FILETABPREVIEW system variable in the constructor, where any non-zero
        /// value means true.
        /// </summary>
        public bool IsPreviewHorizontalList
        {
            get 
            { 
                return (bool)GetValue(IsPreviewHorizontalListProperty); 
            }
            set 
            { 
                SetValue(IsPreviewHorizontalListProperty, value); 
            }
        }

        public static readonly DependencyProperty IsQuiescentProperty =
            DependencyProperty.Register("IsQuiescent", typeof(bool),
            typeof(FileTabsData), new PropertyMetadata(true));

        /// <summary>
        /// Cleared whenever drawing window data is created, and set again when a drawing window
        /// reports it has loaded, when a window is removed, or at the end of construction.
        /// </summary>
        public bool IsQuiescent
        {
            get 
            { 
                return (bool)GetValue(IsQuiescentProperty); 
            }
            set 
            { 
                SetValue(IsQuiescentProperty, value);
            }
        }

        public static readonly DependencyProperty IsTextEditorOffProperty =
            DependencyProperty.Register("IsTextEditorOff", typeof(bool),
            typeof(FileTabsData), new PropertyMetadata(true));

        public bool IsTextEditorOff
        {
            get { return (bool)GetValue(IsTextEditorOffProperty); }
            set { SetValue(IsTextEditorOffProperty, value); }
        }

        /// <summary>
        /// Static, so it is shared by every instance. While true, the CurrentWindow setter discards
        /// assignments; DocumentWindowMoved and ReplaceDocumentWindow raise it around their
        /// collection swaps.
        /// </summary>
        public static bool DisableCurrentWindowBinding { get; set; }

        public static readonly DependencyProperty CurrentWindowProperty =
            DependencyProperty.Register("CurrentWindow", typeof(WindowData), typeof(FileTabsData),
            new PropertyMetadata(new PropertyChangedCallback(OnCurrentWindowChanged)));

        /// <summary>
        /// SaveAllCommand only sets this to true; this class performs no save and never resets it.
        /// </summary>
        public bool SaveAllPending { get; set; }
        /// <summary>
        /// CloseAllExceptThisCommand stores its parameter here, or null when the parameter is not a
        /// WindowData; this class closes nothing for it.
        /// </summary>
        public WindowData WindowToBeRetained { get; set; }

        /// <summary>
        /// Window waiting for ActivatePendingTab; cleared only after an activation succeeds, so a
        /// failed attempt is retried on the next idle pass.
        /// </summary>
        private WindowData mCurrentPendingWindow = null;
        /// <summary>
        /// Old window data mapped to the data built for the window that replaces it;
        /// ReplaceDocumentWindow empties it, and DocumentWindowRemoved drops a pair whose new
        /// window goes away first.
        /// </summary>
        private Dictionary<WindowData, WindowData> mToBeReplacedWindowData = null;

        public WindowData CurrentWindow
        {
            get 
            { 
                return (WindowData)GetValue(CurrentWindowProperty); 
            }
            set
            {
                // Assignments made while the collections are being swapped are dropped entirely,
                // and mbKeepActivationPending is left untouched.
                if (DisableCurrentWindowBinding)
                {
                    return;
                }

                // A non-null assignment through this setter makes the change callback activate the
                // tab immediately instead of waiting for idle.
                if (value != null)
                {
                    mbKeepActivationPending = false;
                }
                SetValue(CurrentWindowProperty, value);
            }
        }

        // Constructor
        public FileTabsData()
        {
            // Resets the static flag, which could otherwise have been left set by another
            // instance.
            DisableCurrentWindowBinding = false;
            mToBeReplacedWindowData = new Dictionary<WindowData, WindowData>();            
            
            IsOEMReadOnly = Utils.IsFlagOn(276u, false);

            // Generate initial collections
            DocumentWindowCollection docWindowCollection = Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection;
            // Existing windows are added in window order, so the first ones that fit become
            // visible tabs and the rest appear only in the drop-down.
            foreach (DocumentWindow docWindow in docWindowCollection)
            {
                WindowData windowData = CreateWindowDataFromDocWindow(docWindow);

                if (windowData != null)
                {
                    AddWindowData(windowData);
                    if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.ActiveDocumentWindow == docWindow)
                    {
                        // Because this goes through the setter, the pending flag is cleared and
                        // the active window's tab is activated during construction.
                        CurrentWindow = windowData;
                    }
                }
            }

            Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(DocumentWindowCollectionChanged);
            Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.DocumentWindowActivated += new DocumentWindowActivatedEventHandler(DocumentWindowActivated);
            ApplicationEventManager.Instance().ApplicationMainWindowSized += new ApplicationMainWindowSizedEventHandler(ApplicationEventManager_ApplicationMainWindowMovedSized);
            // Idle drives the deferred work: pending tab activation on every pass, and
            // recomputation of the visible tabs after a resize.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += new EventHandler(AcadApplication_Idle);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SystemVariableChanged += new SystemVariableChangedEventHandler(AcadApplication_SystemVariableChanged);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated += new DocumentCollectionEventHandler(DocumentManager_DocumentActivated);

            // These derive the initial overflow, width, close and save-all states from the
            // collections just built.
            UpdateOverflowButtonVisibility();
            UpdateTabItemExceedsAvailableSpaceProperty();
            UpdateCanClose();
            UpdateCanSaveAll();
            UpdateCanCloseAllExceptThis();

            try
            {
                // The unboxing cast throws unless the variable's value is a boxed short; any
                // failure is only traced.
                short val = (short)SystemObjects.Variables["FILETABPREVIEW"].Value;
                // For example, a value of 0 gives a non-horizontal preview list and 1 or 2 gives a
                // horizontal one.
                IsPreviewHorizontalList = (val != 0) ? true : false;
                IsQuiescent = true;
            }
            catch(System.Exception e)
            {
                // On failure IsPreviewHorizontalList keeps its default of true.
                Trace.TraceInformation(e.ToString());
            }
        }

        /// <summary>
        /// Every window goes into the drop-down list, and it becomes a visible tab only if the
        /// widths strictly fit. Example: with 300 used of 500 available, a 150-wide tab is shown
        /// (450 &lt; 500) and the total becomes 450; the next 150-wide tab gives 600, so that
        /// window stays only in the drop-down.
        /// </summary>
        private void AddWindowData(WindowData windowData)
        {
            TabsDropDownCollection.Add(windowData);
            double newTabItemWidth = DocumentSwitchControl.GetTabItemWidth(windowData.Title,
                windowData.IsDrawingPartiallyLoaded, windowData.IsReadOnly,
                windowData.IsModified);
            if (mCurrentTabItemsWidth + newTabItemWidth < mTabItemsTotalAvailableWidth)
            {
                TabsCollection.Add(windowData);
                mCurrentTabItemsWidth += newTabItemWidth;
            }
        }

        #region Commands

        /// <summary>
        /// Each command property creates its delegate command on first access and returns the same
        /// cached instance afterwards.
        /// </summary>
        public ICommand QuickStartCommand
        {
            get
            {
                if (mQuickStartCommand == null)
                    mQuickStartCommand = Util.CreateDelegateCommand(QuickStart);
                return mQuickStartCommand;
            }
        }

        public ICommand NewTabCommand
        {
            get
            {
                if (mNewTabCommand == null)
                    mNewTabCommand = Util.CreateDelegateCommand(NewTab);
                return mNewTabCommand;
            }
        }

        public ICommand NewCommand
        {
            get
            {
                if (mNewCommand == null)
                    mNewCommand = Util.CreateDelegateCommand(NewDoc);
                return mNewCommand;
            }
        }

        public ICommand OpenCommand
        {
            get
            {
                if (mOpenCommand == null)
                    mOpenCommand = Util.CreateDelegateCommand(OpenDoc);
                return mOpenCommand;
            }
        }

        public ICommand SaveAllCommand
        {
            get
            {
                if (mSaveAllCommand == null)
                    mSaveAllCommand = Util.CreateDelegateCommand(SaveAllDocs);
                return mSaveAllCommand;
            }
        }

        public ICommand CloseAllCommand
        {
            get
            {
                if (mCloseAllCommand == null)
                    mCloseAllCommand = Util.CreateDelegateCommand(CloseAllDocs);
                return mCloseAllCommand;
            }
        }

        public ICommand CloseAllExceptThisCommand
        {
            get
            {
                if (mCloseAllExceptThisCommand == null)
                    mCloseAllExceptThisCommand = Util.CreateDelegateCommand(CloseAllExceptThisDoc);
                return mCloseAllExceptThisCommand;
            }
        }

        #endregion

        #region TabsData Implementation

        public override void DropTab(List<TabItemData> draggedTab, int targetWindowIndex)
        {
            // Empty or multi-item drags are ignored; the assert reports multi-item drags only in
            // debug builds.
            if (draggedTab == null || draggedTab.Count == 0)
            {
                return;
            }
            Debug.Assert(draggedTab.Count == 1, "Dragging multiple windows not currently supported");
            if(draggedTab.Count != 1)
            {
                return;
            }

            // A dragged item that is not a WindowData becomes null, its IndexOf is -1, and the
            // final null check skips the move.
            WindowData draggedWindow = draggedTab[0] as WindowData;
            // Only a drop onto an existing visible tab can move anything.
            if (targetWindowIndex >= TabsCollection.Count)
            {
                return;
            }
            // nothing to do if dragging onto itself
            if (TabsCollection.IndexOf(draggedWindow) == targetWindowIndex)
            {
                return;
            }
            WindowData targetWindow = TabsCollection[targetWindowIndex];
            // Visible and drop-down positions differ once tabs overflow, and MoveDocumentWindow
            // works in document-window order, so the target's drop-down index is used.
            int targetWindowDropdownIndex = TabsDropDownCollection.IndexOf(targetWindow);

            // move doc window in the collection
            if (draggedWindow != null)
            {
                // The tab collections are not touched here; any reordering happens in
                // DocumentWindowMoved when the window collection reports a Move.
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.MoveDocumentWindow(draggedWindow.DocWindow, targetWindowDropdownIndex);
            }
        }

        // Check if a dragged element can be dropped over a particular drop target
        public override bool IsDropAllowed(UIElement draggedElt, UIElement dropTarget)
        {
            // Both dragged and drop target must be in the same root element (i.e. same window)
            if (Util.FindParentByName(draggedElt, "rootGrid") != Util.FindParentByName(dropTarget, "rootGrid")
                && Util.FindParentByName(draggedElt, "rootGrid") != dropTarget)
            {
                // Dragged element and drop target must have the same element named rootGrid above
                // them, except that a drop directly onto the dragged element's rootGrid is also
                // allowed.
                return false;
            }

            return true;
        }

        protected override double GetTabItemsTotalAvailableWidth()
        {
            // Returns the control's current measurement; the idle handler stores a fresh copy of
            // it in mTabItemsTotalAvailableWidth after a resize.
            return DocumentSwitchControl.GetTotalAvailableTabSpace();
        }

        protected override double GetTabItemWidth(TabItemData tabtabItemData)
        {
            // Items that are not windows have zero width.
            WindowData windowData = tabtabItemData as WindowData;
            if (windowData == null)
            {
                return 0;
            }
            return DocumentSwitchControl.GetTabItemWidth(windowData.Title,
                windowData.IsDrawingPartiallyLoaded, windowData.IsReadOnly,
                windowData.IsModified);
        }

        protected override TabItemData GetCurrentTabItem()
        {
            return CurrentWindow;
        }

        /// <summary>
        /// Adjusts the running width total through the private overload; non-window items return 0
        /// and leave the total unchanged.
        /// </summary>
        protected override double UpdateTabWidth(TabItemData tabtabItemData, bool remove)
        {
            if (tabtabItemData != null)
            {
                WindowData windowData = tabtabItemData as WindowData;
                if (windowData != null)
                {
                    return UpdateTabWidth(windowData, remove);
                }
            }
            return 0;
        }

        protected override void CreateNewTabCollection()
        {
            // Snapshots the visible and drop-down lists as base-typed collections so the base
            // class can rearrange its copies without touching the bound ones.
            mNewTabCollection = new ObservableCollection<TabItemData>();
            foreach (WindowData windowData in TabsCollection)
            {
                mNewTabCollection.Add(windowData);
            }
        }

        protected override void CreateNewDropDownCollection()
        {
            mDropDownCollection = new ObservableCollection<TabItemData>();
            foreach (WindowData windowData in TabsDropDownCollection)
            {
                mDropDownCollection.Add(windowData);
            }
        }

        protected override void CreateBindableTabCollection()
        {
            // With no base snapshot, mNewWindowTabCollection keeps whatever it held before.
            if (mNewTabCollection != null)
            {
                mNewWindowTabCollection = new ObservableCollection<WindowData>();
                foreach (WindowData windowData in mNewTabCollection)
                {
                    mNewWindowTabCollection.Add(windowData);
                }
            }
        }

        protected override void AssignUpdatedTabCollection()
        {
            // Publishes the rebuilt list as a new instance instead of editing the bound collection
            // item by item.
            TabsCollection = mNewWindowTabCollection;
        }

        protected override void AddToDropDown(TabItemData tabtabItemData)
        {
            WindowData windowData = tabtabItemData as WindowData;
            if (windowData != null)
            {
                TabsDropDownCollection.Add(windowData);
            }
        }

        protected override bool IsInDropDown(TabItemData tabtabItemData)
        {
            WindowData windowData = tabtabItemData as WindowData;
            // Membership follows the collection's Contains; a non-window item is never reported as
            // present.
            return windowData != null ? TabsDropDownCollection.Contains(windowData) : false;
        }

        protected override bool IsInTab(TabItemData tabtabItemData)
        {
            WindowData windowData = tabtabItemData as WindowData;
            return windowData != null ? TabsCollection.Contains(windowData) : false;
        }

        protected override void AddToTab(TabItemData tabtabItemData)
        {
            WindowData windowData = tabtabItemData as WindowData;
            if (windowData != null)
            {
                TabsCollection.Add(windowData);
            }
        }

        protected override void RemoveFromTab(TabItemData tabtabItemData)
        {
            WindowData windowData = tabtabItemData as WindowData;
            if (windowData != null)
            {
                TabsCollection.Remove(windowData);
            }
        }

        /// <summary>
        /// Counts come from the bound collections rather than the base class's working copies.
        /// </summary>
        protected override int GetTabsCount()
        {
            return TabsCollection.Count;
        }

        protected override int GetDropDownItemsCount()
        {
            return TabsDropDownCollection.Count;
        }

        protected override void RemoveFromDropDown(TabItemData tabItemData)
        {
            WindowData windowData = tabItemData as WindowData;
            if (windowData != null)
            {
                TabsDropDownCollection.Remove(windowData);
            }
        }

        protected override bool IsNextToLastTab(TabItemData tabItemData)
        {
            WindowData windowData = tabItemData as WindowData;
            if (windowData != null)
            {
                // Example: if the last visible tab sits at drop-down index 3, a window at index 4
                // is the next one after the visible tabs and gets true, as does a window at index
                // 0. A window missing from the drop-down has index -1 and gets false.
                int activeDocumentIndex = TabsDropDownCollection.IndexOf(windowData);

                // if it is the first in the dropdown or
                // if it is the last tab in the visible list. The tab after that is the new one found in the dropdown list
                if (activeDocumentIndex == 0 
                    || activeDocumentIndex == (this.GetTabDrawingDropdownIdx<WindowData>(TabLocation.Last, TabsCollection, TabsDropDownCollection) + 1))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion


        private void UpdateCanCloseAllExceptThis()
        {
            Util.DelegateCommand cmd = CloseAllExceptThisCommand as Util.DelegateCommand;
            if (cmd != null)
            {
                // Depends on visible tabs only: one visible tab with others left in the drop-down
                // still disables the command.
                if (TabsCollection.Count == 1)
                {
                    cmd.IsEnabled = false;
                }
                else
                {
                    cmd.IsEnabled = true;
                }
            }
        }

        // Determine if File Tab should be visible
        private void UpdateCanClose()
        {
            // A single window's closability is read later through the dispatcher, so CanClose can
            // briefly keep its old value after this returns.
            if (TabsDropDownCollection.Count == 0)
            {
                CanClose = false;
            }
            else if(TabsDropDownCollection.Count > 1)
            {
                CanClose = true;
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The list may have changed before the deferred call runs, hence
                    // FirstOrDefault and the null check.
                    WindowData windowData = TabsDropDownCollection.FirstOrDefault();
                    CanClose = windowData != null ? windowData.DocWindow.CanClose : false;
                }));
            }
        }

        // Determine whether Save All can be enabled or disable based on drop down collection
        private void UpdateCanSaveAll()
        {
            // Stops at the first drawing window; non-drawing windows alone leave Save All
            // disabled.
            foreach (WindowData windowData in TabsDropDownCollection)
            {
                if (windowData is DrawingWindowData)
                {
                    CanSaveAll = true;
                    return;
                }
            }
            CanSaveAll = false;
        }

        #region Command Handlers

        private void QuickStart()
        {
            // Always opens a blank document window, without checking NEWTABMODE.
            DocumentWindowUtil.CreateNewDocumentWindow();
        }

        private void NewTab()
        {
            // DateTime ticks are 100 ns, so the double-click time in milliseconds is multiplied by
            // 10000 to get ticks.
            long ticks = System.DateTime.Now.Ticks;
            long tickDelta = ticks - mPrevTicks;
            mPrevTicks = ticks;

            //prevent unintentional triggering of the new tab commend in case of 
            //double-clicking into free area on the widget bar. IT TAKES TWICE AS LONG
            //BECAUSE OF THE TIGGERING OF "onTabItemMouseDown", "onTabItemSelectionChanged"
            long deltaThresh = System.Windows.Forms.SystemInformation.DoubleClickTime * 10000 * 2;

            // Example: with a 500 ms double-click time the threshold is 500 × 10000 × 2 =
            // 10,000,000 ticks, so a second call within one second of the previous one does
            // nothing; the timestamp is still updated, so repeated fast clicks keep suppressing
            // each other.
            if (tickDelta < deltaThresh)
                return;

            // A NEWTABMODE value of 1 opens a new tab; any other value creates a new document.
            if (((short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("NEWTABMODE")) == 1)
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                // With no active document, or when the _newtab command is not allowed, a blank
                // document window is created directly instead of running the command.
                if (doc != null && Utils.IsNewTabCommandAllowed())
                {
                    Util.RunCommand(doc, "_newtab", "", false);
                }
                else
                {
                    // Blank tab should be exempt from writenotify and others pertain to the exisint doc
                    DocumentWindowUtil.CreateNewDocumentWindow();
                }
            }
            else
            {
                Utils.NewDocument();
            }
        }

        /// <summary>
        /// From Quick Access
        /// </summary>
        private void NewDoc()
        {
            long ticks = System.DateTime.Now.Ticks;
            long tickDelta = ticks - mPrevTicks;
            mPrevTicks = ticks;

            //prevent unintentional triggering of the new button
            long deltaThresh = System.Windows.Forms.SystemInformation.DoubleClickTime * 10000 * 2;

            // Uses the same threshold and the same shared timestamp as NewTab.
            if (tickDelta < deltaThresh)
                return;

            Utils.NewDocument();
        }

        private void OpenDoc()
        {
            Utils.OpenDocument();
        }

        private void SaveAllDocs()
        {
            SaveAllPending = true;
            return;
        }

        private void CloseAllDocs()
        {
            List<WindowData> drawingWindows = new List<WindowData>();
            // Copied first because closing windows removes entries from TabsDropDownCollection
            // while the loops run.
            drawingWindows.AddRange(TabsDropDownCollection);

            // For drawings, use the 'CLOSEALL' utility command so any in-process commands can be handled correctly
            // ('PLOT' command must be cancelled and cleaned up before drawing can be closed)
            foreach (WindowData windowData in drawingWindows)
            {
                DrawingWindowData drawingData = windowData as DrawingWindowData;
                if (drawingData != null)
                {
                    Document doc = drawingData.Doc;
                    if (doc != null)
                    {
                        // A single _closeall run on the first drawing that has a Document closes
                        // all documents, so the method returns after issuing it.
                        Util.RunCommand(doc, "_closeall", "", false, true, false);
                        return;
                    }
                }
            }

            // For non-drawings, simply call Close()
            foreach (WindowData windowData in drawingWindows)
            {
                // Reached only when no drawing window has a Document; every window, drawing or
                // not, then gets Close().
                windowData.Close();
            }
        }

        private void CloseAllExceptThisDoc(object parameter)
        {
            WindowToBeRetained = parameter as WindowData;
        }

        #endregion

        #region Dependency Property Change Handlers

        private static void OnCurrentWindowChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A static callback from the dependency property, forwarded to the instance that owns
            // the changed value.
            FileTabsData ftd = sender as FileTabsData;
            if (ftd != null)
            {
                ftd.OnCurrentWindowChanged();
            }
        }

        private void OnCurrentWindowChanged()
        {
            // A null CurrentWindow clears nothing and activates nothing.
            if (CurrentWindow != null)
            {
                // Clears the selection on every tracked window, hidden ones included, so exactly
                // one window stays marked as selected.
                ResetIsSelected();

                CurrentWindow.IsSelected = true;

                // Defer changing tab visibility and activating this window until idle time
                mCurrentPendingWindow = CurrentWindow;
                // While the flag is set, activation waits for AcadApplication_Idle, which calls
                // ActivatePendingTab on every pass.
                if(!mbKeepActivationPending)
                    ActivatePendingTab();
            }
        }

        // Reset 
        private void ResetIsSelected()
        {
            foreach (WindowData w in TabsDropDownCollection)
            { // mark it as unselected if it is selected                
                w.IsSelected = false;
            }
        }

        public void ActivatePendingTab()
        {
            // Raised before anything else so that an early return leaves later selections deferred
            // to idle; the CurrentWindow assignment below clears it again.
            mbKeepActivationPending = true;

            WindowData pendingWindow = mCurrentPendingWindow;
            // A window disposed while it was waiting is dropped, although mCurrentPendingWindow
            // keeps pointing at it.
            if (pendingWindow == null || pendingWindow.IsDisposed)
            {
                return;
            }

            // Returning keeps the pending window, so the next idle pass retries once the left
            // button has been released.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                return;
            }

            // The tab is made visible first, then the property and the real window are brought
            // into line, and the width flag is refreshed last because the visible set may have
            // changed.
            UpdateTabs(TabAction.Activate, pendingWindow, true);
            CurrentWindow = pendingWindow;
            // Activate is skipped when the window is already active.
            if (!pendingWindow.IsActive())
                pendingWindow.Activate();
            UpdateTabItemExceedsAvailableSpaceProperty();
            mCurrentPendingWindow = null;
        }

        #endregion

        #region Event Handlers

        private void DocumentWindowCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only single-item notifications are handled; Reset and multi-item changes leave the
            // tab collections as they are.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems.Count == 1)
                {
                    DocumentWindow window = e.NewItems[0] as DocumentWindow;
                    if (window != null)
                    {
                        DocumentWindowCreated(window);
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems.Count == 1)
                {
                    DocumentWindow window = e.OldItems[0] as DocumentWindow;
                    if (window != null)
                    {
                        DocumentWindowRemoved(window);
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move)
            {
                if (e.OldItems.Count == 1)
                {
                    DocumentWindow window = e.OldItems[0] as DocumentWindow;
                    if (window != null)
                    {
                        DocumentWindowMoved(window, e.NewStartingIndex);
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
            {
                if (e.OldItems.Count == 1 && e.NewItems.Count == 1)
                {
                    DocumentWindow windowToBeReplaced = e.OldItems[0] as DocumentWindow;
                    DocumentWindow newWindow = e.NewItems[0] as DocumentWindow;
                    if (windowToBeReplaced != null && newWindow != null)
                    {
                        DocumentWindowToBeReplaced(windowToBeReplaced, newWindow);
                    }
                }
            }

            // Runs for every notification, including the ones that are ignored above.
            UpdateCanCloseAllExceptThis();
        }

        private void DocumentWindowCreated(DocumentWindow createdWindow)
        {
            // When non-drawing documents are disabled, such windows get no tab at all.
            if (Utils.IsNonDrawingDocumentDisabled() &&
                !(createdWindow is Autodesk.AutoCAD.Windows.DrawingDocumentWindow))
            {
                return;
            }

            if (createdWindow == null)
            {
                return;
            }
            string name = createdWindow.Title;
            if (string.IsNullOrEmpty(name))
            {
                // A window without a title gets no tab; a later notification for it is not awaited
                // here.
                return;
            }

            // For a drawing window this also clears IsQuiescent and attaches its save, layout and
            // loaded handlers.
            WindowData windowData = CreateWindowDataFromDocWindow(createdWindow);
            UpdateTabs(TabAction.AddShowNew, windowData, true);
            UpdateTabItemExceedsAvailableSpaceProperty();
            UpdateCanClose();
            UpdateCanSaveAll();
        }

        private void DocumentWindowRemoved(DocumentWindow removedWindow)
        {
            // Re-evaluate the existing collections and update/reset them.
            bool bRemoved = false;
            // Removes only the first matching entry, even if more than one entry shares the
            // window.
            foreach (WindowData windowData in TabsDropDownCollection.Where(w => w.DocWindow == removedWindow))
            {
                RemoveWindowData(windowData);
                bRemoved = true;
                break;
            }

            if (!bRemoved)
            {
                // The removed window may be the new half of a queued replacement that never
                // completed; the old entry is then removed from the tabs and the unused new data
                // is disposed.
                foreach (WindowData windowData in mToBeReplacedWindowData.Keys)
                {
                    WindowData newWindowData = mToBeReplacedWindowData[windowData];
                    if (newWindowData != null && newWindowData.DocWindow == removedWindow)
                    {
                        RemoveWindowData(windowData);
                        newWindowData.Dispose();
                        // The dictionary is modified during enumeration, which is only safe
                        // because the loop breaks immediately afterwards.
                        mToBeReplacedWindowData.Remove(windowData);
                        break;
                    }
                }
            }

            UpdateOverflowButtonVisibility();
            UpdateTabItemExceedsAvailableSpaceProperty();
            UpdateCanClose();
            UpdateCanSaveAll();

            //  Create a quiescence state so that we defer execution of "UpdateVisibleTab" to "FileTabs_WindowLoaded"
            //  when a new window is created.  A Window contains two windows: parent and child. We need to first wait the 
            //  first window to be delete,  followed by the second window.
            IsQuiescent = true;
        }

        private void RemoveWindowData(WindowData windowData)
        {
            // Detaches the save and layout handlers attached in CreateWindowDataFromDocWindow
            // before the data is disposed.
            DrawingWindowData drawingWindowData = windowData as DrawingWindowData;
            if (drawingWindowData != null)
            {
                drawingWindowData.DrawingSaveComplete -= new EventHandler(FileTabs_DrawingSaveComplete);
                drawingWindowData.LayoutActivated -= new LayoutActivatedEventHandler(FileTabs_LayoutActivated);
            }

            // The base class removes the entry while the object is still intact; it is disposed
            // only afterwards.
            UpdateTabs(TabAction.Delete, windowData, true);

            windowData.Dispose();
        }

        private void DocumentWindowMoved(DocumentWindow movedWindow, int newIndex)
        {
            // A window without a tab entry, for example a filtered non-drawing window, is ignored.
            WindowData movedWindowData = TabsDropDownCollection.FirstOrDefault(w => w.DocWindow == movedWindow);
            if (movedWindowData == null)
            {
                return;
            }

            int oldIndex = TabsDropDownCollection.IndexOf(movedWindowData);
            int newDropDownIndex = newIndex;

            // The entry currently at the destination index, before the move, is the reference
            // point for the visible list.
            WindowData newTargetWindowData = TabsDropDownCollection[newDropDownIndex];
            if (newTargetWindowData == null)
            {
                return;
            }

            if (oldIndex < 0 || newDropDownIndex < 0)
            {
                return;
            }
            // A no-op move changes nothing and leaves DisableCurrentWindowBinding untouched.
            if (oldIndex == newDropDownIndex)
            {
                return;
            }

            // Blocks CurrentWindow assignments while both collections are rebuilt and reassigned.
            DisableCurrentWindowBinding = true;

            // create new updated collection
            CreateBindableTabCollection();

            // update DropDown collection
            TabsDropDownCollection.Move(oldIndex, newDropDownIndex);

            // This would effectively move the tab to the right when the movedWindow.DocSeqNumber
            // is greater than newTargetWindowData.DocSeqNumber or it would move the tab to the left
            bool bBoth = mNewWindowTabCollection.Contains(movedWindowData);
            // The three cases depend on whether the moved window and the destination window are
            // visible tabs.
            bool bNewTargetInVisibleTabs = mNewWindowTabCollection.Contains(newTargetWindowData);
            int oldVisibleIndex = mNewWindowTabCollection.IndexOf(movedWindowData);
            int newVisibleIndex = mNewWindowTabCollection.IndexOf(newTargetWindowData);
            bool mbForceUpdateVisibleTab = false;

            // Both visible: a plain reorder. Example: with visible tabs A,B,C,D, moving A onto C
            // gives B,C,A,D.
            if (bBoth == true && bNewTargetInVisibleTabs != false)
            {
                mNewWindowTabCollection.Move(oldVisibleIndex, newVisibleIndex);
            }
            // This would effectively truncate the last tab from the visible collection
            // so that we can swap it from the drop down collection during update.
            else if (bBoth == true)
            {
                // Moved out past the visible range: the tab is dropped here, and the following
                // UpdateVisibleTabs call refills the free space from the drop-down.
                mNewWindowTabCollection.RemoveAt(oldVisibleIndex);
            }
            // This would effectively insert the movedWindowData into the visible collection
            // to be swapped with the last tab from the drop down.
            else if (bNewTargetInVisibleTabs == true)
            {
                // Moved into the visible range from the drop-down: the tab is inserted ahead of
                // the destination tab, and UpdateVisibleTabs is then called with false.
                mNewWindowTabCollection.Insert(newVisibleIndex, movedWindowData);
                mbForceUpdateVisibleTab = true;
            }

            // assign new updated collection
            TabsCollection = mNewWindowTabCollection;
            // Cleared so that this snapshot is not used again by a later
            // CreateBindableTabCollection.
            mNewTabCollection = null;

            DisableCurrentWindowBinding = false;

            // Update visible tabs
            UpdateVisibleTabs(!mbForceUpdateVisibleTab);
        }

        private void DocumentWindowToBeReplaced(DocumentWindow windowToBeReplaced, DocumentWindow newWindow)
        {
            WindowData windowToBeReplacedData = TabsDropDownCollection.FirstOrDefault(w => w.DocWindow == windowToBeReplaced);

            // Replacement of a window that has no tab entry is ignored.
            if (windowToBeReplacedData == null || newWindow == null)
            {
                return;
            }

            WindowData newWindowData = CreateWindowDataFromDocWindow(newWindow);
            // Each old window can be queued only once until ReplaceDocumentWindow clears the map,
            // because Dictionary.Add throws on a duplicate key.
            mToBeReplacedWindowData.Add(windowToBeReplacedData, newWindowData);

            // A non-drawing replacement is swapped in at once; a drawing replacement waits for its
            // DrawingWindowLoaded event, which calls ReplaceDocumentWindow.
            if (newWindowData is NonDrawingWindowData)
            {
                ReplaceDocumentWindow();
            }
        }

        private void ReplaceDocumentWindow()
        {
            // No download/sketch-up dlg when loading drawing file
            // Replace old windowData from dropdown/visible tabs
            foreach (WindowData windowToBeReplacedData in mToBeReplacedWindowData.Keys)
            {
                if (windowToBeReplacedData == null)
                {
                    continue;
                }
                WindowData newWindowData = mToBeReplacedWindowData[windowToBeReplacedData];
                if (newWindowData == null)
                {
                    continue;
                }
                // The replacement keeps the old window's position in both lists.
                int dropDownIndex = TabsDropDownCollection.IndexOf(windowToBeReplacedData);
                int visibleIndex = TabsCollection.IndexOf(windowToBeReplacedData);

                // An old window that is not both listed and visible is skipped, and the loop goes
                // on with the other queued entries.
                if (dropDownIndex < 0 || visibleIndex < 0)
                {
                    continue;
                }

                // Subtracts the old tab's width and adds the new one's to the running total.
                // Example: 180 replaced by 120 frees 60 units, so UpdateVisibleTabs receives true
                // because the new tab is narrower.
                double widthOfTabToBeReplaced = UpdateTabWidth(windowToBeReplacedData, true);
                double widthOfNewWindow = UpdateTabWidth(newWindowData, false);

                // Slots are overwritten in place, which raises a Replace change on each collection
                // rather than a remove followed by an add.
                TabsDropDownCollection[dropDownIndex] = newWindowData;
                TabsCollection[visibleIndex] = newWindowData;

                // Dispose 
                windowToBeReplacedData.Dispose();

                // CurrentWindow assignments are blocked during the visible-tab update and enabled
                // again before the explicit assignment below.
                DisableCurrentWindowBinding = true;
                UpdateVisibleTabs(widthOfNewWindow < widthOfTabToBeReplaced ? true : false);
                DisableCurrentWindowBinding = false;

                // Goes through the setter, so the new tab is selected and activated immediately.
                CurrentWindow = newWindowData;
                UpdateCanClose();
                UpdateCanSaveAll();
            }
            // All queued pairs are discarded, including any skipped above.
            mToBeReplacedWindowData.Clear();
        }

        // Updates CurrentWindow based upon actual activated document window
        // NOTE: we no longer set the tab selection here to avoid tab activation timing dependence on the DocumentWindowActivation event.
        private void DocumentWindowActivated(object sender, DocumentWindowActivatedEventArgs e)
        {
            WindowData windowData = TabsDropDownCollection.FirstOrDefault(w => w.DocWindow == e.DocumentWindow);
            // Skipping an unchanged value avoids resetting selection for a window that is already
            // current.
            if (windowData != null && windowData != CurrentWindow)
            {
                CurrentWindow = windowData;
            }
        }

        private WindowData CreateWindowDataFromDocWindow(DocumentWindow docWindow)
        {
            WindowData windowData = null;
            DrawingDocumentWindow drawingWindow = docWindow as DrawingDocumentWindow;
            if (drawingWindow != null)
            {
                // Cleared here and set again in FileTabs_DrawingWindowLoaded, so a drawing window
                // that has not loaded yet keeps the control non-quiescent.
                IsQuiescent = false;
                DrawingWindowData drawingData = new DrawingWindowData(docWindow);
                drawingData.DrawingSaveComplete += new EventHandler(FileTabs_DrawingSaveComplete);
                drawingData.LayoutActivated += new LayoutActivatedEventHandler(FileTabs_LayoutActivated);
                drawingData.DrawingWindowLoaded += new EventHandler(FileTabs_DrawingWindowLoaded);
                windowData = drawingData;
            }
            else
            {
                // Non-drawing windows get no event subscriptions, so they take no part in save,
                // layout or load notifications.
                NonDrawingWindowData nonDrawingData = new NonDrawingWindowData(docWindow);
                windowData = nonDrawingData;
            }
            return windowData;
        }

        private void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            if (e.Document == null)
            {
                return;
            }
            // Windows are matched by their Document, so only drawing windows are updated; any
            // other match is ignored.
            WindowData windowData = TabsDropDownCollection.FirstOrDefault(w => ((Document)(w.DocWindow.Document)) == e.Document);
            DrawingWindowData drawingData = windowData as DrawingWindowData;
            if (drawingData != null)
            {
                if (drawingData != CurrentWindow)
                {
                    CurrentWindow = drawingData;
                }
                // The pending layout is activated even when the window was already current.
                drawingData.ActivatePendingLayout();
            }
        }

        private void ApplicationEventManager_ApplicationMainWindowMovedSized(object sender, EventArgs e)
        {
            if (mbRefreshTabsCollection)
            {
                return;
            }
            // Only a flag is raised here; the actual relayout happens in the idle handler.
            mbRefreshTabsCollection = true;
        }

        private void AcadApplication_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {
            if (e.Changed)
            {
                // Only a change of CVPORT makes the current drawing recheck its modified state;
                // other variables are ignored.
                if (e.Name == "CVPORT" && CurrentWindow != null)
                {
                    DrawingWindowData wndData = CurrentWindow as DrawingWindowData;
                    if (wndData != null)
                    {
                        wndData.CheckDbModified();
                    }
                }
            }
        }

        private void AcadApplication_Idle(object sender, EventArgs e)
        {
            // Runs on every idle pass, before and independently of the resize check.
            ActivatePendingTab();

            if (!mbRefreshTabsCollection)
            {
                return;
            }

            mbRefreshTabsCollection = false;
            // The available width is measured again before the visible tabs are recomputed.
            mTabItemsTotalAvailableWidth = DocumentSwitchControl.GetTotalAvailableTabSpace();
            double widthMainFrame = Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.DeviceIndependentSize.Width;

            // An unchanged or smaller width passes false.
            if (widthMainFrame > lastWidthMainFrame)
            {
                UpdateVisibleTabs(true);
            }
            else
            {
                UpdateVisibleTabs(false);
            }
            lastWidthMainFrame = widthMainFrame;
            UpdateOverflowButtonVisibility();
            UpdateTabItemExceedsAvailableSpaceProperty();
        }

        private void FileTabs_DrawingSaveComplete(object sender, EventArgs e)
        {
            WindowData windowData = sender as WindowData;
            if (windowData == null)
            {
                return;
            }

            DrawingSaveCompleteEventArgs eventArgs = e as DrawingSaveCompleteEventArgs;
            if (eventArgs == null)
            {
                return;
            }

            // A rename of a window that is only in the drop-down changes no visible widths.
            if (!TabsCollection.Contains(windowData))
            {
                return;
            }

            if (eventArgs.PrevName == eventArgs.NewName)
            {
                return;
            }

            // Example: renaming from a title 140 wide to one 110 wide takes 140 off and puts 110
            // on the running total, and UpdateVisibleTabs gets true because the tab shrank.
            double widthRemoved = UpdateTabWidth(eventArgs.PrevName, true, windowData.IsDrawingPartiallyLoaded,
                windowData.IsReadOnly, windowData.IsModified);
            double widthAdded = UpdateTabWidth(eventArgs.NewName, false, windowData.IsDrawingPartiallyLoaded,
                windowData.IsReadOnly, windowData.IsModified);

            // Equal widths need no relayout.
            if (widthRemoved == widthAdded)
            {
                return;
            }

            UpdateVisibleTabs(widthAdded < widthRemoved ? true : false);
            UpdateOverflowButtonVisibility();
        }

        private void FileTabs_LayoutActivated(object sender, LayoutActivatedEventArgs e)
        {
            if (e.WindowData == null)
            {
                return;
            }
            // A layout switch in a non-current window makes that window current and recomputes the
            // visible tabs with false.
            if (CurrentWindow != e.WindowData)
            {
                CurrentWindow = e.WindowData;
                UpdateVisibleTabs(false);
            }
        }

        private void FileTabs_DrawingWindowLoaded(object sender, EventArgs e)
        {
            // A drawing window has finished loading, so any queued drawing replacements are
            // applied before quiescence is restored.
            ReplaceDocumentWindow();
            IsQuiescent = true;
        }

        #endregion

        private void UpdateTabItemExceedsAvailableSpaceProperty()
        {
            // With zero or several visible tabs the flag is always false.
            if (TabsCollection.Count == 1)
            {
                WindowData tabItemData = TabsCollection[0];
                double tabItemWidth = DocumentSwitchControl.GetTabItemWidth(tabItemData.Title,
                    tabItemData.IsDrawingPartiallyLoaded, tabItemData.IsReadOnly,
                    tabItemData.IsModified);
                if (tabItemWidth > mTabItemsTotalAvailableWidth)
                {
                    TabItemExceedsAvailableSpace = true;
                }
                else
                {
                    TabItemExceedsAvailableSpace = false;
                }
            }
            else
            {
                TabItemExceedsAvailableSpace = false;
            }
        }

        /// <summary>
        /// A null window returns 0 and leaves the running total unchanged.
        /// </summary>
        private double UpdateTabWidth(WindowData windowData, bool remove)
        {
            if (windowData != null)
            {
                return UpdateTabWidth(windowData.Title, remove, windowData.IsDrawingPartiallyLoaded,
                    windowData.IsReadOnly, windowData.IsModified);
            }
            return 0;
        }

        /// <summary>
        /// Measures a tab from its title and state flags, then subtracts that width from
        /// mCurrentTabItemsWidth or adds it, and returns the width so callers can compare old and
        /// new sizes.
        /// </summary>
        private double UpdateTabWidth(string tabName, bool remove,
            bool isPartiallyLoaded, bool isReadOnly, bool isModified)
        {
            double tabWidth = 0;
            // An empty or null title counts as zero width and does not change the running total.
            if (string.IsNullOrEmpty(tabName))
            {
                return tabWidth;
            }

            tabWidth = DocumentSwitchControl.GetTabItemWidth(tabName, isPartiallyLoaded, isReadOnly, isModified);
            if (remove)
            {
                mCurrentTabItemsWidth -= tabWidth;
            }
            else
            {
                mCurrentTabItemsWidth += tabWidth;
            }
            return tabWidth;
        }
    }
}

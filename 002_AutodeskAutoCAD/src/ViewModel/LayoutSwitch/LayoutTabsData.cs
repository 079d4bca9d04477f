/*
 * Keeps the layout tab strip of the active drawing in step with that drawing's layouts. It works
 * as a WPF dependency-object view model over two LayoutData collections: TabsDropDownCollection is
 * the ordered list that is searched by name and indexed for activation, and TabsCollection holds
 * the tabs shown in the strip. Drawing events rebuild or patch both collections; these cover
 * document activation, layout create, remove, rename, switch, copy and reorder, and undo/redo
 * edits to the layout dictionary. Palette size changes only raise a flag, which the application
 * Idle handler turns into a tab refresh. Setting CurrentLayout runs coerce and change callbacks
 * that park the layout in a static pending slot, and ActivatePendingLayout switches the drawing
 * once the left mouse button is up. The base-class overrides convert between TabItemData and
 * LayoutData so the shared tab-fitting logic can move items between the tab row and the overflow
 * drop-down.
 */
#region Namespaces

using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using System.Drawing;
using System.Windows.Interop;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop;
using System.ComponentModel;

using Autodesk.AutoCAD.Internal.Reactors;
using Autodesk.AutoCAD.Internal;

using Autodesk.AutoCAD.UserControls;
using Autodesk.AutoCAD.Windows.Features;
using System.Windows.Threading;
using System.Web;
#endregion

namespace Autodesk.AutoCAD.ViewModel.LayoutSwitch
{
    class LayoutTabsData : TabsData
    {

        //---------------------------------------------------------------------------------//
        //                                  Private/Protected Members
        //---------------------------------------------------------------------------------//
        private ICommand mNewLayoutCommand = null;
        /// <summary>
        /// Command fields start null and are created on first read by the matching command
        /// properties near the end of the class, so each property hands out the same ICommand
        /// instance every time.
        /// </summary>
        private ICommand mFromTemplateCommand = null;
        private ICommand mSelectAllLayoutsCommand = null;
        private ICommand mDraftingStdSetUp = null;
        private ICommand mHideModelLayoutTab = null;
        /// <summary>
        /// Static, so it is shared by every instance. It is true only while the CurrentLayout CLR
        /// setter runs, which lets CoerceCurrentLayoutChanging tell code-driven sets apart from
        /// every other SetValue on the property.
        /// </summary>
        private static bool mChangingFromCode = false;
        /// <summary>
        /// Static slot for the layout waiting to be activated. OnCurrentLayoutChanged writes it.
        /// ActivatePendingLayout clears it after acting, but leaves it in place while the left
        /// mouse button is held so the Idle handler can try again.
        /// </summary>
        private static LayoutData mPendingLayoutData = null;
        /// <summary>
        /// Current layout captured by DropTab when the tab row is rebuilt. The next
        /// RefreshLayoutData reads it once and clears it, so the layout that was current before the
        /// drop stays current, instead of whatever LayoutManager reports at that moment.
        /// </summary>
        private static LayoutData mDragDropPendingCurrentLayout = null;

        /// <summary>
        /// Typed copy of the base class's new tab list. CreateBindableTabCollection fills it and
        /// AssignUpdatedTabCollection installs it as TabsCollection, so it must be built before it
        /// is assigned.
        /// </summary>
        protected ObservableCollection<LayoutData> mNewLayoutTabCollection;

        /// <summary>
        /// False until the first size event. That first event also measures which tabs fit through
        /// UpdateCurrentWidth; later events only request a refresh.
        /// </summary>
        private bool mbIsCurrentWidthSet = false;
        /// <summary>
        /// Raised by the two size handlers and cleared by AcadApplication_Idle. Several resize
        /// events in a row therefore collapse into one Refresh on the next idle.
        /// </summary>
        private bool mbRefreshDrawingsTabItem = false;
        /// <summary>
        /// DateTime ticks of the previous NewLayout call; the double-click guard compares against
        /// it.
        /// </summary>
        private long mPrevTicks = 0;

        /// <summary>
        /// Watcher on the layout dictionary of Doc's database. It is created when a document
        /// becomes active and disposed and nulled before that document is deactivated.
        /// </summary>
        private DictionaryEventManager mDbEvents = null;
        /// <summary>
        /// Set by the dictionary watcher and cleared when any command starts or fails.
        /// Document_CommandEnded turns it into one full refresh per command.
        /// </summary>
        private bool mLayoutModified = false;

        //---------------------------------------------------------------------------------//
        //                                  Public Members
        //---------------------------------------------------------------------------------//
        #region Notifiable Properties

        public static readonly DependencyProperty IsOEMReadOnlyProperty =
        DependencyProperty.Register(
            "IsOEMReadOnly",
            typeof(bool),
            typeof(LayoutData),
            new PropertyMetadata(false)
        );

        /// <summary>
        /// Set once in the constructor from an internal flag, and exposed as a dependency property
        /// so bindings can react to it.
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

        public static readonly DependencyProperty TabsCollectionProperty =
            DependencyProperty.Register(
                "TabsCollection",
                typeof(ObservableCollection<LayoutData>),
                typeof(LayoutTabsData),
                new PropertyMetadata(new ObservableCollection<LayoutData>())
            );

        /// <summary>
        /// Tabs shown in the strip. The property is both replaced wholesale (DropTab,
        /// AssignUpdatedTabCollection, RecreateCollections) and changed in place (AddToTab,
        /// RemoveFromTab, UpdateCurrentWidth), so bindings must follow the property as well as the
        /// collection.
        /// </summary>
        public ObservableCollection<LayoutData> TabsCollection
        {
            get
            {
                return (ObservableCollection<LayoutData>)GetValue(TabsCollectionProperty);
            }
            set
            {
                SetValue(TabsCollectionProperty, value);
            }
        }

        public static readonly DependencyProperty TabsDropDownCollectionProperty =
            DependencyProperty.Register(
                "TabsDropDownCollection",
                typeof(ObservableCollection<LayoutData>),
                typeof(LayoutTabsData),
                new PropertyMetadata(new ObservableCollection<LayoutData>())
            );

        /// <summary>
        /// The ordered list of LayoutData entries. Name lookups, selection, and the index handed to
        /// ActivateLayout and DragDropLayoutTab all use it, so its order must match the drawing's
        /// tab order.
        /// </summary>
        public ObservableCollection<LayoutData> TabsDropDownCollection
        {
            get
            {
                return (ObservableCollection<LayoutData>)GetValue(TabsDropDownCollectionProperty);
            }
            set
            {
                SetValue(TabsDropDownCollectionProperty, value);
            }
        }

        /// <summary>
        /// WPF runs CoerceCurrentLayoutChanging before OnCurrentLayoutChanged. When coercion
        /// returns the value already stored, the change callback does not run.
        /// </summary>
        public static readonly DependencyProperty CurrentLayoutProperty =
            DependencyProperty.Register(
                "CurrentLayout",
                typeof(LayoutData),
                typeof(LayoutTabsData),
                new PropertyMetadata(null, OnCurrentLayoutChanged, CoerceCurrentLayoutChanging));

        public LayoutData CurrentLayout
        {
            get
            {
                return (LayoutData)GetValue(CurrentLayoutProperty);
            }
            set
            {
                // The flag wraps only this SetValue. Sets made through SetValue directly, such as
                // by a binding, see it false and are coerced back to the old value.
                mChangingFromCode = true;
                SetValue(CurrentLayoutProperty, value);
                mChangingFromCode = false;
            }
        }

        #endregion

        /// <summary>
        /// Signature ValidateNewNameMain must match for the reflection binding below to succeed.
        /// </summary>
        delegate bool ValidateNewName(string input);
        /// <summary>
        /// Builds a new delegate on every read by finding the public instance method
        /// ValidateNewNameMain through reflection. Any failure to find or bind the method returns
        /// null instead of throwing.
        /// </summary>
        public Delegate ValidateNewNameDelegate
        {
            get
            {
                try
                {
                    System.Reflection.MethodInfo callback = typeof(LayoutTabsData).GetMethod("ValidateNewNameMain", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                    return Delegate.CreateDelegate(typeof(ValidateNewName), this, callback);
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
        }

        public Document Doc
        {
            get;
            set;
        }

        /// <summary>
        /// One-shot request consumed by OnCurrentLayoutChanged. It is read and reset to false there
        /// before any early return, so it never carries over to a later change.
        /// </summary>
        [DefaultValue(false)]
        public bool ResetSelectionFlag { get; set; }

        /// <summary>
        /// When true, OnCurrentLayoutChanged only parks the layout, and activation waits until
        /// ActivatePendingLayout is called, for example from the Idle handler.
        /// ActivatePendingLayout resets it on entry.
        /// </summary>
        public bool MakeActivationPending { get; set; }

        /// <summary>
        /// Cleared by DragStarted so a drag does not leave a stale clicked tab behind.
        /// </summary>
        public LayoutData ClickedSelectedTab { get; set; }

        /// <summary>
        /// Static name of a layout to open for title editing. The Idle handler applies it only when
        /// no layout is already editing, and it stays set afterwards.
        /// </summary>
        [DefaultValue("")]
        public static string LayoutPendingEdit { get; set; }

        /// <summary>
        /// True while collections are rebuilt or a Refresh runs. ActivatePendingLayout drops the
        /// pending layout without switching while it is set.
        /// </summary>
        [DefaultValue(false)]
        public static bool IsInitializing
        {
            get;
            private set;
        }

        /// <summary>
        /// False without a live document. Otherwise the editor must be quiescent and outside the
        /// block editor; NewLayout checks this before acting.
        /// </summary>
        [DefaultValue(true)]
        public bool CanLayoutSwitch
        {
            get
            {
                if ((Doc == null) || Doc.IsDisposed)
                {
                    return false;
                }
                return (Doc.Editor.IsQuiescent && !Autodesk.AutoCAD.Internal.Utils.IsInBlockEditor());
            }
        }

        //---------------------------------------------------------------------------------//
        //                                  Constructors
        //---------------------------------------------------------------------------------//
        public LayoutTabsData()
            : base()
        {
            // The argument to IsFlagOn is passed through unchanged.
            IsOEMReadOnly = Autodesk.AutoCAD.Internal.Utils.IsFlagOn(276u, false);

            // These application-level handlers move the view model to whichever document is active
            // and run pending activations and refreshes when the application goes idle.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated += new DocumentCollectionEventHandler(DocumentManager_DocumentActivated);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += new EventHandler(AcadApplication_Idle);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDeactivated += new Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventHandler(DocumentManager_DocumentToBeDeactivated);

            // A document that is already active when this object is created gets no
            // DocumentActivated call, so it is wired up and loaded here directly.
            if (null != Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument)
            {
                Doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                SubscribeLayoutDictionaryEvents();
                SubscribeDocumentEvents();
                RefreshLayoutData();
            }

            // LayoutManager events fire for any open drawing, so each handler first checks that
            // the event's database is Doc.Database.
            LayoutManager.Current.LayoutRenamed += new LayoutRenamedEventHandler(LayoutManager_LayoutRenamed);
            LayoutManager.Current.LayoutRemoved += new LayoutEventHandler(LayoutManager_LayoutRemoved);
            LayoutManager.Current.LayoutCreated += new LayoutEventHandler(LayoutManager_LayoutCreated);
            LayoutManager.Current.LayoutSwitched += new LayoutEventHandler(LayoutManager_LayoutSwitched);
            LayoutManager.Current.LayoutCopied += new LayoutCopiedEventHandler(LayoutManager_LayoutCopied);
            LayoutManager.Current.LayoutsReordered += new EventHandler(LayoutManager_LayoutsReordered);
            // A layouts refresh uses the reorder handler, which rebuilds the collections
            // completely.
            LayoutManager.Current.LayoutsRefresh += new EventHandler(LayoutManager_LayoutsReordered);
        }

        /// <summary>
        /// Selects every entry whose IsLayout is true and clears the rest, so the Model entry is
        /// never part of "select all".
        /// </summary>
        public void SelectAllLayouts()
        {
            foreach (var tabItemData in TabsDropDownCollection)
            {
                if (tabItemData.IsLayout)
                {
                    tabItemData.IsSelected = true;
                }
                else
                {
                    tabItemData.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Matches by Title string, so exactly the entries titled like the current layout end up
        /// selected. CurrentLayout must be non-null here.
        /// </summary>
        public void ResetSelection()
        {
            foreach (var tabItemData in TabsDropDownCollection)
            {
                if (tabItemData.Title == CurrentLayout.Title)
                {
                    tabItemData.IsSelected = true;
                }
                else
                {
                    tabItemData.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Selects the inclusive range between the two entries in either order. For example,
        /// indexes 5 and 2 select 2, 3, 4 and 5. Entries outside the range keep their current
        /// selection.
        /// </summary>
        public void SelectBetween(LayoutData layoutDataFirst, LayoutData layoutDataLast)
        {
            var indexA = TabsDropDownCollection.IndexOf(layoutDataFirst);
            var indexB = TabsDropDownCollection.IndexOf(layoutDataLast);

            var smaller = (indexA < indexB) ? indexA : indexB;
            var greater = (indexA < indexB) ? indexB : indexA;

            for (int i = smaller; i <= greater; i++)
            {
                TabsDropDownCollection[i].IsSelected = true;
            }
        }

        /// <summary>
        /// Stores the width now available for tabs. On the first call it also trims TabsCollection
        /// to what fits. The real re-layout waits for the Idle handler through
        /// mbRefreshDrawingsTabItem.
        /// </summary>
        public void LayoutPalleteSizeChanged(Object sender, Autodesk.AutoCAD.Windows.PaletteSetSizeEventArgs e)
        {
            mTabItemsTotalAvailableWidth = this.GetTabItemsTotalAvailableWidth();
            if (!mbIsCurrentWidthSet)
            {
                mLastTotalAvailableWidth = mTabItemsTotalAvailableWidth;
                UpdateCurrentWidth();
                mbIsCurrentWidthSet = true;
            }

            if (mbRefreshDrawingsTabItem == true)
            {
                return;
            }
            mbRefreshDrawingsTabItem = true;
            return;

        }

        /// <summary>
        /// Case-insensitive because both sides are lower-cased. It returns the first match in
        /// drop-down order, and name must not be null.
        /// </summary>
        public LayoutData FindLayoutWithGlobalName(string name)
        {
            return TabsDropDownCollection.FirstOrDefault(e => e.GlobalName.ToLower() == name.ToLower());
        }

        /// <summary>
        /// Rebuilds the tab row with the dragged tabs placed just before the target tab, then asks
        /// AutoCAD to move the layout to the matching drop-down position.
        /// </summary>
        public override void DropTab(List<TabItemData> draggedWindow, int targetIndex)
        {

            // Only indexes below TabsCollection.Count are used, since TabsCollection[targetIndex]
            // is read below.
            if (draggedWindow == null ||
                draggedWindow.Count == 0 || TabsCollection.Count <= targetIndex)
            {
                return;
            }

            // A tab whose title is being edited blocks every drop.
            var layout = FindLayoutInEditMode();
            if (layout != null)
                return; // disallow drag n drop while editing

            var dragged = draggedWindow[0] as LayoutData;
            if (dragged == null)
                return;

            // A single tab dropped on its own position changes nothing.
            if (draggedWindow.Count == 1 && TabsCollection.IndexOf(dragged) == targetIndex)
                return;

            var dropIndex = 0;

            // Captured now so the refresh that follows the reorder can restore the same current
            // layout.
            var pendingCurrentLayout = CurrentLayout;

            var newTabCollection = new ObservableCollection<LayoutData>();

            Boolean found = false;
            Boolean dragAdded = false;
            int i = 0;
            int printed = 0;

            // Example: tabs A,B,C,D with D dragged to index 1 (B). A is copied first, then D is
            // inserted when i reaches 1, then B and C follow, giving A,D,B,C. The loop stops at i
            // = 4 before D's old slot is read.
            var targetData = TabsCollection[targetIndex];

            // put dragged tab before targetIndex

            while (i < TabsCollection.Count)
            {

                // A drop at index 0 leaves newTabCollection empty. The count check below then
                // fails, so only the drop-down move at the end runs.
                if (targetIndex == 0)
                {
                    break;
                }

                // The dragged tabs are inserted once, when the write position reaches targetIndex,
                // when the target has already been copied, or when the source list is used up.
                if (i == targetIndex || printed >= TabsCollection.Count || found)
                {
                    if (dragAdded == false)
                    {
                        dragAdded = true;
                        foreach (var o1 in draggedWindow)
                        {
                            var cur1 = o1 as LayoutData;
                            if (cur1 != null)
                            {
                                newTabCollection.Add(cur1);
                                // i counts written entries, so each inserted dragged tab moves the
                                // write position forward.
                                i++;
                            }
                        }
                    }
                }

                if (printed < TabsCollection.Count)
                {
                    var cur = TabsCollection[printed];
                    printed++;

                    // Dragged tabs are skipped at their old positions because they were, or will
                    // be, inserted next to the target.
                    if (!draggedWindow.Contains(cur))
                    {
                        newTabCollection.Add(cur);
                        if (cur == targetData)
                        {
                            found = true;
                        }
                        i++;
                    }
                }
            }

            // The row is replaced only when every original tab was written exactly once; otherwise
            // it stays as it was.
            if (TabsCollection.Count == newTabCollection.Count)
            {
                TabsCollection = newTabCollection;
                mDragDropPendingCurrentLayout = pendingCurrentLayout;
            }

            // drag and drop tab in drop down
            dropIndex = TabsDropDownCollection.IndexOf(dragged);
            // Example: drop-down Model,L1,L2,L3 with L1 dropped on L3 gives 1 < 3, so 4 is passed.
            // L3 dropped on L1 gives 3 > 1, so 1 is passed.
            var targetDropIndex = TabsDropDownCollection.IndexOf(targetData);
            if (dropIndex > targetDropIndex)
            {
                Autodesk.AutoCAD.Internal.Utils.DragDropLayoutTab(Doc, targetDropIndex);
            }
            else
            {
                Autodesk.AutoCAD.Internal.Utils.DragDropLayoutTab(Doc, targetDropIndex + 1);
            }

        }

        public override void DragStarted()
        {
            ClickedSelectedTab = null;
        }

        /// <summary>
        /// Allowed only when both elements share the same "rootGrid" ancestor, or when the drop
        /// target is itself the dragged element's rootGrid. Drops into another tab strip are
        /// refused.
        /// </summary>
        public override bool IsDropAllowed(UIElement draggedElt, UIElement dropTarget)
        {
            if (Autodesk.AutoCAD.Ribbon.Util.FindParentByName(draggedElt, "rootGrid") != Autodesk.AutoCAD.Ribbon.Util.FindParentByName(dropTarget, "rootGrid") &&
                Autodesk.AutoCAD.Ribbon.Util.FindParentByName(draggedElt, "rootGrid") != dropTarget)
                return false;

            return true;
        }

        /// <summary>
        /// Palette width minus the new-tab button, overflow combo box and stroke widths. For
        /// example, 800 minus widths totalling 52 gives 748. Zero is returned when the palette or
        /// its control is missing or when the result is not positive.
        /// </summary>
        protected override double GetTabItemsTotalAvailableWidth()
        {
            if (null == LayoutSwitchServices.LayoutPaletteSet)
            {
                return 0;
            }

            if (null == LayoutSwitchServices.LayoutPaletteSet.LayoutControl)
            {
                return 0;
            }

            LayoutSwitchPaletteSet layoutPs = LayoutSwitchServices.LayoutPaletteSet;
            double availableWidthHorz;
            if (layoutPs != null)
            {
                availableWidthHorz = layoutPs.Size.Width - LayoutSwitchControl.mNewTabButtonWidth - LayoutSwitchControl.mOverflowComboBoxWidth - LayoutSwitchControl.mStrokeWidth;

                if (availableWidthHorz > 0)
                {
                    return availableWidthHorz;
                }
            }
            return 0;
        }

        /// <summary>
        /// Measures the tab from its title; non-layout items count as zero width.
        /// </summary>
        protected override double GetTabItemWidth(TabItemData tabtabItemData)
        {
            var layout = tabtabItemData as LayoutData;
            if (layout == null)
                return 0;

            return LayoutSwitchControl.GetTabItemWidth(layout.Title);
        }

        protected override TabItemData GetCurrentTabItem()
        {
            return CurrentLayout;
        }

        /// <summary>
        /// Adds or subtracts the tab's measured width from the running total and returns that
        /// width. Items that are not LayoutData return 0 and change nothing.
        /// </summary>
        protected override double UpdateTabWidth(TabItemData tabtabItemData, bool remove)
        {
            if (tabtabItemData != null)
            {
                var layout = tabtabItemData as LayoutData;
                if (layout != null)
                    return UpdateTabWidth(layout.Title, remove);
            }
            return 0;
        }

        /// <summary>
        /// Copies the shown tabs into the base-typed list so the base fitting logic can work on it
        /// without touching the bound collection.
        /// </summary>
        protected override void CreateNewTabCollection()
        {
            mNewTabCollection = new ObservableCollection<TabItemData>();
            foreach (var lay in TabsCollection)
            {
                mNewTabCollection.Add(lay);
            }
        }

        /// <summary>
        /// Base-typed copy of the drop-down list, built the same way as the tab copy.
        /// </summary>
        protected override void CreateNewDropDownCollection()
        {
            mDropDownCollection = new ObservableCollection<TabItemData>();
            foreach (var lay in TabsDropDownCollection)
            {
                mDropDownCollection.Add(lay);
            }
        }

        /// <summary>
        /// The explicitly typed foreach casts each base item back to LayoutData for binding.
        /// </summary>
        protected override void CreateBindableTabCollection()
        {
            if (mNewTabCollection != null)
            {
                mNewLayoutTabCollection = new ObservableCollection<LayoutData>();
                foreach (LayoutData data in mNewTabCollection)
                {
                    mNewLayoutTabCollection.Add(data);
                }
            }
        }

        /// <summary>
        /// Ends any title editing first, because the edited tab's control may not survive the
        /// collection being replaced.
        /// </summary>
        protected override void AssignUpdatedTabCollection()
        {
            var edit = FindLayoutInEditMode();
            if (edit != null)
            {
                edit.IsTitleEditing = false;
            }
            TabsCollection = mNewLayoutTabCollection;
        }

        protected override void AddToDropDown(TabItemData tabtabItemData)
        {
            var layout = tabtabItemData as LayoutData;
            if (layout != null)
            {
                TabsDropDownCollection.Add(layout);
            }
        }

        protected override bool IsInDropDown(TabItemData tabtabItemData)
        {
            var layout = tabtabItemData as LayoutData;
            if (layout != null)
            {
                return TabsDropDownCollection.Contains(layout);
            }
            return false;
        }
        /// <summary>
        /// Identity check against the shown tabs; non-layout items are never in a tab.
        /// </summary>
        protected override bool IsInTab(TabItemData tabtabItemData)
        {
            var data = tabtabItemData as LayoutData;
            if (data != null)
            {
                return (TabsCollection.Contains(tabtabItemData as LayoutData));
            }
            return false;
        }

        protected override void AddToTab(TabItemData tabtabItemData)
        {
            var layout = tabtabItemData as LayoutData;
            if (layout != null)
            {
                TabsCollection.Add(layout);
            }
        }

        protected override void RemoveFromTab(TabItemData tabtabItemData)
        {
            var layout = tabtabItemData as LayoutData;
            if (layout != null)
            {
                TabsCollection.Remove(tabtabItemData as LayoutData);
            }
        }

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
            var layout = tabItemData as LayoutData;
            if (layout != null)
            {
                TabsDropDownCollection.Remove(layout);
            }
        }

        /// <summary>
        /// True when the strip is empty, when the item is first in the drop-down, or when it sits
        /// right after the last shown tab. For example, if the last tab is at drop-down index 3,
        /// the item at index 4 qualifies.
        /// </summary>
        protected override bool IsNextToLastTab(TabItemData tabItemData)
        {
            if (TabsCollection.Count == 0)
            {
                return true;
            }

            var layout = tabItemData as LayoutData;
            if (layout != null)
            {
                var indexDropDown = TabsDropDownCollection.IndexOf(layout);
                if (indexDropDown == 0 ||
                    indexDropDown == GetTabDrawingDropdownIdx<LayoutData>(TabLocation.Last, TabsCollection, TabsDropDownCollection) + 1)
                {
                    return true;
                }
            }

            return false;
        }

        //---------------------------------------------------------------------------------//
        //                                  Private Methods
        //---------------------------------------------------------------------------------//

        #region Event handler methods
        private void LayoutManager_LayoutSwitched(Object sender, LayoutEventArgs e)
        {
            // Ignores switches in other drawings and switches without a name.
            if (null == Doc || Doc.Database != e.Id.Database || String.IsNullOrEmpty(e.Name))
            {
                return;
            }

            var layout = FindLayoutWithGlobalName(e.Name);

            // The flag makes OnCurrentLayoutChanged realign the selection with the new current
            // layout; the value is unchanged when the tab already matches.
            if (layout != null && CurrentLayout != layout)
            {
                ResetSelectionFlag = true;
                CurrentLayout = layout;
            }
        }

        /// <summary>
        /// Builds the new entry from the database by id; a null result means the id is not in the
        /// layout dictionary or could not be read.
        /// </summary>
        void LayoutManager_LayoutCreated(Object sender, LayoutEventArgs e)
        {
            if (null == Doc || Doc.Database != e.Id.Database)
            {
                return;
            }

            LayoutData data = GetLayoutDataFromId(e.Id);
            if (data == null)
                return;

            // Add with true, then ResetSelection, so the selection falls back to the current
            // layout only.
            UpdateTabs(Autodesk.AutoCAD.Windows.Features.TabsData.TabAction.Add, data, true);
            ResetSelection();
        }

        void LayoutManager_LayoutRemoved(Object sender, LayoutEventArgs e)
        {
            if (null == Doc || Doc.Database != e.Id.Database || String.IsNullOrEmpty(e.Name))
            {
                return;
            }

            // Looked up by the removed layout's name because its LayoutData is keyed by name. The
            // selection is reset even when no entry matched.
            var layoutToDelete = FindLayoutWithGlobalName(e.Name);
            if (layoutToDelete != null)
            {
                UpdateTabs(Autodesk.AutoCAD.Windows.Features.TabsData.TabAction.Delete, layoutToDelete, true);
            }

            ResetSelection();
            return;
        }

        void LayoutManager_LayoutRenamed(Object sender, LayoutRenamedEventArgs e)
        {
            if (null == Doc || Doc.Database != e.Id.Database || String.IsNullOrEmpty(e.Name) || String.IsNullOrEmpty(e.NewName))
            {
                return;
            }

            // Renames the entry in place rather than rebuilding, so bindings keep the same object.
            var layout = FindLayoutWithGlobalName(e.Name);
            if (layout != null)
            {
                layout.SetNames(e.NewName);
            }

            // update widths
            var widthCurrent = LayoutSwitchControl.GetTabItemWidth(e.Name);
            var widthNew = LayoutSwitchControl.GetTabItemWidth(e.NewName);

            // Example: a tab measuring 80 renamed to one measuring 100 adds 20 to the running
            // width. The flag passed below is true only when the new name is narrower, which frees
            // room.
            mCurrentTabItemsWidth += widthNew - widthCurrent;

            UpdateTabs(Autodesk.AutoCAD.Windows.Features.TabsData.TabAction.Rename, null, (widthCurrent > widthNew));
        }

        void LayoutManager_LayoutsReordered(Object sender, EventArgs e)
        {
            // With a non-LayoutManager sender the database check is skipped and the rebuild always
            // runs.
            LayoutManager lm = sender as LayoutManager;
            if (lm != null)
            {
                if (null == Doc || Doc.Database != lm.GetLayoutId(lm.CurrentLayout).Database)
                {
                    return;
                }
            }
            RefreshLayoutData(true);
        }

        void LayoutManager_LayoutCopied(Object sender, Autodesk.AutoCAD.DatabaseServices.LayoutCopiedEventArgs e)
        {
            if (null == Doc || Doc.Database != e.Id.Database)
            {
                return;
            }

            // A copy adds a layout and can shift tab order, so the whole list is rebuilt and the
            // selection reset.
            RefreshLayoutData(true);
            return;
        }

        /// <summary>
        /// Both watcher callbacks only record that something changed; Document_CommandEnded does
        /// the rebuild.
        /// </summary>
        void DbEvents_ObjectModified(object sender, EventArgs e)
        {
            mLayoutModified = true;
            return;
        }

        void DbEvents_DictionaryModified(Object sender, EventArgs e)
        {
            mLayoutModified = true;
            return;
        }

        void AcadApplication_Idle(Object sender, EventArgs e)
        {
            // Runs on every idle, so a layout parked while the mouse button was held is activated
            // once it is released.
            ActivatePendingLayout();

            if (!mbRefreshDrawingsTabItem)
            {
                // block deep clone not raising layout events
                // set edit mode on as click handler will not be called
                if (!string.IsNullOrEmpty(LayoutPendingEdit))
                {
                    // Only one tab is put into title editing at a time; the named entry must also
                    // be a layout, not Model.
                    var editLayout = FindLayoutWithBoolProperty("IsTitleEditing");
                    if (editLayout == null)
                    {
                        var edit = FindLayoutWithGlobalName(LayoutPendingEdit);
                        if (edit != null && edit.IsLayout && edit.IsTitleEditing == false)
                        {
                            edit.IsTitleEditing = true;
                        }
                    }
                }
                return;
            }

            mbRefreshDrawingsTabItem = false;
            // IsInitializing makes any CurrentLayout change during the refresh skip activation.
            // The flag passed is true when the available width did not shrink since the last
            // refresh.
            IsInitializing = true;
            UpdateTabs(Autodesk.AutoCAD.Windows.Features.TabsData.TabAction.Refresh, null,
                       (mTabItemsTotalAvailableWidth >= mLastTotalAvailableWidth));
            IsInitializing = false;
            // The width is remembered so the next refresh can tell whether the palette grew or
            // shrank.
            mLastTotalAvailableWidth = mTabItemsTotalAvailableWidth;
        }

        void DocumentManager_DocumentActivated(Object sender, DocumentCollectionEventArgs e)
        {
            // Doc follows the newly active document even when it is null; events are only wired
            // for a real document.
            Doc = e.Document;

            if (null == Doc)
            {
                return;
            }

            SubscribeLayoutDictionaryEvents();
            SubscribeDocumentEvents();

            RefreshLayoutData();
        }

        void DocumentManager_DocumentToBeDeactivated(Object sender, DocumentCollectionEventArgs e)
        {
            // Watcher and command handlers are detached before deactivation, so the inactive
            // drawing's edits no longer trigger rebuilds here.
            UnSubscribeLayoutDictionaryEvents();
            UnSubscribeDocumentEvents();
        }

        /// <summary>
        /// Any set made outside the CLR setter returns the stored value, which cancels it. Sets
        /// from code first ask a layout that is in title editing to leave edit mode, and keep the
        /// old value if it is still editing afterwards.
        /// </summary>
        static object CoerceCurrentLayoutChanging(DependencyObject d, object value)
        {
            if (mChangingFromCode == false)
            {
                var vm = d as LayoutTabsData;
                if (vm != null)
                {
                    return vm.CurrentLayout;
                }
                return value;
            }

            if (mChangingFromCode)
            {
                var vm = d as LayoutTabsData;
                if (vm != null)
                {
                    var editLayout = vm.FindLayoutInEditMode();
                    if (editLayout != null)
                    {
                        // The local value is cleared before setting true so the assignment counts
                        // as a change even if it was already true.
                        editLayout.ClearValue(Autodesk.AutoCAD.ViewModel.LayoutSwitch.LayoutData.ExitEditModeProperty);
                        editLayout.ExitEditMode = true;

                        if (vm.FindLayoutInEditMode() != null)
                        {
                            // aborted due to concurrent access, return old current layout
                            return vm.CurrentLayout;
                        }

                        return value;
                    }
                    return value;
                }
            }

            return value;
        }

        /// <summary>
        /// Skips documents that are not active and layouts with an empty title. Otherwise it parks
        /// the new layout and activates it now unless MakeActivationPending asks to wait.
        /// </summary>
        static void OnCurrentLayoutChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var layoutTabsData = sender as LayoutTabsData;
            if (layoutTabsData == null)
            {
                return;
            }

            // Read and cleared before the early returns so the one-shot flag cannot leak into a
            // later change.
            bool resetSelection = layoutTabsData.ResetSelectionFlag;
            layoutTabsData.ResetSelectionFlag = false;

            if (layoutTabsData.Doc != Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument)
            {
                return;
            }

            var layoutData = e.NewValue as LayoutData;
            if (layoutData == null || String.IsNullOrEmpty(layoutData.Title))
            {
                return;
            }

            if (resetSelection)
            {
                layoutTabsData.ResetSelection();
            }

            mPendingLayoutData = layoutData;
            if (!layoutTabsData.MakeActivationPending)
                layoutTabsData.ActivatePendingLayout();

            return;
        }

        /// <summary>
        /// Clears MakeActivationPending, then waits while the left button is pressed so dragging a
        /// tab does not switch layouts mid-drag. Otherwise it updates the tabs, sets CurrentLayout,
        /// and switches the drawing only when LayoutManager reports a different layout name.
        /// </summary>
        public void ActivatePendingLayout()
        {
            this.MakeActivationPending = false;
            var layoutData = mPendingLayoutData;
            if (layoutData == null)
            {
                return;
            }

            // delay switching until mouse button is let up
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                return;
            }

            // During initialization the pending layout is dropped without switching, because the
            // rebuild already reflects the drawing's state.
            if (IsInitializing == false)
            {
                UpdateTabs(Autodesk.AutoCAD.Windows.Features.TabsData.TabAction.Activate, layoutData, true);
                // The value is already current after the change callback, so this set produces no
                // second change notification.
                CurrentLayout = layoutData;

                if (LayoutManager.Current.CurrentLayout != layoutData.GlobalName)
                {
                    // The layout is activated by its position in the drop-down list, which mirrors
                    // tab order.
                    Autodesk.AutoCAD.Internal.Utils.ActivateLayout(Doc, TabsDropDownCollection.IndexOf(CurrentLayout));
                }
            }

            mPendingLayoutData = null;
            Autodesk.AutoCAD.Ribbon.Util.GiveAcadFocus();
            return;
        }

        /// <summary>
        /// Error handler for taskdialog provider
        /// </summary>
        public void DoubleClickEditTextBox_ValidationHasError(object sender, Autodesk.AutoCAD.UserControls.ValidationErrorEventArgs e)
        {
            // Each validation error type maps to its own task dialog; other types show nothing.
            switch (e.ErrorType)
            {
                case Autodesk.AutoCAD.UserControls.ValidationErrorEventArgs.ValidCharacterErrorType.Empty:
                    ShowTaskDialog(AcadTaskDialogs.StandardInvalidNameEmptyName, e.NewValue);
                    break;
                case Autodesk.AutoCAD.UserControls.ValidationErrorEventArgs.ValidCharacterErrorType.ExceedMaxChars:
                    ShowTaskDialog(AcadTaskDialogs.StandardInvalidNameTooLong, e.NewValue);
                    break;
                case Autodesk.AutoCAD.UserControls.ValidationErrorEventArgs.ValidCharacterErrorType.InvalidCharacters:
                    ShowTaskDialog(AcadTaskDialogs.StandardInvalidNameUnsupportedCharacters, e.NewValue);
                    break;
                default: break;
            }
            return;
        }

        public void Layout_SizeChanged(System.Windows.Size newSize)
        {
            // A zero width is ignored; the window reports it while it is being moved.
            if (newSize.Width == 0)
            {
                return; // the window is moving around
            }

            // The same subtraction as GetTabItemsTotalAvailableWidth, applied to the new control
            // size instead of the palette size.
            mTabItemsTotalAvailableWidth = newSize.Width - LayoutSwitchControl.mNewTabButtonWidth - LayoutSwitchControl.mOverflowComboBoxWidth - LayoutSwitchControl.mStrokeWidth;
            if (!mbIsCurrentWidthSet)
            {
                UpdateCurrentWidth();
                mbIsCurrentWidthSet = true;
            }

            if (mbRefreshDrawingsTabItem == true)
            {
                return;
            }
            mbRefreshDrawingsTabItem = true;
            return;
        }

        #region Layout Subscriptions


        /// <summary>
        /// Undo and redo commands enable the dictionary watcher only for their own duration, so
        /// layout dictionary changes are tracked only while they run.
        /// </summary>
        private void Document_CommandFailed(Object sender, CommandEventArgs e)
        {
            if (CommandIsUndoRedo(e.GlobalCommandName))
            {
                mDbEvents.Enabled = false;
            }
            mLayoutModified = false;
            return;
        }

        private void Document_CommandWillStart(Object sender, CommandEventArgs e)
        {
            if (CommandIsUndoRedo(e.GlobalCommandName))
            {
                mDbEvents.Enabled = true;
            }
            // The flag is cleared for every command so only changes made during this command
            // count.
            mLayoutModified = false;
            return;
        }

        private void Document_CommandEnded(Object sender, CommandEventArgs e)
        {
            if (CommandIsUndoRedo(e.GlobalCommandName))
            {
                mDbEvents.Enabled = false;
            }

            // One rebuild per command, however many dictionary events fired during it.
            if (mLayoutModified)
            {
                RefreshLayoutData(true);
                mLayoutModified = false;
            }
            return;
        }
        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// An empty name returns 0 and leaves the running width unchanged.
        /// </summary>
        private double UpdateTabWidth(String layoutName, bool remove)
        {
            double width = 0;
            if (String.IsNullOrEmpty(layoutName))
                return width;

            width = LayoutSwitchControl.GetTabItemWidth(layoutName);
            if (remove)
                mCurrentTabItemsWidth -= width;
            else
                mCurrentTabItemsWidth += width;

            return width;
        }

        /// <summary>
        /// Adds tab widths while the total stays strictly below the available width. Example:
        /// available 300 and widths 100,100,120 keeps two tabs, because 320 is not below 300, and
        /// removes the third and everything after it.
        /// </summary>
        private void UpdateCurrentWidth()
        {
            int visibleIndex = TabsCollection.Count;
            mCurrentTabItemsWidth = 0;
            foreach (LayoutData layout in TabsCollection)
            {
                double layoutWidth = LayoutSwitchControl.GetTabItemWidth(layout.Title);
                if (mCurrentTabItemsWidth + layoutWidth < mTabItemsTotalAvailableWidth)
                {
                    mCurrentTabItemsWidth += LayoutSwitchControl.GetTabItemWidth(layout.Title);
                }
                else
                {
                    visibleIndex = TabsCollection.IndexOf(layout);
                    break;
                }
            } // foreach

            // Removal runs from the end backwards so the indexes still to be removed stay valid.
            for (int i = TabsCollection.Count - 1; i >= visibleIndex && i >= 0; i--)
            {
                TabsCollection.RemoveAt(i);
            } // for index
        }

        /// <summary>
        /// Rebuilds both collections from the layout dictionary in TabOrder. The drop-down index of
        /// the first shown tab is taken from the old collections before they are replaced, so the
        /// strip keeps its scroll position.
        /// </summary>
        private void RecreateCollections()
        {
            IsInitializing = true;
            var drawingsLayoutList = new List<Layout>();
            var firstTabDropIdx = GetTabDrawingDropdownIdx<LayoutData>(TabLocation.First,
                                                                        TabsCollection,
                                                                        TabsDropDownCollection);
            Database db = Doc.Database;

            if (null == db)
            {
                return;
            }
            using (Transaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                // An open-close transaction is enough because objects are only read.
                var layoutDict = (DBDictionary)tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);

                foreach (DBDictionaryEntry item in layoutDict)
                {
                    DictionaryEntry entry = (DictionaryEntry)item;
                    var id = (ObjectId)entry.Value;
                    // If the object id is null (i.e. if this is the placeholder entry for the paper space), skip this iteration
                    if (id.IsNull)
                    {
                        continue;
                    }

                    Layout layout = (Layout)tr.GetObject(id, OpenMode.ForRead);

                    if (null != layout)
                    {
                        drawingsLayoutList.Add(layout);
                    }
                }

                // Dictionary order is not tab order, so entries are sorted by TabOrder before they
                // are added.
                var orderedLayoutsCol = from layout in drawingsLayoutList 
                                        orderby layout.TabOrder 
                                        select layout;

                TabsDropDownCollection = new ObservableCollection<LayoutData>();
                TabsCollection = new ObservableCollection<LayoutData>();
                mCurrentTabItemsWidth = 0;
                // Clamped so at least the last layout is added with Add. Example: index 7 with 5
                // layouts becomes 4, so layouts 0 to 3 use AddNoShow.
                if (drawingsLayoutList.Count <= firstTabDropIdx)
                {
                    firstTabDropIdx = drawingsLayoutList.Count - 1;
                }

                var i = 0;
                foreach (Layout layout in orderedLayoutsCol)
                {
                    if (null == layout)
                    {
                        continue;
                    }

                    LayoutData data;
                    // The entry with tab order 0 is shown under the localized reserved Model name
                    // and is created with false where layouts pass true.
                    if (0 == layout.TabOrder)
                    {
                        data = new LayoutData(Doc, Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.Model, true), false, layout.TabSelected);
                    }
                    else
                    {
                        data = new LayoutData(Doc, layout.LayoutName, true, layout.TabSelected); 
                    }

                    if (i < firstTabDropIdx)
                    {
                        UpdateTabs(Autodesk.AutoCAD.Windows.Features.TabsData.TabAction.AddNoShow, data, true);
                    }
                    else
                    {
                        UpdateTabs(Autodesk.AutoCAD.Windows.Features.TabsData.TabAction.Add, data, true);
                    }

                    i++;
                }
                tr.Commit();
            }

            // After all adds, one ShiftRightOnly pass rearranges the shown tabs.
            UpdateTabs(Autodesk.AutoCAD.Windows.Features.TabsData.TabAction.ShiftRightOnly, null, true);
            IsInitializing = false;
            return;
        }

        public void RefreshLayoutImage(LayoutData data)
        {
            // The tooltip image is looked up by global name, falling back to a default picture.
            data.TooltipImage = GetLayoutImage(data.GlobalName, data.IsLayout);
        }

        private System.Windows.Media.Imaging.BitmapSource GetLayoutImage(string name, bool isLayout)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            System.Windows.Media.Imaging.BitmapSource img = null;
            try
            {
                // Tries the live thumbnail first, then the Layout object's stored thumbnail, then
                // a default Model or layout bitmap picked by isLayout.
                Bitmap layoutImage = Autodesk.AutoCAD.Internal.Utils.GetLayoutThumbnail(Doc, name);
                if (layoutImage == null)
                {
                    Database database = Doc.Database;
                    if (database != null)
                    {
                        try
                        {
                            using (Transaction transaction = database.TransactionManager.StartOpenCloseTransaction())
                            {
                                using (DBObject dBObject = transaction.GetObject(database.LayoutDictionaryId, OpenMode.ForRead))
                                {
                                    DBDictionary dBDictionary = dBObject as DBDictionary;
                                    if (dBDictionary == null)
                                    {
                                        return null;
                                    }
                                    // GetAt throws for an unknown name; the empty catch turns that
                                    // into the default-image fallback.
                                    ObjectId at = dBDictionary.GetAt(name);
                                    Layout layout = (Layout)transaction.GetObject(at, OpenMode.ForRead);
                                    layoutImage = layout.Thumbnail;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (layoutImage == null)
                    {
                        if (!isLayout)
                        {
                            layoutImage = Autodesk.AutoCAD.Ribbon.Util.GetDefaultImageBitmap(Autodesk.AutoCAD.Ribbon.DefaultImageType.eModel);
                        }
                        else
                        {
                            layoutImage = Autodesk.AutoCAD.Ribbon.Util.GetDefaultImageBitmap(Autodesk.AutoCAD.Ribbon.DefaultImageType.eLayout);
                        }
                    }
                }
                if (layoutImage != null)
                {
                    // AutoCAD runtime exceptions during lookup or conversion leave img null, so
                    // the tooltip simply has no picture.
                    img = Autodesk.AutoCAD.Ribbon.RibbonUtil.CreateBitmapSourceFromBitmap(layoutImage);
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
            }

            return img;
        }

        /// <summary>
        /// Rebuilds, then picks the current layout: first the drag-drop slot, which is used once,
        /// else LayoutManager's current name. ResetSelectionFlag is cleared when CurrentLayout does
        /// not change, so it cannot fire later.
        /// </summary>
        private void RefreshLayoutData(bool resetSelection = false)
        {
            RecreateCollections();
            ResetSelectionFlag = resetSelection;

            var curLayout = "";

            if (mDragDropPendingCurrentLayout != null)
            {
                curLayout = mDragDropPendingCurrentLayout.GlobalName;
                mDragDropPendingCurrentLayout = null;
            }
            else
            {
                curLayout = LayoutManager.Current.CurrentLayout;
            }

            var current = FindLayoutWithGlobalName(curLayout);

            if ((current != null) && (CurrentLayout != current))
            {
                CurrentLayout = current;
            }
            else
            {
                ResetSelectionFlag = false;
            }

            // An explicit reset here covers the case where CurrentLayout did not change and the
            // change callback never ran.
            if (resetSelection)
                ResetSelection();

            return;
        }

        /// <summary>
        /// An empty name is rejected without a dialog. A name matching any existing entry, ignoring
        /// case, shows the duplicate-name dialog and is rejected.
        /// </summary>
        public bool ValidateNewNameMain(string input)
        {
            if (String.IsNullOrEmpty(input))
                return false;

            var layout = FindLayoutWithGlobalName(input);
            if (layout != null)
            {
                ShowTaskDialog(AcadTaskDialogs.StandardDuplicateNameError, input);
                return false;
            }

            return true;
        }

        private void ShowTaskDialog(string key, string newName)
        {
            // These values fill placeholders in the dialog text loaded by key; a missing dialog
            // shows nothing.
            Dictionary<String, String> overrides = new Dictionary<String, String>();
            overrides.Add("ObjectName", "Layout Name");
            overrides.Add("FieldName", "name");
            overrides.Add("NewlyCreatedName", newName);

            var td = TaskDialog.CreateFromFile(AcadTaskDialogs.Source(), key, overrides);
            if (td == null)
                return;

            Autodesk.AutoCAD.Ribbon.Util.GiveAcadFocus();
            td.Show(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle);
        }

        //---------------------------------------------------------------------------------//
        //                                  Helpers
        //---------------------------------------------------------------------------------//
        private LayoutData FindLayoutWithBoolProperty(string name)
        {
            // Reads the named property through reflection on each entry; the property must exist
            // and be bool on every entry checked.
            return TabsDropDownCollection.FirstOrDefault(e => (bool)e.GetType().GetProperty(name).GetValue(e, null));
        }

        public LayoutData FindLayoutInEditMode()
        {
            return FindLayoutWithBoolProperty("IsTitleEditing");
        }

        /// <summary>
        /// Matches U, UNDO, MREDO and REDO, ignoring case.
        /// </summary>
        private bool CommandIsUndoRedo(string globalName)
        {
            if (globalName.Equals("U", StringComparison.InvariantCultureIgnoreCase) ||
                globalName.Equals("UNDO", StringComparison.InvariantCultureIgnoreCase) ||
                globalName.Equals("MREDO", StringComparison.InvariantCultureIgnoreCase) ||
                globalName.Equals("REDO", StringComparison.InvariantCultureIgnoreCase))
                return true;

            return false;
        }

        private void SubscribeDocumentEvents()
        {
            if (null == Doc || Doc.IsDisposed == true)
            {
                return;
            }

            // Each subscribe is paired with an unsubscribe on deactivation; removing a new
            // delegate works because delegates compare equal by target and method.
            Doc.CommandEnded += new CommandEventHandler(Document_CommandEnded);
            Doc.CommandWillStart += new CommandEventHandler(Document_CommandWillStart);
            Doc.CommandFailed += new CommandEventHandler(Document_CommandFailed);
        }

        private void UnSubscribeDocumentEvents()
        {
            if (null == Doc || Doc.IsDisposed == true)
            {
                return;
            }

            Doc.CommandEnded -= new CommandEventHandler(Document_CommandEnded);
            Doc.CommandWillStart -= new CommandEventHandler(Document_CommandWillStart);
            Doc.CommandFailed -= new CommandEventHandler(Document_CommandFailed);
        }

        private void SubscribeLayoutDictionaryEvents()
        {
            if ( (null == Doc) || (Doc.IsDisposed == true) )
            {
                return;
            }

            Database db = Doc.Database;
            if ( (null == db) || (db.IsDisposed == true) )
            {
                return;
            }
            // The watcher starts disabled; the undo/redo command handlers turn it on and off.
            mDbEvents = new DictionaryEventManager(db.LayoutDictionaryId, true, true);
            mDbEvents.Enabled = false;
            mDbEvents.DictionaryModified += new EventHandler(DbEvents_DictionaryModified);
            mDbEvents.ObjectModified += new EventHandler(DbEvents_ObjectModified);
        }

        private void UnSubscribeLayoutDictionaryEvents()
        {
            if (null == mDbEvents)
            {
                return;
            }
            mDbEvents.DictionaryModified -= new EventHandler(DbEvents_DictionaryModified);
            mDbEvents.ObjectModified -= new EventHandler(DbEvents_ObjectModified);
            // Disposed and nulled so the next activation can create a fresh watcher for its own
            // database.
            mDbEvents.Dispose();
            mDbEvents = null;
        }

        /// <summary>
        /// Returns null when there is no live document, when the id is not in the layout
        /// dictionary, or when reading fails. A found layout is always created with true, never as
        /// the Model entry.
        /// </summary>
        private LayoutData GetLayoutDataFromId(ObjectId layoutId)
        {
            if (null == Doc || Doc.IsDisposed == true)
            {
                return null;
            }

            Database db = Doc.Database;
            if (null == db)
            {
                return null;
            }
            try
            {
                using (Transaction tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    using (DBObject dictionaryObject = tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead))
                    {
                        var layoutDict = dictionaryObject as DBDictionary;
                        if (layoutDict == null)
                        {
                            return null;
                        }
                        if (!layoutDict.Contains(layoutId))
                        {
                            return null;
                        }
                    }
                    Layout layout = (Layout)tr.GetObject(layoutId, OpenMode.ForRead);
                    if (null != layout)
                    {
                        return new LayoutData(Doc, layout.LayoutName, true, layout.TabSelected);
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        #endregion

        //---------------------------------------------------------------------------------//
        //                                  Commands
        //---------------------------------------------------------------------------------//

        #region Commands
        public ICommand NewLayoutCommand
        {
            get
            {
                if (mNewLayoutCommand == null)
                {
                    mNewLayoutCommand = Autodesk.AutoCAD.Ribbon.Util.CreateDelegateCommand(NewLayout);
                }
                return mNewLayoutCommand;
            }
        }

        private void NewLayout()
        {
            if (!CanLayoutSwitch)
            {
                return;
            }


            // Prevent user from double clicking on the leftmost button to create multiple blank layouts.
            long currentTicksCount = DateTime.Now.Ticks;

            // Time interval between two clicks.
            long clickDiffTicksCount = currentTicksCount - mPrevTicks;

            // Updated even when the click is ignored, so a rapid triple click is also ignored.
            mPrevTicks = currentTicksCount;

            // Minimum time interval between two clicks.
            long doubleClickTime = (long)(System.Windows.Forms.SystemInformation.DoubleClickTime * 10000);

            // If the double click behavior occur, return.
            if (clickDiffTicksCount < doubleClickTime)
                return;

            Document curDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (null == curDoc || curDoc.IsDisposed == true)
            {
                return;
            }
            // The command text runs in the active document; focus is handed back to AutoCAD
            // afterwards.
            Autodesk.AutoCAD.Ribbon.Util.RunCommand(curDoc, "_layout _new\n", "", true);
            Autodesk.AutoCAD.Ribbon.Util.GiveAcadFocus();
        }


        public ICommand FromTemplateCommand
        {
            get
            {
                if (mFromTemplateCommand == null)
                {
                    mFromTemplateCommand = Autodesk.AutoCAD.Ribbon.Util.CreateDelegateCommand(NewLayoutFromTemplate);
                }
                return mFromTemplateCommand;
            }
        }

        private void NewLayoutFromTemplate()
        {
            Document curDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (null != curDoc)
            {
                Autodesk.AutoCAD.Ribbon.Util.RunCommand(curDoc, "_layout _Template\n", "", true);
            }
        }

        public ICommand SelectAllLayoutsCommand
        {
            get
            {
                if (mSelectAllLayoutsCommand == null)
                {
                    mSelectAllLayoutsCommand = Autodesk.AutoCAD.Ribbon.Util.CreateDelegateCommand(SelectAllLayouts);
                }
                return mSelectAllLayoutsCommand;
            }
        }

        public ICommand DraftingStandardSetUpCommand
        {
            get
            {
                if (mDraftingStdSetUp == null)
                {
                    mDraftingStdSetUp = Autodesk.AutoCAD.Ribbon.Util.CreateDelegateCommand(DraftingStandardSetUp);
                }
                return mDraftingStdSetUp;
            }
        }

        private void DraftingStandardSetUp()
        {
            Document curDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (null != curDoc)
            {
                Autodesk.AutoCAD.Ribbon.Util.RunCommand(curDoc, "_.ViewStd", "", true);
            }
        }
        #endregion

        public ICommand HideModelLayoutTabCommand
        {
            get
            {
                if (mHideModelLayoutTab == null)
                {
                    mHideModelLayoutTab = Autodesk.AutoCAD.Ribbon.Util.CreateDelegateCommand(HideModelLayoutTab);
                }
                return mHideModelLayoutTab;
            }
        }

        private void HideModelLayoutTab()
        {
            // Only acts when LAYOUTTAB is 1, and then sets it to 0; any other value is left alone.
            if ((short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("LAYOUTTAB") == 1)
            {
                Autodesk.AutoCAD.Runtime.SystemObjects.Variables["LAYOUTTAB"].Value = (short)0;
            }
        }
    } // LayoutTabsData

} // ViewModel.LayoutSwitch

/*
 * Hosts the ribbon control inside a dockable palette set and keeps the two in step as the palette
 * is docked, resized, shown, hidden or saved. Initialize replaces the palette window's procedure,
 * subscribes to application, customization, document-window and palette events, and then calls
 * LoadRibbon, which reads each menu group's customization file into RibbonContents, builds the
 * named workspace layouts and adds the contextual tabs. ApplyWorkspace swaps the non-contextual
 * tabs for the ones a workspace lists, and LoadTabContent fills a tab's panels on demand the first
 * time the tab initializes or activates. Size changes reach ResizeControl either through a message
 * that PostResizeMessage posts to WndProc or through the idle handler. Flags such as
 * mbLoadRibbonOnIdle, mbResizeOnIdle and mbRestoreRibbon hold work back until the editor is idle
 * or a drawing window activates.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Autodesk.AutoCAD.Windows.Data;
using Autodesk.AutoCAD.Windows.Controls;
using Autodesk.Windows;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal.Windows;
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.UIFramework.Workspaces;

namespace Autodesk.AutoCAD.Ribbon
{
    using Autodesk.AutoCAD.UserControls;
    using Autodesk.AutoCAD.UIFramework;
    using Application = Autodesk.AutoCAD.ApplicationServices.Application;
    using MenuItem = System.Windows.Controls.MenuItem;
    using Orientation = System.Windows.Controls.Orientation;
    using RibbonItem = Autodesk.Windows.RibbonItem;
    using RibbonPanel = Autodesk.Windows.RibbonPanel;
    using RibbonPanelSource = Autodesk.Windows.RibbonPanelSource;
    using RibbonSplitButton = Autodesk.Windows.RibbonSplitButton;
    using RibbonRowPanel = Autodesk.Windows.RibbonRowPanel;
    using RibbonContextMenuEventArgs = Autodesk.Internal.Windows.RibbonContextMenuEventArgs;
    using RibbonContextMenuTarget = Autodesk.Internal.Windows.RibbonContextMenuTarget;
    using RibbonHostWindowSizeEventArgs = Autodesk.Internal.Windows.RibbonHostWindowSizeEventArgs;

    /// <summary>
    /// Provides the RibbonPaletteSet control.
    /// </summary>
    public class RibbonPaletteSet : Autodesk.AutoCAD.Windows.PaletteSet, Autodesk.Internal.Windows.IRibbonControlHostWindow
    {
        /// <summary>
        /// WorkspaceUnloading and WorkspaceLoaded bracket each ApplyWorkspace call.
        /// WorkspaceUnloading is raised only once mbLoaded is set, so the first workspace applied
        /// produces a Loaded event with no matching Unloading.
        /// </summary>
        public event EventHandler WorkspaceLoaded;
        public event EventHandler WorkspaceUnloading;
        /// <summary>
        /// Raised by OnVisibleChanged from the palette StateChanged handler, on both the Show and
        /// the Hide transition, after RIBBONSTATE has been written.
        /// </summary>
        public event EventHandler VisibleChanged;
        /// <summary>
        /// Raised from the Show branch of RibbonPaletteSet_StateChanged after the ribbon's dock
        /// side is updated. Initialize also subscribes this class's own handler to it, so raising
        /// it resets the minimum size and restarts background tab rendering.
        /// </summary>
        public event EventHandler DockStateChanged;
        /// <summary>
        /// Raised when the main application window moves, and when the palette set moves while
        /// docked at the top or bottom. It is not raised for moves while floating or docked at the
        /// left or right.
        /// </summary>
        public event EventHandler Moved;
        /// <summary>
        /// Raised at the very start of RibbonPaletteSet_Destroy, before any handler is detached, so
        /// subscribers still see a fully wired palette.
        /// </summary>
        public event EventHandler Destroy;
        /// <summary>
        /// Raised at the end of RibbonPaletteSet_SizeChanged with the palette's content size, after
        /// the ribbon's width and height have been adjusted.
        /// </summary>
        public event EventHandler<RibbonHostWindowSizeEventArgs> HostSizeChanged;
        /// <summary>
        /// Raised from UpdateContextualTabs only when at least one contextual tab is about to be
        /// shown or hidden, and before the tabs are actually changed.
        /// </summary>
        public event EventHandler<ContextualTabEventArgs> ContextualTabDisplayed;

        #region public RibbonPaletteSet

        /// <summary>
        ///  Initializes a new instance of the RibbonPaletteSet control.
        /// </summary>
        internal RibbonPaletteSet()
            : base(ResxResource.GetString("RibbonPaletteSetTitle"), "_RIBBON", new Guid("B1AC3ED0-9573-4569-A97A-D9CAE382F5D2"))
        {
            // Creating the control here means RibbonControl is non-null from construction onward;
            // LoadRibbon only creates a replacement when the field is null.
            mRibbonControl = new Autodesk.Windows.RibbonControl();
            // The selection manager is handed this host now but only starts working when
            // Initialize calls its Initialize as the last step; RibbonPaletteSet_Destroy calls its
            // Uninitialize.
            mSelectionManager = new RibbonSelectionManager(this);

            mRibbonControl.DragDropOption = Autodesk.Internal.Windows.RibbonDragDropOptions.ConvertCommandButton;

            // With this false, entering a modal state disables the ribbon through
            // AcadApplication_EnterModal.
            this.SuppressDisableRibbonInModal = false;

            // create a host for the Statusbar context menu so the ribbon context menu's
            // styles are available for it
            Autodesk.AutoCAD.StatusBar.ContextMenuHost sbContextMenuHost = new Autodesk.AutoCAD.StatusBar.ContextMenuHost();
            this.RibbonControl.Resources.MergedDictionaries.Add(sbContextMenuHost.Resources);
        }

        /// <summary>
        /// Returns the field set in the constructor. The getter never creates a control, so callers
        /// that check it for null only see null if the field is cleared elsewhere.
        /// </summary>
        public Autodesk.Windows.RibbonControl RibbonControl
        {
            get { return mRibbonControl; }
        }

        public Autodesk.AutoCAD.UserControls.DocumentSwitchControl DocumentSwitchControl
        {
            get
            {
                // The control is searched for in the dock container's visual tree and cached once
                // found. While it is not found the search runs again on every access, and callers
                // treat null as "no file tabs", returning early or adding no height.
                if (this.mDocumentSwitchControl == null)
                {
                    this.mDocumentSwitchControl = Util.FindVisualChild<DocumentSwitchControl>(mRibbonControlDockContainer);
                }
                return this.mDocumentSwitchControl;
            }
        }

        public Autodesk.Internal.Windows.RibbonDock DockState
        {
            get
            {
                // The current dock side is compared; a palette set docked on none of the four
                // sides reports Floating.
                if( Dock == DockSides.None )
                    return Autodesk.Internal.Windows.RibbonDock.Floating;

                // Only a single side matches one of these branches, so any other DockSides value,
                // including a combination of flags, ends in the final Floating return.
                if (Dock == DockSides.Left)
                    return Autodesk.Internal.Windows.RibbonDock.Left;

                else if (Dock == DockSides.Right)
                    return Autodesk.Internal.Windows.RibbonDock.Right;

                else if (Dock == DockSides.Top)
                    return Autodesk.Internal.Windows.RibbonDock.Top;

                else if (Dock == DockSides.Bottom)
                    return Autodesk.Internal.Windows.RibbonDock.Bottom;

                return Autodesk.Internal.Windows.RibbonDock.Floating;
            }
        }

        public void UpdateFileTabDisplay()
        {
            // Check the system variable.
            bool showFileTabs = (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("FILETABSTATE") == 1;

            if (showFileTabs)
            {
                ShowFileTabControl();
            }
            else
            {
                HideFileTabControl();
            }
        }

        public void ShowFileTabControl()
        {
            // Nothing happens when the control is absent or already visible, so repeated calls
            // leave the size unchanged.
            if (this.DocumentSwitchControl == null || this.DocumentSwitchControl.Visibility == System.Windows.Visibility.Visible)
            {
                return;
            }

            // The file tabs are shown only when the document gallery is file-tab data; with any
            // other gallery type the control stays collapsed and *FILETABVISIBLE is not touched.
            if (!(Autodesk.AutoCAD.ViewModel.DataSource.Instance.DocumentGallery is Autodesk.AutoCAD.ViewModel.DocumentSwitch.FileTabsData canShowFileTabs))
            {
                return;
            }

            // The *FILETABVISIBLE variable is set to 1 before the control becomes visible.
            // HideFileTabControl does not write this variable.
            Autodesk.AutoCAD.Runtime.Variable var = Autodesk.AutoCAD.Runtime.SystemObjects.Variables["*FILETABVISIBLE"];
            var.Value = (short)1;

            this.DocumentSwitchControl.Visibility = Visibility.Visible;

            // ResizeControl adds the switch control's height to the palette height in horizontal
            // orientation, so it must run after every visibility change or the palette keeps its
            // old height.
            this.ResizeControl();
        }

        public void HideFileTabControl()
        {
            // If already hidden. Return.
            if ((this.DocumentSwitchControl == null || this.DocumentSwitchControl.Visibility == Visibility.Collapsed))
            {
                return;
            }

            this.DocumentSwitchControl.Visibility = Visibility.Collapsed;

            this.ResizeControl();
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
            }
        }

        public override bool KeepFocus
        {
            get
            {
                // Focus is kept if the base palette set asks for it, or otherwise if keyboard
                // focus sits in a text box inside the ribbon, as HandleKeepFocus checks; this lets
                // typing into ribbon edit boxes keep focus in the palette.
                if (base.KeepFocus) return true;
                return HandleKeepFocus(this.RibbonControl);
            }
        }

        internal bool RibbonTabBkgRendering
        {
            get
            {
                // Background tab rendering is reported off while the ribbon is disabled
                // (mRibbonBgLoadingSuppressed) or is waiting to be restored after the last
                // document closed (mbRestoreRibbon), whatever RIBBONBGLOAD says.
                if (this.mRibbonBgLoadingSuppressed || this.mbRestoreRibbon)
                {
                    return false;
                }

                // A missing variable gives null and the property reports false; only the value 1
                // enables rendering. Example: RIBBONBGLOAD 1 with the ribbon enabled and no
                // pending restore returns true, while RIBBONBGLOAD 2 returns false.
                object o = Autodesk.AutoCAD.ApplicationServices.Core.Application.TryGetSystemVariable("RIBBONBGLOAD");
                if (o == null)
                {
                    return false;
                }

                if ((short)o != 1)
                {
                    return false;
                }

                return true;
            }
        }

        internal bool RibbonIconResize
        {
            get
            {
                // True only when RIBBONICONRESIZE exists and equals 1. Callers store the inverse
                // in ComponentManager.UseOriginalImageSize, so 1 means icons are resized and any
                // other value keeps the original image size.
                object o = Autodesk.AutoCAD.ApplicationServices.Core.Application.TryGetSystemVariable("RIBBONICONRESIZE");
                if (o == null)
                {
                    return false;
                }

                if ((short)o != 1)
                {
                    return false;
                }

                return true;
            }
        }
        
        #endregion

        #region private RibbonPaletteSet

        /// <summary>
        /// Holds the window procedure that SetWindowLong returned in Initialize; WndProc forwards
        /// every message to it after its own handling.
        /// </summary>
        nint mOldWndProc = IntPtr.Zero;
        /// <summary>
        /// Base style value that Initialize and RibbonPaletteSet_StateChanged build the palette
        /// Style from before adding or removing AutoRollUp and the 0x8 bit.
        /// </summary>
        const int mnDefaultPaletteSetStyle = 0x8626;

        /// <summary>
        /// Stored in the Tag of the "None" entry of the tool palette group submenu;
        /// RibbonMenuToolPaletteGroup_Click compares the Tag to it to clear the assignment instead
        /// of using the header text.
        /// </summary>
        private const int kMenuItemNone = 1;
        /// <summary>
        /// Alias that ApplyWorkspace checks for; a visible tab carrying it is loaded at once and
        /// hidden again if it ends up with no panels.
        /// </summary>
        private const string AddinsTabAlias = @"ID_ADDINSTAB";

        /// <summary>
        /// Minimum palette width used only while docked at the left or right with auto-hide off;
        /// every other dock or auto-hide combination uses a zero minimum size.
        /// </summary>
        private const int kVerticalMinWidth = 150;
        /// <summary>
        /// Remembers the tooltip ShowOnDisabled setting from before DisableRibbon forced it to
        /// false, so EnableRibbon can put it back.
        /// </summary>
        private bool mbOriginalShowOnDisabledValue = true;

        /// <summary>
        /// GWL_WNDPROC is the standard SetWindowLong index for replacing a window procedure, and
        /// WM_ENABLE is the standard enable-state message. The three messages after it are custom
        /// messages that only WndProc below interprets.
        /// </summary>
        private const int GWL_WNDPROC = -4;
        private const int WM_ENABLE = 0x000A;
        private const int WM_PALETTESET_SIZE = 0x0401;
        private const int WM_PLOT_PREVIEW = 0x048D;
        private const int WM_DROPPED_ON_X = 0x048E;

        /// <summary>
        /// Replacement window procedure installed by Initialize. It reacts to four messages and
        /// then always forwards the message, handled or not, to the previous procedure, so the base
        /// palette set keeps its own behaviour.
        /// </summary>
        private int WndProc(nint hWnd, int Msg, IntPtr wParam, nint lParam)
        {
            switch (Msg)
            {
                case WM_PALETTESET_SIZE:
                    // This message is posted by PostResizeMessage, so the resize runs later from
                    // the message queue rather than inside the layout or event pass that asked for
                    // it.
                    ResizeControl();
                    break;

                case WM_PLOT_PREVIEW:
                    {
                        // A zero wParam hides the palette and sets mbInPlotPreview; a nonzero
                        // wParam shows it again only when that flag is set. Example: a visible
                        // ribbon gets 0 and is hidden with the flag set, and a later 1 shows it
                        // and clears the flag; a ribbon that was already closed before the preview
                        // is left closed.
                        bool bShowControl = wParam.ToInt32() > 0;
                        if (bShowControl == false)
                        {
                            if (this.Visible && mbInPlotPreview == false)
                            {
                                this.Visible = bShowControl;
                                mbInPlotPreview = true;
                            }
                        }
                        else if (bShowControl == true)
                        {
                            if (this.Visible == false && mbInPlotPreview == true)
                            {
                                this.Visible = bShowControl;
                                mbInPlotPreview = false;
                            }
                        }
                    }
                    break;
                case WM_DROPPED_ON_X:
                    {
                        // Only a floating palette reacts. wParam carries an x coordinate, and the
                        // ribbon control's own dock side is chosen from which half of the working
                        // area it falls in. Example: with a working area 1920 wide, x = 1000 is
                        // greater than 960 and gives Right, while x = 960 gives Left. The
                        // palette's Dock itself is not changed.
                        if ((Dock == DockSides.None))
                        {
                            int x = wParam.ToInt32();
                            if (x > System.Windows.Forms.SystemInformation.WorkingArea.Width / 2)
                                RibbonControl.Dock = Autodesk.Internal.Windows.RibbonDock.Right;
                            else
                                RibbonControl.Dock = Autodesk.Internal.Windows.RibbonDock.Left;
                        }
                    }
                    break;
                case WM_ENABLE:
                    {
                        // A nonzero wParam re-reads the background rendering setting and restarts
                        // rendering when it allows it; a zero wParam turns background rendering
                        // off.
                        bool hasFocus = wParam.ToInt32() > 0;
                        if (hasFocus)
                        {
                            mRibbonControl.IsBackgroundTabRenderingEnabled = RibbonTabBkgRendering;
                            if (RibbonTabBkgRendering)
                            {
                                mRibbonControl.StartBackgroundTabRendering();
                            }
                        }
                        else
                        {
                            mRibbonControl.IsBackgroundTabRenderingEnabled = false;
                        }
                    }
                    break;
                default:
                    break;
            }

            // Forwarding is unconditional, including for the messages handled above.
            return Win32.CallWindowProc(mOldWndProc, hWnd, Msg, wParam, lParam);
        }

        /// <summary>
        /// Second-stage setup, which needs the palette's window handle. The order matters: the
        /// window procedure is replaced first, the tabs are loaded before SetTheme looks them up by
        /// id, and the dock container is created before AddVisual and before DocumentSwitchControl
        /// searches it.
        /// </summary>
        internal void Initialize()
        {
            // Bottom docking is not in the allowed set. ResizeControl later reassigns Dock from
            // DockEnabled when docked.
            this.DockEnabled = DockSides.Left | DockSides.Top | DockSides.Right;
            this.EnableTransparency(false);

            // The delegate is kept in a field so it stays reachable for as long as native code
            // holds a pointer to it; a delegate that was only a local could be garbage-collected
            // while the window still calls it.
            mNewWndProc = new Win32.WndProc(WndProc);
            mOldWndProc = Win32.SetWindowLong(this.Handle, GWL_WNDPROC, mNewWndProc);

            // The selection handler is attached only when a contextual tab evaluator exists, which
            // matches UpdateContextualTabs returning at once without one. The system-variable
            // handler is attached either way because it also handles RIBBONDOCKEDHEIGHT.
            if (RibbonContent.ContextualTabEvaluator != null)
            {
                ((DataItemCollection)Application.UIBindings.Collections.Selection).CollectionChanged += this.OnSelectionChanged;
            }
            ((INotifyPropertyChanged)Application.UIBindings.SystemVariables).PropertyChanged += this.OnSystemVariableChanged;

            ComponentManager.IsStandardButtonBorderVisible = false;
            // Set before LoadRibbon so the control already knows whether background rendering is
            // allowed when the first workspace is applied.
            mRibbonControl.IsBackgroundTabRenderingEnabled = RibbonTabBkgRendering;

            // LoadRibbon must run before SetTheme, because SetTheme finds the contextual tabs by
            // id and they only exist after loading.
            LoadRibbon();
            SetTheme();

            System.Drawing.Icon ribbonIcon = Utils.GetAcadResourceIcon("RCDATA_16_RIBBON");
            if (ribbonIcon != null)
            {
                this.Icon = ribbonIcon;
            }

            // Assigning the host window lets the ribbon control use this class through
            // IRibbonControlHostWindow, for example its DockState and its size and move events.
            mRibbonControl.HostWindow = this;
            mRibbonControl.IsAutoHideEnabledInVerticalOrientation = true;
            ComponentManager.HelpButton.Id = "ID_Help";
            // The Loaded handler attaches the size, auto-hide and context menu handlers, and
            // Unloaded detaches them, so they are attached again every time the control is loaded.
            mRibbonControl.Loaded += this.RibbonControl_Loaded;

            // The container wraps the ribbon control and is what gets added to the palette;
            // DocumentSwitchControl searches inside it.
            mRibbonControlDockContainer = new RibbonControlDockContainer(mRibbonControl);
            this.AddVisual("Ribbon", mRibbonControlDockContainer, false);

            bool useOriginalImageSize = RibbonIconResize;
            // Inverted on purpose: RIBBONICONRESIZE = 1 makes RibbonIconResize true, which sets
            // UseOriginalImageSize to false.
            ComponentManager.UseOriginalImageSize = !useOriginalImageSize;

            // AutoRollUp is added to the default style only when the workspace loaded above left
            // an auto-hide mode active.
            this.Style = this.RibbonControl.AutoHideMode != Autodesk.Internal.Windows.RibbonAutoHideMode.None ? (Autodesk.AutoCAD.Windows.PaletteSetStyles)mnDefaultPaletteSetStyle | Autodesk.AutoCAD.Windows.PaletteSetStyles.AutoRollUp : (Autodesk.AutoCAD.Windows.PaletteSetStyles)mnDefaultPaletteSetStyle;
            this.Dock = DockSides.Top;

            // RibbonPaletteSet_Destroy is where these subscriptions are taken off again, so a
            // subscription added to this list needs a matching removal there.
            this.StateChanged += this.RibbonPaletteSet_StateChanged;
            this.SizeChanged += this.RibbonPaletteSet_SizeChanged;
            this.DockStateChanged += this.RibbonPaletteSet_DockStateChanged;
            this.PaletteSetMoved += this.RibbonPaletteSet_Moved;
            this.Save += this.RibbonPaletteSet_Save;
            this.Saving += this.RibbonPaletteSet_Saving;
            this.PaletteSetDestroy += this.RibbonPaletteSet_Destroy;
            this.PaletteAddContextMenu += this.RibbonPaletteSet_PaletteAddContextMenu;
            this.PaletteSetShowDockBar += this.RibbonPaletteSet_PaletteSetShowDockBar;
            this.PaletteSetTitleBarLocationChange += this.RibbonPaletteSet_PaletteSetTitleBarLocationChange;
            this.Help += this.RibbonPaletteSet_Help;

            Application.DocumentWindowCollection.DocumentWindowActivated += this.DocumentWindowCollection_DocumentWindowActivated;
            Application.DocumentWindowCollection.CollectionChanged += this.DocumentWindowCollection_CollectionChanged;
            Application.SystemVariableChanged += this.AcadApplication_SystemVariableChanged;

            Internal.Reactors.CuiEventManager.Instance().WorkspaceRestore += this.CuiEventManager_WorkspaceRestore;
            Internal.Reactors.CuiEventManager.Instance().WorkspaceRibbonSave += this.CuiEventManager_WorkspaceRibbonSave;
            Internal.Reactors.CuiEventManager.Instance().LoadRibbon += this.CuiEventManager_LoadRibbon;
            Application.Idle += this.AcadApplication_Idle;
            Internal.Reactors.ApplicationEventManager.Instance().ApplicationMainWindowMoved += this.ApplicationEventManager_ApplicationMainWindowMoved;
            Application.EnterModal += this.AcadApplication_EnterModal;
            Application.LeaveModal += this.AcadApplication_LeaveModal;

            Internal.ActiveThemeColor.Instance().ColorThemeChanged += this.ActiveThemeColor_ColorThemeChanged;

            // Runs last, once the ribbon is loaded and all event handlers are in place.
            mSelectionManager.Initialize();
        }

        /// <summary>
        /// Workspace layouts keyed by workspace name. LoadRibbon rebuilds the dictionary, and
        /// CuiEventManager_WorkspaceRibbonSave adds or replaces entries.
        /// </summary>
        Dictionary<string, RibbonWorkspace> mWorkspaces = null;
        /// <summary>
        /// Workspace last passed to ApplyWorkspace or saved. When it is null, LoadTabContent lays
        /// out panels in customization-file order instead of workspace order.
        /// </summary>
        RibbonWorkspace mCurrWorkspace = null;

        RibbonSelectionManager mSelectionManager = null;

        //
        // MenuGroup name hashed RibbonContent
        //
        Dictionary<string, RibbonContent> mRibbonContents = null;


        //
        // Contextual tabs
        //
        List<string> mActivateContextualTabs;
        /// <summary>
        /// Contextual tab ids collected by LoadRibbon: the first list holds tabs whose rule asks
        /// for activation, and the second holds tabs whose rule trigger has no selection bit. Both
        /// are recreated on every load.
        /// </summary>
        List<string> mNonSelectionBasedContextualTabs;

        internal List<string> NonSelectionBasedContextualTabs => mNonSelectionBasedContextualTabs;

        /// <summary>
        /// Set for the whole of ApplyWorkspace so tabs that activate while tabs are being
        /// rearranged do not run Ribbontab_Activated.
        /// </summary>
        bool mbIgnoreActivateEvent = false;
        /// <summary>
        /// Keeps the replacement window procedure delegate alive; see Initialize.
        /// </summary>
        Win32.WndProc mNewWndProc = null;
        /// <summary>
        /// Set when the palette is hidden because the last document window closed in MDI mode. It
        /// is cleared when a drawing window activates, and it keeps RibbonTabBkgRendering false in
        /// between.
        /// </summary>
        bool mbRestoreRibbon = false;
        /// <summary>
        /// Records whether the ribbon was showing, for the dock bar and clean-screen handlers to
        /// consult.
        /// </summary>
        bool m_bRibbonWasVisible = false;

        /// <summary>
        /// Set only when a plot preview hid a visible palette, so the matching show message
        /// restores just that case.
        /// </summary>
        bool mbInPlotPreview = false;
        /// <summary>
        /// Becomes true after the first ApplyWorkspace finishes and is never reset here; it gates
        /// WorkspaceUnloading and IgnoreActivateEvent.
        /// </summary>
        bool mbLoaded = false;

        //
        // flags indicating we should resize the RibbonControl
        // after the application engine is in the idle state
        //
        bool mbResizeOnIdle = false;
        /// <summary>
        /// Auto-hide mode seen the last time UpdateDockedRibbonHeight ran; the idle handler
        /// recomputes the docked height when the current mode differs from it.
        /// </summary>
        Autodesk.Internal.Windows.RibbonAutoHideMode mPrevAutoHideMode;

        /// <summary>
        /// Set when a reload request arrives while the ribbon is disabled. The idle handler
        /// performs the load; meanwhile workspace restores are ignored and tab button images are
        /// not updated.
        /// </summary>
        bool mbLoadRibbonOnIdle = false;

        /// <summary>
        /// True between DisableRibbon and EnableRibbon; RibbonTabBkgRendering reports false while
        /// it is set.
        /// </summary>
        bool mRibbonBgLoadingSuppressed = false;

        /// <summary>
        /// Used when a rule activates an ordinary tab: mActivatedRibbonTab holds that tab's id and
        /// mLastActivatedRibbonTab the tab that was active before, so it can be reactivated when
        /// the rule stops applying. Only one such activation is tracked at a time.
        /// </summary>
        string mLastActivatedRibbonTab = null;
        string mActivatedRibbonTab = null;

        /// <summary>
        /// XML captured by SaveRibbonState. It is applied and cleared by RestoreRibbonState or by
        /// the deferred load in the idle handler, so each capture is used once.
        /// </summary>
        string mRibbonStateXml = null;

        /// <summary>
        /// Widths to restore when auto-hide is turned off, the first for floating and the second
        /// for docked; a width of 0 means nothing is remembered. ResizeControl fills and clears
        /// them, and the Saving handler persists them.
        /// </summary>
        System.Windows.Size mOriginalSize;
        System.Windows.Size mDockedOriginalSize;
        RibbonControlDockContainer mRibbonControlDockContainer;
        Autodesk.AutoCAD.UserControls.DocumentSwitchControl mDocumentSwitchControl;
        Autodesk.Windows.RibbonControl mRibbonControl;

        private void RibbonPaletteSet_PaletteSetTitleBarLocationChange(object sender, EventArgs e)
        {
            // Only a floating palette reacts; the ribbon is docked on the side where the title bar
            // now is, Left for a left title bar and Right otherwise.
            if (this.Dock == DockSides.None)
            {
                this.RibbonControl.Dock = TitleBarLocation == PaletteSetTitleBarLocation.Left ? Autodesk.Internal.Windows.RibbonDock.Left : Autodesk.Internal.Windows.RibbonDock.Right;
            }
        }

        internal Dictionary<string, RibbonContent> RibbonContents
        {
            get
            {
                // Created lazily. LoadRibbon's RibbonContents.Clear() call goes through this
                // getter, which guarantees the field is non-null before LoadRibbon passes
                // mRibbonContents directly to LoadRibbonContent.
                if (mRibbonContents == null)
                    mRibbonContents = new Dictionary<string, RibbonContent>();

                return mRibbonContents;
            }
        }

        private void LoadRibbon()
        {
            // The constructor already sets the control, so this only matters if the field was
            // cleared.
            if (mRibbonControl == null)
            {
                mRibbonControl = new RibbonControl();
                mRibbonControl.IsAutoHideEnabledInVerticalOrientation = true;
            }

            // Handlers are detached from the old tabs before the tab list is cleared, so discarded
            // tab objects no longer call back into this class.
            foreach (RibbonTab tab in mRibbonControl.Tabs)
            {
                tab.Activated -= Ribbontab_Activated;
                tab.Initializing -= Tab_Initializing;
            }

            mRibbonControl.Tabs.Clear();
            RibbonContents.Clear();
            // AddRulesTab appends to each rule's tab list during LoadRibbonContent, so the lists
            // are emptied first; without this, every reload would add each contextual tab id
            // again.
            if (RibbonContent.ContextualTabEvaluator != null)
            {
                foreach (Rule rule in RibbonContent.ContextualTabEvaluator.Rules)
                {
                    rule.Tabs.Clear();
                }
            }

            // New collections on every load, so workspaces and contextual flags from an earlier
            // load are dropped.
            mWorkspaces = new Dictionary<string, RibbonWorkspace>();
            mActivateContextualTabs = new List<string>();
            mNonSelectionBasedContextualTabs = new List<string>();

            foreach (Uri uri in RibbonData.GetDefaultToolTipContentSources())
            {
                ComponentManager.ToolTipSettings.ContentSources.Add(uri);
            }

            ComponentManager.ToolTipSettings.IsEnabled = CommandToolTipSetting.Instance.ShowToolTip;
            ComponentManager.IsHorizontalTitleInVerticalOrientation = true;

            List<MenuGroupData> menuGroups = RibbonData.GetMenuGroups();
            // A null list clears the tabs and hides the palette. An empty list returns right after
            // the tabs were cleared above, but leaves the palette visible.
            if (menuGroups == null)
            {
                if (RibbonControl != null)
                {
                    RibbonControl.Tabs.Clear();
                    this.Visible = false;
                }
                return;
            }

            if (menuGroups.Count == 0)
                return;

            MenuGroupData mainData = null, extendedData= null;
            // If several menu groups share a type, the last one of each type wins. At least one
            // main or extended group must exist or loading stops here with no tabs.
            foreach (MenuGroupData gd in menuGroups)
            {
                if (gd.MenuGroupType == MenuGroupTypeEnum.MainMenu)
                    mainData = gd;
                
                else if (gd.MenuGroupType == MenuGroupTypeEnum.ExtendedMenu)
                    extendedData = gd;
            }

            if (mainData == null && extendedData == null)
                return;

            // The main group is loaded before the extended one, and LoadRibbonContent keeps the
            // first registration for any menu group or workspace name, so main-group entries take
            // precedence.
            if( mainData != null) 
                LoadRibbonContent(mainData, mRibbonContents, mWorkspaces);

            if( extendedData != null)
                LoadRibbonContent(extendedData, mRibbonContents, mWorkspaces);

            WSRibbonRoot wsRibbon = null;
            if (!ShouldLoadWorkspaceSettingsFromCUI(mainData)) // If CUI files are newer than workspaceprofile then ignore profile
            {
                // The profile data is applied as an unnamed workspace. When it is skipped or
                // missing, wsRibbon stays null and the WSCURRENT workspace from the customization
                // file is applied below instead.
                wsRibbon = RibbonUtil.ReadRibbonWorkspaceData();
                if (wsRibbon != null)
                {
                    RibbonWorkspace ribbonWorkspace = new RibbonWorkspace();
                    ribbonWorkspace.WorkspaceRibbonRoot = wsRibbon;
                    ApplyWorkspace(ribbonWorkspace);
                }
            }

            if (wsRibbon == null)
            {
                // An empty WSCURRENT leaves only contextual tabs, since ApplyWorkspace is then
                // never called.
                string curWorkspace = (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("WSCURRENT");
                if (!string.IsNullOrEmpty(curWorkspace))
                    ApplyWorkspace(curWorkspace);
            }

            //
            // Add Contextual Ribbon Tab
            //
            List<string> ctxAddedTabIds = new List<string>();
            // Each rule lists full tab ids. Each id is split into a menu group and a tab tag, and
            // the tab is taken from that group's content. ctxAddedTabIds makes the first rule that
            // lists a tab the only one that adds it and sets its theme, activation flag and
            // trigger flag; later rules listing the same id are skipped.
            if (RibbonContent.ContextualTabEvaluator != null)
            {
                // add ctx tabs from all data sets (regardless of workspace filtering)
                foreach (Rule r in RibbonContent.ContextualTabEvaluator.Rules)
                {
                    foreach (string tabId in r.Tabs)
                    {
                        if (!ctxAddedTabIds.Contains(tabId))
                        {
                            string menuGroup;
                            string tabTag;
                            Autodesk.AutoCAD.Customization.RibbonUtil.SplitId(tabId, out menuGroup, out tabTag);

                            if (string.IsNullOrEmpty(menuGroup) == false)
                            {
                                RibbonContent ribbonContent;

                                if (RibbonContents.TryGetValue(menuGroup, out ribbonContent))
                                {
                                    var rtab = ribbonContent.GetTab(tabTag);
                                    if (rtab != null)
                                    {
                                        // The id is reset to the full rule id so later lookups,
                                        // such as FindTab in SetTheme and the Contains checks in
                                        // UpdateContextualTabs, match what the evaluator returns.
                                        rtab.Id = tabId;
                                        // Contextual tabs start hidden; UpdateContextualTabs shows
                                        // them when their rule evaluates true.
                                        rtab.IsVisible = false;
                                        rtab.IsContextualTab = true;
                                        rtab.Activated += Ribbontab_Activated;
                                        rtab.Initializing += Tab_Initializing;
                                        RibbonControl.Tabs.Add(rtab);

                                        ctxAddedTabIds.Add(tabId);

                                        if (string.IsNullOrEmpty(r.Theme) == false)
                                        {
                                            var tabTheme = GetTabTheme(r.Theme);
                                            if (tabTheme is object)
                                            {
                                                rtab.Theme = tabTheme;
                                            }
                                        }

                                        if (r.Activate == true && mActivateContextualTabs.Contains(tabId) == false)
                                        {
                                            mActivateContextualTabs.Add(tabId);
                                        }

                                        // The trigger is a flag set. A rule with no Selection bit,
                                        // for example one driven only by system variables, marks
                                        // its tab as not selection-based.
                                        if ((r.Trigger & Rule.TriggerCondition.Selection) == 0)
                                        {
                                            if (mNonSelectionBasedContextualTabs.Contains(tabId) == false)
                                            {
                                                mNonSelectionBasedContextualTabs.Add(tabId);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // One pass with both triggers brings the new contextual tabs into line with the
                // current selection and variables; this two-argument overload passes true for
                // bAddVisibleTabs.
                UpdateContextualTabs(Rule.TriggerCondition.Selection | Rule.TriggerCondition.SystemVariable, false);
            }
        }

        public void SaveRibbonState()
        {
            // Only the latest capture is kept; a second call before a restore replaces the first.
            this.mRibbonStateXml = this.RibbonControl.SaveState();
        }

        public void RestoreRibbonState()
        {
            // The saved XML is applied once and then cleared, so a second restore without a new
            // save does nothing.
            if (this.mRibbonStateXml != null)
            {
                this.RibbonControl.LoadState(this.mRibbonStateXml);
                this.mRibbonStateXml = null;
            }

        }

        void Tab_Initializing(object sender, EventArgs e)
        {
            // Initialization is one of the points where a tab's panels are loaded on demand;
            // LoadTabContent returns at once if the tab already has panels.
            LoadTabContent(sender as RibbonTab);
        }

        private Autodesk.Internal.Windows.TabTheme GetTabTheme(string tabRuleTheme)
        {
            // An empty theme name gives null, which SetTheme and LoadRibbon treat as "keep the
            // tab's current theme". Every non-empty name yields a theme.
            if (string.IsNullOrEmpty(tabRuleTheme))
            {
                return null;
            }

            // Ensure that the proper tab theme for light theme is loaded.
            short o = 0;
            o = (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("COLORTHEME");
            string selectedTabStyle = tabRuleTheme;
            // With COLORTHEME 1 the name is prefixed and looked up among the custom themes; a
            // prefixed name not found there also fails the built-in comparisons and falls back to
            // Blue. Example: "Green" under COLORTHEME 1 becomes "LightTheme_Green", and if no
            // custom theme has that key the result is Blue.
            if (o == 1)
            {
                selectedTabStyle = "LightTheme_" + tabRuleTheme;
            }

            Autodesk.Internal.Windows.TabTheme theme;
            if (Autodesk.Internal.Windows.TabThemes.CustomThemes.TryGetValue(selectedTabStyle, out theme))
            {
                return theme;
            }


            // Built-in names are compared case-insensitively, so "green" and "GREEN" both give the
            // Green theme; any unrecognised name gives Blue.
            if (string.Compare("Blue", selectedTabStyle, true) == 0)
            {
                theme = Autodesk.Internal.Windows.TabThemes.Blue;
            }
            else if (string.Compare("Cyan", selectedTabStyle, true) == 0)
            {
                theme = Autodesk.Internal.Windows.TabThemes.Cyan;
            }
            else if (string.Compare("Green", selectedTabStyle, true) == 0)
            {
                theme = Autodesk.Internal.Windows.TabThemes.Green;
            }
            else if (string.Compare("Purple", selectedTabStyle, true) == 0)
            {
                theme = Autodesk.Internal.Windows.TabThemes.Purple;
            }
            else if (string.Compare("Yellow", selectedTabStyle, true) == 0)
            {
                theme = Autodesk.Internal.Windows.TabThemes.Yellow;
            }
            else
            {
                theme = Autodesk.Internal.Windows.TabThemes.Blue;
            }
            return theme;
        }

        /// <summary>
        /// Load tab and panel content from cui file
        /// </summary>
        /// <param name="menuGroupData">menu group data</param>
        private void LoadRibbonContent(MenuGroupData menuGroupData, Dictionary<string, RibbonContent> ribbonContents, Dictionary<string, RibbonWorkspace> workspaces)
        {
            // The main file is opened with its ribbon and workspace parts; a file without a ribbon
            // root contributes neither content nor workspaces.
            string fileName = menuGroupData.FileName;
            string mainMenuGroupName = menuGroupData.Name;
            bool bMustBeSecondary = false;
            bool bDecryptToWide = true;
            string[] includeGrabParts = new string[] { "RibbonRoot.cui", "WorkspaceRoot.cui" };

            CustomizationSection mainSection = new CustomizationSection(fileName, mainMenuGroupName, bMustBeSecondary, bDecryptToWide, includeGrabParts, new string[] { "WSPopRoot", "WSToolbarRoot", "WSESWRoot", "WSQuickAccessToolbarRoot" });
            if (mainSection.MenuGroup.RibbonRoot == null)
                return;

            // Load main ribbon content
            RibbonContent mainContent = new RibbonContent(menuGroupData.MenuGroupType, mainSection.MenuGroupName, mainSection.CUIFileName, menuGroupData);
            mainContent.Initialize(mainSection.MenuGroup.RibbonRoot);

            // Rule tab ids for this section are appended to the evaluator's rules while the
            // section is open, because AddRulesTab reads its tab selectors.
            AddRulesTab(mainSection);

            // Process partial ribbon content
            foreach (MenuGroupData gd in menuGroupData.PartialMenus)
            {
                // Partial menus are opened with only their ribbon part, so their workspaces are
                // not read.
                CustomizationSection mSection = new CustomizationSection(gd.FileName, gd.Name, false, true, new string[] { "RibbonRoot.cui" });
                if (mSection.MenuGroup.RibbonRoot != null)
                {
                    // The first content registered under a menu group name wins; a later duplicate
                    // is neither initialized nor has its rules added.
                    if (ribbonContents.ContainsKey(mSection.MenuGroupName) == false)
                    {
                        RibbonContent mContent = new RibbonContent(gd.MenuGroupType, mSection.MenuGroupName, mSection.CUIFileName, gd);
                        mContent.Initialize(mSection.MenuGroup.RibbonRoot);

                        AddRulesTab(mSection);

                        ribbonContents.Add(mContent.MenuGroupName, mContent);
                    }
                }
            }

            // Add main ribbon content
            if (ribbonContents.ContainsKey(mainSection.MenuGroupName) == false)
            {
                // The main content is added after its partial menus, so a partial with the same
                // menu group name would take the slot and the main content would be dropped.
                ribbonContents.Add(mainContent.MenuGroupName, mainContent);
            }

            // Only the main section's workspaces are recorded, and a name already present from an
            // earlier menu group keeps its first layout.
            foreach (Workspace workspace in mainSection.Workspaces)
            {
                if (workspaces.ContainsKey(workspace.Name) == false)
                {
                    RibbonWorkspace ribbonWorkspace = new RibbonWorkspace();
                    ribbonWorkspace.WorkspaceRibbonRoot = workspace.WorkspaceRibbonRoot;
                    workspaces.Add(workspace.Name, ribbonWorkspace);
                }
            }
        }

        /// <summary>
        /// Returns true only when the customization file's header part is newer than the profile
        /// storage file. A null main group, a missing header date, a missing or unnamed storage
        /// file, or any exception gives false, in which case LoadRibbon reads the profile's ribbon
        /// data. Example: header modified after the profile was last written gives true, and the
        /// workspace from the file is used.
        /// </summary>
        private bool ShouldLoadWorkspaceSettingsFromCUI(MenuGroupData mainData)
        {
            // Check if main workspace cuix file is newer
            if (mainData == null)
            {
                return false;
            }

            try
            {
                DateTime cuiTimeStamp;
                // The package is opened inside the try block, so a file that cannot be read falls
                // through to false.
                if (GetHeaderPartDateStamp(mainData, out cuiTimeStamp))
                {
                    string storageFile = RibbonData.GetProfileStorageFilename();
                    if (string.IsNullOrEmpty(storageFile) || !File.Exists(storageFile))
                    {
                        return false;
                    }

                    DateTime profileTimeStamp = File.GetLastWriteTime(storageFile);

                    if (cuiTimeStamp > profileTimeStamp)
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                // Do nothing;
            }
            return false;
        }

        /// <summary>
        /// Opens the package only to read the modification date of its Header.cui part; the using
        /// block closes it on return or exception. The result says whether that date was found.
        /// </summary>
        private bool GetHeaderPartDateStamp(MenuGroupData menuGroupData, out DateTime dateStamp)
        {
            // Open the cuix package for read
            using (MenuPackage package = new MenuPackage())
            {
                // Open the package
                package.OpenPackageForRead(menuGroupData.FileName);
                return package.TryGetPartModifiedDate("Header.cui", out dateStamp);
            }
        }

        private void AddRulesTab(CustomizationSection custSection)
        {
            // For each rule, every tab selector of the section whose Rule equals the rule's Uid
            // and that lists tabs contributes those tab ids, formatted with the section's menu
            // group name. Duplicates can build up across selectors; LoadRibbon's ctxAddedTabIds
            // filters them when the tabs are added.
            if (RibbonContent.ContextualTabEvaluator != null)
            {
                foreach (Rule r in RibbonContent.ContextualTabEvaluator.Rules)
                {
                    foreach (RibbonTabSelector ts in custSection.MenuGroup.RibbonRoot.RibbonTabSelectors)
                    {
                        string[] tabIds = ts.Tabs;
                        if (string.IsNullOrEmpty(ts.Rule) == false && tabIds != null && tabIds.Length > 0 && r.Uid == ts.Rule)
                        {
                            foreach (string tabId in tabIds)
                            {
                                string formattedId = Autodesk.AutoCAD.Customization.RibbonUtil.FormatId(custSection.MenuGroupName, tabId);
                                r.Tabs.Add(formattedId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Apply the specified workspace
        /// </summary>
        /// <param name="workspaceName">workspace name</param>
        private void ApplyWorkspace(string workspaceName)
        {
            // An unknown name, an empty name or a missing dictionary returns quietly; no
            // WorkspaceUnloading or WorkspaceLoaded event is raised in that case.
            if (RibbonControl == null)
                return;

            if (string.IsNullOrEmpty(workspaceName))
                return;

            if (mWorkspaces == null)
                return;

            RibbonWorkspace ribbonWorkspace = null;
            if (!mWorkspaces.TryGetValue(workspaceName, out ribbonWorkspace))
                return;

            this.ApplyWorkspace( ribbonWorkspace );
        }

        /// <summary>
        /// Refreshes images for command buttons and the items of split buttons. Items passed in
        /// ignoreItems are compared by reference and skipped, which is how Quick Access Toolbar
        /// buttons are excluded from the tab pass.
        /// </summary>
        void UpdateCommandButtonImage(RibbonItem ribbonItem, Collection<RibbonItem> ignoreItems)
        {
            if (ribbonItem is RibbonCommandButton || ribbonItem is RibbonSplitButton)
            {
                if (ignoreItems != null)
                {
                    foreach (RibbonItem ignoreItem in ignoreItems)
                    {
                        if (object.ReferenceEquals(ignoreItem, ribbonItem))
                            return;
                    }
                }

                ICollection<RibbonItem> ribbonListItems = null;
                RibbonSplitButton splitButton = null;

                // A split button's children are processed; a single command button is wrapped in a
                // one-item collection so both take the same loop.
                if (ribbonItem is RibbonSplitButton)
                {
                    ribbonListItems = ((RibbonSplitButton)ribbonItem).Items;
                    splitButton = ribbonItem as RibbonSplitButton;
                }
                else
                {
                    ribbonListItems = new Collection<RibbonItem>();
                    ribbonListItems.Add(ribbonItem);
                }

                foreach (RibbonItem listItem in ribbonListItems)
                {
                    RibbonCommandButton ribbonButton = listItem as RibbonCommandButton;

                    if (ribbonButton != null)
                    {
                        // The macro comes from the button's Tag, and otherwise from the menu group
                        // data of the RibbonContents entry keyed by the button's UID.
                        // RibbonContents is keyed by menu group name, so a UID that is not a
                        // loaded menu group name finds nothing.
                        RibbonMenuMacro menuMacro = ribbonButton.Tag as RibbonMenuMacro;
                        if (menuMacro == null &&
                            string.IsNullOrEmpty(ribbonButton.UID) == false &&
                            string.IsNullOrEmpty(ribbonButton.MenuMacroId) == false)
                        {
                            RibbonContent content = null;

                            if (RibbonContents.TryGetValue(ribbonButton.UID, out content))
                            {
                                menuMacro = content.MenuGroupData.GetMenuMacro(ribbonButton.MenuMacroId);
                            }
                        }

                        // Only images that are already set are replaced, so a button shown without
                        // a small or large image stays without it.
                        if (menuMacro != null)
                        {
                            if (ribbonButton.Image != null)
                                ribbonButton.Image = menuMacro.SmallImage;
                            if (ribbonButton.LargeImage != null)
                                ribbonButton.LargeImage = menuMacro.LargeImage;
                        }
                    }
                }

                // A split button's own images follow its first item, but only when that item's
                // macro is in its Tag; the UID lookup used above is not repeated here.
                if (splitButton != null && splitButton.Items.Count > 0)
                {
                    RibbonCommandButton ribbonButton = splitButton.Items[0] as RibbonCommandButton;
                    if (ribbonButton != null)
                    {
                        RibbonMenuMacro firstMacro = ribbonButton.Tag as RibbonMenuMacro;
                        if (firstMacro != null)
                        {
                            if (splitButton.Image != null)
                                splitButton.Image = firstMacro.SmallImage;
                            if (splitButton.LargeImage != null)
                                splitButton.LargeImage = firstMacro.LargeImage;
                        }
                    }
                }
            }
        }

        public void UpdateCommandButtonImages()
        {
            // Quick Access Toolbar items are refreshed first and collected, so the tab pass below
            // skips any of the same item objects that also appear on a tab.
            Collection<RibbonItem> quickAccessMacros = new Collection<RibbonItem>();
            foreach (RibbonItem qatItem in ComponentManager.QuickAccessToolBar.Items)
            {
                if (qatItem is RibbonCommandButton || qatItem is RibbonSplitButton)
                {
                    quickAccessMacros.Add(qatItem);

                    UpdateCommandButtonImage(qatItem, null);
                }

            }

            // While a deferred reload is pending, the tabs are left alone because the idle handler
            // will rebuild them.
            if (mbLoadRibbonOnIdle == true)
                return;

            // Only panels already loaded are visited; a tab whose content has not been loaded has
            // no panels yet. Row panels are opened one level deep.
            for (int tabIndex = 0, tabCount = this.RibbonControl.Tabs.Count; tabIndex < tabCount; tabIndex++)
            {
                // Get the tab
                RibbonTab ribbonTab = this.RibbonControl.Tabs[tabIndex];

                // Update the command buttons on the tab
                foreach (RibbonPanel ribbonPanel in ribbonTab.Panels)
                {
                    RibbonPanelSource ribbonPanelSource = ribbonPanel.Source;

                    foreach (RibbonItem ribbonItem in ribbonPanelSource.Items)
                    {
                        if (ribbonItem is RibbonRowPanel)
                        {
                            RibbonRowPanel ribbonRowPanel = ribbonItem as RibbonRowPanel;
                            foreach (RibbonItem rowItem in ribbonRowPanel.Items)
                            {
                                UpdateCommandButtonImage(rowItem, quickAccessMacros);
                            }
                        }
                        else
                        {
                            UpdateCommandButtonImage(ribbonItem, quickAccessMacros);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Apply the specified workspace
        /// </summary>
        /// <param name="ribbonWorkspace">ribbon workspace object</param>
        private void ApplyWorkspace(RibbonWorkspace ribbonWorkspace)
        {
            // No Unloading event is raised before the first workspace has been loaded.
            if (mbLoaded == true && WorkspaceUnloading != null)
                WorkspaceUnloading(this, new EventArgs());

            mbIgnoreActivateEvent = true;

            // Only non-contextual tabs are removed, so rule-driven tabs survive a workspace
            // switch; i-- keeps the index on the element that shifted into the removed slot.
            for (int i = 0; i < RibbonControl.Tabs.Count; i++)
            {
                RibbonTab ribbonTab = RibbonControl.Tabs[i];
                if (ribbonTab.IsContextualTab == false)
                {
                    ribbonTab.Activated -= Ribbontab_Activated;
                    ribbonTab.Initializing -= Tab_Initializing;

                    RibbonControl.Tabs.RemoveAt(i);
                    i--;
                }
            }
            mCurrWorkspace = ribbonWorkspace;

            RibbonTab tabToActivate = null;

            RibbonTabCollection mergedTabCollection = null;

            if (ribbonWorkspace.WorkspaceRibbonRoot != null)
            {
                int tabCount = 0;
                // tabCount places the workspace tabs at the front in workspace order, ahead of the
                // contextual tabs that were kept.
                foreach (WSRibbonTabSourceReference tabRef in ribbonWorkspace.WorkspaceRibbonRoot.WorkspaceTabs)
                {
                    RibbonContent ribbonContent;

                    if (RibbonContents.TryGetValue(tabRef.MenuGroup, out ribbonContent))
                    {
                        RibbonTab ribbonTab = ribbonContent.GetTab(tabRef.TabId);

                        if (ribbonTab != null)
                        {
                            ribbonTab.Activated += Ribbontab_Activated;
                            ribbonTab.Initializing += Tab_Initializing;

                            // The id combines menu group and tab id; LoadTabContent splits it back
                            // to find the content and tab source.
                            ribbonTab.Id = Autodesk.AutoCAD.Customization.RibbonUtil.FormatId(tabRef.MenuGroup, tabRef.TabId);
                            ribbonTab.IsActive = tabRef.IsActive;
                            ribbonTab.IsVisible = tabRef.Show;

                            // A visible add-ins tab is loaded straight away and hidden if no
                            // panels result, so an empty add-ins tab never shows.
                            if (ribbonTab.IsVisible == true && ribbonTab.HasAlias(AddinsTabAlias))
                            {
                                LoadTabContent(ribbonTab); // We want to see if there is content. 
                                if (ribbonTab.Panels.Count <= 0)
                                {
                                    ribbonTab.IsVisible = false;
                                }
                            }

                            // Only a visible tab marked active is kept for activation, and a later
                            // active tab replaces an earlier one. An active but hidden tab is
                            // reset to inactive.
                            if (ribbonTab.IsActive == true)
                            {
                                if (ribbonTab.IsVisible == true)
                                {
                                    tabToActivate = ribbonTab;
                                }
                                else
                                {
                                    ribbonTab.IsActive = false;
                                }
                            }

                            RibbonControl.Tabs.Insert(tabCount++, ribbonTab);

                            // A tab with at least one floating panel is recorded once (the loop
                            // breaks) so its content is loaded below even if the tab is not
                            // active; the floating panel needs its content to appear.
                            foreach (WSRibbonPanelSourceReference panelRef in tabRef.Panels)
                            {
                                if (panelRef.Orientation == RibbonPanelOrient.Floating)
                                {
                                    if (mergedTabCollection == null)
                                        mergedTabCollection = new RibbonTabCollection();
                                    mergedTabCollection.Add(ribbonTab);
                                    break;
                                }
                            }
                        }
                    }
                }
            }


            if (ribbonWorkspace.WorkspaceRibbonRoot != null)
            {
                RibbonControl.ShowPanelTitleInHorizontalRibbon = ribbonWorkspace.WorkspaceRibbonRoot.ShowPanelTitleInHorizontalOrientation;
                RibbonControl.ShowPanelTitleInVerticalRibbon = ribbonWorkspace.WorkspaceRibbonRoot.ShowPanelTitleInVerticalOrientation;

                RibbonControl.AutoHideMode = RibbonUtil.ConvertRibbonAutoHideMode(ribbonWorkspace.WorkspaceRibbonRoot.AutoHideMode);
            }

            // The minimum width applies only when docked left or right with auto-hide off.
            // Example: Dock = Left with AutoHideMode None gives a minimum width of 150; the same
            // dock with any auto-hide mode gives 0.
            if (this.RibbonControl.AutoHideMode != Autodesk.Internal.Windows.RibbonAutoHideMode.None
                || this.Dock == Autodesk.AutoCAD.Windows.DockSides.Bottom || this.Dock == Autodesk.AutoCAD.Windows.DockSides.Top || this.Dock == DockSides.None)
            {
                this.MinimumSize = new System.Drawing.Size(0, 0);
            }
            else
            {
                this.MinimumSize = new System.Drawing.Size(kVerticalMinWidth, 0);
            }

            // AutoRollUp follows the auto-hide mode just set: added when any mode is active and
            // removed otherwise.
            this.Style = this.RibbonControl.AutoHideMode != Autodesk.Internal.Windows.RibbonAutoHideMode.None ? (this.Style | Autodesk.AutoCAD.Windows.PaletteSetStyles.AutoRollUp) : (this.Style & ~Autodesk.AutoCAD.Windows.PaletteSetStyles.AutoRollUp);

            if (ribbonWorkspace.WorkspaceRibbonRoot != null)
                RibbonControl.LockMode = RibbonUtil.ConvertRibbonLockModes(ribbonWorkspace.WorkspaceRibbonRoot.LockMode);


            // Without an active visible tab from the workspace, the first tab is used, but only if
            // it is visible; otherwise this code sets no active tab.
            if (tabToActivate != null)
                RibbonControl.ActiveTab = tabToActivate;
            else if (RibbonControl.Tabs != null && RibbonControl.Tabs.Count > 0 && RibbonControl.Tabs[0].IsVisible == true)
                RibbonControl.ActiveTab = RibbonControl.Tabs[0];

            // Content is loaded for the active tab and, only when there is an active tab, for the
            // tabs holding floating panels.
            if (RibbonControl.ActiveTab != null)
            {
                LoadTabContent(RibbonControl.ActiveTab);
                if (mergedTabCollection != null)
                {
                    foreach (RibbonTab ribbonTab in mergedTabCollection)
                    {
                        LoadTabContent(ribbonTab);
                    }
                }
            }

            // Cleared before WorkspaceLoaded is raised, so tab activations caused by subscribers
            // are handled normally.
            mbIgnoreActivateEvent = false;
            if (WorkspaceLoaded != null)
                WorkspaceLoaded(this, new EventArgs());

            mbLoaded = true;

            if (this.RibbonTabBkgRendering)
            {
                mRibbonControl.StartBackgroundTabRendering();
            }
        }

        private void UpdateContextualTabs(Rule.TriggerCondition trigger, bool bFromDoubleClick)
        {
            // Passes true for bAddVisibleTabs, so hidden contextual tabs in the evaluated set are
            // shown.
            UpdateContextualTabs(trigger, bFromDoubleClick, true);
        }

        private void UpdateContextualTabs(Rule.TriggerCondition trigger, bool bFromDoubleClick, bool bAddVisibleTabs)
        {
            // Without an evaluator there are no contextual tabs and nothing changes.
            if (RibbonContent.ContextualTabEvaluator == null)
                return;

            ICollection<string> tabIds = null;
            try
            {
                // An exception from the evaluator is treated as an empty result, which hides every
                // visible contextual tab in the loop below.
                tabIds = RibbonContent.ContextualTabEvaluator.Evaluate(trigger);
            }
            catch (System.Exception)
            {
                tabIds = new List<string>();
            }
            Collection<RibbonTab> updatedTabs = new Collection<RibbonTab>();
            Collection<RibbonTab> removeTabs = new Collection<RibbonTab>();
            Collection<RibbonTab> allContextTabs = new Collection<RibbonTab>();

            // Evaluate contextual tabs: add to removeTabs any contextual tab that should not display
            foreach (RibbonTab tab in mRibbonControl.Tabs)
            {
                // Each tab is placed in one of three groups: removeTabs for visible contextual
                // tabs no longer in the set, updatedTabs for tabs reported to
                // ContextualTabDisplayed, and allContextTabs for hidden contextual tabs that are
                // shown at the end.
                bool bIsInSet = tabIds.Contains(tab.Id);

                if (tab.IsVisible == true)
                {
                    if (tab.IsContextualTab == true)
                    {
                        // A visible contextual tab that is still in the set is reported again only
                        // for a pure Selection trigger while the tab is inactive; it is not shown
                        // a second time.
                        if (bIsInSet == false)
                            removeTabs.Add(tab);
                        else if (bAddVisibleTabs == true && trigger == Rule.TriggerCondition.Selection && tab.IsActive == false)
                            updatedTabs.Add(tab);
                    }
                    else            // visible, non-contextual tabs
                    {
                        if (bIsInSet == true)
                        {

                            // An ordinary tab named by a rule is activated only when no other
                            // rule-activated tab is being tracked. The currently active tab's id
                            // is remembered first so it can be restored later.
                            if (tab.IsActive == false && string.IsNullOrEmpty(mActivatedRibbonTab) == true)
                            {
                                foreach (RibbonTab t in mRibbonControl.Tabs)
                                {
                                    if (t.IsActive == true)
                                    {
                                        mLastActivatedRibbonTab = t.Id;
                                        break;
                                    }
                                }

                                tab.IsActive = true;
                                mActivatedRibbonTab = tab.Id;
                            }

                            // Prevent current selected Non-Contextual Tab from being treated as a Contextual Tab
                            if (string.IsNullOrEmpty(mActivatedRibbonTab) == false && tab.Id == mActivatedRibbonTab)
                            {
                                tabIds.Remove(tab.Id);
                                if (updatedTabs.Contains(tab))
                                {
                                    updatedTabs.Remove(tab);
                                }
                            }
                        }
                        else if (string.IsNullOrEmpty(mActivatedRibbonTab) == false && tab.Id == mActivatedRibbonTab)
                        {
                            // The tracked rule-activated tab has dropped out of the set: it is
                            // deactivated, the remembered tab is reactivated, and both ids are
                            // cleared. Example: with Home active, a rule activates Insert and
                            // stores Home and Insert; once the rule no longer returns Insert,
                            // Insert is deactivated and Home is active again.
                            if (tab.IsActive == true)
                            {
                                tab.IsActive = false;
                            }

                            if (string.IsNullOrEmpty(mLastActivatedRibbonTab) == false)
                            {
                                foreach (RibbonTab t in mRibbonControl.Tabs)
                                {
                                    if (t.Id == mLastActivatedRibbonTab)
                                    {
                                        t.IsActive = true;
                                        break;
                                    }
                                }
                            }
                            mLastActivatedRibbonTab = null;
                            mActivatedRibbonTab = null;
                        }
                    }
                }
                else
                {
                    // Hidden contextual tabs are queued for showing only when bAddVisibleTabs is
                    // true; OnSelectionChanged passes false while a command is running, so tabs
                    // are not newly shown during a command.
                    if (bAddVisibleTabs == true && tab.IsContextualTab == true)
                    {
                        if (bIsInSet == true)
                        {
                            updatedTabs.Add(tab);
                            allContextTabs.Add(tab);
                        }
                    }
                }
            }

            // Set Tabs that will be shown to the UI.
            if (ContextualTabDisplayed != null)
            {
                // Subscribers are told before any tab is hidden or shown, and not at all when both
                // lists are empty.
                if (updatedTabs.Count > 0 || removeTabs.Count > 0)
                {
                    ContextualTabDisplayed(this, new ContextualTabEventArgs(updatedTabs, removeTabs));
                }
            }
            

            // Remove Contextual Tabs that shouldn't be displayed.
            foreach (RibbonTab tab in removeTabs)
            {
                mRibbonControl.HideContextualTab(tab);
            }

            // Evaluate the collection of contextual RibbonTabs that might be present
            bool didShowDefaultWhenDeselectedContextTab = false;

            // At most one non-merged tab whose tab element has the Tab display type is shown with
            // the display-default-when-deselected option; every later tab, and every merged tab,
            // gets false.
            foreach (RibbonTab contexTab in allContextTabs)
            {
                bool DisplayDefaultWhenDeselected = false;

                if( didShowDefaultWhenDeselectedContextTab == false && contexTab.IsMergedContextualTab == false)
                {
                    string menuGroup;
                    string tabTag;
                    Autodesk.AutoCAD.Customization.RibbonUtil.SplitId(contexTab.Id, out menuGroup, out tabTag);

                    if (string.IsNullOrEmpty(menuGroup) == false)
                    {
                        if (RibbonContents.TryGetValue(menuGroup, out RibbonContent ribbonContent))
                        {
                            var tabElem = ribbonContent.GetTabElement(tabTag);
                            if (tabElem != null)
                            {
                                DisplayDefaultWhenDeselected = tabElem.DisplayType == ContextualTabDisplayType.Tab;
                            }
                        }
                    }

                    if (DisplayDefaultWhenDeselected == true)
                        didShowDefaultWhenDeselectedContextTab = true;
                }

                // Merged contextual tabs that have no panels yet are loaded before being shown.
                if (contexTab.IsMergedContextualTab == true && contexTab.Panels.Count <= 0)
                {
                    LoadTabContent(contexTab);
                }

                mRibbonControl.ShowContextualTab(contexTab, contexTab.IsMergedContextualTab, DisplayDefaultWhenDeselected);
            }
        }

        internal void LoadTabContents(bool bLoadContextual)
        {
            foreach (RibbonTab currentTab in RibbonControl.Tabs)
            {
                // Ordinary tabs are always loaded; contextual ones only when bLoadContextual is
                // true. Tabs that already have panels are left as they are by LoadTabContent.
                if (!currentTab.IsContextualTab || bLoadContextual) //We don't want to load contextual tabs unless needed
                    LoadTabContent(currentTab);
            }
            return;
        }

        internal void LoadInvisibleTabContents()
        {
            foreach (RibbonTab currentTab in RibbonControl.Tabs)
            {
                // Loads every visible tab and every non-contextual tab, hidden or not, so only
                // hidden contextual tabs are skipped.
                if (currentTab.IsVisible || !currentTab.IsContextualTab) //We don't want to load contextual tabs unless needed
                    LoadTabContent(currentTab);
            }
            return;
        }

        private void SetTheme()
        {
            // Reapplies each rule's theme to the tabs it lists. It runs after loading and on every
            // color theme change, so the light-theme variant chosen by GetTabTheme follows
            // COLORTHEME.
            if (RibbonControl == null)
                return;
            //
            // Set tab theme
            // 
            if (RibbonContent.ContextualTabEvaluator != null)
            {
                foreach (Rule r in RibbonContent.ContextualTabEvaluator.Rules)
                {
                    foreach (string tabId in r.Tabs)
                    {
                        // Tabs are found by the full rule id set during LoadRibbon; ids with no
                        // loaded tab are skipped.
                        var tab = RibbonControl.FindTab(tabId);
                        if (tab != null)
                        {
                            var tabTheme = GetTabTheme(r.Theme);
                            if (tabTheme != null)
                            {
                                tab.Theme = tabTheme;
                            }
                        }
                    }
                }
            }
        }

        public void ResizeControl()
        {
            // Horizontal orientation only changes the height: ribbon height plus the file-tab
            // strip when it is visible. Example: a ribbon 150 high with a visible 30-high file-tab
            // control gives a palette 180 high; the width is unchanged.
            if (this.RibbonControl.RibbonOrientation == Orientation.Horizontal)
            {
                System.Windows.Size winSize = this.DeviceIndependentSize;
                winSize.Height = this.RibbonControl.ActualHeight + ((this.DocumentSwitchControl != null && this.DocumentSwitchControl.Visibility == Visibility.Visible) ? this.DocumentSwitchControl.Height : 0);

                this.DeviceIndependentSize = winSize;
            }
            else
            {
                if (this.Dock != DockSides.None)
                {
                    // When the ShowPropertiesMenu style bit is clear, only the ribbon's width is
                    // set (the palette width without auto-hide, automatic with it) and the method
                    // returns early, skipping the re-dock and dock-site layout at the end.
                    if ((this.Style & Autodesk.AutoCAD.Windows.PaletteSetStyles.ShowPropertiesMenu) == 0)
                    {
                        if (this.RibbonControl.AutoHideMode == Autodesk.Internal.Windows.RibbonAutoHideMode.None)
                        {
                            this.RibbonControl.Width = this.DeviceIndependentSize.Width;
                            return;
                        }
                        else
                        {
                            this.RibbonControl.Width = double.NaN;
                            return;
                        }
                    }
                    else
                    {
                        if (this.RibbonControl.AutoHideMode != Autodesk.Internal.Windows.RibbonAutoHideMode.None)
                        {
                            this.RibbonControl.Width = double.NaN;
                        }

                        System.Windows.Size winSize = this.DeviceIndependentSize;
                        //
                        // Update the restore bounds of the palette
                        // Note: Don't update the restored width if RibbonAutoHide is enabled.
                        //
                        if (this.RibbonControl.AutoHideMode != Autodesk.Internal.Windows.RibbonAutoHideMode.None)
                        {
                            // With auto-hide on, the palette shrinks to the ribbon's actual width
                            // and the full size is remembered the first time. With it off, the
                            // remembered width is restored and the memory reset to 0. Example:
                            // docked 300 wide, auto-hide on and a ribbon 40 wide gives a palette
                            // 40 wide with 300 remembered; turning auto-hide off restores 300.
                            winSize.Width = this.RibbonControl.ActualWidth;
                            if (this.mDockedOriginalSize.Width == 0)
                            {
                                this.mDockedOriginalSize = this.DeviceIndependentSize;
                            }
                        }
                        else
                        {
                            if (this.mDockedOriginalSize.Width != 0)
                            {
                                winSize.Width = this.mDockedOriginalSize.Width;
                            }
                            this.mDockedOriginalSize.Width = 0;
                        }

                        this.DeviceIndependentSize = winSize;
                    }
                }
                else
                {
                    System.Windows.Size psSize = this.DeviceIndependentSize;
                    // psSize is the space between the palette set's outer size and its content,
                    // clamped at 0, and is added to the ribbon width so the frame is not cut off.
                    // Example: outer width 320 and content width 300 leave 20, so a 40-wide
                    // auto-hidden ribbon gives a palette 60 wide.
                    psSize.Width = Math.Max(psSize.Width - this.PaletteSize.Width, 0);
                    psSize.Height = Math.Max(psSize.Height - this.PaletteSize.Height, 0);
                    if (this.RibbonControl.AutoHideMode != Autodesk.Internal.Windows.RibbonAutoHideMode.None)
                    {
                        // Ignore the extra width so ribbon autohide won't be incorrect.
                        this.RibbonControl.Width = double.NaN;
                        // Force recalculation of layout for Ribbon autohide
                        this.RibbonControl.InvalidateVisual();
                    }

                    System.Windows.Size winSize = this.DeviceIndependentSize;
                    //
                    // Update the restore bounds of the palette
                    // Note: Don't update the restored width if RibbonAutoHide is enabled.
                    //
                    if (this.RibbonControl.AutoHideMode != Autodesk.Internal.Windows.RibbonAutoHideMode.None)
                    {
                        winSize.Width = this.RibbonControl.ActualWidth + psSize.Width;
                        if (this.mOriginalSize.Width == 0)
                        {
                            this.mOriginalSize = this.DeviceIndependentSize;
                        }
                    }
                    else
                    {
                        if (this.mOriginalSize.Width != 0)
                        {
                            winSize.Width = this.mOriginalSize.Width;
                        }
                        this.mOriginalSize.Width = 0;
                    }

                    this.DeviceIndependentSize = winSize;
                }
            }

            if (this.Dock != DockSides.None)
            {
                // We're docked, and we resized, the panel will stay in place, and overlap
                // the drawing area. so covery layout.
                this.Dock = this.DockEnabled;
            }



            // Runs for horizontal ribbons, for floating palettes and for vertical docked palettes
            // with ShowPropertiesMenu set; the early returns above skip it.
            this.RecalculateDockSiteLayout();
        }

        private void PostResizeMessage()
        {
            // A ribbon not yet in a presentation source is not resized at all. When the active
            // document's editor is in the middle of a command (and no text editor is active), the
            // resize is deferred to the idle handler through mbResizeOnIdle; otherwise a message
            // is posted and WndProc resizes once the message queue reaches it.
            PresentationSource presSrc = PresentationSource.FromVisual(mRibbonControl);
            if (presSrc != null)
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                bool inMultilineEditMode = Autodesk.AutoCAD.Internal.Utils.IsTextEditorActive();

                bool resizeBusy = ((doc != null) && (doc.Editor != null) &&
                                     (doc.Editor.IsQuiescent == false) && (inMultilineEditMode == false));

                // Check we're not in a nested command (which only prevents ribbon
                // commands from executing):
                if (!resizeBusy)
                {
                    Win32.PostMessage(Handle, WM_PALETTESET_SIZE, IntPtr.Zero, IntPtr.Zero);
                }
                else
                    mbResizeOnIdle = true; // if in the middle of a command, resize when idle
            }
        }

        private bool HandleKeepFocus(System.Windows.Media.Visual rootVisual)
        {
            // Returns true only when keyboard focus is inside the ribbon's window source and the
            // focused element is a text box; focus on a button or elsewhere returns false.
            HwndSource source = (HwndSource)PresentationSource.FromVisual(rootVisual);
            if (source == null)
                return false;

            IKeyboardInputSink keyboardInputSink = source as IKeyboardInputSink;

            if (!keyboardInputSink.HasFocusWithin())
            {
                return false;
            }
            else
            {
                System.Windows.Controls.Primitives.TextBoxBase textBox = Keyboard.FocusedElement as System.Windows.Controls.Primitives.TextBoxBase;
                if (textBox == null)
                {
                    return false;
                }
            }

            return true;
        }

        private void Ribbontab_Activated(object sender, EventArgs e)
        {
            // Ignored during ApplyWorkspace, so rearranging tabs does not load content or write
            // timing events.
            if (mbIgnoreActivateEvent == true)
                return;

            RibbonTab tab = sender as RibbonTab;

            // PERFTRACK_CHANGE_SWITCH_RIBBON_TAB_ID (Begin)
            Diagnostics.PERF_PROVIDER_AUTOCAD.EventWriteStartRibbonTabSwitchEvent(tab.Name);
            var cb = new EndTabSwitch(() => Diagnostics.PERF_PROVIDER_AUTOCAD.EventWriteEndRibbonTabSwitchEvent(tab.Name));
            // The end event is queued at Loaded priority, so it runs after the higher-priority
            // rendering work already queued for the newly shown tab, which gives the time of the
            // whole tab switch.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, cb);
            // PERFTRACK_CHANGE_SWITCH_RIBBON_TAB_ID (End)

            LoadTabContent(tab);
            short nHeight = (short)Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.SystemVariables["RIBBONDOCKEDHEIGHT"].Value;

            // A RIBBONDOCKEDHEIGHT of 0 lets the ribbon's height follow its content again after
            // the new tab's panels are loaded.
            if (nHeight == 0)
            {
                RibbonControl.ResetHeight();
            }
        }

        private RibbonPanel LoadPanelContent<T>(RibbonContent content, T refElement) where T : CustomizationElement
        {
            // Only the two panel reference types are handled; any other element, or a reference
            // with an empty panel id, yields null.
            if (refElement is RibbonPanelSourceReference == false &&
                refElement is WSRibbonPanelSourceReference == false)
                return null;

            string panelId;
            if (refElement is RibbonPanelSourceReference)
                panelId = (refElement as RibbonPanelSourceReference).PanelId;
            else
                panelId = (refElement as WSRibbonPanelSourceReference).PanelId;

            if (string.IsNullOrEmpty(panelId))
                return null;

            RibbonPanel ribbonPanel = null;
            RibbonPanelSource panelSrc = null;

            // The id is looked up in the given content first. If that fails it is split into a
            // menu group and a tag and looked up in that group's content, so a tab can reference a
            // panel defined by another menu group.
            Autodesk.AutoCAD.Customization.RibbonPanelSource panelElement = content.GetRibbonPanelElement(panelId);

            if (panelElement != null)
            {
                panelSrc = RibbonContent.CreateRibbonPanelSource(panelElement, content.MenuGroupName, content.FileName, content.MenuGroupData);
            }
            else
            {
                string menuGroup;
                string panelTag;
                Autodesk.AutoCAD.Customization.RibbonUtil.SplitId(panelId, out menuGroup, out panelTag);

                if (string.IsNullOrEmpty(menuGroup) || string.IsNullOrEmpty(panelTag))
                    return null;

                RibbonContent rContent;

                if (!RibbonContents.TryGetValue(menuGroup, out rContent))
                    return null;

                panelElement = rContent.GetRibbonPanelElement(panelTag);

                if (panelElement == null)
                    return null;

                panelSrc = RibbonContent.CreateRibbonPanelSource(panelElement, rContent.MenuGroupName, rContent.FileName, rContent.MenuGroupData);
            }

            if (panelSrc == null)
                return null;

            ribbonPanel = new RibbonPanel();
            ribbonPanel.Source = panelSrc;
            ribbonPanel.UID = panelId;

            // Resize style is taken only from customization-file references; workspace references
            // keep the panel's default, and LoadTabContent sets their priorities instead.
            if (refElement is RibbonPanelSourceReference)
            {
                ribbonPanel.ResizeStyle = RibbonUtil.ConvertRibbonPanelResizeStyle((refElement as RibbonPanelSourceReference).ResizeStyle);
            }
            ribbonPanel.IsVisible = true;

            return ribbonPanel;
        }

        private void LoadTabContent(RibbonTab ribbonTab)
        {
            // Loading happens once per tab: a tab that already has panels is left alone. A tab
            // whose panels cannot be resolved stays empty and is tried again on the next call.
            if (ribbonTab == null)
                return;

            if (ribbonTab.Panels.Count > 0)
                return;

            string menuGroup;
            string tabTag;
            Autodesk.AutoCAD.Customization.RibbonUtil.SplitId(ribbonTab.Id, out menuGroup, out tabTag);

            RibbonContent rContent;
            if (!RibbonContents.TryGetValue(menuGroup, out rContent))
                return;

            RibbonTabSource tabElement = rContent.GetTabElement(tabTag);
            if (tabElement == null)
                return;

            Collection<RibbonPanel> tabPanels = new Collection<RibbonPanel>();

            // The panels defined for the tab in its customization file are built first, in file
            // order; the workspace and alias steps below reorder or extend them.
            foreach (RibbonPanelSourceReference panelRef in tabElement.Items)
            {
                RibbonPanel ribbonPanel = LoadPanelContent<Autodesk.AutoCAD.Customization.RibbonPanelSourceReference>(rContent, panelRef);
                if (ribbonPanel != null)
                {
                    tabPanels.Add(ribbonPanel);
                }
            }
            // Without a current workspace, and for every contextual tab, panels are added in file
            // order followed by the panels of other menu groups' tabs that share one of this tab's
            // aliases. Tabs from the same menu group and tabs whose WorkspaceBehavior is Hide
            // contribute nothing.
            if ( mCurrWorkspace == null || ribbonTab.IsContextualTab)
            {
                foreach (RibbonPanel ribbonPanel in tabPanels)
                {
                    ribbonTab.Panels.Add(ribbonPanel);
                }

                Collection<string> tabAliases = ribbonTab.GetAlias();
                if (mRibbonContents != null && tabAliases != null)
                {
                    foreach (string alias in tabAliases)
                    {

                        foreach (RibbonContent currRibbonContent in mRibbonContents.Values)
                        {
                            if (currRibbonContent.MenuGroupName == menuGroup)
                                continue;

                            if (currRibbonContent.TabElements != null)
                            {
                                foreach (RibbonTabSource currTabSource in currRibbonContent.TabElements)
                                {
                                    if (currTabSource.WorkspaceBehavior != TabWorkspaceBehavior.Hide)
                                    {
                                        //Find tab sources with aliases and add their child panels.
                                        foreach (string currSourceAlias in currTabSource.Aliases)
                                        {
                                            if (alias == currSourceAlias)
                                            {
                                                foreach (RibbonPanelSourceReference currRef in currTabSource.Items)
                                                {
                                                    RibbonPanel ribbonPanel = LoadPanelContent<Autodesk.AutoCAD.Customization.RibbonPanelSourceReference>(currRibbonContent,currRef);
                                                    if (ribbonPanel != null)
                                                    {
                                                        ribbonTab.Panels.Add(ribbonPanel);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
            else
            {
                //
                // Find tab data in workspace
                //
                WSRibbonTabSourceReference wsTabRef = null;
                // Finds the workspace entry whose formatted id equals the tab's id; if none
                // matches, the tab is filled by the fallback at the end.
                foreach (WSRibbonTabSourceReference wsTab in mCurrWorkspace.WorkspaceRibbonRoot.WorkspaceTabs)
                {
                    if (string.Compare(ribbonTab.Id, Autodesk.AutoCAD.Customization.RibbonUtil.FormatId(wsTab.MenuGroup, wsTab.TabId)) == 0)
                    {
                        wsTabRef = wsTab;
                        break;
                    }
                }

                if (wsTabRef != null)
                {
                    // Panels follow the workspace order. Each reference reuses the matching file
                    // panel or loads its own, takes the workspace's floating, visibility and
                    // location settings, and is removed from tabPanels so that only panels the
                    // workspace does not mention remain to be appended.
                    foreach (WSRibbonPanelSourceReference panelRef in wsTabRef.Panels)
                    {
                        RibbonPanel ribbonPanel = null;

                        foreach (RibbonPanel ctPanel in tabPanels)
                        {
                            string panelTag = Autodesk.AutoCAD.Customization.RibbonUtil.ExtractId(panelRef.PanelId);
                            if (string.Compare(ctPanel.UID, panelTag) == 0)
                            {
                                ribbonPanel = ctPanel;
                                break;
                            }
                        }

                        if (ribbonPanel == null)
                        {
                            ribbonPanel = LoadPanelContent<WSRibbonPanelSourceReference>(rContent,panelRef);
                            if (ribbonPanel != null)
                            {
                                tabPanels.Add(ribbonPanel);
                            }
                        }

                        if (ribbonPanel != null)
                        {
                            ribbonTab.Panels.Add(ribbonPanel);

                            ribbonPanel.IsFloating = panelRef.Orientation == RibbonPanelOrient.Floating;
                            ribbonPanel.IsVisible = panelRef.Show;
                            ribbonPanel.InitialFloatingLocation = new System.Windows.Point(panelRef.XCoordinate, panelRef.YCoordinate);
                            if (ribbonPanel.IsFloating == true)
                            {
                                ribbonPanel.FloatingGroup = panelRef.FloatingGroup;
                                ribbonPanel.FloatingOrder = panelRef.FloatingOrder;
                                ribbonPanel.FloatingOrientation = panelRef.FloatingOrientation == Autodesk.AutoCAD.Customization.Orientation.Horizontal ?
                                                                                        System.Windows.Controls.Orientation.Horizontal :
                                                                                        System.Windows.Controls.Orientation.Vertical;
                            }

                            // One workspace value drives all four resize priorities of the panel.
                            ribbonPanel.CollapseItemPriority = ribbonPanel.ResizeItemWidthPriority = ribbonPanel.HideTextPriority =
                                ribbonPanel.ChangeImageSizePriority = panelRef.PanelResizeOrder;

                            tabPanels.Remove(ribbonPanel);
                        }
                    }

                    //
                    // Add the rest of panels
                    //
                    foreach (RibbonPanel ctPanel in tabPanels)
                    {
                        ribbonTab.Panels.Add(ctPanel);
                    }
                }

            }

            // If nothing was added, for example when no workspace entry matched the tab, the
            // file-order panels are used so the tab is not left empty when its definition has
            // panels.
            if (ribbonTab.Panels.Count <= 0 && tabPanels.Count > 0)
            {
                foreach (RibbonPanel ctPanel in tabPanels)
                {
                    ribbonTab.Panels.Add(ctPanel);
                }
            }
        }

        private void OnSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The value computed here is true when no command is active, and it is passed as
            // bAddVisibleTabs while bFromDoubleClick is passed as false. So hidden contextual tabs
            // are shown for a selection only when no command is running.
            bool bFromDoubleClick = string.IsNullOrEmpty(Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.ActiveCommands.AllCommands);

            UpdateContextualTabs(Rule.TriggerCondition.Selection, false, bFromDoubleClick);
        }

        private void OnSystemVariableChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to RIBBONDOCKEDHEIGHT is applied only while docked at the top; every
            // variable change also re-evaluates the rules triggered by system variables.
            if (e.PropertyName == "RIBBONDOCKEDHEIGHT")
            {
                if (this.DockState == Autodesk.Internal.Windows.RibbonDock.Top)
                {
                    UpdateDockedRibbonHeight();
                }
            }

            UpdateContextualTabs(Rule.TriggerCondition.SystemVariable, false);
        }

        void OnVisibleChanged()
        {
            // A no-op when nobody has subscribed.
            EventArgs args = new EventArgs();
            if (VisibleChanged != null)
            {
                VisibleChanged(this, args);
            }
        }

        void RibbonControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Undoes every subscription made in RibbonControl_Loaded, so a later Loaded event does
            // not attach the handlers twice.
            if (this.mRibbonControl != null)
            {
                this.mRibbonControl.Unloaded -= this.RibbonControl_Unloaded;
                this.mRibbonControl.SizeChanged -= this.RibbonControl_SizeChanged;
                this.mRibbonControl.AutoHideModeChanged -= this.RibbonControl_AutoHideModeChanged;
                this.mRibbonControl.ContextMenuOpened -= this.RibbonControl_ContextMenuOpened;
                this.mRibbonControl.ContextMenuClosed -= this.RibbonControl_ContextMenuClosed;
            }
        }

        void RibbonControl_Loaded(object sender, RoutedEventArgs e)
        {
            // These handlers are attached only while the control is loaded; see
            // RibbonControl_Unloaded.
            this.mRibbonControl.Unloaded += this.RibbonControl_Unloaded;
            this.mRibbonControl.SizeChanged += this.RibbonControl_SizeChanged;
            this.mRibbonControl.AutoHideModeChanged += this.RibbonControl_AutoHideModeChanged;
            this.mRibbonControl.ContextMenuOpened += this.RibbonControl_ContextMenuOpened;
            this.mRibbonControl.ContextMenuClosed += this.RibbonControl_ContextMenuClosed;
        }

        void SetRibbonState(bool value)
        {
            Variable var = SystemObjects.Variables["RIBBONSTATE"];
            // Mirrors visibility into RIBBONSTATE: 1 when shown, 0 when hidden.
            var.Value = (short)(value ? 1 : 0);
        }

        void RibbonControl_ContextMenuOpened(object sender, RibbonContextMenuEventArgs e)
        {
            // NOTE: We must set the KeepFocus() because the ContextMenu will take
            // the focus away!! We also have to reset it when we're done
            this.KeepFocus = true;
            // Focus is kept even when there is no menu to customize; the close handler releases
            // it.
            if (e.ContextMenu == null)
                return;

            CustomizeContextMenu(sender, e);
        }

        void RibbonControl_ContextMenuClosed(object sender, RibbonContextMenuEventArgs e)
        {
            // Focus is released first; a top-docked ribbon without auto-hide then has its fixed
            // height applied again.
            this.KeepFocus = false;
            if (this.RibbonControl.Dock == Autodesk.Internal.Windows.RibbonDock.Top && this.RibbonControl.CurrentAutoHideMode == Autodesk.Internal.Windows.RibbonAutoHideMode.None)
                UpdateDockedRibbonHeight();
        }

        //
        // Customize Context menu
        //
        void CustomizeContextMenu(object sender, RibbonContextMenuEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e.ContextMenu");

            if (e.ContextMenu == null)
                throw new ArgumentNullException("e.ContextMenu");

            // Only the tab-button menu is extended. Existing entries are found by header text, so
            // reopening the menu updates its items instead of adding duplicates.
            if (e.Target == RibbonContextMenuTarget.RibbonTabButton)
            {
                //
                // Setup menu items that should appear on the tab context menu.
                //
                Separator separator;
                MenuItem menuItem;
                RibbonTab ribbonTab = e.Tab;
                if (ribbonTab != null)
                {
                    MenuItem activateToolPaletteGroupMenu = null;
                    activateToolPaletteGroupMenu = UpdateContextMenuItem(e.ContextMenu, ResxResource.GetString("RibbonMenuActivateToolPaletteGroup"));
                    if (activateToolPaletteGroupMenu == null)
                    {
                        activateToolPaletteGroupMenu = new MenuItem();
                        activateToolPaletteGroupMenu.Header = ResxResource.GetString("RibbonMenuActivateToolPaletteGroup");
                        activateToolPaletteGroupMenu.Click += this.RibbonMenuActivateToolPaletteGroup_Click;
                        // New entries are inserted at fixed positions: activate-group first, the
                        // group submenu second and a separator third, or appended when the menu is
                        // shorter.
                        e.ContextMenu.Items.Insert(0, activateToolPaletteGroupMenu);
                    }
                    // The tab is stored on the item at every opening, so the click handler acts on
                    // the tab that was right-clicked this time.
                    activateToolPaletteGroupMenu.CommandParameter = ribbonTab;

                    MenuItem toolPaletteGroupsMenu = null;
                    toolPaletteGroupsMenu = UpdateContextMenuItem(e.ContextMenu, ResxResource.GetString("RibbonMenuToolPaletteGroup"));
                    if (toolPaletteGroupsMenu == null)
                    {
                        toolPaletteGroupsMenu = new MenuItem();
                        toolPaletteGroupsMenu.Header = ResxResource.GetString("RibbonMenuToolPaletteGroup");
                        if (e.ContextMenu.Items.Count > 1)
                            e.ContextMenu.Items.Insert(1, toolPaletteGroupsMenu);
                        else
                            e.ContextMenu.Items.Add(toolPaletteGroupsMenu);

                        separator = new Separator();
                        if (e.ContextMenu.Items.Count > 2)
                            e.ContextMenu.Items.Insert(2, separator);
                        else
                            e.ContextMenu.Items.Add(separator);
                    }

                    if (toolPaletteGroupsMenu != null)
                    {
                        //
                        // Populate tool palette groups
                        //
                        string assignedTPG = null;
                        // The submenu is rebuilt on every opening from the scheme's group list.
                        // The group assigned to this tab in the current workspace is checked,
                        // matched without regard to case.
                        if (mCurrWorkspace != null)
                        {
                            assignedTPG = mCurrWorkspace.GetToolPaletteGroup(ribbonTab.Id);
                        }
                        MenuItem mmi;


                        StringCollection stringCollection;
                        Utils.GetToolPaletteGroups("ToolPaletteScheme", out stringCollection);
                        int icnt = 0;
                        bool bAssigned = false;
                        // When the scheme list is unavailable, the assigned group alone is listed,
                        // if there is one.
                        if (stringCollection == null)
                        {
                            // Add in the assigned Tool Palette group if it isn't empty.
                            if(String.IsNullOrEmpty(assignedTPG) == false)
                            {
                                stringCollection = new StringCollection();
                                stringCollection.Add(assignedTPG);
                            }
                        }

                        toolPaletteGroupsMenu.Items.Clear();
                        if (stringCollection != null)
                        {
                            foreach (string group in stringCollection)
                            {
                                mmi = new MenuItem();
                                mmi.Header = group;
                                mmi.Click += this.RibbonMenuToolPaletteGroup_Click;
                                mmi.CommandParameter = ribbonTab;
                                mmi.IsCheckable = true;
                                if (string.IsNullOrEmpty(assignedTPG) == false && string.Compare(group, assignedTPG, true) == 0)
                                {
                                    mmi.IsChecked = true;
                                    bAssigned = true;
                                }
                                toolPaletteGroupsMenu.Items.Add(mmi);
                                icnt++;
                            }
                        }

                        mmi = new MenuItem();
                        mmi.Header = ResxResource.GetString("RibbonMenuNone");
                        mmi.Click += RibbonMenuToolPaletteGroup_Click;
                        mmi.Tag = kMenuItemNone; // Used to check if user selected none when changing items.
                        mmi.CommandParameter = ribbonTab;
                        mmi.IsCheckable = true;
                        // "None" is checked when no listed group matched, and the activate item is
                        // enabled only when one did. Example: assigned group "Drafting" that is
                        // missing from the list gives a checked "None" and a disabled activate
                        // item.
                        mmi.IsChecked = !bAssigned;
                        toolPaletteGroupsMenu.Items.Add(mmi);


                        if (activateToolPaletteGroupMenu != null)
                        {
                            activateToolPaletteGroupMenu.IsEnabled = bAssigned;
                        }
                    }
                }

                {
                    System.Windows.Controls.MenuItem undockMenu = UpdateContextMenuItem(e.ContextMenu, ResxResource.GetString("RibbonMenuUndock"));
                    // Undock and Close are appended once, after a separator; on later openings
                    // only the Undock item's visibility is updated.
                    if (undockMenu == null)
                    {
                        separator = new Separator();
                        e.ContextMenu.Items.Add(separator);
                        menuItem = new MenuItem();
                        menuItem.Header = ResxResource.GetString("RibbonMenuUndock");
                        menuItem.Click += this.RibbonMenuUndock_Click;
                        undockMenu = menuItem;
                        e.ContextMenu.Items.Add(menuItem);
                        menuItem = new MenuItem();
                        menuItem.Header = ResxResource.GetString("RibbonMenuClose");
                        menuItem.Click += this.RibbonMenuClose_Click;
                        e.ContextMenu.Items.Add(menuItem);
                    }

                    // Undock is hidden while floating, since there is nothing to undock.
                    if (undockMenu != null)
                        undockMenu.Visibility = (this.Dock == DockSides.None ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
                }
            }
        }

        System.Windows.Controls.MenuItem UpdateContextMenuItem(System.Windows.Controls.ContextMenu cMenu, object item)
        {
            // Returns the first menu item whose header equals the given value, or null; separators
            // and other non-MenuItem entries are skipped.
            foreach (var mi in cMenu.Items)
            {
                MenuItem currItem = mi as MenuItem;
                if (currItem != null && currItem.Header.Equals(item))
                {
                    return currItem;
                }
            }
            return null;
        }

        void RibbonMenuToolPaletteGroup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //
            // Set Tool Palette group for Ribbon Tab
            //
            MenuItem mnuItem = sender as MenuItem;
            if (mnuItem == null)
                return;

            RibbonTab ribbonTab = mnuItem.CommandParameter as RibbonTab;
            if (ribbonTab == null)
                return;

            if (mCurrWorkspace != null)
            {
                // The "None" entry clears the tab's assignment; any other entry assigns its header
                // text. Nothing is stored when there is no current workspace.
                if (mnuItem.Tag != null && (int)mnuItem.Tag == kMenuItemNone)
                    mCurrWorkspace.SetToolPalettGroup(ribbonTab.Id, null);
                else
                    mCurrWorkspace.SetToolPalettGroup(ribbonTab.Id, (string)mnuItem.Header);
            }
        }

        void RibbonMenuActivateToolPaletteGroup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //
            // Activate specified tool palette group
            //
            MenuItem mnuItem = sender as MenuItem;
            if (mnuItem == null)
                return;

            RibbonTab ribbonTab = mnuItem.CommandParameter as RibbonTab;
            if (ribbonTab == null)
                return;

            string group = null;
            if (mCurrWorkspace != null)
            {
                group = mCurrWorkspace.GetToolPaletteGroup(ribbonTab.Id);
            }

            // Without a current workspace or an assigned group nothing is sent.
            if (string.IsNullOrEmpty(group))
                return;

            // Example: group "Drafting" sends "_TpNavigate _group;Drafting;;" to the command line.
            string cmdStr = string.Format("_TpNavigate _group;{0};;", group);
            RibbonUtil.SendStringToExecute(cmdStr, null, Autodesk.Internal.Windows.RibbonItemHost.AcadToolPalette, true);
        }

        void RibbonMenuUndock_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Floating the palette; the StateChanged handler then gives the ribbon the Floating
            // dock side.
            this.Dock = DockSides.None;
        }

        void RibbonMenuClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closing goes through the command line rather than setting Visible directly.
            RibbonUtil.SendStringToExecute("_RibbonClose ", null, Autodesk.Internal.Windows.RibbonItemHost.AcadToolPalette, true);
        }

        void RibbonMenuCustomize_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            RibbonUtil.SendStringToExecute("_cui ", null, Autodesk.Internal.Windows.RibbonItemHost.AcadToolPalette, true);
        }

        void RibbonMenuHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            InvokeRibbonHelp();
        }

        void InvokeRibbonHelp()
        {
            // The usage launch type is recorded only when that service is operational. Application
            // help on the "Ribbon" topic is used only when ComponentManager does not handle the
            // help request itself.
            if (CipUtils.Instance().IsOperational())
            {
                CipUtils.Instance().SetUaLaunchType("Ribbon");
            }


            if (!ComponentManager.ProcessHelp())
            {
                AutoCAD.ApplicationServices.Application.InvokeHelp(null, "Ribbon");
            }
        }

        private void RibbonPaletteSet_Saving(object sender, PalettePersistEventArgs e)
        {
            // Horizontal ribbons are saved at their current size. For vertical ones the remembered
            // full width replaces the collapsed auto-hide width, so the size that gets persisted
            // is the width to restore.
            if (this.RibbonControl.RibbonOrientation == Orientation.Horizontal)
            {
                return;
            }

            System.Windows.Size winSize = this.DeviceIndependentSize;

            //
            // Update the restore bounds of the palette
            //
            if (this.Dock != DockSides.None)
            {
                // Docked uses mDockedOriginalSize and floating uses mOriginalSize; a remembered
                // width of 0 keeps the current width.
                winSize.Width = (this.mDockedOriginalSize.Width == 0 ? this.DeviceIndependentSize.Width : this.mDockedOriginalSize.Width);
            }
            else
            {
                winSize.Width = (this.mOriginalSize.Width != 0 ? this.mOriginalSize.Width : this.DeviceIndependentSize.Width);
            }

            this.DeviceIndependentSize = winSize;
        }

        private void RibbonPaletteSet_Save(object sender, PalettePersistEventArgs e)
        {
            // Captures the current ribbon layout into the workspace and writes it to the profile,
            // which LoadRibbon reads back when the customization file is not newer.
            if (mCurrWorkspace == null)
                return;

            mCurrWorkspace.SaveWorkspace(this.RibbonControl);
            RibbonUtil.WriteRibbonWorkspaceData(mCurrWorkspace.WorkspaceRibbonRoot);

        }

        void RibbonControl_AutoHideModeChanged(object sender, EventArgs e)
        {
            // Auto-hide on removes the minimum size and turns on AutoRollUp. Auto-hide off
            // restores the left/right minimum width and turns AutoRollUp off.
            if (this.RibbonControl.AutoHideMode != Autodesk.Internal.Windows.RibbonAutoHideMode.None)
            {
                this.MinimumSize = new System.Drawing.Size(0, 0);
                this.Style |= Autodesk.AutoCAD.Windows.PaletteSetStyles.AutoRollUp;
            }
            else
            {
                // Like the other minimum-size checks, this one compares the current side, Dock.
                if (this.Dock == Autodesk.AutoCAD.Windows.DockSides.Bottom || this.Dock == Autodesk.AutoCAD.Windows.DockSides.Top || this.Dock == DockSides.None)
                {
                    this.MinimumSize = new System.Drawing.Size(0, 0);
                }
                else
                {
                    this.MinimumSize = new System.Drawing.Size(kVerticalMinWidth, 0);
                }

                this.Style &= ~PaletteSetStyles.AutoRollUp;
            }


            // The ribbon minimum width changes depending on the title size, so we
            // need to repost the message to set the size.
            if (this.RibbonControl.RibbonOrientation != Orientation.Vertical)
                return;

            // Only a vertical ribbon is resized here, because its minimum width depends on the
            // titles: its width goes back to automatic and a resize is posted.
            this.RibbonControl.Width = double.NaN;
            PostResizeMessage();
        }

        private void RibbonControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A vertical ribbon without auto-hide takes its width from the palette (see
            // RibbonPaletteSet_SizeChanged), so its own size changes do not trigger a palette
            // resize.
            if (this.RibbonControl.RibbonOrientation == Orientation.Vertical && this.RibbonControl.AutoHideMode == Autodesk.Internal.Windows.RibbonAutoHideMode.None)
                return;

            PostResizeMessage();
        }

        private void RibbonPaletteSet_DockStateChanged(object sender, EventArgs e)
        {
            // Same minimum-size rule as ApplyWorkspace and the auto-hide handler: 150 wide only
            // when docked left or right with auto-hide off.
            if ((this.RibbonControl.AutoHideMode != Autodesk.Internal.Windows.RibbonAutoHideMode.None) ||
                (this.Dock == Autodesk.AutoCAD.Windows.DockSides.Bottom) ||
                (this.Dock == Autodesk.AutoCAD.Windows.DockSides.Top) ||
                (this.Dock == DockSides.None))
            {
                this.MinimumSize = new System.Drawing.Size(0, 0);
            }
            else
            {
                this.MinimumSize = new System.Drawing.Size(kVerticalMinWidth, 0);
            }

            // Relaunch tab backging rendering if needed
            mRibbonControl.IsBackgroundTabRenderingEnabled = RibbonTabBkgRendering;
            if (RibbonTabBkgRendering)
            {
                mRibbonControl.StartBackgroundTabRendering();
            }
        }

        private void RibbonPaletteSet_SizeChanged(object sender, PaletteSetSizeEventArgs e)
        {
            if (mRibbonControl == null)
                return;

            System.Windows.Size winSize = this.PaletteSize;

            // The ribbon width follows the palette unless auto-hide is on while docked at the left
            // or right, or floating, where the ribbon sets its own width.
            if (this.RibbonControl.AutoHideMode == Autodesk.Internal.Windows.RibbonAutoHideMode.None ||
                this.DockState == Autodesk.Internal.Windows.RibbonDock.Top ||
                this.DockState == Autodesk.Internal.Windows.RibbonDock.Bottom)
            {
                this.RibbonControl.Width = winSize.Width;
            }

            // Floating and side-docked ribbons take the palette's height; top- and bottom-docked
            // ones use RIBBONDOCKEDHEIGHT through UpdateDockedRibbonHeight.
            if (Dock == DockSides.None ||
                this.Dock == DockSides.Left || this.Dock == DockSides.Right)
            {
                this.RibbonControl.Height = winSize.Height;
            }
            else
            {
                UpdateDockedRibbonHeight();
            }

            if (this.HostSizeChanged != null)
                this.HostSizeChanged(this, new RibbonHostWindowSizeEventArgs(winSize));
        }

        private void RibbonPaletteSet_Moved(object sender, EventArgs e)
        {
            if (mRibbonControl == null)
                return;

            // Only top- and bottom-docked moves are reported to Moved subscribers.
            if (this.Dock != DockSides.None)
            {
                if ((this.Dock == DockSides.Bottom) ||
                        (this.Dock == DockSides.Top))
                {
                    RaiseMovedEvent();
                }
            }
        }

        private void RibbonPaletteSet_Help(object sender, PaletteSetHelpEventArgs e)
        {
            InvokeRibbonHelp();
        }

        void RemoveContextualTabs(RibbonTabCollection tabs)
        {
            // Removes every contextual tab from the given collection; i-- in the RemoveAt argument
            // keeps the index on the element that moves into the freed slot.
            for (int i = 0; i < tabs.Count; i++)
            {
                RibbonTab tab = tabs[i];
                if (tab.IsContextualTab == true)
                {
                    tabs.RemoveAt(i--);
                }
            }
        }

        private void RibbonPaletteSet_StateChanged(object sender, PaletteSetStateEventArgs e)
        {
            if (mRibbonControl == null)
                return;

            // The ribbon's dock side is taken from the palette set's current side. Any other value
            // falls back to Left.
            if (e.NewState == StateEventIndex.Show)
            {
                mRibbonControl.Visibility = Visibility.Visible;

                if (this.Dock == DockSides.None)
                {
                    mRibbonControl.Dock = Autodesk.Internal.Windows.RibbonDock.Floating;
                }
                else if (this.Dock == DockSides.Left)
                {
                    mRibbonControl.Dock = Autodesk.Internal.Windows.RibbonDock.Left;
                }
                else if (this.Dock == DockSides.Right)
                {
                    mRibbonControl.Dock = Autodesk.Internal.Windows.RibbonDock.Right;
                }
                else if (this.Dock == DockSides.Top)
                {
                    mRibbonControl.Dock = Autodesk.Internal.Windows.RibbonDock.Top;
                }
                else if (this.Dock == DockSides.Bottom)
                {
                    mRibbonControl.Dock = Autodesk.Internal.Windows.RibbonDock.Bottom;
                }
                else
                {
                    mRibbonControl.Dock = Autodesk.Internal.Windows.RibbonDock.Left;
                }

                if (DockStateChanged != null)
                {
                    DockStateChanged(this, new EventArgs());
                }

                // Without AutoRollUp the resize is left to the idle handler.
                if (this.AutoRollUp == false)
                {
                    mbResizeOnIdle = true;
                }
                // The style is rebuilt from the default: bit 0x8 is set for floating and
                // left/right docking and cleared for top/bottom docking, and then AutoRollUp
                // follows the auto-hide mode.
                var style = mnDefaultPaletteSetStyle;
                if (this.Dock == DockSides.None)
                {
                    style |= 0x8;
                }
                else if ((this.Dock == DockSides.Left) ||
                         (this.Dock == DockSides.Right))
                {
                    style |= 0x8; // For left/right docking.
                }
                else
                {
                    style &= ~0x8; // For bottom/top docking.
                }

                this.Style = this.RibbonControl.AutoHideMode != Autodesk.Internal.Windows.RibbonAutoHideMode.None ? (Autodesk.AutoCAD.Windows.PaletteSetStyles)style | Autodesk.AutoCAD.Windows.PaletteSetStyles.AutoRollUp : (Autodesk.AutoCAD.Windows.PaletteSetStyles)style & ~Autodesk.AutoCAD.Windows.PaletteSetStyles.AutoRollUp;

                // RIBBONSTATE is written before VisibleChanged is raised, so subscribers read the
                // new value.
                SetRibbonState(true);

                OnVisibleChanged();
            }
            else if (e.NewState == StateEventIndex.Hide)
            {
                mRibbonControl.Visibility = Visibility.Hidden;

                SetRibbonState(false);

                OnVisibleChanged();
            }
        }

        private void RibbonPaletteSet_PaletteAddContextMenu(object sender, PaletteAddContextMenuEventArgs e)
        {

            Autodesk.AutoCAD.Windows.MenuItem menuItem = null;

            // When docked, entries 3 and 2 of the base menu are removed, the higher index first. A
            // horizontal docked ribbon also gets Close and an auto-hide submenu whose three
            // choices are checked from the current mode.
            if (this.DockState != Autodesk.Internal.Windows.RibbonDock.Floating)
            {
                e.RemoveMenuItems.Add(3);
                e.RemoveMenuItems.Add(2);

                if (this.RibbonControl.RibbonOrientation == Orientation.Horizontal)
                {
                    menuItem = new Autodesk.AutoCAD.Windows.MenuItem(ResxResource.GetString("RibbonMenuClose"));
                    menuItem.Click += this.RibbonMenuClose_Click;
                    e.MenuItems.Add(menuItem);

                    menuItem = new Autodesk.AutoCAD.Windows.MenuItem(ResxResource.GetString("RibbonMenuAutoHide"));
                    e.MenuItems.Add(menuItem);

                    Autodesk.AutoCAD.Windows.MenuItem submenuItem = new Autodesk.AutoCAD.Windows.MenuItem(ResxResource.GetString("RibbonMenuTabs"));
                    submenuItem.Checked = (this.RibbonControl != null && this.RibbonControl.AutoHideMode == Autodesk.Internal.Windows.RibbonAutoHideMode.AllPanels);
                    submenuItem.Click += this.RibbonMenuAutoHideTabs_Click;
                    menuItem.MenuItems.Add(submenuItem);

                    submenuItem = new Autodesk.AutoCAD.Windows.MenuItem(ResxResource.GetString("RibbonMenuPanels"));
                    submenuItem.Checked = (this.RibbonControl != null && this.RibbonControl.AutoHideMode == Autodesk.Internal.Windows.RibbonAutoHideMode.PanelContents);
                    submenuItem.Click += this.RibbonMenuAutoHidePanels_Click;
                    menuItem.MenuItems.Add(submenuItem);

                    submenuItem = new Autodesk.AutoCAD.Windows.MenuItem(ResxResource.GetString("RibbonMenuAutoHide_None"));
                    submenuItem.Checked = (this.RibbonControl != null && this.RibbonControl.AutoHideMode == Autodesk.Internal.Windows.RibbonAutoHideMode.None);
                    submenuItem.Click += this.RibbonMenuAutoHideNone_Click;
                    menuItem.MenuItems.Add(submenuItem);
                }
            }

            menuItem = new Autodesk.AutoCAD.Windows.MenuItem(ResxResource.GetString("RibbonMenuShowTitles"));
            // Show Titles reflects, and its click toggles, the title flag for the current
            // orientation only.
            menuItem.Checked = (this.RibbonControl != null) ? (this.RibbonControl.RibbonOrientation == Orientation.Horizontal ? this.RibbonControl.ShowPanelTitleInHorizontalRibbon : this.RibbonControl.ShowPanelTitleInVerticalRibbon) : false;
            menuItem.Click += this.RibbonMenuShowPanelTitle_Click;
            e.MenuItems.Add(menuItem);

            if (this.DockState == Autodesk.Internal.Windows.RibbonDock.Floating)
            {
                menuItem = new Autodesk.AutoCAD.Windows.MenuItem("");
                e.MenuItems.Add(menuItem);
            }

            // Customize is offered only when the customization command is enabled.
            if (Utils.IsCuiCommandEnabled == true)
            {
                menuItem = new Autodesk.AutoCAD.Windows.MenuItem(ResxResource.GetString("RibbonMenuCustomize"));
                menuItem.Click += this.RibbonMenuCustomizeInPaletteSet_Click;
                e.MenuItems.Add(menuItem);
            }

            menuItem = new Autodesk.AutoCAD.Windows.MenuItem(ResxResource.GetString("RibbonMenuHelp"));
            menuItem.Click += this.RibbonMenuHelpInPaletteSet_Click;
            e.MenuItems.Add(menuItem);
        }

        private void RibbonPaletteSet_Destroy(object sender, EventArgs e)
        {
            if (Destroy != null)
            {
                Destroy(this, new EventArgs());
            }

            // Handlers are detached after Destroy subscribers have run, undoing the subscriptions
            // made in Initialize, and the selection manager is shut down last.
            this.StateChanged -= this.RibbonPaletteSet_StateChanged;
            this.SizeChanged -= this.RibbonPaletteSet_SizeChanged;
            this.DockStateChanged -= this.RibbonPaletteSet_DockStateChanged;
            this.Saving -= RibbonPaletteSet_Saving;
            this.Save -= this.RibbonPaletteSet_Save;
            this.PaletteSetDestroy -= this.RibbonPaletteSet_Destroy;
            this.PaletteAddContextMenu -= this.RibbonPaletteSet_PaletteAddContextMenu;
            this.PaletteSetShowDockBar -= this.RibbonPaletteSet_PaletteSetShowDockBar;
            this.PaletteSetTitleBarLocationChange -= RibbonPaletteSet_PaletteSetTitleBarLocationChange;
            this.Help -= this.RibbonPaletteSet_Help;

            Application.DocumentWindowCollection.DocumentWindowActivated -= this.DocumentWindowCollection_DocumentWindowActivated;
            Application.DocumentWindowCollection.CollectionChanged -= this.DocumentWindowCollection_CollectionChanged;
            Application.SystemVariableChanged -= this.AcadApplication_SystemVariableChanged;

            Internal.Reactors.CuiEventManager.Instance().WorkspaceRestore -= this.CuiEventManager_WorkspaceRestore;
            Internal.Reactors.CuiEventManager.Instance().WorkspaceRibbonSave -= this.CuiEventManager_WorkspaceRibbonSave;
            Internal.Reactors.CuiEventManager.Instance().LoadRibbon -= this.CuiEventManager_LoadRibbon;
            Internal.Reactors.ApplicationEventManager.Instance().ApplicationMainWindowMoved -= this.ApplicationEventManager_ApplicationMainWindowMoved;
            Application.Idle -= this.AcadApplication_Idle;
            Application.EnterModal -= this.AcadApplication_EnterModal;
            Application.LeaveModal -= this.AcadApplication_LeaveModal;

            Internal.ActiveThemeColor.Instance().ColorThemeChanged -= this.ActiveThemeColor_ColorThemeChanged;

            if (this.mRibbonControl != null)
            {
                this.mRibbonControl.Loaded -= this.RibbonControl_Loaded;
            }

            mSelectionManager.Uninitialize();
        }

        void RibbonPaletteSet_PaletteSetShowDockBar(object sender, PaletteShowDockBarEventArgs e)
        {
            // Showing the dock bar clears the flag. Hiding it records whether the palette is
            // visible with a ribbon control present.
            if (e.ShowDockBar == true)
            {
                if (m_bRibbonWasVisible == true)
                {
                    m_bRibbonWasVisible = false;
                }
            }
            else
            {
                // track if Ribbon is visible
                m_bRibbonWasVisible = false;
                if (this.Visible && this.RibbonControl != null)
                {
                    m_bRibbonWasVisible = true;
                }
            }
        }

        private void RibbonMenuClose_Click(object sender, System.EventArgs e)
        {
            RibbonUtil.SendStringToExecute("_RibbonClose ", null, Autodesk.Internal.Windows.RibbonItemHost.AcadToolPalette, true);
        }

        private void RibbonMenuCustomizeInPaletteSet_Click(object sender, System.EventArgs e)
        {
            RibbonUtil.SendStringToExecute("_cui ", null, Autodesk.Internal.Windows.RibbonItemHost.AcadToolPalette, true);
        }


        private void RibbonMenuHelpInPaletteSet_Click(object sender, System.EventArgs e)
        {
            InvokeRibbonHelp();
        }

        private void RibbonMenuAutoHideTabs_Click(object sender, EventArgs e)
        {
            if (this.RibbonControl == null)
                return;

            // Only the mode is set here; RibbonControl_AutoHideModeChanged adjusts the palette
            // style, minimum size and width.
            this.RibbonControl.AutoHideMode = Autodesk.Internal.Windows.RibbonAutoHideMode.AllPanels;
        }

        private void RibbonMenuAutoHidePanels_Click(object sender, EventArgs e)
        {
            if (this.RibbonControl == null)
                return;

            this.RibbonControl.AutoHideMode = Autodesk.Internal.Windows.RibbonAutoHideMode.PanelContents;
        }

        private void RibbonMenuAutoHideNone_Click(object sender, EventArgs e)
        {
            if (this.RibbonControl == null)
                return;

            this.RibbonControl.AutoHideMode = Autodesk.Internal.Windows.RibbonAutoHideMode.None;
        }

        private void RibbonMenuShowPanelTitle_Click(object sender, EventArgs e)
        {
            if (mRibbonControl == null)
                return;

            if (mRibbonControl.RibbonOrientation == Orientation.Horizontal)
            {
                // Toggles only the flag for the current orientation; the other orientation keeps
                // its setting.
                mRibbonControl.ShowPanelTitleInHorizontalRibbon = !mRibbonControl.ShowPanelTitleInHorizontalRibbon;
            }
            else
            {
                mRibbonControl.ShowPanelTitleInVerticalRibbon = !mRibbonControl.ShowPanelTitleInVerticalRibbon;
            }
        }

        private void DocumentWindowCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool bDisableRibbon = false;
            bool bHideRibbon = false;

            // Remove with no windows left disables the ribbon. Removing the last drawing window
            // while other windows remain hides it, and also takes the disable path when
            // non-drawing documents are disabled. Replace during startup disables it. Other
            // actions change nothing.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.Count == 0)
                    {
                        bDisableRibbon = true;
                    }
                    else
                    {
                        if (e.OldItems.OfType<DrawingDocumentWindow>().FirstOrDefault() != null)
                        {
                            // Drawing documents removed.
                            if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentWindowCollection.OfType<DrawingDocumentWindow>().FirstOrDefault() == null)
                            {
                                bHideRibbon = true;

                                if (Autodesk.AutoCAD.Internal.Utils.IsNonDrawingDocumentDisabled()) //only reason we should hide ribbon is if user has set that they do not wish to work in non-drawing modes.
                                {
                                    bDisableRibbon = true;
                                }
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (Utils.IsInStartup())
                    {
                        bDisableRibbon = true;
                    }
                    break;
                default:
                    break;
            }
            
            // The disable path applies only to a visible palette: in MDI mode (SDI 0) the palette
            // is hidden and flagged for restore, otherwise it is disabled when NEWTABMODE is 0.
            // Example: SDI 1 with NEWTABMODE 1 leaves the ribbon as is. The hide-only path always
            // disables the ribbon.
            if (bDisableRibbon)
            {
                if (this.Visible)
                {
                    bool isMDIMode = (short)Application.GetSystemVariable("SDI") == 0;
                    short newTabMode = (short)Application.GetSystemVariable("NEWTABMODE");
                    if (isMDIMode)
                    {
                        this.Visible = false;
                        this.mbRestoreRibbon = true;
                        mRibbonControl.IsBackgroundTabRenderingEnabled = false;

                    }
                    else if (newTabMode == 0)
                    {
                        DisableRibbon();

                    }
                }
            }
            else if (bHideRibbon)
            {
                DisableRibbon();
            }
        }

        private void DocumentWindowCollection_DocumentWindowActivated(object sender, DocumentWindowActivatedEventArgs e)
        {
            DrawingDocumentWindow dwnd = e.DocumentWindow as DrawingDocumentWindow;

            // Restore the ribbon if it was disabled because there were no docs open 
            if (this.mbRestoreRibbon && !Utils.IsInStartup() && dwnd != null)
            {
                this.Visible = true;
                this.mbRestoreRibbon = false;
                mRibbonControl.IsBackgroundTabRenderingEnabled = RibbonTabBkgRendering;
                if (RibbonTabBkgRendering)
                {
                    mRibbonControl.StartBackgroundTabRendering();
                }
            }

            // Drawing windows enable the ribbon; any other document window disables it.
            if (dwnd != null)
            {
                EnableRibbon();
            }
            else
            {
                DisableRibbon();
            }
        }

        private void AcadApplication_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {
            // Variable changes are ignored while navigation is active, and names not listed below
            // are ignored.
            if (NavigationUtils.IsNavActive())
            {
                return;
            }

            if (e.Changed == true)
            {
                if (e.Name == "LOCKUI")
                {
                    short v = (short)Application.GetSystemVariable("LOCKUI");
                    // The lock mode is rebuilt from scratch: bit 1 locks position and bit 4 locks
                    // size. Example: LOCKUI 5 sets both, and LOCKUI 2 clears both.
                    mRibbonControl.LockMode = default(Autodesk.Internal.Windows.RibbonLockModes);
                    if ((v & 1) != 0)
                        mRibbonControl.LockMode |= Autodesk.Internal.Windows.RibbonLockModes.LockedPosition;
                    if ((v & 4) != 0)
                        mRibbonControl.LockMode |= Autodesk.Internal.Windows.RibbonLockModes.LockedSize;
                }
                else if (e.Name == "CLEANSCREENSTATE")
                {
                    bool bCleanScreenOn = ((short)Application.GetSystemVariable("CLEANSCREENSTATE") == 1);

                    // Turning clean screen on records whether RIBBONSTATE was 1 and, if so, closes
                    // the ribbon through the active document's command line. Turning it off reads
                    // RIBBONSTATE again and reopens the ribbon only when that value is not 1, and
                    // only if it was recorded as visible.
                    if (bCleanScreenOn)
                    {
                        bool m_bRibbonIsOn = ((short)Application.GetSystemVariable("RIBBONSTATE") == 1);

                        if (m_bRibbonIsOn)
                        {
                            m_bRibbonWasVisible = true;
                        }
                        else
                        {
                            m_bRibbonWasVisible = false;
                        }

                        if (m_bRibbonWasVisible)
                        {
                            Document doc = Application.DocumentManager.MdiActiveDocument;
                            if (doc != null)
                            { 
                                doc.SendStringToExecute("_.RIBBONCLOSE ", false, true, false);
                            }                        
                        }

                    }
                    else if (!bCleanScreenOn && m_bRibbonWasVisible)
                    {
                        m_bRibbonWasVisible = true;

                        bool bRibbonIsOff = ((short)Application.GetSystemVariable("RIBBONSTATE") == 1);

                        if (!bRibbonIsOff)
                        {
                            Document doc = Application.DocumentManager.MdiActiveDocument;
                            if (doc != null)
                            { 
                                doc.SendStringToExecute("_.RIBBON ", false, true, false);
                            }
                        }
                    }


                }
                else if (e.Name == "RIBBONICONRESIZE")
                {
                    // Same inversion as in Initialize: RIBBONICONRESIZE 1 stops the use of
                    // original image sizes.
                    bool useOriginalImageSize = RibbonIconResize;
                    ComponentManager.UseOriginalImageSize = !useOriginalImageSize;
                }
                else if (e.Name == "RIBBONBGLOAD")
                {
                    // Re-reads the setting and restarts background rendering only when
                    // RibbonTabBkgRendering allows it.
                    mRibbonControl.IsBackgroundTabRenderingEnabled = this.RibbonTabBkgRendering;
                    if (this.RibbonTabBkgRendering)
                    {
                        mRibbonControl.StartBackgroundTabRendering();
                    }
                }
                else if (e.Name == "FILETABSTATE")
                {
                    this.UpdateFileTabDisplay();
                }
            }
        }

        private void CuiEventManager_WorkspaceRestore(object sender, Internal.Reactors.WorkspaceEventArgs e)
        {
            // Ignore if LOAD RIBBON at next idle is scheduled
            if (mbLoadRibbonOnIdle == true)
                return;

            ApplyWorkspace(e.Name);
        }

        private void CuiEventManager_WorkspaceRibbonSave(object sender, Internal.Reactors.WorkspaceEventArgs e)
        {
            if (RibbonControl == null || e.Workspace == null)
                return;

            if (mCurrWorkspace == null)
                return;

            // Check if this workspace is already saved
            RibbonWorkspace ribbonWorkspace = null;
            // A new name gets a copy of the current workspace. An existing name reuses the current
            // workspace object, not the stored one, so the current layout is saved under that
            // name.
            if (!mWorkspaces.ContainsKey(e.Name))
            {
                ribbonWorkspace = new RibbonWorkspace();
                ribbonWorkspace.CopyFrom( mCurrWorkspace );
                mWorkspaces.Add(e.Name, ribbonWorkspace);
            }
            else
            {
                ribbonWorkspace = mCurrWorkspace;
            }

            // The layout is captured from the live control; if the result has no ribbon root, the
            // caller's workspace and the dictionary are left unchanged.
            ribbonWorkspace.SaveWorkspace(this.RibbonControl);

            if (ribbonWorkspace.WorkspaceRibbonRoot == null)
                return;

            e.Workspace.WorkspaceRibbonRoot = ribbonWorkspace.WorkspaceRibbonRoot;

            //
            // Update the current workspace
            //
            if (mWorkspaces.ContainsKey(e.Name))
                mWorkspaces.Remove(e.Name);
            mWorkspaces.Add(e.Name, ribbonWorkspace);

            mCurrWorkspace = ribbonWorkspace;
        }

        private void CuiEventManager_LoadRibbon(object sender, Internal.Reactors.CuiLoadEventArgs e)
        {
            // A disabled ribbon defers the reload to the idle handler, which also applies any
            // saved state XML. Otherwise the reload, the named workspace and the saved state are
            // applied in that order, because the state refers to tabs that only exist after the
            // workspace is applied.
            if (RibbonControl != null && RibbonControl.IsEnabled == false)
            {
                mbLoadRibbonOnIdle = true;
                return;
            }

            this.LoadRibbon();
            this.ApplyWorkspace(e.CurrentWorkspaceName);
            this.RestoreRibbonState();
        }

        private void AcadApplication_LeaveModal(object sender, EventArgs e)
        {
            // Leaving a modal state re-enables the ribbon only when an active document exists.
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null)
                EnableRibbon();
        }

        /// <summary>
        /// When true, modal states leave the ribbon enabled; the constructor sets it false.
        /// </summary>
        internal bool SuppressDisableRibbonInModal { get; set; } = false;

        private void AcadApplication_EnterModal(object sender, EventArgs e)
        {
            if(!this.SuppressDisableRibbonInModal)
            DisableRibbon();
        }

        private void ActiveThemeColor_ColorThemeChanged(object sender, EventArgs e)
        {
            SetTheme();
        }

        private void AcadApplication_Idle(object sender, EventArgs e)
        {
            // Idle work runs only with at least one document, a visible palette, an active
            // document and a quiescent editor; otherwise the pending flags stay set for a later
            // idle.
            if (Application.DocumentManager.Count < 1)
                return;

            if (!this.Visible)
                return; // Return if ribbon control is not visible

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            if (!doc.Editor.IsQuiescent)
                return;


            if (mbLoadRibbonOnIdle)
            {
                LoadRibbon();

                // Saved state is applied right after the deferred reload so the restored tabs
                // exist.
                if (this.mRibbonStateXml != null)
                {
                    RibbonControl.LoadState(this.mRibbonStateXml);
                    this.mRibbonStateXml = null;
                }

                mbLoadRibbonOnIdle = false;
            }

            //
            // Update Ribbon Control Height.
            //
            if (this.RibbonControl != null && 
                this.RibbonControl.Dock == Autodesk.Internal.Windows.RibbonDock.Top &&
                this.RibbonControl.CurrentAutoHideMode != mPrevAutoHideMode)
            {
                UpdateDockedRibbonHeight();
            }

            // While the palette is rolled up, pinned panels on the active tab are unpinned.
            if (this.RolledUp && (this.RibbonControl != null && this.RibbonControl.ActiveTab != null))
            {
                foreach (RibbonPanel ribPanel in this.RibbonControl.ActiveTab.Panels)
                {
                    if (ribPanel.IsPinned == true)
                    {
                        ribPanel.IsPinned = false;
                    }
                }
            }

            // Completes a resize that PostResizeMessage or the StateChanged handler deferred.
            if (mbResizeOnIdle)
            {
                this.ResizeControl();
                mbResizeOnIdle = false;
            }
        }

        private void ApplicationEventManager_ApplicationMainWindowMoved(object sender, EventArgs e)
        {
            RaiseMovedEvent();
        }

        void RaiseMovedEvent()
        {
            if (Moved != null)
                Moved(this, new EventArgs());
        }

        public void OnHostEvent(object sender, Autodesk.Internal.Windows.HostEventArgs e)
        {
            // The first sender is kept as OriginalSender before the event is raised on the ribbon
            // control.
            if (e.OriginalSender == null)
                e.OriginalSender = sender;
            if (RibbonControl != null)
                RibbonControl.RaiseEvent(e);
        }

        void DisableRibbon()
        {
            // Returns when already disabled, so a second call does not overwrite the remembered
            // ShowOnDisabled value with the forced false. Example: disabling twice and then
            // enabling restores the value from before the first disable.
            if (this.RibbonControl == null ||
                this.RibbonControl.IsEnabled == false)
                return;

            this.RibbonControl.IsEnabled = false;
            mbOriginalShowOnDisabledValue = ComponentManager.ToolTipSettings.ShowOnDisabled;
            ComponentManager.ToolTipSettings.ShowOnDisabled = false;

            mRibbonControl.IsBackgroundTabRenderingEnabled = false;
            mRibbonBgLoadingSuppressed = true;
        }

        void EnableRibbon()
        {
            if (this.RibbonControl == null ||
                this.RibbonControl.IsEnabled == true)
                return;

            // The suppression flag is cleared before RibbonTabBkgRendering is read, because that
            // property reports false while the flag is set; the reverse order would leave
            // background rendering off.
            this.RibbonControl.IsEnabled = true;
            ComponentManager.ToolTipSettings.ShowOnDisabled = mbOriginalShowOnDisabledValue;

            mRibbonBgLoadingSuppressed = false;
            mRibbonControl.IsBackgroundTabRenderingEnabled = this.RibbonTabBkgRendering;
            if (this.RibbonTabBkgRendering)
            {
                mRibbonControl.StartBackgroundTabRendering();
            }
        }

        internal RibbonItem GetItem(string uid)
        {
            // Searches each menu group's content in dictionary order and resolves the first
            // matching customization item into a ribbon item; null when nothing matches.
            if (mRibbonContents == null ||
                string.IsNullOrEmpty(uid) ||
                mRibbonContents == null)
                return null;

            foreach (RibbonContent ribbonContent in mRibbonContents.Values)
            {
                Customization.RibbonItem cItem = ribbonContent.FindItem(uid);

                if (cItem == null)
                    continue;
                return ribbonContent.Resolve(cItem);
            }
            return null;
        }

        private void UpdateDockedRibbonHeight()
        {
            short nHeight = (short)Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.SystemVariables["RIBBONDOCKEDHEIGHT"].Value;

            if (this.RibbonControl != null)
            {
                // A positive RIBBONDOCKEDHEIGHT becomes a fixed minimum panel-bar height; 0, a
                // negative value or any active auto-hide mode gives NaN, meaning automatic.
                // Example: 200 with auto-hide off gives Height NaN and PanelBarMinHeight 200.
                double ribbonHeight = nHeight > 0 ? (double)nHeight : double.NaN;
                if (this.RibbonControl.CurrentAutoHideMode != Autodesk.Internal.Windows.RibbonAutoHideMode.None)
                    ribbonHeight = double.NaN;

                if (double.IsNaN(ribbonHeight))
                {
                    this.RibbonControl.PanelBarMinHeight = ribbonHeight;
                    this.RibbonControl.Height = ribbonHeight;
                }
                else
                {
                    // We have to be careful, the actual height of the ribbon might be
                    // larger than ribbonHeight, so we want to begin with ribbon Height
                    // to make sure we shrink it.
                    this.RibbonControl.Height = double.NaN;
                    this.RibbonControl.PanelBarMinHeight = ribbonHeight;
                }

                // Recorded so the idle handler can tell when the auto-hide mode changes.
                mPrevAutoHideMode = this.RibbonControl.CurrentAutoHideMode;
            }
        }

        internal bool IgnoreActivateEvent
        {
            // False during the first ApplyWorkspace, because mbLoaded is only set once it
            // finishes; true only while a later ApplyWorkspace is running.
            get { return mbLoaded && mbIgnoreActivateEvent; }
        }

        /// <summary>
        /// Parameterless delegate type used to queue the tab-switch end event through
        /// Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void EndTabSwitch();

        #endregion
    }
}

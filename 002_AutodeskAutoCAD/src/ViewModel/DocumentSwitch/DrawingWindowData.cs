/*
 * Backs a file tab for an AutoCAD drawing. It mirrors the document's read-only, file-existence,
 * partial-load, title and tooltip state, runs plot, publish, save and close commands on the
 * document, and builds the model and layout thumbnail previews. Layout switching is split in two:
 * Activate switches at once only when this window is already current. Otherwise it parks the
 * request in a static slot and activates the window, and ActivatePendingLayout finishes the switch
 * later. Each instance registers with DrawingTabUpdateHelper on creation and unregisters on
 * dispose, and its command and view events feed that helper's modified-state tracking.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

using WinForm = System.Windows.Forms;

namespace Autodesk.AutoCAD.ViewModel.DocumentSwitch
{
    internal class DrawingWindowData : WindowData
    {
        #region Member Properties

        /// <summary>
        /// These statics are shared by all drawing windows, so only one remembered window/layout
        /// pair and one pending request exist at a time. The pair is set by CacheOverriddenWindow
        /// and read by PreCloseThumbnails to return after the thumbnails close.
        /// </summary>
        private static WindowData mOverriddenWindow  = null;
        private static string mOverriddenLayoutName  = "";
        /// <summary>
        /// A non-null value means a layout switch is waiting for ActivatePendingLayout, whichever
        /// drawing window stored it.
        /// </summary>
        private static LayoutActivationArgs mLayoutActivationArgs = null; // layout to activate

        public Document Doc { get; private set; }

        public bool IsThumbnailsOpen
        {
            get 
            {
                // Only one thumbnail viewer must be open
                if (IsTabThumbnailsOpen || IsOverflowThumbnailsOpen)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// If the window already has a document, the loaded handler runs at once so the properties
        /// are filled immediately. Otherwise they stay unset and IsLoaded stays false until
        /// DocumentWindowLoaded fires.
        /// </summary>
        public DrawingWindowData(DocumentWindow docWindow)
        {
            IsLoaded        = false;
            DocWindow       = docWindow;
            DocWindow.DocumentWindowLoaded += DocWindow_DocumentWindowLoaded;

            if (DocWindow.Document != null)
            {
                DocWindow_DocumentWindowLoaded(null, null);
            }

            // IsSaveAllowed is the negation of the flag that Utils.IsFlagOn returns here.
            bool isDrawingInLockedModeInEditor = Utils.IsFlagOn(276u, false);
            IsSaveAllowed = !isDrawingInLockedModeInEditor;

            // Register all drawing windows that need update for Busy-Saved indicator change
            DrawingTabUpdateHelper.Instance.AddDrawingData(this); 
        }

        /// <summary>
        /// Copies state from the document and marks the window loaded. It then raises
        /// DrawingSaveComplete with an empty previous name, so PrevName stays null, and the new
        /// title. DrawingWindowLoaded is raised last, after document events are subscribed, so
        /// listeners see a fully set-up window.
        /// </summary>
        private void DocWindow_DocumentWindowLoaded(object sender, EventArgs e)
        {
            Doc                        = DocWindow.Document as Document;
            IsReadOnly                 = Doc.IsReadOnly;
            IsFileBased                = true;
            HasTooltip                 = true;
            FileExists                 = CheckFileExists();
            IsDrawingPartiallyLoaded   = Doc.Database.IsPartiallyOpened;

            Title                      = Util.GetFileNameWithoutExtension(Doc.Name, DocumentSwitchUtility.ExtensionsToRemoveList());
            IsLoaded                   = true;

            OnDrawingSaveComplete(new DrawingSaveCompleteEventArgs("", Title));

            SetTooltip();

            // Save complete event
            SubscribeDataBaseEvents();

            OnDrawingWindowLoaded(new EventArgs());
        }
        
        #endregion Constructor

        #region Public Functions

        /// <summary>
        /// Unlike Plot, the publish command runs whatever Activate returns, including when the
        /// layout switch was deferred because this window was not current.
        /// </summary>
        public void Publish(string layoutName)
        {
            // A call that comes within the double-click threshold of the previous Publish or Plot
            // on this window is ignored.
            if (IsDoubleClick())
            {
                return;
            }

            Document document = Doc;

            Activate(layoutName, false);

            if (document != null)
            {
                Util.RunCommand(document, "_publish", "PUBLISH", true);
            }
        }

        public void Plot(string layoutName)
        {
            if (IsDoubleClick())
            {
                return;
            }

            // Plot proceeds only when the layout switched immediately. A deferred switch returns
            // false, and then no plot command runs.
            bool bSuccessActivate = Activate(layoutName, false);
            if (bSuccessActivate)
            {
                Document document = Doc;
                if (document != null) 
                {
                    Util.RunCommand(document, "_plot", "PLOT", false, true, false);
                }
            }
        }

        /// <summary>
        /// Returns true only when the layout was switched right now. Example: calling with
        /// "Layout1" on a non-current window stores ("Layout1", false), activates the window and
        /// returns false. Calling again while this window is current and that request is still
        /// pending rewrites the request in place and also returns false.
        /// </summary>
        public override bool Activate(string layoutName, bool quickSwitch)
        {
            Document document = Doc;
            if (document == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(layoutName))
            {
                return false;
            }

            // Only full activations remember this window and layout and close the thumbnail
            // viewers. Quick switches leave both untouched, so the thumbnail viewer stays open
            // during a preview switch.
            if (!quickSwitch)
            {
                CacheOverriddenWindow(this, layoutName);

                // Close thumbnails when activating a window.
                CloseThumbnails();
            }

            if (!IsActive())
            {
                // This window is not the current window, so don't attempt to switch the layout here.
                // Switching layouts that belong to non-active windows results in "malfunctioning" of the backstage view.
                // Store layout name to activate.
                // Schedule this window to be switched to.
                // Defer layout switching until we get the LayoutActivatedEvent event for this window instance.

                mLayoutActivationArgs = new LayoutActivationArgs (layoutName, quickSwitch);
                // Base-class window activation; the stored request is applied later through
                // ActivatePendingLayout.
                Activate();
                return false;
            }

            if (mLayoutActivationArgs != null)
            {
                // This window is the current window and we already have an active layout activation request in the "pipeline". We need to override it 
                // with the user's new desired layout.
                if (mLayoutActivationArgs.LayoutName != layoutName)
                {
                    mLayoutActivationArgs.LayoutName = layoutName;
                }
                if (mLayoutActivationArgs.QuickSwitch != quickSwitch)
                {
                    mLayoutActivationArgs.QuickSwitch = quickSwitch;
                }
                return false;
            }

            // This window instance is the current one, and we have no active layout activation requests. In this case, we can immediatelly activate the layout the user
            // has selected.
            bool sucessfulLayoutSwitch = ActivatePendingLayoutGuts(layoutName, quickSwitch);
            mLayoutActivationArgs = null;
            return sucessfulLayoutSwitch;
        }

        /// <summary>
        /// WARNING!
        /// We must ONLY call this after we've got the LayoutActivated event for this DrawingWindowData instance.
        /// </summary>
        public void ActivatePendingLayout()
        {
            if (mLayoutActivationArgs == null)
            {
                return;
            }

            // Applies the stored request and empties the shared slot whether or not the switch
            // succeeded.
            ActivatePendingLayoutGuts(mLayoutActivationArgs.LayoutName, mLayoutActivationArgs.QuickSwitch);
            mLayoutActivationArgs = null;
        }

        public void OpenTabThumbnails()
        {
            PreOpenThumbnails();
            IsTabThumbnailsOpen = true;
        }

        public void OpenOverflowThumbnails()
        {
            PreOpenThumbnails();
            IsOverflowThumbnailsOpen = true;
        }

        /// <summary>
        /// Closes both viewers. With bActivate true, it first returns to the window and layout
        /// remembered when the thumbnails opened.
        /// </summary>
        public override void CloseThumbnails(bool bActivate=false)
        {
            PreCloseThumbnails(bActivate);
            IsTabThumbnailsOpen = false;
            IsOverflowThumbnailsOpen = false;
        }
        
        public override bool IsActive(string layoutName)
        {            
            // The current layout name is converted to its localized form before an exact,
            // case-sensitive comparison, so the global model space name matches the localized name
            // passed in.
            if (IsActive() && 
                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase != null &&
                ConvertLayoutNametoLocal(Autodesk.AutoCAD.DatabaseServices.LayoutManager.Current.CurrentLayout) == layoutName)
            {
                return true;
            }

            return false;
        }

        public override bool HasThumbnail
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Asks the helper to re-read DBMOD for this document. AutoCAD runtime exceptions are
        /// swallowed, so the event handlers that call this do not raise them.
        /// </summary>
        internal void CheckDbModified()
        {
            try
            {
                DrawingTabUpdateHelper.Instance.UpdateDocumentTabState(Doc);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                ;
            }
        }

        #endregion Public Functions

        #region Protected Methods / Events

        /// <summary>
        /// Unregisters from the helper before the base dispose. Document events are unsubscribed
        /// before Doc is cleared, because UnsubscribeDataBaseEvents needs Doc to detach the
        /// handlers.
        /// </summary>
        protected override void DoDispose()
        {
            if (IsDisposed)
            {
                return;
            }

            // Unregister from observing for Busy-Saved indicator changes and pending update needed
            DrawingTabUpdateHelper.Instance.RemoveDrawingData(this);

            base.DoDispose();

            CloseThumbnails();

            UnsubscribeDataBaseEvents();
            Doc = null;
        }
        
        protected void OnDrawingSaveComplete(DrawingSaveCompleteEventArgs e)
        {
            if (DrawingSaveComplete != null)
            {
                DrawingSaveComplete(this, e); 
            }
        }

        protected void OnLayoutActivated(LayoutActivatedEventArgs e)
        {
            if (LayoutActivated != null)
            {
                LayoutActivated(this, e);
            }
        }

        protected void OnDrawingWindowLoaded(EventArgs e)
        {
            if (DrawingWindowLoaded != null)
            {
                DrawingWindowLoaded(this, e);
            }
        }
        
        #endregion

        #region Events
        /// <summary>
        /// Raised once on load and again whenever a save changes the title; the arguments are
        /// DrawingSaveCompleteEventArgs.
        /// </summary>
        public event EventHandler DrawingSaveComplete;
        public event LayoutActivatedEventHandler LayoutActivated;
        public event EventHandler DrawingWindowLoaded;

        #endregion

        #region Implementation

        /// <summary>
        /// A null Doc makes the Database access throw NullReferenceException, which is caught, and
        /// then nothing is subscribed at all. SaveComplete is attached to the database and detached
        /// in Document_close; the four document events are detached in UnsubscribeDataBaseEvents.
        /// </summary>
        private void SubscribeDataBaseEvents()
        {
            Database database = null;
            try
            {
                database = Doc.Database;
            }
            catch (System.NullReferenceException )
            {
                database = null;
            }
            if (database == null)
            {
                return;
            }
            database.SaveComplete += new DatabaseIOEventHandler(Database_SaveComplete);
            Doc.CommandEnded += new CommandEventHandler(Document_CommandEnded);
            Doc.CommandCancelled += new CommandEventHandler(Document_CommandCancelled);
            Doc.BeginDocumentClose += new DocumentBeginCloseEventHandler(Document_close);
            Doc.ViewChanged += new EventHandler(Document_ViewChanged);
        }

        /// <summary>
        /// Detaches only the database SaveComplete handler when the document begins closing. A null
        /// Doc is tolerated the same way as in SubscribeDataBaseEvents.
        /// </summary>
        void Document_close(object sender, DocumentBeginCloseEventArgs e)
        {
            Database database = null;
            try
            {
                database = Doc.Database;
            }
            catch (System.NullReferenceException )
            {
                database = null;
            }
            if (database == null)
            {
                return;
            }
            database.SaveComplete -= Database_SaveComplete;
                
        }

        private void UnsubscribeDataBaseEvents()
        {
            if (Doc != null)
            {
                Doc.CommandEnded        -= Document_CommandEnded;
                Doc.CommandCancelled    -= Document_CommandCancelled;
                Doc.ViewChanged         -= Document_ViewChanged;
                Doc.BeginDocumentClose  -= Document_close;

            }
        }

        /// <summary>
        /// Refreshes file state after any save of this database and raises DrawingSaveComplete only
        /// when the stripped title changed. The arguments are built before Title is overwritten, so
        /// a save that changes the title from Drawing1 to Plan gives PrevName Drawing1 and NewName
        /// Plan. A save under the same name raises nothing.
        /// </summary>
        void Database_SaveComplete(object sender, DatabaseIOEventArgs e)
        {
            string newName = Util.GetFileNameWithoutExtension(Doc.Name, DocumentSwitchUtility.ExtensionsToRemoveList());
            IsReadOnly = Doc.IsReadOnly;
            FileExists = CheckFileExists();
            IsDrawingPartiallyLoaded = Doc.Database.IsPartiallyOpened;
            SetTooltip();

            if (Title != newName)
            {
                DrawingSaveCompleteEventArgs args = new DrawingSaveCompleteEventArgs(Title, newName);
                Title = newName;
                OnDrawingSaveComplete(args); 
            }
        }

        /// <summary>
        /// Command end, command cancel and view change all recheck the modified state through the
        /// helper.
        /// </summary>
        void Document_CommandEnded(object sender, CommandEventArgs e)
        {
            CheckDbModified();
        }

        void Document_CommandCancelled(object sender, CommandEventArgs e)
        {
            CheckDbModified();
        }

        void Document_ViewChanged(object sender, EventArgs e)
        {
            CheckDbModified();
        }       

        /// <summary>
        /// Dispatches a thumbnail's action. Publish and plot act on the named layout,
        /// PreviewActivateLayout does a quick switch and ActivateLayout does a full one; other
        /// action types do nothing.
        /// </summary>
        private void PerformThumbnailAction(ThumbnailActionData e)
        {
            if (e.Action == ThumbnailActionData.ActionType.Publish)
            {
                Publish(e.ActionTargetName);
            }
            else if (e.Action == ThumbnailActionData.ActionType.Plot)
            {
                Plot(e.ActionTargetName);
            }
            else if (e.Action == ThumbnailActionData.ActionType.PreviewActivateLayout)
            {
                Activate(e.ActionTargetName, true);
            }
            else if (e.Action == ThumbnailActionData.ActionType.ActivateLayout)
            {
                Activate(e.ActionTargetName, false);
            }
        }

        /// <summary>
        /// Returns true only when a file exists at Doc.Name and its full path is exactly equal to
        /// Doc.Name. A relative name, or a path that differs only in letter case, therefore yields
        /// false. A missing file is traced and yields false.
        /// </summary>
        private bool CheckFileExists()
        {
            Document document;
            document = Doc;
            if (document == null)
            {
                return false;
            }
            FileInfo info = new FileInfo(document.Name);
            if(info.Exists)
            {
                if (info.FullName != document.Name)
                    return false;
            }
            else
            {
                // Path is null while opening templates. The require fix would be to not display the file tab till we get the path.
                System.Diagnostics.Trace.WriteLine("File with name : " + document.Name + " does not exist" );
                return false;
            }
            return true;
        }

        /// <summary>
        /// The tooltip is the full document name, with a localized suffix appended for partially
        /// opened drawings.
        /// </summary>
        private void SetTooltip()
        {
            string toolTip = Doc.Name;
            if (IsDrawingPartiallyLoaded)
            {
                toolTip += " " + Windows.ResxResource.GetString("TT_DocSwitch_PartialLoaded");
            }

           Tooltip = toolTip;
        }

        /// <summary>
        /// Disables current-window binding and remembers the current window and its layout before
        /// the previews are rebuilt. When this window is current, the preview whose name matches
        /// the current layout, ignoring case, becomes CurrentLayoutPreview. If several match, the
        /// last one wins; if none match, CurrentLayoutPreview is left unchanged.
        /// </summary>
        private void PreOpenThumbnails()
        {
            FileTabsData.DisableCurrentWindowBinding = true;
            CacheOverriddenWindow(null, "");

            UpdateThumbnails();

            if (!IsActive())
            {
                return;
            }

            string currentLayoutName = ConvertLayoutNametoLocal(Autodesk.AutoCAD.DatabaseServices.LayoutManager.Current.CurrentLayout);
            if (String.IsNullOrEmpty(currentLayoutName))
            {
                return;
            }

            foreach (ThumbnailPreview preview in ModelLayoutPreviews)
            {
                if (preview != null && preview.Name.ToLower() == currentLayoutName.ToLower())
                {
                    CurrentLayoutPreview = preview;
                }
            }
        }

        private void PreCloseThumbnails(bool bActivate)
        {
            FileTabsData.DisableCurrentWindowBinding = false;
            // Returns to the remembered window only when asked, and only when that window is not
            // already showing the remembered layout. The return is a quick switch, so it neither
            // re-caches the window nor closes thumbnails.
            if (bActivate && mOverriddenWindow != null && !mOverriddenWindow.IsActive(mOverriddenLayoutName))
            {
                mOverriddenWindow.Activate(mOverriddenLayoutName, true);
            }
        }

        /// <summary>
        /// A new collection replaces the old one on every call, so a null or disposed document
        /// leaves the previews empty.
        /// </summary>
        private void UpdateThumbnails()
        {
            ModelLayoutPreviews = new ObservableCollection<ThumbnailPreview>();
            
            if (Doc == null || Doc.IsDisposed)
                return;

            var flags = LayoutThumbnailEnumerator.ThumbnailCaptureFlags.None;
            var itr = LayoutThumbnailEnumerator.EnumerateLayoutThumbnails(Doc, flags);
            
            while (itr.MoveNext())
            {
                try
                {
                    bool hasCustomThumbnail = false;

                    string layoutName = "";
                    // Enumerator index 0 is treated as model space and gets the localized Model
                    // name; other entries keep their layout names.
                    if (itr.Index == 0)
                    {
                        layoutName = Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.Model, true);
                    }
                    else
                    {
                        layoutName = itr.LayoutName;
                    }

                    Bitmap image = itr.Thumbnail;
                    // Without a captured thumbnail, a default model or layout bitmap is used and
                    // the preview is marked as not custom.
                    if (image == null)
                    {
                        if (itr.Index == 0)
                        {
                            image = Util.GetDefaultImageBitmap(DefaultImageType.eModel);
                        }
                        else
                        {
                            image = Util.GetDefaultImageBitmap(DefaultImageType.eLayout);
                        }
                    }
                    else
                    {
                        hasCustomThumbnail = true;
                    }

                    BitmapSource imageBitmapSource = null;
                    if (image != null)
                    {
                        imageBitmapSource = RibbonUtil.CreateBitmapSourceFromBitmap(image);
                    }

                    ThumbnailPreview preview = new ThumbnailPreview(layoutName, imageBitmapSource, hasCustomThumbnail);
                    // Each preview routes its actions back to PerformThumbnailAction on this
                    // window. An exception while building one preview skips only that entry.
                    preview.PerformThumbnailAction = PerformThumbnailAction;
                    ModelLayoutPreviews.Add(preview);
                }
                catch (Autodesk.AutoCAD.Runtime.Exception )
                {
                    // An exception occured with default thumbnail bitmap creation. eg: Thumbnail capture failed when socket is shutdown during capture
                }
            }
        }

        /// <summary>
        /// With no window given, this remembers the gallery's current window. Its layout name is
        /// refreshed only if that window's exact type is DrawingWindowData; otherwise the previous
        /// name is kept. With a window given, an empty layout name falls back to the localized
        /// Model name. Nothing changes when the gallery is not FileTabsData.
        /// </summary>
        private void CacheOverriddenWindow(WindowData WindowToCache = null, string layoutName = "")
        {
            var fileTabsData = DataSource.Instance.DocumentGallery as FileTabsData;
            if (fileTabsData == null)
            {
                return;
            }
            if (WindowToCache == null)
            {
                mOverriddenWindow = fileTabsData.CurrentWindow;
                if (mOverriddenWindow != null && mOverriddenWindow.GetType() == typeof(DrawingWindowData))
                {
                    mOverriddenLayoutName = ConvertLayoutNametoLocal(Autodesk.AutoCAD.DatabaseServices.LayoutManager.Current.CurrentLayout);
                }
            }
            else
            {
                mOverriddenWindow = WindowToCache;

                if (!string.IsNullOrEmpty(layoutName))
                    mOverriddenLayoutName = layoutName;
                else
                    mOverriddenLayoutName = Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.Model, true);
            }                
        }

        /// <summary>
        /// Maps the global model space name to the localized one. Other names pass through
        /// unchanged, and null or empty becomes an empty string.
        /// </summary>
        private string ConvertLayoutNametoLocal(string layoutName)
        {
            if(string.IsNullOrEmpty(layoutName))
                return "";

            if(layoutName == Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.Model, false))
                return Autodesk.AutoCAD.Runtime.Utilities.GetReservedString(ReservedStringEnumType.Model, true);

            return layoutName;
        }
        
        /// <summary>
        /// Performs the actual switch. A quick switch only activates the layout and returns focus
        /// to AutoCAD. A full switch also raises LayoutActivated, even when the activation failed.
        /// </summary>
        private bool ActivatePendingLayoutGuts(string layoutName, bool quickSwitch)
        {
            Document document = Doc;
            if (document == null)
            {
                return false;
            }
            
            if (!IsActive()) // Keep a last resort check, just in case the "pipeline" has messed up its order.
            {
                return false;
            }

            bool sucessfulLayoutSwitch = false;
            if (quickSwitch)
            {
                sucessfulLayoutSwitch = Util.ActivateLayout(document, layoutName);
                Util.GiveAcadFocus();
            }
            else
            {
                sucessfulLayoutSwitch = Util.ActivateLayout(document, layoutName);
                LayoutActivatedEventArgs e = new LayoutActivatedEventArgs();
                e.WindowData = this;
                OnLayoutActivated(e);
            }
            return sucessfulLayoutSwitch;

        }

        /// <summary>
        /// Close, Save and SaveAs each run a command on the document and do nothing once Doc is
        /// null.
        /// </summary>
        public override void Close()
        {
            Document document = Doc;
            if (document != null)
            {
                Util.RunCommand(document, "_close", "", true, false, false);
            }
        }

        public override void Save()
        {
            Document document = Doc;
            if (document != null)
            {
                Util.RunCommand(document, "_qsave", "", false, true, false);
            }
        }

        public override void SaveAs()
        {
            Document document = Doc;
            if (document != null)
            {
                Util.RunCommand(document, "_saveas", "", false, true, false);
            }
        }

        /// <summary>
        /// Acts only when FileExists is true.
        /// </summary>
        public override void CopyFullPath()
        {
            if (FileExists)
            {
                try
                {
                    System.Windows.Clipboard.SetText(Doc.Name);
                }
                catch (System.Exception) // cannot catch the clipboard-busy exception, so we must use general exception
                {
                    // Clipboard is in use (in CAD by macros or some other doc, or externally). Handle exception accordingly.
                }
            }
        }

        public override void OpenFileLocation()
        {
            if (FileExists)
            {
                // Opens Explorer with the drawing file selected; the path is wrapped in quotes so
                // a path containing spaces stays one argument.
                System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + Doc.Name + "\"");
            }
        }

        /// <summary>
        /// Compares the time since the previous call on this instance with twice the system
        /// double-click time. With a 500 ms double-click time, the threshold is 500 × 10000 × 2 =
        /// 10,000,000 ticks, which is one second. The timestamp is updated on every call, including
        /// ignored ones. The first call is never treated as a double click, because mPrevTicks
        /// starts at 0.
        /// </summary>
        private bool IsDoubleClick()
        {
            long currentTick = DateTime.Now.Ticks;
            long delta = currentTick - mPrevTicks;

            mPrevTicks = currentTick;

            long doubleClkThreshTicksPublish = WinForm.SystemInformation.DoubleClickTime * 10000 * 2; // ClickTime is stored in milliseconds -> convert to ticks (see DateTime.Ticks)  //Habdling Publish/plot double click

            if (delta < doubleClkThreshTicksPublish)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Shared by Publish and Plot, so a Plot right after a Publish on the same window is also
        /// ignored.
        /// </summary>
        private long mPrevTicks = 0;
        #endregion

    }
}

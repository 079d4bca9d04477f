using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.UserControls;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ObjectRibbon;
using Autodesk.AutoCAD.Runtime;
using System;
using Autodesk.AutoCAD.AcInfoCenterConn;
using System.Windows;
using Autodesk.AutoCAD.Customization;
using Autodesk.Internal.InfoCenter;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ViewModel.CommandLine;
using Autodesk.AutoCAD.ViewModel.DocumentSwitch;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.Windows;
using Autodesk.AutoCAD.Windows.Sync;
using System.Collections.Generic;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.Ribbon
{
	/// <summary>
	/// This class contains all Autocad Ribbon command methods
	/// </summary>
	public class Commands
	{
		/// <summary>
		/// Set when a document-destroy handler hides the point cloud palette, so the next document
		/// activation shows it again; cleared once it has been restored.
		/// </summary>
		static bool mRestorePCMPaletteSet = false;
		#region Point Cloud Mgr Command Methods

		//Field member for the Point Cloud Mgr palette set
		static PaletteSet mPointCloudMgrPaletteSet = null;
		//reference to point cloud mgr control
		static PointCloudManagerUserControl mPointCloudMgrControl = null;

		/// <summary>
		/// Command method for displaying the Ribbon window.
		/// </summary>
		/// 
		[CommandMethod("Ribbon", "Ribbon", "Ribbon", CommandFlags.Modal, "Ribbon")]
		public static void Ribbon()
		{
			// Creating the palette set comes first because the visibility and tab lookups below
			// read RibbonServices.RibbonPaletteSet.
			RibbonServices.CreateRibbonPaletteSet();
			if (RibbonServices.RibbonPaletteSet != null)
				RibbonServices.RibbonPaletteSet.Visible = true;
			// Called after the visibility change so the document switch control is placed against
			// the ribbon's new state.
			DocumentSwitchServices.PlaceDocumentSwitchControl();
		}

		/// <summary>
		/// Shows the ribbon and then makes the tab named at the prompt active.
		/// </summary>
		[CommandMethod("Ribbon", "+Ribbon", "+Ribbon", CommandFlags.Modal, "Ribbon")]
		public static void PlusRibbon()
		{

			Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
			// Cancelling or escaping the prompt leaves the ribbon as it was; nothing is created or
			// shown.
			PromptResult result = ed.GetString(PlusRibbonPrompt);
			if (result.Status != PromptStatus.OK)
				return;

			RibbonServices.CreateRibbonPaletteSet();
			if (RibbonServices.RibbonPaletteSet != null)
				RibbonServices.RibbonPaletteSet.Visible = true;
			DocumentSwitchServices.PlaceDocumentSwitchControl();

			// Unlike the Ribbon command, this reads RibbonServices.RibbonPaletteSet without a null
			// check.
			var r = RibbonServices.RibbonPaletteSet.RibbonControl;

			// An unmatched name leaves the active tab unchanged and only writes a message.
			Autodesk.Windows.RibbonTab tab = r.FindTab(result.StringResult);
			if (tab == null)
			{
				ed.WriteMessage("\n" + Error_Specified_Tab_Cannot_Be_Found);
				return;
			}
			r.ActiveTab = tab;
		}


		/// <summary>
		/// Command method for hiding the Ribbon window.
		/// </summary>
		[CommandMethod("Ribbon", "RibbonClose", "RibbonClose", CommandFlags.Modal, "Ribbon")]
		public static void RibbonClose()
		{
			// When the ribbon was never created there is nothing to hide and the document switch
			// control is not moved.
			if (RibbonServices.RibbonPaletteSet != null)
			{
				RibbonServices.RibbonPaletteSet.Visible = false;
				// Re-placed after hiding so the document switch control matches the ribbon's
				// hidden state.
				DocumentSwitchServices.PlaceDocumentSwitchControl();
            
			}
		}

		#endregion

		#region QuickView Command methods

        /// <summary>
        /// Command method for displaying the QuickView Drawings window.
        /// </summary>
        [CommandMethod("QuickView", "QVDrawing", "QVDrawing", CommandFlags.Session, "QuickView")]
        public static void QVDrawing()
        {
            //In SDI mode QuickView Drawing is not supported
            short iSdi = (short)Application.GetSystemVariable("*SDI");
            // Reads "*SDI" as a short; the command stops here with a message when it is 1.
            if (iSdi == 1)
            {
                string strCommandSDINotAllowed = ResxResource.GetString("QV_CommandSDINotAllowed");
                Application.DocumentManager.MdiActiveDocument.Editor.
                        WriteMessage(strCommandSDINotAllowed);
                return;
            }        
            //first time or another type opened
            if (mQuickViewManager != null && mQuickViewManager != DocumentsQuickViewManager.GetInstance())
            {
                //close old
                mQuickViewManager.CloseQVCtrl();
                mQuickViewManager = null;
            }
            
            // Only one quick view style manager is ever held in mQuickViewManager; a different
            // kind is closed above before this one is taken.
            if (mQuickViewManager == null)
            {
                //create new
                mQuickViewManager = DocumentsQuickViewManager.GetInstance();
            }
            
            //check if opened at all, just show in existing dockbar
            if (mQuickViewManager.QVFrame == null)
            {
                //open
                mQuickViewManager.InvokeQVCtrl();
            }    

            // Usage reporting runs only when CipUtils reports it as operational and has no effect
            // on the quick view itself.
            if (CipUtils.Instance().IsOperational())
            {
                CipUtils.Instance().WaypointReachedWithStringAtt(
                         CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_QUICKVIEW_DRAWING_OPENED"),
                         CipUtils.Instance().getMacroString("ACCIP_STATE_QUICKVIEW_DRAWING_OPENED"),
                         CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_QUICKVIEW_OPENED_MODE"),
                        "MODE_CLI");
            }
        }

        /// <summary>
        /// Command method for hiding the QuickView Drawings window.
        /// </summary>
        [CommandMethod("QuickView", "QVDrawingClose", "QVDrawingClose", CommandFlags.Session, "QuickView")]
        public static void QVDrawingClose()
        {
            // Closes only when the held manager is the drawings kind, so this command leaves an
            // open layouts or motion view alone.
            if (mQuickViewManager != null && mQuickViewManager is DocumentsQuickViewManager)
            {
                mQuickViewManager.CloseQVCtrl();
                mQuickViewManager = null;
            }
        }

        /// <summary>
        /// Command method for displaying the QuickView Layouts window.
        /// </summary>
        [CommandMethod("QuickView", "QVLayout", "QVLayout", CommandFlags.Session, "QuickView")]
        public static void QVLayout()
        {
            //first time or another
            if (mQuickViewManager != null && mQuickViewManager != LayoutsQuickViewManager.GetInstance())
            {
                //close old
                mQuickViewManager.CloseQVCtrl();
                mQuickViewManager = null;
            }

            if (mQuickViewManager == null)
            {
                //create new
                mQuickViewManager = LayoutsQuickViewManager.GetInstance();
            }
            
            //check if opened at all, just show in existing dockbar
            if (mQuickViewManager.QVFrame == null)
            {
                //open
                mQuickViewManager.InvokeQVCtrl();
            }

            if (CipUtils.Instance().IsOperational())
            {
                CipUtils.Instance().WaypointReachedWithStringAtt(
                         CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_QUICKVIEW_LAYOUT_OPENED"),
                         CipUtils.Instance().getMacroString("ACCIP_STATE_QUICKVIEW_LAYOUT_OPENED"),
                         CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_QUICKVIEW_OPENED_MODE"),
                        "MODE_CLI");
            }

        }

        /// <summary>
        /// Command method for hiding the QuickView Layouts window.
        /// </summary>
        [CommandMethod("QuickView", "QVLayoutClose", "QVLayoutClose", CommandFlags.Session, "QuickView")]
        public static void QVLayoutClose()
        {
            // Closes only when the held manager is the layouts kind.
            if (mQuickViewManager != null && mQuickViewManager is LayoutsQuickViewManager)
            {
                mQuickViewManager.CloseQVCtrl();
                mQuickViewManager = null;
            }
        }

        /// <summary>
        /// Command method for displaying the Navisworks NAVSMotion window.
        /// </summary>
        [CommandMethod("NAVSMOTION", "NAVSMOTION", "NAVSMOTION", CommandFlags.Session, "NAVSMOTION")]
        public static void NAVSMOTION()
        {
            //first time or another
            if (mQuickViewManager != null && mQuickViewManager != ShowMotionManager.GetInstance())
            {
                //close old
                mQuickViewManager.CloseQVCtrl();
                mQuickViewManager = null;
            }

            // Drawings, layouts and motion views share mQuickViewManager, so opening one replaces
            // whichever was open before.
            if (mQuickViewManager == null)
            {
                //create new
                mQuickViewManager = ShowMotionManager.GetInstance();
            }
            
            //check if opened at all, just show in existing dockbar
            if (mQuickViewManager.QVFrame == null)
            {
                //open
                mQuickViewManager.InvokeQVCtrl();
            }

            if (CipUtils.Instance().IsOperational())
            {
                CipUtils.Instance().WaypointReachedWithStringAtt(
                         CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_OPENED"),
                         CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_OPENED"),
                         CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_MODE"),
                        "MODE_AUTHORING");
            }
        }

        /// <summary>
        /// Command method for hiding the Navisworks NAVSMotion window.
        /// </summary>
        [CommandMethod("NAVSMOTION", "NAVSMOTIONCLOSE", "NAVSMOTIONCLOSE", CommandFlags.Session, "NAVSMOTIONCLOSE")]
        public static void NAVSMOTIONCLOSE()
        {
            // Closing goes through DoCloseNavMotion so every caller uses the same check.
            DoCloseNavMotion();
        }

		[CommandMethod("DOWNLOADMANAGER", "DOWNLOADMANAGER", "DOWNLOADMANAGER", CommandFlags.Modal)]
		public static void DownloadManager()
		{
			// The checks run in order: an active, finished or extracting download shows the
			// balloon, ready-to-install writes a message, an error shows the error balloon, and
			// otherwise a no-job message is written.
			if (MLibDownloadUtils.IsMLibDownloading()
                || MLibDownloadUtils.IsMLibDownloadComplete()
				|| MLibDownloadUtils.IsMLibExtracting())
			{
				MLibDownloadStartBalloon.mDlg.Show();
				return;
			}

			if (MLibDownloadUtils.IsMLibReadyToInstall())
			{
				Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(ResxResource.GetString("MLibDownload_COMMAND_COMPLETE"));
				return;
			}

			if (MLibDownloadUtils.IsMLibError())
			{
				//Show the error balloon!
				MLibDownloadHelper.MLibDownloadErrorCallback(null, null);
				return;
			}

			//Out of the other cases, there is no job
			Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(ResxResource.GetString("MLibDownload_COMMAND_NOJOB"));
		}
        /////////////////////////////////////////////////////////////////////////
        // Static Member: DoCloseNavMotion
        /////////////////////////////////////////////////////////////////////////
        // This is our centralized place where we decide if navigation motion
        // should be closed or not.
        /////////////////////////////////////////////////////////////////////////
        public static void DoCloseNavMotion()
        {
            // Only a ShowMotionManager is closed; a drawings or layouts quick view stays open.
            if (mQuickViewManager != null && mQuickViewManager is ShowMotionManager)
            {
                mQuickViewManager.CloseQVCtrl();
                mQuickViewManager = null;
            }
        }
        /////////////////////////////////////////////////////////////////////////
        // Public Static Property to check the status of QuickView Manager
        /////////////////////////////////////////////////////////////////////////
        static QuickViewManager mQuickViewManager;

        public static bool IsQuickViewManagerActive
        {
            // True whenever any of the drawings, layouts or motion managers is held, not just a
            // visible one.
            get { return (mQuickViewManager != null); }
        }

        internal static QuickViewManager QuickViewManager
        {
            get { return mQuickViewManager; }
        }
        #endregion

        #region Customization Sync

        /// <summary>
        /// OnlineSync synchronizes the customizaiton settings of user with Cloud
        /// </summary>
        [CommandMethod("CutomizationSync", "ONLINESYNC", "ONLINESYNC", CommandFlags.Modal, "ONLINESYNC")]
        public static void SyncMySettings()
        {
            SyncService.SyncMySettings();
        }

        /// <summary>
        /// ViewOnlineAcount views the online account of user
        /// </summary>
        [CommandMethod("CutomizationSync", "ONLINEDOCS", "ONLINEDOCS", CommandFlags.Modal, "ONLINEDOCS")]
        public static void ViewOnlineAccount()
        {
            SyncService.ViewOnlineAccount();
        }

        /// <summary>
        /// ShowOptionsSyncTab show options sync tab
        /// </summary>
        [CommandMethod("CutomizationSync", "ONLINEOPTIONS", "ONLINEOPTIONS", CommandFlags.Modal, "OptionsDialog_OnlineTab")]
        public static void SyncOptions()
        {
            SyncService.SyncOptions();
        }

        /// <summary>
        ///  ShowSyncSettings show Sync Settings
        /// </summary>

        [CommandMethod("CutomizationSync", "ONLINESYNCSETTINGS", "ONLINESYNCSETTINGS", CommandFlags.Modal, "ONLINESYNCSETTINGS")]
        public static void SyncSettings()
        {
            SyncService.SyncSettings();
        }
        #endregion Customization Sync

		#region Point Cloud Mgr Commands
		/// <summary>
		/// Returns the point cloud manager control.
		/// </summary>
		public static PointCloudManagerUserControl PointCloudManagetCtrl()
		{
			// Null until PointCloudManager has run once.
			return mPointCloudMgrControl;
		}

		/// <summary>
		/// Command for displaying PointCloud manager
		/// </summary>
		[CommandMethod("PointCloudManager", "PointCloudManager", "PointCloudManager", CommandFlags.Modal, "PointCloudManager")]
		public static void PointCloudManager()
		{
			//Check if palette set has been created,create if not
			if (mPointCloudMgrPaletteSet == null)
			{
				// The palette set and its handlers are built only on the first call; later calls
				// just show the existing one.
				mPointCloudMgrPaletteSet = new PaletteSet("PointCloudManagerPaletteTitle",
														  "PointCloudManager",
														  new Guid("FA3501E4-66C3-48E9-A4CE-4ABB2B818F3C"));
				mPointCloudMgrPaletteSet.Name = ResHandler.GetResStringByName("PointCloudManagerPaletteTitle");
				mPointCloudMgrPaletteSet.SetThemedIcon(Autodesk.AutoCAD.Windows.Properties.Resources.DarkPointCloudPaletteIcon, Autodesk.AutoCAD.Windows.ColorThemeEnum.kDark);
				mPointCloudMgrPaletteSet.SetThemedIcon(Autodesk.AutoCAD.Windows.Properties.Resources.LightPointCloudPaletteIcon, Autodesk.AutoCAD.Windows.ColorThemeEnum.kLight);

				//Add event handlers so m_PointCloudMgrPaletteSet can be removed from memory when closed
				mPointCloudMgrPaletteSet.PaletteSetDestroy += new PaletteSetDestroyEventHandler(
					OnPointCloudManagerPaletteDestroy);

				//Add event handler for OnPointCloudManagerPaletteStateChanged
				mPointCloudMgrPaletteSet.StateChanged += new PaletteSetStateEventHandler(
					OnPointCloudManagerPaletteStateChanged);

				//Doc flags for point cloud mgr UI , initially allow to be docked left and right
				mPointCloudMgrPaletteSet.DockEnabled = DockSides.Right | DockSides.Left;

				//Set initial min size
				mPointCloudMgrPaletteSet.MinimumSize = new System.Drawing.Size(280,
																			   350);
				//Instantiate the PointCloudMgr usercontrol class
				mPointCloudMgrControl = new PointCloudManagerUserControl();

				//Add PointCloudMgr usercontrol to paletteset
				mPointCloudMgrPaletteSet.AddVisual("PointCloudManager", mPointCloudMgrControl);

				// These document and system variable handlers are added once, together with the
				// palette set.
				Application.DocumentManager.DocumentToBeDestroyed += new Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventHandler(PointCloudManager_DocumentToBeDestroyed);
				Application.DocumentManager.DocumentActivated += new Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventHandler(PointCloudManager_DocumentActivated);
				Application.DocumentManager.DocumentToBeDeactivated += new Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventHandler(PointCloudManager_DocumentDeactivated);
				Application.SystemVariableChanged += PointCloud_SystemVariableChanged;
			}

			//Display the point cloud manager
			mPointCloudMgrPaletteSet.Visible = true;
		}

		/// <summary>
		/// Command to close the pointcloundmgr pallette set.
		/// </summary>
		[CommandMethod("PointCloudManager", "PointCloudManagerClose", "PointCloudManagerClose", CommandFlags.Modal, "PointCloudManager")]
		public static void PointCloudManagerClose()
		{
			//Hide the point cloud manager
			if (mPointCloudMgrPaletteSet != null)
			{
				mPointCloudMgrPaletteSet.Visible = false;
			}
		}

		/// <summary>
		/// Palette set state changed events are recorded to system variable PCMSTATE
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		static void OnPointCloudManagerPaletteStateChanged(object sender, PaletteSetStateEventArgs e)
		{
			//Record state change to system variable
			if (e.NewState == StateEventIndex.Hide)
			{
				// PCMSTATE is 0 on hide and 1 on show; other state changes leave it unchanged.
				SystemObjects.Variables["PCMSTATE"].Value = (short)0;
			}
			else if (e.NewState == StateEventIndex.Show)
			{
				SystemObjects.Variables["PCMSTATE"].Value = (short)1;
			}
		}

		/// <summary>
		/// Palette set destroyed events remove the point cloud manager event handlers
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		static void OnPointCloudManagerPaletteDestroy(object sender, EventArgs e)
		{
			// The system variable handler is removed only while the palette set field is still
			// set; the two document handlers are always removed.
			if(mPointCloudMgrPaletteSet != null)
			{
				Application.SystemVariableChanged -= PointCloud_SystemVariableChanged;

			}

			Application.DocumentManager.DocumentToBeDestroyed -=
				 PointCloudManager_DocumentToBeDestroyed;

			Application.DocumentManager.DocumentActivated -=
				 PointCloudManager_DocumentActivated;

			// The destroyed palette set is dropped, so the next POINTCLOUDMANAGER builds a new one
			// with its control and handlers.
			Application.DocumentManager.DocumentToBeDeactivated -=
				 PointCloudManager_DocumentDeactivated;
			mPointCloudMgrPaletteSet = null;
			mPointCloudMgrControl = null;
		}

		/// <summary>
		/// Hides the palette when the last open document is closed in multi-document mode and flags
		/// it for restoring on the next activation.
		/// </summary>
		private static void PointCloudManager_DocumentToBeDestroyed(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
		{
			// When the close is called from SDI or when there's only one opened drawing, the palettte set should be ON even though there's no tab page.
			if (Application.DocumentManager.Count == 1)
			{
				// Any nonzero SDI value counts as single-document mode, where the palette is left
				// visible.
				bool bIsSDIMode = ((Int16)Application.GetSystemVariable("SDI") == 0) ? false : true;

				if (mPointCloudMgrPaletteSet != null && mPointCloudMgrPaletteSet.Visible)
				{
					if (!bIsSDIMode)
					{
						mPointCloudMgrPaletteSet.Visible = false;
						mRestorePCMPaletteSet = true;
					}
				}
			}
		}

		private static void PointCloudManager_DocumentActivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
		{
			ShowOrHideWhenNewTabPageEnabled(mPointCloudMgrPaletteSet, ref mRestorePCMPaletteSet, e);
		}

		private static void PointCloudManager_DocumentDeactivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
		{
			// Runs on every deactivation once the palette set exists, so mPointCloudMgrControl has
			// already been created.
			mPointCloudMgrControl.SaveSelectedItemsState();
		}

		/// <summary>
		/// Palette visibility saved when CLEANSCREENSTATE turns to 1, restored when it changes
		/// again.
		/// </summary>
		private static bool mPointerCloudPaletteState = false;
		private static void PointCloud_SystemVariableChanged(object sender, Autodesk.AutoCAD.ApplicationServices.SystemVariableChangedEventArgs e)
		{
			//HIDE/SHOW command calls this event. The below statements will prevent the closing of PCM palette
			if(mPointCloudMgrPaletteSet != null)
			{
				// Ordinal compare, so the variable name must match case exactly.
				if(e.Changed && string.CompareOrdinal(e.Name, "CLEANSCREENSTATE") == 0)
				{
					//save the current PCM palette state before the cleanscreen.
					if((Int16)Application.GetSystemVariable("CLEANSCREENSTATE") == 1)
					{
						// Save before hiding so the restore brings back the user's own choice, not
						// the hidden state.
						mPointerCloudPaletteState = mPointCloudMgrPaletteSet.Visible;
						mPointCloudMgrPaletteSet.Visible = false;
					}
					else
					{
	                    //restore the PCM palette state after the cleanscreen.
	                    mPointCloudMgrPaletteSet.Visible = mPointerCloudPaletteState;
					}
				}
			}
		}
		#endregion

		#region DocumentSwithing Command Methods
		[CommandMethod("DocumentSwitching", "FileTab", "FileTab", CommandFlags.Modal)]
		public static void DisplayFileTab()
		{
			// In SDI mode a message is written and FILETABSTATE is left unchanged.
			bool bIsSDIMode = ((Int16)Application.GetSystemVariable("*SDI") == 1);

			if (bIsSDIMode)
			{
				string strCommandSDINotAllowed = ResourceManager.GetString("FileTabNotAllowed");
				Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(strCommandSDINotAllowed);

			}
			// Written only when the tab is off, so setting the variable never repeats an existing
			// state.
			if(!bIsSDIMode && (Int16)Application.GetSystemVariable("FILETABSTATE") == 0)
			{
				//FILETABSTATE command calls DocumentTab::SetIsVisible to show the tab.
				SystemObjects.Variables["FILETABSTATE"].Value = (short)1;
			}
		}

		[CommandMethod("DocumentSwitching", "FileTabClose", "FileTabClose", CommandFlags.Modal)]
		public static void CloseFileTab()
		{
			// Written only when the tab is currently shown.
			if ((Int16)Application.GetSystemVariable("FILETABSTATE") == 1)
			{
				//FILETABSTATE command calls DocumentTab::SetIsVisible to hide the tab.
				SystemObjects.Variables["FILETABSTATE"].Value = (short)0;
			}
		}

		[CommandMethod("DocumentSwitching", "NewTab", "NewTab", CommandFlags.Modal)]
		public static void NewTab()
		{
			//When the NEWTABMODE system variable is set to 0 , it can disable all the call ways for creating a new tab.
			//Even with command line command "NEW"/+"N"
			if((Int16)Application.GetSystemVariable("NEWTABMODE") == 0)
			{
				string strDisabledMessage = ResxResource.GetString("NEWTAB_DISABLED_MSG");
				Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n" + strDisabledMessage);
				return;
			}

			// Runs only when NEWTABMODE is nonzero.
			Autodesk.AutoCAD.Internal.DocumentWindowUtil.CreateNewDocumentWindow();
		}
		#endregion

		#region Input Search Command
		/// <summary>
		/// Transparent, so it can run in the middle of another command.
		/// </summary>
		[CommandMethod("InputSearchOptions", "InputSearchOptions", "InputSearchOptions", CommandFlags.Transparent, "InputSearchOptions")]
		public static void InputSearchOptions()
		{
			Autodesk.AutoCAD.ViewModel.CommandLine.SearchOptionsDialog dlg = new Autodesk.AutoCAD.ViewModel.CommandLine.SearchOptionsDialog();

			dlg.Options.AutoComplete = CommandLineSettings.Instance.AutoComplete;
			dlg.Options.AutoCorrect = CommandLineSettings.Instance.AutoCorrect;
			// SupportAutoCorrect is copied into the dialog but not written back after it closes.
			dlg.Options.SupportAutoCorrect = CommandLineSettings.Instance.SupportAutoCorrect;
			dlg.Options.DelayTime = CommandLineSettings.Instance.DelayTime;
			dlg.Options.MisTypeTimes = CommandLineSettings.Instance.MisTypeTimes;
			dlg.Options.RememberMisType = CommandLineSettings.Instance.RememberMisType;
			dlg.Options.SearchContent = CommandLineSettings.Instance.SearchContent;
			dlg.Options.MidString = CommandLineSettings.Instance.MidString;
			dlg.Options.DisplaySysvar = CommandLineSettings.Instance.DisplaySysvar;
			dlg.Options.SeparateSysvar = CommandLineSettings.Instance.SeparateSysvar;
			dlg.Options.SortByUsage = CommandLineSettings.Instance.SortByUsage;
			// The dialog's content list keeps the saved order, and that order is written back as
			// the new ContentOrderList.
			foreach (CommandLineSettings.ContentItem item in CommandLineSettings.Instance.ContentOrderList)
			{
				dlg.Options.ContentItems.Add(new DlgSearchOptions.ContentItem(item.Name, item.Enabled));
			}

			// ShowModalWindow returns a nullable bool; only an explicit true saves settings, so
			// cancel or close keeps the old values.
			if (Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dlg) == true)
			{
				CommandLineSettings.Instance.AutoComplete = dlg.Options.AutoComplete;
				CommandLineSettings.Instance.AutoCorrect = dlg.Options.AutoCorrect;
				CommandLineSettings.Instance.DelayTime = dlg.Options.DelayTime;
				CommandLineSettings.Instance.MisTypeTimes = dlg.Options.MisTypeTimes;
				CommandLineSettings.Instance.RememberMisType = dlg.Options.RememberMisType;
				CommandLineSettings.Instance.SearchContent = dlg.Options.SearchContent;
				CommandLineSettings.Instance.MidString = dlg.Options.MidString;
				CommandLineSettings.Instance.DisplaySysvar = dlg.Options.DisplaySysvar;
				CommandLineSettings.Instance.SeparateSysvar = dlg.Options.SeparateSysvar;
				CommandLineSettings.Instance.SortByUsage = dlg.Options.SortByUsage;
				// A fresh list is assigned whole instead of changing the existing ContentOrderList
				// in place.
				List<CommandLineSettings.ContentItem> itemlist = new List<CommandLineSettings.ContentItem>();
				foreach (DlgSearchOptions.ContentItem item in dlg.Options.ContentItems)
				{
					itemlist.Add(CommandLineSettings.ContentItem.CreateWithName(item.Name, item.Enabled));
				}
				CommandLineSettings.Instance.ContentOrderList = itemlist;
			}
		}
		#endregion
		/// <summary>
		/// Decide weather to show or hide the passed in palette set
		/// </summary>
		/// <param name="ps"></param>
		/// <param name="bRestore"></param>
		/// <param name="e"></param>
		private static void ShowOrHideWhenNewTabPageEnabled(Autodesk.AutoCAD.Windows.PaletteSet ps,
								 ref bool bRestore,
								 Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
		{
			// With no document active, a visible palette is hidden and flagged; when a document
			// becomes active again, only a flagged palette is shown and the flag cleared.
			if (ps != null)
			{
				if (e.Document == null)
				{
					if (ps.Visible)
					{
						ps.Visible = false;
						bRestore = true;
						return;
					}
				}
				else if (e.Document != null)
				{
					if (bRestore)
					{
						ps.Visible = true;
						bRestore = false;
					}

				}
			}
		}

		#region Resources
		private static System.Resources.ResourceManager resourceMan;

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// Created on first use and then reused.
				if (object.ReferenceEquals(resourceMan, null))
				{
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Autodesk.AutoCAD.Ribbon.Commands", typeof(Commands).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		internal static string PlusRibbonPrompt
		{
			get { return ResourceManager.GetString("PlusRibbonPrompt"); }
		}

		internal static string Error_Specified_Tab_Cannot_Be_Found
		{
			get { return ResourceManager.GetString("Error_Specified_Tab_Cannot_Be_Found"); }
		}
		#endregion
	}
}

/*
 * Drives the ShowMotion panel. A single ShowMotionManager, obtained through GetInstance, builds a
 * ShowMotionViewsControl when the quick-view frame is invoked and gives it callbacks for loop,
 * stop, play-all and close. Clicks on sequence or shot items arrive through PerformTask and go to
 * SequenceTask or ShotTask. Those methods either start playback by running a command string or
 * toggle pause through SMManager. The name and pause fields remember what was last started, so a
 * repeated click on the same item pauses or resumes instead of restarting. Most actions also
 * report a waypoint through CipUtils when it is operational. Closing the frame saves the preview
 * size, unregisters the manager and drops the singleton.
 */
using System;
using System.ComponentModel;
using System.Data;

using Autodesk.AutoCAD.Internal;

namespace Autodesk.AutoCAD.Ribbon
{
    /// <summary>
    /// Implements ISMManager so SMManager can call back into the panel once InvokeQVCtrl registers
    /// the instance. The inherited QuickViewManager members supply the frame (mQVFrame), the data
    /// manager (mQVDataMgr) and the window holder (mWih) used below.
    /// </summary>
    internal class ShowMotionManager : QuickViewManager, ISMManager
    {
        /// <summary>
        /// Singleton slot. GetInstance sets it lazily and QuickViewFrame_Closed clears it, so each
        /// opening after a close gets a fresh instance whose fields, mbLoop included, are back at
        /// their defaults.
        /// </summary>
        private static ShowMotionManager mSelf = null;

        /// <summary>
        /// Pause state of the shot last started by ShotTask. Each repeat click on that shot toggles
        /// it, and it is cleared whenever playback is ended or restarted.
        /// </summary>
        private bool mbPause;

        /// <summary>
        /// Sequence counterpart of mbPause. AllPlayBack treats either flag as a reason to resume
        /// rather than to start play-all.
        /// </summary>
        private bool mbSeqPause;

        /// <summary>
        /// Name of the shot last started from the panel, or null. SequenceTask clears it, so moving
        /// from a shot to a sequence and back always restarts the shot.
        /// </summary>
        private string mShotName;

        /// <summary>
        /// Name of the sequence last started from the panel, or null; ShotTask clears it.
        /// </summary>
        private string mSeqName;

        /// <summary>
        /// Loop setting pushed to SMManager. It survives ResetParam and is re-sent in InvokeQVCtrl,
        /// but it is lost when the singleton is dropped on close.
        /// </summary>
        private bool mbLoop;

        /// <summary>
        /// Creates the instance on the first call; the constructor is private, so this is the only
        /// way to get one.
        /// </summary>
        public static ShowMotionManager GetInstance()
        {
            if (mSelf == null)
            {
                mSelf = new ShowMotionManager();
            }
            return mSelf;
        }

        /// <summary>
        /// Refreshes the list UI through the base QuickViewControl type and shows the frame again.
        /// SMControl reads mQVFrame, so the frame must exist.
        /// </summary>
        public void Update()
        {
            Autodesk.AutoCAD.Windows.QuickViewControl smCtrl = (Autodesk.AutoCAD.Windows.QuickViewControl)SMControl;
            smCtrl.UpdateQuickViewUI(true, true);
            mQVFrame.Show();
        }

        /// <summary>
        /// Closes navigation motion through Commands and, when CipUtils is operational, reports a
        /// PANEL_CLOSE waypoint.
        /// </summary>
        public void Close()
        {
            Commands.DoCloseNavMotion();

			if (CipUtils.Instance().IsOperational())
				CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "PANEL_CLOSE");
        }

        /// <summary>
        /// Returns the panel to idle: it sets PauseAllPlay, ends SMManager playback, and clears
        /// both names and both pause flags. The next click on any item therefore starts that item
        /// fresh rather than toggling its pause. mbLoop is kept.
        /// </summary>
        public void ResetParam()
        {
            Autodesk.AutoCAD.Windows.ShowMotionViewsControl smCtrl = (Autodesk.AutoCAD.Windows.ShowMotionViewsControl)SMControl;
            smCtrl.PauseAllPlay = true;
            Autodesk.AutoCAD.Internal.SMManager.EndPlay();
            mbPause = false;
            mbSeqPause = false;
            mShotName = null;
            mSeqName = null;
        }

        /// <summary>
        /// Forwards to the control's UpdateQuickViewPlayStatus; the cast requires the frame content
        /// to be a ShowMotionViewsControl.
        /// </summary>
        public void PlayStatusChanged()
        {
            Autodesk.AutoCAD.Windows.ShowMotionViewsControl smCtrl = (Autodesk.AutoCAD.Windows.ShowMotionViewsControl)SMControl;
            smCtrl.UpdateQuickViewPlayStatus();
        }

        /// <summary>
        /// Flips the flag first, then pushes the new value to SMManager and the loop button so both
        /// show the same state. The waypoint reports PANEL_LOOP_ON or PANEL_LOOP_OFF for the new
        /// value.
        /// </summary>
        public void LoopStatusChange()
        {
            mbLoop = !mbLoop;
            Autodesk.AutoCAD.Internal.SMManager.LoopStatusChanged(mbLoop);
            Autodesk.AutoCAD.Windows.ShowMotionViewsControl smCtrl = (Autodesk.AutoCAD.Windows.ShowMotionViewsControl)SMControl;
            smCtrl.UpdateLoopButtonStatus(mbLoop);

			if (CipUtils.Instance().IsOperational())
				if( mbLoop )
					CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "PANEL_LOOP_ON");
				else
					CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "PANEL_LOOP_OFF");

        }

        /// <summary>
        /// Ends playback through ResetParam, then reports a stop waypoint named after the play
        /// mode. Nothing is reported when the mode maps to no name.
        /// </summary>
        public void StopPlayBack()
        {
            ResetParam();

			if (CipUtils.Instance().IsOperational())
			{
				// This is queried after ResetParam, so the mode is whatever GetPlayStatus returns
				// once EndPlay has run.
				string modeName = getCipStopOrPauseModeName(true);
				if (modeName != null)
				{
					CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), modeName);
				}
			}

        }

		/// <summary>
		/// Maps SMManager's current play mode to a waypoint label. With bStop true it gives
		/// PANEL_STOP, SEQUENCE_STOP or SHOT_STOP; with bStop false it gives the matching PAUSE
		/// label. For example, mode SEQUENCE with bStop false yields SEQUENCE_PAUSE. Any other mode
		/// returns null.
		/// </summary>
		public string getCipStopOrPauseModeName( bool bStop )
		{
			Autodesk.AutoCAD.Internal.SMManager.PlayMode playMode;
			string fileName;
			string shotName;
			bool isPlaying;
			Autodesk.AutoCAD.Internal.SMManager.PlayAction playAction;
			// Only playMode is used here; the other out arguments are needed because the call
			// signature requires them.
			Autodesk.AutoCAD.Internal.SMManager.GetPlayStatus(out fileName, out shotName, out playMode, out playAction, out isPlaying);
			string modeName = null;
			if (bStop == true)
			{
				switch (playMode)
				{
				case SMManager.PlayMode.PANEL:
					modeName = "PANEL_STOP";
						break;
					case SMManager.PlayMode.SEQUENCE:
                    modeName = "SEQUENCE_STOP";
						break;
					case SMManager.PlayMode.SHOT:
						modeName = "SHOT_STOP";
						break;
				}
			}
			else
			{
				switch (playMode)
				{
				case SMManager.PlayMode.PANEL:
					modeName = "PANEL_PAUSE";
					break;
				case SMManager.PlayMode.SEQUENCE:
					modeName = "SEQUENCE_PAUSE";
					break;
				case SMManager.PlayMode.SHOT:
					modeName = "SHOT_PAUSE";
					break;
				}
			}
			return modeName;
		 }

        /// <summary>
        /// Handles the play-all button in three tiers. A playing shot is paused; otherwise
        /// bPauseAllPlay or either pause flag causes a resume; only when none of these applies does
        /// it reset and start play-all. Example: with nothing playing and all flags false, it runs
        /// _ALLPLAY, sets PauseAllPlay and reports PANEL_PLAY.
        /// </summary>
        public void AllPlayBack( bool bPauseAllPlay )
        {
            if (Autodesk.AutoCAD.Internal.SMManager.IsShotPlaying())
            {
                // Passing true pauses, matching the PANEL_PAUSE waypoint reported below.
                Autodesk.AutoCAD.Internal.SMManager.PauseOrResumePlayBack(true);


				if (CipUtils.Instance().IsOperational())
					CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "PANEL_PAUSE");

                return;
            }
            else
            {
                if ( bPauseAllPlay || mbPause || mbSeqPause)
                {
                    // Passing false resumes. The pause flags are not changed on this path.
                    Autodesk.AutoCAD.Internal.SMManager.PauseOrResumePlayBack(false);

					if (CipUtils.Instance().IsOperational())
						CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "PANEL_RESUME");

                    return;
                }
            }

            // Clears earlier state before starting, so a later item click starts that item instead
            // of toggling it.
            ResetParam();
            Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Without an active document no command runs, but the control is still updated and
            // PANEL_PLAY is still reported.
            if( acadDoc != null )
                QuickViewManagerUtility.RunCommand(acadDoc, "_ALLPLAY", "", true, false, true);

            Autodesk.AutoCAD.Windows.ShowMotionViewsControl smCtrl = (Autodesk.AutoCAD.Windows.ShowMotionViewsControl)SMControl;
            smCtrl.PauseAllPlay = true;

			if (CipUtils.Instance().IsOperational())
				CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "PANEL_PLAY");
        }

        public void ShowMotionClose()
        {
            this.CloseQVCtrl();
        }

        /// <summary>
        /// Lets the base create the frame, then fills it only if a frame exists. It registers the
        /// singleton with SmManagerUtilities, tells SMManager the UI is shown and re-sends the loop
        /// flag. It then builds the control with delegates back into this class and the data
        /// manager, shows the frame and aligns the pin state.
        /// </summary>
        public override void InvokeQVCtrl()
        {
            base.InvokeQVCtrl();

            if (mQVFrame != null)
            {
                SmManagerUtilities.SetSmManagerInterface(mSelf);
                Autodesk.AutoCAD.Internal.SMManager.UIToBeShown();
                Autodesk.AutoCAD.Internal.SMManager.LoopStatusChanged(mbLoop);

                // The system variable comes back boxed as a short, so it is unboxed as short and
                // then widened. Unboxing it straight to int would throw InvalidCastException.
                int previewSize = (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("QVSMPREVIEWSIZE");
                Autodesk.AutoCAD.Windows.ShowMotionViewsControl smCtrl = new Autodesk.AutoCAD.Windows.ShowMotionViewsControl(
                    new Autodesk.AutoCAD.Windows.QuickViewControl.GetListBoxData(this.mQVDataMgr.GetListBoxData),
                    new Autodesk.AutoCAD.Windows.ShowMotionViewsControl.LoopStatusChange(LoopStatusChange),
                    new Autodesk.AutoCAD.Windows.ShowMotionViewsControl.StopPlayBack(StopPlayBack),
                    new Autodesk.AutoCAD.Windows.ShowMotionViewsControl.AllPlayBack(AllPlayBack),
                    new Autodesk.AutoCAD.Windows.ShowMotionViewsControl.ShowMotionClose(ShowMotionClose),
                    previewSize);
                // Sequence and shot clicks arrive through this event; the delegates above cover
                // the panel's own buttons.
                smCtrl.PerformTask += new Autodesk.AutoCAD.Windows.QuickViewControl.PerformTaskEventHandler(this.ShowMotionViewsControl_PerformTask);

                mQVFrame.Content = smCtrl;
                mQVFrame.Title = Autodesk.AutoCAD.Windows.ResxResource.GetString("QV_ShowMotionTitle");
                mQVFrame.Show();

                // Runs after Content is set, because UpdatePopupStyle reads the control from
                // mQVFrame.Content.
                UpdatePopupStyle();
            }
        }

        /// <summary>
        /// Saves the preview size and ignores AutoCAD runtime errors so that closing continues. It
        /// then runs the base close and tears down: it unregisters the callback interface, tells
        /// SMManager to hide the UI and drops the singleton so GetInstance builds a new one next
        /// time.
        /// </summary>
        protected override void QuickViewFrame_Closed(object sender, EventArgs e)
        {
            try
            {
                if (mQVFrame != null)
                {
                    Autodesk.AutoCAD.Windows.QuickViewControl qvCtrl = (Autodesk.AutoCAD.Windows.QuickViewControl)mQVFrame.Content;
                    if (qvCtrl != null)
                    {
                        // The control's nMouseWheel value is stored as the preview size that
                        // InvokeQVCtrl reads on the next open.
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("QVSMPREVIEWSIZE", qvCtrl.nMouseWheel);
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
            }

            base.QuickViewFrame_Closed(sender, e);

            SmManagerUtilities.SetSmManagerInterface(null);
            Autodesk.AutoCAD.Internal.SMManager.UIToBeHidden();
            mShotName = null;
            mSeqName = null;
            mSelf = null;
        }

        /// <summary>
        /// Routes a click by level: Sequence goes to SequenceTask and Shot goes to ShotTask. Other
        /// levels and a null argument do nothing.
        /// </summary>
        private void ShowMotionViewsControl_PerformTask(object sender, Autodesk.AutoCAD.Windows.QuickViewControl.PerformTaskEventArgs e)
        {
            if (e == null)
            {
        return;
            }

            switch (e.Level)
            {
                case Autodesk.AutoCAD.Windows.QuickViewControl.TaskLevel.Sequence:
                    {
                        this.SequenceTask(e);
                    }
                    break;

                case Autodesk.AutoCAD.Windows.QuickViewControl.TaskLevel.Shot:
                    {
                        this.ShotTask(e);
                    }
                    break;

                default:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies SHOWMOTIONPIN, where 1 means pinned, to the control and its pin button. It does
        /// nothing when the content is null or the state already matches.
        /// </summary>
        private void UpdatePopupStyle()
        {
            Autodesk.AutoCAD.Windows.QuickViewControl qvCtrl = (Autodesk.AutoCAD.Windows.QuickViewControl)mQVFrame.Content;
            if( qvCtrl == null )
            {
                return;
            }

            bool bPin = ( (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("SHOWMOTIONPIN") == 1);
            if ( bPin == qvCtrl.IsPinned )
            {
                return;
            }
            qvCtrl.IsPinned = bPin;
            UpdateQVPinButtonState(bPin);
        }

        /// <summary>
        /// Empty override, so the base class's closing handler does not run; teardown happens only
        /// in QuickViewFrame_Closed.
        /// </summary>
        protected override void QuickViewFrame_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// After the base handling, reacts only to an actual change of SHOWMOTIONPIN while the
        /// frame has content. When the pin state differs it updates the control and button, and on
        /// unpinning it moves focus to the window behind mWih if one exists.
        /// </summary>
        protected override void AcadApplication_SystemVariableChanged(object sender, Autodesk.AutoCAD.ApplicationServices.SystemVariableChangedEventArgs e)
        {
            base.AcadApplication_SystemVariableChanged(sender, e);
            if( e.Changed == false )
            {
        return;
            }

            if ((string.CompareOrdinal(e.Name, "SHOWMOTIONPIN") == 0) && mQVFrame != null && (Autodesk.AutoCAD.Windows.ShowMotionViewsControl)mQVFrame.Content != null)
            {
                Autodesk.AutoCAD.Windows.ShowMotionViewsControl qvCtrl = (Autodesk.AutoCAD.Windows.ShowMotionViewsControl)mQVFrame.Content;
                bool bPin = ((short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("SHOWMOTIONPIN") == 1);
                if ( bPin != qvCtrl.IsPinned)
                {
                    qvCtrl.IsPinned = bPin;
                    UpdateQVPinButtonState(bPin);

                    if (bPin == false && mWih != null)
                    {
                        QuickViewManager.SetFocus(mWih.Handle);
                    }
                }
            }
        }

        /// <summary>
        /// On a thumbnail or left-icon click, a different sequence (or none remembered) ends
        /// current playback, resets the pause flags and runs _SEQUENCEPLAY for it. A repeat click
        /// on the same sequence toggles its pause. Example: clicking sequence A three times plays,
        /// pauses, then resumes A. A right-icon click instead jumps to the view of the sequence's
        /// first shot.
        /// </summary>
        private void SequenceTask(Autodesk.AutoCAD.Windows.QuickViewControl.PerformTaskEventArgs e)
        {
            if (e == null)
            {
        return;
            }
            switch (e.TaskSource)
            {
                case Autodesk.AutoCAD.Windows.QuickViewControl.TaskSource.Thumbnail:
                case Autodesk.AutoCAD.Windows.QuickViewControl.TaskSource.LeftIcon:
                    {
                        Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                        Autodesk.AutoCAD.Windows.ShowMotionViewsControl smCtrl = (Autodesk.AutoCAD.Windows.ShowMotionViewsControl)SMControl;

                        // The null test matters when ActiveCategoryName is also null: the names
                        // then compare equal, yet playback still restarts.
                        if (mSeqName != smCtrl.ActiveCategoryName || mSeqName == null)
                        {
                            // Clearing the shot name means a later shot click restarts that shot
                            // instead of toggling its pause.
                            mShotName = null;
                            mSeqName = smCtrl.ActiveCategoryName;
                            Autodesk.AutoCAD.Internal.SMManager.EndPlay();
                            mbSeqPause = false;
                            mbPause = false;

                            string categoryName = smCtrl.ActiveCategoryName;
                            // The newline ends the command name, so the sequence name is sent as
                            // the answer to its prompt.
                            string strCmd = "_SEQUENCEPLAY\n" + categoryName;
                            QuickViewManagerUtility.RunCommand(acadDoc, strCmd, "", true, false, true);

							if (CipUtils.Instance().IsOperational())
								CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "SEQUENCE_PLAY");

                        }
                        else
                        {
                            mbSeqPause = !mbSeqPause;
                            Autodesk.AutoCAD.Internal.SMManager.PauseOrResumePlayBack(mbSeqPause);

							if (CipUtils.Instance().IsOperational())
								if (mbSeqPause)
									CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "SEQUENCE_PAUSE");
								else
								    CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "SEQUENCE_RESUME");
                        }
                    }
                    break;

                case Autodesk.AutoCAD.Windows.QuickViewControl.TaskSource.RightIcon:
                    {
                        // Ends playback and clears the remembered names, so the next thumbnail
                        // click starts fresh.
                        ResetParam();
                        Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                        Autodesk.AutoCAD.Windows.ShowMotionViewsControl smCtrl = (Autodesk.AutoCAD.Windows.ShowMotionViewsControl)SMControl;

                        string shotName = null;
                        string sqName = smCtrl.ActiveCategoryName;

                        Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                        // The transaction is used only to read the view record for the shot's
                        // name, and it is disposed without a commit.
                        using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                        {
                            // Try to get the view from the ShowMotion system
                            try
                            {
                                // Only the first shot id is used. If the sequence has no shots or
                                // the record is not a ViewTableRecord, the empty catch swallows
                                // the exception and no view is restored.
                                Array shotIDArr = Autodesk.AutoCAD.Internal.SMManager.GetShotIds( smCtrl.ActiveCategoryName );
                                Autodesk.AutoCAD.DatabaseServices.ObjectId shotID = (Autodesk.AutoCAD.DatabaseServices.ObjectId)shotIDArr.GetValue(0);
                                Autodesk.AutoCAD.DatabaseServices.ViewTableRecord view = (Autodesk.AutoCAD.DatabaseServices.ViewTableRecord)tr.GetObject( shotID, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false);
                                shotName = view.Name;

                                if (shotName != null)
                                {
                                    // The leading apostrophe runs -VIEW transparently. The space
                                    // and newline end its tokens, so _restore picks the option and
                                    // the shot name answers the view-name prompt.
                                    string cmd = "'_-view _restore\n" + shotName;
                                    QuickViewManagerUtility.RunCommand(acadDoc, cmd, "", true, false, true);

									if (CipUtils.Instance().IsOperational())
									{
										CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "SEQUENCE_GO_THERE");

										// Log CIP target shot
										Autodesk.AutoCAD.Internal.SMManager.CIP_LogTargetShot(shotName);
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    break;

                default:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors SequenceTask for single shots, keyed on ActiveListBoxName. A new shot runs
        /// _VIEWPLAY and a repeat click toggles mbPause. The right icon restores the shot's view
        /// directly by its list name, without reading the database.
        /// </summary>
        private void ShotTask(Autodesk.AutoCAD.Windows.QuickViewControl.PerformTaskEventArgs e)
        {
            if (e == null)
            {
        return;
            }
            switch (e.TaskSource)
            {
                case Autodesk.AutoCAD.Windows.QuickViewControl.TaskSource.Thumbnail:
                case Autodesk.AutoCAD.Windows.QuickViewControl.TaskSource.LeftIcon:
                    {
                        Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                        Autodesk.AutoCAD.Windows.ShowMotionViewsControl smCtrl = (Autodesk.AutoCAD.Windows.ShowMotionViewsControl)SMControl;
                        // Same null rule as in SequenceTask: a null remembered name always
                        // restarts.
                        if (mShotName != smCtrl.ActiveListBoxName || mShotName == null)
                        {
                            // Clearing the sequence name keeps a later sequence click from being
                            // taken as a pause toggle.
                            mSeqName = null;
                            mShotName = smCtrl.ActiveListBoxName;
                            Autodesk.AutoCAD.Internal.SMManager.EndPlay();
                            mbSeqPause = false;
                            mbPause = false;
                            string shotName = smCtrl.ActiveListBoxName;
                            string strCmd = "_VIEWPLAY\n" + shotName;
                            QuickViewManagerUtility.RunCommand(acadDoc, strCmd, "", true, false, true);

							if (CipUtils.Instance().IsOperational())
								CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "SHOT_PLAY");

                        }
                        else
                        {
                            mbPause = !mbPause;
                            Autodesk.AutoCAD.Internal.SMManager.PauseOrResumePlayBack(mbPause);

							if (CipUtils.Instance().IsOperational())
								if (mbPause)
									CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "SHOT_PAUSE");
								else
								    CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "SHOT_RESUME");
                        }
                    }
                    break;

                case Autodesk.AutoCAD.Windows.QuickViewControl.TaskSource.RightIcon:
                    {
                        ResetParam();
                        Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                        Autodesk.AutoCAD.Windows.ShowMotionViewsControl smCtrl = (Autodesk.AutoCAD.Windows.ShowMotionViewsControl)SMControl;
                        string shotName = smCtrl.ActiveListBoxName;
                        string cmd = "'_-view _restore\n" + shotName;
                        QuickViewManagerUtility.RunCommand(acadDoc, cmd, "", true, false, true);

						if (CipUtils.Instance().IsOperational())
						{
							CipUtils.Instance().WaypointReachedWithStringAtt(CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_STATE_SHOWMOTION_CLICKED"), CipUtils.Instance().getMacroString("ACCIP_ATTRIBUTE_SHOWMOTION_PART"), "SHOT_GO_THERE");

							// Log CIP target shot
							Autodesk.AutoCAD.Internal.SMManager.CIP_LogTargetShot(shotName);
						}
					}
                    break;

                default:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the frame content as object; callers cast it to QuickViewControl or
        /// ShowMotionViewsControl. Reading it throws NullReferenceException when mQVFrame is null.
        /// </summary>
        public Object SMControl
        {
            get
            {
                return mQVFrame.Content;
            }
        }

        /// <summary>
        /// Private, so instances come only from GetInstance. The mode tells the base this is the
        /// ShowMotion manager. The data manager receives this instance and supplies the list data
        /// the control requests through GetListBoxData.
        /// </summary>
        private ShowMotionManager()
            : base((int)QuickViewManagerMode.QVSM_ShowMotion)
        {
            mQVDataMgr = new ShowMotionDataManager(this);
        }
    }
}

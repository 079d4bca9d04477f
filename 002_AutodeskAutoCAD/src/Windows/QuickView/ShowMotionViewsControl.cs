using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>
    /// The show motion quick view: the sequences (level 0) and the shots of the chosen sequence
    /// (level 1), with the loop, stop, play-all and close buttons of the panel.
    /// </summary>
    internal class ShowMotionViewsControl : QuickViewControl
    {
        public delegate void LoopStatusChange();
        public delegate void StopPlayBack();
        public delegate void AllPlayBack(bool bPauseAllPlay);
        public delegate void ShowMotionClose();

        readonly ToggleButton mLoopButton = new ToggleButton();
        readonly Button mPlayButton = new Button();

        public ShowMotionViewsControl(GetListBoxData getListBoxData, LoopStatusChange loopStatusChange, StopPlayBack stopPlayBack,
            AllPlayBack allPlayBack, ShowMotionClose showMotionClose, int previewSize)
            : base(getListBoxData, previewSize)
        {
            Button closeButton = new Button { Content = "Close" };
            closeButton.Click += (sender, e) => showMotionClose();
            mLoopButton.Content = "Loop";
            mLoopButton.Click += (sender, e) => loopStatusChange();
            Button stopButton = new Button { Content = "Stop" };
            stopButton.Click += (sender, e) => stopPlayBack();
            mPlayButton.Click += (sender, e) => allPlayBack(PauseAllPlay);
            foreach (ButtonBase button in new ButtonBase[] { closeButton, mLoopButton, stopButton, mPlayButton })
            {
                DockPanel.SetDock(button, Dock.Left);
                TopBar.Children.Insert(0, button);
            }
            UpdateQuickViewPlayStatus();
        }

        /// <summary>
        /// Set when playing was stopped or paused, so that the play-all button resumes.
        /// </summary>
        public bool PauseAllPlay { get; set; }

        /// <summary>
        /// The name of the shot last chosen.
        /// </summary>
        public string ActiveListBoxName { get; private set; }

        /// <summary>
        /// The sequence whose shots are listed.
        /// </summary>
        public string ActiveCategoryName { get; set; }

        /// <summary>
        /// The place of the sequence chosen in the level-0 list.
        /// </summary>
        public int NodeIndexArray { get; set; }

        /// <summary>
        /// The play-all button shows Pause while a shot plays and Play otherwise.
        /// </summary>
        public void UpdateQuickViewPlayStatus()
        {
            mPlayButton.Content = Autodesk.AutoCAD.Internal.SMManager.IsShotPlaying() ? "Pause" : "Play";
            UpdateQuickViewUI(true, false);
        }

        public void UpdateLoopButtonStatus(bool bLoop)
        {
            mLoopButton.IsChecked = bLoop;
        }

        /// <summary>
        /// The mask drawn over the thumbnail of the shot that plays.
        /// </summary>
        public System.Drawing.Image GetPlayMaskImage()
        {
            return Autodesk.AutoCAD.Windows.Properties.Resources.PlayMaskImage;
        }

        protected override void OnParentChosen(QuickViewData parent)
        {
            ActiveCategoryName = parent.ImageName;
            NodeIndexArray = parent.Index;
        }

        protected override void OnItemTask(QuickViewData data)
        {
            if (data.Level == TaskLevel.Sequence)
            {
                ActiveCategoryName = data.ImageName;
                NodeIndexArray = data.Index;
            }
            else
            {
                ActiveListBoxName = data.ImageName;
            }
        }
    }
}

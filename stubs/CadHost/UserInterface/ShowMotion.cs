// Stand-in for the CAD host: its show motion player. Sequences are the categories of the
// drawing's named views and shots are the views of a category. The console plays no animation:
// the play state is kept, and the events of the player are never raised.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Internal
{
    public static class SMManager
    {
        public enum PlayMode
        {
            PANEL,
            SEQUENCE,
            SHOT
        }

        public enum PlayAction
        {
            Stop,
            Play,
            Pause
        }

        static string playingShot = "";
        static string playingFile = "";
        static PlayMode playMode = PlayMode.PANEL;
        static PlayAction playAction = PlayAction.Stop;
        static bool loop;
        static bool uiShown;

        public static event EventHandler ViewsChanged;
        public static event EventHandler PlayStatusChanged;
        public static event EventHandler PlayEnded;
        public static event EventHandler CloseRequested;

        static IEnumerable<ViewTableRecord> Views
        {
            get
            {
                Database db = HostApplicationServices.WorkingDatabase;
                return db == null ? Enumerable.Empty<ViewTableRecord>() : db.Objects.OfType<ViewTableRecord>().Where(v => !v.IsErased);
            }
        }

        /// <summary>The first view of each category: one id for each sequence.</summary>
        public static Array GetSequenceIds()
        {
            return Views.GroupBy(v => v.CategoryName).Select(g => g.First().ObjectId).ToArray();
        }

        public static Array GetShotIds(string categoryName)
        {
            return Views.Where(v => v.CategoryName == (categoryName ?? "")).Select(v => v.ObjectId).ToArray();
        }

        public static void GetPlayStatus(out string fileName, out string shotName, out PlayMode mode, out PlayAction action, out bool isPlaying)
        {
            fileName = playingFile;
            shotName = playingShot;
            mode = playMode;
            action = playAction;
            isPlaying = playAction == PlayAction.Play;
        }

        public static bool IsShotPlaying()
        {
            return playAction == PlayAction.Play;
        }

        public static void PauseOrResumePlayBack(bool pause)
        {
            if (playAction != PlayAction.Stop)
                playAction = pause ? PlayAction.Pause : PlayAction.Play;
        }

        public static void EndPlay()
        {
            playAction = PlayAction.Stop;
            playingShot = "";
        }

        public static void LoopStatusChanged(bool isLoop)
        {
            loop = isLoop;
        }

        public static void UIToBeShown()
        {
            uiShown = true;
        }

        public static void UIToBeHidden()
        {
            uiShown = false;
        }

        /// <summary>Reads the views again; the stand-in reads them on every request.</summary>
        public static void UpdateCachedData()
        {
        }

        /// <summary>Usage reporting of the shot gone to; the stand-in reports nothing.</summary>
        public static void CIP_LogTargetShot(string shotName)
        {
        }
    }
}

/*
 * Connects the host to the application frame's info center and reports through its balloons.
 * LoadInfoCenter makes sure an info center toolbar exists, gives it the sign-in command and
 * subscribes to the application loader so each loaded or failed bundle shows a balloon titled with
 * the bundle name. MLibDownloadUtils answers single questions about the material library download
 * state. MLibDownloadHelper polls that state on a DispatcherTimer and shows a balloon when it
 * changes to an error or to ready-to-install. RegisterTimerCallback has to run before
 * DownloadServiceStartUp, because start-up only starts a timer that already exists.
 */
using System;
using System.Windows.Threading;
using Autodesk.AutoCAD.Internal;
using Autodesk.Windows;

namespace Autodesk.AutoCAD.AcInfoCenterConn
{
    /// <summary>
    /// The info center of the application frame: its toolbar with the sign-in command, and the
    /// balloons it shows (bundles loaded or failed by the application loader, the material
    /// library download).
    /// </summary>
    internal static class AcInfoCenterConn
    {
        internal static void LoadInfoCenter()
        {
            // An existing toolbar is kept; only the sign-in command is set again on each call.
            if (ComponentManager.InfoCenterToolBar == null)
            {
                ComponentManager.InfoCenterToolBar = new Autodesk.Internal.InfoCenter.InfoToolbar();
            }
            ComponentManager.InfoCenterToolBar.SignInCommand = new SignInHandler();

            // Run this once: every call adds these handlers again, and each added handler shows
            // its own balloon.
            AppLoader.BundleLoaded += AppLoader_BundleLoaded;
            AppLoader.BundleLoadFailed += AppLoader_BundleLoadFailed;
        }

        internal static void ShowBalloon(string title, object content)
        {
            // Before a toolbar exists, balloons are dropped without any error.
            if (ComponentManager.InfoCenterToolBar != null)
            {
                ComponentManager.InfoCenterToolBar.ShowBalloon(title, content);
            }
        }

        static void AppLoader_BundleLoaded(object sender, AppLoaderEventArgs e)
        {
            // The loaded balloon gets the bundle's file path and the localized AppLoader_Loaded
            // text.
            ShowBalloon(e.BundleName, new AppLoaderLoadedBalloon(e.FilePath, Windows.ResxResource.GetString("AppLoader_Loaded")));
        }

        static void AppLoader_BundleLoadFailed(object sender, AppLoaderEventArgs e)
        {
            ShowBalloon(e.BundleName, new AppLoaderFailedBalloon(e.FilePath));
        }
    }

    /// <summary>
    /// The state of the host's material library download.
    /// </summary>
    internal static class MLibDownloadUtils
    {
        /// <summary>
        /// Each check reads State once and compares it with a single state value.
        /// </summary>
        internal static bool IsMLibDownloading()
        {
            return MaterialLibraryDownload.State == MaterialLibraryDownloadState.Downloading;
        }

        internal static bool IsMLibDownloadComplete()
        {
            return MaterialLibraryDownload.State == MaterialLibraryDownloadState.DownloadComplete;
        }

        internal static bool IsMLibExtracting()
        {
            return MaterialLibraryDownload.State == MaterialLibraryDownloadState.Extracting;
        }

        internal static bool IsMLibReadyToInstall()
        {
            return MaterialLibraryDownload.State == MaterialLibraryDownloadState.ReadyToInstall;
        }

        internal static bool IsMLibError()
        {
            return MaterialLibraryDownload.State == MaterialLibraryDownloadState.Error;
        }
    }

    /// <summary>
    /// Starts and stops the host's material library download service and watches it: every few
    /// seconds the state is checked, and a change to ready-to-install or to an error is shown in a
    /// balloon.
    /// </summary>
    internal static class MLibDownloadHelper
    {
        static DispatcherTimer mTimer;
        /// <summary>
        /// Starts at None, so the first tick that sees any other state counts as a change.
        /// </summary>
        static MaterialLibraryDownloadState mLastState = MaterialLibraryDownloadState.None;

        internal static void RegisterTimerCallback()
        {
            // A second call keeps the first timer, so Timer_Tick is never hooked up twice.
            if (mTimer != null)
            {
                return;
            }
            mTimer = new DispatcherTimer();
            mTimer.Interval = TimeSpan.FromSeconds(5);
            mTimer.Tick += Timer_Tick;
        }

        internal static void DownloadServiceStartUp()
        {
            MaterialLibraryDownload.StartService();
            // Without a prior RegisterTimerCallback the service still starts, but no state changes
            // are reported.
            if (mTimer != null)
            {
                mTimer.Start();
            }
        }

        /// <summary>
        /// The timer is stopped before the service so that no tick reads the state of a stopping
        /// service.
        /// </summary>
        internal static void DownloadServicEndUp()
        {
            if (mTimer != null)
            {
                mTimer.Stop();
            }
            MaterialLibraryDownload.StopService();
        }

        /// <summary>
        /// Has an event handler's signature; sender and e are not read, which is why Timer_Tick
        /// passes nulls.
        /// </summary>
        internal static void MLibDownloadErrorCallback(object sender, EventArgs e)
        {
            AcInfoCenterConn.ShowBalloon(Windows.ResxResource.GetString("MLibDownload_TITLE"), Windows.ResxResource.GetString("MLibDownload_ERROR"));
        }

        static void Timer_Tick(object sender, EventArgs e)
        {
            MaterialLibraryDownloadState state = MaterialLibraryDownload.State;
            // Only changes are reported: with Downloading and then ReadyToInstall, the first tick
            // records Downloading without a balloon, the second shows the complete balloon, and
            // later ticks in the same state show nothing.
            if (state == mLastState)
            {
                return;
            }
            mLastState = state;
            if (state == MaterialLibraryDownloadState.Error)
            {
                MLibDownloadErrorCallback(null, null);
            }
            else if (state == MaterialLibraryDownloadState.ReadyToInstall)
            {
                AcInfoCenterConn.ShowBalloon(Windows.ResxResource.GetString("MLibDownload_TITLE"), Windows.ResxResource.GetString("MLibDownload_COMMAND_COMPLETE"));
            }
        }
    }

    /// <summary>
    /// The balloon that tells how far the material library download has got.
    /// </summary>
    internal class MLibDownloadStartBalloon
    {
        /// <summary>
        /// One shared instance; Show keeps no state, so every call reads the progress afresh.
        /// </summary>
        internal static MLibDownloadStartBalloon mDlg = new MLibDownloadStartBalloon();

        internal void Show()
        {
            // Progress is put into the localized MLibDownload_PROGRESS format string at the moment
            // the balloon is built.
            string text = string.Format(Windows.ResxResource.GetString("MLibDownload_PROGRESS"), MaterialLibraryDownload.Progress);
            AcInfoCenterConn.ShowBalloon(Windows.ResxResource.GetString("MLibDownload_TITLE"), text);
        }
    }
}

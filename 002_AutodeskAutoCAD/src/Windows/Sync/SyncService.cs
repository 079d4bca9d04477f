using Autodesk.AutoCAD.Internal;

namespace Autodesk.AutoCAD.Windows.Sync
{
    /// <summary>
    /// The online commands: syncing the user's customization settings with the online account,
    /// showing the online documents, and the online tab and sync settings of the options. Each
    /// needs a signed-in user; a user not signed in is asked to sign in first.
    /// </summary>
    internal static class SyncService
    {
        internal static void SyncMySettings()
        {
            if (SignedIn())
            {
                WSUtils.SyncSettings();
            }
        }

        internal static void ViewOnlineAccount()
        {
            if (SignedIn())
            {
                WSUtils.OpenOnlineDocuments();
            }
        }

        internal static void SyncOptions()
        {
            WSUtils.ShowOnlineOptions();
        }

        internal static void SyncSettings()
        {
            if (SignedIn())
            {
                WSUtils.ShowSyncSettings();
            }
        }

        static bool SignedIn()
        {
            if (!WSUtils.IsLoggedIn())
            {
                WSUtils.Login();
            }
            return WSUtils.IsLoggedIn();
        }
    }
}

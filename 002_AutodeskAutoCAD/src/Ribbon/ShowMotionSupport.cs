namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using Autodesk.AutoCAD.Internal;

    /// <summary>
    /// What the host's show motion player asks of the open show motion panel.
    /// </summary>
    internal interface ISMManager
    {
        void Update();
        void Close();
        void ResetParam();
        void PlayStatusChanged();
    }

    /// <summary>
    /// Joins the open show motion panel to the host's player: its views changing, its playing
    /// state changing, a play ending and a request to close reach the panel.
    /// </summary>
    internal static class SmManagerUtilities
    {
        static ISMManager mManager;

        public static void SetSmManagerInterface(ISMManager manager)
        {
            if (mManager != null)
            {
                SMManager.ViewsChanged -= OnViewsChanged;
                SMManager.PlayStatusChanged -= OnPlayStatusChanged;
                SMManager.PlayEnded -= OnPlayEnded;
                SMManager.CloseRequested -= OnCloseRequested;
            }
            mManager = manager;
            if (mManager != null)
            {
                SMManager.ViewsChanged += OnViewsChanged;
                SMManager.PlayStatusChanged += OnPlayStatusChanged;
                SMManager.PlayEnded += OnPlayEnded;
                SMManager.CloseRequested += OnCloseRequested;
            }
        }

        static void OnViewsChanged(object sender, EventArgs e)
        {
            mManager.Update();
        }

        static void OnPlayStatusChanged(object sender, EventArgs e)
        {
            mManager.PlayStatusChanged();
        }

        static void OnPlayEnded(object sender, EventArgs e)
        {
            mManager.ResetParam();
        }

        static void OnCloseRequested(object sender, EventArgs e)
        {
            mManager.Close();
        }
    }
}

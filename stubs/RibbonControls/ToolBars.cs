// Stand-in for the ribbon/menu/tooltip control library: the quick access toolbar and the info
// center toolbar.
using System.Windows.Controls;
using Autodesk.Windows;

namespace Autodesk.Windows.ToolBars
{
    public enum QuickAccessToolBarLocation
    {
        Ribbon,
        Undocked
    }

    public class QuickAccessToolBarSource
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
        public RibbonItem OverflowButton { get; } = new RibbonButton();
    }
}

namespace Autodesk.Internal.InfoCenter
{
    /// <summary>
    /// The info center toolbar of the application frame: its sign-in command and the balloon it
    /// shows last (nothing is drawn, the balloon is kept).
    /// </summary>
    public class InfoToolbar : Control
    {
        public System.Windows.Input.ICommand SignInCommand { get; set; }

        public string BalloonTitle { get; private set; }
        public object BalloonContent { get; private set; }

        public void ShowBalloon(string title, object content)
        {
            BalloonTitle = title;
            BalloonContent = content;
        }
    }
}

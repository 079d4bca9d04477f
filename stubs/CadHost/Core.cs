// Stand-in for the CAD host: its core application class, the same application and documents as
// Autodesk.AutoCAD.ApplicationServices.Application.
namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static partial class Application
    {
        public static DocumentCollection DocumentManager { get { return ApplicationServices.Application.DocumentManager; } }

        public static void ShowAlertDialog(string message) { ApplicationServices.Application.ShowAlertDialog(message); }

        /// <summary>The screen is not drawn: nothing to update.</summary>
        public static void UpdateScreen() { }
    }
}

using System.IO;

namespace Autodesk.AutoCAD.ViewModel.LayoutSwitch
{
    /// <summary>
    /// The task dialogs of the layout tabs, by their ids in the task dialog file beside this
    /// assembly (AcadTaskDialogs.xml).
    /// </summary>
    internal static class AcadTaskDialogs
    {
        public const string StandardInvalidNameEmptyName = "StandardInvalidNameEmptyName";
        public const string StandardInvalidNameTooLong = "StandardInvalidNameTooLong";
        public const string StandardInvalidNameUnsupportedCharacters = "StandardInvalidNameUnsupportedCharacters";
        public const string StandardDuplicateNameError = "StandardDuplicateNameError";

        public static string Source()
        {
            return Path.Combine(Path.GetDirectoryName(typeof(AcadTaskDialogs).Assembly.Location), "AcadTaskDialogs.xml");
        }
    }
}

// Stand-in for the CAD host: the product names, the dock sites of its frame, the theme of its
// colour controls and the "do not show again" settings of its dialogs. The console has no frame,
// so the dock sites are only names to register.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class HostApplicationServices
    {
        public string Product { get { return "CAD host"; } }
        public string CompanyName { get { return "CadHost"; } }
    }
}

namespace Autodesk.AutoCAD.Windows.Layout
{
    /// <summary>The area of the frame that floating windows anchor to.</summary>
    public class AnchorArea
    {
        public static AnchorArea Instance { get; } = new AnchorArea();
    }

    /// <summary>The dock site of the host's main frame.</summary>
    public class MainframeDockSite
    {
        public static MainframeDockSite Instance { get; } = new MainframeDockSite();
    }
}

namespace Autodesk.AutoCAD.Windows.ColorControl
{
    /// <summary>The dark or light look of the host's colour controls.</summary>
    public static class ColorControlThemeManager
    {
        public static bool IsDark { get; private set; }

        public static void LoadTheme(bool dark)
        {
            IsDark = dark;
        }

        public static void SetTheme(bool dark)
        {
            IsDark = dark;
        }
    }
}

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>
    /// The dialogs the user chose not to show again, by name, kept in the host's registry
    /// (stand-in) under the user's profile.
    /// </summary>
    public static class ProfileManager
    {
        static readonly Dictionary<string, int> hiddenDialogs = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        static Runtime.RegistryKey OpenKey()
        {
            string key = DatabaseServices.HostApplicationServices.Current.UserRegistryProductRootKey + @"\HideableDialogs";
            return Runtime.Registry.CurrentUser.CreateSubKey(key);
        }

        public static void LoadHideableDialogSettingsDictionary()
        {
            hiddenDialogs.Clear();
            using (Runtime.RegistryKey key = OpenKey())
            {
                foreach (string name in key.GetValueNames())
                    hiddenDialogs[name] = Convert.ToInt32(key.GetValue(name));
            }
        }

        public static void SaveHideableDialogSettingsDictionary()
        {
            using (Runtime.RegistryKey key = OpenKey())
            {
                foreach (KeyValuePair<string, int> pair in hiddenDialogs)
                    key.SetValue(pair.Key, pair.Value);
            }
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class TransactionManager
    {
        /// <summary>Opens an object in the manager's current transaction.</summary>
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return TopTransaction.GetObject(id, mode);
        }
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    public static partial class Registry
    {
        public static RegistryKey ClassesRoot { get { return new RegistryKey(Microsoft.Win32.Registry.ClassesRoot); } }
    }

    public sealed partial class RegistryKey
    {
        public string[] GetSubKeyNames()
        {
            return key.GetSubKeyNames();
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>The stand-in holds one document that is never closed or deactivated, so these are never raised.</summary>
    public partial class DocumentCollection
    {
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;
        public event DocumentCollectionEventHandler DocumentToBeDeactivated;
    }
}

// Stand-in for the CAD host: its system variables' defaults and types, the events raised when
// one is set, the core application's view of them, and the host's service dictionary.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public partial class SystemVariableChangedEventArgs : EventArgs
    {
        public string Name { get; internal set; }
        public bool Changed { get; internal set; }
    }

    public delegate void SystemVariableChangedEventHandler(object sender, SystemVariableChangedEventArgs e);

    public static partial class Application
    {
        /// <summary>The value a system variable has until it is set; its type is the variable's type.</summary>
        static readonly Dictionary<string, object> systemVariableDefaults = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "ACTPATH", "" },
            { "ACTRECPATH", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CadHost", "Actions") },
            { "CMDECHO", (short)1 },
            { "CVPORT", (short)2 },
            { "DYNMODE", (short)0 },
            { "IPEMODE", (short)1 },
            { "LASTPOINT", new Point3d(0, 0, 0) },
            { "OSMODE", (short)0 },
            { "PICKAUTO", (short)1 },
            { "TEXTEVAL", (short)0 },
            // Read by the user-interface layer's module, commands and ribbon (part 002).
            { "*FILETABVISIBLE", (short)0 },
            { "*SDI", (short)0 },
            { "BLOCKEDITOR", (short)0 },
            { "CLEANSCREENSTATE", (short)0 },
            { "COLORTHEME", (short)0 },
            { "CPROFILE", "Default" },
            { "DBMOD", (short)0 },
            { "FILETABPREVIEW", (short)1 },
            { "FILETABSTATE", (short)0 },
            { "FILETABTHUMBHOVER", (short)0 },
            { "LAYOUTTAB", (short)1 },
            { "LOCKUI", (short)0 },
            { "MENUNAME", "" },
            { "NEWTABMODE", (short)1 },
            { "PCMSTATE", (short)0 },
            { "PROPERTYPREVIEW", (short)1 },
            { "QVDRAWINGPIN", (short)0 },
            { "QVDRAWINGPREVIEWSIZE", (short)128 },
            { "QVLAYOUTPIN", (short)0 },
            { "QVSMPREVIEWSIZE", (short)128 },
            { "RIBBONBGLOAD", (short)1 },
            { "RIBBONDOCKEDHEIGHT", (short)0 },
            { "RIBBONICONRESIZE", (short)1 },
            { "RIBBONSTATE", (short)0 },
            { "SDI", (short)0 },
            { "SHOWMOTIONPIN", (short)1 },
            { "STATUSBAR", (short)1 },
            { "STATUSBARORIENTATION", (short)0 },
            { "TEXTEDITOR", (short)0 },
            { "WSCURRENT", "" }
        };

        public static event SystemVariableChangedEventHandler SystemVariableChanged;

        static object SystemVariableDefault(string name)
        {
            object value;
            return systemVariableDefaults.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>A number is stored in the type of the variable, as the host converts it.</summary>
        static object SystemVariableValue(string name, object value)
        {
            object old = SystemVariableDefault(name);
            if (old is IConvertible && value is IConvertible && old.GetType() != value.GetType())
                return Convert.ChangeType(value, old.GetType(), System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }

        /// <summary>Raised after a variable is set; Changed tells that the set took effect.</summary>
        static void OnSystemVariableChanged(string name, bool changed)
        {
            if (SystemVariableChanged != null)
                SystemVariableChanged(null, new SystemVariableChangedEventArgs { Name = name.ToUpperInvariant(), Changed = changed });
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static partial class Application
    {
        public static object GetSystemVariable(string name)
        {
            return ApplicationServices.Application.GetSystemVariable(name);
        }

        public static void SetSystemVariable(string name, object value)
        {
            ApplicationServices.Application.SetSystemVariable(name, value);
        }

        public static event SystemVariableChangedEventHandler SystemVariableChanged
        {
            add { ApplicationServices.Application.SystemVariableChanged += value; }
            remove { ApplicationServices.Application.SystemVariableChanged -= value; }
        }
    }

    public static partial class SystemObjects
    {
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>The host's named services and the modules it has loaded.</summary>
    public static partial class SystemObjects
    {
        static readonly ServiceDictionary services = new ServiceDictionary();
        static readonly DynamicLinker linker = new DynamicLinker();

        public static ServiceDictionary ServiceDictionary { get { return services; } }
        public static DynamicLinker DynamicLinker { get { return linker; } }
    }

    public partial class ServiceDictionary
    {
        readonly Dictionary<string, object> services = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public bool Contains(string name)
        {
            return services.ContainsKey(name);
        }
    }

    /// <summary>Loads the host's native modules; the console has none, so a load is only remembered.</summary>
    public partial class DynamicLinker
    {
        readonly List<string> modules = new List<string>();

        public bool LoadModule(string fileName, bool printIt, bool asCmd)
        {
            if (!modules.Contains(fileName))
                modules.Add(fileName);
            return true;
        }
    }
}

// Stand-in for the CAD host: its internal services that a user-interface layer calls (product
// subsets, colour theme, usage reporting, the customization events, start-up callbacks, tool
// palette groups, performance events, system variables by name). The console has no frame
// window, no customization editor and no usage reporting: those report that they are off.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.Internal
{
    public delegate void UiCallback();

    public delegate void ColorThemeChangedEventHandler(object sender, EventArgs e);

    /// <summary>The colour theme of the host's frame (system variable COLORTHEME: 0 dark, 1 light).</summary>
    public enum ColorThemeEnum
    {
        Dark,
        Light
    }

    public class ActiveThemeColor
    {
        static readonly ActiveThemeColor instance = new ActiveThemeColor();

        public event ColorThemeChangedEventHandler ColorThemeChanged;

        ActiveThemeColor()
        {
            ApplicationServices.Application.SystemVariableChanged += (sender, e) =>
            {
                if (e.Name == "COLORTHEME" && ColorThemeChanged != null)
                    ColorThemeChanged(this, EventArgs.Empty);
            };
        }

        public static ActiveThemeColor Instance()
        {
            return instance;
        }

        public static ColorThemeEnum CurrentTheme
        {
            get { return Convert.ToInt16(ApplicationServices.Application.GetSystemVariable("COLORTHEME")) == 0 ? ColorThemeEnum.Dark : ColorThemeEnum.Light; }
        }
    }

    /// <summary>The commands and system variables of the product subset: the stand-in is the full product.</summary>
    public static class SubSetting
    {
        public static bool IsCommandEnabled(string name)
        {
            return true;
        }

        public static bool IsSysVarEnabled(string name)
        {
            return true;
        }
    }

    /// <summary>Usage reporting; the stand-in reports nothing, so it is never operational.</summary>
    public class CipUtils
    {
        static readonly CipUtils instance = new CipUtils();

        public static CipUtils Instance()
        {
            return instance;
        }

        public bool IsOperational()
        {
            return false;
        }

        public void SetUaLaunchType(string launchType)
        {
        }

        public string getMacroString(string name)
        {
            return name;
        }

        public void WaypointReachedWithStringAtt(string waypoint, string state, string attribute, string value)
        {
        }
    }

    public static class DocumentWindowUtil
    {
        /// <summary>A new drawing window: the host's NEW command.</summary>
        public static void CreateNewDocumentWindow()
        {
            CadHost.Host.Send("_NEW\n");
        }
    }

    public static partial class Utils
    {
        static bool sysButtonsEnabled = true;

        /// <summary>The customization editor (CUI) is not part of the stand-in.</summary>
        public static bool IsCuiCommandEnabled
        {
            get { return false; }
        }

        /// <summary>The stand-in has no product activation, so it runs as a trial that can be purchased.</summary>
        public static bool IsT2P()
        {
            return true;
        }

        /// <summary>The purchase and activation dialog: the stand-in has none and says so.</summary>
        public static void ShowPADialog()
        {
            Console.WriteLine("** No purchase or activation dialog in the CAD host stand-in.");
        }

        public static bool IsOEM()
        {
            return false;
        }

        public static bool IsInStartup()
        {
            return false;
        }

        public static bool IsTextEditorActive()
        {
            return false;
        }

        public static bool IsNonDrawingDocumentDisabled()
        {
            return false;
        }

        public static string GetProductbrandingName()
        {
            return DatabaseServices.HostApplicationServices.Current.Product;
        }

        /// <summary>The one workspace of the stand-in is WSCURRENT.</summary>
        public static bool WorkspaceVisible(string name)
        {
            return string.Equals(name, ApplicationServices.Application.GetSystemVariable("WSCURRENT") as string, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Enables or disables the frame's system buttons.</summary>
        public static void EnableSysButtons(bool enable)
        {
            sysButtonsEnabled = enable;
        }

        /// <summary>An icon from the host's resources; the stand-in has none.</summary>
        public static System.Drawing.Icon GetAcadResourceIcon(string name)
        {
            return null;
        }

        /// <summary>The tool palette groups of a scheme; the stand-in has no tool palettes.</summary>
        public static void GetToolPaletteGroups(string scheme, out StringCollection groups)
        {
            groups = null;
        }

        /// <summary>Tells listeners that the status bar service is ready; the console has no status bar.</summary>
        public static void NotifyStatusBarServiceReady()
        {
        }

        /// <summary>The console has no user-interface start-up phase to defer to.</summary>
        public static bool RegisterStartupUiCallback(double delaySeconds, UiCallback callback, int timeout)
        {
            return false;
        }

        /// <summary>An angle in radians as the host shows it (degrees, invariant culture).</summary>
        public static string AngleToString(double radians)
        {
            return Runtime.Converter.RawAngleToString(radians);
        }

        /// <summary>A typed angle in degrees to radians; false when the text is not an angle.</summary>
        public static bool StringToAngle(string text, ref double radians)
        {
            double degrees;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out degrees))
                return false;
            radians = degrees * Math.PI / 180;
            return true;
        }
    }
}

namespace Autodesk.AutoCAD.Internal.Reactors
{
    public class WorkspaceEventArgs : EventArgs
    {
        public WorkspaceEventArgs(string name, Customization.Workspace workspace)
        {
            Name = name;
            Workspace = workspace;
        }

        public string Name { get; private set; }
        public Customization.Workspace Workspace { get; private set; }
    }

    public class CuiLoadEventArgs : EventArgs
    {
        public CuiLoadEventArgs(string currentWorkspaceName)
        {
            CurrentWorkspaceName = currentWorkspaceName;
        }

        public string CurrentWorkspaceName { get; private set; }
    }

    public delegate void WorkspaceEventHandler(object sender, WorkspaceEventArgs e);
    public delegate void LoadRibbonEventHandler(object sender, CuiLoadEventArgs e);

    /// <summary>Events of the host's customization: the stand-in has no customization editor, so they are never raised.</summary>
    public class CuiEventManager
    {
        static readonly CuiEventManager instance = new CuiEventManager();

        public event WorkspaceEventHandler WorkspaceRestore;
        public event WorkspaceEventHandler WorkspaceRibbonSave;
        public event LoadRibbonEventHandler LoadRibbon;

        public static CuiEventManager Instance()
        {
            return instance;
        }
    }

    public delegate void ApplicationMainWindowMovedEventHandler(object sender, EventArgs e);
    public delegate void ApplicationMainWindowSizedEventHandler(object sender, EventArgs e);

    /// <summary>Events of the host's main window: the console has none, so they are never raised.</summary>
    public class ApplicationEventManager
    {
        static readonly ApplicationEventManager instance = new ApplicationEventManager();

        public event ApplicationMainWindowMovedEventHandler ApplicationMainWindowMoved;
        public event ApplicationMainWindowSizedEventHandler ApplicationMainWindowSized;

        public static ApplicationEventManager Instance()
        {
            return instance;
        }
    }
}

namespace Autodesk.AutoCAD.Diagnostics
{
    /// <summary>The host's performance events, written as trace lines.</summary>
    public static class PERF_PROVIDER_AUTOCAD
    {
        public static void EventWriteStartRibbonTabSwitchEvent(string tabName)
        {
            System.Diagnostics.Trace.WriteLine("Start ribbon tab switch: " + tabName);
        }

        public static void EventWriteEndRibbonTabSwitchEvent(string tabName)
        {
            System.Diagnostics.Trace.WriteLine("End ribbon tab switch: " + tabName);
        }
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>A system variable by name.</summary>
    public class Variable
    {
        internal Variable(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public object Value
        {
            get { return ApplicationServices.Application.GetSystemVariable(Name); }
            set { ApplicationServices.Application.SetSystemVariable(Name, value); }
        }
    }

    public class VariableCollection
    {
        public Variable this[string name]
        {
            get { return new Variable(name); }
        }
    }

    public static partial class SystemObjects
    {
        static readonly VariableCollection variables = new VariableCollection();

        public static VariableCollection Variables { get { return variables; } }
    }

    public partial class CommandMethodAttribute
    {
        public string HelpTopic { get; private set; }

        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags, string helpTopic)
            : this(groupName, globalName, localizedNameId, flags)
        {
            HelpTopic = helpTopic;
        }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class Editor
    {
        /// <summary>True while no command runs.</summary>
        public bool IsQuiescent
        {
            get { return CadHost.Host.CommandStack.Count == 0; }
        }
    }
}

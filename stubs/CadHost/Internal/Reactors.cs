// Stand-in for the CAD host: its internal reactors (in-place text editor, UCS, view, property
// palette). The UCS and view events are raised when a plug-in or command changes them; the
// console has no in-place editor or property palette, so their events are never raised.
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Internal.Reactors
{
    public partial class IPEEventArgs : EventArgs
    {
        public enum IPEExitStatus
        {
            None = 0,
            MText = 1,
            MTextEdited = 2,
            Table = 3,
            TextString = 4,
            Text = 5,
            ExtraTextCreated = 6
        }

        public enum IPEMacroMode
        {
            IPEMode_Normal = 0,
            IPEMode_Macro = 1,
            IPEMode_Paused = 2
        }

        public Entity Entity { get; internal set; }
        public IPEExitStatus ExitStatus { get; internal set; }
    }

    public delegate void IPEEventHandler(object sender, IPEEventArgs e);

    /// <summary>The in-place text editor's events, and what a macro hands it to type.</summary>
    public partial class IPEEventManager
    {
        static readonly IPEEventManager instance = new IPEEventManager();

        public static IPEEventManager Instance()
        {
            return instance;
        }

        public event IPEEventHandler IPEWillStart;
        public event IPEEventHandler IPEEnded;

        internal string MacroString { get; private set; }
        internal int MacroMode { get; private set; }

        public void invokeSetIPEString(string text)
        {
            MacroString = text;
        }

        public void invokeSetIPEMacroMode(int mode)
        {
            MacroMode = mode;
        }
    }

    public partial class UcsEventArgs : EventArgs
    {
        public Matrix3d Matrix3dValue { get; internal set; }
    }

    public delegate void UcsEventHandler(object sender, UcsEventArgs e);

    /// <summary>Raised when the current UCS of the editor is set: first with the new one, then with the old.</summary>
    public partial class UcsEventManager
    {
        static readonly UcsEventManager manager = new UcsEventManager();

        public static UcsEventManager instance()
        {
            return manager;
        }

        public event UcsEventHandler UcsWillChange;
        public event UcsEventHandler UcsChanged;
        public event UcsEventHandler DynamicOriginUpdate;

        internal void OnUcsChange(Matrix3d oldUcs, Matrix3d newUcs)
        {
            if (UcsWillChange != null)
                UcsWillChange(this, new UcsEventArgs { Matrix3dValue = newUcs });
            if (UcsChanged != null)
                UcsChanged(this, new UcsEventArgs { Matrix3dValue = oldUcs });
        }
    }

    public partial class ViewChangeEventArgs : EventArgs
    {
        public int UsedX { get; internal set; }
        public int UsedY { get; internal set; }
    }

    public partial class ViewResizeEventArgs : EventArgs
    {
        public double UsedSX { get; internal set; }
        public double UsedSY { get; internal set; }
        public double UsedEX { get; internal set; }
        public double UsedEY { get; internal set; }
        public bool UsedSplit { get; internal set; }
    }

    public delegate void ViewFinalChangeEventHandler(object sender, ViewChangeEventArgs e);

    public delegate void ViewResizeEventHandler(object sender, ViewResizeEventArgs e);

    /// <summary>Raised when the current view has been set. The console has one viewport.</summary>
    public partial class ViewFinalChangeEventManager
    {
        static readonly ViewFinalChangeEventManager manager = new ViewFinalChangeEventManager();

        public static ViewFinalChangeEventManager Instance()
        {
            return manager;
        }

        public event ViewFinalChangeEventHandler SendViewFinalChange;
        public event ViewFinalChangeEventHandler SendViewportChanged;
        public event ViewFinalChangeEventHandler SendViewportCycled;
        public event ViewResizeEventHandler SendViewportsResized;

        internal void OnViewChanged()
        {
            if (SendViewFinalChange != null)
                SendViewFinalChange(this, new ViewChangeEventArgs());
        }
    }

    public partial class OPMObjectFilterEventArgs : EventArgs
    {
        public Guid EntityCLSID { get; internal set; }
        public string EntityName { get; internal set; }
    }

    public delegate void OPMObjectFilterEventHandler(object sender, OPMObjectFilterEventArgs e);

    /// <summary>The property palette's object filter; the console shows no palette.</summary>
    public partial class OPMObjectFilterEventManager
    {
        static readonly OPMObjectFilterEventManager manager = new OPMObjectFilterEventManager();

        public static OPMObjectFilterEventManager Instance()
        {
            return manager;
        }

        public event OPMObjectFilterEventHandler OPMObjectFilterChanged;
    }

    public partial class PropertyInspectorEventArgs : EventArgs
    {
        /// <summary>The property's identifier (an IAcPiPropertyIdentifier).</summary>
        public object Host { get; internal set; }
        public object Value { get; internal set; }
        public int Mode { get; internal set; }
    }

    public delegate void PropertyInspectorEventHandler(object sender, PropertyInspectorEventArgs e);

    /// <summary>A property set in the property palette; the console shows no palette.</summary>
    public partial class PropertyInspectorEventManager
    {
        static readonly PropertyInspectorEventManager manager = new PropertyInspectorEventManager();

        public static PropertyInspectorEventManager Instance()
        {
            return manager;
        }

        public event PropertyInspectorEventHandler PropertyValueChanged;
    }
}

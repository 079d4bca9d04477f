// Stand-in for the CAD host: its palette sets (dockable windows that hold the user-interface
// layer's controls) and their menus and events. The console shows no window: a palette set keeps
// its visuals, docking, size and style, and raises its state events when it is shown or hidden.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.Windows
{
    [Flags]
    public enum DockSides
    {
        None = 0,
        Left = 0x1000,
        Right = 0x2000,
        Top = 0x4000,
        Bottom = 0x8000
    }

    [Flags]
    public enum PaletteSetStyles
    {
        ShowPropertiesMenu = 0x10,
        ShowAutoHideButton = 0x2,
        ShowCloseButton = 0x8,
        NoTitleBar = 0x1000,
        AutoRollUp = 0x4000,
        SingleRowDock = 0x40000,
        SingleColNoHorzResize = 0x80000,
        SingleRowNoVertResize = 0x100000
    }

    public enum PaletteSetTitleBarLocation
    {
        Left,
        Right
    }

    public enum StateEventIndex
    {
        Show,
        Hide
    }

    /// <summary>The palette icon for the dark and the light colour theme.</summary>
    public enum ColorThemeEnum
    {
        kDark,
        kLight
    }

    public class PaletteSetStateEventArgs : EventArgs
    {
        public PaletteSetStateEventArgs(StateEventIndex newState)
        {
            NewState = newState;
        }

        public StateEventIndex NewState { get; private set; }
    }

    public class PaletteSetSizeEventArgs : EventArgs
    {
    }

    public class PalettePersistEventArgs : EventArgs
    {
    }

    public class PaletteSetHelpEventArgs : EventArgs
    {
    }

    public class PaletteShowDockBarEventArgs : EventArgs
    {
        public bool ShowDockBar { get; set; }
    }

    public class PaletteAddContextMenuEventArgs : EventArgs
    {
        public List<MenuItem> MenuItems { get; } = new List<MenuItem>();
        public List<int> RemoveMenuItems { get; } = new List<int>();
    }

    public delegate void PaletteSetStateEventHandler(object sender, PaletteSetStateEventArgs e);
    public delegate void PaletteSetSizeEventHandler(object sender, PaletteSetSizeEventArgs e);
    public delegate void PalettePersistEventHandler(object sender, PalettePersistEventArgs e);
    public delegate void PaletteSetHelpEventHandler(object sender, PaletteSetHelpEventArgs e);
    public delegate void PaletteShowDockBarEventHandler(object sender, PaletteShowDockBarEventArgs e);
    public delegate void PaletteAddContextMenuEventHandler(object sender, PaletteAddContextMenuEventArgs e);
    public delegate void PaletteSetDestroyEventHandler(object sender, EventArgs e);

    /// <summary>An item of a palette set's context menu.</summary>
    public class MenuItem
    {
        public MenuItem(string text)
        {
            Text = text;
        }

        public event EventHandler Click;

        public string Text { get; private set; }
        public bool Checked { get; set; }
        public Collection<MenuItem> MenuItems { get; } = new Collection<MenuItem>();
    }

    public class PaletteSet
    {
        static int lastHandle;

        bool visible;
        double width;
        double height;
        readonly Dictionary<string, object> visuals = new Dictionary<string, object>();
        readonly Dictionary<ColorThemeEnum, System.Drawing.Icon> themedIcons = new Dictionary<ColorThemeEnum, System.Drawing.Icon>();

        /// <summary>
        /// Only StateChanged is raised in this stub, from Visible; the others never fire here,
        /// while the host raises them as its window is resized, moved, saved or closed.
        /// </summary>
        public event PaletteSetStateEventHandler StateChanged;
        public event PaletteSetSizeEventHandler SizeChanged;
        public event EventHandler PaletteSetMoved;
        public event PalettePersistEventHandler Save;
        public event PalettePersistEventHandler Saving;
        public event PaletteSetDestroyEventHandler PaletteSetDestroy;
        public event PaletteAddContextMenuEventHandler PaletteAddContextMenu;
        public event PaletteShowDockBarEventHandler PaletteSetShowDockBar;
        public event EventHandler PaletteSetTitleBarLocationChange;
        public event PaletteSetHelpEventHandler Help;

        /// <summary>
        /// The command and the id are ignored in this stub, unlike the host, where the command
        /// shows the set and the id keys its saved settings; Handle is a counter from 1 upward, not
        /// a window.
        /// </summary>
        public PaletteSet(string name, string command, Guid id)
        {
            Name = name;
            Handle = new IntPtr(++lastHandle);
        }

        public string Name { get; set; }
        public IntPtr Handle { get; private set; }
        public DockSides Dock { get; set; }
        public DockSides DockEnabled { get; set; }
        public PaletteSetStyles Style { get; set; }
        public PaletteSetTitleBarLocation TitleBarLocation { get; set; }
        public System.Drawing.Icon Icon { get; set; }
        public System.Drawing.Size MinimumSize { get; set; }
        public bool RolledUp { get; set; }
        public bool AutoRollUp { get { return (Style & PaletteSetStyles.AutoRollUp) != 0; } }

        /// <summary>The window's size in device-independent units.</summary>
        public System.Windows.Size DeviceIndependentSize
        {
            get { return new System.Windows.Size(width, height); }
            set
            {
                width = value.Width;
                height = value.Height;
            }
        }

        /// <summary>The window's size in pixels (one pixel for one device-independent unit).</summary>
        public System.Drawing.Size Size
        {
            get { return new System.Drawing.Size((int)width, (int)height); }
            set
            {
                width = value.Width;
                height = value.Height;
            }
        }

        /// <summary>The size of the palette area: the window has no frame here, so the whole window.</summary>
        public System.Windows.Size PaletteSize
        {
            get { return DeviceIndependentSize; }
        }

        public virtual bool KeepFocus { get; set; }

        /// <summary>Showing or hiding raises StateChanged with Show or Hide.</summary>
        public virtual bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value)
                    return;
                visible = value;
                if (StateChanged != null)
                    StateChanged(this, new PaletteSetStateEventArgs(value ? StateEventIndex.Show : StateEventIndex.Hide));
            }
        }

        public void AddVisual(string name, System.Windows.Media.Visual control)
        {
            AddVisual(name, control, true);
        }

        /// <summary>
        /// bResizeToFit is ignored in this stub; in the host it sizes the control to fit the
        /// palette.
        /// </summary>
        public void AddVisual(string name, System.Windows.Media.Visual control, bool bResizeToFit)
        {
            visuals[name] = control;
        }

        /// <summary>
        /// An empty body in this stub, so nothing becomes transparent, unlike the host window.
        /// </summary>
        public void EnableTransparency(bool value)
        {
        }

        public void SetThemedIcon(System.Drawing.Icon icon, ColorThemeEnum theme)
        {
            themedIcons[theme] = icon;
        }

        /// <summary>
        /// An empty body in this stub, where the host lays out its dock sites again.
        /// </summary>
        public void RecalculateDockSiteLayout()
        {
        }
    }
}

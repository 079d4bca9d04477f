/*
 * Turns ribbon, quick access toolbar and application menu actions into commands for the active
 * document and into usage waypoints, and keeps the ribbon workspace in an XML file named by the
 * profile. Read and write share that file name and the serialized WSRibbonRoot shape. The
 * converters map customization enums to ribbon control enums and back, and the copy helpers fill a
 * saved WSRibbonRoot or panel reference from live ribbon state.
 */
namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Xml.Serialization;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.Customization;
    using Autodesk.AutoCAD.Internal;
    using Autodesk.AutoCAD.Internal.Windows;
    using Autodesk.Internal.Windows;

    using CuiAutoHideMode = Autodesk.AutoCAD.Customization.RibbonAutoHideMode;
    using RibbonAutoHideMode = Autodesk.Internal.Windows.RibbonAutoHideMode;

    /// <summary>
    /// Ribbon helpers: sending ribbon commands, usage logging, the workspace data kept in the
    /// profile, and conversions between customization settings and ribbon control settings.
    /// </summary>
    public static class RibbonUtil
    {
        /// <summary>
        /// Sends a command string from a ribbon item to the active document.
        /// </summary>
        public static void SendStringToExecute(string command, Autodesk.Windows.RibbonItem item, RibbonItemHost itemHost, bool echoCommand)
        {
            // Fixed arguments: activate true, wrapUpInactiveDoc false, fromUserInterface false,
            // and keepSelection and keepFocus false.
            SendStringToExecute(command, true, false, echoCommand, false, item, itemHost, false, false);
        }

        /// <summary>
        /// Sends a command string to the active document; with no active document nothing is
        /// sent. The item, where it lives and the three flags after the echo flag tell where the
        /// command comes from; the host's command line needs only the text.
        /// </summary>
        public static void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand,
            bool fromUserInterface, Autodesk.Windows.RibbonItem item, RibbonItemHost itemHost, bool keepSelection, bool keepFocus)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // An empty command is dropped like a missing document. Unlike Util.RunCommand, no
            // newline is appended, so the caller must end the string with its own terminator.
            if (doc == null || string.IsNullOrEmpty(command))
            {
                return;
            }
            doc.SendStringToExecute(command, activate, wrapUpInactiveDoc, echoCommand);
        }

        /// <summary>
        /// A WPF image of a bitmap; the bitmap's native handle is released afterwards.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource CreateBitmapSourceFromBitmap(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }
            // Each GetHbitmap call makes a new GDI handle that the Bitmap does not release.
            IntPtr handle = bitmap.GetHbitmap();
            try
            {
                // No palette, an empty rectangle for the whole bitmap, and empty size options for
                // its own size.
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // Runs in finally, so the handle is freed even when the conversion throws; the
                // return value is ignored.
                DeleteObject(handle);
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr handle);

        public static void LogRibbonExecutedCIPEvent(string command, string tabName, string panelName, bool fromHeader)
        {
            if (!CipUtils.Instance().IsOperational())
            {
                return;
            }
            // The location attribute joins tab and panel with a slash, so "Home" and "Draw" give
            // "Home/Draw"; fromHeader picks "HEADER" or "BODY".
            CipUtils.Instance().WaypointReachedWithStringAtt(
                CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_RIBBON_EXECUTED"),
                command,
                tabName + "/" + panelName,
                fromHeader ? "HEADER" : "BODY");
        }

        public static void LogQuickAccessToolbarExecutedCIPEvent(string itemId, string command)
        {
            if (!CipUtils.Instance().IsOperational())
            {
                return;
            }
            // The item id takes the place that the tab/panel path has in the ribbon waypoint.
            CipUtils.Instance().WaypointReachedWithStringAtt(
                CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_QAT_EXECUTED"), command, itemId, "QAT");
        }

        public static void LogApplicationMenuExecutedCIPEvent(string itemId, string command)
        {
            if (!CipUtils.Instance().IsOperational())
            {
                return;
            }
            CipUtils.Instance().WaypointReachedWithStringAtt(
                CipUtils.Instance().getMacroString("ACCIP_WAYPOINT_APPMENU_EXECUTED"), command, itemId, "APPMENU");
        }

        /// <summary>
        /// The ribbon workspace saved in the profile storage file, or null when there is none or
        /// it cannot be read.
        /// </summary>
        public static WSRibbonRoot ReadRibbonWorkspaceData()
        {
            string fileName = RibbonData.GetProfileStorageFilename();
            // A profile with no storage file name, or a file not yet written, gives null without
            // trying to read.
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return null;
            }
            try
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    // A new serializer is built on each call. XmlSerializer reports malformed XML
                    // as InvalidOperationException, caught below; errors from opening the file are
                    // not caught and reach the caller.
                    return (WSRibbonRoot)new XmlSerializer(typeof(WSRibbonRoot)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        public static void WriteRibbonWorkspaceData(WSRibbonRoot root)
        {
            string fileName = RibbonData.GetProfileStorageFilename();
            if (root == null || string.IsNullOrEmpty(fileName))
            {
                return;
            }
            // Creates any missing folders of the path; File.Create then replaces an existing file,
            // so a serializer failure can leave it partly written.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (FileStream stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(WSRibbonRoot)).Serialize(stream, root);
            }
        }

        /// <summary>
        /// Pairs by position: PanelButtons to CollapsePanels, PanelTitles to PanelContents, Tabs to
        /// AllPanels; anything else becomes None.
        /// </summary>
        public static RibbonAutoHideMode ConvertRibbonAutoHideMode(CuiAutoHideMode mode)
        {
            switch (mode)
            {
                case CuiAutoHideMode.PanelButtons:
                    return RibbonAutoHideMode.CollapsePanels;
                case CuiAutoHideMode.PanelTitles:
                    return RibbonAutoHideMode.PanelContents;
                case CuiAutoHideMode.Tabs:
                    return RibbonAutoHideMode.AllPanels;
                default:
                    return RibbonAutoHideMode.None;
            }
        }

        /// <summary>
        /// Inverse of the overload above, so each listed value survives a round trip, e.g.
        /// PanelTitles to PanelContents and back to PanelTitles.
        /// </summary>
        public static CuiAutoHideMode ConvertRibbonAutoHideMode(RibbonAutoHideMode mode)
        {
            switch (mode)
            {
                case RibbonAutoHideMode.CollapsePanels:
                    return CuiAutoHideMode.PanelButtons;
                case RibbonAutoHideMode.PanelContents:
                    return CuiAutoHideMode.PanelTitles;
                case RibbonAutoHideMode.AllPanels:
                    return CuiAutoHideMode.Tabs;
                default:
                    return CuiAutoHideMode.None;
            }
        }

        /// <summary>
        /// Turns the single-choice lock mode into flags; PositionAndSize sets both bits.
        /// </summary>
        public static RibbonLockModes ConvertRibbonLockModes(RibbonLockMode mode)
        {
            switch (mode)
            {
                case RibbonLockMode.Position:
                    return RibbonLockModes.LockedPosition;
                case RibbonLockMode.Size:
                    return RibbonLockModes.LockedSize;
                case RibbonLockMode.PositionAndSize:
                    return RibbonLockModes.LockedPosition | RibbonLockModes.LockedSize;
                default:
                    return RibbonLockModes.None;
            }
        }

        /// <summary>
        /// Reads only the two lock bits, so other bits are ignored; both set gives PositionAndSize,
        /// neither gives None.
        /// </summary>
        public static RibbonLockMode ConvertRibbonLockModes(RibbonLockModes modes)
        {
            bool position = (modes & RibbonLockModes.LockedPosition) != 0;
            bool size = (modes & RibbonLockModes.LockedSize) != 0;
            if (position && size)
            {
                return RibbonLockMode.PositionAndSize;
            }
            if (position)
            {
                return RibbonLockMode.Position;
            }
            return size ? RibbonLockMode.Size : RibbonLockMode.None;
        }

        /// <summary>
        /// Maps each listed style to the control style of the same name; unlisted values become
        /// None.
        /// </summary>
        public static Autodesk.Windows.RibbonPanelResizeStyle ConvertRibbonPanelResizeStyle(RibbonPanelResizeStyle style)
        {
            switch (style)
            {
                case RibbonPanelResizeStyle.NeverChangeImageSize:
                    return Autodesk.Windows.RibbonPanelResizeStyle.NeverChangeImageSize;
                case RibbonPanelResizeStyle.NeverHideText:
                    return Autodesk.Windows.RibbonPanelResizeStyle.NeverHideText;
                case RibbonPanelResizeStyle.NeverCollapse:
                    return Autodesk.Windows.RibbonPanelResizeStyle.NeverCollapse;
                default:
                    return Autodesk.Windows.RibbonPanelResizeStyle.None;
            }
        }

        /// <summary>
        /// A tab's aliases as a list, or null when it has none.
        /// </summary>
        public static Collection<string> GetAliases(AliasCollection aliases)
        {
            // A null or empty alias collection gives null, not an empty list. The List constructor
            // copies the aliases, so later changes to the AliasCollection do not show in the
            // result.
            if (aliases == null || aliases.Count == 0)
            {
                return null;
            }
            return new Collection<string>(new System.Collections.Generic.List<string>(aliases));
        }

        /// <summary>
        /// Takes the workspace's ribbon control settings (panel titles, auto-hide and lock modes)
        /// into the root that is saved.
        /// </summary>
        internal static void CopyRibbonControlProperties(RibbonWorkspace workspace, WSRibbonRoot root)
        {
            WSRibbonRoot source = workspace.WorkspaceRibbonRoot;
            // Returns when the workspace has no saved root or none is given; the reference check
            // skips copying a root onto itself.
            if (source == null || root == null || ReferenceEquals(source, root))
            {
                return;
            }
            root.ShowPanelTitleInHorizontalOrientation = source.ShowPanelTitleInHorizontalOrientation;
            root.ShowPanelTitleInVerticalOrientation = source.ShowPanelTitleInVerticalOrientation;
            root.AutoHideMode = source.AutoHideMode;
            root.LockMode = source.LockMode;
        }

        /// <summary>
        /// Stores a panel's place and state in its workspace reference, the inverse of how a
        /// workspace panel is laid out when its tab loads.
        /// </summary>
        public static void CopyRibbonPanelProperties(Autodesk.Windows.RibbonPanel panel, WSRibbonPanelSourceReference panelSource)
        {
            panelSource.Show = panel.IsVisible;
            // Only floating and docked are stored, taken from IsFloating.
            panelSource.Orientation = panel.IsFloating ? RibbonPanelOrient.Floating : RibbonPanelOrient.Docked;
            // The floating location is stored even for a docked panel; the int cast drops
            // fractions, so 120.7 becomes 120.
            panelSource.XCoordinate = (int)panel.InitialFloatingLocation.X;
            panelSource.YCoordinate = (int)panel.InitialFloatingLocation.Y;
            panelSource.FloatingGroup = panel.FloatingGroup;
            panelSource.FloatingOrder = panel.FloatingOrder;
            // Any orientation other than Horizontal is stored as Vertical.
            panelSource.FloatingOrientation = panel.FloatingOrientation == System.Windows.Controls.Orientation.Horizontal
                ? Autodesk.AutoCAD.Customization.Orientation.Horizontal
                : Autodesk.AutoCAD.Customization.Orientation.Vertical;
            // The panel's collapse priority is kept as the resize order.
            panelSource.PanelResizeOrder = panel.CollapseItemPriority;
        }
    }
}

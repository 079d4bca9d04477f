// Stand-in for the CAD host: its internal helpers that the macro recorder calls (the command
// stack, the entity order, command registration, the undo group, the property palette), on the
// one in-memory drawing and the host's command line.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CadHost;

namespace Autodesk.AutoCAD.Internal
{
    /// <summary>What a command name is taken by: a command of the host or of a plug-in, or one added at run time.</summary>
    [Flags]
    public enum CommandTypeFlags
    {
        None = 0,
        Native = 1,
        User = 2
    }

    public static partial class Utils
    {
        static bool undoGroupOpen;
        static bool dialogsAutomated;

        // ---- the command stack

        public static bool IsCommandActive(string name)
        {
            return Host.CommandStack.Any(f => Host.SameCommand(f.Name, name));
        }

        public static bool IsCommandReEntered(string name)
        {
            return Host.CommandStack.Count(f => Host.SameCommand(f.Name, name)) > 1;
        }

        public static bool IsInCommandStack(CommandFlags flags)
        {
            return Host.CommandStack.Any(f => (f.Flags & flags) != 0);
        }

        /// <summary>A command of the host itself (LINE, CIRCLE...), not one of a plug-in.</summary>
        public static bool IsCoreCommand(string name)
        {
            Host.Command command;
            return Host.Commands.TryGetValue(Host.CommandKey(name), out command) && command.Native != null && !Host.AddedCommands.ContainsKey(Host.CommandKey(name));
        }

        public static CommandTypeFlags IsCommandNameInUse(string name)
        {
            string key = Host.CommandKey(name);
            if (Host.AddedCommands.ContainsKey(key))
                return CommandTypeFlags.User;
            return Host.Commands.ContainsKey(key) ? CommandTypeFlags.Native : CommandTypeFlags.None;
        }

        /// <summary>The console has no temporary override keys.</summary>
        public static bool IsOverrideActive()
        {
            return false;
        }

        /// <summary>The stand-in keeps no command history.</summary>
        public static bool HistoryStatus()
        {
            return false;
        }

        // ---- commands added at run time

        public static void AddCommand(string groupName, string globalName, string localName, CommandFlags flags, CommandCallback callback)
        {
            Host.AddCommand(globalName, flags, () => callback());
        }

        public static void RemoveCommand(string groupName, string globalName)
        {
            Host.RemoveCommand(globalName);
        }

        /// <summary>
        /// Makes a command that calls a LISP function, or removes it (null function). The stand-in
        /// has no LISP, so running it fails.
        /// </summary>
        public static void RegisterLispCommand(string globalName, string lispFunction)
        {
            if (lispFunction == null)
                Host.RemoveCommand(globalName);
            else
                Host.AddCommand(globalName, CommandFlags.Modal, () =>
                {
                    throw new Runtime.Exception(ErrorStatus.NotApplicable, "No LISP function " + lispFunction);
                });
        }

        // ---- the undo group and dialogs

        /// <summary>Opens (true) or closes the undo group; opening returns false when one is already open.</summary>
        public static bool SetUndoMark(bool begin)
        {
            if (begin == undoGroupOpen)
                return false;
            undoGroupOpen = begin;
            return true;
        }

        public static void InitDialog(bool automated)
        {
            dialogsAutomated = automated;
        }

        // ---- the entities in drawing order

        public static ObjectId EntFirst()
        {
            var e = Host.AllEntities(Db).FirstOrDefault();
            return e == null ? ObjectId.Null : e.ObjectId;
        }

        public static ObjectId EntLast()
        {
            var e = Host.AllEntities(Db).LastOrDefault();
            return e == null ? ObjectId.Null : e.ObjectId;
        }

        public static ObjectId EntNext(ObjectId id, bool skipSubEntities)
        {
            var all = Host.AllEntities(Db).ToList();
            int index = all.FindIndex(e => e.ObjectId == id);
            return index < 0 || index + 1 >= all.Count ? ObjectId.Null : all[index + 1].ObjectId;
        }

        static Database Db
        {
            get { return Application.DocumentManager.MdiActiveDocument.Database; }
        }

        // ---- the pick-first selection

        public static bool ImpliedSelectionIsActive
        {
            get { return Application.DocumentManager.MdiActiveDocument.Editor.Implied.Count > 0; }
        }

        // ---- screen, viewports, palettes: not drawn in the console

        public static void FlushGraphics()
        {
        }

        public static void ViewportCycle()
        {
        }

        public static void ViewportChange(int x, int y)
        {
        }

        public static void ViewportResize(double startX, double startY, double endX, double endY, bool split)
        {
        }

        public static void SetPropertiesInDatabaseForTPPlayback(Guid toolId, bool set)
        {
        }

        /// <summary>The console has no property palette, so it knows no property to set.</summary>
        public static OPMStatus InvokeOpmSetPropertyValue(IAcPiPropertyIdentifier property, object value, ObjectIdCollection ids, Guid entityClassId, OPMModeFlags flags)
        {
            return OPMStatus.OPM_STATUS_PROPERTY_INVALID;
        }
    }

    /// <summary>Checks that the host's debug build reports; here they only return the condition.</summary>
    public static partial class DebugUtil
    {
        public static bool Verify(bool condition)
        {
            return condition;
        }

        public static bool Verify(bool condition, string message)
        {
            return condition;
        }

        public static void Assert(bool condition)
        {
        }

        public static void Assert(bool condition, string message)
        {
        }
    }

    // ---- the property palette's identifiers

    public partial interface IAcPiPropertyIdentifier
    {
        string Name { get; set; }
        ushort Type { get; set; }
        Guid ControlCLSID { get; set; }
        string Categories { get; set; }
        string ValueAsString { get; }
    }

    public partial class AcPiPropertyIdentifierClass : IAcPiPropertyIdentifier
    {
        public string Name { get; set; }
        public ushort Type { get; set; }
        public Guid ControlCLSID { get; set; }
        public string Categories { get; set; }
        public string ValueAsString { get; set; }
    }

    public partial interface IAcPpPalette
    {
        string Name { get; }
    }

    public partial interface IAcPpPaletteSet
    {
        int CurrentIndex { get; }
        IAcPpPalette GetPalette(int index);
    }

    /// <summary>The property palette set: the console shows none, so it holds no palette.</summary>
    public partial class AcPpPaletteSetClass : IAcPpPaletteSet
    {
        public int CurrentIndex { get { return -1; } }

        public IAcPpPalette GetPalette(int index)
        {
            return null;
        }
    }

    [Flags]
    public enum OPMModeFlags
    {
        OPM_MODE_ENT_SEL_OPTIONAL = 0,
        OPM_MODE_IS_ZERO_SEL = 1,
        OPM_MODE_DYNPROP_COMMAND = 2
    }

    public enum OPMStatus
    {
        OPM_STATUS_OK = 0,
        OPM_STATUS_PROPERTY_INVALID = 1,
        OPM_STATUS_INACTIVE_PROPERTY = 2,
        OPM_STATUS_NONCURRENT = 3,
        OPM_STATUS_SETVALUE_FAILED = 4,
        OPM_STATUS_SETVALUE_UNRECOVERABLE = 5
    }
}

namespace Autodesk.AutoCAD.Internal.Windows
{
    public partial class InfoBalloonEventArgs : EventArgs
    {
        public InfoBalloonEventArgs(string id, string category, string title, string content, string extendedContent, object hyperlink)
        {
            Id = id;
            Category = category;
            Title = title;
            Content = content;
            ExtendedContent = extendedContent;
        }

        public string Id { get; private set; }
        public string Category { get; private set; }
        public string Title { get; private set; }
        public string Content { get; private set; }
        public string ExtendedContent { get; private set; }
    }

    /// <summary>The host's notice balloons, shown on the console.</summary>
    public partial class InfoBalloonManager
    {
        static readonly InfoBalloonManager manager = new InfoBalloonManager();

        public static InfoBalloonManager GetManager()
        {
            return manager;
        }

        public void ShowInfoBalloon(InfoBalloonEventArgs e)
        {
            Console.WriteLine("** " + e.Category + ": " + e.Title + "\n   " + e.Content + "\n   " + e.ExtendedContent);
        }
    }
}

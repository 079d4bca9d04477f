// Stand-in for the CAD host: its command-line monitor. The editor's prompts report here what
// they asked and what the user answered (GetInput, the selection and pick-first events), as the
// host does for the macro recorder.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadHost;

namespace Autodesk.AutoCAD.Internal.PreviousInput
{
    /// <summary>The kind of input a prompt asks for.</summary>
    public enum InputModes
    {
        NullResponse = 0,
        eGetPoint = 1,
        eGetCorner = 2,
        eGet3dPoint = 3,
        eGetPointRange = 4,
        eGetDistance = 5,
        eGet2dDistance = 6,
        eGet3dDistance = 7,
        eGetDistRange = 8,
        eGetAngle = 9,
        eGetOrientation = 10,
        eGetHalfAngle = 11,
        eGetReal = 12,
        eGetInteger = 13,
        eGetScaleFactor = 14,
        eGetString = 15,
        eGetKeyword = 16,
        eGetColor = 17,
        /// <summary>An entity pick (GetEntity).</summary>
        EditEntSel = 18,
        /// <summary>A nested entity pick (GetNestedEntity).</summary>
        EditEntitySelectOrCommonKeywords = 19,
        /// <summary>How a distance was given: typed.</summary>
        Key = 20,
        /// <summary>How a distance was given: picked.</summary>
        Pick = 21
    }

    [Flags]
    public enum InputControlFlags
    {
        None = 0,
        /// <summary>The prompt takes a point with its Z.</summary>
        Accept3dCoordinates = 16384
    }

    public enum SelectionMode
    {
        Normal,
        Box,
        Window,
        Crossing,
        WindowPolygon,
        CrossingPolygon,
        Fence,
        Last,
        Previous,
        All,
        Group,
        Multiple
    }

    [Flags]
    public enum SelectFlags
    {
        None = 0,
        Pickfirst = 1,
        SinglePick = 2,
        ShowUndo = 4
    }

    public partial class GetInputEventArgs : EventArgs
    {
        public object Value { get; internal set; }
        public InputModes Mode { get; internal set; }
        public PromptStatus ReturnStatus { get; internal set; }
    }

    public delegate void GetInputEventHandler(object sender, GetInputEventArgs e);

    public partial class SelectOperationEventArgs : EventArgs
    {
        public SelectOperationEventArgs()
        {
            Points = new Point3dCollection();
            IsAdding = true;
        }

        public SelectionMode SelectionMode { get; internal set; }
        public SelectFlags SelectionFlags { get; internal set; }
        public Point3dCollection Points { get; private set; }
        public bool IsAdding { get; internal set; }
        public bool IsSubSelection { get; internal set; }
        public bool IsCrossingBox { get; internal set; }
        public bool IsCancel { get; internal set; }
        public string GroupName { get; internal set; }
    }

    public delegate void SelectOperationEventHandler(object sender, SelectOperationEventArgs e);

    public partial class InputStringEventArgs : EventArgs
    {
        public string Value { get; internal set; }
    }

    public delegate void InputStringEventHandler(object sender, InputStringEventArgs e);

    /// <summary>What the command line of one document is asking and was answered.</summary>
    public partial class CommandLineMonitor
    {
        public event GetInputEventHandler GetInput;
        public event EventHandler SelectWillStart;
        public event GetInputEventHandler SelectEnded;
        public event SelectOperationEventHandler SelectOperation;
        public event EventHandler PickfirstWillStart;
        public event EventHandler PickfirstEnded;
        public event InputStringEventHandler BeginSSGetCustomKeywordCallback;
        public event InputStringEventHandler EndSSGetCustomKeywordCallback;
        public event GetInputEventHandler GetDistanceWillStart;
        public event GetInputEventHandler GetDistanceEnded;
        public event GetInputEventHandler GetAngleWillStart;
        public event GetInputEventHandler GetAngleEnded;

        public string CurrentPrompt { get; private set; }
        public string CurrentKeywordsIn { get; private set; }
        public string CurrentInitgetKeywords { get { return CurrentKeywordsIn; } }
        public int CurrentInitgetFlags { get; private set; }
        public InputControlFlags CurrentInputControlFlags { get; private set; }
        public bool CurrentPointOutFlag { get; private set; }
        public string CurrentStringOut { get; private set; }
        public bool CurrentSSGetConsumedPickfirst { get; private set; }
        public bool CurrentSSGetIsManual { get; private set; }
        public int CurrentSSGetCount { get; private set; }
        public int LastNotifiedSSGetCount { get; private set; }
        public bool IsSelectionActive { get; private set; }
        public bool IsEntSelActive { get; private set; }

        /// <summary>A prompt was answered: what it asked and the answer (a point, number, keyword or text).</summary>
        internal void OnGetInput(InputModes mode, string prompt, string keywords, PromptStatus status, object value, string text)
        {
            CurrentPrompt = prompt;
            CurrentKeywordsIn = keywords ?? "";
            CurrentInitgetFlags = 0;
            CurrentInputControlFlags = mode == InputModes.eGetPoint || mode == InputModes.eGetCorner ? InputControlFlags.Accept3dCoordinates : InputControlFlags.None;
            CurrentPointOutFlag = value is Point3d;
            CurrentStringOut = text;
            var e = new GetInputEventArgs { Mode = mode, ReturnStatus = status, Value = value };
            bool distance = mode == InputModes.eGetDistance || mode == InputModes.eGetAngle;
            if (distance)
                (mode == InputModes.eGetDistance ? GetDistanceWillStart : GetAngleWillStart)?.Invoke(this, e);
            IsEntSelActive = mode == InputModes.EditEntSel || mode == InputModes.EditEntitySelectOrCommonKeywords;
            GetInput?.Invoke(this, e);
            IsEntSelActive = false;
            if (distance)
                (mode == InputModes.eGetDistance ? GetDistanceEnded : GetAngleEnded)?.Invoke(this, e);
        }

        /// <summary>
        /// A command is about to take the pick-first set: reported as the host reports objects
        /// picked at the command prompt, each a crossing pick box at its pick point, then added.
        /// </summary>
        internal void OnPickfirst(Editor ed, SelectionSet set)
        {
            PickfirstWillStart?.Invoke(this, EventArgs.Empty);
            foreach (var id in set.GetObjectIds())
            {
                var pick = new SelectOperationEventArgs { SelectionMode = SelectionMode.Crossing, SelectionFlags = SelectFlags.Pickfirst, IsCrossingBox = true };
                var at = Host.PickPoint((Autodesk.AutoCAD.DatabaseServices.Entity)id.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead));
                pick.Points.Add(at);
                pick.Points.Add(at);
                SelectOperation?.Invoke(this, pick);
            }
            ed.OnSelectionAdded(set);
            PickfirstEnded?.Invoke(this, EventArgs.Empty);
        }

        internal void OnSelectWillStart(string prompt)
        {
            CurrentPrompt = prompt;
            CurrentSSGetCount = LastNotifiedSSGetCount = 0;
            IsSelectionActive = true;
            SelectWillStart?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The answer to a selection prompt: all, last, previous, or each object picked (by handle or point) at a point on it.</summary>
        internal void OnSelectOperation(string answer, IList<Autodesk.AutoCAD.DatabaseServices.ObjectId> picked)
        {
            if (string.IsNullOrEmpty(answer))
                return;
            CurrentSSGetCount += picked.Count;
            LastNotifiedSSGetCount = CurrentSSGetCount;
            var e = new SelectOperationEventArgs();
            switch (answer.Trim().TrimStart('_').ToLowerInvariant())
            {
                case "all":
                    e.SelectionMode = SelectionMode.All;
                    break;
                case "last":
                    e.SelectionMode = SelectionMode.Last;
                    break;
                case "previous":
                case "p":
                    e.SelectionMode = SelectionMode.Previous;
                    break;
                default:
                    foreach (var id in picked)
                    {
                        var pick = new SelectOperationEventArgs { SelectionMode = SelectionMode.Box };
                        pick.Points.Add(Host.PickPoint((Autodesk.AutoCAD.DatabaseServices.Entity)id.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)));
                        SelectOperation?.Invoke(this, pick);
                    }
                    return;
            }
            SelectOperation?.Invoke(this, e);
        }

        internal void OnSelectEnded(PromptSelectionResult result)
        {
            CurrentSSGetIsManual = true;
            CurrentSSGetConsumedPickfirst = false;
            CurrentSSGetCount = result.Value == null ? 0 : result.Value.Count;
            LastNotifiedSSGetCount = CurrentSSGetCount;
            var ids = result.Value == null ? null : new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection(result.Value.GetObjectIds());
            var e = new GetInputEventArgs { Mode = InputModes.NullResponse, ReturnStatus = result.Status, Value = ids };
            IsSelectionActive = false;
            SelectEnded?.Invoke(this, e);
        }
    }

    public partial class CommandLineMonitorServices
    {
        static readonly CommandLineMonitorServices services = new CommandLineMonitorServices();
        readonly Dictionary<Document, CommandLineMonitor> monitors = new Dictionary<Document, CommandLineMonitor>();

        public static CommandLineMonitorServices Instance()
        {
            return services;
        }

        public CommandLineMonitor GetCommandLineMonitor(Document doc)
        {
            if (doc == null)
                return null;
            CommandLineMonitor monitor;
            if (!monitors.TryGetValue(doc, out monitor))
                monitors[doc] = monitor = new CommandLineMonitor();
            return monitor;
        }

        /// <summary>The console is in one language: a command's local name is its global name.</summary>
        public string GetLocalCommandName(string globalName)
        {
            return globalName;
        }

        public bool IsCurrentCommandTransparent()
        {
            return Host.CommandStack.Count > 0 && Host.CommandStack[Host.CommandStack.Count - 1].Transparent;
        }

        /// <summary>1 while a command runs, else 0.</summary>
        public int CommandActiveBits()
        {
            return Host.CommandStack.Count > 0 ? 1 : 0;
        }

        /// <summary>How many commands run one inside the other.</summary>
        public int CommandNestedDepth()
        {
            return Host.CommandStack.Count;
        }
    }
}

// Stand-in for the CAD host: the editor's prompts, answered from the host's input lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal.PreviousInput;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// Imitates the editor's prompts on a console. Each Get method reads one line through the
    /// host's AskPrompt, turns null into Cancel and an empty line into None, parses the rest, and
    /// passes the result through Prompted. GetSelection loops over lines, merging the ids that each
    /// answer picks until Enter, and keeps a non-empty result as the previous selection.
    /// </summary>
    public enum PromptStatus
    {
        None = 5000,
        Modeless = 5027,
        Other = 5028,
        OK = 5100,
        Keyword = -5005,
        Cancel = -5002,
        Error = -5001
    }

    public partial class PromptResult
    {
        public PromptStatus Status { get; internal set; }
        public string StringResult { get; internal set; }
    }

    public partial class PromptPointResult : PromptResult
    {
        public Point3d Value { get; internal set; }
    }

    public partial class PromptDoubleResult : PromptResult
    {
        public double Value { get; internal set; }
    }

    public partial class PromptIntegerResult : PromptResult
    {
        public int Value { get; internal set; }
    }

    public partial class PromptEntityResult : PromptResult
    {
        public ObjectId ObjectId { get; internal set; }
        public Point3d PickedPoint { get; internal set; }
    }

    public partial class PromptSelectionResult : PromptResult
    {
        public SelectionSet Value { get; internal set; }
    }

    public partial class PromptOptions
    {
        public PromptOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public bool AllowNone { get; set; }
    }

    public partial class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message)
        {
        }

        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
    }

    public partial class PromptEntityOptions : PromptOptions
    {
        public PromptEntityOptions(string message) : base(message)
        {
        }
    }

    public partial class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
        public bool SingleOnly { get; set; }
    }

    public partial class SelectedObject
    {
        internal SelectedObject(ObjectId id)
        {
            ObjectId = id;
        }

        public ObjectId ObjectId { get; private set; }
    }

    public partial class SelectionSet : IEnumerable<SelectedObject>
    {
        internal readonly List<ObjectId> Ids;

        internal SelectionSet(IEnumerable<ObjectId> ids)
        {
            Ids = ids.ToList();
        }

        public int Count { get { return Ids.Count; } }
        public SelectedObject this[int index] { get { return new SelectedObject(Ids[index]); } }
        public ObjectId[] GetObjectIds() { return Ids.ToArray(); }
        public IEnumerator<SelectedObject> GetEnumerator() { return Ids.Select(i => new SelectedObject(i)).GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class SelectionFilter
    {
        public SelectionFilter(TypedValue[] values)
        {
            Values = values;
        }

        internal TypedValue[] Values { get; private set; }
    }

    public partial class Editor
    {
        readonly Document document;

        internal Editor(Document document)
        {
            this.document = document;
        }

        public Document Document { get { return document; } }

        public void WriteMessage(string message, params object[] args)
        {
            Console.Write(args.Length == 0 ? message : string.Format(message, args));
        }

        public PromptPointResult GetPoint(string message)
        {
            return GetPoint(new PromptPointOptions(message));
        }

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            var r = new PromptPointResult();
            string line = CadHost.Host.AskPrompt(options.Message);
            Point3d p = new Point3d();
            // Any text that is not a point gives Keyword here, unlike AutoCAD, which returns
            // Keyword only for one of the prompt's keywords (or when arbitrary input is allowed)
            // and otherwise asks again.
            r.Status = line == null ? PromptStatus.Cancel : line.Length == 0 ? PromptStatus.None : CadHost.Host.TryParsePoint(line, out p) ? PromptStatus.OK : PromptStatus.Keyword;
            if (r.Status == PromptStatus.OK)
                r.Value = p;
            r.StringResult = line;
            return Prompted(r, InputModes.eGetPoint, options.Message);
        }

        public PromptResult GetString(string message)
        {
            string line = CadHost.Host.AskPrompt(message);
            // The whole line, spaces included, is the answer here, unlike AutoCAD, where a space
            // ends the input unless the options allow spaces.
            return Prompted(new PromptResult { Status = line == null ? PromptStatus.Cancel : PromptStatus.OK, StringResult = line }, InputModes.eGetString, message);
        }

        public PromptDoubleResult GetDouble(string message)
        {
            string line = CadHost.Host.AskPrompt(message);
            double d = 0;
            var r = new PromptDoubleResult { StringResult = line };
            // Text that is not a number gives Error here, unlike AutoCAD, which reports the bad
            // input and asks again.
            r.Status = line == null ? PromptStatus.Cancel : line.Length == 0 ? PromptStatus.None : double.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? PromptStatus.OK : PromptStatus.Error;
            if (r.Status == PromptStatus.OK)
                r.Value = d;
            return Prompted(r, InputModes.eGetReal, message);
        }

        public PromptEntityResult GetEntity(string message)
        {
            return GetEntity(new PromptEntityOptions(message));
        }

        /// <summary>Answered by "handle [x,y]" or a point on the entity.</summary>
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            string line = CadHost.Host.AskPrompt(options.Message);
            var r = new PromptEntityResult { StringResult = line, Status = line == null ? PromptStatus.Cancel : line.Length == 0 ? PromptStatus.None : PromptStatus.Error };
            if (r.Status != PromptStatus.Error)
                return Prompted(r, InputModes.EditEntSel, options.Message);
            var parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var entity = CadHost.Host.FindEntity(document.Database, parts[0]);
            Point3d at;
            if (entity == null && CadHost.Host.TryParsePoint(line, out at))
            {
                entity = CadHost.Host.EntityAt(document.Database, at);
                parts = new[] { parts[0], line };
            }
            if (entity == null)
                return Prompted(r, InputModes.EditEntSel, options.Message);
            r.Status = PromptStatus.OK;
            r.ObjectId = entity.ObjectId;
            r.PickedPoint = parts.Length > 1 ? CadHost.Host.ParsePoint(parts[1]) : CadHost.Host.PickPoint(entity);
            return Prompted(r, InputModes.EditEntSel, options.Message);
        }

        public PromptSelectionResult GetSelection()
        {
            return GetSelection(new PromptSelectionOptions(), null);
        }

        public PromptSelectionResult GetSelection(SelectionFilter filter)
        {
            return GetSelection(new PromptSelectionOptions(), filter);
        }

        public PromptSelectionResult GetSelection(PromptSelectionOptions options)
        {
            return GetSelection(options, null);
        }

        /// <summary>
        /// The host's selection prompt: answers ("all", "last", "previous", handles separated by
        /// spaces, a point on an entity, or "crossing" and two corners) add to the selection until
        /// Enter, or until one selects something when the options ask for a single pick; each is
        /// reported as a selection operation.
        /// </summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            string prompt = options.MessageForAdding ?? "Select objects: ";
            SelectionStarting(options);
            var monitor = CommandLineMonitorServices.Instance().GetCommandLineMonitor(document);
            var ids = new List<ObjectId>();
            while (!options.SingleOnly || ids.Count == 0)
            {
                string line = CadHost.Host.AskPrompt(prompt);
                if (line == null)
                    return SelectionEnded(null, new PromptSelectionResult { Status = PromptStatus.Cancel });
                if (line.Length == 0)
                    break;
                var picked = Crossing(line, filter) ?? CadHost.Host.Select(document.Database, line, filter == null ? null : filter.Values);
                monitor.OnSelectOperation(line, picked);
                ids.AddRange(picked.Where(i => !ids.Contains(i)));
                Console.WriteLine(picked.Count + " found, " + ids.Count + " total");
            }
            return SelectionEnded(null, Result(ids));
        }

        /// <summary>For "crossing", the objects in or across the box of the two corners asked next; else null.</summary>
        List<ObjectId> Crossing(string line, SelectionFilter filter)
        {
            if (!line.TrimStart('_').Equals("crossing", StringComparison.OrdinalIgnoreCase))
                return null;
            Point3d first, second;
            if (!CadHost.Host.TryParsePoint(CadHost.Host.AskPrompt("Specify first corner: ") ?? "", out first) || !CadHost.Host.TryParsePoint(CadHost.Host.AskPrompt("Specify opposite corner: ") ?? "", out second))
                return new List<ObjectId>();
            return CadHost.Host.Crossing(document.Database, first, second, filter == null ? null : filter.Values);
        }

        internal void OnSelectionAdded(SelectionSet set)
        {
            SelectionAdded?.Invoke(this, new SelectionAddedEventArgs { Selection = set });
        }

        public PromptSelectionResult SelectAll()
        {
            return SelectAll(null);
        }

        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            return Result(CadHost.Host.Select(document.Database, "all", filter == null ? null : filter.Values));
        }

        static PromptSelectionResult Result(List<ObjectId> ids)
        {
            if (ids.Count == 0)
                return new PromptSelectionResult { Status = PromptStatus.Error };
            CadHost.Host.PreviousSelection = ids;
            return new PromptSelectionResult { Status = PromptStatus.OK, Value = new SelectionSet(ids) };
        }
    }
}

// Stand-in for the CAD host: the editor's events around its prompts (raised by the prompts of
// EditorInput.cs, which also report to the command-line monitor), the pick-first selection, the
// current view and UCS, nested entity picks and CommandAsync's command version.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal.PreviousInput;
using Autodesk.AutoCAD.Internal.Reactors;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// Adds to the console editor a pick-first list, which SelectImplied filters for erased ids; a
    /// UCS matrix and a view record whose setters notify the internal UCS and view reactors; and
    /// nested picks, which either fall back to GetEntity or take the entity nearest a given point.
    /// Prompted and the selection helpers report an answer to the document's command-line monitor
    /// and then raise the matching editor events. EntityAt measures the distance to lines, circles,
    /// polyline segments or listed points, and keeps only entities within a tiny aperture.
    /// </summary>
    [Flags]
    public enum SelectionFlags
    {
        Normal = 0,
        SinglePick = 1
    }

    public partial class PromptPointResultEventArgs : EventArgs
    {
        public PromptPointResult Result { get; internal set; }
    }

    public delegate void PromptPointResultEventHandler(object sender, PromptPointResultEventArgs e);

    public partial class PromptSelectionOptionsEventArgs : EventArgs
    {
        public PromptSelectionOptions Options { get; internal set; }
    }

    public delegate void PromptSelectionOptionsEventHandler(object sender, PromptSelectionOptionsEventArgs e);

    public partial class PromptSelectionResultEventArgs : EventArgs
    {
        public PromptSelectionResult Result { get; internal set; }
    }

    public delegate void PromptSelectionResultEventHandler(object sender, PromptSelectionResultEventArgs e);

    public partial class PromptForSelectionEndingEventArgs : EventArgs
    {
        public SelectionFlags Flags { get; internal set; }
        public SelectionSet Selection { get; internal set; }
    }

    public delegate void PromptForSelectionEndingEventHandler(object sender, PromptForSelectionEndingEventArgs e);

    public partial class SelectionAddedEventArgs : EventArgs
    {
        public SelectionSet Selection { get; internal set; }
    }

    public delegate void SelectionAddedEventHandler(object sender, SelectionAddedEventArgs e);

    public partial class SelectionRemovedEventArgs : EventArgs
    {
        public SelectionSet Selection { get; internal set; }
        public ObjectIdCollection RemovedObjects { get; internal set; }
    }

    public delegate void SelectionRemovedEventHandler(object sender, SelectionRemovedEventArgs e);

    [Flags]
    public enum PointHistoryBits
    {
        None = 0,
        XPending = 1,
        YPending = 2
    }

    public partial class InputPointContext
    {
        public PointHistoryBits History { get; internal set; }
    }

    public partial class PointFilterEventArgs : EventArgs
    {
        public InputPointContext Context { get; internal set; }
    }

    public delegate void PointFilterEventHandler(object sender, PointFilterEventArgs e);

    public partial class PromptSelectionOptions
    {
        public bool AllowSubSelections { get; set; }
    }

    public partial class PromptNestedEntityOptions : PromptEntityOptions
    {
        public PromptNestedEntityOptions(string message) : base(message)
        {
        }

        public bool UseNonInteractivePickPoint { get; set; }
        public Point3d NonInteractivePickPoint { get; set; }
    }

    public partial class PromptNestedEntityResult : PromptEntityResult
    {
    }

    public partial class SelectionSet
    {
        public static SelectionSet FromObjectIds(ObjectId[] ids)
        {
            return new SelectionSet(ids);
        }
    }

    public partial class Editor
    {
        internal readonly List<ObjectId> Implied = new List<ObjectId>();
        Matrix3d ucs = Matrix3d.Identity;
        readonly ViewTableRecord view = new ViewTableRecord { CenterPoint = new Point2d(0, 0), Height = 100, Width = 100, ViewDirection = new Vector3d(0, 0, 1) };
        int commandVersion;

        public event PromptPointResultEventHandler PromptedForPoint;
        public event PromptPointResultEventHandler PromptedForCorner;
        public event PromptSelectionOptionsEventHandler PromptingForSelection;
        public event PromptSelectionResultEventHandler PromptedForSelection;
        public event PromptForSelectionEndingEventHandler PromptForSelectionEnding;
        /// <summary>
        /// The console's pick-first set only changes by SetImpliedSelection: SelectionAdded is raised
        /// when a command takes it (as for objects picked at the command prompt), SelectionRemoved never.
        /// </summary>
        public event SelectionAddedEventHandler SelectionAdded;
        public event SelectionRemovedEventHandler SelectionRemoved;
        /// <summary>The console has no point filters (.X, .Y); not raised.</summary>
        public event PointFilterEventHandler PointFilter;

        // ---- the pick-first selection

        public PromptSelectionResult SelectImplied()
        {
            var ids = Implied.Where(i => !i.IsErased).ToList();
            if (ids.Count == 0)
                return new PromptSelectionResult { Status = PromptStatus.Error };
            return new PromptSelectionResult { Status = PromptStatus.OK, Value = new SelectionSet(ids) };
        }

        public void SetImpliedSelection(SelectionSet selection)
        {
            SetImpliedSelection(selection == null ? new ObjectId[0] : selection.GetObjectIds());
        }

        public void SetImpliedSelection(ObjectId[] ids)
        {
            Implied.Clear();
            if (ids != null)
                Implied.AddRange(ids);
        }

        // ---- UCS and view

        public Matrix3d CurrentUserCoordinateSystem
        {
            get { return ucs; }
            set
            {
                var old = ucs;
                ucs = value;
                UcsEventManager.instance().OnUcsChange(old, value);
            }
        }

        public ViewTableRecord GetCurrentView()
        {
            return view.Copy();
        }

        public void SetCurrentView(ViewTableRecord value)
        {
            view.CenterPoint = value.CenterPoint;
            view.Height = value.Height;
            view.Width = value.Width;
            view.Target = value.Target;
            view.ViewDirection = value.ViewDirection;
            view.ViewTwist = value.ViewTwist;
            ViewFinalChangeEventManager.Instance().OnViewChanged();
        }

        /// <summary>The version of the next command's behaviour; the console's commands have one.</summary>
        public int InitCommandVersion(int version)
        {
            int old = commandVersion;
            commandVersion = version;
            return old;
        }

        // ---- nested entity picks

        /// <summary>Picks the entity at the given point, or asks for "handle [x,y]" as GetEntity does.</summary>
        public PromptNestedEntityResult GetNestedEntity(PromptNestedEntityOptions options)
        {
            if (!options.UseNonInteractivePickPoint)
            {
                var picked = GetEntity(options);
                return new PromptNestedEntityResult { Status = picked.Status, StringResult = picked.StringResult, ObjectId = picked.ObjectId, PickedPoint = picked.PickedPoint };
            }
            var entity = CadHost.Host.EntityAt(document.Database, options.NonInteractivePickPoint);
            var r = new PromptNestedEntityResult { Status = entity == null ? (options.AllowNone ? PromptStatus.None : PromptStatus.Error) : PromptStatus.OK, PickedPoint = options.NonInteractivePickPoint };
            if (entity != null)
                r.ObjectId = entity.ObjectId;
            return Prompted(r, InputModes.EditEntitySelectOrCommonKeywords, options.Message);
        }

        // ---- what the prompts report

        /// <summary>A prompt was answered: the command-line monitor hears of it, and of a point the editor's event.</summary>
        internal T Prompted<T>(T result, InputModes mode, string prompt) where T : PromptResult
        {
            object value = null;
            if (result.Status == PromptStatus.OK)
            {
                if (result is PromptPointResult)
                    value = ((PromptPointResult)(object)result).Value;
                else if (result is PromptDoubleResult)
                    value = ((PromptDoubleResult)(object)result).Value;
                else if (result is PromptEntityResult)
                    value = ((PromptEntityResult)(object)result).PickedPoint;
                else
                    value = result.StringResult;
            }
            else if (result.Status == PromptStatus.Keyword)
                value = result.StringResult;
            CommandLineMonitorServices.Instance().GetCommandLineMonitor(document).OnGetInput(mode, prompt, null, result.Status, value, result.StringResult);
            if (result is PromptPointResult && PromptedForPoint != null)
                PromptedForPoint(this, new PromptPointResultEventArgs { Result = (PromptPointResult)(object)result });
            return result;
        }

        internal void SelectionStarting(PromptSelectionOptions options)
        {
            CommandLineMonitorServices.Instance().GetCommandLineMonitor(document).OnSelectWillStart(options.MessageForAdding);
            if (PromptingForSelection != null)
                PromptingForSelection(this, new PromptSelectionOptionsEventArgs { Options = options });
        }

        internal PromptSelectionResult SelectionEnded(string answer, PromptSelectionResult result)
        {
            var monitor = CommandLineMonitorServices.Instance().GetCommandLineMonitor(document);
            monitor.OnSelectOperation(answer, result.Value == null ? new ObjectId[0] : result.Value.GetObjectIds());
            if (PromptForSelectionEnding != null)
                PromptForSelectionEnding(this, new PromptForSelectionEndingEventArgs { Flags = SelectionFlags.Normal, Selection = result.Value });
            monitor.OnSelectEnded(result);
            if (PromptedForSelection != null)
                PromptedForSelection(this, new PromptSelectionResultEventArgs { Result = result });
            return result;
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A view: the part of the drawing the screen would show.</summary>
    public partial class ViewTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public Point3d Target { get; set; }
        public Vector3d ViewDirection { get; set; }
        public double ViewTwist { get; set; }
        public bool IsPaperspaceView { get; set; }

        internal ViewTableRecord Copy()
        {
            return new ViewTableRecord { CenterPoint = CenterPoint, Height = Height, Width = Width, Target = Target, ViewDirection = ViewDirection, ViewTwist = ViewTwist, IsPaperspaceView = IsPaperspaceView };
        }
    }
}

namespace CadHost
{
    public static partial class Host
    {
        /// <summary>The entity that passes through the point (within a small pick distance), nearest first.</summary>
        public static Entity EntityAt(Database db, Point3d point)
        {
            const double aperture = 1e-6;
            return AllEntities(db).Select(e => new { e, d = DistanceTo(e, point) }).Where(x => x.d <= aperture).OrderBy(x => x.d).Select(x => x.e).FirstOrDefault();
        }

        static double DistanceTo(Entity e, Point3d p)
        {
            var line = e as Line;
            if (line != null)
                return SegmentDistance(line.StartPoint, line.EndPoint, p);
            var circle = e as Circle;
            if (circle != null)
                return Math.Abs(circle.Center.DistanceTo(p) - circle.Radius);
            var points = e.ListPoints().ToList();
            double best = points.Count == 0 ? double.MaxValue : points.Min(q => q.DistanceTo(p));
            if (e is Polyline || e is Polyline3d)
                for (int i = 0; i + 1 < points.Count; i++)
                    best = Math.Min(best, SegmentDistance(points[i], points[i + 1], p));
            return best;
        }

        static double SegmentDistance(Point3d a, Point3d b, Point3d p)
        {
            var ab = a.GetVectorTo(b);
            double length2 = ab.X * ab.X + ab.Y * ab.Y + ab.Z * ab.Z;
            double t = length2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * ab.X + (p.Y - a.Y) * ab.Y + (p.Z - a.Z) * ab.Z) / length2));
            return a.Add(ab * t).DistanceTo(p);
        }
    }
}

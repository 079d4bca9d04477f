// Stand-in for the CAD host: the COM view of the application, its documents and their
// collections (blocks, layers, selection sets) and the prompting Utility object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD
{
    public partial class AcadApplication : IAcadApplication
    {
        static AcadApplication instance;
        static bool visible = true;

        /// <summary>The running host's one application object.</summary>
        internal static AcadApplication Instance { get { return instance ?? (instance = new AcadApplicationClass()); } }

        public AcadDocument ActiveDocument
        {
            get { return AcadDocument.Of(CadApplication.DocumentManager.MdiActiveDocument); }
            set { CadApplication.DocumentManager.MdiActiveDocument = value.Document; }
        }

        /// <summary>
        /// Only a flag stored once for every instance: setting it shows or hides no window, whereas
        /// in the host Visible shows or hides the application window.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary>
        /// A fixed string, whatever is running; the host reports the version of the running
        /// application.
        /// </summary>
        public string Version { get { return "24.0s"; } }

        /// <summary>Makes the helper objects the code asks for by their programmatic id (a colour).</summary>
        public object GetInterfaceObject(string progId)
        {
            // Only colour ids are served and any other id throws, whereas the host creates an
            // object for any registered programmatic id it can load.
            if (progId.IndexOf(".AcCmColor", StringComparison.OrdinalIgnoreCase) >= 0)
                return new AcadAcCmColor();
            throw new COMException("Problem in loading application");
        }

        public AcadState GetAcadState()
        {
            return new AcadState();
        }

        // The view on screen is not rebuilt: zooms and updates change nothing in the drawing.
        public void ZoomExtents() { }
        public void ZoomAll() { }
        public void ZoomWindow(object lowerLeft, object upperRight) { }
        public void ZoomCenter(object center, double magnify) { }
        public void Update() { }
    }

    /// <summary>Reaches the running host's application, as connecting to the running host does.</summary>
    public partial class AcadApplicationClass : AcadApplication
    {
    }

    public partial class AcadState
    {
        /// <summary>The stand-in runs one command at a time: between calls it is always idle.</summary>
        public bool IsQuiescent { get { return true; } }
    }

    public partial class AcadDocument
    {
        static readonly Dictionary<Database, AcadDocument> views = new Dictionary<Database, AcadDocument>();
        AcadSelectionSets selectionSets;

        internal Database Database { get; private set; }

        internal Document Document
        {
            get { return CadApplication.DocumentManager.Documents.FirstOrDefault(d => d.Database == Database); }
        }

        internal static AcadDocument Of(Document document)
        {
            return document == null ? null : Of(document.Database);
        }

        internal static AcadDocument Of(Database db)
        {
            if (db == null)
                return null;
            AcadDocument doc;
            if (!views.TryGetValue(db, out doc))
                views[db] = doc = new AcadDocument { Database = db };
            return doc;
        }

        public string Name { get { return Document == null ? "" : System.IO.Path.GetFileName(Document.Name); } }
        public string FullName { get { return Database.Filename ?? ""; } }
        public AcadModelSpace ModelSpace { get { return (AcadModelSpace)AcadObject.Wrap(Database.ModelSpaceRecord); } }
        public AcadBlocks Blocks { get { return new AcadBlocks(Database); } }
        public AcadLayers Layers { get { return new AcadLayers(Database); } }
        public AcadSelectionSets SelectionSets { get { return selectionSets ?? (selectionSets = new AcadSelectionSets(this)); } }
        public AcadUtility Utility { get { return new AcadUtility(this); } }

        AcadViewport activeViewport;

        /// <summary>The view's settings, kept as set (nothing is shown on screen).</summary>
        public AcadViewport ActiveViewport
        {
            get { return activeViewport ?? (activeViewport = new AcadViewport()); }
            set { activeViewport = value; }
        }

        public AcadLayer ActiveLayer
        {
            get { return (AcadLayer)AcadObject.Wrap(Database.Clayer.Target); }
            set { Database.Clayer = value.Target.ObjectId; }
        }

        public AcadObject HandleToObject(string handle)
        {
            var id = Database.GetObjectId(false, new Handle(Convert.ToInt64(handle, 16)), 0);
            if (id.IsErased)
                throw new COMException("Object was erased");
            return AcadObject.Wrap(id.Target);
        }

        public void SetVariable(string name, object value)
        {
            CadApplication.SetSystemVariable(name, value);
        }
    }

    public partial class AcadViewport
    {
        public object Direction { get; set; } = new double[] { 0, 0, 1 };
    }

    public partial class AcadBlocks : IEnumerable
    {
        readonly Database db;

        internal AcadBlocks(Database db)
        {
            this.db = db;
        }

        BlockTable Table { get { return (BlockTable)db.BlockTableId.Target; } }

        public int Count { get { return Table.Count(); } }

        public AcadBlock Item(object index)
        {
            if (index is string)
            {
                var record = Table.Find((string)index);
                if (record == null)
                    throw new COMException("Key not found");
                return (AcadBlock)AcadObject.Wrap(record);
            }
            return (AcadBlock)AcadObject.Wrap(Table.ElementAt(Convert.ToInt32(index)).Target);
        }

        public AcadBlock Add(object insertionPoint, string name)
        {
            var record = Table.Find(name) as BlockTableRecord;
            if (record == null)
            {
                record = new BlockTableRecord { Name = name, Origin = AcadObject.ToPoint(insertionPoint) };
                Table.Add(record);
            }
            return (AcadBlock)AcadObject.Wrap(record);
        }

        public IEnumerator GetEnumerator()
        {
            return Table.Select(id => AcadObject.Wrap(id.Target)).ToList().GetEnumerator();
        }
    }

    public partial class AcadLayers : IEnumerable
    {
        readonly Database db;

        internal AcadLayers(Database db)
        {
            this.db = db;
        }

        LayerTable Table { get { return (LayerTable)db.LayerTableId.Target; } }

        public int Count { get { return Table.Count(); } }

        public AcadLayer Item(object index)
        {
            if (index is string)
            {
                var record = Table.Find((string)index);
                if (record == null)
                    throw new COMException("Key not found");
                return (AcadLayer)AcadObject.Wrap(record);
            }
            return (AcadLayer)AcadObject.Wrap(Table.ElementAt(Convert.ToInt32(index)).Target);
        }

        /// <summary>Adds the layer, or returns the one of that name that is there already.</summary>
        public AcadLayer Add(string name)
        {
            var record = Table.Find(name);
            if (record == null)
            {
                record = new LayerTableRecord { Name = name };
                Table.Add(record);
            }
            return (AcadLayer)AcadObject.Wrap(record);
        }

        public IEnumerator GetEnumerator()
        {
            return Table.Select(id => AcadObject.Wrap(id.Target)).ToList().GetEnumerator();
        }
    }

    public partial class AcadLayer : AcadObject
    {
        LayerTableRecord Record { get { return (LayerTableRecord)Target; } }

        public override string ObjectName { get { return "AcDbLayerTableRecord"; } }

        public string Name
        {
            get { return Record.Name; }
            set { Record.Name = value; }
        }

        public bool LayerOn
        {
            get { return !Record.IsOff; }
            set { Record.IsOff = !value; }
        }

        public bool Freeze
        {
            get { return Record.IsFrozen; }
            set { Record.IsFrozen = value; }
        }

        public bool Lock
        {
            get { return Record.IsLocked; }
            set { Record.IsLocked = value; }
        }

        public ACAD_COLOR color
        {
            get { return (ACAD_COLOR)Record.Color.ColorIndex; }
            set { Record.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)value); }
        }

        AcadAcCmColor trueColor;

        /// <summary>The colour as set; an index colour is kept on the layer as well.</summary>
        public AcadAcCmColor TrueColor
        {
            get
            {
                if (trueColor != null)
                    return trueColor;
                return new AcadAcCmColor { ColorMethod = AcColorMethod.acColorMethodByACI, ColorIndex = color };
            }
            set
            {
                // A colour given by RGB or colour book stays on this wrapper only and never
                // reaches the layer record; only an index colour is written through. In the host,
                // every true colour set here changes the layer itself.
                trueColor = value;
                if (value.ColorMethod == AcColorMethod.acColorMethodByACI)
                    color = value.ColorIndex;
            }
        }

        /// <summary>
        /// Linetype and Lineweight are kept on this wrapper only and leave the layer record as it
        /// was, whereas in the host setting them changes the layer.
        /// </summary>
        public string Linetype { get; set; } = "Continuous";
        public ACAD_LWEIGHT Lineweight { get; set; } = ACAD_LWEIGHT.acLnWtByLwDefault;
    }

    public partial class AcadSelectionSets : IEnumerable
    {
        readonly AcadDocument document;
        internal readonly List<AcadSelectionSet> Sets = new List<AcadSelectionSet>();

        internal AcadSelectionSets(AcadDocument document)
        {
            this.document = document;
        }

        public int Count { get { return Sets.Count; } }

        public AcadSelectionSet Item(object index)
        {
            return ComCollection.Item(Sets, index, s => s.Name);
        }

        /// <summary>A new named set; the name must not be in use, as in the host.</summary>
        public AcadSelectionSet Add(string name)
        {
            if (Sets.Any(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new COMException("Duplicate record name");
            var set = new AcadSelectionSet(document, this, name);
            Sets.Add(set);
            return set;
        }

        public IEnumerator GetEnumerator()
        {
            return Sets.ToList().GetEnumerator();
        }
    }

    public partial class AcadSelectionSet : IEnumerable
    {
        readonly AcadDocument document;
        readonly AcadSelectionSets owner;
        internal readonly List<DBObject> Items = new List<DBObject>();

        internal AcadSelectionSet(AcadDocument document, AcadSelectionSets owner, string name)
        {
            this.document = document;
            this.owner = owner;
            Name = name;
        }

        public string Name { get; private set; }
        public int Count { get { return Items.Count; } }

        public AcadEntity Item(object index)
        {
            return (AcadEntity)AcadObject.Wrap(Items[Convert.ToInt32(index)]);
        }

        /// <summary>Selects by window, crossing, fence, previous, last or all, with the filter applied.</summary>
        public void Select(AcSelect mode, object point1, object point2, object filterType, object filterData)
        {
            var filter = ComSelection.Filter(filterType, filterData);
            IEnumerable<Entity> chosen;
            switch (mode)
            {
                case AcSelect.acSelectionSetWindow:
                case AcSelect.acSelectionSetCrossing:
                    chosen = ComSelection.InWindow(document.Database, AcadObject.ToPoint(point1), AcadObject.ToPoint(point2), mode == AcSelect.acSelectionSetCrossing);
                    break;
                case AcSelect.acSelectionSetPrevious:
                    chosen = CadHost.Host.Select(document.Database, "previous", null).Select(i => (Entity)i.Target);
                    break;
                case AcSelect.acSelectionSetLast:
                    chosen = CadHost.Host.Select(document.Database, "last", null).Select(i => (Entity)i.Target);
                    break;
                case AcSelect.acSelectionSetAll:
                    chosen = CadHost.Host.AllEntities(document.Database);
                    break;
                default:
                    throw new COMException("Invalid argument Mode in Select");
            }
            Add(chosen.Where(e => filter == null || CadHost.SelectionRules.Matches(e, filter)));
        }

        /// <summary>Selects along a fence, or inside (or inside and crossing) a polygon given as x,y,z triples.</summary>
        public void SelectByPolygon(AcSelect mode, object pointsList, object filterType, object filterData)
        {
            var xyz = AcadObject.ToArray(pointsList);
            var polygon = new List<Point3d>();
            for (int i = 0; i + 2 < xyz.Length; i += 3)
                polygon.Add(new Point3d(xyz[i], xyz[i + 1], 0));
            var filter = ComSelection.Filter(filterType, filterData);
            if (mode != AcSelect.acSelectionSetFence && mode != AcSelect.acSelectionSetWindowPolygon && mode != AcSelect.acSelectionSetCrossingPolygon)
                throw new COMException("Invalid argument Mode in SelectByPolygon");
            var chosen = ComSelection.ByPolygon(document.Database, polygon, mode == AcSelect.acSelectionSetFence, mode == AcSelect.acSelectionSetCrossingPolygon);
            Add(chosen.Where(e => filter == null || CadHost.SelectionRules.Matches(e, filter)));
        }

        public void Select(AcSelect mode)
        {
            Select(mode, null, null, null, null);
        }

        /// <summary>Prompts for a selection (all, last, previous or handles), with the filter applied.</summary>
        public void SelectOnScreen(object filterType, object filterData)
        {
            // A typed line stands in for picking on screen. An empty line (Enter) returns and
            // leaves the set as it was, and a cancelled prompt throws.
            string line = CadHost.Host.Ask("Select objects: ");
            if (line == null)
                throw new COMException("Selection cancelled");
            if (line.Length == 0)
                return;
            var ids = CadHost.Host.Select(document.Database, line, ComSelection.Filter(filterType, filterData));
            Add(ids.Select(i => (Entity)i.Target));
        }

        public void SelectOnScreen()
        {
            SelectOnScreen(null, null);
        }

        void Add(IEnumerable<Entity> entities)
        {
            foreach (var e in entities)
                if (!Items.Contains(e))
                    Items.Add(e);
            CadHost.Host.PreviousSelection = Items.Select(o => o.ObjectId).ToList();
        }

        public void AddItems(object items)
        {
            Add(((Array)items).Cast<AcadObject>().Select(o => (Entity)o.Target));
        }

        public void RemoveItems(object items)
        {
            foreach (AcadObject o in (Array)items)
                Items.Remove(o.Target);
        }

        public void Clear()
        {
            Items.Clear();
        }

        /// <summary>Erases every object of the set from the drawing.</summary>
        public void Erase()
        {
            foreach (var o in Items)
                o.Erase();
            Items.Clear();
        }

        public void Delete()
        {
            owner.Sets.Remove(this);
        }

        /// <summary>
        /// Highlight and Update draw nothing, whereas the host highlights the set's objects and
        /// redraws them.
        /// </summary>
        public void Highlight(bool on) { }
        public void Update() { }

        public IEnumerator GetEnumerator()
        {
            return Items.Select(AcadObject.Wrap).ToList().GetEnumerator();
        }
    }

    /// <summary>Selection helpers of the COM view: the filter arrays and window tests.</summary>
    internal static class ComSelection
    {
        internal static TypedValue[] Filter(object filterType, object filterData)
        {
            if (filterType == null || filterData == null)
                return null;
            var codes = ((Array)filterType).Cast<object>().Select(Convert.ToInt32).ToArray();
            var values = ((Array)filterData).Cast<object>().ToArray();
            return codes.Select((c, i) => new TypedValue(c, values[i])).ToArray();
        }

        /// <summary>Fence: crossing the open run of points; window polygon: wholly inside;
        /// crossing polygon: inside or crossing its edges.</summary>
        internal static IEnumerable<Entity> ByPolygon(Database db, List<Point3d> polygon, bool fence, bool crossing)
        {
            var edges = new List<Piece>();
            for (int i = 0; i + 1 < polygon.Count; i++)
                edges.Add(Piece.Segment(polygon[i], polygon[i + 1]));
            if (!fence && polygon.Count > 2)
                edges.Add(Piece.Segment(polygon[polygon.Count - 1], polygon[0]));
            foreach (var e in CadHost.Host.AllEntities(db).ToList())
            {
                var shape = ComGeometry.Shape(e);
                bool crosses = ComGeometry.Intersect(shape, edges, false, false).Count > 0;
                if (fence)
                {
                    if (crosses)
                        yield return e;
                    continue;
                }
                var box = ComGeometry.Extents(shape);
                if (box == null)
                    continue;
                bool inside = shape.All(p => ComGeometry.Inside(polygon, p.A) && ComGeometry.Inside(polygon, p.B));
                if ((inside && !crosses) || (crossing && (crosses || inside)))
                    yield return e;
            }
        }

        /// <summary>Window: wholly inside; crossing: inside or crossing the window's edges.</summary>
        internal static IEnumerable<Entity> InWindow(Database db, Point3d a, Point3d b, bool crossing)
        {
            double x0 = Math.Min(a.X, b.X), x1 = Math.Max(a.X, b.X), y0 = Math.Min(a.Y, b.Y), y1 = Math.Max(a.Y, b.Y);
            foreach (var e in CadHost.Host.AllEntities(db).ToList())
            {
                var shape = ComGeometry.Shape(e);
                var box = ComGeometry.Extents(shape);
                if (box == null)
                {
                    // An unbounded line (xline, ray) is taken by a crossing window it passes through.
                    if (crossing && shape.Count > 0 && ComGeometry.CrossesBox(shape, x0, y0, x1, y1))
                        yield return e;
                    continue;
                }
                bool inside = box[0].X >= x0 && box[1].X <= x1 && box[0].Y >= y0 && box[1].Y <= y1;
                if (inside || (crossing && ComGeometry.CrossesBox(shape, x0, y0, x1, y1)))
                    yield return e;
            }
        }
    }

    public partial class AcadUtility
    {
        readonly AcadDocument document;

        internal AcadUtility(AcadDocument document)
        {
            this.document = document;
        }

        static string Message(object prompt)
        {
            return prompt is string ? (string)prompt : "";
        }

        /// <summary>Reads a line; Enter or cancel fail as the host's COM prompts do.</summary>
        string Read(object prompt)
        {
            string line = CadHost.Host.Ask(Message(prompt));
            if (line == null)
                throw new COMException("Method of object 'IAcadUtility' failed: cancelled");
            if (line.Length == 0)
                throw new COMException("Null input");
            return line;
        }

        public object GetPoint(object basePoint, object prompt)
        {
            // The base point is ignored, so no rubber-band line is drawn from it as in the host,
            // and the point must be typed rather than picked.
            string line = Read(prompt);
            Point3d p;
            if (!CadHost.Host.TryParsePoint(line, out p))
                throw new COMException("User input is a keyword");
            return AcadObject.FromPoint(p);
        }

        public void GetEntity(out object entity, out object pickedPoint, object prompt)
        {
            string line = Read(prompt);
            var parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var e = CadHost.Host.FindEntity(document.Database, parts[0]);
            Point3d at;
            if (e == null && CadHost.Host.TryParsePoint(line, out at))
            {
                e = CadHost.Host.EntityAt(document.Database, at);
                parts = new[] { parts[0], line };
            }
            if (e == null)
                throw new COMException("Nothing selected");
            entity = AcadObject.Wrap(e);
            pickedPoint = AcadObject.FromPoint(parts.Length > 1 ? CadHost.Host.ParsePoint(parts[1]) : e.ListPoints().FirstOrDefault());
        }

        public string GetString(int hasSpaces, object prompt)
        {
            // hasSpaces is ignored and the whole line comes back, spaces included; in the host a
            // zero value ends the input at the first space.
            string line = CadHost.Host.Ask(Message(prompt));
            if (line == null)
                throw new COMException("Method of object 'IAcadUtility' failed: cancelled");
            return line;
        }
    }
}

// Stand-in for the CAD host: its own editing commands that plug-ins send to the command line
// (PEDIT with Multiple/Join/Close, JOIN, EXPLODE, UNGROUP, BLOCKEDITLOCK, LAYWALK, -BOUNDARY), each done
// for real on the in-memory drawing, with its prompts answered from the input lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CadHost
{
    public static partial class Host
    {
        /// <summary>Registers the editing commands (called when a drawing is opened).</summary>
        internal static void AddEditingNatives()
        {
            // PEDIT offers only Close, Open and Join here. The host's PEDIT also offers Width,
            // Edit vertex, Fit, Spline, Decurve, Ltype gen, Reverse and Undo.
            AddNative("PEDIT", Pedit);
            AddNative("JOIN", JoinCommand);
            AddNative("EXPLODE", ExplodeCommand);
            AddNative("UNGROUP", UngroupCommand);
            Commands["JOIN"].TakesPickfirst = Commands["EXPLODE"].TakesPickfirst = true;
            AddNative("BLOCKEDITLOCK", () => SetVariableCommand("BLOCKEDITLOCK", 0));
            AddNative("LAYWALK", LayWalk);
            AddNative("BOUNDARY", BoundaryCommand);
            AddNative("CLAYER", CurrentLayerCommand);
            AddNative("HPBOUND", () => SetVariableCommand("HPBOUND", 1));
        }

        static Database ActiveDatabase { get { return Application.DocumentManager.MdiActiveDocument.Database; } }

        /// <summary>The host's own selection (see SelectObjects) as entities; null when cancelled.</summary>
        static List<Entity> ReadSelection(string prompt)
        {
            var result = SelectObjects(prompt);
            if (result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel)
                return null;
            return result.Value == null ? new List<Entity>() : result.Value.GetObjectIds().Select(id => (Entity)id.Target).ToList();
        }

        static bool Word(string answer, string option)
        {
            string a = (answer ?? "").TrimStart('_');
            return a.Length > 0 && option.StartsWith(a, StringComparison.OrdinalIgnoreCase);
        }

        // ---- PEDIT

        static void Pedit()
        {
            string first = Ask("Select polyline or [Multiple]: ");
            if (first == null || first.Length == 0)
                return;
            List<Entity> chosen = Word(first, "Multiple") ? ReadSelection("Select objects: ") : Select(ActiveDatabase, first.Split(' ')[0], null).Select(i => (Entity)i.Target).ToList();
            if (chosen == null)
                return;
            if (chosen.Any(e => e is Line || e is Arc))
            {
                // This stub asks the question whenever a line or arc was chosen, whatever
                // PEDITACCEPT holds; in the host, PEDITACCEPT can skip it. Only lines and arcs are
                // converted here, while the host also turns splines into polylines.
                string convert = Ask("Convert Lines, Arcs and Splines to polylines [Yes/No]? <Y>: ");
                if (convert == null)
                    return;
                if (convert.Length == 0 || Word(convert, "Yes"))
                    chosen = chosen.Select(e => e is Line || e is Arc ? ToPolyline(e) : e).ToList();
            }
            var polylines = chosen.OfType<Polyline>().ToList();
            while (true)
            {
                string option = Ask("Enter an option [Close/Open/Join]: ");
                if (option == null || option.Length == 0)
                    return;
                if (Word(option, "Join"))
                {
                    string fuzz = Ask("Enter fuzz distance or [Jointype] <0.0000>: ");
                    if (fuzz == null)
                        return;
                    double distance;
                    // Jointype is not taken as an option here: an answer that is not a number
                    // gives a fuzz of 0. The host asks for the join type instead.
                    double.TryParse(fuzz, NumberStyles.Float, CultureInfo.InvariantCulture, out distance);
                    int before = polylines.Count;
                    polylines = JoinPolylines(polylines, distance);
                    Console.WriteLine((before - polylines.Count) + " segments added to polyline");
                }
                else if (Word(option, "Close") || Word(option, "Open"))
                    foreach (var pl in polylines)
                        pl.Closed = Word(option, "Close");
                else
                    Console.WriteLine("Invalid option keyword.");
            }
        }

        /// <summary>A polyline in the place of a line or an arc (the source is erased).</summary>
        static Polyline ToPolyline(Entity e)
        {
            var pl = new Polyline();
            if (e is Line)
            {
                pl.AddVertexAt(0, new Point2d(((Line)e).StartPoint.X, ((Line)e).StartPoint.Y), 0, 0, 0);
                pl.AddVertexAt(1, new Point2d(((Line)e).EndPoint.X, ((Line)e).EndPoint.Y), 0, 0, 0);
                pl.Elevation = ((Line)e).StartPoint.Z;
            }
            else
            {
                var a = (Arc)e;
                pl.AddVertexAt(0, new Point2d(a.StartPoint.X, a.StartPoint.Y), Math.Tan(a.TotalAngle / 4), 0, 0);
                pl.AddVertexAt(1, new Point2d(a.EndPoint.X, a.EndPoint.Y), 0, 0, 0);
                pl.Elevation = a.Center.Z;
            }
            pl.Layer = e.Layer;
            pl.ColorIndex = e.ColorIndex;
            pl.Linetype = e.Linetype;
            ((BlockTableRecord)e.OwnerId.Target).AppendEntity(pl);
            e.Erase();
            return pl;
        }

        /// <summary>
        /// Joins open polylines whose ends lie within the fuzz distance, end to end; each one
        /// joined into another is erased. A joined run whose ends meet is closed.
        /// </summary>
        static List<Polyline> JoinPolylines(List<Polyline> polylines, double fuzz)
        {
            var result = polylines.ToList();
            bool joined = true;
            while (joined)
            {
                joined = false;
                foreach (var a in result.Where(p => !p.Closed && p.NumberOfVertices > 1))
                {
                    foreach (var b in result.Where(p => p != a && !p.Closed && p.NumberOfVertices > 1))
                    {
                        if (Near(End(a), b.Vertices[0], fuzz))
                            Append(a, b, false);
                        else if (Near(End(a), End(b), fuzz))
                            Append(a, b, true);
                        else if (Near(a.Vertices[0], End(b), fuzz))
                        {
                            Reverse(a);
                            Append(a, b, true);
                        }
                        else if (Near(a.Vertices[0], b.Vertices[0], fuzz))
                        {
                            Reverse(a);
                            Append(a, b, false);
                        }
                        else
                            continue;
                        b.Erase();
                        result.Remove(b);
                        if (a.NumberOfVertices > 2 && Near(a.Vertices[0], End(a), fuzz))
                        {
                            a.Vertices.RemoveAt(a.NumberOfVertices - 1);
                            a.Bulges.RemoveAt(a.Bulges.Count - 1);
                            a.Closed = true;
                        }
                        joined = true;
                        break;
                    }
                    if (joined)
                        break;
                }
            }
            return result;
        }

        static Point2d End(Polyline p)
        {
            return p.Vertices[p.NumberOfVertices - 1];
        }

        static bool Near(Point2d a, Point2d b, double fuzz)
        {
            return a.GetDistanceTo(b) <= fuzz + 1e-9;
        }

        /// <summary>Turns the polyline round: the vertices reversed, each bulge on its new segment negated.</summary>
        static void Reverse(Polyline p)
        {
            int n = p.NumberOfVertices;
            var bulges = Enumerable.Range(0, n).Select(i => i < n - 1 ? -p.Bulges[n - 2 - i] : 0).ToList();
            p.Vertices.Reverse();
            p.Bulges.Clear();
            p.Bulges.AddRange(bulges);
        }

        /// <summary>Adds b's vertices after a's last one (b taken backwards when reversed).</summary>
        static void Append(Polyline a, Polyline b, bool reversed)
        {
            if (reversed)
                Reverse(b);
            a.Bulges[a.NumberOfVertices - 1] = b.Bulges[0];
            for (int i = 1; i < b.NumberOfVertices; i++)
                a.AddVertexAt(a.NumberOfVertices, b.Vertices[i], b.Bulges[i], 0, 0);
        }

        // ---- JOIN

        static void JoinCommand()
        {
            var source = ReadSelection("Select source object or multiple objects to join at once: ");
            if (source == null)
                return;
            var more = ReadSelection("Select objects to join: ");
            if (more == null)
                return;
            // Only lines, arcs and polylines are joined here, always into polylines. The host also
            // joins splines, elliptical arcs, 3D polylines and helices, and keeps collinear lines
            // joined as a line.
            var all = source.Concat(more).Distinct().Where(e => e is Line || e is Arc || e is Polyline).ToList();
            if (all.Count < 2)
            {
                Console.WriteLine("0 objects joined.");
                return;
            }
            var polylines = all.Select(e => e is Polyline ? (Polyline)e : ToPolyline(e)).ToList();
            int before = polylines.Count;
            int after = JoinPolylines(polylines, 0).Count;
            Console.WriteLine(before + " objects converted to " + after + " polyline(s)");
        }

        // ---- UNGROUP

        /// <summary>Removes every group that holds a picked object; the objects stay.</summary>
        static void UngroupCommand()
        {
            var chosen = ReadSelection("Select group: ");
            if (chosen == null)
                return;
            foreach (AcadGroup g in AcadApplication.Instance.ActiveDocument.Groups)
                if (g.Cast<AcadEntity>().Any(e => chosen.Contains(e.Target)))
                    g.Delete();
        }

        // ---- EXPLODE

        static void ExplodeCommand()
        {
            var chosen = ReadSelection("Select objects: ");
            if (chosen == null)
                return;
            int left = 0;
            foreach (var e in chosen)
            {
                var com = e.AcadObject;
                if (com is AcadBlockReference)
                    ((AcadBlockReference)com).Explode();
                else if (com is AcadLWPolyline)
                    ((AcadLWPolyline)com).Explode();
                else if (com is Acad3DPolyline)
                    ((Acad3DPolyline)com).Explode();
                else if (e is Dimension)
                    ExplodeDimension((Dimension)e);
                else
                {
                    // Regions, hatches, multiline text and the other objects the host can explode
                    // are counted as not exploded by this stub.
                    left++;
                    continue;
                }
                e.Erase();
            }
            if (left > 0)
                Console.WriteLine(left + " was not able to be exploded.");
        }

        /// <summary>A dimension's parts: its dimension line, extension lines (unless suppressed),
        /// its text and its definition points.</summary>
        static void ExplodeDimension(Dimension d)
        {
            var com = (AcadDimension)d.AcadObject;
            Vector3d u = d is RotatedDimension
                ? new Vector3d(Math.Cos(((RotatedDimension)d).Rotation), Math.Sin(((RotatedDimension)d).Rotation), 0)
                : d.XLine1Point.GetVectorTo(d.XLine2Point).GetNormal();
            Func<Point3d, Point3d> onLine = x =>
            {
                var v = d.DimLinePoint.GetVectorTo(x);
                return d.DimLinePoint + u * (v.X * u.X + v.Y * u.Y);
            };
            Point3d a = onLine(d.XLine1Point), b = onLine(d.XLine2Point);
            // This stub makes no arrowheads, so the exploded parts differ from the host's. Its
            // text sits at the middle of the dimension line rather than at the dimension's own
            // text position, and its points go on the dimension's layer rather than Defpoints.
            var parts = new List<Entity> { new Line(a, b) };
            if (!com.ExtLine1Suppress && a.DistanceTo(d.XLine1Point) > 1e-9)
                parts.Add(new Line(d.XLine1Point, a));
            if (!com.ExtLine2Suppress && b.DistanceTo(d.XLine2Point) > 1e-9)
                parts.Add(new Line(d.XLine2Point, b));
            string text = d.DimensionText.Length > 0 ? d.DimensionText : d.Measurement.ToString("0.####", CultureInfo.InvariantCulture);
            parts.Add(new MText { Location = new Point3d((a.X + b.X) / 2, (a.Y + b.Y) / 2, a.Z), Contents = text, TextHeight = com.TextHeight });
            parts.Add(new DBPoint(d.XLine1Point));
            parts.Add(new DBPoint(d.XLine2Point));
            parts.Add(new DBPoint(d.DimLinePoint));
            var owner = (BlockTableRecord)d.OwnerId.Target;
            foreach (var part in parts)
            {
                part.Layer = d.Layer;
                part.ColorIndex = d.ColorIndex;
                owner.AppendEntity(part);
            }
        }

        // ---- system variables typed as commands

        static void SetVariableCommand(string name, short initial)
        {
            string value = Ask("Enter new value for " + name + " <" + Convert.ToString(Application.GetSystemVariable(name) ?? initial, CultureInfo.InvariantCulture) + ">: ");
            int number;
            // Any integer is stored here, even one out of the variable's range. A non-numeric
            // answer leaves the value unchanged without asking again, whereas the host rejects
            // such input and repeats the prompt.
            if (value != null && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                Application.SetSystemVariable(name, (short)number);
        }

        /// <summary>Makes the named layer (it must exist) the current one.</summary>
        static void CurrentLayerCommand()
        {
            var db = ActiveDatabase;
            string name = Ask("Enter new value for CLAYER <" + ((LayerTableRecord)db.Clayer.Target).Name + ">: ");
            if (string.IsNullOrEmpty(name))
                return;
            var layer = ((LayerTable)db.LayerTableId.Target).Find(name);
            // A frozen layer is made current here as well, which the host refuses.
            if (layer == null)
                Console.WriteLine("Cannot find a layer named \"" + name + "\".");
            else
                db.Clayer = layer.ObjectId;
        }

        // ---- LAYWALK

        /// <summary>Shows one layer at a time (the others off), listing what is on it; Enter ends
        /// and puts every layer back as it was.</summary>
        static void LayWalk()
        {
            // This stub walks the layers at the command line; the host's LAYWALK works in a
            // dialog.
            var layers = ((LayerTable)ActiveDatabase.LayerTableId.Target).Records.OfType<LayerTableRecord>().Where(l => !l.IsErased).ToList();
            var wasOff = layers.ToDictionary(l => l, l => l.IsOff);
            foreach (var l in layers)
                Console.WriteLine("  " + l.Name + ": " + AllEntities(ActiveDatabase).Count(e => string.Equals(e.Layer, l.Name, StringComparison.OrdinalIgnoreCase)) + " object(s)");
            while (true)
            {
                string name = Ask("Layer to walk to <exit>: ");
                if (string.IsNullOrEmpty(name))
                    break;
                var shown = layers.Where(l => SelectionRules.Wild(l.Name, name)).ToList();
                if (shown.Count == 0)
                {
                    Console.WriteLine("No layer \"" + name + "\".");
                    continue;
                }
                foreach (var l in layers)
                    l.IsOff = !shown.Contains(l);
                foreach (var e in AllEntities(ActiveDatabase).Where(e => shown.Any(l => string.Equals(e.Layer, l.Name, StringComparison.OrdinalIgnoreCase))))
                    Console.WriteLine("  " + Describe(e));
            }
            foreach (var l in layers)
                l.IsOff = wasOff[l];
        }

        // ---- -BOUNDARY

        /// <summary>For each picked point, a closed polyline (a region when HPBOUND is 0) on the
        /// current layer along the smallest outline round it that the lines and polylines on layers
        /// that are on make.</summary>
        static void BoundaryCommand()
        {
            int count = 0;
            while (true)
            {
                string answer = Ask("Pick internal point: ");
                Point3d p;
                if (answer == null || answer.Length == 0 || !TryParsePoint(answer, out p))
                    break;
                var outline = OutlineAround(ActiveDatabase, p);
                if (outline == null)
                {
                    Console.WriteLine("Valid hatch boundary not found.");
                    continue;
                }
                Entity made;
                if (Convert.ToInt32(Application.GetSystemVariable("HPBOUND") ?? 1) == 0)
                {
                    var region = new Region();
                    region.Loop.AddRange(outline);
                    made = region;
                }
                else
                {
                    var pl = new Polyline { Closed = true };
                    foreach (var v in outline)
                        pl.AddVertexAt(pl.NumberOfVertices, new Point2d(v.X, v.Y), 0, 0, 0);
                    made = pl;
                }
                ((BlockTableRecord)ActiveDatabase.CurrentSpaceId.Target).AppendEntity(made);
                count++;
            }
            Console.WriteLine("BOUNDARY created " + count + " " + (Convert.ToInt32(Application.GetSystemVariable("HPBOUND") ?? 1) == 0 ? "region(s)" : "polyline(s)"));
        }

        /// <summary>The vertices of the smallest closed outline round the point, or null.</summary>
        internal static List<Point3d> OutlineAround(Database db, Point3d point)
        {
            var layers = (LayerTable)db.LayerTableId.Target;
            var pieces = new List<Piece>();
            // Only lines and polylines bound the outline here. The host also uses circles, arcs,
            // ellipses and splines, and detects islands inside the outline, which this stub does
            // not.
            foreach (var e in AllEntities(db).Where(e => e is Line || e is Polyline))
            {
                var layer = layers.Find(e.Layer) as LayerTableRecord;
                if (layer != null && (layer.IsOff || layer.IsFrozen))
                    continue;
                foreach (var piece in ComGeometry.Shape(e).Where(q => !q.IsPoint))
                {
                    if (!piece.IsArc)
                    {
                        pieces.Add(Piece.Segment(Flat(piece.A), Flat(piece.B)));
                        continue;
                    }
                    // Arcs become chords of at most 5 degrees each, with at least 8 per arc, so
                    // the outline made here has no arc segments. The host's boundary keeps arcs as
                    // bulges.
                    int steps = Math.Max(8, (int)(Math.Abs(piece.Sweep) / (Math.PI / 36)));
                    for (int k = 0; k < steps; k++)
                        pieces.Add(Piece.Segment(Flat(piece.At(piece.StartAngle + piece.Sweep * k / steps)), Flat(piece.At(piece.StartAngle + piece.Sweep * (k + 1) / steps))));
                }
            }
            // Each segment is cut where another one crosses or touches it.
            var split = new List<Piece>();
            foreach (var s in pieces)
            {
                var cuts = pieces.Where(o => o != s).SelectMany(o => ComGeometry.Intersect(new List<Piece> { s }, new List<Piece> { o }, false, false))
                    .Select(c => s.A.DistanceTo(c)).Where(t => t > 1e-9 && t < s.Length - 1e-9).Distinct().OrderBy(t => t).ToList();
                var from = s.A;
                var dir = s.A.GetVectorTo(s.B).GetNormal();
                foreach (var t in cuts)
                {
                    var to = s.A + dir * t;
                    split.Add(Piece.Segment(from, to));
                    from = to;
                }
                split.Add(Piece.Segment(from, s.B));
            }
            var around = ComGeometry.Loops(split).Where(loop => ComGeometry.Inside(loop, point))
                .OrderBy(loop => ComGeometry.Area(Enumerable.Range(0, loop.Count).Select(i => Piece.Segment(loop[i], loop[(i + 1) % loop.Count])).ToList()))
                .FirstOrDefault();
            if (around == null)
                return null;
            // Vertices where the outline goes straight on are dropped.
            var corners = new List<Point3d>();
            for (int i = 0; i < around.Count; i++)
            {
                var prev = around[(i + around.Count - 1) % around.Count];
                var next = around[(i + 1) % around.Count];
                double cross = (around[i].X - prev.X) * (next.Y - around[i].Y) - (around[i].Y - prev.Y) * (next.X - around[i].X);
                if (Math.Abs(cross) > 1e-9 * prev.DistanceTo(around[i]) * around[i].DistanceTo(next))
                    corners.Add(around[i]);
            }
            return corners;
        }

        static Point3d Flat(Point3d p)
        {
            return new Point3d(p.X, p.Y, 0);
        }
    }
}

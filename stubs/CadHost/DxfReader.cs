// Stand-in for the CAD host: reads a DXF drawing (layers; LINE, LWPOLYLINE, POLYLINE/VERTEX,
// POINT, TEXT, MTEXT, CIRCLE, ARC, 3DFACE, INSERT, rotated DIMENSION; XData) into the in-memory database.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CadHost
{
    public static partial class DxfReader
    {
        /// <summary>
        /// Reads a DXF file as pairs of code and value lines, splits the groups into records at
        /// each group 0, and walks the records in order. While it walks, it tracks the current
        /// section, the open block definition, any open POLYLINE that is waiting for VERTEX and
        /// SEQEND records, and the last INSERT, which takes the ATTRIB records that follow it.
        /// Layers come from TABLES and from the layer names that entities use. Each entity record
        /// becomes an entity with its layer, colour, handle, linetype and XData, appended to the
        /// open block or else to model space.
        /// </summary>
        class Group
        {
            public int Code;
            public string Value;
            public double Number { get { return double.Parse(Value, CultureInfo.InvariantCulture); } }
        }

        public static void Read(Database db, string path)
        {
            var groups = new List<Group>();
            using (var reader = new StreamReader(path))
            {
                string code;
                while ((code = reader.ReadLine()) != null)
                {
                    string value = reader.ReadLine();
                    if (value == null)
                        break;
                    groups.Add(new Group { Code = int.Parse(code.Trim(), CultureInfo.InvariantCulture), Value = value.Trim() });
                }
            }
            // Split into records, each starting at a group 0.
            var records = new List<List<Group>>();
            foreach (var g in groups)
            {
                if (g.Code == 0 || records.Count == 0)
                    records.Add(new List<Group>());
                records[records.Count - 1].Add(g);
            }
            string section = null;
            Polyline3d open3d = null;
            Polyline open2d = null;
            BlockTableRecord block = null;
            BlockReference lastInsert = null;
            var layers = (LayerTable)db.LayerTableId.Target;
            var space = db.ModelSpaceRecord;
            foreach (var record in records)
            {
                string type = record[0].Value;
                if (type == "SECTION")
                {
                    section = Value(record, 2);
                    continue;
                }
                if (section == "TABLES" && type == "LAYER" && !layers.Has(Value(record, 2)))
                {
                    layers.Add(new LayerTableRecord { Name = Value(record, 2), Color = Color.FromColorIndex(ColorMethod.ByAci, (short)Math.Abs(Number(record, 62, 7))) });
                    continue;
                }
                if (section == "BLOCKS" && ReadBlock(db, record, type, ref block))
                    continue;
                if (section != "ENTITIES" && block == null)
                    continue;
                if (type == "VERTEX" && (open3d != null || open2d != null))
                {
                    var p = Point(record, 10);
                    if (open3d != null)
                        open3d.Vertices.Add(new PolylineVertex3d(p));
                    else
                        open2d.AddVertexAt(open2d.NumberOfVertices, new Point2d(p.X, p.Y), Number(record, 42, 0), 0, 0);
                    continue;
                }
                if (type == "SEQEND")
                {
                    open3d = null;
                    open2d = null;
                    continue;
                }
                Entity e = Create(db, record, type, ref open3d, ref open2d);
                if (e == null)
                    continue;
                string layer = Value(record, 8) ?? "0";
                if (!layers.Has(layer))
                    layers.Add(new LayerTableRecord { Name = layer });
                e.Layer = layer;
                e.ColorIndex = (int)Number(record, 62, 256);
                string handle = Value(record, 5);
                if (handle != null)
                    e.Handle = new Handle(long.Parse(handle, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                e.Linetype = Value(record, 6);
                if (!Attach(e, ref lastInsert))
                    (block ?? space).AppendEntity(e);
                ReadXData(db, e, record);
            }
        }

        static Entity Create(Database db, List<Group> record, string type, ref Polyline3d open3d, ref Polyline open2d)
        {
            switch (type)
            {
                case "LINE":
                    return new Line(Point(record, 10), Point(record, 11));
                case "POINT":
                    return new DBPoint(Point(record, 10));
                case "CIRCLE":
                    return new Circle(Point(record, 10), Vector3d.ZAxis, Number(record, 40, 0));
                case "ARC":
                    return new Arc(Point(record, 10), Number(record, 40, 0), Number(record, 50, 0) * Math.PI / 180, Number(record, 51, 0) * Math.PI / 180);
                case "TEXT":
                    return new DBText { Position = Point(record, 10), Height = Number(record, 40, 1), TextString = Value(record, 1), Rotation = Number(record, 50, 0) * Math.PI / 180 };
                case "MTEXT":
                    return new MText { Location = Point(record, 10), TextHeight = Number(record, 40, 1), Contents = string.Concat(record.Where(g => g.Code == 3).Select(g => g.Value)) + Value(record, 1) };
                case "3DFACE":
                    return new Face(Point(record, 10), Point(record, 11), Point(record, 12), Point(record, 13), true, true, true, true);
                case "INSERT":
                    var block = Block(db, Value(record, 2)).ObjectId;
                    return new BlockReference(Point(record, 10), block) { Rotation = Number(record, 50, 0) * Math.PI / 180 };
                case "DIMENSION":
                    if (((int)Number(record, 70, 0) & 7) == 1)
                        return new AlignedDimension { DimLinePoint = Point(record, 10), XLine1Point = Point(record, 13), XLine2Point = Point(record, 14) };
                    return new RotatedDimension { DimLinePoint = Point(record, 10), XLine1Point = Point(record, 13), XLine2Point = Point(record, 14), Rotation = Number(record, 50, 0) * Math.PI / 180 };
                case "LWPOLYLINE":
                    var pl = new Polyline { Closed = ((int)Number(record, 70, 0) & 1) == 1, Elevation = Number(record, 38, 0) };
                    foreach (var vertex in Vertices(record))
                        pl.AddVertexAt(pl.NumberOfVertices, vertex.Key, vertex.Value, 0, 0);
                    return pl;
                case "POLYLINE":
                    int flags = (int)Number(record, 70, 0);
                    if ((flags & 8) == 8)
                        return open3d = new Polyline3d { Closed = (flags & 1) == 1 };
                    return open2d = new Polyline { Closed = (flags & 1) == 1 };
                default:
                    return CreateMore(record, type);
            }
        }

        /// <summary>LWPOLYLINE vertices: each 10/20 pair with the bulge (42) that follows it.</summary>
        static IEnumerable<KeyValuePair<Point2d, double>> Vertices(List<Group> record)
        {
            var result = new List<KeyValuePair<Point2d, double>>();
            for (int i = 0; i < record.Count; i++)
            {
                if (record[i].Code == 10)
                    result.Add(new KeyValuePair<Point2d, double>(new Point2d(record[i].Number, record[i + 1].Number), 0));
                else if (record[i].Code == 42 && result.Count > 0)
                    result[result.Count - 1] = new KeyValuePair<Point2d, double>(result[result.Count - 1].Key, record[i].Number);
            }
            return result;
        }

        static void ReadXData(Database db, Entity e, List<Group> record)
        {
            var rb = new ResultBuffer();
            var regApps = (RegAppTable)db.RegAppTableId.Target;
            foreach (var g in record.Where(g => g.Code >= 1000))
            {
                object value;
                int at = record.IndexOf(g);
                // A point is one value: its x group with the y and z groups that follow it.
                if (g.Code >= 1020 && g.Code < 1040)
                    continue;
                if (g.Code >= 1010 && g.Code < 1020)
                    value = new Point3d(g.Number, record[at + 1].Number, at + 2 < record.Count && record[at + 2].Code == g.Code + 20 ? record[at + 2].Number : 0);
                else if (g.Code == 1040 || g.Code == 1041 || g.Code == 1042)
                    value = g.Number;
                else if (g.Code == 1070)
                    value = short.Parse(g.Value, CultureInfo.InvariantCulture);
                else if (g.Code == 1071)
                    value = int.Parse(g.Value, CultureInfo.InvariantCulture);
                else
                    value = g.Value;
                if (g.Code == 1001 && !regApps.Has(g.Value))
                    regApps.Add(new RegAppTableRecord { Name = g.Value });
                rb.Add(new TypedValue(g.Code, value));
            }
            if (rb.Any())
                e.XData = rb;
        }

        static string Value(List<Group> record, int code)
        {
            var g = record.FirstOrDefault(x => x.Code == code);
            return g == null ? null : g.Value;
        }

        static double Number(List<Group> record, int code, double fallback)
        {
            var g = record.FirstOrDefault(x => x.Code == code);
            return g == null ? fallback : g.Number;
        }

        static Point3d Point(List<Group> record, int code)
        {
            return new Point3d(Number(record, code, 0), Number(record, code + 10, 0), Number(record, code + 20, 0));
        }
    }
}

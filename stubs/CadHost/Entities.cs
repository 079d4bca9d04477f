// Stand-in for the CAD host: the entity kinds that the plug-ins draw and read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Entity : DBObject
    {
        protected Entity()
        {
            ColorIndex = 256;
        }

        public string Layer { get; set; }
        public int ColorIndex { get; set; }
        string linetype;

        /// <summary>The entity's line type name; one never set is "ByLayer", as in the host.</summary>
        public string Linetype { get { return linetype ?? "ByLayer"; } set { linetype = value; } }

        public Color Color
        {
            get { return Color.FromColorIndex(ColorIndex == 256 ? ColorMethod.ByLayer : ColorMethod.ByAci, (short)ColorIndex); }
            set { ColorIndex = value.ColorIndex; }
        }

        public ObjectId LayerId
        {
            get { return ((LayerTable)Database.LayerTableId.Target)[Layer]; }
            set { Layer = ((LayerTableRecord)value.Target).Name; }
        }

        /// <summary>The DXF-style type name that the listing prints.</summary>
        public abstract string DxfName { get; }

        /// <summary>The defining points, for the listing.</summary>
        public abstract IEnumerable<Point3d> ListPoints();

        /// <summary>Text or measures that the listing prints after the points.</summary>
        public virtual string ListDetail() { return null; }
    }

    public partial class Curve : Entity
    {
        public override string DxfName { get { return "CURVE"; } }
        public override IEnumerable<Point3d> ListPoints() { yield break; }
    }

    public partial class Line : Curve
    {
        public Line()
        {
        }

        public Line(Point3d start, Point3d end)
        {
            StartPoint = start;
            EndPoint = end;
        }

        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public double Length { get { return StartPoint.DistanceTo(EndPoint); } }

        public double Angle
        {
            get
            {
                double a = Math.Atan2(EndPoint.Y - StartPoint.Y, EndPoint.X - StartPoint.X);
                return a < 0 ? a + 2 * Math.PI : a;
            }
        }

        public override string DxfName { get { return "LINE"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { StartPoint, EndPoint }; }
    }

    public partial class Polyline : Curve
    {
        internal readonly List<Point2d> Vertices = new List<Point2d>();
        internal readonly List<double> Bulges = new List<double>();

        public bool Closed { get; set; }
        public double Elevation { get; set; }
        public int NumberOfVertices { get { return Vertices.Count; } }

        /// <summary>
        /// The two widths are ignored in this stub, so every segment has zero width; the host keeps
        /// a start and an end width for each vertex.
        /// </summary>
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            Vertices.Insert(index, pt);
            Bulges.Insert(index, bulge);
        }

        public Point2d GetPoint2dAt(int index) { return Vertices[index]; }
        public Point3d GetPoint3dAt(int index) { return new Point3d(Vertices[index].X, Vertices[index].Y, Elevation); }
        public double GetBulgeAt(int index) { return Bulges[index]; }
        public void SetBulgeAt(int index, double bulge) { Bulges[index] = bulge; }

        public override string DxfName { get { return "LWPOLYLINE"; } }
        public override IEnumerable<Point3d> ListPoints() { return Enumerable.Range(0, Vertices.Count).Select(GetPoint3dAt); }

        public override string ListDetail()
        {
            return (Closed ? "closed" : "open") + (Bulges.Any(b => b != 0) ? " bulges=" + string.Join(",", Bulges.Select(b => b.ToString("0.####", CultureInfo.InvariantCulture))) : "");
        }
    }

    public partial class PolylineVertex3d : Entity
    {
        public PolylineVertex3d()
        {
        }

        public PolylineVertex3d(Point3d position)
        {
            Position = position;
        }

        public Point3d Position { get; set; }
        public override string DxfName { get { return "VERTEX"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { Position }; }
    }

    public partial class Polyline3d : Curve
    {
        internal readonly List<PolylineVertex3d> Vertices = new List<PolylineVertex3d>();

        public bool Closed { get; set; }
        public override string DxfName { get { return "POLYLINE"; } }
        public override IEnumerable<Point3d> ListPoints() { return Vertices.Select(v => v.Position); }
        public override string ListDetail() { return Closed ? "closed" : "open"; }
    }

    public partial class DBPoint : Entity
    {
        public DBPoint()
        {
        }

        public DBPoint(Point3d position)
        {
            Position = position;
        }

        public Point3d Position { get; set; }
        public override string DxfName { get { return "POINT"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { Position }; }
    }

    public partial class DBText : Entity
    {
        public Point3d Position { get; set; }
        public Point3d AlignmentPoint { get; set; }
        public string TextString { get; set; }
        public double Height { get; set; }
        public double Rotation { get; set; }
        public override string DxfName { get { return "TEXT"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { Position }; }

        public override string ListDetail()
        {
            return "\"" + TextString + "\" h=" + Height.ToString("0.###", CultureInfo.InvariantCulture) + (Rotation != 0 ? " rot=" + Rotation.ToString("0.####", CultureInfo.InvariantCulture) : "");
        }
    }

    public partial class MText : Entity
    {
        public Point3d Location { get; set; }
        public string Contents { get; set; }
        public double TextHeight { get; set; }
        public double Rotation { get; set; }
        public double Width { get; set; }
        public override string DxfName { get { return "MTEXT"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { Location }; }
        public override string ListDetail() { return "\"" + Contents + "\""; }
    }

    public partial class Circle : Curve
    {
        public Circle()
        {
        }

        /// <summary>
        /// The normal is ignored in this stub and the circle always lies parallel to the XY plane;
        /// the host sets the circle's Normal from it.
        /// </summary>
        public Circle(Point3d center, Vector3d normal, double radius)
        {
            Center = center;
            Radius = radius;
        }

        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public override string DxfName { get { return "CIRCLE"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { Center }; }
        public override string ListDetail() { return "r=" + Radius.ToString("0.####", CultureInfo.InvariantCulture); }
    }

    public partial class Arc : Curve
    {
        public Arc()
        {
        }

        public Arc(Point3d center, double radius, double startAngle, double endAngle)
        {
            Center = center;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public Point3d StartPoint { get { return new Point3d(Center.X + Radius * Math.Cos(StartAngle), Center.Y + Radius * Math.Sin(StartAngle), Center.Z); } }
        public Point3d EndPoint { get { return new Point3d(Center.X + Radius * Math.Cos(EndAngle), Center.Y + Radius * Math.Sin(EndAngle), Center.Z); } }
        public override string DxfName { get { return "ARC"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { Center, StartPoint, EndPoint }; }
        public override string ListDetail() { return "r=" + Radius.ToString("0.####", CultureInfo.InvariantCulture); }
    }

    public partial class Face : Entity
    {
        internal readonly Point3d[] Corners = new Point3d[4];

        public Face()
        {
        }

        /// <summary>
        /// The four edge flags are ignored in this stub, so every edge counts as visible; the host
        /// keeps each edge's visibility from them.
        /// </summary>
        public Face(Point3d p0, Point3d p1, Point3d p2, Point3d p3, bool e0, bool e1, bool e2, bool e3)
        {
            Corners[0] = p0;
            Corners[1] = p1;
            Corners[2] = p2;
            Corners[3] = p3;
        }

        public Point3d GetVertexAt(short index) { return Corners[index]; }
        public void SetVertexAt(short index, Point3d pt) { Corners[index] = pt; }
        public override string DxfName { get { return "3DFACE"; } }
        public override IEnumerable<Point3d> ListPoints() { return Corners; }
    }

    public partial class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
        }

        public Point3d Position { get; set; }
        public ObjectId BlockTableRecord { get; set; }
        public double Rotation { get; set; }
        public string Name { get { return BlockTableRecord.IsNull ? "" : ((BlockTableRecord)BlockTableRecord.Target).Name; } }
        public override string DxfName { get { return "INSERT"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { Position }; }
        public override string ListDetail() { return Name + string.Concat(Attributes.Select(a => " " + a.Tag + "=\"" + a.TextString + "\"")); }
    }
}

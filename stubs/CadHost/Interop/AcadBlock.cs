// Stand-in for the CAD host: the COM view of a block definition and of model space, which add
// new entities to the drawing.
using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD
{
    public partial class AcadBlock : AcadObject, IEnumerable
    {
        internal BlockTableRecord Record { get { return (BlockTableRecord)Target; } }

        public override string ObjectName { get { return "AcDbBlockTableRecord"; } }

        public string Name
        {
            get { return Record.Name; }
            set { Record.Name = value; }
        }

        public object Origin
        {
            get { return FromPoint(Record.Origin); }
            set { Record.Origin = ToPoint(value); }
        }

        /// <summary>True for the model space and paper layout blocks (*Model_Space, *Paper_Space, *Paper_Space0...).</summary>
        public bool IsLayout
        {
            get { return Name.StartsWith(BlockTableRecord.ModelSpace, StringComparison.OrdinalIgnoreCase) || Name.StartsWith(BlockTableRecord.PaperSpace, StringComparison.OrdinalIgnoreCase); }
        }

        public int Count { get { return Record.Entities.Count(e => !e.IsErased); } }

        public AcadEntity Item(object index)
        {
            return (AcadEntity)Wrap(Record.Entities.Where(e => !e.IsErased).ElementAt(Convert.ToInt32(index)));
        }

        public IEnumerator GetEnumerator()
        {
            return Record.Entities.Where(e => !e.IsErased).Select(Wrap).ToList().GetEnumerator();
        }

        T Add<T>(Entity entity) where T : AcadEntity
        {
            Record.AppendEntity(entity);
            return (T)Wrap(entity);
        }

        public AcadLine AddLine(object startPoint, object endPoint)
        {
            return Add<AcadLine>(new Line(ToPoint(startPoint), ToPoint(endPoint)));
        }

        /// <summary>A polyline through x,y pairs.</summary>
        public AcadLWPolyline AddLightWeightPolyline(object verticesList)
        {
            var xy = ToArray(verticesList);
            var pl = new Polyline();
            for (int i = 0; i + 1 < xy.Length; i += 2)
                pl.AddVertexAt(i / 2, new Point2d(xy[i], xy[i + 1]), 0, 0, 0);
            return Add<AcadLWPolyline>(pl);
        }

        /// <summary>A 3D polyline through x,y,z triples.</summary>
        public Acad3DPolyline Add3DPoly(object pointsArray)
        {
            var xyz = ToArray(pointsArray);
            var pl = new Polyline3d();
            for (int i = 0; i + 2 < xyz.Length; i += 3)
                pl.Vertices.Add(new PolylineVertex3d(new Point3d(xyz[i], xyz[i + 1], xyz[i + 2])));
            return Add<Acad3DPolyline>(pl);
        }

        public AcadText AddText(string textString, object insertionPoint, double height)
        {
            var p = ToPoint(insertionPoint);
            return Add<AcadText>(new DBText { TextString = textString, Position = p, AlignmentPoint = p, Height = height });
        }

        public AcadMText AddMText(object insertionPoint, double width, string text)
        {
            return Add<AcadMText>(new MText { Location = ToPoint(insertionPoint), Width = width, Contents = text });
        }

        public AcadPoint AddPoint(object point)
        {
            return Add<AcadPoint>(new DBPoint(ToPoint(point)));
        }

        public AcadCircle AddCircle(object center, double radius)
        {
            return Add<AcadCircle>(new Circle(ToPoint(center), Vector3d.ZAxis, radius));
        }

        public AcadArc AddArc(object center, double radius, double startAngle, double endAngle)
        {
            return Add<AcadArc>(new Arc(ToPoint(center), radius, startAngle, endAngle));
        }

        public Acad3DFace Add3DFace(object point1, object point2, object point3, object point4)
        {
            return Add<Acad3DFace>(new Face(ToPoint(point1), ToPoint(point2), ToPoint(point3), ToPoint(point4), true, true, true, true));
        }

        public AcadXline AddXline(object point1, object point2)
        {
            var a = ToPoint(point1);
            return Add<AcadXline>(new Xline { BasePoint = a, UnitDir = a.GetVectorTo(ToPoint(point2)).GetNormal() });
        }

        public AcadRay AddRay(object point1, object point2)
        {
            var a = ToPoint(point1);
            return Add<AcadRay>(new Ray { BasePoint = a, UnitDir = a.GetVectorTo(ToPoint(point2)).GetNormal() });
        }

        /// <summary>One region for each closed loop that the curves given make, joined end to end.</summary>
        public object AddRegion(object objectList)
        {
            var pieces = new System.Collections.Generic.List<Piece>();
            foreach (AcadEntity curve in (Array)objectList)
                pieces.AddRange(ComGeometry.Shape(curve.Entity));
            var loops = ComGeometry.Loops(pieces);
            if (loops.Count == 0)
                throw new COMException("Invalid input: the curves make no closed loop");
            var regions = new System.Collections.Generic.List<object>();
            foreach (var loop in loops)
            {
                var region = new Region();
                region.Loop.AddRange(loop);
                regions.Add(Add<AcadRegion>(region));
            }
            return regions.ToArray();
        }

        /// <summary>A reference to the named block at the point, scaled and turned.</summary>
        public AcadBlockReference InsertBlock(object insertionPoint, string name, double xScale, double yScale, double zScale, double rotation, object password)
        {
            // Only a block already defined in this drawing can be inserted, and password is
            // ignored. The host's InsertBlock also accepts the path of a drawing file and inserts
            // that drawing as a block.
            var blocks = (BlockTable)Record.Database.BlockTableId.Target;
            var record = blocks.Find(name);
            if (record == null)
                throw new COMException("Key not found");
            var reference = Add<AcadBlockReference>(new BlockReference(ToPoint(insertionPoint), record.ObjectId) { Rotation = rotation });
            reference.XScaleFactor = xScale;
            reference.YScaleFactor = yScale;
            reference.ZScaleFactor = zScale;
            return reference;
        }

        public AcadBlockReference InsertBlock(object insertionPoint, string name, double xScale, double yScale, double zScale, double rotation)
        {
            return InsertBlock(insertionPoint, name, xScale, yScale, zScale, rotation, Type.Missing);
        }

        /// <summary>Deletes the definition; a block still referenced stays, as in the host.</summary>
        public override void Delete()
        {
            var db = Record.Database;
            if (db.Objects.OfType<BlockReference>().Any(r => !r.IsErased && r.BlockTableRecord.Target == Record))
                throw new COMException("Object is referenced");
            Record.Erase();
        }
    }

    public partial class AcadModelSpace : AcadBlock
    {
        public override string ObjectName { get { return "AcDbBlockTableRecord"; } }
    }
}

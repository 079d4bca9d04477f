// Stand-in for the CAD host: the COM view of entities (common members: layer, colour,
// extents, intersections, move/rotate/mirror/copy/scale).
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD
{
    public partial class AcadEntity : AcadObject
    {
        AcadAcCmColor trueColor;

        internal Entity Entity { get { return (Entity)Target; } }

        public override string ObjectName { get { return "AcDb" + Entity.GetType().Name; } }

        public string Layer
        {
            get { return Entity.Layer; }
            set { Entity.Layer = value; }
        }

        public string Linetype
        {
            get { return Entity.Linetype ?? "ByLayer"; }
            set { Entity.Linetype = value; }
        }

        public ACAD_COLOR color
        {
            get { return (ACAD_COLOR)Entity.ColorIndex; }
            set { Entity.ColorIndex = (int)value; trueColor = null; }
        }

        /// <summary>The colour as set; an index colour is kept on the entity as well.</summary>
        public AcadAcCmColor TrueColor
        {
            get
            {
                if (trueColor != null)
                    return trueColor;
                var c = new AcadAcCmColor();
                c.ColorIndex = (ACAD_COLOR)Entity.ColorIndex;
                if (Entity.ColorIndex != 256)
                    c.ColorMethod = AcColorMethod.acColorMethodByACI;
                return c;
            }
            set
            {
                trueColor = value;
                if (value.ColorMethod == AcColorMethod.acColorMethodByACI || value.ColorMethod == AcColorMethod.acColorMethodByLayer)
                    Entity.ColorIndex = (int)value.ColorIndex;
            }
        }

        public ACAD_LWEIGHT Lineweight { get; set; } = ACAD_LWEIGHT.acLnWtByLayer;

        // Redrawing and highlighting are views on screen: nothing to change in the drawing.
        public void Update() { }
        public void Highlight(bool highlight) { }

        public void GetBoundingBox(out object minPoint, out object maxPoint)
        {
            var box = ComGeometry.Extents(ComGeometry.Shape(Entity));
            if (box == null)
                throw new COMException("Invalid extents");
            minPoint = FromPoint(box[0]);
            maxPoint = FromPoint(box[1]);
        }

        /// <summary>The points where this entity meets the other, x,y,z after each other (none: an empty array).</summary>
        public object IntersectWith(object intersectObject, AcExtendOption option)
        {
            var other = (AcadEntity)intersectObject;
            var points = ComGeometry.Intersect(ComGeometry.Shape(Entity), ComGeometry.Shape(other.Entity),
                option == AcExtendOption.acExtendThisEntity || option == AcExtendOption.acExtendBoth,
                option == AcExtendOption.acExtendOtherEntity || option == AcExtendOption.acExtendBoth);
            return points.SelectMany(p => new[] { p.X, p.Y, p.Z }).ToArray();
        }

        public void Move(object fromPoint, object toPoint)
        {
            var v = ToPoint(fromPoint).GetVectorTo(ToPoint(toPoint));
            ComGeometry.Transform(Entity, p => p + v, 0, false, 1);
        }

        public void Rotate(object basePoint, double rotationAngle)
        {
            ComGeometry.Transform(Entity, ComGeometry.Rotation(ToPoint(basePoint), rotationAngle), rotationAngle, false, 1);
        }

        public void ScaleEntity(object basePoint, double scaleFactor)
        {
            var b = ToPoint(basePoint);
            ComGeometry.Transform(Entity, p => b + (p - b) * scaleFactor, 0, false, scaleFactor);
        }

        /// <summary>A mirrored copy, added beside the original.</summary>
        public AcadEntity Mirror(object point1, object point2)
        {
            var copy = (AcadEntity)Copy();
            ComGeometry.Transform(copy.Entity, ComGeometry.Mirroring(ToPoint(point1), ToPoint(point2)), 0, true, 1);
            return copy;
        }

        /// <summary>A copy in the same block as the original.</summary>
        public object Copy()
        {
            return Append(ComGeometry.Clone(Entity));
        }

        /// <summary>Adds a new entity to the block that holds this one and returns its COM view.</summary>
        internal AcadEntity Append(Entity entity)
        {
            var owner = (BlockTableRecord)Entity.OwnerId.Target;
            owner.AppendEntity(entity);
            entity.Layer = Entity.Layer;
            return (AcadEntity)Wrap(entity);
        }
    }
}

// Stand-in for the CAD host: the outlines of inserts (their block's entities as placed) and of
// ellipses, for extents, intersections and selections.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD
{
    internal static partial class ComGeometry
    {
        static bool ShapeMore(Entity e, List<Piece> pieces)
        {
            if (e is BlockReference)
            {
                var reference = (BlockReference)e;
                var block = reference.BlockTableRecord.Target as BlockTableRecord;
                if (block == null)
                    return false;
                var com = reference.acadObject as AcadBlockReference;
                double sx = com == null ? 1 : com.XScaleFactor, sy = com == null ? 1 : com.YScaleFactor;
                var at = reference.Position;
                var turn = Rotation(at, reference.Rotation);
                foreach (var part in block.Entities.Where(x => !x.IsErased && !(x is AttributeDefinition)))
                {
                    var placed = Clone(part);
                    // Block points are scaled in X and Y only, and their Z offset from the block
                    // origin is kept unscaled; the host also applies the reference's Z scale.
                    Transform(placed, p => turn(new Point3d(at.X + (p.X - block.Origin.X) * sx, at.Y + (p.Y - block.Origin.Y) * sy, at.Z + p.Z - block.Origin.Z)), reference.Rotation, false, sx);
                    pieces.AddRange(Shape(placed));
                }
                foreach (var attribute in reference.Attributes.Where(a => !a.IsErased))
                    pieces.AddRange(Shape(attribute));
                return pieces.Count > 0;
            }
            if (e is Ellipse)
            {
                var el = (Ellipse)e;
                var major = el.MajorAxis;
                var minor = new Vector3d(-major.Y, major.X, 0) * el.RadiusRatio;
                double sweep = el.EndAngle - el.StartAngle;
                while (sweep <= 0)
                    sweep += 2 * Math.PI;
                Func<double, Point3d> at = t => el.Center + major * Math.Cos(t) + minor * Math.Sin(t);
                // The ellipse is taken as 72 straight chords, so extents and intersections are
                // only approximate; the host uses the exact curve.
                for (int k = 0; k < 72; k++)
                    pieces.Add(Piece.Segment(at(el.StartAngle + sweep * k / 72), at(el.StartAngle + sweep * (k + 1) / 72)));
                return true;
            }
            return false;
        }
    }
}

// Stand-in for the CAD host: further members of the managed API that the plug-ins call (colours
// by red/green/blue, point display, line type scale, class names, intersections, window
// selections), computed on the one in-memory drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using AutoCAD;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Colors
{
    public partial class Color
    {
        public byte Red { get; private set; }
        public byte Green { get; private set; }
        public byte Blue { get; private set; }

        /// <summary>A true colour; its index is the nearest of the seven basic index colours.</summary>
        public static Color FromRgb(byte red, byte green, byte blue)
        {
            var basic = new[] { new[] { 255, 0, 0 }, new[] { 255, 255, 0 }, new[] { 0, 255, 0 }, new[] { 0, 255, 255 }, new[] { 0, 0, 255 }, new[] { 255, 0, 255 }, new[] { 255, 255, 255 } };
            int nearest = Enumerable.Range(0, 7).OrderBy(i => Math.Pow(basic[i][0] - red, 2) + Math.Pow(basic[i][1] - green, 2) + Math.Pow(basic[i][2] - blue, 2)).First();
            return new Color { ColorMethod = ColorMethod.ByColor, ColorIndex = (short)(nearest + 1), Red = red, Green = green, Blue = blue };
        }
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>The run-time class of an object: its DXF name and class name.</summary>
    public partial class RXClass
    {
        public string DxfName { get; internal set; }
        public string Name { get; internal set; }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public partial class Plane
    {
        public Point3d PointOnPlane { get; private set; }
        public Vector3d Normal { get; private set; }

        public Plane()
        {
            Normal = Vector3d.ZAxis;
        }

        public void Set(Point3d point, Vector3d normal)
        {
            PointOnPlane = point;
            Normal = normal;
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum Intersect
    {
        OnBothOperands = 0,
        ExtendThis = 1,
        ExtendArgument = 2,
        ExtendBoth = 3
    }

    public partial struct ObjectId
    {
        public Runtime.RXClass ObjectClass
        {
            get
            {
                var entity = Target as Entity;
                // A non-entity gets an empty DxfName here. In the host, the run-time classes of
                // tables, records and dictionaries carry their DXF names too.
                return new Runtime.RXClass { DxfName = entity == null ? "" : entity.DxfName, Name = ((AcadObject)Target.AcadObject).ObjectName };
            }
        }
    }

    public partial class Database
    {
        public int Pdmode { get; set; }
        public double Pdsize { get; set; }
    }

    public abstract partial class Entity
    {
        double linetypeScale = 1;

        public double LinetypeScale
        {
            get { return linetypeScale; }
            set { linetypeScale = value; }
        }

        /// <summary>Adds the points where this entity meets the other (in plan).</summary>
        public void IntersectWith(Entity entity, Intersect intersectType, Plane projectionPlane, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            // The projection plane and both graphics markers are ignored. The host projects both
            // entities onto the given plane before it intersects them.
            points.AddRange(ComGeometry.Intersect(ComGeometry.Shape(this), ComGeometry.Shape(entity),
                intersectType == Intersect.ExtendThis || intersectType == Intersect.ExtendBoth,
                intersectType == Intersect.ExtendArgument || intersectType == Intersect.ExtendBoth));
        }
    }

    public partial class Arc
    {
        public double TotalAngle
        {
            get
            {
                double sweep = EndAngle - StartAngle;
                while (sweep <= 0)
                    sweep += 2 * Math.PI;
                return sweep;
            }
        }
    }

    public partial class BlockTableRecord
    {
        /// <summary>Adds to the database the entities appended before this block was added to its table.</summary>
        internal void AppendPending()
        {
            foreach (var entity in Entities.Where(e => e.Database == null).ToList())
            {
                Entities.Remove(entity);
                AppendEntity(entity);
            }
        }
    }

    public partial class Polyline3d
    {
        /// <summary>Adds the vertex at the end (the polyline must be in a database, as in the host).</summary>
        public ObjectId AppendVertex(PolylineVertex3d vertex)
        {
            if (Database == null)
                throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "The polyline is not in a database");
            Vertices.Add(vertex);
            return Database.Register(vertex).ObjectId;
        }
    }

    public partial class DBText
    {
        public string TextStyleName { get; set; } = "Standard";
    }

    public partial class Face
    {
        public Face(Point3d p0, Point3d p1, Point3d p2, bool e0, bool e1, bool e2, bool e3) : this(p0, p1, p2, p2, e0, e1, e2, e3)
        {
        }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class Editor
    {
        public PromptSelectionResult SelectWindow(Point3d corner1, Point3d corner2, SelectionFilter filter)
        {
            // Entities are found in the whole in-memory drawing, whether or not they are on
            // screen. The host's window selections find only what is visible in the current view.
            return Result(Filtered(ComSelection.InWindow(document.Database, corner1, corner2, false), filter));
        }

        public PromptSelectionResult SelectCrossingWindow(Point3d corner1, Point3d corner2, SelectionFilter filter)
        {
            return Result(Filtered(ComSelection.InWindow(document.Database, corner1, corner2, true), filter));
        }

        public PromptSelectionResult SelectCrossingPolygon(Point3dCollection polygon, SelectionFilter filter)
        {
            return Result(Filtered(ComSelection.ByPolygon(document.Database, polygon.ToList(), false, true), filter));
        }

        static List<ObjectId> Filtered(IEnumerable<Entity> entities, SelectionFilter filter)
        {
            return entities.Where(e => filter == null || CadHost.SelectionRules.Matches(e, filter.Values)).Select(e => e.ObjectId).ToList();
        }
    }
}

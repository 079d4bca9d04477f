// Stand-in for the CAD host: managed objects that only the COM view makes (construction lines,
// rays, regions) and a block's base point.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class DBObject
    {
        /// <summary>A copy of the object's fields, not yet in any database.</summary>
        internal DBObject ShallowCopy()
        {
            var copy = (DBObject)MemberwiseClone();
            copy.Database = null;
            copy.Handle = new Handle();
            copy.IsErased = false;
            copy.acadObject = null;
            copy.xdata = new Dictionary<string, List<TypedValue>>(System.StringComparer.OrdinalIgnoreCase);
            return copy;
        }
    }

    public partial class BlockTableRecord
    {
        public Point3d Origin { get; set; }
    }

    /// <summary>An infinite line through BasePoint along UnitDir.</summary>
    public partial class Xline : Curve
    {
        public Point3d BasePoint { get; set; }
        public Vector3d UnitDir { get; set; }
        public override string DxfName { get { return "XLINE"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { BasePoint, BasePoint + UnitDir }; }
    }

    /// <summary>A half-infinite line from BasePoint along UnitDir.</summary>
    public partial class Ray : Curve
    {
        public Point3d BasePoint { get; set; }
        public Vector3d UnitDir { get; set; }
        public override string DxfName { get { return "RAY"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { BasePoint, BasePoint + UnitDir }; }
    }

    /// <summary>A plane region bounded by one closed loop of points.</summary>
    public partial class Region : Entity
    {
        internal readonly List<Point3d> Loop = new List<Point3d>();
        public override string DxfName { get { return "REGION"; } }
        public override IEnumerable<Point3d> ListPoints() { return Loop.ToList(); }
    }
}

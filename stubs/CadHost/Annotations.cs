// Stand-in for the CAD host: the annotation entities the plug-ins make and read (rotated and
// aligned dimensions, multileaders, hatches, ellipses), with their measures computed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A dimension between two extension line points, its line through DimLinePoint.</summary>
    public abstract partial class Dimension : Entity
    {
        public Point3d XLine1Point { get; set; }
        public Point3d XLine2Point { get; set; }
        public Point3d DimLinePoint { get; set; }
        public string DimensionText { get; set; } = "";
        public string DimensionStyleName { get; set; } = "Standard";
        public string TextStyleName { get; set; } = "Standard";
        public double TextRotation { get; set; }
        public abstract double Measurement { get; }
        public override string DxfName { get { return "DIMENSION"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { XLine1Point, XLine2Point, DimLinePoint }; }

        public override string ListDetail()
        {
            return "measure=" + Measurement.ToString("0.####", CultureInfo.InvariantCulture) + (DimensionText.Length > 0 ? " text=\"" + DimensionText + "\"" : "");
        }
    }

    /// <summary>Measures along the direction of Rotation.</summary>
    public partial class RotatedDimension : Dimension
    {
        public double Rotation { get; set; }

        public override double Measurement
        {
            get { return Math.Abs((XLine2Point.X - XLine1Point.X) * Math.Cos(Rotation) + (XLine2Point.Y - XLine1Point.Y) * Math.Sin(Rotation)); }
        }
    }

    /// <summary>Measures the straight distance between the two points.</summary>
    public partial class AlignedDimension : Dimension
    {
        public override double Measurement { get { return XLine1Point.DistanceTo(XLine2Point); } }
    }

    /// <summary>A multileader: its leader line vertices and its text.</summary>
    public partial class MLeader : Entity
    {
        internal readonly List<Point3d> Vertices = new List<Point3d>();
        public string TextString { get; set; } = "";
        public override string DxfName { get { return "MULTILEADER"; } }
        public override IEnumerable<Point3d> ListPoints() { return Vertices.ToList(); }
        public override string ListDetail() { return "\"" + TextString + "\""; }
    }

    /// <summary>A hatch of a pattern inside the outer loops appended to it.</summary>
    public partial class Hatch : Entity
    {
        internal readonly List<Entity> Loops = new List<Entity>();
        public string PatternName { get; set; } = "";
        public double PatternScale { get; set; } = 1;
        public double PatternAngle { get; set; }
        public Point2d Origin { get; set; }
        public override string DxfName { get { return "HATCH"; } }

        public override IEnumerable<Point3d> ListPoints()
        {
            return Loops.SelectMany(l => l.ListPoints()).ToList();
        }

        public override string ListDetail() { return PatternName; }
    }

    /// <summary>An ellipse (or elliptical arc) about Center, MajorAxis from the center to its end.</summary>
    public partial class Ellipse : Curve
    {
        public Point3d Center { get; set; }
        public Vector3d MajorAxis { get; set; }
        public double RadiusRatio { get; set; } = 1;
        public double StartAngle { get; set; }
        public double EndAngle { get; set; } = 2 * Math.PI;
        public override string DxfName { get { return "ELLIPSE"; } }
        public override IEnumerable<Point3d> ListPoints() { return new[] { Center, Center + MajorAxis }; }
    }
}

// Stand-in for the CAD host: its geometry value types, with plain analytic geometry.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Point3d
    {
        public double X, Y, Z;

        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point3d(double[] xyz) : this(xyz[0], xyz[1], xyz.Length > 2 ? xyz[2] : 0)
        {
        }

        public static Point3d Origin { get { return new Point3d(0, 0, 0); } }

        public double DistanceTo(Point3d p)
        {
            return Math.Sqrt((X - p.X) * (X - p.X) + (Y - p.Y) * (Y - p.Y) + (Z - p.Z) * (Z - p.Z));
        }

        public double[] ToArray()
        {
            return new[] { X, Y, Z };
        }

        public Point3d Add(Vector3d v)
        {
            return new Point3d(X + v.X, Y + v.Y, Z + v.Z);
        }

        public Vector3d GetVectorTo(Point3d p)
        {
            return new Vector3d(p.X - X, p.Y - Y, p.Z - Z);
        }

        public static Point3d operator +(Point3d p, Vector3d v) { return p.Add(v); }
        public static Point3d operator -(Point3d p, Vector3d v) { return new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z); }
        public static Vector3d operator -(Point3d a, Point3d b) { return b.GetVectorTo(a); }
        /// <summary>
        /// This stub compares exactly, unlike the host's Point3d, which treats points within the
        /// global tolerance as equal.
        /// </summary>
        public static bool operator ==(Point3d a, Point3d b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Point3d a, Point3d b) { return !(a == b); }
        public override bool Equals(object o) { return o is Point3d && this == (Point3d)o; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() * 7 ^ Z.GetHashCode() * 13; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
        }
    }

    public partial struct Point2d
    {
        public double X, Y;

        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double GetDistanceTo(Point2d p)
        {
            return Math.Sqrt((X - p.X) * (X - p.X) + (Y - p.Y) * (Y - p.Y));
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0},{1})", X, Y);
        }
    }

    public partial struct Vector3d
    {
        public double X, Y, Z;

        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3d ZAxis { get { return new Vector3d(0, 0, 1); } }
        public static Vector3d XAxis { get { return new Vector3d(1, 0, 0); } }
        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }
        public static Vector3d operator *(Vector3d v, double f) { return new Vector3d(v.X * f, v.Y * f, v.Z * f); }

        public Vector3d GetNormal()
        {
            double l = Length;
            return l == 0 ? this : new Vector3d(X / l, Y / l, Z / l);
        }
    }

    public partial class Point3dCollection : List<Point3d>
    {
    }
}

// Stand-in for the CAD host: its 4x4 transformation matrix and the transforms of points and
// vectors, with plain analytic geometry.
using System;
using System.Linq;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A 4x4 matrix, row by row; a point is a column (x, y, z, 1).</summary>
    public partial struct Matrix3d
    {
        readonly double[] m;

        public Matrix3d(double[] values)
        {
            m = (double[])values.Clone();
        }

        double[] M { get { return m ?? Identity.m; } }

        public double this[int row, int column] { get { return M[row * 4 + column]; } }

        public static Matrix3d Identity
        {
            get { return new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }); }
        }

        public static Matrix3d Scaling(double factor, Point3d center)
        {
            return new Matrix3d(new double[]
            {
                factor, 0, 0, center.X * (1 - factor),
                0, factor, 0, center.Y * (1 - factor),
                0, 0, factor, center.Z * (1 - factor),
                0, 0, 0, 1
            });
        }

        public double[] ToArray()
        {
            return (double[])M.Clone();
        }

        /// <summary>The inverse, by Gauss-Jordan elimination.</summary>
        public Matrix3d Inverse()
        {
            double[] a = ToArray();
            double[] inv = Identity.ToArray();
            for (int col = 0; col < 4; col++)
            {
                int pivot = Enumerable.Range(col, 4 - col).OrderByDescending(r => Math.Abs(a[r * 4 + col])).First();
                if (Math.Abs(a[pivot * 4 + col]) < 1e-300)
                    throw new ArithmeticException("The matrix cannot be inverted.");
                for (int k = 0; k < 4; k++)
                {
                    double t = a[col * 4 + k]; a[col * 4 + k] = a[pivot * 4 + k]; a[pivot * 4 + k] = t;
                    t = inv[col * 4 + k]; inv[col * 4 + k] = inv[pivot * 4 + k]; inv[pivot * 4 + k] = t;
                }
                double d = a[col * 4 + col];
                for (int k = 0; k < 4; k++)
                {
                    a[col * 4 + k] /= d;
                    inv[col * 4 + k] /= d;
                }
                for (int r = 0; r < 4; r++)
                {
                    if (r == col)
                        continue;
                    double f = a[r * 4 + col];
                    for (int k = 0; k < 4; k++)
                    {
                        a[r * 4 + k] -= f * a[col * 4 + k];
                        inv[r * 4 + k] -= f * inv[col * 4 + k];
                    }
                }
            }
            return new Matrix3d(inv);
        }

        /// <summary>
        /// Equality here is exact, element by element. The host compares matrices within its global
        /// tolerance.
        /// </summary>
        public static bool operator ==(Matrix3d a, Matrix3d b) { return a.M.SequenceEqual(b.M); }
        public static bool operator !=(Matrix3d a, Matrix3d b) { return !(a == b); }
        public override bool Equals(object o) { return o is Matrix3d && this == (Matrix3d)o; }
        public override int GetHashCode() { return M.Aggregate(17, (h, v) => h * 31 + v.GetHashCode()); }
    }

    public partial struct Vector2d
    {
        /// <summary>
        /// X and Y are writable fields here; the host's Vector2d exposes them as read-only
        /// properties.
        /// </summary>
        public double X, Y;

        public Vector2d(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public partial struct Point2d
    {
        public Vector2d GetAsVector()
        {
            return new Vector2d(X, Y);
        }
    }

    public partial struct Point3d
    {
        public Vector3d GetAsVector()
        {
            return new Vector3d(X, Y, Z);
        }

        public Point3d TransformBy(Matrix3d t)
        {
            return new Point3d(
                t[0, 0] * X + t[0, 1] * Y + t[0, 2] * Z + t[0, 3],
                t[1, 0] * X + t[1, 1] * Y + t[1, 2] * Z + t[1, 3],
                t[2, 0] * X + t[2, 1] * Y + t[2, 2] * Z + t[2, 3]);
        }
    }

    public partial struct Vector3d
    {
        /// <summary>A vector is moved by the matrix's linear part only.</summary>
        public Vector3d TransformBy(Matrix3d t)
        {
            return new Vector3d(
                t[0, 0] * X + t[0, 1] * Y + t[0, 2] * Z,
                t[1, 0] * X + t[1, 1] * Y + t[1, 2] * Z,
                t[2, 0] * X + t[2, 1] * Y + t[2, 2] * Z);
        }
    }
}

/*
 * Triangulates survey points in plan. Triangulate drops any point that repeats an earlier X,Y pair
 * and shifts the rest to the lower-left corner. It then encloses them in a large super-triangle
 * and inserts them one at a time by Bowyer-Watson, keeping each face's circumcircle. Make orders a
 * face's corners and computes that circle, and AddEdge counts how often an edge borders the faces
 * removed for one point. The result keeps only faces on input points, as Triangles that reference
 * the caller's Point objects, so Z and Desc come through unchanged.
 */
using System;
using System.Collections.Generic;

namespace AEC.DelaunayTriangulator
{
    /// <summary>
    /// A survey point: plan position X, Y, level Z and a description. Two points are equal when
    /// their X, Y and Z are equal.
    /// </summary>
    public class Point
    {
        public Point()
        {
        }

        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point(double x, double y, double z, string desc) : this(x, y, z)
        {
            Desc = desc;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public string Desc { get; set; }

        /// <summary>Orders points by X + Y.</summary>
        public static int XplusYComparison(Point p1, Point p2)
        {
            // Sums that match compare equal, so (1, 3) and (2, 2) tie.
            return (p1.X + p1.Y).CompareTo(p2.X + p2.Y);
        }

        public override bool Equals(object obj)
        {
            var p = obj as Point;
            return p != null && p.X == X && p.Y == Y && p.Z == Z;
        }

        public override int GetHashCode()
        {
            // Mixes all three coordinates that Equals compares, so equal points get the same hash.
            return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 17);
        }
    }

    public class Triangle
    {
        public Triangle(Point vertex1, Point vertex2, Point vertex3)
        {
            Vertex1 = vertex1;
            Vertex2 = vertex2;
            Vertex3 = vertex3;
        }

        public Point Vertex1 { get; set; }
        public Point Vertex2 { get; set; }
        public Point Vertex3 { get; set; }
    }

    /// <summary>
    /// Delaunay triangulation in plan (Bowyer-Watson): no point lies inside the circumcircle of
    /// any triangle. Points repeating an earlier point's X and Y are left out.
    /// </summary>
    public class DelaunayTriangulation2d
    {
        class Face
        {
            /// <summary>
            /// A, B and C index the x and y work arrays, not the caller's list. Cx and Cy are the
            /// circumcentre, and R2 is the squared radius, so the containment test needs no square
            /// root.
            /// </summary>
            public int A, B, C;
            public double Cx, Cy, R2;
        }

        public List<Triangle> Triangulate(List<Point> points, string key)
        {
            var result = new List<Triangle>();
            var pts = new List<Point>();
            // Only the first point at a plan position is kept, so a later point there with a
            // different Z is dropped.
            var seen = new HashSet<KeyValuePair<double, double>>();
            foreach (var p in points)
                if (seen.Add(new KeyValuePair<double, double>(p.X, p.Y)))
                    pts.Add(p);
            if (pts.Count < 3)
                return result;

            // Work relative to the lower-left corner so that large survey coordinates keep their
            // precision.
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (var p in pts)
            {
                minX = Math.Min(minX, p.X);
                minY = Math.Min(minY, p.Y);
                maxX = Math.Max(maxX, p.X);
                maxY = Math.Max(maxY, p.Y);
            }
            int n = pts.Count;
            // Three extra slots, n to n + 2, hold the super-triangle's corners.
            var x = new double[n + 3];
            var y = new double[n + 3];
            for (int i = 0; i < n; i++)
            {
                x[i] = pts[i].X - minX;
                y[i] = pts[i].Y - minY;
            }
            // Size is at least 1, so even a tiny spread gets a real super-triangle. Example:
            // points spanning 50 by 20 give size 50 and corners (-50000, -50000), (50000, -50000)
            // and (0, 50000).
            double size = Math.Max(Math.Max(maxX - minX, maxY - minY), 1);
            x[n] = -1000 * size;
            y[n] = -1000 * size;
            x[n + 1] = 1000 * size;
            y[n + 1] = -1000 * size;
            x[n + 2] = 0;
            y[n + 2] = 1000 * size;

            var faces = new List<Face> { Make(n, n + 1, n + 2, x, y) };
            for (int i = 0; i < n; i++)
            {
                // Each point removes every face whose circumcircle strictly contains it, then
                // refills the hole with a fan of faces to the point.
                var edges = new Dictionary<long, int[]>();
                var keep = new List<Face>(faces.Count + 2);
                foreach (var f in faces)
                {
                    double dx = x[i] - f.Cx, dy = y[i] - f.Cy;
                    if (dx * dx + dy * dy < f.R2)
                    {
                        AddEdge(edges, f.A, f.B);
                        AddEdge(edges, f.B, f.C);
                        AddEdge(edges, f.C, f.A);
                    }
                    else
                        keep.Add(f);
                }
                // An edge counted once lies on the hole's outline. An edge counted twice was
                // shared by two removed faces and lies inside the hole.
                foreach (var e in edges.Values)
                    if (e[2] == 1)
                        keep.Add(Make(e[0], e[1], i, x, y));
                faces = keep;
            }

            // Faces that touch a super-triangle corner (index n or above) are dropped here.
            foreach (var f in faces)
                if (f.A < n && f.B < n && f.C < n)
                    result.Add(new Triangle(pts[f.A], pts[f.B], pts[f.C]));
            return result;
        }

        static void AddEdge(Dictionary<long, int[]> edges, int a, int b)
        {
            // The smaller index goes in the high half, so (5, 2) and (2, 5) both give the key (2
            // << 32) | 5.
            long k = a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
            int[] e;
            if (edges.TryGetValue(k, out e))
                e[2]++;
            else
                edges[k] = new[] { a, b, 1 };
        }

        /// <summary>A triangle with its circumcircle, vertices counter-clockwise.</summary>
        static Face Make(int a, int b, int c, double[] x, double[] y)
        {
            double cross = (x[b] - x[a]) * (y[c] - y[a]) - (y[b] - y[a]) * (x[c] - x[a]);
            // A negative cross product means the corners run clockwise, so B and C swap.
            if (cross < 0)
            {
                int t = b;
                b = c;
                c = t;
            }
            var f = new Face { A = a, B = b, C = c };
            // After the swap, d is twice the cross product of the ordered corners, so it is zero
            // exactly when the corners are collinear.
            double d = 2 * (x[a] * (y[b] - y[c]) + x[b] * (y[c] - y[a]) + x[c] * (y[a] - y[b]));
            if (d == 0)
            {
                // Three points in a line: no circumcircle, so any later point replaces it.
                f.Cx = (x[a] + x[b] + x[c]) / 3;
                f.Cy = (y[a] + y[b] + y[c]) / 3;
                f.R2 = double.MaxValue;
                return f;
            }
            double a2 = x[a] * x[a] + y[a] * y[a], b2 = x[b] * x[b] + y[b] * y[b], c2 = x[c] * x[c] + y[c] * y[c];
            f.Cx = (a2 * (y[b] - y[c]) + b2 * (y[c] - y[a]) + c2 * (y[a] - y[b])) / d;
            f.Cy = (a2 * (x[c] - x[b]) + b2 * (x[a] - x[c]) + c2 * (x[b] - x[a])) / d;
            // The squared distance from the centre to corner A.
            f.R2 = (x[a] - f.Cx) * (x[a] - f.Cx) + (y[a] - f.Cy) * (y[a] - f.Cy);
            return f;
        }
    }
}

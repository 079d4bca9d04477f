/*
 * Triangulates a simple polygon by ear cutting. CutEar copies the vertices into a ring, turns the
 * ring counter-clockwise, and cuts off one corner triangle at a time until three vertices remain,
 * which form the last triangle. NumberOfPolygons and Polygons read the triangles stored by the
 * latest CutEar, and those triangles reuse the caller's CPoint2D objects.
 */
namespace PolygonCuttingEar
{
    using System.Collections.Generic;
    using GeometryUtility;

    /// <summary>
    /// A simple polygon cut into triangles by ear cutting: each ear is a convex corner whose
    /// triangle holds no other vertex. After CutEar, Polygons(i) is the i-th triangle.
    /// </summary>
    public class CPolygonShape
    {
        readonly CPoint2D[] vertices;
        readonly List<CPoint2D[]> polygons = new List<CPoint2D[]>();

        public CPolygonShape(CPoint2D[] vertices)
        {
            if (vertices == null || vertices.Length < 3)
                throw new InvalidInputGeometryDataException("A polygon needs at least three vertices.");
            this.vertices = vertices;
        }

        public int NumberOfPolygons
        {
            get { return polygons.Count; }
        }

        public CPoint2D[] Polygons(int index)
        {
            return polygons[index];
        }

        public void CutEar()
        {
            // Repeated calls start over instead of appending to the earlier triangles.
            polygons.Clear();
            var ring = new List<CPoint2D>(vertices);
            // Work counter-clockwise, so that a convex corner turns left.
            if (SignedArea(ring) < 0)
                ring.Reverse();
            // Each pass removes one vertex, so n vertices give n - 2 triangles.
            while (ring.Count > 3)
            {
                int ear = -1;
                for (int i = 0; i < ring.Count && ear < 0; i++)
                    if (IsEar(ring, i))
                        ear = i;
                // No clean ear (a degenerate outline): cut the flattest corner so that the
                // cutting ends.
                if (ear < 0)
                    ear = Flattest(ring);
                int n = ring.Count;
                // The ear and its two neighbours, wrapping round the ends of the ring.
                polygons.Add(new[] { ring[(ear + n - 1) % n], ring[ear], ring[(ear + 1) % n] });
                ring.RemoveAt(ear);
            }
            polygons.Add(ring.ToArray());
        }

        static double SignedArea(List<CPoint2D> ring)
        {
            double sum = 0;
            for (int i = 0; i < ring.Count; i++)
            {
                var a = ring[i];
                var b = ring[(i + 1) % ring.Count];
                sum += a.X * b.Y - b.X * a.Y;
            }
            // This is the shoelace sum, positive for a counter-clockwise ring. Example: (0,0),
            // (1,0), (1,1), (0,1) sum to 2, which gives area 1.
            return sum / 2;
        }

        static double Cross(CPoint2D a, CPoint2D b, CPoint2D c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        static bool IsEar(List<CPoint2D> ring, int i)
        {
            int n = ring.Count;
            var a = ring[(i + n - 1) % n];
            var b = ring[i];
            var c = ring[(i + 1) % n];
            // A reflex or straight corner, with a cross product of 0 or less, is never an ear.
            if (Cross(a, b, c) <= 0)
                return false;
            for (int k = 0; k < n; k++)
            {
                var p = ring[k];
                // Points are skipped by reference, so a separate object at a corner's position is
                // still tested.
                if (p == a || p == b || p == c)
                    continue;
                // Points on the triangle's edges count as inside and block the ear.
                if (Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0)
                    return false;
            }
            return true;
        }

        static int Flattest(List<CPoint2D> ring)
        {
            int n = ring.Count, best = 0;
            double least = double.MaxValue;
            for (int i = 0; i < n; i++)
            {
                // The corner with the smallest absolute cross product is the one closest to a
                // straight line.
                double c = System.Math.Abs(Cross(ring[(i + n - 1) % n], ring[i], ring[(i + 1) % n]));
                if (c < least)
                {
                    least = c;
                    best = i;
                }
            }
            return best;
        }
    }
}

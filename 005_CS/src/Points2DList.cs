using System;
using System.Collections.Generic;

namespace CS
{
    /// <summary>
    /// A list of 2D points (x, y first in each array) that tells whether it already holds a point.
    /// </summary>
    public class Points2DList
    {
        private readonly List<double[]> points = new List<double[]>();

        public double[] this[int index]
        {
            get { return points[index]; }
        }

        public void AddPoint(double[] point)
        {
            points.Add(point);
        }

        public bool ContainsPoint(double[] point)
        {
            return points.Exists(p => Math.Abs(p[0] - point[0]) < 1e-9 && Math.Abs(p[1] - point[1]) < 1e-9);
        }

        public int Count()
        {
            return points.Count;
        }
    }
}

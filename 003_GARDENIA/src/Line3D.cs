using System;

namespace GARDENIA
{
    /// <summary>A straight segment between two points given as x,y(,z) arrays.</summary>
    public class Line3D
    {
        public Line3D(double[] startPoint, double[] endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public double[] StartPoint { get; set; }
        public double[] EndPoint { get; set; }

        /// <summary>True when the two segments share an end point (in plan).</summary>
        public bool IsAdjacent(Line3D other)
        {
            return Same(StartPoint, other.StartPoint) || Same(StartPoint, other.EndPoint)
                || Same(EndPoint, other.StartPoint) || Same(EndPoint, other.EndPoint);
        }

        static bool Same(double[] a, double[] b)
        {
            return Math.Abs(a[0] - b[0]) < 1e-6 && Math.Abs(a[1] - b[1]) < 1e-6;
        }
    }
}

using System;
using System.Collections.Generic;

namespace TerrainLib
{
    public class PEPoint
    {
        public PEPoint(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    /// <summary>
    /// A line that grows into a 3D polyline: Coords holds its vertices as x,y,z triples. Setting
    /// StartPoint puts the new point in front of Coords, setting EndPoint adds it at the back.
    /// </summary>
    public class PELine
    {
        PEPoint startPoint;
        PEPoint endPoint;

        public PELine(PEPoint startPoint, PEPoint endPoint)
        {
            this.startPoint = startPoint;
            this.endPoint = endPoint;
            Coords = new List<double> { startPoint.X, startPoint.Y, startPoint.Z, endPoint.X, endPoint.Y, endPoint.Z };
        }

        public List<double> Coords { get; private set; }

        public PEPoint StartPoint
        {
            get { return startPoint; }
            set
            {
                startPoint = value;
                Coords.InsertRange(0, new[] { value.X, value.Y, value.Z });
            }
        }

        public PEPoint EndPoint
        {
            get { return endPoint; }
            set
            {
                endPoint = value;
                Coords.AddRange(new[] { value.X, value.Y, value.Z });
            }
        }

        /// <summary>
        /// Joins the other line on at an end that it shares with this one (its vertices follow on,
        /// the shared point kept twice); false when they share no end.
        /// </summary>
        public bool Join(PELine other)
        {
            var others = other.Coords;
            var reversed = new List<double>();
            for (int i = others.Count - 3; i >= 0; i -= 3)
                reversed.AddRange(new[] { others[i], others[i + 1], others[i + 2] });
            if (Same(endPoint, other.startPoint))
            {
                Coords.AddRange(others);
                endPoint = other.endPoint;
            }
            else if (Same(endPoint, other.endPoint))
            {
                Coords.AddRange(reversed);
                endPoint = other.startPoint;
            }
            else if (Same(startPoint, other.endPoint))
            {
                Coords.InsertRange(0, others);
                startPoint = other.startPoint;
            }
            else if (Same(startPoint, other.startPoint))
            {
                Coords.InsertRange(0, reversed);
                startPoint = other.endPoint;
            }
            else
                return false;
            return true;
        }

        static bool Same(PEPoint a, PEPoint b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }
    }
}

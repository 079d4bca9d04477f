/*
 * Models a 2D line segment whose length and angles are computed on every read by MathFunctions,
 * using the X and Y of its two vertex Points. Lines sort in ascending order of length, either
 * through CompareTo or through the static LengthComparison delegate, and both give the same order.
 */
using AEC.DelaunayTriangulator;
using System;

namespace TerrainLib
{
    public class AECLine : IComparable<AECLine>
    {

        public Point _Vertex1;
        public Point _Vertex2;
        /// <summary>
        /// Only the array constructor fills these arrays. Length and the angle properties never
        /// read them and use the vertex Points instead.
        /// </summary>
        double[] _startPoint;
        double[] _endPoint;

        double _Thickness;
        public AECLine(double[] startPoint, double[] endPoint)
        {
            _startPoint = startPoint;
            _endPoint = endPoint;
        }

        public double Thickness
        {
            get { return _Thickness; }
            set
            {
                _Thickness = value;
            }
        }

        /// <summary>
        /// Only this constructor sets the vertices that Length and both angle properties depend on.
        /// </summary>
        public AECLine(Point P1, Point P2)
        {
            this.Vertex1 = P1;
            this.Vertex2 = P2;
        }

        Point Vertex1
        {
            get { return _Vertex1; }
            set
            {
                _Vertex1 = value;
            }
        }

        
        Point Vertex2
        {
            get { return _Vertex2; }
            set
            {
                _Vertex2 = value;
            }
        }

        public double Length
        {
            get 
            {
                // Copies X and Y into two-element arrays, the form MathFunctions takes. Nothing is
                // cached, so every read recomputes.
                double[] V1 = { this.Vertex1.X, this.Vertex1.Y };
                double[] V2 = { this.Vertex2.X, this.Vertex2.Y };
                return  MathFunctions.GetDistTwoPts2D(V1, V2); 
            }
        }

        public double AngleinRadians
        {
            get
            {
                double[] V1 = { this.Vertex1.X, this.Vertex1.Y };
                double[] V2 = { this.Vertex2.X, this.Vertex2.Y };
                return MathFunctions.GetAngleinRadiansOfLine2D(V1, V2);
            }
        }

        //create a static comparison for the length
        public static Comparison<AECLine> LengthComparison = new Comparison<AECLine>((L1, L2) => L1.Length.CompareTo(L2.Length));


        public double AngleinDegrees
        {
            get
            {
                double[] V1 = { this.Vertex1.X, this.Vertex1.Y };
                double[] V2 = { this.Vertex2.X, this.Vertex2.Y };
                return MathFunctions.GetAngleinDegreesOfLine2D(V1, V2);
            }
        }

        //
        //Implement IComparable interface for sorting the lines.  Default sorting is by Length (Ascending)
        //
        public int CompareTo(AECLine other)
        {
            // A null other throws NullReferenceException here.
            return this.Length.CompareTo(other.Length);
        }
    }
}

namespace GeometryUtility
{
    /// <summary>
    /// A point in the plane.
    /// </summary>
    public class CPoint2D
    {
        public CPoint2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }
}

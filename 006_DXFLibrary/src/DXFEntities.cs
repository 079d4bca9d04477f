namespace DXFLibrary
{
    /// <summary>
    /// Section names, written by their enum name after group 2.
    /// </summary>
    public enum DXFFileSection
    {
        ENTITIES
    }

    /// <summary>
    /// Groups 72 and 73 of a TEXT in one number: tens digit = 72, units digit = 73.
    /// </summary>
    public enum TextAlignmentOptions
    {
        Left = 0,
        BottomLeft = 1,
        TopLeft = 3
    }

    //VERTEX
    public class DXFVertexClass
    {
        private double _bulge = 0;

        public double Bulge { get { return _bulge; } set { _bulge = value; } }
    }

    //POLYLINE (2D)
    public class DXF2dPolylineClass : Entity
    {
        private double[] _coordinates;
        private DXFVertexClass[] _vertex;
        private bool _isClosed = false;
        private double _elevation = 0;

        /// <summary>
        /// Coordinates are flat X,Y pairs; one vertex (bulge 0) is made per pair.
        /// </summary>
        public DXF2dPolylineClass(double[] Coordinates)
        {
            _coordinates = Coordinates;
            _vertex = new DXFVertexClass[Coordinates.Length / 2];
            for (int i = 0; i < _vertex.Length; i++)
                _vertex[i] = new DXFVertexClass();
        }

        public double[] Coordinates { get { return _coordinates; } }
        public DXFVertexClass[] Vertex { get { return _vertex; } }
        public bool IsClosed { get { return _isClosed; } set { _isClosed = value; } }
        public double Elevation { get { return _elevation; } }
    }

    //POLYLINE (3D)
    public class DXF3dPolylineClass : Entity
    {
        private double[] _coordinates;
        private bool _isClosed = false;

        /// <summary>
        /// Coordinates are flat X,Y,Z triples.
        /// </summary>
        public DXF3dPolylineClass(double[] Coordinates)
        {
            _coordinates = Coordinates;
        }

        public double[] Coordinates { get { return _coordinates; } }
        public bool IsClosed { get { return _isClosed; } set { _isClosed = value; } }
    }

    //TEXT
    public class DXFTextClass : Entity
    {
        private double[] _insertionPoint;
        private string _text;
        private double _textHeight;
        private double _widthFactor = 1;
        private string _stylename = "STANDARD";
        private double _rotation = 0;
        private double _obliquing = 0;
        private TextAlignmentOptions _textAlignment = TextAlignmentOptions.Left;
        private double[] _alignmentPoint;

        /// <summary>
        /// InsertionPoint must hold X, Y, Z.
        /// </summary>
        public DXFTextClass(double[] InsertionPoint, string Text, double TextHeight)
        {
            _insertionPoint = InsertionPoint;
            _text = Text;
            _textHeight = TextHeight;
            _alignmentPoint = InsertionPoint;
        }

        public double[] InsertionPoint { get { return _insertionPoint; } }
        public string Text { get { return _text; } }
        public double TextHeight { get { return _textHeight; } }
        public double WidthFactor { get { return _widthFactor; } }
        public string Stylename { get { return _stylename; } }
        public double Rotation { get { return _rotation; } set { _rotation = value; } }
        public double Obliquing { get { return _obliquing; } }
        public TextAlignmentOptions TextAlignment { get { return _textAlignment; } set { _textAlignment = value; } }
        public double[] AlignmentPoint { get { return _alignmentPoint; } set { _alignmentPoint = value; } }
    }

    //3DFACE
    public class DXF3DFaceClass : Entity
    {
        private double[][] _coordinates;
        private bool _visibilityEdge1 = true;
        private bool _visibilityEdge2 = true;
        private bool _visibilityEdge3 = true;
        private bool _visibilityEdge4 = true;

        /// <summary>
        /// Each corner must hold X, Y, Z. A triangle repeats its third corner as the fourth.
        /// </summary>
        public DXF3DFaceClass(double[] Corner1, double[] Corner2, double[] Corner3, double[] Corner4)
        {
            _coordinates = new double[][] { Corner1, Corner2, Corner3, Corner4 };
        }

        /// <summary>
        /// Corner 0 to 3 as X, Y, Z.
        /// </summary>
        public double[] get_Coordinate(int Index)
        {
            return _coordinates[Index];
        }

        public bool VisibilityEdge1 { get { return _visibilityEdge1; } set { _visibilityEdge1 = value; } }
        public bool VisibilityEdge2 { get { return _visibilityEdge2; } set { _visibilityEdge2 = value; } }
        public bool VisibilityEdge3 { get { return _visibilityEdge3; } set { _visibilityEdge3 = value; } }
        public bool VisibilityEdge4 { get { return _visibilityEdge4; } set { _visibilityEdge4 = value; } }
    }
}

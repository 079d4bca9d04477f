// Stand-in for the CAD host: the COM view of dimensions, multileaders, hatches and ellipses, and
// the model space methods that add them.
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD
{
    public partial class AcadObject
    {
        static partial void CreateMore(DBObject target, ref AcadObject wrapper)
        {
            wrapper = CreateSheetObject(target) ?? CreateAttribute(target);
            if (wrapper != null)
                return;
            if (target is RotatedDimension)
                wrapper = new AcadDimRotated();
            else if (target is AlignedDimension)
                wrapper = new AcadDimAligned();
            else if (target is MLeader)
                wrapper = new AcadMLeader();
            else if (target is Hatch)
                wrapper = new AcadHatch();
            else if (target is Ellipse)
                wrapper = new AcadEllipse();
        }
    }

    public partial class AcadBlock
    {
        public AcadDimRotated AddDimRotated(object extLine1Point, object extLine2Point, object dimLineLocation, double rotationAngle)
        {
            return Add<AcadDimRotated>(new RotatedDimension { XLine1Point = ToPoint(extLine1Point), XLine2Point = ToPoint(extLine2Point), DimLinePoint = ToPoint(dimLineLocation), Rotation = rotationAngle });
        }

        public AcadDimAligned AddDimAligned(object extLine1Point, object extLine2Point, object textPosition)
        {
            return Add<AcadDimAligned>(new AlignedDimension { XLine1Point = ToPoint(extLine1Point), XLine2Point = ToPoint(extLine2Point), DimLinePoint = ToPoint(textPosition) });
        }

        /// <summary>A multileader through the x,y,z points; its leader index comes back in leaderLineIndex.</summary>
        public AcadMLeader AddMLeader(object pointsArray, out int leaderLineIndex)
        {
            var xyz = ToArray(pointsArray);
            var leader = new MLeader();
            for (int i = 0; i + 2 < xyz.Length; i += 3)
                leader.Vertices.Add(new Point3d(xyz[i], xyz[i + 1], xyz[i + 2]));
            leaderLineIndex = 0;
            return Add<AcadMLeader>(leader);
        }

        public AcadHatch AddHatch(int patternType, string patternName, bool associativity, object hatchObjectType)
        {
            // Only the pattern name is kept, and patternType, associativity and hatchObjectType
            // are ignored. The host uses them to choose where the pattern comes from, to keep the
            // hatch tied to its boundary and to make a gradient fill instead of a pattern.
            return Add<AcadHatch>(new Hatch { PatternName = patternName });
        }
    }

    public enum AcDimArrowheadType
    {
        acArrowDefault = 0,
        acArrowClosedBlank = 1,
        acArrowClosed = 2,
        acArrowDot = 3,
        acArrowArchTick = 4,
        acArrowOblique = 5
    }

    public enum AcDimHorizontalJustification
    {
        acHorzCentered = 0,
        acFirstExtensionLine = 1,
        acSecondExtensionLine = 2,
        acOverFirstExtension = 3,
        acOverSecondExtension = 4
    }

    public enum AcDimVerticalJustification
    {
        acVertCentered = 0,
        acAbove = 1,
        acOutside = 2,
        acJIS = 3,
        acUnder = 4
    }

    public enum AcDimPrecision
    {
        acDimPrecisionZero = 0,
        acDimPrecisionOne = 1,
        acDimPrecisionTwo = 2,
        acDimPrecisionThree = 3,
        acDimPrecisionFour = 4
    }

    /// <summary>What the dimensions have in common: the measure and the looks of lines, arrows and text.</summary>
    public partial class AcadDimension : AcadEntity
    {
        internal Dimension Dimension { get { return (Dimension)Target; } }

        public double Measurement { get { return Dimension.Measurement; } }

        public string TextOverride
        {
            get { return Dimension.DimensionText; }
            set { Dimension.DimensionText = value; }
        }

        public string StyleName
        {
            get { return Dimension.DimensionStyleName; }
            set { Dimension.DimensionStyleName = value; }
        }

        public string TextStyle
        {
            get { return Dimension.TextStyleName; }
            set { Dimension.TextStyleName = value; }
        }

        public double TextRotation
        {
            get { return Dimension.TextRotation; }
            set { Dimension.TextRotation = value; }
        }

        public object ExtLine1Point
        {
            get { return FromPoint(Dimension.XLine1Point); }
            set { Dimension.XLine1Point = ToPoint(value); }
        }

        public object ExtLine2Point
        {
            get { return FromPoint(Dimension.XLine2Point); }
            set { Dimension.XLine2Point = ToPoint(value); }
        }

        public object TextPosition
        {
            get { return FromPoint(Dimension.DimLinePoint); }
            set { Dimension.DimLinePoint = ToPoint(value); }
        }

        /// <summary>
        /// These looks are kept on this wrapper only and never reach the dimension entity. In the
        /// host each one sets an override on the dimension itself.
        /// </summary>
        public double TextHeight { get; set; } = 2.5;
        public double TextGap { get; set; } = 0.625;
        public bool TextInside { get; set; }
        public bool ForceLineInside { get; set; }
        public bool DimLineInside { get; set; }
        public double ArrowheadSize { get; set; } = 2.5;
        public AcDimArrowheadType Arrowhead1Type { get; set; }
        public AcDimArrowheadType Arrowhead2Type { get; set; }
        public double DimensionLineExtend { get; set; }
        public ACAD_LWEIGHT DimensionLineWeight { get; set; } = ACAD_LWEIGHT.acLnWtByBlock;
        public double ExtensionLineExtend { get; set; } = 1.25;
        public double ExtensionLineOffset { get; set; } = 0.625;
        public ACAD_LWEIGHT ExtensionLineWeight { get; set; } = ACAD_LWEIGHT.acLnWtByBlock;
        public bool ExtLine1Suppress { get; set; }
        public bool ExtLine2Suppress { get; set; }
        public double ExtLineFixedLen { get; set; } = 1;
        public bool ExtLineFixedLenSuppress { get; set; }
        public AcDimHorizontalJustification HorizontalTextPosition { get; set; }
        public AcDimVerticalJustification VerticalTextPosition { get; set; }
        public AcDimPrecision TolerancePrecision { get; set; }
    }

    public partial class AcadDimRotated : AcadDimension
    {
        public override string ObjectName { get { return "AcDbRotatedDimension"; } }

        public double Rotation
        {
            get { return ((RotatedDimension)Target).Rotation; }
            set { ((RotatedDimension)Target).Rotation = value; }
        }
    }

    public partial class AcadDimAligned : AcadDimension
    {
        public override string ObjectName { get { return "AcDbAlignedDimension"; } }
    }

    public enum AcMLeaderType
    {
        acStraightLeader = 1,
        acSplineLeader = 2,
        acInvisibleLeader = 0
    }

    public enum AcTextAttachmentType
    {
        acAttachmentTopOfTop = 0,
        acAttachmentMiddleOfTop = 1,
        acAttachmentMiddle = 2,
        acAttachmentBottomOfTop = 3,
        acAttachmentMiddleOfBottom = 4,
        acAttachmentBottomOfBottom = 5,
        acAttachmentBottomLine = 6,
        acAttachmentBottomOfTopLine = 7,
        acAttachmentAllLine = 8
    }

    public enum AcAttachmentPoint
    {
        acAttachmentPointTopLeft = 1,
        acAttachmentPointTopCenter = 2,
        acAttachmentPointTopRight = 3,
        acAttachmentPointMiddleLeft = 4,
        acAttachmentPointMiddleCenter = 5,
        acAttachmentPointMiddleRight = 6,
        acAttachmentPointBottomLeft = 7,
        acAttachmentPointBottomCenter = 8,
        acAttachmentPointBottomRight = 9
    }

    public partial class AcadMLeader : AcadEntity
    {
        MLeader Leader { get { return (MLeader)Target; } }

        public override string ObjectName { get { return "AcDbMLeader"; } }

        public string TextString
        {
            get { return Leader.TextString; }
            set { Leader.TextString = value; }
        }

        /// <summary>
        /// As with dimensions, these text and leader settings live on the wrapper only; the
        /// multileader entity keeps just its text and its vertices.
        /// </summary>
        public string TextStyleName { get; set; } = "Standard";
        public double TextHeight { get; set; } = 2.5;
        public double TextRotation { get; set; }
        public AcAttachmentPoint TextJustify { get; set; } = AcAttachmentPoint.acAttachmentPointTopLeft;
        public AcTextAttachmentType TextLeftAttachmentType { get; set; }
        public AcTextAttachmentType TextRightAttachmentType { get; set; }
        public double TextLineSpacingDistance { get; set; }
        public AcMLeaderType LeaderType { get; set; } = AcMLeaderType.acStraightLeader;
        public double DoglegLength { get; set; }
        public double LandingGap { get; set; }

        /// <summary>The vertices of the leader line, x,y,z after each other.</summary>
        public object GetLeaderLineVertices(int leaderLineIndex)
        {
            // leaderLineIndex is ignored and every vertex of the leader comes back, whereas the
            // host returns the vertices of the one leader line asked for.
            return Leader.Vertices.SelectMany(p => new[] { p.X, p.Y, p.Z }).ToArray();
        }
    }

    public enum AcHatchStyle
    {
        acHatchStyleNormal = 0,
        acHatchStyleOuter = 1,
        acHatchStyleIgnore = 2
    }

    public partial class AcadHatch : AcadEntity
    {
        Hatch Hatch { get { return (Hatch)Target; } }

        public override string ObjectName { get { return "AcDbHatch"; } }

        /// <summary>
        /// This is stored on the wrapper only and has no effect on the hatch; in the host it
        /// changes how islands inside the boundary are filled.
        /// </summary>
        public AcHatchStyle HatchStyle { get; set; }

        public double PatternScale
        {
            get { return Hatch.PatternScale; }
            set { Hatch.PatternScale = value; }
        }

        public double PatternAngle
        {
            get { return Hatch.PatternAngle; }
            set { Hatch.PatternAngle = value; }
        }

        public string PatternName { get { return Hatch.PatternName; } }

        /// <summary>Bounds the hatch by the outline of the given objects.</summary>
        public void AppendOuterLoop(object objectArray)
        {
            foreach (AcadEntity e in (Array)objectArray)
                Hatch.Loops.Add(e.Entity);
        }

        /// <summary>The fill is not drawn: nothing to compute.</summary>
        public void Evaluate() { }
    }

    public partial class AcadEllipse : AcadEntity
    {
        Ellipse Ellipse { get { return (Ellipse)Target; } }

        public override string ObjectName { get { return "AcDbEllipse"; } }

        public object Center
        {
            get { return FromPoint(Ellipse.Center); }
            set { Ellipse.Center = ToPoint(value); }
        }

        /// <summary>The area of the whole ellipse.</summary>
        public double Area { get { return Math.PI * Ellipse.MajorAxis.Length * Ellipse.MajorAxis.Length * Ellipse.RadiusRatio; } }
    }
}

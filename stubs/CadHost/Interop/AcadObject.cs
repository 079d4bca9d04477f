// Stand-in for the CAD host: the COM automation view of the drawing's objects. Each wrapper views
// one managed DBObject (DBObject.AcadObject returns the same wrapper every time).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD
{
    /// <summary>A COM collection's Item: by name (any case) or by index, else the host's "Key not found".</summary>
    internal static class ComCollection
    {
        public static T Item<T>(IEnumerable<T> items, object index, Func<T, string> name) where T : class
        {
            T item = index is string
                ? items.FirstOrDefault(i => string.Equals(name(i), (string)index, StringComparison.OrdinalIgnoreCase))
                : items.ElementAtOrDefault(Convert.ToInt32(index));
            if (item == null)
                throw new System.Runtime.InteropServices.COMException("Key not found");
            return item;
        }
    }

    public partial class AcadObject
    {
        /// <summary>The managed object this wrapper views.</summary>
        internal DBObject Target { get; set; }

        /// <summary>The wrapper of a managed object: made once, then kept on the object.</summary>
        internal static AcadObject Wrap(DBObject target)
        {
            if (target == null)
                return null;
            if (target.acadObject != null)
                return (AcadObject)target.acadObject;
            AcadObject wrapper = null;
            CreateMore(target, ref wrapper);
            if (wrapper == null)
                wrapper = Create(target);
            wrapper.Target = target;
            target.acadObject = wrapper;
            return wrapper;
        }

        /// <summary>Lets another piece of this class wrap kinds that Create does not know.</summary>
        static partial void CreateMore(DBObject target, ref AcadObject wrapper);

        static AcadObject Create(DBObject target)
        {
            if (target is Line)
                return new AcadLine();
            if (target is Polyline)
                return new AcadLWPolyline();
            if (target is Polyline3d)
                return new Acad3DPolyline();
            if (target is DBText)
                return new AcadText();
            if (target is MText)
                return new AcadMText();
            if (target is DBPoint)
                return new AcadPoint();
            if (target is Circle)
                return new AcadCircle();
            if (target is Arc)
                return new AcadArc();
            if (target is Face)
                return new Acad3DFace();
            if (target is BlockReference)
                return new AcadBlockReference();
            if (target is Xline)
                return new AcadXline();
            if (target is Ray)
                return new AcadRay();
            if (target is Region)
                return new AcadRegion();
            if (target is LayerTableRecord)
                return new AcadLayer();
            if (target is BlockTableRecord)
                return ((BlockTableRecord)target).Name == BlockTableRecord.ModelSpace ? new AcadModelSpace() : new AcadBlock();
            if (target is Entity)
                return new AcadEntity();
            return new AcadObject();
        }

        public string Handle { get { return Target.Handle.ToString(); } }
        public virtual string ObjectName { get { return "AcDbObject"; } }
        /// <summary>
        /// ObjectID here is the handle's number; in the host, ObjectID is the object's session id,
        /// which is not its handle.
        /// </summary>
        public long ObjectID { get { return Target.Handle.Value; } }
        public AcadDocument Document { get { return AcadDocument.Of(Target.Database); } }

        public virtual void Delete()
        {
            Target.Erase();
        }

        /// <summary>A point given to a COM method: double[] or object[] of numbers, boxed.</summary>
        public static double[] ToArray(object point)
        {
            if (point is double[])
                return (double[])point;
            if (point is Array)
                return ((Array)point).Cast<object>().Select(Convert.ToDouble).ToArray();
            throw new ArgumentException("Not a point.");
        }

        public static Point3d ToPoint(object point)
        {
            return new Point3d(ToArray(point));
        }

        public static object FromPoint(Point3d p)
        {
            return new[] { p.X, p.Y, p.Z };
        }
    }

    public partial interface IAcadApplication
    {
    }

    public enum AcSelect
    {
        acSelectionSetWindow = 0,
        acSelectionSetCrossing = 1,
        acSelectionSetFence = 2,
        acSelectionSetPrevious = 3,
        acSelectionSetLast = 4,
        acSelectionSetAll = 5,
        acSelectionSetWindowPolygon = 6,
        acSelectionSetCrossingPolygon = 7
    }

    public enum AcExtendOption
    {
        acExtendNone = 0,
        acExtendThisEntity = 1,
        acExtendOtherEntity = 2,
        acExtendBoth = 3
    }

    public enum AcAlignment
    {
        acAlignmentLeft = 0,
        acAlignmentCenter = 1,
        acAlignmentRight = 2,
        acAlignmentAligned = 3,
        acAlignmentMiddle = 4,
        acAlignmentFit = 5,
        acAlignmentTopLeft = 6,
        acAlignmentTopCenter = 7,
        acAlignmentTopRight = 8,
        acAlignmentMiddleLeft = 9,
        acAlignmentMiddleCenter = 10,
        acAlignmentMiddleRight = 11,
        acAlignmentBottomLeft = 12,
        acAlignmentBottomCenter = 13,
        acAlignmentBottomRight = 14
    }

    public enum ACAD_LWEIGHT
    {
        acLnWtByLayer = -1,
        acLnWtByBlock = -2,
        acLnWtByLwDefault = -3,
        acLnWt000 = 0,
        acLnWt005 = 5,
        acLnWt009 = 9,
        acLnWt013 = 13,
        acLnWt015 = 15,
        acLnWt018 = 18,
        acLnWt020 = 20,
        acLnWt025 = 25,
        acLnWt030 = 30,
        acLnWt035 = 35,
        acLnWt040 = 40,
        acLnWt050 = 50,
        acLnWt053 = 53,
        acLnWt060 = 60,
        acLnWt070 = 70,
        acLnWt080 = 80,
        acLnWt090 = 90,
        acLnWt100 = 100,
        acLnWt106 = 106,
        acLnWt120 = 120,
        acLnWt140 = 140,
        acLnWt158 = 158,
        acLnWt200 = 200,
        acLnWt211 = 211
    }

    public enum Ac3DPolylineType
    {
        acSimplePoly = 0,
        acQuadSplinePoly = 1,
        acCubicSplinePoly = 2
    }

    public enum AcColorMethod
    {
        acColorMethodByLayer = 192,
        acColorMethodByBlock = 193,
        acColorMethodByRGB = 194,
        acColorMethodByACI = 195,
        acColorMethodForeground = 197
    }

    public enum ACAD_COLOR
    {
        acByBlock = 0,
        acRed = 1,
        acYellow = 2,
        acGreen = 3,
        acCyan = 4,
        acBlue = 5,
        acMagenta = 6,
        acWhite = 7,
        acByLayer = 256
    }

    /// <summary>A colour: by layer, an index, or red/green/blue.</summary>
    public partial class AcadAcCmColor
    {
        public AcadAcCmColor()
        {
            ColorMethod = AcColorMethod.acColorMethodByLayer;
            ColorIndex = ACAD_COLOR.acByLayer;
        }

        public AcColorMethod ColorMethod { get; set; }
        /// <summary>
        /// Setting ColorIndex here leaves ColorMethod and Red, Green and Blue as they were. In the
        /// host, setting an index also changes the colour's method.
        /// </summary>
        public ACAD_COLOR ColorIndex { get; set; }
        public int Red { get; private set; }
        public int Green { get; private set; }
        public int Blue { get; private set; }

        public void SetRGB(int red, int green, int blue)
        {
            ColorMethod = AcColorMethod.acColorMethodByRGB;
            Red = red;
            Green = green;
            Blue = blue;
        }
    }
}

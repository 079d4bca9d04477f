/*
 * Converts host points, vectors, matrices and colours into a small serializable record of a short
 * type name and an array of doubles, and back again. The two Try methods are a pair: the reader
 * accepts only records the writer made, and it rebuilds the value by matching the type name. Both
 * return false, with the out value left null, for anything they do not handle.
 */
using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// Saves the host's value types that cannot be serialized (points, vectors, matrices,
    /// colours) as a serializable wrapper, and turns the wrapper back into the value.
    /// </summary>
    static class SerializerUtil
    {
        [Serializable]
        sealed class SerializableNonSerializable
        {
            /// <summary>
            /// Short type name such as "Point3d", compared by the reader's switch.
            /// </summary>
            public string TypeName;
            /// <summary>
            /// Components in a fixed order per type: X,Y,Z; X,Y; the matrix's flat array; or
            /// method, index, red, green, blue for a colour.
            /// </summary>
            public double[] Values;
        }

        public static bool TryCreateSeriliazableObject(Type type, object value, out object serializable)
        {
            serializable = null;
            double[] values;
            if (value is Point3d)
            {
                Point3d p = (Point3d)value;
                values = new[] { p.X, p.Y, p.Z };
            }
            else if (value is Point2d)
            {
                Point2d p = (Point2d)value;
                values = new[] { p.X, p.Y };
            }
            else if (value is Vector3d)
            {
                Vector3d v = (Vector3d)value;
                values = new[] { v.X, v.Y, v.Z };
            }
            else if (value is Matrix3d)
                values = ((Matrix3d)value).ToArray();
            else if (value is Color)
            {
                Color c = (Color)value;
                // The colour method is stored as its integer value, so all five parts fit in one
                // double array.
                values = new double[] { (int)c.ColorMethod, c.ColorIndex, c.Red, c.Green, c.Blue };
            }
            else
                return false;
            // GetType().Name has no namespace, which is the form the reader's case labels match.
            serializable = new SerializableNonSerializable { TypeName = value.GetType().Name, Values = values };
            return true;
        }

        public static bool TryGetNonSeriliazableObject(Type type, object value, out object original)
        {
            original = null;
            // Any value that is not this wrapper, null included, is reported as not handled.
            SerializableNonSerializable wrapper = value as SerializableNonSerializable;
            if (wrapper == null)
                return false;
            double[] v = wrapper.Values;
            switch (wrapper.TypeName)
            {
                case "Point3d":
                    original = new Point3d(v[0], v[1], v[2]);
                    break;
                case "Point2d":
                    original = new Point2d(v[0], v[1]);
                    break;
                case "Vector3d":
                    original = new Vector3d(v[0], v[1], v[2]);
                    break;
                case "Matrix3d":
                    // Rebuilt from the same flat array that ToArray produced.
                    original = new Matrix3d(v);
                    break;
                case "Color":
                    // Only ByColor is rebuilt from the stored red, green and blue bytes. Every
                    // other method goes through FromColorIndex with the stored index.
                    original = (ColorMethod)(int)v[0] == ColorMethod.ByColor
                        ? Color.FromRgb((byte)v[2], (byte)v[3], (byte)v[4])
                        : Color.FromColorIndex((ColorMethod)(int)v[0], (short)v[1]);
                    break;
                // An unknown type name returns false and leaves original null.
                default:
                    return false;
            }
            return true;
        }
    }
}

/*
 * Fills the first six rows of a caller-allocated face table with an axis-aligned box, each row
 * holding four X, Y, Z corners like the other shapes in this class. BasePoint is the centre of the
 * bottom face: the box spans Length and width centred on its X and Y, and rises height above its
 * Z.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace GARDENIA
{
    partial class Solids3D
    {
        /// <summary>
        /// Faces must already have at least six rows and twelve columns, as it is not allocated
        /// here; each row lists its corners round the face's edge, for the bottom +X+Y, -X+Y, -X-Y,
        /// +X-Y.
        /// </summary>
        public static void SolidBoxAlgorithm(double[] BasePoint, double Length, double width, double height, ref object[,] Faces)
        {
            // Halving the local copies gives offsets from BasePoint; BasePoint (10,20,5) with
            // Length 4, width 2, height 3 spans X 8 to 12, Y 19 to 21 and Z 5 to 8.
            Length = Convert.ToDouble(Length / 2);
            width = Convert.ToDouble(width / 2);
            //(Bottom)
            Faces[0, 0] = BasePoint[0] + Length; Faces[0, 1] = BasePoint[1] + width; Faces[0, 2] = BasePoint[2];
            Faces[0, 3] = BasePoint[0] - Length; Faces[0, 4] = BasePoint[1] + width; Faces[0, 5] = BasePoint[2];
            Faces[0, 6] = BasePoint[0] - Length; Faces[0, 7] = BasePoint[1] - width; Faces[0, 8] = BasePoint[2];
            Faces[0, 9] = BasePoint[0] + Length; Faces[0, 10] = BasePoint[1] - width; Faces[0, 11] = BasePoint[2];
            //(Top)
            Faces[1, 0] = BasePoint[0] + Length; Faces[1, 1] = BasePoint[1] + width; Faces[1, 2] = BasePoint[2] + height;
            Faces[1, 3] = BasePoint[0] - Length; Faces[1, 4] = BasePoint[1] + width; Faces[1, 5] = BasePoint[2] + height;
            Faces[1, 6] = BasePoint[0] - Length; Faces[1, 7] = BasePoint[1] - width; Faces[1, 8] = BasePoint[2] + height;
            Faces[1, 9] = BasePoint[0] + Length; Faces[1, 10] = BasePoint[1] - width; Faces[1, 11] = BasePoint[2] + height;
            //(Front)
            Faces[2, 0] = BasePoint[0] + Length; Faces[2, 1] = BasePoint[1] + width; Faces[2, 2] = BasePoint[2] + height;
            // The front side lies at Y + width and the back at Y - width; each lists both top
            // corners before the bottom ones.
            Faces[2, 3] = BasePoint[0] - Length; Faces[2, 4] = BasePoint[1] + width; Faces[2, 5] = BasePoint[2] + height;
            Faces[2, 6] = BasePoint[0] - Length; Faces[2, 7] = BasePoint[1] + width; Faces[2, 8] = BasePoint[2];
            Faces[2, 9] = BasePoint[0] + Length; Faces[2, 10] = BasePoint[1] + width; Faces[2, 11] = BasePoint[2];
            //(Back)
            Faces[3, 0] = BasePoint[0] + Length; Faces[3, 1] = BasePoint[1] - width; Faces[3, 2] = BasePoint[2] + height;
            Faces[3, 3] = BasePoint[0] - Length; Faces[3, 4] = BasePoint[1] - width; Faces[3, 5] = BasePoint[2] + height;
            Faces[3, 6] = BasePoint[0] - Length; Faces[3, 7] = BasePoint[1] - width; Faces[3, 8] = BasePoint[2];
            Faces[3, 9] = BasePoint[0] + Length; Faces[3, 10] = BasePoint[1] - width; Faces[3, 11] = BasePoint[2];
            //(Left)
            Faces[4, 0] = BasePoint[0] - Length; Faces[4, 1] = BasePoint[1] + width; Faces[4, 2] = BasePoint[2] + height;
            // The left and right sides sit at X minus and plus Length, corners ordered top +Y, top
            // -Y, bottom -Y, bottom +Y.
            Faces[4, 3] = BasePoint[0] - Length; Faces[4, 4] = BasePoint[1] - width; Faces[4, 5] = BasePoint[2] + height;
            Faces[4, 6] = BasePoint[0] - Length; Faces[4, 7] = BasePoint[1] - width; Faces[4, 8] = BasePoint[2];
            Faces[4, 9] = BasePoint[0] - Length; Faces[4, 10] = BasePoint[1] + width; Faces[4, 11] = BasePoint[2];
            //(Right)
            Faces[5, 0] = BasePoint[0] + Length; Faces[5, 1] = BasePoint[1] + width; Faces[5, 2] = BasePoint[2] + height;
            Faces[5, 3] = BasePoint[0] + Length; Faces[5, 4] = BasePoint[1] - width; Faces[5, 5] = BasePoint[2] + height;
            Faces[5, 6] = BasePoint[0] + Length; Faces[5, 7] = BasePoint[1] - width; Faces[5, 8] = BasePoint[2];
            Faces[5, 9] = BasePoint[0] + Length; Faces[5, 10] = BasePoint[1] + width; Faces[5, 11] = BasePoint[2];
        }
    }
}

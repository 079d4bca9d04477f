/*
 * Fills the first five rows of a caller-allocated face table with a wedge centred on the origin in
 * X and Y, resting on Z 0, whose top slopes from Z 0 at -Length/2 up to height at +Length/2.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace GARDENIA
{
    partial class Solids3D
    {
        public static void SolidWedgeAlgorithm(double Length, double width, double height, ref object[,] Faces)
        {
            // Halving the local copies gives the corner offsets; Length 4, width 2, height 3 puts
            // corners at X ±2, Y ±1, Z 0 to 3.
            Length = Convert.ToDouble(Length / 2);
            width = Convert.ToDouble(width / 2);
            //(AEC_SW_BOTTOM)
            Faces[0, 0] = Length; Faces[0, 1] = width; Faces[0, 2] = 0;
            Faces[0, 3] = -(Length); Faces[0, 4] = width; Faces[0, 5] = 0;
            Faces[0, 6] = -(Length); Faces[0, 7] = -(width); Faces[0, 8] = 0;
            Faces[0, 9] = Length; Faces[0, 10] = -(width); Faces[0, 11] = 0;
            //(AEC_SW_SLOPE)
            Faces[1, 0] = Length; Faces[1, 1] = width; Faces[1, 2] = height;
            Faces[1, 3] = -(Length); Faces[1, 4] = width; Faces[1, 5] = 0;
            Faces[1, 6] = -(Length); Faces[1, 7] = -(width); Faces[1, 8] = 0;
            Faces[1, 9] = Length; Faces[1, 10] = -(width); Faces[1, 11] = height;
            //(AEC_SW_FRONT)
            Faces[2, 0] = Length; Faces[2, 1] = width; Faces[2, 2] = height;
            // The front and back sides are triangles, written as four corners with the low corner
            // at -Length repeated.
            Faces[2, 3] = -(Length); Faces[2, 4] = width; Faces[2, 5] = 0;
            Faces[2, 6] = -(Length); Faces[2, 7] = width; Faces[2, 8] = 0;
            Faces[2, 9] = Length; Faces[2, 10] = width; Faces[2, 11] = 0;
            //(AEC_SW_BACK)
            Faces[3, 0] = Length; Faces[3, 1] = -(width); Faces[3, 2] = height;
            Faces[3, 3] = -(Length); Faces[3, 4] = -(width); Faces[3, 5] = 0;
            Faces[3, 6] = -(Length); Faces[3, 7] = -(width); Faces[3, 8] = 0;
            Faces[3, 9] = Length; Faces[3, 10] = -(width); Faces[3, 11] = 0;
            //(AEC_SW_RIGHT)
            Faces[4, 0] = Length; Faces[4, 1] = width; Faces[4, 2] = height;
            // The right side is the wedge's full-height end; no row is written for the left, where
            // slope and bottom meet.
            Faces[4, 3] = Length; Faces[4, 4] = -(width); Faces[4, 5] = height;
            Faces[4, 6] = Length; Faces[4, 7] = -(width); Faces[4, 8] = 0;
            Faces[4, 9] = Length; Faces[4, 10] = width; Faces[4, 11] = 0;
        }
    }
}

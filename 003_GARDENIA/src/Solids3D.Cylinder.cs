/*
 * Builds a vertical cylinder wall as quadrilateral faces, one row per step around the circle, each
 * row holding four X, Y, Z corners; bottom corners use the centre's Z, top corners use Elevation
 * as an absolute Z.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace GARDENIA
{
    partial class Solids3D
    {
        public static void SolidCylinderAlgorithm(double[] Centre, double radius, int Isolines, double Elevation, ref object[,] Faces)
        {
            double a = 0;
            double[] X = null;
            int i = 0;
            int j = 0;

            a = 0;
            // Isolines must be at least 1, since the closing step reads row Isolines-1 and X.
            Faces = new object[Isolines, 12];

            //(Using Parameterise Equations)
            for (i = 0; i < Isolines; i++)
            {
                // With Isolines 4 and radius 1 the points lie at (1,0), (0,1), (-1,0), (0,-1) from
                // the centre.
                Array.Resize(ref X, (1 + ((i * 2) + 1))); 
                X[j] = Centre[0] + radius * Math.Cos(a);
                X[j + 1] = Centre[1] + radius * Math.Sin(a);
                j += 2;
                a += (2 * Math.PI) / Isolines;
                // Row i-1 joins the previous and current points; after the loop i equals Isolines,
                // so the last row links the final point back to X[0].
                if (i != 0)
                {
                    Faces[i - 1, 0] = X[j - 4]; Faces[i - 1, 1] = X[j - 3]; Faces[i - 1, 2] = Centre[2];
                    Faces[i - 1, 3] = X[j - 2]; Faces[i - 1, 4] = X[j - 1]; Faces[i - 1, 5] = Centre[2];
                    Faces[i - 1, 6] = X[j - 2]; Faces[i - 1, 7] = X[j - 1]; Faces[i - 1, 8] = Elevation;
                    Faces[i - 1, 9] = X[j - 4]; Faces[i - 1, 10] = X[j - 3]; Faces[i - 1, 11] = Elevation;
                }
            }

            //(Close Cylinder)
            Faces[(i - 1), 0] = X[X.Length - 1 - 1]; Faces[(i - 1), 1] = X[X.Length - 1]; Faces[(i - 1), 2] = Centre[2];
            Faces[(i - 1), 3] = X[0]; Faces[(i - 1), 4] = X[1]; Faces[(i - 1), 5] = Centre[2];
            Faces[(i - 1), 6] = X[0]; Faces[(i - 1), 7] = X[1]; Faces[(i - 1), 8] = Elevation;
            Faces[(i - 1), 9] = X[X.Length - 1 - 1]; Faces[(i - 1), 10] = X[X.Length - 1]; Faces[(i - 1), 11] = Elevation;
        }
    }
}

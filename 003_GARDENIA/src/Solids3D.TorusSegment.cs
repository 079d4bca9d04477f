/*
 * Builds a torus segment's surface as quadrilateral faces, four X, Y, Z corners per row. The outer
 * loop steps the sweep angle from StartAngle toward EndAngle, the inner loop steps around the
 * tube, and each outer pass fills one band of Isolines faces between neighbouring sweep angles,
 * Isolines squared rows in all.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace GARDENIA
{
    partial class Solids3D
    {
        public static void SolidTorusSegmentAlgorithm(double[] Centre, double TorusRadius, double TubeRadius, double StartAngle, double EndAngle, int Isolines, ref object[,] Faces)
        {
            double[] X_1 = null;
            double[] X_2 = null;
            int i = 0;
            int j = 0;
            int k = 0;
            double AngleIncrement_1 = 0;
            double StartRadians = 0;
            double EndRadians = 0;
            double AngleIncrement_2 = 0;
            long Counter = 0;

            // Both angles are taken as radians without conversion.
            StartRadians = Convert.ToDouble(StartAngle);
            EndRadians = EndAngle;

            //(Get AngleIncrement Torus Segment)
            AngleIncrement_1 = Convert.ToDouble((EndRadians - StartRadians) / Isolines);
            // With Isolines 4, StartAngle 0 and EndAngle π/2 the sweep step is π/8 and the tube
            // step π/2.
            AngleIncrement_2 = Convert.ToDouble((2 * Math.PI) / Isolines);

            Counter = 0;

            //(Create Torus)
            Faces = new object[Isolines * Isolines - 1 + 1, 12];

            for (k = 1; k <= Isolines; k++)
            {
                j = 0;

                for (i = 1; i <= Isolines; i++)
                {
                    // X_1 holds tube points at sweep step k-1 and X_2 at step k; resizing to 3
                    // entries at i = 1 restarts both for each band.
                    Array.Resize(ref X_1, ((2 + ((i - 1) * 3)) + 1));
                    Array.Resize(ref X_2, ((2 + ((i - 1) * 3)) + 1));

                    // Horizontally, tube angle 0 lies TorusRadius from Centre and tube angle π
                    // lies TorusRadius - 2·TubeRadius from it; Z follows the sine of the tube
                    // angle.
                    X_1[j] = Centre[0] + (TorusRadius - TubeRadius + TubeRadius * Math.Cos((i - 1) * AngleIncrement_2)) * Math.Cos((k - 1) * AngleIncrement_1 + StartRadians);
                    X_1[j + 1] = Centre[1] + (TorusRadius - TubeRadius + TubeRadius * Math.Cos((i - 1) * AngleIncrement_2)) * Math.Sin((k - 1) * AngleIncrement_1 + StartRadians);
                    X_1[j + 2] = Centre[2] + TubeRadius * Math.Sin((i - 1) * AngleIncrement_2);

                    X_2[j] = Centre[0] + (TorusRadius - TubeRadius + TubeRadius * Math.Cos((i - 1) * AngleIncrement_2)) * Math.Cos(k * AngleIncrement_1 + StartRadians);
                    X_2[j + 1] = Centre[1] + (TorusRadius - TubeRadius + TubeRadius * Math.Cos((i - 1) * AngleIncrement_2)) * Math.Sin(k * AngleIncrement_1 + StartRadians);
                    X_2[j + 2] = Centre[2] + TubeRadius * Math.Sin((i - 1) * AngleIncrement_2);
                    j += 3;

                    // Corners run X_1 previous, X_1 current, X_2 current, X_2 previous.
                    if (i != 1)
                    {
                        Faces[Counter, 0] = X_1[j - 6]; Faces[Counter, 1] = X_1[j - 5]; Faces[Counter, 2] = X_1[j - 4];
                        Faces[Counter, 3] = X_1[j - 3]; Faces[Counter, 4] = X_1[j - 2]; Faces[Counter, 5] = X_1[j - 1];
                        Faces[Counter, 6] = X_2[j - 3]; Faces[Counter, 7] = X_2[j - 2]; Faces[Counter, 8] = X_2[j - 1];
                        Faces[Counter, 9] = X_2[j - 6]; Faces[Counter, 10] = X_2[j - 5]; Faces[Counter, 11] = X_2[j - 4];
                        Counter = Counter + 1;
                    }
                }

                // Each band's closing face joins the last tube point back to the first, completing
                // its Isolines rows.
                Faces[Counter, 0] = X_1[X_1.Length - 1 - 2]; Faces[Counter, 1] = X_1[X_1.Length - 1 - 1]; Faces[Counter, 2] = X_1[X_1.Length - 1];
                Faces[Counter, 3] = X_1[0]; Faces[Counter, 4] = X_1[1]; Faces[Counter, 5] = X_1[2];
                Faces[Counter, 6] = X_2[0]; Faces[Counter, 7] = X_2[1]; Faces[Counter, 8] = X_2[2];
                Faces[Counter, 9] = X_2[X_2.Length - 1 - 2]; Faces[Counter, 10] = X_2[X_2.Length - 1 - 1]; Faces[Counter, 11] = X_2[X_2.Length - 1];
                Counter = Counter + 1;
            }
        }
    }
}

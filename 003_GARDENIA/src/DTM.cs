/*
 * Builds a terrain model by running a 2D Delaunay triangulation over 3D points and keeping only
 * triangles whose three edges are each no longer than a scan radius. One overload returns the kept
 * triangles in a list. The other sorts the input in place, writes each kept triangle into model
 * space as a 3D face inside the caller's transaction, and shows elapsed milliseconds for the
 * triangulation and for the face-building loop. Neither overload commits the transaction.
 */
using System;
using System.Collections.Generic;
using AEC.DelaunayTriangulator;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using TerrainLib;


namespace GARDENIA
{
    public sealed class DTM
    {
        /// <summary>
        /// TriangleFaceList is always a new list. A triangle is kept only when all three edge
        /// lengths are at most ScanRadius. With a radius of 10, edges of 8, 9 and 12 drop the
        /// triangle, while edges of 8, 9 and 10 keep it.
        /// </summary>
        public static void TerrainModal(List<Point> TerrainPoints, double ScanRadius, out List<Triangle> TriangleFaceList)
        {
            DelaunayTriangulation2d TriangulatedTriangles = new DelaunayTriangulation2d();
            List<Triangle> TrianglesNetwork = TriangulatedTriangles.Triangulate(TerrainPoints, "202019042007");
            // These three arrays are reused for every triangle and hold X, Y and Z in slots 0 to
            // 2. They are refilled before each distance check.
            double[] V1 = new double[3];
            double[] V2 = new double[3];
            double[] V3 = new double[3];

            TriangleFaceList = new List<Triangle>();
            foreach (Triangle TriangleItem in TrianglesNetwork)
            {
                V1[0] = TriangleItem.Vertex1.X;
                V1[1] = TriangleItem.Vertex1.Y;
                V1[2] = TriangleItem.Vertex1.Z;
                V2[0] = TriangleItem.Vertex2.X;
                V2[1] = TriangleItem.Vertex2.Y;
                V2[2] = TriangleItem.Vertex2.Z;
                V3[0] = TriangleItem.Vertex3.X;
                V3[1] = TriangleItem.Vertex3.Y;
                V3[2] = TriangleItem.Vertex3.Z;
                if (MathFunctions.GetDistTwoPts2D(V1, V2) <= ScanRadius && MathFunctions.GetDistTwoPts2D(V2, V3) <= ScanRadius && MathFunctions.GetDistTwoPts2D(V1, V3) <= ScanRadius)
                {
                    TriangleFaceList.Add(TriangleItem);
                }
            }
        }

        /// <summary>
        /// The caller must pass an open transaction on acCurDb and commit it afterwards, or the
        /// added faces are not kept. TerrainPoints is reordered in place, so the caller's list
        /// changes.
        /// </summary>
        public static void TerrainModal(List<Point> TerrainPoints, double ScanRadius, Document acDoc, Autodesk.AutoCAD.DatabaseServices.Database acCurDb,
            Autodesk.AutoCAD.DatabaseServices.Transaction acTrans)
        {
            DelaunayTriangulation2d TriangulatedTriangles = new DelaunayTriangulation2d();
            // The points are ordered by Point.XplusYComparison before they are triangulated.
            TerrainPoints.Sort(Point.XplusYComparison);
            // The time before and after the triangulation is taken, and the difference is shown in
            // milliseconds.
            TimeSpan ts = new TimeSpan(DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
            List<Triangle> TrianglesNetwork = TriangulatedTriangles.Triangulate(TerrainPoints, "202019042007");
            TimeSpan te = new TimeSpan(DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
            System.Windows.Forms.MessageBox.Show(te.Subtract(ts).TotalMilliseconds.ToString());

            double[] V1 = new double[3];
            double[] V2 = new double[3];
            double[] V3 = new double[3];

            ts = new TimeSpan(DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
            foreach (Triangle TriangleItem in TrianglesNetwork)
            {
                V1[0] = TriangleItem.Vertex1.X;
                V1[1] = TriangleItem.Vertex1.Y;
                V1[2] = TriangleItem.Vertex1.Z;
                V2[0] = TriangleItem.Vertex2.X;
                V2[1] = TriangleItem.Vertex2.Y;
                V2[2] = TriangleItem.Vertex2.Z;
                V3[0] = TriangleItem.Vertex3.X;
                V3[1] = TriangleItem.Vertex3.Y;
                V3[2] = TriangleItem.Vertex3.Z;
                // Model space is opened for write through the transaction, which gives access to
                // the block table record that receives the new faces.
                BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord acBlkTblRec = acTrans.
                     GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                if(MathFunctions.GetDistTwoPts2D(V1, V2) <= ScanRadius && MathFunctions.GetDistTwoPts2D(V2, V3) <= ScanRadius && MathFunctions.GetDistTwoPts2D(V1, V3) <= ScanRadius)
                {
                    // Each face takes the triangle's three vertices with their Z values. The four
                    // true flags make every edge visible. Because only three points are passed,
                    // the fourth corner repeats the third.
                    using (Autodesk.AutoCAD.DatabaseServices.Face acFace = new Autodesk.AutoCAD.DatabaseServices.Face(new Autodesk.AutoCAD.Geometry.Point3d(TriangleItem.Vertex1.X, TriangleItem.Vertex1.Y, TriangleItem.Vertex1.Z)
                        , new Autodesk.AutoCAD.Geometry.Point3d(TriangleItem.Vertex2.X, TriangleItem.Vertex2.Y, TriangleItem.Vertex2.Z)
                        , new Autodesk.AutoCAD.Geometry.Point3d(TriangleItem.Vertex3.X, TriangleItem.Vertex3.Y, TriangleItem.Vertex3.Z)
                        , true, true, true, true))
                    {
                        acBlkTblRec.AppendEntity(acFace);
                        // The face is registered with the transaction so that it is saved on
                        // commit. The using block disposes of the managed wrapper only after this
                        // step.
                        acTrans.AddNewlyCreatedDBObject(acFace, true);
                    }
                }
            }
            // This second measurement covers only the filtering and face-creation loop.
            te = new TimeSpan(DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
            System.Windows.Forms.MessageBox.Show(te.Subtract(ts).TotalMilliseconds.ToString());
        }
    }
}

/*
 * Draws a terrain surface in a running AutoCAD session as 3D faces and, when asked, as coloured
 * contour polylines labelled with their level. Triangles come either from a Delaunay triangulation
 * of the given points or from a ready-made list, and any triangle with a plan edge longer than
 * ScanRadius is left out of both faces and contours. Contours are built in two passes over the
 * class-level MaxLevel to MinLevel range. The first pass cuts each triangle at each level with
 * getConturLine and groups the segments in htLevelLinesArray. The second pass joins each level's
 * segments at shared ends, draws them as 3D polylines on a "Contours <level>" layer with a colour
 * stepping along a red, yellow, green, cyan, blue ramp, and stamps them with a text block from
 * MakeTextBlock. All AutoCAD work goes through the shared objACAD, which LoadACAD must set first,
 * and GetAcadStatus is checked before entities are added.
 */
using System;
using System.Web;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Reflection;
using System.Web.Services;
using System.Collections.Generic;
using System.Windows.Forms;
using AEC.DelaunayTriangulator;
using AutoCAD;
using System.Net;
using System.ComponentModel;

namespace TerrainLib
{
    public static partial class BL
    {
        /// <summary>
        /// Apply color to the Terrain Surafce. With reference to Contours Lavels and Other Contours.
        /// </summary>
        public static void TerrainModal(List<Point> TerrainPoints, double ScanRadius, bool Contours, AcadAcCmColor Color, string LayerName, double ContourIntervel)
        {
            // The triangles are stored in the class-level TriangleList rather than a local, so a
            // later GenerateContours call works on this same triangulation.
            DelaunayTriangulation2d triangulator = new DelaunayTriangulation2d();
            TriangleList = triangulator.Triangulate(TerrainPoints, "202019042007");
            // ManagerLayer erases every entity already on LayerName and makes it the active layer,
            // so running this again replaces the earlier surface instead of stacking a second one
            // on top.
            ManagerLayer(LayerName, Color);

            double[] Point1 = new double[3];
            double[] Pioint2 = new double[3];
            double[] Pioint3 = new double[3];

            Random objRandIntervel1 = new Random(5);
            Random objRandIntervel2 = new Random(15);
            Random objRandIntervel3 = new Random(25);

            // If AutoCAD cannot be reached, the method returns with only the layer set up and
            // nothing drawn.
            if (!GetAcadStatus()) return;
            AcadAcCmColor acadAcCmColor = (AcadAcCmColor)objACAD.GetInterfaceObject("AutoCAD.AcCmColor." + objACAD.Version.ToString().Substring(0, objACAD.Version.ToString().IndexOf(".")));
            short[] intFilter = new short[2];
            object[] arrDataFilter = new object[2];
            intFilter[1] = 0;
            arrDataFilter[1] = "LWPolyline";
            AcadSelectionSet objAcadSeleSetPolyline = null;
            PELine objLine = null;
            // Both collections are reset on each call, so segments from an earlier run never leak
            // into this run's levels.
            htLevelLinesArray = new Hashtable();
            objLinesList = new List<PELine>();

            Acad3DFace objface;
            foreach (Triangle AECTriangle in TriangleList)
            {
                Point1[0] = AECTriangle.Vertex1.X;
                Point1[1] = AECTriangle.Vertex1.Y;
                Point1[2] = AECTriangle.Vertex1.Z;

                Pioint2[0] = AECTriangle.Vertex2.X;
                Pioint2[1] = AECTriangle.Vertex2.Y;
                Pioint2[2] = AECTriangle.Vertex2.Z;

                Pioint3[0] = AECTriangle.Vertex3.X;
                Pioint3[1] = AECTriangle.Vertex3.Y;
                Pioint3[2] = AECTriangle.Vertex3.Z;
                objface = null;

                // A triangle is kept only if all three plan (X,Y) edge lengths are within
                // ScanRadius. For example, with ScanRadius 50, a triangle with edges 30, 40 and 60
                // gets neither a face nor contour segments.
                if (MathFunctions.GetDistTwoPts2D(Point1, Pioint2) <= ScanRadius && MathFunctions.GetDistTwoPts2D(Pioint2, Pioint3) <= ScanRadius && MathFunctions.GetDistTwoPts2D(Point1, Pioint3) <= ScanRadius)
                {
                    if (!GetAcadStatus()) return;
                    // Passing the third vertex twice as the fourth corner makes the 3D face a
                    // triangle.
                    objface = objACAD.ActiveDocument.ModelSpace.Add3DFace(Point1, Pioint2, Pioint3, Pioint3);
                    objface.TrueColor = Color;
                    objface.Layer = LayerName;
                    if (Contours)
                    {
                        bool isfound = false;
                        double[] dividepoint = null;
                        double[] Temp = new double[2];
                        // Levels start at MaxLevel truncated to an integer and step down by
                        // ContourIntervel, the same levels that the drawing loop below reads.
                        // A zero or negative interval never ends this loop.
                        for (double i1 = (int)MaxLevel; i1 >= MinLevel; i1 -= ContourIntervel)
                        {

                            // getConturLine returns null when this level does not cross the
                            // triangle, so only real crossings are collected.
                            PELine objline = getConturLine(Point1, Pioint2, Pioint3, i1, ScanRadius);
                            if (objline != null)
                            {
                                // Levels are keyed by their text in "#0.00" form; for example,
                                // level 102.5 is stored under "102.50". The drawing loop rebuilds
                                // the key the same way to find the segments again.
                                if (!htLevelLinesArray.Contains(i1.ToString("#0.00")))
                                {
                                    // objContourLineList is a shared field. The first segment at a
                                    // level starts a new list that goes into the hashtable, and
                                    // later segments at that level are appended to the list taken
                                    // back out of it.
                                    objContourLineList = new List<PELine>();
                                    objContourLineList.Add(objline);
                                    htLevelLinesArray.Add(i1.ToString("#0.00"), objContourLineList);
                                }
                                else
                                {
                                    objContourLineList = (List<PELine>)htLevelLinesArray[i1.ToString("#0.00")];
                                    objContourLineList.Add(objline);
                                }
                            }
                        }
                    }
                }
            }
            if (Contours)
            {
                try
                {
                    double slevel = 0;
                    PELine objline, Tempobjline;
                    bool isfound = false;
                    // The ramp spans 1020 steps, four legs of 255, split evenly over the levels
                    // that have segments. With 12 levels, 1020 / 12 = 85, so each level moves one
                    // channel by 85.
                    double colorlevel = Convert.ToInt32(1020 / htLevelLinesArray.Count);
                    ArrayList LayerList = new ArrayList();
                    int R = 255;
                    int G = 0;
                    int B = 0;
                    int Index = 0;
                    // This loop uses the same start, step and arithmetic as the collecting loop.
                    // Each i1 therefore produces the same "#0.00" key, even when repeated
                    // subtraction leaves small floating-point residue.
                    for (double i1 = (int)MaxLevel; i1 >= MinLevel; i1 -= ContourIntervel)
                    {
                        // Layer and block names use the default ToString, while hashtable keys use
                        // "#0.00". Level 100 gives layer "Contours 100" but key "100.00".
                        slevel = Convert.ToDouble(i1);
                        try
                        {
                            // A failure while adding the layer or building its label block is
                            // swallowed, and the level's lines are still drawn.
                            if (!LayerList.Contains("Contours " + slevel.ToString()))
                            {
                                if (!GetAcadStatus()) return;
                                objACAD.ActiveDocument.Layers.Add("Contours " + slevel.ToString());
                                MakeTextBlock(slevel.ToString(), "Contours " + slevel.ToString());
                            }
                        }
                        catch
                        {
                        }
                        // The Hashtable indexer gives null for a level with no segments. Such
                        // levels are skipped and do not advance the colour ramp, which matches
                        // colorlevel being based on the hashtable count.
                        objContourLineList = (List<PELine>)htLevelLinesArray[i1.ToString("#0.00")];
                        if (objContourLineList != null)
                        {
                            //resolving duplicate contours
                            for (int i = 0; i < objContourLineList.Count - 1; i++)
                            {
                                isfound = false;
                                // Segments that touch end to end are merged. The surviving segment
                                // keeps its own far end and takes the other segment's far end, and
                                // the absorbed entry is set to null.
                                objline = objContourLineList[i];
                                if (objline != null)
                                {
                                    for (int j = i + 1; j < objContourLineList.Count; j++)
                                    {
                                        Tempobjline = objContourLineList[j];
                                        if (Tempobjline != null && j != i)
                                        {
                                            // Points match only on exact X and Y equality. For
                                            // example, a segment (1,1)-(2,2) and a segment
                                            // (2,2)-(3,3) meet through the third case and become
                                            // (1,1)-(3,3).
                                            if (objline.StartPoint.X == Tempobjline.StartPoint.X && objline.StartPoint.Y == Tempobjline.StartPoint.Y)
                                            {
                                                objline.StartPoint = Tempobjline.EndPoint;
                                                // Setting the entry to null marks it as absorbed.
                                                // Both the inner scan and the drawing loop skip null
                                                // entries.
                                                objContourLineList[j] = null;
                                                isfound = true;
                                            }
                                            else if (objline.StartPoint.X == Tempobjline.EndPoint.X && objline.StartPoint.Y == Tempobjline.EndPoint.Y)
                                            {
                                                objline.StartPoint = Tempobjline.StartPoint;
                                                objContourLineList[j] = null;
                                                isfound = true;
                                            }
                                            else if (objline.EndPoint.X == Tempobjline.StartPoint.X && objline.EndPoint.Y == Tempobjline.StartPoint.Y)
                                            {
                                                objline.EndPoint = Tempobjline.EndPoint;
                                                objContourLineList[j] = null;
                                                isfound = true;
                                            }
                                            else if (objline.EndPoint.X == Tempobjline.EndPoint.X && objline.EndPoint.Y == Tempobjline.EndPoint.Y)
                                            {
                                                objline.EndPoint = Tempobjline.StartPoint;
                                                objContourLineList[j] = null;
                                                isfound = true;
                                            }
                                        }
                                    }
                                }
                                // After a merge, index i is scanned again so the extended segment
                                // can pick up further neighbours. The loop ends because each match
                                // nulls one more entry.
                                if (isfound) i--;
                            }
                            Acad3DPolyline pline = null;
                            Index += 1;
                            // The colour is stepped before it is used, so the first populated
                            // level with an 85 step gets (255,85,0). G rises to yellow, then R
                            // falls to green, then B rises to cyan, then G falls to blue, and each
                            // channel is clamped to 0..255.
                            if (R == 255 && B == 0 && G != 255)
                            {
                                G = G + Convert.ToInt32(colorlevel);
                                if (G > 255) G = 255;
                            }
                            else if (G == 255 && B == 0 && R != 0)
                            {
                                R = R - Convert.ToInt32(colorlevel);
                                if (R < 0) R = 0;
                            }
                            else if (G == 255 && R == 0 && B != 255)
                            {
                                B = B + Convert.ToInt32(colorlevel);
                                if (B > 255) B = 255;
                            }
                            else if (R == 0 && B == 255)
                            {
                                G = G - Convert.ToInt32(colorlevel);
                                if (G < 0) G = 0;
                            }

                            // One colour object is shared by every polyline and label at this
                            // level.
                            AcadAcCmColor Colour = GetAcadAcCmColor(R, G, B);
                            double[] point = new double[3];
                            double[] point1 = new double[2];
                            double[] point2 = new double[2];
                            double Theta = 0;
                            AcadText objText = null;

                            for (int i = 0; i < objContourLineList.Count; i++)
                            {
                                objline = objContourLineList[i];
                                if (objline != null)
                                {
                                    // Coords is read as a flat X,Y,Z sequence, three numbers per
                                    // vertex, which is the form Add3DPoly takes.
                                    double[] P = objline.Coords.ToArray();

                                    if (!GetAcadStatus()) return;
                                    pline = objACAD.ActiveDocument.ModelSpace.Add3DPoly(P);
                                    pline.Layer = "Contours " + slevel.ToString();
                                    try
                                    {
                                        // If spline fitting fails, the error is ignored and the
                                        // polyline stays straight-segmented.
                                        pline.Type = Ac3DPolylineType.acQuadSplinePoly;
                                    }
                                    catch
                                    {
                                    }
                                    pline.TrueColor = Colour;
                                    // Labels go on every other vertex pair, stepping 6 numbers at
                                    // a time. A two-vertex line (6 numbers) gets no label, and a
                                    // three-vertex line (9 numbers) gets one at j = 0.
                                    for (int j = 0; j < P.Length - 8; j = j + 6)
                                    {
                                        point1[0] = P[j];
                                        point1[1] = P[j + 1];
                                        point2[0] = P[j + 3];
                                        point2[1] = P[j + 4];
                                        // The slope is converted with PI/180 because InsertBlock
                                        // takes its rotation in radians, so each label lies along
                                        // its segment.
                                        Theta = MathFunctions.GetSlopeOfLine2D(point1, point2) * Math.PI / 180;
                                        point1 = MathFunctions.GetMidPoint2D(point1, point2);
                                        point[0] = point1[0];
                                        point[1] = point1[1];
                                        // The label's height is the Z of the second vertex of the
                                        // pair, while X and Y are the midpoint of the pair.
                                        point[2] = P[j + 5];
                                        if (!GetAcadStatus()) return;
                                        AcadBlockReference Blk;
                                        // The label block shares its name with the level's layer,
                                        // which is the name MakeTextBlock gave it.
                                        Blk = objACAD.ActiveDocument.ModelSpace.InsertBlock(point, "Contours " + slevel.ToString(), 1, 1, 1, Theta, Type.Missing);
                                        Blk.Layer = "Contours " + slevel.ToString();
                                        Blk.TrueColor = Colour;
                                    }
                                }
                            }

                        }
                    }
                }
                catch
                {

                }
            }
        }
        public static void TerrainModal(List<Triangle> TriangleList, double ScanRadius, bool Contours, AcadAcCmColor Color, string LayerName, double ContourIntervel, BackgroundWorker bw)
        {
            // The target layer is cleared and activated before faces are added, as in the
            // point-based overload.
            ManagerLayer(LayerName, Color);

            double[] Point1 = new double[3];
            double[] Pioint2 = new double[3];
            double[] Pioint3 = new double[3];
            Acad3DFace objface;
            foreach (Triangle AECTriangle in TriangleList)
            {
                // Cancellation is checked once per triangle. Cancelling returns with the faces
                // drawn so far and skips contours completely.
                if (bw.CancellationPending)
                {
                    bw.ReportProgress(0, "Cancelling process.....");
                    return;
                }
                Point1[0] = AECTriangle.Vertex1.X;
                Point1[1] = AECTriangle.Vertex1.Y;
                Point1[2] = AECTriangle.Vertex1.Z;

                Pioint2[0] = AECTriangle.Vertex2.X;
                Pioint2[1] = AECTriangle.Vertex2.Y;
                Pioint2[2] = AECTriangle.Vertex2.Z;

                Pioint3[0] = AECTriangle.Vertex3.X;
                Pioint3[1] = AECTriangle.Vertex3.Y;
                Pioint3[2] = AECTriangle.Vertex3.Z;
                objface = null;

                // The same plan-edge test against ScanRadius as the point-based overload decides
                // which triangles get a face.
                if (MathFunctions.GetDistTwoPts2D(Point1, Pioint2) <= ScanRadius && MathFunctions.GetDistTwoPts2D(Pioint2, Pioint3) <= ScanRadius && MathFunctions.GetDistTwoPts2D(Point1, Pioint3) <= ScanRadius)
                {
                    if (!GetAcadStatus()) return;
                    objface = objACAD.ActiveDocument.ModelSpace.Add3DFace(Point1, Pioint2, Pioint3, Pioint3);
                    objface.TrueColor = Color;
                    objface.Layer = LayerName;
                }
            }
            // GenerateContours reads the class-level TriangleList and ScanRadius, not this
            // method's parameters, so those fields must already hold matching values when Contours
            // is true.
            if (Contours)
                GenerateContours(ContourIntervel);
        }

        /// <summary>
        /// Runs the same collect, merge, colour and label passes as the contour part of the
        /// point-based TerrainModal, using the class-level TriangleList, ScanRadius, MaxLevel and
        /// MinLevel.
        /// </summary>
        private static void GenerateContours(double ContourIntervel)
        {
            Random objRandIntervel1 = new Random(5);
            Random objRandIntervel2 = new Random(15);
            Random objRandIntervel3 = new Random(25);


            if (!GetAcadStatus()) return;
            AcadAcCmColor acadAcCmColor = (AcadAcCmColor)objACAD.GetInterfaceObject("AutoCAD.AcCmColor." + objACAD.Version.ToString().Substring(0, objACAD.Version.ToString().IndexOf(".")));

            // Levels collected by any earlier run are discarded here, so only the current
            // triangles contribute.
            htLevelLinesArray = new Hashtable();
            objLinesList = new List<PELine>();

            double[] Point1 = new double[3];
            double[] Pioint2 = new double[3];
            double[] Pioint3 = new double[3];
            PELine objLine = null;
            foreach (Triangle AECTriangle in TriangleList)
            {
                Point1[0] = AECTriangle.Vertex1.X;
                Point1[1] = AECTriangle.Vertex1.Y;
                Point1[2] = AECTriangle.Vertex1.Z;

                Pioint2[0] = AECTriangle.Vertex2.X;
                Pioint2[1] = AECTriangle.Vertex2.Y;
                Pioint2[2] = AECTriangle.Vertex2.Z;

                Pioint3[0] = AECTriangle.Vertex3.X;
                Pioint3[1] = AECTriangle.Vertex3.Y;
                Pioint3[2] = AECTriangle.Vertex3.Z;

                // Triangles with any plan edge longer than ScanRadius add no contour segments,
                // which keeps contours to the same triangles that got faces.
                if (MathFunctions.GetDistTwoPts2D(Point1, Pioint2) <= ScanRadius && MathFunctions.GetDistTwoPts2D(Pioint2, Pioint3) <= ScanRadius && MathFunctions.GetDistTwoPts2D(Point1, Pioint3) <= ScanRadius)
                {
                    double[] Temp = new double[2];
                    // Levels run from MaxLevel truncated to an integer downward. With MaxLevel
                    // 103.7 and interval 0.5, they are 103, 102.5, 102, and so on while still at
                    // or above MinLevel.
                    for (double i1 = (int)MaxLevel; i1 >= MinLevel; i1 -= ContourIntervel)
                    {

                        PELine objline = getConturLine(Point1, Pioint2, Pioint3, i1, ScanRadius);
                        if (objline != null)
                        {
                            if (!htLevelLinesArray.Contains(i1.ToString("#0.00")))
                            {
                                objContourLineList = new List<PELine>();
                                objContourLineList.Add(objline);
                                htLevelLinesArray.Add(i1.ToString("#0.00"), objContourLineList);
                            }
                            else
                            {
                                objContourLineList = (List<PELine>)htLevelLinesArray[i1.ToString("#0.00")];
                                objContourLineList.Add(objline);
                            }
                        }
                    }
                }
            }
            try
            {
                double slevel = 0;
                PELine objline, Tempobjline;
                bool isfound = false;
                // The 1020-step ramp is divided over the populated levels. For example, 4 levels
                // give a step of 255, so each level completes one leg of the ramp.
                double colorlevel = Convert.ToInt32(1020 / htLevelLinesArray.Count);
                ArrayList LayerList = new ArrayList();
                int R = 255;
                int G = 0;
                int B = 0;
                int Index = 0;
                for (double i1 = (int)MaxLevel; i1 >= MinLevel; i1 -= ContourIntervel)
                {
                    slevel = Convert.ToDouble(i1);
                    try
                    {
                        if (!LayerList.Contains("Contours " + slevel.ToString()))
                        {
                            if (!GetAcadStatus()) return;
                            objACAD.ActiveDocument.Layers.Add("Contours " + slevel.ToString());
                            MakeTextBlock(slevel.ToString(), "Contours " + slevel.ToString());
                        }
                    }
                    catch
                    {
                    }
                    // A level with no segments gives null here, is skipped, and leaves the colour
                    // unchanged.
                    objContourLineList = (List<PELine>)htLevelLinesArray[i1.ToString("#0.00")];
                    if (objContourLineList != null)
                    {
                        // Pieces are merged as in TerrainModal: a match on exact X and Y nulls the
                        // absorbed segment, and the same index is rescanned.
                        for (int i = 0; i < objContourLineList.Count - 1; i++)
                        {
                            isfound = false;
                            objline = objContourLineList[i];
                            if (objline != null)
                            {
                                for (int j = i + 1; j < objContourLineList.Count; j++)
                                {
                                    Tempobjline = objContourLineList[j];
                                    if (Tempobjline != null && j != i)
                                    {
                                        if (objline.StartPoint.X == Tempobjline.StartPoint.X && objline.StartPoint.Y == Tempobjline.StartPoint.Y)
                                        {
                                            objline.StartPoint = Tempobjline.EndPoint;
                                            objContourLineList[j] = null;
                                            isfound = true;
                                        }
                                        else if (objline.StartPoint.X == Tempobjline.EndPoint.X && objline.StartPoint.Y == Tempobjline.EndPoint.Y)
                                        {
                                            objline.StartPoint = Tempobjline.StartPoint;
                                            objContourLineList[j] = null;
                                            isfound = true;
                                        }
                                        else if (objline.EndPoint.X == Tempobjline.StartPoint.X && objline.EndPoint.Y == Tempobjline.StartPoint.Y)
                                        {
                                            objline.EndPoint = Tempobjline.EndPoint;
                                            objContourLineList[j] = null;
                                            isfound = true;
                                        }
                                        else if (objline.EndPoint.X == Tempobjline.EndPoint.X && objline.EndPoint.Y == Tempobjline.EndPoint.Y)
                                        {
                                            objline.EndPoint = Tempobjline.StartPoint;
                                            objContourLineList[j] = null;
                                            isfound = true;
                                        }
                                    }
                                }
                            }
                            if (isfound) i--;
                        }
                        Acad3DPolyline pline = null;
                        Index += 1;
                        // The colour is stepped along red to yellow to green to cyan to blue, one
                        // channel at a time, with each channel clamped to 0..255.
                        if (R == 255 && B == 0 && G != 255)
                        {
                            G = G + Convert.ToInt32(colorlevel);
                            if (G > 255) G = 255;
                        }
                        else if (G == 255 && B == 0 && R != 0)
                        {
                            R = R - Convert.ToInt32(colorlevel);
                            if (R < 0) R = 0;
                        }
                        else if (G == 255 && R == 0 && B != 255)
                        {
                            B = B + Convert.ToInt32(colorlevel);
                            if (B > 255) B = 255;
                        }
                        else if (R == 0 && B == 255)
                        {
                            G = G - Convert.ToInt32(colorlevel);
                            if (G < 0) G = 0;
                        }

                        AcadAcCmColor Colour = GetAcadAcCmColor(R, G, B);
                        double[] point = new double[3];
                        double[] point1 = new double[2];
                        double[] point2 = new double[2];
                        double Theta = 0;
                        AcadText objText = null;

                        for (int i = 0; i < objContourLineList.Count; i++)
                        {
                            objline = objContourLineList[i];
                            if (objline != null)
                            {
                                // The vertices are flattened to X,Y,Z triples for Add3DPoly and
                                // for the label loop below.
                                double[] P = objline.Coords.ToArray();

                                if (!GetAcadStatus()) return;
                                pline = objACAD.ActiveDocument.ModelSpace.Add3DPoly(P);
                                pline.Layer = "Contours " + slevel.ToString();
                                try
                                {
                                    pline.Type = Ac3DPolylineType.acQuadSplinePoly;
                                }
                                catch
                                {
                                }
                                pline.TrueColor = Colour;
                                // Labels are placed at the midpoint of every second vertex pair,
                                // rotated to that pair's plan direction, at the second vertex's Z.
                                for (int j = 0; j < P.Length - 8; j = j + 6)
                                {
                                    point1[0] = P[j];
                                    point1[1] = P[j + 1];
                                    point2[0] = P[j + 3];
                                    point2[1] = P[j + 4];
                                    Theta = MathFunctions.GetSlopeOfLine2D(point1, point2) * Math.PI / 180;
                                    point1 = MathFunctions.GetMidPoint2D(point1, point2);
                                    point[0] = point1[0];
                                    point[1] = point1[1];
                                    point[2] = P[j + 5];
                                    if (!GetAcadStatus()) return;
                                    AcadBlockReference Blk;
                                    Blk = objACAD.ActiveDocument.ModelSpace.InsertBlock(point, "Contours " + slevel.ToString(), 1, 1, 1, Theta, Type.Missing);
                                    Blk.Layer = "Contours " + slevel.ToString();
                                    Blk.TrueColor = Colour;
                                }
                            }
                        }

                    }
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// The COM ProgID is built from the text before the first dot of objACAD.Version, so the
        /// colour object matches the running AutoCAD's major release. The method needs objACAD to
        /// be set already.
        /// </summary>
        public static AcadAcCmColor GetAcadAcCmColor(int Rc, int Gc, int Bc)
        {
            AcadAcCmColor acadAcCmColor = (AcadAcCmColor)objACAD.GetInterfaceObject("AutoCAD.AcCmColor." + objACAD.Version.ToString().Substring(0, objACAD.Version.ToString().IndexOf(".")));
            acadAcCmColor = (AcadAcCmColor)objACAD.GetInterfaceObject("AutoCAD.AcCmColor." + objACAD.Version.ToString().Substring(0, objACAD.Version.ToString().IndexOf(".")));
            // The returned object carries only the given RGB values; callers assign it to
            // TrueColor.
            acadAcCmColor.SetRGB(Rc, Gc, Bc);
            return acadAcCmColor;
        }


        /// <summary>
        /// Returns the point on the segment where Z equals Level, tagged with the level's text. The
        /// ratio is the fraction of the Z rise from Point1 to Point2; for example, Z 10 to 20 at
        /// level 12 gives 0.2.
        /// </summary>
        public static Point getConturLine(Triangle AECTriangle, double[] Point1, double[] Point2, double Level, double ConvexRadius)
        {
            double[] dividepoint = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point1, Point2, (Level - Point1[2]) / (Point2[2] - Point1[2]));
            return new Point(dividepoint[0], dividepoint[1], dividepoint[2], Level.ToString());
        }

        /// <summary>
        /// Locates DivePoint on the line from Point1 to Point2 by one coordinate and returns null
        /// unless that coordinate lies strictly between the endpoints. X is used when DivePoint
        /// differs from Point1 in X, otherwise Y, otherwise Z.
        /// </summary>
        public static double[] GetDivedePointOnLine(double[] Point1, double[] Point2, double[] DivePoint)
        {
            double r = 0;
            double[] outPoint = null;

            if ((DivePoint[0] - Point1[0]) != 0)
            {
                // The bounds are strict, so a DivePoint that equals an endpoint's coordinate
                // returns null.
                if ((Point1[0] < DivePoint[0] && DivePoint[0] < Point2[0]) || (Point2[0] < DivePoint[0] && DivePoint[0] < Point1[0]))
                {
                    if (Point1[0] < DivePoint[0] && DivePoint[0] < Point2[0])
                    {
                        // The ratio is measured from the endpoint with the larger coordinate. With
                        // X values of 0 and 10 and a DivePoint X of 4, r = (10 - 4) / 10 = 0.6,
                        // and Point2 is passed first.
                        r = (Point2[0] - DivePoint[0]) / (Point2[0] - Point1[0]);
                        outPoint = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point2, Point1, r);
                    }
                    else
                    {
                        r = (Point1[0] - DivePoint[0]) / (Point1[0] - Point2[0]);
                        outPoint = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point1, Point2, r);
                    }
                }
            }
            else if ((DivePoint[1] - Point1[1]) != 0)
            {
                if ((Point1[1] < DivePoint[1] && DivePoint[1] < Point2[1]) || (Point2[1] < DivePoint[1] && DivePoint[1] < Point1[1]))
                {
                    if (Point1[1] < DivePoint[1] && DivePoint[1] < Point2[1])
                    {
                        r = (Point2[1] - DivePoint[1]) / (Point2[1] - Point1[1]);
                        outPoint = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point2, Point1, r);
                    }
                    else
                    {
                        r = (Point1[1] - DivePoint[1]) / (Point1[1] - Point2[1]);
                        outPoint = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point1, Point2, r);
                    }
                }
            }
            else
            {
                if ((Point1[2] < DivePoint[2] && DivePoint[2] < Point2[2]) || (Point2[2] < DivePoint[2] && DivePoint[2] < Point1[2]))
                {
                    if (Point1[2] < DivePoint[2] && DivePoint[2] < Point2[2])
                    {
                        r = (Point2[2] - DivePoint[2]) / (Point2[2] - Point1[2]);
                        outPoint = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point2, Point1, r);
                    }
                    else
                    {
                        r = (Point1[2] - DivePoint[2]) / (Point1[2] - Point2[2]);
                        outPoint = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point1, Point2, r);
                    }
                }
            }

            return outPoint;
        }
        /// <summary>
        /// Cuts one triangle at Level and returns the segment between the two edges it crosses, or
        /// null when fewer than two edges cross. ConvexRadius is passed through but not read here.
        /// </summary>
        public static PELine getConturLine(double[] Point1, double[] Point2, double[] Point3, double Level, double ConvexRadius)
        {
            PELine objline = null;

            double[] dividepoint1 = null;
            double[] dividepoint2 = null;
            double[] dividepoint3 = null;
            double r = 0;

            // The level is nudged by 0.00004 so it never sits exactly on a vertex height that the
            // strict comparisons would miss. It is lowered only when it equals MaxLevel, so a
            // level at the top vertex still cuts. For example, level 100 with vertices 100, 95 and
            // 105 becomes 100.00004, which crosses edges 2-3 and 3-1.
            if (Level != MaxLevel)
                Level += 0.00004;
            else
                Level -= 0.00004;

            // An edge counts only if the level lies strictly between its two Z values. The ratio
            // is taken from the higher vertex; for example, Z 10 and 20 at level 12.00004 give r =
            // 7.99996 / 10 = 0.799996.
            if ((Point1[2] < Level && Level < Point2[2]) || (Point2[2] < Level && Level < Point1[2]))
            {
                if (Point1[2] < Level && Level < Point2[2])
                {
                    r = (Point2[2] - Level) / (Point2[2] - Point1[2]);
                    dividepoint1 = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point2, Point1, r);
                }
                else
                {
                    r = (Point1[2] - Level) / (Point1[2] - Point2[2]);
                    dividepoint1 = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point1, Point2, r);
                }
            }
            if ((Point2[2] < Level && Level < Point3[2]) || (Point3[2] < Level && Level < Point2[2]))
            {
                if (Point2[2] < Level && Level < Point3[2])
                {
                    r = (Point3[2] - Level) / (Point3[2] - Point2[2]);
                    dividepoint2 = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point3, Point2, r);
                }
                else
                {
                    r = (Point2[2] - Level) / (Point2[2] - Point3[2]);
                    dividepoint2 = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point2, Point3, r);
                }
            }
            if ((Point3[2] < Level && Level < Point1[2]) || (Point1[2] < Level && Level < Point3[2]))
            {
                if (Point3[2] < Level && Level < Point1[2])
                {
                    r = (Point1[2] - Level) / (Point1[2] - Point3[2]);
                    dividepoint3 = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point1, Point3, r);
                }
                else
                {
                    r = (Point3[2] - Level) / (Point3[2] - Point1[2]);
                    dividepoint3 = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Point3, Point1, r);
                }
            }
            // The first two crossings found, in the order edges 1-2, 2-3, 3-1, become the start
            // and end of the contour segment, so segment direction depends on vertex order.
            AcadLine acadline = null;
            if (dividepoint1 != null && dividepoint2 != null)
            {
                objline = new PELine(new PEPoint(dividepoint1[0], dividepoint1[1], dividepoint1[2]), new PEPoint(dividepoint2[0], dividepoint2[1], dividepoint2[2]));
            }
            else if (dividepoint3 != null && dividepoint2 != null)
            {
                objline = new PELine(new PEPoint(dividepoint3[0], dividepoint3[1], dividepoint3[2]), new PEPoint(dividepoint2[0], dividepoint2[1], dividepoint2[2]));
            }
            else if (dividepoint1 != null && dividepoint3 != null)
            {
                objline = new PELine(new PEPoint(dividepoint3[0], dividepoint3[1], dividepoint3[2]), new PEPoint(dividepoint1[0], dividepoint1[1], dividepoint1[2]));
            }

            return objline;
        }

        /// <summary>
        /// When AutoCAD cannot be created, the user is asked to retry or to cancel, which returns
        /// without it. The surface colours are made after startup because GetAcadAcCmColor needs
        /// objACAD.
        /// </summary>
        public static void LoadACAD()
        {
            Boolean blnFlag = true;
            do
            {
                blnFlag = true;
                try
                {
                    objACAD = new AcadApplicationClass();
                    objACAD.Visible = true;
                    // The flag is cleared as soon as AutoCAD starts. If creating the colours then
                    // throws, the catch shows no prompt and the loop exits instead of retrying.
                    blnFlag = false;
                    ExistingSuface = GetAcadAcCmColor(180, 210, 000);
                    FoundationsSurface = GetAcadAcCmColor(220, 177, 048);
                    LevelPadSurface = GetAcadAcCmColor(199, 117, 092);
                }
                catch
                {
                    // The retry prompt appears only when creating AutoCAD itself failed. Choosing
                    // Cancel ends the loop with objACAD still unset.
                    if (blnFlag)
                        blnFlag = MessageBox.Show("AutoCAD could not be started. please start it and retry", App_Name, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry;
                }
            }
            while (blnFlag);
        }

        /// <summary>
        /// Blocks until AutoCAD is idle, showing a warning each time it is busy, and returns true.
        /// It returns false only when querying AutoCAD throws, for example when objACAD is unset or
        /// the session has gone.
        /// </summary>
        public static Boolean GetAcadStatus()
        {
            Boolean blnFlag = true;
            try
            {
                AcadState objstate;
                do
                {
                    // The state is polled again after each warning is dismissed, so the user must
                    // finish or escape the pending AutoCAD command before work continues.
                    objstate = objACAD.GetAcadState();
                    if (!objstate.IsQuiescent)
                        System.Windows.Forms.MessageBox.Show("1. Auto CAD Application is busy by your previous action which has to be completed. " + System.Environment.NewLine + "2. Press ESC key in AutoCAD Application and proceed to OK this message.", App_Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                while (!objstate.IsQuiescent);
            }
            catch { blnFlag = false; }
            return blnFlag;
        }
        /// <summary>
        /// Erases all entities on an existing layer of this name, then makes sure the layer exists
        /// with a continuous linetype, the given colour and zero lineweight, and makes it the
        /// active layer. Any failure outside the inner catches is rethrown to the caller.
        /// </summary>
        public static void ManagerLayer(string LayerName, AcadAcCmColor Colour)
        {
            try
            {
                GetAcadStatus();
                AcadLayer newLayer = null;
                AcadSelectionSet ssLayer = null;
                short[] intFilter = null;
                object[] arrDataFilter = null;
                foreach (AcadLayer al in objACAD.ActiveDocument.Layers)
                {
                    // An empty layer name never matches, so nothing is erased for it.
                    if (al.Name == LayerName && LayerName != "")
                    {
                        if (!al.LayerOn) al.LayerOn = true;
                        intFilter = new short[1];
                        arrDataFilter = new object[1];
                        // DXF group code 8 filters by layer name, so the selection below picks up
                        // every entity on LayerName.
                        intFilter[0] = 8;
                        arrDataFilter[0] = LayerName;
                        try
                        {
                            // An earlier selection set with the same name is removed so the Add
                            // below can reuse the name. If none exists, the resulting error is
                            // ignored.
                            objACAD.ActiveDocument.SelectionSets.Item(LayerName).Delete();
                        }
                        catch { }
                        ssLayer = objACAD.ActiveDocument.SelectionSets.Add(LayerName);
                        ssLayer.Select(AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, intFilter, arrDataFilter);
                        // Only the first layer whose name matches is processed before the loop
                        // breaks.
                        ssLayer.Erase();
                        break;
                    }
                }
                try
                {
                    // Layer properties are set again on every call. If Add or any setter throws,
                    // the error is ignored and newLayer may stay null.
                    newLayer = objACAD.ActiveDocument.Layers.Add(LayerName);
                    newLayer.Linetype = "CONTINUOUS";
                    newLayer.TrueColor = Colour;
                    newLayer.Lineweight = ACAD_LWEIGHT.acLnWt000;
                }
                catch { }
                // The layer made or fetched above becomes current, so later entities added without
                // an explicit layer go on it.
                objACAD.ActiveDocument.ActiveLayer = newLayer;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Builds a block named BlkStr whose only content is Text, at 0.1,0.1 from the block origin
        /// and 0.25 units high. The contour loops insert it at scale 1 along each line of that
        /// level.
        /// </summary>
        public static void MakeTextBlock(string Text, string BlkStr)
        {

            // Layer 0 is made current before the block definition is built and is left active
            // afterward.
            objACAD.ActiveDocument.ActiveLayer = objACAD.ActiveDocument.Layers.Item(("0"));

            AcadBlock objblock = null;
            foreach (AcadBlock b in objACAD.ActiveDocument.Blocks)
            {
                try
                {
                    if (b.Name == BlkStr)
                        b.Delete();
                    break;
                }
                catch { }
            }


            double[] BlkOrg = new double[3];
            BlkOrg[0] = 0;
            BlkOrg[1] = 0;
            BlkOrg[2] = 0;
            // Inserting the block places its origin at the insertion point, so each label sits
            // just off the contour midpoint it marks.
            objblock = objACAD.ActiveDocument.Blocks.Add(BlkOrg, BlkStr);

            AcadText BlkText = null;
            double[] TextPos = new double[3];

            TextPos[0] = 0.100;
            TextPos[1] = 0.100;
            TextPos[2] = 0;
            BlkText = objblock.AddText(Text, TextPos, 0.25);

        }
    }
}

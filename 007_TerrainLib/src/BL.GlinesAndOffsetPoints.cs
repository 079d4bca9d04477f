/*
 * Works against the shared surface in TriangleList. It samples ground-line levels from that
 * surface, finds cut and fill toe points where sloped rays from a line's two ends meet it, and
 * builds offset points beside a polyline; it also imports survey points, triangulates them, and
 * draws a labelled grid block in AutoCAD. GetGlinePnts3D and GetCut_FillToePoints read the static
 * TriangleList and ScanRadius, so they use whatever surface is stored there when they are called.
 * Points move between methods as flat double arrays holding two or three values per point.
 * GetCut_FillToePoints passes each nearby triangle and each ray to PointVerify_CutFill, which
 * intersects and filters them.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using AEC.DelaunayTriangulator;
using AutoCAD;

namespace TerrainLib
{
    public static partial class BL
    {

        # region " Variables and Properties "
        #endregion

        #region " Glines "
        /// <summary>
        /// Gives every input vertex a level taken from the surface and returns a flat X,Y,Z array,
        /// while tracking the lowest and highest level found. Vertices that miss the surface borrow
        /// a level from their neighbours, so the output always has exactly one triple per whole
        /// input point.
        /// </summary>
        public static double[] GetGlinePnts3D(double[] Points, bool Is2D, out double MinimumLevel, out double MaximumLevel)
        {
            double[] point_Inner = new double[3];
            List<double> new_GlPoints = new List<double>();
            int Points_Count = 0;
            bool rst_Points = false;
            // If no vertex hits the surface, the caller gets back these sentinels unchanged:
            // MinimumLevel stays at double.MaxValue and MaximumLevel at double.MinValue.
            MinimumLevel = double.MaxValue;
            MaximumLevel = double.MinValue;

            if (Is2D == true)
            {
                Points_Count = 2;
            }
            else
            {
                Points_Count = 3;
            }

            try
            {
                // Integer division ignores a trailing partial point; for example, 7 values with a
                // stride of 2 give 3 points.
                for (int i = 0; i < (Points.Length / Points_Count); i++)
                {
                    point_Inner[0] = Points[(i * Points_Count) + 0];
                    point_Inner[1] = Points[(i * Points_Count) + 1];
                    // The level is cleared before each lookup because point_Inner is reused from
                    // the previous iteration. On success the lookup leaves the surface level in
                    // point_Inner[2].
                    point_Inner[2] = 0;

                    if (MathFunctions.GetPlaneInnerPoint(ref point_Inner, TriangleList, ScanRadius) == true)
                    {
                        new_GlPoints.Add(point_Inner[0]);
                        new_GlPoints.Add(point_Inner[1]);
                        new_GlPoints.Add(point_Inner[2]);

                        if (MinimumLevel > point_Inner[2])
                            MinimumLevel = point_Inner[2];
                        if (MaximumLevel < point_Inner[2])
                            MaximumLevel = point_Inner[2];

                        // On the first hit, every triple added so far gets the hit's level,
                        // including the current one. For example, if A misses, B hits at 12.5 and
                        // C misses, then A is raised from 0 to 12.5 and C copies B, giving 12.5
                        // for all three.
                        if (rst_Points == false)
                        {
                            for (int j = 0; j < new_GlPoints.Count / 3; j++)
                            {
                                new_GlPoints[(3 * j) + 2] = point_Inner[2];
                            }
                        }
                        rst_Points = true;
                    }
                    else
                    {
                        new_GlPoints.Add(point_Inner[0]);
                        new_GlPoints.Add(point_Inner[1]);

                        // After X and Y are appended, Count-3 is the Z of the previous triple, so
                        // a miss repeats the prior vertex's level. Only the first vertex falls
                        // back to the cleared value of 0.
                        if (i > 0)
                            new_GlPoints.Add(new_GlPoints[new_GlPoints.Count - 3]);
                        else
                            new_GlPoints.Add(point_Inner[2]);
                    }
                }
            }
            catch
            {
                // Any failure inside the loop, such as a lookup exception, is reported to the
                // caller as InvalidDataException instead of the original exception.
                throw new InvalidDataException("Supplied data is invalid.");
            }

            return new_GlPoints.ToArray();
        }

        /// <summary>
        /// Finds where a cut ray and a fill ray beyond the first and last vertices meet the
        /// surface, and returns the toe points as flat X,Y,Z triples. Returns null when SideOption
        /// is None.
        /// </summary>
        public static double[] GetCut_FillToePoints(double CutSlope, double FillSlope, MathFunctions.CutandFillSlopes SideOption, double[] Points)
        {

            // Points must hold 3D triples, at least one of them. Rpnt1 is the first vertex and
            // Rpnt2 is the last.
            double[] Rpnt1 = new double[] { Points[0], Points[1], Points[2] };
            double[] Rpnt2 = new double[] { Points[Points.Length - 3], Points[Points.Length - 2], Points[Points.Length - 1] };

            double[] CutPnt1 = new double[3];
            double[] CutPnt2 = new double[3];
            double[] FillPnt1 = new double[3];
            double[] FillPnt2 = new double[3];
            List<double> toe_Pnts_Left = new List<double>();
            List<double> toe_Pnts_Right = new List<double>();
            List<double> toe_Pnts_Both = new List<double>();

            double[] p1 = null;
            double[] p2 = null;
            double[] p3 = null;
            double[] Inter_P = null;
            double splitting_Dist = 0;


            if (SideOption == MathFunctions.CutandFillSlopes.None) { return null; }

            if (SideOption == MathFunctions.CutandFillSlopes.Left || SideOption == MathFunctions.CutandFillSlopes.Both)
            {

                // Each ray point lies one plan unit beyond the end vertex, along the line from the
                // other end, and rises by |CutSlope| or falls by |FillSlope|. For example, with
                // Rpnt1 (0,0,10), an angle of 0, CutSlope 0.5 and FillSlope 2, the cut point is
                // (1,0,10.5) and the fill point is (1,0,8).
                CutPnt1[0] = Rpnt1[0] + System.Math.Cos(MathFunctions.GetAngleinRadiansOfLine2D(Rpnt2, Rpnt1));
                CutPnt1[1] = Rpnt1[1] + System.Math.Sin(MathFunctions.GetAngleinRadiansOfLine2D(Rpnt2, Rpnt1));
                CutPnt1[2] = Rpnt1[2] + System.Math.Abs(CutSlope);

                FillPnt1[0] = Rpnt1[0] + System.Math.Cos(MathFunctions.GetAngleinRadiansOfLine2D(Rpnt2, Rpnt1));
                FillPnt1[1] = Rpnt1[1] + System.Math.Sin(MathFunctions.GetAngleinRadiansOfLine2D(Rpnt2, Rpnt1));
                FillPnt1[2] = Rpnt1[2] - System.Math.Abs(FillSlope);


            }
            if (SideOption == MathFunctions.CutandFillSlopes.Right || SideOption == MathFunctions.CutandFillSlopes.Both)
            {

                // The right-side rays mirror the left-side ones: they start at the last vertex and
                // point away from the first.
                CutPnt2[0] = Rpnt2[0] + System.Math.Cos(MathFunctions.GetAngleinRadiansOfLine2D(Rpnt1, Rpnt2));
                CutPnt2[1] = Rpnt2[1] + System.Math.Sin(MathFunctions.GetAngleinRadiansOfLine2D(Rpnt1, Rpnt2));
                CutPnt2[2] = Rpnt2[2] + System.Math.Abs(CutSlope);

                FillPnt2[0] = Rpnt2[0] + System.Math.Cos(MathFunctions.GetAngleinRadiansOfLine2D(Rpnt1, Rpnt2));
                FillPnt2[1] = Rpnt2[1] + System.Math.Sin(MathFunctions.GetAngleinRadiansOfLine2D(Rpnt1, Rpnt2));
                FillPnt2[2] = Rpnt2[2] - System.Math.Abs(FillSlope);


            }


            foreach (Triangle TL in BL.TriangleList)
            {
                p1 = new double[] { TL.Vertex1.X, TL.Vertex1.Y, TL.Vertex1.Z };
                p2 = new double[] { TL.Vertex2.X, TL.Vertex2.Y, TL.Vertex2.Z };
                p3 = new double[] { TL.Vertex3.X, TL.Vertex3.Y, TL.Vertex3.Z };

                // Only triangles whose three plan edges are each within ScanRadius are tested;
                // larger triangles are skipped entirely.
                if (MathFunctions.GetDistTwoPts2D(p1, p2) <= ScanRadius && MathFunctions.GetDistTwoPts2D(p2, p3) <= ScanRadius && MathFunctions.GetDistTwoPts2D(p1, p3) <= ScanRadius)
                {

                    Inter_P = new double[3];

                    if (SideOption == MathFunctions.CutandFillSlopes.Left || SideOption == MathFunctions.CutandFillSlopes.Both)
                    {

                        // A triangle whose plane is parallel to a ray makes PointVerify_CutFill
                        // throw. Nothing here catches that exception, so it ends the whole search.
                        Inter_P = PointVerify_CutFill(p1, p2, p3, Rpnt1, CutPnt1);
                        if (Inter_P != null)
                        {
                            toe_Pnts_Left.Add(Inter_P[0]);
                            toe_Pnts_Left.Add(Inter_P[1]);
                            toe_Pnts_Left.Add(Inter_P[2]);
                        }

                        Inter_P = PointVerify_CutFill(p1, p2, p3, Rpnt1, FillPnt1);
                        if (Inter_P != null)
                        {
                            toe_Pnts_Left.Add(Inter_P[0]);
                            toe_Pnts_Left.Add(Inter_P[1]);
                            toe_Pnts_Left.Add(Inter_P[2]);
                        }

                    }
                    if (SideOption == MathFunctions.CutandFillSlopes.Right || SideOption == MathFunctions.CutandFillSlopes.Both)
                    {

                        Inter_P = PointVerify_CutFill(p1, p2, p3, Rpnt2, CutPnt2);
                        if (Inter_P != null)
                        {
                            toe_Pnts_Right.Add(Inter_P[0]);
                            toe_Pnts_Right.Add(Inter_P[1]);
                            toe_Pnts_Right.Add(Inter_P[2]);
                        }

                        Inter_P = PointVerify_CutFill(p1, p2, p3, Rpnt2, FillPnt2);
                        if (Inter_P != null)
                        {
                            toe_Pnts_Right.Add(Inter_P[0]);
                            toe_Pnts_Right.Add(Inter_P[1]);
                            toe_Pnts_Right.Add(Inter_P[2]);
                        }


                    }

                }
            }
            //Set the splitting distance
            splitting_Dist = 0;
            // With Left or Right alone, every hit on that side is returned in triangle order, cut
            // and fill hits mixed together. Both reduces each side to a single point.
            if (SideOption == MathFunctions.CutandFillSlopes.Left)
            {
                return toe_Pnts_Left.ToArray();
            }
            else if (SideOption == MathFunctions.CutandFillSlopes.Right)
            {
                return toe_Pnts_Right.ToArray();
            }
            else
            {
                //set Start Points
                if (SideOption == MathFunctions.CutandFillSlopes.Left || SideOption == MathFunctions.CutandFillSlopes.Both)
                {
                    // When the left list is empty, the index throws and the catch adds nothing;
                    // the loop below then runs zero times.
                    try
                    {
                        //The first point of the begin polyline
                        splitting_Dist = MathFunctions.GetDistanceBetweenTwo3DPoints(Rpnt1, new double[] { toe_Pnts_Left[0], toe_Pnts_Left[1], toe_Pnts_Left[2] });
                        toe_Pnts_Both.Add(toe_Pnts_Left[0]);
                        toe_Pnts_Both.Add(toe_Pnts_Left[1]);
                        toe_Pnts_Both.Add(toe_Pnts_Left[2]);
                    }
                    catch
                    {

                    }
                    for (int i = 0; i < (toe_Pnts_Left.Count / 3); i++)
                    {
                        // Keeps the left hit nearest to Rpnt1 in 3D by overwriting the last
                        // triple. For example, hits at distances 5.2 and then 3.1 leave the 3.1
                        // one. Because the test is strict, ties keep the earlier hit.
                        if (splitting_Dist > MathFunctions.GetDistanceBetweenTwo3DPoints(Rpnt1, new double[] { toe_Pnts_Left[i * 3], toe_Pnts_Left[(i * 3) + 1], toe_Pnts_Left[(i * 3) + 2] }))
                        {
                            splitting_Dist = MathFunctions.GetDistanceBetweenTwo3DPoints(Rpnt1, new double[] { toe_Pnts_Left[i * 3], toe_Pnts_Left[(i * 3) + 1], toe_Pnts_Left[(i * 3) + 2] });
                            toe_Pnts_Both[toe_Pnts_Both.Count - 3] = toe_Pnts_Left[i * 3];
                            toe_Pnts_Both[toe_Pnts_Both.Count - 2] = toe_Pnts_Left[(i * 3) + 1];
                            toe_Pnts_Both[toe_Pnts_Both.Count - 1] = toe_Pnts_Left[(i * 3) + 2];
                        }
                    }
                }
                if (SideOption == MathFunctions.CutandFillSlopes.Right || SideOption == MathFunctions.CutandFillSlopes.Both)
                {
                    try
                    {
                        // The right side starts its own triple, which becomes the last one in
                        // toe_Pnts_Both, so the overwrites below touch only that triple and never
                        // the left result.
                        splitting_Dist = MathFunctions.GetDistanceBetweenTwo3DPoints(Rpnt2, new double[] { toe_Pnts_Right[0], toe_Pnts_Right[1], toe_Pnts_Right[2] });
                        toe_Pnts_Both.Add(toe_Pnts_Right[0]);
                        toe_Pnts_Both.Add(toe_Pnts_Right[1]);
                        toe_Pnts_Both.Add(toe_Pnts_Right[2]);
                    }
                    catch
                    {

                    }
                    for (int i = 0; i < (toe_Pnts_Right.Count / 3); i++)
                    {
                        if (splitting_Dist > MathFunctions.GetDistanceBetweenTwo3DPoints(Rpnt2, new double[] { toe_Pnts_Right[i * 3], toe_Pnts_Right[(i * 3) + 1], toe_Pnts_Right[(i * 3) + 2] }))
                        {
                            splitting_Dist = MathFunctions.GetDistanceBetweenTwo3DPoints(Rpnt2, new double[] { toe_Pnts_Right[i * 3], toe_Pnts_Right[(i * 3) + 1], toe_Pnts_Right[(i * 3) + 2] });
                            toe_Pnts_Both[toe_Pnts_Both.Count - 3] = toe_Pnts_Right[i * 3];
                            toe_Pnts_Both[toe_Pnts_Both.Count - 2] = toe_Pnts_Right[(i * 3) + 1];
                            toe_Pnts_Both[toe_Pnts_Both.Count - 1] = toe_Pnts_Right[(i * 3) + 2];
                        }
                    }
                }



                // The result holds 0, 3 or 6 values: the nearest left toe first, then the nearest
                // right toe, and either is absent when its side found no hit.
                return toe_Pnts_Both.ToArray();
            }

        }

        /// <summary>
        /// Returns where the line through RefPoint1 and RefPoint2 crosses the triangle P1-P2-P3.
        /// Returns null when the crossing falls outside the triangle or behind RefPoint1.
        /// </summary>
        private static double[] PointVerify_CutFill(double[] P1, double[] P2, double[] P3, double[] RefPoint1, double[] RefPoint2)
        {

            double[] Inter_P = null;

            //------- 1st verify
            Inter_P = MathFunctions.GetInter_PlaneandLine(
                MathFunctions.GetParametersOfPlane3D(P1, P2, P3),
                RefPoint1, RefPoint2);

            // This throw sits outside the try blocks, so it reaches the caller.
            if (Inter_P == null)
                throw new Exception("3D line lies in the same 3D plane thus no intersection point exists.");

            //--------- start 1
            try
            {
                if (MathFunctions.PointInsideTriangle(P1, P2, P3, Inter_P) == true)
                {

                    //--------- start 2
                    double PtAngleOne_Left = MathFunctions.GetAngleinRadiansOfLine2D(RefPoint1, RefPoint2);
                    // The plane is met by an infinite line, so the crossing may lie behind
                    // RefPoint1. Comparing plan angles keeps only crossings in the ray's
                    // direction. For example, a ray at 0.7854 keeps a crossing at 0.7854 but
                    // rejects one behind at about 3.9270, which differs by π.
                    double PtAngleOne_Right = MathFunctions.GetAngleinRadiansOfLine2D(RefPoint1, Inter_P);
                    //--------- start 3
                    try
                    {
                        // Rounding both angles to 4 decimals absorbs floating error in the
                        // computed intersection.
                        if (Math.Round(PtAngleOne_Left, 4) == Math.Round(PtAngleOne_Right, 4))
                            return Inter_P;
                        else
                            return null;
                    }
                    catch
                    { }
                }
                else
                    return null;
            }
            catch
            {


            }
            // Reached only when PointInsideTriangle or the angle calls throw. In that case the
            // intersection is returned without the inside and direction checks.
            return Inter_P;

        }

        #endregion

        #region " TRIANGULATION "

        /// <summary>
        /// Delegates to the library's 2D Delaunay triangulator and returns its triangle list
        /// unchanged. The initial empty list is simply replaced.
        /// </summary>
        public static List<Triangle> TriangulatePoints(List<Point> PointsList)
        {
            List<Triangle> triangles = new List<Triangle>();
            DelaunayTriangulation2d T_2d = new DelaunayTriangulation2d();

            // The string argument is passed to the library exactly as written.
            triangles = T_2d.Triangulate(PointsList, "202019042007");

            return triangles;
        }

        #endregion

        #region " Import Functions "


        /// <summary>
        /// Reads delimited survey lines into points, reporting progress through BgW and returning
        /// the level range seen. Lines that fail to parse are skipped without notice.
        /// </summary>
        public static List<Point> ImportPointsFromFile(string strFileName,
            string PointFormat,
            char Delimator, BackgroundWorker BgW,
            out double Min_Level, out double Max_Level)
        {

            // These defaults give the NEZ column layout, so an unrecognised PointFormat is read as
            // NEZ. X and Y hold the column indices of the northing and the easting.
            int PName = 3, X = 0, Y = 1, Z = 2, Next_N = 5;
            bool full_Path_Name = false;
            List<AEC.DelaunayTriangulator.Point> pt = new List<AEC.DelaunayTriangulator.Point>();

            Min_Level = double.MaxValue;
            Max_Level = double.MinValue;


            // NEZ
            switch (PointFormat)
            {
                case "NEZ":
                    X = 0;
                    Y = 1;
                    Z = 2;
                    break;
                // The E-first formats swap the two column indices, so the coordinates are still
                // taken from the right columns.
                case "ENZ":
                    X = 1;
                    Y = 0;
                    Z = 2;
                    break;

                case "PNEZ":
                    PName = 0;
                    X = 1;
                    Y = 2;
                    Z = 3;
                    break;

                case "PENZ":
                    PName = 0;
                    X = 2;
                    Y = 1;
                    Z = 3;
                    break;


                case "PNEZD":
                    PName = 0;
                    X = 1;
                    Y = 2;
                    Z = 3;
                    Next_N = 4;
                    break;

                case "NEZD":
                    X = 0;
                    Y = 1;
                    Z = 2;
                    Next_N = 3;
                    break;

                case "ENZD":
                    X = 1;
                    Y = 0;
                    Z = 2;
                    Next_N = 3;
                    break;


                // The 2D formats have no level column: a Z of 5 marks it absent, and their points
                // take level 0.
                case "NE":
                    X = 0;
                    Y = 1;
                    Z = 5;
                    Next_N = 3;
                    break;

                case "EN":
                    X = 1;
                    Y = 0;
                    Z = 5;
                    Next_N = 3;
                    break;

                case "PNE":
                    PName = 0;
                    X = 1;
                    Y = 2;
                    Z = 5;
                    Next_N = 4;
                    break;

                case "PEN":
                    PName = 0;
                    X = 2;
                    Y = 1;
                    Z = 5;
                    Next_N = 4;
                    break;

                case "PENZD":
                    PName = 0;
                    X = 2;
                    Y = 1;
                    Z = 3;
                    Next_N = 4;
                    break;


            }

            StreamReader sr = null;
            // Retries opening the file for as long as the user picks Retry. Cancel ends the loop
            // with sr still null.
            do
            {
                try
                {
                    sr = new StreamReader(strFileName);
                    full_Path_Name = false;
                    //Report for user file open errors
                }
                catch
                {
                    if (MessageBox.Show("Points file may be in use. please close and retry", App_Name, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
                    {
                        full_Path_Name = true;
                    }
                    else
                    {
                        full_Path_Name = false;
                    }
                }
            } while (full_Path_Name);

            // On cancel, an empty list is returned and Min_Level and Max_Level keep their MaxValue
            // and MinValue sentinels.
            if (sr == null)
                return pt;

            // Cast to int this gives 0, so the single mid-read report passes 0 percent and the
            // real completion is signalled by the 100 report below.
            double percentage_Of_Imported_DataPoints = 0.1;

            try
            {

                string sline;
                string[] aline;

                while ((sline = sr.ReadLine()) != null)
                {
                    try
                    {
                        // Empty fields are removed, so consecutive delimiters collapse and the
                        // column indices count only non-empty fields.
                        aline = sline.Split(new Char[] { Delimator }, StringSplitOptions.RemoveEmptyEntries);

                        double Level = Z < 5 ? Convert.ToDouble(aline[Z]) : 0;
                        // The level enters the range before the coordinates are parsed. A line
                        // whose level parses but whose northing or easting does not still widens
                        // the range while adding no point.
                        if (Min_Level > Level)
                            Min_Level = Level;
                        if (Max_Level < Level)
                            Max_Level = Level;

                        // The easting column is passed first and the northing second. For example,
                        // the NEZ line "1000,500,12.3" gives the arguments (500, 1000, 12.3).
                        pt.Add(new AEC.DelaunayTriangulator.Point(Convert.ToDouble(aline[Y]), Convert.ToDouble(aline[X]), Level));

                    }
                    catch { }


                }
                // ReportProgress throws when WorkerReportsProgress is false, hence the check
                // before each report.
                if (BgW.WorkerReportsProgress == true)
                    BgW.ReportProgress(percentage_Of_Imported_DataPoints > 95 ? 95 : (int)percentage_Of_Imported_DataPoints,
                        "Loading Points from Points File '" + strFileName + "'.");

            }
            catch
            {

            }
            finally
            {
                // sr is never null here, because a failed open returns earlier.
                sr.Close();
            }


            // BgW is dereferenced outside any try, so callers must pass a worker.
            if (BgW.WorkerReportsProgress == true)
                BgW.ReportProgress(100, "Loading Points from Points File '" + strFileName + "'.");



            return pt;

        }

        /// <summary>
        /// Asks a yes/no question in a box captioned with App_Name and returns the button the user
        /// chose.
        /// </summary>
        public static DialogResult ynMsgBox(string sMessage)
        {
            return MessageBox.Show(sMessage, App_Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

        }

        #endregion

        #region " Draw Grid Block "
        /// <summary>
        /// Adds grid lines and rotated column labels to the block returned by CreateBlockIfNone for
        /// GridName at InsertPt. Nothing here clears earlier content from that block.
        /// </summary>
        public static void DrawGridBlock(double[] InsertPt,
            string GridName,
            int NoofRows,
            int NoofColumns,
            double XStartValue,
            double XInterval,
            double YInterval,
            double XScale,
            double YScale,
            double Text_Height,
            AcadAcCmColor GridColor,
            AcadAcCmColor TextColor)
        {
            AcadBlock block = CreateBlockIfNone(InsertPt, GridName);
            AcadText acText = null;
            // Grid extents use the scaled intervals, while the labels below use the unscaled ones.
            double TotalHeight = NoofRows * YScale * YInterval;
            double TotalWidth = NoofColumns * XScale * XInterval;

            double[] ptStart = new double[3];
            double[] ptEnd = new double[3];
            double[] ptStart_1 = new double[3];
            double[] ptEnd_1 = new double[3];
            double[] bPt = null;
            string sVal = "";

            ptStart[0] = InsertPt[0];
            ptEnd[0] = ptStart[0] + TotalWidth;
            ptEnd[2] = ptStart[2] = InsertPt[2];

            // NoofRows+1 horizontal lines, one at each row boundary, each spanning TotalWidth.
            for (int i = 0; i <= NoofRows; i++)
            {
                ptEnd[1] = ptStart[1] = InsertPt[1] + (i * YInterval * YScale);
                block.AddLine(ptStart, ptEnd).TrueColor = GridColor;
            }

            ptStart_1[1] = InsertPt[1];
            ptEnd_1[1] = ptStart_1[1] + TotalHeight;
            ptEnd_1[2] = ptStart_1[2] = InsertPt[2];


            // NoofColumns+1 vertical lines. For example, with 4 columns, XStartValue 100,
            // XInterval 20 and XScale 0.5, lines sit at offsets 0, 10, 20, 30 and 40, labelled
            // 100.000 through 180.000.
            for (int i = 0; i <= NoofColumns; i++)
            {
                ptStart_1[0] = InsertPt[0] + (i * XInterval * XScale);
                ptEnd_1[0] = ptStart_1[0];
                //Grid line
                block.AddLine(ptStart_1, ptEnd_1).TrueColor = GridColor;

                //Add text
                bPt = new double[] { ptStart_1[0], ptStart_1[1] - TextHeight, ptStart_1[2] };
                // The label point is lowered by the class member TextHeight, while the text size
                // comes from the Text_Height parameter.
                sVal = (XStartValue + (i * XInterval)).ToString("#0.000");
                acText = block.AddText(sVal, bPt, Text_Height);
                acText.TrueColor = TextColor;
                // After a quarter turn the text reads upward. With right alignment at bPt it ends
                // at that point, so the label hangs below the grid's bottom edge.
                acText.Rotate(bPt, (Math.PI / 2));
                acText.Alignment = AcAlignment.acAlignmentRight;
                acText.TextAlignmentPoint = bPt;
            }

        }

        #endregion

        #region " Offset Points "
        //CalculateOffpointsHere
        public static object[] OffsetPoints(double[] Coordinates, bool Is3D, CarriagewaySide CarriageWaySide, double Offset)
        {

            // start_num is the stride of Coordinates: 3 values per point when Is3D is true,
            // otherwise 2.
            int start_num = 0;

            if (Is3D == true)
            {
                start_num = 3;
            }
            else
            {
                start_num = 2;
            }


            // returnList gathers the output arrays. OffsetPoints returns the primary offset
            // points, plus a second set on the opposite side when CarriageWaySide is both.
            List<object> returnList = new List<object>();
            List<AECLine> RightLines = new List<AECLine>();
            List<AECLine> LeftLines = new List<AECLine>();


            double Bisection_Angle = 0;
            double Angle_1 = 0;
            double Angle_2 = 0;
            double BisectionAngle_RightDir = 0;


            //Remove duplicate points
            Coordinates = MathFunctions.RemovingDuplicatePoints(Coordinates, Is3D, 4);

            // With fewer than two distinct points, the first iteration reads past the array and
            // the catch ends the loop with no lines. Any later exception likewise keeps only the
            // lines built so far.
            try
            {
                for (int i = 0; i < (Coordinates.Length / start_num); i++)
                {
                    //Reset
                    Point P1 = null, P2 = null, P3 = null;
                    int next = i + 1;

                    // At the first vertex both angles equal the first segment's angle, so the
                    // bisection direction is set by that segment alone; the last vertex does the
                    // same with the last segment.
                    if (i == 0)
                    {
                        P2 = new Point(Coordinates[start_num * i + 0], Coordinates[start_num * i + 1], start_num == 3 ? Coordinates[start_num * i + 2] : 0d);
                        P3 = new Point(Coordinates[start_num * (i + 1) + 0], Coordinates[start_num * (i + 1) + 1], start_num == 3 ? Coordinates[start_num * (i + 1) + 2] : 0d);

                        Angle_2 = MathFunctions.GetAngleinRadiansOfLine2D(new double[] { P2.X, P2.Y, P2.Z }, new double[] { P3.X, P3.Y, P3.Z });
                        Angle_1 = MathFunctions.GetAngleinRadiansOfLine2D(new double[] { P2.X, P2.Y, P2.Z }, new double[] { P3.X, P3.Y, P3.Z });
                    }

                    else if (i == ((Coordinates.Length / start_num) - 1))
                    {

                        P1 = new Point(Coordinates[start_num * (i - 1) + 0], Coordinates[start_num * (i - 1) + 1], start_num == 3 ? Coordinates[start_num * (i - 1) + 2] : 0d);
                        P2 = new Point(Coordinates[start_num * i + 0], Coordinates[start_num * i + 1], start_num == 3 ? Coordinates[start_num * i + 2] : 0d);

                        Angle_1 = MathFunctions.GetAngleinRadiansOfLine2D(new double[] { P1.X, P1.Y, P1.Z }, new double[] { P2.X, P2.Y, P2.Z });

                        Angle_2 = MathFunctions.GetAngleinRadiansOfLine2D(new double[] { P1.X, P1.Y, P1.Z }, new double[] { P2.X, P2.Y, P2.Z });

                    }

                    else
                    {
                        // At an inner vertex Angle_1 is the incoming segment and Angle_2 the
                        // outgoing one, and their bisection sets the direction of the offset.
                        P1 = new Point(Coordinates[start_num * (i - 1) + 0], Coordinates[start_num * (i - 1) + 1], start_num == 3 ? Coordinates[start_num * (i - 1) + 2] : 0d);
                        P2 = new Point(Coordinates[start_num * i + 0], Coordinates[start_num * i + 1], start_num == 3 ? Coordinates[start_num * i + 2] : 0d);
                        P3 = new Point(Coordinates[start_num * (i + 1) + 0], Coordinates[start_num * (i + 1) + 1], start_num == 3 ? Coordinates[start_num * (i + 1) + 2] : 0d);

                        Angle_1 = MathFunctions.GetAngleinRadiansOfLine2D(new double[] { P1.X, P1.Y, P1.Z }, new double[] { P2.X, P2.Y, P2.Z });
                        Angle_2 = MathFunctions.GetAngleinRadiansOfLine2D(new double[] { P2.X, P2.Y, P2.Z }, new double[] { P3.X, P3.Y, P3.Z });

                    }

                    Bisection_Angle = MathFunctions.GetBisectionAngleofTwoLines(Angle_1, Angle_2);
                    BisectionAngle_RightDir = Angle_2 + (Bisection_Angle / 2);

                    // A left carriageway turns the offset direction half a turn, so it points to
                    // the other side of the line.
                    if (CarriageWaySide == CarriagewaySide.left)
                    {
                        Bisection_Angle = Bisection_Angle + Math.PI;
                    }

                    Point bLineP1 = new Point();

                    bLineP1.X = P2.X + (Offset * Math.Cos(Bisection_Angle));
                    bLineP1.Y = P2.Y + (Offset * Math.Sin(Bisection_Angle));
                    bLineP1.Z = P2.Z;


                    // LeftLines holds the primary offset line for every side option, from the
                    // vertex to a point Offset away in plan at the vertex's own Z.
                    LeftLines.Add(new AECLine(P2, bLineP1));

                    //Calculate cut fill slope or offset distance
                    if (CarriageWaySide == CarriagewaySide.both)
                    {
                        Point bLineP2 = new Point();
                        // For both, a second half turn from the primary direction gives the
                        // opposite side.
                        Bisection_Angle = Bisection_Angle + Math.PI;

                        bLineP2.X = P2.X + (Offset * Math.Cos(Bisection_Angle));
                        bLineP2.Y = P2.Y + (Offset * Math.Sin(Bisection_Angle));
                        bLineP2.Z = P2.Z;

                        RightLines.Add(new AECLine(P2, bLineP2));


                    }

                }
            }
            catch
            {
            }


            //-----------Left lines--------------
            List<AECLine> SortedLines = new List<AECLine>();
            SortedLines.InsertRange(0, LeftLines.ToArray());
            SortedLines.Sort(AECLine.LengthComparison);

            List<AECLine> smallLines = new List<AECLine>();
            //Find Intersection Points
            for (int i = 0; i < LeftLines.Count; i++)
            {

                // A line is marked when it crosses another line that is strictly longer. Marked
                // lines are left out of the output, which removes crossing offsets at sharp bends.
                AECLine LinesOne = LeftLines[i];
                foreach (AECLine LinesTwo in LeftLines)
                {
                    if (LinesOne != LinesTwo)
                    {
                        double[] Intersect_Points = MathFunctions.GetIntersectPointTwoLines2D(
                            new double[] { LinesOne._Vertex1.X, LinesOne._Vertex1.Y },
                            new double[] { LinesOne._Vertex2.X, LinesOne._Vertex2.Y },
                            new double[] { LinesTwo._Vertex1.X, LinesTwo._Vertex1.Y },
                            new double[] { LinesTwo._Vertex2.X, LinesTwo._Vertex2.Y }, false);

                        //Find if there are any intersections then remove the one with smaller length
                        if ((Intersect_Points != null && (LinesOne.Length < LinesTwo.Length) == true))
                        {
                            smallLines.Add(LinesOne);
                        }



                    }
                }

            }

            // Only each kept line's far end is output, with Z included only when Is3D is true.
            List<double> OffsetList = new List<double>();
            for (int i = 0; i < LeftLines.Count; i++)
            {

                if (smallLines.Contains(LeftLines[i]) == false)
                {
                    OffsetList.Add(LeftLines[i]._Vertex2.X);
                    OffsetList.Add(LeftLines[i]._Vertex2.Y);
                    if(Is3D == true)
                    OffsetList.Add(LeftLines[i]._Vertex2.Z);

                }

            }
            //-------If both then do the same for the right lines---------
            if (CarriageWaySide == CarriagewaySide.both)
            {

                //-----------Right lines--------------
                SortedLines.Clear();
                SortedLines.InsertRange(0, RightLines.ToArray());
                SortedLines.Sort(AECLine.LengthComparison);

                smallLines.Clear();
                //Find Intersection Points
                for (int i = 0; i < RightLines.Count; i++)
                {

                    AECLine LinesOne = RightLines[i];
                    foreach (AECLine LinesTwo in RightLines)
                    {
                        if (LinesOne != LinesTwo)
                        {
                            double[] Intersect_Points = MathFunctions.GetIntersectPointTwoLines2D(
                                new double[] { LinesOne._Vertex1.X, LinesOne._Vertex1.Y },
                                new double[] { LinesOne._Vertex2.X, LinesOne._Vertex2.Y },
                                new double[] { LinesTwo._Vertex1.X, LinesTwo._Vertex1.Y },
                                new double[] { LinesTwo._Vertex2.X, LinesTwo._Vertex2.Y }, false);

                            //Find if there are any intersections then remove the one with smaller length
                            if ((Intersect_Points != null && (LinesOne.Length < LinesTwo.Length) == true))
                            {
                                smallLines.Add(LinesOne);
                            }



                        }
                    }

                }

                List<double> OffsetList_1 = new List<double>();
                for (int i = 0; i < RightLines.Count; i++)
                {
                    if (smallLines.Contains(RightLines[i]) == false)
                    {
                        OffsetList_1.Add(RightLines[i]._Vertex2.X);
                        OffsetList_1.Add(RightLines[i]._Vertex2.Y);
                        if (Is3D == true)
                            OffsetList_1.Add(RightLines[i]._Vertex2.Z);
                    }

                }

                // The opposite-side array is added first, so for both the result is {opposite
                // side, primary side}.
                returnList.Add(OffsetList_1.ToArray());

            }

            returnList.Add(OffsetList.ToArray());

            // Callers get a single array unless CarriageWaySide is both, in which case they get
            // two.
            return returnList.ToArray();
        }
        #endregion

    }
}

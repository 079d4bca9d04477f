/*
 * Samples terrain levels along lines and builds excavated slopes around foundations, working
 * through static BL state: the triangle and point lists, the AutoCAD application object, MinLevel,
 * ScanRadius and CrossectionIntervel. The GetGlineAlongtheFLine methods step along the straight
 * line from a polyline's first to its last vertex, look up each step's level on the terrain
 * triangles and return that ground profile beside the polyline's own vertices. GetSlopedLine turns
 * a ray crossing on a section drawing into a toe point on the ground. BreakIntersectingLines
 * splits drawn lines at given points. FootingExcavation digs sloped faces out from each foundation
 * boundary, measures their volume and rebuilds the terrain.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using AEC.DelaunayTriangulator;


namespace TerrainLib
{
    public static partial class BL
    {
        /// <summary>
        /// Function to get all the points which lie along the poly line going from First Vertex to last Vertex
        /// </summary>
        public static void GetGlineAlongtheFLine1(ref List<Triangle> Triangles, AutoCAD.Acad3DPolyline ac3DPoly, out double[] Gline, out double[] Fline)
        {
            // P1 and P2 take the first and last vertex; only these two set the direction and
            // extent of the sampled line, and the vertices between them play no part in it.
            double[] PointsP1 = new double[3];
            double[] PointsP2 = new double[3];
            // This local list hides the class's own point list; it collects the ground profile as
            // pairs of X plus Y and level.
            List<double> PointsList = new List<double>();
            List<double> GrandLinePointList = new List<double>();

            double[] pts = (double[])ac3DPoly.Coordinates;
            PointsP1[0] = pts[0];
            PointsP1[1] = pts[1];
            PointsP1[2] = pts[2];

            PointsP2[0] = pts[pts.Length - 3];
            PointsP2[1] = pts[pts.Length - 2];
            PointsP2[2] = pts[pts.Length - 1];

            // Every vertex except the last goes into the formation profile as X plus Y, then Z;
            // the loop stops three values short, so a two-vertex polyline gives a single pair.
            for (int i = 0; i < pts.Length - 3; i += 3)
            {
                GrandLinePointList.Add(pts[i] + pts[i + 1]);
                GrandLinePointList.Add(pts[i + 2]);
            }

            double[] tempPoint = new double[3];

            // The 2D angle from P1 to P2 comes back in degrees and is turned into radians for
            // Math.Cos and Math.Sin below.
            double slope = (MathFunctions.GetAngleinDegreesOfLine2D(PointsP1, PointsP2) * Math.PI) / 180.00;
            double length = MathFunctions.GetDistTwoPts2D(PointsP1, PointsP2);

            // A first-to-last distance that rounds to 0.0 at one decimal (under 0.05) is rejected
            // with a DataException, so a polyline whose ends meet also fails here.
            if (Math.Round(length, 1) > 0)
            {
                // The line is stretched to three times its length: P2 moves to 2 × length ahead of
                // the start and P1 to one length behind it. A 10-unit line along +X from (0,0)
                // becomes (-10,0) to (20,0), 30 units long. P2 must be set first because it is
                // measured from the unmoved P1.
                PointsP2[0] = PointsP1[0] + (2 * length) * Math.Cos(slope);
                PointsP2[1] = PointsP1[1] + (2 * length) * Math.Sin(slope);

                PointsP1[0] = PointsP1[0] - length * Math.Cos(slope);
                PointsP1[1] = PointsP1[1] - length * Math.Sin(slope);

                length = MathFunctions.GetDistTwoPts2D(PointsP1, PointsP2);

                // The shared CrossectionIntervel field is reset to a 0.5 step on every call and
                // cut down to the whole length when the line is shorter than that.
                CrossectionIntervel = 0.50;

                if (CrossectionIntervel > length)
                    CrossectionIntervel = length;

                tempPoint[0] = PointsP1[0];
                tempPoint[1] = PointsP1[1];
                tempPoint[2] = PointsP1[2];

                // Steps run from 0 to length + 1, and any step beyond length is pinned to the end
                // point. With length 30 and step 0.5, steps 30.5 and 31 both resample the point at
                // 30, so the profile ends with three samples at the same place.
                for (double i = 0; i <= length + 1; i = i + CrossectionIntervel)
                {
                    if (i > length)
                    {
                        tempPoint[0] = PointsP1[0] + length * Math.Cos(slope);
                        tempPoint[1] = PointsP1[1] + length * Math.Sin(slope);
                    }
                    else
                    {
                        tempPoint[0] = PointsP1[0] + i * Math.Cos(slope);
                        tempPoint[1] = PointsP1[1] + i * Math.Sin(slope);
                    }

                    // Each sample is seeded with MinLevel before the terrain lookup; when
                    // GetPlaneInnerPoint reports success, the level it leaves in tempPoint[2] is
                    // kept.
                    tempPoint[2] = MinLevel;
                    if (!MathFunctions.GetPlaneInnerPoint(ref tempPoint, Triangles, ScanRadius))
                    {
                        if (PointsList.Count == 0)
                            tempPoint[2] = MinLevel;
                        else
                            tempPoint[2] = PointsList[PointsList.Count - 1];
                    }

                    // A sample is stored as the sum of its X and Y followed by its level, so the
                    // output has two values per sample and the plan coordinates cannot be rebuilt
                    // from it.
                    PointsList.Add(tempPoint[0] + tempPoint[1]);
                    PointsList.Add(tempPoint[2]);
                   
                }

                // Gline gets the sampled ground profile and Fline the polyline's own vertices,
                // both in the same two-value form.
                Gline = PointsList.ToArray();
                Fline = GrandLinePointList.ToArray();
            }
            else
            {
                throw new System.Data.DataException("Length of formation line is very less.");
            }
        }

        /// <summary>
        /// Function to get all the points which lie along the poly line going from First Vertex to last Vertex
        /// </summary>
        public static void GetGlineAlongtheFLine2(ref List<Triangle> Triangles, double[] Poly3DCoords, out double[] Gline, out double[] Fline)
        {
            // Same sampling as GetGlineAlongtheFLine1 but fed raw coordinates as X, Y, Z triples,
            // so the array length must be a multiple of three.
            double[] PointsP1 = new double[3];
            double[] PointsP2 = new double[3];
            List<double> PointsList = new List<double>();
            List<double> GrandLinePointList = new List<double>();


            double[] pts = Poly3DCoords;
            PointsP1[0] = pts[0];
            PointsP1[1] = pts[1];
            PointsP1[2] = pts[2];

            PointsP2[0] = pts[pts.Length - 3];
            PointsP2[1] = pts[pts.Length - 2];
            PointsP2[2] = pts[pts.Length - 1];

            // Unlike the polyline version, every vertex including the last is added to the
            // formation profile.
            for (int i = 0; i < pts.Length; i += 3)
            {
                GrandLinePointList.Add(pts[i] + pts[i + 1]);
                GrandLinePointList.Add(pts[i + 2]);
            }

            double[] tempPoint = new double[3];

            double slope = (MathFunctions.GetAngleinDegreesOfLine2D(PointsP1, PointsP2) * Math.PI) / 180.00;
            double length = MathFunctions.GetDistTwoPts2D(PointsP1, PointsP2);

            if (Math.Round(length, 1) > 0)
            {
                // The same threefold stretch: one length behind the first vertex and two lengths
                // ahead of it.
                PointsP2[0] = PointsP1[0] + (2 * length) * Math.Cos(slope);
                PointsP2[1] = PointsP1[1] + (2 * length) * Math.Sin(slope);

                PointsP1[0] = PointsP1[0] - length * Math.Cos(slope);
                PointsP1[1] = PointsP1[1] - length * Math.Sin(slope);

                length = MathFunctions.GetDistTwoPts2D(PointsP1, PointsP2);

                CrossectionIntervel = 0.50;

                if (CrossectionIntervel > length)
                    CrossectionIntervel = length;

                tempPoint[0] = PointsP1[0];
                tempPoint[1] = PointsP1[1];
                tempPoint[2] = PointsP1[2];

                // bChangePreviousLevel records whether the first terrain hit has already been
                // spread back over earlier samples.
                bool bChangePreviousLevel = false;
                for (double i = 0; i <= length + 1; i = i + CrossectionIntervel)
                {
                    if (i > length)
                    {
                        tempPoint[0] = PointsP1[0] + length * Math.Cos(slope);
                        tempPoint[1] = PointsP1[1] + length * Math.Sin(slope);
                    }
                    else
                    {
                        tempPoint[0] = PointsP1[0] + i * Math.Cos(slope);
                        tempPoint[1] = PointsP1[1] + i * Math.Sin(slope);
                    }

                    tempPoint[2] = MinLevel;
                    if (!MathFunctions.GetPlaneInnerPoint(ref tempPoint, Triangles, ScanRadius))
                    {
                        if (PointsList.Count == 0)
                            tempPoint[2] = MinLevel;
                        else
                            tempPoint[2] = PointsList[PointsList.Count - 1];                        
                    }
                    else
                    {
                        // On the first sample that finds terrain, every level stored so far (the
                        // odd indices) is overwritten with this level. Leading samples that missed
                        // the terrain therefore take the first real level instead of MinLevel. For
                        // example, MinLevel, MinLevel followed by a hit at 12.3 becomes 12.3,
                        // 12.3, 12.3. Later misses keep copying the previous level.
                        if (!bChangePreviousLevel)
                        {
                            for (int j = 0; j < PointsList.Count / 2; j++)
                            {
                                PointsList[2 * j + 1] = tempPoint[2];
                            }
                            bChangePreviousLevel = true;
                        }
                    }

                    PointsList.Add(tempPoint[0] + tempPoint[1]);
                    PointsList.Add(tempPoint[2]);

                }


                Gline = PointsList.ToArray();
                Fline = GrandLinePointList.ToArray();
            }
            else
            {
                throw new System.Data.DataException("Length of formation line is very less.");
            }
        }
        /// <summary>
        /// Variant that writes chainage instead of X plus Y. Each formation vertex gets its 2D
        /// distance from the first vertex and each sample gets its step distance, both multiplied
        /// by Direction, so a Direction of -1 mirrors the profile.
        /// </summary>
        public static void GetGlineAlongtheFLine2(ref List<Triangle> Triangles,  double[] Poly3DCoords, out double[] Gline, out double[] Fline, double Direction)
        {
            double[] PointsP1 = new double[3];
            double[] PointsP2 = new double[3];
            List<double> PointsList = new List<double>();
            List<double> GrandLinePointList = new List<double>();



            double[] pts = Poly3DCoords;
            PointsP1[0] = pts[0];
            PointsP1[1] = pts[1];
            PointsP1[2] = pts[2];

            PointsP2[0] = pts[pts.Length - 3];
            PointsP2[1] = pts[pts.Length - 2];
            PointsP2[2] = pts[pts.Length - 1];

            for (int i = 0; i < pts.Length; i += 3)
            {
                double dHorizontal = 0;
                if (i > 0)
                {
                    // The distance is measured straight from the first vertex, not along the
                    // polyline, so a bent polyline gives chord lengths; the first vertex is fixed
                    // at 0.
                    dHorizontal = MathFunctions.GetDistTwoPts2D(new double[2] { pts[i], pts[i + 1] }, new double[2] { pts[0], pts[1] });
                }
                GrandLinePointList.Add(dHorizontal * Direction);
                GrandLinePointList.Add(pts[i + 2]);
            }

            double[] tempPoint = new double[3];

            double length = MathFunctions.GetDistTwoPts2D(PointsP1, PointsP2);

            if (Math.Round(length, 1) > 0)
            {
                double slope = (MathFunctions.GetAngleinDegreesOfLine2D(PointsP1, PointsP2) * Math.PI) / 180.00;

                // Only the far end is stretched: P2 moves one more length beyond the last vertex,
                // so sampling starts at the first vertex and covers twice the original length,
                // e.g. 10 units become 20.
                PointsP2[0] = PointsP2[0] + length * Math.Cos(slope);
                PointsP2[1] = PointsP2[1] + length * Math.Sin(slope);

                length = MathFunctions.GetDistTwoPts2D(PointsP1, PointsP2);

                CrossectionIntervel = 0.50;

                if (CrossectionIntervel > length)
                    CrossectionIntervel = length;

                tempPoint[0] = PointsP1[0];
                tempPoint[1] = PointsP1[1];
                tempPoint[2] = PointsP1[2];

                bool bChangePreviousLevel = false;
                for (double i = 0; i <= length + 1; i = i + CrossectionIntervel)
                {
                    if (i > length)
                    {
                        tempPoint[0] = PointsP1[0] + length * Math.Cos(slope);
                        tempPoint[1] = PointsP1[1] + length * Math.Sin(slope);
                    }
                    else
                    {
                        tempPoint[0] = PointsP1[0] + i * Math.Cos(slope);
                        tempPoint[1] = PointsP1[1] + i * Math.Sin(slope);
                    }

                    tempPoint[2] = MinLevel;
                    if (!MathFunctions.GetPlaneInnerPoint(ref tempPoint, Triangles, ScanRadius))
                    {
                        if (PointsList.Count == 0)
                            tempPoint[2] = MinLevel;
                        else
                            tempPoint[2] = PointsList[PointsList.Count - 1];                            
                    }
                    else
                    {
                        if (!bChangePreviousLevel)
                        {
                            for (int j = 0; j < PointsList.Count / 2; j++)
                            {
                                PointsList[2 * j + 1] = tempPoint[2];
                            }
                            bChangePreviousLevel = true;
                        }
                    }

                    // The recorded chainage is the step value i times Direction even for steps
                    // beyond length, where the position is pinned to the end. With length 20, the
                    // last samples read 20.5 and 21 but carry the level of the point at 20.
                    PointsList.Add(i * Direction);
                    PointsList.Add(tempPoint[2]);

                }

                Gline = PointsList.ToArray();
                Fline = GrandLinePointList.ToArray();
            }
            else
            {
                // Both outputs are set to null before the same DataException signals a line
                // shorter than 0.05.
                Gline = null;
                Fline = null;
                throw new System.Data.DataException("Length of formation line is very less.");
            }
        }

        public static void GetSlopedLine(ref List<Triangle> Triangles,ref AutoCAD.AcadLWPolyline Fline, ref AutoCAD.Acad3DPolyline ActGline, ref AutoCAD.AcadLWPolyline Gline
            , double[] StartPoint, double HDelta,double VDelta,double LocX,double LocY,ref double CSNo,double CSDispIntervel
            , double Level, ref List<double> ToePoints, ref List<Point> NewTrPoints, double Angle,bool isSlopeLine,string Boundary)
        {
            // objRayL is a temporary ray added to model space and deleted once its crossing with
            // Gline has been read.
            AutoCAD.AcadRay objRayL = null; 
            double[] fTemp1 = new double[3];
            double[] fTemp2 = new double[3];
            double[] Point3Ds=null;
            fTemp1[0] = StartPoint[0];
            fTemp1[1] = StartPoint[1]; fTemp1[2] = StartPoint[2];
            // Any exception inside this block is caught and discarded, so a failure leaves
            // ToePoints without a new point. Gline.Coordinates of a lightweight polyline are X, Y
            // pairs, and its first X starts the ray.
            try
            {
                { Point3Ds = (double[])Gline.Coordinates; fTemp1[0] = Point3Ds[0]; fTemp1[1] = Level + LocY + (CSNo * CSDispIntervel); fTemp1[2] = Gline.Elevation; }

                // The direction point is offset by the absolute HDelta and the signed VDelta, so
                // the ray always heads toward increasing X; HDelta -2 and VDelta 1 aim it from (x,
                // y) through (x + 2, y + 1).
                fTemp2[0] = fTemp1[0] + Math.Abs(HDelta); 
                fTemp2[1] = fTemp1[1] + VDelta;
                fTemp2[2] = fTemp1[2];

                objRayL = objACAD.ActiveDocument.ModelSpace.AddRay(fTemp1, fTemp2);
                // IntersectWith returns a flat X, Y, Z array of crossings with Gline without
                // extending either object; the last crossing found is used.
                Point3Ds = (double[])objRayL.IntersectWith(Gline, AutoCAD.AcExtendOption.acExtendNone);

                double[] points = null;

                // With no crossing, Fline becomes a zero-length polyline at the ray start, which
                // makes dist 0 and puts the toe at ActGline's first vertex.
                if (Point3Ds.Length > 0)
                { 
                    points = new double[4] { fTemp1[0], fTemp1[1], Point3Ds[Point3Ds.Length - 3], Point3Ds[Point3Ds.Length - 2] }; 
                }
                else 
                { 
                    points = new double[4] { fTemp1[0], fTemp1[1], fTemp1[0], fTemp1[1] } ; 
                }

                // The new lightweight polyline replaces the caller's Fline reference and draws the
                // section's slope line from the ray start to the crossing.
                Fline = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(points);                        
                objRayL.Delete();

                // Only the X difference is taken, so dist is the slope's horizontal reach on the
                // section drawing.
                double dist = points[2] - points[0];

                Point3Ds = (double[])ActGline.Coordinates;
                // The plan line starts at ActGline's first vertex at level Level and ends dist
                // away along Angle, which is in radians since it goes straight into Math.Cos and
                // Math.Sin.
                fTemp1[0] = Point3Ds[0]; fTemp1[1] = Point3Ds[1]; fTemp1[2] = Level;

                fTemp2[0] = Point3Ds[0] + dist * Math.Cos(Angle);
                fTemp2[1] = Point3Ds[1] + dist * Math.Sin(Angle);
                fTemp2[2] = 0;

                // The toe's level is looked up on the terrain with a fixed scan radius of 50
                // rather than the shared ScanRadius.
                MathFunctions.GetPlaneInnerPoint(ref fTemp2, Triangles, 50);
                bool isSuccess = true;
                // For a non-slope line, the plan segment from fTemp1 to fTemp2 is tested against
                // every entry of arSlopedLines, each an object array holding a start and an end
                // point; any crossing vetoes the toe.
                if (!isSlopeLine)
                {
                    foreach (object[] objarArray in arSlopedLines)
                    {
                        double[] arrStart = (double[])objarArray[0];
                        double[] arrEnd = (double[])objarArray[1];
                        Point3Ds = MathFunctions.GetIntersectPointTwoLines2D(arrStart, arrEnd, fTemp1, fTemp2, false);
                        if (Point3Ds != null)
                            isSuccess = false;
                    }
                }
                // An accepted toe is appended to ToePoints as three values: X, Y and Z.
                if (isSuccess)
                {
                    ToePoints.Add(fTemp2[0]);
                    ToePoints.Add(fTemp2[1]);
                    ToePoints.Add(fTemp2[2]);
                }
            }
            catch
            { }

        }

        #region Create Contours

        public static void BreakIntersectingLines(Hashtable htSsetAll,int j,double[] intPtL,object groupCode,object dataCode)
        {
            // intPtL holds points as flat X, Y, Z triples. i counts through it while j, starting
            // at the caller's index, picks the point for each pass; both move three values at a
            // time.
            int i, TLines, k;
            AutoCAD.AcadLine Line1, Line2;
            double[] PickPtsC = new double[3];
            double[] Pt1 = null;
            double[] Pt2 = null;

            AutoCAD.AcadSelectionSet SsetLine = null;

            // One named selection set is reused for every point and cleared before and after each
            // selection.
            SsetLine = CreateSelectionSet("SsetLName");

            i = 0;
            while (i < intPtL.Length)
            {
                // PickPtsC is filled in place with the current point, while Pt1 and Pt2 come back
                // as a square 0.0002 wide around it.
                GetCrossingWindowCoords(j, PickPtsC, intPtL, out Pt1, out Pt2);
                // The view is centred on the point before the crossing selection, since AutoCAD
                // window selections act on what is shown, and it is returned to the extents
                // afterwards.
                objACAD.ZoomCenter(PickPtsC, 1);
                objACAD.Update();

                SsetLine.Clear();
                // groupCode and dataCode filter the crossing selection; every selected item is
                // cast to AcadLine below, so the filter must admit only lines.
                SsetLine.Select(AutoCAD.AcSelect.acSelectionSetCrossing, Pt1, Pt2, groupCode, dataCode);  
                TLines = SsetLine.Count;
                objACAD.ZoomExtents();

                AutoCAD.AcadLine tempLine = null;
                double[] fTem1 = new double[3], fTem2 = new double[3];
                for (k = 0; k < TLines; k++)
                {
                    tempLine = (AutoCAD.AcadLine)SsetLine.Item(k);
                    fTem1 = (double[])tempLine.StartPoint;
                    fTem2 = (double[])tempLine.EndPoint;
                    // Every line touching the point is coloured green, whether or not it gets
                    // split.
                    tempLine.color = AutoCAD.ACAD_COLOR.acGreen;
                    // A line is split only when the point, compared to four decimals in X and Y,
                    // is neither its start nor its end; a line already ending there is left whole.
                    if (!(System.Math.Round(PickPtsC[0], 4) == System.Math.Round(fTem1[0], 4) && System.Math.Round(PickPtsC[1], 4) == System.Math.Round(fTem1[1], 4) || System.Math.Round(PickPtsC[0], 4) == System.Math.Round(fTem2[0], 4) && System.Math.Round(PickPtsC[1], 4) == System.Math.Round(fTem2[1], 4)))
                    {
                        // The two new halves meet at the point. They are added to htSsetAll under
                        // their handles, and the old line is removed from the table and deleted,
                        // so the table keeps tracking the current pieces.
                        Line1 = objACAD.ActiveDocument.ModelSpace.AddLine(tempLine.StartPoint, PickPtsC);
                        Line2 = objACAD.ActiveDocument.ModelSpace.AddLine(PickPtsC, tempLine.EndPoint);
                        htSsetAll.Add(Line1.Handle, Line1); htSsetAll.Add(Line2.Handle, Line2);

                        htSsetAll.Remove(tempLine.Handle);
                        tempLine.Delete();
                    }
                } SsetLine.Clear();

                j = j + 3; i = i + 3;
            }
        }

        /// <summary>
        /// Gets the pick point at index j of IntPts and the two corners of a small window around it
        /// </summary> 
        public static void GetCrossingWindowCoords(int j, double[] PickPtsC, double[] IntPts, out double[] Pt1, out double[] Pt2)
        {
            Pt1 = new double[3]; Pt2 = new double[3]; //Because, they should not disturb the pass by reference elements

            // IntPts must hold at least j + 3 values and PickPtsC at least three. A point (10, 20,
            // 5) at index j gives corners (9.9999, 19.9999, 5) and (10.0001, 20.0001, 5), both at
            // the point's own Z.
            PickPtsC[0] = IntPts[j]; PickPtsC[1] = IntPts[j + 1]; PickPtsC[2] = IntPts[j + 2];
            Pt1[0] = IntPts[j] - 0.0001; Pt1[1] = IntPts[j + 1] - 0.0001; Pt1[2] = IntPts[j + 2];
            Pt2[0] = IntPts[j] + 0.0001; Pt2[1] = IntPts[j + 1] + 0.0001; Pt2[2] = IntPts[j + 2];

        }
         
        /// <summary>
        /// Runs on a BackgroundWorker. Each cancellation check reports 0% with a cancelling message
        /// and returns at once, leaving the work done so far in place. Progress climbs from 10 to
        /// 70 across the boundaries, then runs 80 to 100 for the final terrain.
        /// </summary>
        public static void FootingExcavation(System.ComponentModel.BackgroundWorker bw)
        {
            double Cut = 0.50;
            double Level = 1.00;
            double[] arTemp = null;
            double[] fTemp = new double[3];
            double[] fFcL = new double[3];
            double[] tPoints = new double[3];
            int ptr = 0;
            double dMinLevel = double.MaxValue;
            AutoCAD.AcadLWPolyline clPoly = null;
            DelaunayTriangulation2d td = new DelaunayTriangulation2d();
            double dVol = 0;
            double dVolG = 0;
            List<Point> lstToePoints = null;
            List<Point> lstFootingPoints = null;
            List<Triangle> lstToeTriangles = new List<Triangle>();
            List<Triangle> lstFootingTriangles = new List<Triangle>();

            // With no foundation boundaries nothing is done and no progress is reported.
            if (dsTerrainData.FoundationBoundary.Rows.Count == 0)
                return;

            int iDone = 0;
            // Each boundary advances progress by an equal share of 60 points; with 4 boundaries
            // the step is 15, so after the second one progress reads 10 + 30 = 40.
            double dProgressStep = 60.00 / dsTerrainData.FoundationBoundary.Rows.Count;
            int iProgress = 10;
            AutoCAD.AcadLWPolyline boundaryPoly = null;
            td = new DelaunayTriangulation2d();
            TriangleList = new List<Triangle>();
            if (bw.CancellationPending)
            {
                bw.ReportProgress(0, "Cancelling process...");
                return;
            }
            // The whole terrain point list is triangulated first so that corner levels and scan
            // profiles can be looked up against it.
            TriangleList = td.Triangulate(PointsList, "TRIANGULATOR_LICENSE_KEY");

            foreach (TerrainData.FoundationBoundaryRow bounaryrow in dsTerrainData.FoundationBoundary.Rows)
            {
                if (bw.CancellationPending)
                {
                    bw.ReportProgress(0, "Cancelling process...");
                    return;
                }
                // Each row names its boundary polyline by handle H and supplies its own Cut, Level
                // and MinLevel; the volumes and point lists are reset so nothing carries over
                // between foundations.
                boundaryPoly = (AutoCAD.AcadLWPolyline)objACAD.ActiveDocument.HandleToObject(bounaryrow.H);
                dVol = 0;
                dVolG = 0;
                Cut = bounaryrow.Cut;
                Level = bounaryrow.Level;
                lstFootingPoints = new List<Point>();
                lstToePoints = new List<Point>();
                lstFootingTriangles = new List<Triangle>();
                lstToeTriangles = new List<Triangle>();
                dMinLevel = bounaryrow.MinLevel;

                // A copy of the boundary is turned counter-clockwise so the corner bisectors below
                // see a known vertex order; its coordinates are X, Y pairs.
                clPoly = (AutoCAD.AcadLWPolyline)boundaryPoly.Copy();
                PolyLineToCounterClockWise(ref clPoly);
                arTemp = (double[])clPoly.Coordinates;
                arTemp = MathFunctions.RemovingDuplicatePoints(arTemp, false, 4);
                // A closing vertex that repeats the first one to four decimals is dropped, so the
                // remaining pairs are the corners.
                if (Math.Round(arTemp[0], 4) == Math.Round(arTemp[arTemp.Length - 2], 4) && Math.Round(arTemp[1], 4) == Math.Round(arTemp[arTemp.Length - 1], 4))
                {
                    List<double> lstCoords = new List<double>();
                    lstCoords.AddRange(arTemp);
                    lstCoords.RemoveRange(arTemp.Length - 2, 2);
                    arTemp = lstCoords.ToArray();
                }

                // tPoints holds base points and fFcL toe points, three values per corner: n
                // corners take 2n coordinates and give 3n slots.
                tPoints = new double[arTemp.Length * 3 / 2];
                fFcL = new double[arTemp.Length * 3 / 2];
                ptr = 0;

                //Ground levels of the boundary vertices
                for (int i = 0; i < arTemp.Length - 1; i += 2)
                {
                    if (bw.CancellationPending)
                    {
                        bw.ReportProgress(0, "Cancelling process...");
                        return;
                    }
                    // Each corner's ground level is looked up on the terrain starting from level
                    // 0.
                    fTemp[0] = arTemp[i];
                    fTemp[1] = arTemp[i + 1];
                    fTemp[2] = 0;
                    MathFunctions.GetPlaneInnerPoint(ref fTemp, TriangleList, ScanRadius);

                    tPoints[ptr++] = fTemp[0];
                    tPoints[ptr++] = fTemp[1];
                    tPoints[ptr++] = fTemp[2];
                }

                // Length bounds the corner loop. If the outline still closes on itself, the last
                // pair is excluded and the first corner's previous point is the pair before it.
                // Otherwise that previous point is the last corner, so the first corner wraps
                // around the polygon.
                int Length = arTemp.Length - 1;
                double[] fPrev = new double[2];
                double[] fCurr = new double[2];
                double[] fStart = new double[2];
                double[] fNext = new double[2];
                double dSlope = 0, dMinAngle = 0, dSlope2 = 0;
                if (Math.Round(arTemp[0], 4) == Math.Round(arTemp[arTemp.Length - 2], 4) && Math.Round(arTemp[1], 4) == Math.Round(arTemp[arTemp.Length - 1], 4))
                {
                    Length = arTemp.Length - 3;
                    fPrev[0] = arTemp[arTemp.Length - 4];
                    fPrev[1] = arTemp[arTemp.Length - 3];
                }
                else
                {
                    fPrev[0] = arTemp[arTemp.Length - 2];
                    fPrev[1] = arTemp[arTemp.Length - 1];
                }
                ptr = 0;

                //Toe of the excavation slope at each vertex
                for (int i = 0; i < Length; i += 2)
                {
                    if (bw.CancellationPending)
                    {
                        bw.ReportProgress(0, "Cancelling process...");
                        return;
                    }
                    // ptr now points one past this corner's triple in tPoints and fFcL. The
                    // corner's level is replaced with the footing base level, MinLevel minus
                    // Level, e.g. 100.0 - 1.5 = 98.5.
                    ptr = ptr + 3;
                    tPoints[ptr - 1] = dMinLevel - Level;

                    if (i != 0)
                    {
                        fPrev[0] = arTemp[i - 2];
                        fPrev[1] = arTemp[i - 1];
                    }
                    fCurr[0] = arTemp[i];
                    fCurr[1] = arTemp[i + 1];
                    fStart[0] = arTemp[i];
                    fStart[1] = arTemp[i + 1];
                    // For the last corner arTemp[i + 2] is out of range, and the handler wraps the
                    // next point around to the first corner.
                    try
                    {
                        fNext[0] = arTemp[i + 2];
                        fNext[1] = arTemp[i + 3];
                    }
                    catch (Exception)
                    {
                        fNext[0] = arTemp[0];
                        fNext[1] = arTemp[1];
                    }

                    // The incoming and outgoing edge directions come back in degrees; dMid is
                    // their bisector in radians and is the direction in which the toe is sought.
                    dSlope = MathFunctions.GetSlopeOfLine2D(fPrev, fCurr);
                    dSlope2 = MathFunctions.GetSlopeOfLine2D(fStart, fNext);
                    double dMid = MathFunctions.GetBisectionAngleofTwoLines(dSlope * Math.PI / 180.00, dSlope2 * Math.PI / 180.00);

                    // Adding 360 keeps the turn from the incoming to the outgoing edge within 0 to
                    // 360 degrees; half of it is the angle between the bisector and each edge's
                    // normal.
                    if (dSlope2 < dSlope)
                        dSlope2 = dSlope2 + 360.00;
                    dMinAngle = (dSlope2 - dSlope) * Math.PI / 180.00;
                    dMinAngle = dMinAngle / 2;

                    double[] fBase = new double[3];
                    double[] fToe = new double[3];
                    double[] fL1 = new double[3], fL2 = new double[3];
                    // Dividing Cut by the cosine of the half turn stretches the reach along the
                    // bisector so that, measured square to each edge, it stays Cut; at a
                    // right-angle corner with Cut 0.5 this gives 0.5 / cos 45° ≈ 0.707.
                    double dLength = Cut / Math.Cos(dMinAngle);
                    double dIncrement = 1;

                    fL1[0] = tPoints[ptr - 3];
                    fL1[1] = tPoints[ptr - 2];
                    fL1[2] = tPoints[ptr - 1];

                    // The scan runs along the bisector for ten slope steps, 10 × √(dLength² + 1)
                    // from the corner; dLength 0.707 gives about 12.2.
                    double dScanLength = MathFunctions.GetDistTwoPts2D(new double[] { 0, tPoints[ptr - 1] }, new double[] { dLength * 10, tPoints[ptr - 1] + dIncrement * 10 });
                    fL2[0] = tPoints[ptr - 3] + dScanLength * Math.Cos(dMid);
                    fL2[1] = tPoints[ptr - 2] + dScanLength * Math.Sin(dMid);
                    fL2[2] = tPoints[ptr - 1];

                    double[] arFormation = null;
                    double[] arGround = null;
                    double CSNo = 0;
                    // arSlope is the excavation face in profile: it starts at distance 0 at the
                    // base level and rises 1 for every dLength of horizontal distance, drawn 1000
                    // steps long.
                    double[] arSlope = new double[] { 0, tPoints[ptr - 1], dLength * 1000, tPoints[ptr - 1] + dIncrement * 1000 };

                    if (bw.CancellationPending)
                    {
                        bw.ReportProgress(0, "Cancelling process...");
                        return;
                    }
                    // GetGlineFromTerrain fills arGround with the ground profile along the scan
                    // from fL1 to fL2. Because arSlope starts at 0, the X of its crossing with the
                    // face is the horizontal distance from corner to toe.
                    GetGlineFromTerrain(ref TriangleList, ref arFormation, ref arGround, fL1, fL2, 0, 0, ref CSNo, 0.5, fL1[2], fL1[2], fL1[2], Cut);
                    double[] arIntersect = MathFunctions.PointOfInterSectionOfTwoLWPolylines(arGround, 0, arSlope, 0);
                    // A corner whose face never meets the ground adds no footing or toe points and
                    // leaves its fFcL triple at 0.
                    if (arIntersect != null)
                    {
                        double dist = arIntersect[0] - arSlope[0];
                        fBase[0] = tPoints[ptr - 3];
                        fBase[1] = tPoints[ptr - 2];
                        fBase[2] = tPoints[ptr - 1];
                        fToe[0] = fBase[0] + dist * Math.Cos(dMid);
                        fToe[1] = fBase[1] + dist * Math.Sin(dMid);
                        fToe[2] = tPoints[ptr - 1];
                        // The toe takes the terrain level at its plan position.
                        MathFunctions.GetPlaneInnerPoint(ref fToe, TriangleList, ScanRadius);

                        fFcL[ptr - 3] = fToe[0];
                        fFcL[ptr - 2] = fToe[1];
                        fFcL[ptr - 1] = fToe[2];

                        // Each corner adds its base and toe to the footing surface but only its
                        // toe to the toe surface; the volume between the two triangulations below
                        // is the excavation.
                        lstFootingPoints.Add(new Point(tPoints[ptr - 3], tPoints[ptr - 2], tPoints[ptr - 1], bounaryrow.Boundary));
                        lstFootingPoints.Add(new Point(fToe[0], fToe[1], fToe[2], bounaryrow.Boundary));
                        lstToePoints.Add(new Point(fToe[0], fToe[1], fToe[2], bounaryrow.Boundary));
                    }
                }

                if (bw.CancellationPending)
                {
                    bw.ReportProgress(0, "Cancelling process...");
                    return;
                }
                // The toe outline fFcL is passed with the terrain points to
                // RemovePointsOnSelectedArea, and the returned list replaces the shared PointsList
                // before the footing points are merged in.
                PointsList = RemovePointsOnSelectedArea(PointsList, fFcL, true, true);
                GC.Collect();
                double[] fTextPoint = new double[3];

                if (bw.CancellationPending)
                {
                    bw.ReportProgress(0, "Cancelling process...");
                    return;
                }
                lstToeTriangles = td.Triangulate(lstToePoints, "TRIANGULATOR_LICENSE_KEY");
                if (bw.CancellationPending)
                {
                    bw.ReportProgress(0, "Cancelling process...");
                    return;
                }
                lstFootingTriangles = td.Triangulate(lstFootingPoints, "TRIANGULATOR_LICENSE_KEY");
                if (bw.CancellationPending)
                {
                    bw.ReportProgress(0, "Cancelling process...");
                    return;
                }
                MathFunctions.GetVolumebetweenTwoTerrains(ref lstToeTriangles, ref lstFootingTriangles, ScanRadius, out dVol, out dVolG);

                // The volume label sits halfway between the first two base corners, at the first
                // toe's level, using the shared TextHeight.
                fTextPoint[0] = (tPoints[0] + tPoints[3]) / 2;
                fTextPoint[1] = (tPoints[1] + tPoints[4]) / 2;
                fTextPoint[2] = fFcL[2];
                bounaryrow.Vol = dVol;
                objACAD.ActiveDocument.ModelSpace.AddText("Vol: " + dVol.ToString("#,#0.000"), fTextPoint, TextHeight);

                // Every base and toe point is merged into the terrain points unless an equal Point
                // is already there.
                for (int i = 0; i < tPoints.Length - 2; i += 3)
                {
                    if (bw.CancellationPending)
                    {
                        bw.ReportProgress(0, "Cancelling process...");
                        return;
                    }
                    Point p1 = new Point(tPoints[i], tPoints[i + 1], tPoints[i + 2], bounaryrow.Boundary);
                    if (!PointsList.Contains(p1))
                        PointsList.Add(p1);

                    p1 = new Point(fFcL[i], fFcL[i + 1], fFcL[i + 2], bounaryrow.Boundary);
                    if (!PointsList.Contains(p1))
                        PointsList.Add(p1);

                    if (bw.CancellationPending)
                    {
                        bw.ReportProgress(0, "Cancelling process...");
                        return;
                    }
                    // The base and toe outlines are each closed by repeating their first point at
                    // the end, then passed to BreakLines with the terrain points, which it
                    // receives by reference.
                    double[] arClosed = new double[tPoints.Length + 3];
                    tPoints.CopyTo(arClosed, 0);
                    arClosed[arClosed.Length - 3] = tPoints[0];
                    arClosed[arClosed.Length - 2] = tPoints[1];
                    arClosed[arClosed.Length - 1] = tPoints[2];
                    BreakLines(arClosed, ref PointsList, false, "");

                    if (bw.CancellationPending)
                    {
                        bw.ReportProgress(0, "Cancelling process...");
                        return;
                    }
                    arClosed = new double[fFcL.Length + 3];
                    fFcL.CopyTo(arClosed, 0);
                    arClosed[arClosed.Length - 3] = fFcL[0];
                    arClosed[arClosed.Length - 2] = fFcL[1];
                    arClosed[arClosed.Length - 1] = fFcL[2];
                    BreakLines(arClosed, ref PointsList, false, "");
                }

                iDone++;
                iProgress = 10 + (int)(iDone * dProgressStep);
                bw.ReportProgress(iProgress, iDone.ToString() + " Foundation out of " + dsTerrainData.FoundationBoundary.Rows.Count.ToString() + " generated");
            }

            // After all boundaries, the changed point list is triangulated again into the shared
            // TriangleList and handed to TerrainModal; the Foundations layer is managed first only
            // when GetAcadStatus returns true.
            td = new DelaunayTriangulation2d();
            TriangleList = new List<Triangle>();
            if (bw.CancellationPending)
            {
                bw.ReportProgress(0, "Cancelling process...");
                return;
            }
            bw.ReportProgress(80, "Total " + TriangleList.Count.ToString() + " Triangles generated");
            TriangleList = td.Triangulate(PointsList, "TRIANGULATOR_LICENSE_KEY");
            bw.ReportProgress(90, "Total " + TriangleList.Count.ToString() + " Triangles generated");
            bw.ReportProgress(95, "Total " + TriangleList.Count.ToString() + " Triangles generated");

            if (GetAcadStatus())
                ManagerLayer("Foundations", FoundationsSurface);
            TerrainModal(TriangleList, ScanRadius, bw);

            if (bw.CancellationPending)
                bw.ReportProgress(0, "Cancelling process...");
            else
                bw.ReportProgress(100, "Done!");
        }
        #endregion
    }
}

/*
 * Levels a pad at ExcavationLevel inside a boundary polyline and rebuilds the terrain
 * triangulation around it. First it cuts the boundary with horizontal lines every CSIntervels,
 * samples the ground from a triangulation of PointsList along each inside span, and records cut
 * and fill areas against the flat pad level in the cross-section table; when asked, it also draws
 * the sections from a user-picked base point. Then it walks the densified, counterclockwise
 * boundary vertex by vertex. At each vertex it builds a guide line along the corner bisector,
 * hands it to GetGlineFromTerrain and GetSlopedLine, and records slope areas and the points
 * collected in temppointH. Finally it merges pad, toe and slope points into the shared PointsList,
 * adds break lines for the pad edge and the toe, and rebuilds TriangleList. If this second phase
 * throws, PointsList and TriangleList are put back as they were.
 */
using AEC.DelaunayTriangulator;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;



namespace TerrainLib
{
    public static partial class BL
    {
        /// <summary>
        /// Works in two phases that share CS_Update, so the slope rows continue the numbering of
        /// the grid sections. ListNewTriangles is replaced with a triangulation of the current
        /// PointsList before any geometry is touched. The caller therefore gets it back even if a
        /// later step fails, since the outer catch swallows every exception. SlopeDef_Cut is
        /// overwritten from the boundary row.
        /// </summary>
        public static void LevelPad(ref List<Triangle> ListNewTriangles,
                                    ref List<AEC.DelaunayTriangulator.Point> NewTrPoints,
                                    TerrainData.BoundaryRow drBoundary,
                                    ref AutoCAD.AcadLWPolyline plTerrainBoundary,
                                    double ExcavationLevel,
                                    double SlopeDef_Cut,
                                    double SlopeDef_Fill,
                                    double BermConst,
                                    double CSIntervels,
                                    bool DrawCSsonCAD)
        {
            try
            {
                // Both slope values are forced away from zero, so a zero in the row or argument
                // becomes 0.1.
                SlopeDef_Cut = drBoundary.Cut;
                if (SlopeDef_Cut == 0)
                    SlopeDef_Cut = 0.1;
                if (SlopeDef_Fill == 0)
                    SlopeDef_Fill = 0.1;

                List<AEC.DelaunayTriangulator.Point> terrainpointLIST = new List<AEC.DelaunayTriangulator.Point>();

                double[] tmpArray;
                double[] Boundary3d;
                object tmpMinPoint = null;
                object tmpMaxPoint = null;
                double[] minPoint;
                double[] maxPoint;
                double[] temppoint = new double[3];
                double[] point1 = new double[3];
                double[] point2 = new double[3];
                double[] base_pt;
                double[] xLinex;
                double[] tmpCoordinates = new double[4];
                double[] tmpCSCorordinates = null;
                double[] basenewcoordinates = null;

                double[] GlineBasePoint = new double[3];
                double[] Lineextentpoint = new double[3];
                double[] coordinates;
                double[] actualpoints;

                double[] slopepoint1;
                double[] slopepoint2;
                double[] slopepoint3;
                double[] slopepoint4;

                double[] slopeStartPoint = new double[3];
                double[] slopeEndPoint = new double[3];

                double[] textpoint = null;

                double CA = 0;
                double FA = 0;

                double CS_Update = 0;
                double CSSpacing = 10;

                double Angle = 0;
                double Length = 0;

                double dist = 0.001;
                double multiplier = 0.001;

                AutoCAD.Acad3DPolyline Vline = null;
                List<double> temppointH = new List<double>();

                List<ArrayList[]> allCrossSections = new List<ArrayList[]>();
                ArrayList CrossSections = new ArrayList();

                AEC.DelaunayTriangulator.DelaunayTriangulation2d IDelaunayTriangulation = new AEC.DelaunayTriangulator.DelaunayTriangulation2d();
                ListNewTriangles = new List<AEC.DelaunayTriangulator.Triangle>();
                // This is the terrain before the pad is added. GetPlaneInnerPoint,
                // GetGlineFromTerrain and GetSlopedLine read ground levels from it through
                // ListNewTriangles.
                ListNewTriangles = IDelaunayTriangulation.Triangulate(PointsList, "202019042007");

                AutoCAD.AcadEntity ent = null;

                objACAD.ZoomExtents();
                tmpArray = (double[])plTerrainBoundary.Coordinates;
                coordinates = new double[(tmpArray.Length * 3 / 2)];


                if (DrawCSsonCAD)
                {
                    iMsgBox("Pickup cross-section base point on the drawing.");
                    // GetPoint waits for the user to pick in the drawing. Without drawing, the
                    // sections are laid out from the origin (0,0,0).
                    base_pt = (double[])objACAD.ActiveDocument.Utility.GetPoint(Missing.Value, "Pickup Cross Section base point on the drawing");

                }
                else
                    base_pt = new Double[3];

                //cross-sections assume that base_pt (bottom-left of plot) is the origin
                objACAD.ActiveDocument.ActiveLayer = objACAD.ActiveDocument.Layers.Item("CrossSections");
                // The boundary is moved to the pad level so that it lies in the same plane as the
                // xlines built at z = ExcavationLevel below, which lets IntersectWith find the
                // crossings.
                plTerrainBoundary.Elevation = ExcavationLevel;
                plTerrainBoundary.Layer = "0";

                plTerrainBoundary.GetBoundingBox(out tmpMinPoint, out tmpMaxPoint);
                // LWPolyline coordinates are flat x,y pairs with no z, which is why the closing
                // check below compares pairs.
                Boundary3d = (double[])plTerrainBoundary.Coordinates;

                List<double> listPoints = new List<double>();

                listPoints.AddRange(Boundary3d);
                // The loop strips trailing vertices that equal the first vertex when rounded to
                // 0.1, then the first vertex is appended once. For example, [0,0, 10,0, 10,10,
                // 0,0] drops the final 0,0, stops at 10,10, and becomes [0,0, 10,0, 10,10, 0,0]
                // again. An open [0,0, 10,0, 10,10] gains the closing 0,0. Either way Boundary3d
                // ends up explicitly closed with exactly one repeat of the first vertex.
                bool flag = true;

                do
                {
                    // The right-hand indices follow listPoints.Count, so each pass compares the
                    // next earlier pair of the original array with the first vertex.
                    if (Math.Round(Boundary3d[0], 1) == Math.Round(Boundary3d[listPoints.Count - 2], 1) &&
                        Math.Round(Boundary3d[1], 1) == Math.Round(Boundary3d[listPoints.Count - 1], 1))
                    {
                        listPoints.RemoveAt(listPoints.Count - 1);
                        listPoints.RemoveAt(listPoints.Count - 1);
                    }
                    else
                        flag = false;
                }
                while (flag);

                listPoints.Add(Boundary3d[0]);
                listPoints.Add(Boundary3d[1]);
                Boundary3d = listPoints.ToArray();

                minPoint = (double[])tmpMinPoint;
                maxPoint = (double[])tmpMaxPoint;

                AutoCAD.AcadLWPolyline plTerrainSlopes = null;
                AutoCAD.AcadLWPolyline plTerrainProfile = null;

                List<double> listTmpPointGeoPi = new List<double>();
                List<double> listTmpMaxPointDist = new List<double>();

                // The section lines run from minY upward, and the last step is clamped onto maxY
                // so the top edge is always cut. With minY 0, maxY 25 and interval 10, the lines
                // fall at 0, 10, 20 and 25. After the clamp, inter becomes 35, which fails the
                // condition and ends the loop.
                for (double inter = minPoint[1]; inter < maxPoint[1] + CSIntervels; inter += CSIntervels)
                {
                    if (inter > maxPoint[1])
                        inter = maxPoint[1];

                    point1[0] = minPoint[0];
                    point2[0] = maxPoint[0];
                    point1[1] = inter;
                    point2[1] = inter;
                    point1[2] = ExcavationLevel;
                    point2[2] = ExcavationLevel;
                    plTerrainBoundary.Elevation = ExcavationLevel;

                    // The temporary xline spans the bounding box width and is deleted right after
                    // the intersection, so only the crossing points survive.
                    AutoCAD.AcadXline tmpXLine = objACAD.ActiveDocument.ModelSpace.AddXline(point1, point2);
                    xLinex = (double[])plTerrainBoundary.IntersectWith(tmpXLine, AutoCAD.AcExtendOption.acExtendNone);
                    tmpXLine.Delete();

                    // The label sits 3 units left of the base point, on the height of this
                    // section's datum line. With base (100,200), ExcavationLevel 50 and CS_Update
                    // 2, it lands at (97, 270, 50).
                    textpoint = new double[3] { base_pt[0] - 3, base_pt[1] + ExcavationLevel + CS_Update * CSSpacing, ExcavationLevel };

                    // CA and FA collect the totals for one section line across all of its spans.
                    CA = 0;
                    FA = 0;

                    double[] intersectpoints = xLinex;
                    Hashtable hs = new Hashtable();
                    List<double> sortedList = new List<double>();
                    // Intersections come back as x,y,z triples. Every point on this line shares
                    // the same y, so sorting by x+y orders them by x. A crossing with the same
                    // x+y as an earlier one is skipped, so each crossing is kept once.
                    for (int i = 0; i < intersectpoints.Length - 2; i = i + 3)
                    {
                        if (hs.ContainsKey(intersectpoints[i] + intersectpoints[i + 1])) continue;
                        sortedList.Add(intersectpoints[i] + intersectpoints[i + 1]);
                        hs.Add(intersectpoints[i] + intersectpoints[i + 1], new double[3] { intersectpoints[i], intersectpoints[i + 1], intersectpoints[i + 2] });
                    }
                    sortedList.Sort();

                    // After sorting, crossings are taken two at a time as the entry and exit of
                    // each inside span. A trailing unpaired crossing is left out.
                    for (int i = 0; i < sortedList.Count - 1; i = i + 2)
                    {
                        textpoint = new double[3] { base_pt[0] - 3, base_pt[1] + ExcavationLevel + CS_Update * CSSpacing, ExcavationLevel };

                        point1 = (double[])hs[sortedList[i]];
                        point2 = (double[])hs[sortedList[i + 1]];

                        if (DrawCSsonCAD)
                        {
                            //Draw Cross-Sections
                            AutoCAD.AcadLine tmpLine = objACAD.ActiveDocument.ModelSpace.AddLine(point1, point2);
                            AutoCAD.AcadText tmpTextCS = objACAD.ActiveDocument.ModelSpace.AddText("CS " + CS_Update.ToString(),
                                                       point1,
                                                       TextHeight);
                            // The label is turned to the span's angle so it reads along the drawn
                            // line.
                            tmpTextCS.Rotate(point1, tmpLine.Angle);
                        }

                        /*********************** line from x to y has to be parallel with base_pt_x ***********************************/

                        tmpCoordinates = new double[4]{
                                      0+ base_pt[0],
                                      ExcavationLevel + base_pt[1] + CS_Update * CSSpacing, 
                                      MathFunctions.GetDistTwoPts2D(point1,point2) + base_pt[0],
                                      ExcavationLevel + base_pt[1] + CS_Update * CSSpacing };

                        // This flat polyline is the pad level in section space. It starts at base
                        // x and runs for the span's length, at height ExcavationLevel + base y +
                        // CS_Update × CSSpacing. Each section number is therefore drawn 10 units
                        // above the previous one.
                        plTerrainSlopes = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(tmpCoordinates);
                        plTerrainSlopes.Elevation = ExcavationLevel;

                        
                        /*********************** line from x to y has to be parallel with base_pt_x ***********************************/

                        Angle = MathFunctions.GetAngleinDegreesOfLine2D( point1,point2)*Math.PI / 180;
                        // Angle and Length let the sampling loop step along the span from point1
                        // toward point2.
                        Length = MathFunctions.GetDistTwoPts2D(point1, point2);

                        temppoint[0] = point1[0];
                        temppoint[1] = point1[1];
                        temppoint[2] = point1[2];

                         listTmpPointGeoPi = new List<double>();
                         listTmpMaxPointDist = new List<double>();

                        double currDist;

                        // The line is sampled every CSIntervels. Samples past the end are clamped
                        // onto it, so the far end is always included. With Length 19 and interval
                        // 10, samples fall at 0, 10 and 19.
                        for (double currLength = 0; currLength < Length + CSIntervels; currLength = currLength + CSIntervels)
                        {
                            // Samples at or past Length are placed on point2, so the far end is
                            // sampled exactly.
                            if (currLength >= Length)
                            {
                                temppoint[0] = point1[0] + Length * (Math.Cos(Angle));
                                temppoint[1] = point1[1] + Length * (Math.Sin(Angle));
                            }
                            else
                            {
                                temppoint[0] = point1[0] + currLength * (Math.Cos(Angle));
                                temppoint[1] = point1[1] + currLength * (Math.Sin(Angle));
                            }
                            temppoint[2] = ExcavationLevel;

                            // Only interior samples become pad surface points at ExcavationLevel.
                            // The span ends lie on the boundary, whose densified vertices are
                            // added later at drBoundary.Level.
                            if (currLength > 0 && currLength < Length)
                            {
                                // tmpDeluancyPoint serves only as a probe for Contains; a separate
                                // Point with the same values is what gets stored.
                                tmpDeluancyPoint = new AEC.DelaunayTriangulator.Point(temppoint[0], temppoint[1], temppoint[2], drBoundary.Boundary);

                                if (!terrainpointLIST.Contains(tmpDeluancyPoint))
                                    terrainpointLIST.Add(new AEC.DelaunayTriangulator.Point(temppoint[0], temppoint[1], temppoint[2], drBoundary.Boundary));

                            }


                            // temppoint goes in by ref with z already set to ExcavationLevel, and
                            // both branches plot whatever z the call leaves there.
                            if (MathFunctions.GetPlaneInnerPoint(ref temppoint, ListNewTriangles, 50))
                            {
                                listTmpMaxPointDist.Add(temppoint[1]);
                                listTmpMaxPointDist.Add(temppoint[2]);

                                currDist = MathFunctions.GetDistTwoPts2D(point1, temppoint);

                                // Profile points use distance along the span for x and ground z
                                // plus the same offsets as the datum line for y. For example, with
                                // z 53, ExcavationLevel 50, base y 200 and CS_Update 2, the point
                                // plots at 273 against a datum at 270, so the ground stands 3
                                // units above the pad there.
                                listTmpPointGeoPi.Add(currDist + base_pt[0]);
                                listTmpPointGeoPi.Add(temppoint[2] + base_pt[1] + CS_Update * CSSpacing);
                            }

                            else
                            {
                                currDist = MathFunctions.GetDistTwoPts2D(point1, temppoint);
                                listTmpPointGeoPi.Add(currDist + base_pt[0]);
                                listTmpPointGeoPi.Add(temppoint[2] + base_pt[1] + CS_Update * CSSpacing);
                            }
                        }

                        // A failure in one span skips that span's areas and polygons only; the
                        // other spans and the table row still go ahead.
                        try
                        {

                            actualpoints = listTmpPointGeoPi.ToArray();
                            plTerrainProfile = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(actualpoints);
                           
                            double[] plTerrainBoundaries = (double[])plTerrainProfile.Coordinates;
                            double[] plSlope = (double[])plTerrainSlopes.Coordinates;
                            basenewcoordinates = new double[2];

                            CrossSections = new System.Collections.ArrayList();

                            // CA and FA add up the areas of every pair. The table row written after
                            // this loop therefore holds the total for the whole section.
                            double pairCA = 0;
                            double pairFA = 0;
                            // The profile and the flat datum are compared in Both mode, so cut and
                            // fill come back separately, together with a list of area polygons.
                            CrossSections = MathFunctions.CrossSectionsOfTwoLines((double[])plTerrainProfile.Coordinates,
                                                                                  (double[])plTerrainSlopes.Coordinates,
                                                                                  0, 0, 3, out  pairCA, out pairFA,
                                                                                  MathFunctions.CutandFillSlopes.Both);
                            CA = CA + pairCA;
                            FA = FA + pairFA;
                            // Each allCrossSections entry pairs a label with this span's cut and
                            // fill and the polygons that produced them.
                            allCrossSections.Add(new System.Collections.ArrayList[2] { new ArrayList { ("CS " + CS_Update.ToString()), pairCA, pairFA }, CrossSections });


                            if(DrawCSsonCAD)
                            {
                                double[] tmpCrossSections;
                                foreach (object tmpCS in CrossSections)
                                {
                                    tmpCrossSections = (double[])tmpCS;
                                    AutoCAD.AcadLWPolyline plCStmp = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(tmpCrossSections);
                                    plCStmp.Closed = true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }

                    try
                    {
                        // Areas are stored as formatted strings: 1234.5 becomes "1,234.500" and 0
                        // becomes "0.000". A failing row insert is ignored.
                        dsTerrainData.CrossSection.AddCrossSectionRow(drBoundary, ("CS " + CS_Update.ToString()), CA.ToString("#,#0.000"), FA.ToString("#,#0.000"));

                    }
                    catch { }


                    if (DrawCSsonCAD)
                        //Point where we write CS#, CA, FA in CAD
                        objACAD.ActiveDocument.ModelSpace.AddText("CS " + CS_Update.ToString() + ": Cut Area-" + CA.ToString("#,#0.000") + ": Fill Area-" + FA.ToString("#,#0.000"),
                                       textpoint,
                                       TextHeight);

                    CA = 0;
                    FA = 0;
                    // CS_Update moves on once per section line, not once per span. All spans at
                    // the same y therefore share a number and a drawing height.
                    CS_Update = CS_Update + 1;

                    try
                    {
                        // Without drawing, the polylines last held in plTerrainProfile and
                        // plTerrainSlopes are removed. A failing Delete, such as on null when no
                        // span has been found yet, is swallowed.
                        if (!DrawCSsonCAD)
                        {
                            plTerrainProfile.Delete();
                            plTerrainSlopes.Delete();

                        }
                    }
                    catch { }
                }

                AutoCAD.AcadLWPolyline tmpBoundary = null;
                object[] obj = null;
                // GetRange creates a new list, so adding to PointsList below leaves this copy
                // unchanged. TriangleList is only reassigned, never changed in place, so keeping
                // the old reference is enough to restore it.
                var pointsBeforePad = PointsList.GetRange(0, PointsList.Count);
                var trianglesBeforePad = TriangleList;
                //Code for Level Pad SLOPES
                try
                {
                    //Now All the Cross-Sections Area are showing In the Cross-Sections Table now Lets Get The Slopes of The Pad...
                    PolyLineToCounterClockWise(ref plTerrainBoundary);
                    // The coordinates are read after the boundary is made counterclockwise, so the
                    // vertex walk below goes counterclockwise. Adding 360 to m2 then measures the
                    // turn at each vertex as a left turn.
                    tmpCoordinates = (double[])plTerrainBoundary.Coordinates;

                    // Offset returns the new entities as an object array; only the first one is
                    // kept.
                    obj = (object[])plTerrainBoundary.Offset(0.2);
                    tmpBoundary = (AutoCAD.AcadLWPolyline)obj[0];

                    tmpCSCorordinates = (double[])tmpBoundary.Coordinates;

                    int m = 0;
                    temppointH = new List<double>();

                    List<double> listTmpBulges = new List<double>();
                    // For 2n coordinate values this reads n−1 bulges. A 5-vertex polyline (10
                    // values) gives the bulges of segments 0 to 3.
                    for (int i = 0; i < (tmpCoordinates.Length - 2) / 2; i++)
                    {
                        listTmpBulges.Add(plTerrainBoundary.GetBulge(i));
                    }

                    // The boundary is split into points CSIntervels apart. The result is a
                    // three-item list of the points as flat x,y pairs, the gaps, and the indices
                    // of the original corners, unpacked below.
                    List<object> segments = MathFunctions.PolylineSegmentation(Math.Abs(CSIntervels),
                                                                  plTerrainBoundary.Elevation,
                                                                  listTmpBulges,
                                                                  MathFunctions.PointsMode.NodesInterval,
                                                    tmpCoordinates);

                    List<double> listTmpPts = (List<double>)segments[0];
                    List<double> listTmpNodesGaps = (List<double>)segments[1];
                    List<int> listTmpCornerIndices = (List<int>)segments[2];

                    // From here on tmpCoordinates holds the densified boundary. The vertex walk
                    // and the pad edge points added later both use it.
                    tmpCoordinates = listTmpPts.ToArray();

                    GetCornerSlopeLines(tmpCoordinates, listTmpCornerIndices.ToArray(), drBoundary, ExcavationLevel);

                    #region Get InnerPoints Extent Lines and Create sloping polyline


                    slopepoint1 = new double[2];
                    slopepoint2 = new double[2];
                    slopepoint3 = new double[2];
                    slopepoint4 = new double[2];

                    double m1 = 0;
                    double halfAngle = 0;
                    double m2 = 0;

                    double Az = 0;

                    tmpBoundary.Delete();
                    // The densified boundary is redrawn, offset by 0.2, and only the offset copy
                    // is kept. That copy is deleted after the final triangulation.
                    tmpBoundary = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(tmpCoordinates);

                    obj = (object[])tmpBoundary.Offset(0.2);
                    tmpBoundary.Delete();
                    tmpBoundary = (AutoCAD.AcadLWPolyline)obj[0];

                    tmpCSCorordinates = (double[])tmpBoundary.Coordinates;
                    int tmp_;
                    int totalcs_ = tmpCoordinates.Length - 1;


                    // If the last vertex repeats the first one to 4 decimals, totalcs_ stops the
                    // walk before that duplicate. Three vertices plus a closing repeat (8 values)
                    // give totalcs_ 5, so i takes 0, 2 and 4. Without the repeat, the 6 values
                    // also give totalcs_ 5, and the same three vertices are visited.
                    if (Math.Round(tmpCoordinates[0], 4) == Math.Round(tmpCoordinates[tmpCoordinates.Length - 2], 4) &&
                                        Math.Round(tmpCoordinates[1], 4) == Math.Round(tmpCoordinates[tmpCoordinates.Length - 1], 4))
                    {
                        totalcs_ = tmpCoordinates.Length - 3;

                        slopepoint1[0] = tmpCoordinates[tmpCoordinates.Length - 4];
                        slopepoint1[1] = tmpCoordinates[tmpCoordinates.Length - 3];
                    }
                    else
                    {
                        slopepoint1[0] = (tmpCoordinates[tmpCoordinates.Length - 2]);
                        slopepoint1[1] = (tmpCoordinates[tmpCoordinates.Length - 1]);
                    }


                    // i is the x index of the current vertex, so it steps by 2 through the flat
                    // x,y array.
                    for (int i = 0; i < totalcs_; i = i + 2)
                    {
                        tmp_ = 0;

                        // Searches backward for the nearest previous vertex that differs from the
                        // current one by at least 0.01. Indexing below zero throws, and the catch
                        // wraps to the end of the array. At i 0 on a closed list, the first try
                        // reads index −2 and falls to the last pair, which equals vertex 0. The
                        // next try reads −4 and falls to the vertex before the closing repeat.
                        do
                        {
                            try
                            {
                                slopepoint1[0] = (tmpCoordinates[i - 2 + tmp_]);
                                slopepoint1[1] = (tmpCoordinates[i - 1 + tmp_]);
                            }
                            catch
                            {
                                slopepoint1[0] = (tmpCoordinates[tmpCoordinates.Length - 2 + tmp_]);
                                slopepoint1[1] = (tmpCoordinates[tmpCoordinates.Length - 1 + tmp_]);
                            }

                            slopepoint2[0] = (tmpCoordinates[i]);
                            slopepoint2[1] = (tmpCoordinates[i + 1]);

                            slopepoint3[0] = (tmpCoordinates[i]);
                            slopepoint3[1] = (tmpCoordinates[i + 1]);

                            tmp_ = tmp_ - 2;

                        } while (Math.Round(MathFunctions.GetDistTwoPts2D(slopepoint1, slopepoint2), 2) == 0);


                        tmp_ = 0;

                        // Searches forward the same way for the next distinct vertex. Running off
                        // the end wraps to vertex 0, and the search stops there if vertex 0 is the
                        // current vertex itself.
                        do
                        {
                            try
                            {
                                slopepoint4[0] = (tmpCoordinates[i + 2 + tmp_]);
                                slopepoint4[1] = (tmpCoordinates[i + 3 + tmp_]);
                            }
                            catch (Exception ex)
                            {
                                slopepoint4[0] = (tmpCoordinates[0]);
                                slopepoint4[1] = (tmpCoordinates[1]);

                                if (MathFunctions.GetDistTwoPts2D(slopepoint3, slopepoint4) == 0)
                                    break;
                            }
                            tmp_ = tmp_ + 2;
                        } while (Math.Round(MathFunctions.GetDistTwoPts2D(slopepoint3, slopepoint4), 2) == 0);



                        // Both neighbours must differ from the vertex, otherwise no corner
                        // direction can be formed and the vertex is skipped.
                        if (MathFunctions.GetDistTwoPts2D(slopepoint1, slopepoint2) != 0 && MathFunctions.GetDistTwoPts2D(slopepoint3, slopepoint4) != 0)
                        {
                            m1 = MathFunctions.GetSlopeOfLine2D(slopepoint1, slopepoint2);
                            m2 = MathFunctions.GetSlopeOfLine2D(slopepoint3, slopepoint4);

                            // m1 and m2 are converted from degrees to radians for the bisector. Az
                            // is the direction in which the guide line leaves the vertex.
                            Az = MathFunctions.GetBisectionAngleofTwoLines(m1 * Math.PI / 180, m2 * Math.PI / 180);

                            if (m2 < m1)
                                m2 = m2 + 360;

                            // halfAngle is half the turn from the incoming to the outgoing
                            // direction. With m1 0 and m2 90 it is 45 degrees. With m1 350 and m2
                            // 10, m2 becomes 370, the turn is 20 and halfAngle is 10 degrees.
                            halfAngle = ((m2 - m1) / 2) * Math.PI / 180;

                            GlineBasePoint[0] = tmpCoordinates[i];
                            GlineBasePoint[1] = tmpCoordinates[i + 1];
                            GlineBasePoint[2] = ExcavationLevel;

                            // The guide line is 20 units long, pointing from the vertex along the
                            // bisector at pad level.
                            Lineextentpoint[0] = GlineBasePoint[0] + 20 * Math.Cos(Az);
                            Lineextentpoint[1] = GlineBasePoint[1] + 20 * Math.Sin(Az);
                            Lineextentpoint[2] = ExcavationLevel;

                            Length = MathFunctions.GetDistTwoPts2D(GlineBasePoint, Lineextentpoint);
                            Angle = MathFunctions.GetAngleinDegreesOfLine2D(GlineBasePoint, Lineextentpoint) * Math.PI / 180;
                            var len = MathFunctions.GetDistTwoPts2D(GlineBasePoint, Lineextentpoint);


                          

                            GC.Collect();
                            // The body runs only once. At currLength 0 the branch adds
                            // CSIntervels, and the loop step adds it again, giving 2 ×
                            // CSIntervels, which fails the condition. As a result, CS_Update rises
                            // once per vertex.
                            for (double currLength = 0; currLength <= CSIntervels; currLength = currLength + CSIntervels)
                            {
                                if (currLength == 0)
                                {
                                    double tmpHLevel = 0;



                                    // The larger of the row's Cut and Fill is passed to
                                    // GetGlineFromTerrain as a height value.
                                    if (drBoundary.Cut > drBoundary.Fill)
                                        tmpHLevel = drBoundary.Cut;
                                    else
                                        tmpHLevel = drBoundary.Fill;

                                    // Vline and plTerrainProfile are filled through ref and read
                                    // right after this call.
                                    GetGlineFromTerrain(ref ListNewTriangles, ref Vline, ref plTerrainProfile, GlineBasePoint, Lineextentpoint, base_pt[0], base_pt[1], ref CS_Update, CSSpacing, ExcavationLevel, drBoundary.MinLevel, drBoundary.MaxLevel, tmpHLevel);
                                    double[] tmpx = (double[])plTerrainProfile.Coordinates;

                                    // Both ends of this line sit at the profile's first x on this
                                    // section's datum height. It is a single point in section
                                    // space, and only its first x,y pair is used below.
                                    basenewcoordinates = new double[4]{tmpx[0],
                                                                       (ExcavationLevel + base_pt[1] + CS_Update * CSSpacing),
                                                                       tmpx[0],
                                                                        ExcavationLevel + base_pt[1] + CS_Update * CSSpacing};


                                    tmpx = (double[])Vline.Coordinates;

                                    // Vline's first vertex z decides the case: above the pad means
                                    // cut, below means fill, and equal means the vertex is already
                                    // on grade.
                                    if (tmpx[2] != ExcavationLevel)
                                    {
                                        if (tmpx[2] > ExcavationLevel)
                                        {
                                            // Along the bisector the distance is stretched by
                                            // 1/cos(halfAngle), so the slope keeps the width Cut
                                            // or Fill measured square to each edge. With a 90
                                            // degree turn, dist is about 1.414 × Cut; on a
                                            // straight run halfAngle is 0 and dist equals Cut.
                                            dist = drBoundary.Cut / Math.Cos(halfAngle);
                                            multiplier = 1;
                                        }
                                        else
                                        {
                                            dist = drBoundary.Fill / Math.Cos(halfAngle);
                                            multiplier = -1;
                                        }


                                        // The only difference between the two calls is the
                                        // last-but-one flag, which tells GetSlopedLine whether i
                                        // is in the corner index list from the segmentation.
                                        // temppointH and terrainpointLIST are passed by ref.
                                        if (listTmpCornerIndices.Contains(i))
                                            GetSlopedLine(ref ListNewTriangles, ref plTerrainSlopes, ref Vline, ref plTerrainProfile, GlineBasePoint, dist, multiplier, base_pt[0], base_pt[1], ref CS_Update, CSSpacing, ExcavationLevel, ref temppointH, ref terrainpointLIST, Angle, true, drBoundary.Boundary);
                                        else
                                            GetSlopedLine(ref ListNewTriangles, ref plTerrainSlopes, ref Vline, ref plTerrainProfile, GlineBasePoint, dist, multiplier, base_pt[0], base_pt[1], ref CS_Update, CSSpacing, ExcavationLevel, ref temppointH, ref terrainpointLIST, Angle, false, drBoundary.Boundary);

                                        // The slope polyline left by GetSlopedLine is replaced
                                        // with the single base point, which is the reference for
                                        // the area calculation below.
                                        plTerrainSlopes.Delete();

                                        plTerrainSlopes = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(basenewcoordinates);

                                        objACAD.Update();

                                        double[] SlopeCoordinates = (double[])Vline.Coordinates;
                                        slopeStartPoint[0] = SlopeCoordinates[0];
                                        slopeEndPoint[0] = SlopeCoordinates[3];
                                        slopeStartPoint[1] = SlopeCoordinates[1];
                                        slopeEndPoint[1] = SlopeCoordinates[4];
                                        slopeStartPoint[2] = SlopeCoordinates[2];
                                        slopeEndPoint[2] = SlopeCoordinates[5];

                                        CrossSections = new System.Collections.ArrayList();

                                        double[] vlcoordinates = (double[])plTerrainSlopes.Coordinates;
                                        vlcoordinates = new double[2] { vlcoordinates[0], vlcoordinates[1] };

                                        // This slope section is measured in Right mode against
                                        // that single base point, with dist as both distance
                                        // arguments.
                                        CrossSections = MathFunctions.CrossSectionsOfTwoLines((double[])plTerrainProfile.Coordinates,
                                                                                              vlcoordinates,
                                                                                              dist, dist,
                                                                                              3, out  CA, out FA,
                                                                                              MathFunctions.CutandFillSlopes.Right);

                                        allCrossSections.Add(new System.Collections.ArrayList[2] { new ArrayList { ("CS " + CS_Update.ToString()), CA, FA }, CrossSections });


                                        if(DrawCSsonCAD)
                                        {
                                            double[] tmpCrossSections;
                                            foreach (object tmpCS in CrossSections)
                                            {
                                                tmpCrossSections = (double[])tmpCS;
                                                AutoCAD.AcadLWPolyline plCStmp = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(tmpCrossSections);
                                                plCStmp.Closed = true;

                                            }
                                        }



                                        // A slope section is booked entirely as cut or entirely as
                                        // fill. With multiplier 1, CA 3.2 and FA 0.4 become CA 3.6
                                        // and FA 0.
                                        if (multiplier == 1)
                                        {
                                            CA = CA + FA;
                                            FA = 0;

                                        }
                                        else
                                        {
                                            FA = FA + CA;
                                            CA = 0;
                                        }



                                        textpoint = new double[3] { base_pt[0] - 3,
                                                                    base_pt[1] + ExcavationLevel + CS_Update * CSSpacing,
                                                                    ExcavationLevel };



                                        try
                                        {
                                            // The prefix "CS_Slope" keeps these rows apart from
                                            // the grid sections in the same table.
                                            dsTerrainData.CrossSection.AddCrossSectionRow(drBoundary, ("CS_Slope " + CS_Update.ToString()), CA.ToString("#,#0.000"), FA.ToString("#,#0.000"));

                                        }
                                        catch { }



                                        if (DrawCSsonCAD)
                                        {
                                            //Point where we write CS#, CA, FA in CAD
                                            objACAD.ActiveDocument.ModelSpace.AddText("CS_Slope " + CS_Update.ToString() + ": Cut Area-" + CA.ToString("#,#0.000") + ": Fill Area-" + FA.ToString("#,#0.000"),
                                                           textpoint,
                                                           TextHeight);
                                        }

                                        try
                                        {
                                            if (!DrawCSsonCAD)
                                            {
                                                plTerrainProfile.Delete();
                                                plTerrainSlopes.Delete();
                                            }

                                            // Vline is removed in every case, while the profile
                                            // and slope polylines stay in the drawing only when
                                            // sections are drawn.
                                            Vline.Delete();
                                        }
                                        catch { }
                                        CA = 0;
                                        FA = 0;

                                        textpoint = new double[3];
                                    }
                                    else
                                    {
                                        // On a vertex already at pad level, Vline's first vertex
                                        // goes straight into temppointH as x, y, z.
                                        temppointH.Add(tmpx[0]);
                                        temppointH.Add(tmpx[1]);
                                        temppointH.Add(tmpx[2]);
                                    }

                                    currLength = currLength + CSIntervels;
                                }

                                CA = 0;
                                FA = 0;

                                // Slope numbering continues from where the grid sections stopped.
                                CS_Update = CS_Update + 1;
                            }
                        }
                    }


                    // temppointH holds flat x,y,z triples in vertex order, so it can be drawn
                    // directly as a 3D polyline.
                    double[] basepolypoints = temppointH.ToArray();
                    AutoCAD.Acad3DPolyline plFinalBase = objACAD.ActiveDocument.ModelSpace.Add3DPoly(basepolypoints);
                    plFinalBase.color = AutoCAD.ACAD_COLOR.acRed;

                    // PointsList is replaced by what RemovePointsOnSelectedArea returns for this
                    // outline, before any toe, pad or slope points are added.
                    PointsList = RemovePointsOnSelectedArea(PointsList, basepolypoints, true, true);

                    for (int i = 0; i < basepolypoints.Length - 2; i = i + 3)
                    {
                        // Toe points are tagged with the boundary name plus " Toe" and skipped
                        // when Contains already finds an equal point.
                        tmpDeluancyPoint = new AEC.DelaunayTriangulator.Point(basepolypoints[i], basepolypoints[i + 1], basepolypoints[i + 2], drBoundary.Boundary + " Toe");

                        if (!PointsList.Contains(tmpDeluancyPoint))
                            PointsList.Add(new AEC.DelaunayTriangulator.Point(basepolypoints[i], basepolypoints[i + 1], basepolypoints[i + 2], drBoundary.Boundary + " Toe"));
                    }

                    #endregion
                    
                        // The interior pad samples gathered during the grid sections join the
                        // terrain points here.
                        foreach (AEC.DelaunayTriangulator.Point e in terrainpointLIST.ToArray())
                        {
                            if (!PointsList.Contains(e))
                                PointsList.Add(e);
                        }

                    double[] tmpDeluancyPointslope = new double[3];
                    double tmpDeluancyPointzero = 0;

                    AEC.DelaunayTriangulator.Point slopePoint = null;

                    ArrayList alteraionlConputation = new ArrayList();

                    // The closed 2D boundary becomes x,y,z triples at drBoundary.Level. Four pairs
                    // (8 values) give 12 values.
                    double[] newcoordinates = new double[Boundary3d.Length * 3 / 2];
                    int xyzIndex = 0;
                    for (int xyIndex = 0; xyIndex < Boundary3d.Length; xyIndex = xyIndex + 2)
                    {
                        newcoordinates[xyzIndex++] = Boundary3d[xyIndex];
                        newcoordinates[xyzIndex++] = Boundary3d[xyIndex + 1];
                        newcoordinates[xyzIndex++] =  drBoundary.Level;
                    }

                    // Every densified boundary point is added at drBoundary.Level, which ties the
                    // pad edge into the new triangulation.
                    for (int xyIndex = 0; xyIndex < tmpCoordinates.Length; xyIndex = xyIndex + 2)
                    {

                        tmpDeluancyPoint = new AEC.DelaunayTriangulator.Point(tmpCoordinates[xyIndex], tmpCoordinates[xyIndex + 1], drBoundary.Level,
                                                                                                        drBoundary.Boundary);

                        if (!PointsList.Contains(tmpDeluancyPoint))
                            PointsList.Add(tmpDeluancyPoint);
                    }

                    alteraionlConputation.Add(newcoordinates);

                    // The toe outline is closed by repeating its first triple. A 4-point toe (12
                    // values) becomes 15 values.
                    newcoordinates = new double[basepolypoints.Length + 3];
                    basepolypoints.CopyTo(newcoordinates, 0);
                    newcoordinates[newcoordinates.Length - 3] = basepolypoints[0];
                    newcoordinates[newcoordinates.Length - 2] = basepolypoints[1];
                    newcoordinates[newcoordinates.Length - 1] = basepolypoints[2];

                    alteraionlConputation.Add(newcoordinates);

                    #region slopepoints

                    slopepoint1 = new double[3];

                    // Each entry holds two 3D points as double arrays. Nine points are placed
                    // between them at the ratios 0.02, 0.05, 0.1, 0.2, 0.3, 0.6, 0.8, 0.9 and
                    // 0.95, which are denser toward both ends. They are tagged " Slope" and
                    // skipped when already present.
                    foreach (object[] slopearray in arSlopedLines)
                    {
                        slopepoint1 = (MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[3] { ((double[])slopearray[0])[0], ((double[])slopearray[0])[1], ((double[])slopearray[0])[2] }, new double[3] { ((double[])slopearray[1])[0], ((double[])slopearray[1])[1], ((double[])slopearray[1])[2] }, 0.02));
                        slopePoint = new AEC.DelaunayTriangulator.Point(slopepoint1[0], slopepoint1[1], slopepoint1[2], drBoundary.Boundary + " Slope");
                        if (!PointsList.Contains(slopePoint))
                            PointsList.Add(slopePoint);

                        slopepoint1 = (MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[3] { ((double[])slopearray[0])[0], ((double[])slopearray[0])[1], ((double[])slopearray[0])[2] }, new double[3] { ((double[])slopearray[1])[0], ((double[])slopearray[1])[1], ((double[])slopearray[1])[2] }, 0.05));
                        slopePoint = new AEC.DelaunayTriangulator.Point(slopepoint1[0], slopepoint1[1], slopepoint1[2], drBoundary.Boundary + " Slope");
                        if (!PointsList.Contains(slopePoint))
                            PointsList.Add(slopePoint);

                        slopepoint1 = (MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[3] { ((double[])slopearray[0])[0], ((double[])slopearray[0])[1], ((double[])slopearray[0])[2] }, new double[3] { ((double[])slopearray[1])[0], ((double[])slopearray[1])[1], ((double[])slopearray[1])[2] }, 0.1));
                        slopePoint = new AEC.DelaunayTriangulator.Point(slopepoint1[0], slopepoint1[1], slopepoint1[2], drBoundary.Boundary + " Slope");
                        if (!PointsList.Contains(slopePoint))
                            PointsList.Add(slopePoint);

                        slopepoint1 = (MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[3] { ((double[])slopearray[0])[0], ((double[])slopearray[0])[1], ((double[])slopearray[0])[2] }, new double[3] { ((double[])slopearray[1])[0], ((double[])slopearray[1])[1], ((double[])slopearray[1])[2] }, 0.2));
                        slopePoint = new AEC.DelaunayTriangulator.Point(slopepoint1[0], slopepoint1[1], slopepoint1[2], drBoundary.Boundary + " Slope");
                        if (!PointsList.Contains(slopePoint))
                            PointsList.Add(slopePoint);

                        slopepoint1 = (MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[3] { ((double[])slopearray[0])[0], ((double[])slopearray[0])[1], ((double[])slopearray[0])[2] }, new double[3] { ((double[])slopearray[1])[0], ((double[])slopearray[1])[1], ((double[])slopearray[1])[2] }, 0.3));
                        slopePoint = new AEC.DelaunayTriangulator.Point(slopepoint1[0], slopepoint1[1], slopepoint1[2], drBoundary.Boundary + " Slope");
                        if (!PointsList.Contains(slopePoint))
                            PointsList.Add(slopePoint);

                        slopepoint1 = (MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[3] { ((double[])slopearray[0])[0], ((double[])slopearray[0])[1], ((double[])slopearray[0])[2] }, new double[3] { ((double[])slopearray[1])[0], ((double[])slopearray[1])[1], ((double[])slopearray[1])[2] }, 0.6));
                        slopePoint = new AEC.DelaunayTriangulator.Point(slopepoint1[0], slopepoint1[1], slopepoint1[2], drBoundary.Boundary + " Slope");
                        if (!PointsList.Contains(slopePoint))
                            PointsList.Add(slopePoint);

                        slopepoint1 = (MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[3] { ((double[])slopearray[0])[0], ((double[])slopearray[0])[1], ((double[])slopearray[0])[2] }, new double[3] { ((double[])slopearray[1])[0], ((double[])slopearray[1])[1], ((double[])slopearray[1])[2] }, 0.8));
                        slopePoint = new AEC.DelaunayTriangulator.Point(slopepoint1[0], slopepoint1[1], slopepoint1[2], drBoundary.Boundary + " Slope");
                        if (!PointsList.Contains(slopePoint))
                            PointsList.Add(slopePoint);

                        slopepoint1 = (MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[3] { ((double[])slopearray[0])[0], ((double[])slopearray[0])[1], ((double[])slopearray[0])[2] }, new double[3] { ((double[])slopearray[1])[0], ((double[])slopearray[1])[1], ((double[])slopearray[1])[2] }, 0.9));
                        slopePoint = new AEC.DelaunayTriangulator.Point(slopepoint1[0], slopepoint1[1], slopepoint1[2], drBoundary.Boundary + " Slope");
                        if (!PointsList.Contains(slopePoint))
                            PointsList.Add(slopePoint);

                        slopepoint1 = (MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(new double[3] { ((double[])slopearray[0])[0], ((double[])slopearray[0])[1], ((double[])slopearray[0])[2] }, new double[3] { ((double[])slopearray[1])[0], ((double[])slopearray[1])[1], ((double[])slopearray[1])[2] }, 0.95));
                        slopePoint = new AEC.DelaunayTriangulator.Point(slopepoint1[0], slopepoint1[1], slopepoint1[2], drBoundary.Boundary + " Slope");
                        if (!PointsList.Contains(slopePoint))
                            PointsList.Add(slopePoint);

                    }

                    slopePoint = null;

                    #endregion slopepoints

                    // A first triangulation of the merged points is made before the break lines
                    // are applied.
                    IDelaunayTriangulation = new AEC.DelaunayTriangulator.DelaunayTriangulation2d();
                    TriangleList = new List<AEC.DelaunayTriangulator.Triangle>();
                    TriangleList = IDelaunayTriangulation.Triangulate(PointsList, "202019042007");

                    // The pad edge and the toe loop are each drawn green and passed to BreakLines,
                    // which works on PointsList by ref.
                    foreach (Object ojt in alteraionlConputation)
                    {
                        tmpDeluancyPointslope = (double[])ojt;
                        AutoCAD.Acad3DPolyline ordPline_slope = objACAD.ActiveDocument.ModelSpace.Add3DPoly(tmpDeluancyPointslope);
                        ordPline_slope.TrueColor = GetAcadAcCmColor(0, 255, 0);

                        BreakLines(tmpDeluancyPointslope, ref PointsList, false, drBoundary.Boundary);
                    }

                    // The same two loops are drawn and passed to BreakLines a second time, now
                    // against the PointsList the first pass left.
                    foreach (Object ojt in alteraionlConputation)
                    {
                        tmpDeluancyPointslope = (double[])ojt;
                        AutoCAD.Acad3DPolyline ordPline_slope = objACAD.ActiveDocument.ModelSpace.Add3DPoly(tmpDeluancyPointslope);
                        ordPline_slope.TrueColor = GetAcadAcCmColor(0, 255, 0);

                        BreakLines(tmpDeluancyPointslope, ref PointsList, false, drBoundary.Boundary);
                    }

                    // This final triangulation becomes the shared TriangleList used after the pad
                    // is placed.
                    TriangleList = IDelaunayTriangulation.Triangulate(PointsList, "202019042007");

                    tmpBoundary.Delete();

                }
                catch
                {
                    // Only the point and triangle lists are restored. Cross-section rows already
                    // added to dsTerrainData and entities drawn in model space stay in place.
                    PointsList = pointsBeforePad;
                    TriangleList = trianglesBeforePad;
                }

            }
            catch { }
        }
    }
}

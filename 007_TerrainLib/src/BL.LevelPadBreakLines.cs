/*
 * Builds a level pad at ExcavationLevel inside a boundary polyline and reshapes the terrain model
 * around it. The current PointsList is triangulated first, and every later terrain height is read
 * from that surface. Cross sections are cut across the boundary at CSIntervels spacing in Y, and
 * their cut and fill areas against the flat pad line go into dsTerrainData.CrossSection. Next,
 * each distinct node of the densified boundary gets a slope line along its bisector, and
 * GetGlineFromTerrain and GetSlopedLine build the toe polygon from those lines. Finally PointsList
 * gets the pad, toe and slope points, is triangulated again into TriangleList, and the boundary
 * and toe polygons are enforced as breaklines and handed back in LevelPadBreakLines.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using AEC.DelaunayTriangulator;
using AutoCAD;

namespace TerrainLib
{
    public static partial class BL
    {
        /// <summary>
        /// ListNewTriangles is replaced by a triangulation of the incoming PointsList, so the
        /// caller sees that surface and not the final one. CSIntervels sets both the spacing
        /// between section lines and the sampling step along each line, and it must be positive for
        /// the section loop to move forward. When bw reports cancellation, the method returns at
        /// once and keeps every row and drawing entity added so far. LevelPadBreakLines receives
        /// every coordinate array that is passed to BreakLines.
        /// </summary>
        public static void LevelPad(ref List<Triangle> ListNewTriangles, ref List<Point> NewTrPoints, TerrainData.BoundaryRow drBoundary, ref AcadLWPolyline plTerrainBoundary,
            double ExcavationLevel, double SlopeDef_Cut, double SlopeDef_Fill, double BermConst, double CSIntervels, bool DrawCSsonCAD, System.ComponentModel.BackgroundWorker bw, ref ArrayList LevelPadBreakLines)
        {
            try
            {
                // The cut slope comes from the boundary row, not from the argument. A zero slope
                // from either source falls back to 0.10.
                SlopeDef_Cut = drBoundary.Cut;
                if (SlopeDef_Cut == 0) SlopeDef_Cut = 0.10;
                if (SlopeDef_Fill == 0) SlopeDef_Fill = 0.10;
                List<Point> ListTerrainBoundaryPoint = new List<Point>();

                object AcadMinPnt = null;
                object AcadMaxPnt = null;
                double[] _DownLine1j = new double[3]; //Start point of the cross section or slope line
                double[] _DownLine2j = new double[3]; //End point of the cross section or slope line
                double[] BoundaryMinPt = null;
                double[] BoundaryMaxPt = null;
                double[] CSBasePoint = null; //Base point of the cross sections on the drawing
                double[] _DownLine1i = new double[3]; //Coordinates of the cross section baseline
                double[] _DownLine2i = new double[3]; //Coordinates of the cross section baseline
                double[] DownLine1 = null;
                double[] Pnt1 = new double[4];
                AcadXline ACADXline = null;
                double LineInc = 0;//Increment for drawing purpose
                double YofBasePoint = 10;//Adjustment factor for drawing the section bottom left corner
                double CutArea = 0;//Storing Terrain data: Cut Area
                double FillArea = 0;//Storing Terrain data: Fill Area
                double[] DwgTextPt = null; //Coordinates of the text to be written on drawing
                AcadLWPolyline AcadPOffline1 = null;
                object[] AcadPofflineArray = null;
                double[] BoundaryPoints = null;
                double[] PadBoundaryPoints = null;
                List<double> CornerPtsList = new List<double>();
                // These start at a small nonzero value. Each slope line sets its own pair before
                // they are read.
                double CutDist = 0.001; double FillDist = 0.001;
                double[] Boundaryline1i = null;
                double[] TempPoints = null;
                double[] DwgLine1i = null;
                List<System.Collections.ArrayList[]> TotalCrossSections = new List<System.Collections.ArrayList[]>();
                System.Collections.ArrayList CutsFillsandMaxCut = new System.Collections.ArrayList();
                System.Collections.ArrayList ALCSInformation = new System.Collections.ArrayList();
                System.Collections.ArrayList[] arCSsInformation = new System.Collections.ArrayList[2];
                // Offset distance for the temporary offset polylines made from the boundary in the
                // slope-line stage.
                double Offsetdistance = 0.2;

                // This first surface is built from PointsList as it stands on entry.
                // GetPlaneInnerPoint, GetGlineFromTerrain and GetSlopedLine all read terrain from
                // it. The string argument is passed through unchanged.
                DelaunayTriangulation2d Del = new DelaunayTriangulation2d();
                ListNewTriangles = new List<Triangle>();
                ListNewTriangles = Del.Triangulate(PointsList, "202019042007");

                // Zooms the AutoCAD view to the drawing extents before the user may be asked to
                // pick a point.
                objACAD.ZoomExtents();

                // Every drawn section is placed relative to CSBasePoint. When sections are not
                // drawn, the base is the origin, so the profile coordinates start at zero.
                if (DrawCSsonCAD)
                {
                    iMsgBox("Pickup cross-section base point on the drawing.");
                    if (GetAcadStatus()) CSBasePoint = (double[])objACAD.ActiveDocument.Utility.GetPoint(System.Reflection.Missing.Value, "Pickup Cross Section base point on the drawing");
                }
                else
                {
                    CSBasePoint = new double[3];
                }
                // New section lines, labels and region outlines are created on the CrossSections
                // layer.
                if (GetAcadStatus()) objACAD.ActiveDocument.ActiveLayer = objACAD.ActiveDocument.Layers.Item("CrossSections");
                // The boundary is raised to the pad level so that it lies in the same plane as the
                // construction lines it is intersected with. Its bounding box then sets the Y
                // range the sections cover.
                if (GetAcadStatus()) plTerrainBoundary.Elevation = ExcavationLevel;
                if (GetAcadStatus()) plTerrainBoundary.Layer = "0";
                if (GetAcadStatus()) plTerrainBoundary.GetBoundingBox(out AcadMinPnt, out AcadMaxPnt);

                #region "Cut/Fill CrossSections"
                // Coordinates holds flat x,y pairs. The loop below strips trailing vertices that
                // match the first vertex when rounded to 0.1. Example: 0,0, 10,0, 10,10, 0,0 loses
                // the last pair, then 10,10 is compared with 0,0 and the loop stops.
                double[] TerrainBoundaryPoints = (double[])plTerrainBoundary.Coordinates;
                List<double> CheckClosedBoundaryPt = new List<double>();
                CheckClosedBoundaryPt.AddRange(TerrainBoundaryPoints);
                bool Closed1 = true;
                do
                {
                    // The indexes come from the shrinking list but the values are read from the
                    // original array. This is consistent because removals happen only at the end,
                    // so the surviving positions hold the same values in both.
                    if (Math.Round(TerrainBoundaryPoints[0], 1) == Math.Round(TerrainBoundaryPoints[CheckClosedBoundaryPt.Count - 2], 1) && Math.Round(TerrainBoundaryPoints[1], 1) == Math.Round(TerrainBoundaryPoints[CheckClosedBoundaryPt.Count - 1], 1))
                    {
                        CheckClosedBoundaryPt.RemoveAt(CheckClosedBoundaryPt.Count - 1);
                        CheckClosedBoundaryPt.RemoveAt(CheckClosedBoundaryPt.Count - 1);
                    }
                    else Closed1 = false;
                }
                while (Closed1);
                // After the strip, exactly one closing vertex is appended, so
                // TerrainBoundaryPoints always ends where it starts. nxtBoundaryPoints further
                // down relies on that.
                CheckClosedBoundaryPt.Add(TerrainBoundaryPoints[0]);
                CheckClosedBoundaryPt.Add(TerrainBoundaryPoints[1]);
                TerrainBoundaryPoints = CheckClosedBoundaryPt.ToArray();

                // Bounding box corners as x,y,z arrays. Only their X and Y are used to span the
                // section lines.
                BoundaryMinPt = (double[])AcadMinPnt;
                BoundaryMaxPt = (double[])AcadMaxPnt;

                double[] GroundLinePoints = null; //Terrain profile of the current section
                double[] PadLinePoints = null; //Pad level line of the current section
                double DwgLineOffset = 0;
                double angle = 0;
                double LineLength = 0;
                double[] _DownLine = new double[3];
                List<double> padpoly = new List<double>();
                double[] cCutLineDistanceAdjustment = new double[3];
                double[] cFillLineDistanceAdjustment = new double[3];

                // The loop runs one interval past the top, and the clamp below puts the last
                // section exactly on max Y. Example: min Y 0, max Y 25, interval 10 gives sections
                // at 0, 10, 20 and 25. After 25 the counter becomes 35, which is not below 35.
                for (double i = BoundaryMinPt[1]; i < BoundaryMaxPt[1] + CSIntervels; i = i + CSIntervels)
                {
                    // Cancelling returns at once. Rows, drawn entities and the boundary's new
                    // elevation and layer all stay as they are.
                    if (bw.CancellationPending)
                    {
                        bw.ReportProgress(0, "Cancelling process...");
                        return;
                    }
                    if (i > BoundaryMaxPt[1]) i = BoundaryMaxPt[1];
                    _DownLine1i[0] = BoundaryMinPt[0];
                    _DownLine1i[1] = i;
                    _DownLine1i[2] = ExcavationLevel;
                    _DownLine2i[0] = BoundaryMaxPt[0];
                    _DownLine2i[1] = i;
                    _DownLine2i[2] = ExcavationLevel;
                    if (GetAcadStatus()) plTerrainBoundary.Elevation = ExcavationLevel;
                    // A temporary infinite construction line at the section's Y is crossed with
                    // the boundary. The crossings come back as flat x,y,z triples in DownLine1,
                    // and the construction line is deleted right after.
                    if (GetAcadStatus()) ACADXline = objACAD.ActiveDocument.ModelSpace.AddXline(_DownLine1i, _DownLine2i);
                    if (GetAcadStatus()) DownLine1 = (double[])plTerrainBoundary.IntersectWith(ACADXline, AcExtendOption.acExtendNone);
                    if (GetAcadStatus()) ACADXline.Delete();

                    // Section drawings are stacked YofBasePoint units apart by LineInc, and the
                    // label sits 3 units left of the base point.
                    DwgTextPt = new double[3] { (CSBasePoint[0] - 3), CSBasePoint[1] + ExcavationLevel + LineInc * YofBasePoint, ExcavationLevel };
                    CutArea = 0;
                    FillArea = 0;

                    Hashtable hash = new Hashtable();
                    List<double> iList = new List<double>();
                    // Every crossing on this line has y equal to i, so sorting the x+y keys below
                    // puts the crossings in order of x, from left to right.
                    for (int Intvl = 0; Intvl < DownLine1.Length - 2; Intvl = Intvl + 3)
                    {
                        if (hash.ContainsKey(DownLine1[Intvl] + DownLine1[Intvl + 1])) continue;
                        iList.Add(DownLine1[Intvl] + DownLine1[Intvl + 1]);
                        // A crossing with the same x+y as an earlier one is skipped, so each
                        // crossing is kept once.
                        hash.Add(DownLine1[Intvl] + DownLine1[Intvl + 1], new double[3] { DownLine1[Intvl], DownLine1[Intvl + 1], DownLine1[Intvl + 2] });
                    }
                    iList.Sort();
                    // Sorted crossings are taken in pairs, (0,1), (2,3) and so on, and each pair
                    // is treated as one span inside the boundary. With an odd count, the last
                    // crossing has no partner and is skipped.
                    for (int j = 0; j < iList.Count - 1; j = j + 2)
                    {
                        DwgTextPt = new double[3] { (CSBasePoint[0] - 3), CSBasePoint[1] + ExcavationLevel + LineInc * YofBasePoint, ExcavationLevel };
                        _DownLine1j = (double[])hash[iList[j]];
                        _DownLine2j = (double[])hash[iList[j + 1]];

                        if (DrawCSsonCAD)
                        {
                            if (GetAcadStatus())
                            {
                                // Draws the span in plan and labels it CS n, rotated to the span's
                                // angle.
                                AcadLine AcDLine1 = objACAD.ActiveDocument.ModelSpace.AddLine(_DownLine1j, _DownLine2j);
                                objACAD.ActiveDocument.ModelSpace.AddText("CS " + LineInc, _DownLine1j, TextHeight).Rotate(_DownLine1j, AcDLine1.Angle);
                            }
                        }

                        // The flat pad line in section coordinates runs from the base X to the
                        // base X plus the span length, at the stacked pad height. Example: base
                        // 100,50, level 12, LineInc 2 give y = 12+50+20 = 82, and a span of 30
                        // runs from x 100 to 130.
                        Pnt1 = new double[4] { (0 + CSBasePoint[0]), (ExcavationLevel + CSBasePoint[1]) + LineInc * YofBasePoint, (MathFunctions.GetDistTwoPts2D(_DownLine1j, _DownLine2j) + CSBasePoint[0]), (ExcavationLevel + CSBasePoint[1]) + LineInc * YofBasePoint };
                        PadLinePoints = new double[Pnt1.Length];
                        for (int ix = 0; ix < Pnt1.Length; ix++) PadLinePoints[ix] = Pnt1[ix];

                        // The angle comes back in degrees and is turned into radians for Math.Cos
                        // and Math.Sin below.
                        angle = MathFunctions.GetAngleinDegreesOfLine2D(_DownLine1j, _DownLine2j) * Math.PI / 180;
                        LineLength = MathFunctions.GetDistTwoPts2D(_DownLine1j, _DownLine2j);

                        // Sampling starts at the span's first crossing.
                        _DownLine[0] = _DownLine1j[0];
                        _DownLine[1] = _DownLine1j[1];
                        _DownLine[2] = _DownLine1j[2];

                        padpoly = new List<double>();

                        // The span is sampled every CSIntervels. Running up to one interval past
                        // the end, with the clamp at d >= LineLength, makes sure the far end point
                        // is sampled even when the length is not a multiple of the interval. For
                        // example, a length of 23 with interval 10 samples d = 0, 10, 20 and then
                        // 23 (at d = 30, clamped).
                        for (double d = 0; d < LineLength + CSIntervels; d = d + CSIntervels)
                        {
                            if (d >= LineLength)
                            {
                                _DownLine[0] = _DownLine1j[0] + (LineLength) * Math.Cos(angle);
                                _DownLine[1] = _DownLine1j[1] + (LineLength) * Math.Sin(angle);
                            }
                            else
                            {
                                _DownLine[0] = _DownLine1j[0] + (d) * Math.Cos(angle);
                                _DownLine[1] = _DownLine1j[1] + (d) * Math.Sin(angle);
                            }
                            _DownLine[2] = ExcavationLevel;
                            // Only interior samples are stored, at pad level, and they become pad
                            // surface points later. The end samples lie on the boundary itself,
                            // which is added separately. Duplicates are rejected as far as Point's
                            // equality decides.
                            if (d > 0 && d < LineLength)
                            {
                                tmpDeluancyPoint = new Point(_DownLine[0], _DownLine[1], _DownLine[2], drBoundary.Boundary);
                                if (!ListTerrainBoundaryPoint.Contains(tmpDeluancyPoint)) ListTerrainBoundaryPoint.Add(new Point(_DownLine[0], _DownLine[1], _DownLine[2], drBoundary.Boundary));
                            }

                            // The z read back from _DownLine after this call is used as the ground
                            // height in the profile. It is reset to ExcavationLevel on each pass,
                            // so one sample's height never carries into the next.
                            MathFunctions.GetPlaneInnerPoint(ref _DownLine, ListNewTriangles, ScanRadius);
                            // Each profile point is its horizontal distance from the span start,
                            // paired with its height, and both are shifted into the stacked
                            // drawing frame.
                            double Dist1 = MathFunctions.GetDistTwoPts2D(_DownLine1j, _DownLine);
                            padpoly.Add(Dist1 + CSBasePoint[0]);
                            padpoly.Add(_DownLine[2] + CSBasePoint[1] + LineInc * YofBasePoint);
                        }

                        #region "Cut/Fill"
                        try
                        {
                            GroundLinePoints = padpoly.ToArray();
                            ALCSInformation = new System.Collections.ArrayList();
                            // The span's cut and fill areas come back through the out parameters
                            // and are added to the section's. The returned list holds the closed
                            // outline of each cut or fill region.
                            double SpanCutArea, SpanFillArea;
                            CutsFillsandMaxCut = MathFunctions.CrossSectionsOfTwoLines_Mod(GroundLinePoints, PadLinePoints, 0, 0, 0, 0, 3, out SpanCutArea, out SpanFillArea, MathFunctions.CutandFillSlopes.Both, out cCutLineDistanceAdjustment, out cFillLineDistanceAdjustment);
                            CutArea = CutArea + SpanCutArea;
                            FillArea = FillArea + SpanFillArea;
                            // Each stored entry pairs the section label and its two areas with the
                            // list of region outlines returned above.
                            ALCSInformation.Add("CS " + LineInc);
                            ALCSInformation.Add(SpanCutArea);
                            ALCSInformation.Add(SpanFillArea);
                            arCSsInformation = new System.Collections.ArrayList[2];
                            arCSsInformation[0] = ALCSInformation;
                            arCSsInformation[1] = CutsFillsandMaxCut;
                            TotalCrossSections.Add(arCSsInformation);
                            if (DrawCSsonCAD)
                            {
                                // Each returned outline is drawn as a closed polyline.
                                foreach (double[] Pnt in CutsFillsandMaxCut)
                                {
                                    AcadLWPolyline AcadPline = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(Pnt);
                                    AcadPline.Closed = true;
                                }
                            }
                        }
                        catch { }
                        #endregion
                    }

                    // The row is written even when the span calculation failed. A failure to add
                    // the row is swallowed so that the remaining sections still run.
                    try
                    {
                        // One row is written per section line, and it holds the areas of all its
                        // spans added up.
                        dsTerrainData.CrossSection.AddCrossSectionRow(
                            drBoundary,
                            "CS " + LineInc.ToString(), CutArea.ToString("#,#0.000"), FillArea.ToString("#,#0.000"));
                    }
                    catch
                    { }
                    if (DrawCSsonCAD)
                    {
                        string SectionInfo = "CS " + LineInc.ToString() + ": Cut Area-" + CutArea.ToString("#,#0.000") + ": Fill Area-" + FillArea.ToString("#,#0.000");
                        objACAD.ActiveDocument.ModelSpace.AddText(SectionInfo, DwgTextPt, TextHeight);
                    }
                    // LineInc both numbers the sections and moves each drawing up by YofBasePoint.
                    // The slope-line stage keeps counting from here.
                    CutArea = 0;
                    FillArea = 0;
                    LineInc = LineInc + 1;
                }
                #endregion

                #region "Slope Lines"
                // The boundary coordinates are read again after this call, so the slope lines
                // follow whatever vertex order it leaves.
                PolyLineToCounterClockWise(ref plTerrainBoundary);
                BoundaryPoints = (double[])plTerrainBoundary.Coordinates;
                // Offset returns an array of new entities, and only the first is used. That offset
                // is deleted further down before a new one is made from the densified boundary.
                AcadPofflineArray = (object[])plTerrainBoundary.Offset(Offsetdistance);

                AcadPOffline1 = (AcadLWPolyline)AcadPofflineArray[0];
                PadBoundaryPoints = (double[])AcadPOffline1.Coordinates;

                CornerPtsList = new List<double>();

                List<double> SegBulges = new List<double>();
                // One bulge per vertex. A nonzero bulge marks an arc segment, which the
                // segmentation below has to follow.
                for (int vertexIndex = 0; vertexIndex < BoundaryPoints.Length / 2; vertexIndex++)
                {
                    SegBulges.Add(plTerrainBoundary.GetBulge(vertexIndex));
                }
                // The boundary is densified at the section interval. Reg[0] holds the new flat x,y
                // coordinates and Reg[2] the corner indexes, and both are read by position in the
                // returned list.
                List<object> Reg = MathFunctions.PolylineSegmentation(Math.Abs(CSIntervels), plTerrainBoundary.Elevation, SegBulges, MathFunctions.PointsMode.NodesInterval, BoundaryPoints);
                List<double> nxy = (List<double>)Reg[0];
                List<int> cornerIndex = (List<int>)Reg[2];

                // From here on, BoundaryPoints holds the densified nodes. These are walked to cast
                // slope lines and are added later as pad points.
                BoundaryPoints = nxy.ToArray();

                GetCornerSlopeLines2(BoundaryPoints, cornerIndex.ToArray(), drBoundary, ExcavationLevel);

                double[] PrevPnt = new double[2]; //Previous node of the boundary
                double[] TempDownline1i = new double[2];
                double[] TempDownline2i = new double[2];
                double[] NextPnt = new double[2]; //Following node of the boundary
                double slope1 = 0; double slope2 = 0;
                double BisectionAngle = 0;
                double BisecPerAngle;
                double HBench;
                double DistanceTobound;

                // The densified boundary is drawn only long enough to offset it. The resulting
                // offset polyline stays in the drawing until the very end of the method.
                AcadPOffline1.Delete();
                AcadLWPolyline AcadPolyLine2 = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(BoundaryPoints);
                AcadPofflineArray = (object[])AcadPolyLine2.Offset(Offsetdistance);
                AcadPolyLine2.Delete();
                AcadPOffline1 = (AcadLWPolyline)AcadPofflineArray[0];
                PadBoundaryPoints = (double[])AcadPOffline1.Coordinates;

                //Closed boundary check
                int endcounter = BoundaryPoints.Length - 1;
                // When the densified boundary repeats its first node at the end, that repeat is
                // left out of the walk. Example: 5 pairs, the last equal to the first, give
                // endcounter 7, so pp visits 0, 2, 4 and 6, which are the four distinct nodes.
                if (Math.Round(BoundaryPoints[0], 4) == Math.Round(BoundaryPoints[BoundaryPoints.Length - 2], 4) && Math.Round(BoundaryPoints[1], 4) == Math.Round(BoundaryPoints[BoundaryPoints.Length - 1], 4))
                {
                    endcounter = BoundaryPoints.Length - 3;
                    PrevPnt[0] = BoundaryPoints[BoundaryPoints.Length - 4];
                    PrevPnt[1] = BoundaryPoints[BoundaryPoints.Length - 3];
                }
                else
                {
                    PrevPnt[0] = BoundaryPoints[BoundaryPoints.Length - 2];
                    PrevPnt[1] = BoundaryPoints[BoundaryPoints.Length - 1];
                }

                for (int pp = 0; pp < endcounter; pp = pp + 2)
                {
                    if (bw.CancellationPending)
                    {
                        bw.ReportProgress(0, "Cancelling process...");
                        return;
                    }
                    // Walks backward to the nearest node at least 0.01 away from the current one.
                    // At pp 0 the negative index throws, and the catch wraps to the end of the
                    // array. On a closed boundary the first try there finds the repeated first
                    // node at distance 0, so adj moves one node further back.
                    int adj = 0;
                    do//Skip coincident nodes before the current node
                    {
                        try
                        {
                            PrevPnt[0] = BoundaryPoints[(pp - 2) + adj];
                            PrevPnt[1] = BoundaryPoints[(pp - 1) + adj];
                        }
                        catch
                        {
                            PrevPnt[0] = BoundaryPoints[(BoundaryPoints.Length - 2) + adj];
                            PrevPnt[1] = BoundaryPoints[(BoundaryPoints.Length - 1) + adj];
                        }
                        TempDownline1i[0] = BoundaryPoints[pp];
                        TempDownline1i[1] = BoundaryPoints[pp + 1];
                        TempDownline2i[0] = BoundaryPoints[pp];
                        TempDownline2i[1] = BoundaryPoints[pp + 1];
                        adj = adj - 2;
                    }
                    while (Math.Round(MathFunctions.GetDistTwoPts2D(PrevPnt, TempDownline1i), 2) == 0);

                    adj = 0;
                    // Walks forward to the nearest distinct node. Past the end, the catch wraps to
                    // the first node and stops the search if that node coincides exactly, in which
                    // case the check below skips this node.
                    do//Skip coincident nodes after the current node
                    {
                        try
                        {
                            NextPnt[0] = BoundaryPoints[(pp + 2) + adj];
                            NextPnt[1] = BoundaryPoints[(pp + 3) + adj];
                        }
                        catch (Exception)
                        {
                            NextPnt[0] = BoundaryPoints[0];
                            NextPnt[1] = BoundaryPoints[1];
                            if (MathFunctions.GetDistTwoPts2D(TempDownline2i, NextPnt) == 0)
                            {
                                break;
                            }
                        }
                        adj = adj + 2;
                    }
                    while (Math.Round(MathFunctions.GetDistTwoPts2D(TempDownline2i, NextPnt), 2) == 0);

                    // A node gets a slope line only when both of its neighbours are distinct from
                    // it, because both directions are needed to form a bisector.
                    if (MathFunctions.GetDistTwoPts2D(PrevPnt, TempDownline1i) != 0 && MathFunctions.GetDistTwoPts2D(TempDownline2i, NextPnt) != 0)
                    {
                        // The slopes are treated as degrees. Adding 360 keeps the turn from the
                        // incoming to the outgoing direction non-negative, and BisectionAngle is
                        // half that turn in radians. Example: 350 and 10 become 350 and 370, a
                        // turn of 20, giving 10 degrees, about 0.1745 rad.
                        slope1 = MathFunctions.GetSlopeOfLine2D(PrevPnt, TempDownline1i);
                        slope2 = MathFunctions.GetSlopeOfLine2D(TempDownline2i, NextPnt);

                        BisecPerAngle = MathFunctions.GetBisectionAngleofTwoLines(slope1 * Math.PI / 180, slope2 * Math.PI / 180);
                        if (slope2 < slope1) slope2 = slope2 + 360;
                        BisectionAngle = ((slope2 - slope1) / 2) * Math.PI / 180;

                        _DownLine1j[0] = BoundaryPoints[pp];
                        _DownLine1j[1] = BoundaryPoints[pp + 1];
                        _DownLine1j[2] = ExcavationLevel;

                        HBench = 0;
                        // The slope-line length starts from the height the slope may need to
                        // cover. That is the terrain's min-to-max range when the pad level lies
                        // inside it, otherwise the distance from the pad to the far extreme, and
                        // never less than 10.
                        if (ExcavationLevel >= drBoundary.MinLevel && ExcavationLevel <= drBoundary.MaxLevel) HBench = drBoundary.MaxLevel - drBoundary.MinLevel;
                        else if (ExcavationLevel < drBoundary.MinLevel) HBench = drBoundary.MaxLevel - ExcavationLevel;
                        else if (ExcavationLevel > drBoundary.MaxLevel) HBench = ExcavationLevel - drBoundary.MinLevel;
                        if (HBench < 10) HBench = 10;
                        // Scaled by the larger slope ratio and stretched by 1/cos of the
                        // half-turn, then grown by half. Example: min 100, max 112, level 105 give
                        // 12, with Cut 1.5 and Fill 2 that becomes 24, at a half-turn of 0 it
                        // stays 24, and the final length is 36.
                        HBench = Math.Abs(Math.Round((HBench) * (drBoundary.Cut > drBoundary.Fill ? drBoundary.Cut : drBoundary.Fill) / Math.Cos(BisectionAngle), 0));

                        //1.5xHeight of Cut or fill
                        HBench = HBench + 0.5 * HBench;
                        HBench = Math.Round(HBench, 0);

                        // The slope line runs outward from the node along BisecPerAngle for HBench
                        // units, at pad level.
                        _DownLine2j[0] = _DownLine1j[0] + HBench * Math.Cos(BisecPerAngle);
                        _DownLine2j[1] = _DownLine1j[1] + HBench * Math.Sin(BisecPerAngle);
                        _DownLine2j[2] = ExcavationLevel;
                        LineLength = MathFunctions.GetDistTwoPts2D(_DownLine1j, _DownLine2j);
                        angle = MathFunctions.GetAngleinDegreesOfLine2D(_DownLine1j, _DownLine2j) * Math.PI / 180;

                        GC.Collect();
                        // For a positive interval the body runs once. It sets i to CSIntervels,
                        // and the loop step then pushes i past the limit. So each slope line
                        // advances LineInc exactly once.
                        for (double i = 0; i <= CSIntervels; i = i + CSIntervels)
                        {
                            if (bw.CancellationPending)
                            {
                                bw.ReportProgress(0, "Cancelling process...");
                                return;
                            }
                            if (i == 0)
                            {
                                // The larger slope ratio is passed as the distance used when
                                // building this slope line's ground profile and boundary point.
                                DistanceTobound = 0;
                                if (drBoundary.Cut > drBoundary.Fill) DistanceTobound = drBoundary.Cut;
                                else DistanceTobound = drBoundary.Fill;
                                // Fills GroundLinePoints with the profile along the slope line and
                                // Boundaryline1i with a point whose z decides below whether this
                                // node needs a cut slope or a fill slope.
                                GetGlineFromTerrain(ref ListNewTriangles, ref Boundaryline1i, ref GroundLinePoints, _DownLine1j, _DownLine2j, CSBasePoint[0], CSBasePoint[1], ref LineInc, YofBasePoint, ExcavationLevel, drBoundary.MinLevel, drBoundary.MaxLevel, DistanceTobound);
                                TempPoints = new double[GroundLinePoints.Length];
                                GroundLinePoints.CopyTo(TempPoints, 0);
                                // Zero-length pad line at the first profile x and the stacked pad
                                // height. It becomes PadLinePoints once GetSlopedLine returns.
                                DwgLine1i = new double[4] { TempPoints[0], (ExcavationLevel + CSBasePoint[1]) + LineInc * YofBasePoint, TempPoints[0], (ExcavationLevel + CSBasePoint[1]) + LineInc * YofBasePoint };
                                TempPoints = new double[Boundaryline1i.Length];
                                Boundaryline1i.CopyTo(TempPoints, 0);

                                // Ground above the pad means a cut slope and ground below means a
                                // fill slope. FillDist is reused as a marker, 1 for cut and -1 for
                                // fill. The horizontal run is the ratio divided by cos of the
                                // half-turn, so Cut 2 at a 60 degree half-turn gives 4.
                                if (TempPoints[2] != ExcavationLevel)
                                {
                                    if (TempPoints[2] > ExcavationLevel)
                                    {
                                        CutDist = (drBoundary.Cut / Math.Cos(BisectionAngle));
                                        FillDist = 1;
                                    }
                                    else
                                    {
                                        CutDist = (drBoundary.Fill / Math.Cos(BisectionAngle));
                                        FillDist = -1;
                                    }
                                    // When pp appears in cornerIndex, GetSlopedLine receives true,
                                    // and otherwise false. The call takes PadLinePoints and
                                    // CornerPtsList by ref.
                                    if (cornerIndex.Contains(pp))
                                        GetSlopedLine(ref ListNewTriangles, ref PadLinePoints, Boundaryline1i, GroundLinePoints, DwgLineOffset, _DownLine1j, CutDist, FillDist, CSBasePoint[0], CSBasePoint[1], ref LineInc, YofBasePoint, ExcavationLevel, ref CornerPtsList, angle, true, drBoundary.Boundary);
                                    else GetSlopedLine(ref ListNewTriangles, ref PadLinePoints, Boundaryline1i, GroundLinePoints, DwgLineOffset, _DownLine1j, CutDist, FillDist, CSBasePoint[0], CSBasePoint[1], ref LineInc, YofBasePoint, ExcavationLevel, ref CornerPtsList, angle, false, drBoundary.Boundary);

                                    PadLinePoints = new double[DwgLine1i.Length];
                                    DwgLine1i.CopyTo(PadLinePoints, 0);

                                    ALCSInformation = new System.Collections.ArrayList();
                                    // Only the first pad point is passed, and the slope run
                                    // CutDist is given for both slope values.
                                    double[] tt1 = new double[2] { PadLinePoints[0], PadLinePoints[1] };
                                    CutsFillsandMaxCut = MathFunctions.CrossSectionsOfTwoLines_Mod(GroundLinePoints, tt1, 0, 0, CutDist, CutDist, 3, out CutArea, out FillArea, MathFunctions.CutandFillSlopes.Both, out cCutLineDistanceAdjustment, out cFillLineDistanceAdjustment);

                                    ALCSInformation.Add("CS " + LineInc);
                                    ALCSInformation.Add(CutArea);
                                    ALCSInformation.Add(FillArea);
                                    arCSsInformation = new System.Collections.ArrayList[2];
                                    arCSsInformation[0] = ALCSInformation;
                                    arCSsInformation[1] = CutsFillsandMaxCut;
                                    TotalCrossSections.Add(arCSsInformation);
                                    if (DrawCSsonCAD)
                                    {
                                        foreach (double[] Pnt in CutsFillsandMaxCut)
                                        {
                                            AcadLWPolyline AcadPline = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(Pnt);
                                            AcadPline.Closed = true;
                                        }
                                    }

                                    // The whole section area is booked on the slope's side.
                                    // Example: a cut slope with cut 3.2 and fill 0.4 is recorded
                                    // as cut 3.6 and fill 0.
                                    if (FillDist == 1)
                                    {
                                        CutArea = CutArea + FillArea;
                                        FillArea = 0;
                                    }
                                    else
                                    {
                                        FillArea = FillArea + CutArea;
                                        CutArea = 0;
                                    }

                                    DwgTextPt = new double[3] { (CSBasePoint[0] - 3), CSBasePoint[1] + ExcavationLevel + LineInc * YofBasePoint, ExcavationLevel };
                                    try
                                    {
                                        dsTerrainData.CrossSection.AddCrossSectionRow(
                                            drBoundary,
                                            "CS_Slope " + LineInc.ToString(), CutArea.ToString("#,#0.000"), FillArea.ToString("#,#0.000"));
                                    }
                                    catch { }
                                    if (DrawCSsonCAD)
                                    {
                                        string SectionInfo = "CS_Slope " + LineInc.ToString() + ": Cut Area-" + CutArea.ToString("#,#0.000") + ": Fill Area-" + FillArea.ToString("#,#0.000");
                                        objACAD.ActiveDocument.ModelSpace.AddText(SectionInfo, DwgTextPt, TextHeight);
                                    }
                                    CutArea = 0;
                                    FillArea = 0;
                                    DwgTextPt = new double[3];
                                }
                                else
                                {
                                    // Ground exactly at pad level needs no slope, so this point is
                                    // taken directly as a toe point.
                                    CornerPtsList.Add(TempPoints[0]);
                                    CornerPtsList.Add(TempPoints[1]);
                                    CornerPtsList.Add(TempPoints[2]);
                                }
                                i = i + CSIntervels;
                            }
                            CutArea = 0;
                            FillArea = 0;
                            LineInc = LineInc + 1;
                        }
                    }
                }

                // CornerPtsList holds flat x,y,z triples of toe points in the order of the
                // boundary nodes, and together they outline the toe polygon.
                double[] PolylinePnts1 = CornerPtsList.ToArray();
                //Remove points that are on pad boundaries
                PointsList = RemovePointsOnSelectedArea(PointsList, PolylinePnts1, true, true);

                // Toe points are added with the boundary name plus Toe, which keeps them apart
                // from pad and slope points.
                for (int xx = 0; xx < PolylinePnts1.Length - 2; xx = xx + 3)
                {
                    tmpDeluancyPoint = new Point(PolylinePnts1[xx], PolylinePnts1[xx + 1], PolylinePnts1[xx + 2], drBoundary.Boundary + " Toe");
                    if (!PointsList.Contains(tmpDeluancyPoint)) PointsList.Add(new Point(PolylinePnts1[xx], PolylinePnts1[xx + 1], PolylinePnts1[xx + 2], drBoundary.Boundary + " Toe"));
                }
                #region "Slopes"
                // Interior pad-level samples gathered on the section spans are added here.
                foreach (Point TestPnt in ListTerrainBoundaryPoint)
                {
                    if (!PointsList.Contains(TestPnt)) PointsList.Add(TestPnt);
                }

                double[] Crossectionpnt = new double[3];
                Point pt = null;
                ArrayList xArray = new ArrayList();

                // Turns the closed x,y boundary into x,y,z triples at the boundary level. Example:
                // 10 values, which is 5 pairs, become 15.
                double[] nxtBoundaryPoints = new double[TerrainBoundaryPoints.Length * 3 / 2];
                int index = 0;
                for (int bndindx = 0; bndindx < TerrainBoundaryPoints.Length; bndindx = bndindx + 2)
                {
                    nxtBoundaryPoints[index++] = TerrainBoundaryPoints[bndindx];
                    nxtBoundaryPoints[index++] = TerrainBoundaryPoints[bndindx + 1];
                    nxtBoundaryPoints[index++] = drBoundary.Level;
                }

                // Densified boundary nodes become pad points at the boundary level, so the pad
                // edge is fixed in the new surface.
                for (int bndindx = 0; bndindx < BoundaryPoints.Length; bndindx = bndindx + 2)
                {
                    tmpDeluancyPoint = new Point(BoundaryPoints[bndindx], BoundaryPoints[bndindx + 1], drBoundary.Level, drBoundary.Boundary);
                    if (!PointsList.Contains(tmpDeluancyPoint)) PointsList.Add(tmpDeluancyPoint);
                }

                // Any nonzero bulge means the boundary has arcs, so its plain vertices would not
                // describe the edge closely enough for a breakline.
                bool BoundaryHasCurve = false;
                foreach (double PBulge in SegBulges)
                {
                    if (PBulge != 0)
                    {
                        BoundaryHasCurve = true;
                        break;
                    }
                }

                // For an arc boundary, the breakline comes from a 1-unit densification that
                // follows the bulges. A closed polyline first has its first vertex appended with a
                // zero bulge, so the closing segment is included too. The densified polyline drawn
                // here is left in the drawing.
                if (BoundaryHasCurve)
                {
                    List<double> BoundaryCoordList = new List<double>();
                    List<double> BoundaryBulgeList = new List<double>();
                    List<double> TempPointList = new List<double>();
                    TempPointList.AddRange((double[])plTerrainBoundary.Coordinates);
                    for (int i = 0; i < TempPointList.Count / 2; i++)
                    {
                        BoundaryBulgeList.Add(plTerrainBoundary.GetBulge(i));
                    }
                    if (plTerrainBoundary.Closed)
                    {
                        BoundaryBulgeList.Add(0);
                        TempPointList.AddRange(new double[2] { TempPointList[0], TempPointList[1] });
                    }
                    List<object> segCoordenates = MathFunctions.PolylineSegmentation(1, drBoundary.Level, BoundaryBulgeList, MathFunctions.PointsMode.NodesInterval, TempPointList.ToArray());
                    objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(((List<double>)segCoordenates[0]).ToArray());
                    for (int i = 0; i < ((List<double>)segCoordenates[0]).Count; i = i + 2)
                    {
                        BoundaryCoordList.AddRange(new double[3] { ((List<double>)segCoordenates[0])[i], ((List<double>)segCoordenates[0])[i + 1], drBoundary.Level });
                    }
                    xArray.Add(BoundaryCoordList.ToArray());
                }
                else
                {
                    xArray.Add(nxtBoundaryPoints);
                }
                // The toe polygon is closed by repeating its first triple, which makes the array 3
                // values longer than CornerPtsList.
                double[] NewPolylinePnts = new double[PolylinePnts1.Length + 3];
                PolylinePnts1.CopyTo(NewPolylinePnts, 0);
                NewPolylinePnts[NewPolylinePnts.Length - 3] = PolylinePnts1[0];
                NewPolylinePnts[NewPolylinePnts.Length - 2] = PolylinePnts1[1];
                NewPolylinePnts[NewPolylinePnts.Length - 1] = PolylinePnts1[2];
                xArray.Add(NewPolylinePnts);

                #region "Added points on slope"
                // Nine points per slope line, clustered near both ends, are added so the new
                // surface follows each slope. Every entry in arSlopedLines holds its start and end
                // as x,y,z arrays at positions 0 and 1.
                double[] SlopeRatios = new double[] { 0.02, 0.05, 0.1, 0.2, 0.3, 0.6, 0.8, 0.9, 0.95 };
                foreach (object[] OP in arSlopedLines)
                {
                    if (bw.CancellationPending)
                    {
                        bw.ReportProgress(0, "Cancelling process...");
                        return;
                    }
                    double[] SlopeStart = (double[])OP[0];
                    double[] SlopeEnd = (double[])OP[1];
                    foreach (double Ratio in SlopeRatios)
                    {
                        Crossectionpnt = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(
                            new double[3] { SlopeStart[0], SlopeStart[1], SlopeStart[2] },
                            new double[3] { SlopeEnd[0], SlopeEnd[1], SlopeEnd[2] }, Ratio);
                        pt = new Point(Crossectionpnt[0], Crossectionpnt[1], Crossectionpnt[2], drBoundary.Boundary + " Slope");
                        if (!PointsList.Contains(pt)) PointsList.Add(pt);
                    }
                }
                #endregion
                pt = null;

                // The final surface goes into the class-level TriangleList and is built from the
                // filtered survey points plus every pad, toe and slope point added above.
                Del = new DelaunayTriangulation2d();
                TriangleList = new List<Triangle>();
                TriangleList = Del.Triangulate(PointsList, "202019042007");

                // The boundary breakline is applied before the toe polygon, in the order they were
                // added to xArray. PointsList is passed by ref, so BreakLines may change it.
                foreach (double[] PArray in xArray)
                {
                    #region "Boundaries breaklines"
                    if (bw.CancellationPending)
                    {
                        bw.ReportProgress(0, "Cancelling process...");
                        return;
                    }
                    BreakLines(PArray, ref TriangleList, true, ref PointsList);
                    LevelPadBreakLines.Add(PArray);
                    #endregion
                }
                #endregion
                #endregion

                // The offset polyline is removed only on the normal path. Returning early on
                // cancellation leaves it in the drawing.
                AcadPOffline1.Delete();
            }
            catch
            {
                // A bare throw rethrows the caught exception with its original stack trace.
                throw;
            }
        }
    }
}

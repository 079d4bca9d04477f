/*
 * Imports survey points from delimited text files into an AutoCAD drawing, groups them by their
 * description column, triangulates them, and later builds a terrain model from chosen groups plus
 * breaklines. ImportPoints erases everything in the drawing, then fills the shared htPointsGroup,
 * PointsList, PointsListOrderRetained and level range, drawing each point on a layer named after
 * its group. It then triangulates, switches to a top view and starts a fresh TerrainData.
 * GenerateTerrain depends on an earlier import: it rebuilds PointsList from the checked group
 * names, adds points along long breakline segments, retriangulates, applies the breaklines and
 * passes the triangles to TerrainModal. The view methods point the active viewport in a fixed
 * direction and zoom to extents, with state shared through static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using AEC.DelaunayTriangulator;
using AutoCAD;
using System.Windows.Forms;
using System.Data;
using System.IO.Compression;
using System.Xml.Serialization;
using Point = AEC.DelaunayTriangulator.Point;

namespace TerrainLib
{
    public static partial class BL
    {
        /// <summary>
        /// Maps each group name (the trimmed description column, or "Points" when there is none) to
        /// its List&lt;Point&gt;; every ImportPoints call rebuilds it and GenerateTerrain reads the
        /// checked groups from it.
        /// </summary>
        public static Hashtable htPointsGroup;
        public static Hashtable htLevelLinesArray;
        public static Point tmpDeluancyPoint = null;
        /// <summary>
        /// MaxLevel and MinLevel hold the level range of the last import; ImportPoints seeds
        /// MinLevel with Int32.MaxValue and MaxLevel with Int32.MinValue, so the first parsed level
        /// replaces both.
        /// </summary>
        public static double MaxLevel = 0;
        public static double MinLevel = 0;
        /// <summary>
        /// AutoCAD application through which every drawing, layer and viewport call here passes; it
        /// must be set before any method in this file runs.
        /// </summary>
        public static AcadApplication objACAD = null;
        public static List<PELine> objLinesList;
        public static List<PELine> objContourLineList;
        public static AcadLWPolyline HighlightedPoly;
        public static DataRowView currentBoundary;
        public static ArrayList arSlopedLines;
        public static AcadAcCmColor ExistingSuface;
        public static AcadAcCmColor LevelPadSurface;
        public static AcadAcCmColor FoundationsSurface;
        public static Icon App_Icon = null;
        
        #region AddPoint to Array with avoidig of duplicate point
        /// <summary>
        /// List.Contains compares with the Point type's own Equals, so whether two points count as
        /// duplicates is decided there; an equal point already present is left as it is and nothing
        /// is added.
        /// </summary>
        public static void AddAECPoint(ref List<Point> SourcePointsList, double x, double y, double z, string desc)
        {
            Point tmpPoint=new Point(x, y, z, desc);
            if (!SourcePointsList.Contains(tmpPoint))
                SourcePointsList.Add(tmpPoint);
        }
        #endregion
        #region Importing points in the text file to AutoCAD

        /// <summary>
        /// Reads every file with one fixed column layout chosen by PointFormat and replaces the
        /// drawing contents and shared point state with the result. alPointGroups is reassigned to
        /// a new list of group names in first-seen order, and progress runs from 15 to 100 through
        /// bw.
        /// </summary>
        public static void ImportPoints(ref ArrayList alPointGroups, string PointFormat, char Delimator, string[] FileNames, BackgroundWorker bw)
        {
            AcadSelectionSet objSelSet = null;
            try
            {
                objSelSet = null;
                PointsList = new List<Point>();
                PointsListOrderRetained = new List<Point>();
                ListNewTriangles = new List<Triangle>();
                ListOLDTriangles = new List<Triangle>();
                try
                {
                    // Removes a leftover "remobjects" set so the Add below can reuse the name; the
                    // empty catch covers the case where no such set exists yet.
                    objACAD.ActiveDocument.SelectionSets.Item("remobjects").Delete();
                }
                catch { };
                objSelSet = objACAD.ActiveDocument.SelectionSets.Add("remobjects");
                // Selecting everything and erasing it clears the whole drawing, so entities from
                // an earlier import never mix with the new points.
                objSelSet.Select(AcSelect.acSelectionSetAll);
                objSelSet.Erase();
                alPointGroups = new ArrayList();
                

                // These defaults are the NEZ column order. An iDesc of 5 means "no description
                // column", and then every point falls into the single "Points" group. An iZ of 5
                // likewise means "no level column", and the points take level 0.
                int iP = 3;
                int iN = 0;
                int iE = 1;
                int iZ = 2;
                int iDesc = 5; //description is taken bellow

                // An unrecognised format string matches no case and keeps the defaults above.
                switch (PointFormat)
                { 
                    case "NEZ":
                        iN = 0; iE = 1; iZ = 2;
                        break;
                    case "ENZ":
                        iN = 1; iE = 0; iZ = 2;
                        break;
                    case "PNEZ":
                        iP = 0;iN = 1; iE = 2; iZ = 3;
                        break;
                    case "PENZ":
                        iP = 0;iN = 2; iE = 1; iZ = 3;
                        break;
                    // Only the formats ending in D set iDesc, which makes each line's description
                    // column its group and layer name.
                    case "PNEZD":
                        iP = 0;iN = 1; iE = 2; iZ = 3; iDesc = 4;
                        break;
                    case "NEZD":
                        iN = 0; iE = 1; iZ = 2; iDesc = 3;
                        break;
                    case "ENZD":
                        iN = 1; iE = 0; iZ = 2; iDesc = 3;
                        break;
                    // Formats without Z set iZ to 5, so every point gets level 0; with no D column
                    // as well, all points land in the single "Points" group.
                    case "NE":
                        iN = 0; iE = 1; iZ = 5;
                        break;
                    case "EN":
                        iN = 1; iE = 0; iZ = 5;
                        break;
                    case "PNE":
                        iP = 0;iN = 1; iE = 2; iZ = 5;
                        break;
                    case "PEN":
                        iP = 0; iN = 2; iE = 1; iZ = 5;
                        break;
                    case "PENZD":
                        iP = 0; iN = 2; iE = 1; iZ = 3; iDesc = 4;
                        break;   
                }
                htPointsGroup = new Hashtable();
                
                string strLine = "";
                string strTot = "";
                Acad3DPolyline polyLine = null;
                List<double> lstcoords = new List<double>();
                // Group name for the current line; it is overwritten only when a description
                // column exists, so without one it stays "Points" for every line of every file.
                string temppnt = "Points";
                List<Point> tmpList = new List<Point>(); 
                MinLevel = Int32.MaxValue;
                MaxLevel = Int32.MinValue;
                bool retryReadFile = false;
                bw.ReportProgress(15, "Points Initialized.");
                // The files share 85 progress points after the first 15, using integer division: 3
                // files give 28 each, and an empty FileNames array throws a divide-by-zero here.
                int BarValue = (85 / FileNames.Length); int barcounter = 0;
                int counter = 0;
                foreach (string FileName in FileNames)
                {
                    StreamReader textIn = null;
                    do
                    {
                        try
                        {
                            // Reports a value partway into this file's share: with 3 files
                            // BarValue is 28, so file index 1 reports 15 + 28 + 14 + 8 = 65.
                            bw.ReportProgress(Convert.ToInt32(15 + (barcounter * BarValue) + (BarValue / 2)) + Convert.ToInt32(BarValue % 10), "Reading points from '" + FileName + "'.");
                                 textIn = new StreamReader(FileName);
                            retryReadFile = false;
                        }
                        catch
                        {
                            // A failed open asks the user. Retry loops back and tries again, while
                            // Cancel leaves textIn null, so the file is skipped below without
                            // advancing barcounter.
                            if (MessageBox.Show("Points file may be in use. please close and retry", BL.App_Name, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error)==DialogResult.Retry)
                            {
                                retryReadFile = true;
                            }
                            else
                            {
                                retryReadFile = false;
                            }
                        }

                    } while (retryReadFile);
                    if (textIn == null) continue;
                    try
                    {
                        while ((strLine = textIn.ReadLine()) != null)
                        {
                          
                            try
                            {
                                strTot += strLine + Environment.NewLine;
                                // RemoveEmptyEntries collapses repeated delimiters, so an empty
                                // field shifts later columns left instead of leaving a blank; a
                                // line with too few fields throws on indexing and the outer catch
                                // drops it.
                                String[] strVertex = strLine.Split(new char[] { Delimator }, StringSplitOptions.RemoveEmptyEntries);
                                // The name is trimmed, so " A" and "A" share one group and layer.
                                if (iDesc < 5) temppnt = strVertex[iDesc].Trim();
                                double Level = iZ < 5 ? Convert.ToDouble(strVertex[iZ]) : 0;
                                if (MinLevel > Level) MinLevel = Level;
                                if (MaxLevel < Level) MaxLevel = Level;
                                try
                                {
                                    // The first time a group name appears, its list is created,
                                    // the name is recorded in alPointGroups and a drawing layer of
                                    // that name is added, so the point can be placed on it below.
                                    if (!htPointsGroup.Contains(temppnt))
                                    {
                                        tmpList = new List<Point>(); alPointGroups.Add(temppnt);
                                        // Points are built as (easting, northing, level, group),
                                        // so X is always E and Y is N, whatever order the columns
                                        // have in the file.
                                        tmpList.Add(new Point(Convert.ToDouble(strVertex[iE]), Convert.ToDouble(strVertex[iN]), Level, temppnt));
                                        htPointsGroup.Add(temppnt, tmpList);
                                        objACAD.ActiveDocument.Layers.Add(temppnt);
                                    }
                                    else
                                    {
                                        tmpList = (List<Point>)htPointsGroup[temppnt];
                                        tmpList.Add(new Point(Convert.ToDouble(strVertex[iE]), Convert.ToDouble(strVertex[iN]), Level, temppnt));
                                    }
                                }
                                catch { }


                                double[] arCoords = new double[3];
                                arCoords[0] = Convert.ToDouble(strVertex[iE]);
                                arCoords[1] = Convert.ToDouble(strVertex[iN]);
                                arCoords[2] = Level;

                                // Each list gets its own Point instance. GenerateTerrain later
                                // clears and refills PointsList, while PointsListOrderRetained
                                // keeps the points in file order.
                                PointsList.Add(new Point(Convert.ToDouble(strVertex[iE]), Convert.ToDouble(strVertex[iN]), Level, temppnt));
                                PointsListOrderRetained.Add(new Point(Convert.ToDouble(strVertex[iE]), Convert.ToDouble(strVertex[iN]), Level, temppnt));
                                
                                // The drawn point uses the same easting, northing and level and
                                // goes on its group's layer.
                                AcadPoint point = objACAD.ActiveDocument.ModelSpace.AddPoint(arCoords);
                                point.Layer = temppnt;
                             

                            }
                            catch(Exception ex)
                            {
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        // The reader is closed after each file, whether reading finished normally
                        // or threw.
                        textIn.Close();
                    }
                    barcounter++;
                }
                // The full point set is triangulated once, after every file has been read.
                DelaunayTriangulation2d triangulator = new DelaunayTriangulation2d();
                TriangleList = new List<Triangle>();
                TriangleList = triangulator.Triangulate(PointsList, "202019042007");
                Top_View();
                bw.ReportProgress(100, "Done");
                // A fresh TerrainData drops the breakline rows of any earlier import;
                // GenerateTerrain reads its BreakLines table.
                dsTerrainData = new TerrainData();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same import as the other overload, except that each file's layout comes from the
        /// matching row of dt (row i for FileNames[i]), which holds 1-based column numbers in P, N,
        /// E, Z and D. A level column is always parsed.
        /// </summary>
        public static void ImportPoints(ref ArrayList alPointGroups, string PointFormat, char Delimator, string[] FileNames, BackgroundWorker bw, DataTable dt)
        {
            AcadSelectionSet objSelSet = null;
            try
            {
                objSelSet = null;
                PointsList = new List<Point>();
                PointsListOrderRetained = new List<Point>();
                ListNewTriangles = new List<Triangle>();
                ListOLDTriangles = new List<Triangle>();
                try
                {
                    objACAD.ActiveDocument.SelectionSets.Item("remobjects").Delete();
                }
                catch { };
                objSelSet = objACAD.ActiveDocument.SelectionSets.Add("remobjects");
                objSelSet.Select(AcSelect.acSelectionSetAll);
                objSelSet.Erase();
                alPointGroups = new ArrayList();


                int iP = 3;
                int iN = 0;
                int iE = 1;
                int iZ = 2;
                int iDesc = 5; //description is taken bellow

                htPointsGroup = new Hashtable();

                string strLine = "";
                string strTot = "";
                Acad3DPolyline polyLine = null;
                List<double> lstcoords = new List<double>();
                string temppnt = "Points";
                List<Point> tmpList = new List<Point>();
                MinLevel = Int32.MaxValue;
                MaxLevel = Int32.MinValue;
                bool retryReadFile = false;
                bw.ReportProgress(15, "Points Initialized.");
                int BarValue = (85 / FileNames.Length); int barcounter = 0;
                int counter = 0; int prog = 0;
                foreach (string FileName in FileNames)
                {
                    try
                    {
                        // prog advances even when reading the row fails; a failed row keeps the
                        // indices of the previous file, or the defaults, plus any assignments made
                        // before the failure.
                        DataRow dr = dt.Rows[prog++];
                        // A zero marks the column as absent and picks a fallback; any other number
                        // becomes 0-based. Example: N=2, E=1, Z=3, D=0 gives iN 1, iE 0, iZ 2 and
                        // iDesc 5, the ENZ layout with every point in one group.
                        if (Convert.ToInt32(dr["P"]) == 0) iP = 3; else iP = Convert.ToInt32(dr["P"]) - 1;
                        if (Convert.ToInt32(dr["N"]) == 0) iN = 0; else iN = Convert.ToInt32(dr["N"]) - 1;
                        if (Convert.ToInt32(dr["E"]) == 0) iE = 0; else iE = Convert.ToInt32(dr["E"]) - 1;
                        if (Convert.ToInt32(dr["Z"]) == 0) iZ = 0; else iZ = Convert.ToInt32(dr["Z"]) - 1;
                        if (Convert.ToInt32(dr["D"]) == 0) iDesc = 5; else iDesc = Convert.ToInt32(dr["D"]) - 1;
                    }
                    catch { }
                    StreamReader textIn = null;
                    do
                    {
                        try
                        {
                            bw.ReportProgress(Convert.ToInt32(15 + (barcounter * BarValue) + (BarValue / 2)) + Convert.ToInt32(BarValue % 10), "Reading points from '" + FileName + "'.");
                            textIn = new StreamReader(FileName);
                            retryReadFile = false;
                        }
                        catch
                        {
                            if (MessageBox.Show("Points file may be in use. please close and retry", BL.App_Name, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
                            {
                                retryReadFile = true;
                            }
                            else
                            {
                                retryReadFile = false;
                            }
                        }

                    } while (retryReadFile);
                    if (textIn == null) continue;
                    try
                    {
                        while ((strLine = textIn.ReadLine()) != null)
                        {

                            try
                            {
                                strTot += strLine + Environment.NewLine;
                                String[] strVertex = strLine.Split(new char[] { Delimator }, StringSplitOptions.RemoveEmptyEntries);
                                if (iDesc < 5) temppnt = strVertex[iDesc].Trim();
                                // Unlike the other overload there is no level-free mode, so a line
                                // whose Z field is missing or not numeric is dropped.
                                if (MinLevel > Convert.ToDouble(strVertex[iZ])) MinLevel = Convert.ToDouble(strVertex[iZ]);
                                if (MaxLevel < Convert.ToDouble(strVertex[iZ])) MaxLevel = Convert.ToDouble(strVertex[iZ]);
                                try
                                {
                                    if (!htPointsGroup.Contains(temppnt))
                                    {
                                        tmpList = new List<Point>(); alPointGroups.Add(temppnt);
                                        tmpList.Add(new Point(Convert.ToDouble(strVertex[iE]), Convert.ToDouble(strVertex[iN]), Convert.ToDouble(strVertex[iZ]), temppnt));
                                        htPointsGroup.Add(temppnt, tmpList);
                                        objACAD.ActiveDocument.Layers.Add(temppnt);
                                    }
                                    else
                                    {
                                        tmpList = (List<Point>)htPointsGroup[temppnt];
                                        tmpList.Add(new Point(Convert.ToDouble(strVertex[iE]), Convert.ToDouble(strVertex[iN]), Convert.ToDouble(strVertex[iZ]), temppnt));
                                    }
                                }
                                catch { }


                                double[] arCoords = new double[3];
                                arCoords[0] = Convert.ToDouble(strVertex[iE]);
                                arCoords[1] = Convert.ToDouble(strVertex[iN]);
                                arCoords[2] = Convert.ToDouble(strVertex[iZ]);

                                PointsList.Add(new Point(Convert.ToDouble(strVertex[iE]), Convert.ToDouble(strVertex[iN]), Convert.ToDouble(strVertex[iZ]), temppnt));
                                PointsListOrderRetained.Add(new Point(Convert.ToDouble(strVertex[iE]), Convert.ToDouble(strVertex[iN]), Convert.ToDouble(strVertex[iZ]), temppnt));

                                AcadPoint point = objACAD.ActiveDocument.ModelSpace.AddPoint(arCoords);
                                point.Layer = temppnt;


                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        textIn.Close();
                    }
                    barcounter++;
                }
                DelaunayTriangulation2d triangulator = new DelaunayTriangulation2d();
                TriangleList = new List<Triangle>();
                TriangleList = triangulator.Triangulate(PointsList, "202019042007");
                Top_View();
                bw.ReportProgress(100, "Done");
                dsTerrainData = new TerrainData();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets the direction to (0, 0, 1), looking down onto the XY plane. Errors are swallowed,
        /// so a failed view change never interrupts the import that calls it.
        /// </summary>
        public static void Top_View()
        {
            try
            {
                double[] arDir = new double[3];
                arDir[2] = 1;
                objACAD.ActiveDocument.ActiveViewport.Direction = arDir;
                // Reassigning the active viewport to itself is how AutoCAD's ActiveX interface
                // applies changed viewport settings; without it the new direction is not shown.
                objACAD.ActiveDocument.ActiveViewport = objACAD.ActiveDocument.ActiveViewport;
                objACAD.ZoomExtents();
            }
            catch
            { }
        }
        /// <summary>
        /// Direction (0, -1, 0) views from the negative Y side; unlike Top_View, errors from these
        /// view methods reach the caller.
        /// </summary>
        public static void Front_View()
        {
            double[] arDir = new double[3];
            arDir[1] = -1;
            objACAD.ActiveDocument.ActiveViewport.Direction = arDir;
            objACAD.ActiveDocument.ActiveViewport = objACAD.ActiveDocument.ActiveViewport;
            objACAD.ZoomExtents();
        }
        /// <summary>
        /// The corner views use a direction with unit components; (-1, -1, 1) looks from the
        /// south-west and above.
        /// </summary>
        public static void SW_View()
        {
            objACAD.ActiveDocument.ActiveViewport.Direction = new double[] { -1, -1, 1 };
            objACAD.ActiveDocument.ActiveViewport = objACAD.ActiveDocument.ActiveViewport;
            objACAD.ZoomExtents();
        }
        /// <summary>
        /// (1, -1, 1) looks from the south-east and above.
        /// </summary>
        public static void SE_View()
        {
            objACAD.ActiveDocument.ActiveViewport.Direction = new double[] { 1, -1, 1 };
            objACAD.ActiveDocument.ActiveViewport = objACAD.ActiveDocument.ActiveViewport;
            objACAD.ZoomExtents();
        }
        /// <summary>
        /// (-1, 1, 1) looks from the north-west and above.
        /// </summary>
        public static void NW_View()
        {
            objACAD.ActiveDocument.ActiveViewport.Direction = new double[] { -1, 1, 1 };
            objACAD.ActiveDocument.ActiveViewport = objACAD.ActiveDocument.ActiveViewport;
            objACAD.ZoomExtents();
        }
        /// <summary>
        /// (1, 1, 1) looks from the north-east and above.
        /// </summary>
        public static void NE_View()
        {
            objACAD.ActiveDocument.ActiveViewport.Direction = new double[] { 1, 1, 1 };
            objACAD.ActiveDocument.ActiveViewport = objACAD.ActiveDocument.ActiveViewport;
            objACAD.ZoomExtents();
        }        
        /// <summary>
        /// (-1, 0, 0) views from the negative X side.
        /// </summary>
        public static void Left_View()
        {
            double[] arDir = new double[3];
            arDir[0] = -1;
            objACAD.ActiveDocument.ActiveViewport.Direction = arDir;
            objACAD.ActiveDocument.ActiveViewport = objACAD.ActiveDocument.ActiveViewport;
            objACAD.ZoomExtents();
        }
        /// <summary>
        /// (1, 0, 0) views from the positive X side.
        /// </summary>
        public static void Right_View()
        {
            double[] arDir = new double[3];
            arDir[0] = 1;
            objACAD.ActiveDocument.ActiveViewport.Direction = arDir;
            objACAD.ActiveDocument.ActiveViewport = objACAD.ActiveDocument.ActiveViewport;
            objACAD.ZoomExtents();
        }
        /// <summary>
        /// (0, 1, 0) views from the positive Y side.
        /// </summary>
        public static void Back_View()
        {
            double[] arDir = new double[3];
            arDir[1] = 1;
            objACAD.ActiveDocument.ActiveViewport.Direction = arDir;
            objACAD.ActiveDocument.ActiveViewport = objACAD.ActiveDocument.ActiveViewport;
            objACAD.ZoomExtents();
        }
        /// <summary>
        /// (0, 0, -1) looks up from below the XY plane.
        /// </summary>
        public static void Bottom_View()
        {
            double[] arDir = new double[3];
            arDir[2] = -1;
            objACAD.ActiveDocument.ActiveViewport.Direction = arDir;
            objACAD.ActiveDocument.ActiveViewport = objACAD.ActiveDocument.ActiveViewport;
            objACAD.ZoomExtents();
        }
        #endregion
        #region create terrain

        /// <summary>
        /// Builds the terrain model on LayerName from the groups named in chkList, with breaklines
        /// from dsTerrainData, so ImportPoints must have set up htPointsGroup, PointsList and
        /// dsTerrainData first. Each cancellation check reports 0 and returns, leaving the shared
        /// lists as far as they had got.
        /// </summary>
        public static void GenerateTerrain(ref ArrayList chkList, bool Contours, AcadAcCmColor Color, string LayerName, double ContourIntervel, BackgroundWorker bw)
        {
            bw.ReportProgress(10, LayerName + " Layer Generated");
            ManagerLayer(LayerName, Color);
            string strLines = "";
            #region Reading Points From the Array list
            bw.ReportProgress(20, "clearing the AutoCAD space");
            // PointsList is refilled only from the chosen groups, so unchecked groups and
            // breakline points added by an earlier run are dropped.
            PointsList.Clear();
            if (bw.CancellationPending)
            {
                bw.ReportProgress(0, "Cancelling process.....");
                return;
            }
            foreach (string str in chkList)
            {
                try
                {
                    // A name missing from htPointsGroup yields null, so AddRange throws and the
                    // catch skips that name.
                    PointsList.AddRange((List<Point>)htPointsGroup[str]);
                }
                catch { }
            }
            bw.ReportProgress(40, "reading the points from each point group");
            var triangulator = new AEC.DelaunayTriangulator.DelaunayTriangulation2d();
            bw.ReportProgress(40, "Processing the breaklines");
            TriangleList = triangulator.Triangulate(PointsList, "202019042007");
            // This pass adds points for every breakline row, including those flagged Ignore; only
            // the later pass checks Ignore.
            foreach (object item in dsTerrainData.BreakLines.Rows)
            { 
                TerrainData.BreakLinesRow br = (TerrainData.BreakLinesRow)item;
                if (bw.CancellationPending)
                {
                    bw.ReportProgress(0, "Cancelling process.....");
                    return;
                }
                // Coords holds a flat comma-separated list of x, y, z triples; a non-numeric token
                // throws out of this method, since no catch surrounds it.
                string[] arrCoords = br.Coords.Split(new char[] { ',' },StringSplitOptions.RemoveEmptyEntries);
                List<double> lstDblCoords = new List<double>();
                foreach (string str in arrCoords)
                {
                    double Coord = Convert.ToDouble(str);
                    lstDblCoords.Add(Coord);
                }
                double[] arPoints = lstDblCoords.ToArray();
                // Visits each pair of consecutive vertices, starting at i and i+3. Example: 3
                // vertices give 9 values, so i takes 0 and 3 for the two segments; fewer than 2
                // vertices give no pass.
                for (int i = 0; i < arPoints.Length - 5; i+=3)
                {
                    double[] Pnt1=new double[2];
                    double[] Pnt2=new double[2];                                        
                    Pnt1[0] = arPoints[i];
                    Pnt1[1] = arPoints[i + 1];
                    Pnt2[0] = arPoints[i + 3];
                    Pnt2[1] = arPoints[i + 4];
                    double[] PntDiv = new double[3];
                    // Segments longer than 5 units in plan get four extra points from
                    // MathFunctions with ratios 0.2, 0.4, 0.6 and 0.8, tagged with the row's
                    // Boundary, so the triangulation has vertices along the line; shorter segments
                    // add none.
                    if (MathFunctions.GetDistTwoPts2D(Pnt1, Pnt2) > 5)
                    {
                        double[] Pnt3 = new double[3];
                        Pnt3[0] = arPoints[i];
                        Pnt3[1] = arPoints[i + 1];
                        Pnt3[2] = arPoints[i + 2];
                        double[] Pnt4 = new double[3];
                        Pnt4[0] = arPoints[i + 3];
                        Pnt4[1] = arPoints[i + 4];
                        Pnt4[2] = arPoints[i + 5];
                        PntDiv = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Pnt3, Pnt4, 0.2);
                        Point pt = new Point(PntDiv[0], PntDiv[1], PntDiv[2], br.Boundary);
                            // A point equal to one already in the list is not added again.
                            if (!PointsList.Contains(pt)) PointsList.Add(pt);

                        Pnt3 = new double[3];
                        Pnt3[0] = arPoints[i];
                        Pnt3[1] = arPoints[i + 1];
                        Pnt3[2] = arPoints[i + 2];
                        Pnt4 = new double[3];
                        Pnt4[0] = arPoints[i + 3];
                        Pnt4[1] = arPoints[i + 4];
                        Pnt4[2] = arPoints[i + 5];
                        PntDiv = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Pnt3, Pnt4, 0.4);
                        pt = new Point(PntDiv[0], PntDiv[1], PntDiv[2], br.Boundary);
                        if (!PointsList.Contains(pt)) PointsList.Add(pt);

                        Pnt3 = new double[3];
                        Pnt3[0] = arPoints[i];
                        Pnt3[1] = arPoints[i + 1];
                        Pnt3[2] = arPoints[i + 2];
                        Pnt4 = new double[3];
                        Pnt4[0] = arPoints[i + 3];
                        Pnt4[1] = arPoints[i + 4];
                        Pnt4[2] = arPoints[i + 5];
                        PntDiv = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Pnt3, Pnt4, 0.6);
                        pt = new Point(PntDiv[0], PntDiv[1], PntDiv[2], br.Boundary);
                        if (!PointsList.Contains(pt)) PointsList.Add(pt);

                        Pnt3 = new double[3];
                        Pnt3[0] = arPoints[i];
                        Pnt3[1] = arPoints[i + 1];
                        Pnt3[2] = arPoints[i + 2];
                        Pnt4 = new double[3];
                        Pnt4[0] = arPoints[i + 3];
                        Pnt4[1] = arPoints[i + 4];
                        Pnt4[2] = arPoints[i + 5];
                        PntDiv = MathFunctions.GetPointDividing_TwoPoints_in_MN_Ratio3D(Pnt3, Pnt4, 0.8);
                        pt = new Point(PntDiv[0], PntDiv[1], PntDiv[2], br.Boundary);
                        if (!PointsList.Contains(pt)) PointsList.Add(pt);
                    }
                }
            }
            if (bw.CancellationPending)
            {
                bw.ReportProgress(0, "Cancelling process.....");
                return;
            }
            // Retriangulates with the added breakline points before the breaklines are applied.
            TriangleList = TriangulatePoints(PointsList);
            foreach (object item in dsTerrainData.BreakLines.Rows)
            {
                TerrainData.BreakLinesRow br = (TerrainData.BreakLinesRow)item;
                if (bw.CancellationPending)
                {
                    bw.ReportProgress(0, "Cancelling process.....");
                    return;
                }
                // Rows flagged Ignore still added points above but are not applied as breaklines.
                if (!br.Ignore)
                {
                    string[] arrCoords = br.Coords.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    List<double> lstDblCoords = new List<double>();
                    foreach (string str in arrCoords)
                    {
                            double Coord = Convert.ToDouble(str);
                            lstDblCoords.Add(Coord);
                    }

                    double[] arPoints = lstDblCoords.ToArray();
                    // BreakLines receives the triangle and point lists by reference, so it may
                    // change or replace both before TerrainModal reads them.
                    BreakLines(arPoints, ref TriangleList, true, ref PointsList);
                }
            }
            bw.ReportProgress(80, "Generating the digital terrain modal");           
            // ScanRadius, Contours, Color, LayerName and ContourIntervel are passed to
            // TerrainModal together with the final triangles.
            TerrainModal(TriangleList, ScanRadius, Contours, Color, LayerName, ContourIntervel,bw);
            bw.ReportProgress(100, "Generated the digital terrain modal");
            // This check comes after the model has been generated, so a late cancel only changes
            // the final progress message.
            if (bw.CancellationPending)
            {
                bw.ReportProgress(0, "Cancelling process.....");
                return;
            }
            #endregion
        }
        #endregion
    }
}

/*
 * Reads a centre-line CSV into AutoCAD, cuts perpendicular sections across chosen plan linework,
 * and writes the offsets with their side slopes to a CSV; it also converts between lines, arcs and
 * lightweight polylines. OffsetsFromDrgPlan_mgd drives the work: it loads a station range through
 * a CenterLineDataFromFile overload, selects and flattens the linework, draws the centre line and
 * section lines, intersects them, and appends the results to a file. Every reader skips the first
 * (header) row and keys a dictionary by station, with values laid out as [X, Y, Z, LHS slope, RHS
 * slope] from columns 1–5. The command mixes the managed Transaction API with COM calls through
 * ThisDrawing, and the conversion helpers use only the COM objects.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using AutoCAD;
using TerrainLib;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        #region Coring Driven
        /// <summary>
        /// Interactive command that runs from the station prompts through drawing to the CSV
        /// output, all inside one transaction that is committed only at the end.
        /// </summary>
        public void OffsetsFromDrgPlan_mgd()
        {
            // Non-numeric text, or an empty reply from the InputBox, makes double.Parse throw, so
            // the command stops before anything is drawn.
            double StnFrom = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter Start Station location", "Station From", "58000"));
            double StnTo = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter End Station location", "Station From", "59500"));

            // Only the default name offered in the file dialog; the user may pick any other CSV.
            string centerLineCSV = @"CL Coordinates with Camber.csv";

            Dictionary<double, double[]> centerPointDict = new Dictionary<double, double[]>();
            // The four-argument overload shows the file dialog and keeps only rows whose station
            // lies in [StnFrom, StnTo]; the out parameter replaces the empty dictionary created
            // above.
            Point3dCollection centerLine = CenterLineDataFromFile(centerLineCSV, out centerPointDict, StnFrom, StnTo);

            // The first and last in-range points become the zoom and selection corners, so at
            // least one row must fall in the range or indexing centerLine fails.
            double[] minPtC = new double[] { centerLine[0].X, centerLine[0].Y, 0 };
            double[] maxPtC = new double[] { centerLine[centerLine.Count - 1].X, centerLine[centerLine.Count - 1].Y, 0 };

            // i counts centre-line points as they are visited; pt1 carries the previous point
            // forward so each section can be built on it.
            int i = 0;
            double[] pt1 = new double[] { 0, 0, 0 };
            double[] pt2 = new double[] { 0, 0, 0 };

            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;


            //Creat list to populate beta coordinates
            List<double[]> offCoordsLHS = new List<double[]>();
            List<double[]> offCoordsRHS = new List<double[]>();

            // Indexed in step with centerLine: stn[i - 1] is taken as the station of the point
            // before point i.
            List<double> stn = new List<double>(centerPointDict.Keys);

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Point3d minPt3d = new Point3d(minPtC);
                Point3d maxPt3d = new Point3d(maxPtC);

                List<string> layerSel = acLayersMultiList();
                // Returning here leaves the using block without Commit, so the transaction is
                // disposed and nothing is kept.
                if (layerSel.Count == 0) return;

                string[] dxfNames = { "LINE", "ARC", "LWPOLYLINE" };

                ThisDrawing.Application.ZoomWindow(minPtC, maxPtC);
                // Only LINE, ARC and LWPOLYLINE entities on the chosen layers inside the window
                // are picked up for intersecting.
                SelectionSet ss = ManagedCode.FilterSelectionSet(minPt3d, maxPt3d, layerSel, dxfNames);
                List<Entity> ssEnities = new List<Entity>();

                if (ss.Count != 0)
                    ThisDrawing.SendCommand("FLATTEN" + "\r" + "P" + "\r" + "No" + "\r" + "\r" + "\r");

                ThisDrawing.Regen(AcRegenType.acAllViewports);

                // Extents start at opposite extremes so the first bounding box replaces them.
                double xMin = double.MaxValue, yMin = double.MaxValue, xMax = double.MinValue, yMax = double.MinValue;
                
                if (ss != null)
                {
                    foreach (SelectedObject so in ss)
                    {
                        // Opened for write because each entity's linetype is reset to CONTINUOUS
                        // below.
                        DBObject obj = tr.GetObject(so.ObjectId, OpenMode.ForWrite) as DBObject;

                        Entity e = (Entity)obj;
                        e.Linetype = "CONTINUOUS";
                        AcadEntity acE = obj.AcadObject as AcadEntity;
                        ssEnities.Add(e);
                        object b1, b2;

                        // The COM bounding box comes back as two variant corners (lower-left,
                        // upper-right), which are cast to double[] to widen the running extents.
                        acE.GetBoundingBox(out b1, out b2);
                        if (xMin > ((double[])(b1))[0]) xMin = ((double[])(b1))[0];
                        if (yMin > ((double[])(b1))[1]) yMin = ((double[])(b1))[1];
                        if (xMax < ((double[])(b2))[0]) xMax = ((double[])(b2))[0];
                        if (yMax < ((double[])(b2))[1]) yMax = ((double[])(b2))[1];

                    }
                }

                ThisDrawing.Application.ZoomWindow(new double[] { xMin, yMin, 0 }, new double[] { xMax, yMax, 0 });


                // The 3D polyline keeps each point's elevation, while the section work below uses
                // flattened copies with Z = 0.
                Polyline3d centerLine3d = new Polyline3d();

                btr.AppendEntity(centerLine3d);
                tr.AddNewlyCreatedDBObject(centerLine3d, true);
                centerLine3d.Linetype = "CONTINUOUS";

                foreach (Point3d pt in centerLine)
                {
                    // The first point only starts the polyline. Each later point finishes the
                    // segment that builds the section at the previous point, so the last point in
                    // range gets no section lines.
                    if (i == 0)
                    {
                        PolylineVertex3d v1 = new PolylineVertex3d(pt);
                        centerLine3d.AppendVertex(v1);
                        tr.AddNewlyCreatedDBObject(v1, true);
                        centerLine3d.Linetype = "CONTINUOUS";

                        pt1 = new double[] { pt.X, pt.Y, pt.Z };
                    }
                    else
                    {
                        // pt2 is now the previous point, and point2 is its copy at Z = 0, which
                        // serves as the section origin.
                        pt2 = pt1;
                        double[] point2 = new double[] { pt2[0], pt2[1], 0 };

                        PolylineVertex3d v1 = new PolylineVertex3d(pt);
                        centerLine3d.AppendVertex(v1);
                        tr.AddNewlyCreatedDBObject(v1, true);

                        pt1 = new double[] { pt.X, pt.Y, pt.Z };

                        double ang = MathFunctions.GetAngleinRadiansOfLine2D(pt2, pt1) + (Math.PI / 2);
                        double[] pt2L = { pt2[0] + 30 * Math.Cos(ang), pt2[1] + 30 * Math.Sin(ang), 0 };
                        double[] pt2R = { pt2[0] - 30 * Math.Cos(ang), pt2[1] - 30 * Math.Sin(ang), 0 };

                        Line Lleft = new Line(new Point3d(point2), new Point3d(pt2L));
                        Line Lrite = new Line(new Point3d(point2), new Point3d(pt2R));

                        btr.AppendEntity(Lleft);
                        btr.AppendEntity(Lrite);
                        tr.AddNewlyCreatedDBObject(Lleft, true);
                        tr.AddNewlyCreatedDBObject(Lrite, true);

                        DBText txt = new DBText();
                        txt.Position = new Point3d(point2);
                        txt.Height = 0.5;
                        // The custom format puts the last three digits after a literal plus sign;
                        // station 58250 is labelled "58+250".
                        txt.TextString = stn[i - 1].ToString("#+000");
                        btr.AppendEntity(txt);
                        tr.AddNewlyCreatedDBObject(txt, true);

                        Point3dCollection ptLHS = new Point3dCollection();
                        Point3dCollection ptRHS = new Point3dCollection();
                        ptLHS.Add(new Point3d(point2));
                        ptLHS.Add(new Point3d(pt2L));
                        ptRHS.Add(new Point3d(point2));
                        ptRHS.Add(new Point3d(pt2R));

                        List<double> interPtOff = new List<double>();
                        List<double> interPtOn = new List<double>();

                        // IntersectWith with a plane works on the projections onto this Z-normal
                        // plane, so differences in elevation between the sections and the linework
                        // do not prevent hits; the zero pointers pass no subentity markers.
                        Plane plane = new Plane();
                        plane.Set(new Point3d(point2), new Vector3d(0, 0, 1));
                        var intPtRef = System.IntPtr.Zero;

                        if (ssEnities.Count != 0)
                        {
                            foreach (Entity e in ssEnities)
                            {
                                Point3dCollection intPt = new Point3dCollection();
                                Line l = (Line)Lleft;

                                l.IntersectWith(e, Intersect.OnBothOperands, plane, intPt, intPtRef, intPtRef);

                                if (intPt.Count != 0)
                                {
                                    foreach (Point3d p in intPt)
                                    {

                                        // Each hit is stored as its plan distance from the section
                                        // origin, rounded to 3 places; for example 12.34567
                                        // becomes 12.346.
                                        interPtOff.Add(Math.Round(MathFunctions.GetDistTwoPts2D(point2, p.ToArray()), 3));
                                    }
                                }
                            }

                            // Distances are sorted nearest first, then the station is placed at
                            // index 0, giving a row [station, d1, d2, …]. A row is added even when
                            // no entity is hit, as long as some entities were selected.
                            interPtOff.Sort();
                            interPtOff.Insert(0, stn[i - 1]);
                            double[] pts = interPtOff.ToArray();
                            offCoordsLHS.Add(pts);
                        }

                        // Same as the left side, using the right section line; these distances are
                        // later written as positive values.
                        if (ssEnities.Count != 0)
                        {
                            foreach (Entity e in ssEnities)
                            {
                                Point3dCollection intPt = new Point3dCollection();

                                Line l = (Line)Lrite;

                                l.IntersectWith(e, Intersect.OnBothOperands, plane, intPt, intPtRef, intPtRef);

                                if (intPt.Count != 0)
                                {
                                    foreach (Point3d p in intPt)
                                    {
                                        interPtOn.Add(Math.Round(MathFunctions.GetDistTwoPts2D(point2, p.ToArray()), 3));
                                    }
                                }
                            }

                            interPtOn.Sort();
                            interPtOn.Insert(0, stn[i - 1]);
                            double[] pts = interPtOn.ToArray();
                            offCoordsRHS.Add(pts);
                        }

                    }
                    i++;
                }

                string outPath = "Output Offsets with Slopes.csv";
                // FileSaveLocationCSV settles the output path; the writer is opened in append
                // mode, so running again adds rows to an existing file rather than replacing it.
                outPath = FileSaveLocationCSV(ref outPath);
                using (StreamWriter sw = new StreamWriter(outPath, true))
                {
                    // Two lines are written per station, LEFT then RIGHT, even when the station
                    // has no offsets row, such as the last point.
                    foreach (double stnt in stn)
                    {
                        double stnt2 = (double)stnt;
                        string valueL = "";
                        string valueR = "";

                        foreach (double[] offL in offCoordsLHS)
                        {
                            // Exact equality is used because row keys and stn values both come
                            // from the same dictionary keys.
                            if (offL[0] == stnt2)
                            {
                                for (int k = 1; k < offL.Length; k++)
                                {
                                    // Left offsets are negated and each is paired with the LHS
                                    // slope (value index 3); the percent format multiplies by 100,
                                    // so 0.025 is written as "2.500%".
                                    valueL += "," + ((-1) * offL[k]).ToString("#0.000") + "," + centerPointDict[stnt2][3].ToString("#0.000%");
                                }
                                break;
                            }
                        }
                        foreach (double[] offR in offCoordsRHS)
                        {
                            if (offR[0] == stnt2)
                            {
                                for (int k = 1; k < offR.Length; k++)
                                {
                                    valueR += "," + offR[k].ToString("#0.000") + "," + centerPointDict[stnt2][4].ToString("#0.000%");
                                }
                                break;
                            }
                        }
                        // A typical pair of rows: "58250.000,LEFT,-3.500,2.500%" and
                        // "58250.000,RIGHT,3.500,2.000%".
                        string writeln = stnt2.ToString("#0.000") + ",LEFT" + valueL;
                        sw.WriteLine(writeln);
                        writeln = stnt2.ToString("#0.000") + ",RIGHT" + valueR;
                        sw.WriteLine(writeln);
                    }
                }

                // If writing the file throws, this is never reached, so the drawn section lines
                // and labels are discarded along with the transaction.
                tr.Commit();
                System.Windows.Forms.MessageBox.Show("Done!");
            }
        }

        #endregion



        #region Data file - Station, Easting & Northing dict creator / reader
        /// <summary>
        /// Reads the from file comma delimited input to centre line (E,N) Pts and 
        /// creates a dictionary with STATION value as the key. The Polyline of the 
        /// CL is also created with the function 
        /// </summary>
        /// <param name="fPath">File containing all data in EACH LINE in the order - STATION,EASTING,NORTHING(X,Y),ELEVATION(Z,OPTIONAL),LHS SLOPE,RHS SLOPE</param>
        /// <param name="StnCoords">returns the Dict with STN as KEY and Point3d Collection as VALUE</param>
        /// <returns>Returns a Point3dColletion of the Centreline</returns>
        public Point3dCollection CenterLineDataFromFile(string fPath, out Dictionary<double, double[]> StnCoords, double StnFrom, double StnTo, out double[] MinPt, out double[] MaxPt, out List<double> polyCL)
        {
            // Reads without a dialog and also returns the plan bounding box and a flat XY list of
            // the in-range points.
            Point3dCollection centerLine = new Point3dCollection();
            StnCoords = new Dictionary<double, double[]>();
            // If no row falls in the range, MinPt and MaxPt keep these extreme values.
            MinPt = new double[] { double.MaxValue, double.MaxValue, 0 };
            MaxPt = new double[] { double.MinValue, double.MinValue, 0 };

            #region new block
            // Coordinates are stored as flat pairs: two points give [x0, y0, x1, y1].
            polyCL = new List<double>();

            // For an empty path nothing is read, and every output stays empty.
            if (fPath != "")
            {

                int j = 0;
                using (StreamReader sr = new StreamReader(fPath, false))
                {
                    string line = "";
                    while ((line = sr.ReadLine()) != null)
                    {
                        string[] items = line.Split(',');
                        // j == 0 is the header row, which is skipped without being parsed.
                        if (j != 0)
                        {
                            // Both ends are inclusive, so with 58000 and 59500 the rows at exactly
                            // those stations are kept.
                            if (Convert.ToDouble(items[0]) >= StnFrom && Convert.ToDouble(items[0]) <= StnTo)
                            {


                                double[] pt = { Convert.ToDouble(items[1]), Convert.ToDouble(items[2]), Convert.ToDouble(items[3]) };
                                double[] pt2 = { Convert.ToDouble(items[1]), Convert.ToDouble(items[2]), Convert.ToDouble(items[3]), Convert.ToDouble(items[4]), Convert.ToDouble(items[5]) };
                                StnCoords.Add(Convert.ToDouble(items[0]), pt2);

                                centerLine.Add(new Point3d(pt));

                                polyCL.Add(pt[0]);
                                polyCL.Add(pt[1]);

                                if (MinPt[0] > pt[0]) MinPt[0] = pt[0];
                                if (MinPt[1] > pt[1]) MinPt[1] = pt[1];
                                if (MaxPt[0] < pt[0]) MaxPt[0] = pt[0];
                                if (MaxPt[1] < pt[1]) MaxPt[1] = pt[1];

                            }
                        }
                        j++;
                    }
                }
            }

            #endregion
            return centerLine;
        }

        /// <summary>
        /// Same parsing and station filter as the reader above, but the file is chosen in a dialog;
        /// a cancelled dialog leaves fPath as passed in, and that path is still opened.
        /// </summary>
        public Point3dCollection CenterLineDataFromFile(string fPath, out Dictionary<double, double[]> StnCoords, double StnFrom, double StnTo)
        {
            Point3dCollection centerLine = new Point3dCollection();
            StnCoords = new Dictionary<double, double[]>();

            #region old block
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Title = "Get CSV file with Station, X, Y, Z, LHS Slope, RHS Slope ";
                ofd.Filter = "Comma-separated values(*.CSV)|*.csv";

                // Pre-fills the dialog with the caller's name; a relative name like the command's
                // default is opened relative to the current directory if the dialog is cancelled.
                ofd.FileName = fPath;

                if (ofd.ShowDialog() == DialogResult.OK)
                    fPath = ofd.FileName;

                int j = 0;
                using (StreamReader sr = new StreamReader(fPath, false))
                {
                    string line = "";
                    while ((line = sr.ReadLine()) != null)
                    {
                        string[] items = line.Split(',');
                        if (j != 0)
                        {
                            // Inclusive range test, the same as in the seven-argument overload.
                            if (Convert.ToDouble(items[0]) >= StnFrom && Convert.ToDouble(items[0]) <= StnTo)
                            {
                                double[] pt = { Convert.ToDouble(items[1]), Convert.ToDouble(items[2]), Convert.ToDouble(items[3]) };
                                double[] pt2 = { Convert.ToDouble(items[1]), Convert.ToDouble(items[2]), Convert.ToDouble(items[3]), Convert.ToDouble(items[4]), Convert.ToDouble(items[5]) };
                                // A duplicate station in the range throws here, aborting the read.
                                StnCoords.Add(Convert.ToDouble(items[0]), pt2);

                                centerLine.Add(new Point3d(pt));
                            }
                        }
                        j++;
                    }
                }
            }

            #endregion
            return centerLine;
        }

        /// <summary>
        /// Reads the given path directly with no dialog and no station filter, keeping every data
        /// row after the header.
        /// </summary>
        public Point3dCollection CenterLineDataFromFilefromLane(string fPath, out Dictionary<double, double[]> StnCoords)
        {
            Point3dCollection centerLine = new Point3dCollection();
            StnCoords = new Dictionary<double, double[]>();

            int j = 0;
            using (StreamReader sr = new StreamReader(fPath, false))
            {
                string line = "";
                while ((line = sr.ReadLine()) != null)
                {
                    string[] items = line.Split(',');
                    if (j != 0)
                    {
                        double[] pt = { Convert.ToDouble(items[1]), Convert.ToDouble(items[2]), Convert.ToDouble(items[3]) };
                        double[] pt2 = { Convert.ToDouble(items[1]), Convert.ToDouble(items[2]), Convert.ToDouble(items[3]), Convert.ToDouble(items[4]), Convert.ToDouble(items[5]) };
                        // Every row must have a distinct station and at least six numeric fields.
                        StnCoords.Add(Convert.ToDouble(items[0]), pt2);

                        centerLine.Add(new Point3d(pt));
                    }
                    j++;
                }
            }

            return centerLine;
        }

        /// <summary>
        /// Dialog-based like the four-argument overload but unfiltered, so every data row after the
        /// header is loaded.
        /// </summary>
        public Point3dCollection CenterLineDataFromFile(string fPath, out Dictionary<double, double[]> StnCoords)
        {
            Point3dCollection centerLine = new Point3dCollection();
            StnCoords = new Dictionary<double, double[]>();

            #region old block
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Title = "Get CSV file with Station, X, Y, Z, LHS Slope, RHS Slope ";
                ofd.Filter = "Comma-separated values(*.CSV)|*.csv";

                ofd.FileName = fPath;

                if (ofd.ShowDialog() == DialogResult.OK)
                    fPath = ofd.FileName;

                int j = 0;
                using (StreamReader sr = new StreamReader(fPath, false))
                {
                    string line = "";
                    while ((line = sr.ReadLine()) != null)
                    {
                        string[] items = line.Split(',');
                        if (j != 0)
                        {
                            double[] pt = { Convert.ToDouble(items[1]), Convert.ToDouble(items[2]), Convert.ToDouble(items[3]) };
                            double[] pt2 = { Convert.ToDouble(items[1]), Convert.ToDouble(items[2]), Convert.ToDouble(items[3]), Convert.ToDouble(items[4]), Convert.ToDouble(items[5]) };
                            // A repeated station anywhere in the file makes Dictionary.Add throw.
                            StnCoords.Add(Convert.ToDouble(items[0]), pt2);

                            centerLine.Add(new Point3d(pt));
                        }
                        j++;
                    }
                }
            }

            #endregion
            return centerLine;
        }

        #endregion


        #region Entity conversions
        /// <summary>
        /// Creates a new two-vertex lightweight polyline over the line and leaves the original line
        /// in the drawing.
        /// </summary>
        private AcadLWPolyline LineToPolyline(AcadLine line)
        {
            AcadLWPolyline lw = null;
            // Only X and Y are taken, so the start and end elevations are dropped.
            double[] vertCoords = new double[] { ((double[])line.StartPoint)[0], ((double[])line.StartPoint)[1], ((double[])line.EndPoint)[0], ((double[])line.EndPoint)[1] };

            lw = ThisDrawing.ModelSpace.AddLightWeightPolyline(vertCoords);
            lw.Layer = line.Layer;
            lw.Linetype = line.Linetype;
            lw.LinetypeScale = line.LinetypeScale;

            return lw;
        }

        /// <summary>
        /// Changes the polyline in place and returns the same object cast to AcadLWPolyline.
        /// </summary>
        private static AcadLWPolyline NormaliseLWPolyline_withNegativeZ_Direction(AcadEntity ae, double dir)
        {
            AcadLWPolyline lw = (AcadLWPolyline)ae;

            double[] points = (double[])lw.Coordinates;

            // Coordinates are XY pairs, so half the array length is the vertex count, one bulge
            // per vertex.
            for (int i = 0; i < points.Length / 2; i++)
            {
                // Each bulge is multiplied by −dir: with dir = 1 a bulge of 0.5 becomes −0.5 (arc
                // sense reversed), and with dir = −1 it stays 0.5.
                lw.SetBulge(i, -1 * dir * lw.GetBulge(i));
            }

            lw.Layer = ae.Layer;
            lw.Linetype = ae.Linetype;
            lw.LinetypeScale = ae.LinetypeScale;
            return lw;
        }

        /// <summary>
        /// Replaces the arc with a new one of the same centre, radius and sweep, deleting the
        /// original.
        /// </summary>
        private static AcadArc NormaliseARC_withNegativeZ_Direction(AcadArc arc)
        {
            // A temporary line from the centre to the start point supplies the start direction as
            // l.Angle.
            AcadLine l = ThisDrawing.ModelSpace.AddLine(arc.Center, arc.StartPoint);
            // The new arc ends where the old one started. For a start at 30° and a 60° sweep, it
            // runs counterclockwise from −30° to 30°.
            AcadArc a = ThisDrawing.ModelSpace.AddArc(arc.Center, arc.Radius, l.Angle - arc.TotalAngle, l.Angle);
            a.Layer = arc.Layer;
            a.Linetype = arc.Linetype;
            a.LinetypeScale = arc.LinetypeScale;

            // Both the helper line and the source arc are removed, so callers must switch to the
            // returned arc.
            l.Delete();
            arc.Delete();

            return a;

        }

        /// <summary>
        /// Builds a single-segment polyline from the arc's end points, leaving the arc itself in
        /// the drawing.
        /// </summary>
        private AcadLWPolyline ArcToPolyine(AcadArc arc)
        {
            AcadLWPolyline lw = null;
            double a = arc.TotalAngle;

            double[] vertCoords = new double[] { ((double[])arc.StartPoint)[0], ((double[])arc.StartPoint)[1], ((double[])arc.EndPoint)[0], ((double[])arc.EndPoint)[1] };
            lw = ThisDrawing.ModelSpace.AddLightWeightPolyline(vertCoords);

            // The bulge is set to the tangent of a quarter of the included angle. For a 90 degree arc (PI/2) this
            // is about 0.4142.
            lw.SetBulge(0, MathFunctions.ArcToBulge(arc.TotalAngle));

            lw.Layer = arc.Layer;
            lw.Linetype = arc.Linetype;
            lw.LinetypeScale = arc.LinetypeScale;
            return lw;
        }

        /// <summary>
        /// Rebuilds an arc from the first segment of a polyline; with more than two vertices it
        /// warns and still uses only vertices 0 and 1.
        /// </summary>
        private AcadArc PolyineToArc(AcadLWPolyline lw)
        {
            if (!(((double[])lw.Coordinates).Length == 2 * (2)))
            {
                System.Windows.Forms.MessageBox.Show("More vertices than TWO to convert!");
            }
            AcadArc a = null;
            // Four times the arctangent of the bulge gives back the included angle used by ArcToPolyine.
            double varBulge = MathFunctions.GetArcAngle(lw.GetBulge(0));

            // Vertex coordinates are flattened to Z = 0 so the chord length below is measured in
            // plan.
            double[] pt1 = new double[3] { ((double[])lw.get_Coordinate(0))[0], ((double[])lw.get_Coordinate(0))[1], 0 }; //arc.StartPoint
            double[] pt2 = new double[3] { ((double[])lw.get_Coordinate(1))[0], ((double[])lw.get_Coordinate(1))[1], 0 };//arc.EndPoint
            double[] ptM = new double[3] { (pt1[0] + pt2[0]) / 2, ((pt1[1] + pt2[1]) / 2), 0 };
            double ang = MathFunctions.GetAngleinRadiansOfLine2D(pt1, pt2);

            // The radius comes from MathFunctions.GetArcRadius, given the chord length and the
            // included angle.
            double varRad = MathFunctions.GetArcRadius(MathFunctions.GetDistanceBetweenTwo3DPoints(pt1, pt2), varBulge);
            // The centre lies from pt1 at (π/2 − θ/2) off the chord direction, the base angle of
            // the isosceles centre–chord triangle. For θ = π that offset is 0 and the radius is
            // half the chord, so the centre is the chord midpoint.
            double[] ptArcCentre = new double[] { pt1[0] + varRad * Math.Cos(ang + (Math.PI / 2 - varBulge / 2)), pt1[1] + varRad * Math.Sin(ang + (Math.PI / 2 - varBulge / 2)), 0 };

            // The arc is drawn counterclockwise from the centre-to-pt1 direction to the
            // centre-to-pt2 direction, with the polyline's layer and linetype copied onto it.
            a = ThisDrawing.ModelSpace.AddArc(ptArcCentre, varRad, MathFunctions.GetAngleinRadiansOfLine2D(ptArcCentre, pt1), MathFunctions.GetAngleinRadiansOfLine2D(ptArcCentre, pt2));
            a.Layer = lw.Layer;
            a.Linetype = lw.Linetype;
            a.LinetypeScale = lw.LinetypeScale;
            return a;
        }

        #endregion
    }
}

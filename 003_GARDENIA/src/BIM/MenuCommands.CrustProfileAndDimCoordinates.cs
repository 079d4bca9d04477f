/*
 * These AutoCAD commands work on crust polylines drawn per station, where each station layer name
 * must parse as a number. CrustProfileToTextFile records the polylines on a picked layer inside
 * each selected boundary in xmlDataSet.PavementLayers, classifies each as LEFT, RIGHT or CENTER
 * against a picked point, and appends their coordinates, relative to that point, to a CSV file.
 * PLOT2PLAN collects left and right crust-top polylines and centerline points tagged with
 * "AECCUTFILL" XData, and FRLtoPlan turns each cross-section into a 3D polyline in plan that is
 * written into a new drawing. DimCoordinates reads the first DimCoOrdinates settings row and, for
 * each station, labels chosen nodes with multileaders showing easting and northing, through
 * CalculateCoordinatesForDesiredOffset and SetLeaderForCoordinates. GridCenterPointLevel fills the
 * GridCenterPointLevels cache for every station on its first call and then answers from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Autodesk.AutoCAD.Runtime;
using AutoCAD;
using System.Windows.Forms;
using System.Data;
using Autodesk.AutoCAD.Geometry;
using System.IO;
using GARDENIA.BIM.FormClasses;
using GARDENIA.BIM;
using TerrainLib;
using ColorIndex;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        /// <summary>
        /// Rows gathered here stay in PavementLayers across boundaries, and the CSV is opened in
        /// append mode, so each run adds to any file already at the chosen path.
        /// </summary>
        [CommandMethod("CrustProfileToTextFile")]
        public void CrustProfileToTextFile()
        {
            bool isError = false;

            // cpVector stays all zeros and serves as the origin: moving a polyline from p to it
            // shifts the picked center point to (0,0,0), so vertex (97,52) with p=(100,50,0) is
            // written as (-3,2).
            double[] cpVector = new double[3];

            object pkgPnt, pkgVar;
            string sPrompt;
            bool isESC;

            try
            {
                DialogResult changeLayer = MessageBox.Show("Select Crust Objects LAYER. \nDo you wish to proceed?. ", "", MessageBoxButtons.YesNo);

                if (changeLayer == DialogResult.No) return;

                BoundaryCheck();

                sPrompt = "Select CRUST Objects LAYER";
                // Only the layer of the picked entity is used; that layer name is the filter for
                // the polylines in every boundary below.
                ThisDrawing.Utility.GetEntity(out pkgPnt, out pkgVar, sPrompt);
                MessageBox.Show("Crust Objects LAYER selected in the previous prompt == " + ThisDrawing.Layers.Item(((AcadEntity)pkgPnt).Layer).Name +
                                "\nNext prompt for selection of LOCAL BOUNDARY");

                isESC = false;
                // isESC comes back through ref and is checked before aSS is read, so a cancelled
                // selection leaves the command without touching the set.
                AcadSelectionSet aSS = EnclosingBoundary(ref isESC);
                if (isESC)
                {
                    return;
                }
                if (aSS.Count == 0)
                {
                    MessageBox.Show("No Objects to proceed, program exiting!");
                    return;
                }

                MessageBox.Show("There are " + aSS.Count + " Templates to proceed, program reads all of them!");

                // Each entity in the boundary set is a separate template, with its own polyline
                // selection and its own picked center point.
                foreach (AcadEntity ent in aSS)
                {
                    AcadSelectionSet ss = null;
                    string ln = ThisDrawing.Layers.Item(((AcadEntity)pkgPnt).Layer).Name;
                    string et = "LWPOLYLINE";
                    // ss is filled through the ref argument with LWPOLYLINE entities on layer ln
                    // that lie within ent; ss.Count is read below, so it has to come back
                    // non-null.
                    QuickSelect_ObjectBoundary(ln, et, ent, ref ss, "SSTDO", true);

                    double[] p = PointfromEditor("Pick CENTER POINT of the LEFT & RIGHT CRUSTs");
                    double[] pRefNP = new double[] { p[0], p[1] - 10, p[2] };

                    if (ss.Count != 0)
                    {
                        List<AcadEntity> aLst = new List<AcadEntity>();

                        int cnt = 0;
                        object aMin = null, aMax = null;
                        string aPos = "";
                        foreach (AcadEntity entLW in ss)
                        {
                            aLst.Add(entLW);
                            cnt++;
                            entLW.GetBoundingBox(out aMin, out aMax);
                            // The comparisons are strict, so a box entirely left of p.x is LEFT,
                            // entirely right is RIGHT, and one that straddles or touches p.x is
                            // CENTER; with p.x=10, a box from 2 to 8 is LEFT, 12 to 20 is RIGHT,
                            // and 5 to 15 or 10 to 14 is CENTER.
                            if (((double[])aMin)[0] < p[0] && ((double[])aMax)[0] < p[0])
                            {
                                aPos = "LEFT";
                            }
                            else if (((double[])aMin)[0] > p[0] && ((double[])aMax)[0] > p[0])
                            {
                                aPos = "RIGHT";
                            }
                            else
                            {
                                aPos = "CENTER";
                            }
                            // Rows are keyed "Assembly:n", where n counts polylines from 1 inside
                            // this boundary only. A row whose name already exists (from an
                            // earlier template) is replaced by this polyline's position, handle
                            // and area.
                            DataRow[] dr = xmlDataSet.PavementLayers.Select("Name='Assembly:" + cnt + "'");
                            if (dr.Length != 0)
                                xmlDataSet.PavementLayers.Rows.Remove(dr[0]);
                            xmlDataSet.PavementLayers.AddPavementLayersRow(
                                "Assembly:" + cnt,
                                aPos.ToString(),
                                entLW.Handle,
                                Math.Round(((AcadLWPolyline)entLW).Area, 3));

                        }

                        // The drawing is zoomed to the boundary or to its full extent before the
                        // CrustObjectNames dialog appears, and the file is written only when that
                        // dialog returns OK.
                        CrustObjectNames frm = new CrustObjectNames();
                        frm.TopMost = true;
                        if (IsBoundary)
                            ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT);
                        else
                            ThisDrawing.Application.ZoomAll();
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            string saveFileLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PavementAssemblyComponents.csv");
                            // The default path under My Documents goes in by ref, and the method's
                            // return value becomes the path that is actually used.
                            saveFileLocation = FileSaveLocationCSV(ref saveFileLocation);
                            StreamWriter sw = new StreamWriter(saveFileLocation, true);
                            using (sw)
                            {
                                // Every row with a non-blank Name is written, including rows left
                                // from earlier templates, as three lines: the name, the position,
                                // and the comma-joined coordinates.
                                foreach (DataRow cr in xmlDataSet.PavementLayers.Rows)
                                {
                                    if (cr["Name"].ToString().Trim() != string.Empty)
                                    {
                                        string hndl = cr["Handle"].ToString();
                                        AcadLWPolyline alw = (AcadLWPolyline)ThisDrawing.HandleToObject(hndl);

                                        sw.WriteLine(cr["Name"].ToString());
                                        sw.WriteLine(cr["Position"].ToString());
                                        // The polyline is moved into the frame of the picked point
                                        // only while its coordinates are read; the move at the end
                                        // of this block puts it back at its drawing position.
                                        alw.Move(p, cpVector);

                                        double[] coords = (double[])alw.Coordinates;

                                        string strcoords = "";
                                        foreach (double a in coords)
                                        {
                                            // LWPolyline Coordinates is a flat x,y list, and each
                                            // value gets four decimals, so -3 becomes "-3.0000".
                                            strcoords = strcoords + a.ToString("#0.0000") + ",";
                                        }
                                        // The final character is the trailing comma left by the
                                        // loop above.
                                        sw.WriteLine(strcoords.Remove(strcoords.Length - 1, 1));

                                        alw.Move(cpVector, p);

                                    }

                                }
                            }

                            MessageBox.Show("Crust profile written to File at :" + saveFileLocation);
                        }

                    }
                }

            }
            catch (System.Exception ex)
            {
                // Any exception ends the loop, so later boundaries are not processed; the log
                // receives the date, a fixed "Layer: " label and the exception text.
                isError = true;

                StreamWriter log = new StreamWriter(ErrorLogPath, true);

                using (log)
                {
                    log.WriteLine(DateTime.Now.ToLongDateString());
                    log.WriteLine("Layer: ");
                    log.WriteLine(ex.ToString());
                }
            }


            if (isError)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
        }

        [CommandMethod("PLOT2PLAN")]
        public void PLOT2PLAN()
        {
            bool isError = false;

            try
            {
                // The new drawing receives the plan polylines, and ThisDrawing is made active
                // again straight away so that the selections below run on the source drawing.
                AcadDocument newDoc = objACAD.Documents.Add("acad.dwt");
                objACAD.ActiveDocument = ThisDrawing;

                // y1 is passed to FRLtoPlan as dReal; being 0, it makes the first vertex level of
                // each cross-section the datum.
                double y1 = 0.0;
                // The sorted station values are the keys into lhs, rhs and cls; a station with no
                // left or right polyline makes the dictionary lookup in the loop throw, which the
                // catch logs.
                List<double> lyrs = StationLayersSortedList();

                Dictionary<double, AcadLWPolyline> lhs = new Dictionary<double, AcadLWPolyline>();
                Dictionary<double, AcadLWPolyline> rhs = new Dictionary<double, AcadLWPolyline>();
                Dictionary<double, double[]> cls = new Dictionary<double, double[]>();

                AcadSelectionSet ss = null;
                ss = FilterXDataEntities("AECCUTFILL", "CrustTopL");

                foreach (AcadLWPolyline alw in ss)
                {
                    // Layer names are converted to double, so a non-numeric layer name or two
                    // CrustTopL polylines on the same station makes this line throw.
                    lhs.Add(Convert.ToDouble(alw.Layer), alw);
                }

                ss = FilterXDataEntities("AECCUTFILL", "CrustTopR");
                foreach (AcadLWPolyline alw in ss)
                {
                    rhs.Add(Convert.ToDouble(alw.Layer), alw);
                }


                ss = FilterXDataEntities("AECCUTFILL", "CL");
                foreach (AcadLWPolyline alw in ss)
                {
                    object code;
                    object data;

                    alw.GetXData("AECCUTFILL", out code, out data);

                    // Element 8 of the XData values holds the centerline point as a double array,
                    // later read as x, y and z.
                    cls.Add(Convert.ToDouble(alw.Layer), (double[])((object[])data)[8]);
                }

                foreach (double lyr in lyrs)
                {
                    double ly = (double)lyr;

                    List<double> polyline = new List<double>();

                    // dir gives the sign of the offset along the section direction in FRLtoPlan:
                    // -1 for the left crust and 1 for the right.
                    short dir = -1;

                    AcadLWPolyline alw = lhs[ly];

                    polyline = FRLtoPlan(y1, lyrs, cls, alw, dir);

                    // Add3DPoly takes a flat x,y,z list, which is the form FRLtoPlan builds.
                    newDoc.ModelSpace.Add3DPoly(polyline.ToArray());

                    dir = 1;
                    alw = rhs[ly];

                    polyline = FRLtoPlan(y1, lyrs, cls, alw, dir);

                    newDoc.ModelSpace.Add3DPoly(polyline.ToArray());
                }


                SaveFileDialog op1 = new SaveFileDialog();

                op1.Filter = "Autocad Drawing Files(*.dwg)|*.dwg";
                op1.FileName = "Plot2Plan";

                // When the dialog is cancelled, the new drawing remains open and unsaved, and
                // "Done!" is still shown.
                if (op1.ShowDialog() == DialogResult.OK)
                {
                    newDoc.SaveAs(op1.FileName,
                        System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                }


            }
            catch (System.Exception ex)
            {
                isError = true;

                StreamWriter log = new StreamWriter(ErrorLogPath, true);

                using (log)
                {
                    log.WriteLine(DateTime.Now.ToLongDateString());
                    log.WriteLine("Layer: ");
                    log.WriteLine(ex.ToString());
                    log.WriteLine(ex.TargetSite);
                    log.WriteLine(ex.Source);

                }
            }


            if (isError)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done!");
        }

        /// <summary>
        /// lwp is a cross-section whose x values are offsets and whose y values are levels; the
        /// result is a flat x,y,z list that starts at the station's centerline point and holds one
        /// plan point for each later vertex.
        /// </summary>
        List<double> FRLtoPlan(double dReal, List<double> lyrs, Dictionary<double, double[]> CLs, AcadLWPolyline lwp, short Dir)
        {


            List<double> polyline = new List<double>();


            double[] clPoints = (double[])lwp.Coordinates;

            double lyr = Convert.ToDouble(lwp.Layer);

            // dRealArr[1] is the first vertex level minus dReal, so the levels below are measured
            // from the first vertex when dReal is 0.
            double[] dRealArr = new double[] { clPoints[0], clPoints[1] - dReal, 0.0 };

            // i steps over the x index of each vertex except the last and produces the point for
            // vertex i+2; with four vertices (eight values), i is 0, 2 and 4.
            for (int i = 0; i < clPoints.Length - 2; i = i + 2)
            {
                double[] clPrevPnt = null;
                double[] clCrntPnt = null;
                double[] clNextPnt = null;

                double xAngle = 0;

                // The neighbouring centerline points depend only on the station, not on i, so
                // every vertex of one section is placed along the same direction.
                if (lyrs.IndexOf(Convert.ToDouble(lyr)) != 0)
                {
                    clPrevPnt = CLs[lyrs[lyrs.IndexOf(lyr) - 1]];
                }
                clCrntPnt = CLs[lyr];

                if (lyrs.IndexOf(lyr) != lyrs.Count - 1)
                {
                    clNextPnt = CLs[lyrs[lyrs.IndexOf(lyr) + 1]];
                }
                double angle1 = 0, angle2 = 0, bisector = 0;

                if (clPrevPnt != null && clNextPnt != null)
                {
                    angle1 = MathFunctions.GetSlopeOfLine2D(clPrevPnt, clCrntPnt);

                    angle2 = MathFunctions.GetSlopeOfLine2D(clCrntPnt, clNextPnt);

                    // The slopes are multiplied by π/180 before bisecting, so they are used as
                    // degrees, while the end-station cases below take an angle in radians directly
                    // and turn it a quarter turn.
                    bisector = MathFunctions.GetBisectionAngleofTwoLines(angle1 * Math.PI / 180, angle2 * Math.PI / 180);

                    xAngle = bisector;

                }
                else if (clPrevPnt != null && clNextPnt == null)
                {
                    xAngle = MathFunctions.GetAngleinRadiansOfLine2D(clPrevPnt, clCrntPnt) - Math.PI / 2;
                }
                else
                {
                    xAngle = MathFunctions.GetAngleinRadiansOfLine2D(clCrntPnt, clNextPnt) - Math.PI / 2;
                }

                double[] pnt1 = new double[3];
                double rate = 0.0;

                if (i == 0)
                {
                    polyline.Add(clCrntPnt[0]);
                    polyline.Add(clCrntPnt[1]);
                    polyline.Add(clCrntPnt[2]);
                }

                // The plan distance is the horizontal offset of vertex i+2 from the first vertex,
                // signed by Dir; with x0=0, x=3.5, xAngle=0 and Dir=-1, the point lies at
                // CL.x-3.5, CL.y.
                polyline.Add(clCrntPnt[0] + (Dir * Math.Abs(clPoints[i + 2] - clPoints[0]) * Math.Cos(xAngle)));
                polyline.Add(clCrntPnt[1] + (Dir * Math.Abs(clPoints[i + 2] - clPoints[0]) * Math.Sin(xAngle)));

                //Calculate Rate and Store it!
                if (Math.Round(clPoints[i + 2] - clPoints[i], 3) != 0)
                {
                    rate = (clPoints[i + 3] - clPoints[i + 1]) / (clPoints[i + 2] - clPoints[i]);
                }


                // With a non-zero run, this works out to CL z plus the level of vertex i+2 minus
                // the first level; with y0=100, y_i=100.2, y_next=100.05 and CL z=50 it gives
                // 50+0.2-0.15=50.05.
                polyline.Add(clCrntPnt[2] + clPoints[i + 1] - dRealArr[1] + (rate * (clPoints[i + 2] - clPoints[i])));
            }
            return polyline;
        }
        [CommandMethod("DimCoordinates")]
        public void DimCoordinates()
        {
            // The command entry opens the settings dialog (IsAuto false) and uses the
            // custom-sorted station list.
            DimCoordinates(false);

        }
        public void DimCoordinates(bool IsAuto)
        {
            List<double> lyrs = StationLayersCustomSortedList();
            DimCoordinates(IsAuto, lyrs);
        }
        public void DimCoordinates(bool IsAuto, List<double> lyrs)
        {
            string fileSavePath = "";
            if (!IsAuto)
            {
                AutoDimensions dim = new AutoDimensions(4);
                // Only OK continues; cancelling the dialog places no leaders.
                if (dim.ShowDialog() == DialogResult.OK)
                {
                    fileSavePath = "";
                }
                else return;
            }

            if (xmlDataSet.DimCoOrdinates.Rows.Count == 0)
            {
                // A default row is added when the table is empty, so the Rows[0] read below always
                // finds a row.
                xmlDataSet.DimCoOrdinates.AddDimCoOrdinatesRow(1, 0, 5, 45, 0.5,
                    90, 0, "2", "Standard", 0, 1);
            }
            DimSettings.DimCoOrdinatesRow dr = (DimSettings.DimCoOrdinatesRow)xmlDataSet.DimCoOrdinates.Rows[0];

            string IsBothDirs = "";
            // Any IsBothDirsID other than 0, 1 or 2 leaves IsBothDirs empty, so the switch matches
            // no case and no leaders are placed, yet the success message is still shown.
            if (dr.IsBothDirsID == 0) IsBothDirs = "BOTH";
            else if (dr.IsBothDirsID == 1) IsBothDirs = "LEFT";
            else if (dr.IsBothDirsID == 2) IsBothDirs = "RIGHT";

            bool isError = false;

            double dReal = 0.0;
            double[] dRealArr = new double[3];

            AcadSelectionSet ssl = null;
            AcadSelectionSet ssr = null;
            string nodeVals = "";
            double distVal = 0.0;

            try
            {
                double leaderLength = dr.Length;
                // Leader and text angles are stored in degrees and converted to radians here.
                double leaderAngle = (dr.Angle * Math.PI) / 180;
                double textHeight = dr.Heigth;
                double textRotation = ((dr.Rotation) * Math.PI) / 180;
                string textStyle = dr.StyleVal;

                foreach (double val in lyrs)
                {
                    double lyr = (double)val;

                    // The station key uses three decimals, so 1250.5 becomes "1250.500", and this
                    // string is the filter passed to FilterXDataEntities.
                    string skey = lyr.ToString("#0.000");

                    switch (IsBothDirs)
                    {
                        case "LEFT":

                            ssl = FilterXDataEntities("AECCUTFILL", "CrustTopL", skey);

                            double[] leftcoords = (double[])((AcadLWPolyline)ssl.Item(0)).Coordinates;

                            int numOfNodesintheObject = leftcoords.Length / 2;

                            nodeVals = dr.NodeVal;

                            distVal = dr.Distance;

                            foreach (string num in nodeVals.Split(','))
                            {
                                // NodeVal holds comma-separated node numbers counted from 1; text
                                // that is not a number makes int.Parse throw, which the catch
                                // logs.
                                int userVal = int.Parse(num);

                                if (userVal == 0)
                                {
                                    // This return leaves the whole command, so leaders placed for
                                    // earlier stations stay and no final message appears.
                                    MessageBox.Show("0 Node NOT Allowed. Instead use 1 for the FIRST NODE!");
                                    return;
                                }
                                // This converts a node number to the index of its x in the flat
                                // coordinate array: node 1 gives 0 and node 3 gives 4.
                                userVal = userVal * 2 - 2;

                                CalculateCoordinatesForDesiredOffset(leaderLength, leaderAngle, textHeight, textRotation, textStyle,
                                   ref dReal, ref dRealArr, lyrs, ssl, distVal, userVal, "CrustTopL");

                            }
                            break;

                        case "RIGHT":

                            ssr = FilterXDataEntities("AECCUTFILL", "CrustTopR", skey);

                            double[] rightcoords = (double[])((AcadLWPolyline)ssr.Item(0)).Coordinates;

                            numOfNodesintheObject = rightcoords.Length / 2;

                            nodeVals = dr.NodeVal;

                            distVal = dr.Distance;

                            foreach (string num in nodeVals.Split(','))
                            {
                                int userVal = int.Parse(num);

                                if (userVal == 0)
                                {
                                    MessageBox.Show("0 Node NOT Allowed. Instead use 1 for the FIRST NODE!");
                                    return;
                                }
                                userVal = userVal * 2 - 2;

                                CalculateCoordinatesForDesiredOffset(leaderLength, leaderAngle, textHeight, textRotation, textStyle,
                                   ref dReal, ref dRealArr, lyrs, ssr, distVal, userVal, "CrustTopR");

                            }
                            break;

                        case "BOTH":
                            ssl = FilterXDataEntities("AECCUTFILL", "CrustTopL", skey);

                            leftcoords = (double[])((AcadLWPolyline)ssl.Item(0)).Coordinates;

                            numOfNodesintheObject = leftcoords.Length / 2;

                            nodeVals = dr.NodeVal;

                            distVal = dr.Distance;

                            foreach (string num in nodeVals.Split(','))
                            {
                                int userVal = int.Parse(num);

                                if (userVal == 0)
                                {
                                    MessageBox.Show("0 Node NOT Allowed. Instead use 1 for the FIRST NODE!");
                                    return;
                                }
                                userVal = userVal * 2 - 2;

                                CalculateCoordinatesForDesiredOffset(leaderLength, leaderAngle, textHeight, textRotation, textStyle,
                                   ref dReal, ref dRealArr, lyrs, ssl, distVal, userVal, "CrustTopL");

                            }


                            // The right side reuses the node list and distance read for the left
                            // side.
                            ssr = FilterXDataEntities("AECCUTFILL", "CrustTopR", skey);

                            foreach (string num in nodeVals.Split(','))
                            {
                                int userVal = int.Parse(num);

                                if (userVal == 0)
                                {
                                    MessageBox.Show("0 Node NOT Allowed. Instead use 1 for the FIRST NODE!");
                                    return;
                                }
                                userVal = userVal * 2 - 2;

                                CalculateCoordinatesForDesiredOffset(leaderLength, leaderAngle, textHeight, textRotation, textStyle,
                                   ref dReal, ref dRealArr, lyrs, ssr, distVal, userVal, "CrustTopR");
                            }
                            break;


                    }

                }
            }
            catch (System.Exception ex)
            {
                isError = true;

                StreamWriter log = new StreamWriter(ErrorLogPath, true);

                using (log)
                {
                    log.WriteLine(DateTime.Now.ToLongDateString());
                    log.WriteLine("Layer: ");
                    log.WriteLine(ex.ToString());
                    log.WriteLine(ex.TargetSite);
                    log.WriteLine(ex.Source);
                }
            }

            if (isError)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Coordinates at designated locations are  written!");
        }

        /// <summary>
        /// For each polyline in ss, dReal and dRealArr are overwritten from that polyline's XData;
        /// i is the x index of the wanted node and d is an extra horizontal offset beyond it.
        /// </summary>
        void CalculateCoordinatesForDesiredOffset(double leaderLength, double leaderAngle, double textHeight, double textRotation, string textStyle,
            ref double dReal, ref double[] dRealArr, List<double> lyrs, AcadSelectionSet ss, double d, int i, string entiName)
        {
            AcadSelectionSet sel1 = null;
            AcadSelectionSet sel2 = null;
            AcadSelectionSet sel3 = null;
            string uxml_str = "";

            foreach (AcadLWPolyline lw in ss)
            {
                GetXDataGARDENIA((AcadEntity)lw, out uxml_str, out dReal, out dRealArr);

                double[] coords = (double[])lw.Coordinates;
                int vertex = i;

                // A node past the end is clamped to the last vertex; with three vertices (six
                // values), node 5 gives i=8, which becomes 4.
                if (coords.Length - 2 < i)
                {
                    vertex = coords.Length - 2;
                }

                // dRA[1] is the first vertex level minus the polyline's dReal and serves as the
                // level datum for pnt1[2].
                double[] dRA = new double[] { coords[0], coords[1] - dReal, 0.0 };

                double[] prevCoordinates = null;
                double[] nextCoordinates = null;
                double[] currCoordinates = null;

                // Neighbouring centerline points come from CL entities on the previous and next
                // station keys; if none are found they stay null and the single-segment formula
                // below applies.
                if (lyrs.IndexOf(Convert.ToDouble(lw.Layer)) != 0)
                {
                    sel1 = FilterXDataEntities("AECCUTFILL", "CL", lyrs[lyrs.IndexOf(Convert.ToDouble(lw.Layer)) - 1].ToString("#0.000"));
                    if (sel1.Count > 0)
                    {
                        object code, retData;
                        ((AcadLWPolyline)sel1.Item(0)).GetXData("AECCUTFILL", out code, out retData);
                        prevCoordinates = (double[])((object[])retData)[8];
                    }
                }

                // Item(0) on an empty set throws, so the current station needs a CL entity.
                sel2 = FilterXDataEntities("AECCUTFILL", "CL", lw.Layer);

                object cd, who;
                ((AcadLWPolyline)sel2.Item(0)).GetXData("AECCUTFILL", out cd, out who);
                currCoordinates = (double[])((object[])who)[8];

                if (lyrs.IndexOf(Convert.ToDouble(lw.Layer)) != lyrs.Count - 1)
                {
                    sel3 = FilterXDataEntities("AECCUTFILL", "CL", lyrs[lyrs.IndexOf(Convert.ToDouble(lw.Layer)) + 1].ToString("#0.000"));
                    if (sel3.Count > 0)
                    {
                        object code, retData;
                        ((AcadLWPolyline)sel3.Item(0)).GetXData("AECCUTFILL", out code, out retData);
                        nextCoordinates = (double[])((object[])retData)[8];
                    }
                }

                //STEP : CALCULATE AND ASSIGN THE ANGLE FOR CURRENT COORDINATES WITH RESPECT TO PREVIOUS AND NEXT TWO COORDINATES

                double angle1 = 0, angle2 = 0, bisector = 0;

                if (prevCoordinates != null && nextCoordinates != null)
                {
                    angle1 = MathFunctions.GetSlopeOfLine2D(prevCoordinates, currCoordinates);

                    angle2 = MathFunctions.GetSlopeOfLine2D(currCoordinates, nextCoordinates);

                    bisector = MathFunctions.GetBisectionAngleofTwoLines(angle1 * Math.PI / 180, angle2 * Math.PI / 180);

                }
                else if (prevCoordinates != null && nextCoordinates == null)
                {
                    bisector = MathFunctions.GetAngleinRadiansOfLine2D(prevCoordinates, currCoordinates) - Math.PI / 2;
                }
                else
                {
                    bisector = MathFunctions.GetAngleinRadiansOfLine2D(currCoordinates, nextCoordinates) - Math.PI / 2;
                }

                double[] pnt1 = new double[3];

                // Left sides subtract and right sides add along the direction; with x0=0, vertex
                // x=4, d=0.5 and a direction of 0, the left point lies at CL.x-4.5.
                if (entiName.EndsWith("L"))
                {
                    pnt1[0] = currCoordinates[0] - ((Math.Abs(coords[vertex] - coords[0]) + d) * Math.Cos(bisector));
                    pnt1[1] = currCoordinates[1] - ((Math.Abs(coords[vertex] - coords[0]) + d) * Math.Sin(bisector));
                }
                else
                {
                    pnt1[0] = currCoordinates[0] + ((Math.Abs(coords[vertex] - coords[0]) + d) * Math.Cos(bisector));
                    pnt1[1] = currCoordinates[1] + ((Math.Abs(coords[vertex] - coords[0]) + d) * Math.Sin(bisector));

                }

                double rate = 0.0;

                // Only E and N are printed by SetLeaderForCoordinates; this level is computed but
                // not passed into the text.
                pnt1[2] = coords[vertex + 1] - dRA[1];

                string ly = lw.Layer;

                SetLeaderForCoordinates(entiName, vertex, d, ly, coords, pnt1, leaderLength, leaderAngle, textHeight, textRotation, textStyle);
            }
        }

        /// <summary>
        /// The leader is drawn in the cross-section itself, at the node's x shifted by d and at its
        /// y, while the label shows the plan coordinates in RealCoordinates.
        /// </summary>
        private static void SetLeaderForCoordinates(string entiName, int i, double d, string ly, double[] coords, double[] RealCoordinates, double leaderLength, double leaderAngle, double textHeight, double textRotation, string textStyle)
        {
            // For the first node with zero offset, the angle is forced to 90° and the leader is
            // made invisible, so the text sits directly above the point.
            if (i == 0 && d == 0) leaderAngle = Math.PI / 2;

            double[] pnts;

            if (entiName.EndsWith("L"))
            {
                // pnts holds two flat 3D points, the arrow point and then the landing; the left
                // side mirrors the x direction. On the right, with node (4,100), d=0.5, length 5
                // and 45°, it runs from (4.5,100) to about (8.036,103.536).
                pnts = new double[] { coords[i] - d, coords[i + 1], 0, 
                                          coords[i] - d - (leaderLength * Math.Cos(leaderAngle)),
                                          coords[i + 1] + (leaderLength * Math.Sin(leaderAngle)), 0 };
            }
            else
            {
                pnts = new double[] { coords[i] + d, coords[i + 1], 0,
                                          coords[i] + d + (leaderLength * Math.Cos(leaderAngle)),
                                          coords[i + 1] + (leaderLength * Math.Sin(leaderAngle)), 0 };
            }
            int iMLnum = 0;

            AcadMLeader mLeader = ThisDrawing.ModelSpace.AddMLeader(pnts, out iMLnum);
            if (i == 0 && d == 0)
                mLeader.LeaderType = AcMLeaderType.acInvisibleLeader;
            else
                mLeader.LeaderType = AcMLeaderType.acStraightLeader;

            // Easting and northing are each given three decimals, one per line.
            mLeader.TextString = "E: " + RealCoordinates[0].ToString("#0.000") + "\n" + "N: " + RealCoordinates[1].ToString("#0.000");
            mLeader.TextHeight = textHeight;
            mLeader.TextStyleName = textStyle;
            mLeader.TextJustify = AcAttachmentPoint.acAttachmentPointTopRight;
            mLeader.TextRotation = textRotation;
            mLeader.TextLeftAttachmentType = AcTextAttachmentType.acAttachmentMiddle;
            // The leader goes on the polyline's station layer.
            mLeader.Layer = ly;
        }



        /// <summary>
        /// The cache is built once, for every station, on the first call; later calls only look up
        /// the key, so an unknown Layer makes the dictionary throw.
        /// </summary>
        public double GridCenterPointLevel(double Layer)
        {
            if (GridCenterPointLevels == null)
            {
                GridCenterPointLevels = new Dictionary<double, double>();

                AcadSelectionSet aSS = null;

                List<double> lyrs = StationLayersSortedList();

                foreach (double lyr in lyrs)
                {
                    double ln = (double)lyr;

                    string skey = ln.ToString("#0.000");

                    // DXF code 8 filters on layer name and code 0 on entity type, so the selection
                    // holds the POINT entities on this station's layer.
                    short[] dxfCode = new short[2] { 8, 0 };

                    object[] dataValue = new object[2] { skey, "Point" };

                    // Any existing "SSP" set is deleted so that Add below can reuse the name; the
                    // error raised when no such set exists is ignored.
                    try
                    {
                        ((AcadSelectionSet)ThisDrawing.SelectionSets.Item("SSP")).Delete();
                    }
                    catch { }

                    aSS = ThisDrawing.SelectionSets.Add("SSP");
                    aSS.Select(AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, dxfCode, dataValue);

                    double gridCPLevel = 0.00;

                    // Only points tagged "gridCP" affect the result, and the last one found wins;
                    // a station with none is stored with level 0.0.
                    foreach (AcadEntity ent in aSS)
                    {
                        string uxml_String;
                        double dReal;
                        double[] dRealXYZ;

                        double[] aMin = null, aMax = null;

                        GetXDataGARDENIA(ent, out uxml_String, out dReal, out dRealXYZ);

                        AcadPoint gridCP = null, CP = null;

                        if (uxml_String == "CP")
                        {
                            aMin = dRealXYZ;
                            CP = (AcadPoint)ent;
                        }
                        else if (uxml_String == "CG")
                        {
                            aMax = dRealXYZ;
                        }
                        else if (uxml_String == "gridCP")
                        {
                            gridCPLevel = dReal;
                            gridCP = (AcadPoint)ent;
                        }

                    }

                    // A station value that appears twice in the list would make Add throw here.
                    GridCenterPointLevels.Add(ln, gridCPLevel);
                }

                return GridCenterPointLevels[Layer];
            }
            else
            {
                return GridCenterPointLevels[Layer];
            }
        }

        [CommandMethod("DimFRLNodes")]
        public void DimFRLNodes()
        {
            // The command entry calls the overload with false.
            DimFRLNodes(false);
        }
    }
}

/*
 * Builds a station-by-station table of plan offsets from a centre line to curb geometry drawn in
 * the current drawing. The OffsetsFromDrgPlan command reads a station range, a corridor width and
 * two file paths from a dialog. It gets the centre line points and per-station data from
 * CenterLineDataFromFile, then selects LINE, ARC and LWPOLYLINE entities on user-chosen layers
 * inside the corridor. At each centre line point it places a rotated station-line block and a
 * label, casts a perpendicular ray of corridor-width length to each side, and records the sorted
 * distances to where the rays meet the curb segments. The results are written as a LEFT and a
 * RIGHT line per station to the dialog's output file, and the drawing changes are committed in one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using System.IO;
using AutoCAD;
using TerrainLib;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;


namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        #region Command Methods





        [CommandMethod("OffsetsFromDrgPlan")]
        public void OffsetsFromDrgPlan()
        {
            TopDefFromPlan objTopDefFromPlan = new TopDefFromPlan();

            // Nothing runs unless the dialog closes with OK; every input below comes from its
            // properties.
            if (objTopDefFromPlan.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                double StationFrom = objTopDefFromPlan.StationFrom;
                double StationTo = objTopDefFromPlan.StationTo;
                double CorridorWidth = objTopDefFromPlan.CorridorWidth;
                string CurvFile = objTopDefFromPlan.CLCampberPath;

                Dictionary<double, double[]> CampberStationData;
                double[] StationLinePts;
                double[] limits;
                List<double> CenterLineData;
                //read curve data from file and return a all points between given stations
                Point3dCollection ctPoints = CenterLineDataFromFile(CurvFile, out CampberStationData, StationFrom, StationTo, out StationLinePts, out limits, out CenterLineData);


                //return polylines parallel to center line
                double[] vertsL = MathFunctions.Offset2DPolyline(CenterLineData.ToArray(), -CorridorWidth, false);
                // Both offset results are flat x,y arrays, left at negative and right at positive
                // width. The loop below reads vertsL with the length of vertsR, so both must have
                // the same vertex count.
                double[] vertsR = MathFunctions.Offset2DPolyline(CenterLineData.ToArray(), CorridorWidth, false);


                // Each right vertex is appended and each left vertex is inserted at the front. For
                // left l0,l1,l2 and right r0,r1,r2 the list ends as l2,l1,l0,r0,r1,r2: a ring back
                // along the left offset and forward along the right one, used as the selection
                // polygon.
                Point3dCollection LimitPts = new Point3dCollection();
                for (int i = 0; i < vertsR.Length - 1; i += 2)
                {
                    LimitPts.Add(new Point3d(vertsR[i], vertsR[i + 1], 0));
                    LimitPts.Insert(0, new Point3d(vertsL[i], vertsL[i + 1], 0));
                }
                //dispose arrays
                vertsL = null;
                vertsR = null;

                //add corridor width
                StationLinePts[0] = StationLinePts[0] - CorridorWidth;
                // The x and y of StationLinePts are lowered and those of limits raised by
                // CorridorWidth, so the window passed to ZoomWindow also takes in the offset
                // lines.
                StationLinePts[1] = StationLinePts[1] - CorridorWidth;

                limits[0] = limits[0] + CorridorWidth;
                limits[1] = limits[1] + CorridorWidth;





                // count numbers the station points in the loop below. ctPt holds the current point
                // and lastCtPt the previous one, where each marker is placed.
                int count = 0;
                double[] ctPt = new double[3], lastCtPt = new double[3];


                Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

                // Each row is a station followed by sorted distances. TopToeDist receives the rows
                // from the left rays and is written as LEFT. TopCrestDist receives the right-ray
                // rows and is written as RIGHT.
                List<double[]> TopToeDist = new List<double[]>();
                List<double[]> TopCrestDist = new List<double[]>();

                //offset dist in station
                List<double> OffsetDist = new List<double>(CampberStationData.Keys);

                using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
                {
                    BlockTable blockTable = trans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord blockTableRecord = trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    //add a station line block
                    bool isBlockExist = false;
                    string blckName = "StationLine";
                    // Appends "1" until the name is free, so an existing "StationLine" leads to
                    // "StationLine1", then "StationLine11".
                    do
                    {
                        isBlockExist = blockTable.Has(blckName);
                        if (isBlockExist) blckName += "1";
                    }
                    while (isBlockExist);

                    BlockTableRecord tblock = new BlockTableRecord();
                    tblock.Name = blckName;

                    // The block table was opened ForRead, so it must be upgraded before a new
                    // record can be added.
                    blockTable.UpgradeOpen();

                    ObjectId blockId = blockTable.Add(tblock);
                    trans.AddNewlyCreatedDBObject(tblock, true);

                    // The block holds one line along its local X axis from -CorridorWidth to
                    // +CorridorWidth. Each reference is rotated by theta, which turns the line
                    // across the centre line.
                    Line stnLine = new Line(new Point3d(-CorridorWidth, 0, 0), new Point3d(CorridorWidth, 0, 0));
                    tblock.AppendEntity(stnLine);
                    trans.AddNewlyCreatedDBObject(stnLine, true);

                    Point3d limit1 = new Point3d(StationLinePts);
                    Point3d limit2 = new Point3d(limits);




                    List<string> SelectedLayers = acLayersMultiList();
                    // Returning here leaves the transaction without Commit, so the new block
                    // definition is discarded.
                    if (SelectedLayers.Count == 0) return;


                    //select all curb objects in drawing
                    string[] filterTypes = { "LINE", "ARC", "LWPOLYLINE" };

                    ThisDrawing.Application.ZoomWindow(StationLinePts, limits);


                    SelectionSet allSSet = ManagedCode.FilterSelectionSet(LimitPts, SelectedLayers, filterTypes);

                    // flatten selected objects
                    if (allSSet.Count != 0) ThisDrawing.SendCommand("FLATTEN\rP\rNo\r\r\r");
                    ThisDrawing.Regen(AutoCAD.AcRegenType.acAllViewports);
                    // Selects again after FLATTEN and the regen, so the curb data read below comes
                    // from the entities as they are after the command.
                    allSSet = ManagedCode.FilterSelectionSet(LimitPts, SelectedLayers, filterTypes);//retest


                    //collect curb line data
                    List<object[]> CurbData = new List<object[]>();

                    foreach (SelectedObject ssetobj in allSSet)
                    {
                        DBObject obj = trans.GetObject(ssetobj.ObjectId, OpenMode.ForWrite);
                        Entity acEnt = (Entity)obj;

                        // Every selected entity is opened for write and set to a continuous
                        // linetype.
                        acEnt.Linetype = "CONTINUOUS";


                        AcadEntity acadObj = (AcadEntity)obj.AcadObject;
                        double bulge = 0;

                        // Row layout is start point, end point and bulge; a bulge of 0 marks a
                        // straight segment.
                        object[] CurbDataRow = new object[3];

                        if (acadObj.ObjectName == "AcDbLine")
                        {
                            AcadLine acLine = (AcadLine)acadObj;
                            CurbDataRow[0] = acLine.StartPoint;
                            CurbDataRow[1] = acLine.EndPoint;
                            CurbDataRow[2] = 0;

                            CurbData.Add(CurbDataRow);

                        }

                        else if (acadObj.ObjectName == "AcDbArc")
                        {

                            AcadArc acArc = (AcadArc)acadObj;
                            bulge = MathFunctions.ArcToBulge(acArc.TotalAngle);

                            CurbDataRow[0] = acArc.StartPoint;
                            CurbDataRow[1] = acArc.EndPoint;
                            // The bulge is kept when the arc normal is +Z and negated otherwise.
                            // An arc with a flipped normal runs the other way seen from above, so
                            // its bulge sign is reversed.
                            CurbDataRow[2] = ((double[])acArc.Normal)[2] == 1 ? bulge : -bulge;


                            CurbData.Add(CurbDataRow);

                        }

                        else
                        {
                            // Only LWPOLYLINE can reach this branch because the selection is
                            // filtered to the three types.
                            AcadLWPolyline acLWPl = (AcadLWPolyline)acadObj;
                            double[] baseCoors = (double[])acLWPl.Coordinates;
                            // One row per segment from vertex i/2 to the next. For 3 vertices (6
                            // coordinates) i takes 0 and 2, giving 2 segments with the bulges of
                            // vertices 0 and 1.
                            for (int i = 0; i < baseCoors.Length - 3; i += 2)
                            {
                                CurbDataRow = new object[3];

                                CurbDataRow[0] = new double[3] { baseCoors[i], baseCoors[i + 1], acLWPl.Elevation };
                                CurbDataRow[1] = new double[3] { baseCoors[i + 2], baseCoors[i + 3], acLWPl.Elevation };
                                CurbDataRow[2] = acLWPl.GetBulge(i / 2);
                                CurbData.Add(CurbDataRow);

                            }
                            // A closed polyline adds the segment from the last vertex back to the
                            // first, using the last vertex's bulge.
                            if (acLWPl.Closed)
                            {
                                CurbDataRow = new object[3];

                                CurbDataRow[0] = new double[3] { baseCoors[baseCoors.Length - 2], baseCoors[baseCoors.Length - 1], acLWPl.Elevation };
                                CurbDataRow[1] = new double[3] { baseCoors[0], baseCoors[1], acLWPl.Elevation };
                                CurbDataRow[2] = acLWPl.GetBulge(baseCoors.Length / 2 - 1);
                                CurbData.Add(CurbDataRow);


                            }
                        }











                    }





                    //add polyline to dwg
                    using (Autodesk.AutoCAD.DatabaseServices.Polyline3d polyLine = new Autodesk.AutoCAD.DatabaseServices.Polyline3d())
                    {
                        blockTableRecord.AppendEntity(polyLine);
                        trans.AddNewlyCreatedDBObject(polyLine, true);
                        polyLine.Linetype = "CONTINUOUS";


                        // A point one stretch past the last (not drawn) gives the last station
                        // its marker and rays too.
                        List<Point3d> stationPts = ctPoints.Cast<Point3d>().ToList();
                        // Extends the line by its last step: for last points (0,0) and (10,0) the
                        // extra point is (20,0). With one point, Math.Max picks index 0 and the
                        // extra point repeats it.
                        if (stationPts.Count > 0)
                            stationPts.Add(stationPts[stationPts.Count - 1] + (stationPts[stationPts.Count - 1] - stationPts[Math.Max(stationPts.Count - 2, 0)]));
                        foreach (Autodesk.AutoCAD.Geometry.Point3d pt in stationPts)
                        {

                            // The first point only starts the 3D polyline. Every later point
                            // places the station marker, label and measurements at the previous
                            // point. So the markers cover every point of ctPoints, and
                            // OffsetDist[count - 1] must list the stations in the same order as
                            // ctPoints.
                            if (count == 0)
                            {
                                using (Autodesk.AutoCAD.DatabaseServices.PolylineVertex3d pline3d = new Autodesk.AutoCAD.DatabaseServices.PolylineVertex3d(pt))
                                {
                                    polyLine.AppendVertex(pline3d);
                                    trans.AddNewlyCreatedDBObject(pline3d, true);
                                    polyLine.Linetype = "CONTINUOUS";
                                }
                                ctPt = new double[] { pt.X, pt.Y, pt.Z };
                            }
                            else
                            {

                                //calc slope to create block
                                lastCtPt = ctPt;
                                double[] ctPtXY = new double[3] { lastCtPt[0], lastCtPt[1], 0 };//xy only

                                // The extra point fails this test, so it sets the direction of the
                                // last marker but is never added as a vertex.
                                if (count < ctPoints.Count)
                                    using (PolylineVertex3d pline3d = new PolylineVertex3d(pt))
                                    {
                                        polyLine.AppendVertex(pline3d);
                                        trans.AddNewlyCreatedDBObject(pline3d, true);
                                    }
                                ctPt = new double[] { pt.X, pt.Y, pt.Z };


                                //calc block angle
                                double theta = MathFunctions.GetAngleinRadiansOfLine2D(lastCtPt, ctPt) + (Math.PI / 2);

                                // pt6left and pt6right lie CorridorWidth from the previous point
                                // on either side, ending the two rays cast across the corridor.
                                double[] pt6left = new double[3] { lastCtPt[0] + CorridorWidth * Math.Cos(theta), lastCtPt[1] + CorridorWidth * Math.Sin(theta), 0 };
                                double[] pt6right = new double[3] { lastCtPt[0] - CorridorWidth * Math.Cos(theta), lastCtPt[1] - CorridorWidth * Math.Sin(theta), 0 };

                                //create block
                                BlockReference br = new BlockReference(new Point3d(lastCtPt), blockId);
                                br.Rotation = theta;
                                blockTableRecord.AppendEntity(br);
                                trans.AddNewlyCreatedDBObject(br, true);


                                using (DBText acText = new DBText())
                                {
                                    acText.Position = new Point3d(ctPtXY);
                                    acText.Height = 0.5;
                                    // The "+" is a literal, so station 1250 prints "1+250" and
                                    // 1250.6 prints "1+251".
                                    acText.TextString = OffsetDist[count - 1].ToString("#+000");
                                    blockTableRecord.AppendEntity(acText);
                                    trans.AddNewlyCreatedDBObject(acText, true);
                                }


                                List<double> TopCrestDistList = new List<double>();
                                List<double> TopToeDistList = new List<double>();

                                //get dist data from curb list
                                if (CurbData.Count > 0)
                                {
                                    foreach (object[] CurbDataRow in CurbData)
                                    {
                                        double bulge = Convert.ToDouble(CurbDataRow[2]);//for lines
                                        double[] toeIntersPt = null;//ray line
                                        if (bulge == 0)
                                        {
                                            // Straight segments are tested against the ray from
                                            // the previous centre point toward pt6left.
                                            toeIntersPt = MathFunctions.GetIntersectPointTwoLines2D(lastCtPt, pt6left, (double[])CurbDataRow[0], (double[])CurbDataRow[1], false);
                                        }
                                        else//for curvilinear
                                        {
                                            List<double[]> intersPts = MathFunctions.IntersectionPointOfLineAndArc(bulge, (double[])CurbDataRow[0], (double[])CurbDataRow[1], lastCtPt, pt6left);
                                            List<double> basePl = new List<double>((double[])CurbDataRow[0]);
                                            basePl.RemoveAt(basePl.Count - 1);
                                            basePl.AddRange((double[])CurbDataRow[1]);
                                            basePl.RemoveAt(basePl.Count - 1);
                                            // Also draws a green copy of the arc segment in model
                                            // space through the COM document. It is built from the
                                            // x,y of its endpoints, once for each ray at every
                                            // station.
                                            AutoCAD.AcadLWPolyline acLwPol = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(basePl.ToArray());
                                            acLwPol.SetBulge(0, bulge);
                                            acLwPol.color = ACAD_COLOR.acGreen;

                                            // Only the first intersection reported for an arc is
                                            // kept.
                                            if (intersPts.Count > 0) { toeIntersPt = intersPts[0]; }
                                        }

                                        //if intersection point is found
                                        if (toeIntersPt != null)
                                        {

                                            // Distances are measured in plan from the previous
                                            // centre point and rounded to three decimals.
                                            TopCrestDistList.Add(Math.Round(MathFunctions.GetDistTwoPts2D(ctPtXY, toeIntersPt), 3));
                                        }


                                        //for top crest
                                        toeIntersPt = null;//redefine
                                        if (bulge == 0)
                                        {
                                            toeIntersPt = MathFunctions.GetIntersectPointTwoLines2D(lastCtPt, pt6right, (double[])CurbDataRow[0], (double[])CurbDataRow[1], false);

                                        }
                                        else//for curvilinear
                                        {
                                            List<double[]> intersPts = MathFunctions.IntersectionPointOfLineAndArc(bulge, (double[])CurbDataRow[0], (double[])CurbDataRow[1], lastCtPt, pt6right);
                                            List<double> basePl = new List<double>((double[])CurbDataRow[0]);
                                            basePl.RemoveAt(basePl.Count - 1);
                                            basePl.AddRange((double[])CurbDataRow[1]);
                                            basePl.RemoveAt(basePl.Count - 1);
                                            AutoCAD.AcadLWPolyline acLwPol = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(basePl.ToArray());
                                            acLwPol.SetBulge(0, bulge);
                                            acLwPol.color = ACAD_COLOR.acGreen;

                                            if (intersPts.Count > 0) { toeIntersPt = intersPts[0]; }
                                        }

                                        //if intersection point is found
                                        if (toeIntersPt != null)
                                        {
                                            // Same as the left side, using the ray toward
                                            // pt6right.
                                            TopToeDistList.Add(Math.Round(MathFunctions.GetDistTwoPts2D(ctPtXY, toeIntersPt), 3));
                                        }




                                    }

                                    TopCrestDistList.Sort();
                                    // Distances are sorted ascending and the station is put first,
                                    // so a row reads like {1250, 3.25, 7.1}.
                                    TopCrestDistList.Insert(0, OffsetDist[count - 1]);

                                    double[] TopCrestDistRow = TopCrestDistList.ToArray();
                                    TopToeDist.Add(TopCrestDistRow);



                                    TopToeDistList.Sort();
                                    TopToeDistList.Insert(0, OffsetDist[count - 1]);

                                    double[] TopToeDistRow = TopToeDistList.ToArray();
                                    // The right-ray row goes into TopCrestDist, which is written
                                    // as RIGHT below.
                                    TopCrestDist.Add(TopToeDistRow);


                                }

                            }
                            count++;

                        } //foreach end point




                    }//using end


                    //write statio, offsets to a text file
                    //open text file, to write
                    string SaveFile = objTopDefFromPlan.TDLPath;
                    //clear file
                    StreamWriter sw_init = new StreamWriter(SaveFile, false);
                    // The first writer empties the file; the second reopens it for append.
                    sw_init.Write("");
                    sw_init.Close();
                    //append to csv file
                    StreamWriter sw = new StreamWriter(SaveFile, true);
                    //write data
                    string writeData;


                    // Each station's row is found by exact equality with the value stored at index
                    // 0. That matches because both come from OffsetDist.
                    foreach (double station in OffsetDist)
                    {
                        //write topodata one by one
                        double tableStn = (double)station;
                        string TopToeOffsets = "";
                        string TopCrestOffsets = "";
                        foreach (double[] TopToeRow in TopToeDist)
                        {
                            if (TopToeRow[0] == tableStn)
                            {
                                for (int i = 1; i < TopToeRow.Length; i++)
                                {
                                    // Left offsets are written negative, each followed by the
                                    // station's value at index 3 as a percent: 3.25 and 0.025 give
                                    // ",-3.250,2.500%".
                                    TopToeOffsets = TopToeOffsets + "," + (-1 * TopToeRow[i]).ToString("#0.000") + "," + CampberStationData[tableStn][3].ToString("#0.000%");
                                }

                                break;
                            }

                        }


                        foreach (double[] TopCrestRow in TopCrestDist)
                        {
                            if (TopCrestRow[0] == tableStn)
                            {
                                for (int i = 1; i < TopCrestRow.Length; i++)
                                {
                                    // Right offsets stay positive and are paired with the value at
                                    // index 4 of the same station's data.
                                    TopCrestOffsets = TopCrestOffsets + "," + TopCrestRow[i].ToString("#0.000") + "," + CampberStationData[tableStn][4].ToString("#0.000%");
                                }
                                break;
                            }

                        }



                        // A station yields lines such as
                        // "1250.000,LEFT,-3.250,2.500%,-7.100,2.500%" and
                        // "1250.000,RIGHT,4.000,2.000%".
                        writeData = tableStn.ToString("#0.000") + ",LEFT" + TopToeOffsets;
                        sw.WriteLine(writeData);

                        writeData = tableStn.ToString("#0.000") + ",RIGHT" + TopCrestOffsets;
                        sw.WriteLine(writeData);



                    }
                    // Close the file

                    sw.Close();


                    //commit trans end
                    trans.Commit();

                    // Shown only after the file is written and the transaction committed.
                    MessageBox.Show("Done!");

                } //transaction end



            } //objClass end



        }




        #endregion


    }





}

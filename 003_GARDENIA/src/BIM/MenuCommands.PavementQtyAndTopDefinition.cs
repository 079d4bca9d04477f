/*
 * Adds AutoCAD commands that read road cross-section geometry and AECCUTFILL XData from the
 * drawing and turn them into text labels, points, CSV rows or a DXF file. QtyPavementLayers sums
 * per-side quantities stored in that XData and writes them as text for each pavement level, using
 * selection sets built by the FilterXDataEntities overloads; GetXDataGARDENIA unpacks the same
 * record by group code. The shoulder-break and crust-DXF commands follow one flow: confirmation
 * prompts, a sample pick to learn a layer, then a boundary pick, and for each boundary item they
 * select station text, centre line and layer objects and find where they cross.
 * TopDefinitionEquation turns one picked polyline into offset and slope rows, once per side, in a
 * file it empties first.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AutoCAD;
using TerrainLib;
using AEC.DelaunayTriangulator;
using Exception = System.Exception;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        #region PAVEMENT_QUAN 
        /// <summary>
        /// Writes the quantity data labels for each pavement layer. Left and right quantities are summed from 
        /// the XData of the layer's polylines. Position and style of each label are taken from the data labels 
        /// settings (text, height, X/Y ordinates, AddedValue etc.).
        /// </summary>
        public void QtyPavementLayers(bool IsAuto, List<double> lyrs)
        {
            // Holds the current level text once the loop starts, so the error log records which
            // layer was being processed when a failure occurred.
            var entitylayer = "";
            var errorOccured = false;
            AcadSelectionSet acadsel = null;
            // These three collections are filled by PreparePvementLayers; only the keys of Dictlbl
            // are read here, and each key is a label text that must match a DataLabels row.
            var Dictlyrs = new Dictionary<string, double[]>();
            var Dictlbl = new Dictionary<string, double>();
            var lstRawLayers = new List<string>();
            try
            {
                // An interactive call first shows the AutoDimensions dialog; any result other than
                // OK ends the method before any text is written or any message shown.
                if (!IsAuto)
                {
                    var autodimensions = new AutoDimensions(7);
                    if (autodimensions.ShowDialog() == DialogResult.OK)
                        entitylayer = "";
                    else return;
                }

                // Selects every entity in the whole drawing whose AECCUTFILL XData carries the
                // string "LEFT"; this set feeds PreparePvementLayers.
                acadsel = FilterXDataEntities("AECCUTFILL", "LEFT");

                // lyrs must hold at least one value, or this line throws and the failure goes to
                // the log; 12.5 formats as "12.500", the same text later used as a layer name.
                var lyr = lyrs[0].ToString("#0.000");
                entitylayer = "";
                entitylayer = PreparePvementLayers(entitylayer, acadsel, Dictlyrs, Dictlbl, lyr, ref lstRawLayers, "");

                foreach (var dLyr in lyrs)
                {
                    var dParam1Lyr = dLyr;
                    // The level is formatted like the layer names so it serves both as the XData
                    // layer filter value (group code 1003) and as the layer of the new texts.
                    entitylayer = dParam1Lyr.ToString("#0.000");
                    // gridY is the base elevation for this level; each label's Y ordinates are
                    // offsets added to it.
                    var gridY = GridCenterPointLevel(dParam1Lyr);

                    foreach (var label in Dictlbl)
                    {
                        var strLabel = label.Key;

                        // Single quotes in the label are doubled because DataTable.Select uses
                        // them as string delimiters, so Base's becomes 'Base''s'; only the first
                        // match is used, and no match makes row[0] throw, which stops all
                        // remaining layers and labels.
                        var row = xmlDataSet.DataLabels.Select("TextString ='" + strLabel.Replace("'", "''") + "'");
                        var drLabel = (DimSettings.DataLabelsRow)row[0];

                        // Missing style values are written into the settings row itself, so these
                        // defaults stay in the dataset after the call.
                        if (drLabel.IsTextStyleNull()) drLabel.TextStyle = "Standard";
                        if (drLabel.IsTextHeightNull()) drLabel.TextHeight = 0.9;
                        if (drLabel.IsTextRotationNull()) drLabel.TextRotation = 0.0;
                        if (drLabel.IsAddedValueNull()) drLabel.AddedValue = 0.0;

                        var LeftVal1 = 0.0;
                        var RightVal = 0.0;

                        // Narrows the selection to this label and the current level's layer text;
                        // the set is rebuilt on every pass because this overload deletes and
                        // recreates its named set.
                        acadsel = FilterXDataEntities("AECCUTFILL", strLabel, entitylayer);
                        // Only the first Options row is read; its SeparateAreas flag decides
                        // between one combined label and two side labels.
                        var split = (DimSettings.OptionsRow)xmlDataSet.Options.Rows[0];
                        // Every selected entity is cast to a lightweight polyline, so any other
                        // entity type carrying the same XData throws here.
                        foreach (AcadLWPolyline sel in acadsel)
                        {
                            object xdataType1 = null;
                            object xdata1 = null;
                            sel.GetXData("AECCUTFILL", out xdataType1, out xdata1);
                            short[] xtype1Arr = null;
                            object[] xtype1Arr1 = null;
                            xtype1Arr = (short[])xdataType1;
                            xtype1Arr1 = (object[])xdata1;
                            // Entities without readable XData are skipped rather than counted as
                            // zero.
                            if (xtype1Arr == null || xtype1Arr1 == null) continue;
                            // The record is read by position: element 4 holds the side and element
                            // 3 the quantity, and any side text other than exactly "RIGHT" counts
                            // as left; values 2.5 and 1.25 on the left with 3.0 on the right give
                            // LeftVal1 = 3.75 and RightVal = 3.0.
                            if (xtype1Arr1[4].ToString() == "RIGHT")
                                RightVal += (double)xtype1Arr1[3];
                            else
                                LeftVal1 += (double)xtype1Arr1[3];
                        }

                        // This value is the label's TextHeight and goes into AddText as the text
                        // height; TextRotation is not applied to the texts.
                        var angleLabel = drLabel.TextHeight;
                        var InsertionPoint = new double[3];
                        InsertionPoint[0] = drLabel.X_Ord;
                        InsertionPoint[1] = gridY + drLabel.Y_Ord;

                        // With separate areas the example writes "3.750" at (X_Ord, gridY + Y_Ord)
                        // and "3.000" at the right-hand ordinates; otherwise it writes a single
                        // "6.750" at the left position.
                        if (split.SeparateAreas)
                        {
                            var outTextLeft = ((AcadModelSpace)ThisDrawing.ModelSpace).AddText(LeftVal1.ToString("#0.000"), InsertionPoint, angleLabel);
                            outTextLeft.Layer = entitylayer;
                            outTextLeft.StyleName = drLabel.TextStyle;
                            // A new array is built for the right label; missing right ordinates
                            // fall back to X = 0 and a zero offset above gridY.
                            InsertionPoint = new double[3];
                            InsertionPoint[0] = drLabel.IsX_OrdRNull() ? 0.0 : drLabel.X_OrdR;
                            InsertionPoint[1] = gridY + (drLabel.IsY_OrdRNull() ? 0.0 : drLabel.Y_OrdR);

                            var outTextRight = ((AcadModelSpace)ThisDrawing.ModelSpace).AddText(RightVal.ToString("#0.000"), InsertionPoint, angleLabel);
                            outTextRight.Layer = entitylayer;
                            outTextRight.StyleName = drLabel.TextStyle;
                        }
                        else
                        {
                            var outTextLeft = ((AcadModelSpace)ThisDrawing.ModelSpace).AddText((LeftVal1 + RightVal).ToString("#0.000"), InsertionPoint, angleLabel);
                            outTextLeft.Layer = entitylayer;
                            outTextLeft.StyleName = drLabel.TextStyle;
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // Any exception ends the whole run, so labels already added stay in the drawing
                // while later levels and labels are skipped.
                errorOccured = true;
                using (var sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: " + entitylayer);
                    sw.WriteLine(ex.ToString());
                }
            }
            if (errorOccured)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Quantity data labels for all Pavements Layers written!");
        }
        #endregion PAVEMENT_QUAN

        #region SHOULDER_POINTS

        /// <summary>
        /// Marks a shoulder break point for each section item inside a picked boundary and writes
        /// all collected points to a CSV file.
        /// </summary>
        [CommandMethod("GenerateShoulderBreakPoints")]
        public void GenerateShoulderBreakPoints()
        {
            var errorOccured = false;
            try
            {
                SetToCurrrentDocument();

                var Station = "";
                var lstFinalLines = new List<string>();
                var FirstRDCoord = new double[3];
                // Answering No to either confirmation ends the command silently, before any
                // drawing state changes.
                if (MessageBox.Show("The command uses following process. User is expected to supply the drawing in the desired format! " +
                    "\n1. Rotated Dimension object is existant and measures exactly from SBP!" +
                    "\n2. ARC object is existant and bisects one extension line of Rotated Dimension!" +
                    "\n3. Nearest Extension Line to an ARC mid point is the Shoulder Break Point (SBP)!" +
                    "\nDo you wish to proceed?. ", "", MessageBoxButtons.YesNo) == DialogResult.No) return;
                if (MessageBox.Show("Use STATION and CENTER-LINE objects shifted to respective Layers" +
                    "\nUse several Tool Commands to perform these operations" +
                    "\nIf you have not done this step select NO at the prompt. " +
                    "\nDo you wish to proceed?. ", "", MessageBoxButtons.YesNo) == DialogResult.No) return;

                #region Meta Data

                if (LayerWarning() == false)
                {
                    return;
                }

                BoundaryCheck();

                AcadSelectionSet ssRD = null, ssRDArcs = null;
                var prompt = "Select similar Rotated Dimension object!";
                if (GetValidatedEditorInput_GetEntity_RotatedDimension(prompt, ref ssRD) == null)
                    return;

                // Only the layer of the first selected dimension is kept; it is handed on to
                // ShoulderBreakPoints.
                var RDLayer = ((AcadDimRotated)ssRD.Item(0)).Layer;

                prompt = "Select Crust LAYER (only ACAD LINES)in which ARCs are lying !";
                if (GetValidatedEditorInput_GetEntity_AcadLine(prompt, ref ssRDArcs) == null)
                    return;
                // Only the layer of the first picked line is kept; it is later used to select
                // every crust object of a section, of any entity type.
                var Str_RDArcLayer = ((AcadLine)ssRDArcs.Item(0)).Layer;

                MessageBox.Show("LAYER of Rotated Dimension Object selected in the previous prompt is = " + RDLayer + "\n" +
                    "Next prompt is for selection of LOCAL BOUNDARY");

                var isBoundaryEscaped = false;
                // Pressing escape at the boundary prompt leaves without a message, while an empty
                // boundary shows a message and leaves.
                var boundary = EnclosingBoundary(ref isBoundaryEscaped);
                if (isBoundaryEscaped)
                {
                    return;
                }

                if (boundary.Count == 0)
                {
                    MessageBox.Show("No Objects to proceed, program exiting!");
                    return;
                }

                MessageBox.Show("There are " + boundary.Count + " Blocks / Objects to proceed, program reads all of them!");

                // Defaults to SBPPoints.csv in the Documents folder; FileSaveLocationCSV can
                // change the path, and its return value is the file written below.
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "SBPPoints.csv");
                var file = FileSaveLocationCSV(ref path);
                // Creates the red SBP layer with continuous linetype before any section is
                // processed.
                CreateLayer("SBP", Color.FromRgb(255, 0, 0), "CONTINUOUS");
                var db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                // Sets the point display style and a size of 1 on the active database, so point
                // objects are drawn with a visible symbol.
                db.Pdmode = 34;
                db.Pdsize = 1;
                #endregion

                #region Read CL, Station and LECList

                // Gathers results from all boundary items; ShoulderBreakPoints adds to it by
                // reference, and each entry is written as its key plus three coordinates.
                var firFile = new Dictionary<string, double[]>();

                foreach (AcadEntity ae in boundary)
                {
                    #region Quick selections based on the Layername.

                    AcadSelectionSet ssStatn = null;
                    AcadSelectionSet ssLEC = null;
                    AcadSelectionSet ssCL = null;

                    // Each boundary item is handled on its own; an item without station text gets
                    // a message and is skipped, so several such items give several messages.
                    QuickSelect_ObjectBoundary("StationText", "TEXT", ae, ref ssStatn, "SSCH");
                    if (ssStatn.Count == 0)
                    {
                        MessageBox.Show("Station Text is missing!." + "\nUse STATION and CENTER-LINE objects shifted to respective Layers" +
                            "\n Use several Tool Commands to perform these operations");
                        continue;
                    }
                    // Normalises the station text: '+' and '.' become '_' and spaces are removed,
                    // so "1+250.00" becomes "1_250_00".
                    Station = ((AcadText)ssStatn.Item(0)).TextString.ToString().Replace('+', '_').Replace('.', '_').Replace(" ", "").Trim();

                    QuickSelect_ObjectBoundary(Str_RDArcLayer, "*", ae, ref ssLEC, "SSTDO");

                    QuickSelect_ObjectBoundary("CenterLine", "LINE", ae, ref ssCL, "SSCL");
                    // Items lacking a centre line or crust objects are skipped without any
                    // message.
                    if (ssStatn.Count == 0 || ssCL.Count == 0) continue;
                    if (ssLEC.Count == 0 || ssCL.Count == 0) continue;

                    #endregion

                    #region CL Conversion in required Crust Layer.

                    // Only the first centre line found in the item is used.
                    var CL_AcadLine = (AcadLine)ssCL.Item(0);
                    double[] firstSBPcoord = null;
                    foreach (AcadEntity cle in ssLEC)
                    {
                        // IntersectWith without extension returns a flat coordinate array; more
                        // than two values means at least one contact point (x, y, z).
                        firstSBPcoord = (double[])cle.IntersectWith((object)CL_AcadLine, AcExtendOption.acExtendNone);
                        if (firstSBPcoord.Length > 2)
                        {
                            try
                            {
                                // The contact point is replaced by the nearer end of that crust
                                // line: contact 0.4 from the start and 2.1 from the end gives the
                                // start point, and equal distances give the end point.
                                if (Math.Abs(MathFunctions.GetDistTwoPts2D(firstSBPcoord, (double[])((AcadLine)cle).StartPoint)) <
                                    MathFunctions.GetDistTwoPts2D(firstSBPcoord, (double[])((AcadLine)cle).EndPoint))
                                {
                                    firstSBPcoord = (double[])((AcadLine)cle).StartPoint;
                                }
                                else
                                {
                                    firstSBPcoord = (double[])((AcadLine)cle).EndPoint;

                                }
                            }
                            catch { }
                            // Only the first crust object that meets the centre line is used; if
                            // none meets it, firstSBPcoord keeps the result of the last
                            // IntersectWith call.
                            break;
                        }
                    }
                    #endregion

                    // Both out results of ShoulderBreakPoints are discarded here.
                    ShoulderBreakPoints(Station, RDLayer, Str_RDArcLayer, db, ref firFile, ae, firstSBPcoord, out _, out _);
                }

                // The file is opened for appending, so rows from earlier runs into the same file
                // are kept ahead of the new ones.
                using (var SbpFile = new StreamWriter(file, true))
                {
                    foreach (var kvp in firFile)
                    {
                        SbpFile.WriteLine(kvp.Key + "," + kvp.Value[0] + "," + kvp.Value[1] + "," + kvp.Value[2]);
                    }
                }
                MessageBox.Show("Drawing updated with Shoulder Break Points (SBP) and written to file at :" + file);
                #endregion
            }
            catch (Exception ex)
            {
                // An exception stops the remaining items and, if it comes before this point, the
                // CSV write as well.
                errorOccured = true;
                using (var sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: ");
                    sw.WriteLine(ex.ToString());
                }
            }
            if (errorOccured)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done!");
        }
        #endregion SHOULDER_POINTS
        #region TOP_DEF_LINES_POINTS
        /// <summary>
        /// Splits a lightweight polyline into Line3D segments between consecutive vertices at
        /// elevation 0; Coordinates is a flat x,y list, so three vertices (six values) give two
        /// segments, no closing segment is added and bulges are not read.
        /// </summary>
        private static void PolylineToLINES(AcadEntity ae, ref List<Line3D> ConvertedLines)
        {
            var EnamePline = (double[])((AcadLWPolyline)ae).Coordinates;
            for (var id3D = 0; id3D < EnamePline.Length - 3; id3D += 2)
            {

                double[] StartPt3D = { EnamePline[id3D], EnamePline[id3D + 1], 0.0 };
                double[] EndPt3D = { EnamePline[id3D + 2], EnamePline[id3D + 3], 0.0 };
                ConvertedLines.Add(new Line3D(StartPt3D, EndPt3D));
                StartPt3D = EndPt3D = null;
            }
            EnamePline = null;
        }

        /// <summary>
        /// Lets the user pick one polyline cross-section and writes its left-side and right-side
        /// offsets and slopes to a CSV file.
        /// </summary>
        [CommandMethod("TopDefinitionEquation")]
        public void TopDefinitionEquation()
        {
            var errorOccured = false;
            try
            {
                // A fixed station "0+000" is used as the first column of every row.
                var TopPointFile = "0+000";
                ThisDrawing.Utility.GetEntity(out var TopPtpdata, out var TopPt3d, Type.Missing);
                // The pick must be a lightweight polyline, or the cast throws and is logged; its
                // flat x,y array goes to both the left and the right pass.
                var TopPt2d = (double[])((AcadLWPolyline)TopPtpdata).Coordinates;

                var TopDefinitionFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TopDefinition.csv");

                using (var saveFileDialog1 = new SaveFileDialog())
                {
                    saveFileDialog1.Filter = "Comma-separated values(*.CSV)|*.csv";
                    saveFileDialog1.FileName = TopDefinitionFile;
                    // Cancelling the dialog keeps the default Documents path instead of ending the
                    // command.
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                        TopDefinitionFile = saveFileDialog1.FileName;
                    // Empties the file so that the two appending calls below start from nothing.
                    using (var sw = new StreamWriter(TopDefinitionFile, false))
                    {
                        sw.Write("");
                    }
                }
                // Left rows are written before right rows; each inner call shows its own message
                // box, so a successful run shows three.
                TopDefinitionEquation(TopPointFile, TopPt2d, true, TopDefinitionFile);
                TopDefinitionEquation(TopPointFile, TopPt2d, false, TopDefinitionFile);
            }
            catch (Exception ex)
            {
                errorOccured = true;
                using (var sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: ");
                    sw.WriteLine(ex.ToString());
                }
            }
            if (errorOccured)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done!");
        }



        /// <summary>
        /// Method is called twice, for the Left and the Right Hand components. The Linetype is 
        /// not taken into account directly; the distances and slopes are read from the increase or 
        /// decrease pattern of the coordinates.
        /// </summary>
        public void TopDefinitionEquation(string Station, double[] coords,
            bool IsLeft, string Path)
        {
            var entitylayer = "";
            var errorOccured = false;
            // Collects rows of "station,side,offset,slope", with underscores in the station turned
            // back into dots; each slope ratio is rounded to three decimals and then printed as a
            // percentage, so -0.0253 becomes "-2.500%".
            var lstSlopeLines = new List<string>();
            try
            {
                if (IsLeft)
                {
                    // Comparing the first and last vertex X picks the walking direction; the left
                    // side always measures toward decreasing X, starting from whichever end has
                    // the larger X.
                    if (coords[0] < coords[coords.Length - 2])
                    {
                        // Starts at the second-to-last vertex and walks toward the first. Each row
                        // pairs the offset from the last vertex with the slope of the segment
                        // between vertex id and vertex id+2, its rise outward (to the left) over
                        // its run outward, as the other left-side branch measures it.
                        for (var id = coords.Length - 4; id >= 0; id -= 2)
                        {
                            lstSlopeLines.Add(Station.Replace("_", ".") + ",Left," + Math.Round(coords[coords.Length - 2] - coords[id], 3) + "," +
                                Math.Round((coords[id + 1] - coords[id + 3]) /
                                (coords[id + 2] - coords[id] != 0 ? coords[id + 2] - coords[id] : 0.00003), 3).ToString("#0.000%"));
                        }
                    }
                    else
                    {
                        // Here the first vertex has the larger X, so offsets grow from it:
                        // vertices (10, 5) then (7, 4.925) give offset 3 and slope -0.075 / 3 =
                        // -0.025, written "-2.500%".
                        for (var id = 2; id < coords.Length - 1; id += 2)
                        {
                            // A zero run is replaced by 0.00003, so a vertical drop of 0.3 gives a
                            // ratio of -10000, written "-1000000.000%", instead of a division
                            // result that cannot be printed.
                            lstSlopeLines.Add(Station.Replace("_", ".") + ",Left," + Math.Round(coords[0] - coords[id], 3) + "," + Math.Round((coords[id + 1] - coords[id - 1]) /
                                (coords[id - 2] - coords[id] != 0 ? coords[id - 2] - coords[id] : 0.00003), 3).ToString("#0.000%"));
                        }
                    }
                }
                else
                {
                    // The right side always measures toward increasing X, starting from whichever
                    // end has the smaller X.
                    if (coords[0] < coords[coords.Length - 2])
                    {
                        // Vertices (0, 5) then (3.5, 4.93) give offset 3.5 and slope -0.07 / 3.5 =
                        // -0.02, written "-2.000%"; a polyline with a single vertex yields no
                        // rows.
                        for (var id = 2; id < coords.Length - 1; id += 2)
                        {
                            lstSlopeLines.Add(Station.Replace("_", ".") + ",Right," + Math.Round(coords[id] - coords[0], 3) + "," + Math.Round((coords[id + 1] - coords[id - 1]) /
                                (coords[id] - coords[id - 2] != 0 ? coords[id] - coords[id - 2] : 0.00003), 3).ToString("#0.000%"));
                        }
                    }
                    else
                    {
                        // Here the last vertex has the smallest X, so offsets are measured from it
                        // and the walk goes backwards to the first vertex.
                        for (var id = coords.Length - 4; id >= 0; id -= 2)
                        {
                            lstSlopeLines.Add(Station.Replace("_", ".") + ",Right," + Math.Round(coords[id] - coords[coords.Length - 2], 3) + "," +
                                Math.Round((coords[id + 1] - coords[id + 3]) /
                                (coords[id] - coords[id + 2] != 0 ? coords[id] - coords[id + 2] : 0.00003), 3).ToString("#0.000%"));
                        }
                    }
                }

                // Appends, so the left and right passes end up in the same file that the caller
                // emptied.
                using (var sw = new StreamWriter(Path, true))
                {
                    foreach (var target in lstSlopeLines)
                    {
                        sw.WriteLine(target);
                    }
                }
            }
            catch (Exception ex)
            {
                errorOccured = true;
                using (var sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: " + entitylayer);
                    sw.WriteLine(ex.ToString());
                }
            }
            if (errorOccured)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done!");
        }
        #endregion

        #region GENERAL_QUICK_SELECTIONS

        /// <summary>
        /// Prompts for an application name and a string value and builds the "SSNA" selection set
        /// from them; the set is left in the document's selection sets.
        /// </summary>
        [CommandMethod("FilterEntitiesFromXData")]
        public void FilterEntitiesFromXData()
        {
            FilterXDataEntities(ThisDrawing.Utility.GetString(0, "\nApplication name: "), ThisDrawing.Utility.GetString(0, "\nXData name: "));
        }

        public AcadSelectionSet FilterXDataEntities(string appName, string entiName)
        {
            AcadSelectionSet acSelSet = null;
            try
            {
                // Removing an existing set of the same name lets Add below reuse the name; the
                // error raised when no such set exists is ignored.
                ThisDrawing.SelectionSets.Item("SSNA").Delete();
            }
            catch { }

            // XData filter pair: group code 1001 matches the application name and 1000 a string
            // value, tested against every entity in the drawing.
            var intType = new short[] { 1001, 1000 };
            object[] intVal = { appName, entiName };
            acSelSet = ThisDrawing.SelectionSets.Add("SSNA");
            acSelSet.Select(AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, intType, intVal);
            return acSelSet;
        }

        public AcadSelectionSet FilterXDataEntities(string appName, string entiName, string sLayer)
        {
            AcadSelectionSet acSelSet = null;
            try
            {
                // The three-argument and four-argument overloads share "SSNALay", so a set
                // returned by either one is deleted by the next call to either, and callers must
                // finish iterating it first.
                ThisDrawing.SelectionSets.Item("SSNALay").Delete();
            }
            catch { }

            // Group code 1003 adds a match on a layer-name entry in the XData.
            var intType = new short[] { 1001, 1000, 1003 };
            object[] intVal = { appName, entiName, sLayer };
            acSelSet = ThisDrawing.SelectionSets.Add("SSNALay");
            acSelSet.Select(AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, intType, intVal);
            return acSelSet;
        }

        public AcadSelectionSet FilterXDataEntities(string appName, string entiName, string sLayer,
            double real)
        {
            AcadSelectionSet acSelSet = null;
            try
            {
                ThisDrawing.SelectionSets.Item("SSNALay").Delete();
            }
            catch { }

            // Group code 1040 adds a match on a real-number entry as well.
            var intType = new short[] { 1001, 1000, 1003, 1040 };
            object[] intVal = { appName, entiName, sLayer, real };
            acSelSet = ThisDrawing.SelectionSets.Add("SSNALay");
            acSelSet.Select(AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, intType, intVal);
            return acSelSet;
        }

        /// <summary>
        /// Unpacks AECCUTFILL XData by group code rather than by position: the 1000 string goes to
        /// sName, the 1010 point to dRealArr and the 1040 real to dReal, and each output keeps "",
        /// 0 or null when its code is absent or there is no XData.
        /// </summary>
        public void GetXDataGARDENIA(AcadEntity ae, out string sName, out double dReal,
            out double[] dRealArr)
        {
            dReal = 0;
            dRealArr = null;
            sName = "";
            var errorOccured = false;
            try
            {
                var layerType = "";
                object pvarXdataType = null;
                object pvarXdata = null;
                ae.GetXData("AECCUTFILL", out pvarXdataType, out pvarXdata);
                short[] xtype1Arr = null;
                object[] xtype1Arr1 = null;
                xtype1Arr = (short[])pvarXdataType;
                xtype1Arr1 = (object[])pvarXdata;
                if (xtype1Arr == null || xtype1Arr1 == null) return;
                // When the record holds several entries with the same group code, the last one
                // wins.
                for (var i = 0; i < xtype1Arr.Length; i++)
                {
                    switch (xtype1Arr[i])
                    {
                        case 1000:
                            sName = xtype1Arr1[i].ToString();
                            break;
                        case 1003:
                            layerType = xtype1Arr1[i].ToString();
                            break;
                        case 1010:
                            dRealArr = (double[])xtype1Arr1[i];
                            break;
                        case 1040:
                            dReal = (double)xtype1Arr1[i];
                            break;
                    }
                }

            }

            catch (Exception ex)
            {
                errorOccured = true;
                using (var sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: ");
                    sw.WriteLine(ex.ToString());
                }
            }
            // Only failures produce a message; a successful read is silent.
            if (errorOccured)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
        }
        #endregion

        #region FILL_CRUST_DXF

        /// <summary>
        /// Exports the crust objects of each boundary item as a DXF block named after its station,
        /// then inserts every block in the ENTITIES section.
        /// </summary>
        [CommandMethod("CrustProfileToDXFFile")]
        public void CrustProfileToDXFFile()
        {
            var errorOccured = false;
            try
            {
                // This name is passed to ConvertSelectionSetObjects and is also the output file
                // name.
                var TempDxfFileName = "RoadCrustProfileFile";

                var Station = "";
                var lstDXFLines = new List<string>();
                var dxfOrigin = new double[3];
                var dictBlocks = new Dictionary<string, double[]>();


                if (MessageBox.Show("Select Top Definition Object LAYER. " +
                    "\nUse Commands to SHIFT all desired OBJECTS to Single LAYER." +
                    "\nMerge Layers if required to single representation layer." +
                    "\nIf you have not done this step select NO at the prompt. " +
                    "\nDo you wish to proceed?. ", "", MessageBoxButtons.YesNo) == DialogResult.No) return;
                if (MessageBox.Show("Use STATION and CENTER-LINE objects shifted to respective Layers" +
                    "\nUse several Tool Commands to perform these operations" +
                    "\nIf you have not done this step select NO at the prompt. " +
                    "\nDo you wish to proceed?. ", "", MessageBoxButtons.YesNo) == DialogResult.No) return;

                #region Meta Data

                if (LayerWarning() == false)
                {
                    return;
                }
                BoundaryCheck();


                var returnObj = new object();
                AcadEntity acEty;
                var prompt = "Select Top Definition CRUST Objects LAYER";
                // Only the layer of the picked object is used; pressing escape here throws and is
                // logged.
                ThisDrawing.Utility.GetEntity(out returnObj, out _, prompt);
                acEty = (AcadEntity)returnObj;

                MessageBox.Show("Crust Objects LAYER selected in the previous prompt == " +
                    ThisDrawing.Layers.Item(acEty.Layer).Name +
                    "\nNext prompt for selection of LOCAL BOUNDARY");

                var isBoundaryEscaped = false;
                var boundary = EnclosingBoundary(ref isBoundaryEscaped);
                if (isBoundaryEscaped)
                {
                    return;
                }
                if (boundary.Count == 0)
                {
                    MessageBox.Show("No Objects to proceed, program exiting!");
                    return;
                }

                MessageBox.Show("There are " + boundary.Count + " Blocks / Objects to proceed, program reads all of them!");
                // The DXF is built as a list of lines in a fixed order: BLOCKS section with one
                // block per item, then ENTITIES with the inserts, then EOF.
                DXF.DXFStartSection(ref lstDXFLines);
                DXF.DXFBlocksStart(ref lstDXFLines);


                #endregion


                foreach (AcadEntity ae in boundary)
                {
                    #region Quick selections based on the Layername.

                    AcadSelectionSet ssStatn = null;
                    AcadSelectionSet ssStdO = null;
                    AcadSelectionSet ssCL = null;


                    QuickSelect_ObjectBoundary("StationText", "TEXT", ae, ref ssStatn, "SSCH");
                    if (ssStatn.Count == 0)
                    {
                        MessageBox.Show("Use STATION and CENTER-LINE objects shifted to respective Layers" +
                            "\n Use several Tool Commands to perform these operations" +
                            "\nStation Text is missing!.");
                        continue;
                    }
                    Station = ((AcadText)ssStatn.Item(0)).TextString.ToString().Replace('+', '_').Replace('.', '_').Replace(" ", "").Trim();


                    QuickSelect_ObjectBoundary(ThisDrawing.Layers.Item(acEty.Layer).Name, "*", ae, ref ssStdO, "SSTDO");


                    QuickSelect_ObjectBoundary("CenterLine", "LINE", ae, ref ssCL, "SSCL");
                    if (ssStdO.Count == 0 || ssCL.Count == 0) continue;
                    var CL_AcadLine = (AcadLine)ssCL.Item(0);

                    #endregion

                    #region Meta Data
                    double[] dInsPoint = null;
                    // The block's base point is where the first crust object meets the centre
                    // line, without the snap to a line end used for shoulder breaks.
                    foreach (AcadEntity cle in ssStdO)
                    {
                        dInsPoint = (double[])cle.IntersectWith((object)CL_AcadLine, AcExtendOption.acExtendNone);
                        if (dInsPoint.Length > 2)
                        {

                            break;
                        }

                    }
                    // Opens a block named after the normalised station, with dxfOrigin (0, 0, 0)
                    // as its base.
                    DXF.DXFBlocksUser(Station, ref lstDXFLines);
                    DXF.DXFBlockName(Station, dxfOrigin, ref lstDXFLines);

                    ((AcadText)ssStatn.Item(0)).Move(dInsPoint, dxfOrigin);

                    // The station text was just shifted by minus dInsPoint, so its DXF coordinates
                    // are relative to the intersection; it is moved back right after so the
                    // drawing keeps its geometry, and 256 is the DXF ByLayer colour.
                    DXF.DxfText(Station, (AcadText)ssStatn.Item(0), 256, ref lstDXFLines);
                    ((AcadText)ssStatn.Item(0)).Move(dxfOrigin, dInsPoint);

                    // The centre line gets the same shift, write and shift back as the station
                    // text.
                    CL_AcadLine.Move(dInsPoint, dxfOrigin);
                    DXF.DxfLine(Station, 256, CL_AcadLine, ref lstDXFLines);
                    CL_AcadLine.Move(dxfOrigin, dInsPoint);
                    // The crust objects are written with dInsPoint as the base point, matching the
                    // text and centre line.
                    ConvertSelectionSetObjects(ssStdO, dInsPoint, TempDxfFileName, Station, ref lstDXFLines);
                    // A second item with the same station text throws on Add; the outer catch logs
                    // it and no DXF file is created for that run.
                    dictBlocks.Add(Station, dxfOrigin);
                    DXF.DXFBlockEnd(ref lstDXFLines);

                    #endregion
                }

                DXF.DXFEndSection(ref lstDXFLines);
                DXF.DXFStartSection(ref lstDXFLines);
                DXF.DXFEntities(ref lstDXFLines);


                foreach (var DBlk in dictBlocks)
                {
                    Station = DBlk.Key;
                    // Each block is inserted at its stored point, the same origin array for every
                    // station, with unit scale and no rotation.
                    DXF.DXFBlockInsert(Station, DBlk.Value, Station, 1.0, 1.0, 1.0, 0.0, ref lstDXFLines);
                }


                DXF.DXFEOF(ref lstDXFLines);
                DXF.DXFCreateOutPutFile(TempDxfFileName, ref lstDXFLines);
                // Reports the output path as the .dxf name in the Documents folder.
                MessageBox.Show("Crust profile writeen to DXF File at : " + Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), TempDxfFileName + ".dxf"));
            }
            catch (Exception ex)
            {
                errorOccured = true;
                using (var sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: ");
                    sw.WriteLine(ex.ToString());
                }
            }
            // Besides the path message, only a failure produces a message here.
            if (errorOccured)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
        }
        #endregion FILL_CRUST_DXF
    }
}

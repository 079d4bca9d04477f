/*
 * Builds two CSV reports from drawing entities grouped by numeric layer names, with at most one
 * row per layer for MortarRipRapQtys and up to two for SGTopLenInCut. Each layer value is
 * formatted to three decimals and used both as the first CSV cell and as the lookup value passed
 * to FilterXDataEntities. MortarRipRapQtys writes the area of the first polyline found for each of
 * six slope-protection tags, while SGTopLenInCut measures, per side, the parts of cut-region
 * polylines that lie on a subgrade-top polyline. Both methods overwrite the chosen file with a
 * header, append rows layer by layer, and write any exception to ErrorLogPath before showing a
 * message box.
 */
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AutoCAD;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        /// <summary>
        /// Mortar and RipRap Quantities Report
        /// </summary>
        public void MortarRipRapQtys(List<double> lyrs)
        {
            // The dialog is created outside the try block so its FileName can still be read for
            // the final message.
            SaveFileDialog save = new SaveFileDialog();
            bool errorOccured = false;
            try
            {
                save.Filter = "*csv|*csv";
                save.FileName = "MortarRipRapQtys";
                // With AddExtension set, a name typed without a suffix gets .csv added from
                // DefaultExt.
                save.AddExtension = true;
                save.DefaultExt = "csv";
                if (save.ShowDialog() == DialogResult.OK)
                {
                    string strLyr = "";
                    string strHdr = "Station,Type2aLeft,WeepHoleGravelBackingLeft,GabionLeft,Type2aRight,WeepHoleGravelBackingRight,GabionRight";
                    // Opening with append set to false truncates any existing file so it starts
                    // with the header; each data row below reopens the file in append mode.
                    using (StreamWriter swrt = new StreamWriter(save.FileName, false))
                    {
                        swrt.WriteLine(strHdr);
                    }
                    AutoCAD.AcadSelectionSet ss;
                    // An empty list leaves a file that holds only the header.
                    foreach (double d in lyrs)
                    {
                        var val = (double)d;
                        bool bSkip = false;
                        // Three-decimal text, for example 12.5 becomes "12.500"; this string is
                        // both the row's Station cell and the value each lookup filters on.
                        strLyr = val.ToString("#0.000");
                        strHdr = strLyr;
                        // Each of the six lookups adds exactly one cell, either the Area of the
                        // first returned entity or an empty cell, so the columns stay aligned with
                        // the header; a layer with only a GabionLeft match yields
                        // "12.500,,,<area>,,,".
                        ss = FilterXDataEntities("AECCUTFILL_SlopeProt", "Type2aLeft", strLyr);
                        if (ss.Count > 0)
                        {
                            // The cast expects a lightweight polyline; any other entity type
                            // throws here, and the catch below ends the whole report.
                            AutoCAD.AcadLWPolyline ent = (AutoCAD.AcadLWPolyline)ss.Item(0);
                            strHdr = strHdr + "," + ent.Area.ToString();
                            // bSkip becomes true on any match, and a true value means the row is
                            // written.
                            bSkip = true;
                        }
                        else
                        {
                            strHdr += ",";
                        }
                        ss = FilterXDataEntities("AECCUTFILL_SlopeProt", "WeepHoleGravelBackingLeft", strLyr);
                        if (ss.Count > 0)
                        {
                            AutoCAD.AcadLWPolyline ent = (AutoCAD.AcadLWPolyline)ss.Item(0);
                            strHdr = strHdr + "," + ent.Area.ToString();
                            bSkip = true;
                        }
                        else
                        {
                            strHdr += ",";
                        }
                        ss = FilterXDataEntities("AECCUTFILL_SlopeProt", "GabionLeft", strLyr);
                        if (ss.Count > 0)
                        {
                            AutoCAD.AcadLWPolyline ent = (AutoCAD.AcadLWPolyline)ss.Item(0);
                            strHdr = strHdr + "," + ent.Area.ToString();
                            bSkip = true;
                        }
                        else
                        {
                            strHdr += ",";
                        }
                        ss = FilterXDataEntities("AECCUTFILL_SlopeProt", "Type2aRight", strLyr);
                        if (ss.Count > 0)
                        {
                            AutoCAD.AcadLWPolyline ent = (AutoCAD.AcadLWPolyline)ss.Item(0);
                            strHdr = strHdr + "," + ent.Area.ToString();
                            bSkip = true;
                        }
                        else
                        {
                            strHdr += ",";
                        }
                        ss = FilterXDataEntities("AECCUTFILL_SlopeProt", "WeepHoleGravelBackingRight", strLyr);
                        if (ss.Count > 0)
                        {
                            AutoCAD.AcadLWPolyline ent = (AutoCAD.AcadLWPolyline)ss.Item(0);
                            strHdr = strHdr + "," + ent.Area.ToString();
                            bSkip = true;
                        }
                        else
                        {
                            strHdr += ",";
                        }
                        ss = FilterXDataEntities("AECCUTFILL_SlopeProt", "GabionRight", strLyr);
                        if (ss.Count > 0)
                        {
                            AutoCAD.AcadLWPolyline ent = (AutoCAD.AcadLWPolyline)ss.Item(0);
                            strHdr = strHdr + "," + ent.Area.ToString();
                            bSkip = true;
                        }
                        else
                        {
                            strHdr += ",";
                        }
                        // Layers that match none of the six tags produce no row at all.
                        if (bSkip)
                        {
                            using (StreamWriter swrt = new StreamWriter(save.FileName, true))
                            {
                                swrt.WriteLine(strHdr);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception stops the loop over the remaining layers, but rows already appended
                // stay in the file.
                errorOccured = true;
                using (var log = new StreamWriter(ErrorLogPath, true))
                {
                    log.WriteLine(DateTime.Now.ToLongDateString());
                    log.WriteLine("Layer: ");
                    log.WriteLine(ex.ToString());
                }
            }
            if (errorOccured)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done! Report written at " + save.FileName);
        }

        /// <summary>
        /// SubgradeTopLengthinCutting Report
        /// </summary>
        [CommandMethod("SGTopLenInCut")]
        public void SGTopLenInCut()
        {
            // The command entry point gets its layer values from LayerFirstOnRestOffCustom and
            // hands them to the overload below, which does all the work.
            string frstOn = "";
            var lyrs = LayerFirstOnRestOffCustom(ref frstOn);
            SGTopLenInCut(lyrs);
        }

        /// <summary>
        /// SubgradeTopLengthinCutting Report
        /// </summary>
        public void SGTopLenInCut(List<double> lyrs)
        {
            bool errorOccured = false;
            SaveFileDialog save = new SaveFileDialog();
            try
            {
                save.Filter = "*csv|*csv";
                save.FileName = "SubgradeTopLengthinCutting ";
                save.AddExtension = true;
                save.DefaultExt = "csv";
                if (save.ShowDialog() == DialogResult.OK)
                {
                    string strLyr = "";
                    string strHdr = "Station,Lane,Length";
                    // As in the report above, the file is truncated and the header written first,
                    // and then each row is appended separately.
                    using (StreamWriter swrt = new StreamWriter(save.FileName, false))
                    {
                        swrt.WriteLine(strHdr);
                    }
                    AutoCAD.AcadSelectionSet ss, ss1;
                    foreach (double d in lyrs)
                    {
                        var val = (double)d;
                        bool written = false;
                        strLyr = val.ToString("#0.000");
                        // Left and Right each produce their own row: station, lane name, then one
                        // length cell per cut-region polyline.
                        strHdr = strLyr + ",Left";
                        // The first SGTopL polyline on the layer serves as the reference line, and
                        // every CUTREGL polyline returned is measured against it.
                        ss = FilterXDataEntities("AECCUTFILL", "SGTopL", strLyr);
                        AutoCAD.AcadLWPolyline pl = ss.Count > 0 ? (AutoCAD.AcadLWPolyline)ss.Item(0) : null;
                        ss1 = FilterXDataEntities("AECCUTFILL", "CUTREGL", strLyr);
                        // The row needs both a reference line and at least one cut region;
                        // otherwise it is not written.
                        if (pl != null && ss1.Count > 0)
                        {
                            foreach (AutoCAD.AcadLWPolyline sub in ss1)
                            {
                                double[] coords1 = (double[])pl.Coordinates;
                                List<double> coords = new List<double>((double[])sub.Coordinates);
                                List<double> subCoordsX = new List<double>();
                                // Lightweight polyline Coordinates are a flat x,y array, so
                                // vertices are read in pairs, and the bound i < Count - 1 stops
                                // before an unpaired trailing value; for example [0,0, 5,0, 5,3]
                                // gives three vertices.
                                for (int i = 0; i < coords.Count - 1; i += 2)
                                {
                                    double[] coordItem = { coords[i], coords[i + 1], 0 };
                                    // Only the vertices that IsPointLiesOnPolyline accepts against
                                    // the reference line are kept, with z set to 0 and in their
                                    // original order; the length of the polyline they form is the
                                    // cut length for this region.
                                    if (TerrainLib.MathFunctions.IsPointLiesOnPolyline(coords1, coordItem, true))
                                    {
                                        subCoordsX.Add(coordItem[0]);
                                        subCoordsX.Add(coordItem[1]);
                                    }
                                }
                                // When one side has several cut regions, several length cells
                                // follow the lane name, so a row can be wider than the
                                // three-column header.
                                strHdr = strHdr + "," + TerrainLib.MathFunctions.GetLengthOfPolyline(subCoordsX.ToArray(), false).ToString();
                            }
                            written = true;
                        }
                        else
                        {
                            strHdr += ",";
                        }
                        if (written)
                        {
                            using (StreamWriter swrt = new StreamWriter(save.FileName, true))
                            {
                                swrt.WriteLine(strHdr);
                            }
                        }

                        // The right side repeats the same steps with SGTopR and CUTREGR, reusing
                        // ss, pl and written after resetting strHdr and written.
                        strHdr = strLyr + ",Right";
                        written = false;
                        ss = FilterXDataEntities("AECCUTFILL", "SGTopR", strLyr);
                        pl = ss.Count > 0 ? (AutoCAD.AcadLWPolyline)ss.Item(0) : null;
                        ss1 = FilterXDataEntities("AECCUTFILL", "CUTREGR", strLyr);
                        if (pl != null && ss1.Count > 0)
                        {
                            foreach (AutoCAD.AcadLWPolyline sub in ss1)
                            {
                                double[] coords1 = (double[])pl.Coordinates;
                                List<double> coords = new List<double>((double[])sub.Coordinates);
                                List<double> subCoordsX = new List<double>();
                                for (int i = 0; i < coords.Count - 1; i += 2)
                                {
                                    double[] coordItem = { coords[i], coords[i + 1], 0 };
                                    if (TerrainLib.MathFunctions.IsPointLiesOnPolyline(coords1, coordItem, true))
                                    {
                                        subCoordsX.Add(coordItem[0]);
                                        subCoordsX.Add(coordItem[1]);
                                    }
                                }
                                strHdr = strHdr + "," + TerrainLib.MathFunctions.GetLengthOfPolyline(subCoordsX.ToArray(), false).ToString();
                            }
                            written = true;
                        }
                        else
                        {
                            strHdr += ",";
                        }
                        if (written)
                        {
                            using (StreamWriter swrt = new StreamWriter(save.FileName, true))
                            {
                                swrt.WriteLine(strHdr);
                            }
                        }
                        // Each processed layer is switched off, whether or not a row was written
                        // for it.
                        ThisDrawing.Layers.Item(strLyr).LayerOn = false;
                    }
                    // Once the loop ends, only the first layer in the list is switched back on; an
                    // empty list makes lyrs[0] throw, which lands in the catch and reports errors.
                    ThisDrawing.Layers.Item(lyrs[0].ToString("#0.000")).LayerOn = true;
                }
            }
            catch (System.Exception ex)
            {
                // Rows appended before the exception remain in the report, and the remaining
                // layers are skipped.
                errorOccured = true;
                using (var log = new StreamWriter(ErrorLogPath, true))
                {
                    log.WriteLine(DateTime.Now.ToLongDateString());
                    log.WriteLine("Layer: ");
                    log.WriteLine(ex.ToString());
                }
            }
            if (errorOccured)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done! Report written at " + save.FileName);
        }
    }
}

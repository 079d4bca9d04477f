/*
 * Places annotations and blocks in cross-section drawings through AutoCAD COM: it inserts
 * configured blocks at vertices of crust polylines, writes ground and finished levels with their
 * offsets as rotated text on each station, and runs a batch of drafting routines chosen in forms.
 * Each station is a layer named after its chainage in "#0.000" format. The routines find polylines
 * by XData tag through FilterXDataEntities, and find control points (CP, CG, gridCP) by reading
 * the XData of every point on a layer. Point selection always rebuilds the shared named selection
 * set "SSP", deleting any earlier one first. The commands that catch errors append them to
 * ErrorLogPath and report the outcome in one closing message box.
 */
#region Namespace Inclusions

using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.EditorInput;
using System.Data;
using Exception = System.Exception;
#endregion

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        /// <summary>
        /// Inserts every block listed in the Blocks settings table beside the CrustTopL and/or
        /// CrustTopR polylines, as chosen by each row's Option ("LEFT", "RIGHT" or "BOTH"). A row
        /// with any other option has its block flattened but nothing inserted. The crust polylines
        /// are filtered by tag only, without a layer argument, and each row places blocks on every
        /// polyline in the returned set.
        /// </summary>
        public void ExtraBlocksRef(bool IsAuto,List<double> lyrs)
        {
            string Layer = "";
            // Interactive runs must confirm the dialog; any other result ends the command before
            // anything is drawn.
            if (!IsAuto)
            {
                AutoDimensions frm = new AutoDimensions(9);
                if (frm.ShowDialog() == DialogResult.OK)
                    Layer = "";
                else
                    return;
            }

            bool HasErrors = false;
            string RoadFurniture = "";
            
            try
            {

                RoadFurniture = "";
                if (RoadFurniture == null) return;
                string blockName = "";
                // An exception in any row, such as an empty selection or bad node text, jumps to
                // the catch below, so the rows after it are not processed.
                foreach (DimSettings.BlocksRow row in xmlDataSet.Blocks.Rows)
                {
                    blockName = row.BlockRef;
                    RoadFurniture = row.Option;
                    // Called for every row before insertion, whatever its option.
                    Block_Multi_to_SingleLayer(blockName);
                    // Missing scale values default to 1 and a missing rotation to 0, so a row with
                    // only BlockRef, Option and Nodes inserts at full size and unrotated.
                    double X = row.IsScaleXNull() ? 1 : row.ScaleX;
                    double Y = row.IsScaleYNull() ? 1 : row.ScaleY;
                    double Z = row.IsScaleZNull() ? 1 : row.ScaleZ;
                    double R = row.IsRotationAngleNull() ? 0 : row.RotationAngle;

                    double[] points = null;
                    int count = 0;
                    int nextPoint = 0;
                    double d = 0;
                    AutoCAD.AcadSelectionSet ss = null;
                    AutoCAD.AcadSelectionSet ss1 = null;
                    string Nodes = "";
                    switch (RoadFurniture)
                    {
                        case "LEFT":
                            ss = FilterXDataEntities("AECCUTFILL", "CrustTopL");
                            // Item(0) throws when no CrustTopL polyline is found, which aborts the
                            // whole run through the catch.
                            points = (double[])((AutoCAD.AcadLWPolyline)ss.Item(0)).Coordinates;
                            count = points.Length / 2;
                            Nodes = row.Nodes;
                            d = row.Offset;
                            // Nodes is a comma-separated list of 1-based vertex numbers, and n*2-2
                            // turns each one into the index of that vertex's X in the flat XY
                            // coordinate array. For "1,3" the indices are 0 and 4, which address
                            // (coords[0], coords[1]) and (coords[4], coords[5]). A non-numeric
                            // entry makes int.Parse throw.
                            foreach (string s1 in Nodes.Split(','))
                            {
                                nextPoint = int.Parse(s1);
                                nextPoint = nextPoint * 2 - 2;
                                AddRoadFunitureBlocks(ss, "CrustTopL", nextPoint, d, blockName, X, Y, Z, R);
                            }
                            break;
                        case "RIGHT":
                            // Same as LEFT, but against CrustTopR, which AddRoadFunitureBlocks
                            // offsets the other way.
                            ss1 = FilterXDataEntities("AECCUTFILL", "CrustTopR");
                            points = (double[])((AutoCAD.AcadLWPolyline)ss1.Item(0)).Coordinates;
                            count = points.Length / 2;
                            Nodes = row.Nodes;
                            d = row.Offset;
                            foreach (string s in Nodes.Split(','))
                            {
                                nextPoint = int.Parse(s);
                                nextPoint = nextPoint * 2 - 2;
                                AddRoadFunitureBlocks(ss1, "CrustTopR", nextPoint, d, blockName, X, Y, Z, R);
                            }
                            break;

                        case "BOTH":
                            // BOTH places each node on the left crust first, then uses the same
                            // node list and offset on the right crust.
                            ss = FilterXDataEntities("AECCUTFILL", "CrustTopL");
                            points = (double[])((AutoCAD.AcadLWPolyline)ss.Item(0)).Coordinates;
                            count = points.Length / 2;
                            Nodes = row.Nodes;
                            d = row.Offset;
                            foreach (string s in Nodes.Split(','))
                            {
                                nextPoint = int.Parse(s);
                                nextPoint = nextPoint * 2 - 2;
                                AddRoadFunitureBlocks(ss, "CrustTopL", nextPoint, d, blockName, X, Y, Z, R);
                            }
                            // The right set is not indexed with Item(0) here, so an empty right
                            // set simply yields no right-side blocks.
                            ss1 = FilterXDataEntities("AECCUTFILL", "CrustTopR");
                            foreach (string s in Nodes.Split(','))
                            {
                                nextPoint = int.Parse(s);
                                nextPoint = nextPoint * 2 - 2;
                                AddRoadFunitureBlocks(ss1, "CrustTopR", nextPoint, d, blockName, X, Y, Z, R);
                            }
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                // The log entry holds the date, the layer (empty throughout this method) and the
                // full exception text; the StreamWriter opens in append mode.
                HasErrors = true;
                using (StreamWriter sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: " + Layer);
                    sw.WriteLine(ex.ToString());
                }
            }
            if (HasErrors)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done!");

        }

        /// <summary>
        /// Inserts blockName at vertex index node of every polyline in ss and puts each block on
        /// that polyline's layer. With d zero the block sits on the vertex itself. Otherwise it
        /// moves d units in X along the line through that vertex and the next one: toward smaller X
        /// for a name ending in "L", toward larger X for any other name.
        /// </summary>
        private void AddRoadFunitureBlocks(AutoCAD.AcadSelectionSet ss, string entiName, int node, double d, string blockName, double X, double Y, double Z, double R)
        {
            int i = node;
            foreach (AutoCAD.AcadLWPolyline poly in ss)
            {
                double[] coords = (double[])poly.Coordinates;
                double[] insertPoint;
                if (d == 0)
                {
                    // Z is 0 in both branches; the new double[3] in the other branch also leaves
                    // insertPoint[2] at 0.
                    insertPoint = new double[3] { coords[i], coords[i + 1], 0 };
                }
                else
                {
                    // dx is current minus next while dy is next minus current, so slope is the
                    // negative of the segment's gradient, and both branches keep the point on the
                    // segment's line. Example: vertex (10,5) and next (12,6) give dx=-2, dy=1,
                    // slope=-0.5; d=1 gives (9,4.5) for L and (11,5.5) for R. This reads
                    // coords[i+3], so the node must not be the polyline's last vertex.
                    double dx = coords[i] - coords[i + 2];
                    double dy = coords[i + 3] - coords[i + 1];
                    double slope = 0;
                    // When dx rounds to zero at three decimals the slope stays 0, so the point
                    // moves horizontally instead of dividing by a near-zero value.
                    if (Math.Round(dx, 3) != 0) slope = dy / dx;
                    insertPoint = new double[3];
                    if (entiName.EndsWith("L"))
                    {
                        insertPoint[0] = coords[i] - d;
                        insertPoint[1] = coords[i + 1] + slope * d;
                    }
                    else
                    {
                        insertPoint[0] = coords[i] + d;
                        insertPoint[1] = coords[i + 1] - slope * d;
                    }
                }
                // Scale factors and rotation come unchanged from the settings row; R is passed as
                // stored, with no unit conversion.
                AutoCAD.AcadBlockReference blockRef = ThisDrawing.ModelSpace.InsertBlock(insertPoint, blockName, X, Y, Z, R, System.Reflection.Missing.Value);
                // The block takes the layer of the polyline it was placed against, not the active
                // layer.
                blockRef.Layer = poly.Layer;
            }
        }

        #region OGLDataToGRID

        /// <summary>
        /// Batch command: the user picks station layers, then the features to draft. Each routine
        /// switched on in the settings row is called with IsAuto true and the layers the form
        /// returned, in the fixed order below.
        /// </summary>
        [CommandMethod("AutoDrafting")]
        public void AutoDrafting()
        {

            MessageBox.Show("This Control enables complete drafting automation based on predefined settings for each feature.\nCheck the features you wish to include for the Automatic Drafting from the next FORM\nBLANK and other Drawings may report errors WITHOUT DATA to fill in the Settings tabs");
            string Layer = "";
            // Layer receives the name set by LayerFirstOnRestOff, and the returned list seeds the
            // layer form; Update refreshes the application window before the modal form opens.
            List<double> lyrs = LayerFirstOnRestOff(ref Layer);
            ThisDrawing.Application.Update();
            AutoCommandList frm = new AutoCommandList(lyrs);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // Cancelling the layer form ends the command; OK replaces lyrs with the layers
                // selected in the form.
                lyrs = frm.SelectedLayers;
            }
            else
            {
                return;
            }

            AutoDimensions frmAuto = new AutoDimensions(8);
            if (frmAuto.ShowDialog() == DialogResult.OK)
            {
                
                // The feature switches come from the first AutoCammandList row; if the table has
                // no rows, Rows[0] throws, and nothing is drafted because this method has no
                // catch.
                DimSettings.AutoCammandListRow row = (DimSettings.AutoCammandListRow)xmlDataSet.AutoCammandList.Rows[0];
                if (row.OGLs)
                    OGLDataToGRID(true, lyrs);
                if (row.PvmtLevels)
                    PavementLayersLevels(true, lyrs);
                if (row.CutFillQty)
                    QtyNetCutFill(true, lyrs);
                if (row.PvmtQtysRev)
                    QtyPavementLayers(true, lyrs);
                if (row.SGTopMeasure)
                    SGTopMeasurement(true, lyrs);
                if (row.ToeToeMeasure)
                    ToeToeMeasurement(true, lyrs);
                if (row.StationsText)
                    DataLabelsStations(true, lyrs);
                if (row.PvmtQtys)
                    QtysAllToList(true, lyrs);
                if (row.ExtraLabels)
                    ExtraTexts(true, lyrs);
                if (row.Arrows)
                    DimArrows(true, lyrs);
                if (row.TDLLeaders)
                    DimLeaders(true, lyrs);
                if (row.SDLLeaders)
                    DimLeadersSDL(true, lyrs);
            // Coordinates and FRL node dimensions run last, after all text and leaders.
            if (row.Coords)
                    DimCoordinates(true, lyrs);
                if (row.Dimensions)
                    DimFRLNodes(true, lyrs);
            }
        }

        /// <summary>
        /// Command entry point that runs interactively (IsAuto false), so the settings dialog is
        /// shown.
        /// </summary>
        [CommandMethod("OGLDataToGRID")]
        public void OGLDataToGRID()
        {
            OGLDataToGRID(false);
        }

        /// <summary>
        /// Builds the layer list with LayerFirstOnRestOffCustom and hands it to the main overload;
        /// the local Layer only receives the helper's ref output.
        /// </summary>
        public void OGLDataToGRID(bool IsAuto)
        {
            string Layer = "";
            List<double> lyrs = LayerFirstOnRestOffCustom(ref Layer);
            OGLDataToGRID(IsAuto,lyrs);
             }
            
        

        /// <summary>
        /// For each station layer in lyrs, writes two rows of rotated text for every vertex of the
        /// OGLL and OGLR polylines: the vertex's X offset from the layer's CP point, and the
        /// vertex's Y level. The rows sit at the layer's gridCP value plus the two Y offsets from
        /// the OGLs settings row. Any exception stops the remaining layers and is logged with the
        /// layer being processed.
        /// </summary>
        public void OGLDataToGRID(bool IsAuto, List<double> lyrs)
        {
            string Layer = "";

            if (!IsAuto)
            {
                AutoDimensions frm = new AutoDimensions(5);
                if (frm.ShowDialog() == DialogResult.OK)
                    Layer = "";
                else
                    return;
            }
            // An empty OGLs table gets a default row, so Rows[0] below always exists; the added
            // row stays in xmlDataSet.
            if (xmlDataSet.OGLs.Rows.Count == 0)
            {
                xmlDataSet.OGLs.AddOGLsRow(86, 81, 0.5, 0, "Standard");
            }                
            DimSettings.OGLsRow row = (DimSettings.OGLsRow)xmlDataSet.OGLs.Rows[0];
            bool HasErrors = false;
            try
            {
                double[] dMin = new double[3];
                double[] dMax = new double[3];
                AutoCAD.AcadSelectionSet ss = null, ssP = null;
                AutoCAD.AcadText acadText = null;
                AutoCAD.AcadText acadText1 = null;
                AutoCAD.AcadDocument doc = ThisDrawing;
                double a = row.TextHeight;
                string style = row.TextStyle;
                // A null style returns from inside the try, so neither closing message is shown.
                if (style == null) return;
                // Y_CP and dMin are declared outside the layer loop, so a layer without a gridCP
                // or CP point reuses the previous layer's values, or 0 and zeros for the first
                // layer.
                double Y_CP = 0;
                double yOffOGL = row.Y_OrdOff;
                double yOffFRL = row.Y_OrdLvl;
                // "#0.000" turns a chainage such as 1250 into the layer name "1250.000"; the first
                // station becomes the active layer before any text is added.
                Layer = lyrs[0].ToString("#0.000");
                ThisDrawing.ActiveLayer = ThisDrawing.Layers.Item(Layer);
                foreach (double dd1 in lyrs)
                {
                    double chainage = (double)dd1;
                    Layer = chainage.ToString("#0.000");
                    // Only the first OGLL polyline on the layer is used; an empty set makes
                    // Item(0) throw, which ends the loop for all later layers.
                    ss = FilterXDataEntities("AECCUTFILL", "OGLL", Layer);
                    var nowOGLL = (double[])((AutoCAD.AcadLWPolyline)ss.Item(0)).Coordinates;
                    // Filter codes 8 (layer) and 0 (entity type) select every POINT on this
                    // station layer.
                    short[] vs = new short[] { 8, 0 };
                    object[] vsa = new object[] { Layer, "Point" };
                    try
                    {
                        // Any earlier "SSP" set is deleted first because Add fails on an existing
                        // name; when none exists, the Item call throws and the empty catch ignores
                        // it.
                        ThisDrawing.SelectionSets.Item("SSP").Delete();
                    }
                    catch
                    {

                    }
                    ssP = ThisDrawing.SelectionSets.Add("SSP");
                    ssP.Select(AutoCAD.AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, vs, vsa);

                    foreach (AutoCAD.AcadEntity ent in ssP)
                    {
                        string name;
                        double X;
                        double[] coords;
                        // Points are told apart only by the name in their GARDENIA XData. CP
                        // supplies the offset origin, and gridCP supplies the row base through the
                        // value returned in X; a later point with the same name overwrites an
                        // earlier one.
                        GetXDataGARDENIA(ent, out name, out X, out coords);
                        if (name == "CP")
                        {
                            dMin = coords;
                        }
                        else if (name == "CG")
                        {
                            dMax = coords;
                        }
                        else if (name == "gridCP")
                        {
                            Y_CP = X;
                        }

                    }


                    // Steps over the XY pairs of the flat coordinate array. With CP at X=100, a
                    // vertex (107.5, 52.3) puts "7.500" on the offset row and "52.300" on the
                    // level row.
                    for (int i = 0; i < nowOGLL.Length - 1; i += 2)
                    {
                        double[] now11 = new double[3] { nowOGLL[i], Y_CP + yOffOGL, 0.0 };
                        acadText = doc.ModelSpace.AddText((nowOGLL[i] - dMin[0]).ToString("#0.000"), now11, a);
                        // Rotating each text by a quarter turn about its own insertion point
                        // stands the label vertically above its vertex X.
                        acadText.Rotate(now11, Math.PI / 2);
                        acadText.Layer = Layer;
                        acadText.StyleName = style;

                        double[] now = new double[3] { nowOGLL[i], Y_CP + yOffFRL, 0.0 };
                        acadText1 = doc.ModelSpace.AddText(nowOGLL[i + 1].ToString("#0.000"), now, a);
                        acadText1.Rotate(now, Math.PI / 2);
                        acadText1.Layer = Layer;
                        acadText1.StyleName = style;
                    }
                    // The right-hand ground line gets the same two rows; Item(0) throws if OGLR is
                    // missing on this layer.
                    ss = FilterXDataEntities("AECCUTFILL", "OGLR", Layer);
                    nowOGLL = (double[])((AutoCAD.AcadLWPolyline)ss.Item(0)).Coordinates;
                    for (int i = 0; i < nowOGLL.Length - 1; i += 2)
                    {
                        double[] now11 = new double[3] { nowOGLL[i], Y_CP + yOffOGL, 0.0 };
                        acadText = doc.ModelSpace.AddText((nowOGLL[i] - dMin[0]).ToString("#0.000"), now11, a);
                        acadText.Rotate(now11, Math.PI / 2);
                        acadText.Layer = Layer;
                        acadText.StyleName = style;

                        double[] now = new double[3] { nowOGLL[i], Y_CP + yOffFRL, 0.0 };
                        acadText1 = doc.ModelSpace.AddText(nowOGLL[i + 1].ToString("#0.000"), now, a);
                        acadText1.Rotate(now, Math.PI / 2);
                        acadText1.Layer = Layer;
                        acadText1.StyleName = style;
                    }
                }
            }
            catch (Exception ex)
            {
                // The logged Layer is the station being processed when the exception occurred.
                HasErrors = true;
                using (StreamWriter sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: " + Layer);
                    sw.WriteLine(ex.ToString());
                }
            }

            if (HasErrors)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Original Ground Levels (OGLs) written!");

        }

        /// <summary>
        /// Returns how far the two given points lie below the active layer's gridCP point, positive
        /// when below: diffYO is for d1 and diffYL for d2, each computed as gridCP Y minus the
        /// point's Y. If the layer has no gridCP point, eGCP stays null and reading its coordinates
        /// throws.
        /// </summary>
        private void AbsoluteYDeltaForGRID(double[] d1, double[] d2, out double diffYO, out double diffYL)
        {
            double[] dMin;
            double[] dMax;
            AutoCAD.AcadSelectionSet ssP;
            double Y_CP = 0;
            string name;
            double X = 0;
            double[] coords;
            AutoCAD.AcadPoint eCP = null;
            AutoCAD.AcadPoint eGCP = null;
            Y_CP = 0;
            short[] vs = new short[] { 8, 0 };
            // This overload takes the layer from ThisDrawing.ActiveLayer, so callers must set the
            // active layer first; it does not check for an empty selection.
            object[] vsa = new object[] { ThisDrawing.ActiveLayer.Name, "Point" };
            try
            {
                ThisDrawing.SelectionSets.Item("SSP").Delete();
            }
            catch
            {

            }
            ssP = ThisDrawing.SelectionSets.Add("SSP");
            ssP.Select(AutoCAD.AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, vs, vsa);
            foreach (AutoCAD.AcadEntity ent in ssP)
            {
                GetXDataGARDENIA(ent, out name, out X, out coords);
                if (name == "CP")
                {
                    dMin = coords;
                    eCP = (AutoCAD.AcadPoint)ent;
                }
                else if (name == "CG")
                {
                    dMax = coords;
                }
                else if (name == "gridCP")
                {
                    Y_CP = X;
                    eGCP = (AutoCAD.AcadPoint)ent;
                }

            }
            diffYO = ((double[])eGCP.Coordinates)[1] - d1[1];
            diffYL = ((double[])eGCP.Coordinates)[1] - d2[1];
        }

        /// <summary>
        /// Single-point form used by FRLDataToGRID: diffYL is the Y of the gridCP point on Layer
        /// minus d1's Y, so gridCP at Y=200 and a pick at Y=185 give 15. A layer with no points
        /// throws "Control Points missing!", and a layer with points but no gridCP throws when eGCP
        /// is read.
        /// </summary>
        public void AbsoluteYDeltaForGRID(double[] d1, out double diffYL,string Layer)
        {
            double[] dMin;
            double[] dMax;
            AutoCAD.AcadSelectionSet ssP;
            double Y_CP = 0;
            string name;
            double X = 0;
            double[] coords;
            AutoCAD.AcadPoint eCP = null;
            AutoCAD.AcadPoint eGCP = null;
            Y_CP = 0;
            short[] vs = new short[] { 8, 0 };
            object[] vsa = new object[] { Layer, "Point" };
            try
            {
                ThisDrawing.SelectionSets.Item("SSP").Delete();
            }
            catch
            {

            }
            ssP = ThisDrawing.SelectionSets.Add("SSP");
            ssP.Select(AutoCAD.AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, vs, vsa);
            if (ssP.Count == 0) throw new Exception("Control Points missing!");
            foreach (AutoCAD.AcadEntity ent in ssP)
            {
                GetXDataGARDENIA(ent, out name, out X, out coords);
                if (name == "CP")
                {
                    dMin = coords;
                    eCP = (AutoCAD.AcadPoint)ent;
                }
                else if (name == "CG")
                {
                    dMax = coords;
                }
                else if (name == "gridCP")
                {
                    Y_CP = X;
                    eGCP = (AutoCAD.AcadPoint)ent;
                }

            }
            
            // Only the gridCP point's drawing Y is used here, not the XData value that the
            // drafting loops use as Y_CP.
            diffYL = ((double[])eGCP.Coordinates)[1] - d1[1];
        }

        #endregion

        #region FRLDataToGRID

        /// <summary>
        /// Writes finished levels, and optionally offsets, as rotated text for every vertex of the
        /// CrustTopL and CrustTopR polylines on every station layer. The user picks the level row,
        /// and optionally the offset row, once on the first station. Each pick becomes a distance
        /// below the gridCP point, and every station gets its rows that same distance below its own
        /// Y_CP value.
        /// </summary>
        [CommandMethod("FRLDataToGRID")]
        public void FRLDataToGRID()
        {

            string Layer = "";
            bool HasErrors = false;
            try
            {
                double[] dMin = new double[3];
                double[] dMax = new double[3];
                AutoCAD.AcadSelectionSet ss = null;
                // Only the first station in the sorted list is left on; all the others are
                // switched off before the picks below.
                List<double> iCh = StationLayersSortedList();
                foreach (double d1 in iCh)
                {
                    double d = (double)d1;
                    if (d != iCh[0])
                    {
                        Layer = d.ToString("#0.000");
                        ThisDrawing.Layers.Item(Layer).LayerOn = false;
                    }
                    else
                    {
                        Layer = d.ToString("#0.000");
                        ThisDrawing.Layers.Item(Layer).LayerOn = true;
                    }

                }
                AutoCAD.AcadText acadText = null;
                AutoCAD.AcadDocument doc = ThisDrawing;
                // A non-numeric entry, or the empty string from a cancelled box, makes
                // double.Parse throw, and the run ends through the catch.
                double a = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter FRL text height maximum of less than 0.40", "GARDENIA CutFill", "0.40"));
                string style = acTextStyles();
                // A null style returns from inside the try, so no closing message is shown.
                if (style == null) return;
                double[] Pt1L = PointfromEditor("Pick Point on the line to place LEVEL TEXT");
                double[] Pt2L = null;
                // Answering No leaves Pt2L null, which skips every offset text in the loops below.
                if (MessageBox.Show("Do you need to write OFFSET TEXT?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Pt2L = PointfromEditor("Pick Point on the line to place OFFSET TEXT");
                }
                double Y_CP = 0;
                double DiffYLvl = 0;
                double DiffYOff = 0;
                Layer = iCh[0].ToString("#0.000");
                ThisDrawing.ActiveLayer = ThisDrawing.Layers.Item(Layer);
                // Both deltas are measured once on the first station and reused for all stations;
                // for example, DiffYLvl 15 on a layer with Y_CP 500 puts the levels at Y 485.
                AbsoluteYDeltaForGRID(Pt1L, out DiffYLvl, Layer);
                if (Pt2L != null) AbsoluteYDeltaForGRID(Pt2L, out DiffYOff, Layer);

                foreach (double d1 in iCh)
                {
                    double chainage = (double)d1;
                    Layer = chainage.ToString("#0.000");
                    // CrustTopL must exist on every station; Item(0) on an empty set throws and
                    // stops the remaining layers.
                    ss = FilterXDataEntities("AECCUTFILL", "CrustTopL", Layer);
                    var now = (double[])((AutoCAD.AcadLWPolyline)ss.Item(0)).Coordinates;
                    short[] vs = new short[] { 8, 0 };
                    object[] vsa = new object[] { Layer, "Point" };
                    try
                    {
                        ThisDrawing.SelectionSets.Item("SSP").Delete();
                    }
                    catch
                    {

                    }
                    AutoCAD.AcadSelectionSet ssP = ThisDrawing.SelectionSets.Add("SSP");
                    ssP.Select(AutoCAD.AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, vs, vsa);
                    foreach (AutoCAD.AcadEntity ent in ssP)
                    {
                        string name;
                        double X;
                        double[] coords;
                        GetXDataGARDENIA(ent, out name, out X, out coords);
                        if (name == "CP")
                        {
                            dMin = coords;
                        }
                        else if (name == "CG")
                        {
                            dMax = coords;
                        }
                        else if (name == "gridCP")
                        {
                            Y_CP = X;
                        }

                    }


                    // Each vertex writes its level on the level row and, when an offset row was
                    // picked, its offset from the CP point on the offset row.
                    for (int i = 0; i < now.Length; i += 2)
                    {
                        double[] now11 = new double[3] { now[i], Y_CP - DiffYLvl, 0.0 };
                        acadText = doc.ModelSpace.AddText(now[i + 1].ToString("#0.000"), now11, a);
                        acadText.Rotate(now11, Math.PI / 2);
                        acadText.Layer = Layer;
                        acadText.StyleName = style;

                        if (Pt2L == null) continue;
                        double[] now1 = new double[3] { now[i], Y_CP - DiffYOff, 0.0 };
                        // The offset is measured from the X of this layer's CP point; a layer
                        // without one reuses the previous layer's CP, or zeros for the first.
                        acadText = doc.ModelSpace.AddText((now[i] - dMin[0]).ToString("#0.000"), now1, a);
                        acadText.Rotate(now1, Math.PI / 2);
                        acadText.Layer = Layer;
                        acadText.StyleName = style;
                    }

                    // The right crust gets the same level and offset rows, and Item(0) throws if
                    // CrustTopR is missing on this layer.
                    ss = FilterXDataEntities("AECCUTFILL", "CrustTopR", Layer);
                    now = (double[])((AutoCAD.AcadLWPolyline)ss.Item(0)).Coordinates;
                    for (int i = 0; i < now.Length; i += 2)
                    {
                        double[] now11 = new double[3] { now[i], Y_CP - DiffYLvl, 0.0 };
                        acadText = doc.ModelSpace.AddText(now[i + 1].ToString("#0.000"), now11, a);
                        acadText.Rotate(now11, Math.PI / 2);
                        acadText.Layer = Layer;
                        acadText.StyleName = style;

                        if (Pt2L == null) continue;
                        double[] now1 = new double[3] { now[i], Y_CP - DiffYOff, 0.0 };
                        acadText = doc.ModelSpace.AddText((now[i] - dMin[0]).ToString("#0.000"), now1, a);
                        acadText.Rotate(now1, Math.PI / 2);
                        acadText.Layer = Layer;
                        acadText.StyleName = style;
                    }
                }
            }
            catch (Exception ex)
            {
                // The logged Layer is the station being processed when the exception occurred, or
                // the last one switched by the visibility loop if the failure came earlier.
                HasErrors = true;
                using (StreamWriter sw = new StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: " + Layer);
                    sw.WriteLine(ex.ToString());
                }
            }

            if (HasErrors)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done!");

        }
        #endregion
     
    }
}

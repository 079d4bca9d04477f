/*
 * Annotates cross-section layers, one per level value, with AutoCAD dimensions, measured-width
 * text and leaders. Each command takes its list of levels from LayerFirstOnRestOff or
 * LayerFirstOnRestOffCustom. It then loops over them, formatting each level as "#0.000" to get the
 * layer name, and uses FilterXDataEntities to fetch the first AECCUTFILL-tagged left and right
 * polyline on that layer. Positions come from the polylines' XData points or vertex coordinates,
 * placed relative to GridCenterPointLevel of the layer. Label and leader settings are rows of
 * xmlDataSet, and a default row is added when none exists. Any exception stops the loop, is
 * written to ErrorLogPath, and changes the closing message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AEC.DelaunayTriangulator;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;

using AutoCAD;
using System.Data;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        #region Dimension Control Points

        /// <summary>
        /// Asks for a control-point code, lane name, placement point, styles and text height, then
        /// draws dimensions on every layer. The dimensions run between points stored in the XData
        /// of the CrustTopL and CrustTopR polylines. Codes 55 and 77 give one horizontal
        /// left-to-right dimension per layer. Codes 57 and 75 give two vertical dimensions, one on
        /// each side.
        /// </summary>
        [CommandMethod("DimControlPoints")]
        public void DimControlPoints()
        {

            // Declared outside the try so the catch block can log the layer that was being
            // processed when the failure happened.
            string LayerName = "";
            bool IsError = false;
            AcadSelectionSet selSetL = null, selSetR = null;

            try
            {

                // The returned code is a two-digit number. Only 55, 77, 57 and 75 are handled, and
                // that check comes after the lane name, layer and point prompts below.
                int userSelected  = acControlPoints();

                // The default lane name follows the code: 77 gives "Toe to Toe", 55 gives "SBP to
                // SBP" and any other code gives "SBP to Toe". The name becomes the second line of
                // every dimension text.
                string dimName = Microsoft.VisualBasic.Interaction.InputBox("Enter Name of the LANE", "LANE Name", userSelected == 77 ? "Toe to Toe" : userSelected == 55 ? "SBP to SBP" : "SBP to Toe", -1, -1);
                              

                //Layers for Crust_top
                List<double> Lyrs = LayerFirstOnRestOff(ref LayerName);

                // This X is reused on every layer as the dimension line position. Its Y is turned
                // into an offset from the grid of the layer named by LayerName, which was filled
                // by ref above.
                double[] userPickedPt = PointfromEditor("Pick Point at a Distance away to place DIMENSION ");
                double LyrY = 0;
                AbsoluteYDeltaForGRID(userPickedPt, out  LyrY,LayerName);

                if (userSelected != 55 && userSelected != 77 && userSelected != 57 && userSelected != 75)
                {
                    MessageBox.Show("Other options not available!");
                    return;
                }

                double TextHt = 0, distAtTop = 0, distAtBottom = 0;
                if (userSelected == 77)
                {
                    // Used only for Toe to Toe. The first value is subtracted from the left point
                    // X and the second is added to the right point X. With left X 100, right X 130
                    // and "5.0, 5.0", the dimension spans 95 to 135 and reads 40.000. Input
                    // without a comma throws, which the catch logs.
                    string extraDists = Microsoft.VisualBasic.Interaction.InputBox("Enter Extra widths LEFT and RIGHT of the Toe Points with COMMA separation", "Clearing & Grubbing additional Widths", "5.0, 5.0", -1, -1);
                    distAtTop = double.Parse(extraDists.Split(',')[0]);
                    distAtBottom = double.Parse(extraDists.Split(',')[1]);                    
                } 

                // Cancelling either style picker returns from inside the try, so no message box is
                // shown and nothing is drawn.
                string DimStyleName = acDimStyles();
                if (DimStyleName == null) return;

                string TxtStyleName = acTextStyles();
                if (TxtStyleName == null) return;

                // TextHt is assigned only to the vertical dimensions of codes 57 and 75; the
                // horizontal branch does not set TextHeight.
                TextHt = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Feed Text Height", "AEC CutFIll", "0.5", -1, -1));


                // The tens digit becomes y, the index of the first point, and the units digit
                // becomes x, the index of the second. For 57, y = 5 and x = 7, so XData entries 5
                // and 7 are used.
                int y = Convert.ToInt32(userSelected.ToString().Trim().Substring(0, 1));
                int x = Convert.ToInt32(userSelected.ToString().Trim().Substring(1, 1));

                double Rotation = 0;

                double[] p1 = null;
                double[] p2 = null;

                AcadDimRotated AcDR = null;


                foreach (double Lyr in Lyrs)
                {
                    LayerName = Lyr.ToString("#0.000");
                    // CrustTopL
                    selSetL = FilterXDataEntities("AECCUTFILL", "CrustTopL", LayerName);
                    // Only the first matching polyline is used. An empty selection makes Item(0)
                    // throw, which ends the loop for all remaining layers.
                    AcadLWPolyline lpL = (AcadLWPolyline)selSetL.Item(0);

                    //CrustTopR
                    selSetR = FilterXDataEntities("AECCUTFILL", "CrustTopR", LayerName);
                    AcadLWPolyline lpR = (AcadLWPolyline)selSetR.Item(0);

                    // Get Point Co-ordinates at given xID and yID
                    object tp;
                    object tCoordsL, tCoordsR;
                    // The XData value array is indexed directly by y and x, and each entry is cast
                    // to a double[] point. The polyline must therefore carry point values at those
                    // positions.
                    lpL.GetXData("AECCUTFILL", out tp, out tCoordsL);
                    object[] coordinatesL = (object[])tCoordsL;

                    lpR.GetXData("AECCUTFILL", out tp, out tCoordsR);
                    object[] coordinatesR = (object[])tCoordsR;

                    // Insert dimension lines
                    double Y = (GridCenterPointLevel(Convert.ToDouble(Lyr)));
                    // The dimension line sits at the picked X. Its Y is the layer's grid centre
                    // level minus LyrY, so every layer keeps the same relative placement.
                    double[] pLoc = new double[3] { userPickedPt[0], Y - LyrY , 0 };

                    if (userSelected == 55 || userSelected == 77)
                    {

                        if (userSelected == 77)
                        {
                            p1 = (double[])coordinatesL[y];
                            p2 = (double[])coordinatesR[x];
                            p1[0] = p1[0] - distAtTop;
                            p2[0] = p2[0] + distAtBottom;
                        }
                        else
                        {
                            p1 = (double[])coordinatesL[y];
                            p2 = (double[])coordinatesR[x];
                        }

                        Rotation = 0;
                        // With rotation 0 only the X difference between p1 and p2 is measured,
                        // whatever their Y values are.
                        AcDR = ThisDrawing.ModelSpace.AddDimRotated((object)p1, (object)p2, (object)pLoc, Rotation);
                        AcDR.Layer = LayerName;
                        AcDR.StyleName = DimStyleName;
                        AcDR.TextStyle = TxtStyleName;
                        // Extension lines are suppressed and both ends use architectural ticks, so
                        // only the dimension line itself is drawn.
                        AcDR.ExtLine1Suppress = true;
                        AcDR.ExtLine2Suppress = true;
                        AcDR.Arrowhead1Type = AcDimArrowheadType.acArrowArchTick;
                        AcDR.Arrowhead2Type = AcDimArrowheadType.acArrowArchTick;
                        AcDR.ExtensionLineExtend = 1;

                        // The override replaces the automatic text with the measurement at three
                        // decimals and the lane name on a new line, e.g. "40.000\nToe to Toe".
                        AcDR.TextOverride = AcDR.Measurement.ToString("#0.000") + "\n" + dimName;
                    }
                    else
                    {
                        // Left Cut/Fill Vertical Dimension
                        p1 = (double[])coordinatesL[y];
                        // Both vertical points come from the left polyline's XData: index y, then
                        // index x.
                        p2 = (double[])coordinatesL[x];

                        // Ctr is the horizontal distance from the second left point to the picked
                        // point. The left dimension lands at the picked X, and the right one lands
                        // the same distance beyond the right point. Example: left p2 X 90, picked
                        // X 80 gives Ctr 10 and the left dimension at X 80; a right p2 X of 140
                        // then places the right dimension at X 150.
                        double Ctr = p2[0] - userPickedPt[0];
                        pLoc = new double[3] { p2[0] - Ctr, (p1[1] + p2[1]) / 2, 0 };
                        //Rotation 90 deg = pi/2
                        Rotation = Math.PI / 2;

                        AcDR = ThisDrawing.ModelSpace.AddDimRotated((object)p1, (object)p2, (object)pLoc, Rotation);
                        AcDR.Layer = LayerName;
                        AcDR.StyleName = DimStyleName;
                        AcDR.TextHeight = TextHt;
                        AcDR.TextStyle = TxtStyleName;
                        AcDR.ExtLine1Suppress = true;
                        AcDR.ExtLine2Suppress = true;
                        AcDR.Arrowhead1Type = AcDimArrowheadType.acArrowArchTick;
                        AcDR.Arrowhead2Type = AcDimArrowheadType.acArrowArchTick;
                        AcDR.ExtensionLineExtend = 1;

                        AcDR.TextOverride = AcDR.Measurement.ToString("#0.000") + "\n" + dimName;

                        //Right Cut/Fill Vertical Dimension
                        p1 = (double[])coordinatesR[y];
                        p2 = (double[])coordinatesR[x];

                        // The mirrored offset uses the same Ctr, and the Y is again midway between
                        // the two right-side points.
                        pLoc = new double[3] { p2[0] + Ctr, (p1[1] + p2[1]) / 2, 0 };
                        //Rotation 90 deg = pi/2
                        Rotation = Math.PI / 2;

                        AcDR = ThisDrawing.ModelSpace.AddDimRotated((object)p1, (object)p2, (object)pLoc, Rotation);
                        AcDR.Layer = LayerName;
                        AcDR.StyleName = DimStyleName;
                        AcDR.TextStyle = TxtStyleName;
                        AcDR.TextHeight = TextHt;
                        AcDR.ExtLine1Suppress = true;
                        AcDR.ExtLine2Suppress = true;
                        AcDR.Arrowhead1Type = AcDimArrowheadType.acArrowArchTick;
                        AcDR.Arrowhead2Type = AcDimArrowheadType.acArrowArchTick;
                        AcDR.ExtensionLineExtend = 1;

                        AcDR.TextOverride = AcDR.Measurement.ToString("#0.000") + "\n" + dimName;
                    }

                }

            }
            catch (System.Exception e)
            {
                IsError = true;
                // Without the append flag the log file is overwritten, so it holds only the latest
                // failure: the date, the layer and the exception.
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(ErrorLogPath))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: " + LayerName);
                    sw.WriteLine(e.ToString());
                }
            }

            if (IsError) MessageBox.Show("Done with errors! Check Log File at C:\\ErrorLog.txt");
            else MessageBox.Show("Dimensions between control (SBP & Toe) points are inserted!");

        }

        #endregion

        #region Insert Predefined Measurements

        // Subgrade Top 
        [CommandMethod("SGTopMeasurement")]
        public void SGTopMeasurement()
        {
            // Interactive entry point: the options dialog is shown before measuring.
            SGTopMeasurement(false);
        }

        /// <summary>
        /// Builds the layer list with LayerFirstOnRestOffCustom and passes it on. Callers that
        /// already hold a list use the three-argument overload directly.
        /// </summary>
        public void SGTopMeasurement(bool IsAuto)
        {
            string LayerName = "";
            //Layers for Subgrade_top
            List<double> Lyrs = LayerFirstOnRestOffCustom(ref LayerName);

            SGTopMeasurement(IsAuto, Lyrs);
        }

        /// <summary>
        /// Writes, on each layer, a text giving the horizontal distance between the second vertices
        /// of the SGTopL and SGTopR polylines. The text is placed by the 'Measure SGTop' label row.
        /// When IsAuto is false the AutoDimensions dialog must be confirmed; cancelling returns
        /// before anything is drawn.
        /// </summary>
        public void SGTopMeasurement(bool IsAuto, List<double> lyrs)
        {
            string LayerName = "";

            if (!IsAuto)
            {
                AutoDimensions frmMsr = new AutoDimensions(7);
                if (frmMsr.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    LayerName = "";
                else
                    return;
            }

            bool IsError = false;

            try
            {
                // The default label row is added when the table has no 'Measure SGTop' row yet,
                // so the Select below always finds one.
                if(xmlDataSet.DataLabels.Select("TextString ='Measure SGTop'").Length == 0)
                      AddOrUpdateDataLabels("Measure SGTop", 1, "Standard", 0, 0, 5, 0);

                DataRow[] rsX = xmlDataSet.DataLabels.Select("TextString ='Measure SGTop'");
                // The row supplies TextHeight, TextStyle, X_Ord and Y_Ord for every label written
                // in the loop.
                DimSettings.DataLabelsRow drSubTop = (DimSettings.DataLabelsRow)rsX[0];


                AcadSelectionSet selSetL = null, selSetR = null;

                string vLeftSubTopY = "", vRightSubTopY = "";
                AcadText acText = null;

                double[] p1 = new double[3];
                double[] p2 = new double[3];

                double[] coordsLD, coordsRD;
                coordsLD = null;
                coordsRD = null;

                vLeftSubTopY = "SGTopL";
                vRightSubTopY = "SGTopR";

                // Coordinates is a flat array [x0, y0, x1, y1, ...], so index 2 and index 3 are
                // the X and Y of the second vertex. A polyline with fewer than two vertices throws
                // here, and the catch logs it.
                int X1 = 2, X2 = 2;
                double vTextHeight = drSubTop.TextHeight;

                acText = null;
                string TxtStyleName = drSubTop.TextStyle;

                p1 = new double[3];
                p2 = new double[3];


                foreach (double Lyr in lyrs)
                {

                    LayerName = Lyr.ToString("#0.000");

                    //Subgrade Top
                    double Y = (GridCenterPointLevel(Convert.ToDouble(Lyr)));

                    // The text X is fixed at X_Ord, and its Y is Y_Ord above the layer's grid
                    // centre level. This puts each label in the same place relative to its own
                    // grid.
                    double[] pLoc = new double[3] { drSubTop.X_Ord, Y + drSubTop.Y_Ord, 0 };

                    //SGTopL
                    selSetL = FilterXDataEntities("AECCUTFILL", vLeftSubTopY, LayerName);
                    AcadLWPolyline lpCrustTopLt = (AcadLWPolyline)selSetL.Item(0);

                    //SGTopR
                    selSetR = FilterXDataEntities("AECCUTFILL", vRightSubTopY, LayerName);
                    AcadLWPolyline lpCrustTopRt = (AcadLWPolyline)selSetR.Item(0);

                    coordsLD = (double[])lpCrustTopLt.Coordinates;
                    coordsRD = (double[])lpCrustTopRt.Coordinates;

                    p1[0] = coordsLD[X1];
                    p1[1] = coordsLD[X1 + 1];

                    p2[0] = coordsRD[X2];
                    p2[1] = coordsRD[X2 + 1];

                    p2[2] = p1[2] = 0;

                    // The width is signed, right X minus left X. With left X 95 and right X 125
                    // the label reads "30.000".
                    double mt = p2[0] - p1[0];

                    // The result is plain text, not a dimension, so it holds the value computed at
                    // this moment.
                    acText = ThisDrawing.ModelSpace.AddText((mt).ToString("#0.000"), (object)pLoc, (double)vTextHeight);
                    acText.Layer = LayerName;
                    acText.StyleName = TxtStyleName;

                }

            }
            catch (System.Exception e)
            {
                IsError = true;
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(ErrorLogPath))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: " + LayerName);
                    sw.WriteLine(e.ToString());
                }
            }

            if (IsError) MessageBox.Show("Done with errors! Check Log File at C:\\ErrorLog.txt");
            else MessageBox.Show("Predefined Measurements written!");

        }


        // T to T
        [CommandMethod("ToeToeMeasurement")]
        public void ToeToeMeasurement()
        {
            // Interactive entry point: the options dialog is shown before measuring.
            ToeToeMeasurement(false);
        }


        /// <summary>
        /// Builds the layer list with LayerFirstOnRestOffCustom and hands it to the worker
        /// overload.
        /// </summary>
        public void ToeToeMeasurement(bool IsAuto)
        {
            string LayerName = "";
            //Layers for Crust_top
            List<double> Lyrs = LayerFirstOnRestOffCustom(ref LayerName);
            ToeToeMeasurement(IsAuto, Lyrs);
        }

        /// <summary>
        /// Writes, on each layer, the horizontal distance between far vertices of CrustTopL and
        /// CrustTopR plus the label row's AddedValue. Position, height and style come from the
        /// 'Measure Toe-Toe' row.
        /// </summary>
        public void ToeToeMeasurement(bool IsAuto, List<double> lyrs)
        {
            string LayerName = "";

  
            if (!IsAuto)
            {
                AutoDimensions frmMsr = new AutoDimensions(7);
                if (frmMsr.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    LayerName = "";
                else
                    return;
            }

            bool IsError = false;

            try
            {
                if (xmlDataSet.DataLabels.Select("TextString ='Measure Toe-Toe'").Length == 0)
                    AddOrUpdateDataLabels("Measure Toe-Toe", 1, "Standard", 0, 0, 15, 10);


                DataRow[] rsX = xmlDataSet.DataLabels.Select("TextString ='Measure Toe-Toe'");
                DimSettings.DataLabelsRow drToe = (DimSettings.DataLabelsRow)rsX[0];


                // Added to every measured width before it is formatted.
                double AddedValue = drToe.AddedValue;

                AcadSelectionSet selSetL = null, selSetR = null;

                string vLeftCrsTopCntrY = "", vRightCrsTopCntrY = "";
                AcadText acText = null;

                double[] p1 = new double[3];
                double[] p2 = new double[3];

                double[] coordsLeftC, coordsRightC;
                coordsLeftC = null;
                coordsRightC = null;

                vLeftCrsTopCntrY = "CrustTopL";
                vRightCrsTopCntrY = "CrustTopR";

                // Index 100 is the X of the 51st vertex. Shorter polylines are clamped below to
                // their last vertex.
                int Left_PntID = 100, Right_PntID = 100;

                double vTextHeight = drToe.TextHeight;

                acText = null;
                string TxtStyleName = drToe.TextStyle;

                p1 = new double[3];
                p2 = new double[3];


                foreach (double Lyr in lyrs)
                {

                    LayerName = Lyr.ToString("#0.000");

                    double Y = (GridCenterPointLevel(Convert.ToDouble(Lyr)));

                    double[] pLoc = new double[3] { drToe.X_Ord, Y + drToe.Y_Ord, 0 };

                    //CrustTopL
                    selSetL = FilterXDataEntities("AECCUTFILL", vLeftCrsTopCntrY, LayerName);
                    AcadLWPolyline lpCrsTopL = (AcadLWPolyline)selSetL.Item(0);

                    //CrustTopR
                    selSetR = FilterXDataEntities("AECCUTFILL", vRightCrsTopCntrY, LayerName);
                    AcadLWPolyline lpCrsTopR = (AcadLWPolyline)selSetR.Item(0);

                    coordsLeftC = (double[])lpCrsTopL.Coordinates;
                    coordsRightC = (double[])lpCrsTopR.Coordinates;

                    int Left_X1 = Left_PntID, Right_X2 = Right_PntID;
                    // Length - 2 is the X index of the last vertex. A polyline with 5 vertices has
                    // 10 coordinates, so index 8 is used.
                    if (coordsLeftC.Length - 2 < Left_PntID)
                    {
                        Left_X1 = coordsLeftC.Length - 2;
                    }
                    if (coordsRightC.Length - 2 < Right_PntID)
                    {
                        Right_X2 = coordsRightC.Length - 2;
                    }

                    p1[0] = coordsLeftC[Left_X1];
                    p1[1] = coordsLeftC[Left_X1 + 1];

                    p2[0] = coordsRightC[Right_X2];
                    p2[1] = coordsRightC[Right_X2 + 1];

                    p2[2] = p1[2] = 0;

                    // Example: a left X of 95, a right X of 130 and an AddedValue of 0 give the
                    // text "35.000".
                    double mt = p2[0] - p1[0];

                    acText = ThisDrawing.ModelSpace.AddText((mt + AddedValue).ToString("#0.000"), (object)pLoc, (double)vTextHeight);
                    acText.Layer = LayerName;
                    acText.StyleName = TxtStyleName;

                }

            }
            catch (System.Exception e)
            {
                IsError = true;
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(ErrorLogPath))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: " + LayerName);
                    sw.WriteLine(e.ToString());
                }
            }

            if (IsError) MessageBox.Show("Done with errors! Check Log File at C:\\ErrorLog.txt");
            else MessageBox.Show("Predefined Measurements written!");


        }


        #endregion

        #region Dimension Subgrade Top

        /// <summary>
        /// Draws one horizontal dimension per layer between the second vertices of the SGTopL and
        /// SGTopR polylines. It uses the picked point for placement, and the text is the
        /// three-decimal measurement with no lane name.
        /// </summary>
        [CommandMethod("DimSGTop")]
        public void DimSGTop()
        {

            string LayerName = "";
            bool IsError = false;
            AcadSelectionSet selSetL = null, selSetR = null;

            try
            {
                //Layers for Crust_top
                List<double> Lyrs = LayerFirstOnRestOff(ref LayerName);

                // As in DimControlPoints, the picked X is reused on every layer and LyrY offsets
                // each layer's grid centre level.
                double[] userPickedPt = PointfromEditor("Pick Point at a Distance away to place DIMENSION ");
                double LyrY = 0;
                AbsoluteYDeltaForGRID(userPickedPt, out  LyrY,LayerName);

                string DimStyleName = acDimStyles();
                if (DimStyleName == null) return;

                string TxtStyleName = acTextStyles();
                if (TxtStyleName == null) return;

                double TextHt = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Feed Text Height", "AEC CutFIll", "0.5", -1, -1));

                double Rotation = 0;
                double[] p1, p2;
                p1 = new double[3];
                p2 = new double[3];
                AcadDimRotated AcDR = null;


                foreach (double Lyr in Lyrs)
                {
                    LayerName = Lyr.ToString("#0.000");

                    double Y = (GridCenterPointLevel(Convert.ToDouble(Lyr)));
                    double[] pLoc = new double[3] { userPickedPt[0], Y - LyrY, 0 };

                    // SGTopL
                    selSetL = FilterXDataEntities("AECCUTFILL", "SGTopL", LayerName);
                    AcadLWPolyline lpL = (AcadLWPolyline)selSetL.Item(0);

                    // SGTopR
                    selSetR = FilterXDataEntities("AECCUTFILL", "SGTopR", LayerName);
                    AcadLWPolyline lpR = (AcadLWPolyline)selSetR.Item(0);


                    //  SGTopL 
                    double[] coordsL;
                    coordsL = (double[])lpL.Coordinates;
                    //SGTopR 
                    double[] coordsR;
                    coordsR = (double[])lpR.Coordinates;

                    // Indexes 2 and 3 are the X and Y of each polyline's second vertex in the flat
                    // coordinate array.
                    p1[0] = coordsL[2];
                    p1[1] = coordsL[3];

                    p2[0] = coordsR[2];
                    p2[1] = coordsR[3];

                    p2[2] = p1[2] = 0;

                    Rotation = 0;


                    // The same p1 and p2 arrays are refilled on each pass and handed to
                    // AddDimRotated for that layer's dimension.
                    AcDR = ThisDrawing.ModelSpace.AddDimRotated((object)p1, (object)p2, (object)pLoc, Rotation);
                    AcDR.Layer = LayerName;
                    AcDR.StyleName = DimStyleName;
                    AcDR.TextStyle = TxtStyleName;
                    AcDR.TextHeight = TextHt;
                    AcDR.ExtLine1Suppress = true;
                    AcDR.ExtLine2Suppress = true;
                    AcDR.Arrowhead1Type = AcDimArrowheadType.acArrowArchTick;
                    AcDR.Arrowhead2Type = AcDimArrowheadType.acArrowArchTick;
                    AcDR.ExtensionLineExtend = 1;

                    AcDR.TextOverride = AcDR.Measurement.ToString("#0.000");

                }

            }
            catch (System.Exception e)
            {
                IsError = true;
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(ErrorLogPath))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: " + LayerName);
                    sw.WriteLine(e.ToString());
                }
            }

            // This is reached only if both style pickers were confirmed; cancelling either returns
            // earlier without a message.
            if (IsError) MessageBox.Show("Done with errors! Check Log File at C:\\ErrorLog.txt");
            else MessageBox.Show("Subgrade top is dimensioned!");

        }

        #endregion

        #region Dimension Leaders

        [CommandMethod("DimLeaders")]
        public void DimLeaders()
        {   
            // Interactive entry point: the leader settings dialog is shown first.
            DimLeaders(false);
        }


        /// <summary>
        /// Builds the layer list with LayerFirstOnRestOffCustom and passes it to the worker
        /// overload.
        /// </summary>
        public void DimLeaders(bool IsAuto)
        {
            string LayerName = "";
            //Layers for Crust_top
            List<double> Lyrs = LayerFirstOnRestOffCustom(ref LayerName);

            DimLeaders(IsAuto, Lyrs);
        }


        /// <summary>
        /// Settings come from the first DimLeaders_New row. For each layer and each listed vertex
        /// number it calls AddLeadersForNCC on the chosen side's polyline. When the loop finishes
        /// without error, the settings are saved to XML.
        /// </summary>
        public void DimLeaders(bool IsAuto, List<double> lyrs)
        {
            string LayerName = "";

            if (!IsAuto)
            {
                AutoDimensions frmMsr = new AutoDimensions(1);
                if (frmMsr.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    LayerName = "";
                else
                    return;
            }

            if (xmlDataSet.DimLeaders_New.Rows.Count == 0)
            {
                // Guarantees that Rows[0] below exists on first use.
                xmlDataSet.DimLeaders_New.AddDimLeaders_NewRow(1, 0, 5, 45, 0.5, 90, 0, "2", "Standard", 1);
            }

            DimSettings.DimLeaders_NewRow drDimLead = (DimSettings.DimLeaders_NewRow)xmlDataSet.DimLeaders_New.Rows[0];

            string LorR = "";

            // The 0, 1, 2 mapping matches the list order "BOTH", "LEFT", "RIGHT" whose
            // SelectedIndex acOptionsLeftRightBoth_New stores. Any other value leaves LorR empty:
            // the switch then matches no case, no leaders are drawn, but the settings are still
            // saved and the success message appears.
            if (drDimLead.IsBothDirsID == 0)
                LorR = "BOTH";
            else if (drDimLead.IsBothDirsID == 1)
                LorR = "LEFT";
            else if (drDimLead.IsBothDirsID == 2)
                LorR = "RIGHT";

            bool IsError = false;

            double LLength, LAngle, TextHeight, TextRotation;
            string StyleVal;

            double[] coords;
            int Node;

            AcadSelectionSet selSetL = null, selSetR = null;

            string[] arrNodeID;
            string dNodeVal;
            int insLoc;


            try
            {
                if (LorR == null) return;

                LLength = drDimLead.Length;
                // Degrees are converted to radians, e.g. 45 becomes π/4 ≈ 0.785.
                LAngle = drDimLead.Angle * Math.PI / 180;
                TextHeight = drDimLead.Heigth;
                TextRotation = drDimLead.Rotation * Math.PI / 180;

                StyleVal = drDimLead.StyleVal;
                if (StyleVal == null) return;

                coords = null;
                Node = 0;
                insLoc = 0;

                selSetL = null;
                selSetR = null;

                // NodeVal is a comma-separated list of 1-based vertex numbers, e.g. "2" or "1,3".
                dNodeVal = drDimLead.NodeVal;

                foreach (double Lyr in lyrs)
                {

                    LayerName = Lyr.ToString("#0.000");

                    switch (LorR)
                    {
                        case "LEFT":

                            //Select Layer Entites where there is a Xdata Value  "CrustTopL"
                            selSetL = FilterXDataEntities("AECCUTFILL", "CrustTopL", LayerName);
                            coords = (double[])((AcadLWPolyline)selSetL.Item(0)).Coordinates;
                            Node = coords.Length / 2;

                            arrNodeID = dNodeVal.Split(',');
                            foreach (string id in arrNodeID)
                            {
                                insLoc = int.Parse(id);
                                // Converts a 1-based vertex number to the index of its X in the
                                // flat coordinate array: vertex 1 gives 0 and vertex 3 gives 4. A
                                // non-numeric entry throws and is logged.
                                insLoc = insLoc * 2 - 2;
                                AddLeadersForNCC(selSetL, "CrustTopL", LAngle, StyleVal, LLength, TextHeight, TextRotation, insLoc);
                            }

                            break;

                        case "RIGHT":

                            //Select Layer Entites where there is a Xdata Value  "CrustTopR"
                            selSetR = FilterXDataEntities("AECCUTFILL", "CrustTopR", LayerName);
                            coords = (double[])((AcadLWPolyline)selSetR.Item(0)).Coordinates;
                            Node = coords.Length / 2;

                            arrNodeID = dNodeVal.Split(',');
                            foreach (string id in arrNodeID)
                            {
                                insLoc = int.Parse(id);
                                insLoc = insLoc * 2 - 2;
                                AddLeadersForNCC(selSetR, "CrustTopR", LAngle, StyleVal, LLength, TextHeight, TextRotation, insLoc);
                            }

                            break;

                        case "BOTH":

                            //Select Layer Entites where there is a Xdata Value  "CrustTopL"
                            selSetL = FilterXDataEntities("AECCUTFILL", "CrustTopL", LayerName);
                            coords = (double[])((AcadLWPolyline)selSetL.Item(0)).Coordinates;
                            Node = coords.Length / 2;

                            arrNodeID = dNodeVal.Split(',');
                            foreach (string id in arrNodeID)
                            {
                                insLoc = int.Parse(id);
                                insLoc = insLoc * 2 - 2;
                                AddLeadersForNCC(selSetL, "CrustTopL", LAngle, StyleVal, LLength, TextHeight, TextRotation, insLoc);
                            }

                            //Select Layer Entites where there is a Xdata Value  "CrustTopR"
                            selSetR = FilterXDataEntities("AECCUTFILL", "CrustTopR", LayerName);
                            // The same vertex list is applied to the right polyline after the left
                            // one.
                            arrNodeID = dNodeVal.Split(',');

                            foreach (string id in arrNodeID)
                            {
                                insLoc = int.Parse(id);
                                insLoc = insLoc * 2 - 2;
                                AddLeadersForNCC(selSetR, "CrustTopR", LAngle, StyleVal, LLength, TextHeight, TextRotation, insLoc);
                            }
                            break;

                    }

                }


                // Commits pending row changes, including a default row added above, and writes
                // them to AEC_CutFill_DimSettings.xml in the user application data folder.
                xmlDataSet.AcceptChanges();
                xmlDataSet.WriteXml(System.Windows.Forms.Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml");
            }
            catch (System.Exception e)
            {
                IsError = true;
                // This log is opened in append mode, unlike the other commands. It also records
                // TargetSite and Source.
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: ");
                    sw.WriteLine(e.ToString());
                    sw.WriteLine(e.TargetSite);
                    sw.WriteLine(e.Source);
                }
            }

            if (IsError) MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else MessageBox.Show("Leaders are inserted at designated locations with details!");

        }


        #endregion

        #region UserDefined Funtions

        //  Local Function _ To be only used here
        static string acBlocksInDrawing()
        {
            // Collects the names of block definitions, leaving out any containing '*', such as the
            // model and paper space blocks. Returns the chosen name, or null on cancel.
            List<string> strlistBlocks = new List<string>();

            foreach (AcadBlock  b in ThisDrawing.Blocks)
            {
                if(!b.Name.Contains("*"))
                {
                    strlistBlocks.Add(b.Name);;
                }
            }

            SelectList oblock = new SelectList(strlistBlocks, "Select block object from list!",0);

            if (oblock.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return null;
            string option = oblock.SelectedValue;
            return option;

        }

        static string acOptionsLeftRightBoth()
        {
            // The list order BOTH, LEFT, RIGHT matches the 0, 1, 2 mapping used in DimLeaders.
            List<string> strlistBlocks = new List<string>();

            strlistBlocks.AddRange(new string[] { "BOTH", "LEFT", "RIGHT"});

            SelectList oblock = new SelectList(strlistBlocks, "Select Option",0);

            if (oblock.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return null;
            string option = oblock.SelectedValue;
            return option;
        }

        static string acOptionsLeftRightBoth_New(ref DimSettings.DimLeaders_NewRow drDimLead)
        {
            List<string> strlistBlocks = new List<string>();

            strlistBlocks.AddRange(new string[] { "BOTH", "LEFT", "RIGHT" });

            // The row's stored IsBothDirsID preselects the matching entry.
            SelectList oblock = new SelectList(strlistBlocks, "Select Option", drDimLead.IsBothDirsID);

            if (oblock.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return null;

            string option = oblock.SelectedValue;
            // Stores the chosen index back into the row, which is how DimLeaders later picks a
            // side.
            drDimLead.IsBothDirsID = oblock.SelectedIndex;
            return option;
        }

        static string acTextStyles_New(ref DimSettings.DimLeaders_NewRow drDimLead)
        {
            // Lists the drawing's text styles in table order, so the stored StyleID selects by
            // position in that list.
            List<string> strlistBlocks = new List<string>();
            foreach (AcadTextStyle ds in ThisDrawing.TextStyles)
            {
                strlistBlocks.Add(ds.Name);
            }

            SelectList oblock = new SelectList(strlistBlocks, "Select Text Style Option", drDimLead.StyleID);

            if (oblock.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return null;

            string option = oblock.SelectedValue;
            // Writes both the index, used for preselection, and the name, which DimLeaders passes
            // to AddLeadersForNCC.
            drDimLead.StyleID = oblock.SelectedIndex;
            drDimLead.StyleVal = oblock.SelectedValue;
            return option;
        }

        static string acTextStyles()
        {
            // Same list as acTextStyles_New but always preselects the first style and stores
            // nothing. Callers stop on a null result.
            List<string> strlistBlocks = new List<string>();
            foreach (AcadTextStyle ds in ThisDrawing.TextStyles)
            {
                strlistBlocks.Add(ds.Name);
            }

            SelectList oblock = new SelectList(strlistBlocks, "Select Text Style Option", 0);

            if (oblock.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return null;
            string option = oblock.SelectedValue;
            return option;
        }


        #endregion


    }
}

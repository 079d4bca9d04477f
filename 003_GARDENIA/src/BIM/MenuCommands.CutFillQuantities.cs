/*
 * Adds AutoCAD commands that report cut and fill quantities for each station cross section and
 * draw slope protection outlines on those sections. Each station is a layer whose name is the
 * station value written with three decimals, and the entities on it are found through their
 * AECCUTFILL extended data. Label heights, styles and offsets come from DataLabels rows in
 * xmlDataSet, and AddOrUpdateDataLabels adds a default row when one is missing. QtyNetCutFill gets
 * its ground-line areas from QtyCutFill and adds the shoulder and median polyline areas to them.
 * The quantity and slope routines catch any exception, append it to ErrorLogPath and report the
 * outcome in a message box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using GARDENIA.BIM;
namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        /// <summary>
        /// Lists the area and side of every cut/fill component of each station cross section as texts on its layer
        /// </summary>
        public void QtysAllToList(bool IsAuto, List<double> lyrs)
        {
            string LayerName = "";
            // In interactive use the AutoDimensions dialog opens first, and Cancel returns before
            // any label row or text is created. In batch use (IsAuto true) the dialog is skipped.
            if (!IsAuto)
            {
                AutoDimensions frmAutoDim = new AutoDimensions(7);
                if (frmAutoDim.ShowDialog() == DialogResult.OK)
                {
                    LayerName = "";
                }
                else
                {
                    return;
                }
            }
            bool blnErr = false;
            try
            {
                // The default label row is added when the table has no 'QtyAllToList' row yet, so
                // the Select below always finds one.
                if (xmlDataSet.DataLabels.Select("TextString ='QtyAllToList'").Length == 0)
                {
                    AddOrUpdateDataLabels("QtyAllToList", 1.5, "Standard", 0, 100, 100, 0);
                }
                // Each matching label row produces a complete set of lists, so one row gives one
                // list per station.
                foreach (DataRow dr in xmlDataSet.DataLabels.Select("TextString ='QtyAllToList'"))
                {
                    DimSettings.DataLabelsRow drAssy = (DimSettings.DataLabelsRow)dr;
                    var Style = drAssy.TextStyle;
                    object XDataType, varXDataVar;
                    XDataType = null;
                    varXDataVar = null;
                    double TextHeight = drAssy.TextHeight;
                    // Each value in lyrs is a station, and its formatted value is the name of its
                    // layer.
                    foreach (double itm in lyrs)
                    {
                        double lyrNm = (double)itm;
                        // The format must match the layer names exactly. For example, station
                        // 1250.5 becomes "1250.500" and 12 becomes "12.000".
                        LayerName = lyrNm.ToString("#0.000");
                        //zoom to get the current room in visible portion
                        MenuCommands.ThisDrawing.Application.ZoomAll();
                        // DXF filter codes: 8 is the layer name, 70 is the polyline flag (1 means
                        // closed) and 0 is the entity type. Only closed lightweight polylines on
                        // this station's layer are selected.
                        short[] filterType = new short[3] { 8, 70, 0 };
                        object[] filterData = new object[3] { LayerName, 1, "LWPOLYLINE" };//for Area reporting the closed polyline object opened must be 1
                        AutoCAD.AcadSelectionSet sset;
                        sset = null;
                        //delete selectionset
                        try
                        {
                        ((AutoCAD.IAcadSelectionSet)(MenuCommands.ThisDrawing.SelectionSets.Item("SSS"))).Delete();
                        }
                        catch { }
                        //create selectionset
                        sset = MenuCommands.ThisDrawing.SelectionSets.Add("SSS");
                        //filter
                        ((AutoCAD.IAcadSelectionSet)sset).Select(AutoCAD.AcSelect.acSelectionSetAll, System.Type.Missing, System.Type.Missing, filterType, filterData);

                        // Holds one row per tagged polyline. Only one of the two area columns is
                        // filled and the other stays DBNull, which marks the side later on.
                        DataTable dtblEntities = new DataTable();
                        dtblEntities.Columns.Add(new DataColumn("Name"));
                        dtblEntities.Columns.Add(new DataColumn("LeftArea", typeof(double)));
                        dtblEntities.Columns.Add(new DataColumn("RightArea", typeof(double)));
                        foreach (AutoCAD.AcadLWPolyline acadLWPolyline in (AutoCAD.IAcadSelectionSet)sset)
                        {
                            ((AutoCAD.IAcadLWPolyline)acadLWPolyline).GetXData("AECCUTFILL", out varXDataVar, out XDataType);
                            // COM GetXData returns the type codes in its first out argument and
                            // the values in its second. Here the values land in XDataType, so Item
                            // holds the data: Item[2] is the component name and Item[4] is its
                            // side.
                            object[] Item = (object[])XDataType;
                            if (XDataType != null)
                            {
                                DataRow drLeft = dtblEntities.NewRow();
                                drLeft[0] = Item[2];
                                // The area goes to the left column when the side is "left" in any
                                // case or when the name ends in an uppercase "L". Otherwise it
                                // goes to the right column. For example, a name ending in "L"
                                // counts as left even when Item[4] says "right".
                                if (Item[4].ToString().ToLower() == "left" || Item[2].ToString().EndsWith("L"))
                                    drLeft[1] = ((AutoCAD.IAcadLWPolyline)acadLWPolyline).Area;
                                else
                                    drLeft[2] = ((AutoCAD.IAcadLWPolyline)acadLWPolyline).Area;
                                dtblEntities.Rows.Add(drLeft);
                            }
                        }
                        // The list is placed relative to the level returned for this station, so
                        // every station's list sits at the same offset from its own section.
                        double Center_Left = GridCenterPointLevel(Convert.ToDouble(LayerName));
                        // The three columns start at X_Ord, X_Ord+12h and X_Ord+24h. With the
                        // default height of 1.5 they are 0, 18 and 36 units right of X_Ord.
                        double[] point = new double[] { drAssy.X_Ord, Center_Left + drAssy.Y_Ord, 0 };
                        double[] point1 = new double[] { drAssy.X_Ord + (TextHeight * 12), Center_Left + drAssy.Y_Ord, 0 };
                        double[] point2 = new double[] { drAssy.X_Ord + (TextHeight * 24), Center_Left + drAssy.Y_Ord, 0 };

                        //sort dataview based on column Name
                        DataView dv = dtblEntities.DefaultView;
                        // Name has no declared type, so it is a string column and sorts as text:
                        // "Cut10" comes before "Cut2".
                        dv.Sort = "Name ASC";
                        AutoCAD.AcadText tx, tx1, tx2;
                        tx = null;
                        tx1 = null;
                        tx2 = null;
                        // The header row is drawn in red. The data rows keep the default colour.
                        tx = MenuCommands.ThisDrawing.ModelSpace.AddText("Assembly", point, TextHeight);
                        tx.HorizontalAlignment = AutoCAD.AcHorizontalAlignment.acHorizontalAlignFit;
                        // The alignment point is set to the same point as the insertion so that
                        // the text stays anchored there once a non-default justification is
                        // applied.
                        tx.TextAlignmentPoint = point;
                        tx.Alignment = AutoCAD.AcAlignment.acAlignmentMiddleLeft;
                        tx.Layer = LayerName;
                        tx.color = AutoCAD.ACAD_COLOR.acRed;
                        tx.StyleName=Style;
                        tx1 = MenuCommands.ThisDrawing.ModelSpace.AddText("AREA", point1, TextHeight);
                        tx1.HorizontalAlignment = AutoCAD.AcHorizontalAlignment.acHorizontalAlignFit;
                        tx1.TextAlignmentPoint = point1;
                        tx1.Alignment = AutoCAD.AcAlignment.acAlignmentMiddleLeft;
                        tx1.Layer = LayerName;
                        tx1.color = AutoCAD.ACAD_COLOR.acRed;
                        tx1.StyleName = Style;
                        tx2 = MenuCommands.ThisDrawing.ModelSpace.AddText("SIDE", point2, TextHeight);
                        tx2.HorizontalAlignment = AutoCAD.AcHorizontalAlignment.acHorizontalAlignFit;
                        tx2.TextAlignmentPoint = point2;
                        tx2.Alignment = AutoCAD.AcAlignment.acAlignmentMiddleLeft;
                        tx2.Layer = LayerName;
                        tx2.color = AutoCAD.ACAD_COLOR.acRed;
                        tx2.StyleName = Style;
                        // The points move down here and again at the top of each row, so the first
                        // row sits 3h below the header and each next row 1.5h lower. With h = 1.5
                        // that gives the header at Y, the first row at Y−4.5 and the second at
                        // Y−6.75.
                        point[1] = point[1] - (1.5 * TextHeight);
                        point1[1] = point1[1] - (1.5 * TextHeight);
                        point2[1] = point2[1] - (1.5 * TextHeight);

                        // Walks the view, not the table, so the rows come out in name order.
                        for (int j = 0; j < dv.Count; j++)
                        {
                            // The rows of the default view are the table's own rows, so indexes 1
                            // and 2 are the LeftArea and RightArea columns.
                            DataRow dr1 = dv[j].Row;
                            point[1] = point[1] - (1.5 * TextHeight);
                            point1[1] = point1[1] - (1.5 * TextHeight);
                            point2[1] = point2[1] - (1.5 * TextHeight);
                            tx = MenuCommands.ThisDrawing.ModelSpace.AddText(dr1[0].ToString(), point, TextHeight);
                            tx.HorizontalAlignment = AutoCAD.AcHorizontalAlignment.acHorizontalAlignFit;
                            tx.TextAlignmentPoint = point;
                            tx.Alignment = AutoCAD.AcAlignment.acAlignmentMiddleLeft;
                            tx.Layer = LayerName;
                            tx.StyleName = Style;
                            // DBNull.ToString() returns an empty string, so this tests which
                            // column was filled. Each row has only one filled, so exactly one of
                            // the two blocks writes the area (three decimals) and its side word.
                            if (dr1[1].ToString() != "")
                            {
                                tx1 = MenuCommands.ThisDrawing.ModelSpace.AddText(((double)dr1[1]).ToString("#0.000"), point1, TextHeight);
                                tx1.HorizontalAlignment = AutoCAD.AcHorizontalAlignment.acHorizontalAlignFit;
                                tx1.TextAlignmentPoint = point1;
                                tx1.Alignment = AutoCAD.AcAlignment.acAlignmentMiddleLeft;
                                tx1.StyleName = Style;
                                tx1.Layer = LayerName;
                                tx2 = MenuCommands.ThisDrawing.ModelSpace.AddText("LEFT", point2, TextHeight);
                                tx2.HorizontalAlignment = AutoCAD.AcHorizontalAlignment.acHorizontalAlignFit;
                                tx2.TextAlignmentPoint = point2;
                                tx2.Alignment = AutoCAD.AcAlignment.acAlignmentMiddleLeft;
                                tx2.Layer = LayerName;
                                tx2.StyleName = Style;
                            }
                            // Right-side rows write their area in the same column and "RIGHT" in
                            // the side column.
                            if (dr1[2].ToString() != "")
                            {
                                tx1 = MenuCommands.ThisDrawing.ModelSpace.AddText(((double)dr1[2]).ToString("#0.000"), point1, TextHeight);
                                tx1.HorizontalAlignment = AutoCAD.AcHorizontalAlignment.acHorizontalAlignFit;
                                tx1.TextAlignmentPoint = point1;
                                tx1.Alignment = AutoCAD.AcAlignment.acAlignmentMiddleLeft;
                                tx1.StyleName = Style;
                                tx1.Layer = LayerName;

                                tx2 = MenuCommands.ThisDrawing.ModelSpace.AddText("RIGHT", point2, TextHeight);
                                tx2.HorizontalAlignment = AutoCAD.AcHorizontalAlignment.acHorizontalAlignFit;
                                tx2.TextAlignmentPoint = point2;
                                tx2.Alignment = AutoCAD.AcAlignment.acAlignmentMiddleLeft;
                                tx2.Layer = LayerName;
                                tx2.StyleName = Style;
                            }

                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The first failure ends all remaining stations. Texts already added stay in the
                // drawing.
                blnErr = true;
                using (StreamWriter sw = new StreamWriter(MenuCommands.ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: ");
                    sw.WriteLine(ex.ToString());
                }
            }
            if (blnErr)
                System.Windows.Forms.MessageBox.Show("Done with errors! Check Log File at " + MenuCommands.ErrorLogPath);
            else
                System.Windows.Forms.MessageBox.Show("Areas for every component of cross section are listed separately!");
        }
        /// <summary>
        /// The command entry always runs the interactive path with the dialog.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("QtyNetCutFill")]
        public void QtyNetCutFill()
        {
            QtyNetCutFill(false);
        }
        /// <summary>
        /// Adding a overload of the same method as no parameter method
        /// True means it shall create network cut fill for all cross sections not asking autodimension again as in doing for batch
        /// </summary>
        public void QtyNetCutFill(bool IsAuto)
        {
            string LayerName = "";
            //make all the layers Off except for first layer
            List<double> stations = LayerFirstOnRestOffCustom(ref LayerName);
            // The station list from LayerFirstOnRestOffCustom is passed on unchanged to the worker
            // overload.
            QtyNetCutFill(IsAuto, stations);
        }
        /// <summary>
        /// Writes the net cut and fill quantities, including shoulders and median, for each station cross section
        /// </summary>
        public void QtyNetCutFill(bool IsAuto, List<double> lyrs)
        {
            string LayerName = "";
            // The dialog step matches QtysAllToList: Cancel returns before anything is drawn.
            if (!IsAuto)
            {
                AutoDimensions frmAutoDim = new AutoDimensions(7);
                if (frmAutoDim.ShowDialog() == DialogResult.OK)
                {
                    LayerName = "";
                }
                else
                {
                    return;
                }
            }
            bool blnErr = false;
            try
            {
                // The default label rows are added when the table has none yet, so result[0] and
                // result1[0] below always exist.
                if (xmlDataSet.DataLabels.Select("TextString ='QtyNetCut'").Length == 0)
                {
                    // Both default rows sit at offset 0,0 with height 1.5, so the texts appear at
                    // the station's level until the offsets are edited.
                    AddOrUpdateDataLabels("QtyNetCut", 1.5, "Standard", 0, 0, 0, 0);
                }
                if (xmlDataSet.DataLabels.Select("TextString ='QtyNetFill'").Length == 0)
                {
                    AddOrUpdateDataLabels("QtyNetFill", 1.5, "Standard", 0, 0, 0, 0);
                }
                // Only the first matching row of each label is used, even if there are several.
                DataRow[] result = xmlDataSet.DataLabels.Select("TextString ='QtyNetCut'");
                DimSettings.DataLabelsRow drAssyCut = (DimSettings.DataLabelsRow)result[0];
                DataRow[] result1 = xmlDataSet.DataLabels.Select("TextString ='QtyNetFill'");
                DimSettings.DataLabelsRow drAssyFill = (DimSettings.DataLabelsRow)result1[0];

                var cutStyle = drAssyCut.TextStyle;
                var fillStyle = drAssyFill.TextStyle;
                double cutHeight = drAssyCut.TextHeight;
                double fillHeight = drAssyFill.TextHeight;
                // An empty list skips this loop, but the following lyrs[0] step then fails and is
                // reported as an error.
                foreach (double itm in lyrs)
                {
                    double lyrNm = (double)itm;
                    LayerName = lyrNm.ToString("#0.000");
                    ((AutoCAD.IAcadLayer)(MenuCommands.ThisDrawing.Layers.Item(LayerName))).LayerOn = true;
                    // The cut and fill labels are positioned from this level in the same way as in
                    // QtysAllToList.
                    double Center_Left = GridCenterPointLevel(Convert.ToDouble(lyrNm));
                    double[] CutL = new double[] { drAssyCut.X_Ord, Center_Left + drAssyCut.Y_Ord, 0 };
                    double[] FillL = new double[] { drAssyFill.X_Ord, Center_Left + drAssyFill.Y_Ord, 0 };
                    // When the right-hand offsets are null they count as 0. The right text then
                    // goes to X = 0, or to the station level itself for a null Y.
                    double[] CutR = new double[] { drAssyCut.IsX_OrdRNull() ? 0 : drAssyCut.X_OrdR, Center_Left + (drAssyCut.IsY_OrdRNull() ? 0 : drAssyCut.Y_OrdR), 0 };
                    double[] FillR = new double[] { drAssyFill.IsX_OrdRNull() ? 0 : drAssyFill.X_OrdR, Center_Left + (drAssyFill.IsY_OrdRNull() ? 0 : drAssyFill.Y_OrdR), 0 };
                    //zoom to get the current room in visible portion
                    MenuCommands.ThisDrawing.Application.ZoomAll();
                    short[] filterType = new short[3] { 8, 70, 0 };
                    object[] filterData = new object[3] { LayerName, 1, "LWPOLYLINE" };//for Area reporting the closed polyline object opened must be 1
                    AutoCAD.AcadSelectionSet sset;
                    sset = null;
                    //delete selectionset
                    try
                    {
                        ((AutoCAD.IAcadSelectionSet)(MenuCommands.ThisDrawing.SelectionSets.Item("SSS"))).Delete();
                    }
                    catch { }
                    //create selectionset
                    sset = MenuCommands.ThisDrawing.SelectionSets.Add("SSS");
                    //filter
                    ((AutoCAD.IAcadSelectionSet)sset).Select(AutoCAD.AcSelect.acSelectionSetAll, System.Type.Missing, System.Type.Missing, filterType, filterData);

                    DataTable dtblEntities = new DataTable();
                    dtblEntities.Columns.Add(new DataColumn("Name"));
                    dtblEntities.Columns.Add(new DataColumn("LeftArea", typeof(double)));
                    dtblEntities.Columns.Add(new DataColumn("RightArea", typeof(double)));
                    // These are set to zero, then overwritten by QtyCutFill.
                    double LeftCutArea = 0;
                    double LeftFillArea = 0;
                    double RightCutArea = 0;
                    double RightFillArea = 0;
                    // Reads the four ground-line areas from the extended data of this layer's OGLL
                    // and OGLR entities.
                    QtyCutFill(out LeftCutArea, out LeftFillArea, out RightCutArea, out RightFillArea, LayerName);

                    double QtyCut = LeftCutArea + RightCutArea;
                    // Only the first Options row is read. It supplies SeparateAreas, and a table
                    // with no rows throws into the catch.
                    DimSettings.OptionsRow drOpts = (DimSettings.OptionsRow)xmlDataSet.Options.Rows[0];
                    
                    // Each region uses the first entity whose AECCUTFILL data names it. If a
                    // region is missing, Item(0) fails and processing stops in the catch.
                    sset = FilterXDataEntities("AECCUTFILL", "ShldrFillL", LayerName);
                    AutoCAD.AcadLWPolyline plyLeftFillShldr = (AutoCAD.AcadLWPolyline)sset.Item(0);
                    sset = FilterXDataEntities("AECCUTFILL", "MedianFillRegL", LayerName);
                    AutoCAD.AcadLWPolyline plyLeftFillMedian = (AutoCAD.AcadLWPolyline)sset.Item(0);
                    sset = FilterXDataEntities("AECCUTFILL", "ShldrFillR", LayerName);
                    AutoCAD.AcadLWPolyline plyRightFillShldr = (AutoCAD.AcadLWPolyline)sset.Item(0);
                    sset = FilterXDataEntities("AECCUTFILL", "MedianFillRegR", LayerName);
                    AutoCAD.AcadLWPolyline plyRightFillMedian = (AutoCAD.AcadLWPolyline)sset.Item(0);
                    sset = FilterXDataEntities("AECCUTFILL", "MedianFillRegL", LayerName);
                    AutoCAD.AcadLWPolyline plyLeftSSF = (AutoCAD.AcadLWPolyline)sset.Item(0);
                    //Include Median and Shoulders in total

                    double QtyFill = LeftFillArea + RightFillArea + (double)plyLeftFillShldr.Area + (double)plyLeftFillMedian.Area + (double)plyRightFillShldr.Area + (double)plyRightFillMedian.Area;
                    AutoCAD.AcadText tCutL;
                    AutoCAD.AcadText tCutR;
                    // Combined mode writes one cut total and one fill total. The fill total
                    // includes both shoulders and both medians: fills of 12.5 and 10, shoulders of
                    // 0.8 each and medians of 0.4 each give 24.900.
                    if (!drOpts.SeparateAreas)
                    {
                        tCutL = MenuCommands.ThisDrawing.ModelSpace.AddText(QtyCut.ToString("#0.000"), CutL, cutHeight);
                        tCutL.Layer = LayerName;
                        tCutL.StyleName = cutStyle;
                        tCutR = MenuCommands.ThisDrawing.ModelSpace.AddText(QtyFill.ToString("#0.000"), FillL, fillHeight);
                        tCutR.Layer = LayerName;
                        tCutR.StyleName = fillStyle;
                    }
                    else
                    {
                        // Separate mode splits the same fill by side. With the numbers above the
                        // left gets 12.5+0.8+0.4 = 13.700 and the right 10+0.8+0.4 = 11.200, which
                        // still sum to 24.900.
                        double fillQLeft = (LeftFillArea + (double)plyLeftFillShldr.Area + (double)plyLeftFillMedian.Area);
                        tCutL = MenuCommands.ThisDrawing.ModelSpace.AddText(LeftCutArea.ToString("#0.000"), CutL, cutHeight);
                        tCutR = MenuCommands.ThisDrawing.ModelSpace.AddText(fillQLeft.ToString("#0.000"), FillL, fillHeight);
                        tCutL.StyleName = cutStyle;
                        tCutR.StyleName = fillStyle;
                        tCutL.Layer = LayerName;
                        tCutR.Layer = LayerName;


                        // Right values go to the CutR/FillR positions built from the right-hand
                        // offsets.
                        double fillQRight = RightFillArea + (double)plyRightFillShldr.Area + (double)plyRightFillMedian.Area;
                        AutoCAD.AcadText tCutL1;
                        AutoCAD.AcadText tCutR1;
                        tCutL1 = MenuCommands.ThisDrawing.ModelSpace.AddText(RightCutArea.ToString("#0.000"), CutR, cutHeight);
                        tCutR1 = MenuCommands.ThisDrawing.ModelSpace.AddText(fillQRight.ToString("#0.000"), FillR, fillHeight);
                        tCutL1.Layer = LayerName;
                        tCutR1.Layer = LayerName;
                        tCutL1.StyleName = cutStyle;
                        tCutR1.StyleName = fillStyle;
                    }
                    ((AutoCAD.IAcadLayer)(MenuCommands.ThisDrawing.Layers.Item(((double)itm).ToString("#0.000")))).LayerOn = false;
                }
                ((AutoCAD.IAcadLayer)(MenuCommands.ThisDrawing.Layers.Item(lyrs[0].ToString("#0.000")))).LayerOn = true;
            }
            catch (System.Exception ex)
            {
                // If a station fails, the step that turns its layer off is skipped, so that layer
                // can stay on.
                blnErr = true;
                using (StreamWriter sw = new StreamWriter(MenuCommands.ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: ");
                    sw.WriteLine(ex.ToString());
                }
            }
            if (blnErr)
                System.Windows.Forms.MessageBox.Show("Done with errors! Check Log File at " + MenuCommands.ErrorLogPath);
            else
                System.Windows.Forms.MessageBox.Show("Net Quantities for CUT & FILL including Shoulders and Median are written!");
        }
        /// <summary>
        /// Add a data label row with the given values when none exists for the text string
        /// </summary>
        public static void AddOrUpdateDataLabels(string TextString, double TextHeight, string TextStyle, double TextRotation, double X_ord, double Y_Ord, double AddedValue)
        {
            // Quotes in the label text are doubled so the DataTable filter expression stays valid:
            // Cut'A becomes Cut''A. A null label text filters as an empty string.
            DataRow[] result = xmlDataSet.DataLabels.Select("TextString='" + (TextString ?? "").Replace("'", "''") + "'");
            // An existing row is left exactly as it is. The last three values of a new row are
            // always false, 0 and 0.
            if (result.Length == 0)
                xmlDataSet.DataLabels.AddDataLabelsRow(TextString, TextHeight, TextStyle, TextRotation, X_ord, Y_Ord, AddedValue, false, 0, 0);
        }
        /// <summary>
        /// Draws slope protection outlines for every station cross section with leg lengths, depth and thickness entered by the user
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("SlopeAssys")]
        public void SlopeAssys()
        {
            bool blnErr = false;
            try
            {
                // Each InputBox returns text parsed with the current culture. Cancel returns an
                // empty string, which makes Parse throw, so the command ends in the catch before
                // any station is drawn.
                double startLen = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter Start LEG length!", "Slope Protection START LEG !", "1.0", -1, -1));
                double endLen = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter End LEG length!", "Slope Protection END LEG !", "1.0", -1, -1));
                double depth = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter Depth in to ground at End LEG !", "Slope Protection DEPTH", "1.0", -1, -1));
                double thck = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter Protection Thickness !", "Slope Thickness", "1.0", -1, -1));
                AutoCAD.AcadSelectionSet LeftSet;
                AutoCAD.AcadSelectionSet RightSet;
                LeftSet = null;
                RightSet = null;
                // Works on every station layer, not just those that are on.
                List<double> stations = StationLayersSortedList();
                foreach (double itm in stations)
                {
                    double lyrNm = (double)itm;
                    string LayerName = lyrNm.ToString("#0.000");
                    // Uses the first tagged crust-top polyline on each side of the station.
                    LeftSet = FilterXDataEntities("AECCUTFILL", "CrustTopL", LayerName);
                    AutoCAD.AcadLWPolyline plyLeft = (AutoCAD.AcadLWPolyline)LeftSet.Item(0);
                    RightSet = FilterXDataEntities("AECCUTFILL", "CrustTopR", LayerName);
                    AutoCAD.AcadLWPolyline plyRight = (AutoCAD.AcadLWPolyline)RightSet.Item(0);

                    object varXDataVar, XDataType;
                    // Here the out order matches COM GetXData, so varXDataVar holds the values.
                    // Item[5] is the crust point and Item[7] is the subgrade point, each as a
                    // coordinate array.
                    plyLeft.GetXData("AECCUTFILL", out XDataType, out varXDataVar);
                    object[] Item = (object[])varXDataVar;
                    double[] CrustLeftPoint = (double[])Item[5];
                    double[] SubGradeLeftPoint = (double[])Item[7];
                    plyRight.GetXData("AECCUTFILL", out XDataType, out varXDataVar);
                    Item = (object[])varXDataVar;
                    double[] CrustRightPoint = (double[])Item[5];
                    double[] SubGradeRightPoint = (double[])Item[7];

                    // This line runs from the crust edge to the subgrade point and is the slope
                    // face the protection follows.
                    AutoCAD.AcadLine line = MenuCommands.ThisDrawing.ModelSpace.AddLine(CrustLeftPoint, SubGradeLeftPoint);

                    // The start leg runs startLen in +X from the crust point, with its thickness
                    // thck below. Example: crust (10,5), startLen 1 and thck 0.3 give (11,5),
                    // (11,4.7) and (10,4.7).
                    double[] pntClStrt = new double[] { CrustLeftPoint[0] + startLen, CrustLeftPoint[1], 0 };
                    double[] pntThckStrt = new double[] { CrustLeftPoint[0] + startLen, CrustLeftPoint[1] - thck, 0 };
                    double[] pntThckEnd = new double[] { CrustLeftPoint[0], CrustLeftPoint[1] - thck, 0 };
                    // Offset returns an array of new entities. The first one is the slope line
                    // moved thck away, which forms the inner face of the protection.
                    AutoCAD.AcadLine pl = (AutoCAD.AcadLine)line.Copy();
                    pl = (AutoCAD.AcadLine)((object[])pl.Offset(thck))[0];
                    AutoCAD.AcadLine line1 = MenuCommands.ThisDrawing.ModelSpace.AddLine(pntThckStrt, pntThckEnd);
                    // With acExtendBoth both entities are treated as unbounded. The result is a
                    // flat x,y,z array, and its first two values give vrt1, the corner below the
                    // start leg.
                    double[] vrt1 = (double[])pl.IntersectWith((AutoCAD.IAcadEntity)line1, AutoCAD.AcExtendOption.acExtendBoth);

                    // Only the direction of this 10-unit horizontal line matters, because the
                    // intersection extends it.
                    double[] pntSubGd = new double[] { SubGradeLeftPoint[0] + 10, SubGradeLeftPoint[1], 0 };
                    AutoCAD.AcadLine line2 = MenuCommands.ThisDrawing.ModelSpace.AddLine(SubGradeLeftPoint, pntSubGd);
                    double[] vrt2 = (double[])pl.IntersectWith((AutoCAD.IAcadEntity)line2, AutoCAD.AcExtendOption.acExtendBoth);
                    // A lightweight polyline takes x,y pairs, so these 14 values are 7 vertices.
                    // They trace the start leg, the slope face down to the subgrade, across to the
                    // inner face, and back up to the thickness line.
                    double[] leftSlope = new double[]{
                         pntClStrt[0],pntClStrt[1],
                        CrustLeftPoint[0],CrustLeftPoint[1],SubGradeLeftPoint[0],SubGradeLeftPoint[1],SubGradeLeftPoint[0],SubGradeLeftPoint[1],
                        vrt2[0],vrt2[1],
                        vrt1[0],vrt1[1],
                        pntThckStrt[0],pntThckStrt[1]
                    };
                    AutoCAD.AcadLWPolyline LGradeLeft = MenuCommands.ThisDrawing.ModelSpace.AddLightWeightPolyline(leftSlope);
                    // The subgrade point and vrt2 share the subgrade level, so this construction
                    // line is horizontal. Offsetting it by depth gives the level of the end leg.
                    AutoCAD.AcadXline xline = MenuCommands.ThisDrawing.ModelSpace.AddXline(SubGradeLeftPoint, vrt2);
                    xline = (AutoCAD.AcadXline)((object[])xline.Offset(depth))[0];
                    // vrt3 is where the slope face reaches that depth.
                    double[] vrt3 = (double[])line.IntersectWith(xline, AutoCAD.AcExtendOption.acExtendBoth);

                    // The end leg is measured back in -X from vrt3 at the subgrade level, and its
                    // thickness goes down from there.
                    double[] pntSubGdStrtH = new double[] { vrt3[0] - endLen, SubGradeLeftPoint[1], 0 };
                    double[] pntSubGdStrtV = new double[] { pntSubGdStrtH[0], pntSubGdStrtH[1] - thck, 0 };
                    // A second offset by thck from the depth line gives the underside of the end
                    // leg, and vrt4 is where the inner slope face meets it.
                    xline = (AutoCAD.AcadXline)((object[])xline.Offset(thck))[0];
                    double[] vrt4 = (double[])pl.IntersectWith(xline, AutoCAD.AcExtendOption.acExtendBoth);
                    // These 12 values are 6 vertices: the subgrade point, the end-leg start, its
                    // thickness point, vrt4, vrt3 and vrt2.
                    double[] rightSlope = new double[]{
                        SubGradeLeftPoint[0],SubGradeLeftPoint[1],
                        pntSubGdStrtH[0],pntSubGdStrtH[1],
                        pntSubGdStrtV[0],pntSubGdStrtV[1],
                        vrt4[0],vrt4[1],
                        vrt3[0],vrt3[1],
                        vrt2[0],vrt2[1]
                    };
                    AutoCAD.AcadLWPolyline RGradeRight = MenuCommands.ThisDrawing.ModelSpace.AddLightWeightPolyline(rightSlope);
                }
            }
            catch (System.Exception ex)
            {
                // A failure at any station stops the rest. Entities already added stay in the
                // drawing.
                blnErr = true;
                using (StreamWriter sw = new StreamWriter(MenuCommands.ErrorLogPath, true))
                {
                    sw.WriteLine(DateTime.Now.ToLongDateString());
                    sw.WriteLine("Layer: ");
                    sw.WriteLine(ex.ToString());
                }
            }
            if (blnErr)
                System.Windows.Forms.MessageBox.Show("Done with errors! Check Log File at " + MenuCommands.ErrorLogPath);
            else
                System.Windows.Forms.MessageBox.Show("Done!");
        }
        /// <summary>
        /// Reads the left and right cut and fill areas stored in the extended data of the ground lines of the layer
        /// </summary>
        private void QtyCutFill(out double LeftCutArea, out double LeftFillArea, out double RightCutArea, out double RightFillArea, string ly)
        {
            // The outputs start at zero, so a key that is absent from the data reads as 0.
            LeftCutArea = 0;
            LeftFillArea = 0;
            RightCutArea = 0;
            RightFillArea = 0;

            object varXDataVar;
            object XDataType;
            string selItem = "OGLL";
            AutoCAD.AcadSelectionSet sset = FilterXDataEntities("AECCUTFILL", selItem, ly);
            // Only the first tagged entity is read. If the layer has none, Item(0) throws and the
            // caller's catch handles it.
            AutoCAD.AcadEntity subItem = sset.Item(0);
            // The values array comes from the second out argument, as in COM GetXData.
            subItem.GetXData("AECCUTFILL", out XDataType, out varXDataVar);
            object[] Item = (object[])varXDataVar;
            // The data is read as name/value pairs. The bound Length−1 keeps i+1 in range. For
            // example, [..., "LeftCutArea", 12.4, "LeftFillArea", 3.1] gives 12.4 and 3.1. If a
            // name repeats, the last one wins.
            for (int i = 0; i < Item.Length - 1; i++)
            {
                if (Item[i].ToString() == "LeftCutArea")
                {
                    LeftCutArea = Convert.ToDouble(Item[i + 1]);
                    // The value slot is skipped so that it can never be tested as a name.
                    i = i + 1;
                }
                else
                    if (Item[i].ToString() == "LeftFillArea")
                    {
                        LeftFillArea = Convert.ToDouble(Item[i + 1]);
                        i = i + 1;
                    }
            }
            // The right side is read the same way from the OGLR entity.
            selItem = "OGLR";
            sset = FilterXDataEntities("AECCUTFILL", selItem, ly);
            subItem = sset.Item(0);
            subItem.GetXData("AECCUTFILL", out XDataType, out varXDataVar);
            Item = (object[])varXDataVar;
            for (int i = 0; i < Item.Length - 1; i++)
            {
                if (Item[i].ToString() == "RightCutArea")
                {
                    RightCutArea = Convert.ToDouble(Item[i + 1]);
                    i = i + 1;
                }
                else
                    if (Item[i].ToString() == "RightFillArea")
                    {
                        RightFillArea = Convert.ToDouble(Item[i + 1]);
                        i = i + 1;
                    }
            }
        }
        /// <summary>
        /// Moves every layered cut/fill entity back to the original layer stored in its extended data,
        /// creating that layer with the entity's colour when it does not exist
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("LayersBackToOriginalCrossSections")]
        public void LayersBackToOriginalCrossSections()
        {
            //store all the layers
            List<string> lyrsV = ListLayersAll();
            object XDataType;
            object varXDataVar;
            object[] Item;
            // Selects every entity carrying AECCUTFILL_Layered data, whatever its value.
            AutoCAD.AcadSelectionSet cutFillSet = FilterXDataEntities("AECCUTFILL_Layered", "*");
            foreach (AutoCAD.AcadEntity enty in cutFillSet)
            {
                enty.GetXData("AECCUTFILL_Layered", out XDataType, out varXDataVar);
                Item = (object[])varXDataVar;
                // Item[2] of that data holds the name of the layer the entity came from.
                string origLayer = Item[2].ToString();
                // The check uses the list taken before the loop. Layers created during the loop
                // are not added to it.
                if (!lyrsV.Contains(origLayer))
                {
                    // The new layer takes the entity's true colour, with each component cast to
                    // byte for FromRgb.
                    byte r1 = (byte)enty.TrueColor.Red;
                    byte g1 = (byte)enty.TrueColor.Green;
                    byte b1 = (byte)enty.TrueColor.Blue;
                    MenuCommands.CreateLayer(origLayer, Autodesk.AutoCAD.Colors.Color.FromRgb(r1, g1, b1), "CONTINUOUS");
                }
                // The layer is assigned after any creation, so the target layer always exists when
                // this runs.
                enty.Layer = origLayer;
                enty.Linetype = enty.Linetype;//Reset linetype too
                enty.Lineweight = enty.Lineweight;//Reset lineweight too
            }
        }
    }
}

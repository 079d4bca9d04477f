/*
 * Adds horizontal rotated dimensions and arc roundings to the cut-fill cross-section polylines
 * that carry AECCUTFILL extended data, one station layer at a time. DimFRLNodes walks a list of
 * station values and pairs the CrustTopL and CrustTopR polylines found on each. For every row of
 * the DimNodes settings table it hands a start and an end vertex to AddDimRotated, which places
 * and formats the dimension. DimSelectedNodes does the same for one user-chosen node pair across
 * all polylines sharing a picked polyline's XData tag, with the height taken from a picked point.
 * SBPRounding draws an arc over each crust polyline near a point stored in its XData, and
 * GetBoundaryRegionFromSendCommand traces a boundary through a command-line call. The three
 * commands turn layers on and off as they go and write errors to the log at ErrorLogPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;
using AutoCAD;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.VisualBasic;
using System.IO;
using TerrainLib;
using System.Runtime.CompilerServices;
using ColorIndex;
using Form = System.Windows.Forms.Form;
namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        #region CUT-FILL

        /// <summary>
        /// Fetches the station list through LayerFirstOnRestOffCustom, which also fills lyrStart by
        /// reference, and passes the list on; lyrStart is not used here.
        /// </summary>
        public void DimFRLNodes(bool IsAuto)
        {
            string lyrStart = "";
            var ltemp = this.LayerFirstOnRestOffCustom(ref lyrStart);
            this.DimFRLNodes(IsAuto, ltemp);
        }

        /// <summary>
        /// Dimensions every station in lyrs using the DimNodes rows of xmlDataSet. With IsAuto
        /// false the AutoDimensions dialog picks the label layout (style 0, 1 or 2, see
        /// AddDimRotated), and Cancel ends the method before anything is drawn. With IsAuto true
        /// style 0 is used. Any exception stops the remaining stations, is appended to the log and
        /// turns the final message into the error notice.
        /// </summary>
        public void DimFRLNodes(bool IsAuto, List<double> lyrs)
        {
            int style = 0;
            if (!IsAuto)
            {
                var dx = new AutoDimensions(0);
                if (dx.ShowDialog() == DialogResult.OK)
                {
                    style = dx.WritingStyle;
                }
                else { return; }
            }
            var error = false;

            try
            {
                // An empty lyrs skips this loop, and the later read of lyrs[0] then throws, which
                // is logged as an error.
                foreach (double station in lyrs)
                {
                    // Station values are matched to layer names and XData as text with three
                    // decimals, so 12.5 becomes "12.500"; the layer names below use the same
                    // format.
                    var stns = ((double)station).ToString("#0.000");
                    string[] iD = { "CrustTopL", "CrustTopR" };
                    // Both maps are keyed by the numeric value of each polyline's layer name, so
                    // the left and right polylines of one layer meet under one key. A layer name
                    // that doesn't parse as a number, or two left (or two right) polylines on one
                    // layer, throws and ends the run through the catch below.
                    Dictionary<double, AutoCAD.AcadLWPolyline> LefttopDict = new Dictionary<double, AutoCAD.AcadLWPolyline>();
                    Dictionary<double, AutoCAD.AcadLWPolyline> RightTopDict = new Dictionary<double, AutoCAD.AcadLWPolyline>();

                    AutoCAD.AcadSelectionSet sf = FilterXDataEntities("AECCUTFILL", "CrustTopL", stns);
                    foreach (AutoCAD.AcadLWPolyline crstl in sf)
                    {
                        LefttopDict.Add(Convert.ToDouble(crstl.Layer), crstl);
                    }

                    sf = this.FilterXDataEntities("AECCUTFILL", iD[1], stns);
                    foreach (AutoCAD.AcadLWPolyline crstr in sf)
                    {
                        RightTopDict.Add(Convert.ToDouble(crstr.Layer), crstr);
                    }

                    // For each left polyline the matching right one is read with
                    // RightTopDict[kvpL.Key]. A layer that has a left polyline but no right one
                    // throws KeyNotFoundException, which ends the whole run.
                    foreach (var kvpL in LefttopDict)
                    {
                        var lay = kvpL.Key.ToString("#0.000");
                        var cruststl = kvpL.Value;
                        ((AutoCAD.IAcadLayer)ThisDrawing.Layers.Item(lay)).LayerOn = true;
                        // The layer being dimensioned is switched on and, when it differs from the
                        // station layer, the station layer is switched off.
                        if (lay != stns)
                            ((AutoCAD.IAcadLayer)ThisDrawing.Layers.Item(stns)).LayerOn = false;
                        var ds = (double[])cruststl.Coordinates;

                        //get level from grid station
                        var gcl = this.GridCenterPointLevel((double)kvpL.Key);
                        //FOR Left Top NODES
                        foreach (DimSettings.DimNodesRow item in xmlDataSet.DimNodes.Rows)
                        {
                            // IsBothDir decides which polylines give the two vertices. LF-RT
                            // measures from a left vertex to a right vertex, Both Dir adds one
                            // dimension on each polyline with the same node pair, LF-LT stays on
                            // the left polyline and RF-RT on the right. Any other value adds
                            // nothing for that row.
                            if (item.IsBothDir == "LF-RT")
                            {
                                // Node numbers start at 1 while Coordinates is a flat x,y array,
                                // so node n starts at index 2n-2: node 1 gives index 0, and node 4
                                // gives index 6 (x) and 7 (y). A node past the last vertex throws
                                // IndexOutOfRangeException.
                                int cruststLs = item.NodeFrom * 2 - 2, cruststRd = item.NodeTo * 2 - 2;
                                ds = (double[])cruststl.Coordinates; var stp = new[] { ds[cruststLs], ds[cruststLs + 1], 0d };
                                ds = (double[])RightTopDict[kvpL.Key].Coordinates; var ep = new[] { ds[cruststRd], ds[cruststRd + 1], 0d };
                                //'For Left Top Polyline with Right topPolyline
                                AddDimRotated(Convert.ToDouble(item.Y_Ordinate), lay, gcl, item, stp, ep, style);
                            }
                            else if (item.IsBothDir == "Both Dir")
                            {
                                // The left dimension is added first; ds is then switched to the
                                // right polyline and the same node indices are read from it for
                                // the second dimension.
                                int cruststLs = item.NodeFrom * 2 - 2, cruststRd = item.NodeTo * 2 - 2;
                                ds = (double[])cruststl.Coordinates; var stp = new[] { ds[cruststLs], ds[cruststLs + 1], 0d };
                                var ep = new[] { ds[cruststRd], ds[cruststRd + 1], 0d };
                                AddDimRotated(Convert.ToDouble(item.Y_Ordinate), lay, gcl, item, stp, ep, style);
                                ds = (double[])RightTopDict[kvpL.Key].Coordinates;
                                stp = new[] { ds[cruststLs], ds[cruststLs + 1], 0d }; ep = new[] { ds[cruststRd], ds[cruststRd + 1], 0d };
                                //'For Right Top Polyline with Right topPolyline
                                AddDimRotated(Convert.ToDouble(item.Y_Ordinate), lay, gcl, item, stp, ep, style);
                            }
                            else if (item.IsBothDir == "LF-LT")
                            {
                                int cruststLs = item.NodeFrom * 2 - 2, cruststRd = item.NodeTo * 2 - 2;
                                ds = (double[])cruststl.Coordinates; var stp = new[] { ds[cruststLs], ds[cruststLs + 1], 0d };
                                ds = (double[])cruststl.Coordinates; var ep = new[] { ds[cruststRd], ds[cruststRd + 1], 0d };
                                AddDimRotated(Convert.ToDouble(item.Y_Ordinate), lay, gcl, item, stp, ep, style);
                            }
                            else if (item.IsBothDir == "RF-RT")
                            {
                                int cruststLs = item.NodeFrom * 2 - 2, cruststRd = item.NodeTo * 2 - 2;
                                ds = (double[])RightTopDict[kvpL.Key].Coordinates; var stp = new[] { ds[cruststLs], ds[cruststLs + 1], 0d };
                                ds = (double[])RightTopDict[kvpL.Key].Coordinates; var ep = new[] { ds[cruststRd], ds[cruststRd + 1], 0d };
                                AddDimRotated(Convert.ToDouble(item.Y_Ordinate), lay, gcl, item, stp, ep, style);
                            }
                        }
                    }
                    ((AutoCAD.IAcadLayer)ThisDrawing.Layers.Item(stns)).LayerOn = false;
                }
                ((AutoCAD.IAcadLayer)ThisDrawing.Layers.Item(lyrs[0].ToString("#0.000"))).LayerOn = true;
            }
            catch (System.Exception ex)
            {
                // The log is opened in append mode, so earlier entries are kept; each entry holds
                // the date, the exception text and its stack trace.
                error = true;
                //write into log
                StreamWriter sw = new StreamWriter(ErrorLogPath, true);
                sw.WriteLine(DateTime.Now.ToLongDateString());
                sw.WriteLine("Layer: ");
                sw.WriteLine(ex.ToString());
                sw.WriteLine(ex.StackTrace);
                sw.Close();
            }
            if (error)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Dimensions at predefined locations ae inserted with labels!");
            return;
        }

        /// <summary>
        /// Places one horizontal dimension in model space. Rotation 0.0 makes it measure the X
        /// distance between sp and ep, and it is centred in X between them. The dimension line
        /// height comes from the row: with IsRelative null or false it is gcl plus diffYL,
        /// otherwise the start point's Y plus diffYL, so gcl 100 and Y_Ordinate 5 put the line at Y
        /// 105. A null style or text size falls back to Standard and 0.5.
        /// </summary>
        private static void AddDimRotated(double diffYL, string Layer, double gcl, DimSettings.DimNodesRow item, double[] sp, double[] ep, int Style)
        {
            AutoCAD.AcadDimRotated dimo = null;
            var Ordinate = new double[3];//'for simple station not with grade level
            if (item.IsIsRelativeNull() || item.IsRelative == false)
            {
                Ordinate = new[] { (sp[0] + ep[0]) / 2, gcl + diffYL, 0 };
            }
            else
            {
                Ordinate = new[] { (sp[0] + ep[0]) / 2, sp[1] + diffYL, 0 };
            }
            dimo = (AutoCAD.AcadDimRotated)ThisDrawing.ModelSpace.AddDimRotated(sp, ep, Ordinate, 0.0);
            dimo.Layer = Layer;
            dimo.StyleName = item.IsDimStyleIDNull() ? "Standard" : item.DimStyleID;
            dimo.TextHeight = item.IsTextSizeIDNull() ? 0.5 : item.TextSizeID;
            // Only a textRotation of exactly 90 turns the text, converting degrees to radians (90
            // × π/180 = π/2) and moving the text over the second extension line; other values
            // leave the style's rotation.
            if (item.textRotation == 90)
            {
                dimo.TextRotation = item.textRotation * (Math.PI / 180);
                dimo.HorizontalTextPosition = AutoCAD.AcDimHorizontalJustification.acOverSecondExtension;
            }
            dimo.TextStyle = item.TextStyle;
            dimo.ExtLine1Suppress = false;
            dimo.ExtLine2Suppress = false;
            dimo.ExtensionLineExtend = 0.2;
            dimo.ExtLineFixedLen = 1.0;
            dimo.ExtLineFixedLenSuppress = true;
            dimo.Arrowhead1Type = AutoCAD.AcDimArrowheadType.acArrowArchTick;
            dimo.Arrowhead2Type = AutoCAD.AcDimArrowheadType.acArrowArchTick;
            // Style sets the label. 0 puts the lane name in brackets above the measurement, 1 puts
            // it below, and 2 writes both on one line. With LaneName "Carriage Way" and a
            // measurement of 3.5, style 0 gives "(Carriage Way)" then "3.500". Any other style
            // keeps the default measured text.
            switch (Style)
            {
                case 0: dimo.TextOverride = "(" + item.LaneName + ")\n" + dimo.Measurement.ToString("#0.000"); break;
                case 1: dimo.TextOverride = dimo.Measurement.ToString("#0.000") + "\n(" + item.LaneName + ")"; break;
                case 2: dimo.TextOverride = dimo.TextOverride = item.LaneName + @": " + dimo.Measurement.ToString("#0.000"); break;
            }
        }

        /// <summary>
        /// Dimensions one node pair on every AECCUTFILL polyline that shares the picked polyline's
        /// XData tag, across all station layers. The node pair, lane name, dimension style and text
        /// height come from prompts. The height of the dimension line comes from a picked point,
        /// kept relative either to a title block or to each polyline.
        /// </summary>
        [CommandMethod("DimSelectedNodes")]
        public void DimSelectedNodes()
        {
            var error = false;
            try
            {
                var prmt = MessageBox.Show("The command enables to DIMENSION 'CrustTop' Polylines between SELECTED Node Points! \nDo you wish to proceed?. ", "", MessageBoxButtons.YesNo);
                if (prmt == DialogResult.No) return;
                // prompt user to pick object
                AutoCAD.AcadSelectionSet sf = null;
                object msgR = "Pick CutFill Program generated 'CrustTop' Polyline! ";
                AutoCAD.AcadLWPolyline acadObj = null;
                acadObj = this.GetValidatedEditorInput_GetEntity_AcadLWPoly(msgR);
                if (acadObj == null)
                { return; }
                // get xdata 
                object xDataType = null;
                object xDataValue = null;
                acadObj.GetXData("AECCUTFILL", out xDataType, out xDataValue);
                string pl = "";

                // xDataValue arrays elements are object variables so it's needed to coerce them to the containing type.
                object[] xDataResbuf = (object[])xDataValue;
                try
                {
                    // Element 2 of the XData values is the tag used to find matching polylines. An
                    // entity without AECCUTFILL XData, or with fewer values, fails here and ends
                    // the command with a message instead of a log entry.
                    pl = xDataResbuf[2].ToString();
                }
                catch
                {
                    MessageBox.Show("The Object Does not carry X-Data to retrieve!");
                    return;
                }
                double x = default(double);
                double[] y = new double[3];
                var lyrs = this.StationLayersSortedList();
                // The first polyline with this tag on the first sorted station layer is the
                // reference. Its vertex count is offered as the default node, and in relative mode
                // its FROM node sets the height offset. If no such polyline exists, Item(0) throws
                // and the failure is logged.
                sf = this.FilterXDataEntities("AECCUTFILL", pl, lyrs[0].ToString("#0.000"));
                var ds = (double[])((AutoCAD.AcadLWPolyline)sf.Item(0)).Coordinates;
                var arrayLen = ds.Length / 2;
                // getting To and From Node Point
                int dimFrom = int.Parse(Interaction.InputBox("Enter FROM Node Point to START Dimension!", "START Dimension NODE", arrayLen.ToString(), -1, -1));
                int dimTo = int.Parse(Interaction.InputBox("Enter TO Node Point to END Dimension!", "END Dimension NODE", arrayLen.ToString(), -1, -1));
                var Road = Interaction.InputBox("Enter Name of the LANE", "LANE Name", "Carriage Way", -1, -1);
                string stylen = acDimStyles();
                // A null from acDimStyles means no style was chosen, and the command stops without
                // its closing message.
                if (stylen == null) return;
                var txtHeight = double.Parse(Interaction.InputBox("Feed Text Height", "AEC CutFIll", "0.5", -1, -1));
                var fixedPosition = true;
                var sp = new double[3];
                var ep = new double[3];
                var vrtPoint = PointfromEditor("Pick Point for vertical HEIGHT to place DIMENSION ");
                AutoCAD.AcadEntity entOrd = default(AutoCAD.AcadEntity);
                double yDiff = 0; AutoCAD.AcadBlockReference blkreff = null;
                // Turns the node numbers into x indices in the flat coordinate arrays, e.g. node 3
                // becomes 4; the y value sits at the next index.
                dimFrom = dimFrom * 2 - 2;
                dimTo = dimTo * 2 - 2;
                // ds has been declared in above code
                if (MessageBox.Show("Click YES to FIX to Title Block postion or NO to position RELATIVE to the Selected Polyline", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    msgR = "Select TITLE BLOCK for REFERENCE !";
                    blkreff = this.GetValidatedEditorInput_GetEntity_AcadBlockRef(msgR);
                    entOrd = (AutoCAD.AcadEntity)blkreff;
                    GetBoundingBox_AcadEntity(entOrd, out sp, out ep);

                    // Fixed mode stores how far the picked point lies below the title block's top
                    // edge (bounding box max Y). For a block top at 100 and a pick at 90, yDiff is
                    // 10, and each layer's dimension is later drawn 10 below the top of that
                    // layer's own copy of the block.
                    yDiff = ep[1] - vrtPoint[1];
                }
                else
                {
                    // Relative mode stores the offset from the reference polyline's FROM vertex,
                    // so each polyline's dimension sits the same distance below its own FROM
                    // vertex.
                    yDiff = ds[dimFrom + 1] - vrtPoint[1];
                    fixedPosition = false;
                }
                // collecting filtered selection set
                AutoCAD.AcadSelectionSet ss1 = null;
                // Without a station argument the filter returns the tagged polylines on every
                // layer, and each gets one dimension.
                sf = this.FilterXDataEntities("AECCUTFILL", pl);
                var layr = "";
                foreach (AutoCAD.AcadLWPolyline pl2 in sf)
                {
                    this.GetXDataGARDENIA((AutoCAD.AcadEntity)pl2, out layr, out x, out y);

                    var polyLn = (double[])pl2.Coordinates;
                    AutoCAD.AcadDimRotated dim = null;
                    var startPt = new[] { polyLn[dimFrom], polyLn[dimFrom + 1], 0.0 };
                    var endPt = new[] { polyLn[dimTo], polyLn[dimTo + 1], 0.0 };
                    var Ordinate = new double[3];
                    // Each target layer is switched on before drawing on it; this command does not
                    // switch the layers back off.
                    ThisDrawing.Layers.Item(pl2.Layer).LayerOn = true;
                    if (fixedPosition)
                    {
                        // DXF group codes 8, 0 and 2 select by layer, entity type and block name,
                        // so the set holds only inserts of the chosen title block on this
                        // polyline's layer.
                        short[] gpCodes = { 8, 0, 2 };
                        object[] dxfData = { pl2.Layer, "INSERT", blkreff.Name };
                        ThisDrawing.Application.ZoomAll();
                        // Adding a named selection set needs a free name, so any leftover SSlbo is
                        // deleted first; the empty catch covers the case where none exists.
                        try
                        {
                            ((AutoCAD.AcadSelectionSet)ThisDrawing.SelectionSets.Item("SSlbo")).Delete();
                        }
                        catch
                        {
                        }
                        ss1 = ThisDrawing.SelectionSets.Add("SSlbo");
                        ss1.Select(AutoCAD.AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, gpCodes, dxfData);
                        // A layer without its own copy of the title block gets no dimension and
                        // the loop moves on; when there are several copies, the first one found
                        // sets the height.
                        if (ss1.Count != 0)
                        {
                            entOrd = (AutoCAD.AcadEntity)ss1.Item(0);
                        }
                        else
                            continue;
                        GetBoundingBox_AcadEntity(entOrd, out sp, out ep);
                        Ordinate = new[] { (startPt[0] + endPt[0]) / 2, ep[1] - yDiff, 0 };
                    }
                    else
                        Ordinate = new[] { (startPt[0] + endPt[0]) / 2, polyLn[dimFrom + 1] - yDiff, 0 };

                    dim = (AutoCAD.AcadDimRotated)ThisDrawing.ModelSpace.AddDimRotated(startPt, endPt, Ordinate, 0.0);
                    dim.Layer = pl2.Layer;
                    dim.TextHeight = txtHeight;
                    dim.StyleName = stylen;
                    // Settings to DIm
                    dim.ExtLine1Suppress = false;
                    dim.ExtLine2Suppress = false;
                    dim.ExtensionLineExtend = 0.2;
                    dim.ExtLineFixedLen = 1.0;
                    dim.ExtLineFixedLenSuppress = true;
                    dim.Arrowhead1Type = AutoCAD.AcDimArrowheadType.acArrowArchTick;
                    dim.Arrowhead2Type = AutoCAD.AcDimArrowheadType.acArrowArchTick;
                    // The label is the measured length to three decimals with the lane name on the
                    // next line, without the brackets DimFRLNodes adds.
                    dim.TextOverride = dim.Measurement.ToString("#0.000") + "\n" + Road;
                }
            }
            catch (System.Exception ex)
            {
                error = true;
                //write into log
                StreamWriter sw = new StreamWriter(ErrorLogPath, true);
                sw.WriteLine(DateTime.Now.ToLongDateString());
                sw.WriteLine("Layer: ");
                sw.WriteLine(ex.ToString());
                sw.WriteLine(ex.StackTrace);
                sw.Close();
            }
            if (error)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Done!");
        }

        [CommandMethod("SBPRounding")]
        public void SBPRounding()
        {
            string lyrStart = "";
            bool error = false;
            try
            {
                AutoCAD.AcadSelectionSet ss = null;
                // LayerFirstOnRestOff supplies the station values. lyrStart is overwritten for
                // each station, so the log names the station that failed.
                var ltemp = this.LayerFirstOnRestOff(ref lyrStart);
                foreach (double station in ltemp)
                {
                    lyrStart = ((double)station).ToString("#0.000");
                    ThisDrawing.Layers.Item(lyrStart).LayerOn = true;
                    // filter and object
                    ss = this.FilterXDataEntities("AECCUTFILL", "CrustTopL", lyrStart);
                    // Item(0) takes the first CrustTopL on the layer and throws when there is
                    // none, which ends all remaining stations.
                    var crustTL = (AutoCAD.AcadLWPolyline)ss.Item(0);
                    object xDataType = null, xDataValue = null;
                    crustTL.GetXData("AECCUTFILL", out xDataType, out xDataValue);
                    object[] xDataResbuf = (object[])xDataValue;
                    var pl = (double[])xDataResbuf[5];
                    // The XData point's Z is replaced with the polyline's elevation, so the probes
                    // and the hits lie in its plane.
                    pl[2] = crustTL.Elevation;// left Left
                    double[] ps = { pl[0] - 0.5, pl[1] + 1, pl[2] };
                    double[] pe = { pl[0] - 0.5, pl[1] - 1, pl[2] };
                    var ds = (double[])crustTL.Coordinates;
                    var intLeft = MathFunctions.GetIntersection_PolylineAndLine(ds, ps, pe, false);
                    intLeft[2] = crustTL.Elevation;
                    //Left Right
                    ps = new double[] { pl[0] + 0.5, pl[1] + 1, pl[2] };
                    pe = new double[] { pl[0] + 0.5, pl[1] - 1, pl[2] };
                    var intRight = MathFunctions.GetIntersection_PolylineAndLine(ds, ps, pe, false);
                    intRight[2] = crustTL.Elevation;
                    // The bisector angle of the two leg directions is doubled and reduced by π
                    // when it exceeds π; a quarter of the result becomes the arc's bulge.
                    var b = 2 * MathFunctions.GetBisectionAngleofTwoLines(MathFunctions.GetAngleinRadiansOfLine2D(intRight, pl), MathFunctions.GetAngleinRadiansOfLine2D(pl, intLeft));
                    if (b > Math.PI)
                        b = b - Math.PI;
                    AutoCAD.AcadLWPolyline acadPol = null;
                    // The arc runs from the hit at X+0.5 to the hit at X−0.5. A positive bulge
                    // turns counterclockwise, so travelling toward lower X it bows toward positive
                    // Y.
                    var roundedPoly = new double[] { intRight[0], intRight[1], intLeft[0], intLeft[1] };
                    // new polyline over
                    acadPol = (AutoCAD.AcadLWPolyline)ThisDrawing.ModelSpace.AddLightWeightPolyline(roundedPoly);
                    acadPol.SetBulge(0, b / 4);
                    acadPol.Layer = lyrStart;
                    acadPol.Elevation = crustTL.Elevation;
                    ThisDrawing.ActiveLayer = (AutoCAD.AcadLayer)ThisDrawing.Layers.Item(lyrStart);
                    intRight[1] = intRight[1] - 0.2;
                    ThisDrawing.Application.Update();
                    ThisDrawing.Application.ZoomExtents();
                    // The right side repeats these steps on the CrustTopR polyline, but the names
                    // swap. intRight now comes from the probe at X−0.5 and intLeft from X+0.5, so
                    // the arc runs toward higher X.
                    ss = this.FilterXDataEntities("AECCUTFILL", "CrustTopR", lyrStart);
                    crustTL = (AutoCAD.AcadLWPolyline)ss.Item(0);
                    xDataType = null; xDataValue = null;
                    crustTL.GetXData("AECCUTFILL", out xDataType, out xDataValue);
                    xDataResbuf = (object[])xDataValue;
                    pl = (double[])xDataResbuf[5];
                    pl[2] = crustTL.Elevation;//'Right Left
                    ps = new double[] { pl[0] - 0.5, pl[1] + 1, pl[2] };
                    pe = new double[] { pl[0] - 0.5, pl[1] - 1, pl[2] };
                    ds = (double[])crustTL.Coordinates;
                    intRight = MathFunctions.GetIntersection_PolylineAndLine(ds, ps, pe, false);
                    intRight[2] = crustTL.Elevation;
                    //'Right Right
                    ps = new double[] { pl[0] + 0.5, pl[1] + 1, pl[2] };
                    pe = new double[] { pl[0] + 0.5, pl[1] - 1, pl[2] };
                    intLeft = MathFunctions.GetIntersection_PolylineAndLine(ds, ps, pe, false);
                    intLeft[2] = crustTL.Elevation;
                    var angle1 = MathFunctions.GetAngleinRadiansOfLine2D(intRight, pl);
                    var angle2 = MathFunctions.GetAngleinRadiansOfLine2D(pl, intLeft);
                    // On this side the bulge angle is the plain difference of the two leg angles,
                    // not the doubled bisector used on the left.
                    b = angle1 - angle2;
                    if (b > Math.PI)
                        b = b - Math.PI;
                    acadPol = null;
                    roundedPoly = new double[] { intRight[0], intRight[1], intLeft[0], intLeft[1] };
                    // new polyline over
                    acadPol = (AutoCAD.AcadLWPolyline)ThisDrawing.ModelSpace.AddLightWeightPolyline(roundedPoly);
                    // With the direction reversed, the negative bulge makes the arc bow toward
                    // positive Y for a positive b, as on the left side.
                    acadPol.SetBulge(0, -b / 4);
                    acadPol.Layer = lyrStart;
                    acadPol.Elevation = crustTL.Elevation;
                    intRight[1] = intRight[1] - 0.2;
                    ThisDrawing.Application.Update();
                    ThisDrawing.Application.ZoomExtents();
                    // The station layer is hidden after both arcs are drawn, and after the loop
                    // the first station's layer is shown again.
                    ThisDrawing.Layers.Item(lyrStart).LayerOn = false;
                }
                ThisDrawing.Layers.Item(ltemp[0].ToString("#0.000")).LayerOn = true;
            }
            catch (System.Exception ex)
            {
                error = true;
                //Write it into a log file
                StreamWriter sw = new StreamWriter(ErrorLogPath);
                sw.WriteLine(DateTime.Now.ToLongDateString());
                sw.WriteLine("Layer: " + lyrStart);
                sw.WriteLine(ex.ToString());
                sw.Close();
            }
            if (error)
                MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                MessageBox.Show("Roundings at SBP are inserted!");
        }

        /// <summary>
        /// Runs AutoCAD's -BOUNDARY command at a point 0.1 below intPtTd with a temporary layer
        /// active. Returns an LWPOLYLINE found on that layer, or null when the filter finds none.
        /// </summary>
        public AutoCAD.AcadLWPolyline GetBoundaryRegionFromSendCommand(double[] intPtTd)
        {
            AutoCAD.AcadLWPolyline ocrPoly = null;
            var actv = ThisDrawing.ActiveLayer;
            // The pick point is moved 0.1 down, so the boundary is traced around that point rather
            // than exactly at intPtTd.
            double[] tmpSta = { intPtTd[0], intPtTd[1] - 0.1 };
            CreateLayer("tempLayerAECUtility", Color.FromRgb(255, 255, 255), "CONTINUOUS");
            ThisDrawing.ActiveLayer = ThisDrawing.Layers.Item("tempLayerAECUtility");
            // Coordinates are rounded to two decimals and written with the invariant culture, so
            // the decimal separator is always a point and cannot be read as the comma between X
            // and Y. The return after the command name starts it, the return after the point
            // submits the point, and the last return finishes the picking.
            ThisDrawing.SendCommand(string.Concat(new object[] { "-Boundary\r", Math.Round(tmpSta[0], 2).ToString(System.Globalization.CultureInfo.InvariantCulture), ",", Math.Round(tmpSta[1], 2).ToString(System.Globalization.CultureInfo.InvariantCulture), "\r\r" }));
            int[] AutoCadPrimaryMask = { (int)DxfCode.Start, 8 };
            object[] AutoCadPrimaryTypeValue = { "LWPOLYLINE", "tempLayerAECUtility" };
            // First get all the same line style and same layer LWPolylines
            var polyline = ManagedCode.FilterSelectionSet(AutoCadPrimaryMask, AutoCadPrimaryTypeValue);
            if (polyline != null)
            {
                var acdb = AcadApp.DocumentManager.MdiActiveDocument.Database;
                using (var tr = acdb.TransactionManager.StartTransaction())
                {
                    foreach (SelectedObject selObj in polyline)
                    {
                        // Each object is opened for write and converted to its COM wrapper; the
                        // transaction is committed even though nothing is modified.
                        var dbObj = tr.GetObject(selObj.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                        ocrPoly = (AutoCAD.AcadLWPolyline)dbObj.AcadObject;
                    }
                    tr.Commit();
                }
            }
            return ocrPoly;
        }
        #endregion CUT-FILL
    }
}

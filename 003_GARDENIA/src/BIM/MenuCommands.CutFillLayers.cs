/*
 * Adds AutoCAD commands that prepare cut/fill drawings: they create a standard layer set, move
 * picked station text, center lines and PGL text onto the "StationText", "CenterLine" and
 * "PGL_Text" layers, and export station-to-PGL pairs to a CSV file. Most commands first call
 * SetToCurrrentDocument, which binds the shared ThisDrawing field that all later COM calls use.
 * PGL_Text_to_File relies on station text and center lines already sitting on their layers, and it
 * reads the IsBoundary, LLEFT and URIGHT fields after BoundaryCheck runs. Two geometry helpers
 * merge polylines that share endpoints and measure the acute angle between two lines.
 */
#region NameSpaces
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AutoCAD;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Colors;
using System.Windows.Forms;
using System.IO;
using Microsoft.VisualBasic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

#endregion

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        /// <summary>
        /// Treats each inner list as flat x,y pairs and merges the comparer polyline into the
        /// source when any endpoint pair matches. The comparer slot is then replaced by an empty
        /// list, so callers must skip empty lists: indexing [0] on one throws. The shared point is
        /// not removed and appears twice in the merged list.
        /// </summary>
        private static void JoinAdjoiningPLPoints(ref List<List<double>> ConvertedLines, int SourceIndex, int ComparerIndex)
        {
            int i;
            int m;
            // Coordinates match after rounding to 2 decimals: 0.996 and 1.004 both give 1.00 and
            // join, but 1.004 and 1.006 give 1.00 and 1.01 and do not.
            if (System.Math.Round(ConvertedLines[SourceIndex][0],2) == System.Math.Round( ConvertedLines[ComparerIndex][0],2)  && System.Math.Round( ConvertedLines[SourceIndex][1],2) == System.Math.Round( ConvertedLines[ComparerIndex][1],2) )
            {
                // Start meets start: each comparer pair is inserted at the front, so the comparer
                // ends up reversed ahead of the source. Source [0,0, 5,0] with comparer [0,0, 0,3]
                // becomes [0,3, 0,0, 0,0, 5,0].
                for (i = 0; i < ConvertedLines[ComparerIndex].Count - 1; i = i + 2)
                {
                    ConvertedLines[SourceIndex].Insert(0, ConvertedLines[ComparerIndex][i + 1]);
                    ConvertedLines[SourceIndex].Insert(0, ConvertedLines[ComparerIndex][ i]);
                }
                ConvertedLines[ComparerIndex] = new List<double>();
                return;
            }
            else if (System.Math.Round( ConvertedLines[SourceIndex][0],2) == System.Math.Round( ConvertedLines[ComparerIndex][ConvertedLines[ComparerIndex].Count - 2],2)&&
          System.Math.Round( ConvertedLines[SourceIndex][1],2) == System.Math.Round( ConvertedLines[ComparerIndex][ConvertedLines[ComparerIndex].Count - 1],2))
            {
                // Source start meets comparer end: walking the comparer backwards while inserting
                // at the front keeps its original order before the source.
                for (i = ConvertedLines[ComparerIndex].Count - 2; i >= 0; i = i - 2)
                {
                    ConvertedLines[SourceIndex].Insert(0, ConvertedLines[ComparerIndex][i + 1]);
                    ConvertedLines[SourceIndex].Insert(0, ConvertedLines[ComparerIndex][ i]);
                }
                ConvertedLines[ComparerIndex] = new List<double>();
                return;
            }
            else if (System.Math.Round( ConvertedLines[SourceIndex][ConvertedLines[SourceIndex].Count - 2],2) == System.Math.Round( ConvertedLines[ComparerIndex][0],2) && 
                System.Math.Round( ConvertedLines[SourceIndex][ConvertedLines[SourceIndex].Count - 1],2) == System.Math.Round( ConvertedLines[ComparerIndex][1],2))
            {
                // Source end meets comparer start: the comparer is appended unchanged.
                ConvertedLines[SourceIndex].AddRange(ConvertedLines[ComparerIndex].ToArray());
                ConvertedLines[ComparerIndex] = new List<double>();
                return;
            }
            else if (System.Math.Round( ConvertedLines[SourceIndex][ConvertedLines[SourceIndex].Count - 2],2) == System.Math.Round( ConvertedLines[ComparerIndex][ConvertedLines[ComparerIndex].Count - 2],2) &&
                System.Math.Round( ConvertedLines[SourceIndex][ConvertedLines[SourceIndex].Count - 1],2) == System.Math.Round( ConvertedLines[ComparerIndex][ConvertedLines[ComparerIndex].Count - 1],2))
            {
                // End meets end: the comparer pairs are appended in reverse so the path stays
                // continuous.
                for (m = ConvertedLines[ComparerIndex].Count - 2; m >= 0; m = m - 2)
                {
                    ConvertedLines[SourceIndex].Add(ConvertedLines[ComparerIndex][ m]);
                    ConvertedLines[SourceIndex].Add(ConvertedLines[ComparerIndex][m + 1]);
                }
                ConvertedLines[ComparerIndex] = new List<double>();
                return;
            }
        }

        /// <summary>
        /// Returns the acute angle in radians, in the range 0 to π/2, between the vectors formed by
        /// the first two coefficients of each line's equation. C3 and C6 do not affect the result.
        /// </summary>
        public double GetAngleBetweenTwoLines2D(double[] P1, double[] P2, double[] P3, double[] p4)
        {
            double AngleBetweenTwoLines2D = 0;
            // Get two lines involved in the angle
            double[] EqLine1 = null;
            double C1 = 0;
            double C2 = 0;
            EqLine1 = GetEquationOfLineAXBYC_2D(P1, P2);
            C1 = System.Convert.ToDouble(EqLine1[0]);
            C2 = System.Convert.ToDouble(EqLine1[1]);
            double C3 = EqLine1[2];

            double[] EqLine2 = null;
            double C4 = 0;
            double C5 = 0;
            EqLine2 = GetEquationOfLineAXBYC_2D(P3, p4);
            C4 = System.Convert.ToDouble(EqLine2[0]);
            C5 = System.Convert.ToDouble(EqLine2[1]);
            double C6 = EqLine2[2];

            double theAngle = 0;
            double temp = 0;
            // temp is the absolute cosine between (C1,C2) and (C4,C5), so the direction of either
            // line does not matter.
            temp = System.Math.Abs((C1 * C4 + C2 * C5) / (System.Convert.ToDouble(System.Math.Sqrt((System.Math.Pow(C1, 2) + System.Math.Pow(C2, 2)) * (System.Math.Pow(C4, 2) + System.Math.Pow(C5, 2))))));
            // Rounding can push the cosine slightly above 1, which would make the square root
            // below return NaN.
            if (temp > 1) temp = 1;

            // atan(-t/√(1-t²)) + π/2 equals acos(t). With t = 0.5 this gives π/3 ≈ 1.047. With t =
            // 1 the division yields negative infinity, atan gives -π/2, and the angle is 0 without
            // an exception.
            theAngle = System.Convert.ToDouble(System.Math.Atan(-temp / (System.Math.Sqrt(1 - temp * temp))) + 2 * System.Math.Atan(1));

            if (Information.Err().Number != 0)
            {
                // 4·atan(1) is π.
                theAngle = 4 *System.Math.Atan(1);
                AngleBetweenTwoLines2D = theAngle;
                return AngleBetweenTwoLines2D;
            }
            else
            {
                // A dot product that rounds to zero at 4 decimals is snapped to exactly π/2
                // instead of a near value such as 1.57077.
                if (System.Math.Round(C1 * C4 + C2 * C5, 4) == 0)
                {
                    theAngle = 2 * System.Math.Atan(1);
                }
                AngleBetweenTwoLines2D = theAngle;
                return AngleBetweenTwoLines2D;
            }

        }

        [CommandMethod("LAY_WALK")]
        public void LAY_WALK()
        {
            SetToCurrrentDocument();
            // The trailing space ends the command string the same way Enter would.
            ThisDrawing.SendCommand("_Laywalk ");
        }

        /// <summary>
        /// Builds a DXF group-code filter that ANDs the layer (code 8) with an OR group of entity
        /// types (code 0). For {"LINE","ARC"} the five slots are 8/layer, -4/"&lt;Or", 0/LINE,
        /// 0/ARC, -4/"Or&gt;".
        /// </summary>
        public void QuickFilterMultipleEntitiesMultipleConditions(string[] ObjectNames, string LayerName, ref AcadSelectionSet ss)
        {
            // Three slots beyond the names hold the layer test and the two OR brackets.
            short[] filterType = new short[ObjectNames.Length  + 3];
            object[] filterData = new object[ObjectNames.Length  + 3];
            filterType[0] = 8;
            filterData[0] = LayerName;
            filterType[1] = -4;
            filterData[1] = "<Or";
            int i;
            for (i = 2; i <= ObjectNames.Length  - 1 + 2;i++)
            {
                filterType[i] = 0;
                filterData[i] = ObjectNames[i - 2];
            }
            // The index ObjectNames.Length + 2 is the last slot.
            filterType[ObjectNames.Length  - 1 + 3] = (short)-4;
            filterData[ObjectNames.Length  - 1 + 3] = "Or>";
            FilterOnScreen1(ref ss, filterType, filterData);
        }

        /// <summary>
        /// The COM call returns the minimum and maximum corners as variants, which are cast to
        /// double arrays of coordinates.
        /// </summary>
        private static void GetBoundingBox_AcadEntity(AcadEntity AEblock, out double[] sp, out double[] ep)
        {
            object sp1 = null;
            object ep1 = null;
            AEblock.GetBoundingBox(out sp1, out ep1);
            sp = (double[])sp1;
            ep = (double[])ep1;
        }

        /// <summary>
        /// Layers, colours and linetypes are parallel arrays, and index k of each describes the
        /// same layer, so all three must keep the same length and order.
        /// </summary>
        [CommandMethod("CREATE_LAYERS_CutFill")]
        public static void CREATE_LAYERS_CutFill()
        {
            string[] Layers = new string[6];
            string[] LineTypes = new string[6];
            Autodesk.AutoCAD.Colors.Color[] LayerColor = new Autodesk.AutoCAD.Colors.Color[6];
            Layers[0] = "Boundary";
            Layers[1] = "StationText";
            Layers[2] = "CenterLine";
            Layers[3] = "CrustObjects";
            Layers[4] = "TitleBlock";
            Layers[5] = "PGL_Text";
            LayerColor[0] = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
            LayerColor[1] = Autodesk.AutoCAD.Colors.Color.FromRgb(0, 255, 255);
            LayerColor[2] = Autodesk.AutoCAD.Colors.Color.FromRgb(0, 0, 255);
            LayerColor[3] = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0);
            LayerColor[4] = Autodesk.AutoCAD.Colors.Color.FromRgb(192, 192, 192);
            LayerColor[5] = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
            LineTypes[0] = "CONTINUOUS";
            LineTypes[1] = "CONTINUOUS";
            LineTypes[2] = "CENTER";
            LineTypes[3] =  "CONTINUOUS";
            LineTypes[4] = "CONTINUOUS";
            LineTypes[5] = "CONTINUOUS";
            // The message CreateLayer returns is shown to the user as is.
            string sMsg = CreateLayer(Layers, LayerColor, LineTypes);
            MessageBox.Show("Common LAYERS are created: " + System.Environment.NewLine + (sMsg));
          
        }
    
        [CommandMethod("StationTextToStationLayer")]
        public void StationTextToStationLayer()
        {
            SetToCurrrentDocument();
            object SelectedObject = null;

            string promptString = "Select TEXT type to push to 'StationText' LAYER!";
            ThisDrawing.Utility.GetEntity(out SelectedObject, out object PickedPoint, promptString);

            AcadSelectionSet SS_StationText = null;
            ThisDrawing.Application.ZoomAll();
            // The cast requires the picked object to be a single-line text entity; any other type
            // throws here.
            QuickFilterTextLayerStyleHeight((AcadText)SelectedObject, ref SS_StationText);
            try
            {
                // Layers.Item throws when the layer does not exist, and the catch then creates it
                // with a white continuous style.
                ThisDrawing.ActiveLayer = ThisDrawing.Layers.Item("StationText");
            }
            catch
            {
                Color LayerColorX = Color.FromRgb(255, 255, 255);
                CreateLayer("StationText", LayerColorX, "CONTINUOUS");
            }

            // Every item in the set is cast to AcadText, so the set must hold only text.
            foreach (AcadText ent in SS_StationText)
            {
                ent.Layer = "StationText";
            }

            MessageBox.Show("Station Text objects " + SS_StationText.Count + " (nos) moved to 'StationText' !");
        }

        /// <summary>
        /// Rebinds the shared objACAD and ThisDrawing fields to the active document, so a command
        /// acts on the drawing that is current when it runs.
        /// </summary>
        private static void SetToCurrrentDocument()
        {
            objACAD = (AcadApplication)Application.AcadApplication;
            ThisDrawing = objACAD.ActiveDocument;
        }

        [CommandMethod("CL_LineToCL_Layer")]
        public void CL_LineToCL_Layer()
        {
            SetToCurrrentDocument();
            MessageBox.Show("This feature is generally used to shift CENTER LINES to a Named Layer 'CenterLine'"+ "\n" + "If you have already a LAYER with Different NAME that contains the desired CENTER LINES, RENAME/MERGE that with Standard Layer 'CenterLines'" + "\n" +  "Remember the LAYER Name if the desired Objects reside on a Block Reference");
            try
            {
                ThisDrawing.ActiveLayer = ThisDrawing.Layers.Item("CenterLine");
            }
            catch
            {
                Color LayerColorX = new Autodesk.AutoCAD.Colors.Color();
                LayerColorX = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
                CreateLayer("CenterLine", LayerColorX, "CENTER");
            }

            // Ask to check the Coordinate of Origin - Bottom LEFT / TOP LEFT OR Bottom Right / Top Right

            BoundaryCheck();

            object SelectedObjectX = null;
            string promptString = "Select CENTER LINE OR its BLOCK REF PARENT!";
            MessageBox.Show(promptString.ToString());
            ThisDrawing.Utility.GetEntity(out SelectedObjectX, out object PickedPoint, promptString);
            AcadSelectionSet saveSelectionSet = null;
            AcadLine CreatedAcadLINE = null;
            // The ObjectName string picks the branch: block references are exploded by hand, plain
            // lines are re-layered, and any other type ends the command.
            if (((AcadEntity)SelectedObjectX).ObjectName == "AcDbBlockReference")
            {
                var ObjectInit = MessageBox.Show("Selected object is Block Reference! So need to enter LAYER NAME!" + "\n" +
                                                 " If you do not remember LAYER NAME click NO at the prompt before you can find the LAYER Name." + "\n" +
                                                 "Do you want to proceed?"
                                                 , "", MessageBoxButtons.YesNo);

                if (ObjectInit == DialogResult.No)
                {
                    return;
                }
                
                // The layer name is matched exactly against each entity's Layer inside the block
                // definition.
                string sLayerName = Interaction.InputBox("The Selected Object is 'BLOCK REFERENCE'!\nEnter Name of the LAYER housing the CENTER LINE to be extracted.", "CL", "", -1, -1);
                QuickFilterBlockRefsByBlock((AcadBlockReference)SelectedObjectX, ref saveSelectionSet);
                // No matching references ends the command without a message.
                if ((saveSelectionSet.Count) == 0)
                {
                    return;
                }
                foreach (AcadBlockReference BlockReference in saveSelectionSet)
                {
                    // Each reference of the picked block adds its own copies, so three references
                    // give three copies of every matching line.
                    if (BlockReference.Name == ((AcadBlockReference)SelectedObjectX).Name)
                    {
                        var ent = ThisDrawing.Blocks.Item(BlockReference.Name);

                        foreach (AcadEntity ent2 in ent)
                        {
                            if (ent2.Layer == sLayerName && ent2.ObjectName == "AcDbLine")
                            {
                                CreatedAcadLINE = ThisDrawing.ModelSpace.AddLine(((AcadLine)ent2).StartPoint, ((AcadLine)ent2).EndPoint);
                                double[] InsertionPointBR = (double[])BlockReference.InsertionPoint;
                                // The copy is moved by the insertion point minus the block origin.
                                // With origin (0,0,0) and insertion (100,50,0), a line from (2,3)
                                // to (10,3) lands at (102,53)–(110,53).
                                double[] OriginBase = (double[])ThisDrawing.Blocks.Item(BlockReference.Name).Origin;
                                CreatedAcadLINE.Move(OriginBase, InsertionPointBR);
                                CreatedAcadLINE.Layer = "CenterLine";
                                // Linetype, scale and weight are copied from the source line so
                                // the extracted center line looks the same.
                                CreatedAcadLINE.Linetype = ent2.Linetype;
                                CreatedAcadLINE.LinetypeScale = ent2.LinetypeScale;
                                CreatedAcadLINE.Lineweight = ent2.Lineweight;
                            }
                        }
                    }
                }
            }
            else if (((AcadEntity)SelectedObjectX).ObjectName == "AcDbLine")
            {
                CreatedAcadLINE = (AcadLine)SelectedObjectX;
                // The selection built from the picked line is moved to CenterLine in one loop.
                QuickFilterLineLayerTypeColor(CreatedAcadLINE, ref saveSelectionSet);
                foreach (AcadLine BlockReference in saveSelectionSet)
                {
                    BlockReference.Layer = "CenterLine";
                }
            }
            else
            {
                MessageBox.Show("Selected Object not processed. Approach Solution Provider to handle this!");
                return;
            }
            // In the block branch this count is the number of block references found, not the
            // number of lines created.
            MessageBox.Show("Center-Line objects " + saveSelectionSet.Count + " (nos) moved to 'CenterLine' layer!");
        }

        [CommandMethod("PGL_Text_to_File")]
        public void PGL_Text_to_File()
        {
            MessageBox.Show("This feature is generally used to shift PGL TEXT to a Named Layer 'PGL_Text'" + "\n" + "If you have already a LAYER with Different NAME that contains the desired PGL TEXT, RENAME/MERGE that with Standard Layer 'PGL_TEXT'" + "\n" + "Remember the LAYER Name if the desired Objects reside on a Block Reference");
            // Prep: Ensure Station and Lines are pushed to respective Layers
            var AgreementMsg = MessageBox.Show ("Use STATION and CENTER-LINE objects shifted to respective Layers" + "\n" +
"Use several Tool Commands to perform these operations"+ "\n" +
"If you have not done this step select NO at the prompt. " + "\n" +
"Do you wish to proceed?. ", "", MessageBoxButtons.YesNo) ;
            // Choosing No ends the command before anything in the drawing changes.
            if (AgreementMsg == DialogResult.No)
            {
                return;
            }

            // Ask to check the Coordinate of Origin - Bottom LEFT / TOP LEFT OR Bottom Right / Top Right
            BoundaryCheck();

            object SelectedObjectX = null;
            string promptString = "Select PGL TEXT Object type/Block Reference in which the Object is lying to push to a target layer 'PGL_TEXT';\nText Style and Text Height are set as criteria to shift";
            MessageBox.Show(promptString.ToString());

            AcadSelectionSet SS_TEXT2 = null;
            // IsBoundary, LLEFT and URIGHT are shared fields read after BoundaryCheck has run.
            if (IsBoundary)
            {
                ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT);
            }
            else
            {
                ThisDrawing.Application.ZoomAll();
            }
            // The picked text fills SS_TEXT2 with the matching text objects. The returned object
            // itself is not used afterwards.
            SelectedObjectX = GetValidatedEditorInput_GetEntity_AcadText(promptString, ref SS_TEXT2);
            SelectedObjectX = null;

            // Push to Text to PGL Text Layer
            try
            {
                ThisDrawing.ActiveLayer = ThisDrawing.Layers.Item("PGL_Text");
            }
            catch
            {
                Color LayerColorX = new Autodesk.AutoCAD.Colors.Color();
                LayerColorX = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
                // A missing PGL_Text layer is created white with the CENTER linetype.
                CreateLayer("PGL_Text", LayerColorX, "CENTER");
            }

            foreach (AcadText ent in SS_TEXT2)
            {
                ent.Layer = "PGL_Text";
            }
            SS_TEXT2 = null;

            // Check whether closed boundary exists - if so use selectionSet (Window or Crossing)! Alternately, use direct selection on Drawing
            var boundary = false;
            AcadSelectionSet SelectionSetAll = EnclosingBoundary(ref boundary);
            // When the flag comes back true, the command stops before any data is collected or
            // written.
            if (boundary)
            {
                return;
            }
            if (SelectionSetAll.Count == 0)
            {
                MessageBox.Show("No Objects to proceed, program exiting!");
                return;
            }
            MessageBox.Show("There are " + SelectionSetAll.Count + " Blocks / Objects to proceed, program reads all of them!");

            // Collect data to file
            Dictionary<string, string> pckvalPair = new Dictionary<string, string>();

            // Each enclosing object is searched separately for PGL text, station text and a center
            // line lying inside it.
            foreach (AcadEntity ent in SelectionSetAll)
            {
                // pick the desired station text of proper text style and height, using boundary, layer and the object type!

                AcadSelectionSet stationPLTXT = null;
                QuickSelect_ObjectBoundary("PGL_TEXT", "TEXT", ent, ref stationPLTXT, "SSTXT");

                AcadSelectionSet stationCH = null;
                QuickSelect_ObjectBoundary("StationText", "TEXT", ent, ref stationCH, "SSCH");

                AcadSelectionSet stationCL = null;
                QuickSelect_ObjectBoundary("CenterLine", "LINE", ent, ref stationCL, "SSCL");
                // Objects that lack any of the three are skipped without a message. Only the first
                // station text and the first center line are used.
                if (stationCH.Count != 0 && stationCL.Count != 0 && stationPLTXT.Count != 0)
                {
                    double[] prt = null;

                    AcadLine CL = (AcadLine)stationCL.Item(0);
                    // A temporary circle of radius 1 drawing unit at the center line's start point
                    // marks where the PGL text must lie.
                    AcadCircle CRCL = (AcadCircle)ThisDrawing.ModelSpace.AddCircle(CL.StartPoint, 1);
                    foreach (AcadText PLText in stationPLTXT)
                    {
                        // IntersectWith returns x,y,z triples in a flat array.
                        prt = (double[])PLText.IntersectWith(CRCL, AcExtendOption.acExtendNone);
                        // One intersection gives 3 values and two give 6, so a length above 2
                        // means the text meets the circle. The first such text is taken.
                        if (prt.Length > 2)
                        {
                            // When two enclosing objects carry the same station text, the later
                            // one replaces the earlier entry.
                            pckvalPair[((AcadText)stationCH.Item(0)).TextString.ToString()] = PLText.TextString.ToString();
                            break;
                        }
                    }
                    // The temporary circle is deleted before moving on to the next object, so it
                    // does not stay in model space.
                    CRCL.Delete();
                    // prt keeps the result of the last text tested, so an empty array here means
                    // no PGL text touched the circle.
                    if (prt == null || prt.Length <= 2)
                    {
                        MessageBox.Show("PGL text is missing/far-away from center-line at STATION: " + ((AcadText)stationCH.Item(0)).TextString.ToString());
                    }
                }
            }

            // Save the collected data to a string array and output to file named PGL_Text.CSV
            string pckvalPairEXPORT = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PGL_Text.csv");
            // The default path in My Documents is passed in, and the returned path is the one
            // actually written.
            pckvalPairEXPORT = FileSaveLocationCSV(ref pckvalPairEXPORT);
            // Opening in append mode keeps earlier rows, so running the command twice writes each
            // station twice.
            using (StreamWriter outputFileReport = new StreamWriter(pckvalPairEXPORT, true))
            {
                foreach (KeyValuePair<string, string> de in pckvalPair)
                {
                    // Values are written without quoting, so a comma inside a station or PGL
                    // string adds an extra column.
                    outputFileReport.WriteLine(de.Key + "," + de.Value);
                }
            }
            pckvalPair = null;
            MessageBox.Show("PGL Text written to file at :" + pckvalPairEXPORT);
        }
    }
}

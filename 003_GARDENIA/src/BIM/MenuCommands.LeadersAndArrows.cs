using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Xaec = Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using CadSelectors = Autodesk.AutoCAD.EditorInput;

using AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadWindows = System.Windows;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using myMenu = GARDENIA.BIM.MenuCommands;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        #region "SELECT COMBO BASED OPTIONS"
        private static string acDimStyles()
        {
            //Create a list to hold selection and add it to SelectList.
            List<string> ChoiceList = new List<string>();

            foreach (AcadDimStyle stl in ThisDrawing.DimStyles)
            {
                ChoiceList.Add( stl.Name);
            }

            // The dialog opens with the first item preselected.
            SelectList choose = new SelectList(ChoiceList, "Select Dimension Style Option", 0);
            if (choose.ShowDialog() == DialogResult.Cancel)
                return null;

            // Only the chosen style name is returned. Null tells the caller the user cancelled.
            string MyResult = choose.SelectedValue;
            return MyResult;
        }

        private static int acControlPoints()
        {
            List<string> ChoiceList = new List<string>();
            ChoiceList.AddRange(new string[] { "Dimension SBP to SBP", "Dimension Toe to Toe", "Dimension SBP to Toe" });
            SelectList choose = new SelectList(ChoiceList, "Select Text Style Option", 0);
            if (choose.ShowDialog() == DialogResult.Cancel)
                return 0;

            int Result = 00;
            string MyResult = choose.SelectedValue;
            switch (MyResult)
            {
                // Each choice returns a distinct code for callers. Zero means the dialog was
                // cancelled or the text matched no case.
                case "Dimension SBP to SBP": Result = 55; break;
                case "Dimension Toe to Toe": Result = 77; break;
                case "Dimension SBP to Toe": Result = 57; break;
            }
            return Result;
        }

        #endregion
        /// <summary>
        /// This routine can be used to insert text based on a selection set of Polylines
        /// </summary>
        /// <param name="ss">Selection set of Polylines</param>
        /// <param name="leaderAngle">Angle at which the leader should be inserted</param>
        /// <param name="leaderStyle">Text style for the text to be inserted at the end of the leader</param>
        /// <param name="leaderLength">Length of the leader from the original point of the Polyline</param>
        /// <param name="textHeight">Height of the text to be inserted at the end of the leader</param>
        /// <param name="textAngle">Rotation of the leader text.</param>
        /// <param name="i">the index for the polyline coordinates to get the first vertex on the polyline.</param>
        private void AddLeaders(AcadSelectionSet ss, string entiName, double leaderAngle, string leaderStyle, double leaderLength, double textHeight, double textAngle, int i)
        {
            foreach (AcadLWPolyline ent in ss)
            {
                double[] ptCoords = (double[])ent.Coordinates;

                double angleRad = leaderAngle;
                double[] pts;
                if (entiName.EndsWith("L"))
                {
                    // The left side subtracts the cosine term so the leader points away from the
                    // centre. The right side adds it.
                    pts = new double[] { ptCoords[i], ptCoords[i + 1], 0, ptCoords[i] - leaderLength * Math.Cos(angleRad), ptCoords[i + 1] + leaderLength * Math.Sin(angleRad), 0 };
                }
                else
                {
                    pts = new double[] { ptCoords[i], ptCoords[i + 1], 0, ptCoords[i] + leaderLength * Math.Cos(angleRad), ptCoords[i + 1] + leaderLength * Math.Sin(angleRad), 0 };
                }

                int objId = 0;
                AcadMLeader objOML = ThisDrawing.ModelSpace.AddMLeader(pts, out objId);
                // X of the vertex is labelled as the offset and Y as the level.
                objOML.TextString = "O: " + ptCoords[i].ToString("#0.000") + "\nL: " + ptCoords[i + 1].ToString("#0.000");
                objOML.TextStyleName = leaderStyle;
                objOML.TextHeight = textHeight;
                // The text rotation is passed straight through, so the caller must supply it in
                // radians.
                objOML.TextRotation = textAngle;
                objOML.TextRightAttachmentType = AcTextAttachmentType.acAttachmentBottomOfTop;
                objOML.TextLeftAttachmentType = AcTextAttachmentType.acAttachmentBottomOfTop;
                objOML.Layer = ent.Layer;
            }
        }

        /// <summary>
        /// This routine can be used tin insert text based on a selection set of Polylines. This kind of text selection will be a mirror image of the Add Leader;s. This is needed for inserting text on the left cut fill layer.
        /// </summary>
        /// <param name="ss">Selection set of Polylines</param>
        /// <param name="leaderAngle">Angle at which the leader should be inserted</param>
        /// <param name="leaderStyle">Text style for the text to be inserted at the end of the leader</param>
        /// <param name="leaderLength">Length of the leader from the original point of the Polyline</param>
        /// <param name="textHeight">Height of the text to be inserted at the end of the leader</param>
        /// <param name="textAngle">Rotation of the leader text.</param>
        /// <param name="i">the index for the polyline coordinates to get the first vertex on the polyline.</param>
        private void AddLeadersForNCC(AcadSelectionSet ss, string entiName, double leaderAngle, string leaderStyle, double leaderLength, double textHeight, double textAngle, int i)
        {
            foreach (AcadLWPolyline ent in ss)
            {
                // Failures are swallowed for each polyline, so one bad polyline does not stop the
                // rest of the set from being labelled.
                try
                {
                    double[] ptCoords = (double[])ent.Coordinates;

                    double angleRad = leaderAngle;
                    double[] pts = new double[] { ptCoords[i], ptCoords[i + 1], 0, ptCoords[i] + leaderLength * Math.Cos(angleRad), ptCoords[i + 1] + leaderLength * Math.Sin(angleRad), 0 };

                    int objId = 0;
                    AcadMLeader objOML = ThisDrawing.ModelSpace.AddMLeader(pts, out objId);
                    objOML.TextString = "Off: " + ptCoords[i].ToString("#0.000") + "\nLvl: " + ptCoords[i + 1].ToString("#0.000");
                    objOML.TextStyleName = leaderStyle;
                    objOML.TextHeight = textHeight;
                    objOML.TextRotation = textAngle;
                    objOML.TextRightAttachmentType = AcTextAttachmentType.acAttachmentBottomOfTopLine;
                    objOML.TextLeftAttachmentType = AcTextAttachmentType.acAttachmentBottomOfTopLine;
                    objOML.Layer = ent.Layer;

                    // The leader is built pointing right and then mirrored for left-side
                    // polylines, instead of computing a left-pointing leader directly.
                    if (entiName.EndsWith("L"))
                    {
                        this.MirrorLeaders(objOML);
                    }
                }
                catch { }
            }
        }

        public void MirrorLeaders(AcadMLeader objOML)
        {
            // Define mirror axis

            double[] point1 = new double[3];
            double[] point2 = new double[3];

            AcadMLeader objResult;

            double[] ptLeader = (double[])objOML.GetLeaderLineVertices(0);

            point1[0] = ptLeader[0];
            point1[1] = ptLeader[1];
            point1[2] = ptLeader[2];

            point2[0] = point1[0];
            // Any nonzero Y step gives the same vertical axis. The +1 only needs to make the two
            // points distinct.
            point2[1] = point1[1] + 1;
            point2[2] = point1[2];

            // Mirror about a vertical line through the first leader vertex. Mirror leaves the
            // source in place, so the original is deleted next and only the mirrored copy remains.
            objResult = (AcadMLeader)objOML.Mirror(point1, point2);
            objOML.Delete();
        }

        public void DIMLeaders_old()
        {
            bool err = false;
            string entiName = "AECCUTFILL";

            try
            {
                AcadSelectionSet selSet = null;

                string selectPoly = "Pick CutFill Program generated Polyline! ";
                AcadLWPolyline poly = null;

                //Get the Validated AcadLWPoly here..
                poly = GetValidatedEditorInput_GetEntity_AcadLWPoly(selectPoly);
                if (poly == null)
                    return;

                //Get the Polylines of the same XData that need to be changed!
                object XDataType;
                object XDataValue;
                ((IAcadLWPolyline)poly).GetXData(entiName, out XDataType, out XDataValue);
                string valueForXData = "";
                Object[] xDataVals = (Object[])XDataValue;

                //Set the name for the layer based on Look up here...
                try
                {
                    // Index 2 of the XData values holds the label that selects matching polylines.
                    // If the value is absent, the command stops with a message.
                    valueForXData = xDataVals[2].ToString();
                }
                catch
                {
                    MessageBox.Show("The Object Does not carry X-Data to retrieve!");
                    return;
                }

                double chainage = 0;
                double[] param = new double[3];

                selSet = FilterXDataEntities(entiName, valueForXData);

                double[] ptCoords = (double[])((AcadLWPolyline)selSet.Item(0)).Coordinates;
                int coordsLength = ptCoords.Length / 2;

                // This portion is needed to pick the point from the polyline and insert the leader at that point! 
                double defLngt = 2.0;
                double defLhlf = 0.40;

                // The default shown in the box is the vertex count, which is the last node. A
                // cancelled or non-numeric entry makes int.Parse throw, and that goes to the log.
                int pointPickIndex = int.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter Node Point to set Leader!", "GARDENIA CutFill", coordsLength.ToString(), -1, -1));
                // Node numbers are 1-based, while Coordinates is a flat X,Y array, so node n maps
                // to X at 2n-2 and Y at the next index. For example, node 3 becomes index 4, with
                // Y at index 5.
                pointPickIndex = pointPickIndex * 2 - 2;

                //Now once we have the instance here we could create the corresponding instances here...
                foreach (AcadLWPolyline ent in selSet)
                {
                    GetXDataGARDENIA((AcadEntity)ent, out valueForXData, out chainage, out param);
                    double[] ptCoord = (double[])ent.Coordinates;

                    // Get the angle at which the leader needs to be pointed at
                    double angleRad = Math.Atan(1.0); // 45 degree as default. 

                    double[] pts;
                    // The side is decided from each polyline's own XData label, not from the
                    // picked polyline.
                    if (valueForXData.EndsWith("L"))
                    {
                        pts = new double[] { ptCoord[pointPickIndex], ptCoord[pointPickIndex + 1], 0, ptCoord[pointPickIndex] - defLngt * Math.Cos(angleRad), ptCoord[pointPickIndex + 1] + defLngt * Math.Sin(angleRad), 0 };
                    }
                    else
                    {
                        pts = new double[] { ptCoord[pointPickIndex], ptCoord[pointPickIndex + 1], 0, ptCoord[pointPickIndex] + defLngt * Math.Cos(angleRad), ptCoord[pointPickIndex + 1] + defLngt * Math.Sin(angleRad), 0 };
                    }

                    int objId = 0;
                    AcadMLeader objOML = ThisDrawing.ModelSpace.AddMLeader(pts, out objId);
                    objOML.TextString = ptCoord[pointPickIndex + 1].ToString("#0.000") + "\n" + ptCoord[pointPickIndex].ToString("#0.000");
                    objOML.TextStyleName = "Standard";
                    objOML.TextLeftAttachmentType = AcTextAttachmentType.acAttachmentMiddle;
                    objOML.Layer = ent.Layer;
                }
            }
            catch (System.Exception ex)
            {
                err = true;
                // The log is opened in append mode, so earlier entries are kept.
                using (StreamWriter logFile = new StreamWriter(ErrorLogPath, true))
                {
                    logFile.WriteLine(DateTime.Now.ToLongDateString());
                    logFile.WriteLine("Layer: ");
                    logFile.WriteLine(ex.ToString());
                    logFile.WriteLine(ex.TargetSite);
                    logFile.WriteLine(ex.Source);
                }

            }

            // The final message only reports whether an exception was logged, not how many leaders
            // were placed.
            if (err)
                System.Windows.Forms.MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                System.Windows.Forms.MessageBox.Show("Done!");

        }

        public void Add_Arrow()
        {
            double[] pts = new double[6];
            double defLngt = 0;
            defLngt = 0.5;
            double angRad = 0;
            pts[0] = 4;
            pts[1] = 1;
            pts[2] = 0;
            // This angle is in radians, about 5 degrees. The same value sets both the leader end
            // point and the text rotation.
            angRad = 0.08722222222222223;
            pts[3] = 4 + defLngt;
            pts[4] = 1 + defLngt * Math.Sin(angRad);
            pts[5] = 0d;

            int objIdleader = 0;
            AcadMLeader objOMLpcl3d = ThisDrawing.ModelSpace.AddMLeader(pts, out objIdleader);
            objOMLpcl3d.TextString = "-2.000%";
            objOMLpcl3d.TextLeftAttachmentType = AcTextAttachmentType.acAttachmentBottomLine;
            objOMLpcl3d.LandingGap = 0;
            objOMLpcl3d.DoglegLength = 0;
            objOMLpcl3d.TextLineSpacingDistance = 0.1;
            objOMLpcl3d.TextRotation = angRad;
        }

        /// <summary>
        /// Method for calling the DimArrows routine
        /// </summary>        
        [CommandMethod("DimArrows")]
        public void DimArrows()
        {
            DimArrows(false);
        }

        public void DimArrows(bool IsAuto)
        {
            string string1 = "";
            // Each value returned is a layer key used to find the left and right crust polylines
            // for that layer.
            List<double> lyrs = LayerFirstOnRestOffCustom(ref string1);
            DimArrows(IsAuto, lyrs);
        }

        public void DimArrows(bool IsAuto, List<double> lyrs)
        {
            string ch = "";
            if (!IsAuto)
            {
                // Pressing OK in the dialog only gates the command. Settings are still read from
                // the saved row below.
                AutoDimensions autoDims = new AutoDimensions(3);
                if (autoDims.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                ch = "";
            }

            //Get the values from the Xml file for the length, height and style
            if (xmlDataSet.DimArrows.Rows.Count == 0)
            {
                // Seed a default row when nothing is saved, so that Rows[0] below always exists.
                xmlDataSet.DimArrows.AddDimArrowsRow(1, 0, 2, 0.5, 0, "2", "Standard", 1, "Slope%");
            }

            //String only one row will have the values details
            DimSettings.DimArrowsRow arrows = (DimSettings.DimArrowsRow)xmlDataSet.DimArrows.Rows[0];
            string bothLeftRight = "";
            // IsBothDirsID maps 0, 1 and 2 to both sides, left and right. Any other value leaves
            // the string empty, and the switch default then skips every layer.
            if (arrows.IsBothDirsID == 0)
                bothLeftRight = "BOTH";
            else if (arrows.IsBothDirsID == 1)
                bothLeftRight = "LEFT";
            else if (arrows.IsBothDirsID == 2)
                bothLeftRight = "RIGHT";

            bool err = false;

            try
            {
                AcadSelectionSet selSet = null;

                double cLngth, cHght;

                cLngth = arrows.Length;
                cHght = arrows.Heigth;
                string cStyle = arrows.StyleVal;
                // A missing style aborts before any arrow is drawn, without the completion
                // message.
                if (cStyle == null)
                    return;
                string cSlopeFormat = arrows.SlopeFormat;

                double[] ptCoords = null;
                int coordsLength = 0;
                int pointPickIndex = 0;
                AcadSelectionSet SelRight = null;
                string[] split = "".Split();
                string param = "";

                foreach (double o in lyrs)
                {
                    double v = (double)o;
                    // The layer value is formatted to three decimals because it is used as the
                    // XData match key. A different format would select nothing.
                    ch = v.ToString("#0.000");
                    switch (bothLeftRight)
                    {
                        case "LEFT":
                            selSet = FilterXDataEntities("AECCUTFILL", "CrustTopL", ch);
                            // Item(0) on an empty selection throws. That is caught below and
                            // logged, which stops the remaining layers.
                            ptCoords = (double[])((AcadLWPolyline)selSet.Item(0)).Coordinates;
                            coordsLength = ptCoords.Length / 2;
                            param = arrows.NodeVal;
                            split = param.Split(',');
                            foreach (string item in split)
                            {
                                pointPickIndex = int.Parse(item);
                                // Node 0 would map to index -2. The return ends the whole command,
                                // so no completion message is shown and arrows already placed stay
                                // in the drawing.
                                if (pointPickIndex == 0)
                                {
                                    System.Windows.Forms.MessageBox.Show("0 Node NOT Allowed. Instead use 1 for the FIRST NODE!");
                                    return;
                                }
                                pointPickIndex = (pointPickIndex * 2) - 2;
                                SetArrows(selSet, "CrustTopL", cLngth, cHght, pointPickIndex, cStyle, cSlopeFormat);
                            }
                            break;
                        case "RIGHT":
                            SelRight = FilterXDataEntities("AECCUTFILL", "CrustTopR", ch);
                            ptCoords = (double[])((AcadLWPolyline)SelRight.Item(0)).Coordinates;
                            coordsLength = ptCoords.Length / 2;
                            param = arrows.NodeVal;
                            split = param.Split(',');
                            foreach (string item in split)
                            {
                                pointPickIndex = int.Parse(item);
                                if (pointPickIndex == 0)
                                {
                                    System.Windows.Forms.MessageBox.Show("0 Node NOT Allowed. Instead use 1 for the FIRST NODE!");
                                    return;
                                }
                                pointPickIndex = (pointPickIndex * 2) - 2;
                                SetArrows(SelRight, "CrustTopR", cLngth, cHght, pointPickIndex, cStyle, cSlopeFormat);
                            }
                            break;
                        case "BOTH":
                            selSet = FilterXDataEntities("AECCUTFILL", "CrustTopL", ch);
                            ptCoords = (double[])((AcadLWPolyline)selSet.Item(0)).Coordinates;
                            coordsLength = ptCoords.Length / 2;
                            param = arrows.NodeVal;
                            split = param.Split(',');
                            foreach (string item in split)
                            {
                                pointPickIndex = int.Parse(item);
                                if (pointPickIndex == 0)
                                {
                                    System.Windows.Forms.MessageBox.Show("0 Node NOT Allowed. Instead use 1 for the FIRST NODE!");
                                    return;
                                }
                                pointPickIndex = (pointPickIndex * 2) - 2;
                                SetArrows(selSet, "CrustTopL", cLngth, cHght, pointPickIndex, cStyle, cSlopeFormat);
                            }

                            SelRight = FilterXDataEntities("AECCUTFILL", "CrustTopR", ch);
                            // The node list parsed for the left side is reused for the right side,
                            // so both sides get the same node numbers.
                            foreach (string item in split)
                            {
                                pointPickIndex = int.Parse(item);
                                if (pointPickIndex == 0)
                                {
                                    System.Windows.Forms.MessageBox.Show("0 Node NOT Allowed. Instead use 1 for the FIRST NODE!");
                                    return;
                                }
                                pointPickIndex = (pointPickIndex * 2) - 2;
                                SetArrows(SelRight, "CrustTopR", cLngth, cHght, pointPickIndex, cStyle, cSlopeFormat);
                            }

                            break;
                        default:
                            continue;
                    }
                }
            }
            catch (System.Exception ex)
            {
                err = true;
                using (StreamWriter logFile = new StreamWriter(ErrorLogPath, true))
                {
                    logFile.WriteLine(DateTime.Now.ToLongDateString());
                    logFile.WriteLine("Layer: ");
                    logFile.WriteLine(ex.ToString());
                    logFile.WriteLine(ex.TargetSite);
                    logFile.WriteLine(ex.Source);
                }
            }

            if (err)
                System.Windows.Forms.MessageBox.Show("Done with errors! Check Log File at " + ErrorLogPath);
            else
                System.Windows.Forms.MessageBox.Show("Arrows are designated locations are inserted with details!");

        }

        /// <summary>
        /// This routine can be used to insert text based on a selection set of Polylines
        /// </summary>
        /// <param name="ss">Selection set of Polylines</param>
        /// <param name="leaderLength">Length of the leader from the original point of the Polyline</param>
        /// <param name="textHeight">Height of the text to be inserted at the end of the leader</param>
        /// <param name="i">the index for the polyline coordinates to get the first vertex on the polyline.</param>
        private void SetArrows_Old(AcadSelectionSet ss, string entiName, double leaderLength, double textHeight, int i, string Style)
        {
            foreach (AcadLWPolyline ent in ss)
            {
                string xdataLabel = "";
                double chainage;
                double[] param;
                GetXDataGARDENIA((AcadEntity)ent, out xdataLabel, out chainage, out param);

                double[] ptCoords = (double[])ent.Coordinates;

                //Populate the precious coordinates to be used for starting and end points of arrows.
                double[] pt1 = new double[3] { ptCoords[0], ptCoords[1] - chainage, 0 };
                double[] pt2 = new double[3] { 0, 0, 0 };

                //Get the angle here!
                double x = 0;
                double y = 0;
                x = ptCoords[i + 3] - ptCoords[i + 1];
                y = ptCoords[i] - ptCoords[i + 2];
                // The grade is rounded to three decimals before it is formatted as a percentage.
                double theta = Math.Round(x / y, 3);

                double defLngt = leaderLength;

                if (entiName.EndsWith("L"))
                {
                    pt2 = new double[3] { ptCoords[i] - defLngt, ptCoords[i + 1] + textHeight / 2, 0 };
                }
                else
                {
                    pt2 = new double[3] { ptCoords[i] + defLngt, ptCoords[i + 1] + textHeight / 2, 0 };
                }

                double[] pts = new double[6];
                double angRad = 0;
                pts[0] = pt2[0];
                pts[1] = pt2[1];
                pts[2] = pt2[2];
                angRad = Math.Atan(x / y);

                if (entiName.EndsWith("R"))
                {
                    // The right side negates the grade and builds the leader toward the centre,
                    // the opposite of the left side.
                    theta = -theta;
                    pts[3] = pt2[0] - defLngt;
                    pts[4] = pt2[1] + defLngt * Math.Sin(angRad);
                }
                else
                {
                    pts[3] = pt2[0] + defLngt;
                    pts[4] = pt2[1] - defLngt * Math.Sin(angRad);
                }
                pts[5] = pt2[2];

                int objIdleader = 0;
                AcadMLeader objOMLpcl3d = ThisDrawing.ModelSpace.AddMLeader(pts, out objIdleader);
                objOMLpcl3d.DoglegLength = 0;
                AcadText objLabel = null;

                //if slope is negative the text have to rotated as +ve 
                if (entiName.EndsWith("R"))
                {
                    pt2[0] = pt2[0] - defLngt;
                    pt2[1] = pt2[1] + defLngt * Math.Sin(angRad) + textHeight / 2;
                    objLabel = ThisDrawing.ModelSpace.AddText(theta.ToString("#0.0%"), pt2, textHeight);

                    objLabel.Rotation = -angRad;
                }
                else
                {
                    pt2[1] = pt2[1] + textHeight / 2;
                    objLabel = ThisDrawing.ModelSpace.AddText(theta.ToString("#0.0%"), pt2, textHeight);
                    // A positive grade flips the text rotation so the label does not read upside
                    // down along the arrow.
                    if (theta > 0)
                        angRad = -angRad;

                    objLabel.Rotation = angRad;
                }

                objLabel.StyleName = Style;

                objOMLpcl3d.Layer = ent.Layer;

                objLabel.Layer = ent.Layer;
            }
        }

        /// <summary>
        /// This routine can be used to insert text based on a selection set of Polylines
        /// </summary>
        /// <param name="ss">Selection set of Polylines</param>
        /// <param name="leaderLength">Length of the leader from the original point of the Polyline</param>
        /// <param name="textHeight">Height of the text to be inserted at the end of the leader</param>
        /// <param name="i">the index for the polyline coordinates to get the first vertex on the polyline.</param>
        private void SetArrows(AcadSelectionSet ss, string entiName, double leaderLength, double textHeight, int i, string Style, string slopeFormat)
        {
            foreach (AcadLWPolyline ent in ss)
            {
                //The following three lines Here we get the chainage, xdata label and the crown width parameters from the existing object
                string xdataLabel = "";
                double chainage;
                double[] param;
                GetXDataGARDENIA((AcadEntity)ent, out xdataLabel, out chainage, out param);

                double[] ptCoords = (double[])ent.Coordinates;

                //Correction for Point Pick here
                int notPts = i;
                // Clamp the index so that notPts+3 stays inside the array. Length-4 is the X of
                // the second-last vertex. For example, with 5 vertices (Length 10), any larger
                // pick becomes 6, and indexes 6 to 9 are read. A pick past the end therefore
                // labels the last segment.
                if ((ptCoords.Length - 4) < i)
                { notPts = ptCoords.Length - 4; }
                //End of correction here

                //
                //Define the first and second points as HOrizontal and Vertical Dimensions.
                //
                double[] pt1 = new double[3] { 0, 0, 0 };
                double[] pt2 = new double[3] { 0, 0, 0 };

                //Get the deltas between the horiozontal and vertical dimensions
                double x = 0, y = 0;
                // x is the level difference and y is the offset difference between the picked
                // vertex and the next one. x/y is the segment grade, rise over run. For example, a
                // level drop of 0.02 over an offset of 1 gives -0.02, which is printed as
                // "-2.000%".
                x = ptCoords[notPts + 1] - ptCoords[notPts + 3];
                y = ptCoords[notPts] - ptCoords[notPts + 2];
                double theta = x / y;

                double defLngt = leaderLength;

                if (entiName.EndsWith("L"))
                {
                    pt1 = new double[3] { ptCoords[notPts] - defLngt, ptCoords[notPts + 1], 0 };
                    pt2 = new double[3] { ptCoords[notPts], ptCoords[notPts + 1], 0 };
                }
                else
                {
                    pt1 = new double[3] { ptCoords[notPts] + defLngt, ptCoords[notPts + 1], 0 };
                    pt2 = new double[3] { ptCoords[notPts], ptCoords[notPts + 1], 0 };
                }

                double[] pts = null;
                pts = new double[6] { pt1[0], pt1[1], pt1[2], pt2[0], pt2[1], pt2[2] };

                //Calculate the angle so that the text rotation, arrow rotation and the move can be incorporadted.
                double angRad = Math.Atan(x / y);

                //Get the mleader from the two points obtained by delta
                int objIdleader = 0;
                AcadMLeader objOMLpcl3d = ThisDrawing.ModelSpace.AddMLeader(pts, out objIdleader);
                objOMLpcl3d.DoglegLength = 0;

                //Change the rotations and movements after the initial insert to make sure it is location independeet and orientation independent.
                double[] txtStart = null;
                if (entiName.EndsWith("L"))
                {
                    // Shift the tail outward by half the text height along the run, and up by the
                    // same amount, so the arrow clears the label.
                    txtStart = new double[3] { pt1[0] - textHeight / 2 * Math.Cos(angRad), pt1[1] + textHeight / 2, pt1[2] };
                }
                else
                {
                    txtStart = new double[3] { pt1[0] + textHeight / 2 * Math.Cos(angRad), pt1[1] + textHeight / 2, pt1[2] };
                }

                // Move first and then rotate about pt2, the polyline vertex, so the arrow head
                // stays on the vertex while the shaft follows the segment grade.
                objOMLpcl3d.Move(pt1, txtStart);
                objOMLpcl3d.Rotate(pt2, angRad);

                // The arrow is forced to yellow whatever its layer colour, while the label text
                // takes the layer colour.
                objOMLpcl3d.color = ACAD_COLOR.acYellow;
                objOMLpcl3d.Layer = ent.Layer;

                //Now for the text..
                double[] dimEnts = (double[])objOMLpcl3d.GetLeaderLineVertices(0);
                AcadText objLabel = null;
                if (entiName.EndsWith("L"))
                {
                    // On the left side the sign is flipped so the printed grade reads outward from
                    // the centre, mirroring the right side.
                    theta = -theta;

                    pt1[0] = dimEnts[0];
                    pt1[1] = dimEnts[1] + textHeight / 4;
                    pt1[2] = dimEnts[2];
                    if (slopeFormat == "Slope%")
                        objLabel = ThisDrawing.ModelSpace.AddText(theta.ToString("#0.000%"), pt1, textHeight);
                    else
                        objLabel = ThisDrawing.ModelSpace.AddText(Math.Abs(1 / theta).ToString("#0.000") + "H:1V", pt1, textHeight);

                    objLabel.Rotation = angRad;
                }
                else
                {
                    pt2[0] = dimEnts[3];
                    pt2[1] = dimEnts[4] + textHeight / 4;
                    pt2[2] = dimEnts[5];
                    if (slopeFormat == "Slope%")
                        objLabel = ThisDrawing.ModelSpace.AddText(theta.ToString("#0.000%"), pt2, textHeight);
                    else
                        objLabel = ThisDrawing.ModelSpace.AddText(Math.Abs(1 / theta).ToString("#0.000") + "H:1V", pt2, textHeight);

                    objLabel.Rotation = angRad;
                }

                objLabel.StyleName = Style;
                objLabel.Layer = ent.Layer;
            }
        }
    }
}

/*
 * Selects drawing objects of a given layer and type inside another entity's bounding box, using
 * named AutoCAD COM selection sets. When nothing is found, a temporary rectangle flags the area
 * and a message names the layer. Shared static state (ThisDrawing, IsBoundary, LLEFT, URIGHT,
 * ByPL) ties these helpers to the boundary commands: RefreshBoundary resets it, and the selection
 * helpers zoom to the stored window when a boundary is set. ExtractCL copies a centreline from
 * block definitions into model space, and CreateErrorLogFile writes an empty log beside the
 * drawing. VergeIdentification gathers verge inputs and then runs the dimension selection over
 * each entity of the enclosing boundary set.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Hashtable = System.Collections.Hashtable;

using Autodesk.AutoCAD;
using Autodesk.AutoCAD.Runtime;
using AutoCAD;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        #region Local Functions

        /// <summary>
        /// Window-selects objects of one type on one layer that lie inside AE's bounding box into
        /// the selection set named SSN, returned through sstd. Group code 8 filters by layer and
        /// group code 0 by entity type, and both must match.
        /// </summary>
        private static void QuickSelect_ObjectBoundary(string layerName, string objectName, AcadEntity AE, ref AcadSelectionSet sstd, string SSN)
        {
            object boundingbox_lowerleft;
            object boundingbox_upperright;

            // GetBoundingBox returns the two corners as boxed double arrays of X, Y, Z.
            AE.GetBoundingBox(out boundingbox_lowerleft, out boundingbox_upperright);

            sstd = null;

            // SelectionSets.Add fails when the name is already in use, so any old set of that name
            // is deleted first; the empty catch covers the case where none exists.
            try
            {
                ThisDrawing.SelectionSets.Item(SSN).Delete();
            }
            catch
            {
            }

            sstd = ThisDrawing.SelectionSets.Add(SSN);

            short[] FilterType = new short[2];
            object[] FilterData = new object[2];

            FilterType[0] = 8;
            FilterData[0] = layerName;

            FilterType[1] = 0;
            FilterData[1] = objectName;

            object Ftype = FilterType;
            object Fdata = FilterData;

            ((double[])boundingbox_lowerleft)[2] = 0d;
            ((double[])boundingbox_upperright)[2] = 0d;

            // The corners are flattened to Z = 0 in place, so LLP and URP refer to the same
            // flattened arrays.
            double[] LLP = (double[])boundingbox_lowerleft;
            double[] URP = (double[])boundingbox_upperright;

            // With a boundary set, the view is zoomed to the stored LLEFT/URIGHT window, otherwise
            // to the whole drawing; the zoom comes before Select so the window lies in the current
            // view.
            if (IsBoundary)
                ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT);
            else
                ThisDrawing.Application.ZoomAll();

            sstd.Select(AcSelect.acSelectionSetWindow, LLP, URP, Ftype, Fdata);

            // An empty result is reported to the user, and sstd is still returned holding no
            // objects.
            if (sstd.Count == 0)
            {
                NullSelectionPrompt(layerName, LLP, URP, true);
            }
        }

        /// <summary>
        /// Shows where an empty selection looked. A temporary closed yellow rectangle over minPt to
        /// maxPt, drawn heavy with lineweight display on, stays visible until the message box is
        /// closed and is then deleted. Nothing happens when Show is false.
        /// </summary>
        private static void NullSelectionPrompt(string layerName,
                                                double[] minPt,
                                                double[] maxPt,
                                                bool Show)
        {
            if (Show)
            {
                AcadLWPolyline tempPL = checkAutoCADEditorforBoundary(minPt, maxPt);
                tempPL.color = ACAD_COLOR.acYellow;
                tempPL.Closed = true;
                tempPL.Lineweight = ACAD_LWEIGHT.acLnWt211;
                // Lineweight display stays on after the rectangle is deleted.
                ThisDrawing.Preferences.LineWeightDisplay = true;

                ThisDrawing.Application.Update();

                MessageBox.Show("No objects under defined boundary in layer >> " +
                                layerName);

                tempPL.Delete();
            }
        }
        /// <summary>
        /// Works like the first overload, but the filter matches lightweight polylines on layerName
        /// whose group 70 flags value equals 1, the closed bit.
        /// </summary>
        private static void QuickSelect_ObjectBoundary(string layerName, string objectName, AcadEntity AE,
                                ref AcadSelectionSet sstd, string SSN, bool PolyClosed)
        {
            object boundingbox_lowerleft;
            object boundingbox_upperright;

            AE.GetBoundingBox(out boundingbox_lowerleft, out boundingbox_upperright);

            sstd = null;

            try
            {
                ThisDrawing.SelectionSets.Item(SSN).Delete();
            }
            catch
            {
            }

            sstd = ThisDrawing.SelectionSets.Add(SSN);

            short[] FilterType = new short[3];
            object[] FilterData = new object[3];

            FilterType[0] = 0;
            FilterData[0] = "LWPOLYLINE";
            FilterType[1] = 8;
            FilterData[1] = layerName;
            FilterType[2] = 70;
            FilterData[2] = 1;

            ((double[])boundingbox_lowerleft)[2] = 0d;
            ((double[])boundingbox_upperright)[2] = 0d;

            double[] LLP = (double[])boundingbox_lowerleft;
            double[] URP = (double[])boundingbox_upperright;

            if (IsBoundary)
                ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT);
            else
                ThisDrawing.Application.ZoomAll();

            // Select gets the flattened corner arrays, the same arrays as LLP and URP, and the
            // typed filter arrays directly.
            sstd.Select(AcSelect.acSelectionSetWindow, (double[])boundingbox_lowerleft, (double[])boundingbox_upperright, FilterType, FilterData);

            if (sstd.Count == 0)
            {
                NullSelectionPrompt(layerName, LLP, URP, true);
            }
        }

        /// <summary>
        /// Adds a red rectangle in model space spanning llp to urp and zooms to it; the caller owns
        /// the polyline and must delete it. The eight values are four X,Y vertices in the order
        /// lower-left, lower-right, upper-right, upper-left, so llp (0,0) and urp (10,5) give
        /// (0,0), (10,0), (10,5), (0,5). The polyline is left open here.
        /// </summary>
        private static AcadLWPolyline checkAutoCADEditorforBoundary(double[] llp,
                                                                    double[] urp)
        {
            AcadLWPolyline tempPL = null;

            double[] pointA = new double[8];
            pointA[0] = llp[0];
            pointA[1] = llp[1];
            pointA[2] = urp[0];
            pointA[3] = llp[1];
            pointA[4] = urp[0];
            pointA[5] = urp[1];
            pointA[6] = llp[0];
            pointA[7] = urp[1];

            tempPL = ThisDrawing.ModelSpace.AddLightWeightPolyline((pointA));

            ThisDrawing.Application.ZoomWindow(llp, urp);

            tempPL.color = ACAD_COLOR.acRed;

            return tempPL;
        }

        /// <summary>
        /// Finds a line on layer CL and returns a model-space copy through L. Block definitions are
        /// searched only when the SSCL set filled by QuickFilter2 is empty; otherwise the user is
        /// told to resolve the model-space centreline and L is left as it was. L also stays
        /// unchanged when no block in ssBrefs holds a CL line.
        /// </summary>
        public void ExtractCL(AcadSelectionSet ssBrefs, AcadBlockReference ABR,
                              ref AcadLine L)
        {
            AcadSelectionSet sstd = null;

            #region Check for CL in Direct Model Space

            QuickFilter2("Line", "CL", ref sstd, "SSCL");

            #endregion

            if (sstd.Count == 0)
            {
                bool copied = false;
                foreach (AcadBlockReference ABRitem in ssBrefs)
                {
                    AcadBlock ThisBlock = ThisDrawing.Blocks.Item(ABRitem.Name);

                    foreach (AcadEntity ListEntity in ThisBlock)
                    {
                        if (ListEntity.Layer == "CL" &&
                            ListEntity.ObjectName == "AcDbLine")
                        {
                            // The copy is made with the definition's own coordinates, then moved
                            // by the offset from the block origin to the insertion point; with
                            // origin (0,0,0) and insertion (100,50,0), a line from (0,-5) to (0,5)
                            // ends up from (100,45) to (100,55).
                            L = ThisDrawing.ModelSpace.AddLine(((AcadLine)ListEntity).StartPoint,
                                                               ((AcadLine)ListEntity).EndPoint);

                            double[] objOrigin = (double[])ABRitem.InsertionPoint;
                            double[] blockOrigin = (double[])ThisDrawing.Blocks.Item(ABRitem.Name).Origin;
                            L.Move(blockOrigin, objOrigin);
                            // Only the first CL line of the first matching block is copied.
                            copied = true;
                            break;
                        }
                    }

                    if (copied)
                        break;
                }
            }
            else
            {
                MessageBox.Show("Resolve if the centreline is in Direct Model Space");
            }
        }
        #endregion

        /// <summary>
        /// Rebinds the shared objACAD and ThisDrawing to the document that is active now. The other
        /// methods here work on ThisDrawing, so it must be current before they run.
        /// </summary>
        [CommandMethod("SetOtherDocumentActive")]
        public void SetOtherDocumentActive()
        {
            objACAD = (AcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
            ThisDrawing = objACAD.ActiveDocument;
        }
        /// <summary>
        /// Clears the stored boundary (ByPL, IsBoundary and zeroed corner arrays) and then runs
        /// BoundaryCheck. The selection helpers read IsBoundary, LLEFT and URIGHT to choose their
        /// zoom.
        /// </summary>
        [CommandMethod("RefreshBoundary")]
        public static void RefreshBoundary()
        {
            ByPL = null;
            IsBoundary = false;
            LLEFT = new double[3];
            URIGHT = new double[3];
            BoundaryCheck();
        }
        /// <summary>
        /// The log path is kept in ErrorLogPath. A saved drawing's name loses its last four
        /// characters, so road.dwg gives road_ErrorLog.txt in the same folder. An empty FullName
        /// falls back to ErrorLog.txt in ThisDrawing.Path. The StreamWriter replaces any existing
        /// file, leaving it with one empty line.
        /// </summary>
        public void CreateErrorLogFile()
        {
            ErrorLogPath = ThisDrawing.FullName;

            if (ErrorLogPath != "")
                ErrorLogPath = ErrorLogPath.Substring(0, ErrorLogPath.Length - 4) + "_ErrorLog.txt";
            else
                ErrorLogPath = ThisDrawing.Path + "ErrorLog.txt";

            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(ErrorLogPath))
            {
                sw.WriteLine("");
            }
        }

        #region Navis Vergeidentification
        
        /// <summary>
        /// Asks the user to pick the shoulder break point text and to enter a scan radius and the
        /// left and right verge lengths and slopes. It then takes the set from EnclosingBoundary
        /// and, for each entity in it, window-selects dimensions on any layer inside that entity's
        /// bounding box. Any No answer ends the command.
        /// </summary>
        public void VergeIdentification()
        {
            object entity = null;
            object xdata = null;

            double scanRadius = 0.0;
            double xOrdLeftVerge = 0.0;
            double slopeLeftVerge = 0.0;
            double xOrdRightVerge = 0.0;
            double slopeRightVerge = 0.0;

            if (MessageBox.Show("FOUR steps to be followed here!." +
                                "\n1. Choose Shoulder Break Point (SBP) LAYER and TEXT!" +
                                "\n2. Enter Approximate safe Radius from the SBP text to nearest Rotated Dimension!" +
                                "\n3. Enter LEFT VERGE Length (X-Ord) and SLOPE (+/- %) towards CENTER-LINE!" +
                                "\n4. Enter RIGHT VERGE Length (X-Ord) and SLOPE (+/- %) towards CENTER-LINE!" +
                                "\n\nClick YES to Proceed and NO to EXIT command?", "",
                        MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                string str = "Shoulder Break Point (SBP) LAYER and TEXT";

                ThisDrawing.Utility.GetEntity(out entity, out xdata, str);

                // The picked entity is cast to AcadText, so picking anything other than
                // single-line text throws here.
                if (MessageBox.Show("1. Shoulder Break Point (SBP) LAYER = " + ThisDrawing.Layers.Item(((AcadEntity)entity).Layer).Name +
                                    "\n2. Shoulder Break Point (SBP) TEXT = " + ((AcadText)entity).TextString.ToString() +
                                    "\n\nClick YES to Proceed and NO to EXIT command?", "",
                            MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }

                // The inputs are read in the current culture. The command ends on empty or
                // non-numeric input, including when an input box is cancelled.
                if (!double.TryParse(Microsoft.VisualBasic.Interaction.InputBox("Enter Approximate safe intersecting scan Radius from the SBP text to nearest Rotated Dimension", "", "1.000"), out scanRadius))
                    return;

                if (!double.TryParse(Microsoft.VisualBasic.Interaction.InputBox("Enter LEFT VERGE Length (X-Ord)", "", "1.000"), out xOrdLeftVerge))
                    return;
                // The slope is entered as a plain number of percent, without a percent sign.
                if (!double.TryParse(Microsoft.VisualBasic.Interaction.InputBox("Enter LEFT VERGE SLOPE (+/- %)", "",
                                              System.Convert.ToString("0.000")), out slopeLeftVerge))
                    return;

                if (!double.TryParse(Microsoft.VisualBasic.Interaction.InputBox("Enter RIGHT VERGE Length (X-Ord)", "", "1.485"), out xOrdRightVerge))
                    return;
                if (!double.TryParse(Microsoft.VisualBasic.Interaction.InputBox("Enter RIGHT VERGE SLOPE (+/- %)", "",
                                               System.Convert.ToString("-6.000")), out slopeRightVerge))
                    return;
            }
            else
            {
                return;
            }

            #region Extract boundary Copy in Direct Model Space

            bool Error = false;

            AcadSelectionSet sstd_obj = EnclosingBoundary(ref Error);

            if (Error)
            {
            }
            else
            {
                // Each pass reuses the set name SSRO, so each selection deletes the one before it
                // and tempSSD holds only the current entity's dimensions.
                foreach (AcadEntity item in sstd_obj)
                {
                    AcadSelectionSet tempSSD = null;

                    // The layer wildcard * matches every layer.
                    string layerName = "*";
                    string objectName = "DIMENSION";

                    QuickSelect_ObjectBoundary(layerName, objectName, item, ref tempSSD, "SSRO");
                }
            }
            #endregion
        }
        #endregion
    }
}

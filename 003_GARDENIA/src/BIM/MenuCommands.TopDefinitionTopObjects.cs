/*
 * Builds a road cross-section "top definition" for each section the user encloses, then draws it
 * and writes it to a CSV file. After confirmation prompts, the user picks the crust layer and can
 * also pick a shoulder-break dimension layer and a concrete kerb block. For each enclosing
 * boundary, the command reads the station text and finds the section centre where the crust meets
 * the centre line. It splits the crust into left and right point lists, optionally extended with
 * shoulder-break points and kerb steps. Each side is drawn as a magenta polyline and passed to
 * TopDefinitionEquation, which writes to the chosen file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using TerrainLib;
using AutoCAD;


namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {

        [CommandMethod("TopDefinitionTopObjects")]
        public void TopDefinitionTopObjects()
        {
            SetToCurrrentDocument();
            string stationtext = "";
            List<string> layerprop = new List<string>();
            double[] centre = new double[3];
            Dictionary<string, double[]> SBP = new Dictionary<string, double[]>();
            object layerpick, layerpick2;
            // Answering No ends the command before anything is selected, so the layer preparation
            // listed in the prompt has to be done beforehand.
            if (System.Windows.Forms.MessageBox.Show("1. Select Top Definition Object LAYER. \n2. Use Commands to Merge/SHIFT all desired OBJECTS to 'CrustObjects' LAYER.\n3. STATION and CENTER-LINE objects be shifted to respective Layers!.\n4. Top Lines/Blocks should Terminate at ends!\n5. If you have not already done these steps select NO at the prompt. \n\nDo you wish to proceed?. ", "", MessageBoxButtons.YesNo) == DialogResult.No) return;
            BoundaryCheck();
            ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT);
            string message = "Select Top Definition CRUST Objects' LAYER";
            // Only the layer of the picked entity is used; the same layer name later filters the
            // crust objects inside each boundary.
            ThisDrawing.Utility.GetEntity(out layerpick, out layerpick2, message);
            string crustlayername = ThisDrawing.Layers.Item(((AcadEntity)layerpick).Layer).Name;
            System.Windows.Forms.MessageBox.Show("Crust Objects LAYER selected in the previous prompt == " + crustlayername + "\nNext prompt is for selection of LOCAL BOUNDARY");
            AcadSelectionSet rotdimselection = null;
            // Ld and Rd are reset for each section, so only a kerb in that section adds the kerb
            // step on its side.
            bool Ld = false, Rd = false;
            string lyrshoulderbreak = ""; bool IsShoulderbreak = false;
            // Shoulder-break support is optional; its layer comes from the first entity in the
            // rotated dimension selection.
            if (System.Windows.Forms.MessageBox.Show("Click YES to Choose SHOULDER BREAK POINT", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (IsBoundary) ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT); else ThisDrawing.Application.ZoomAll();
                message = "Select similar Rotated Dimension object!";
                if (GetValidatedEditorInput_GetEntity_RotatedDimension(message, ref rotdimselection) == null) return;
                // Only this layer is kept, and ShoulderBreakPoints uses it per section; the SBP
                // layer created next is red with continuous linetype.
                lyrshoulderbreak = ((AcadDimRotated)rotdimselection.Item(0)).Layer;
                CreateLayer("SBP", Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0), "CONTINUOUS");
                IsShoulderbreak = true;
            }
            AcadSelectionSet filterAddBlkRef = null; string lyrconcrete = "", block = "";
            bool IsConcrete = false;
            // Kerbs are identified by block name, so only references to the same block as the
            // picked one count in each section.
            if (System.Windows.Forms.MessageBox.Show("Click YES to Choose CONCRETE ASSEMBLY AT SHOULDERS", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (IsBoundary) ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT); else ThisDrawing.Application.ZoomAll();
                message = "Select BlockRefrence Objects (Concrete Kerbs/Footpaths)!";
                if (GetValidatedEditorInput_GetEntity_AcadBlockRef(message, ref filterAddBlkRef) == null) return;
                lyrconcrete = ((AcadBlockReference)filterAddBlkRef.Item(0)).Layer;
                block = ((AcadBlockReference)filterAddBlkRef.Item(0)).Name;
                IsConcrete = true;
            }
            bool isbreak1 = false;
            // EnclosingBoundary sets isbreak1 when selection is abandoned; each entity in the
            // returned set is treated as one section boundary.
            AcadSelectionSet filter2 = EnclosingBoundary(ref isbreak1);
            if (isbreak1) return;
            else if (filter2.Count == 0) System.Windows.Forms.MessageBox.Show("No Objects to proceed, program exiting!");
            else
            {
                System.Windows.Forms.MessageBox.Show("There are " + filter2.Count + " Blocks / Objects to proceed, program reads all of them!");
                string filepath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TopDefinition.csv");
                // The default is TopDefinition.csv in My Documents, which FileSaveLocationCSV may
                // replace with the user's chosen path.
                filepath = FileSaveLocationCSV(ref filepath);
                Database Db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                SBP = new Dictionary<string, double[]>();
                ThisDrawing.Application.ZoomAll();
                foreach (AcadEntity line in filter2)
                {
                    // GET SECTION CENTER
                    AcadSelectionSet selectOnlyText = null; QuickSelect_ObjectBoundary("StationText", "TEXT", line, ref selectOnlyText, "SSCH");
                    if (selectOnlyText.Count == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("Use STATION and CENTER-LINE objects shifted to respective Layers\n Use several Tool Commands to perform these operations\nStation Text is missing!.");
                        continue;
                    }
                    else
                    {
                        // The station text becomes a key for output: '+' and '.' become '_' and
                        // spaces are removed, so "1+250.5" becomes "1_250_5".
                        stationtext = ((AcadText)selectOnlyText.Item(0)).TextString.ToString().Replace('+', '_').Replace('.', '_').Replace(" ", "").Trim();
                        AcadSelectionSet filterCmEntDivLines = null; QuickSelect_ObjectBoundary(ThisDrawing.Layers.Item(((AcadEntity)layerpick).Layer).Name, "*", line, ref filterCmEntDivLines, "SSTDO");
                        AcadSelectionSet filterCmEntCenterLines = null; QuickSelect_ObjectBoundary("CenterLine", "LINE", line, ref filterCmEntCenterLines, "SSCL");
                        // A section needs at least one crust object and one CenterLine line, or it
                        // is skipped silently.
                        if (filterCmEntDivLines.Count == 0 || filterCmEntCenterLines.Count == 0) continue;
                        AcadLine centerLine1 = (AcadLine)filterCmEntCenterLines.Item(0);
                        double[] sectionCenterpt = null;
                        // Get intersect Centerline
                        foreach (AcadEntity ent1 in filterCmEntDivLines)
                        {
                            // IntersectWith returns a flat coordinate array, three values per
                            // point, so a length above 2 means at least one crossing was found.
                            sectionCenterpt = (double[])ent1.IntersectWith(centerLine1, AcExtendOption.acExtendNone);
                            if (sectionCenterpt.Length > 2)
                            {
                                try
                                {
                                    // When the crossing crust object is a line, the centre snaps
                                    // to its nearer endpoint; for any other entity the cast
                                    // throws, the catch ignores it, and the raw intersection is
                                    // kept.
                                    if (Math.Abs(MathFunctions.GetDistTwoPts2D(sectionCenterpt, (double[])((AcadLine)ent1).StartPoint)) < MathFunctions.GetDistTwoPts2D(sectionCenterpt, (double[])((AcadLine)ent1).EndPoint))
                                        sectionCenterpt = (double[])((AcadLine)ent1).StartPoint;
                                    else sectionCenterpt = (double[])((AcadLine)ent1).EndPoint;
                                }
                                catch { }
                                break;
                            }
                        }
                        // If no crust object crosses the centre line, the last intersection result
                        // is empty and the section is skipped.
                        if (sectionCenterpt.Length < 3) continue;
                        List<Line3D> lines = new List<Line3D>();
                        ConvertAllObjectsToLines(filterCmEntDivLines, ref lines);


                        // Kerb flags are set again here from the block references in this section
                        // only.
                        Ld = false; Rd = false;
                        if (IsConcrete)
                        {
                            // Identify Position of Concrete Block Referring
                            foreach (AcadEntity sgl in filterCmEntDivLines)
                            {
                                if (sgl.ObjectName == "AcDbBlockReference" && ((AcadBlockReference)sgl).Name == block)
                                {
                                    double[] blkpos = (double[])((AcadBlockReference)sgl).InsertionPoint;
                                    // A kerb whose insertion X equals the centre X sets neither
                                    // side.
                                    if (blkpos[0] < sectionCenterpt[0]) Ld = true;
                                    else if (blkpos[0] > sectionCenterpt[0]) Rd = true;
                                }
                            }
                        }

                        if (IsShoulderbreak)
                        {
                            SBP = new Dictionary<string, double[]>();
                            // SBP is rebuilt for each section; keys containing "LEFT" are later
                            // treated as left-side points and all other keys as right-side points.
                            ShoulderBreakPoints(stationtext, lyrshoulderbreak, crustlayername, Db, ref SBP, line, sectionCenterpt, out BlockTable acBlkTblRSB, out BlockTableRecord acBlkTblRecRSB);
                        }

                        foreach (Line3D lin in lines)
                        {
                            double[] sp = lin.StartPoint, ep = lin.EndPoint;
                            // These two points form a near-infinite vertical line through the
                            // centre X, used to find which crust segment passes over the centre.
                            double[] a_pt = new double[3] { sectionCenterpt[0], int.MaxValue, 0 };
                            double[] b_pt = new double[3] { sectionCenterpt[0], -int.MaxValue, 0 };
                            double[] int_ = MathFunctions.GetIntersectPointTwoLines2D(sp, ep, a_pt, b_pt, false);
                            if (int_ != null)
                            {
                                // The centre snaps to the nearer endpoint of each crossing segment
                                // in turn, so with several crossings the last one in the list
                                // decides it.
                                if (Math.Abs(MathFunctions.GetDistTwoPts2D(int_, lin.StartPoint)) < MathFunctions.GetDistTwoPts2D(int_, lin.EndPoint))
                                    sectionCenterpt = lin.StartPoint;
                                else sectionCenterpt = lin.EndPoint;
                            }
                        }

                        List<double> Lside = new List<double>(), Rside = new List<double>();
                        // Lside and Rside come back as flat X,Y sequences, the format
                        // AddLightWeightPolyline expects.
                        TopDefinition.GetTopDefinitions(sectionCenterpt, lines, ref Lside, ref Rside);
                        if (IsShoulderbreak)
                        {
                            double[] LSBP = new double[3], RSBP = new double[3];
                            foreach (KeyValuePair<string, double[]> pai in SBP)
                            {
                                string hicon = pai.Key;
                                if (hicon.Contains("LEFT"))
                                {
                                    LSBP[0] = pai.Value[0];
                                    LSBP[1] = pai.Value[1];
                                    LSBP[2] = pai.Value[2];
                                    if (Ld)
                                    {
                                        // With a kerb on this side, a point is added at the last
                                        // left X and the shoulder-break Y, then the shoulder-break
                                        // point itself; this gives a vertical step. For example,
                                        // ending at (10, 5) with a break at (12, 4.8) adds (10,
                                        // 4.8) and then (12, 4.8).
                                        double[] midpoint = new double[3] { Lside[Lside.Count - 2], LSBP[1], LSBP[2] };
                                        Lside.Add(midpoint[0]); Lside.Add(midpoint[1]);
                                        Lside.Add(LSBP[0]); Lside.Add(LSBP[1]);
                                    }
                                    else
                                    {
                                        // Without a kerb, the shoulder-break point is appended
                                        // directly, giving a sloped segment from the last crust
                                        // point.
                                        Lside.Add(LSBP[0]);
                                        Lside.Add(LSBP[1]);
                                    }
                                }
                                else
                                {
                                    RSBP[0] = pai.Value[0];
                                    RSBP[1] = pai.Value[1];
                                    RSBP[2] = pai.Value[2];
                                    if (Rd)
                                    {
                                        // This mirrors the left side: the step keeps the last
                                        // right X and drops or rises to the shoulder-break Y
                                        // before the break point.
                                        double[] midpoint = new double[3] { Rside[Rside.Count - 2], RSBP[1], RSBP[2] };
                                        Rside.Add(midpoint[0]); Rside.Add(midpoint[1]);
                                        Rside.Add(RSBP[0]); Rside.Add(RSBP[1]);
                                    }
                                    else
                                    {
                                        Rside.Add(RSBP[0]);
                                        Rside.Add(RSBP[1]);
                                    }
                                }
                            }
                        }
                        // Each side becomes a separate magenta polyline, so the drawn result can
                        // be checked against the section before using the CSV.
                        AcadLWPolyline polyDisplay1 = ThisDrawing.ModelSpace.AddLightWeightPolyline(Lside.ToArray());
                        polyDisplay1.color = ACAD_COLOR.acMagenta;
                        AcadLWPolyline polyDisplay2 = ThisDrawing.ModelSpace.AddLightWeightPolyline(Rside.ToArray());
                        polyDisplay2.color = ACAD_COLOR.acMagenta;
                        // The boolean tells TopDefinitionEquation which side the points describe;
                        // both sides go to the same file under the same station text.
                        TopDefinitionEquation(stationtext, Lside.ToArray(), true, filepath);
                        TopDefinitionEquation(stationtext, Rside.ToArray(), false, filepath);
                        // Clearing SBP is harmless, because it is only read when IsShoulderbreak
                        // is set, and in that case it is recreated for each section.
                        SBP = null;
                    }
                }
                // This message appears once after all sections are processed, including ones that
                // were skipped.
                System.Windows.Forms.MessageBox.Show("1. Top Definition equation is written to file \n2. Shoulder Break Points written to file  :\n"+ filepath);
                centre = null;
            }
        }
    }
}

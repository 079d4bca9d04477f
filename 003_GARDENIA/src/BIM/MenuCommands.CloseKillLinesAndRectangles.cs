/*
 * AutoCAD commands, driven through the COM object model via ThisDrawing, that tidy and build on
 * layout lines. They remove parallel lines or xlines lying within a scan distance of a base, trim
 * lines to the gaps between the polylines and circles they cross, copy lines from a picked layer
 * to the current layer, and draw closed rectangles around lines. Both removal commands repeat a
 * pass: paint one unvisited entity red as the base, erase its close parallel neighbours, and stop
 * once a pass starts with one or no non-red entity. Red is therefore reserved as the visited
 * marker and is reset to ByLayer at the end. Most commands call LayerWarning first and stop when
 * it returns false. GetSourceLayer fills the shared SourceLayer field that COPY_CLs_To_CLAYER
 * reads.
 */
#region " Imports "
using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD;
using System.Windows.Forms;
using Microsoft.VisualBasic;
#endregion
namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {

        /// <summary>
        /// Works on lines of the layer that is active when the command starts (OldLayer). Red lines
        /// count as already-visited bases, so lines that are red beforehand are never scanned or
        /// removed, and they are set to ByLayer at the end.
        /// </summary>
        [CommandMethod("CLOSE_KILL_Lines")]
        public void CLOSE_KILL_Lines()
        {
            AcadLine[] ln = null;
            AcadEntity ab = null;
            int Count = 0;
            int i = 0;
            int j = 0;
            AcadLine[] PL = new AcadLine[1];
            AcadLine[] PLNew = null;
            string Enty = "";
            double Dist = 0;
            double[] SP = null;
            double[] EP = null;
            double[] TmpEP = new double[2];
            double[] TmpSP = new double[2];
            double[] TmpSPtML = new double[2];
            double[] TmpEPtML = new double[2];
            double Len = 0;
            double Ang = 0;
            double Ang1 = 0;
            double Ang2 = 0;
            int Cnt = 0;
            int TmCn = 0;
            AcadLayer OldLayer = ThisDrawing.ActiveLayer;
            AcadLine TmpEnty = null;
            double[] Pt1 = new double[3];
            double[] Pt2 = new double[3];
            AcadSelectionSet TmpSSN = null;
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            double[] TmpPtB;
            double[] TmpPtE;
            AcadSelectionSet TmpSSN1 = null;
            AcSelect Opt = AcSelect.acSelectionSetWindow;
            MessageBox.Show("The Command DELETES all LINES that are closure by a given distance from a Base line.\r\n1. Operation is performed on the CURRENT LAYER.\r\n2. Only PARALLEL Lines shall be considered for DELETION!");
            if (!LayerWarning())
                return;
            BoundaryCheck();
            Kill_Zero_Length_Lines(false);
            Enty = "AcDbLine";
            // A scan radius that does not parse ends the command before anything is selected; the
            // default offered is 0.1.
            if (!double.TryParse(Microsoft.VisualBasic.Interaction.InputBox("Enter SCAN Radius Distance to remove objects falling within radius of this value", "", System.Convert.ToString(0.1), -1, -1), out Dist))
                return;
            // Cnt is the number of non-red lines before any removal. The closing message reports
            // Cnt minus the lines left at the end as the removed count.
            QuickFilter1("LINE", OldLayer.Name, ref TmpSSN1, Opt);
            foreach (AcadLine Enty1 in TmpSSN1)
            {
                if (Enty1.color != ACAD_COLOR.acRed)
                    Cnt += 1;
            }
            if (Cnt == 0)
            {
                MessageBox.Show("No Lines in the layer <" + OldLayer.Name + ">");
                return;
            }
            // Each pass rebuilds ln from the lines still not red, takes the first as the base and
            // marks it red so later passes skip it. The do-while tests Count after the pass, so a
            // pass that began with a single non-red line is still processed before the loop ends.
            do
            {
                Count = 0;
                // Errors from the selection are swallowed; if nothing was counted, the Count == 0
                // branch below ends the loop.
                try
                {
                    QuickFilter1("LINE", OldLayer.Name, ref TmpSSN1, Opt);
                    foreach (AcadLine Enty1 in TmpSSN1)
                    {
                        if (Enty1.color != ACAD_COLOR.acRed)
                        {
                            i = Count + 1;
                            Array.Resize(ref ln, i);
                            ln[Count] = Enty1;
                            Count = Count + 1;
                        }
                    }
                }
                catch
                {
                }
                if (Count == 0)
                {
                    ThisDrawing.Application.Update();
                    MessageBox.Show("There are no LINES in the drawing with color <> RED");
                    break;
                }
                PL[0] = ln[0];
                PL[0].color = ACAD_COLOR.acRed;
                SP = (double[])PL[0].StartPoint;
                EP = (double[])PL[0].EndPoint;
                TmpSP[0] = System.Convert.ToDouble(SP[0]);
                TmpSP[1] = SP[1];
                TmpEP[0] = System.Convert.ToDouble(EP[0]);
                TmpEP[1] = EP[1];
                Len = System.Convert.ToDouble(PL[0].Length);
                Ang = System.Convert.ToDouble(PL[0].Angle);
                // Pt1 is the base line's midpoint in the XY plane, with z forced to 0.
                Pt1[0] = (TmpSP[0] + TmpEP[0]) / 2;
                Pt1[1] = (TmpSP[1] + TmpEP[1]) / 2;
                Pt1[2] = 0;

                // A temporary horizontal line runs from Pt1 to Pt1 plus 2*Dist in x. The move
                // below shifts it back by Dist, so it spans x - Dist to x + Dist, centred on the
                // midpoint.
                Pt2[0] = System.Convert.ToDouble(Pt1[0] + Dist * 2);
                Pt2[1] = System.Convert.ToDouble(Pt1[1]);
                Pt2[2] = Pt1[2];

                TmpEnty = ThisDrawing.ModelSpace.AddLine(Pt1, Pt2);

                Pt2[0] = System.Convert.ToDouble(Pt1[0] + Dist);
                Pt2[1] = Pt1[1];
                TmpEnty.Move(Pt2, Pt1);

                // Adding pi/2 (Atan(1)*2) to the base angle turns the helper perpendicular to the
                // base. Example: a base at angle 0 with Dist 0.1 gives a fence from (mx, my-0.1)
                // to (mx, my+0.1).
                TmpEnty.Rotate(Pt1, PL[0].Angle + Math.Atan(1) * 2);
                TmpPtB = (double[])TmpEnty.StartPoint;

                TmpPtE = (double[])TmpEnty.EndPoint;

                // Only the fence's end points are kept. Only lines of the start layer that cross
                // this short fence can be removed, so a parallel line within Dist whose extent
                // does not reach across the base's midpoint stays.
                TmpEnty.Erase();
                // DXF filter pairs: group 8 is the layer name, group 0 the entity type.
                gpCode[0] = (short)8;
                dataValue[0] = OldLayer.Name;
                gpCode[1] = (short)0;
                dataValue[1] = "Line";

                FilterFenceSingleEntity(TmpPtB, TmpPtE, ref TmpSSN, gpCode, dataValue);

                // The base crosses its own fence, so it is taken out of the set before the
                // parallel test.
                TmpSSN.RemoveItems((object)PL);
                for (i = 0; i <= TmpSSN.Count - 1; i++)
                {
                    // Angles in radians are compared at two decimals, both to the crossing line's
                    // angle and to its reverse (plus pi, or minus pi when that reaches 2*pi), so a
                    // line drawn in the opposite direction still counts as parallel. Example: Ang1
                    // = 4.0 gives 7.14, at least 6.28, so Ang2 = 0.86 and a base at 0.86 matches.
                    Ang1 = System.Convert.ToDouble(((AcadLine)TmpSSN.Item(i)).Angle);
                    Ang2 = System.Convert.ToDouble(Math.Round(Ang1 + Math.Atan(1) * 4, 2));
                    if (Ang2 >= Math.Atan(1) * 8)
                        Ang2 = System.Convert.ToDouble(Math.Round(Ang1 - Math.Atan(1) * 4, 2));
                    if (Math.Round(Ang, 2) == Math.Round(Ang1, 2) | Math.Round(Ang, 2) == Ang2)
                    {
                        j = j + 1;
                        Array.Resize(ref PLNew, j);
                        PLNew[j - 1] = (AcadLine)TmpSSN.Item(i);
                    }
                }
                // Matches are erased together after the scan. j is then reset to 0, so the next
                // pass's Array.Resize shrinks PLNew to that pass's count, starting again at index
                // 0.
                if (j > 0)
                {
                    j = 0;
                    do
                    {
                        PLNew[j].Erase();
                        j = j + 1;
                    } while (!(j > PLNew.Length - 1));
                }
                j = 0;


            } while (!(Count <= 1));
            // Lines that served as bases, now all red, go back to ByLayer. The lines still present
            // give the removed total.
            QuickFilter1("LINE", OldLayer.Name, ref TmpSSN1, Opt);
            foreach (AcadLine Enty1 in TmpSSN1)
            {
                if (Enty1.color == ACAD_COLOR.acRed)
                    Enty1.color = ACAD_COLOR.acByLayer;
            }
            MessageBox.Show((Cnt - TmpSSN1.Count) + (" lines(s) removed from the boundary and layer <"
                 + OldLayer.Name));

        }


        /// <summary>
        /// Scans xlines on every layer (layer filter "*") with a crossing selection, using the same
        /// red-base passes as CLOSE_KILL_Lines. It compares slope and intercept rather than a
        /// fence, and it neither calls LayerWarning nor limits itself to the current layer.
        /// </summary>
        [CommandMethod("CLOSE_KILL_XLines")]
        public void CLOSE_KILL_XLines()
        {
            AcadXline[] ln = null;
            AcadEntity ab = null;
            int Count = 0;
            int i = 0;
            int j = 0;
            AcadXline[] PL = new AcadXline[1];

            AcadXline[] XL = null;
            string Enty = "";
            double Dist = 0;
            double[] Pt1;
            double[] Pt2;
            double[] Pt3;
            double[] Pt4;
            double M1 = 0;
            double M2 = 0;
            double B1 = 0;
            double B2 = 0;
            AcadSelectionSet TmpSSN = null;

            AcadSelectionSet TmpSSN1 = null;
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            long[] IDL = null;

            Enty = "AcDbXline";
            // Default scan distance is 2; input that does not parse ends the command.
            if (!double.TryParse(Microsoft.VisualBasic.Interaction.InputBox("Enter SCAN Radius Distance to remove objects falling within radius of this value", "", Convert.ToString(2), -1, -1), out Dist))
                return;


            BoundaryCheck();
            AcSelect Opt = AcSelect.acSelectionSetCrossing;
            do
            {
                Count = 0;
                QuickFilter1("XLINE", "*", ref TmpSSN1, Opt);
                foreach (AcadXline Enty1 in TmpSSN1)
                {
                    if (Enty1.color != ACAD_COLOR.acRed)
                    {
                        i = Count + 1;
                        Array.Resize(ref ln, i);
                        ln[Count] = Enty1;
                        Count = Count + 1;
                    }
                }
                if (Count == 0)
                {
                    // After a pass that killed the last twin, every xline left has been a base:
                    // the scan is done.
                    if (PL[0] != null) break;
                    MessageBox.Show("There are no XLINES in the drawing with color <> RED since RED color is reserved for code copmarison to perform oprations.");
                    return;
                }
                PL[0] = ln[0];
                PL[0].color = ACAD_COLOR.acRed;


                Pt1 = (double[])PL[0].IntersectWith((object)ByPL, AcExtendOption.acExtendNone);
                Pt2 = (double[])PL[0].DirectionVector;
                Pt3 = (double[])PL[0].BasePoint;
                // Each xline is reduced to the slope/intercept form y = M*x + B through its base
                // point; a vertical one, which has no such form, to x = B (M 0).
                bool Vertical1 = Pt2[0] == 0;
                M1 = Vertical1 ? 0 : Pt2[1] / Pt2[0];
                // Example: direction (2,1) and base point (4,3) give M1 = 0.5 and B1 = 3 - 0.5*4 =
                // 1.
                B1 = System.Convert.ToDouble(Vertical1 ? Pt3[0] : Pt3[1] - M1 * Pt3[0]);
                for (i = 1; i < ln.Length; i++)
                {
                    Pt2 = (double[])ln[i].IntersectWith((object)ByPL, AcExtendOption.acExtendNone);
                    // Each compared xline is painted yellow and the display refreshed. Yellow is
                    // not the red marker, so such xlines stay in later passes' candidate lists.
                    ln[i].color = ACAD_COLOR.acYellow;
                    ThisDrawing.Application.Update();
                    Pt3 = (double[])ln[i].DirectionVector;
                    Pt4 = (double[])ln[i].BasePoint;
                    bool Vertical2 = Pt3[0] == 0;
                    M2 = Vertical2 ? 0 : Pt3[1] / Pt3[0];
                    B2 = System.Convert.ToDouble(Vertical2 ? Pt4[0] : Pt4[1] - M2 * Pt4[0]);
                    // Slopes are compared at three decimals, so nearly parallel xlines are treated
                    // as parallel; a vertical xline is parallel only to another vertical one.
                    if (Vertical1 == Vertical2 && Math.Round(M1, 3) == Math.Round(M2, 3))
                    {
                        // For parallel lines y = Mx + B1 and y = Mx + B2, the perpendicular gap is
                        // |B2 - B1| / sqrt(M^2 + 1). For verticals M is 0 and B holds x, so it
                        // reduces to the x difference. Example: M = 1, B1 = 0, B2 = 2 gives 2 /
                        // 1.414 = 1.41, strictly under the default 2, so that xline is erased.
                        if (Math.Abs((double)B2 - B1) / Math.Sqrt(Math.Pow(System.Convert.ToDouble(M1), 2) + 1) < System.Convert.ToDouble(Dist))
                        {
                            Array.Resize(ref XL, j + 1);
                            XL[j] = ln[i];
                            j = j + 1;
                        }

                    }
                }
                // All matches of the pass are erased together. j is reset afterwards so the next
                // pass refills XL from index 0, and Array.Resize trims it.
                if (j > 0)
                {
                    j = 0;
                    for (; j < XL.Length; j++)
                    {
                        XL[j].Erase();
                    }
                }
                j = 0;

            } while (!(Count <= 1));
            QuickFilter1("XLINE", "*", ref TmpSSN1, Opt);

            Count = 0;
            // Every xline in model space, not only those scanned, gets CENTER linetype, linetype
            // scale 3 and the thinnest lineweight. Red bases go back to ByLayer, and each object
            // ID is gathered in IDL.
            foreach (AcadEntity ab1 in ThisDrawing.ModelSpace)
            {
                ab = ab1;
                if (ab.ObjectName == "AcDbXline")
                {
                    if (ab.color == ACAD_COLOR.acRed)
                        ab.color = ACAD_COLOR.acByLayer;
                    ab.Linetype = "CENTER";
                    ab.LinetypeScale = 3;
                    ab.Lineweight = ACAD_LWEIGHT.acLnWt000;
                    Array.Resize(ref IDL, Count + 1);
                    IDL[Count] = System.Convert.ToInt64(ab.ObjectID);
                    Count = Count + 1;
                }
            }
            // Regenerating the active viewport displays the new linetype settings.
            ThisDrawing.Regen(AcRegenType.acActiveViewport);




        }

        /// <summary>
        /// Each selected line on the current layer that crosses more than one polyline or circle is
        /// replaced by CENTER-linetype segments spanning the gaps between consecutive crossed
        /// entities, and the original is deleted. Lines crossing one or no such entity are left
        /// untouched, as the closing message states.
        /// </summary>
        [CommandMethod("Trim_Ls_to_IPLs")]
        public void Trim_Ls_to_IPLs()
        {
            AcadSelectionSet TempSSN = null;
            short[] DXFCD = new short[2];
            object[] DataValue = new object[2];
            AcadSelectionSet LineFence1 = null;

            int i = 0;
            int j = 0;
            int k = 0;
            double[] Pt1;
            double[] Pt2;

            double[] PtA = new double[3];
            double[] PtB = new double[3];
            double[] PtC = new double[3];
            double[] PtD = new double[3];
            AcadLine TPL = null;
            double MinC = 0;
            string[] FilterCriteria = new string[2];
            int MinD = 0;
            double[] DistA = new double[4];
            if (!LayerWarning())
                return;
            BoundaryCheck();

            DXFCD[0] = (short)8;
            DataValue[0] = ThisDrawing.ActiveLayer.Name;
            DXFCD[1] = (short)0;
            DataValue[1] = "Line";

            // Yes selects by window automatically, No lets the user pick; both use the same layer
            // and type filter.
            if (MessageBox.Show("Click YES for Auto-Selection and NO to Manual mode.", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                FilterObjectsSingleWindow1(ref TempSSN, DXFCD, DataValue);
            else

                FilterOnScreen1(ref TempSSN, DXFCD, DataValue);
            FilterCriteria[0] = "LWPolyline";
            FilterCriteria[1] = "Circle";

            for (i = 0; i <= TempSSN.Count - 1; i++)
            {
                // FilterFenceTwoEntities gathers the LWPolylines and circles this line crosses
                // into LineFence1. OrderPoliesOnLineFence returns them as a list whose
                // neighbouring entries are paired, j with j + 1.
                FilterFenceTwoEntities((AcadLine)TempSSN.Item((object)i), ref LineFence1, ThisDrawing.ActiveLayer.Name, FilterCriteria, false);
                if (LineFence1.Count > 1)
                {
                    var FLines = OrderPoliesOnLineFence(LineFence1);
                    for (j = 0; j <= FLines.Count - 2; j++)
                    {
                        var ByPL1 = (AcadEntity)FLines[j].Entity;

                        Pt1 = (double[])ByPL1.IntersectWith(TempSSN.Item(i), AcExtendOption.acExtendNone);
                        ByPL1 = (AcadEntity)FLines[j + 1].Entity;
                        Pt2 = (double[])ByPL1.IntersectWith(TempSSN.Item(i), AcExtendOption.acExtendNone);

                        // IntersectWith returns a flat array of x, y, z triples, so six values
                        // mean each entity is cut at two points. The four cross distances are
                        // measured, and the shortest pair, the nearest points of the two entities,
                        // becomes the new segment.
                        if (Pt1.Length - 1 == 5 && Pt2.Length - 1 == 5)
                        {
                            PtA[0] = Convert.ToDouble(Pt1[0]);
                            PtA[1] = Convert.ToDouble(Pt1[1]);
                            PtA[2] = Pt1[2];


                            PtB[0] = Convert.ToDouble(Pt1[3]);
                            PtB[1] = Convert.ToDouble(Pt1[4]);
                            PtB[2] = Pt1[5];

                            PtC[0] = Convert.ToDouble(Pt2[0]);
                            PtC[1] = Convert.ToDouble(Pt2[1]);
                            PtC[2] = Pt2[2];


                            PtD[0] = Convert.ToDouble(Pt2[3]);
                            PtD[1] = Convert.ToDouble(Pt2[4]);
                            PtD[2] = Pt2[5];

                            DistA[0] = Math.Sqrt(Math.Pow(PtA[0] - PtC[0], 2) + Math.Pow(PtA[1] - PtC[1], 2) + Math.Pow(PtA[2] - PtC[2], 2));
                            DistA[1] = Math.Sqrt(Math.Pow(PtA[0] - PtD[0], 2) + Math.Pow(PtA[1] - PtD[1], 2) + Math.Pow(PtA[2] - PtD[2], 2));
                            DistA[2] = Math.Sqrt(Math.Pow(PtB[0] - PtC[0], 2) + Math.Pow(PtB[1] - PtC[1], 2) + Math.Pow(PtB[2] - PtC[2], 2));
                            DistA[3] = Math.Sqrt(Math.Pow(PtB[0] - PtD[0], 2) + Math.Pow(PtB[1] - PtD[1], 2) + Math.Pow(PtB[2] - PtD[2], 2));

                            // MinD is a 1-based index into DistA and selects the switch case.
                            // Example: DistA = {5, 3, 4, 2}: 3 beats 5 (MinD 2), 4 does not, 2
                            // beats 3 (MinD 4), so the segment runs from B to D.
                            MinC = DistA[0];
                            MinD = 1;
                            for (k = 0; k <= 2; k++)
                            {
                                if (MinC > DistA[k + 1])
                                {
                                    MinC = DistA[k + 1];
                                    MinD = k + 2;
                                }
                            }
                            switch (MinD)
                            {
                                case 1:
                                    TPL = ThisDrawing.ModelSpace.AddLine(PtA, PtC);
                                    break;
                                case 2:
                                    TPL = ThisDrawing.ModelSpace.AddLine(PtA, PtD);
                                    break;
                                case 3:
                                    TPL = ThisDrawing.ModelSpace.AddLine(PtB, PtC);
                                    break;
                                case 4:
                                    TPL = ThisDrawing.ModelSpace.AddLine(PtB, PtD);
                                    break;
                            }
                        }
                        else if (Pt1.Length - 1 > 1 && Pt2.Length - 1 > 1)
                        {
                            PtA[0] = Convert.ToDouble(Pt1[0]);
                            PtA[1] = Convert.ToDouble(Pt1[1]);
                            PtA[2] = Pt1[2];
                            PtC[0] = Convert.ToDouble(Pt2[0]);
                            PtC[1] = Convert.ToDouble(Pt2[1]);
                            PtC[2] = Pt2[2];
                            TPL = ThisDrawing.ModelSpace.AddLine(PtA, PtC);
                        }
                        else
                        {
                            // With no usable intersections, the original line itself is restyled
                            // below.
                            TPL = (AcadLine)TempSSN.Item(i);
                        }
                        TPL.Layer = ThisDrawing.ActiveLayer.Name;
                        TPL.color = ACAD_COLOR.acByLayer;
                        TPL.Linetype = "CENTER";
                        TPL.LinetypeScale = 1;
                    }

                    ((AcadEntity)TempSSN.Item(i)).Delete();
                }
            }



            // Short leftovers on the current layer are then cleared. A cut-off that does not parse
            // falls back to 0.5, and zero-length lines are removed afterwards.
            double CutOff = 0;
            if (!double.TryParse(Microsoft.VisualBasic.Interaction.InputBox("Enter CutOFF Length of LINES below which program deletes them", "", Convert.ToString(0.5), -1, -1), out CutOff))
                CutOff = 0.5;
            RemoveTinyObjects("Line", CutOff, ThisDrawing.ActiveLayer.Name);
            Kill_Zero_Length_Lines(false);
            MessageBox.Show("ONLY LINES crossing two or more Columns are trimmed. For SINGLE Column corssings, manual methods are suggested.");

        }


        /// <summary>
        /// Copies every line on a layer, chosen by picking an object on it, onto the current layer;
        /// the originals stay where they are.
        /// </summary>
        [CommandMethod("COPY_CLs_To_CLAYER")]
        public void COPY_CLs_To_CLAYER()
        {
            AcadSelectionSet TmpSSN = null;
            AcadLine EnV = null;
            bool McnHnue = false;

            if (!LayerWarning())
                return;
            BoundaryCheck();
            FilterEntity = "Line";
            SourceLayer = GetSourceLayer();
            // A source layer that is off is switched on for the selection, and McnHnue records
            // this so it is switched off again at the end. A layer that was already on stays on.
            if (!((AcadLayer)ThisDrawing.Layers.Item(SourceLayer)).LayerOn)
            {
                McnHnue = true;
                ((AcadLayer)ThisDrawing.Layers.Item(SourceLayer)).LayerOn = true;
            }
            QuickFilter1(FilterEntity, SourceLayer, ref TmpSSN);

            foreach (AcadLine Enty1 in TmpSSN)
            {
                // Copy places the duplicate at the same position; only its layer is changed.
                EnV = (AcadLine)Enty1.Copy();
                EnV.Layer = ThisDrawing.ActiveLayer.Name;

            }
            if (McnHnue)
                ((AcadLayer)ThisDrawing.Layers.Item(SourceLayer)).LayerOn = false;

        }



        /// <summary>
        /// Asks the user to pick objects and returns the layer of the first one, also storing it in
        /// the SourceLayer field. If nothing is picked, the field keeps its earlier value and the
        /// method returns that.
        /// </summary>
        public string GetSourceLayer()
        {
            AcadSelectionSet TempSSN = null;

            // Any earlier selection set named SSN is deleted first, since Add raises an error for
            // a name already in use. A failure here, such as there being no such set, is ignored.
            try
            {
                TempSSN = (AcadSelectionSet)ThisDrawing.SelectionSets.Item("SSN");
                TempSSN.Delete();
            }
            catch
            {
            }

            TempSSN = ThisDrawing.SelectionSets.Add("SSN");

            TempSSN.SelectOnScreen();
            if (TempSSN.Count > 0)
            {
                // The layer is taken only if the picked entity's layer name is found in the Layers
                // collection.
                foreach (AcadLayer CurrU in ThisDrawing.Layers)
                {
                    if (CurrU.Name == ((AcadEntity)TempSSN.Item(0)).Layer)
                    {
                        SourceLayer = CurrU.Name;
                        break;
                    }
                }
            }
            return SourceLayer;

        }

        /// <summary>
        /// Draws a rectangle of the entered width for each line the user selects on the current
        /// layer, handing each to RectangleFromLine.
        /// </summary>
        [CommandMethod("RECTANGLES_From_LINES")]
        public void RECTANGLES_From_LINES()
        {
            double Widt = 0;
            AcadLine PL = null;
            AcadSelectionSet TmpSSN = null;
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            int i = 0;
            bool InputFailed = false;

            MessageBox.Show("1. This command draws RECTANGLES from the width being provided in the NEXT Prompt!.\r\n2. The CURRENT Layer and SELECTED LINES shall ONLY be considered for this command!");
            if (!LayerWarning())
                return;

            try
            {
                // A width that does not parse sets InputFailed. The command also stops if the
                // Visual Basic Err object holds an error number.
                Widt = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter WIDTH of rectangle", "Drawing Rectangles", Convert.ToString(0.2), -1, -1));
            }
            catch
            {
                InputFailed = true;
            }

            if (InputFailed || Information.Err().Number != 0)
            {
                MessageBox.Show("Program halted! Data entered was wrong!");
                return;

            }
            Top_View();
            gpCode[0] = (short)8;
            dataValue[0] = ThisDrawing.ActiveLayer.Name;
            gpCode[1] = (short)0;
            dataValue[1] = "Line";
            FilterOnScreen1(ref TmpSSN, gpCode, dataValue);

            for (i = 0; i <= TmpSSN.Count - 1; i++)
            {
                PL = (AcadLine)TmpSSN.Item(i);
                RectangleFromLine(PL, Widt, ThisDrawing.ActiveLayer.Name);

            }
        }

        /// <summary>
        /// Builds a closed lightweight polyline of the entered width, centred on the line, around
        /// each selected line on the current layer whose linetype is CENTER (DXF group 6).
        /// </summary>
        [CommandMethod("CLs_TO_RECTANGLES")]
        public void CLs_TO_RECTANGLES()
        {

            double Widt = 0;
            double[] PtB = new double[3];
            double[] PtE = new double[3];
            double[] Pt1 = new double[3];
            double Ang = 0;
            AcadLine PL = null;
            AcadLWPolyline PLW = null;
            double[] Pt = new double[8];
            AcadSelectionSet TmpSSN = null;
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            int i = 0;
            bool InputFailed = false;

            MessageBox.Show("1. This command draws RECTANGLES from Centre Lines from the width being provided.\r\n2. The CURRENT Layer and SELECTED LINES with LINE TYPE = CENTER shall ONLY be considered!");
            if (!LayerWarning())
                return;
            try
            {
                Widt = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter WIDTH of rectangle", "Drawing Rectangles", Convert.ToString(0.2), -1, -1));
            }
            catch
            {
                InputFailed = true;
            }

            if (InputFailed || Information.Err().Number != 0)
            {
                MessageBox.Show("Program halted!");
                return;

            }

            Top_View();
            gpCode[0] = (short)8;
            dataValue[0] = ThisDrawing.ActiveLayer.Name;
            gpCode[1] = (short)6;
            dataValue[1] = "CENTER";
            FilterOnScreen1(ref TmpSSN, gpCode, dataValue);

            // Each line is turned about its midpoint to horizontal, and the rectangle is built
            // from its ends. Both are then turned back by the same angle, so the line ends where
            // it started. A failure on one line skips it, and i still advances.
            while (i <= TmpSSN.Count - 1)
            {
                try
                {
                    PL = (AcadLine)TmpSSN.Item(i);

                    Ang = Convert.ToDouble(PL.Angle);
                    PtB = (double[])PL.StartPoint;
                    PtE = (double[])PL.EndPoint;
                    Pt1[0] = (PtE[0] + PtB[0]) / 2;
                    Pt1[1] = (PtE[1] + PtB[1]) / 2;
                    Pt1[2] = (PtE[2] + PtB[2]) / 2;

                    PL.Rotate(Pt1, -Ang);
                    PtB = (double[])PL.StartPoint;
                    PtE = (double[])PL.EndPoint;

                    // Vertices in order are start +W/2, start -W/2, end -W/2, end +W/2 in y.
                    // Example: a line from (0,0) to (4,0) with width 0.2 gives (0,0.1), (0,-0.1),
                    // (4,-0.1), (4,0.1).
                    Pt[0] = PtB[0];
                    Pt[1] = PtB[1];
                    Pt[1] = PtB[1] + Widt / 2;
                    Pt[2] = PtB[0];
                    Pt[3] = PtB[1] - Widt / 2;

                    Pt[4] = PtE[0];
                    Pt[5] = PtE[1] - Widt / 2;
                    Pt[6] = PtE[0];
                    Pt[7] = PtE[1] + Widt / 2;

                    PLW = ThisDrawing.ModelSpace.AddLightWeightPolyline(Pt);
                    PLW.Closed = true;
                    PLW.Rotate(Pt1, Ang);
                    PL.Rotate(Pt1, Ang);
                    PLW.Layer = ThisDrawing.ActiveLayer.Name;
                    PLW.color = ACAD_COLOR.acByLayer;
                    PLW.Linetype = "CONTINUOUS";

                }
                catch
                {
                }
                i = i + 1;
            }
        }



    }
}

/*
 * Selects drawing entities through named AutoCAD selection sets built from DXF group-code filters
 * (on-screen picks, windows, fences or the whole drawing) and runs 2D line geometry on the
 * results, alongside text-file helpers and commands for reference lines on a slab boundary. Each
 * selection helper deletes any set of the same name and then adds it again, so the names "SSN",
 * "SSC" and "SSX" are shared: a later call replaces the set an earlier call returned. Zoom and
 * window steps read the shared IsBoundary, LLEFT and URIGHT state. The Trim_RX_to_OPL command uses
 * SlabOuterLineCheck to get one slab polyline, offsets it, lets the user pick Xlines, and draws
 * each Xline's part between its first two crossings with the offset copy.
 */
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;
using TerrainLib;
using System.IO;
using System.Collections;
using System.Windows.Forms;

using System;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        //---------------------------------------------------------------------------
        //******************* ON SCREEN ENTITIES FROM  USER INPUT ****************//
        //---------------------------------------------------------------------------
        public void FilterOnScreen1(ref AutoCAD.AcadSelectionSet ss, short[] gpCode, object[] dataValue)
        {
            // The filter arrays are held as object because the COM selection methods take their
            // filter arguments as variants. The messages read dataValue[0] as the layer and
            // dataValue[1] as the type, so dataValue needs at least two entries in that order.
            object VBgp = gpCode;
            object VBdatavalue = dataValue;
            try
            {
                // SelectionSets.Add fails when the name is already in use, and Item fails when it
                // is not. The old "SSN" set is therefore removed here, and the empty catch absorbs
                // the not-found case. Deleting a set removes only the set, not its entities.
                ThisDrawing.SelectionSets.Item("SSN").Delete();
            }
            catch
            {
            }

            MessageBox.Show("Select ON SCREEN objects <" + Convert.ToString(dataValue[1]) + "(s)> from LAYER <" + Convert.ToString(dataValue[0]) + ">");
            // The user picks interactively. Only entities matching the group codes end up in ss,
            // for example code 8 layer "Slabs" and code 0 type "LWPolyline".
            ss = ThisDrawing.SelectionSets.Add("SSN"); ss.SelectOnScreen(VBgp, VBdatavalue);
            MessageBox.Show(ss.Count + " " + Convert.ToString(dataValue[1]) + "(s)found.");
        }//end of FilterOnScreen1

        //---------------------------------------------------------------------------
        //******************* SINGLE WINDOW FILTER FOR APP OBJECTS ****************//
        //---------------------------------------------------------------------------

        public static void FilterObjectsSingleWindow1(ref AutoCAD.AcadSelectionSet ss, short[] gpCode, object[] dataValue)
        {
            // This method is static, so it works only through the static ThisDrawing, IsBoundary,
            // LLEFT and URIGHT members.
            object gpc;
            object dv;
            gpc = null; dv = null;
            gpc = gpCode; dv = dataValue;
            try
            {
                ThisDrawing.SelectionSets.Item("SSN").Delete();
            }
            catch
            {
            }


            ss = ThisDrawing.SelectionSets.Add("SSN");
            //******* THE METHOD ZOOM WINDOW IS IMPROPER - SELECTS ONLY VISIBLE OBJECTS

            try
            {
                // With a boundary the view zooms to its corners; otherwise it zooms to the drawing
                // extents.
                if (IsBoundary) ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT); else ThisDrawing.Application.ZoomAll();
            }
            catch
            {
                // If the zoom throws and no lower-left corner is stored, the boundary state is
                // cleared and BoundaryCheck is called.
                if (LLEFT == null) { IsBoundary = false; isBoundaryDeleted(); BoundaryCheck(); }

            }
            // Without a boundary no selection is made, so ss stays an empty new set and the
            // message below reports 0.
            if (IsBoundary) ss.Select(AutoCAD.AcSelect.acSelectionSetWindow, LLEFT, URIGHT, gpc, dv);
            if (ss.Count == 0)
            {
                MessageBox.Show(ss.Count.ToString() + " " + dataValue[1].ToString() + "(s)found.");
            }
        }//end of FilterObjectsSingleWindow1

        //******************DISTANCE BETWEEN A POINT AND A LINE**********************//
        public double[] GetSlopeEquation2D(double[] P1, double[] P2)
        {
            double[] retArr = null;
            double[] funct = new double[2];
            double fm = 0;
            double Dx = 0;
            double Dy = 0;
            Dx = P2[0] - P1[0];
            Dy = P2[1] - P1[1];
            // Dx is rounded to 4 decimals, so a run smaller than 0.00005 counts as vertical and
            // gets slope 1e10. Example: P1 (1,2) and P2 (3,6) give Dx 2, Dy 4 and the result [2,
            // 2]; P1 (1,2) and P2 (1,6) give [1e10, 2].
            if (System.Math.Round(Dx, 4) != 0)
            {
                fm = Dy / Dx;
            }
            else
            {
                fm = System.Math.Pow(10, 10);
            }
            funct[0] = fm;
            // The second element is simply P1's y value.
            funct[1] = P1[1];
            retArr = funct;
            return retArr;
        }

        public bool IsLinesParallel(double[] P1, double[] P2, double[] P3, double[] p4)
        {
            bool result = false;
            double[] FL1 = null;
            double[] FL2 = null;
            FL1 = GetSlopeEquation2D(P1, P2);
            FL2 = GetSlopeEquation2D(P3, p4);
            // Slopes are compared after rounding to 4 decimals, and two vertical segments both get
            // 1e10, so they count as parallel. Example: (0,0)-(2,1) and (0,3)-(4,5) both have
            // slope 0.5 and return true.
            if (System.Math.Round(FL1[0], 4) == System.Math.Round(FL2[0], 4))
            {
                result = true;
            }
            return result;
        }
        public double DistanceBetweenParellelLines(double[] P1, double[] P2, double[] P3, double[] p4)
        {
            double result = 0;
            double ret = 0;
            // Pairs that are not parallel fall to the else branch and return 1e10.
            if (IsLinesParallel(P1, P2, P3, p4))
            {
                if (GetSlopeEquation2D(P1, P2)[0] > System.Math.Pow(10, 10))
                {
                    ret = System.Math.Abs(P3[0] - P1[0]);
                }
                else
                {
                    // Only P3 is measured against the line through P1 and P2; p4 takes part only
                    // in the parallel test. Abs removes the side sign of the perpendicular length.
                    ret = System.Convert.ToDouble(System.Math.Abs(LengthOfPerpendicularFromPtToaStraightLine2D(P1, P2, P3)));
                }
            }
            else
            {
                ret = System.Math.Pow(10, 10);
            }
            result = ret;
            return result;
        }
        public double LengthOfPerpendicularFromPtToaStraightLine2D(double[] P1, double[] P2, double[] px)
        {
            double result = 0;
            double[] abc = null;
            double a = 0;
            double b = 0;
            double c = 0;
            // The three values in abc are used as a, b and c of a x + b y + c for the line through
            // P1 and P2.
            abc = GetEquationOfLineAXBYC_2D(P1, P2);
            a = System.Convert.ToDouble(abc[0]);
            b = System.Convert.ToDouble(abc[1]);
            c = System.Convert.ToDouble(abc[2]);
            double ret = 0;
            // This is the signed point-to-line distance (a x + b y + c) / sqrt(a² + b²), and its
            // sign shows which side of the line px lies on. Example: a 0, b 1, c -2 (the line y =
            // 2) with px (5,5) gives 3.
            ret = System.Convert.ToDouble((a * px[0] + b * px[1] + c) / System.Math.Sqrt(System.Math.Pow(a, 2) + System.Math.Pow(b, 2)));
            result = ret;
            return result;
        }

        public void FilterProximityLines(AutoCAD.AcadLine[] eL, double aRad, string ALN, ref AutoCAD.AcadSelectionSet SSC, ref double[] px, ref double Gap)
        {

            // Only eL[0] is used. Its midpoint mPt becomes the centre of a probe segment of length
            // 2*aRad laid perpendicular to it.
            double[] sP = (double[])(object)eL[0].StartPoint;
            double[] eP = (double[])(object)eL[0].EndPoint;
            double[] P1 = new double[3];
            double[] P2 = new double[3];
            double[] mPt = new double[3];
            double[] endPt = new double[3];
            AutoCAD.AcadLine SL;
            double[] SPT, EPT;
            short[] gpcode = new short[2];
            object[] dataValue = new object[2];
            P1[0] = sP[0];
            P1[1] = sP[1];
            P2[0] = eP[0];
            P2[1] = eP[1];
            mPt[0] = (double)(P1[0] + P2[0]) / 2;
            mPt[1] = (double)(P1[1] + P2[1]) / 2;
            mPt[2] = 0;
            // The probe starts as a horizontal line from mPt to mPt plus 2*aRad in x. Moving it by
            // -aRad in the next steps centres it on mPt.
            endPt[0] = System.Convert.ToDouble(mPt[0] + (aRad) * 2);
            endPt[1] = System.Convert.ToDouble(mPt[1]);
            endPt[2] = mPt[2];
            SL = ThisDrawing.ModelSpace.AddLine(mPt, endPt);
            endPt[0] = System.Convert.ToDouble(mPt[0] + aRad * 1);
            endPt[1] = mPt[1];
            SL.Move(endPt, mPt);
            // Atan(1)*2 is pi/2, so the probe turns perpendicular to eL[0]. Example: with eL[0]
            // horizontal, mPt (5,5) and aRad 1, the probe goes from (5,5)-(7,5) to (4,5)-(6,5)
            // after the move, then to (5,4)-(5,6) after the rotation.
            SL.Rotate(mPt, eL[0].Angle + (System.Math.Atan(1) * 2));
            EPT = (double[])(object)SL.EndPoint;
            SPT = (double[])(object)SL.StartPoint;
            // px now shares the mPt array, so later writes to mPt also show through px.
            px = mPt;
            // The probe entity is needed only for its end points, so it is erased before the fence
            // selection.
            SL.Erase();
            // The filter keeps entities on layer ALN (code 8) whose type is Line (code 0).
            gpcode[0] = 8; dataValue[0] = ALN; gpcode[1] = 0; dataValue[1] = "Line";
            FilterFenceSingleEntity(SPT, EPT, ref SSC, gpcode, dataValue);
            // Gap and the centre are computed only when the fence crosses exactly two lines.
            // Otherwise px stays at the midpoint of eL[0] and Gap is left unchanged.
            if (SSC.Count != 2)
            {
                px = mPt;
            }
            else
            {

                SL = ThisDrawing.ModelSpace.AddLine(SPT, EPT);
                // acExtendThisEntity extends only the temporary line, so a crossing is found even
                // when it lies past the probe's ends.
                double[] IS1 = (double[])(object)SL.IntersectWith((object)SSC.Item(0), AutoCAD.AcExtendOption.acExtendThisEntity);
                double[] IS2 = (double[])(object)SL.IntersectWith(SSC.Item(1), AutoCAD.AcExtendOption.acExtendThisEntity);
                // Gap is the distance between the two crossing points as returned by Di2D, and px
                // becomes their midpoint.
                Gap = Di2D(IS1, IS2);
                SL.Delete();
                mPt[0] = IS1[0] / 2 + IS2[0] / 2;
                mPt[1] = IS1[1] / 2 + IS2[1] / 2;
                px = mPt;
            }
        }//FilterProximityLines

        //---------------------------------------------------------------------------
        //******************* SIMPLE WINDOW FILTER FOR SINGLE OBJECT - FILTERS THE OBJECTS  ****************//
        //---------------------------------------------------------------------------

        public void FilterObjectsSingleWindow2(ref AutoCAD.AcadSelectionSet ss, string SSN, short[] gpCode, object[] dataValue)
        {
            object gpc, dv;
            gpc = null; dv = null;
            gpc = gpCode; dv = dataValue;

            try
            {
                ThisDrawing.SelectionSets.Item(SSN).Delete();
            }
            catch
            {
            }

            // Unlike the other helpers, this one takes its set name from the caller, so callers
            // can keep separate sets.
            ss = ThisDrawing.SelectionSets.Add(SSN);
            if (IsBoundary) ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT);
            // ZoomAll runs after any boundary zoom, so the selection is made with the whole
            // drawing in view. The window always uses LLEFT and URIGHT, whether or not IsBoundary
            // is set.
            ThisDrawing.Application.ZoomAll();
            ss.Select(AutoCAD.AcSelect.acSelectionSetWindow, LLEFT, URIGHT, gpc, dv);
        }//End of FilterObjectsSingleWindow2

        //---------------------------------------------------------------------------
        //******************* SIMPLE WINDOW FILTER FOR SINGLE OBJECT PLINE OR LWPLINE - CREATES 2 CORNER FENCE IN A WINDOW  ANDF FILTERS THE OBJECTS ****************//
        //---------------------------------------------------------------------------
        public void FilterFenceSingleEntity(double[] P1, double[] P2, ref AutoCAD.AcadSelectionSet ss, short[] gpCode, object[] dataValue)
        {
            object gp, dv;
            double[] CRn = new double[6];
            // CRn holds P1 and then P2 as two 3D points, which forms a two-point fence. Both
            // arrays need at least three elements.
            CRn[0] = P1[0]; CRn[1] = P1[1]; CRn[2] = P1[2]; CRn[3] = P2[0]; CRn[4] = P2[1]; CRn[5] = P2[2];
            gp = gpCode; dv = dataValue;
            // A single loop has two points  in the CRn array
            try
            {
                // The "SSC" name is shared with FilterFenceTwoEntities, so each of these methods
                // replaces the set the other returned.
                ThisDrawing.SelectionSets.Item("SSC").Delete();
            }
            catch
            {
            }

            ss = ThisDrawing.SelectionSets.Add("SSC");
            ss.SelectByPolygon(AutoCAD.AcSelect.acSelectionSetFence, CRn, gp, dv);
            // The message also appears when called from FilterProximityLines and the probe crosses
            // nothing.
            if (ss.Count == 0) { MessageBox.Show(dataValue[1] + " Objects in the select_entities_Multiple are none."); }
        }

        //---------------------------------------------------------------------------
        //******************* SIMPLE WINDOW FILTER FOR TWO ENTITIES PLINE OR LWPLINE - CREATES N CORNER FENCE IN A WINDOW  ANDF FILTERS THE OBJECTS ****************//
        //---------------------------------------------------------------------------
        public void FilterFenceTwoEntities(AutoCAD.AcadLine FenceLine, ref AutoCAD.AcadSelectionSet ss, string LayerName, string[] ObjectName, bool IsAlert)
        {
            // The filter has five entries: the layer, an opening Or, two type conditions and the
            // closing Or. Together they mean layer AND (type A OR type B), and ObjectName needs at
            // least two entries.
            short[] gpCode = new short[5];
            object[] dataValue = new object[5];
            object gp;
            object dv;
            double[] FenceCoordinates = new double[6];
            // The fence runs from FenceLine's start point to its end point.
            double[] CRn = (double[])(object)FenceLine.StartPoint;
            FenceCoordinates[0] = CRn[0]; FenceCoordinates[1] = CRn[1]; FenceCoordinates[2] = CRn[2];
            CRn = (double[])(object)FenceLine.EndPoint;
            FenceCoordinates[3] = CRn[0]; FenceCoordinates[4] = CRn[1]; FenceCoordinates[5] = CRn[2];
            gpCode[0] = 8; dataValue[0] = LayerName;
            gpCode[1] = -4; dataValue[1] = "<Or";
            // For "INSERT", the first alternative is the subclass marker AcDbBlockReference (code
            // 100) instead of an entity type. Example: LayerName "Walls" with ObjectName
            // {"INSERT","LINE"} selects block references or lines on Walls.
            if (ObjectName[0] == "INSERT") { gpCode[2] = 100; dataValue[2] = "AcDbBlockReference"; } else { gpCode[2] = 0; dataValue[2] = ObjectName[0]; }
            gpCode[3] = 0; dataValue[3] = ObjectName[1];
            gpCode[4] = -4; dataValue[4] = "Or>";
            gp = gpCode; dv = dataValue;
            try
            {
                ThisDrawing.SelectionSets.Item("SSC").Delete();
            }
            catch
            {
            }

            ss = ThisDrawing.SelectionSets.Add("SSC");
            ss.SelectByPolygon(AutoCAD.AcSelect.acSelectionSetFence, FenceCoordinates, gp, dv);
            // With IsAlert false the selection is made without any message.
            if (IsAlert)
            {
                if (ss.Count != 0)
                {
                    if (ObjectName[0] == "INSERT")
                    {
                        MessageBox.Show(ss.Count + " Block Reference " + " Objects found in the layer " + LayerName);
                    }
                    else
                    {
                        MessageBox.Show(ss.Count + " " + ObjectName[0] + " and " + ObjectName[1] + " (s)found.");
                    }
                }
                else
                {
                    MessageBox.Show(ss.Count + " " + ObjectName[0] + " and " + ObjectName[1] + "- No objects found in the layer " + LayerName);
                }
            }
        }

        //---------------------------------------------------------------------------
        //******************* SIMPLE All FROM A BOUNDARY ****************//
        //---------------------------------------------------------------------------

        public static void QuickFilterAllFromBoundary(string ObjectName, string LayerName, ref AutoCAD.AcadSelectionSet ss)
        {
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            gpCode[0] = 8; dataValue[0] = LayerName;
            gpCode[1] = 0; dataValue[1] = ObjectName;
            try
            {
                ThisDrawing.SelectionSets.Item("SSN").Delete();
            }
            catch
            {
            }


            ss = ThisDrawing.SelectionSets.Add("SSN");
            // acSelectionSetAll uses no corner points, so Type.Missing is passed for both. The set
            // covers the whole drawing, filtered only by layer and type.
            ss.Select(AutoCAD.AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, gpCode, dataValue);
        }//Quick FilterAll

        //---------------------------------------------------------------------------
        //******************* ON SCREEN TWO ENTITIES FROM  USER INPUT ****************//
        //---------------------------------------------------------------------------
        public void FilterObjectsOnScreenTwoObjTypes(ref AutoCAD.AcadSelectionSet ss, string LayerName, string[] ObjectName)
        {
            short[] gpCode = new short[5];
            object[] dataValue = new object[5];
            gpCode[0] = 8; dataValue[0] = LayerName;
            gpCode[1] = -4; dataValue[1] = "<Or";
            // This builds the same layer-and-either-type filter as FilterFenceTwoEntities,
            // including the block-reference case for "INSERT".
            if (ObjectName[0] == "INSERT") { gpCode[2] = 100; dataValue[2] = "AcDbBlockReference"; } else { gpCode[2] = 0; dataValue[2] = ObjectName[0]; }
            gpCode[3] = 0; dataValue[3] = ObjectName[1];
            gpCode[4] = -4; dataValue[4] = "Or>";
            object VBgp = gpCode;
            object VBdatavalue = dataValue;
            try
            {
                ThisDrawing.SelectionSets.Item("SSX").Delete();
            }
            catch
            {
            }

            ss = ThisDrawing.SelectionSets.Add("SSX");
            MessageBox.Show("Select two ENTITIES that are required under filter");
            // Of the entities the user picks, only those on LayerName matching either type are
            // kept in "SSX".
            ss.SelectOnScreen(VBgp, VBdatavalue);
            if (ss.Count != 0)
            {
                if (ObjectName[0] == "INSERT")
                {
                    MessageBox.Show(ss.Count + " Block Reference " + " Objects found in the layer " + LayerName);
                }
                else
                {
                    MessageBox.Show(ss.Count + " " + ObjectName[0] + " and " + ObjectName[1] + " (s)found.");
                }
            }
            else
            {
                MessageBox.Show(ss.Count + " " + ObjectName[0] + " and " + ObjectName[1] + "- No objects found in the layer " + LayerName);
            }
        }//end of FilterOnScreenY from user input

        //---------------------------------------------------------------------------
        public void GetDataFromTExtFile(string FName, ref double[,] MyData)
        {
            // Tab-delimited rows of the file in the drawing's folder, each field read as a number.
            string[] rows = Array.FindAll(File.ReadAllLines(ThisDrawing.Path + @"\" + FName + ".txt"), r => r.Trim().Length > 0);
            // Each non-blank row gets five columns: extra fields are ignored and missing ones stay
            // 0.
            MyData = new double[rows.Length, 5];
            for (int r = 0; r < rows.Length; r++)
            {
                string[] fields = rows[r].Split('\t');
                for (int f = 0; f < fields.Length && f < 5; f++)
                    MyData[r, f] = Microsoft.VisualBasic.Conversion.Val(fields[f]);
            }
        }//GetDataFromTextFile

        //---------------------------------------------------------------------------
        //******************* NOTEPAD OUTPUT AND DATA ENTRY ****************//
        //---------------------------------------------------------------------------
        public void NotePadOutputFile(string FileName)
        {
            //Output files are written in working location of the dwg file and Directory.GetCurrentDirectory()
            //will be different.
            DataOutputFilePath = ThisDrawing.Path + @"\" + FileName + ".txt";
            // This creates or empties the file, and DataOutputFilePath keeps its path so other
            // code can write to it.
            File.WriteAllText(DataOutputFilePath, "");
        }//end of NotePadOutputFile(ref

        public void CreateOutPutHTMLFile(string FileName)
        {

            var lines = new[] { "first", "second", "third" };
            // Passing false overwrites any existing file. The three fixed lines go to a .txt file
            // in the drawing's folder.
            using (StreamWriter outputFile = new StreamWriter(ThisDrawing.Path + @"\" + FileName + ".txt", false))
            {
                foreach (string line in lines)
                    outputFile.WriteLine(line);
            }//using
        }//end of CreateOutPutHTMLFile

        [CommandMethod("Trim_RX_to_OPL")]
        public void Trim_RX_to_OPL()
        {
            // The view is set to top, and nothing is changed unless LayerWarning returns true.
            Top_View();
            if (!LayerWarning()) return;
            AutoCAD.AcadLWPolyline OBPL = null, IBPL = null; bool issl = false; object[] midobj;
            double[] ips;
            double[] SPT = new double[3];
            double[] EPT = new double[3];
            AutoCAD.AcadLayer AL = ThisDrawing.ActiveLayer;
            // SlabOuterLineCheck must both set issl and hand back a polyline. When several slab
            // polylines are picked, OBPL stays null and the command ends in the else branch.
            SlabOuterLineCheck(ref OBPL, ref issl);
            if (issl && OBPL != null)
            {
                // IBPL and OBPL refer to the same entity. The slab polyline itself therefore
                // receives the reordered vertices and the ByLayer colour.
                IBPL = OBPL;
                double[] BP = (double[])(object)IBPL.Coordinates;
                // ptx has one entry per vertex (half the coordinate count) and is passed by
                // reference with BP to PolyLineToCounterClockWise.
                double[] ptx = new double[BP.Length / 2];
                TerrainLib.MathFunctions.PolyLineToCounterClockWise(ref BP, ref ptx);
                IBPL.Coordinates = BP;
                IBPL.color = AutoCAD.ACAD_COLOR.acByLayer;
            }
            else { MessageBox.Show("No Slab boundary exists. The command terminates!"); return; }
            // The offset copy at distance 0.05 replaces OBPL only for the intersections. It is
            // deleted after the loop, leaving the slab polyline in place.
            midobj = (object[])(object)IBPL.Offset(0.05);
            OBPL = (AutoCAD.AcadLWPolyline)midobj[0];
            BoundaryCheck();
            short[] GSSV = new short[2];
            object[] DSSV = new object[2];
            // The filter keeps Xlines on the layer that was active when the command began.
            GSSV[0] = 8; DSSV[0] = AL.Name; GSSV[1] = 0; DSSV[1] = "Xline";
            AutoCAD.AcadSelectionSet ACLK = null;
            FilterOnScreen1(ref ACLK, GSSV, DSSV);
            AutoCAD.AcadLine AL1 = null;
            for (int i = 0; i <= ACLK.Count - 1; i++)
            {
                ips = (double[])(object)OBPL.IntersectWith((object)ACLK.Item((object)i), AutoCAD.AcExtendOption.acExtendNone);
                // Six values mean at least two crossing points, and only the first two are joined.
                // Example: ips of length 6 holding (0,0,0) and (10,0,0) gives a line from (0,0,0)
                // to (10,0,0).
                if (ips.Length >= 6)
                {
                    SPT[0] = ips[0]; SPT[1] = ips[1]; SPT[2] = ips[2];
                    EPT[0] = ips[3]; EPT[1] = ips[4]; EPT[2] = ips[5];
                    AL1 = ThisDrawing.ModelSpace.AddLine(SPT, EPT);
                    AL1.Layer = AL.Name; AL1.color = AutoCAD.ACAD_COLOR.acByLayer;
                    AL1.Linetype = "CENTER"; AL1.LinetypeScale = 1; AL1.Lineweight = AutoCAD.ACAD_LWEIGHT.acLnWt000;
                }
            }
            OBPL.Delete();
            MessageBox.Show("Reference Lines are copied to << " + AL.Name + " >> Layer and trimmed to OUTER SLAB LIMITS.");
            //find the plinelayer in the layer collection and make it visible
            for (int l = 0; l <= ThisDrawing.Layers.Count - 1; l++)
            {
                // Layer names are compared with ==, so the match is case sensitive.
                if (((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(l)).Name == AL.Name)
                {
                    ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(l)).LayerOn = true; break;
                }
            }
            ThisDrawing.Regen(AutoCAD.AcRegenType.acActiveViewport);
        }
        //*****************
        //*********************ReferenceLines_Duplicates
        //************************************
        public void ReferenceLines_Duplicates()
        {
            AutoCAD.AcadXline[] Specific_Length_XLines = null;
            int COUNT1 = 0, COUNT2 = 0, COUNT3 = 0;
            AutoCAD.AcadXline[] EXTM = new AutoCAD.AcadXline[1], Duplicates = null;
            double[] IPT, RIPT;
            AutoCAD.AcadSelectionSet ASC = null;
            AutoCAD.AcSelect SM = AutoCAD.AcSelect.acSelectionSetCrossing;
#pragma warning disable
            // Red marks an Xline as already processed. Each pass keeps the first non-red Xline,
            // turns it red, and erases every other non-red Xline whose crossings with ByPL match
            // its own. Xlines that were red at the start are skipped as if processed.
            do
            {
                // Each pass reads all XLINE entities again through QuickFilter1, so erased ones
                // drop out. COUNT1 restarts at 0 and Array.Resize grows from length 1, so the
                // array length equals this pass's count.
                COUNT1 = 0; QuickFilter1("XLINE", "*", ref ASC, SM);
                foreach (AutoCAD.AcadXline AXL in ASC)
                {
                    if (AXL.color != AutoCAD.ACAD_COLOR.acRed)
                    {
                        Array.Resize(ref Specific_Length_XLines, COUNT1 + 1);
                        Specific_Length_XLines[COUNT1] = AXL; COUNT1++;
                    }//end of if
                }//end of foreach
                // When no non-red Xline is left, red marks turn yellow and the method returns
                // before the linetype step at the end.
                if (COUNT1 == 0)
                {
                    foreach (AutoCAD.AcadXline AXL in ASC)
                    {
                        if (AXL.color == AutoCAD.ACAD_COLOR.acRed)
                        { AXL.color = AutoCAD.ACAD_COLOR.acYellow; }
                    }//foreach RX
                    return;
                }//End of False
                EXTM[0] = Specific_Length_XLines[0]; EXTM[0].color = AutoCAD.ACAD_COLOR.acRed;
                // The comparison reads indices 0, 1, 3 and 4 of IPT and RIPT, so each Xline
                // compared must cross ByPL at least twice.
                IPT = (double[])EXTM[0].IntersectWith((object)ByPL, AutoCAD.AcExtendOption.acExtendNone);
                for (COUNT2 = 1; COUNT2 < Specific_Length_XLines.Length; COUNT2++)
                {
                    RIPT = (double[])Specific_Length_XLines[COUNT2].IntersectWith((object)ByPL, AutoCAD.AcExtendOption.acExtendNone);
                    // Two Xlines count as duplicates when x and y of both crossings agree after
                    // rounding to 2 decimals, with the crossings in the same order.
                    if (Math.Round(RIPT[0], 2) == Math.Round(IPT[0], 2) && Math.Round(RIPT[1], 2) == Math.Round(IPT[1], 2) && Math.Round(RIPT[3], 2) == Math.Round(IPT[3], 2) && Math.Round(RIPT[4], 2) == Math.Round(IPT[4], 2))
                    {
                        Array.Resize(ref Duplicates, COUNT3 + 1); Duplicates[COUNT3] = Specific_Length_XLines[COUNT2]; COUNT3++;
                    }
                }//end of COUNT2
                if (COUNT3 > 0) { for (COUNT3 = 0; COUNT3 < Duplicates.Length; COUNT3++) { AutoCAD.AcadXline AXL = Duplicates[COUNT3] as AutoCAD.AcadXline; AXL.Erase(); } }
                // COUNT3 is reset so the next pass starts a new duplicate list.
                COUNT3 = 0;
            } while (COUNT1 > 1); QuickFilter1("XLINE", "*", ref ASC, SM);
            foreach (AutoCAD.AcadXline AXL in ASC)
            {
                if (AXL.color == AutoCAD.ACAD_COLOR.acRed) { AXL.color = AutoCAD.ACAD_COLOR.acYellow; }
                // Every remaining Xline gets the CENTER linetype, scale 1 and zero lineweight.
                AXL.Linetype = "CENTER"; AXL.LinetypeScale = 1; AXL.Lineweight = AutoCAD.ACAD_LWEIGHT.acLnWt000;
            }//foreach RX
#pragma warning restore    
            ThisDrawing.Regen(AutoCAD.AcRegenType.acActiveViewport);
        }//end of RX_Line
        public void RectangleFromLine(AutoCAD.AcadLine L1, double width, string layer)
        {

            double angle = 0;
            double[] MD = new double[3];
            double[] EP = new double[3];
            double[] SP = new double[3];
            double[] VLA = new double[8];
            AutoCAD.AcadLWPolyline WarrPl = null;
            angle = System.Convert.ToDouble(L1.Angle);
            SP = (double[])(object)L1.StartPoint;
            EP = (double[])(object)L1.EndPoint;

            MD[0] = (EP[0] + SP[0]) / 2;
            MD[1] = (EP[1] + SP[1]) / 2;
            MD[2] = (EP[2] + SP[2]) / 2;
            // The line is turned about its midpoint to horizontal, so the corners need only y
            // offsets. It is turned back at the end, leaving L1 as it was.
            L1.Rotate(MD, -angle);
            SP = (double[])(object)L1.StartPoint;
            EP = (double[])(object)L1.EndPoint;

            // The corners run start plus w/2, start minus w/2, end minus w/2, end plus w/2.
            // Example: a horizontal line (0,0)-(10,0) with width 2 gives (0,1), (0,-1), (10,-1),
            // (10,1).
            VLA[0] = SP[0];
            VLA[1] = SP[1];
            VLA[1] = SP[1] + width / 2;
            VLA[2] = SP[0];
            VLA[3] = SP[1] - width / 2;
            VLA[4] = EP[0];
            VLA[5] = EP[1] - width / 2;
            VLA[6] = EP[0];
            VLA[7] = EP[1] + width / 2;
            WarrPl = (AutoCAD.AcadLWPolyline)ThisDrawing.ModelSpace.AddLightWeightPolyline(VLA);
            WarrPl.Closed = true;
            // Turning back about the same midpoint centres the closed polyline on L1, with its
            // long sides parallel to L1.
            WarrPl.Rotate(MD, angle);
            L1.Rotate(MD, angle);
            WarrPl.Layer = layer; WarrPl.color = AutoCAD.ACAD_COLOR.acByLayer;

        }//end of RectangleFromLine
        //*****
        public List<SortingObjects> OrderPoliesOnLineFence(AutoCAD.AcadSelectionSet ss)
        {
            List<SortingObjects> LSO = new List<SortingObjects>();
            // With zero or one selected entity the list stays empty.
            if (ss.Count > 1)
            {
                for (int i = 0; i < ss.Count; i++)
                {
                    // Circles use their centre; any other entity must be an LWPolyline, or the
                    // cast throws.
                    double[] CNG = ss.Item(i) is AutoCAD.AcadCircle ? (double[])((AutoCAD.AcadCircle)ss.Item(i)).Center : (double[])(object)((AutoCAD.AcadLWPolyline)ss.Item(i)).Coordinates;
                    // The sort key is x+y of the first vertex (or of a circle's centre), which orders
                    // polylines roughly along a diagonal; two polylines can share the same key.
                    LSO.Add(new SortingObjects(ss.Item(i), CNG[0] + CNG[1]));
                }//end of for //TL
            }//end of if
            // The order comes from SortingObjects' own comparison.
            LSO.Sort();
            return LSO;
        }//end of OrderPoliesOnLineFence(
        public void SortPolies(System.Collections.ArrayList[] array1, int x)
        {
        }//End of SortPolies
        public void GetPLtoCounterClockwise(AutoCAD.AcadLWPolyline InObjPoly)
        {
            double[] PL1;
            // The -0.01 offset copy is made only to compare areas, and it is deleted at the end
            // whatever the result.
            AutoCAD.AcadLWPolyline[] inpl = Array.ConvertAll<object, AutoCAD.AcadLWPolyline>((object[])(object)InObjPoly.Offset(-0.01), o => (AutoCAD.AcadLWPolyline)o);
            int g = 0;
            PL1 = (double[])InObjPoly.Coordinates;
            // The area comparison decides whether the vertex order is reversed.
            if ((double)inpl[0].Area > (double)InObjPoly.Area)
            {
                double[] pts1 = new double[PL1.Length - 1 + 1];
                // Vertices are copied in reverse, one x,y pair at a time. Example with 4 vertices
                // (8 values): pts1[0..1] takes PL1[6..7], pts1[2..3] takes PL1[4..5], and so on.
                for (g = 0; g <= (PL1.Length - 1); g += 2)
                {
                    pts1[g] = PL1[(int)(PL1.Length - 1 - 1 - g)];
                    pts1[g + 1] = PL1[(int)(PL1.Length - 1 - g)];
                }
                // The reversed vertices are written back into the same entity, so the caller's
                // reference and layer stay valid.
                InObjPoly.Coordinates = pts1;
                InObjPoly.Closed = true;
            }
            inpl[0].Delete();
        }//end of GetPLtoCounterClockwise
        public void SlabOuterLineCheck(ref AutoCAD.AcadLWPolyline SOL, ref bool IsSlab)
        {
            int i = 0;
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            AutoCAD.AcadSelectionSet ASC = null;
            // BoundaryCheck runs before the zoom that reads IsBoundary, LLEFT and URIGHT.
            BoundaryCheck();
            for (i = 0; i <= ThisDrawing.Layers.Count - 1; i++)
            {
                // Only a layer named exactly "Slabs" counts, and it is switched on so its
                // polylines can be picked. IsSlab is only ever set to true here, so its starting
                // value carries through when no such layer exists.
                if (((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(i)).Name == "Slabs")
                {
                    IsSlab = true; ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(i)).LayerOn = true; break;
                }
            }
            if (IsBoundary) ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT); else ThisDrawing.Application.ZoomAll();

            if (IsSlab)
            {
                gpCode[0] = 8; dataValue[0] = "Slabs";
                gpCode[1] = 0; dataValue[1] = "LWPolyline";
                FilterOnScreen1(ref ASC, gpCode, dataValue);
                // Exactly one picked polyline is returned in SOL. With several, only a message is
                // shown: SOL is left as passed and IsSlab stays true, which is why Trim_RX_to_OPL
                // also tests for null.
                if (ASC.Count > 1)
                {
                    MessageBox.Show("There are several polylines selected in the SLAB Layer. Needs only one Object bounding your Project. Select one for driving the program");
                }
                else if (ASC.Count == 0) { MessageBox.Show("Found NO SLAB Polyline delineating your project. Command terminates to respond correctly."); MessageBox.Show("There is no selection of Polyline in Slab layer. Program terminates!"); IsSlab = false; }
                else
                { SOL = (AutoCAD.AcadLWPolyline)(object)ASC.Item(0); SOL.Lineweight = AutoCAD.ACAD_LWEIGHT.acLnWt000; }
            }
            else { MessageBox.Show("No SLAB layer Exists. Command termintaes until a SLAB Layer is created."); }
        }//end of SlabOuterLineCheck
    }//End of Class MenuCommands
}//end of ns

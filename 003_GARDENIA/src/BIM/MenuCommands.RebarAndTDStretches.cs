/*
 * Draws reinforcement bar sets in AutoCAD and tabulates them, and separately chains plan geometry
 * into polylines. The two rebar commands pair a bar polyline with an aligned dimension spanning
 * the distribution range and an MText label. They store the polyline as a block whose base point
 * is where it crosses the dimension, insert that block at evenly spaced points between the
 * extension-line points, and append one tab-separated row per set to the file at
 * DataOutputFilePath. The block must exist before DistributeBarsBetweenTwoPoints inserts it by
 * name. TDStretchesFromPlan turns lines, arcs and polylines into point lists, joins lists whose
 * ends meet, and draws each result.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Autodesk.AutoCAD.Runtime;
using AutoCAD;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        // To create single set of bars between single raft polyline contour and the rebar distribution dimensions

        [CommandMethod("RebarOverRange_SingleSet")]
        public void RebarOverRange_SingleSet()
        {
            AcadSelectionSet SSSelectedObjects = null;
            int i = 0;
            AcadLWPolyline PLRebar = null;
            AcadDimAligned RebarDimension = null;
            AcadMText TextRebar = null;

            string[] strTextArray = null;
            double barDia, backCover;
            double XMost, YMost;
            string[] strFilter = new string[3];

            AcadLayer CurrentLayer;
            string BlkName;
            double[] ArrayDouble;
            object Explode;
            double[] ArrayOrigCentre = new double[3];
            double[] Coord1 = null, Coord4 = null, Coord5 = null;
            AcadLine LineBlank = null;
            AcadEntity[] retEntities = null;
            string ReportString;

            double[] ArrayStorageDouble = new double[3];

            string ProgramRecord;
            int RebarCount;
            string RebarRecord;

            // Runs before BoundaryCheck and before the output file is opened, so declining the
            // warning leaves no header row written.
            if (!this.LayerWarning())
                return;

            BoundaryCheck();


            ProgramRecord = "AEC_Rebar_";
            NotePadOutputFile(ProgramRecord);

            // The header names ten columns, and the row built later fills them in the same order,
            // ending with the block name, each value followed by a tab.
            RebarRecord = "Dia\tX-Coord\tY-Coord\tLength\tRange\tSpacing\tNos\tKg/m\tKgs\tBlockName\t";
            System.IO.File.AppendAllText(DataOutputFilePath, RebarRecord + Environment.NewLine);

            strFilter[0] = "LWPOLYLINE";
            strFilter[1] = "DIMENSION";
            strFilter[2] = "MTEXT";
            // The filter requires the active layer and any one of the three type names, so only
            // entities on the current layer can be picked.
            QuickFilterMultipleEntities(strFilter, Convert.ToString(ThisDrawing.ActiveLayer.Name), ref SSSelectedObjects);

            // Only the first three selected items are examined, one per entity type in the filter,
            // or fewer when fewer are selected.
            for (i = 0; i <= Math.Min(strFilter.Length, SSSelectedObjects.Count) - 1; i++)
            {
                // A later selected item of the same type replaces an earlier one.
                if (SSSelectedObjects.Item(i).ObjectName == "AcDbPolyline")
                {
                    PLRebar = (AcadLWPolyline)SSSelectedObjects.Item(i);
                    // Elevation 0 puts the polyline in the plane of the z 0 helper line built
                    // below, so the two can intersect.
                    PLRebar.Elevation = 0;
                }
                else if (SSSelectedObjects.Item(i).ObjectName == "AcDbAlignedDimension")
                {
                    RebarDimension = (AcadDimAligned)SSSelectedObjects.Item(i);
                }
                else if (SSSelectedObjects.Item(i).ObjectName == "AcDbMText")
                {
                    TextRebar = (AcadMText)SSSelectedObjects.Item(i);
                }
                else
                {
                    MessageBox.Show("Selection does not contain matching fields");
                }
            }
            // All three types are required; a missing one ends the command after the header row
            // has already been written to the file.
            if (PLRebar == null || RebarDimension == null || TextRebar == null)
            {
                MessageBox.Show("Selection does not contain matching fields");
                return;
            }

            // The label is split on hyphens: for "T12-150" the first part gives 12 once every T is
            // removed, stored in backCover, and the second gives 150, stored in barDia. A label
            // without a hyphen has no second part, and a non-numeric part makes double.Parse
            // throw.
            strTextArray = Strings.Split(TextRebar.TextString, "-", -1, Microsoft.VisualBasic.CompareMethod.Binary);
            barDia = double.Parse(strTextArray[1]);
            backCover = double.Parse(strTextArray[0].Replace("T", ""));
            PLRebar.Elevation = 0;

            // The extension-line points mark the two ends of the distribution range; their z is
            // zeroed so the helper line lies at the polyline's elevation.
            ArrayStorageDouble = (double[])RebarDimension.ExtLine1Point;
            double[] P2 = (double[])RebarDimension.ExtLine2Point;
            ArrayStorageDouble[2] = 0;
            P2[2] = 0;

            // The temporary line is used for the intersection test and for the Range column, then
            // deleted.
            LineBlank = ThisDrawing.ModelSpace.AddLine(ArrayStorageDouble, P2);
            ArrayDouble = (double[])PLRebar.IntersectWith(LineBlank, AcExtendOption.acExtendNone);
            // The block name joins the label's first number, the polyline length and the first
            // extension point's X and Y, each to three decimals, e.g. 12_5.000_10.000_2.000; a
            // later set with the same values gets the same name.
            ReportString = backCover + "_" + Strings.Format(PLRebar.Length, "###0.000") + "_" + Strings.Format(ArrayStorageDouble[0], "###0.000") + "_" + Strings.Format(ArrayStorageDouble[1], "###0.000");
            // Nothing is drawn or recorded when the polyline does not cross the range line.
            if (ArrayDouble.Length - 1 != -1)
            {
                RebarDimension.DimensionLineExtend = 0;

                // The crossing point becomes the block's base point, so each inserted copy is the
                // polyline moved until its crossing lands on an insertion point.
                RebarCreateBlockBar(ReportString, Convert_2D_3D_Coords((double[])PLRebar.Coordinates), backCover, ArrayDouble);
                // The count is the range length divided by the label's second number in
                // thousandths: a range of 3.0 with 150 gives 3.0 / 0.15 = 20. Convert.ToInt32
                // rounds to the nearest whole number, with ties going to the even one.
                RebarCount = Convert.ToInt32(Math.Sqrt(Math.Pow(ArrayStorageDouble[0] - P2[0], 2) + Math.Pow(ArrayStorageDouble[1] - P2[1], 2)) / (barDia / 1000));
                ACAD_LWEIGHT nn = ACAD_LWEIGHT.acLnWt025; ;
                DistributeBarsBetweenTwoPoints(ArrayStorageDouble, P2, RebarCount, ReportString, nn, retEntities, 0);

                // The label's first number goes under Dia and its second under Spacing. Kg/m is
                // π/4 · (d/10)² · 0.785, since Atan(1) = π/4; for d = 12 that is 0.888. Kgs
                // applies the same factor times count and polyline length: 20 bars of length 5
                // give about 88.78.
                RebarRecord = backCover + "\t" + Strings.Format(ArrayStorageDouble[0], "###0.000") + "\t" + Strings.Format(ArrayStorageDouble[1], "###0.000") + "\t" + Strings.Format(PLRebar.Length, "###0.000") + "\t" +
                         Strings.Format(LineBlank.Length, "###0.000") + "\t" + Convert.ToString(barDia) + "\t" + Convert.ToString(RebarCount) + "\t" +
                        Strings.Format(Math.Atan(1) * (Math.Pow((backCover / 10), 2)) * 7.85 / 10.0, "###0.000") + "\t" + Strings.Format(RebarCount * PLRebar.Length * Math.Atan(1) * Math.Pow(backCover / 10, 2) * 0.785, "###0.000") + "\t" + ReportString + "\t";
                System.IO.File.AppendAllText(DataOutputFilePath, RebarRecord + Environment.NewLine);

                LineBlank.Delete();
            }

        } //void


        /// <summary>
        /// Redefines the block named BlkName. Any existing definition with that name is deleted
        /// first. A new one is created with its base point at ip, and a 3D polyline through
        /// rebarCoords is added with lineweight 0. The coordinates stay in world values, so the
        /// base point alone decides how far each insertion shifts the bar.
        /// </summary>
        public void RebarCreateBlockBar(string BlkName, double[] rebarCoords, double barDia, double[] ip)
        {
            AcadBlock DiagonalBarBlkOld = null;
            double[] coordArray;
            Acad3DPolyline Line3D_Tie = null;
            AcadBlock Blk;

            foreach (AcadBlock CurrentBlk in ThisDrawing.Blocks)
            {
                Blk = CurrentBlk;
                if (Blk.Name == BlkName)
                {
                    Blk.Delete();
                }
            }

            coordArray = ip;
            Blk = ThisDrawing.Blocks.Add(coordArray, BlkName);
            Line3D_Tie = Blk.Add3DPoly(rebarCoords);

            Line3D_Tie.Lineweight = ACAD_LWEIGHT.acLnWt000;

            AcadDatabasePreferences test = ThisDrawing.Preferences;
            // Turning on lineweight display for the drawing makes the 0.25 mm weight given to each
            // inserted copy visible.
            test.LineWeightDisplay = true;
        }//void        


        /// <summary>
        /// Inserts Nr copies of the named block from P1 to P2 at z 0, with both ends included: P1
        /// (0,0), P2 (3,0) and Nr 4 give x = 0, 1, 2, 3. The real gap is the distance over Nr - 1,
        /// so 20 bars over 3.0 sit about 0.158 apart. Nr 1 uses the midpoint, Nr 0 inserts nothing,
        /// and a negative Nr makes Array.Resize throw.
        /// </summary>
        public void DistributeBarsBetweenTwoPoints(double[] P1, double[] P2, int Nr, string BlockNameMainBar, ACAD_LWEIGHT lineWtMainBar, AcadEntity[] retMainBars, double RotationAngle)
        {
            int i;
            double[] PIns = new double[3];
            AcadBlockReference LineI = null;
            Array.Resize(ref retMainBars, Nr - 1 + 1);

            if (Nr != 1)
            {
                for (i = 0; i <= Nr - 1; i++)
                {
                    // The fraction i / (Nr - 1) runs from 0 to 1; the cast to double keeps the
                    // division from truncating to 0.
                    PIns[0] = P1[0] - (P1[0] - P2[0]) * ((double)i / (Nr - 1));
                    PIns[1] = P1[1] - (P1[1] - P2[1]) * ((double)i / (Nr - 1));
                    PIns[2] = 0;

                    LineI = ThisDrawing.ModelSpace.InsertBlock(PIns, BlockNameMainBar, 1, 1, 1, RotationAngle);
                    LineI.Lineweight = lineWtMainBar;
                }
            }
            else
            {
                PIns[0] = P1[0] - (P1[0] - P2[0]) * 0.5;
                PIns[1] = P1[1] - (P1[1] - P2[1]) * 0.5;
                PIns[2] = 0;

                LineI = ThisDrawing.ModelSpace.InsertBlock(PIns, BlockNameMainBar, 1, 1, 1, RotationAngle);
                LineI.Lineweight = lineWtMainBar;
            }
        }//void


        /// <summary>
        /// Turns a flat x,y list into x,y,z triples with z 0, e.g. [1,2,3,4] becomes [1,2,0,3,4,0].
        /// The loop copies whole pairs only, so a lone last value of an odd-length input is not
        /// copied.
        /// </summary>
        public double[] Convert_2D_3D_Coords(double[] Coords2D)
        {
            double[] Coords3D = new double[Coords2D.Length * 3 / 2];
            int I2D = 0, I3D = 0;

            for (I2D = 0; I2D <= Coords2D.Length - 1 - 1; I2D += 2)
            {
                Coords3D[I3D] = Coords2D[I2D];
                Coords3D[I3D + 1] = Coords2D[I2D + 1];
                Coords3D[I3D + 2] = 0;
                I3D += 3;
            }

            return Coords3D;
        }


        /// <summary>
        /// Builds a DXF-style selection filter: group 8 holds the layer name, then -4 "&lt;Or", one
        /// group 0 entry per type name, and -4 "Or&gt;". With three names the arrays hold six
        /// entries, names plus three.
        /// </summary>
        public void QuickFilterMultipleEntities(string[] ObjectNames, string LayerName, ref AcadSelectionSet ss)
        {
            short[] GCode = new short[ObjectNames.Length - 1 + 3 + 1];
            object[] DataGC = new object[ObjectNames.Length - 1 + 3 + 1];

            GCode[0] = 8;
            DataGC[0] = LayerName;

            GCode[1] = -4;
            DataGC[1] = "<Or";

            for (int i = 2; i <= ObjectNames.Length - 1 + 2; i++)
            {
                GCode[i] = 0;
                DataGC[i] = ObjectNames[i - 2];
            }

            GCode[ObjectNames.Length - 1 + 3] = -4;
            DataGC[ObjectNames.Length - 1 + 3] = "Or>";

            FilterOnScreen1(ref ss, GCode, DataGC);

        }//void


        /// <summary>
        /// Handles many bar polylines at once. For each polyline it takes the first dimension whose
        /// range line crosses a polyline segment close to a right angle, and the first label whose
        /// text-height circle meets the polyline. It then builds the same block, copies and table
        /// row as the single-set command. A polyline missing either match is reported and
        /// recoloured.
        /// </summary>
        [CommandMethod("RebarOverRange_Multiple")]
        public void RebarOverRange_Multiple()
        {
            AcadLWPolyline PLRebar;
            AcadDimAligned RebarDimensionFinal;
            AcadMText TextRebar, TextRebar1;

            string[] strTextArray = null;
            double barDia, backCover;

            double[] ArrayOrigCentre, ArrayDouble, ArrayStorageDouble;
            object Explosion;
            AcadLine LineBlank = null;
            AcadEntity[] retEntities = null;
            string ReportString;
            int DimCheckFlag = 0, TextCheckFlag = 0;

            string ProgramRecord;
            int RebarCount;
            string RebarRecord;
            double AngleDim = 0;

            AcadSelectionSet SSSelectedObjects = null;
            AcadSelectionSet SSSelectedDimObjects = null;
            AcadSelectionSet SSSelectedTextObjects = null;

            double[] ArrayDoublePoint;
            AcadLine Linei;

            AcadCircle circle1 = null;

            bool f1 = false;

            if (!this.LayerWarning())
                return;

            BoundaryCheck();


            // Each type is picked in its own named selection set, so the picks are independent and
            // the pairing is worked out geometrically below.
            QuickFilter2("LWPOLYLINE", Convert.ToString(ThisDrawing.ActiveLayer.Name), ref SSSelectedObjects, "SSPL");

            // Flattening every polyline first puts them in the z 0 plane used by the range lines
            // and label circles below.
            foreach (AcadLWPolyline obj in SSSelectedObjects)
            {
                PLRebar = obj;
                PLRebar.Elevation = 0;
            }


            QuickFilter2("DIMENSION", Convert.ToString(ThisDrawing.ActiveLayer.Name), ref SSSelectedDimObjects, "SSDA");
            QuickFilter2("MTEXT", Convert.ToString(ThisDrawing.ActiveLayer.Name), ref SSSelectedTextObjects, "SSMT");

            // Label insertion points are moved to z 0 so the search circles are drawn in the
            // polylines' plane.
            foreach (AcadMText obj1 in SSSelectedTextObjects)
            {
                ArrayStorageDouble = (double[])obj1.InsertionPoint;
                ArrayStorageDouble[2] = 0;
                obj1.InsertionPoint = ArrayStorageDouble;
            }


            ThisDrawing.Application.Update();

            ProgramRecord = "AEC_Rebar_Raft_bars";
            NotePadOutputFile(ProgramRecord);

            RebarRecord = "Dia\tX-Coord\tY-Coord\tLength\tRange\tSpacing\tNos\tKg/m\tKgs\tBlockName\t";
            System.IO.File.AppendAllText(DataOutputFilePath, RebarRecord + Environment.NewLine);

            foreach (AcadLWPolyline obj in SSSelectedObjects)
            {
                PLRebar = obj;
                PLRebar.Elevation = 0;

                // The chosen dimension and its flag are reset for each polyline so a match from
                // the previous polyline is not carried over.
                RebarDimensionFinal = null;
                DimCheckFlag = 0;

                foreach (AcadDimAligned obj1 in SSSelectedDimObjects)
                {
                    ArrayStorageDouble = (double[])obj1.ExtLine1Point;
                    double[] P2 = (double[])obj1.ExtLine2Point;
                    ArrayStorageDouble[2] = 0;
                    P2[2] = 0;

                    LineBlank = (AcadLine)ThisDrawing.ModelSpace.AddLine(ArrayStorageDouble, P2);

                    // A dimension counts only if its range line crosses the polyline; the segment
                    // angle check below then decides whether it is perpendicular.
                    ArrayDouble = (double[])PLRebar.IntersectWith(LineBlank, AcExtendOption.acExtendNone);

                    if (ArrayDouble.Length != 0)
                    {
                        // Exploding the polyline creates separate temporary line entities so each
                        // segment can be tested on its own. They are deleted in the next loop
                        // whether or not a match was found. An arc segment is no line and is
                        // passed over.
                        Explosion = PLRebar.Explode();

                        foreach (AcadLine obj2 in ((Array)Explosion).OfType<AcadLine>())
                        {
                            Linei = obj2;
                            AcadLine LineDummy = Linei;

                            ArrayDoublePoint = (double[])LineBlank.IntersectWith(LineDummy, AcExtendOption.acExtendNone);

                            if (ArrayDoublePoint.Length != 0)
                            {
                                // The angle is measured in 2D between the range line and the
                                // crossed segment. The window 1.5 to 1.7 brackets π/2 ≈ 1.571.
                                AngleDim = GetAngleBetweenTwoLines2D(convert_3D_2D_Point(ArrayStorageDouble), convert_3D_2D_Point(P2), convert_3D_2D_Point((double[])LineDummy.StartPoint), convert_3D_2D_Point((double[])LineDummy.EndPoint));

                                if (AngleDim > 1.5 && AngleDim < 1.7)
                                {
                                    f1 = true;
                                    break;
                                }
                                // Because the loop breaks as soon as the flag is set, f1 ends true
                                // only when some crossing segment passed the angle check.
                                f1 = false;
                            }
                        }//foreach loop to find the segment crossed by the dimension and check its angle with the dimension

                        foreach (AcadEntity obj2 in ((Array)Explosion))
                        {
                            obj2.Delete();
                        }//foreach loop to delete lines


                        // The first dimension that passes is taken, and later dimensions are not
                        // tested for this polyline.
                        if (f1)
                        {
                            RebarDimensionFinal = obj1;
                            f1 = false;
                            DimCheckFlag = 1;
                            LineBlank.Delete();
                            break;
                        }

                    }      
                  
                    LineBlank.Delete();
                    DimCheckFlag = 0;
                }//foreach loop to find RebarDimension which is Perpendicular

                              

                // Label search: a circle with radius equal to the text height is drawn at each
                // label's insertion point, and the first label whose circle meets the polyline is
                // paired with it. A polyline passing 0.4 from a 2.5-high label crosses its circle,
                // while one 3.0 away does not.
                TextRebar1 = null;
                TextCheckFlag = 0;

                foreach (AcadMText obj2 in SSSelectedTextObjects)
                {
                    TextRebar = obj2;
                    ArrayOrigCentre = new double[3];

                    ArrayStorageDouble = (double[])TextRebar.InsertionPoint;

                    ArrayOrigCentre[0] = ArrayStorageDouble[0];
                    ArrayOrigCentre[1] = ArrayStorageDouble[1];
                    // The elevation is 0 here, because it was reset at the start of this
                    // polyline's pass.
                    ArrayOrigCentre[2] = Convert.ToDouble(PLRebar.Elevation);


                    circle1 = (AcadCircle)ThisDrawing.ModelSpace.AddCircle(ArrayOrigCentre, TextRebar.Height);

                    ArrayDouble = (double[])circle1.IntersectWith(PLRebar, AcExtendOption.acExtendNone);

                    if (ArrayDouble.Length != 0)
                    {
                        TextRebar1 = obj2;
                        TextCheckFlag = 1;
                        break;
                    }

                    circle1.Delete();
                    TextCheckFlag = 0;

                }//foreach loop to find RebarText Object within scan Radius

                // A dimension or label not found raises the error that the check below looks for.
                if (RebarDimensionFinal == null || TextRebar1 == null)
                    Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(new NullReferenceException());
                // Drawing needs Err.Number 0, so a missing match leads to the messages instead.
                // When both are found but the dimension measures 0 or the label is empty, the
                // polyline is skipped with no message.
                if (RebarDimensionFinal == null || TextRebar1 == null || (RebarDimensionFinal.Measurement > 0 && TextRebar1.TextString != ""))
                {
                    if (Information.Err().Number == 0)
                    {

                        // Same label parsing as the single-set command: the number before the
                        // hyphen, with T removed, and the number after it.
                        strTextArray = Strings.Split(TextRebar1.TextString, "-", -1, Microsoft.VisualBasic.CompareMethod.Binary);
                        barDia = double.Parse(strTextArray[1]);
                        backCover = double.Parse(strTextArray[0].Replace("T", ""));

                        RebarDimensionFinal.DimensionLineExtend = 0;

                        ArrayStorageDouble = (double[])RebarDimensionFinal.ExtLine1Point;

                        double[] P2 = (double[])RebarDimensionFinal.ExtLine2Point;

                        // Here the range line keeps the extension points' own z, and the
                        // polyline's elevation is then set to the first point's z so both lie in
                        // one plane for the intersection.
                        LineBlank = (AcadLine)ThisDrawing.ModelSpace.AddLine(ArrayStorageDouble, P2);

                        PLRebar.Elevation = ArrayStorageDouble[2];

                        ArrayDouble = (double[])PLRebar.IntersectWith(LineBlank, AcExtendOption.acExtendNone);

                        // Same naming scheme as the single-set command, so sets with equal label
                        // number, length and first point share one block name.
                        ReportString = backCover + "_" + Strings.Format(PLRebar.Length, "###0.000") + "_" +
                            Strings.Format(ArrayStorageDouble[0], "###0.000") + "_" +
                            Strings.Format(ArrayStorageDouble[1], "###0.000");

                        RebarCreateBlockBar(ReportString, Convert_2D_3D_Coords((double[])PLRebar.Coordinates), backCover, ArrayDouble);
                        // Same count rule: range length over the second label number in
                        // thousandths, rounded to the nearest whole number.
                        RebarCount = Convert.ToInt32(Math.Sqrt(Math.Pow(ArrayStorageDouble[0] - P2[0], 2) + Math.Pow(ArrayStorageDouble[1] - P2[1], 2)) / (barDia / 1000));

                        ACAD_LWEIGHT n = ACAD_LWEIGHT.acLnWt025;
                        DistributeBarsBetweenTwoPoints(ArrayStorageDouble, P2, RebarCount, ReportString, n, retEntities, 0);

                        RebarRecord = backCover + "\t" + Strings.Format(ArrayStorageDouble[0], "###0.000") + "\t" + Strings.Format(ArrayStorageDouble[1], "###0.000") + "\t" + Strings.Format(PLRebar.Length, "###0.000") + "\t" + Strings.Format(LineBlank.Length, "###0.000") + "\t" + Convert.ToString(barDia) + "\t" + Convert.ToString(RebarCount) + "\t" + Strings.Format(Math.Atan(1) * (Math.Pow((backCover / 10), 2)) * 7.85 / 10.0, "###0.000") + "\t" + Strings.Format(RebarCount * PLRebar.Length * Math.Atan(1) * Math.Pow(backCover / 10, 2) * 0.785, "###0.000") + "\t" + ReportString + "\t";
                        System.IO.File.AppendAllText(DataOutputFilePath, RebarRecord + Environment.NewLine);

                        LineBlank.Delete();

                    }
                    else
                    {
                        // The flags pick the message: both 0 means neither match was found,
                        // otherwise the one still 0 names what is missing. TextRebar1 is null
                        // whenever no label matched, so the ?. leaves the radius blank in the
                        // text.
                        if (DimCheckFlag == 0 && TextCheckFlag == 0)
                        {
                            MessageBox.Show("The Rebar Polyline here does not contain both Dimension AND Text Objects intersection with a scan radius of " + TextRebar1?.Height + " , and so NO Rebars drawn for this.");
                        }
                        else if (TextCheckFlag == 0)
                        {
                            MessageBox.Show("The Rebar Polyline here does not contain Text Object within scan radius of " + TextRebar1?.Height + ", and so NO Rebars drawn for this.");
                        }
                        else if (DimCheckFlag == 0)
                        {
                            MessageBox.Show("The Rebar Polyline here does not contain Dimension Object Perpendicular to Rebar POLY, and so NO Rebars drawn for this.");
                        }
                        else
                        {
                            MessageBox.Show("Unkonwn error");
                        }
                        // The polyline is recoloured magenta with lineweight 0.25 mm, and
                        // Err.Number is cleared so the next polyline starts without the error.
                        PLRebar.color = ACAD_COLOR.acMagenta;
                        PLRebar.Lineweight = ACAD_LWEIGHT.acLnWt025;
                        Information.Err().Number = 0;
                    }
                }//if (RebarDimensionFinal.Measurement > 0)
            }//foreach
        }//void

        /// <summary>
        /// Keeps x and y and drops z; the input needs at least two values.
        /// </summary>
        public double[] convert_3D_2D_Point(double[] point3D)
        {
            double[] point2D = null;
            point2D = new double[] { point3D[0], point3D[1] };
            return point2D;
        }


        /// <summary>
        /// Returns A, B and C of the line Ax + By + C = 0 through both points: (0,0) and (2,2) give
        /// -2, 2, 0, i.e. y = x. Both points satisfy it by construction, and two equal points give
        /// 0, 0, 0.
        /// </summary>
        public double[] GetEquationOfLineAXBYC_2D(double[] P1, double[] P2)
        {
            double[] ArrayLine = null;
            ArrayLine = new double[] { P1[1] - P2[1], P2[0] - P1[0], P1[0] * P2[1] - P2[0] * P1[1] };
            return ArrayLine;
        }

        /// <summary>
        /// Takes every entity on the active layer and turns lines, arcs and lightweight polylines
        /// into flat x,y lists. Each new list is merged into the first stored chain with a matching
        /// endpoint, where both coordinates agree after rounding to two decimals. Other entity
        /// types give an empty list and are skipped. After a second joining pass over all pairs,
        /// each non-empty chain is drawn as a yellow lightweight polyline.
        /// </summary>
        [CommandMethod("TDStretchesFromPlan")]
        public void TDStretchesFromPlan()
        {
            AcadSelectionSet ExtnLinesSS = null;

            List<List<double>> PlanCoordLists = new List<List<double>>();
            List<double> PlanCoordList = new List<double>();
            List<object> PLSegmentsCoords = new List<object>();
            List<double> PrimaryPLPoints = new List<double>();
            List<double> PLBulges = new List<double>();

            int i;

            QuickFilter1("*", System.Convert.ToString(ThisDrawing.ActiveLayer.Name), ref ExtnLinesSS);
            foreach (AcadEntity acadEntity in ExtnLinesSS)
            {
                PlanCoordList = new List<double>();
                if (acadEntity.ObjectName == "AcDbPolyline")
                {
                    PlanCoordList.AddRange((double[])((AcadLWPolyline)acadEntity).Coordinates);
                    PLBulges = new List<double>();
                    // A lightweight polyline has one bulge per vertex, and the vertex count is
                    // half the coordinate count.
                    for (i = 0; i < PlanCoordList.Count / 2; i++)
                    {
                        double bulgeValue = ((AcadLWPolyline)acadEntity).GetBulge(i);
                        PLBulges.Add(bulgeValue);
                    }
                    PLSegmentsCoords = TerrainLib.MathFunctions.PolylineSegmentation(1, 0, PLBulges, TerrainLib.MathFunctions.PointsMode.NodesInterval, PlanCoordList.ToArray());
                    // The piece runs through the stations, 1 apart, so that its arcs are followed.
                    PlanCoordList = (List<double>)PLSegmentsCoords[0];
                }
                else if (acadEntity.ObjectName == "AcDbLine")
                {
                    // A line contributes just its two end points, four values.
                    PlanCoordList.Add(((double[])((AcadLine)acadEntity).StartPoint)[0]);  //X1
                    PlanCoordList.Add(((double[])((AcadLine)acadEntity).StartPoint)[1]);  //Y1
                    PlanCoordList.Add(((double[])((AcadLine)acadEntity).EndPoint)[0]);  //X2
                    PlanCoordList.Add(((double[])((AcadLine)acadEntity).EndPoint)[1]);  //Y2
                }
                else if (acadEntity.ObjectName == "AcDbArc")
                {
                    //https://knowledge.autodesk.com/support/autocad/learn-explore/caas/CloudHelp/cloudhelp/2016/ENU/AutoCAD-VBA/files/GUID-35E4E897-1A75-47DF-8B88-3D8EC9CB1587-htm.html
                    //http://help.autodesk.com/view/OARX/2017/ENU/?guid=GUID-541CFDC4-F37B-4DF7-9DD0-F2C7D06FA03C
                    double[] arcStartPoint = (double[])((AcadArc)acadEntity).StartPoint;
                    double[] arcEndPoint = (double[])((AcadArc)acadEntity).EndPoint;
                    double[] arcCentre = (double[])((AcadArc)acadEntity).Center;
                    double arcRadius = ((AcadArc)acadEntity).Radius;
                    double arcTotalAngle = ((AcadArc)acadEntity).TotalAngle;

                    // The angle step 10 / R gives one point per 10 drawing units of arc length,
                    // counted from StartAngle. For R 40 and a total angle of 1, the step is 0.25,
                    // adding points at 0.25, 0.5 and 0.75 between start and end. An arc shorter
                    // than 10 keeps only its ends.
                    double interval = 10 / arcRadius;
                    PlanCoordList.Add(arcStartPoint[0]);  //X0
                    PlanCoordList.Add(arcStartPoint[1]);  //Y0
                    for (double aT = interval; aT < arcTotalAngle; aT += 10 / arcRadius)
                    {
                        PlanCoordList.Add(arcCentre[0] + arcRadius * Math.Cos(((AcadArc)acadEntity).StartAngle + aT)); //X1=X0 + R * Cos(A)
                        PlanCoordList.Add(arcCentre[1] + arcRadius * Math.Sin(((AcadArc)acadEntity).StartAngle + aT)); //Y1=Y0 + R * Sin(A)
                    }
                    PlanCoordList.Add(arcEndPoint[0]);  //Xn
                    PlanCoordList.Add(arcEndPoint[1]);  //Yn
                }
                // Fewer than two points cannot be joined or drawn, so only longer lists enter the
                // merge.
                if (PlanCoordList.Count > 2)
                {
                    // PrimaryPLPoints refers to the stored list itself, so inserting into it
                    // changes the chain held in PlanCoordLists directly.
                    foreach (List<double> planCoordList1 in PlanCoordLists)
                    {
                        PrimaryPLPoints = planCoordList1;
                        if (PrimaryPLPoints.Count > 2)
                        {
                            // When the two starts meet, pairs are pushed to the front one at a
                            // time, which reverses the new list. Chain (5,5),(9,9) with new
                            // (5,5),(1,1) becomes (1,1),(5,5),(5,5),(9,9), keeping the shared
                            // point twice.
                            if (Math.Round(PrimaryPLPoints[0], 2) == Math.Round(PlanCoordList[0], 2) && Math.Round(PrimaryPLPoints[1], 2) == Math.Round(PlanCoordList[1], 2))
                            {
                                for (i = 0; i < PlanCoordList.Count - 1; i += 2)
                                {
                                    PrimaryPLPoints.Insert(0, PlanCoordList[i + 1]);
                                    PrimaryPLPoints.Insert(0, PlanCoordList[i]);
                                }//for
                                // Emptying the list marks it as merged, so it is not stored again
                                // as a chain of its own.
                                PlanCoordList = new List<double>();
                                break;
                            }

                            else if (Math.Round(PrimaryPLPoints[0], 2) == Math.Round(PlanCoordList[PlanCoordList.Count - 2], 2) && Math.Round(PrimaryPLPoints[1], 2) == Math.Round(PlanCoordList[PlanCoordList.Count - 1], 2))
                            {
                                // When the new list's end meets the chain's start, walking it
                                // backwards while prepending keeps its original order in front of
                                // the chain.
                                for (i = PlanCoordList.Count - 2; i >= 0; i -= 2)
                                {
                                    PrimaryPLPoints.Insert(0, PlanCoordList[i + 1]);
                                    PrimaryPLPoints.Insert(0, PlanCoordList[i]);
                                }//for
                                PlanCoordList = new List<double>();
                                break;
                            }
                            else if (Math.Round(PrimaryPLPoints[PrimaryPLPoints.Count - 2], 2) == Math.Round(PlanCoordList[0], 2) && Math.Round(PrimaryPLPoints[PrimaryPLPoints.Count - 1], 2) == Math.Round(PlanCoordList[1], 2))
                            {
                                // When the chain's end meets the new list's start, the new points
                                // are appended as they are.
                                PrimaryPLPoints.AddRange(PlanCoordList.ToArray());
                                PlanCoordList = new List<double>();
                                break;
                            }
                            else if (Math.Round(PrimaryPLPoints[PrimaryPLPoints.Count - 2], 2) == Math.Round(PlanCoordList[PlanCoordList.Count - 2], 2) && Math.Round(PrimaryPLPoints[PrimaryPLPoints.Count - 1], 2) == Math.Round(PlanCoordList[PlanCoordList.Count - 1], 2))
                            {
                                // When the two ends meet, the new list is appended in reverse so
                                // the chain continues through the shared point.
                                for (i = PlanCoordList.Count - 2; i >= 0; i -= 2)
                                {
                                    PrimaryPLPoints.Add(PlanCoordList[i]);
                                    PrimaryPLPoints.Add(PlanCoordList[i + 1]);
                                }
                                PlanCoordList = new List<double>();
                                break;
                            }
                        }
                    }//foreach
                }

                // Lists that were merged, or came from entity types not handled above, are not
                // stored.
                if (PlanCoordList.Count == 0) continue;
                PlanCoordLists.Add(PlanCoordList);
            }//foreach

            //This code is to join the poly lines near by
            for (i = 0; i < PlanCoordLists.Count; i++)
            {
                if (PlanCoordLists[i].Count == 0) continue;
                for (int j=0;j< PlanCoordLists.Count;j++)
                {
                    // Empty lists are skipped here and when drawing, and i == j is skipped so a
                    // list is never joined with itself.
                    if ((PlanCoordLists[j].Count == 0) || ( i == j)) continue;
                    else
                    {
                        // PlanCoordLists is passed by ref together with both indices, so the
                        // helper works on the stored lists themselves.
                        JoinAdjoiningPLPoints(ref PlanCoordLists, i, j);
                    }
                }
            }

            foreach (List<double> planCoords in PlanCoordLists)
            {
                PrimaryPLPoints = planCoords;
                if (PrimaryPLPoints.Count == 0) continue;
                // The x,y pairs are passed as the polyline's 2D vertices with no bulges, so every
                // segment is straight and arcs remain only as their sampled points.
                AcadLWPolyline plDone = (AcadLWPolyline)ThisDrawing.ModelSpace.AddLightWeightPolyline(PrimaryPLPoints.ToArray());
                plDone.color = ACAD_COLOR.acYellow;
            }
        }//Main TDStretchesFromPlan
    }//class    
}//namespace

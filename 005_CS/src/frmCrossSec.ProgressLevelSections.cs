/*
 * Compares two level profiles at every chainage in the cross-section data set: either two progress
 * levels, or ground and a progress level. It writes per-side area figures to a CSV file and draws
 * every section into one shared DXF document. For each chainage, the left and right halves of both
 * profiles are read from one reused DataView and passed to TerrainLib, which returns the enclosed
 * polygons and four area values. These are scaled about a per-section origin and drawn with a
 * level scale, a four-band level/offset table and optional area text. The DXF file is written only
 * after the loop finishes, and only if no cancellation is pending.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace CS
{
    public partial class frmCrossSec
    {
        /// <summary>
        /// Uses bgw for progress and cancellation. Level1_Type and Level2_Type are matched against
        /// the Type column of Coords. Each chainage row also gets its Cut, Fill and Subgrade
        /// updated. Every entity of a section is placed on a layer named after its chainage.
        /// </summary>
        private void CrossSectionsCalculationsBetweenTwoProgressLevelsORGroundandProgressLevels(BackgroundWorker bgw, short Level1_Type, short Level2_Type)
        {
            // Combined with hSca, this gives the vertical factor hSca * hRatio, which equals
            // YScale. For example, XScale 1 and YScale 10 give hRatio 10, so one level unit
            // becomes 10 drawing units while one offset unit stays 1.
            double hRatio = YScale / XScale;

            double hSca = XScale;

            // Origin about which each section's points are scaled and from which level labels are
            // placed. Only [0] and [1] are set per chainage; [2] stays 0.
            double[] p_0 = new double[3];

            // minX, maxX and maxY hold the extents of the scaled geometry of the current section.
            // They are reset for each chainage and used to place the scale, the table and the
            // title.
            double minX = double.MaxValue;

            double maxX = double.MinValue;

            double maxY = double.MinValue;

            // Chainage formatted to three decimals. It becomes the layer name of every entity
            // drawn for that section.
            string chain;

            string ps = "";

            // i counts the rows started so far, and T is the total row count. Both feed the
            // progress percentage.
            int i = 0;

            int T = 0;

            DXFLibrary.DXF2dPolylineClass poly = null;

            DXFLibrary.DXFTextClass TX = null;

            // A single DXF document collects the entities of all sections. It is written to disk
            // once, at the end.
            DXFLibrary.DXFObjectClass DXF = new DXFLibrary.DXFObjectClass();

            System.Collections.ArrayList pts1 = new System.Collections.ArrayList();

            System.Collections.ArrayList pts2 = new System.Collections.ArrayList();

            double[] ProgressLine1_CutNormal = new double[3];

            double[] ProgressLine2_CutNormal = new double[3];

            double[] grPts = null;

            // Lowest scaled y of the current section. It is converted back into the datum level.
            double grMinY = double.MaxValue;

            double grSubgrade = 0;

            // Text height in drawing units. It is also the base unit for the table: band height is
            // 10 * hTX, header cell width is 10 * hTX, and labels closer than hTX in x are
            // suppressed.
            double hTX = 0.2;

            // Scaled x of the last point that received a table label. It is used to skip crowded
            // labels.
            double chg = 0;
            // Header of the CSV. Each later line writes L1L, L2L, L1R and L2R in that order, so
            // the Level1 values land in the Cut columns and the Level2 values in the Fill columns.
            ps = "Chainage,Cut Area Left,Fill Area Left,Cut Area Right,Fill Area Right";
            // The CSV and the DXF share ProjectLocation and ProjectName. The DXF path is handed to
            // CreateFile without an extension.
            AreasCSSavePath = ProjectLocation + @"\" + ProjectName + ".csv";

            DxfFilePath = ProjectLocation + @"\" + ProjectName;

            try
            {
                // An existing CSV is removed so the header starts a fresh file. Any failure while
                // deleting is swallowed and the run continues.
                System.IO.FileInfo inf = new System.IO.FileInfo(AreasCSSavePath);
                if (inf.Exists)
                    inf.Delete();
            }
            catch
            {
            }

            TerrainLib.BL.WriteFile(AreasCSSavePath, ps);

            double[] PL1_LeftConst = null;
            double[] PL1_RightConst = null;

            double[] PL2_LeftConsts = null;
            double[] PL2_rightConts = null;
            double L1L_Height = 0;
            double L1R_Height = 0;
            double L2L_Height = 0;
            double L2R_Height = 0;
            // One view over Coords serves all four profile queries. Sort and RowFilter are
            // reassigned before every GetLines call, so each query depends on the settings made
            // just before it.
            System.Data.DataView dv = dsCSData.Coords.DefaultView;

            dv.Sort = "Offset asc";

            // T is used only as a divisor inside the loop. With no chainage rows the loop never
            // runs, so there is no division by zero.
            T = dsCSData.Chinage.Count;

            foreach (CSData.ChinageRow row in dsCSData.Chinage)
            {
                // Extents are reset per chainage, so each section's scale and table fit only that
                // section.
                minX = double.MaxValue;

                maxX = double.MinValue;

                maxY = double.MinValue;

                grMinY = double.MaxValue;

                grSubgrade = 0;

                // Cancellation is checked before each row. Returning here leaves the CSV with the
                // lines written so far and creates no DXF file.
                if (((bgw.CancellationPending)))
                {
                    return;
                }

                // Quantities are zeroed first, so a row later skipped by continue ends with zeros
                // rather than values from an earlier run.
                row.Cut = 0;

                row.Fill = 0;

                row.Subgrade = 0;

                // Percentage is scaled to 95 and computed before i is incremented, so the first
                // row reports 0. For example, with T = 20 and i = 7, 665 / 20 gives 33 in integer
                // division. The remaining 5 are reserved for writing the DXF.
                bgw.ReportProgress(i * 95 / T, (i * 95 / T).ToString());

                i += 1;

                L2L_Height = 0;

                L2R_Height = 0;

                L1L_Height = 0;

                L1R_Height = 0;

                //Get the points comprising the progress profile line 1
                try
                {
                    chain = row.Chainage.ToString("#0.000");
                    dv.Sort = "Offset desc";
                    // Left half: offsets at or below 0, sorted descending from the centreline
                    // outward. Ch_ID is compared as text with the chainage's default string form.
                    // A point at offset 0 matches both the left and the right filter.
                    dv.RowFilter = "Ch_ID='" + row.Chainage + "' and Offset<=0 and Type='" + Level1_Type + "' ";
                    PL1_LeftConst = GetLines(dv, row.Chainage, 'L');

                    dv.Sort = "Offset asc";
                    dv.RowFilter = "Ch_ID='" + row.Chainage + "' and Offset>=0 and Type='" + Level1_Type + "'";
                    PL1_RightConst = GetLines(dv, row.Chainage, 'R');
                    // Left point order is reversed after fetching. Later code treats
                    // PL1_LeftConst[0] and [1] as the first x,y pair when it picks p_0.
                    PL1_LeftConst = Reverse2DPoints(PL1_LeftConst);
                    // If either half of Level1 has no points, the whole chainage is skipped: no
                    // CSV line, no drawing, and the zeroed quantities stay.
                    if (PL1_LeftConst.Length < 1 || PL1_RightConst.Length < 1)
                        continue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                //Get the points comprising the progress profile line 2
                try
                {
                    chain = row.Chainage.ToString("#0.000");
                    dv.Sort = "Offset desc";
                    // Same left-half query as for Level1, but filtered by Level2_Type.
                    dv.RowFilter = "Ch_ID='" + row.Chainage + "' and Offset<=0 and Type='" + Level2_Type + "' ";
                    PL2_LeftConsts = GetLines(dv, row.Chainage, 'L');

                    dv.Sort = "Offset asc";
                    dv.RowFilter = "Ch_ID='" + row.Chainage + "' and Offset>=0 and Type='" + Level2_Type + "'";
                    PL2_rightConts = GetLines(dv, row.Chainage, 'R');
                    PL2_LeftConsts = Reverse2DPoints(PL2_LeftConsts);
                    // A chainage is also skipped when either half of Level2 is empty.
                    if (PL2_LeftConsts.Length < 1 || PL2_rightConts.Length < 1)
                        continue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                //Compute for the cut and fill areas between the progress profile lines 1 and 2 on the left
                try
                {
                    // Each call takes the matching halves of both profiles. It returns a list of
                    // polygons, each a flat x,y double array, plus two area values through the
                    // height out parameters. The left call fills pts1, L1L_Height and L2L_Height;
                    // the right call fills pts2, L1R_Height and L2R_Height.
                    pts1 = TerrainLib.MathFunctions.CrossSectionsOfTwoLines_Mod(PL1_LeftConst, PL2_LeftConsts, 0, 0, 0, 0, 4, out L1L_Height, out L2L_Height, TerrainLib.MathFunctions.CutandFillSlopes.Vertical, out ProgressLine1_CutNormal, out grPts);
                    pts2 = TerrainLib.MathFunctions.CrossSectionsOfTwoLines_Mod(PL1_RightConst, PL2_rightConts, 0, 0, 0, 0, 4, out L1R_Height, out L2R_Height, TerrainLib.MathFunctions.CutandFillSlopes.Vertical, out grPts, out ProgressLine2_CutNormal);
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                // p_0 becomes the polygon vertex with the smallest x among the left polygons only,
                // or Level1's first left point if that lies further left. For example, a vertex
                // minimum of -8.5 and a first point at (-12, 100.4) give p_0 = (-12, 100.4). If
                // pts1 is empty, the MaxValue start guarantees p_0 comes from PL1_LeftConst.
                p_0[0] = double.MaxValue;
                p_0[1] = double.MaxValue;
                foreach (object __pts1 in pts1)
                {
                    double[] __cntpts = (double[])__pts1;
                    for (int j = 0; j <= (__cntpts.Length / 2) - 1; j++)
                    {
                        if (p_0[0] > __cntpts[2 * j])
                        {
                            p_0[0] = __cntpts[2 * j];
                            p_0[1] = __cntpts[2 * j + 1];
                        }
                    }
                }
                if (p_0[0] > PL1_LeftConst[0])
                {
                    p_0[0] = PL1_LeftConst[0];
                    p_0[1] = PL1_LeftConst[1];
                }

                //Draw the left and right cut and fill areas
                try
                {
                    double[] __csPts = null;
                    // Each polygon is scaled about p_0, by hSca horizontally and by YScale
                    // vertically, and drawn closed on the section's layer.
                    for (int k = 0; k <= pts1.Count - 1; k++)
                    {
                        __csPts = (double[])pts1[k];
                        double[] __scl = TerrainLib.MathFunctions.ScalingPoints(__csPts, p_0, hSca, hSca * hRatio, 1, false);
                        poly = new DXFLibrary.DXF2dPolylineClass(__scl);
                        poly.LayerName = chain;
                        poly.IsClosed = true;
                        DXF.AddEntity(poly);
                    }

                    for (int k = 0; k <= pts2.Count - 1; k++)
                    {
                        __csPts = (double[])pts2[k];
                        double[] __scl = TerrainLib.MathFunctions.ScalingPoints(__csPts, p_0, hSca, hSca * hRatio, 1, false);
                        poly = new DXFLibrary.DXF2dPolylineClass(__scl);
                        poly.LayerName = chain;
                        poly.IsClosed = true;
                        DXF.AddEntity(poly);
                    }

                    // One CSV line per drawn chainage: the chainage and the four area values, each
                    // with three decimals.
                    ps = row.Chainage.ToString("#0.000") + "," + L1L_Height.ToString("#0.000") + "," + L2L_Height.ToString("#0.000") + "," + L1R_Height.ToString("#0.000") + "," + L2R_Height.ToString("#0.000");
                    TerrainLib.BL.WriteFile(AreasCSSavePath, ps);
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                //Calculate the max and min x and y of the drawing
                grMinY = double.MaxValue;
                var minPnt = null as double[];
                var maxPnt = null as double[];

                // Extents are gathered from every scaled polygon, then from the four scaled
                // profile halves. The scaled profile arrays are kept for the lines and labels
                // drawn below.
                foreach (object __pts1 in pts1)
                {
                    double[] __cntpts = (double[])__pts1;
                    double[] __scl = TerrainLib.MathFunctions.ScalingPoints(__cntpts, p_0, hSca, hSca * hRatio, 1, false);
                    TerrainLib.MathFunctions.GetBoundingBox(__scl, false, out minPnt, out maxPnt);
                    if (grMinY > minPnt[1])
                        grMinY = minPnt[1];
                    if (maxY < maxPnt[1])
                        maxY = maxPnt[1];
                    if (minX > minPnt[0])
                        minX = minPnt[0];
                    if (maxX < maxPnt[0])
                        maxX = maxPnt[0];
                }

                foreach (object p in pts2)
                {
                    double[] __cntpts = (double[])p;
                    double[] __scl = TerrainLib.MathFunctions.ScalingPoints(__cntpts, p_0, hSca, hSca * hRatio, 1, false);
                    TerrainLib.MathFunctions.GetBoundingBox(__scl, false, out minPnt, out maxPnt);
                    if (grMinY > minPnt[1])
                        grMinY = minPnt[1];
                    if (maxY < maxPnt[1])
                        maxY = maxPnt[1];
                    if (minX > minPnt[0])
                        minX = minPnt[0];
                    if (maxX < maxPnt[0])
                        maxX = maxPnt[0];
                }

                double[] __PL1Pts = TerrainLib.MathFunctions.ScalingPoints(PL1_LeftConst, p_0, hSca, hSca * hRatio, 1, false);
                TerrainLib.MathFunctions.GetBoundingBox(__PL1Pts, false, out minPnt, out maxPnt);
                if (grMinY > minPnt[1])
                    grMinY = minPnt[1];
                if (maxY < maxPnt[1])
                    maxY = maxPnt[1];
                if (minX > minPnt[0])
                    minX = minPnt[0];
                if (maxX < maxPnt[0])
                    maxX = maxPnt[0];
                double[] __PL1PtsR = TerrainLib.MathFunctions.ScalingPoints(PL1_RightConst, p_0, hSca, hSca * hRatio, 1, false);
                TerrainLib.MathFunctions.GetBoundingBox(__PL1PtsR, false, out minPnt, out maxPnt);
                if (grMinY > minPnt[1])
                    grMinY = minPnt[1];
                if (maxY < maxPnt[1])
                    maxY = maxPnt[1];
                if (minX > minPnt[0])
                    minX = minPnt[0];
                if (maxX < maxPnt[0])
                    maxX = maxPnt[0];

                double[] __PL2Pts = TerrainLib.MathFunctions.ScalingPoints(PL2_LeftConsts, p_0, hSca, hSca * hRatio, 1, false);
                TerrainLib.MathFunctions.GetBoundingBox(__PL2Pts, false, out minPnt, out maxPnt);
                if (grMinY > minPnt[1])
                    grMinY = minPnt[1];
                if (maxY < maxPnt[1])
                    maxY = maxPnt[1];
                if (minX > minPnt[0])
                    minX = minPnt[0];
                if (maxX < maxPnt[0])
                    maxX = maxPnt[0];
                double[] __PL2PtsR = TerrainLib.MathFunctions.ScalingPoints(PL2_rightConts, p_0, hSca, hSca * hRatio, 1, false);
                TerrainLib.MathFunctions.GetBoundingBox(__PL2PtsR, false, out minPnt, out maxPnt);
                if (grMinY > minPnt[1])
                    grMinY = minPnt[1];
                if (maxY < maxPnt[1])
                    maxY = maxPnt[1];
                if (minX > minPnt[0])
                    minX = minPnt[0];
                if (maxX < maxPnt[0])
                    maxX = maxPnt[0];

                // Inverts the vertical mapping p_0[1] + (level - p_0[1]) * YScale at the lowest
                // scaled y, truncates to an integer and subtracts 1, giving a datum level below
                // the section. For example, p_0[1] = 100, YScale = 2 and grMinY = 96 give 100 +
                // (-4) / 2 = 98, then 97.
                double chg1 = (int)(p_0[1] + (grMinY - p_0[1]) / (hRatio * hSca)) - 1;

                //Draw the chainage lines
                double[] __origin = new double[3];

                // The scale sits two horizontal scale units left of the geometry. Its y is the
                // scaled position of datum level chg1, which is also the top edge of the table
                // bands.
                __origin[0] = minX - (2 * hSca);

                __origin[1] = p_0[1] + (chg1 - p_0[1]) * (hRatio * hSca);

                // Vertical scale bar at x = origin + 0.5 * hSca. It runs from the datum up by the
                // whole number of YScale steps that fit below maxY, plus one more step.
                if (ShowDatumScale)
                {
                    poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __origin[0] + 0.5 * hSca, __origin[1], __origin[0] + 0.5 * hSca, __origin[1] + (int)((maxY - __origin[1]) / (hRatio * hSca)) * (hRatio * hSca) + hRatio * hSca });
                    poly.ACIColorIndex = BorderACIColor;
                    poly.LayerName = chain;
                    DXF.AddEntity(poly);
                }

                // One label per whole level, from the datum to one level above the highest level;
                // only the first carries the "Datum" prefix. For example, chg1 = 97 and a top
                // level of 103.4 give (int)103.4 + 1 = 104, so labels run from 97 to 104.
                for (double j = chg1; j <= (int)(p_0[1] + (maxY - p_0[1]) / (hRatio * hSca)) + 1; j++)
                {
                    double[] _or = new double[] { __origin[0] + 0.4 * hSca, p_0[1] + (j - p_0[1]) * (hRatio * hSca), 0 };

                    TX = new DXFLibrary.DXFTextClass(_or, (j == chg1 ? "Datum" : "") + j.ToString("#0.000"), hTX);
                    TX.LayerName = chain;
                    TX.ACIColorIndex = TxLabelsACIColor;
                    TX.TextAlignment = DXFLibrary.TextAlignmentOptions.TopLeft;
                    TX.AlignmentPoint = _or;
                    DXF.AddEntity(TX);

                    if (ShowDatumScale)
                    {
                        // Short tick from the scale bar toward the label, at each labelled level.
                        poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __origin[0] + 0.5 * hSca, _or[1], __origin[0] + 0.4 * hSca, _or[1] });
                        poly.ACIColorIndex = BorderACIColor;
                        poly.LayerName = chain;
                        DXF.AddEntity(poly);
                    }
                }

                // With hTX = 0.2, each band is 2.0 high. grW reaches from the origin to two
                // horizontal units past maxX, and grW2 is the width of the header cells left of
                // the origin.
                double grH = 10 * hTX;
                double grW = maxX + (2 * hSca) - __origin[0];
                double grW2 = 10 * hTX;
                // Only the boxes of the first band, Level1 RL, depend on ShowDatumScale. The boxes
                // of the other three bands and all header texts are drawn regardless.
                if (ShowDatumScale)
                {
                    poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __origin[0], __origin[1], __origin[0], __origin[1] - grH, __origin[0] + grW, __origin[1] - grH, __origin[0] + grW, __origin[1] });
                    poly.IsClosed = true;
                    poly.ACIColorIndex = BorderACIColor;
                    poly.LayerName = chain;
                    DXF.AddEntity(poly);
                    poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __origin[0], __origin[1], __origin[0], __origin[1] - grH, __origin[0] - grW2, __origin[1] - grH, __origin[0] - grW2, __origin[1] });
                    poly.IsClosed = true;
                    poly.ACIColorIndex = BorderACIColor;
                    poly.LayerName = chain;
                    DXF.AddEntity(poly);
                }

                // Header of band 1, placed 1.5 and 3 text heights below the band's top edge.
                TX = new DXFLibrary.DXFTextClass(new double[] { __origin[0] - 0.5 * hTX, __origin[1] - 1.5 * hTX, 0 }, "LEVEL1", hTX);
                TX.LayerName = chain;
                TX.ACIColorIndex = TxLabelsACIColor;
                TX.TextAlignment = DXFLibrary.TextAlignmentOptions.TopLeft;
                TX.AlignmentPoint = new double[] { __origin[0] - 0.5 * hTX, __origin[1] - 1.5 * hTX, 0 };
                DXF.AddEntity(TX);

                TX = new DXFLibrary.DXFTextClass(new double[] { __origin[0] - 0.5 * hTX, __origin[1] - 3 * hTX, 0 }, "RL", hTX);
                TX.LayerName = chain;
                TX.ACIColorIndex = TxLabelsACIColor;
                TX.TextAlignment = DXFLibrary.TextAlignmentOptions.TopLeft;
                TX.AlignmentPoint = new double[] { __origin[0] - 0.5 * hTX, __origin[1] - 3 * hTX, 0 };
                DXF.AddEntity(TX);
                // Band 2 lies between grH and 2 * grH below the origin and carries the Level1
                // offsets.
                poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __origin[0], __origin[1] - grH, __origin[0], __origin[1] - 2 * grH, __origin[0] + grW, __origin[1] - 2 * grH, __origin[0] + grW, __origin[1] - grH });
                poly.IsClosed = true;
                poly.ACIColorIndex = BorderACIColor;
                poly.LayerName = chain;
                DXF.AddEntity(poly);
                poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __origin[0], __origin[1] - grH, __origin[0], __origin[1] - 2 * grH, __origin[0] - grW2, __origin[1] - 2 * grH, __origin[0] - grW2, __origin[1] - grH });
                poly.IsClosed = true;
                poly.ACIColorIndex = BorderACIColor;
                poly.LayerName = chain;
                DXF.AddEntity(poly);

                TX = new DXFLibrary.DXFTextClass(new double[] { __origin[0] - 0.5 * hTX, __origin[1] - grH - 1.5 * hTX, 0 }, "LEVEL1", hTX);
                TX.LayerName = chain;
                TX.ACIColorIndex = TxLabelsACIColor;
                TX.TextAlignment = DXFLibrary.TextAlignmentOptions.TopLeft;
                TX.AlignmentPoint = new double[] { __origin[0] - 0.5 * hTX, __origin[1] - grH - 1.5 * hTX, 0 };
                DXF.AddEntity(TX);

                TX = new DXFLibrary.DXFTextClass(new double[] { __origin[0] - 0.5 * hTX, __origin[1] - grH - 3 * hTX, 0 }, "OFFSET", hTX);
                TX.LayerName = chain;
                TX.ACIColorIndex = TxLabelsACIColor;
                TX.TextAlignment = DXFLibrary.TextAlignmentOptions.TopLeft;
                TX.AlignmentPoint = new double[] { __origin[0] - 0.5 * hTX, __origin[1] - grH - 3 * hTX, 0 };
                DXF.AddEntity(TX);
                // Band 3 carries the Level2 levels (RL).
                poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __origin[0], __origin[1] - 2 * grH, __origin[0], __origin[1] - 3 * grH, __origin[0] + grW, __origin[1] - 3 * grH, __origin[0] + grW, __origin[1] - 2 * grH });
                poly.IsClosed = true;
                poly.ACIColorIndex = BorderACIColor;
                poly.LayerName = chain;
                DXF.AddEntity(poly);
                poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __origin[0], __origin[1] - 2 * grH, __origin[0], __origin[1] - 3 * grH, __origin[0] - grW2, __origin[1] - 3 * grH, __origin[0] - grW2, __origin[1] - 2 * grH });
                poly.IsClosed = true;
                poly.ACIColorIndex = BorderACIColor;
                poly.LayerName = chain;
                DXF.AddEntity(poly);

                TX = new DXFLibrary.DXFTextClass(new double[] { __origin[0] - 0.5 * hTX, __origin[1] - 2 * grH - 1.5 * hTX, 0 }, "LEVEL2", hTX);
                TX.LayerName = chain;
                TX.ACIColorIndex = TxLabelsACIColor;
                TX.TextAlignment = DXFLibrary.TextAlignmentOptions.TopLeft;
                TX.AlignmentPoint = new double[] { __origin[0] - 0.5 * hTX, __origin[1] - 2 * grH - 1.5 * hTX, 0 };
                DXF.AddEntity(TX);

                TX = new DXFLibrary.DXFTextClass(new double[] { __origin[0] - 0.5 * hTX, __origin[1] - 2 * grH - 3 * hTX, 0 }, "RL", hTX);
                TX.LayerName = chain;
                TX.ACIColorIndex = TxLabelsACIColor;
                TX.TextAlignment = DXFLibrary.TextAlignmentOptions.TopLeft;
                TX.AlignmentPoint = new double[] { __origin[0] - 0.5 * hTX, __origin[1] - 2 * grH - 3 * hTX, 0 };
                DXF.AddEntity(TX);
                // Band 4 carries the Level2 offsets.
                poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __origin[0], __origin[1] - 3 * grH, __origin[0], __origin[1] - 4 * grH, __origin[0] + grW, __origin[1] - 4 * grH, __origin[0] + grW, __origin[1] - 3 * grH });
                poly.IsClosed = true;
                poly.ACIColorIndex = BorderACIColor;
                poly.LayerName = chain;
                DXF.AddEntity(poly);
                poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __origin[0], __origin[1] - 3 * grH, __origin[0], __origin[1] - 4 * grH, __origin[0] - grW2, __origin[1] - 4 * grH, __origin[0] - grW2, __origin[1] - 3 * grH });
                poly.IsClosed = true;
                poly.ACIColorIndex = BorderACIColor;
                poly.LayerName = chain;
                DXF.AddEntity(poly);

                TX = new DXFLibrary.DXFTextClass(new double[] { __origin[0] - 0.5 * hTX, __origin[1] - 3 * grH - 1.5 * hTX, 0 }, "LEVEL2", hTX);
                TX.LayerName = chain;
                TX.ACIColorIndex = TxLabelsACIColor;
                TX.TextAlignment = DXFLibrary.TextAlignmentOptions.TopLeft;
                TX.AlignmentPoint = new double[] { __origin[0] - 0.5 * hTX, __origin[1] - 3 * grH - 1.5 * hTX, 0 };
                DXF.AddEntity(TX);

                TX = new DXFLibrary.DXFTextClass(new double[] { __origin[0] - 0.5 * hTX, __origin[1] - 3 * grH - 3 * hTX, 0 }, "OFFSET", hTX);
                TX.LayerName = chain;
                TX.ACIColorIndex = TxLabelsACIColor;
                TX.TextAlignment = DXFLibrary.TextAlignmentOptions.TopLeft;
                TX.AlignmentPoint = new double[] { __origin[0] - 0.5 * hTX, __origin[1] - 3 * grH - 3 * hTX, 0 };
                DXF.AddEntity(TX);

                try
                {
                    chg = 0;
                    // For each Level1 left point, this draws its level at the bottom of band 1,
                    // its offset at the bottom of band 2, and a line from the point down to the
                    // datum. A point is skipped when its scaled x is within hTX of the last
                    // labelled one, and the first point is always labelled. For example, x = 10.0,
                    // 10.15 and 10.5 label only 10.0 and 10.5.
                    for (int j = 0; j <= (PL1_LeftConst.Length / 2) - 1; j++)
                    {
                        if (j > 0)
                        {
                            if (Math.Abs(__PL1Pts[2 * j] - chg) < hTX)
                                continue;
                        }
                        chg = __PL1Pts[2 * j];

                        // Printed values come from the unscaled array, where y is the level and x
                        // the offset. Positions come from the scaled array.
                        TX = new DXFLibrary.DXFTextClass(new double[] { __PL1Pts[2 * j], __origin[1] - 1 * grH, 0 }, PL1_LeftConst[(2 * j) + 1].ToString("#0.000"), hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        // Integer arithmetic gives 90, so the label runs vertically.
                        TX.Rotation = 360 / 2 / 2;
                        DXF.AddEntity(TX);
                        TX = new DXFLibrary.DXFTextClass(new double[] { __PL1Pts[2 * j], __origin[1] - 2 * grH, 0 }, PL1_LeftConst[(2 * j)].ToString("#0.000"), hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        TX.Rotation = 360 / 2 / 2;
                        DXF.AddEntity(TX);

                        poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __PL1Pts[2 * j], __PL1Pts[(2 * j) + 1], __PL1Pts[2 * j], __origin[1] });
                        poly.LayerName = chain;
                        DXF.AddEntity(poly);
                    }

                    // Level1 line colour: GLACIColor when Level1_Type is the GL group, otherwise
                    // PLACIColor.
                    poly = new DXFLibrary.DXF2dPolylineClass(__PL1Pts);
                    poly.LayerName = chain;
                    if (Level1_Type == (short)CoordsGrpType.GL)
                        poly.ACIColorIndex = GLACIColor;
                    else
                        poly.ACIColorIndex = PLACIColor;
                    DXF.AddEntity(poly);

                    chg = 0;
                    // chg is reset to 0, so the first right-hand point is always labelled.
                    for (int j = 0; j <= (PL1_RightConst.Length / 2) - 1; j++)
                    {
                        if (j > 0)
                        {
                            if (Math.Abs(__PL1PtsR[2 * j] - chg) < hTX)
                                continue;
                        }
                        chg = __PL1PtsR[2 * j];

                        TX = new DXFLibrary.DXFTextClass(new double[] { __PL1PtsR[2 * j], __origin[1] - 1 * grH, 0 }, PL1_RightConst[(2 * j) + 1].ToString("#0.000"), hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        TX.Rotation = 360 / 2 / 2;
                        DXF.AddEntity(TX);
                        TX = new DXFLibrary.DXFTextClass(new double[] { __PL1PtsR[2 * j], __origin[1] - 2 * grH, 0 }, PL1_RightConst[(2 * j)].ToString("#0.000"), hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        TX.Rotation = 360 / 2 / 2;
                        DXF.AddEntity(TX);

                        poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __PL1PtsR[2 * j], __PL1PtsR[(2 * j) + 1], __PL1PtsR[2 * j], __origin[1] });
                        poly.LayerName = chain;
                        DXF.AddEntity(poly);
                    }

                    poly = new DXFLibrary.DXF2dPolylineClass(__PL1PtsR);
                    poly.LayerName = chain;
                    if (Level1_Type == (short)CoordsGrpType.GL)
                        poly.ACIColorIndex = GLACIColor;
                    else
                        poly.ACIColorIndex = PLACIColor;
                    DXF.AddEntity(poly);

                    chg = 0;
                    // The Level2 halves use bands 3 and 4, at 3 and 4 band heights below the
                    // origin.
                    for (int j = 0; j <= (PL2_LeftConsts.Length / 2) - 1; j++)
                    {
                        if (j > 0)
                        {
                            if (Math.Abs(__PL2Pts[2 * j] - chg) < hTX)
                                continue;
                        }
                        chg = __PL2Pts[2 * j];

                        TX = new DXFLibrary.DXFTextClass(new double[] { __PL2Pts[2 * j], __origin[1] - 3 * grH, 0 }, PL2_LeftConsts[(2 * j) + 1].ToString("#0.000"), hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        TX.Rotation = 360 / 2 / 2;
                        DXF.AddEntity(TX);
                        TX = new DXFLibrary.DXFTextClass(new double[] { __PL2Pts[2 * j], __origin[1] - 4 * grH, 0 }, PL2_LeftConsts[(2 * j)].ToString("#0.000"), hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        TX.Rotation = 360 / 2 / 2;
                        DXF.AddEntity(TX);

                        poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __PL2Pts[2 * j], __PL2Pts[(2 * j) + 1], __PL2Pts[2 * j], __origin[1] });
                        poly.LayerName = chain;
                        DXF.AddEntity(poly);
                    }

                    // Level2 is always drawn in PLACIColor, whatever its type.
                    poly = new DXFLibrary.DXF2dPolylineClass(__PL2Pts);
                    poly.LayerName = chain;
                    poly.ACIColorIndex = PLACIColor;
                    DXF.AddEntity(poly);

                    chg = 0;
                    for (int j = 0; j <= (PL2_rightConts.Length / 2) - 1; j++)
                    {
                        if (j > 0)
                        {
                            if (Math.Abs(__PL2PtsR[2 * j] - chg) < hTX)
                                continue;
                        }
                        chg = __PL2PtsR[2 * j];

                        TX = new DXFLibrary.DXFTextClass(new double[] { __PL2PtsR[2 * j], __origin[1] - 3 * grH, 0 }, PL2_rightConts[(2 * j) + 1].ToString("#0.000"), hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        TX.Rotation = 360 / 2 / 2;
                        DXF.AddEntity(TX);
                        TX = new DXFLibrary.DXFTextClass(new double[] { __PL2PtsR[2 * j], __origin[1] - 4 * grH, 0 }, PL2_rightConts[(2 * j)].ToString("#0.000"), hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        TX.Rotation = 360 / 2 / 2;
                        DXF.AddEntity(TX);

                        poly = new DXFLibrary.DXF2dPolylineClass(new double[] { __PL2PtsR[2 * j], __PL2PtsR[(2 * j) + 1], __PL2PtsR[2 * j], __origin[1] });
                        poly.LayerName = chain;
                        DXF.AddEntity(poly);
                    }

                    poly = new DXFLibrary.DXF2dPolylineClass(__PL2PtsR);
                    poly.LayerName = chain;
                    poly.ACIColorIndex = PLACIColor;
                    DXF.AddEntity(poly);
                }

                catch (Exception ex)
                {
                    throw ex;
                }


                //Print the area values
                try
                {
                    // Area text block starts 4.5 band heights below the origin, under the table.
                    if (ShowAreaValues)
                    {
                        double[] __v = new double[] { L1L_Height, L2L_Height, L1R_Height, L2R_Height };
                        double[] __vv = (double[])__v.Clone();
                        Array.Sort(__vv);
                        Array.Reverse(__vv);
                        // Character length of the largest of the four values formatted "#00.000";
                        // it sets the RIGHT column's x. For example, 123.456 gives 7 characters
                        // and _vs2 = 7 * 0.2 * 2 = 2.8, while the LEFT column sits at 5 * hTX =
                        // 1.0.
                        double __MxLn = __vv[0].ToString("#00.000").Length;

                        double _xs = 0;
                        double _vs1 = 5 * hTX;
                        double _vs2 = __MxLn * hTX * 2;
                        double[] __txpt = new double[] { __origin[0], __origin[1] - 4.5 * grH, 0 };
                        TX = new DXFLibrary.DXFTextClass(new double[] { __txpt[0] + _vs1, __txpt[1] - _xs, 0 }, "LEFT", hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        DXF.AddEntity(TX);
                        TX = new DXFLibrary.DXFTextClass(new double[] { __txpt[0] + _vs2, __txpt[1] - _xs, 0 }, "RIGHT", hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        DXF.AddEntity(TX);
                        // The Cut row sits 1.7 text heights under the LEFT/RIGHT header and shows
                        // the Level1 values. The EMB row sits a further 1.4 text heights down and
                        // shows the Level2 values.
                        _xs = 1.7 * hTX;

                        TX = new DXFLibrary.DXFTextClass(new double[] { __txpt[0], __txpt[1] - _xs, 0 }, "Cut:", hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        DXF.AddEntity(TX);

                        TX = new DXFLibrary.DXFTextClass(new double[] { __txpt[0] + _vs1, __txpt[1] - _xs, 0 }, L1L_Height.ToString("#0.000"), hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        DXF.AddEntity(TX);

                        TX = new DXFLibrary.DXFTextClass(new double[] { __txpt[0] + _vs2, __txpt[1] - _xs, 0 }, L1R_Height.ToString("#0.000"), hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        DXF.AddEntity(TX);

                        _xs += 1.4 * hTX;
                        TX = new DXFLibrary.DXFTextClass(new double[] { __txpt[0], __txpt[1] - _xs, 0 }, "EMB:", hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        DXF.AddEntity(TX);

                        TX = new DXFLibrary.DXFTextClass(new double[] { __txpt[0] + _vs1, __txpt[1] - _xs, 0 }, L2L_Height.ToString("#0.000"), hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        DXF.AddEntity(TX);

                        TX = new DXFLibrary.DXFTextClass(new double[] { __txpt[0] + _vs2, __txpt[1] - _xs, 0 }, L2R_Height.ToString("#0.000"), hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        DXF.AddEntity(TX);
                        // Title with the chainage to one decimal, at twice the text height and one
                        // vertical scale unit above maxY, aligned bottom-left. Its x works out to
                        // p_0[0] * (1 - hSca).
                        TX = new DXFLibrary.DXFTextClass(new double[] { p_0[0] + -p_0[0] * hSca, maxY + hRatio * hSca, 0 }, "CH:-" + Convert.ToDouble(chain).ToString("#0.0"), 2 * hTX);
                        TX.ACIColorIndex = TxLabelsACIColor;
                        TX.LayerName = chain;
                        TX.TextAlignment = DXFLibrary.TextAlignmentOptions.BottomLeft;
                        TX.AlignmentPoint = new double[] { p_0[0] + -p_0[0] * hSca, maxY + hRatio * hSca, 0 };
                        DXF.AddEntity(TX);
                    }
                    // Totals are stored whether or not area text is shown: Cut is both Level1
                    // values, Fill is both Level2 values, and Subgrade is set to 0.
                    row.Cut = L1L_Height + L1R_Height;
                    row.Fill = L2L_Height + L2R_Height;
                    row.Subgrade = 0;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            try
            {
                // Progress reaches 95 after the loop. A pending cancellation still prevents the
                // single CreateFile call that writes every section; otherwise progress reaches
                // 100.
                bgw.ReportProgress(95, 95);
                if (((bgw.CancellationPending)))
                {
                    return;
                }
                DXF.CreateFile(DxfFilePath);
                bgw.ReportProgress(100, 100);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

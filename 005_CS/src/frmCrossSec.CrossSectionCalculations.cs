using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using TerrainLib;

namespace CS
{
    public partial class frmCrossSec : Form
    {
        /// <summary>
        /// The last run's areas by chainage and its quantity lines (average end areas between
        /// consecutive sections).
        /// </summary>
        internal static dstemp dsReport = null;

        /// <summary>
        /// Run > Start Process. Ground against finished levels builds each section from the
        /// finished level at the centre line and the chainage's top definition, carries the side
        /// slopes and berms down to the ground and measures cut and fill on each side; the other
        /// modes compare two imported level groups as they are. Chainages inside a gap are left
        /// out. The rows from StartIndex to EndIndex are run, EndIndex 0 meaning the last.
        /// </summary>
        private void CrossSectionCalculations(BackgroundWorker bgw, short Level1_Type, short Level2_Type, int StartIndex, int EndIndex)
        {
            if (Level1_Type != (short)CoordsGrpType.GL || Level2_Type != (short)CoordsGrpType.FL)
            {
                CrossSectionsCalculationsBetweenTwoProgressLevelsORGroundandProgressLevels(bgw, Level1_Type, Level2_Type);
                return;
            }
            AreasCSSavePath = ProjectLocation + @"\" + ProjectName + ".csv";
            DxfFilePath = ProjectLocation + @"\" + ProjectName;
            if (File.Exists(AreasCSSavePath))
                File.Delete(AreasCSSavePath);
            BL.WriteFile(AreasCSSavePath, "Chainage,Cut Area Left,Fill Area Left,Cut Area Right,Fill Area Right");

            DXFLibrary.DXFObjectClass DXF = new DXFLibrary.DXFObjectClass();
            DXF.SetXDataAppName("AECCUTFILL");
            dsReport = new dstemp();
            DataView dv = new DataView(dsCSData.Coords);
            DataRow[] rows = dsCSData.Chinage.Select("", "Chainage asc");
            if (EndIndex <= 0 || EndIndex >= rows.Length)
                EndIndex = rows.Length - 1;
            dstemp.dtCutFillRow previous = null;
            double[] previousSlopes = null;
            for (int i = StartIndex; i <= EndIndex; i++)
            {
                if (bgw.CancellationPending)
                    return;
                bgw.ReportProgress(i * 95 / rows.Length, (i * 95 / rows.Length).ToString());
                CSData.ChinageRow row = (CSData.ChinageRow)rows[i];
                if (InGap(row.Chainage))
                {
                    previous = null;
                    continue;
                }
                try
                {
                    dstemp.dtCutFillRow drCutFill = SectionGLFL(DXF, dv, row, ref previousSlopes);
                    if (drCutFill == null)
                        continue;
                    if (previous != null)
                        AddtoBOQ(dsReport, previous.CutLeft, previous.CutRight, previous.FillLeft, previous.FillRight, (double)previous["Chainage"], row.Chainage, drCutFill, (row.Chainage - (double)previous["Chainage"]) * KMtoMeters);
                    previous = drCutFill;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chainage " + row.Chainage.ToString("#0.000") + ": " + ex.Message, ex);
                }
            }
            bgw.ReportProgress(95, 95);
            if (bgw.CancellationPending)
                return;
            DXF.CreateFile(DxfFilePath);
            bgw.ReportProgress(100, 100);
        }

        private static bool InGap(double Chainage)
        {
            foreach (DataRow gap in dtGAPs.Rows)
            {
                if (!(gap["From"] is DBNull) && !(gap["To"] is DBNull) && Chainage >= (double)gap["From"] && Chainage <= (double)gap["To"])
                    return true;
            }
            return false;
        }

        /// <summary>
        /// One ground against finished levels section: writes its CSV row and drawing, sets the
        /// chainage's Cut, Fill and Subgrade and returns its areas, or null when the chainage has
        /// no ground on a side or no finished level.
        /// </summary>
        private dstemp.dtCutFillRow SectionGLFL(DXFLibrary.DXFObjectClass DXF, DataView dv, CSData.ChinageRow row, ref double[] previousSlopes)
        {
            // Ground lines run from the centre line outward on each side.
            dv.Sort = "Offset desc";
            dv.RowFilter = "Ch_ID='" + row.Chainage + "' and Offset<=0 and Type='" + (int)CoordsGrpType.GL + "'";
            double[] GlineCoordsL = GetLines(dv, row.Chainage, 'L');
            dv.Sort = "Offset asc";
            dv.RowFilter = "Ch_ID='" + row.Chainage + "' and Offset>=0 and Type='" + (int)CoordsGrpType.GL + "'";
            double[] GlineCoordsR = GetLines(dv, row.Chainage, 'R');
            dv.RowFilter = "Ch_ID='" + row.Chainage + "' and Type='" + (int)CoordsGrpType.FL + "'";
            DataRowView fl = null;
            foreach (DataRowView drv in dv)
            {
                if (fl == null || Math.Abs((double)drv["Offset"]) < Math.Abs((double)fl["Offset"]))
                    fl = drv;
            }
            if (GlineCoordsL.Length < 1 || GlineCoordsR.Length < 1 || fl == null)
                return null;

            // The top definition hangs from the finished level at the centre line.
            double x0 = (double)fl["Offset"], y0 = (double)fl["RL"];
            double[] Fline_TDLCrds = TopLine(dsCSData.TDL.Select("TID=" + row.TID, "Length asc"), x0, y0, -1);
            double[] Fline_TDRCrds = TopLine(dsCSData.TDR.Select("TID=" + row.TID, "Length asc"), x0, y0, 1);
            double[] TopL = (double[])Fline_TDLCrds.Clone(), TopR = (double[])Fline_TDRCrds.Clone();

            // Side slopes (horizontal per vertical) from the chainage's slope template, the
            // project's otherwise; with special slopes, by soil type and height.
            double CutSlopeLeft = drProj.SlopeDefinitionCut, FillSlopeLeft = drProj.SlopeDefinitionFill;
            double CutSlopeRight = CutSlopeLeft, FillSlopeRight = FillSlopeLeft;
            if (row.SlopeDefinitionRow != null)
            {
                foreach (CSData.SDLRow s in row.SlopeDefinitionRow.GetSDLRows())
                {
                    if (s.SlopeType == "Cut")
                        CutSlopeLeft = 100 / Convert.ToDouble(s.Slope.Replace("%", ""));
                    else
                        FillSlopeLeft = 100 / Convert.ToDouble(s.Slope.Replace("%", ""));
                }
                foreach (CSData.SDRRow s in row.SlopeDefinitionRow.GetSDRRows())
                {
                    if (s.SlopeType == "Cut")
                        CutSlopeRight = 100 / Convert.ToDouble(s.Slope.Replace("%", ""));
                    else
                        FillSlopeRight = 100 / Convert.ToDouble(s.Slope.Replace("%", ""));
                }
            }
            double[] LeftToe = null, RightToe = null;
            if (bSpecialSlope)
            {
                // The slope kept when no soil slope fits the height.
                if (defaultSlopeType != DefaultSlopeTypes.MatchPreviousSlope)
                {
                    CutSlopeLeft = CutSlopeRight = SoilSlope(SoilTypeID4CUT, false, CutSlopeLeft);
                    FillSlopeLeft = FillSlopeRight = SoilSlope(SoilTypeID4FILL, true, FillSlopeLeft);
                }
                else if (previousSlopes != null)
                {
                    CutSlopeLeft = previousSlopes[0]; FillSlopeLeft = previousSlopes[1];
                    CutSlopeRight = previousSlopes[2]; FillSlopeRight = previousSlopes[3];
                }
                double LeftX = 0, LeftY = 0, RightX = 0, RightY = 0;
                GetSlopes4OMAN(GlineCoordsL, GlineCoordsR, Fline_TDLCrds, Fline_TDRCrds, ref FillSlopeRight, ref FillSlopeLeft, ref CutSlopeRight, ref CutSlopeLeft, false, ref LeftX, ref LeftY, ref RightX, ref RightY, ref LeftToe, ref RightToe);
            }
            GetToePtsAboutSlopes(GlineCoordsL, GlineCoordsR, Fline_TDLCrds, Fline_TDRCrds, ref FillSlopeRight, ref FillSlopeLeft, ref CutSlopeRight, ref CutSlopeLeft, ref LeftToe, ref RightToe);
            previousSlopes = new double[] { CutSlopeLeft, FillSlopeLeft, CutSlopeRight, FillSlopeRight };

            // The earthwork outline: the top definition, or the crust bottom under it, with the
            // slopes, berms and drains out to the toe.
            List<double> CrustLinesLeft = new List<double>(), CrustLinesRight = new List<double>(), leftCrust, rightCrust;
            double[] CarriageLineLeft = null, CarriageLineRight = null;
            bool LeftCut, RightCut;
            OverrideTopDefinitions(row, GlineCoordsL, GlineCoordsR, ref Fline_TDLCrds, ref LeftToe, ref Fline_TDRCrds, ref RightToe, ref CrustLinesLeft, ref CrustLinesRight, ref CarriageLineLeft, ref CarriageLineRight,
                FillSlopeRight, FillSlopeLeft, CutSlopeRight, CutSlopeLeft, out LeftCut, out RightCut, out leftCrust, out rightCrust);
            if (isSBPRoundRequired)
            {
                Fline_TDLCrds = RoundSlopeBreakPoint(Fline_TDLCrds, TopL[TopL.Length - 2], TopL[TopL.Length - 1]);
                Fline_TDRCrds = RoundSlopeBreakPoint(Fline_TDRCrds, TopR[TopR.Length - 2], TopR[TopR.Length - 1]);
            }

            // Pavement layers under each carriageway when the top definition is the crust top.
            List<double[]> CrustRegions = new List<double[]>();
            List<double> ShoulderL = new List<double>(), MedianL = new List<double>(), ShoulderR = new List<double>(), MedianR = new List<double>();
            double SubgradeL = 0, SubgradeR = 0;
            if (TopDefSetToCrustTOP)
            {
                SubgradeL = CrustLayers(CrustLinesLeft, CarriageLineLeft, -1, CrustRegions, ShoulderL, MedianL);
                SubgradeR = CrustLayers(CrustLinesRight, CarriageLineRight, 1, CrustRegions, ShoulderR, MedianR);
            }

            // Areas: both lines of a side run left to right, so the left side is reversed.
            double[] GlineL = Reverse2DPoints(GlineCoordsL), FlineL = Reverse2DPoints(Fline_TDLCrds);
            double[] FlineR = Fline_TDRCrds, SomePoint = null, ToePointL = null, ToePointR = null;
            double CutAreaL = 0, FillAreaL = 0, CutAreaR = 0, FillAreaR = 0;
            ArrayList RegionsL = null, RegionsR = null;
            CrossSectionWithBermsAndToePoints(ref RegionsL, ref RegionsR, ref ToePointL, ref ToePointR, ref SomePoint, CutSlopeLeft, FillSlopeLeft, CutSlopeRight, FillSlopeRight,
                GlineL, GlineCoordsR, ref FlineL, ref FlineR, ref CutAreaL, ref FillAreaL, ref CutAreaR, ref FillAreaR, new double[3]);
            ArrayList CutL, FillL, CutR, FillR;
            MathFunctions.CrossSectionsOfTwoLines_Mod(GlineL, FlineL, CutSlopeLeft, FillSlopeLeft, 0, 0, 3, out CutAreaL, out FillAreaL, MathFunctions.CutandFillSlopes.Both, out ToePointL, out SomePoint, out CutL, out FillL);
            MathFunctions.CrossSectionsOfTwoLines_Mod(GlineCoordsR, FlineR, 0, 0, CutSlopeRight, FillSlopeRight, 3, out CutAreaR, out FillAreaR, MathFunctions.CutandFillSlopes.Both, out SomePoint, out ToePointR, out CutR, out FillR);
            CutL = Rings(CutL); FillL = Rings(FillL); CutR = Rings(CutR); FillR = Rings(FillR);

            // The part of each side within the breakline offset of the centre is kept apart.
            double BLCutL = 0, BLCutR = 0, BLFillL = 0, BLFillR = 0;
            ArrayList BLRegions = new ArrayList(), BLCutRegL, BLFillRegL, BLCutRegR, BLFillRegR;
            if (drProj.AddBreakline)
            {
                GetBreakLineSectionAreas(ref CutL, ref FillL, ref CutR, ref FillR, GlineL, GlineCoordsR, out BLCutL, out BLCutR, out BLFillL, out BLFillR, out BLCutRegL, out BLFillRegL, out BLCutRegR, out BLFillRegR);
                CutAreaL = Math.Round(CutAreaL - BLCutL, 3); FillAreaL = Math.Round(FillAreaL - BLFillL, 3);
                CutAreaR = Math.Round(CutAreaR - BLCutR, 3); FillAreaR = Math.Round(FillAreaR - BLFillR, 3);
                BLRegions.AddRange(BLCutRegL); BLRegions.AddRange(BLFillRegL); BLRegions.AddRange(BLCutRegR); BLRegions.AddRange(BLFillRegR);
            }

            string chain = row.Chainage.ToString("#0.000");
            BL.WriteFile(AreasCSSavePath, chain + "," + CutAreaL.ToString("#0.000") + "," + FillAreaL.ToString("#0.000") + "," + CutAreaR.ToString("#0.000") + "," + FillAreaR.ToString("#0.000"));
            row.Cut = CutAreaL + CutAreaR;
            row.Fill = FillAreaL + FillAreaR;
            row.Subgrade = drProj.GenerateSubgrade ? SubgradeL + SubgradeR : 0;

            // The outline drawn and listed in the bands ends at the toe on each side.
            List<double> outlineL = new List<double>(FlineL), outlineR = new List<double>(FlineR);
            if (ToePointL.Length > 1 && (ToePointL[0] != FlineL[0] || ToePointL[1] != FlineL[1]))
                outlineL.InsertRange(0, new double[] { ToePointL[0], ToePointL[1] });
            if (ToePointR.Length > 1 && (ToePointR[0] != FlineR[FlineR.Length - 2] || ToePointR[1] != FlineR[FlineR.Length - 1]))
                outlineR.AddRange(new double[] { ToePointR[0], ToePointR[1] });
            List<double> outline = new List<double>(outlineL);
            for (int j = 2; j < outlineR.Count; j++)
                outline.Add(outlineR[j]);
            List<double> ground = new List<double>(GlineL);
            for (int j = 2; j < GlineCoordsR.Length; j++)
                ground.Add(GlineCoordsR[j]);

            // Each part that GARDENIA's cross-section commands read carries AECCUTFILL XData: its
            // tag, the values that they read after it at fixed places (counted after the "{" that
            // the library writes first), then the station.
            string station = "layer@" + chain;
            List<object[]> shapes = new List<object[]>();
            shapes.Add(new object[] { GlineL, GLACIColor, false, "OGLL", "LeftCutArea", CutAreaL, "LeftFillArea", FillAreaL, GlineCoordsL[1], station });
            shapes.Add(new object[] { GlineCoordsR, GLACIColor, false, "OGLR", "RightCutArea", CutAreaR, "RightFillArea", FillAreaR, GlineCoordsR[1], station });
            Side(shapes, TopL, Reverse2DPoints(outlineL.ToArray()), ShoulderL, MedianL, "L", station);
            Side(shapes, TopR, outlineR.ToArray(), ShoulderR, MedianR, "R", station);
            Shapes(shapes, CutL, CutAreaACIColor, "CUTREGL", "L", station);
            Shapes(shapes, CutR, CutAreaACIColor, "CUTREGR", "R", station);
            Shapes(shapes, FillL, FillAreaACIColor, "FILLREGL", "L", station);
            Shapes(shapes, FillR, FillAreaACIColor, "FILLREGR", "R", station);
            Shapes(shapes, BLRegions, BKAreaACIColor);
            if (drProj.GenerateSubgrade)
                Shapes(shapes, CrustRegions, SGAreaACIColor);
            List<string[]> areas = new List<string[]>();
            areas.Add(new string[] { "Cut:", CutAreaL.ToString("#0.000"), CutAreaR.ToString("#0.000") });
            areas.Add(new string[] { "Fill:", FillAreaL.ToString("#0.000"), FillAreaR.ToString("#0.000") });
            if (drProj.AddBreakline)
            {
                areas.Add(new string[] { "BL Cut:", BLCutL.ToString("#0.000"), BLCutR.ToString("#0.000") });
                areas.Add(new string[] { "BL Fill:", BLFillL.ToString("#0.000"), BLFillR.ToString("#0.000") });
            }
            if (drProj.GenerateSubgrade)
                areas.Add(new string[] { "SG:", SubgradeL.ToString("#0.000"), SubgradeR.ToString("#0.000") });
            DrawSection(DXF, chain, ground.ToArray(), outline.ToArray(), new double[] { x0, y0, GlineCoordsR[1], row.Chainage, row.CLE, row.CLN }, shapes, areas);

            return dsReport.dtCutFill.AdddtCutFillRow(row.Chainage, CutAreaL, CutAreaR, FillAreaL, FillAreaR);
        }

        private static void Shapes(List<object[]> Shapes, IEnumerable Regions, int Color, params string[] Tag)
        {
            foreach (double[] region in Regions)
                Shapes.Add(Tag.Length == 0 ? new object[] { region, Color, true } : new object[] { region, Color, true, Tag[0], Area(region), Tag[1], Tag[2] });
        }

        private static double Area(double[] Region)
        {
            return Math.Round(Math.Abs(MathFunctions.GetAreaOfPolygon2D(Region)), 3);
        }

        /// <summary>
        /// The tagged lines of one side, each from the centre outward: the crust top (the top
        /// definition, then the outline past the subgrade edge out to the toe, or the outline
        /// itself without a crust top definition) with its shoulder break and toe points; under a
        /// crust top definition also the subgrade top (the outline) with its edge and toe, and the
        /// shoulder and median fill regions between the crust top, the layers' outer or inner
        /// edges and the subgrade top.
        /// </summary>
        private void Side(List<object[]> Parts, double[] Top, double[] Outline, List<double> Shoulder, List<double> Median, string LR, string Station)
        {
            List<double> line = new List<double>(new double[] { Outline[0], Outline[1] });
            for (int j = 2; j < Outline.Length; j += 2)
                AddVertex(line, Outline[j], Outline[j + 1]);
            Outline = line.ToArray();
            List<double> crustTop = new List<double>(TopDefSetToCrustTOP ? Top : Outline);
            for (int j = Math.Min(4, Outline.Length - 2); TopDefSetToCrustTOP && j < Outline.Length; j++)
                crustTop.Add(Outline[j]);
            double[] toe = { Outline[Outline.Length - 2], Outline[Outline.Length - 1], 0 };
            Parts.Add(new object[] { crustTop.ToArray(), FLACIColor, false, "CrustTop" + LR, Top[1], (short)(Top.Length / 2 - 1), new double[] { Top[Top.Length - 2], Top[Top.Length - 1], 0 }, (short)(crustTop.Count / 2 - 1), toe, Station });
            if (!TopDefSetToCrustTOP)
                return;
            Parts.Add(new object[] { Outline, FLACIColor, false, "SGTop" + LR, Outline[1], (short)1, new double[] { Outline[2], Outline[3], 0 }, (short)(Outline.Length / 2 - 1), toe, Station });
            if (Shoulder.Count == 0)
                return;
            // The shoulder fill region clockwise from its top left corner: the crust top between
            // the carriageway edge and the shoulder break, then the subgrade edge and the bottom
            // of the layers' outer edge (on the left, the crust top back to the carriageway edge,
            // then the layers' edge and the subgrade edge).
            List<double> shoulder = new List<double>(), median = new List<double>();
            for (int j = Top.Length - 2 * LastSegFromLastNode - 2; j < Top.Length; j += 2)
                shoulder.InsertRange(LR == "L" ? 0 : shoulder.Count, new double[] { Top[j], Top[j + 1] });
            double[] edge = { Outline[2], Outline[3] }, layers = { Shoulder[Shoulder.Count - 2], Shoulder[Shoulder.Count - 1] };
            shoulder.AddRange(LR == "L" ? layers : edge);
            shoulder.AddRange(LR == "L" ? edge : layers);
            for (int j = 0; j <= 2 * FistSegFromFirstNode + 1; j++)
                median.Add(Top[j]);
            for (int j = 2; j < Median.Count; j += 2)
                AddVertex(median, Median[j], Median[j + 1]);
            AddVertex(median, Outline[0], Outline[1]);
            Parts.Add(new object[] { shoulder.ToArray(), FillAreaACIColor, true, "ShldrFill" + LR, Area(shoulder.ToArray()), LR, Station });
            Parts.Add(new object[] { median.ToArray(), FillAreaACIColor, true, "MedianFillReg" + LR, Area(median.ToArray()), LR, Station });
        }

        private static void AddVertex(List<double> Line, double x, double y)
        {
            if (Math.Abs(Line[Line.Count - 2] - x) > 1e-6 || Math.Abs(Line[Line.Count - 1] - y) > 1e-6)
                Line.AddRange(new double[] { x, y });
        }

        /// <summary>
        /// The regions as closed rings (the first point repeated at the end), leaving out those
        /// with no area.
        /// </summary>
        private static ArrayList Rings(ArrayList Regions)
        {
            ArrayList rings = new ArrayList();
            foreach (double[] region in Regions)
            {
                if (MathFunctions.GetAreaOfPolygon2D(region) < 1e-9)
                    continue;
                List<double> ring = new List<double>(region);
                ring.Add(region[0]);
                ring.Add(region[1]);
                rings.Add(ring.ToArray());
            }
            return rings;
        }

        /// <summary>
        /// The top definition rows of one side as a line from the centre point outward: each row's
        /// Length is its offset from the centre and its Slope the rise in percent over its run.
        /// </summary>
        private static double[] TopLine(DataRow[] Segments, double x0, double y0, int Dir)
        {
            List<double> line = new List<double>();
            line.Add(x0);
            line.Add(y0);
            double prev = 0;
            foreach (CSData.SegmentRow s in Segments)
            {
                double run = s.Length - prev;
                line.Add(line[line.Count - 2] + Dir * run);
                line.Add(line[line.Count - 2] + run * Convert.ToDouble(s.Slope.Replace("%", "")) / 100);
                prev = s.Length;
            }
            return line.ToArray();
        }

        /// <summary>
        /// The steepest or flattest slope (horizontal per vertical) that the soil type's slope
        /// definitions give, or Template when it has none.
        /// </summary>
        private static double SoilSlope(int SoilTypeID, bool isFill, double Template)
        {
            double slope = Template;
            bool found = false;
            foreach (SpecialSlope.SplSlopeDefRow SSD in dsSlopeData.SplSlopeDef.Rows)
            {
                if ((int)SSD["SoilTypeID"] != SoilTypeID || (bool)SSD["isFill"] != isFill || !SSD.FollowTo)
                    continue;
                double ratio = 1 / SSD.Slope;
                if (!found || (defaultSlopeType == DefaultSlopeTypes.SteeperSlopes ? ratio < slope : ratio > slope))
                    slope = ratio;
                found = true;
            }
            return slope;
        }

        /// <summary>
        /// Rounds the corner of the outline at the slope break point (x, y): the vertex is
        /// replaced by the points RPOffetOnShoulder back along the shoulder and RPOffetOnSlope
        /// down the slope, with the middle of the curve between them.
        /// </summary>
        private static double[] RoundSlopeBreakPoint(double[] Line, double x, double y)
        {
            for (int k = 2; k < Line.Length - 2; k += 2)
            {
                if (Math.Abs(Line[k] - x) > 1e-6 || Math.Abs(Line[k + 1] - y) > 1e-6)
                    continue;
                double[] a = AlongTo(Line[k], Line[k + 1], Line[k - 2], Line[k - 1], RPOffetOnShoulder);
                double[] b = AlongTo(Line[k], Line[k + 1], Line[k + 2], Line[k + 3], RPOffetOnSlope);
                List<double> rounded = new List<double>(Line);
                rounded.RemoveRange(k, 2);
                rounded.InsertRange(k, new double[] { a[0], a[1], (a[0] + 2 * x + b[0]) / 4, (a[1] + 2 * y + b[1]) / 4, b[0], b[1] });
                return rounded.ToArray();
            }
            return Line;
        }

        private static double[] AlongTo(double x1, double y1, double x2, double y2, double Distance)
        {
            double length = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
            double t = Math.Min(Distance, length / 2) / length;
            return new double[] { x1 + t * (x2 - x1), y1 + t * (y2 - y1) };
        }

        /// <summary>
        /// Builds the crust layers one under the other below a carriage line and returns their
        /// total area; each layer's outline is added to Regions, and the layers' outer and inner
        /// edges to ShoulderFillReg and MedianReg.
        /// </summary>
        private double CrustLayers(List<double> CrustLines, double[] CarriageLine, double Dir, List<double[]> Regions, List<double> ShoulderFillReg, List<double> MedianReg)
        {
            double area = 0;
            if (CarriageLine == null)
                return area;
            List<double> lastTopLine = new List<double>(CarriageLine);
            foreach (CSData.CrustLayerRow drCL in dsCSData.CrustLayer)
            {
                double CalThickness;
                double[] layer = BuildCrust(CrustLines, ref lastTopLine, Dir, drCL, haveVerticalThickness, ref ShoulderFillReg, ref MedianReg, out CalThickness).ToArray();
                Regions.Add(layer);
                area += MathFunctions.GetAreaOfPolygon2D(layer);
            }
            return area;
        }

        /// <summary>
        /// Draws one section on the chainage's layer, scaled about its leftmost point as the other
        /// modes do: the ground, the outline (and the crust top), the regions, the centre line and
        /// points, the datum scale, the RL and offset bands of the ground and the outline, and the
        /// area values. Centre holds the centre offset, finished and ground levels, the chainage
        /// and its plan easting and northing.
        /// </summary>
        private void DrawSection(DXFLibrary.DXFObjectClass DXF, string chain, double[] Ground, double[] Outline, double[] Centre, List<object[]> Shapes, List<string[]> Areas)
        {
            double hRatio = YScale / XScale, hSca = XScale, hTX = 0.2;
            double[] p_0 = new double[] { Ground[0], Ground[1], 0 };
            double minLevel = double.MaxValue;
            foreach (double[] pts in new double[][] { Ground, Outline })
            {
                for (int j = 0; j < pts.Length; j += 2)
                {
                    if (pts[j] < p_0[0]) { p_0[0] = pts[j]; p_0[1] = pts[j + 1]; }
                    minLevel = Math.Min(minLevel, pts[j + 1]);
                }
            }
            double[] g = MathFunctions.ScalingPoints(Ground, p_0, hSca, hSca * hRatio, 1, false);
            double[] o = MathFunctions.ScalingPoints(Outline, p_0, hSca, hSca * hRatio, 1, false);
            double minX = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (double[] pts in new double[][] { g, o })
            {
                for (int j = 0; j < pts.Length; j += 2)
                {
                    minX = Math.Min(minX, pts[j]); maxX = Math.Max(maxX, pts[j]); maxY = Math.Max(maxY, pts[j + 1]);
                }
            }
            foreach (object[] shape in Shapes)
            {
                object[] xdata = new object[shape.Length - 3];
                Array.Copy(shape, 3, xdata, 0, xdata.Length);
                for (int j = 0; j < xdata.Length; j++)
                {
                    if (xdata[j] is double[])
                        xdata[j] = MathFunctions.ScalingPoints((double[])xdata[j], p_0, hSca, hSca * hRatio, 1, true);
                }
                DxfPoly(DXF, chain, MathFunctions.ScalingPoints((double[])shape[0], p_0, hSca, hSca * hRatio, 1, false), (int)shape[1], (bool)shape[2], xdata);
            }

            // The datum is the whole level one below the lowest point; a tick and label per level.
            double datum = Math.Floor(minLevel) - 1;
            double[] origin = new double[] { minX - 2 * hSca, p_0[1] + (datum - p_0[1]) * hRatio * hSca };

            // The centre line from the datum up, with the chainage, its top and ground points and
            // the plan point; the points CP on the finished level, CG on the ground, gridCP at the
            // datum.
            double[] c = MathFunctions.ScalingPoints(new double[] { Centre[0], Centre[1], 0, Centre[0], Centre[2], 0 }, p_0, hSca, hSca * hRatio, 1, true);
            double[] cp = { c[0], c[1], 0 }, cg = { c[3], c[4], 0 }, grid = { c[0], origin[1], 0 };
            DxfPoly(DXF, chain, new double[] { c[0], origin[1], c[0], maxY + hRatio * hSca }, BorderACIColor, false, "CL", Centre[3], (short)1, cp, (short)2, cg, new double[] { Centre[4], Centre[5], Centre[1] }, "layer@" + chain);
            DxfPoint(DXF, chain, cp, "CP", cp, "layer@" + chain);
            DxfPoint(DXF, chain, cg, "CG", cg, "layer@" + chain);
            DxfPoint(DXF, chain, grid, "gridCP", origin[1], "layer@" + chain);
            for (double j = datum; p_0[1] + (j - p_0[1]) * hRatio * hSca <= maxY + hRatio * hSca; j++)
            {
                double y = p_0[1] + (j - p_0[1]) * hRatio * hSca;
                DxfText(DXF, chain, origin[0] + 0.4 * hSca, y, (j == datum ? "Datum" : "") + j.ToString("#0.000"), hTX, 0);
                if (ShowDatumScale)
                    DxfPoly(DXF, chain, new double[] { origin[0] + 0.5 * hSca, y, origin[0] + 0.4 * hSca, y }, BorderACIColor, false);
            }

            // Four bands under the datum: ground RL and offset, then outline RL and offset.
            double grH = 10 * hTX, grW = maxX + 2 * hSca - origin[0], grW2 = 10 * hTX;
            string[] names = { "GL", "FL" };
            double[][] lines = { Ground, Outline }, scaled = { g, o };
            for (int band = 0; band < 4; band++)
            {
                double yTop = origin[1] - band * grH;
                DxfPoly(DXF, chain, new double[] { origin[0], yTop, origin[0], yTop - grH, origin[0] + grW, yTop - grH, origin[0] + grW, yTop }, BorderACIColor, true);
                DxfPoly(DXF, chain, new double[] { origin[0], yTop, origin[0], yTop - grH, origin[0] - grW2, yTop - grH, origin[0] - grW2, yTop }, BorderACIColor, true);
                DxfText(DXF, chain, origin[0] - grW2 + 0.5 * hTX, yTop - 1.5 * hTX, names[band / 2], hTX, 0);
                DxfText(DXF, chain, origin[0] - grW2 + 0.5 * hTX, yTop - 3 * hTX, band % 2 == 0 ? "RL" : "OFFSET", hTX, 0);
            }
            for (int k = 0; k < 2; k++)
            {
                double last = double.MinValue;
                for (int j = 0; j < lines[k].Length; j += 2)
                {
                    if (j > 0 && Math.Abs(scaled[k][j] - last) < hTX)
                        continue;
                    last = scaled[k][j];
                    DxfText(DXF, chain, scaled[k][j], origin[1] - (2 * k + 1) * grH + hTX, lines[k][j + 1].ToString("#0.000"), hTX, 90);
                    DxfText(DXF, chain, scaled[k][j], origin[1] - (2 * k + 2) * grH + hTX, lines[k][j].ToString("#0.000"), hTX, 90);
                    DxfPoly(DXF, chain, new double[] { scaled[k][j], scaled[k][j + 1], scaled[k][j], origin[1] }, BorderACIColor, false);
                }
            }

            if (ShowAreaValues)
            {
                double y = origin[1] - 4.5 * grH;
                DxfText(DXF, chain, origin[0] + 5 * hTX, y, "LEFT", hTX, 0);
                DxfText(DXF, chain, origin[0] + 15 * hTX, y, "RIGHT", hTX, 0);
                foreach (string[] area in Areas)
                {
                    y -= 1.7 * hTX;
                    DxfText(DXF, chain, origin[0] - grW2, y, area[0], hTX, 0);
                    DxfText(DXF, chain, origin[0] + 5 * hTX, y, area[1], hTX, 0);
                    DxfText(DXF, chain, origin[0] + 15 * hTX, y, area[2], hTX, 0);
                }
                DxfText(DXF, chain, origin[0], maxY + hRatio * hSca, "CH:-" + chain, 2 * hTX, 0);
            }
        }

        private static void DxfPoly(DXFLibrary.DXFObjectClass DXF, string Layer, double[] Points, int Color, bool Closed, params object[] XData)
        {
            DXFLibrary.DXF2dPolylineClass poly = new DXFLibrary.DXF2dPolylineClass(Points);
            poly.LayerName = Layer;
            poly.ACIColorIndex = Color;
            poly.IsClosed = Closed;
            poly.XData.AddRange(XData);
            DXF.AddEntity(poly);
        }

        private static void DxfPoint(DXFLibrary.DXFObjectClass DXF, string Layer, double[] Point, params object[] XData)
        {
            DXFLibrary.DXFPointClass PT = new DXFLibrary.DXFPointClass(Point);
            PT.LayerName = Layer;
            PT.XData.AddRange(XData);
            DXF.AddEntity(PT);
        }

        private static void DxfText(DXFLibrary.DXFObjectClass DXF, string Layer, double x, double y, string Text, double Height, double Rotation)
        {
            DXFLibrary.DXFTextClass TX = new DXFLibrary.DXFTextClass(new double[] { x, y, 0 }, Text, Height);
            TX.LayerName = Layer;
            TX.ACIColorIndex = TxLabelsACIColor;
            TX.Rotation = Rotation;
            DXF.AddEntity(TX);
        }
    }
}

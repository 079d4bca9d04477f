/*
 * Computes the outer slopes of a cross-section on the form, working from where a cut or fill slope
 * leaving the formation edge meets the ground line. GetSlopes4OMAN chooses each side's slope by
 * walking special slope definition rows for the soil type. It decides between fill and cut by
 * whether ground lies below the edge, and it reports the toe and its offsets. GetToePtsAboutSlopes
 * takes slopes already chosen and passes each side to GetRightSlope or GetLeftSlolpe, which cast
 * one slope ray and keep its ground hit. AddBerms extends a slope profile outward in benches
 * separated by berms until it reaches the ground, and it writes the same points to the profile and
 * crust lists. Coordinates are flat x,y pairs, and the left side mirrors the right by subtracting
 * x offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using TerrainLib;

namespace CS
{
    public partial class frmCrossSec : Form
    {
        /// <summary>
        /// Extends one side's slope profile (newTOPDef) and its crust line (CrustLines) from their
        /// last point to the ground, adding benches when the berm checkbox is set, and hands back
        /// the toe and the whole profile through Toe and TDRCrds. isLeft sets the horizontal sign
        /// and isCut the vertical sign, so one body serves all four side and cut/fill cases. Both
        /// lists must end in an x,y pair, and slope is read as horizontal run per unit of height.
        /// </summary>
        private void AddBerms(double[] GlineCoords, ref double[] TDRCrds, ref double[] Toe,
                        ref List<double> CrustLines, ref List<double> newTOPDef,
                        double FillSlope, double CutSlope, ref double[] IntPts, double CrustDepth,
                        bool isCut, bool isLeft)
        {
            // left is the outward x sign (-1 toward the left, +1 toward the right); up is +1 for
            // cut, where the slope climbs, and -1 for fill, where it descends.
            double left = isLeft ? -1 : 1;
            double up = isCut ? 1 : -1;
            // The bench height limit, berm cross fall, berm width and slope ratio all come from
            // the cut or the fill settings, so the loop below needs no further branching on isCut.
            double con = isCut ? this.BermConstraintCut : this.BermConstraintFill;
            double bslope = isCut ? this.BermSlopeCut : this.BermSlopeFill;
            double bwidth = isCut ? this.BermCutW : this.BermFillW;
            double slope = isCut ? CutSlope : FillSlope;

            // Glnew copies the ground polyline and adds one point 1000 units further outward at
            // the last ground height, so a ray that runs past the surveyed ground can still hit a
            // flat continuation.
            List<double> Glnew = new List<double>();
            Glnew.AddRange(GlineCoords);
            Glnew.Add(GlineCoords[GlineCoords.Length - 2] + left * 1000);//extend gline
            Glnew.Add(GlineCoords[GlineCoords.Length - 1]);//extend gline

            //while Difference between top pts and toe>const then add segs
            if (chkbxBerm.Checked == true)
            {
                // diff is the height still to cover between the incoming toe and the end of the
                // profile.
                double diff =Math.Abs( Toe[1] - newTOPDef[newTOPDef.Count - 1]);
                // Both sides are rounded to one decimal so float residue does not start an extra
                // bench; the first bench is only con - CrustDepth high because the crust already
                // takes up part of it.
                while (Math.Round(diff, 1 ) > Math.Round(con - CrustDepth,1 ))
                {
                    // Each Add reads Count - 2 before inserting: the first call sees the last x
                    // and, after one item has gone in, the second sees the last y, so the pair
                    // forms a new point. Example: con 8, CrustDepth 0.5, slope 1.5, right side in
                    // cut moves the point 11.25 out and 7.5 up.
                    newTOPDef.Add(newTOPDef[newTOPDef.Count - 2] + left * slope * (con - CrustDepth));
                    newTOPDef.Add(newTOPDef[newTOPDef.Count - 2] + up * (con - CrustDepth));
                    CrustLines.Add(CrustLines[CrustLines.Count - 2] + left * slope * (con - CrustDepth));
                    CrustLines.Add(CrustLines[CrustLines.Count - 2] + up * (con - CrustDepth));
                    // With CrustDepth zeroed, every later bench is the full con height (8 up and
                    // 12 out in the example).
                    CrustDepth = 0;
                    // Checks whether the berm, bwidth across with a change of bwidth * bslope in
                    // the up direction, meets the ground; if it does, the slope ends on the berm
                    // and no berm point is added.
                    IntPts = MathFunctions.GetIntersection_PolylineAndLine(Glnew.ToArray(),
                        new double[] { newTOPDef[newTOPDef.Count - 2], newTOPDef[newTOPDef.Count - 1], 0 },
                        new double[] { newTOPDef[newTOPDef.Count - 2] + left * bwidth, newTOPDef[newTOPDef.Count - 1] + up * bwidth * bslope, 0 },
                        false);
                    if (IntPts != null)
                    {
                        Toe = (double[])IntPts.Clone(); 
                    }
                    else
                    {
                        //berm
                        newTOPDef.Add(newTOPDef[newTOPDef.Count - 2] + left * bwidth);
                        newTOPDef.Add(newTOPDef[newTOPDef.Count - 2] + up * bwidth * bslope);
                        CrustLines.Add(CrustLines[CrustLines.Count - 2] + left * bwidth);
                        CrustLines.Add(CrustLines[CrustLines.Count - 2] + up * bwidth * bslope);
                        //new slope
                        IntPts = MathFunctions.GetIntersection_PolylineAndLine(Glnew.ToArray(), new double[] { 
                            newTOPDef[newTOPDef.Count - 2], newTOPDef[newTOPDef.Count - 1], 0 },new double[] { 
                            newTOPDef[newTOPDef.Count - 2] + left * Math.Cos(Math.Atan(1 / slope)) * 1000, 
                            newTOPDef[newTOPDef.Count - 1] + up * Math.Sin(Math.Atan(1 / slope)) * 1000, 0 },false);
                        // The ray just cast from the berm end runs 1000 units at atan(1/slope)
                        // from the horizontal; for slope 1.5 that is 33.69 degrees, about 832
                        // across and 555 up or down. Without a hit, the toe becomes the berm end
                        // on the crust line.
                        if (IntPts == null)
                        {
                            Toe = new double[] { CrustLines[CrustLines.Count - 2], CrustLines[CrustLines.Count - 1], 0 };
                        }
                        else
                        {
                            Toe = (double[])IntPts.Clone(); 
                        }
                    }

                    // From here diff is measured against the crust line end, which now carries the
                    // outermost point of the profile.
                    diff = Math.Abs(Toe[1] - CrustLines[CrustLines.Count - 1]);
                }
            }
            else
            {
                // Without berms, a single 1000-unit slope ray is cast from the crust line end; its
                // end height is taken from the last TDRCrds value.
                IntPts = MathFunctions.GetIntersection_PolylineAndLine(Glnew.ToArray(), new double[] {
                    CrustLines[CrustLines.Count - 2], CrustLines[CrustLines.Count - 1], 0},  new double[] {
                    CrustLines[CrustLines.Count - 2] + left * Math.Cos(Math.Atan(1 / slope)) * 1000, 
                    TDRCrds[TDRCrds.Length - 1] + up * Math.Sin(Math.Atan(1 / slope)) * 1000, 0 }, false);
                // This path relies on the ray meeting the extended ground; a null result would
                // make Clone throw.
                Toe = (double[])IntPts.Clone();
            }

            //add toe coords               
            newTOPDef.Add(Toe[0]);
            // The toe closes the profile and the crust line alike, so both outlines end at one
            // ground point.
            newTOPDef.Add(Toe[1]);
            // TDRCrds is replaced by the whole profile, benches and toe included, rather than
            // appended to.
            TDRCrds = newTOPDef.ToArray();
            CrustLines.Add(Toe[0]);
            CrustLines.Add(Toe[1]);
        }

        /// <summary>
        /// 当fline过底层地面线，收到回填坡度影响
        /// </summary>
        private void GetSlopes4OMAN(double[] GlineCoordsL, double[] GlineCoordsR,
            double[] Fline_TDLCrds, double[] Fline_TDRCrds, ref double FillSlopeR, ref double FillSlopeL,
            ref double CutSlopeR, ref double CutSlopeL, bool isHardSoil,
            ref double LeftX, ref double LeftY, ref double RightX, ref double RightY, ref double[] LeftToe, ref double[] RightToe)
        {
            // For each side the method decides fill or cut, then walks that soil's slope rows from
            // the largest DT down. It stops at the first row whose DF..DT band holds the height
            // that the row's own geometry produces. That row sets the slope, and the toe and its
            // offsets go back through the ref parameters.
            try
            {
                double[] int1;
                // int1 first holds where a vertical line through the right edge x crosses the
                // right ground line, giving the ground level at the edge.
                int1 = MathFunctions.GetIntersection_PolylineAndLine(GlineCoordsR, new double[] { Fline_TDRCrds[Fline_TDRCrds.Length - 2], -int.MaxValue }, new double[] { Fline_TDRCrds[Fline_TDRCrds.Length - 2], int.MaxValue }, false);
                List<double> newGLNR = new List<double>();
                newGLNR.AddRange(GlineCoordsR);
                // newGLNR continues the ground int.MaxValue units to the right at its last height,
                // so later rays always have ground to land on beyond the survey.
                newGLNR.Add(GlineCoordsR[GlineCoordsR.Length - 2] + int.MaxValue * Math.Cos(0));
                newGLNR.Add(GlineCoordsR[GlineCoordsR.Length - 1] + int.MaxValue * Math.Sin(0));

                #region R
                // One DataView serves every pass; its filter and sort are reset before each loop,
                // and sorting on DT descending tries the tallest band first.
                DataView dv = dsSlopeData.SplSlopeDef.DefaultView;
                dv.RowFilter = "SoilTypeID=" + SoilTypeID4FILL.ToString() + " and isFill=1";
                dv.Sort = " DT DESC";
                
                // Ground more than CrustThickness below the edge means fill on this side; anything
                // else takes the cut branch.
                if ((int1[1]  + CrustThickness)< Fline_TDRCrds[Fline_TDRCrds.Length - 1])//没切到底层
                {
                    foreach (DataRowView drv in dv)
                    {
                        double vdtoe = 0;
                        SpecialSlope.SplSlopeDefRow SSD = (SpecialSlope.SplSlopeDefRow)drv.Row;
                        if (SSD.FollowTo == true)
                        {
                            // A FollowTo row casts a ray of gradient SSD.Slope (height per run)
                            // down and to the right, since atan(-1/(1/Slope)) is atan(-Slope).
                            // Slope 0.5 gives -26.57 degrees, about 894 right and 447 down.
                            int1 = MathFunctions.GetIntersection_PolylineAndLine(newGLNR.ToArray(), new double[] {
                                Fline_TDRCrds[Fline_TDRCrds.Length - 2], Fline_TDRCrds[Fline_TDRCrds.Length - 1]}, new double[] {
                                Fline_TDRCrds[Fline_TDRCrds.Length - 2] + Math.Cos(Math.Atan(-1 / (1 / SSD.Slope))) * 1000, 
                                Fline_TDRCrds[Fline_TDRCrds.Length - 1] + Math.Sin(Math.Atan(-1 / (1 / SSD.Slope))) * 1000 }, false);
                            // vdtoe is the fill height at this trial toe.
                            vdtoe = Math.Abs(Fline_TDRCrds[Fline_TDRCrds.Length - 1] - int1[1]);

                        }
                        else
                        {
                            // A row without FollowTo fixes the toe SSD.X to the right of the edge
                            // and takes the ground height there, so the slope is whatever joins
                            // the two points.
                            int1 = MathFunctions.GetIntersection_PolylineAndLine(newGLNR.ToArray(), new double[] {
                                Fline_TDRCrds[Fline_TDRCrds.Length - 2] + Math.Cos(0) *SSD.X, -int.MaxValue }, new double[] {
                                Fline_TDRCrds[Fline_TDRCrds.Length - 2] + Math.Cos(0) *SSD.X  , int.MaxValue }, false);
                            vdtoe = Math.Abs(Fline_TDRCrds[Fline_TDRCrds.Length - 1] - int1[1]);
                        }
                        // RightX and RightY are overwritten on every trial, so they end up
                        // describing the accepted row or, if none matched, the last row tried.
                        RightX = Math.Abs(Fline_TDRCrds[Fline_TDRCrds.Length - 2] - int1[0]);
                        RightY = Math.Abs(Fline_TDRCrds[Fline_TDRCrds.Length - 1] - int1[1]);
                        #region walk thru slop definition to see what slope we need
                        // Looks up the row whose band holds vdtoe, with DF exclusive and DT
                        // inclusive; vdtoe goes into the filter as text.
                        DataRow[] RS = dsSlopeData.SplSlopeDef.Select("SoilTypeID=" + SoilTypeID4FILL.ToString() + " and isFill=1 and "
                            + vdtoe + " > DF AND " + vdtoe + " <=DT");
                        if (RS.Length > 0)
                        {
                            SpecialSlope.SplSlopeDefRow row = (SpecialSlope.SplSlopeDefRow)RS[0];
                            // A trial is accepted only when the band lookup returns the very row
                            // being tried (same DataRow object); otherwise the next lower row is
                            // tried and the slope parameter keeps its incoming value.
                            if (row == SSD && SSD.FollowTo == true)
                                //if vdtoe is in this SSD range
                            {
                                // FillSlopeR is stored as run per height, the reciprocal of
                                // SSD.Slope.
                                FillSlopeR = 1 / SSD.Slope; break;
                            }
                            else if (row == SSD && SSD.FollowTo == false)
                            {
                                // Fixed-offset example: X 6 and vdtoe 4 give a fill slope of 1.5.
                                FillSlopeR = SSD.X / vdtoe; break;
                            }
                        }
                        #endregion
                    }
                    // The toe is whichever intersection the loop computed last.
                    RightToe = (double[])int1.Clone();
                }
                else
                {
                    // TDRpts starts as a copy of the right formation edge and grows by one point
                    // per shoulder drain row.
                    List<double> TDRpts = new List<double>();
                    TDRpts.AddRange(Fline_TDRCrds);
                    int cou = 0;
                    foreach (CSData.ShoulderDrainRow SDR in dsCSData.ShoulderDrain.Rows)
                    {
                        #region 加宽段
                        double slope = Convert.ToDouble(SDR.Slope);
                        TDRpts.Add(TDRpts[TDRpts.Count - 2] + SDR.Length);
                        // Each drain row adds a point Length further right and slope * Length
                        // higher or lower, continuing from the previous point.
                        TDRpts.Add(TDRpts[TDRpts.Count - 2] + slope * SDR.Length);
                        // Intersects the new drain segment with the line through the formation
                        // points at FistSegFromFirstNode and LastSegFromLastNode from the end,
                        // both lowered by CrustThickness.
                        int1 = MathFunctions.GetIntersectPointTwoLines2D(
                            new double[] { TDRpts[TDRpts.Count - 4], TDRpts[TDRpts.Count - 3], 0 }, 
                            new double[] { TDRpts[TDRpts.Count - 2], TDRpts[TDRpts.Count - 1], 0 },
                            new double[] { Fline_TDRCrds[FistSegFromFirstNode * 2], 
                                            Fline_TDRCrds[FistSegFromFirstNode * 2 + 1]- CrustThickness, 0 },
                            new double[] { Fline_TDRCrds[Fline_TDRCrds.Length - LastSegFromLastNode * 2 - 2],
                                            Fline_TDRCrds[Fline_TDRCrds.Length - LastSegFromLastNode * 2 - 1]- CrustThickness, 0 }, false);
                        #endregion
                        // While no adjustment has yet been made, a sloped drain segment without a
                        // hit is retried with the last flag set to true, and its end point is
                        // moved onto that intersection; cou allows this only once.
                        if (cou == 0 && slope != 0 && int1 == null )
                        {
                            int1 = MathFunctions.GetIntersectPointTwoLines2D(
                            new double[] { TDRpts[TDRpts.Count - 4], TDRpts[TDRpts.Count - 3], 0 }, 
                            new double[] { TDRpts[TDRpts.Count - 2], TDRpts[TDRpts.Count - 1], 0 },
                            new double[] { Fline_TDRCrds[FistSegFromFirstNode * 2], 
                                            Fline_TDRCrds[FistSegFromFirstNode * 2 + 1]- CrustThickness, 0 },
                            new double[] { Fline_TDRCrds[Fline_TDRCrds.Length - LastSegFromLastNode * 2 - 2],
                                            Fline_TDRCrds[Fline_TDRCrds.Length - LastSegFromLastNode * 2 - 1]- CrustThickness, 0 } , true);                            
                            // Later drain rows continue from the moved point, because each Add
                            // reads the current last pair.
                            TDRpts[TDRpts.Count - 2] = int1[0]; TDRpts[TDRpts.Count - 1] = int1[1];
                            cou++;
                        }
                    }
                    // The cut pass reads the cut soil type rows (isFill=0), in the same descending
                    // DT order.
                    dv.RowFilter = "SoilTypeID=" + SoilTypeID4CUT.ToString() + " and isFill=0";
                    dv.Sort = " DT DESC";
                    foreach (DataRowView drv in dv)
                    {
                        double vdtoe = 0;
                        SpecialSlope.SplSlopeDefRow SSD = (SpecialSlope.SplSlopeDefRow)drv.Row;
                        if (SSD.FollowTo == true)
                        {
                            // A FollowTo cut row casts its ray up and to the right at
                            // atan(SSD.Slope), starting from the drain end rather than the
                            // formation edge.
                            int1 = MathFunctions.GetIntersection_PolylineAndLine(newGLNR.ToArray(), 
                            new double[] { TDRpts[TDRpts.Count - 2], 
                                    TDRpts[TDRpts.Count - 1] }, 
                            new double[] { TDRpts[TDRpts.Count - 2] + 
                                Math.Cos(Math.Atan(1 / (1 / SSD.Slope))) * 1000, 
                                    TDRpts[TDRpts.Count - 1] + Math.Sin(Math.Atan(1 / (1 / SSD.Slope))) * 1000 }, false);
                            // A slope that never meets the ground gives no toe: the row is skipped.
                            if (int1 == null) continue;
                            // vdtoe here is the cut height from the drain end up to the toe.
                            vdtoe = Math.Abs(TDRpts[TDRpts.Count - 1] - int1[1]);
                        }
                        else
                        {
                            // The fixed-offset cut toe is SSD.X to the right of the drain end.
                            int1 = MathFunctions.GetIntersection_PolylineAndLine(newGLNR.ToArray(), new double[] {
                                TDRpts[TDRpts.Count - 2] + Math.Cos(0) *SSD.X, -int.MaxValue }, new double[] {
                                TDRpts[TDRpts.Count - 2] + Math.Cos(0) *SSD.X  , int.MaxValue }, false);
                            vdtoe = Math.Abs(TDRpts[TDRpts.Count - 1] - int1[1]);
                        }
                        // Offsets are measured from the drain end, so they exclude the drain
                        // width.
                        RightX = Math.Abs(TDRpts[TDRpts.Count - 2] - int1[0]);
                        RightY = Math.Abs(TDRpts[TDRpts.Count - 1] - int1[1]);
                        #region walk thru slop definition to see what slope we need
                        // Same band lookup as the fill pass, against cut rows.
                        DataRow[] RS = dsSlopeData.SplSlopeDef.Select("SoilTypeID=" + SoilTypeID4CUT.ToString() + " and isFill=0 and " 
                            + vdtoe + " > DF AND " + vdtoe + " <=DT");
                        if (RS.Length > 0)
                        {
                            SpecialSlope.SplSlopeDefRow row = (SpecialSlope.SplSlopeDefRow)RS[0];
                            if (row == SSD && SSD.FollowTo == true)
                            {
                                // CutSlopeR is run per height, so it is the reciprocal of
                                // SSD.Slope.
                                CutSlopeR = 1 / SSD.Slope; break;
                            }
                            else if (row == SSD && SSD.FollowTo == false)
                            {
                                // Fixed-offset case: the slope is the offset run divided by the
                                // cut height found there.
                                CutSlopeR = SSD.X / vdtoe; break;
                            }
                            
                        }
                        #endregion
                    }
                    // With no toe from any row, the toe keeps its incoming value too.
                    if (int1 != null) RightToe = (double[])int1.Clone();
                }
                #endregion

                #region  L
                // The left side mirrors the right: x offsets are subtracted, and the ground probe
                // uses the left edge's x.
                int1 = MathFunctions.GetIntersection_PolylineAndLine(GlineCoordsL, new double[] { 
                    Fline_TDLCrds[Fline_TDLCrds.Length - 2], -int.MaxValue }, new double[] { Fline_TDLCrds[Fline_TDLCrds.Length - 2], int.MaxValue }, false);
                List<double> newGLNL = new List<double>();
                newGLNL.AddRange(GlineCoordsL);
                // The left ground is continued int.MaxValue units to the left at its last height.
                newGLNL.Add(GlineCoordsL[GlineCoordsL.Length - 2] - int.MaxValue * Math.Cos(0));
                newGLNL.Add(GlineCoordsL[GlineCoordsL.Length - 1] - int.MaxValue * Math.Sin(0));

                #region l切底
                // Same fill test as on the right, with the crust allowance.
                if ((int1[1]  + CrustThickness)< Fline_TDLCrds[Fline_TDLCrds.Length - 1])
                {
                    dv.RowFilter = "SoilTypeID=" + SoilTypeID4FILL.ToString() + " and isFill=1";
                    dv.Sort = " DT DESC";
                    foreach (DataRowView drv in dv)
                    {
                        double vdtoe = 0;
                        SpecialSlope.SplSlopeDefRow SSD = (SpecialSlope.SplSlopeDefRow)drv.Row;
                        if (SSD.FollowTo == true)
                        {
                            // The fill ray goes left and down: subtracting cos and sin of
                            // atan(Slope) moves toward negative x and lower y.
                            int1 = MathFunctions.GetIntersection_PolylineAndLine(newGLNL.ToArray(), new double[] {
                                Fline_TDLCrds[Fline_TDLCrds.Length - 2], Fline_TDLCrds[Fline_TDLCrds.Length - 1], 0}, new double[] {
                                Fline_TDLCrds[Fline_TDLCrds.Length - 2] - Math.Cos(Math.Atan(1 / (1 / SSD.Slope))) * 1000, 
                                Fline_TDLCrds[Fline_TDLCrds.Length - 1] - Math.Sin(Math.Atan(1 / (1 / SSD.Slope))) * 1000, 0 }, false);
                            vdtoe = Math.Abs(Fline_TDLCrds[Fline_TDLCrds.Length - 1] - int1[1]);
                        }
                        else
                        {
                            // The fixed-offset toe lies SSD.X to the left of the edge.
                            int1 = MathFunctions.GetIntersection_PolylineAndLine(newGLNL.ToArray(), new double[] {
                                Fline_TDLCrds[Fline_TDLCrds.Length - 2] - Math.Cos(0) *SSD.X, -int.MaxValue }, new double[] {
                                Fline_TDLCrds[Fline_TDLCrds.Length - 2] - Math.Cos(0) *SSD.X  , int.MaxValue }, false);
                            vdtoe = Math.Abs(Fline_TDLCrds[Fline_TDLCrds.Length - 1] - int1[1]);
                        }
                        // LeftX and LeftY hold the offsets of the latest trial, as on the right.
                        LeftX = Math.Abs(Fline_TDLCrds[Fline_TDLCrds.Length - 2] - int1[0]);
                        LeftY = Math.Abs(Fline_TDLCrds[Fline_TDLCrds.Length - 1] - int1[1]);
                        #region walk thru slop definition to see what slope we need
                        // Band lookup for the left fill pass, using the fill soil type.
                        DataRow[] RS = dsSlopeData.SplSlopeDef.Select("SoilTypeID=" + SoilTypeID4FILL.ToString() + " and isFill=1 and " + vdtoe + " > DF AND " +
                            vdtoe + " <=DT");
                        if (RS.Length > 0)
                        {
                            SpecialSlope.SplSlopeDefRow row = (SpecialSlope.SplSlopeDefRow)RS[0];
                            if (row == SSD && SSD.FollowTo == true)
                            {
                                // Stored as run per height, like the right side.
                                FillSlopeL = 1 / SSD.Slope; break;
                            }
                            else if (row == SSD && SSD.FollowTo == false)
                            {
                                // Same ratio as the right side: offset run over fill height.
                                FillSlopeL = SSD.X / vdtoe; break;
                            }
                        }
                        #endregion
                    }
                    // The left toe is the last intersection the loop computed.
                    LeftToe = (double[])int1.Clone();
                }
                else
                {
                    // FDLpts starts as the left edge and takes the drain points.
                    List<double> FDLpts = new List<double>();
                    FDLpts.AddRange(Fline_TDLCrds);
                    int cou = 0;
                    #region 拷贝加宽段
                    foreach (CSData.ShoulderDrainRow SDR in dsCSData.ShoulderDrain.Rows)
                    {
                        double slope = Convert.ToDouble(SDR.Slope);
                        // Drain lengths are subtracted so the drain runs outward to the left.
                        FDLpts.Add(FDLpts[FDLpts.Count - 2] - SDR.Length);
                        FDLpts.Add(FDLpts[FDLpts.Count - 2] + slope * SDR.Length);
                        int1 = MathFunctions.GetIntersectPointTwoLines2D(
                             new double[] { FDLpts[FDLpts.Count - 4], FDLpts[FDLpts.Count - 3], 0 },
                             new double[] { FDLpts[FDLpts.Count - 2], FDLpts[FDLpts.Count - 1], 0 },
                             new double[] { Fline_TDLCrds[FistSegFromFirstNode * 2], 
                                             Fline_TDLCrds[FistSegFromFirstNode * 2 + 1] - CrustThickness, 0 },
                             new double[] { Fline_TDLCrds[Fline_TDLCrds.Length - LastSegFromLastNode * 2 - 2],
                                             Fline_TDLCrds[Fline_TDLCrds.Length - LastSegFromLastNode * 2 - 1]- CrustThickness, 0 }, false);
                        // Unlike the right side, this retry does not require a nonzero drain
                        // slope.
                        if (cou == 0 && int1 == null)
                        {
                            int1 = MathFunctions.GetIntersectPointTwoLines2D(
                             new double[] { FDLpts[FDLpts.Count - 4], FDLpts[FDLpts.Count - 3], 0 },
                             new double[] { FDLpts[FDLpts.Count - 2], FDLpts[FDLpts.Count - 1], 0 },
                             new double[] { Fline_TDLCrds[FistSegFromFirstNode *2], 
                                            Fline_TDLCrds[FistSegFromFirstNode * 2 + 1] - CrustThickness, 0 },
                             new double[] { Fline_TDLCrds[Fline_TDLCrds.Length - LastSegFromLastNode * 2 - 2],
                                            Fline_TDLCrds[Fline_TDLCrds.Length - LastSegFromLastNode * 2 - 1]- CrustThickness, 0 },true);
                            FDLpts[FDLpts.Count - 2] = int1[0]; FDLpts[FDLpts.Count - 1] = int1[1];
                            cou++;
                        }
                    }
                    #endregion
                    dv.RowFilter = "SoilTypeID=" + SoilTypeID4CUT.ToString() + " and isFill=0";
                    dv.Sort = " DT DESC";
                    foreach (DataRowView drv in dv)
                    {
                        double vdtoe = 0;
                        SpecialSlope.SplSlopeDefRow SSD = (SpecialSlope.SplSlopeDefRow)drv.Row;
                        if (SSD.FollowTo == true)
                        {
                            // Subtracting cos and sin of atan(-Slope) moves left and up, so the
                            // cut ray climbs outward from the drain end.
                            int1 = MathFunctions.GetIntersection_PolylineAndLine(newGLNL.ToArray(), new double[] {
                                FDLpts[FDLpts.Count - 2], FDLpts[FDLpts.Count - 1]},
                                new double[] { FDLpts[FDLpts.Count - 2]-Math.Cos(Math.Atan(-1 / (1 / SSD.Slope))) * 1000,
                                    FDLpts[FDLpts.Count - 1]-Math.Sin(Math.Atan(-1 / (1 / SSD.Slope))) * 1000 }, false);
                            // A cut ray that misses the ground skips the row, as on the right.
                            if (int1 == null) continue;
                            vdtoe = Math.Abs(FDLpts[FDLpts.Count-1] - int1[1]); 
                        }
                        else
                        {
                            // The fixed-offset cut toe is SSD.X to the left of the drain end.
                            int1 = MathFunctions.GetIntersection_PolylineAndLine(newGLNL.ToArray(), new double[] {
                                FDLpts[FDLpts.Count - 2] - Math.Cos(0) *SSD.X, -int.MaxValue }, new double[] {
                                FDLpts[FDLpts.Count - 2] - Math.Cos(0) *SSD.X  , int.MaxValue }, false);
                            vdtoe = Math.Abs(FDLpts[FDLpts.Count - 1] - int1[1]); 
                        }
                        // Offsets are measured from the left drain end.
                        LeftX = Math.Abs(FDLpts[FDLpts.Count - 2] - int1[0]);
                        LeftY = Math.Abs(FDLpts[FDLpts.Count - 1] - int1[1]);
                        #region walk thru slop definition to see what slope we need
                        // Band lookup for the left cut pass.
                        DataRow[] RS = dsSlopeData.SplSlopeDef.Select("SoilTypeID=" + SoilTypeID4CUT.ToString() + " and isFill=0 and " + vdtoe + " > DF AND " +
                            vdtoe + " <=DT");
                        if (RS.Length > 0)
                        {
                            SpecialSlope.SplSlopeDefRow row = (SpecialSlope.SplSlopeDefRow)RS[0];
                            if (row == SSD && SSD.FollowTo == true)
                            {
                                // Stored as run per height.
                                CutSlopeL = 1 / SSD.Slope; break;
                            }
                            else if (row == SSD && SSD.FollowTo == false)
                            {
                                // Offset run over cut height.
                                CutSlopeL= SSD.X / vdtoe; break;
                            }
                        }
                        #endregion
                    }
                    // As on the right, a null final intersection leaves LeftToe as passed in.
                    if (int1 != null) LeftToe = (double[])int1.Clone();
                }
                #endregion
                #endregion
            }
            catch (Exception Ex)
            {
                // Any failure inside, such as indexing a missed intersection, reaches the caller
                // as the same exception object.
                throw Ex;
            }
        }
        /// <summary>
        /// 已知gpl和fpl交点和左右边刷坡的定义，求左右底码
        /// </summary>
        private void GetToePtsAboutSlopes(double[] GlineCoordsL, double[] GlineCoordsR,
            double[] Fline_TDLCrds, double[] Fline_TDRCrds, ref double FillSlopeR, ref double FillSlopeL,
            ref double CutSlopeR, ref double CutSlopeL, ref double[] LeftToe, ref double[] RightToe)
        {
            // Uses the slopes as given: neither helper writes its slope parameters, so only the
            // two toes change. The helpers are static and share no state, so the order of the two
            // calls has no effect.
            try
            {
                // GetRightSlope both assigns its ref toe and returns it, so this assignment stores
                // the same array again.
                RightToe = GetRightSlope(GlineCoordsR, Fline_TDRCrds, ref FillSlopeR, ref CutSlopeR, ref RightToe);
                GetLeftSlolpe(GlineCoordsL, Fline_TDLCrds, ref FillSlopeL, ref CutSlopeL, ref LeftToe);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Casts one slope ray from the left formation edge to the ground and stores the hit in
        /// LeftToe. Unlike GetSlopes4OMAN, the fill test here has no crust allowance: ground any
        /// amount below the edge counts as fill.
        /// </summary>
        private static void GetLeftSlolpe(double[] GlineCoordsL, double[] Fline_TDLCrds, 
            ref double FillSlopeL, ref double CutSlopeL, ref double[] LeftToe)
        {
            // Probes the ground straight above or below the left edge to learn whether this side
            // is in fill or cut.
            double[] int1 = MathFunctions.GetIntersection_PolylineAndLine(GlineCoordsL, new double[] { 
                Fline_TDLCrds[Fline_TDLCrds.Length - 2], -int.MaxValue }, new double[] { Fline_TDLCrds[Fline_TDLCrds.Length - 2], int.MaxValue }, false);
            List<double> newGLNL = new List<double>();
            newGLNL.AddRange(GlineCoordsL);
            // The ground is continued far to the left so an outward ray always has something to
            // meet.
            newGLNL.Add(GlineCoordsL[GlineCoordsL.Length - 2] - int.MaxValue * Math.Cos(0));
            newGLNL.Add(GlineCoordsL[GlineCoordsL.Length - 1] - int.MaxValue * Math.Sin(0));

            if (int1[1] < Fline_TDLCrds[Fline_TDLCrds.Length - 1])//切底
            {
                // FillSlopeL is run per height, so atan(1/FillSlopeL) is the angle from the
                // horizontal. For 1.5, the ray end lies about 832 left and 555 below the edge.
                int1 = MathFunctions.GetIntersection_PolylineAndLine(newGLNL.ToArray(), 
                    new double[] { Fline_TDLCrds[Fline_TDLCrds.Length - 2], 
                        Fline_TDLCrds[Fline_TDLCrds.Length - 1], 0 }, 
                        new double[] { 
                            Fline_TDLCrds[Fline_TDLCrds.Length - 2] - 
                                Math.Cos(Math.Atan(1 / FillSlopeL)) * 1000,
                            Fline_TDLCrds[Fline_TDLCrds.Length - 1] - 
                                Math.Sin(Math.Atan(1 / FillSlopeL)) * 1000, 0 }, false);
                // This relies on the ray meeting the ground; a null result would make Clone throw.
                LeftToe = (double[])int1.Clone();
            }
            else
            {
                // atan(-1/CutSlopeL) is negative, so subtracting its cos and sin moves left and
                // up, giving a rising cut slope.
                int1 = MathFunctions.GetIntersection_PolylineAndLine(newGLNL.ToArray(), 
                    new double[] { Fline_TDLCrds[Fline_TDLCrds.Length - 2], 
                        Fline_TDLCrds[Fline_TDLCrds.Length - 1] }, 
                        new double[] { 
                            Fline_TDLCrds[Fline_TDLCrds.Length - 2] - 
                                Math.Cos(Math.Atan(-1 / CutSlopeL)) * 1000,
                            Fline_TDLCrds[Fline_TDLCrds.Length - 1] - 
                                Math.Sin(Math.Atan(-1 / CutSlopeL)) * 1000 }, false);
                LeftToe = (double[])int1.Clone();
            }
        }

        /// <summary>
        /// Right-side counterpart of GetLeftSlolpe: it sets RightToe by ref and also returns it.
        /// </summary>
        private static double[] GetRightSlope(double[] GlineCoordsR, double[] Fline_TDRCrds, 
            ref double FillSlopeR, ref double CutSlopeR, ref double[] RightToe)
        {
            // Same vertical ground probe as on the left, at the right edge x.
            double[] int1 = MathFunctions.GetIntersection_PolylineAndLine(GlineCoordsR, 
                    new double[] { Fline_TDRCrds[Fline_TDRCrds.Length - 2], 
                        -int.MaxValue }, 
                        new double[] { Fline_TDRCrds[Fline_TDRCrds.Length - 2], 
                            int.MaxValue }, false);
            List<double> newGLNR = new List<double>();
            newGLNR.AddRange(GlineCoordsR);
            newGLNR.Add(GlineCoordsR[GlineCoordsR.Length - 2] + 
                int.MaxValue * Math.Cos(0));
            newGLNR.Add(GlineCoordsR[GlineCoordsR.Length - 1] + 
                int.MaxValue * Math.Sin(0));

            // Ground below the edge, by any amount, selects fill.
            if (int1[1] < Fline_TDRCrds[Fline_TDRCrds.Length - 1])//切底
            {
                // atan(-1/FillSlopeR) is negative, and adding its cos and sin moves right and
                // down.
                int1 = 
                    MathFunctions.GetIntersection_PolylineAndLine(
                    newGLNR.ToArray(), 
                    new double[] { Fline_TDRCrds[Fline_TDRCrds.Length - 2], 
                        Fline_TDRCrds[Fline_TDRCrds.Length - 1] }, 
                        new double[] { Fline_TDRCrds[
                            Fline_TDRCrds.Length - 2] + 
                            Math.Cos(Math.Atan(-1 / FillSlopeR)) * 1000,
                            Fline_TDRCrds[Fline_TDRCrds.Length - 1] + 
                                Math.Sin(Math.Atan(-1 / FillSlopeR)) * 1000 }, 
                                false);
                RightToe = (double[])int1.Clone();
            }
            else//没切底
            {
                // atan(1/CutSlopeR) is positive, so the cut ray rises to the right.
                int1 =
                 MathFunctions.GetIntersection_PolylineAndLine(
                 newGLNR.ToArray(),
                 new double[] { Fline_TDRCrds[Fline_TDRCrds.Length - 2], 
                     Fline_TDRCrds[Fline_TDRCrds.Length - 1] },
                     new double[] { Fline_TDRCrds[Fline_TDRCrds.Length - 2] + 
                         Math.Cos(Math.Atan(1 / CutSlopeR)) * 1000,
                         Fline_TDRCrds[Fline_TDRCrds.Length - 1] + 
                            Math.Sin(Math.Atan(1 / CutSlopeR)) * 1000 }, false);
                RightToe = (double[])int1.Clone();
            }
            // The returned array is the same object just stored in RightToe.
            return RightToe;
        }
    }
}

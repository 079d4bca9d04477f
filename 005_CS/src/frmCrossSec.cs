/*
 * Builds one crust layer of a cross-section as a four-corner outline under a given top line, as a
 * flat list of x,y pairs. The top line is pushed down by the layer thickness. OptionID then sets
 * how its two ends are found, either from side slopes or by snapping to the CrustLines polyline.
 * The outer edges go to the shoulder/fill and median region lists. The bottom edge is handed back
 * through the ref top line, so the next call stacks the next layer directly beneath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CS
{
    public partial class frmCrossSec : Form
    {
        /// <summary>
        /// lastTopLine holds x0,y0,x1,y1 and is both read and replaced. ShoulderFillReg and
        /// MedianReg are appended to, never cleared. Dir picks which side of the top line counts as
        /// down and outward.
        /// </summary>
        List<double> BuildCrust(List<double> CrustLines, ref List<double> lastTopLine, double Dir, CSData.CrustLayerRow drCL, bool haveVerticalThickness, ref List<double> ShoulderFillReg, ref List<double> MedianReg, out double CalThickness)
        {
            List<double> CrustLineList = new List<double>();
            // A null thickness gives a zero-depth layer whose bottom line coincides with the top
            // line.
            double dblThickness = drCL.IsThkNull() ? 0 : drCL.Thk;

            double[] dr, drl;
            double theta = TerrainLib.MathFunctions.GetAngleinRadiansOfLine2D(new double[3] { lastTopLine[0], lastTopLine[1], 0 }, new double[3] { lastTopLine[2], lastTopLine[3], 0 });

            dr = null;
            double[] PR1 = new double[3], PR2 = new double[3]; //Intersection 1 and 2
            double[] SL1 = new double[3];  //Slanted Outer Top Line 0, 1 and Last Top Line 2, 3
            double[] SL2 = new double[3];
            double[] AT1 = new double[3], AT2 = new double[3];//Actual Thickness

            //Drop Thickness into Left...and draw a line parallel to the last top line
            if (haveVerticalThickness == true) //Pavement and Earthwork layers have vertical thickness so Thickness is to be vertical
            {
                PR1[0] = lastTopLine[0];
                PR1[1] = lastTopLine[1] - dblThickness;
                PR2[0] = lastTopLine[2];
                PR2[1] = lastTopLine[3] - dblThickness;
            }
            else
            {
                // Offsets perpendicular to the top line, rotated a quarter turn by Dir. For
                // example, theta = 0, Dir = 1 and thickness 0.2 move each end by (0, -0.2).
                PR1[0] = lastTopLine[0] + dblThickness * Math.Cos(theta - (Dir * Math.PI / 2));
                PR1[1] = lastTopLine[1] + dblThickness * Math.Sin(theta - (Dir * Math.PI / 2));
                PR2[0] = lastTopLine[2] + dblThickness * Math.Cos(theta - (Dir * Math.PI / 2));
                PR2[1] = lastTopLine[3] + dblThickness * Math.Sin(theta - (Dir * Math.PI / 2));
            }
            // Measured from the offset start point back to the top line's start, before OptionID
            // moves that start.
            CalThickness = TerrainLib.MathFunctions.GetDistTwoPts2D((double[])PR1.Clone(), new double[3] { lastTopLine[0], lastTopLine[1], 0 });

            if (drCL.OptionID == 1)
            {
                // Option 1 stretches both ends along the line by SOff and EOff, then drops side
                // slopes from them to the offset line.
                lastTopLine[0] -= (drCL.IsSOffNull() ? 0 : drCL.SOff) * Math.Cos(theta);
                lastTopLine[1] -= (drCL.IsSOffNull() ? 0 : drCL.SOff) * Math.Sin(theta);
                lastTopLine[2] += (drCL.IsEOffNull() ? 0 : drCL.EOff) * Math.Cos(theta);
                lastTopLine[3] += (drCL.IsEOffNull() ? 0 : drCL.EOff) * Math.Sin(theta);

                // The slope line runs one unit outward (against Dir) and SS down. With SS = 2 the
                // helper point is (x0 - Dir, y0 - 2), and AT1 is where that line meets the offset
                // line PR1-PR2.
                SL1[0] = lastTopLine[0] - 1 * Dir;
                SL1[1] = lastTopLine[1] - (drCL.IsSSNull() ? 0 : drCL.SS);
                SL2[0] = lastTopLine[2] + 1 * Dir;
                SL2[1] = lastTopLine[3] - (drCL.IsESNull() ? 0 : drCL.ES);

                //Find Intersection To get top left and right points
                dr = TerrainLib.MathFunctions.GetIntersectPointTwoLines2D((double[])PR1.Clone(), (double[])PR2.Clone(), (double[])SL1.Clone(), new double[3] { lastTopLine[0], lastTopLine[1], 0 }, true);
                AT1 = (double[])dr.Clone();
                dr = TerrainLib.MathFunctions.GetIntersectPointTwoLines2D((double[])PR1.Clone(), (double[])PR2.Clone(), (double[])SL2.Clone(), new double[3] { lastTopLine[2], lastTopLine[3], 0 }, true);
                AT2 = (double[])dr.Clone();
            }
            else if (drCL.OptionID == 2)
            {
                // Option 2 slopes the start as in option 1, but ends the layer against the
                // CrustLines polyline.
                lastTopLine[0] -= (drCL.IsSOffNull() ? 0 : drCL.SOff) * Math.Cos(theta);
                lastTopLine[1] -= (drCL.IsSOffNull() ? 0 : drCL.SOff) * Math.Sin(theta);

                // A ray from the start reaching 1000 units past the end along theta. Its hit on
                // CrustLines becomes the new end, so a missing hit fails at the next index.
                drl = TerrainLib.MathFunctions.GetIntersection_PolylineAndLine(CrustLines.ToArray(), new double[3] { lastTopLine[0], lastTopLine[1], 0 }, new double[3] { lastTopLine[2] + 1000 * Math.Cos(theta), lastTopLine[3] + 1000 * Math.Sin(theta), 0 }, false);
                lastTopLine[2] = drl[0];
                lastTopLine[3] = drl[1];
                SL1[0] = lastTopLine[0] - 1 * Dir;
                SL1[1] = lastTopLine[1] - (drCL.IsSSNull() ? 0 : drCL.SS);

                //Find Intersection To get top left and right points
                dr = TerrainLib.MathFunctions.GetIntersectPointTwoLines2D((double[])PR1.Clone(), (double[])PR2.Clone(), (double[])SL1.Clone(), new double[3] { lastTopLine[0], lastTopLine[1], 0 }, true);
                AT1 = (double[])dr.Clone();

                // The offset line, extended 100 units beyond PR2, is cut against CrustLines to get
                // the bottom end.
                dr = TerrainLib.MathFunctions.GetIntersection_PolylineAndLine(CrustLines.ToArray(), (double[])PR1.Clone(), new double[3] { PR2[0] + 100 * Math.Cos(theta), PR2[1] + 100 * Math.Sin(theta), 0 }, false);
                // With no polyline hit, the offset line is intersected with the last segment of
                // CrustLines, built from its final four values.
                if (dr == null)
                    dr = TerrainLib.MathFunctions.GetIntersectPointTwoLines2D(new double[3] { CrustLines[CrustLines.Count - 4], CrustLines[CrustLines.Count - 3], 0 }, new double[3] { CrustLines[CrustLines.Count - 2], CrustLines[CrustLines.Count - 1], 0 }, (double[])PR1.Clone(), (double[])PR2.Clone(), true);
                AT2 = (double[])dr.Clone();
            }
            else if (drCL.OptionID == 3)
            {
                //Left dips to Right and Left is less than right..so the last top line can't get intersection with drCL...so change the original structure
                List<double> CL = new List<double>(CrustLines);
                // The two inserts prepend a point 1000 below the first vertex. With CrustLines
                // [x0, y0, ...] the copy becomes [x0, y0-1000, x0, y0, ...], which gives lines
                // that pass left of the first vertex a vertical edge to hit.
                CL.Insert(0, CL[1] - 1000);
                CL.Insert(0, CL[1]);

                // Option 3 snaps the start back onto the extended polyline, then slopes the end as
                // in option 1.
                drl = TerrainLib.MathFunctions.GetIntersection_PolylineAndLine(CL.ToArray(), new double[3] { lastTopLine[0] - 1000 * Math.Cos(theta), lastTopLine[1] - 1000 * Math.Sin(theta), 0 }, new double[3] { lastTopLine[2], lastTopLine[3], 0 }, false);
                lastTopLine[0] = drl[0];
                lastTopLine[1] = drl[1];

                lastTopLine[2] += (drCL.IsEOffNull() ? 0 : drCL.EOff) * Math.Cos(theta);
                lastTopLine[3] += (drCL.IsEOffNull() ? 0 : drCL.EOff) * Math.Sin(theta);
                SL2[0] = lastTopLine[2] + 1 * Dir;
                SL2[1] = lastTopLine[3] - (drCL.IsESNull() ? 0 : drCL.ES);

                // The offset line, extended 1000 units backward, is cut against the extended
                // polyline for the bottom start.
                drl = TerrainLib.MathFunctions.GetIntersection_PolylineAndLine(CL.ToArray(), new double[3] { PR1[0] - 1000 * Math.Cos(theta), PR1[1] - 1000 * Math.Sin(theta), 0 }, PR2, false);
                AT1 = (double[])drl.Clone();

                dr = TerrainLib.MathFunctions.GetIntersectPointTwoLines2D((double[])PR1.Clone(), (double[])PR2.Clone(), (double[])SL2.Clone(), new double[3] { lastTopLine[2], lastTopLine[3], 0 }, true);

                AT2 = (double[])dr.Clone();
            }
            else if (drCL.OptionID == 4)
            {
                // Option 4 snaps both ends, and both bottom corners, to the polyline instead of
                // using any slopes.
                List<double> CL = new List<double>(CrustLines);
                CL.Insert(0, CL[1] - 1000);
                CL.Insert(0, CL[1]);

                //Left dips to Right and Left is less than right..so the last top line can't get intersection with drCL...so change the original structure
                drl = TerrainLib.MathFunctions.GetIntersection_PolylineAndLine(CL.ToArray(), new double[3] { lastTopLine[0] - 1000 * Math.Cos(theta), lastTopLine[1] - 1000 * Math.Sin(theta), 0 }, new double[3] { lastTopLine[2], lastTopLine[3], 0 }, false);
                lastTopLine[0] = drl[0];
                lastTopLine[1] = drl[1];

                // Uses the original CrustLines, not the extended copy, for the end. The ray starts
                // at the start point just snapped.
                drl = TerrainLib.MathFunctions.GetIntersection_PolylineAndLine(CrustLines.ToArray(), new double[3] { lastTopLine[0], lastTopLine[1], 0 }, new double[3] { lastTopLine[2] + 1000 * Math.Cos(theta), lastTopLine[3] + 1000 * Math.Sin(theta), 0 }, false);
                lastTopLine[2] = drl[0];
                lastTopLine[3] = drl[1];

                // A 10-unit segment ending at PR1 and one starting at PR2 (below) are cut against
                // the polyline. A hit is needed within that short reach.
                drl = TerrainLib.MathFunctions.GetIntersection_PolylineAndLine(CL.ToArray(), new double[3] { PR1[0] - 10 * Math.Cos(theta), PR1[1] - 10 * Math.Sin(theta), 0 }, PR1, false);
                AT1 = (double[])drl.Clone();

                drl = TerrainLib.MathFunctions.GetIntersection_PolylineAndLine(CL.ToArray(), PR2, new double[3] { PR2[0] + 10 * Math.Cos(theta), PR2[1] + 10 * Math.Sin(theta), 0 }, false);
                AT2 = (double[])drl.Clone();
            }

            // Corners go in ring order: top start, top end, bottom end, bottom start. Any OptionID
            // other than 1 to 4 leaves AT1 and AT2 as the zero arrays allocated above.
            CrustLineList = new List<double>();
            CrustLineList.AddRange(lastTopLine.ToArray());
            CrustLineList.Add(AT2[0]);
            CrustLineList.Add(AT2[1]);
            CrustLineList.Add(AT1[0]);
            CrustLineList.Add(AT1[1]);

            //region Shoulder and Fill
            ShoulderFillReg.Add(lastTopLine[2]);
            // Each of the two region lists receives one edge of this layer as four values, end
            // side here and start side below.
            ShoulderFillReg.Add(lastTopLine[3]);
            ShoulderFillReg.Add(AT2[0]);
            ShoulderFillReg.Add(AT2[1]);

            //Median
            MedianReg.Add(lastTopLine[0]);
            MedianReg.Add(lastTopLine[1]);
            MedianReg.Add(AT1[0]);
            MedianReg.Add(AT1[1]);

            //Assign new last lines

            lastTopLine = new List<double>();
            // Replacing the ref list makes this layer's bottom edge the caller's next top line, so
            // callers must build layers top-down in order.
            lastTopLine.Add(AT1[0]);
            lastTopLine.Add(AT1[1]);
            lastTopLine.Add(AT2[0]);
            lastTopLine.Add(AT2[1]);

            return CrustLineList;
        }
    }
}

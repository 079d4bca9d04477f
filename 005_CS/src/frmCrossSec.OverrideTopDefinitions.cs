/*
 * Rebuilds the left and right formation-top polylines of one cross-section chainage so they follow
 * the subgrade under a crust layer, and reports whether each side is in cut. All coordinates are
 * flat arrays of x,y pairs. Each side runs the same steps in order: a cut test against the ground
 * line, then an optional crust trim using a copy of the carriage segment moved by CrustThickness,
 * then shoulder drains or a fill-slope hit, then AddBerms, then optional side drains and a slope
 * back down or up to ground. The right side mirrors the left, with outward x increasing and the
 * perpendicular offset turned the other way. Last, when the left start is higher than the right,
 * both start points are trimmed and a shared point at x = 0 is put in front of each side.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;
using System.Windows.Forms;

using System.Drawing.Imaging;
using TerrainLib;

namespace CS
{
	public partial class frmCrossSec : System.Windows.Forms.Form
	{

		//# Region "Sub Program"
		private void OverrideTopDefinitions(CSData.ChinageRow drChainage, double[] GlineCoordsL, double[] GlineCoordsR, ref double[] Fline_TDLCrds, ref double[] LeftToe, ref double[] Fline_TDRCrds, ref double[] RightToe, ref List<double> CrustLinesLeft, ref List<double> CrustLinesRight, ref double[] CarriageLineLeft, ref double[] CarriageLineRight, double FillSlopeRight, double FillSlopeLeft, double CutSlopeRight, double CutSlopeLeft, out bool LeftCut, out bool RightCut, out List<double> leftCrust, out List<double> rightCrust)
		{
			try {
				// The crust lists start empty and are filled only when TopDefSetToCrustTOP is set,
				// so with it off they return empty.
				leftCrust = new List<double>();
				rightCrust = new List<double>();

				// Both cut flags stay false unless the ground test below sets them.
				LeftCut = false;
				RightCut = false;

				// lst becomes the right ground line with a flat 1000-unit run-out at each end, at
				// the end elevations, so a vertical line just past the ground ends still finds
				// ground. For example [0,100, 20,98] becomes [-1000,100, 0,100, 20,98, 1020,98].
				List<double> lst = new List<double>();
				lst.AddRange(GlineCoordsR);
				lst.Insert(0, GlineCoordsR[1]); // Adding an existing vertex at start of vertices has no affect
				lst.Insert(0, GlineCoordsR[0] - 1000);
				lst.Add(GlineCoordsR[(GlineCoordsR.Length - 2)] + 1000); // Adding an existing vertex at start of vertices has no affect
				lst.Add(GlineCoordsR[(GlineCoordsR.Length - 1)]);
				double[] tmpCrds = lst.ToArray();

				// The vertical line through the x of the last right formation vertex spans
				// ±int.MaxValue, so it crosses the extended ground at any elevation.
				double[] intPt = MathFunctions.GetIntersection_PolylineAndLine(tmpCrds, new[] { Fline_TDRCrds[(Fline_TDRCrds.Length - 2)], -int.MaxValue }, new[] { Fline_TDRCrds[(Fline_TDRCrds.Length - 2)], int.MaxValue });
				// The side counts as cut when ground is above the outer formation end, or below it
				// by no more than CrustThickness. For example, with an end y of 100 and a crust of
				// 0.5, ground at 99.6 gives 0.4 ≤ 0.5, so the side is cut.
				if (intPt[1] > Fline_TDRCrds[(Fline_TDRCrds.Length - 1)] || (Fline_TDRCrds[(Fline_TDRCrds.Length - 1)] - intPt[1]) <= CrustThickness) {
					RightCut = true;
				}

				// The left ground is extended the other way round: +1000 at the first vertex and
				// −1000 at the last, because the left side runs toward decreasing x. lst keeps
				// this left ground until it is rebuilt for the right side, and the left crust and
				// drain code reads it.
				lst = new List<double>();
				lst.AddRange(GlineCoordsL);
				lst.Insert(0, GlineCoordsL[1]); // Adding an existing vertex at start of vertices has no affect
				lst.Insert(0, GlineCoordsL[0] + 1000);
				lst.Add(GlineCoordsL[(GlineCoordsL.Length - 2)] - 1000); // Adding an existing vertex at end of vertices has no affect
				lst.Add(GlineCoordsL[(GlineCoordsL.Length - 1)]);
				tmpCrds = lst.ToArray();
				intPt = MathFunctions.GetIntersection_PolylineAndLine(tmpCrds, new[] { Fline_TDLCrds[(Fline_TDLCrds.Length - 2)], -int.MaxValue }, new[] { Fline_TDLCrds[(Fline_TDLCrds.Length - 2)], int.MaxValue });
				if (intPt[1] > Fline_TDLCrds[(Fline_TDLCrds.Length - 1)] || (Fline_TDLCrds[(Fline_TDLCrds.Length - 1)] - intPt[1]) <= CrustThickness) {
					LeftCut = true;
				}

				// lstNoTop collects the rebuilt line for the current side. lstTop is a working
				// copy of the formation top with extra points added around it.
				List<double> lstNoTop = new List<double>();
				List<double> lstTop = new List<double>();

				int intersectCnt = 0;

				// lnExtended holds the carriage segment moved by the crust depth and lengthened.
				// LeftTotalOffset stays 0 for AddBerms on any path that never assigns it.
				PELine lnExtended = new PELine(new PEPoint(0, 0, 0), new PEPoint(0, 0, 0));
				double[] CarriagePoints = null;
				double[] intersection = null;
				double LeftTotalOffset = 0;
				double angle = 0;

				if (TopDefSetToCrustTOP) {
					//left

					lstTop.Add(Fline_TDLCrds[0]);
					// The first pair is a point at -int.MaxValue straight below the first vertex,
					// so the first segment of lstTop is a vertical drop. The offset line crosses
					// it under the first vertex, and that crossing starts the crust line.
					lstTop.Add(-int.MaxValue);
					lstTop.Add(Fline_TDLCrds[0]);
					lstTop.Add(Fline_TDLCrds[1]);

					// CrustLinesLeft receives every formation vertex, in order, before any trimmed
					// points are added.
					CrustLinesLeft.Add(Fline_TDLCrds[0]);
					CrustLinesLeft.Add(Fline_TDLCrds[1]);

					for (int i = 2; i <= Fline_TDLCrds.Length - 2; i += 2) {
						lstTop.Add(Fline_TDLCrds[i]);
						lstTop.Add(Fline_TDLCrds[i + 1]);
						CrustLinesLeft.Add(Fline_TDLCrds[i]);
						CrustLinesLeft.Add(Fline_TDLCrds[i + 1]);
					}

					// The carriage segment runs from vertex FistSegFromFirstNode to the vertex
					// that is LastSegFromLastNode places before the last one. With 5 vertices and
					// both values 1, it runs from vertex 1 to vertex 3 (indices 2,3 and 6,7).
					CarriageLineLeft = new double[4];
					CarriageLineLeft[0] = Fline_TDLCrds[(FistSegFromFirstNode * 2)];
					CarriageLineLeft[1] = Fline_TDLCrds[(FistSegFromFirstNode * 2) + 1];
					CarriageLineLeft[2] = Fline_TDLCrds[(Fline_TDLCrds.Length - LastSegFromLastNode * 2) - 2];
					CarriageLineLeft[3] = Fline_TDLCrds[(Fline_TDLCrds.Length - LastSegFromLastNode * 2) - 1];

					CarriagePoints = CarriageLineLeft;

					// The toe is added after the last formation vertex for now. The toe test below
					// may remove it again.
					lstTop.Add(LeftToe[0]);
					lstTop.Add(LeftToe[1]);

					// This angle sets both the direction used to lengthen the carriage segment and
					// the direction of the perpendicular crust offset.
					angle = MathFunctions.GetAngleinRadiansOfLine2D(new[] {
 CarriagePoints[0],
 CarriagePoints[1]
}, new[] {
 CarriagePoints[2],
 CarriagePoints[3]
});

					// The two ends are moved 1000 units along the angle in opposite senses.
					// Whichever way the angle points, the segment then reaches past both carriage
					// ends as long as the carriage is shorter than 1000 units. The segment is also
					// lowered straight down by CrustThickness.
					lnExtended.StartPoint.X = CarriagePoints[0] + Math.Cos(angle) * 1000;
					lnExtended.StartPoint.Y = CarriagePoints[1] + -CrustThickness + Math.Sin(angle) * 1000;

					lnExtended.EndPoint.X = CarriagePoints[2] - Math.Cos(angle) * 1000;
					lnExtended.EndPoint.Y = CarriagePoints[3] + -CrustThickness - Math.Sin(angle) * 1000;

					// intEnd is the carriage end moved by the same crust offset. It is the point
					// the toe test compares against the ground.
					double intEndX = CarriagePoints[2];
					double intEndY = CarriagePoints[3] + -CrustThickness;

					// Without vertical thickness, the crust is measured square to the carriage
					// instead. The left side uses angle + π/2 and the right side uses angle − π/2,
					// so the two sides are offset in opposite turning senses.
					if (haveVerticalThickness == false) {
						lnExtended.StartPoint.X = CarriagePoints[0] + CrustThickness * Math.Cos(angle + Math.PI / 2) + Math.Cos(angle) * 1000;
						lnExtended.StartPoint.Y = CarriagePoints[1] + CrustThickness * Math.Sin(angle + Math.PI / 2) + Math.Sin(angle) * 1000;
						lnExtended.EndPoint.X = CarriagePoints[2] + CrustThickness * Math.Cos(angle + Math.PI / 2) - Math.Cos(angle) * 1000;
						lnExtended.EndPoint.Y = CarriagePoints[3] + CrustThickness * Math.Sin(angle + Math.PI / 2) - Math.Sin(angle) * 1000;

						intEndX = CarriagePoints[2] + CrustThickness * Math.Cos(angle + Math.PI / 2);
						intEndY = CarriagePoints[3] + CrustThickness * Math.Sin(angle + Math.PI / 2);
					}

					// tmpPts is the extended left ground, since lst still holds it at this point.
					double[] tmpPts = lst.ToArray();
					intPt = MathFunctions.GetIntersection_PolylineAndLine(tmpPts, new[] { intEndX, -int.MaxValue }, new[] { intEndX, int.MaxValue });

					// These branches reduce to LeftCut OR ground above intEnd. The toe is kept
					// only in fill, when the ground is at or below the offset carriage end.
					bool a = false;
					if (intPt[1] > intEndY && !LeftCut) {
						a = true;
					} else if ((intPt[1] <= intEndY && LeftCut) || LeftCut) {
						a = true;
					}
					if (a) {
						lstTop.RemoveAt(lstTop.Count - 1);
						lstTop.RemoveAt(lstTop.Count - 1);
					}

					intersectCnt = 0;
					// Each step tests the offset line against one lstTop segment, from pair i−2 to
					// pair i. The first segment tested is the vertical drop.
					for (int i = 2; i <= lstTop.Count - 2; i += 2) {
						intersection = MathFunctions.GetIntersectPointTwoLines2D(new[] {
 lnExtended.StartPoint.X,
 lnExtended.StartPoint.Y
}, new[] {
 lnExtended.EndPoint.X,
 lnExtended.EndPoint.Y
}, new[] {
 lstTop[i - 2],
 lstTop[i - 1]
}, new[] {
 lstTop[i],
 lstTop[i + 1]
});

						if (intersection != null) {
							intersectCnt += 1;
							// On the first crossing, the crust line starts at the crossing and the
							// segment's end vertex. lstNoTop receives the vertices before that
							// segment, then the crossing.
							if (intersectCnt == 1) {
								// Crust Line
								leftCrust.Add(intersection[0]);
								leftCrust.Add(intersection[1]);
								leftCrust.Add(lstTop[i]);
								leftCrust.Add(lstTop[i + 1]);

								// j runs from the first real vertex up to the vertex just before
								// the segment end. When i = 2 (the vertical drop) nothing is
								// copied, so lstNoTop starts at the crossing below the first
								// vertex.
								for (int j = 2; j <= i - 1; j += 2) {
									lstNoTop.Add(lstTop[j]);
									lstNoTop.Add(lstTop[j + 1]);
								}
								lstNoTop.Add(intersection[0]);
								lstNoTop.Add(intersection[1]);
							} else {
								lstNoTop.Add(intersection[0]);
								lstNoTop.Add(intersection[1]);

								// The segment's end vertex is added to the crust only when the hit
								// segment is not the last one in lstTop.
								if ((i != lstTop.Count - 2)) {
									// Crust Line
									leftCrust.Add(lstTop[i]);
									leftCrust.Add(lstTop[i + 1]);
								}

								// Crust Line
								leftCrust.Add(intersection[0]);
								leftCrust.Add(intersection[1]);

								// This copies the vertices from the hit segment's end up to, but
								// not including, lstTop's last vertex.
								for (int j = i; j <= lstTop.Count - 4; j += 2) {
									lstNoTop.Add(lstTop[j]);
									lstNoTop.Add(lstTop[j + 1]);
								}

								// This is the drop from the last formation vertex to the second
								// crossing, for example 100.00 − 99.45 = 0.55. AddBerms receives
								// it.
								LeftTotalOffset = Fline_TDLCrds[Fline_TDLCrds.Length - 1] - intersection[1];
								break;
							}
						} else if (intersectCnt == 1) {
							leftCrust.Add(lstTop[i]);
							leftCrust.Add(lstTop[i + 1]);
						}
					}

					bool WasShoulderDrain = false;
					// Only one crossing in cut means the offset line never came back out through
					// the top. The shoulder drains then carry the side outward.
					if (LeftCut && intersectCnt == 1) {
						bool WasDrain = false;
						// Rows are used in table order. The first row is tested against the offset
						// line; every later row is tested against the ground.
						foreach (CSData.ShoulderDrainRow ShoulderDrainRow_loopVariable in dsCSData.ShoulderDrain.Rows) {
							var ShoulderDrainRow = ShoulderDrainRow_loopVariable;
							// Here Slope is read as a plain number, with no percent stripping as
							// in the side-drain code, and used as rise per unit length. For
							// example, slope -0.04 with length 0.6 puts the drain end 0.6 further
							// left and 0.024 lower.
							double tmpNum = Convert.ToDouble(ShoulderDrainRow.Slope);
							intersection = null;
							if (!WasDrain) {
								// The first drain segment starts at the current last lstTop point
								// and runs Length toward decreasing x.
								intersection = MathFunctions.GetIntersectPointTwoLines2D(new[] {
 lnExtended.StartPoint.X,
 lnExtended.StartPoint.Y
}, new[] {
 lnExtended.EndPoint.X,
 lnExtended.EndPoint.Y
}, new[] {
 lstTop[(lstTop.Count - 2)],
 lstTop[(lstTop.Count - 1)]
}, new[] {
 lstTop[(lstTop.Count - 2)] - ShoulderDrainRow.Length,
 lstTop[(lstTop.Count - 1)] + tmpNum * ShoulderDrainRow.Length
});

								// The offset line misses the first drain, so the drain end is
								// appended to lstTop and then checked against the lowered
								// carriage.
								if (intersection == null) {
									// Insert Multiple point with diff slopes and offsets
								    lstTop.Add(lstTop[(lstTop.Count - 2)] - ShoulderDrainRow.Length); // HorzOffest
									lstTop.Add(lstTop[(lstTop.Count - 2)] + tmpNum * ShoulderDrainRow.Length);

									// PreviousLine is the drain segment just added. tmp is the
									// carriage segment lowered straight down by CrustThickness,
									// regardless of haveVerticalThickness.
									double[] PreviousLine = new[] { lstTop[(lstTop.Count - 4)], lstTop[(lstTop.Count - 3)], lstTop[(lstTop.Count - 2)], lstTop[(lstTop.Count - 1)] };
									double[] tmp = new[] { Fline_TDLCrds[(FistSegFromFirstNode * 2)], Fline_TDLCrds[(FistSegFromFirstNode * 2) + 1] - CrustThickness, Fline_TDLCrds[(Fline_TDLCrds.Length - LastSegFromLastNode * 2) - 2], Fline_TDLCrds[(Fline_TDLCrds.Length - LastSegFromLastNode * 2) - 1] - CrustThickness };
									intPt = MathFunctions.GetIntersectPointTwoLines2D(new[] { PreviousLine[0], PreviousLine[1] }, new[] { PreviousLine[2], PreviousLine[3] }, new[] { tmp[0], tmp[1] }, new[] { tmp[2], tmp[3] });
									// If the drain is sloped and misses that segment, the call
									// with the extra true argument supplies a point that replaces
									// the drain end. A short 0.02-long piece along the drain slope
									// is then added after it. For example, slope -0.04 gives a
									// 0.0008 drop.
									if (tmpNum != 0 && intPt == null) {
										intPt = MathFunctions.GetIntersectPointTwoLines2D(new[] { PreviousLine[0], PreviousLine[1] }, new[] { PreviousLine[2], PreviousLine[3] }, new[] { tmp[0], tmp[1] }, new[] { tmp[2], tmp[3] }, true);
										lstTop[(lstTop.Count - 2)] = intPt[0];
										lstTop[(lstTop.Count - 1)] = intPt[1];
										leftCrust.Add(intPt[0]);
										leftCrust.Add(intPt[1]);
										lstNoTop.Add(intPt[0]);
										lstNoTop.Add(intPt[1]);
										lstTop.Add(lstTop[(lstTop.Count - 2)] - 0.02);
										lstTop.Add(lstTop[(lstTop.Count - 2)] + tmpNum * 0.02);
										leftCrust.Add(lstTop[(lstTop.Count - 2)]);
										leftCrust.Add(lstTop[(lstTop.Count - 1)]);
										lstNoTop.Add(lstTop[(lstTop.Count - 2)]);
										lstNoTop.Add(lstTop[(lstTop.Count - 1)]);
									}

									// In both outcomes the current last lstTop point is added to
									// CrustLinesLeft.
									CrustLinesLeft.Add(lstTop[(lstTop.Count - 2)]);
									CrustLinesLeft.Add(lstTop[(lstTop.Count - 1)]);

									WasDrain = true;
								} else {
									// Single point with single slope and offset
								    lstTop.Add(lstTop[(lstTop.Count - 2)] - ShoulderDrainRow.Length);
									lstTop.Add(lstTop[(lstTop.Count - 2)] + tmpNum * ShoulderDrainRow.Length);

									lstNoTop.Add(intersection[0]);
									lstNoTop.Add(intersection[1]);

									CrustLinesLeft.Add(intersection[0]);
									CrustLinesLeft.Add(intersection[1]);

									leftCrust.Add(intersection[0]);
									leftCrust.Add(intersection[1]);
									lstNoTop.Add(lstTop[(lstTop.Count - 2)]); // HorzOffest
									lstNoTop.Add(lstTop[(lstTop.Count - 1)]);

									CrustLinesLeft.Add(lstTop[(lstTop.Count - 2)]);
									CrustLinesLeft.Add(lstTop[(lstTop.Count - 1)]);

								    intersectCnt += 1;
									WasDrain = true;
								}
							} else {
								// Later drains are tested against the extended left ground. The
								// first ground hit is appended and stops the loop.
								double[] tmp2Arr = lst.ToArray();

								intersection = MathFunctions.GetIntersection_PolylineAndLine(tmp2Arr, new[] {
 lstTop[(lstTop.Count - 2)],
 lstTop[(lstTop.Count - 1)]
}, new[] {
 lstTop[(lstTop.Count - 2)] - ShoulderDrainRow.Length,
 lstTop[(lstTop.Count - 1)] + tmpNum * ShoulderDrainRow.Length
});

								if (intersection == null) {
									lstTop.Add(lstTop[(lstTop.Count - 2)] - ShoulderDrainRow.Length);
									lstTop.Add(lstTop[(lstTop.Count - 2)] + tmpNum * ShoulderDrainRow.Length);

									lstNoTop.Add(lstTop[(lstTop.Count - 2)]);
									lstNoTop.Add(lstTop[(lstTop.Count - 1)]);
									CrustLinesLeft.Add(lstTop[(lstTop.Count - 2)]);
									CrustLinesLeft.Add(lstTop[(lstTop.Count - 1)]);
								} else {
									lstTop.Add(intersection[0]);
									lstTop.Add(intersection[1]);
									lstNoTop.Add(intersection[0]);
									lstNoTop.Add(intersection[1]);
									CrustLinesLeft.Add(intersection[0]);
									CrustLinesLeft.Add(intersection[1]);
									intersectCnt += 1;
									break;
								}
							}
							// This is set on the first pass, before any break can happen, so it is
							// true whenever the ShoulderDrain table has at least one row.
							WasShoulderDrain = true;
						}

						// With no drain rows, the offset is measured to the single crossing.
						// Otherwise GetLeftSlolpe replaces FillSlopeLeft, CutSlopeLeft and LeftToe
						// by ref, LeftTotalOffset stays 0, and AddBerms and the drain code below
						// see the new slopes.
						if (!WasShoulderDrain) {
							LeftTotalOffset = Fline_TDLCrds[Fline_TDLCrds.Length - 1] - lstNoTop[lstNoTop.Count - 1];
						} else {
							GetLeftSlolpe(GlineCoordsL, lstNoTop.ToArray(), ref FillSlopeLeft, ref CutSlopeLeft, ref LeftToe);
						}
					} else {
						// This path is taken in fill or after two crossings. It extends a
						// 1000-unit line from the last formation vertex down and outward at
						// FillSlopeLeft. A slope of 2 gives atan(0.5), so the line goes about
						// 894.4 left and 447.2 down.
						tmpPts = new[] {
 lnExtended.StartPoint.X,
 lnExtended.StartPoint.Y
};
						double[] tmpPts2 = new[] {
 lnExtended.EndPoint.X,
 lnExtended.EndPoint.Y
};
						double[] TLDHP = new[] {
 Fline_TDLCrds[(Fline_TDLCrds.Length - 2)],
 Fline_TDLCrds[(Fline_TDLCrds.Length - 1)]
};
						double[] TLDHK = new[] {
 Fline_TDLCrds[(Fline_TDLCrds.Length - 2)] - Math.Cos(Math.Atan(1 / FillSlopeLeft)) * 1000,
 Fline_TDLCrds[(Fline_TDLCrds.Length - 1)] - Math.Sin(Math.Atan(1 / FillSlopeLeft)) * 1000
};

						intersection = MathFunctions.GetIntersectPointTwoLines2D(tmpPts, tmpPts2, TLDHP, TLDHK);

						if (intersection != null) {
							lstNoTop.Add(intersection[0]);
							lstNoTop.Add(intersection[1]);

							CrustLinesLeft.Add(intersection[0]);
							CrustLinesLeft.Add(intersection[1]);
							leftCrust.Add(intersection[0]);
							leftCrust.Add(intersection[1]);
						}
						// This overwrites any offset set by the crossing loop, measuring instead
						// to the last point now in lstNoTop.
						LeftTotalOffset = Fline_TDLCrds[(Fline_TDLCrds.Length - 1)] - lstNoTop[lstNoTop.Count - 1];
					}
				} else {
					// With crust trimming off, the rebuilt line is simply the formation top as
					// given.
					lstNoTop = new List<double>();
					lstNoTop.AddRange(Fline_TDLCrds);
					CrustLinesLeft.AddRange(Fline_TDLCrds);
				}

				// AddBerms can change the formation line, toe, crust lines, rebuilt line and intPt
				// through ref. The final true selects the left side.
				AddBerms(GlineCoordsL, ref Fline_TDLCrds, ref LeftToe, ref CrustLinesLeft, ref lstNoTop, FillSlopeLeft, CutSlopeLeft, ref intPt, LeftTotalOffset, LeftCut, true);

				if (bAppendDrains && drChainage.DrainDefinitionRow != null) {
					// Side drains come from the left drain definition of this chainage, when it has
					// one, sorted by ascending Length. Each one runs outward from the current last point.
					DataRow[] ddlRows = dsCSData.DDL.Select("DID=" + drChainage.DrainDefinitionRow.DID.ToString(), "Length asc");
					foreach (DataRow ddlRow in ddlRows) {
						CSData.DDLRow oRow = (CSData.DDLRow)ddlRow;
						// A slope stored as text such as "-4%" becomes -0.04.
						double slope = Convert.ToDouble(oRow.Slope.Replace("%", "")) / 100;
						// Each drain starts from the current last point, so the rows chain
						// outward. For example, from (-12, 100) with Length 0.5 and slope -0.04
						// the next point is (-12.5, 99.98).
						var Offset = lstNoTop[(lstNoTop.Count - 2)] - oRow.Length;
						var Height = lstNoTop[(lstNoTop.Count - 1)] + oRow.Length * slope;
						lstNoTop.Add(Offset);
						lstNoTop.Add(Height);
						CrustLinesLeft.Add(Offset);
						CrustLinesLeft.Add(Height);
					}

					// A vertical ±1000 line through the last drain point, tested against the
					// unextended left ground, shows whether ground lies above or below that point.
					intPt = MathFunctions.GetIntersection_PolylineAndLine(GlineCoordsL, new double[] {
 lstNoTop[(lstNoTop.Count - 2)],
 lstNoTop[(lstNoTop.Count - 1)] - 1000
}, new double[] {
 lstNoTop[(lstNoTop.Count - 2)],
 lstNoTop[(lstNoTop.Count - 1)] + 1000
});
					// If ground is below, a 1000-unit fill-slope line goes down and outward, and
					// its ground hit, if any, closes the side. If ground is at exactly the same
					// height, nothing is added.
					if (intPt[1] < lstNoTop[(lstNoTop.Count - 1)]) {
						intPt = MathFunctions.GetIntersection_PolylineAndLine(GlineCoordsL, new double[] {
 lstNoTop[(lstNoTop.Count - 2)],
 lstNoTop[(lstNoTop.Count - 1)]
}, new double[] {
 lstNoTop[(lstNoTop.Count - 2)] - Math.Cos(Math.Atan(1 / FillSlopeLeft)) * 1000,
 lstNoTop[(lstNoTop.Count - 1)] - Math.Sin(Math.Atan(1 / FillSlopeLeft)) * 1000
});

						if (intPt != null) {
							lstNoTop.Add(intPt[0]);
							lstNoTop.Add(intPt[1]);
							CrustLinesLeft.Add(intPt[0]);
							CrustLinesLeft.Add(intPt[1]);
						}
					} else if (intPt[1] > lstNoTop[(lstNoTop.Count - 1)]) {
						intPt = MathFunctions.GetIntersection_PolylineAndLine(GlineCoordsL, new double[] {
 lstNoTop[(lstNoTop.Count - 2)],
 lstNoTop[(lstNoTop.Count - 1)]
}, new double[] {
 lstNoTop[(lstNoTop.Count - 2)] - Math.Cos(Math.Atan(1 / CutSlopeLeft)) * 1000,
 lstNoTop[(lstNoTop.Count - 1)] + Math.Sin(Math.Atan(1 / CutSlopeLeft)) * 1000
});

						if (intPt != null) {
							lstNoTop.Add(intPt[0]);
							lstNoTop.Add(intPt[1]);
							CrustLinesLeft.Add(intPt[0]);
							CrustLinesLeft.Add(intPt[1]);
						}
					}

					// Only this drain path copies lstNoTop back into Fline_TDLCrds. Otherwise the
					// array keeps whatever AddBerms left in it.
					Fline_TDLCrds = lstNoTop.ToArray();
				}

				// lst is rebuilt here because the left-side code replaced it with the left ground.
				double RightTotalOffset = 0;
				lst = new List<double>();
				lst.AddRange(GlineCoordsR);
				lst.Insert(0, GlineCoordsR[1]); // Adding an existing vertex at start of vertices has no affect
				lst.Insert(0, GlineCoordsR[0] - 1000);
				lst.Add(GlineCoordsR[(GlineCoordsR.Length - 2)] + 1000); // Adding an existing vertex at start of vertices has no affect
				lst.Add(GlineCoordsR[(GlineCoordsR.Length - 1)]);
				// From here the right side repeats the left-side steps with outward x increasing:
				// the ground run-outs, drain lengths and slope lines all go toward +x.
				if (TopDefSetToCrustTOP) {
					//Right

					lstNoTop = new List<double>();
					lstTop = new List<double>();

					lstTop.Add(Fline_TDRCrds[0]);
					lstTop.Add(-int.MaxValue);
					lstTop.Add(Fline_TDRCrds[0]);
					lstTop.Add(Fline_TDRCrds[1]);

					CrustLinesRight.Add(Fline_TDRCrds[0]);
					CrustLinesRight.Add(Fline_TDRCrds[1]);

					for (int i = 2; i <= Fline_TDRCrds.Length - 2; i += 2) {
						lstTop.Add(Fline_TDRCrds[i]);
						lstTop.Add(Fline_TDRCrds[i + 1]);
						CrustLinesRight.Add(Fline_TDRCrds[i]);
						CrustLinesRight.Add(Fline_TDRCrds[i + 1]);
					}

					CarriageLineRight = new double[4];
					CarriageLineRight[0] = Fline_TDRCrds[(FistSegFromFirstNode * 2)];
					CarriageLineRight[1] = Fline_TDRCrds[(FistSegFromFirstNode * 2) + 1];
					CarriageLineRight[2] = Fline_TDRCrds[(Fline_TDRCrds.Length - LastSegFromLastNode * 2) - 2];
					CarriageLineRight[3] = Fline_TDRCrds[(Fline_TDRCrds.Length - LastSegFromLastNode * 2) - 1];

					lstTop.Add(RightToe[0]);
					lstTop.Add(RightToe[1]);

					CarriagePoints = CarriageLineRight;

					angle = MathFunctions.GetAngleinRadiansOfLine2D(new[] {
 CarriagePoints[0],
 CarriagePoints[1]
}, new[] {
 CarriagePoints[2],
 CarriagePoints[3]
});

					// A new line object is used so the right side does not change the points built
					// for the left.
					lnExtended = new PELine(new PEPoint(0, 0, 0), new PEPoint(0, 0, 0));
					lnExtended.StartPoint.X = CarriagePoints[0] + Math.Cos(angle) * 1000;
					lnExtended.StartPoint.Y = CarriagePoints[1] + -CrustThickness + Math.Sin(angle) * 1000;

					lnExtended.EndPoint.X = CarriagePoints[2] - Math.Cos(angle) * 1000;
					lnExtended.EndPoint.Y = CarriagePoints[3] + -CrustThickness - Math.Sin(angle) * 1000;

					double intEndX = CarriagePoints[2];
					double intEndY = CarriagePoints[3] + -CrustThickness;

					if (haveVerticalThickness == false) {
						// The perpendicular offset uses angle − π/2 here, the opposite turning
						// sense from the left side.
						lnExtended.StartPoint.X = CarriagePoints[0] + CrustThickness * Math.Cos(angle - Math.PI / 2) + Math.Cos(angle) * 1000;
						lnExtended.StartPoint.Y = CarriagePoints[1] + CrustThickness * Math.Sin(angle - Math.PI / 2) + Math.Sin(angle) * 1000;

						lnExtended.EndPoint.X = CarriagePoints[2] + CrustThickness * Math.Cos(angle - Math.PI / 2) - Math.Cos(angle) * 1000;
						lnExtended.EndPoint.Y = CarriagePoints[3] + CrustThickness * Math.Sin(angle - Math.PI / 2) - Math.Sin(angle) * 1000;

						intEndX = CarriagePoints[2] + CrustThickness * Math.Cos(angle - Math.PI / 2);
						intEndY = CarriagePoints[3] + CrustThickness * Math.Sin(angle - Math.PI / 2);
					}

					double[] tmpPts = lst.ToArray();
					intPt = MathFunctions.GetIntersection_PolylineAndLine(tmpPts, new[] { intEndX, -int.MaxValue }, new[] { intEndX, int.MaxValue });

					bool a2 = false;
					// As on the left, this reduces to RightCut OR ground above intEnd. Only then
					// is the toe removed.
					if (intPt[1] > intEndY && !RightCut) {
						a2 = true;
					} else if ((intPt[1] <= intEndY && RightCut) || RightCut) {
						a2 = true;
					}
					if (a2) {
						lstTop.RemoveAt(lstTop.Count - 1);
						lstTop.RemoveAt(lstTop.Count - 1);
					}

					intersectCnt = 0;
					for (int i = 2; i <= lstTop.Count - 2; i += 2) {
						intersection = MathFunctions.GetIntersectPointTwoLines2D(new[] {
 lnExtended.StartPoint.X,
 lnExtended.StartPoint.Y
}, new[] {
 lnExtended.EndPoint.X,
 lnExtended.EndPoint.Y
}, new[] {
 lstTop[i - 2],
 lstTop[i - 1]
}, new[] {
 lstTop[i],
 lstTop[i + 1]
});

						if (intersection != null) {
							intersectCnt += 1;
							if (intersectCnt == 1) {
								// Crust
								rightCrust.Add(intersection[0]);
								rightCrust.Add(intersection[1]);
								rightCrust.Add(lstTop[i]);
								rightCrust.Add(lstTop[i + 1]);
								for (int j = 2; j <= i - 1; j += 2) {
									lstNoTop.Add(lstTop[j]);
									lstNoTop.Add(lstTop[j + 1]);
								}
								lstNoTop.Add(intersection[0]);
								lstNoTop.Add(intersection[1]);
							} else {
								lstNoTop.Add(intersection[0]);
								lstNoTop.Add(intersection[1]);

								if ((i != lstTop.Count - 2)) {
									// Crust
									rightCrust.Add(lstTop[i]);
									rightCrust.Add(lstTop[i + 1]);
								}

								// Crust
								rightCrust.Add(intersection[0]);
								rightCrust.Add(intersection[1]);

								for (int j = i; j <= lstTop.Count - 4; j += 2) {
									lstNoTop.Add(lstTop[j]);
									lstNoTop.Add(lstTop[j + 1]);
								}

								// This is the drop from the last right formation vertex to the
								// second crossing, passed to AddBerms.
								RightTotalOffset = Fline_TDRCrds[Fline_TDRCrds.Length - 1] - intersection[1];
								break;
							}
						} else if (intersectCnt == 1) {
							rightCrust.Add(lstTop[i]);
							rightCrust.Add(lstTop[i + 1]);
						}
					}

					bool IsShoulderDrainMatch = false;
					// Same shoulder-drain sequence as the left side, with drain ends placed at
					// +Length.
					if (RightCut && intersectCnt == 1) {
						bool WasDrain = false;
						foreach (CSData.ShoulderDrainRow ShoulderDrainRow_loopVariable in dsCSData.ShoulderDrain.Rows) {
							var ShoulderDrainRow = ShoulderDrainRow_loopVariable;
							double tmpNum = Convert.ToDouble(ShoulderDrainRow.Slope);
							intersection = null;
							if (!WasDrain) {
								intersection = MathFunctions.GetIntersectPointTwoLines2D(new[] {
 lnExtended.StartPoint.X,
 lnExtended.StartPoint.Y
}, new[] {
 lnExtended.EndPoint.X,
 lnExtended.EndPoint.Y
}, new[] {
 lstTop[(lstTop.Count - 2)],
 lstTop[(lstTop.Count - 1)]
}, new[] {
 lstTop[(lstTop.Count - 2)] + ShoulderDrainRow.Length,
 lstTop[(lstTop.Count - 1)] + tmpNum * ShoulderDrainRow.Length
});

								if (intersection == null) {
									lstTop.Add(lstTop[(lstTop.Count - 2)] + ShoulderDrainRow.Length);
									lstTop.Add(lstTop[(lstTop.Count - 2)] + tmpNum * ShoulderDrainRow.Length);

									double[] PreviousLine = new[] { lstTop[(lstTop.Count - 4)], lstTop[(lstTop.Count - 3)], lstTop[(lstTop.Count - 2)], lstTop[(lstTop.Count - 1)] };
									double[] tmp = new[] { Fline_TDRCrds[(FistSegFromFirstNode * 2)], Fline_TDRCrds[(FistSegFromFirstNode * 2) + 1] - CrustThickness, Fline_TDRCrds[(Fline_TDRCrds.Length - LastSegFromLastNode * 2) - 2], Fline_TDRCrds[(Fline_TDRCrds.Length - LastSegFromLastNode * 2) - 1] - CrustThickness };
									intPt = MathFunctions.GetIntersectPointTwoLines2D(new[] { PreviousLine[0], PreviousLine[1] }, new[] { PreviousLine[2], PreviousLine[3] }, new[] { tmp[0], tmp[1] }, new[] { tmp[2], tmp[3] });
									if (tmpNum != 0 && intPt == null) {
										intPt = MathFunctions.GetIntersectPointTwoLines2D(new[] { PreviousLine[0], PreviousLine[1] }, new[] { PreviousLine[2], PreviousLine[3] }, new[] { tmp[0], tmp[1] }, new[] { tmp[2], tmp[3] }, true);
										lstTop[(lstTop.Count - 2)] = intPt[0];
										lstTop[(lstTop.Count - 1)] = intPt[1];
										rightCrust.Add(intPt[0]);
										rightCrust.Add(intPt[1]);
										lstNoTop.Add(intPt[0]);
										lstNoTop.Add(intPt[1]);
										// The short 0.02 piece extends toward +x along the drain
										// slope.
										lstTop.Add(lstTop[(lstTop.Count - 2)] + 0.02);
										lstTop.Add(lstTop[(lstTop.Count - 2)] + tmpNum * 0.02);
										rightCrust.Add(lstTop[(lstTop.Count - 2)]);
										rightCrust.Add(lstTop[(lstTop.Count - 1)]);
										lstNoTop.Add(lstTop[(lstTop.Count - 2)]);
										lstNoTop.Add(lstTop[(lstTop.Count - 1)]);
									}

									CrustLinesRight.Add(lstTop[(lstTop.Count - 2)]);
									CrustLinesRight.Add(lstTop[(lstTop.Count - 1)]);

									WasDrain = true;
								} else {
									lstTop.Add(lstTop[(lstTop.Count - 2)] + ShoulderDrainRow.Length);
									lstTop.Add(lstTop[(lstTop.Count - 2)] + tmpNum * ShoulderDrainRow.Length);

									lstNoTop.Add(intersection[0]);
									lstNoTop.Add(intersection[1]);

									CrustLinesRight.Add(intersection[0]);
									CrustLinesRight.Add(intersection[1]);

									rightCrust.Add(intersection[0]);
									rightCrust.Add(intersection[1]);
									lstNoTop.Add(lstTop[(lstTop.Count - 2)]); // HorzOffest
									lstNoTop.Add(lstTop[(lstTop.Count - 1)]);

									CrustLinesRight.Add(lstTop[(lstTop.Count - 2)]);
									CrustLinesRight.Add(lstTop[(lstTop.Count - 1)]);

								    intersectCnt += 1;
									WasDrain = true;
								}
							} else {
								double[] tmp2Arr = lst.ToArray();

								intersection = MathFunctions.GetIntersection_PolylineAndLine(tmp2Arr, new[] {
 lstTop[(lstTop.Count - 2)],
 lstTop[(lstTop.Count - 1)]
}, new[] {
 lstTop[(lstTop.Count - 2)] + ShoulderDrainRow.Length,
 lstTop[(lstTop.Count - 1)] + tmpNum * ShoulderDrainRow.Length
});

								if (intersection == null) {
									lstTop.Add(lstTop[(lstTop.Count - 2)] + ShoulderDrainRow.Length);
									lstTop.Add(lstTop[(lstTop.Count - 2)] + tmpNum * ShoulderDrainRow.Length);

									lstNoTop.Add(lstTop[(lstTop.Count - 2)]);
									lstNoTop.Add(lstTop[(lstTop.Count - 1)]);
									CrustLinesRight.Add(lstTop[(lstTop.Count - 2)]);
									CrustLinesRight.Add(lstTop[(lstTop.Count - 1)]);
								} else {
									lstTop.Add(intersection[0]);
									lstTop.Add(intersection[1]);
									lstNoTop.Add(intersection[0]);
									lstNoTop.Add(intersection[1]);
									CrustLinesRight.Add(intersection[0]);
									CrustLinesRight.Add(intersection[1]);
								    intersectCnt += 1;
									break;
								}
							}
							// This is true whenever the ShoulderDrain table has any row. In that
							// case GetRightSlope updates the right slopes and toe by ref.
							IsShoulderDrainMatch = true;
						}

						if (!IsShoulderDrainMatch) {
							RightTotalOffset = Fline_TDRCrds[Fline_TDRCrds.Length - 1] - lstNoTop[lstNoTop.Count - 1];
						} else {
							GetRightSlope(GlineCoordsR, lstNoTop.ToArray(), ref FillSlopeRight, ref CutSlopeRight, ref RightToe);
						}
					} else {
						tmpPts = new[] {
 lnExtended.StartPoint.X,
 lnExtended.StartPoint.Y
};
						double[] tmpPts2 = new[] {
 lnExtended.EndPoint.X,
 lnExtended.EndPoint.Y
};
						double[] TRDHP = new[] {
 Fline_TDRCrds[(Fline_TDRCrds.Length - 2)],
 Fline_TDRCrds[(Fline_TDRCrds.Length - 1)]
};
						// The fill line goes outward toward +x and downward, using the same
						// atan(1/slope) angle as the left side.
						double[] TRDHK = new[] {
 Fline_TDRCrds[(Fline_TDRCrds.Length - 2)] + Math.Cos(Math.Atan(1 / FillSlopeRight)) * 1000,
 Fline_TDRCrds[(Fline_TDRCrds.Length - 1)] - Math.Sin(Math.Atan(1 / FillSlopeRight)) * 1000
};

						intersection = MathFunctions.GetIntersectPointTwoLines2D(tmpPts, tmpPts2, TRDHP, TRDHK);

						if (intersection != null) {
							lstNoTop.Add(intersection[0]);
							lstNoTop.Add(intersection[1]);
							CrustLinesRight.Add(intersection[0]);
							CrustLinesRight.Add(intersection[1]);
							rightCrust.Add(intersection[0]);
							rightCrust.Add(intersection[1]);
						}
						RightTotalOffset = Fline_TDRCrds[(Fline_TDRCrds.Length - 1)] - lstNoTop[lstNoTop.Count - 1];
					}
				} else {
					lstNoTop = new List<double>();
					lstNoTop.AddRange(Fline_TDRCrds);
					CrustLinesRight.AddRange(Fline_TDRCrds);
				}

				// The final false selects the right side in AddBerms.
				AddBerms(GlineCoordsR, ref Fline_TDRCrds, ref RightToe, ref CrustLinesRight, ref lstNoTop, FillSlopeRight, CutSlopeRight, ref intPt, RightTotalOffset, RightCut, false);

				if (bAppendDrains && drChainage.DrainDefinitionRow != null) {
					// Right drains come from DDR with the same DID, sorted by ascending Length.
					// Each one steps +Length from the running last point.
					DataRow[] ddlRows = dsCSData.DDR.Select("DID=" + drChainage.DrainDefinitionRow.DID.ToString(), "Length asc");
					foreach (DataRow ddlRow in ddlRows) {
						CSData.DDRRow oRow = (CSData.DDRRow)ddlRow;
						double slope = Convert.ToDouble(oRow.Slope.Replace("%", "")) / 100;
						var Offset = lstNoTop[(lstNoTop.Count - 2)] + oRow.Length;
						var Height = lstNoTop[(lstNoTop.Count - 1)] + oRow.Length * slope;
						lstNoTop.Add(Offset);
						lstNoTop.Add(Height);
						CrustLinesRight.Add(Offset);
						CrustLinesRight.Add(Height);
					}

					// The ground above/below test and the closing slope mirror the left side, with
					// the slope lines heading toward +x.
					intPt = MathFunctions.GetIntersection_PolylineAndLine(GlineCoordsR, new double[] {
 lstNoTop[(lstNoTop.Count - 2)],
 lstNoTop[(lstNoTop.Count - 1)] - 1000
}, new double[] {
 lstNoTop[(lstNoTop.Count - 2)],
 lstNoTop[(lstNoTop.Count - 1)] + 1000
});
					if (intPt[1] < lstNoTop[(lstNoTop.Count - 1)]) {
						intPt = MathFunctions.GetIntersection_PolylineAndLine(GlineCoordsR, new double[] {
 lstNoTop[(lstNoTop.Count - 2)],
 lstNoTop[(lstNoTop.Count - 1)]
}, new double[] {
 lstNoTop[(lstNoTop.Count - 2)] + Math.Cos(Math.Atan(1 / FillSlopeRight)) * 1000,
 lstNoTop[(lstNoTop.Count - 1)] - Math.Sin(Math.Atan(1 / FillSlopeRight)) * 1000
});

						if (intPt != null) {
							lstNoTop.Add(intPt[0]);
							lstNoTop.Add(intPt[1]);
							CrustLinesRight.Add(intPt[0]);
							CrustLinesRight.Add(intPt[1]);
						}
					} else if (intPt[1] > lstNoTop[(lstNoTop.Count - 1)]) {
						intPt = MathFunctions.GetIntersection_PolylineAndLine(GlineCoordsR, new double[] {
 lstNoTop[(lstNoTop.Count - 2)],
 lstNoTop[(lstNoTop.Count - 1)]
}, new double[] {
 lstNoTop[(lstNoTop.Count - 2)] + Math.Cos(Math.Atan(1 / CutSlopeRight)) * 1000,
 lstNoTop[(lstNoTop.Count - 1)] + Math.Sin(Math.Atan(1 / CutSlopeRight)) * 1000
});

						if (intPt != null) {
							lstNoTop.Add(intPt[0]);
							lstNoTop.Add(intPt[1]);
							CrustLinesRight.Add(intPt[0]);
							CrustLinesRight.Add(intPt[1]);
						}
					}

					// As on the left, the right formation array is replaced only when drains were
					// appended.
					Fline_TDRCrds = lstNoTop.ToArray();
				}

				//'Make the L and R road fomation top have an elevation difference that mathces the lear and right carriage half road slope
				if (Math.Round(Fline_TDLCrds[1] - Fline_TDRCrds[1], 3) > 0.001) {
					// The left start is moved trimSubGradeAtSuperElevation toward −x along the
					// first left segment. The vertical line at that x is built between the first
					// two vertices' elevations.
					double[] intPosL = MathFunctions.GetIntersectPointTwoLines2D(new[] {
 Fline_TDLCrds[0],
 Fline_TDLCrds[1]
}, new[] {
 Fline_TDLCrds[2],
 Fline_TDLCrds[3]
}, new[] {
 Fline_TDLCrds[0] - trimSubGradeAtSuperElevation,
 Fline_TDLCrds[1]
}, new[] {
 Fline_TDLCrds[0] - trimSubGradeAtSuperElevation,
 Fline_TDLCrds[3]
}, true);

					// The right start is moved the same distance toward +x along the first right
					// segment.
					double[] intPosR = MathFunctions.GetIntersectPointTwoLines2D(new[] {
 Fline_TDRCrds[0],
 Fline_TDRCrds[1]
}, new[] {
 Fline_TDRCrds[2],
 Fline_TDRCrds[3]
}, new[] {
 Fline_TDRCrds[0] + trimSubGradeAtSuperElevation,
 Fline_TDRCrds[1]
}, new[] {
 Fline_TDRCrds[0] + trimSubGradeAtSuperElevation,
 Fline_TDRCrds[3]
}, true);

					// The join of the two trimmed starts is cut at x = 0. The vertical's y ends
					// are pushed 1 beyond the two elevations so the segment spans the join. For
					// example, (-0.5, 100.19) and (0.5, 99.99) give (0, 100.09).
					double[] intNegL = MathFunctions.GetIntersectPointTwoLines2D(intPosL, intPosR, new[] { 0, intPosL[1] > intPosR[1] ? intPosL[1] + 1 : intPosL[1] - 1 }, new[] { 0, intPosL[1] > intPosR[1] ? intPosR[1] - 1 : intPosR[1] + 1 }, true);

					Fline_TDLCrds[0] = intPosL[0];
					Fline_TDLCrds[1] = intPosL[1];
					//'Insert an additional Set of Left and right points that mathces the elevation as for above
					List<double> tmp2Lstd = (new List<double>(Fline_TDLCrds));
					// y is inserted before x so that the new point sits at the front in x,y order.
					tmp2Lstd.Insert(0, intNegL[1]);
					tmp2Lstd.Insert(0, intNegL[0]);
					Fline_TDLCrds = tmp2Lstd.ToArray();

					Fline_TDRCrds[0] = intPosR[0];
					Fline_TDRCrds[1] = intPosR[1];
					tmp2Lstd = (new List<double>(Fline_TDRCrds));
					// The right line also starts at the same x = 0 point, so both sides now begin
					// from a shared centre point.
					tmp2Lstd.Insert(0, intNegL[1]);
					tmp2Lstd.Insert(0, intNegL[0]);
					Fline_TDRCrds = tmp2Lstd.ToArray();
				}
			} catch (Exception ex) {
				throw ex;
			}
		}
	}

	//# End Region
}

/*
 * Static 2D and 3D geometry for terrain work: direction angles, line and arc intersections and
 * point-in-shape tests sit at the bottom, and polyline segmentation into stations, offsets,
 * cross-section cut and fill regions and surface volume comparisons are built on them. Points
 * travel as flat double arrays of X,Y pairs or X,Y,Z triples, and a polyline may carry a parallel
 * bulge array where bulge k curves the segment that leaves vertex k. Nothing is kept between
 * calls. Several methods do round or overwrite the arrays handed to them, so a caller that needs
 * its inputs intact has to pass copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AEC.DelaunayTriangulator;
using PolygonCuttingEar;
using GeometryUtility;

namespace TerrainLib
{
    /// <summary>
    /// Every method is static and keeps nothing between calls; each one works only on its arguments
    /// and on the arrays it is given.
    /// </summary>
    public sealed class MathFunctions
    {
        private object i;

        /// <summary>Radians in one degree.</summary>
        public const double convToRad = Math.PI / 180;

        /// <summary>
        /// Chooses which stations DPolylineSegmentation and PolylineSegmentation return. Nodes
        /// copies the input vertices with their running distances. Interval returns only the evenly
        /// spaced stations: it starts at the first vertex and adds the last vertex when the last
        /// station falls short of it. NodesInterval returns the spaced stations and every interior
        /// vertex as well, so a vertex sits between stations without restarting the spacing.
        /// </summary>
        public enum PointsMode
        {
            /// <summary>
            /// Given Points in the 2D/3D Polyline
            /// </summary>
            Nodes,
            /// <summary>
            /// Given Intervals in the Given 2D/3D Polyline
            /// </summary>
            Interval,
            /// <summary>
            /// Both Points in the Polyline and Given intervals
            /// </summary>
            NodesInterval
        }

        /// <summary>
        /// Each name lists the arc values wanted from the four-argument GetPolyArc_Parameters,
        /// which searches the value's name for the words Centre, Length, Angle and Radius. Whatever
        /// is named, the result keeps the order centre, length, angle, radius, so CentreRadius
        /// gives a two-item list of centre then radius.
        /// </summary>
        public enum ArcParameters
        {
            OnlyCentre,
            OnlyLength,
            OnlyAngle,
            OnlyRadius,
            CentreLength,
            CentreAngle,
            CentreRadius,
            LengthAngle,
            LengthRadius,
            AngleRadius,
            LengthAngleRadius,
            CentreAngleRadius,
            CentreLengthRadius,
            CentreLengthAngle,
            CentreLengthAngleRadius
        }

        /// <summary>
        /// Selects the sides on which the cross-section methods draw a cut or fill side slope; a
        /// side that is not selected gets a vertical slope instead. Vertical has the value of None,
        /// and EXP3 and cubic have the value of Both, so the methods treat each alias exactly as
        /// its base value.
        /// </summary>
        public enum CutandFillSlopes
        {
            None,
            Left,
            Right,
            Both,
            Vertical = None,
            EXP3 = Both,
            cubic = Both
        }
		 
        /// <summary>
        /// Averages the coordinates of the two points. The result has p1's length, and a Z midpoint
        /// is computed only when p1 has exactly three entries, so a two-entry p1 gives a two-entry
        /// result even if p2 carries a Z. Example (0,0) and (4,2) give (2,1).
        /// </summary>
        public static double[] GetMidPoint2D(double[] p1, double[] p2)
        {
            double[] xyzCoords = new double[p1.Length];

            try
            {
                xyzCoords[0] = (p1[0] + p2[0]) / 2;
                xyzCoords[1] = (p1[1] + p2[1]) / 2;
                if (p1.Length == 3)
                    xyzCoords[2] = (p1[2] + p2[2]) / 2;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return xyzCoords;
        }

        /// <summary>
        /// Plane distance from X and Y alone; a Z entry, if present, is ignored. Example (0,0,0)
        /// and (3,4,9) give 5. Both points need at least two entries.
        /// </summary>
        public static double GetDistTwoPts2D(double[] p1, double[] p2)
        {
            double dist = 0;
            try
            {
                dist = Math.Sqrt(Math.Pow((p1[0] - p2[0]), 2) + Math.Pow((p1[1] - p2[1]), 2));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dist;
        }

        /// <summary>
        /// Adds the straight-line lengths between successive X,Y pairs. Bulges are not taken into
        /// account, so an arc segment counts as its chord. Example open (0,0),(3,4),(3,10): 5 + 6 =
        /// 11; closed, the return edge from (3,10) to (0,0) adds √109 ≈ 10.44.
        /// </summary>
        public static double GetLengthOfPolyline(double[] polyline, bool isClosed)
        {
            double dist = 0;
            try
            {
               
                // Works on a copy, so the closing vertex appended below does not reach the
                // caller's array.
                List<double> Coords = new List<double>(polyline);
                
                // The first vertex is added again only if the last pair differs from it, so an
                // outline that already repeats its start is not closed twice.
                if (isClosed)
                    if ((Coords[0] != Coords[Coords.Count - 2]) || (Coords[1] != Coords[Coords.Count - 1]))
                    {
                        Coords.Add(Coords[0]);
                        Coords.Add(Coords[1]);
                    }

                // i steps over X offsets; stopping at Count − 3 makes i + 3 the last Y read.
                // Example 3 vertices (6 values): i = 0 and 2, two segments.
                for (int i = 0; i < Coords.Count - 3; i += 2)
                {
                    dist = dist + GetDistTwoPts2D(new double[3] { Coords[i], Coords[i + 1], 0 },
                    new double[3] { Coords[i + 2], Coords[i + 3], 0 });
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dist;
        }

        /// <summary>
        /// Estimates where Pmn sits along P1→P2 by comparing the sums X + Y of the three points: 0
        /// at P1 and 1 at P2. Example P1 (0,0), P2 (10,0), Pmn (4,0): (4 − 0)/(10 − 0) = 0.4. The
        /// point is not checked to be on the line.
        /// </summary>
        public static double GetRatioOfPointDividing_aLine_2D(double[] P1, double[] P2, double[] Pmn)
        {
            return ((Pmn[0] + Pmn[1]) - (P1[0] + P1[1])) / ((P2[0] + P2[1]) - (P1[0] + P1[1]));
        }
		 
        /// <summary>
        /// Collects every crossing of the line Point1→Point2 with the polyline's edges, including
        /// the closing edge from the first vertex to the last. An edge whose direction lies within
        /// 45° of the line's direction reduced modulo 180 is skipped as near-parallel. The result
        /// is empty when nothing crosses.
        /// </summary>
        public static List<double[]> GetMultiIntersection_PolylineAndLine(double[] PolylineCoords, double[] Point1, double[] Point2, bool IsExtend)
        {
            // Hits are added in test order, the closing edge first, and a crossing exactly at a
            // shared vertex can be reported by both edges that meet there.
            List<double[]> Points =new List<double[]>();
            double[] InntersectPoint = null;
            double[] StartPoint = new double[2]; 
            double[] EndPoint = new double[2];
            for (int i = 0; i < PolylineCoords.Length - 3; i+=2)
            {
                // The closing edge, from the first vertex to the last, is tested once on the first
                // pass before the first regular edge.
                if (i == 0)
                {
                    StartPoint[0] = PolylineCoords[i];
                    StartPoint[1] = PolylineCoords[i + 1];
                    EndPoint[0] = PolylineCoords[PolylineCoords.Length - 2];
                    EndPoint[1] = PolylineCoords[PolylineCoords.Length - 1];
                    if (Math.Abs(GetAngleinDegreesOfLine2D(StartPoint, EndPoint) - (GetAngleinDegreesOfLine2D(Point1, Point2) % 180)) > 45)
                    {
                        // IsExtend lets the crossing lie beyond either segment's ends. The last
                        // argument rounds all four points to 3 decimals first, which also rounds
                        // the caller's Point1 and Point2 in place.
                        InntersectPoint = GetIntersectPointTwoLines2D(StartPoint, EndPoint, Point1, Point2, IsExtend, 3);
                    }
                    else
                        InntersectPoint = null;

                    if (InntersectPoint != null)
                    Points.Add(InntersectPoint);
                }
               
                // Regular edge from vertex i/2 to the next vertex; the StartPoint and EndPoint
                // arrays are refilled on each pass.
                StartPoint[0] = PolylineCoords[i];
                StartPoint[1] = PolylineCoords[i + 1];
                EndPoint[0] = PolylineCoords[i + 2];
                EndPoint[1] = PolylineCoords[i + 3];
                if (Math.Abs(GetAngleinDegreesOfLine2D(StartPoint, EndPoint) - (GetAngleinDegreesOfLine2D(Point1, Point2) % 180)) > 45)
                {
                    InntersectPoint = GetIntersectPointTwoLines2D(StartPoint, EndPoint, Point1, Point2, IsExtend, 3);
                }
                else
                    InntersectPoint = null;

                if (InntersectPoint != null)
                    Points.Add(InntersectPoint);
            }
            return Points;
            
        }

        /// <summary>
        /// Direction of p1→p2 in degrees, from 0 up to 360 counterclockwise from +X, rounded to 4
        /// places. Differences that round to zero at 4 decimals count as zero, so a nearly vertical
        /// or horizontal line snaps to 90, 270, 180 or 0.
        /// </summary>
        public static double GetAngleinDegreesOfLine2D(double[] p1, double[] p2)
        {
            // A pair of points that coincide to 4 decimals falls through every branch and returns
            // this 0.
            double angle = 0;

            //Slope
            if ((Math.Round(p1[0] - p2[0], 4) != 0) && (Math.Round(p1[1] - p2[1], 4) != 0))
            {
                // First quadrant: atan(dy/dx) is already the angle, e.g. dx = 1, dy = 1 gives 45°.
                // The sign tests use the unrounded differences, which share the rounded ones'
                // signs once those are non-zero.
                if ((p2[0] - p1[0]) > 0 && (p2[1] - p1[1]) > 0)
                {
                    angle = (Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    angle = angle * (180 / Math.PI);
                }
                else if ((p2[0] - p1[0]) < 0 && (p2[1] - p1[1]) > 0)
                {
                    // Second quadrant: dx = −1, dy = 1 gives atan(−1) = −45°, and adding 180°
                    // gives 135°.
                    angle = (Math.PI + Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    angle = angle * (180 / Math.PI);
                }

                else if ((p2[0] - p1[0]) < 0 && (p2[1] - p1[1]) < 0)
                {
                    // Third quadrant: dx = −1, dy = −1 gives atan(1) = 45°, plus 180° gives 225°.
                    angle = (Math.PI + Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    angle = angle * (180 / Math.PI);
                }

                else if ((p2[0] - p1[0]) > 0 && (p2[1] - p1[1]) < 0)
                {
                    // Fourth quadrant: dx = 1, dy = −1 gives −45°, plus 360° gives 315°, so the
                    // result stays below 360.
                    angle = (2 * Math.PI + Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    angle = angle * (180 / Math.PI);
                }
            }

            else if (Math.Round(p1[1] - p2[1], 4) < 0) //Vertical Upward Y Axis.
            {
                // Reached only when dx rounds to 0, so the line is vertical; p2 above p1 gives
                // 90°.
                angle = (Math.PI / 2);
                angle = angle * (180 / Math.PI);
            }
            else if (Math.Round(p1[1] - p2[1], 4) > 0) //Vertical Downward Y Axis.
            {
                // Vertical with p2 below p1 gives 270°.
                angle = (3 * Math.PI) / 2;
                angle = angle * (180 / Math.PI);
            }
            else if ((Math.Round(p1[1] - p2[1], 4) == 0) && (Math.Round(p1[0] - p2[0], 4) > 0)) //Horizontal
            {
                // Horizontal pointing toward −X gives 180°; the first assignment is overwritten at
                // once.
                angle = Math.PI;
                angle = 180;
            }
            else if ((Math.Round(p1[1] - p2[1], 4) == 0) && (Math.Round(p1[0] - p2[0], 4) < 0)) //Horizontal
            {
                // Horizontal pointing toward +X gives 0°.
                angle = 0;
                angle = 0;
            }
            else
            { }
          
            // Rounded to 4 decimals so results can be compared directly; e.g. 45.00000001 becomes
            // 45.
            return Math.Round(angle,4);
        }

        /// <summary>
        /// Same quadrant logic as the degree version, in radians from 0 up to 2π and without final
        /// rounding. Example dx = −1, dy = 1 gives π − π/4 ≈ 2.3562.
        /// </summary>
        public static double GetAngleinRadiansOfLine2D(double[] p1, double[] p2)
        {
            double angle = 0;

            //Slope
            if ((Math.Round(p1[0] - p2[0], 4) != 0) && (Math.Round(p1[1] - p2[1], 4) != 0))
            {
                if ((p2[0] - p1[0]) > 0 && (p2[1] - p1[1]) > 0)
                {
                    angle = (Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                }
                else if ((p2[0] - p1[0]) < 0 && (p2[1] - p1[1]) > 0)
                {
                    angle = (Math.PI + Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                }

                else if ((p2[0] - p1[0]) < 0 && (p2[1] - p1[1]) < 0)
                {
                    angle = (Math.PI + Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                }

                else if ((p2[0] - p1[0]) > 0 && (p2[1] - p1[1]) < 0)
                {
                    angle = (2 * Math.PI + Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                }
            }

            else if (Math.Round(p1[1] - p2[1], 4) < 0) //Vertical Upward Y Axis.
            {
                angle = (Math.PI / 2);
            }
            else if (Math.Round(p1[1] - p2[1], 4) > 0) //Vertical Downward Y Axis.
            {
                angle = (3 * Math.PI) / 2;
            }
            else if ((Math.Round(p1[1] - p2[1], 4) == 0) && (Math.Round(p1[0] - p2[0], 4) > 0)) //Horizontal
            {
                angle = Math.PI;
            }
            else if ((Math.Round(p1[1] - p2[1], 4) == 0) && (Math.Round(p1[0] - p2[0], 4) < 0)) //Horizontal
            {
                angle = 0;
            }
            else
            {
                // Coincident points have no direction, so this overload throws; the bool overload
                // below reports that case through its return value instead. LineSegmentation
                // catches the exception, while most other callers let it propagate.
                throw new Exception("Same Point or undefined");
            }
            return angle;
        }

        /// <summary>
        /// Non-throwing form of the radians angle: the direction is written into Anlge and the
        /// return value says whether the points were distinct to 4 decimals. isLineThroughPolygon
        /// uses the flag to skip a zero-length line.
        /// </summary>
        public static bool GetAngleinRadiansOfLine2D(double[] p1, double[] p2, ref double Anlge)
        {
            double angle = 0;
            bool success = true;
            //Slope
            if ((Math.Round((p1[0] - p2[0]), 4) != 0) && (Math.Round((p1[1] - p2[1]), 4) != 0))
            {
                if ((p2[0] - p1[0]) > 0 && (p2[1] - p1[1]) > 0)
                {
                    angle = (Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                }
                else if ((p2[0] - p1[0]) < 0 && (p2[1] - p1[1]) > 0)
                {
                    angle = (Math.PI + Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                }

                else if ((p2[0] - p1[0]) < 0 && (p2[1] - p1[1]) < 0)
                {
                    angle = (Math.PI + Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                }

                else if ((p2[0] - p1[0]) > 0 && (p2[1] - p1[1]) < 0)
                {
                    angle = (2 * Math.PI + Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                }
            }

            else if (Math.Round((p1[1] - p2[1]), 4) < 0) //Vertical Upward Y Axis.
            {
                angle = (Math.PI / 2);
            }
            else if (Math.Round((p1[1] - p2[1]), 4) > 0) //Vertical Downward Y Axis.
            {
                angle = (3 * Math.PI) / 2;
            }
            else if ((Math.Round((p1[1] - p2[1]), 4) == 0) && (Math.Round((p1[0] - p2[0]), 4) > 0)) //Horizontal
            {
                angle = Math.PI;
            }
            else if ((Math.Round((p1[1] - p2[1]), 4) == 0) && (Math.Round((p1[0] - p2[0]), 4) < 0)) //Horizontal
            {
                angle = 0;
            }
            else
            {
                // Failure still writes 0 into Anlge, so callers read the flag, not the angle, to
                // tell a real 0° (pointing along +X) from no direction at all.
                angle = 0;
                success = false;
            }
            Anlge = angle;
            return success;
        }

        /// <summary>
        /// Coefficients of Ax + By + C = 0 through both points: A = y1 − y2, B = x2 − x1, C = x1·y2
        /// − x2·y1. Example (0,0),(2,2): A = −2, B = 2, C = 0, and the point (1,1) gives −2 + 2 =
        /// 0.
        /// </summary>
        public static double[] GetEquationOfLineAXBYC2D(double[] p1, double[] p2)
        {
            return new double[3] { (p1[1] - p2[1]), (p2[0] - p1[0]), ((p1[0] * p2[1]) - (p2[0] * p1[1])) };
        }

        /// <summary>
        /// Parametric intersection of p1→p2 with p3→p4: r is the position along p1→p2 and s along
        /// p3→p4, each 0..1 inside its segment. With Extend false a crossing outside either segment
        /// returns null; with Extend true the crossing of the infinite lines is returned. The
        /// result has three entries, with Z 0 unless p1 or p2 carries one.
        /// </summary>
        public static double[] GetIntersectPointTwoLines2D(double[] p1, double[] p2, double[] p3, double[] p4, bool Extend)
        {
            double[] returnPnt = new double[3];
            try
            {
                // The denominator is the 2D cross product of the two directions. Example p1 (0,0),
                // p2 (2,2), p3 (0,2), p4 (2,0): denominator = 2·(−2) − 2·2 = −8, numerator = (0 −
                // 2)·2 − 0 = −4, so r = 0.5 and the point is (1,1).
                double denominator = ((p2[0] - p1[0]) * (p4[1] - p3[1])) - ((p2[1] - p1[1]) * (p4[0] - p3[0]));
                // Directions whose cross product is 0 to 6 decimals are treated as parallel and
                // give null, even when the segments overlap.
                if (Math.Round(denominator, 6) == 0)
                    returnPnt = null;
                else
                {
                    double numerator = ((p1[1] - p3[1]) * (p4[0] - p3[0])) - ((p1[0] - p3[0]) * (p4[1] - p3[1]));
                    double r = numerator / denominator;

                    double numerator1 = ((p1[1] - p3[1]) * (p2[0] - p1[0])) - ((p1[0] - p3[0]) * (p2[1] - p1[1]));
                    double s = numerator1 / denominator;

                    // r or s of exactly 0 or 1 counts as inside, so segments that only touch at an
                    // end point still intersect.
                    if (r < 0 || r > 1 || s < 0 || s > 1)
                    {
                        if (!Extend)                          
                            returnPnt = null;
                        else
                        {
                            // The extended crossing is placed on p1→p2's line at parameter r,
                            // which lies before p1 when r < 0 and beyond p2 when r > 1.
                            returnPnt[0] = p1[0] + r * (p2[0] - p1[0]);
                            returnPnt[1] = p1[1] + r * (p2[1] - p1[1]);
                            // Z is interpolated along p1→p2 only; the heights of p3 and p4 play no
                            // part.
                            if ((p1.Length > 2) || (p2.Length > 2))
                                returnPnt[2] = p1[2] + r * (p2[2] - p1[2]);
                        }
                    }
                    else
                    {
                        returnPnt[0] = p1[0] + r * (p2[0] - p1[0]);
                        returnPnt[1] = p1[1] + r * (p2[1] - p1[1]);
                        if ((p1.Length > 2) || (p2.Length > 2))
                            returnPnt[2] = p1[2] + r * (p2[2] - p1[2]);
                    }
                }
            }
            catch
            {
                // Any exception in the calculation gives null, the same result as no crossing.
                returnPnt = null;
            }
            return returnPnt;
        }

        /// <summary>Segments only: the five-argument form with Extend false.</summary>
        public static double[] GetIntersectPointTwoLines2D(double[] p1, double[] p2, double[] p3, double[] p4)
        {
            return GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
        }

        /// <summary>
        /// Rounds every entry in place and hands back the same array, not a copy, so the caller's
        /// point is changed too.
        /// </summary>
        public static double[] RoundDecimals(double[] iPoint, int Round)
        {
            double[] returnPoint = iPoint; 
            for (int i = 0; i < iPoint.Length; i++)
                iPoint[i] = Math.Round(iPoint[i], Round);
            return returnPoint;
        }

        /// <summary>
        /// Same intersection as the five-argument form, but the four input points are first rounded
        /// to Round decimals.
        /// </summary>
        public static double[] GetIntersectPointTwoLines2D(double[] p1, double[] p2, double[] p3, double[] p4, bool Extend, int Round)
        {
            double[] returnPnt = new double[3];
            // These assignments round the callers' arrays themselves, because RoundDecimals
            // returns the array it was given; after the call p1 to p4 hold the rounded values for
            // the caller as well.
            p1 = RoundDecimals(p1, Round);
            p2 = RoundDecimals(p2, Round);
            p3 = RoundDecimals(p3, Round);
            p4 = RoundDecimals(p4, Round);
            try
            {
                double denominator = ((p2[0] - p1[0]) * (p4[1] - p3[1])) - ((p2[1] - p1[1]) * (p4[0] - p3[0]));
                if (Math.Round(denominator, 6) == 0)
                    returnPnt = null;
                else
                {
                    double numerator = ((p1[1] - p3[1]) * (p4[0] - p3[0])) - ((p1[0] - p3[0]) * (p4[1] - p3[1]));
                    double r = numerator / denominator;

                    double numerator1 = ((p1[1] - p3[1]) * (p2[0] - p1[0])) - ((p1[0] - p3[0]) * (p2[1] - p1[1]));
                    double s = numerator1 / denominator;

                    if (r < 0 || r > 1 || s < 0 || s > 1)
                    {
                        if (!Extend)
                            returnPnt = null;
                        else
                        {
                            returnPnt[0] = p1[0] + r * (p2[0] - p1[0]);
                            returnPnt[1] = p1[1] + r * (p2[1] - p1[1]);
                            if ((p1.Length > 2) || (p2.Length > 2))
                                returnPnt[2] = p1[2] + r * (p2[2] - p1[2]);
                        }
                    }
                    else
                    {
                        returnPnt[0] = p1[0] + r * (p2[0] - p1[0]);
                        returnPnt[1] = p1[1] + r * (p2[1] - p1[1]);
                        if ((p1.Length > 2) || (p2.Length > 2))
                            returnPnt[2] = p1[2] + r * (p2[2] - p1[2]);
                    }
                }
            }
            catch
            {
                returnPnt = null;
            }
            return returnPnt;
        }
  
        /// <summary>
        /// Reads a centre from a flat array of one of two fixed lengths; Z of the result is 0.
        /// </summary>
        public static double[] Get3DCircleCenterPoint(double[] P1)
        {
            double[] returnPnt = new double[3];
            try
            {
                // For 24 entries X is read at index 24/4 = 6 and Y at 24/2 + 1 = 13.
                if (P1.Length == 24)
                {
                    returnPnt = new double[3] { P1[P1.Length / 4], P1[(P1.Length / 2) + 1], 0 };
                }
                else if (P1.Length == 26)
                {
                    // For 26 entries the indexes come out as 26/4 = 6 by integer division and 26/2
                    // = 13.
                    returnPnt = new double[3] { P1[P1.Length / 4], P1[P1.Length / 2], 0 };
                }
            }
            catch (Exception) { }
            // Any other length returns the initial (0, 0, 0), as does an exception.
            return returnPnt;
        }

        /// <summary>
        /// Returns the direction of p1→p2 in degrees, 0 up to 360, by the same branches as
        /// GetAngleinDegreesOfLine2D but without the final rounding; callers multiply by π/180 to
        /// get radians.
        /// </summary>
        public static double GetSlopeOfLine2D(double[] p1, double[] p2)
        {
            double angle = 0;

            //Slope
            if ((Math.Round(p1[0] - p2[0], 4) != 0) && (Math.Round(p1[1] - p2[1], 4) != 0))
            {
                if ((p2[0] - p1[0]) > 0 && (p2[1] - p1[1]) > 0)
                {
                    angle = (Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    angle = angle * (180 / Math.PI);
                }
                else if ((p2[0] - p1[0]) < 0 && (p2[1] - p1[1]) > 0)
                {
                    angle = (Math.PI + Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    angle = angle * (180 / Math.PI);
                }

                else if ((p2[0] - p1[0]) < 0 && (p2[1] - p1[1]) < 0)
                {
                    angle = (Math.PI + Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    angle = angle * (180 / Math.PI);
                }

                else if ((p2[0] - p1[0]) > 0 && (p2[1] - p1[1]) < 0)
                {
                    angle = (2 * Math.PI + Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    angle = angle * (180 / Math.PI);
                }
            }

            else if (Math.Round(p1[1] - p2[1], 4) < 0) //Vertical Upward Y Axis.
            {
                angle = (Math.PI / 2);
                angle = angle * (180 / Math.PI);
            }
            else if (Math.Round(p1[1] - p2[1], 4) > 0) //Vertical Downward Y Axis.
            {
                angle = (3 * Math.PI) / 2;
                angle = angle * (180 / Math.PI);
            }
            else if ((Math.Round(p1[1] - p2[1], 4) == 0) && (Math.Round(p1[0] - p2[0], 4) > 0)) //Horizontal
            {
                angle = Math.PI;
                angle = 180;
            }
            else if ((Math.Round(p1[1] - p2[1], 4) == 0) && (Math.Round(p1[0] - p2[0], 4) < 0)) //Horizontal
            {
                angle = 0;
                angle = 0;
            }
            else
            { }

            // Coincident points return 0, the same value as a line pointing along +X.
            return angle;
        }
 
        /// <summary>
        /// With m fixed at 0 and n at 1 the weighted average reduces to p1, so the result is p1's X
        /// and Y in a new two-entry array.
        /// </summary>
        public static double[] GetPointDividing_aLine_in_MN_Ratio2D(double[] p1, double[] p2)
        {
            double m = 0;
            double n = 1 - m;
            return new double[2] { (m * p2[0] + n * p1[0]) / (m + n), (m * p2[1] + n * p1[1]) / (m + n) };
        }

        /// <summary>
        /// Shoelace area from X and Y only; the absolute value makes vertex order irrelevant.
        /// Example (0,0),(4,0),(0,3): 0.5·|0·(0 − 3) + 4·(3 − 0) + 0·(0 − 0)| = 6.
        /// </summary>
        public static double GetAreaofTriangle(double[] Vertex1, double[] Vertex2, double[] Vertex3)
        {
            return ((0.5) * (Math.Abs((Vertex1[0] * (Vertex2[1] - Vertex3[1])) + (Vertex2[0] * (Vertex3[1] - Vertex1[1])) + (Vertex3[0] * (Vertex1[1] - Vertex2[1])))));
        }

        /// <summary>
        /// Heron's formula on the true 3D side lengths, so a sloped triangle gives its surface area
        /// rather than its plan area. Example sides 3, 4, 5: s = 6 and √(6·3·2·1) = 6. A degenerate
        /// triangle gives 0, or NaN if rounding drives the product below zero.
        /// </summary>
        public static double GetAreaofTriangle3D(double[] Vertex1, double[] Vertex2, double[] Vertex3)
        {
            double Side1 = 0, Side2 = 0, Side3 = 0, SemiPerimeter = 0;

            Side1 = GetDistanceBetweenTwo3DPoints(Vertex1, Vertex2);
            Side2 = GetDistanceBetweenTwo3DPoints(Vertex2, Vertex3);
            Side3 = GetDistanceBetweenTwo3DPoints(Vertex3, Vertex1);
            SemiPerimeter = (Side1 + Side2 + Side3) * 0.5;
            return Math.Sqrt(SemiPerimeter * (SemiPerimeter - Side1) * (SemiPerimeter - Side2) * (SemiPerimeter - Side3));
        }

        /// <summary>
        /// Finds the polyline edge crossed highest by a vertical probe through the bounding-box
        /// centre, then widens that edge over neighbouring vertices that continue it in the same
        /// direction. The probe reaches 100 units above and below the centre, so an edge farther
        /// than that from the centre's Y is not found. The result holds start X, start Y, end X and
        /// end Y.
        /// </summary>
        public static double[] GetTopMostLineOfPolyLine(double[] coords)
        {
            double[] polylineTopLine = new double[4];
            double MaxY = double.MinValue;
            int MaxIndex = 0;

            double[] BoundingMinPnt, BoundingMaxPnt;
            // Plan bounding box of the X,Y pairs; its centre fixes the X of the probe.
            GetBoundingBox(coords, false, out BoundingMinPnt, out BoundingMaxPnt);
            // MidPnt[1] is the vertical middle of the box, and the probe spans 100 units either
            // side of it.
            double[] MidPnt = GetMidPoint2D(BoundingMaxPnt, BoundingMinPnt);

            for (int i = 0; i < coords.Length - 3; i += 2)
            {
                double[] IntPnt = null;
                // On the first pass the closing edge, from the first vertex to the last, is probed
                // as well.
                if (i == 0)
                {
                    IntPnt = GetIntersectPointTwoLines2D(new double[] { MidPnt[0], MidPnt[1] - 100, 0 },
                                                    new double[] { MidPnt[0], MidPnt[1] + 100, 0 },
                                                    new double[] { coords[i], coords[i + 1], 0 },
                                                    new double[] { coords[coords.Length - 2], coords[coords.Length - 1], 0 },
                                                    false);
                    if (IntPnt != null)
                    {
                        // Keeps the edge whose crossing has the greatest Y; MaxIndex records the X
                        // offset of its start vertex.
                        if (IntPnt[1] > MaxY)
                        {
                            polylineTopLine = new double[4] { coords[i], coords[i + 1], coords[coords.Length - 2], coords[coords.Length - 1] };
                            MaxY = IntPnt[1];
                            MaxIndex = i;

                        }
                    }

                }

                IntPnt = GetIntersectPointTwoLines2D(new double[] { MidPnt[0], MidPnt[1] - 100, 0 },
                                                    new double[] { MidPnt[0], MidPnt[1] + 100, 0 },
                                                    new double[] { coords[i], coords[i + 1], 0 },
                                                    new double[] { coords[i + 2], coords[i + 3], 0 },
                                                    false);
                if (IntPnt != null)
                {
                    if (IntPnt[1] > MaxY)
                    {
                        polylineTopLine = new double[4] { coords[i], coords[i + 1], coords[i + 2], coords[i + 3] };
                        MaxY = IntPnt[1];
                        MaxIndex = i;
                    }
                }
            }

            // Direction of the chosen edge; neighbours join it only if they run the same way.
            double CurAngle = GetAngleinDegreesOfLine2D(new double[] { polylineTopLine[0], polylineTopLine[1], 0 },
                                                        new double[] { polylineTopLine[2], polylineTopLine[3], 0 });
            // GridmaxIndex starts at the vertex before the edge's start and walks backward;
            // CutMinIndex starts at MaxIndex + 4, the vertex after the edge's end, and walks
            // forward.
            int GridmaxIndex = MaxIndex - 2;
            int CutMinIndex = MaxIndex + 4;

            // Each pass tries to extend one step at each end; a side stops when its index leaves
            // the array.
            do
            {
                double SectorAngles = 0;
                if (GridmaxIndex >= 0)
                {
                    try
                    {
                        // The direction is taken from the candidate vertex to the current start
                        // point: GetAngleinDegreesOfLine2D reads only the first two entries of
                        // polylineTopLine, which are that start.
                        SectorAngles = GetAngleinDegreesOfLine2D(new double[] { coords[GridmaxIndex], coords[GridmaxIndex + 1], 0 }, polylineTopLine);
                        // Directions are compared to one decimal place of a degree, e.g. 45.03°
                        // and 44.98° both read 45.0 and merge.
                        if ((Math.Round(CurAngle, 1) == Math.Round(SectorAngles, 1)))
                        {
                            polylineTopLine[0] = coords[GridmaxIndex];
                            polylineTopLine[1] = coords[GridmaxIndex + 1];
                        }
                        else
                            GridmaxIndex = 0;
                    }
                    catch { }
                    // After a bend the index was set to 0, so subtracting 2 here makes it negative
                    // and ends the backward walk.
                    GridmaxIndex -= 2;
                }

                if (CutMinIndex < coords.Length - 2)
                {
                    try
                    {
                        // Forward candidate: the direction from the current end point to the next
                        // vertex.
                        SectorAngles = GetAngleinDegreesOfLine2D(new double[] { polylineTopLine[2], polylineTopLine[3], 0 },
                                                        new double[] { coords[CutMinIndex], coords[CutMinIndex + 1], 0 });
                        if ((Math.Round(CurAngle, 1) == Math.Round(SectorAngles, 1)))
                        {
                            polylineTopLine[2] = coords[CutMinIndex];
                            polylineTopLine[3] = coords[CutMinIndex + 1];
                        }
                        else
                            CutMinIndex = coords.Length;
                    }
                    catch { }
                    // After a bend CutMinIndex was set to the array length, so this step pushes it
                    // past the end and ends the forward walk.
                    CutMinIndex += 2;
                }
            } while ((GridmaxIndex >= 0) || (CutMinIndex < coords.Length - 2)); // If Polyline exceeds the Grid Ends then Exit out.

            return polylineTopLine;
        }

        /// <summary>
        /// Diveides the polyline with respect given interval and returns the List<double> NewCoordinates
        /// NodeDistances, Coordinate Indexes
        /// </summary>
        /// <param name="interval">Size of the Interval</param>
        /// <param name="Level">2D Polylines Level</param>
        /// <param name="Bulge">Bulge List</param>
        /// <param name="Pmode">PointMode Nodes/Interval/Nodes and Interval</param>
        /// <param name="PolylineCoordinates"></param>
        /// <returns></returns>
        public static List<object> DPolylineSegmentation(double interval, double Level, List<double> Bulge, PointsMode Pmode, double[] PolylineCoordinates)
        {
            // The result is a three-item list: station coordinates as flat X,Y doubles rounded to
            // 2 places, the running distance of each station, and, in the interval modes, the
            // index in the coordinate list at which each input segment's stations begin.
            List<object> modObjects = new List<object>();
            List<double> NewCoords = new List<double>();
            List<double> NodeDistances = new List<double>();
            List<int> CoordIndexes = new List<int>();
            double[] arc_centerpnt = new double[3];
            double[] Pt1 = new double[2];
            double[] Pt2 = new double[2];
            double LastDist = 0; double RemDist = 0; double TotalDist = 0;
            double slope, Dist = 0, Theta1, arc_radius, arc_angle, VPdist;
            double CDist = 0;
            int i;

            // Nodes mode copies every vertex, rounded to 2 places, with its running distance;
            // CoordIndexes stays empty in this mode.
            if (Pmode == PointsMode.Nodes)
            {
                // Pt2 is the previous vertex; for the first vertex both hold the same point and
                // its distance is set to 0 directly.
                for (i = 0; i < PolylineCoordinates.Length; i += 2)
                {
                    Pt1[0] = PolylineCoordinates[i];
                    Pt1[1] = PolylineCoordinates[i + 1];
                    if (i == 0)
                    {
                        Pt2[0] = PolylineCoordinates[i];
                        Pt2[1] = PolylineCoordinates[i + 1];
                    }
                    else
                    {
                        Pt2[0] = PolylineCoordinates[i - 2];
                        Pt2[1] = PolylineCoordinates[i - 1];
                    }

                    NewCoords.Add(Math.Round(Pt1[0], 2));
                    NewCoords.Add(Math.Round(Pt1[1], 2));

                    // Bulge (i − 2)/2 belongs to the segment ending at this vertex, so its arc
                    // length, not its chord, is added to CDist. Example i = 4 uses Bulge[1], the
                    // segment from vertex 1 to vertex 2.
                    if (i != 0)
                        GetCumulativeDistanceForNodes(ref NodeDistances, Pt1, Pt2, Bulge[(i - 2) / 2], ref CDist);
                    else
                        NodeDistances.Add(0);
                }
            }
            else
            {
                // Walks segment by segment. RemDist carries the distance already run since the
                // last station across segment ends, so stations stay evenly spaced along the whole
                // polyline instead of restarting on each segment.
                for (i = 0; i < PolylineCoordinates.Length - 2; i += 2)
                {
                    // Records where this segment's stations start in NewCoords, before any are
                    // added.
                    CoordIndexes.Add(NewCoords.Count);
                    Pt1[0] = PolylineCoordinates[i];
                    Pt1[1] = PolylineCoordinates[i + 1];
                    Pt2[0] = PolylineCoordinates[i + 2];
                    Pt2[1] = PolylineCoordinates[i + 3];
                    // Before the segment starting at vertex i/2 is handled, the previous segment's
                    // length is added to CDist, which also appends this vertex's distance to
                    // NodeDistances.
                    if (i != 0)
                    {
                        Pt1[0] = PolylineCoordinates[i - 2];
                        Pt1[1] = PolylineCoordinates[i - 1];
                        Pt2[0] = PolylineCoordinates[i];
                        Pt2[1] = PolylineCoordinates[i + 1]; 
                        GetCumulativeDistanceForNodes(ref NodeDistances, Pt1, Pt2, Bulge[(i - 2) / 2], ref CDist);
                    }

                    Pt1[0] = PolylineCoordinates[i];
                    Pt1[1] = PolylineCoordinates[i + 1];
                    Pt2[0] = PolylineCoordinates[i + 2];
                    Pt2[1] = PolylineCoordinates[i + 3];
                    // NodesInterval keeps the vertex as a point to go with the distance just
                    // appended; Interval mode drops the vertex and removes that distance, keeping
                    // both lists the same length.
                    if (i != 0)
                    {
                        if (Pmode == PointsMode.NodesInterval)
                        {
                            NewCoords.Add(Math.Round(Pt1[0], 2));
                            NewCoords.Add(Math.Round(Pt1[1], 2));
                        }
                        else
                        {
                            NodeDistances.RemoveAt(NodeDistances.Count - 1);
                        }
                    }

                    // Segment direction in degrees converted to radians for the cos and sin steps
                    // below.
                    slope = GetSlopeOfLine2D(Pt1, Pt2) * Math.PI / 180;
                    // Chord length rounded to 2 places; for an arc the helper replaces Dist with
                    // the length along the curve.
                    VPdist = Math.Round(GetDistTwoPts2D(Pt1, Pt2), 2);
                    Dist = VPdist;

                    // A bulge of 0 marks a straight segment; any other value sends the segment to
                    // the arc helper.
                    if (Bulge[i / 2] == 0)
                    {
                        double x = 0, y = 0;
                        try
                        {
                            // A station falls on this segment only if the carried remainder plus
                            // the segment reaches a full interval. Example interval 10, RemDist 4,
                            // length 8: 12 ≥ 10, and the first station is at 10 − 4 = 6 along the
                            // segment.
                            if (Math.Round(VPdist + RemDist, 2) >= Math.Round(interval, 2))
                            {
                                try
                                {
                                    LastDist = 0;
                                    double StartDist = 0;
                                    if (RemDist != 0)
                                        StartDist = Math.Round(interval - RemDist, 2);

                                    // Stations at StartDist, StartDist + interval and so on,
                                    // strictly before the segment's end; the end vertex itself is
                                    // left to the next segment or to the final append.
                                    for (double Dist1 = StartDist; Dist1 < VPdist; Dist1 += interval)
                                    {
                                        // Stations are rounded to 2 places as they are made, the
                                        // same precision the repeat test uses.
                                        x = Math.Round(Pt1[0] + Dist1 * Math.Cos(slope), 2);
                                        y = Math.Round(Pt1[1] + Dist1 * Math.Sin(slope), 2);

                                        // A station is added unless it repeats the last point in both X and Y;
                                        // the first station has no point before it.
                                        if (NewCoords.Count == 0 || (Math.Round(NewCoords[NewCoords.Count - 2], 2) != Math.Round(x, 2)) || (Math.Round(NewCoords[NewCoords.Count - 1], 2) != Math.Round(y, 2)))
                                        {
                                           
                                            NewCoords.Add(x);
                                            NewCoords.Add(y);
                                            // A station's distance is the running total at the
                                            // segment start plus its offset along the segment.
                                            NodeDistances.Add(Math.Round(CDist + Dist1, 2));

                                        }
                                        LastDist = Dist1;

                                    }
                                }
                                catch { }
                                // The carry becomes the distance from the last station to the
                                // segment end: in the example above 8 − 6 = 2 goes forward.
                                if (LastDist != 0)
                                {
                                    RemDist = VPdist - LastDist;
                                }
                                else
                                {
                                    // When the segment ends exactly on the next station, no
                                    // station is added here, since the loop stops before VPdist,
                                    // and the carry resets to 0 so the next segment opens with a
                                    // station on its first vertex.
                                    if (Math.Round(VPdist + RemDist, 2) == Math.Round(interval, 2))
                                        RemDist = 0;
                                }
                            }
                            else
                            {
                                // The segment is shorter than the gap still to run: its whole
                                // length joins the carry and no station is added.
                                RemDist = VPdist + RemDist;
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // Arc segment: the helper adds stations along the curve, updates LastDist,
                        // RemDist and Dist through ref, and returns the angle from the centre to
                        // the end point, which replaces slope.
                        slope = ArcSegmentation(interval, Level, Bulge, NewCoords, NodeDistances, ref arc_centerpnt, Pt1, Pt2, ref LastDist, out Theta1, ref RemDist, slope, ref Dist, out arc_radius, out arc_angle, CDist, i);
                    }
                }
                // The interval modes append the polyline's last vertex when the last station did
                // not land on it. CDist has not counted the last segment yet, so this call adds
                // it, using Pt1 and Pt2 still set to that segment.
                if (((Pmode == PointsMode.NodesInterval) || (Pmode == PointsMode.Interval)) && RemDist != 0)
                {
                    NewCoords.Add(Math.Round(PolylineCoordinates[PolylineCoordinates.Length - 2], 2));
                    NewCoords.Add(Math.Round(PolylineCoordinates[PolylineCoordinates.Length - 1], 2));
                    GetCumulativeDistanceForNodes(ref NodeDistances, Pt1, Pt2, Bulge[(PolylineCoordinates.Length - 4) / 2], ref CDist);
                }
            }

            // Items are added in a fixed order that callers index by position: coordinates,
            // distances, segment start indexes.
            modObjects.Add(NewCoords);
            modObjects.Add(NodeDistances);
            modObjects.Add(CoordIndexes);
            return modObjects;
        }

        /// <summary>
        /// Same station walk as DPolylineSegmentation, but coordinates are kept unrounded, lengths
        /// and distances are rounded to 3 places, directions come from GetAngleinRadiansOfLine2D,
        /// which throws on a zero-length segment, and bulged segments go to ArcSegmentation2.
        /// </summary>
        public static List<object> PolylineSegmentation(double interval, double Level, List<double> Bulge, PointsMode Pmode, double[] PolylineCoordinates)
        {
            List<object> modObjects = new List<object>();
            List<double> NewCoords = new List<double>();
            List<double> NodeDistances = new List<double>();
            List<int> CoordIndexes = new List<int>();
            double[] arc_centerpnt = new double[3];
            double[] Pt1 = new double[2];
            double[] Pt2 = new double[2];
            double LastDist = 0, RemDist = 0, TotalDist = 0, slope = 0, Dist = 0, Theta1 = 0, arc_radius = 0, arc_angle = 0, VPdist = 0;
            double CDist = 0;
            int i;

            // Nodes mode copies every vertex unrounded with its running distance; CoordIndexes
            // stays empty in this mode.
            if (Pmode == PointsMode.Nodes)
            {
                for (i = 0; i < PolylineCoordinates.Length; i += 2)
                {
                    Pt1[0] = PolylineCoordinates[i];
                    Pt1[1] = PolylineCoordinates[i + 1];
                    if (i == 0)
                    {
                        Pt2[0] = PolylineCoordinates[i];
                        Pt2[1] = PolylineCoordinates[i + 1];
                    }
                    else
                    {
                        Pt2[0] = PolylineCoordinates[i - 2];
                        Pt2[1] = PolylineCoordinates[i - 1];
                    }

                    NewCoords.Add(Pt1[0]);
                    NewCoords.Add(Pt1[1]);

                    if (i != 0)
                        GetCumulativeDistanceForNodes(ref NodeDistances, Pt1, Pt2, Bulge[(i - 2) / 2], ref CDist);
                    else
                        NodeDistances.Add(0);
                }
            }
            else
            {
                for (i = 0; i < PolylineCoordinates.Length - 2; i += 2)
                {
                    // Index in NewCoords at which this segment's stations begin.
                    CoordIndexes.Add(NewCoords.Count);
                    // Adds the previous segment's length to CDist, appending the distance of the
                    // vertex where this segment starts.
                    if (i != 0)
                    {
                        Pt1[0] = PolylineCoordinates[i - 2];
                        Pt1[1] = PolylineCoordinates[i - 1];
                        Pt2[0] = PolylineCoordinates[i];
                        Pt2[1] = PolylineCoordinates[i + 1];
                        GetCumulativeDistanceForNodes(ref NodeDistances, Pt1, Pt2, Bulge[(i - 2) / 2], ref CDist);
                    }

                    Pt1[0] = PolylineCoordinates[i];
                    Pt1[1] = PolylineCoordinates[i + 1];
                    Pt2[0] = PolylineCoordinates[i + 2];
                    Pt2[1] = PolylineCoordinates[i + 3];
                    // Radians direction of the segment; consecutive coincident vertices make this
                    // call throw.
                    slope = GetAngleinRadiansOfLine2D(Pt1, Pt2);                       
                    // Chord length rounded to 3 places; it is the segment length for straight
                    // segments.
                    VPdist = Math.Round(GetDistTwoPts2D(Pt1, Pt2), 3);
                    Dist = VPdist;

                    // NodesInterval keeps the vertex with the distance just appended; Interval
                    // mode removes that distance again.
                    if (i != 0)
                    {
                        if (Pmode == PointsMode.NodesInterval)
                        {
                            NewCoords.Add(Pt1[0]);
                            NewCoords.Add(Pt1[1]);
                        }
                        else
                        {
                            NodeDistances.RemoveAt(NodeDistances.Count - 1);
                        }
                    }                  

                    // A first segment shorter than the interval adds no station at its start, so
                    // its first vertex is put into NewCoords here; no distance is added with it.
                    if (VPdist < Math.Round(interval, 3) && i == 0)
                    {
                        NewCoords.Add(Pt1[0]);
                        NewCoords.Add(Pt1[1]);
                    }

                    double x = 0, y = 0;

                    if (Bulge[i / 2] == 0)
                    {
                        try
                        {
                            // The carry test rounds to 3 places. Example interval 5, RemDist 1.2,
                            // length 4: 5.2 ≥ 5, so a station falls on this segment.
                            if (Math.Round(VPdist + RemDist, 3) >= Math.Round(interval, 3))
                            {
                                try
                                {
                                    LastDist = 0;
                                    double StartDist = 0;
                                    // Part of the gap was already run on earlier segments, so the
                                    // first station comes after the rest of it: interval 5 and
                                    // RemDist 1.2 give StartDist 3.8.
                                    if (RemDist != 0)
                                        StartDist = Math.Round(interval - RemDist, 4);

                                    // Stations at StartDist plus whole intervals, strictly before
                                    // the segment's end.
                                    for (double Dist1 = StartDist; Dist1 < VPdist; Dist1 += interval)
                                    {
                                        x = Pt1[0] + Dist1 * Math.Cos(slope);
                                        y = Pt1[1] + Dist1 * Math.Sin(slope);

                                        if (NewCoords.Count > 1)
                                        {
                                            NewCoords.Add(x);
                                            NewCoords.Add(y);
                                            NodeDistances.Add(Math.Round(CDist + Dist1, 3));
                                        }
                                        else
                                        {
                                            NewCoords.Add(x);
                                            NewCoords.Add(y);
                                            NodeDistances.Add(Math.Round(CDist + Dist1, 3));
                                        }
                                        LastDist = Dist1;

                                    }
                                }
                                catch { }

                                // The carry becomes the length left after the last station, e.g. 4
                                // − 3.8 = 0.2.
                                if (LastDist != 0)
                                {
                                    RemDist = VPdist - LastDist;
                                }
                                else
                                {
                                    // Exact landing on the segment end resets the carry so the
                                    // next segment starts with a station.
                                    if (Math.Round(VPdist + RemDist, 3) == Math.Round(interval, 3))
                                        RemDist = 0;
                                }
                            }
                            else
                            {
                                // Segment shorter than the remaining gap: its length joins the
                                // carry.
                                RemDist = VPdist + RemDist;
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // Arc segment: stations along the curve, with the end angle returned into
                        // slope.
                        slope = ArcSegmentation2(interval, Level, Bulge, NewCoords, NodeDistances, ref arc_centerpnt, Pt1, Pt2, ref LastDist, out Theta1, ref RemDist, slope, ref Dist, out arc_radius, out arc_angle, CDist, i);
                    }
                }
                // The last vertex is appended when the last station stopped short of it; this call
                // adds the last segment's length to get its distance.
                if (((Pmode == PointsMode.NodesInterval) || (Pmode == PointsMode.Interval)) && RemDist != 0)
                {
                    NewCoords.Add(PolylineCoordinates[PolylineCoordinates.Length - 2]);
                    NewCoords.Add(PolylineCoordinates[PolylineCoordinates.Length - 1]);
                    GetCumulativeDistanceForNodes(ref NodeDistances, Pt1, Pt2, Bulge[(PolylineCoordinates.Length - 4) / 2], ref CDist);
                }
            }

            modObjects.Add(NewCoords);
            modObjects.Add(NodeDistances);
            modObjects.Add(CoordIndexes);
            return modObjects;
        }
			 			  
        /// <summary>
        /// Places stations along one bulged segment for DPolylineSegmentation. The included angle
        /// comes from the bulge, the radius from the chord and that angle, and Dist is replaced by
        /// the arc length so the caller's carry runs along the curve. Example bulge 1 on a chord of
        /// 10: angle π, radius 5, length 5π ≈ 15.708.
        /// </summary>
        private static double ArcSegmentation(double interval, double Level, List<double> Bulge, List<double> NewCoords, List<double> NodeDistances, ref double[] arc_centerpnt, double[] Pt1, double[] Pt2, ref double LastDist, out double Theta1, ref double RemDist, double Angle, ref double Dist, out double arc_radius, out double arc_angle, double TotalDist, int index1)
        {
            double x;
            double y;
            // Bulge of the segment starting at vertex index1/2.
            arc_angle = MathFunctions.GetArcAngle(Bulge[index1 / 2]);
            arc_radius = MathFunctions.GetArcRadius(Dist, arc_angle);
            // From here Dist holds the arc length, which the caller keeps through ref and compares
            // with the interval.
            Dist = MathFunctions.GetArcLength(arc_radius, arc_angle);
            // Centre placed from Pt1 at distance arc_radius in the chord direction turned by π/2 −
            // θ/2, which is the left of the chord for a positive bulge. A negative bulge gives a
            // negative angle and radius, putting the centre on the right. Example chord along +X,
            // θ = π: turn 0, centre at the chord's midpoint.
            arc_centerpnt[0] = Pt1[0] + arc_radius * Math.Cos((Angle + ((Math.PI / 2) - (arc_angle / 2))));
            arc_centerpnt[1] = Pt1[1] + arc_radius * Math.Sin((Angle + ((Math.PI / 2) - (arc_angle / 2))));
            // The centre carries Level as its Z; the angle helpers read only X and Y.
            arc_centerpnt[2] = Level;

            // Theta1 is the angle from the centre to the start point, converted from degrees to
            // radians.
            Theta1 = MathFunctions.GetSlopeOfLine2D(arc_centerpnt, Pt1) * Math.PI / 180;
            double Angle2 = MathFunctions.GetSlopeOfLine2D(arc_centerpnt, Pt2) * Math.PI / 180;
            x = 0;
            y = 0;

            try
            {
                // Same carry rule as for straight segments, measured along the curve and compared
                // to 2 places.
                if (Math.Round(Dist + RemDist, 2) >= Math.Round(interval, 2))
                {
                    try
                    {
                        LastDist = 0;
                        double StartDist = 0;
                        if (RemDist != 0)
                            StartDist = Math.Round(interval - RemDist, 4);

                        // Stations from StartDist in steps of interval, stopping before the end of
                        // the arc.
                        for (double Dist1 = StartDist; Dist1 < Dist; Dist1 = Dist1 + interval)
                        {
                            // Moving Dist1 along the arc turns Dist1/arc_radius radians from
                            // Theta1: a positive radius walks counterclockwise and a negative one
                            // clockwise, while the absolute radius keeps each point on the circle.
                            // Example radius 5 and Dist1 7.854: a quarter turn.
                            x = arc_centerpnt[0] + (Math.Abs(arc_radius) * (Math.Cos(Theta1 + (Dist1 / arc_radius))));
                            y = arc_centerpnt[1] + (Math.Abs(arc_radius) * (Math.Sin(Theta1 + (Dist1 / arc_radius))));

                            // The first station has no point before it to compare with, so it is always added.
                            if (NewCoords.Count == 0 || ((Math.Round(NewCoords[NewCoords.Count - 2], 4) != Math.Round(x, 4)) && (Math.Round(NewCoords[NewCoords.Count - 1], 4) != Math.Round(y, 4))))
                            {
                                NewCoords.Add(x);
                                NewCoords.Add(y);
                                // Distance is the running total at the segment start plus the
                                // distance along the arc, rounded to 2 places.
                                NodeDistances.Add(Math.Round(TotalDist + Dist1, 2));
                            }
                            LastDist = Dist1;
                        }
                    }
                    catch { }
                    // The carry passed to the next segment is the arc length left after the last
                    // station.
                    if (LastDist != 0)
                    {
                        RemDist = Dist - LastDist;
                    }
                    else
                    {
                        if (Math.Round(Dist + RemDist, 2) == Math.Round(interval, 2))
                            RemDist = 0;
                    }
                }
                else
                {
                    RemDist = Dist + RemDist;
                }
            }
            catch
            {
            }

            // Returns the angle from the centre to Pt2 in radians; the caller stores it in slope.
            return Angle2;
        }

        /// <summary>
        /// Arc counterpart used by PolylineSegmentation: the same centre and stepping as
        /// ArcSegmentation, with angles from GetAngleinRadiansOfLine2D and distances rounded to 3
        /// or 4 places.
        /// </summary>
        private static double ArcSegmentation2(double interval, double Level, List<double> Bulge, List<double> NewCoords, List<double> NodeDistances, ref double[] arc_centerpnt, double[] Pt1, double[] Pt2, ref double LastDist, out double Theta1, ref double RemDist, double Angle, ref double Dist, out double arc_radius, out double arc_angle, double TotalDist, int index1)
        {
            double x;
            double y;
            arc_angle = MathFunctions.GetArcAngle(Bulge[index1 / 2]);
            arc_radius = MathFunctions.GetArcRadius(Dist, arc_angle);
            Dist = MathFunctions.GetArcLength(arc_radius, arc_angle);
            arc_centerpnt[0] = Pt1[0] + arc_radius * Math.Cos((Angle + ((Math.PI / 2) - (arc_angle / 2))));
            arc_centerpnt[1] = Pt1[1] + arc_radius * Math.Sin((Angle + ((Math.PI / 2) - (arc_angle / 2))));
            arc_centerpnt[2] = Level;

            // GetAngleinRadiansOfLine2D throws if the centre coincides with Pt1 or Pt2, which can
            // only happen for a zero radius.
            Theta1 = MathFunctions.GetAngleinRadiansOfLine2D(arc_centerpnt, Pt1);
            double Angle2 = MathFunctions.GetAngleinRadiansOfLine2D(arc_centerpnt, Pt2);
            x = 0;
            y = 0;

            try
            {
                if (Math.Round(Dist + RemDist, 3) >= Math.Round(interval, 3))
                {
                    try
                    {
                        LastDist = 0;
                        double StartDist = 0;
                        if (RemDist != 0)
                            StartDist = Math.Round(interval - RemDist, 4);

                        for (double Dist1 = StartDist; Dist1 < Dist; Dist1 = Dist1 + interval)
                        {
                            x = arc_centerpnt[0] + (Math.Abs(arc_radius) * (Math.Cos(Theta1 + (Dist1 / arc_radius))));
                            y = arc_centerpnt[1] + (Math.Abs(arc_radius) * (Math.Sin(Theta1 + (Dist1 / arc_radius))));
                            // When NewCoords holds at most one value there is no earlier point to
                            // compare with, so the station is added straight away.
                            if (NewCoords.Count > 1)
                            {
                                if ((Math.Round(NewCoords[NewCoords.Count - 2], 4) != Math.Round(x, 4)) && (Math.Round(NewCoords[NewCoords.Count - 1], 4) != Math.Round(y, 4)))
                                {
                                    NewCoords.Add(x);
                                    NewCoords.Add(y);
                                    // Distances of later stations are rounded to 3 places; the
                                    // very first station's distance is rounded to 4.
                                    NodeDistances.Add(Math.Round(TotalDist + Dist1, 3));
                                }
                            }
                            else
                            {
                                NewCoords.Add(x);
                                NewCoords.Add(y);
                                NodeDistances.Add(Math.Round(TotalDist + Dist1, 4));
                            }
                            // LastDist remembers the last step tried, whether or not its station
                            // was added.
                            LastDist = Dist1;
                        }
                    }
                    catch { }
                    if (LastDist != 0)
                    {
                        RemDist = Dist - LastDist;
                    }
                    else
                    {
                        if (Math.Round(Dist + RemDist, 2) == Math.Round(interval, 2))
                            RemDist = 0;
                    }
                }
                else
                {
                    RemDist = Dist + RemDist;
                }
            }
            catch
            {
            }

            return Angle2;
        }


        /// <summary>
        /// Resolves one bulged segment into a centre, start and end angles measured from that
        /// centre, and the arc length, which replaces Dist. The angle is made positive here, so the
        /// branch chosen on the bulge sign and index decides the side of the centre and which end
        /// counts as the start. Angle is expected to be the direction of Pt1→Pt2.
        /// </summary>
        public static void BulgetoArc(double Level, List<double> Bulge, ref double[] arc_centerpnt, double[] Pt1, double[] Pt2, ref double StartAngle, ref double EndAngle, double Angle, ref double Dist, ref double arc_radius, ref double arc_angle, int index)
        {
            double BulgeAngle = MathFunctions.GetArcAngle(Bulge[index]);
            // With a positive angle the radius and length come out positive, so the branches below
            // alone place the centre.
            arc_angle = Math.Abs(BulgeAngle);
            arc_radius = MathFunctions.GetArcRadius(Dist, arc_angle);
            Dist = MathFunctions.GetArcLength(arc_radius, arc_angle);

            // Centre on the left of Pt1→Pt2, found from Pt1; the start angle is taken at Pt2 and
            // the end angle at Pt1.
            if (Bulge[index] > 0 && index != 0)
            {
                arc_centerpnt = new double[3] { Pt1[0] + arc_radius * Math.Cos(Angle + ((Math.PI / 2) - (arc_angle / 2))),
                                                Pt1[1] + arc_radius * Math.Sin(Angle + ((Math.PI / 2) - (arc_angle / 2))),
                                                Level};
                StartAngle = MathFunctions.GetAngleinRadiansOfLine2D(arc_centerpnt, Pt2);
                EndAngle = MathFunctions.GetAngleinRadiansOfLine2D(arc_centerpnt, Pt1);
            }
            else if (Bulge[index] < 0 && index == 0)
            {
                arc_centerpnt = new double[3] { Pt1[0] + arc_radius * Math.Cos(Angle + ((Math.PI / 2) - (arc_angle / 2))), 
                                                Pt1[1] + arc_radius * Math.Sin(Angle + ((Math.PI / 2) - (arc_angle / 2))), 
                                                Level};

                StartAngle = MathFunctions.GetAngleinRadiansOfLine2D(arc_centerpnt, Pt2);
                EndAngle = MathFunctions.GetAngleinRadiansOfLine2D(arc_centerpnt, Pt1);
            }
            else
            {
                // Centre on the right of Pt1→Pt2, found from Pt2 with the turn π/2 + θ/2; here the
                // start angle is at Pt1 and the end angle at Pt2. Example chord (0,0)→(10,0), θ =
                // π/2: the centre lands at (5, −5).
                arc_centerpnt = new double[3] { Pt2[0] + arc_radius * Math.Cos(Angle - ((Math.PI / 2) + (arc_angle / 2))), 
                                                Pt2[1] + arc_radius * Math.Sin(Angle - ((Math.PI / 2) + (arc_angle / 2))), 
                                                Level };
                EndAngle = MathFunctions.GetAngleinRadiansOfLine2D(arc_centerpnt, Pt2);
                StartAngle = MathFunctions.GetAngleinRadiansOfLine2D(arc_centerpnt, Pt1);
            }
        }
        
        /// <summary>
        /// Adds one segment's length to the running TotalDist and appends the new total to
        /// NodeDistances. Example chord 10 with bulge 1 adds 5π ≈ 15.708; with bulge 0 it adds 10.
        /// </summary>
        private static void GetCumulativeDistanceForNodes(ref List<double> NodeDistances,
                                                        double[] Pt1, double[] Pt2, double Bulge, ref double TotalDist)
        {
            // Chord rounded to 3 places; for an arc it is turned into the arc length below.
            double Dist = Math.Round(GetDistTwoPts2D(Pt1, Pt2), 3);
            double arc_radius, arc_angle;
            if (Bulge == 0)
            {
                TotalDist += Dist;
                NodeDistances.Add(TotalDist);
            }
            else
            {
                // A negative bulge gives a negative angle and a negative radius whose product is
                // still the positive arc length.
                arc_angle = MathFunctions.GetArcAngle(Bulge);
                arc_radius = MathFunctions.GetArcRadius(Dist, arc_angle);
                Dist = MathFunctions.GetArcLength(arc_radius, arc_angle);
                // The total is rounded to 3 places before and after the arc length is added.
                TotalDist = Math.Round(TotalDist, 3);
                TotalDist += Math.Round(Dist, 3);
                NodeDistances.Add(Math.Round(TotalDist, 3));
            }
        }

        /// <summary>
        /// Calculates the Arc Length of the 2D Polyline with given arc Radius and Angle.
        /// </summary>
        /// <param name="arc_radius"></param>
        /// <param name="arc_angle"></param>
        /// <returns></returns>
        public static double GetArcLength(double arc_radius, double arc_angle)
        {
            // r · θ with θ in radians; the sign follows the inputs, so a negative angle with a
            // negative radius still gives a positive length.
            double Length = 0;
            Length = (arc_radius * arc_angle);

            return Length;
        }

        /// <summary>
        /// Calculates the Arc Radius of the 2D Polyline with given arc Angles
        /// </summary>
        /// <param name="StraightDistance"></param>
        /// <param name="arc_angle"></param>
        /// <returns></returns>
        public static double GetArcRadius(double StraightDistance, double arc_angle)
        {
            // Evaluates left to right as (S / 2) · 1 / sin(θ/2), i.e. chord over 2·sin(θ/2).
            // Example chord 10, θ = π/2: 5 / 0.7071 ≈ 7.071. θ = 0 divides by zero and gives an
            // infinite radius.
            return (StraightDistance) / 2 * (1) / Math.Sin(arc_angle / 2);
        }

        /// <summary>
        /// Calculate the Arc Angle of the 2D Polyline with given Bulge.
        /// </summary>
        /// <param name="dBulge"></param>
        /// <returns></returns>
        public static double GetArcAngle(double dBulge)
        {
            // A bulge is the tangent of a quarter of the included angle, so the angle is
            // 4·atan(bulge): bulge 1 gives π (a half circle), bulge 0 gives 0, and a negative
            // bulge gives a negative angle.
            return 4 * Math.Atan(dBulge);
        }

        /// <summary>
        /// Area-weighted centroid: CPolygonShape cuts the outline into triangles, and each
        /// triangle's centroid is weighted by its area. Example 4×2 rectangle cut into
        /// (0,0),(4,0),(4,2) and (0,0),(4,2),(0,2): centroids (8/3, 2/3) and (4/3, 4/3), each
        /// weighted by area 4, average to (2, 1).
        /// </summary>
        public static double[] GetCentroidOfPolyline(double[] Coords2D)
        {
            double[] retPnt = new double[3];           
            List<CPoint2D> lCPoint2D = new List<CPoint2D>();
          
            // Builds points from X,Y pairs; the bound Length − 1 leaves out a trailing odd value.
            for (int i = 0; i < Coords2D.Length - 1; i+=2)
            {
                lCPoint2D.Add(new CPoint2D(Coords2D[i], Coords2D[i + 1]));
            }

            // CutEar splits the outline into pieces that are read back through NumberOfPolygons
            // and Polygons(a).
            CPolygonShape aCPolygonShape = new CPolygonShape(lCPoint2D.ToArray());
            aCPolygonShape.CutEar();

            double TotCentroidXArea = 0;
            double TotCentroidYArea = 0;
            double TotArea = 0;

            double XCoord = 0;
            double YCoord = 0;

            for (int a = 0; a < aCPolygonShape.NumberOfPolygons; a++)
            {
                // Only the first three vertices of each piece are read below, so each piece is
                // taken as a triangle.
                int NPoly = aCPolygonShape.Polygons(a).Length;

                double[] poly1 = new double[2] {aCPolygonShape.Polygons(a)[0].X,
                                              aCPolygonShape.Polygons(a)[0].Y};

                double[] poly2 = new double[2] {aCPolygonShape.Polygons(a)[1].X,
                                              aCPolygonShape.Polygons(a)[1].Y};

                double[] poly3 = new double[2] {aCPolygonShape.Polygons(a)[2].X,
                                              aCPolygonShape.Polygons(a)[2].Y};

                // Each triangle's centroid counts in proportion to its area, so larger triangles
                // pull the result further.
                double TriangleArea = GetAreaofTriangle(poly1, poly2, poly3);
                retPnt = CentriodOfTriangle(poly1, poly2, poly3);

                TotCentroidXArea += TriangleArea * retPnt[0];
                TotCentroidYArea += TriangleArea * retPnt[1];
                TotArea += TriangleArea;
            }

            // With zero total area, e.g. no pieces or collinear input, both divisions give NaN.
            XCoord = TotCentroidXArea / TotArea;
            YCoord = TotCentroidYArea / TotArea;
            return new double[2] { XCoord, YCoord };
        }
  
        /// <summary>
        /// Mean of the three X and the three Y values; the third entry of the result stays 0.
        /// </summary>
        public static double[] CentriodOfTriangle(double[] p1, double[] p2, double[] p3)
        {
            double[] point = new double[3];
            point[0] = (p1[0] + p2[0] + p3[0]) / 3;
            point[1] = (p1[1] + p2[1] + p3[1]) / 3;
            return point;
        }

        /// <summary>
        /// Both points need three entries. Example (0,0,0) to (1,2,2): √(1 + 4 + 4) = 3.
        /// </summary>
        public static double GetDistanceBetweenTwo3DPoints(double[] p1, double[] p2)
        {
            return Math.Sqrt(Math.Pow(p1[0] - p2[0], 2) + Math.Pow(p1[1] - p2[1], 2) + Math.Pow(p1[2] - p2[2], 2));
        }

        /// <summary>
        /// Looks up the surface height at cPoint's X,Y and writes it into cPoint[2]. Triangles are
        /// scanned in list order; one with zero plan area (to 4 places) or with any plan side
        /// longer than ConvexRadius is skipped. An exact vertex match copies that vertex's Z;
        /// otherwise the first containing triangle gives Z from its plane.
        /// </summary>
        public static bool GetPlaneInnerPoint(ref double[] cPoint, List<Triangle> triangles, double ConvexRadius)
        {
            bool InsidePoint = false;
            double[] p1 = null, p2, p3, PlaneEqns;     
                
            foreach (Triangle triangle in triangles)
            {
                p1 = new double[3] { triangle.Vertex1.X, triangle.Vertex1.Y, triangle.Vertex1.Z };
                p2 = new double[3] { triangle.Vertex2.X, triangle.Vertex2.Y, triangle.Vertex2.Z };
                p3 = new double[3] { triangle.Vertex3.X, triangle.Vertex3.Y, triangle.Vertex3.Z };

                // Side lengths are measured in plan; one side over ConvexRadius excludes the whole
                // triangle.
                if (Math.Round(GetAreaofTriangle(p1, p2, p3), 4) > 0)
                    if ((GetDistTwoPts2D(p1, p2) <= ConvexRadius) && (GetDistTwoPts2D(p2, p3) <= ConvexRadius) && (GetDistTwoPts2D(p1, p3) <= ConvexRadius))
                        if ((p1[0] == cPoint[0]) && (p1[1] == cPoint[1]))
                        {
                            // Exact X,Y equality with a vertex, without tolerance, copies that
                            // vertex's Z and ends the scan.
                            cPoint[2] = p1[2];
                            InsidePoint = true;
                            break;
                        }
                        else if (p2[0] == cPoint[0] && p2[1] == cPoint[1])
                        {
                            cPoint[2] = p2[2];
                            InsidePoint = true;
                            break;
                        }
                        else if ((p3[0] == cPoint[0]) && (p3[1] == cPoint[1]))
                        {
                            cPoint[2] = p3[2];
                            InsidePoint = true;
                            break;
                        }
                        else if (InsidePoint = PointInsideTriangle(p1, p2, p3, cPoint))
                        {
                            // The point lies inside this triangle in plan, so its Z is read from
                            // the triangle's plane.
                            PlaneEqns = GetParametersOfPlane3D(p1, p2, p3);
                            // The plane Ax + By + Cz + D = 0 solved for z: z = −(D + A·x + B·y)/C.
                            // Example plane z = 5, i.e. (0, 0, 1, −5): z = 5 at any X and Y.
                            cPoint[2] = -(PlaneEqns[3] + PlaneEqns[0] * cPoint[0] + PlaneEqns[1] * cPoint[1]) / (PlaneEqns[2]);
                            // Only a NaN result lets the scan go on to later triangles.
                            if ((cPoint[2]).ToString() != "NaN")
                            {
                                break;
                            }
                        }
            }
            // True on a vertex match, otherwise the value of the most recent PointInsideTriangle
            // call. When no triangle qualifies cPoint keeps its Z.
            return InsidePoint;
        }

        /// <summary>
        /// Area test: A1 is twice the triangle's area, and the point is inside or on an edge when
        /// the doubled areas of the three triangles it forms with the sides add up to A1, to 6
        /// decimals. Example triangle (0,0),(4,0),(0,4): A1 = 16; P (1,1) gives 4 + 8 + 4 = 16,
        /// inside; P (4,4) gives 16 + 16 + 16 = 48, outside.
        /// </summary>
        public static bool PointInsideTriangle(double[] p1, double[] p2, double[] p3, double[] P)
        {
            double A1, A2, A3, A4;
            A1 = Math.Round(Math.Abs((p1[0] - p2[0]) * (p1[1] - p3[1]) - (p1[1] - p2[1]) * (p1[0] - p3[0])), 6);

            A2 = Math.Abs((P[0] - p1[0]) * (P[1] - p2[1]) - (P[1] - p1[1]) * (P[0] - p2[0]));
            A3 = Math.Abs((P[0] - p2[0]) * (P[1] - p3[1]) - (P[1] - p2[1]) * (P[0] - p3[0]));
            A4 = Math.Abs((P[0] - p3[0]) * (P[1] - p1[1]) - (P[1] - p3[1]) * (P[0] - p1[0]));
            double C1 = Math.Round(A2 + A3 + A4, 3);
            // Equality at 6 decimals is the tolerance; a point just outside adds a sliver of area
            // and fails.
            if (Math.Round(A2 + A3 + A4,6) == Math.Round(A1, 6))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Ray count: a horizontal segment from the point out to X + 10^10 is intersected with
        /// every edge, and an odd number of hits means inside. Is3D steps over X,Y,Z triples; only
        /// X and Y are used.
        /// </summary>
        public static bool PointInsidePolygon_OLD(double[] Coordinates, double[] ChkPoint, bool Is3D)
        {

            int icount = 2;
            if (Is3D) icount = 3;

            double[] LinePoint1 = new double[2], LinePoint2 = new double[2], P1, P2;
            int count = 0;
            double[] intPoint = null;

            LinePoint1[0] = ChkPoint[0];
            LinePoint1[1] = ChkPoint[1];
            // The ray ends at X + 10^10, so only an outline reaching farther right than that could
            // extend past it.
            LinePoint2[0] = ChkPoint[0] + 10000000000;
            LinePoint2[1] = ChkPoint[1];
            P1 = new double[2];
            P2 = new double[2];


            intPoint = null;
            int icords = Coordinates.Length;
            // A closing vertex that repeats the first is dropped, so the closing edge is not
            // tested twice.
            if (Coordinates[0] == Coordinates[icords - icount] && Coordinates[1] == Coordinates[icords - icount + 1])
            { icords = icords - icount; }

            // Edge i joins vertex i to the one before it; at i = 0 the one before is the last kept
            // vertex, which closes the ring.
            for (int i = 0; ((i <= icords - icount)); i = i + icount)
            {
                if (i == 0)
                {
                    P1[0] = Coordinates[i];
                    P1[1] = Coordinates[i + 1];
                    P2[0] = Coordinates[icords - icount];
                    P2[1] = Coordinates[icords - icount + 1];
                }
                else
                {
                    P1[0] = Coordinates[i];
                    P1[1] = Coordinates[i + 1];
                    P2[0] = Coordinates[i - icount];
                    P2[1] = Coordinates[i - icount + 1];
                }
                // Any hit on the ray counts, end points included.
                intPoint = GetIntersectPointTwoLines2D(LinePoint1, LinePoint2, P1, P2, false);
                if ((intPoint != null)) count += 1;
            }
            // Example square 0..2 and point (1,1): the ray meets only the right edge, one hit,
            // inside.
            if (count % 2 == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Same ray count as PointInsidePolygon_OLD, with the point and every vertex rounded to 4
        /// places and the closing repeat judged on rounded values.
        /// </summary>
        public static bool PointInsidePolygon(double[] Coordinates, double[] ChkPoint, bool Is3D)
        {
            
            int icount = 2;
            if (Is3D) icount = 3;

            double[] LinePoint1 = new double[2], LinePoint2 = new double[2], P1, P2;
            int count = 0;
            double[] intPoint = null;

            LinePoint1[0] = Math.Round(ChkPoint[0], 4);
            LinePoint1[1] = Math.Round(ChkPoint[1], 4);
            // The far end of the ray is built from the unrounded point.
            LinePoint2[0] = ChkPoint[0] + 10000000000;
            LinePoint2[1] = ChkPoint[1];
            P1 = new double[2];
            P2 = new double[2];

            count = 0;
            intPoint = null;
            int icords = Coordinates.Length;
            // The closing-repeat test compares rounded values, so a closing point that differs
            // only beyond 4 decimals is dropped too.
            if (Math.Round(Coordinates[0], 4) == Math.Round(Coordinates[icords - icount], 4) && Math.Round(Coordinates[1], 4) == Math.Round(Coordinates[icords - icount + 1], 4))
            { icords = icords - icount; }

            for (int i = 0; ((i <= icords - icount)); i = i + icount)
            {
                if (i == 0)
                {
                    P1[0] = Math.Round(Coordinates[i], 4);
                    P1[1] = Math.Round(Coordinates[i + 1], 4);
                    P2[0] = Math.Round(Coordinates[icords - icount], 4);
                    P2[1] = Math.Round(Coordinates[icords - icount + 1], 4);
                }
                else
                {
                    P1[0] = Math.Round(Coordinates[i], 4);
                    P1[1] = Math.Round(Coordinates[i + 1], 4);
                    P2[0] = Math.Round(Coordinates[i - icount], 4);
                    P2[1] = Math.Round(Coordinates[i - icount + 1], 4);
                }
                intPoint = GetIntersectPointTwoLines2D((double[])LinePoint1.Clone(), (double[])LinePoint2.Clone(), (double[])P1.Clone(), (double[])P2.Clone(), false);
                if ((intPoint != null)) count += 1;
            }
            if (count % 2 == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Get the Plane Parameters (Ax+By+Cz+D=0) of given 3 Points.
        /// Return Values starts form 'A' paramter then 'B' then 'C' then 'D' Index 0 to 3
        /// </summary>
        /// <param name="p1">Point 1 (x,y,z)</param>
        /// <param name="p2">Point 2 (x,y,z)</param>
        /// <param name="p3">Point 3(x,y,z)</param>
        /// <returns></returns>
        public static double[] GetParametersOfPlane3D(double[] p1, double[] p2, double[] p3)
        {
            // A, B and C are the cross product (p2 − p1) × (p3 − p1) written out, and D = −(A·x1 +
            // B·y1 + C·z1) written out. Example (0,0,0),(1,0,0),(0,1,0): A = 0, B = 0, C = 1, D =
            // 0, the plane z = 0. Collinear points give all zeros.
            double[] coords = new double[4];
            double x1 = 0;
            double y1 = 0;
            double z1 = 0;
            double x2 = 0;
            double y2 = 0;
            double z2 = 0;
            double x3 = 0;
            double y3 = 0;
            double z3 = 0;

            x1 = p1[0];
            y1 = p1[1];
            z1 = p1[2];
            x2 = p2[0];
            y2 = p2[1];
            z2 = p2[2];
            x3 = p3[0];
            y3 = p3[1];
            z3 = p3[2];

            coords[0] = (y2 * z3) - (y2 * z1) - (y1 * z3) - (y3 * z2) + (y1 * z2) + (y3 * z1);
            coords[1] = (z2 * x3) - z2 * x1 - z1 * x3 - z3 * x2 + z1 * x2 + z3 * x1;
            coords[2] = (x2 * y3) - x2 * y1 - x1 * y3 - x3 * y2 + x1 * y2 + x3 * y1;
            coords[3] = -x1 * y2 * z3 + x1 * y2 * z1 + x1 * y1 * z3 + x1 * y3 * z2 - x1 * y1 * z2 - x1 * y3 * z1
                        - y1 * z2 * x3 + y1 * z2 * x1 + y1 * z1 * x3 + y1 * z3 * x2 - y1 * z1 * x2 - y1 * z3 * x1
                        - z1 * x2 * y3 + z1 * x2 * y1 + z1 * x1 * y3 + z1 * y2 * x3 - z1 * x1 * y2 - z1 * x3 * y1;

            return coords;
        }

        /// <summary>
        /// Linear interpolation between p1 and p2: Fraction 0 gives p1, 1 gives p2 and 0.25 the
        /// point a quarter of the way from p1. The divisor m + n is 1 up to rounding. All three
        /// coordinates are read, so both points need Z.
        /// </summary>
        public static double[] GetPointDividing_TwoPoints_in_MN_Ratio3D(double[] p1, double[] p2, double Fraction)
        {
            double m = 0;
            double n = 0;
            m = Fraction;
            n = 1 - m;
            return new double[3] { (m * p2[0] + n * p1[0]) / (m + n), (m * p2[1] + n * p1[1]) / (m + n), (m * p2[2] + n * p1[2]) / (m + n) };
        }

        /// <summary>
        /// Gives IntPoint, a point known to lie on Point1→Point2 in plan, the Z found by
        /// interpolating along that segment. The fraction is taken on X if IntPoint lies strictly
        /// between the ends' X values, else on Y, else on Z, and otherwise IntPoint is returned as
        /// it is.
        /// </summary>
        public static double[] GetInterSected3DPoint(double[] Point1, double[] Point2, double[] IntPoint)
        {
            double Fraction = 0;
            double[] Point = null;

            // Match with Point1 in plan to 4 decimals: IntPoint takes Point1's Z in place and is
            // itself returned.
            if ((Math.Round(IntPoint[0], 4) - Math.Round(Point1[0], 4)) == 0 && (Math.Round(IntPoint[1], 4) - Math.Round(Point1[1], 4)) == 0)
            {
                IntPoint[2] = Point1[2];
                return IntPoint;
            }
            else if ((Math.Round(IntPoint[0], 4) - Math.Round(Point2[0], 4)) == 0 && (Math.Round(IntPoint[1], 4) - Math.Round(Point2[1], 4)) == 0)
            {
                IntPoint[2] = Point2[2];
                return IntPoint;
            }
            else
            {
                //X coordinate or Y coordinate should not be equal
                if (((Math.Round(IntPoint[0], 4) - Math.Round(Point1[0], 4)) != 0 &&
                     ((Math.Round(Point1[0], 4) < Math.Round(IntPoint[0], 4)) && (Math.Round(IntPoint[0], 4) < Math.Round(Point2[0], 4))
                       || (Math.Round(Point2[0], 4) < Math.Round(IntPoint[0], 4)) && (Math.Round(IntPoint[0], 4) < Math.Round(Point1[0], 4)))))
                {
                    // IntPoint between the ends with X increasing: the fraction is measured back
                    // from Point2. Example Point1 X 0 Z 10, Point2 X 10 Z 20, IntPoint X 4:
                    // Fraction = 6/10 = 0.6, giving X 4 and Z 14.
                    if ((Math.Round(Point1[0], 4) < Math.Round(IntPoint[0], 4)) && (Math.Round(IntPoint[0], 4) < Math.Round(Point2[0], 4)))
                    {
                        Fraction = (Math.Round(Point2[0], 4) - Math.Round(IntPoint[0], 4)) / (Math.Round(Point2[0], 4) - Math.Round(Point1[0], 4));
                        Point = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point2, Point1, Fraction);

                    }
                    else
                    {
                        // X decreasing from Point1 to Point2: the fraction is measured back from
                        // Point1 instead.
                        Fraction = (Math.Round(Point1[0], 4) - Math.Round(IntPoint[0], 4)) / (Math.Round(Point1[0], 4) - Math.Round(Point2[0], 4));
                        Point = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point1, Point2, Fraction);
                    }
                }

                else if (((Math.Round(IntPoint[1], 4) - Math.Round(Point1[1], 4)) != 0 &&
                    ((Math.Round(Point1[1], 4) < IntPoint[1]) && (Math.Round(IntPoint[1], 4) < Math.Round(Point2[1], 4))
                    || (Math.Round(Point2[1], 4) < Math.Round(IntPoint[1], 4)) && (Math.Round(IntPoint[1], 4) < Math.Round(Point1[1], 4)))))
                {
                    // X was not strictly between the ends, e.g. a segment running along Y, so Y is
                    // used in the same way.
                    if ((Math.Round(Point1[1], 4) < Math.Round(IntPoint[1], 4)) && (Math.Round(IntPoint[1], 4) < Math.Round(Point2[1], 4)))
                    {
                        Fraction = (Math.Round(Point2[1], 4) - Math.Round(IntPoint[1], 4)) / (Math.Round(Point2[1], 4) - Math.Round(Point1[1], 4));
                        Point = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point2, Point1, Fraction);

                    }
                    else
                    {
                        Fraction = (Math.Round(Point1[1], 4) - Math.Round(IntPoint[1], 4)) / (Math.Round(Point1[1], 4) - Math.Round(Point2[1], 4));
                        Point = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point1, Point2, Fraction);
                    }
                }

                else if (((Math.Round(IntPoint[2], 4) - Math.Round(Point1[2], 4)) != 0 &&
                    ((Math.Round(Point1[2], 4) < Math.Round(IntPoint[2], 4)) && (Math.Round(IntPoint[2], 4) < Math.Round(Point2[2], 4))
                    || (Math.Round(Point2[2], 4) < Math.Round(IntPoint[2], 4)) && (Math.Round(IntPoint[2], 4) < Math.Round(Point1[2], 4)))))
                {
                    // Third choice, used when neither X nor Y lies strictly between the ends:
                    // interpolation on Z itself.
                    if (((Math.Round(Point1[2], 4) < Math.Round(IntPoint[2], 4)) && (Math.Round(IntPoint[2], 4) < Math.Round(Point2[2], 4)))
                         || ((Math.Round(Point2[2], 4) < Math.Round(IntPoint[2], 4)) && (Math.Round(IntPoint[2], 4) < Math.Round(Point1[2], 4))))
                    {
                        if ((Math.Round(Point1[2], 4) < Math.Round(IntPoint[2], 4)) && (Math.Round(IntPoint[2], 4) < Math.Round(Point2[2], 4)))
                        {
                            Fraction = (Math.Round(Point2[2], 4) - Math.Round(IntPoint[2], 4)) / (Math.Round(Point2[2], 4) - Math.Round(Point1[2], 4));
                            Point = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point2, Point1, Fraction);

                        }
                        else
                        {
                            Fraction = (Math.Round(Point1[2], 4) - Math.Round(IntPoint[2], 4)) / (Math.Round(Point1[2], 4) - Math.Round(Point2[2], 4));
                            Point = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point1, Point2, Fraction);
                        }
                    }
                }
                else
                    Point = IntPoint;


                // In the interpolated cases the result is a new array; IntPoint is returned only
                // in the other cases.
                return Point;
            }
        }

        /// <summary>
        /// Intersects two 3D segments through their vertical profiles: first in the X–Z plane, and
        /// if that finds nothing, in the Y–Z plane. The Z of the crossing then places the point on
        /// Point3→Point4 by interpolating on Z. Returns null when neither profile crosses.
        /// </summary>
        public static double[] GetInterSectedPointinXYZPlane(double[] Point1, double[] Point2, double[] Point3, double[] Point4)
        {

            double[] P1 = new double[3], P2 = new double[3], P3 = new double[3], P4 = new double[3], IntPoint = null, IntPoint1 = null, RequiredPoint = null, ReturnPnt = new double[3];
            // Profile in the X–Z plane: each point becomes (X, Z).
            P1[0] = Point1[0];
            P1[1] = Point1[2];
            P2[0] = Point2[0];
            P2[1] = Point2[2];
            P3[0] = Point3[0];
            P3[1] = Point3[2];
            P4[0] = Point4[0];
            P4[1] = Point4[2];

            IntPoint = GetIntersectPointTwoLines2D(P1, P2, P3, P4, false);

            // Profile in the Y–Z plane; its result is used only when the X–Z profile gives no
            // crossing.
            P1[0] = Point1[1];
            P1[1] = Point1[2];
            P2[0] = Point2[1];
            P2[1] = Point2[2];
            P3[0] = Point3[1];
            P3[1] = Point3[2];
            P4[0] = Point4[1];
            P4[1] = Point4[2];

            IntPoint1 = GetIntersectPointTwoLines2D(P1, P2, P3, P4, false);

            // Holds the crossing's Z, which is entry 1 of a profile point.
            Double YCoord = 0;
            Double Fraction = 0;
            if (IntPoint != null || IntPoint1 != null)
            {
                if (IntPoint != null)
                    YCoord = IntPoint[1];
                else
                    YCoord = IntPoint1[1];

                // Crossing Z strictly between Point3's and Point4's with Z rising: interpolate
                // back from Point4. Example Z 10 to 20 with crossing at 12: Fraction = 8/10 = 0.8
                // from Point4, the point 0.2 of the way from Point3.
                if (Math.Round(Point3[2], 4) < Math.Round(YCoord, 4) && Math.Round(YCoord, 4) < Math.Round(Point4[2], 4))
                {
                    Fraction = (Math.Round(Point4[2], 4) - Math.Round(YCoord, 4)) / (Math.Round(Point4[2], 4) - Math.Round(Point3[2], 4));
                    ReturnPnt = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point4, Point3, Fraction);
                }
                else
                {
                    // Otherwise the fraction is measured from Point3 toward Point4.
                    Fraction = (Math.Round(Point3[2], 4) - Math.Round(YCoord, 4)) / (Math.Round(Point3[2], 4) - Math.Round(Point4[2], 4));
                    ReturnPnt = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point3, Point4, Fraction);

                }
                RequiredPoint = ReturnPnt;
            }
            else
            {
                RequiredPoint = null;
            }

            return RequiredPoint;
        }

        /// <summary>
        /// Shoelace sum over X,Y pairs with the last vertex wrapping to the first; the absolute
        /// value makes the result independent of winding. Example square (0,0),(2,0),(2,2),(0,2):
        /// terms 0, 4, 4, 0 sum to 8, area 4.
        /// </summary>
        public static double GetAreaOfPolygon2D(double[] Coordinates)
        {
            double areaValue = 0;

            for (int j = 0; j < Coordinates.Length - 1; j += 2)
            {
                // The last vertex pairs with the first. A closing vertex that repeats the first
                // adds a zero term and leaves the area unchanged.
                if (j != Coordinates.Length - 2)
                    areaValue = areaValue + (Coordinates[j] * Coordinates[j + 3] - Coordinates[j + 1] * Coordinates[j + 2]);
                else
                    areaValue = areaValue + (Coordinates[j] * Coordinates[1] - Coordinates[j + 1] * Coordinates[0]);
            }
            return Math.Abs(areaValue) / 2;
        }

        /// <summary>
        /// Same shoelace sum without the absolute value: a positive signed area is counterclockwise
        /// with Y up. The square above gives +4 and true; the same square listed in reverse gives
        /// −4 and false.
        /// </summary>
        public static bool Is2DPolygoninCCW(double[] Coordinates)
        {
            bool isCCW = false;
            double dirVal = 0;
            double dir = 0;

            for (int i = 0; i < Coordinates.Length - 1; i += 2)
            {
                if (i != Coordinates.Length - 2)
                    dir = dir + (Coordinates[i] * Coordinates[i + 3] - Coordinates[i + 1] * Coordinates[i + 2]);
                else
                    dir = dir + (Coordinates[i] * Coordinates[1] - Coordinates[i + 1] * Coordinates[0]);
            }

            dirVal = dir / 2;

            // Zero signed area, e.g. collinear or empty input, counts as not counterclockwise.
            if (dirVal > 0)
                isCCW = true;

            return isCCW;
        }

        /// <summary>
        /// Estimates cut and fill between an existing surface and a new one by walking the new
        /// triangles. For each vertex the existing height below is found with GetPlaneInnerPoint,
        /// and the triangle's plan area times the mean height difference gives a prism volume.
        /// Triangles wholly above the existing ground add to FillVolume and wholly below to
        /// CutVolume; mixed ones are split at the crossings.
        /// </summary>
        public static void GetVolumebetweenTwoTerrains(ref List<Triangle> ExistingTriangles, ref List<Triangle> NewTriangles, double ScanRadius, out double CutVolume, out double FillVolume)
        {
            double SideLengthSum = 0;
            double ExitsL1 = 0, ExitsL2 = 0, ExitsL3 = 0, Area = 0, Volume = 0;
            double[] NPVertex1 = new double[3], NPVertex2 = new double[3], NPVertex3 = new double[3], 
                      EPVertex1 = new double[3], EPVertex2 = new double[3], EPVertex3 = new double[3];
            CutVolume = 0;
            FillVolume = 0;

            foreach (Triangle triangle in NewTriangles)
            {
                // Differences start at 0, so a vertex with no existing surface beneath it adds no
                // height.
                ExitsL1 = ExitsL2 = ExitsL3 = 0;
                NPVertex1[0] = triangle.Vertex1.X;
                NPVertex1[1] = triangle.Vertex1.Y;
                NPVertex1[2] = triangle.Vertex1.Z;
                EPVertex1[0] = NPVertex1[0];
                EPVertex1[1] = NPVertex1[1];
                EPVertex1[2] = NPVertex1[2];
           
                // EPVertex1 starts as a copy of the new vertex, and the lookup overwrites its Z
                // with the existing surface's. With no hit it keeps the new Z and passes both the
                // above and the below test.
                if (MathFunctions.GetPlaneInnerPoint(ref EPVertex1, ExistingTriangles, ScanRadius))
                {
                    // Existing minus new, so the difference is negative where the new surface is
                    // higher.
                    ExitsL1 = Math.Round((EPVertex1[2] - NPVertex1[2]), 3);
                }

                NPVertex2[0] = triangle.Vertex2.X;
                NPVertex2[1] = triangle.Vertex2.Y;
                NPVertex2[2] = triangle.Vertex2.Z;
                EPVertex2[0] = NPVertex2[0];
                EPVertex2[1] = NPVertex2[1];
                EPVertex2[2] = NPVertex2[2];
                if (MathFunctions.GetPlaneInnerPoint(ref EPVertex2, ExistingTriangles, ScanRadius))
                {
                    ExitsL2 = Math.Round((EPVertex2[2] - NPVertex2[2]), 3);
                }

                NPVertex3[0] = triangle.Vertex3.X;
                NPVertex3[1] = triangle.Vertex3.Y;
                NPVertex3[2] = triangle.Vertex3.Z;
                EPVertex3[0] = NPVertex3[0];
                EPVertex3[1] = NPVertex3[1];
                EPVertex3[2] = NPVertex3[2];
                if (MathFunctions.GetPlaneInnerPoint(ref EPVertex3, ExistingTriangles, ScanRadius))
                {
                    ExitsL3 = Math.Round((EPVertex3[2] - NPVertex3[2]), 3);
                }

                // Plan area of the new triangle rounded to 3 places; the volume treats the
                // triangle as a prism of mean height.
                Area = Math.Round(MathFunctions.GetAreaofTriangle(NPVertex1, NPVertex2, NPVertex3), 3);

                if ((Math.Round(NPVertex1[2], 3) >= Math.Round(EPVertex1[2], 3)) && (Math.Round(NPVertex2[2], 3) >= Math.Round(EPVertex2[2], 3)) && (Math.Round(NPVertex3[2], 3) >= Math.Round(EPVertex3[2], 3)))
                {
                    // Fill: the new surface is at or above the existing one at all three vertices,
                    // so the differences are at most 0 and the sign flip makes the volume
                    // positive. Example area 6 with differences −1, −2, −3: 6 · 6 / 3 = 12.
                    Volume = Area * -1 * (ExitsL1 + ExitsL2 + ExitsL3) / 3;
                    if ((Volume).ToString() != "NaN")
                        FillVolume = FillVolume + Math.Round(Volume, 3);
                }
                else if ((Math.Round(NPVertex1[2], 3) <= Math.Round(EPVertex1[2], 3)) && (Math.Round(NPVertex2[2], 3) <= Math.Round(EPVertex2[2], 3)) && (Math.Round(NPVertex3[2], 3) <= Math.Round(EPVertex3[2], 3)))
                {
                    // Cut: the new surface is at or below the existing one at all three vertices,
                    // so the differences are at least 0.
                    Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 3;
                    if ((Volume).ToString() != "NaN")
                        CutVolume = CutVolume + Math.Round(Volume, 3);
                }
                else
                {
                    // Mixed triangle: each edge's crossing of the two surfaces is looked up. The
                    // two edges that cross share an isolated vertex; the triangle is split into a
                    // corner triangle around that vertex and a quadrilateral for the rest.
                    double[] NV1, NV2, NV3;
                    NV1 = MathFunctions.GetInterSectedPointinXYZPlane(NPVertex1, NPVertex2, EPVertex1, EPVertex2);
                    NV2 = MathFunctions.GetInterSectedPointinXYZPlane(NPVertex2, NPVertex3, EPVertex2, EPVertex3);
                    NV3 = MathFunctions.GetInterSectedPointinXYZPlane(NPVertex3, NPVertex1, EPVertex3, EPVertex1);
                    if (NV1 != null && NV2 != null)
                    {
                        // Edges 1–2 and 2–3 cross, so vertex 2 is the isolated corner; the corner
                        // runs from the crossing on edge 1–2 through the existing point at vertex
                        // 2 to the crossing on edge 2–3.
                        Area = Math.Round(MathFunctions.GetAreaofTriangle(NV1, EPVertex2, NV2), 3);
                        ExitsL1 = 0;
                        ExitsL2 = 0;
                        // The existing and new points at a vertex share X and Y, so their 3D
                        // distance is the absolute height difference. Over 3 it is the mean of
                        // that height and two zero heights at the crossings.
                        ExitsL3 = Math.Round(MathFunctions.GetDistanceBetweenTwo3DPoints(NPVertex2, EPVertex2), 3);

                        if (NPVertex2[2] >= EPVertex2[2])
                        {
                            Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 3;
                            if ((Volume).ToString() != "NaN")
                                FillVolume = FillVolume + Math.Round(Volume, 3);
                        }
                        else if (NPVertex2[2] <= EPVertex2[2])
                        {
                            Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 3;
                            if ((Volume).ToString() != "NaN")
                                CutVolume = CutVolume + Math.Round(Volume, 3);
                        }

                        // Quadrilateral for the rest in plan: existing vertex 1, the two
                        // crossings, existing vertex 3.
                        double[] Pts = new double[8] { EPVertex1[0], EPVertex1[1], NV1[0], NV1[1], NV2[0], NV2[1], EPVertex3[0], EPVertex3[1] };
                        Area = Math.Round(MathFunctions.GetAreaOfPolygon2D(Pts), 3);
                        ExitsL1 = 0;
                        ExitsL2 = Math.Round(MathFunctions.GetDistanceBetweenTwo3DPoints(EPVertex1, NPVertex1), 3);
                        ExitsL3 = Math.Round(MathFunctions.GetDistanceBetweenTwo3DPoints(EPVertex3, NPVertex3), 3);

                        if (Math.Round(NPVertex2[2], 3) >= Math.Round(EPVertex2[2], 3))
                        {
                            // The quadrilateral lies on the other side of the crossings from the
                            // isolated vertex, so it goes to the opposite total. Four corners, two
                            // of them at zero height on the crossings, so the two heights are
                            // summed over 4.
                            Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 4;
                            if ((Volume).ToString() != "NaN")
                                CutVolume = CutVolume + Math.Round(Volume, 3);
                        }
                        else if (Math.Round(NPVertex2[2], 3) <= Math.Round(EPVertex2[2], 3))
                        {
                            Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 4;
                            if ((Volume).ToString() != "NaN")
                                FillVolume = FillVolume + Math.Round(Volume, 3);
                        }

                    }
                    // Edges 2–3 and 3–1 cross, so vertex 3 is the isolated corner; the same split
                    // is applied around it.
                    if (NV2 != null && NV3 != null)
                    {
                        Area = Math.Round(MathFunctions.GetAreaofTriangle(NV3, EPVertex3, NV2), 3);
                        ExitsL1 = 0;
                        ExitsL2 = 0;
                        ExitsL3 = Math.Round(MathFunctions.GetDistanceBetweenTwo3DPoints(NPVertex3, EPVertex3), 3);

                        if (Math.Round(NPVertex3[2], 3) >= Math.Round(EPVertex3[2], 3))
                        {
                            Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 3;
                            if ((Volume).ToString() != "NaN")
                                FillVolume = FillVolume + Math.Round(Volume, 3);
                        }
                        else if (Math.Round(NPVertex3[2], 3) <= Math.Round(EPVertex3[2], 3))
                        {
                            Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 3;
                            if ((Volume).ToString() != "NaN")
                                CutVolume = CutVolume + Math.Round(Volume, 3);
                        }

                        double[] Pts = new double[8] { EPVertex1[0], EPVertex1[1], NV3[0], NV3[1], NV2[0], NV2[1], EPVertex2[0], EPVertex2[1] };
                        Area = Math.Round(MathFunctions.GetAreaOfPolygon2D(Pts), 3);
                        ExitsL1 = 0;
                        ExitsL2 = Math.Round(MathFunctions.GetDistanceBetweenTwo3DPoints(EPVertex1, NPVertex1), 3);
                        ExitsL3 = Math.Round(MathFunctions.GetDistanceBetweenTwo3DPoints(EPVertex2, NPVertex2), 3);

                        if (Math.Round(NPVertex3[2], 3) >= Math.Round(EPVertex3[2], 3))
                        {
                            Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 4;
                            if ((Volume).ToString() != "NaN")
                                CutVolume = CutVolume + Math.Round(Volume, 3);
                        }
                        else if (Math.Round(NPVertex3[2], 3) <= Math.Round(EPVertex3[2], 3))
                        {
                            Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 4;
                            if ((Volume).ToString() != "NaN")
                                FillVolume = FillVolume + Math.Round(Volume, 3);
                        }
                    }
                    // Edges 3–1 and 1–2 cross, so vertex 1 is the isolated corner.
                    if (NV1 != null && NV3 != null)
                    {
                        Area = Math.Round(MathFunctions.GetAreaofTriangle(NV3, EPVertex1, NV1), 3);
                        ExitsL1 = 0;
                        ExitsL2 = 0;
                        ExitsL3 = Math.Round(MathFunctions.GetDistanceBetweenTwo3DPoints(NPVertex1, EPVertex1), 3);

                        if (Math.Round(NPVertex1[2], 3) >= Math.Round(EPVertex1[2], 3))
                        {
                            Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 3;
                            if ((Volume).ToString() != "NaN")
                                FillVolume = FillVolume + Math.Round(Volume, 3);
                        }
                        else if (Math.Round(NPVertex1[2], 3) <= Math.Round(EPVertex1[2], 3))
                        {
                            Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 3;
                            if ((Volume).ToString() != "NaN")
                                CutVolume = CutVolume + Math.Round(Volume, 3);
                        }

                        double[] Pts = new double[8] { EPVertex2[0], EPVertex2[1], NV1[0], NV1[1], NV3[0], NV3[1], EPVertex3[0], EPVertex3[1] };
                        Area = Math.Round(MathFunctions.GetAreaOfPolygon2D(Pts), 3);
                        ExitsL1 = 0;
                        ExitsL2 = Math.Round(MathFunctions.GetDistanceBetweenTwo3DPoints(EPVertex2, NPVertex2), 3);
                        ExitsL3 = Math.Round(MathFunctions.GetDistanceBetweenTwo3DPoints(EPVertex3, NPVertex3), 3);

                        if (Math.Round(NPVertex1[2], 3) >= Math.Round(EPVertex1[2], 3))
                        {
                            Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 4;
                            if ((Volume).ToString() != "NaN")
                                CutVolume = CutVolume + Math.Round(Volume, 3);
                        }
                        else if (Math.Round(NPVertex1[2], 3) <= Math.Round(EPVertex1[2], 3))
                        {
                            Volume = Area * (ExitsL1 + ExitsL2 + ExitsL3) / 4;
                            if ((Volume).ToString() != "NaN")
                                FillVolume = FillVolume + Math.Round(Volume, 3);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the cut and fill regions between a ground profile Gline and a formation profile
        /// FLine, both flat X,Y arrays with X across the section and Y as level. Side slopes are
        /// drawn from each end of FLine down or up to the ground, the ground is trimmed to those
        /// toes, and the two paths are walked together, closing a region at each crossing. Each
        /// region's outline is returned, and its area goes to CutArea or FillArea, rounded to
        /// DecimalPrecison.
        /// </summary>
        public static ArrayList CrossSectionsOfTwoLines(double[] Gline, double[] FLine, double CutSlope, double FillSlope, int DecimalPrecison, out double CutArea, out double FillArea, CutandFillSlopes CutandFill)
        {
                ArrayList SectionR = new ArrayList();
                // Vertical probe from 1000 below to 1000 above the formation's left edge, used to
                // find the ground there.
                double[] p1 = new double[2] { FLine[0], FLine[1] - 1000 };
                double[] p2 = new double[2] { FLine[0], FLine[1] + 1000 };
                double[] p3 = new double[2];
                double[] p4 = new double[2];
                double[] resultPnt = new double[2];
                List<double> list = new List<double>();          
                double slope = 0;
                bool CutORFill = true;
                bool isCutField = false;
                double[] resultPnt1 = new double[2];
                List<double[]> Gpath = new List<double[]>();
                List<double[]> FPath = new List<double[]>();

                // A one-point formation is stored twice so the code below can treat it as a
                // two-point path.
                for (int i = 0; i < FLine.Length - 1; i += 2)
                {
                    FPath.Add(new double[2] { FLine[i], FLine[i + 1] });
                    if (FLine.Length == 2)
                    {
                        FPath.Add(new double[2] { FLine[i], FLine[i + 1] });
                    }
                }
                for (int i = 0; i < Gline.Length - 1; i += 2)
                {
                    Gpath.Add(new double[2] { Gline[i], Gline[i + 1] });
                }

                // The ground is extended by a flat run of 1000 at each end, so a side slope
                // running past the surveyed ground still meets it.
                Gpath.Insert(0, new double[2] { Gpath[0][0] - 1000, Gpath[0][1] });
                Gpath.Add(new double[2] { Gpath[Gpath.Count - 1][0] + 1000, Gpath[Gpath.Count - 1][1] });
                List<double[]> Gpathnew = new List<double[]>();
                for (int i = 0; i < Gpath.Count - 1; i++)
                {
                    p3 = new double[2] { Gpath[i][0], Gpath[i][1] };
                    p4 = new double[2] { Gpath[i + 1][0], Gpath[i + 1][1] };
                    // The first ground segment crossed by the probe gives the ground point above
                    // or below the left edge.
                    resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);

                    if (resultPnt1 != null)
                    {
                        break;
                    }
                }
                // No crossing means no ground at the left edge, and the section cannot be built.
                if (resultPnt1 == null)
                    throw new InvalidOperationException("Gline and Fline do not intersect: Left Edge.");

                // p1 and p2 both start at the left edge; p2 is moved below to set the slope
                // direction.
                p1 = new double[2] { Math.Round(FLine[0], DecimalPrecison), Math.Round(FLine[1], DecimalPrecison) };
                p2 = new double[2] { Math.Round(FLine[0], DecimalPrecison), Math.Round(FLine[1], DecimalPrecison) };

                if (Math.Round(p2[0], DecimalPrecison) == Math.Round(resultPnt1[0], DecimalPrecison) &&
                    Math.Round(p2[1], DecimalPrecison) == Math.Round(resultPnt1[1], DecimalPrecison))
                {
                    // The ground meets the formation at its edge, so no side slope is drawn on the
                    // left.
                    CutORFill = false;
                }
                else
                {
                    // Ground above the edge means cut: the slope rises to the left by CutSlope
                    // across per 1 up. Example CutSlope 2: direction (−2, 1), about 153.4°.
                    if (Math.Round(resultPnt1[1], DecimalPrecison) > Math.Round(p2[1], DecimalPrecison))
                    {
                        if (CutandFill == CutandFillSlopes.Both || CutandFill==CutandFillSlopes.Left)
                        {
                            p2 = new double[2] { FLine[0] - CutSlope, FLine[1] + 1 };
                        }
                        else
                        {
                            // Left side not selected: the slope rises straight up.
                            p2 = new double[2] { FLine[0] - 0, FLine[1] + 1 };
                        }
                        slope = GetSlopeOfLine2D(p1, p2) * Math.PI / 180;
                        CutORFill = true;
                    }
                    else
                    {
                        if (CutandFill == CutandFillSlopes.Both || CutandFill == CutandFillSlopes.Left)
                        {
                            // Ground below the edge means fill: the slope falls to the left by
                            // FillSlope across per 1 down. Example FillSlope 1.5: direction (−1.5,
                            // −1), about 213.7°.
                            p2 = new double[2] { FLine[0] - FillSlope, FLine[1] - 1 };
                        }
                        else
                        {
                            p2 = new double[2] { FLine[0] - 0, FLine[1] - 1 };
                        }
                        slope = GetSlopeOfLine2D(p1, p2) * Math.PI / 180;
                        CutORFill = true;

                    }
                }

                // The slope becomes a ray 1000 long from the edge, rounded to DecimalPrecison.
                p2[0] = Math.Round(p1[0] + 1000 * Math.Cos(slope), DecimalPrecison);
                p2[1] = Math.Round(p1[1] + 1000 * Math.Sin(slope), DecimalPrecison);
                if (CutORFill)
                {
                    Gpathnew = new List<double[]>();
                    // Each ground segment crossed by the slope ray gives a toe: that ground point
                    // is replaced by the crossing and every point before it removed, so the ground
                    // path starts at the toe. i resets to 0 to carry on from there.
                    for (int i = 0; i < Gpath.Count - 2; i++)
                    {
                        p3 = new double[2] { Math.Round(Gpath[i][0], DecimalPrecison), Math.Round(Gpath[i][1], DecimalPrecison) };
                        p4 = new double[2] { Math.Round(Gpath[i + 1][0], DecimalPrecison), Math.Round(Gpath[i + 1][1], DecimalPrecison) };
                        resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                        if (resultPnt1 != null)
                        {
                            (Gpath)[i] = resultPnt1;
                            if (i != 0)
                            {
                                Gpath.RemoveRange(0, i);
                                i = 0;
                            }
                            Gpathnew.Add(resultPnt1);
                        }
                    }
                    // The last toe found becomes the first point of the formation path, which now
                    // runs toe → formation.
                    FPath.Insert(0, Gpathnew[Gpathnew.Count - 1]);
                }

                Gpathnew = new List<double[]>();
                // Vertical probe at the formation's right edge.
                p1 = new double[2] { Math.Round(FLine[FLine.Length - 2], DecimalPrecison), Math.Round(FLine[FLine.Length - 1] - 1000, DecimalPrecison) };
                p2 = new double[2] { Math.Round(FLine[FLine.Length - 2], DecimalPrecison), Math.Round(FLine[FLine.Length - 1] + 1000, DecimalPrecison) };
                for (int i = Gpath.Count - 1; i >= 1; i--)
                {
                    p3 = new double[2] { Math.Round(Gpath[i][0], DecimalPrecison), Math.Round(Gpath[i][1], DecimalPrecison) };
                    p4 = new double[2] { Math.Round(Gpath[i - 1][0], DecimalPrecison), Math.Round(Gpath[i - 1][1], DecimalPrecison) };
                    resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                    if (resultPnt1 != null)
                    {
                        break;
                    }
                }

                // No crossing means no ground at the right edge.
                if (resultPnt1 == null)
                    throw new InvalidOperationException("Gline and Fline do not intersect: Right Edge.");

                p1 = new double[2] { Math.Round(FLine[FLine.Length - 2], DecimalPrecison), Math.Round(FLine[FLine.Length - 1], DecimalPrecison) };
                p2 = new double[2] { Math.Round(FLine[FLine.Length - 2], DecimalPrecison), Math.Round(FLine[FLine.Length - 1], DecimalPrecison) };

                // The right side mirrors the left, with the slopes running to the right.
                if (Math.Round(p2[0], DecimalPrecison) == Math.Round(resultPnt1[0], DecimalPrecison) &&
                    Math.Round(p2[1], DecimalPrecison) == Math.Round(resultPnt1[1], DecimalPrecison))
                {
                    CutORFill = false;
                }
                else
                {
                    if (Math.Round(resultPnt1[1], DecimalPrecison) > Math.Round(p2[1], DecimalPrecison))
                    {
                        if (CutandFill == CutandFillSlopes.Both || CutandFill == CutandFillSlopes.Right)
                        {
                            // Cut on the right: rises by CutSlope across per 1 up, e.g. CutSlope 2
                            // gives (2, 1), about 26.6°.
                            p2 = new double[2] { FLine[FLine.Length - 2] + CutSlope, FLine[FLine.Length - 1] + 1 };
                        }
                        else
                        {
                            p2 = new double[2] { FLine[FLine.Length - 2] + 0, FLine[FLine.Length - 1] + 1 };
                        }

                        slope = GetSlopeOfLine2D(p1, p2) * Math.PI / 180;
                        CutORFill = true;
                    }
                    else
                    {
                        if (CutandFill == CutandFillSlopes.Both || CutandFill == CutandFillSlopes.Right)
                        {
                            // Fill on the right: falls by FillSlope across per 1 down.
                            p2 = new double[2] { FLine[FLine.Length - 2] + FillSlope, FLine[FLine.Length - 1] - 1 };
                        }
                        else
                        {
                            p2 = new double[2] { FLine[FLine.Length - 2] + 0, FLine[FLine.Length - 1] - 1 };
                        }

                        slope = GetSlopeOfLine2D(p1, p2) * Math.PI / 180;
                        CutORFill = true;

                    }
                }

                // Ray 1000 long from the right edge; unlike the left side it is not rounded.
                p2[0] = p1[0] + 1000 * Math.Cos(slope);
                p2[1] = p1[1] + 1000 * Math.Sin(slope);
                if (CutORFill)
                {
                    Gpathnew = new List<double[]>();
                    // Walking back from the far end, the ground beyond each crossing is cut off,
                    // so the ground path ends at the toe.
                    for (int i = Gpath.Count - 1; i >= 1; i--)
                    {
                        p3 = new double[2] { Gpath[i][0], Gpath[i][1] };
                        p4 = new double[2] { Gpath[i - 1][0], Gpath[i - 1][1] };
                        resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                        if (resultPnt1 != null)
                        {
                            (Gpath)[i] = resultPnt1;
                            if (i != Gpath.Count - 1)
                            {
                                Gpath.RemoveRange(i + 1, Gpath.Count - i - 1);
                                i = Gpath.Count - 1;
                            }
                            Gpathnew.Add(resultPnt1);
                        }
                    }
                    // The right toe closes the formation path, so ground and formation now share
                    // both end points.
                    if (Gpathnew.Count != 0)
                        FPath.Add(Gpathnew[Gpathnew.Count - 1]);
                }


                List<object[]> ModifiedPath = new List<object[]>();
                List<double[]> intermediatePath = new List<double[]>();

                int j = 0;
                int Offsetcount = 0;
                double[] turnPoint, intPoint;
                // Walks the formation segment by segment looking for a ground crossing. At each
                // crossing the formation up to it plus the ground back to the start forms one
                // closed region, both paths are trimmed to start at the crossing, and the walk
                // restarts.
                for (int i = 0; i < FPath.Count - 1; i++)
                {
                    try
                    {
                        intermediatePath = new List<double[]>();

                        // The side of the next region is judged from two probe points 0.0001 along
                        // the first formation segment and the first ground segment from their
                        // shared start.
                        p1 = new double[2] { FPath[0][0], FPath[0][1] };
                        p2 = new double[2] { FPath[1][0], FPath[1][1] };
                        turnPoint = new double[2];
                        intPoint = new double[2];
                        slope = GetSlopeOfLine2D(p1, p2) * Math.PI / 180;
                        turnPoint[0] = p1[0] + .0001 * Math.Cos(slope);
                        turnPoint[1] = p1[1] + .0001 * Math.Sin(slope);
                        double[] fPath1 = new double[] { Gpath[0][0], Gpath[0][1], 0 };
                        double[] fPath2 = new double[] { Gpath[1][0], Gpath[1][1], 0 };
                        slope = GetSlopeOfLine2D(fPath1, fPath2) * Math.PI / 180;
                        intPoint[0] = Gpath[0][0] + .0001 * Math.Cos(slope);
                        intPoint[1] = Gpath[0][1] + .0001 * Math.Sin(slope);

                        // Ground probe higher means isCutField false; further down, regions with
                        // isCutField true are totalled as fill and the others as cut.
                        if (intPoint[1] > turnPoint[1])
                            isCutField = false;
                        else
                            isCutField = true;
                        // Current formation segment, rounded to DecimalPrecison.
                        p1 = new double[2] { Math.Round(FPath[i][0], DecimalPrecison), Math.Round(FPath[i][1], DecimalPrecison) };
                        p2 = new double[2] { Math.Round(FPath[i + 1][0], DecimalPrecison), Math.Round(FPath[i + 1][1], DecimalPrecison) };

                        // Zero-length formation segments are skipped.
                        if ((p1[0] != p2[0]) || (p1[1] != p2[1]))
                        {
                            if (Gpath.Count > 1)
                            {
                                resultPnt1 = null;
                                // With more than two ground points, ground segments are searched
                                // in order for the first crossing of this formation segment.
                                if (Gpath.Count > 2)
                                {
                                    for (j = 0; j < Gpath.Count - 1; j++)
                                    {
                                        p3 = new double[2] { Math.Round(Gpath[j][0], DecimalPrecison), Math.Round(Gpath[j][1], DecimalPrecison) };
                                        p4 = new double[2] { Math.Round(Gpath[j + 1][0], DecimalPrecison), Math.Round(Gpath[j + 1][1], DecimalPrecison) };
                                        if (Math.Round(p3[0], DecimalPrecison) != Math.Round(p4[0], DecimalPrecison) ||
                                            Math.Round(p3[1], DecimalPrecison) != Math.Round(p4[1], DecimalPrecison))
                                        {
                                            // On the first formation segment the first ground
                                            // segment is skipped, since both start at the shared
                                            // point and would meet there.
                                            if (j != 0 || i != 0)
                                                resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                                            if (resultPnt1 != null)
                                            {
                                                // A crossing at the ground segment's start point is
                                                // passed over and the search goes on; any other
                                                // crossing ends it.
                                                if (Math.Round(p3[0], DecimalPrecison) != Math.Round(resultPnt1[0], DecimalPrecison) ||
                                                    Math.Round(p3[1], DecimalPrecison) != Math.Round(resultPnt1[1], DecimalPrecison))
                                                    break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // With exactly two ground points there is one ground segment,
                                    // tested only after the first formation segment.
                                    if (i != 0)
                                    {
                                        j = 1;
                                        p3 = new double[2] { Gpath[0][0], Gpath[0][1] };
                                        p4 = new double[2] { Gpath[1][0], Gpath[1][1] };
                                        resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                                    }
                                }

                                if (resultPnt1 != null)
                                {
                                    // Formation points 0 to i go into the region outline.
                                    Offsetcount = 0;
                                    for (; Offsetcount <= i; Offsetcount++)
                                    {
                                        intermediatePath.Add(new double[2] { FPath[Offsetcount][0], FPath[Offsetcount][1] });
                                    }

                                    // A crossing on the formation segment's end point consumes
                                    // that vertex as well.
                                    if ((Math.Round(FPath[i + 1][0], DecimalPrecison) == Math.Round(resultPnt1[0], DecimalPrecison)) && (Math.Round(FPath[i + 1][1], DecimalPrecison) == Math.Round(resultPnt1[1], DecimalPrecison)))
                                        i = i + 1;
                                    (FPath)[i] = resultPnt1;
                                    // The formation path now starts at the crossing, and i = −1
                                    // makes the next pass start at its first segment.
                                    FPath.RemoveRange(0, i);
                                    i = -1;

                                    if (Gpath.Count > 2)
                                    {
                                        Offsetcount = 1;
                                        // Ground points 1 to j are inserted at the front one by
                                        // one, which reverses them, so the outline runs back along
                                        // the ground. Ground point 0 is left out because it is the
                                        // formation's start point.
                                        for (; Offsetcount <= j; Offsetcount++)
                                        {
                                            intermediatePath.Insert(0, new double[2] { Gpath[Offsetcount][0], Gpath[Offsetcount][1] });
                                        }

                                        // A crossing on the ground's next vertex consumes that
                                        // vertex as well.
                                        if ((Math.Round(Gpath[j + 1][0], DecimalPrecison) == Math.Round(resultPnt1[0], DecimalPrecison)) && (Math.Round(Gpath[j + 1][1], DecimalPrecison) == Math.Round(resultPnt1[1], DecimalPrecison)))
                                            j = j + 1;
                                    }

                                    (Gpath)[j] = resultPnt1;
                                    // The ground path likewise now starts at the crossing.
                                    Gpath.RemoveRange(0, j);
                                    j = 1;
                                    // The crossing closes the outline: reversed ground, formation,
                                    // crossing.
                                    intermediatePath.Add(resultPnt1);
                                    ModifiedPath.Add(new object[2] { intermediatePath, isCutField });
                                    intermediatePath = new List<double[]>();
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }

                try
                {
                    // What is left after the last crossing forms the final region: the rest of the
                    // formation plus the inner ground points in reverse.
                    if ((Gpath.Count > 1) && (FPath.Count > 1))
                    {
                        intermediatePath = new List<double[]>();

                        // The side of the last region compares the second point of each path:
                        // ground higher means isCutField false.
                        if (Gpath[1][1] > FPath[1][1])
                            isCutField = false;
                        else
                            isCutField = true;

                        for (int i = 0; i < FPath.Count; i++)
                        {
                            intermediatePath.Add(FPath[i]);
                        }

                        for (int i = 1; i < Gpath.Count - 1; i++)
                        {
                            intermediatePath.Insert(0, Gpath[i]);
                        }

                        ModifiedPath.Add(new object[2] { intermediatePath, isCutField });
                    }
                }
                catch
                {

                }

                double[] pointsArray = null;
                CutArea = 0;
                FillArea = 0;
                // Regions with isCutField true add to FillArea and the others to CutArea; every
                // outline goes into SectionR in the order found.
                foreach (object[] modPaths in ModifiedPath)
                {

                    intermediatePath = (List<double[]>)modPaths[0];

                    list = new List<double>();
                    foreach (double[] pnts in intermediatePath)
                    {
                        list.Add(pnts[0]);
                        list.Add(pnts[1]);
                    }
                    pointsArray = list.ToArray();

                    isCutField = (bool)modPaths[1];

                    if (isCutField)
                        FillArea += GetAreaOfPolygon2D(pointsArray);
                    else
                        CutArea += GetAreaOfPolygon2D(pointsArray);
                    SectionR.Add(pointsArray);
                }
                // Areas are rounded once at the end, not per region.
                FillArea = Math.Round(FillArea, DecimalPrecison);
                CutArea = Math.Round(CutArea, DecimalPrecison);
                return SectionR;
        }

        /// <summary>
        /// Overload that discards the toe points.
        /// </summary>
        public static ArrayList CrossSectionsOfTwoLines_Mod(double[] Gline, double[] FLine, double LeftCutSlope, double LeftFillSlope,double RightCutSlope, double RightFillSlope, int DecimalPrecison, out double CutArea, out double FillArea, CutandFillSlopes CutandFill)
        {
            double[] ToePointLeft, ToePointRight;
            return CrossSectionsOfTwoLines_Mod(Gline, FLine, LeftCutSlope, LeftFillSlope,
                                                 RightCutSlope, RightFillSlope, DecimalPrecison, 
                                                 out CutArea, out FillArea, CutandFill,out ToePointLeft,
                                                 out ToePointRight);
        }

        /// <summary>
        /// Overload that discards the separate cut and fill region lists.
        /// </summary>
        public static ArrayList CrossSectionsOfTwoLines_Mod(double[] Gline, double[] FLine, double LeftCutSlope, double LeftFillSlope, double RightCutSlope, double RightFillSlope, int DecimalPrecison, out double CutArea, out double FillArea, CutandFillSlopes CutandFill,out double[] ToePointLeft, out double[] ToePointRight)
        {
            ArrayList al, al2, al3;
            al = CrossSectionsOfTwoLines_Mod(Gline, FLine, LeftCutSlope, LeftFillSlope, RightCutSlope, RightFillSlope, DecimalPrecison, 
                                             out CutArea, out FillArea, CutandFill,out ToePointLeft, out ToePointRight, out al2, out al3);
            return al;
        }
       
        /// <summary>
        /// Variant of CrossSectionsOfTwoLines with separate left and right slopes and extra
        /// outputs: the toe point on each side and the cut and fill outlines in separate lists. It
        /// also differs where a formation edge sits on the ground, for an exactly vertical slope,
        /// and in the end test of its walk; points are not rounded before intersecting.
        /// </summary>
        public static ArrayList CrossSectionsOfTwoLines_Mod(double[] Gline, double[] FLine, double LeftCutSlope, double LeftFillSlope, double RightCutSlope, double RightFillSlope, int DecimalPrecison, out double CutArea, out double FillArea, CutandFillSlopes CutandFill, out double[] ToePointLeft, out double[] ToePointRight, out ArrayList alRegionsCut, out ArrayList alRegionsFill)
        {
            // Slopes are made positive, so the code below alone sets each slope's direction.
            LeftCutSlope = Math.Abs(LeftCutSlope);
            LeftFillSlope = Math.Abs(LeftFillSlope);
            RightCutSlope = Math.Abs(RightCutSlope);
            RightFillSlope = Math.Abs(RightFillSlope);

            ArrayList SectionR = new ArrayList();
            double[] p1 = new double[2] { FLine[0], FLine[1] - 1000 };
            double[] p2 = new double[2] { FLine[0], FLine[1] + 1000 };
            double[] p3 = new double[2];
            double[] p4 = new double[2];
            double[] resultPnt = new double[2];
            List<double> list = new List<double>(); 
            double slope = 0;
            bool CutORFill = true;
            bool isCutField = false;
            double[] resultPnt1 = new double[2];
            alRegionsCut = new ArrayList();
            alRegionsFill = new ArrayList();
            List<double[]> Gpath = new List<double[]>();
            List<double[]> FPath = new List<double[]>();

            List<double> ToePnts_Left = new List<double>();
            List<double> ToePnts_Right = new List<double>();

            for (int i = 0; i < FLine.Length - 1; i += 2)
            {
                FPath.Add(new double[2] { FLine[i], FLine[i + 1] });
                if (FLine.Length == 2)
                {
                    FPath.Add(new double[2] { FLine[i], FLine[i + 1] });
                }
            }
            for (int i = 0; i < Gline.Length - 1; i += 2)
            {
                Gpath.Add(new double[2] { Gline[i], Gline[i + 1] });
            }

            Gpath.Insert(0, new double[2] { Gpath[0][0] - 1000, Gpath[0][1] });
            Gpath.Add(new double[2] { Gpath[Gpath.Count - 1][0] + 1000, Gpath[Gpath.Count-1][1] });
            List<double[]> Gpathnew = new List<double[]>();
            for (int i = 0; i < Gpath.Count - 1; i++)
            {
                p3 = new double[2] { Gpath[i][0], Gpath[i][1] };
                p4 = new double[2] { Gpath[i + 1][0], Gpath[i + 1][1] };
                resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);

                if (resultPnt1 != null)
                {
                        // When the left edge lies exactly on the first real ground vertex, the
                        // artificial flat run is dropped so the ground path starts at that vertex.
                        if (Math.Round(resultPnt1[0], DecimalPrecison) == Math.Round(FLine[0], DecimalPrecison) &&
                            Math.Round(resultPnt1[0], DecimalPrecison) == Math.Round(Gpath[1][0], DecimalPrecison) &&
                            Math.Round(resultPnt1[1], DecimalPrecison) == Math.Round(FLine[1], DecimalPrecison) &&
                            Math.Round(resultPnt1[1], DecimalPrecison) == Math.Round(Gpath[1][1], DecimalPrecison))
                        {
                            Gpath.RemoveAt(0);
                        }
                    break;
                }
            }
            if (resultPnt1 == null)
                throw new InvalidOperationException("Gline and Fline do not intersect: Left Edge.");

            // Unlike the first method, the edge point is not rounded here.
            p1 = new double[2] { FLine[0], FLine[1] };
            p2 = new double[2] { FLine[0], FLine[1] };

            if (Math.Round(p2[0], DecimalPrecison) == Math.Round(resultPnt1[0], DecimalPrecison) &&
                Math.Round(p2[1], DecimalPrecison) == Math.Round(resultPnt1[1], DecimalPrecison))
            {
                CutORFill = false;
            }
            else
            {
                if (Math.Round(resultPnt1[1], DecimalPrecison) > Math.Round(p2[1], DecimalPrecison))
                {
                    if (CutandFill == CutandFillSlopes.Both || CutandFill == CutandFillSlopes.Left)
                    {
                        // Cut on the left: rises to the left by LeftCutSlope across per 1 up.
                        p2 = new double[2] { FLine[0] - LeftCutSlope, FLine[1] + 1 };
                    }
                    else
                    {
                        p2 = new double[2] { FLine[0] - 0, FLine[1] + 1 };
                    }
                    slope = GetSlopeOfLine2D(p1, p2) * Math.PI / 180;
                    CutORFill = true;
                }
                else
                {
                    if (CutandFill == CutandFillSlopes.Both || CutandFill == CutandFillSlopes.Left)
                    {
                        // Fill on the left: falls to the left by LeftFillSlope across per 1 down.
                        p2 = new double[2] { FLine[0] - LeftFillSlope, FLine[1] - 1 };
                    }
                    else
                    {
                        p2 = new double[2] { FLine[0] - 0, FLine[1] - 1 };
                    }
                    slope = GetSlopeOfLine2D(p1, p2) * Math.PI / 180;
                    CutORFill = true;

                }
            }
            // A slope equal to 90° in radians is drawn straight up instead of through cos and sin.
            if (slope == 90 * (Math.PI / 180))
            {                
                p2[0] = p1[0];
                p2[1] = p1[1] + 1000;           
            }
            else
            {
                p2[0] = p1[0] + 1000 * Math.Cos(slope);
                p2[1] = p1[1] + 1000 * Math.Sin(slope);               
            }

            // A side slope exists: the ground is trimmed to its toe as in CrossSectionsOfTwoLines.
            if (CutORFill)
            {
                Gpathnew = new List<double[]>();
                for (int i = 0; i < Gpath.Count - 2; i++)
                {
                    p3 = new double[2] { Gpath[i][0], Gpath[i][1] };
                    p4 = new double[2] { Gpath[i + 1][0], Gpath[i + 1][1] };
                    resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                    if (resultPnt1 != null)
                    {
                        (Gpath)[i] = resultPnt1;
                        if (i != 0)
                        {
                            Gpath.RemoveRange(0, i);
                            i = 0;
                        }
                        Gpathnew.Add(resultPnt1);
                    }
                }
                if (Gpathnew.Count != 0)
                    FPath.Insert(0, Gpathnew[Gpathnew.Count - 1]);
            }
            else
            {
                // The edge lies on the ground: the vertical probe itself trims the ground, so the
                // ground path still starts at the edge point.
                p1 = new double[2] { FLine[0], FLine[1] - 1000 };
                p2 = new double[2] { FLine[0], FLine[1] + 1000 };
                Gpathnew = new List<double[]>();
                for (int i = 0; i < Gpath.Count - 2; i++)
                {
                    p3 = new double[2] { Gpath[i][0], Gpath[i][1] };
                    p4 = new double[2] { Gpath[i + 1][0], Gpath[i + 1][1] };
                    resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                    if (resultPnt1 != null)
                    {
                        (Gpath)[i] = resultPnt1;
                        if (i != 0)
                        {
                            Gpath.RemoveRange(0, i);
                            i = 0;
                        }
                        Gpathnew.Add(resultPnt1);
                    }
                }
                if (Gpathnew.Count != 0)
                    FPath.Insert(0, Gpathnew[Gpathnew.Count - 1]);
            }
            // The left toe's X,Y go to ToePointLeft; the list stays empty when no toe was found.
            if (Gpathnew.Count != 0)
                ToePnts_Left.InsertRange(0, Gpathnew[Gpathnew.Count - 1]);

            Gpathnew = new List<double[]>();
            p1 = new double[2] { FLine[FLine.Length - 2], FLine[FLine.Length - 1] - 1000 };
            p2 = new double[2] { FLine[FLine.Length - 2], FLine[FLine.Length - 1] + 1000 };
            for (int i = Gpath.Count - 1; i >= 1; i--)
            {
                p3 = new double[2] { Gpath[i][0], Gpath[i][1] };
                p4 = new double[2] { Gpath[i - 1][0], Gpath[i - 1][1] };
                resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                if (resultPnt1 != null)
                {
                        // Right-hand counterpart: when the right edge lies exactly on the last
                        // real ground vertex, the flat run at the end is dropped.
                        if (Math.Round(resultPnt1[0], DecimalPrecison) == Math.Round(FLine[FLine.Length - 2], DecimalPrecison) &&
                            Math.Round(resultPnt1[0], DecimalPrecison) == Math.Round(Gpath[i - 1][0], DecimalPrecison) &&
                            Math.Round(resultPnt1[1], DecimalPrecison) == Math.Round(FLine[FLine.Length - 1], DecimalPrecison) &&
                            Math.Round(resultPnt1[1], DecimalPrecison) == Math.Round(Gpath[i - 1][1], DecimalPrecison))
                        {
                            Gpath.RemoveAt(Gpath.Count - 1);
                        }
                    break;
                }
            }
            if (resultPnt1 == null)
                throw new InvalidOperationException("Gline and Fline do not intersect: Right Edge.");

            p1 = new double[2] { FLine[FLine.Length - 2], FLine[FLine.Length - 1] };
            p2 = new double[2] { FLine[FLine.Length - 2], FLine[FLine.Length - 1] };

            if (Math.Round(p2[0], DecimalPrecison) == Math.Round(resultPnt1[0], DecimalPrecison) &&
                Math.Round(p2[1], DecimalPrecison) == Math.Round(resultPnt1[1], DecimalPrecison))
            {
                CutORFill = false;
            }
            else
            {
                if (Math.Round(resultPnt1[1], DecimalPrecison) > Math.Round(p2[1], DecimalPrecison))
                {
                    if (CutandFill == CutandFillSlopes.Both || CutandFill == CutandFillSlopes.Right)
                    {
                        // Cut on the right: rises to the right by RightCutSlope across per 1 up.
                        p2 = new double[2] { FLine[FLine.Length - 2] + RightCutSlope, FLine[FLine.Length - 1] + 1 };
                    }
                    else
                    {
                        p2 = new double[2] { FLine[FLine.Length - 2] + 0, FLine[FLine.Length - 1] + 1 };
                    }

                    slope = GetSlopeOfLine2D(p1, p2) * Math.PI / 180;
                    CutORFill = true;
                }
                else
                {
                    if (CutandFill == CutandFillSlopes.Both || CutandFill == CutandFillSlopes.Right)
                    {
                        // Fill on the right: falls to the right by RightFillSlope across per 1
                        // down.
                        p2 = new double[2] { FLine[FLine.Length - 2] + RightFillSlope, FLine[FLine.Length - 1] - 1 };
                    }
                    else
                    {
                        p2 = new double[2] { FLine[FLine.Length - 2] + 0, FLine[FLine.Length - 1] - 1 };
                    }

                    slope = GetSlopeOfLine2D(p1, p2) * Math.PI / 180;
                    CutORFill = true;

                }
            }
            if (slope == 90 * (Math.PI / 180))
            {                
                p2[0] = p1[0];
                p2[1] = p1[1] + 1000;
            }
            else
            {
                p2[0] = p1[0] + 1000 * Math.Cos(slope);
                p2[1] = p1[1] + 1000 * Math.Sin(slope);
            }
            if (CutORFill)
            {
                Gpathnew = new List<double[]>();
                for (int i = Gpath.Count - 1; i >= 1; i--)
                {
                    p3 = new double[2] { Gpath[i][0], Gpath[i][1] };
                    p4 = new double[2] { Gpath[i - 1][0], Gpath[i - 1][1] };
                    resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                    if (resultPnt1 != null)
                    {
                        (Gpath)[i] = resultPnt1;
                        if (i != Gpath.Count - 1)
                        {
                            Gpath.RemoveRange(i + 1, Gpath.Count - i - 1);
                            i = Gpath.Count - 1;
                        }
                        Gpathnew.Add(resultPnt1);
                        // Only the first crossing found from the far end is used on the right.
                        break;
                    }
                }
                if (Gpathnew.Count != 0)
                    FPath.Add(Gpathnew[Gpathnew.Count - 1]);
            }
            else
            {
                // The right edge lies on the ground: the vertical probe trims the ground instead.
                p1 = new double[2] { FLine[FLine.Length - 2], FLine[FLine.Length - 1] - 1000 };
                p2 = new double[2] { FLine[FLine.Length - 2], FLine[FLine.Length - 1] + 1000 };
                Gpathnew = new List<double[]>();
                for (int i = Gpath.Count - 1; i >= 1; i--)
                {
                    p3 = new double[2] { Gpath[i][0], Gpath[i][1] };
                    p4 = new double[2] { Gpath[i - 1][0], Gpath[i - 1][1] };
                    resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                    if (resultPnt1 != null)
                    {
                        (Gpath)[i] = resultPnt1;
                        if (i != Gpath.Count - 1)
                        {
                            Gpath.RemoveRange(i + 1, Gpath.Count - i - 1);
                            i = Gpath.Count - 1;
                        }
                        Gpathnew.Add(resultPnt1);
                        break;
                    }
                }

                if (Gpathnew.Count != 0)
                    FPath.Add(Gpathnew[Gpathnew.Count - 1]);
            }
            // The right toe's X,Y go to ToePointRight.
            if (Gpathnew.Count != 0)
                ToePnts_Right.InsertRange(0, Gpathnew[Gpathnew.Count - 1]);
 
            List<object[]> ModifiedPath = new List<object[]>();
            List<double[]> intermediatePath = new List<double[]>();

            int j = 0;
            int Offsetcount = 0;
            double[] turnPoint, intPoint;

            for (int i = 0; i < FPath.Count - 1; i++)
            {
                try
                {
                    // Fewer than two ground points leave no segment to cross, so the walk stops.
                    if (Gpath.Count < 2)
                    {
                        break;
                    }
                    intermediatePath = new List<double[]>();
                    p1 = new double[2] { FPath[0][0], FPath[0][1] };
                    p2 = new double[2] { FPath[1][0], FPath[1][1] };
                    turnPoint = new double[2];
                    intPoint = new double[2];
                    // Probe 0.0001 along the first formation segment, compared below with a probe
                    // along the first ground segment.
                    slope = GetSlopeOfLine2D(p1, p2) * Math.PI / 180;
                    turnPoint[0] = p1[0] + .0001 * Math.Cos(slope);
                    turnPoint[1] = p1[1] + .0001 * Math.Sin(slope);

                    if ((Gpath[0][0] == Gpath[1][0]) && (Gpath[0][1] == Gpath[1][1]) && Gpath.Count >2) //Preventing Duplicate Vertex in Existing Corss Section.
                        Gpath.RemoveAt(0);

                    double[] fPath1 = new double[] { Gpath[0][0], Gpath[0][1], 0 };
                    double[] fPath2 = new double[] { Gpath[1][0], Gpath[1][1], 0 };
                    slope = GetSlopeOfLine2D(fPath1, fPath2) * Math.PI / 180;
                    intPoint[0] = Gpath[0][0] + .0001 * Math.Cos(slope);
                    intPoint[1] = Gpath[0][1] + .0001 * Math.Sin(slope);

                    if (intPoint[1] > turnPoint[1])
                        isCutField = false;
                    else
                        isCutField = true;

                    // Segment coordinates are used unrounded here; only the equality tests round.
                    p1 = new double[2] { FPath[i][0], FPath[i][1] };
                    p2 = new double[2] { FPath[i + 1][0], FPath[i + 1][1] };

                    if ((p1[0] != p2[0]) || (p1[1] != p2[1]))
                    {
                        if (Gpath.Count > 1)
                        {
                            resultPnt1 = null;
                            if (Gpath.Count > 2)
                            {
                                for (j = 0; j < Gpath.Count - 1; j++)
                                {
                                    p3 = new double[2] { Gpath[j][0], Gpath[j][1] };
                                    p4 = new double[2] { Gpath[j + 1][0], Gpath[j + 1][1] };
                                    if (Math.Round(p3[0], DecimalPrecison) != Math.Round(p4[0], DecimalPrecison) ||
                                        Math.Round(p3[1], DecimalPrecison) != Math.Round(p4[1], DecimalPrecison))
                                    {
                                        // On the first formation segment the first ground segment
                                        // is skipped, since both start at the shared point.
                                        if (j != 0 || i != 0)
                                            resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                                        // Here any crossing ends the search, including one at the
                                        // ground segment's start.
                                        if (resultPnt1 != null)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (i != 0)
                                {
                                    j = 1;
                                    p3 = new double[2] { Gpath[0][0], Gpath[0][1] };
                                    p4 = new double[2] { Gpath[1][0], Gpath[1][1] };
                                    resultPnt1 = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                                }
                            }

                            // Builds the region outline as in CrossSectionsOfTwoLines: formation
                            // up to the crossing, ground reversed in front, crossing last.
                            if (resultPnt1 != null)
                            {
                                Offsetcount = 0;
                                for (; Offsetcount <= i; Offsetcount++)
                                {
                                    intermediatePath.Add(new double[2] { FPath[Offsetcount][0], FPath[Offsetcount][1] });
                                }

                                if ((Math.Round(FPath[i + 1][0], DecimalPrecison) == Math.Round(resultPnt1[0], DecimalPrecison)) && (Math.Round(FPath[i + 1][1], DecimalPrecison) == Math.Round(resultPnt1[1], DecimalPrecison)))
                                    i = i + 1;
                                (FPath)[i] = resultPnt1;
                                // The formation path now starts at the crossing.
                                FPath.RemoveRange(0, i);
                                if (Gpath.Count > 2)
                                {
                                    Offsetcount = 1;
                                    for (; Offsetcount <= j; Offsetcount++)
                                    {
                                        intermediatePath.Insert(0, new double[2] { Gpath[Offsetcount][0], Gpath[Offsetcount][1] });
                                    }

                                    if ((Math.Round(Gpath[j + 1][0], DecimalPrecison) == Math.Round(resultPnt1[0], DecimalPrecison)) && (Math.Round(Gpath[j + 1][1], DecimalPrecison) == Math.Round(resultPnt1[1], DecimalPrecison)))
                                        j = j + 1;
                                }
                                (Gpath)[j] = resultPnt1;
                                // The ground path now starts at the crossing too.
                                Gpath.RemoveRange(0, j);
                                j = 1;
                                intermediatePath.Add(resultPnt1);
                                ModifiedPath.Add(new object[2] { intermediatePath, isCutField });
                                intermediatePath = new List<double[]>();
                                // The walk restarts at the new first segment once the region is
                                // stored.
                                i = -1;
                            }
                        }
                    }
                }
                catch
                {

                }
            }

            try
            {
                if ((Gpath.Count > 1) && (FPath.Count > 1))
                {
                    intermediatePath = new List<double[]>();
                    turnPoint = new double[2];
                    intPoint = new double[2];
                    // The final region's side is judged with probes 0.001 along each path's first
                    // segment.
                    slope = GetSlopeOfLine2D(FPath[0], FPath[1]) * Math.PI / 180;
                    turnPoint[0] = FPath[0][0] + .001 * Math.Cos(slope);
                    turnPoint[1] = FPath[0][1] + .001 * Math.Sin(slope);

                    double[] Gpathnewq = new double[] { Gpath[0][0], Gpath[0][1], 0 };
                    double[] Gpathnew1q = new double[] { Gpath[1][0], Gpath[1][1], 0 };
                    slope = GetSlopeOfLine2D(Gpathnewq, Gpathnew1q) * Math.PI / 180;
                    intPoint[0] = Gpath[0][0] + .001 * Math.Cos(slope);
                    intPoint[1] = Gpath[0][1] + .001 * Math.Sin(slope);

                    // Ground probe higher means isCutField false, so the final region counts as
                    // cut.
                    if (intPoint[1] > turnPoint[1])
                        isCutField = false;
                    else
                        isCutField = true;

                    Offsetcount = 0;
                    for (; Offsetcount < FPath.Count; Offsetcount++)
                    {
                        intermediatePath.Add(FPath[Offsetcount]);
                    }

                    for (Offsetcount = 1; Offsetcount < Gpath.Count - 1; Offsetcount++)
                    {
                        intermediatePath.Insert(0, Gpath[Offsetcount]);
                    }

                    ModifiedPath.Add(new object[2] { intermediatePath, isCutField });
                }
            }
            catch
            {

            }

            double[] pointsArray = null;
            CutArea = 0;
            FillArea = 0;
            foreach (object[] modPaths in ModifiedPath)
            {
                intermediatePath = (List<double[]>)modPaths[0];

                list = new List<double>();
                foreach (double[] pnts in intermediatePath)
                {
                    list.Add(pnts[0]);
                    list.Add(pnts[1]);
                }
                pointsArray = list.ToArray();

                isCutField = (bool)modPaths[1];

                // isCutField true regions go to FillArea and alRegionsFill, the others to CutArea
                // and alRegionsCut; SectionR gets every outline.
                if (isCutField)
                {
                    FillArea += GetAreaOfPolygon2D(pointsArray);
                    alRegionsFill.Add(pointsArray);
                }
                else
                {
                    CutArea += GetAreaOfPolygon2D(pointsArray);
                    alRegionsCut.Add(pointsArray);
                }

                SectionR.Add(pointsArray);
            }
            FillArea = Math.Round(FillArea, DecimalPrecison);
            CutArea = Math.Round(CutArea, DecimalPrecison);

            // Each toe array holds X,Y of that side's toe, or is empty when none was found.
            ToePointLeft = ToePnts_Left.ToArray();
            ToePointRight = ToePnts_Right.ToArray();

            return SectionR;
        }

        /// <summary>
        /// Reports per side whether the formation edge is in cut, fill or on the ground, without
        /// building regions: 0 when the probe meets the ground at the edge point itself to
        /// DecimalPrecison, −1 when the ground is above it and 1 when below. Uses the same extended
        /// ground and vertical probes as CrossSectionsOfTwoLines and throws when a probe finds no
        /// ground.
        /// </summary>
        public static void CheckIfIsCutORFill(double[] Gline, double[] FLine, int DecimalPrecison, out int LeftCutFillNone, out int RightCutFillNone)
        {
            double[] p1 = new double[2] { FLine[0], FLine[1] - 1000 };
            double[] p2 = new double[2] { FLine[0], FLine[1] + 1000 };
            double[] p3 = new double[2];
            double[] p4 = new double[2];
            double[] resultPnt = new double[2];

            List<double[]> Gpath = new List<double[]>();
            List<double[]> FPath = new List<double[]>();


            for (int i = 0; i < FLine.Length - 1; i += 2)
            {
                FPath.Add(new double[2] { FLine[i], FLine[i + 1] });
                if (FLine.Length == 2)
                {
                    FPath.Add(new double[2] { FLine[i], FLine[i + 1] });
                }
            }
            for (int i = 0; i < Gline.Length - 1; i += 2)
            {
                Gpath.Add(new double[2] { Gline[i], Gline[i + 1] });
            }

            // Flat runs of 1000 at each end, as in the section builders, so a probe past the
            // surveyed ground still finds a level.
            Gpath.Insert(0, new double[2] { Gpath[0][0] - 1000, Gpath[0][1] });
            Gpath.Add(new double[2] { Gpath[Gpath.Count-1][0] + 1000, Gpath[Gpath.Count-1][1] });

            List<double[]> Gpathnew = new List<double[]>();
            for (int i = 0; i < Gpath.Count - 1; i++)
            {
                p3 = new double[2] { Gpath[i][0], Gpath[i][1] };
                p4 = new double[2] { Gpath[i + 1][0], Gpath[i + 1][1] };
                resultPnt = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                if (resultPnt != null)
                {
                    break;
                }
            }
            if (resultPnt == null)
                throw new InvalidOperationException("Gline and Fline do not intersect: Left Edge.");

            p1 = new double[2] { Math.Round(FLine[0], DecimalPrecison), Math.Round(FLine[1], DecimalPrecison) };
            p2 = new double[2] { Math.Round(FLine[0], DecimalPrecison), Math.Round(FLine[1], DecimalPrecison) };

            if (Math.Round(p2[0], DecimalPrecison) == Math.Round(resultPnt[0], DecimalPrecison) &&
                Math.Round(p2[1], DecimalPrecison) == Math.Round(resultPnt[1], DecimalPrecison))
            {
                LeftCutFillNone = 0;
            }
            else
            {
                // Ground above the edge gives −1, the case the section builders treat as cut.
                if (Math.Round(resultPnt[1], DecimalPrecison) > Math.Round(p2[1], DecimalPrecison))
                {
                    LeftCutFillNone = -1;
                }
                else
                {
                    LeftCutFillNone = 1;
                }
            }

            Gpathnew = new List<double[]>();
            p1 = new double[2] { Math.Round(FLine[FLine.Length - 2], DecimalPrecison), Math.Round(FLine[FLine.Length - 1] - 1000, DecimalPrecison) };
            p2 = new double[2] { Math.Round(FLine[FLine.Length - 2], DecimalPrecison), Math.Round(FLine[FLine.Length - 1] + 1000, DecimalPrecison) };
            for (int i = Gpath.Count - 1; i >= 1; i--)
            {
                p3 = new double[2] { Math.Round(Gpath[i][0], DecimalPrecison), Math.Round(Gpath[i][1], DecimalPrecison) };
                p4 = new double[2] { Math.Round(Gpath[i - 1][0], DecimalPrecison), Math.Round(Gpath[i - 1][1], DecimalPrecison) };
                resultPnt = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                if (resultPnt != null)
                {
                    break;
                }
            }
            if (resultPnt == null)
                throw new InvalidOperationException("Gline and Fline do not intersect: Right Edge.");

            p1 = new double[2] { Math.Round(FLine[FLine.Length - 2], DecimalPrecison), Math.Round(FLine[FLine.Length - 1], DecimalPrecison) };
            p2 = new double[2] { Math.Round(FLine[FLine.Length - 2], DecimalPrecison), Math.Round(FLine[FLine.Length - 1], DecimalPrecison) };

            if (Math.Round(p2[0], DecimalPrecison) == Math.Round(resultPnt[0], DecimalPrecison) &&
                Math.Round(p2[1], DecimalPrecison) == Math.Round(resultPnt[1], DecimalPrecison))
            {
                RightCutFillNone = 0;
            }
            else
            {
                if (Math.Round(resultPnt[1], DecimalPrecison) > Math.Round(p2[1], DecimalPrecison))
                {
                    RightCutFillNone = -1;
                }
                else
                {
                    RightCutFillNone = 1;
                }
            }
        }

        /// <summary>
        /// Reflects SourcePoint across the line StartPoint→EndPoint: finds the foot of the
        /// perpendicular, then goes twice that distance from the source in the same direction.
        /// Example line along X and source (3,4): foot (3,0), distance 4, direction 270°, mirror
        /// (3,−4). Z is copied from the source, which needs three entries.
        /// </summary>
        public static double[] GetMirrorPointWithRespecttoLine(double[] StartPoint, double[] EndPoint, double[] SourcePoint)
        {
            double[] MirrorPoint = new double[3];
            double ReqdAngleWAxis = 0;
            MirrorPoint = GetPerpendicularPointOnLine(StartPoint, EndPoint, SourcePoint);
            double PointsDist = GetDistTwoPts2D(SourcePoint, MirrorPoint);
            ReqdAngleWAxis = GetSlopeOfLine2D(SourcePoint, MirrorPoint) * Math.PI / 180;
            MirrorPoint[0] = SourcePoint[0] + (2 * PointsDist) * Math.Cos(ReqdAngleWAxis);
            MirrorPoint[1] = SourcePoint[1] + (2 * PointsDist) * Math.Sin(ReqdAngleWAxis);
            MirrorPoint[2] = SourcePoint[2];
            return MirrorPoint;
        }

        /// <summary>
        /// Builds a point one unit from SourcePoint in the line's direction minus 90° and
        /// intersects that perpendicular with the line extended both ways, so the foot can lie
        /// beyond the segment. Z of the result is interpolated along the line when its points carry
        /// Z.
        /// </summary>
        public static double[] GetPerpendicularPointOnLine(double[] StartPoint, double[] EndPoint, double[] SourcePoint)
        {
            double[] PerpendicularPoint = new double[3];
            double LineAngle = GetSlopeOfLine2D(StartPoint, EndPoint) * Math.PI / 180 - Math.PI / 2;
            PerpendicularPoint[0] = SourcePoint[0] + Math.Cos(LineAngle);
            PerpendicularPoint[1] = SourcePoint[1] + Math.Sin(LineAngle);
            PerpendicularPoint[2] = SourcePoint[2];
            return (GetIntersectPointTwoLines2D(StartPoint, EndPoint, SourcePoint, PerpendicularPoint, true));
        }

        /// <summary>
        /// Four corners of a rectangle around the segment, Thickness out on each side, as flat
        /// X,Y,Z triples with each end's Z. Example (0,0,0)→(10,0,0), thickness 1: (0,1), (0,−1),
        /// (10,−1), (10,1), a counterclockwise ring.
        /// </summary>
        public static double[] GetBoundingBoxByLineThickness(double[] StartPoint, double[] EndPoint, double Thickness)
        {
            List<double> BoxCoordinates = new List<double>();
            double LineAngle = GetSlopeOfLine2D(StartPoint, EndPoint) * Math.PI / 180 - Math.PI / 2;
            BoxCoordinates.Add(StartPoint[0] - Math.Cos(LineAngle) * Thickness);
            BoxCoordinates.Add(StartPoint[1] - Math.Sin(LineAngle) * Thickness);
            BoxCoordinates.Add(StartPoint[2]);

            BoxCoordinates.Add(StartPoint[0] + Math.Cos(LineAngle) * Thickness);
            BoxCoordinates.Add(StartPoint[1] + Math.Sin(LineAngle) * Thickness);
            BoxCoordinates.Add(StartPoint[2]);

            BoxCoordinates.Add(EndPoint[0] + Math.Cos(LineAngle) * Thickness);
            BoxCoordinates.Add(EndPoint[1] + Math.Sin(LineAngle) * Thickness);
            BoxCoordinates.Add(EndPoint[2]);

            BoxCoordinates.Add(EndPoint[0] - Math.Cos(LineAngle) * Thickness);
            BoxCoordinates.Add(EndPoint[1] - Math.Sin(LineAngle) * Thickness);
            BoxCoordinates.Add(EndPoint[2]);

            return BoxCoordinates.ToArray();
        }

        /// <summary>
        /// Each triangle's true 3D area times Thickness, summed: a shell of uniform thickness over
        /// the surface. Example two triangles of 6 each with thickness 0.5: 6.
        /// </summary>
        public static double GetThickenSurfaceVolume(List<Triangle> objTrianglesList, double Thickness)
        {
            double Volume = 0;
            foreach (Triangle item in objTrianglesList)
            {
                Volume = Volume + (GetAreaofTriangle3D(new double[3] { item.Vertex1.X, item.Vertex1.Y, item.Vertex1.Z },
                                            new double[3] { item.Vertex2.X, item.Vertex2.Y, item.Vertex2.Z },
                                            new double[3] { item.Vertex3.X, item.Vertex3.Y, item.Vertex3.Z }) * Thickness);
            }
            return Volume;
        }

        /// <summary>
        /// Triangulates the points with DelaunayTriangulation2d first; the second Triangulate
        /// argument is passed through as given.
        /// </summary>
        public static double GetThickenSurfaceVolume(List<Point> objPointsList, double Thickness)
        {
            DelaunayTriangulation2d objTinSurface = new DelaunayTriangulation2d();
            List<Triangle> objTrianglesList = new List<Triangle>();
            objTrianglesList = objTinSurface.Triangulate(objPointsList, "202019042007");
            return GetThickenSurfaceVolume(objTrianglesList, Thickness);
        }

        /// <summary>
        /// Builds a flat copy of every triangle at Z_LevelOf_XYPlane and compares the surface, as
        /// the existing ground, with the flat plane, as the new one. Surface above the plane
        /// therefore counts as cut and surface below as fill.
        /// </summary>
        public static void GetVolumeBWSurfaceAndXYPlane(List<Triangle> objTrianglesList, double Z_LevelOf_XYPlane,
                                                            out double CutVolume, out double FillVolume, double ScanRadius)
        {
            List<Triangle> objXYPlane = new List<Triangle>();
            double XYLevel = 0;
            foreach (Triangle item in objTrianglesList)
            {
                objXYPlane.Add(new Triangle(new Point(item.Vertex1.X, item.Vertex1.Y, Z_LevelOf_XYPlane, ""),
                                            new Point(item.Vertex2.X, item.Vertex2.Y, Z_LevelOf_XYPlane, ""),
                                            new Point(item.Vertex3.X, item.Vertex3.Y, Z_LevelOf_XYPlane, "")));
            }
            MathFunctions.GetVolumebetweenTwoTerrains(ref objTrianglesList, ref objXYPlane, ScanRadius, out CutVolume, out FillVolume);
        }

        public static void GetVolumeBWSurfaceAndXYPlane(List<Point> objPointsList, double Z_LevelOf_XYPlane,
                                                            out double CutVolume, out double FillVolume, double ScanRadius)
        {
            // Triangulates the points first; the second Triangulate argument is passed through as
            // given.
            DelaunayTriangulation2d objTinSurface = new DelaunayTriangulation2d();
            List<Triangle> objTrianglesList = new List<Triangle>();
            objTrianglesList = objTinSurface.Triangulate(objPointsList, "202019042007");
            GetVolumeBWSurfaceAndXYPlane(objTrianglesList, Z_LevelOf_XYPlane, out CutVolume, out FillVolume, ScanRadius);
        }

        /// <summary>
        /// Offsets a centre line to left and right edges, moving each vertex along the bisector of
        /// its incoming and outgoing directions by the camber distance. The edges are placed
        /// exactly that far along the bisector, without stretching for the angle of the corner.
        /// </summary>
        public static void GetRoadPoints(List<double> CenterLineCoords, double LeftCamber,
                                        out List<double> LeftLineCoords, double RightCamber,
                                        out List<double> RightLineCoords)
        {
            //Creation of road points for Triangulation
            LeftLineCoords = new List<double>();
            RightLineCoords = new List<double>();

            double[] PreP1 = new double[2];
            double[] PreP2 = new double[2];
            double[] CurP1 = new double[2];
            double[] CurP2 = new double[2];
            double Slope2D1 = 0, Slope2D2 = 0, BAngle = 0;

            // Vertices are X,Y pairs; a trailing odd value is not read.
            for (int i = 0; i < CenterLineCoords.Count - 1; i = i + 2)
            {
                if (i != 0)
                {
                    PreP1[0] = CenterLineCoords[i - 2];
                    PreP1[1] = CenterLineCoords[i - 1];
                }
                CurP1[0] = CenterLineCoords[i];
                CurP1[1] = CenterLineCoords[i + 1];

                CurP2[0] = CenterLineCoords[i];
                CurP2[1] = CenterLineCoords[i + 1];
                try
                {
                    CurP2[0] = CenterLineCoords[i + 2];
                    CurP2[1] = CenterLineCoords[i + 3];
                }
                catch (Exception) //If i+2 index is unavailable then i+2 = 0th Element. Logic is used for last Vertex in the given Polyline.
                {
                    CurP2[0] = CenterLineCoords[0];
                    CurP2[1] = CenterLineCoords[1];
                }
                Slope2D1 = GetSlopeOfLine2D(PreP1, CurP1);
                Slope2D2 = GetSlopeOfLine2D(CurP1, CurP2);

                // The bisector helper works in radians, so both degree directions are converted
                // first.
                BAngle = GetBisectionAngleofTwoLines(Slope2D1 * Math.PI / 180, Slope2D2 * Math.PI / 180);

                // The bisector points to the right of the centre line: the right edge lies
                // RightCamber along it and the left edge LeftCamber against it.
                RightLineCoords.Add(CenterLineCoords[i] + RightCamber * Math.Cos(BAngle));
                LeftLineCoords.Add(CenterLineCoords[i] - LeftCamber * Math.Cos(BAngle));
                RightLineCoords.Add(CenterLineCoords[i + 1] + RightCamber * Math.Sin(BAngle));
                LeftLineCoords.Add(CenterLineCoords[i + 1] - LeftCamber * Math.Sin(BAngle));
            }
        }

        /// <summary>
        /// Returns a direction that halves the turn between incoming direction L1 and outgoing L2
        /// and points to the right of travel. Example straight run east, L1 = L2 = 0: Angle = 180,
        /// result 0 − 90 = −90°, due south. Example L1 = 0, L2 = 90°: Angle = 90, result −45°, the
        /// outer side of the left turn.
        /// </summary>
        public static double GetBisectionAngleofTwoLines(double L1Angle, double L2Angle)
        {
            double OutputAngle = 0, Angle = 0;

            // Angle between the reversed incoming line and the outgoing line, in degrees, folded
            // into 0..360.
            Angle = (L1Angle - L2Angle + Math.PI) * 180 / Math.PI;

            if (Angle < 0)
            {
                Angle = 360 + Angle;
            }

            if (Angle > 360)
            {
                Angle = Angle - 360;
            }
            // Half that angle taken off the incoming direction gives the bisector, converted back
            // to radians.
            OutputAngle = (L1Angle * 180 / Math.PI - Angle / 2) * Math.PI / 180;
            

            return OutputAngle;
        }

        /// <summary>
        /// Min and max of each axis over X,Y or X,Y,Z groups; Z stays 0 in 2D mode and a trailing
        /// partial group is ignored. Example (3,1),(0,5): min (0,1), max (3,5). An empty array
        /// fails on the first index.
        /// </summary>
        public static void GetBoundingBox(double[] Coordinates, bool Is3D, out double[] MinPnt, out double[] MaxPnt)
        {
            MinPnt = new double[3];
            MaxPnt = new double[3];
            int increment = Is3D ? 3 : 2;

            List<double> XCords = new List<double>();
            List<double> YCords = new List<double>();
            List<double> ZCords = new List<double>();

            for (int i = 0; i < (Coordinates.Length / increment); i++)
            {
                XCords.Add(Coordinates[increment * i]);
                YCords.Add(Coordinates[(increment * i) + 1]);

                if (Is3D)
                    ZCords.Add(Coordinates[(increment * i) + 2]);
            }

            // Sorting each column's copy puts its minimum first and its maximum last.
            XCords.Sort();
            YCords.Sort();
            ZCords.Sort();

            MinPnt[0] = XCords[0];
            MinPnt[1] = YCords[0];

            MaxPnt[0] = XCords[XCords.Count - 1];
            MaxPnt[1] = YCords[YCords.Count - 1];

            if (Is3D)
            {
                MinPnt[2] = ZCords[0];
                MaxPnt[2] = ZCords[ZCords.Count - 1];
            }
        }

        /// <summary>
        /// Tests every segment of one polyline against every segment of the other, each lifted to
        /// its own constant elevation, and gathers the crossings as X,Y,Z triples. Z is
        /// interpolated along the first polyline's segment, so it equals LWPoly1Elevation.
        /// </summary>
        public static double[] PointOfInterSectionOfTwoLWPolylines(double[] LWPoly1Coords, double LWPoly1Elevation,
                                                                double[] LWPoly2Coords, double LWPoly2Elevation)
        {
            List<double> IntersectionPnts = new List<double>();
            double[] IntersectPnt = null;
            for (int i = 0; i < (LWPoly1Coords.Length / 2) - 1; i++)
            {
                for (int j = 0; j < (LWPoly2Coords.Length / 2) - 1; j++)
                {
                    IntersectPnt = GetIntersectPointTwoLines2D(new double[3] { LWPoly1Coords[2 * i], LWPoly1Coords[(2 * i) + 1], LWPoly1Elevation },
                                                                new double[3] { LWPoly1Coords[(2 * i) + 2], LWPoly1Coords[(2 * i) + 3], LWPoly1Elevation },
                                                                new double[3] { LWPoly2Coords[2 * j], LWPoly2Coords[(2 * j) + 1], LWPoly2Elevation },
                                                                new double[3] { LWPoly2Coords[(2 * j) + 2], LWPoly2Coords[(2 * j) + 3], LWPoly2Elevation }, false);

                    if (IntersectPnt != null)
                    {
                        IntersectionPnts.AddRange(IntersectPnt);
                    }
                }
            }
            // The crossings are thinned by 3D duplicate removal at 4 decimals, which drops repeats
            // of the previous hit and a last hit that repeats the first.
            double[] OutCoords = RemovingDuplicatePoints(IntersectionPnts.ToArray(), true, 4);

            return OutCoords;
        }

        /// <summary>
        /// Drops each point within DecimalPrecision of the point before it in the input, and the
        /// last point when it repeats the first. Example 2D (0,0),(0,0),(1,1),(0,0): the second
        /// point and the closing repeat go, leaving (0,0),(1,1). The comparison is with the
        /// previous input point, not the previous kept one.
        /// </summary>
        public static double[] RemovingDuplicatePoints(double[] Coordinates, bool Is3D, int DecimalPrecision)
        {
            List<double> outCords = new List<double>();
            int inc = Is3D ? 3 : 2;

            double[] cpnt = new double[3];
            double[] npnt = new double[3];

            int ArrLen = Coordinates.Length;

            if (Coordinates.Length > 0 && Math.Round(Coordinates[0], DecimalPrecision) == Math.Round(Coordinates[Coordinates.Length - inc], DecimalPrecision) &&
                Math.Round(Coordinates[1], DecimalPrecision) == Math.Round(Coordinates[Coordinates.Length - inc + 1], DecimalPrecision))
            {
                ArrLen = Coordinates.Length - inc;

                // In 3D the closing point is kept when its Z differs from the first point's.
                if (Is3D)
                    if (Math.Round(Coordinates[2], DecimalPrecision) == Math.Round(Coordinates[Coordinates.Length - 1], DecimalPrecision))
                        ArrLen = Coordinates.Length - inc;
                    else
                        ArrLen = Coordinates.Length;
            }
            // A single point is returned as it is.
            if (Coordinates.Length > 0 && Coordinates.Length < inc + 1)
            {
                outCords.Add(Coordinates[0]);
                outCords.Add(Coordinates[1]);
                if (Is3D)
                    outCords.Add(Coordinates[2]);

                return outCords.ToArray();
            }

            // If dropping the closing repeat leaves one point, this loop has no pair to read and
            // the result is empty.
            for (int i = 0; i < (ArrLen / inc) - 1; i++)
            {

                cpnt[0] = Coordinates[i * inc];
                cpnt[1] = Coordinates[i * inc + 1];
                cpnt[2] = Is3D ? Coordinates[i * inc + 2] : 0;

                npnt[0] = Coordinates[(i + 1) * inc];
                npnt[1] = Coordinates[(i + 1) * inc + 1];
                npnt[2] = Is3D ? Coordinates[(i + 1) * inc + 2] : 0;

                if (i == 0)
                {
                    outCords.Add(cpnt[0]);
                    outCords.Add(cpnt[1]);
                    if (Is3D)
                        outCords.Add(cpnt[2]);
                }

                // The distance is measured in plan only, so in 3D two points at the same X,Y with
                // different Z count as duplicates.
                if (Math.Round(GetDistTwoPts2D(cpnt, npnt), DecimalPrecision) == 0)
                    continue;

                outCords.Add(npnt[0]);
                outCords.Add(npnt[1]);
                if (Is3D)
                    outCords.Add(npnt[2]);
            }

            return outCords.ToArray();
        }

        /// <summary>
        /// Rounds each value and keeps the first occurrence of each rounded value in order; unlike
        /// the point version, repeats need not be next to each other. Example [1.004, 2, 1.001] at
        /// precision 2 gives [1.0, 2.0].
        /// </summary>
        public static double[] RemovingDuplicateValues(double[] ValueArray, int DecimalPrecision)
        {
            List<double> Values = new List<double>();
            for (int i = 0; i < ValueArray.Length; i++)
            {
                if (!Values.Contains((Math.Round(ValueArray[i], DecimalPrecision))))
                    Values.Add(Math.Round(ValueArray[i], DecimalPrecision));
            }
            return Values.ToArray();
        }

        /// <summary>
        /// Same removal as RemovingDuplicatePoints, applied in place, with Bulge trimmed alongside.
        /// </summary>
        public static void RemovingDuplicateVrtex(ref double[] Coordinates, ref double[] Bulge, bool Is3D, int DecimalPrecision)
        {
            List<double> outCords = new List<double>();
            List<double> outBulge = new List<double>();

            int inc = Is3D ? 3 : 2;

            double[] cpnt = new double[3];
            double[] npnt = new double[3];

            int ArrLen = Coordinates.Length;

            // Coordinates[0] is read directly, so the array must not be empty.
            if (Math.Round(Coordinates[0], DecimalPrecision) == Math.Round(Coordinates[Coordinates.Length - inc], DecimalPrecision) &&
                Math.Round(Coordinates[1], DecimalPrecision) == Math.Round(Coordinates[Coordinates.Length - inc + 1], DecimalPrecision))
            {
                ArrLen = Coordinates.Length - inc;

                if (Is3D)
                    if (Math.Round(Coordinates[2], DecimalPrecision) == Math.Round(Coordinates[Coordinates.Length - 1], DecimalPrecision))
                        ArrLen = Coordinates.Length - inc;
                    else
                        ArrLen = Coordinates.Length;
            }
            if (Coordinates.Length > 0 && Coordinates.Length < inc + 1)
            {
                outCords.Add(Coordinates[0]);
                outCords.Add(Coordinates[1]);
                if (Is3D)
                    outCords.Add(Coordinates[2]);

                Coordinates = outCords.ToArray();
            }

            for (int i = 0; i < (ArrLen / inc) - 1; i++)
            {
                cpnt[0] = Coordinates[i * inc];
                cpnt[1] = Coordinates[i * inc + 1];
                cpnt[2] = Is3D ? Coordinates[i * inc + 2] : 0;

                npnt[0] = Coordinates[(i + 1) * inc];
                npnt[1] = Coordinates[(i + 1) * inc + 1];
                npnt[2] = Is3D ? Coordinates[(i + 1) * inc + 2] : 0;

                if (i == 0)
                {
                    outCords.Add(cpnt[0]);
                    outCords.Add(cpnt[1]);
                    if (Is3D)
                        outCords.Add(cpnt[2]);

                    // The first kept vertex starts with the first segment's bulge.
                    outBulge.Add(Bulge[0]);
                }

                // Bulge i belongs to the segment from vertex i. A dropped vertex hands the bulge of
                // the segment leaving it to the kept vertex before it.
                if (Math.Round(GetDistTwoPts2D(cpnt, npnt), DecimalPrecision) == 0)
                {
                    outBulge[outBulge.Count - 1] = Bulge[i + 1];
                    continue;
                }

                outCords.Add(npnt[0]);
                outCords.Add(npnt[1]);
                if (Is3D)
                    outCords.Add(npnt[2]);
                // Bulge i + 1 belongs to the segment leaving the vertex just kept. Example
                // vertices A, A, B with bulges 0, 0.5, 0: the second A is dropped and A takes 0.5,
                // the bulge of A→B.
                outBulge.Add(Bulge[i + 1]);
            }

            // Both ref arguments are replaced by new arrays with one bulge per kept vertex; Bulge
            // needs one entry for every vertex read.
            Coordinates = outCords.ToArray();
            Bulge = outBulge.ToArray();
        }

        /// <summary>
        /// Returns, in this order, the centre, the arc length, the signed included angle and the
        /// radius of a bulged segment. Example (0,0)→(10,0) with bulge 1: θ = π, radius 5, centre
        /// (5,0), length ≈ 15.708. Length and radius are returned as absolute values and the
        /// centre's Z is 0.
        /// </summary>
        public static List<object> GetPolyArc_Parameters(double[] StartPoint, double[] EndPoint, double BulgeFactor)
        {
            List<object> Points = new List<object>();
            double[] arc_center = new double[3];
            double arc_interval = 0;

            double arc_radius = 0;
            double arc_angle = 0;

            arc_angle = 4 * Math.Atan(BulgeFactor);
            double LineDist = Math.Round(GetDistTwoPts2D(StartPoint, EndPoint), 4);
            // Radius from the chord rounded to 4 places; a negative bulge gives a negative angle
            // and radius, which puts the centre on the right of the chord.
            arc_radius = LineDist / (2 * Math.Sin(arc_angle / 2));
            arc_interval = arc_radius * arc_angle;

            double RadiusAngle = GetAngleinRadiansOfLine2D(StartPoint, EndPoint);

            // The turn (π − θ)/2 from the chord direction equals the π/2 − θ/2 used by the
            // segmentation helpers.
            arc_center[0] = StartPoint[0] + arc_radius * Math.Cos(RadiusAngle + ((Math.PI - arc_angle) / 2));
            arc_center[1] = StartPoint[1] + arc_radius * Math.Sin(RadiusAngle + ((Math.PI - arc_angle) / 2));
            arc_center[2] = 0;

            Points.Add(arc_center);             //CentrePoint
            Points.Add(Math.Abs(arc_interval)); //ArcLength
            Points.Add(arc_angle);              //Arc Angle
            Points.Add(Math.Abs(arc_radius));   //Radius

            return Points;
        }        

        /// <summary>
        /// Places stations along a bulged polyline where each gap can have its own size, taken in
        /// order from Intervals_Size, cutting each segment with LineSegmentation or
        /// ArcSegmentation. Returns coordinates, running distances and point indexes like the other
        /// segmentation methods. Example gaps 5, 10 on one straight line of length 20 in Interval
        /// mode: stations at 0, 5, 15 and the end 20.
        /// </summary>
        public static List<object> LWPolylineSegmentation_VariableIntervalSizes(double[] PolylineCoords, double[] BulgeFactors, double[] Intervals_Size, PointsMode SegOpts)
        {
            List<double> TotalCoords = new List<double>();
            List<double> TotalDistance = new List<double>();
            List<object> ReturnResults = new List<object>();
            List<int> CIndexes = new List<int>();

            double[] point1 = new double[3];
            double[] point2 = new double[3];

            List<object> TestObjs = new List<object>();
            double LastDist = 0, RemDist = 0, BulgeFactor;
            int Icount = 0, ModIntervalIndex = 0;
            double ModIntervalSize = 0;
            // ModIntervalSize starts at the first gap and grows by the next gap each time a
            // station reaches it, so it is the running distance the next station must reach; with
            // gaps 5, 10 it moves from 5 to 15.
            ModIntervalSize = Intervals_Size[ModIntervalIndex];

            for (int i = 0; i < (PolylineCoords.Length / 2) - 1; i++)
            {
                point1[0] = PolylineCoords[2 * i];
                point1[1] = PolylineCoords[(2 * i) + 1];
                point2[0] = PolylineCoords[(2 * i) + 2];
                point2[1] = PolylineCoords[(2 * i) + 3];

                BulgeFactor = BulgeFactors[i];
                if (BulgeFactor == 0)
                {
                    try
                    {

                        // Points come back with distances measured from the segment start; RemDist
                        // is where the next station falls inside this segment.
                        TestObjs = LineSegmentation(RemDist, Intervals_Size[ModIntervalIndex],
                                                    point1, point2);
                    }
                    catch
                    {                        
                        // When the gaps have run out the lookup throws, and the segment is split
                        // only at its ends by using its whole length as the step.
                        TestObjs =LineSegmentation(0, GetDistTwoPts2D(point1, point2),
                                              point1, point2);
                        
                    }
                }
                else
                {

                    try
                    {
                        TestObjs = ArcSegmentation(RemDist, Intervals_Size[ModIntervalIndex],
                                                        point1, point2, BulgeFactor);
                    }
                    catch
                    {
                        // An arc's fallback step is its length, fetched with the OnlyLength
                        // selection so it is item 0.
                        List<object> ArcParams = MathFunctions.GetPolyArc_Parameters(point1, point2, BulgeFactor, ArcParameters.OnlyLength);

                        TestObjs = ArcSegmentation(0, (double)ArcParams[0],
                                                        point1, point2, BulgeFactor);
                    }
                }

                // Item 0 is the flat X,Y array and item 1 the matching distances within the
                // segment; item 2, added to LastDist below, is the segment length.
                double[] NewCoords = ((Array)TestObjs[0]).Cast<double>().ToArray();
                double[] Distances = ((Array)TestObjs[1]).Cast<double>().ToArray();

                for (int j = 0; j < Distances.Length; j++)
                {
                    if (j == 0)
                    {
                        switch (SegOpts)
                        {                            
                            case PointsMode.Nodes:
                                break;
                            case PointsMode.NodesInterval:
                                break;
                            default:
                                // In Interval mode a segment's start point is kept only when its
                                // running distance is a whole multiple of the current target,
                                // checked to 6 decimals from both sides of the remainder.
                                if ((!((Math.Round((LastDist + Distances[j]) % ModIntervalSize, 6) == 0) || Math.Round(ModIntervalSize - ((LastDist + Distances[j]) % ModIntervalSize), 6) == 0)))
                                { continue; }
                                break;
                        }
                        // A point whose running distance does not exceed the last stored one is
                        // skipped, so a segment start already stored as the previous end is not
                        // repeated.
                        if (TotalDistance.Count != 0 && (LastDist + Distances[j] <= TotalDistance[TotalDistance.Count - 1]))
                            continue;

                        TotalCoords.Add(NewCoords[2 * j]);
                        TotalCoords.Add(NewCoords[(2 * j) + 1]);
                        TotalDistance.Add(LastDist + Distances[j]);
                        CIndexes.Add(Icount);
                        Icount++;
                        // When a stored point reaches the current target, the next gap is added to
                        // the target and the break leaves this segment; the check after the loop
                        // then re-runs it with the new gap. Past the last gap the catch's continue
                        // goes on with the next point instead.
                        if ((Math.Round((LastDist + Distances[j]) % ModIntervalSize, 6) == 0) || (Math.Round((ModIntervalSize - (LastDist + Distances[j]) % ModIntervalSize), 6) == 0))
                            if (Math.Round(LastDist + Distances[j] - ModIntervalSize, 4) == 0)
                            {
                                ModIntervalIndex++;
                                try
                                {
                                    ModIntervalSize += Intervals_Size[ModIntervalIndex];
                                }
                                catch
                                { continue; }
                                break;
                            }
                    }
                    else if ((j == Distances.Length - 1) && (i == (PolylineCoords.Length / 2) - 2))
                    {
                        TotalCoords.Add(NewCoords[2 * j]);
                        TotalCoords.Add(NewCoords[(2 * j) + 1]);
                        TotalDistance.Add(LastDist + Distances[j]);
                        CIndexes.Add(Icount);
                        Icount++;
                        if (Math.Round(LastDist + Distances[j] - ModIntervalSize, 4) == 0)
                        {
                            ModIntervalIndex++;
                            try
                            {
                                ModIntervalSize += Intervals_Size[ModIntervalIndex];
                            }
                            catch
                            { continue; }
                            break;
                        }
                        continue;
                    }
                    else
                    {
                        // Interior points are stored only in the interval modes and only when they
                        // land on the target. Nodes mode keeps just the segment starts and the
                        // final end.
                        if (SegOpts == PointsMode.NodesInterval || SegOpts == PointsMode.Interval)
                        {
                            if ((Math.Round((LastDist + Distances[j]) % ModIntervalSize, 6) == 0) || (Math.Round((ModIntervalSize - (LastDist + Distances[j]) % ModIntervalSize), 6) == 0))
                            {
                                if ((LastDist + Distances[j]) <= TotalDistance[TotalDistance.Count - 1])
                                    continue;

                                TotalCoords.Add(NewCoords[2 * j]);
                                TotalCoords.Add(NewCoords[(2 * j) + 1]);
                                TotalDistance.Add(LastDist + Distances[j]);
                                // Interior stations advance Icount without a CIndexes entry; only
                                // segment starts and the final end get one.
                                Icount++;
                                if (Math.Round(LastDist + Distances[j] - ModIntervalSize, 4) == 0)
                                {
                                    ModIntervalIndex++;
                                    try
                                    {
                                        ModIntervalSize += Intervals_Size[ModIntervalIndex];
                                    }
                                    catch
                                    { continue; }                                    
                                    break;
                                }
                            }
                        }
                    }
                }

                // LastDist becomes the running distance at this segment's end.
                LastDist += (double)TestObjs[2];
                try
                {
                    // ModIntervalSize minus the current gap is the previous station's distance. If
                    // the segment ran at least a full new gap past it, outside Nodes mode the
                    // segment is re-run (i--), with LastDist restored and RemDist set to that
                    // station's offset in the segment, so the rerun steps from it by the new gap;
                    // in the example it restarts from offset 5 and adds 15.
                    if ((LastDist - (ModIntervalSize - Intervals_Size[ModIntervalIndex])) >= Intervals_Size[ModIntervalIndex])
                    {
                        if (SegOpts != PointsMode.Nodes)
                        {
                            i--;
                            LastDist -= (double)TestObjs[2];
                            RemDist = ModIntervalSize - Intervals_Size[ModIntervalIndex] - LastDist;
                        }
                    }
                    else
                    {
                        // Otherwise RemDist is the part of the gap still to run into the next
                        // segment.
                        RemDist = Intervals_Size[ModIntervalIndex] - (LastDist - (ModIntervalSize - Intervals_Size[ModIntervalIndex]));
                    }
                }
                catch
                { }
            }
            ReturnResults.Add(TotalCoords);
            ReturnResults.Add(TotalDistance);
            ReturnResults.Add(CIndexes);
            return ReturnResults;
        }
	
		/// <summary>
		/// Same arc values as the three-argument overload, but only those named in ArcParams are
		/// returned, in the order centre, length, angle, radius; e.g. LengthRadius gives [length,
		/// radius].
		/// </summary>
		public static List<object> GetPolyArc_Parameters(double[] StartPoint, double[] EndPoint, double BulgeFactor, ArcParameters ArcParams)
        {
            List<object> Points = new List<object>();
            double[] arc_center = new double[3];
            double arc_interval = 0;
            double LineDist = 0;
            double arc_radius = 0;
            double arc_angle = 0;

            arc_angle = 4 * Math.Atan(BulgeFactor);
            LineDist = Math.Round(MathFunctions.GetDistTwoPts2D(StartPoint, EndPoint), 4);
            arc_radius = LineDist / (2 * Math.Sin(arc_angle / 2));
            arc_interval = arc_radius * arc_angle;

            double RadiusAngle = GetAngleinRadiansOfLine2D(StartPoint, EndPoint);

            arc_center = new double[3] { StartPoint[0] + arc_radius * Math.Cos(RadiusAngle + ((Math.PI - arc_angle) / 2)), 
                                                StartPoint[1] + arc_radius * Math.Sin(RadiusAngle + ((Math.PI - arc_angle) / 2)),
                                                0};

            // Substring tests on the enum name: CentreLengthAngleRadius contains all four words
            // and returns all four values.
            if (ArcParams.ToString().Contains("Centre"))
                Points.Add(arc_center);
            if (ArcParams.ToString().Contains("Length"))
                Points.Add(Math.Abs(arc_interval));
            if (ArcParams.ToString().Contains("Angle"))
                Points.Add(arc_angle);
            if (ArcParams.ToString().Contains("Radius"))
                Points.Add(Math.Abs(arc_radius));

            return Points;
        }

        /// <summary>
        /// Splits a straight segment into its start point, points at InitialOffset, InitialOffset +
        /// IntervalSize and so on strictly before the end, and its end point. Returns the flat X,Y
        /// array, the distances from the start and the segment length. Example length 10, offset 3,
        /// step 4: distances 0, 3, 7, 10.
        /// </summary>
        public static List<object> LineSegmentation(double InitialOffset, double IntervalSize, double[] StartPoint, double[] EndPoint)
        {
            List<object> DividedPnts = new List<object>();
            List<double> arcPoints = new List<double>();
            List<double> arcDistance = new List<double>();
            double LineAngle = 0, Distancenew;

            double[] ComparePoint = new double[2];
            try
            {
                // Coincident points throw inside the angle helper; the angle stays 0 and, with
                // zero length, the loop adds nothing.
                LineAngle = GetAngleinRadiansOfLine2D(StartPoint, EndPoint);
            }
            catch
            { }

            arcPoints.Add(StartPoint[0]);
            arcPoints.Add(StartPoint[1]);
            arcDistance.Add(0);

            // Offsets are taken as absolute values, so a negative InitialOffset or IntervalSize
            // also walks forward.
            Distancenew = Math.Abs(InitialOffset);

            // IntervalSize must be non-zero whenever InitialOffset is shorter than the segment, or
            // the loop does not advance.
            for (; Distancenew < GetDistTwoPts2D(StartPoint, EndPoint); Distancenew += Math.Abs(IntervalSize))
            {
                    ComparePoint[0] = StartPoint[0] + Math.Cos(LineAngle) * Distancenew;
                    ComparePoint[1] = StartPoint[1] + Math.Sin(LineAngle) * Distancenew;
                    // An offset of 0 is the start point, already added above, so it is not added
                    // again.
                    if (Distancenew != 0)
                    {
                        arcPoints.Add(ComparePoint[0]);
                        arcPoints.Add(ComparePoint[1]);
                        arcDistance.Add(Distancenew);
                    }
            }
            // The loop stops before the full length, so the end point appended here is not
            // repeated by the last step.
            arcPoints.Add(EndPoint[0]);
            arcPoints.Add(EndPoint[1]);
            arcDistance.Add(GetDistTwoPts2D(StartPoint, EndPoint));
            DividedPnts.Add(arcPoints.ToArray());
            DividedPnts.Add(arcDistance.ToArray());
            DividedPnts.Add(GetDistTwoPts2D(StartPoint, EndPoint));
            return DividedPnts;
        }


        /// <summary>
        /// Arc counterpart of LineSegmentation: points at InitialOffset and then every IntervalSize
        /// measured along the arc, plus both ends, with the arc length as item 2. Example bulge 1
        /// from (0,0) to (10,0): centre (5,0), start angle 180°; a step of half the length turns
        /// 90° and lands on (5,−5).
        /// </summary>
        public static List<object> ArcSegmentation(double InitialOffset, double IntervalSize, double[] StartPoint, double[] EndPoint, double BulgeFactor)
        {
            List<object> DividedPnts = new List<object>();
            List<double> arcPoints = new List<double>();
            List<double> arcDistance = new List<double>();
            List<object> arcParams = new List<object>();

            double[] ComparePoint = new double[2];
            double[] arc_center = new double[3];
            double RadiusAngle = 0;
            int dequal = 0;

            // dequal makes the walk counterclockwise for a positive bulge and clockwise for a
            // negative one; the radius used below is the absolute one.
            if (BulgeFactor > 0)
                dequal = 1;
            else if (BulgeFactor < 0)
                dequal = -1;

            arcParams = GetPolyArc_Parameters(StartPoint, EndPoint, BulgeFactor);

            arc_center = (double[])arcParams[0];
            // Start angle from the centre to StartPoint; each point turns dequal · Dist / radius
            // radians from it.
            RadiusAngle = GetAngleinRadiansOfLine2D(arc_center, StartPoint);

            arcPoints.Add(StartPoint[0]);
            arcPoints.Add(StartPoint[1]);
            arcDistance.Add(0);

            // Distances run along the arc and stop before its full length, so the end point is
            // appended once below.
            for (double Dist = Math.Abs(InitialOffset); Dist < (double)arcParams[1]; Dist += Math.Abs(IntervalSize))
            {
                ComparePoint[0] = arc_center[0] + (double)arcParams[3] * Math.Cos(RadiusAngle + (dequal * Dist / (double)arcParams[3]));
                ComparePoint[1] = arc_center[1] + (double)arcParams[3] * Math.Sin(RadiusAngle + (dequal * Dist / (double)arcParams[3]));
                if (Dist != 0)
                {
                    arcPoints.Add(ComparePoint[0]);
                    arcPoints.Add(ComparePoint[1]);
                    arcDistance.Add(Dist);
                }
            }
            arcPoints.Add(EndPoint[0]);
            arcPoints.Add(EndPoint[1]);
            arcDistance.Add((double)arcParams[1]);
            DividedPnts.Add(arcPoints.ToArray());
            DividedPnts.Add(arcDistance.ToArray());
            DividedPnts.Add((double)arcParams[1]);
            return DividedPnts;
        }	  		  

        /// <summary>
        /// Angles in radians between the line and the X, Y and Z axes, from the direction cosines Δ
        /// / length. Example (0,0,0)→(1,0,0): 0, π/2, π/2. Returns null when the points coincide.
        /// </summary>
        public static double[] GetDirectionAnglesof3DLine(double[] Point1, double[] Point2)
        {
            double[] DetailsOfAn3DPolyline = null;
            double distance = 0;

            distance = GetDistanceBetweenTwo3DPoints(Point1, Point2);
            if (distance != 0)
            {
                DetailsOfAn3DPolyline = new double[3];
                DetailsOfAn3DPolyline[0] = Math.Acos((Point2[0] - Point1[0]) / distance);
                DetailsOfAn3DPolyline[1] = Math.Acos((Point2[1] - Point1[1]) / distance);
                DetailsOfAn3DPolyline[2] = Math.Acos((Point2[2] - Point1[2]) / distance);
            }
            return DetailsOfAn3DPolyline;
        }

        /// <summary>
        /// Intersects the infinite line through Point1 and Point2 with the plane Ax + By + Cz + D =
        /// 0; t is 0 at Point1 and 1 at Point2. Example plane z = 5, i.e. (0, 0, 1, −5), with
        /// Point1 at z 0 and Point2 at z 10: t = 0.5. A line parallel to the plane divides by zero,
        /// which for doubles gives infinite or NaN coordinates rather than an exception.
        /// </summary>
        public static double[] GetInter_PlaneandLine(double[] Plane_Params, double[] Point1, double[] Point2)
        {
            double[] InterPnt = null;
            double t = 0;
            try
            {
                t = -(Plane_Params[3] + Plane_Params[0] * Point1[0] + Plane_Params[1] * Point1[1] + Plane_Params[2] * Point1[2])
                    / (Plane_Params[0] * (Point2[0] - Point1[0]) + Plane_Params[1] * (Point2[1] - Point1[1]) + Plane_Params[2] * (Point2[2] - Point1[2]));
                InterPnt = new double[3];
                InterPnt[0] = Point1[0] + ((Point2[0] - Point1[0]) * t);
                InterPnt[1] = Point1[1] + ((Point2[1] - Point1[1]) * t);
                InterPnt[2] = Point1[2] + ((Point2[2] - Point1[2]) * t);
            }
            catch { }

            return InterPnt;
        }

        /// <summary>
        /// Area between an arc and its chord: the sector θ/2 · R² minus the triangle from the
        /// centre, R² · cos(θ/2) · sin(θ/2). Example bulge 1 on a chord of 10: θ = π, R = 5, sector
        /// ≈ 39.27, triangle 0. For arcs over a half circle cos(θ/2) is negative, so the triangle
        /// term adds to the sector.
        /// </summary>
        public static double SegmentArea(double[] P1, double[] P2, double bulge)
        {
            double A = System.Math.Abs(GetArcAngle(bulge));
            double R = GetArcRadius(GetDistTwoPts2D(P1, P2), A);
            double pie = A / 2 * R * R;
            double triangle = R * R * (System.Math.Cos(A / 2) * System.Math.Sin(A / 2));
            return pie - triangle;
        }

        /// <summary>
        /// Treats the polyline as closed.
        /// </summary>
        public static double[] GetIntersection_PolylineAndLine(double[] PolylineCoords, double[] Point1, double[] Point2)
        {
            return GetIntersection_PolylineAndLine(PolylineCoords, Point1, Point2, true);
        }

        /// <summary>
        /// Returns the first crossing of the segment Point1→Point2 with the polyline, testing the
        /// closing edge first when isClosed. Edges are tested with 6-decimal rounding, which rounds
        /// Point1 and Point2 in place. No crossing gives null; a polyline of fewer than two
        /// vertices returns the initial (0,0,0).
        /// </summary>
        public static double[] GetIntersection_PolylineAndLine(double[] PolylineCoords, double[] Point1, double[] Point2, bool isClosed)
        {
            double[] InntersectPoint = new double[3];
            double[] StartPoint = new double[2];
            double[] EndPoint = new double[2];
            for (int i = 0; i < PolylineCoords.Length - 3; i += 2)
            {
                if (i == 0 && isClosed)
                {
                    StartPoint[0] = PolylineCoords[i];
                    StartPoint[1] = PolylineCoords[i + 1];
                    EndPoint[0] = PolylineCoords[PolylineCoords.Length - 2];
                    EndPoint[1] = PolylineCoords[PolylineCoords.Length - 1];
                    InntersectPoint = GetIntersectPointTwoLines2D(StartPoint, EndPoint, Point1, Point2, false, 6);
                    if (InntersectPoint != null)
                    {
                        break;
                    }
                }

                StartPoint[0] = PolylineCoords[i];
                StartPoint[1] = PolylineCoords[i + 1];
                EndPoint[0] = PolylineCoords[i + 2];
                EndPoint[1] = PolylineCoords[i + 3];
                InntersectPoint = GetIntersectPointTwoLines2D(StartPoint, EndPoint, Point1, Point2, false, 6);
                if (InntersectPoint != null)
                {
                    break;
                }
            }
            return InntersectPoint;
        }

        /// <summary>
        /// Like the previous overload, but an edge with a non-zero bulge is tested as an arc with
        /// IntersectionPointOfLineAndArc, and the first of its hits is returned. Straight edges use
        /// the 8-decimal rounded intersection, which rounds Point1 and Point2 in place.
        /// </summary>
        public static double[] GetIntersection_PolylineAndLine(double[] PolylineCoords, double[] Bulge, double[] Point1, double[] Point2, bool isClosed)
        {
            // Null until a crossing is found: an arc that is not crossed leaves no point behind.
            double[] InntersectPoint = null;
            double[] StartPoint = new double[2];
            double[] EndPoint = new double[2];
            double arc_bulge;
            for (int i = 0; i < PolylineCoords.Length - 3; i += 2)
            {
                if (i == 0 && isClosed)
                {
                    StartPoint[0] = PolylineCoords[i];
                    StartPoint[1] = PolylineCoords[i + 1];
                    EndPoint[0] = PolylineCoords[PolylineCoords.Length - 2];
                    EndPoint[1] = PolylineCoords[PolylineCoords.Length - 1];

                    if (Bulge[i / 2] == 0)
                    {
                        InntersectPoint = GetIntersectPointTwoLines2D(StartPoint, EndPoint, Point1, Point2, false, 8);
                    }
                    else
                    {
                        arc_bulge = Bulge[i / 2];
                        List<double[]> ArcInterSections = new List<double[]>();
                        // For a negative bulge the arc's ends are passed in swapped order while
                        // the bulge value stays as it is.
                        if (arc_bulge > 0)
                            ArcInterSections = IntersectionPointOfLineAndArc(arc_bulge, StartPoint, EndPoint, Point1, Point2);
                        else
                            ArcInterSections = IntersectionPointOfLineAndArc(arc_bulge, EndPoint, StartPoint, Point1, Point2);

                        if (ArcInterSections.Count > 0)
                        {
                            InntersectPoint = ArcInterSections[0]; //Selecting Corrosponding Intersection Point only.
                            break;
                        }
                    }

                    if (InntersectPoint != null)
                    {
                        break;
                    }
                }

                StartPoint[0] = PolylineCoords[i];
                StartPoint[1] = PolylineCoords[i + 1];
                EndPoint[0] = PolylineCoords[i + 2];
                EndPoint[1] = PolylineCoords[i + 3];
                if (Bulge[i / 2] == 0)
                {
                    InntersectPoint = GetIntersectPointTwoLines2D(StartPoint, EndPoint, Point1, Point2, false, 8);
                }
                else
                {

                    arc_bulge = Bulge[i / 2];
                    List<double[]> ArcInterSections = new List<double[]>();
                    if (arc_bulge > 0)
                        ArcInterSections = IntersectionPointOfLineAndArc(arc_bulge, StartPoint, EndPoint, Point1, Point2);
                    else
                        ArcInterSections = IntersectionPointOfLineAndArc(arc_bulge, EndPoint, StartPoint, Point1, Point2);

                    if (ArcInterSections.Count > 0)
                    {
                        InntersectPoint = ArcInterSections[0]; //Selecting Corrosponding Intersection Point only.
                        break;
                    }
                }


                if (InntersectPoint != null)
                {
                    break;
                }
            }
            return InntersectPoint;
        }

        /// <summary>
        /// Inverse of GetArcAngle: tan(θ/4), so a half circle, π, gives 1.
        /// </summary>
        public static double ArcToBulge(double TotalAngle)
        {
            return Math.Tan(TotalAngle / 4);
        }
        /// <summary>
        /// Reverses the order of the X,Y,Z triples while keeping each triple's own order; the
        /// length must be a multiple of 3. Example (1,2,3,4,5,6) gives (4,5,6,1,2,3).
        /// </summary>
        public static double[] Reverse3DPolyline(double[] Coordinates)
        {
            List<double> XCoords = new List<double>();
            for (int i = Coordinates.Length - 1; i > 0; i -= 3)
            {
                XCoords.Add(Coordinates[i - 2]);
                XCoords.Add(Coordinates[i - 1]);
                XCoords.Add(Coordinates[i]);
            }
            return XCoords.ToArray();
        }

        /// <summary>
        /// List form of the same reversal; the input list is left unchanged.
        /// </summary>
        public static List<double> Reverse3DPolyline(List<double> Coordinates)
        {
            List<double> XCoords = new List<double>();
            for (int i = Coordinates.Count - 1; i > 0; i -= 3)
            {
                XCoords.Add(Coordinates[i - 2]);
                XCoords.Add(Coordinates[i - 1]);
                XCoords.Add(Coordinates[i]);
            }
            return XCoords;
        }

        /// <summary>
        /// Appends Elevation after each X,Y pair; a trailing odd value is dropped.
        /// </summary>
        public static List<double> Convert2Dto3DCoordinates(List<double> Coordinates, double Elevation)
        {
            List<double> XCoords = new List<double>();
            for (int i = 0; i < Coordinates.Count - 1; i += 2)
            {
                XCoords.Add(Coordinates[i]);
                XCoords.Add(Coordinates[i + 1]);
                XCoords.Add(Elevation);
            }

            return XCoords;
        }

        /// <summary>
        /// Keeps X and Y of each triple; an incomplete last triple is dropped.
        /// </summary>
        public static List<double> Convert3Dto2DCoordinates(List<double> Coordinates)
        {
            List<double> XCoords = new List<double>();
            for (int i = 0; i < Coordinates.Count - 2; i += 3)
            {
                XCoords.Add(Coordinates[i]);
                XCoords.Add(Coordinates[i + 1]);
            }

            return XCoords;
        }

        /// <summary>
        /// Array form: Elevation after each X,Y pair.
        /// </summary>
        public static double[] Convert2Dto3DCoordinates(double[] Coordinates, double Elevation)
        {
            List<double> XCoords = new List<double>();
            for (int i = 0; i < Coordinates.Length - 1; i += 2)
            {
                XCoords.Add(Coordinates[i]);
                XCoords.Add(Coordinates[i + 1]);
                XCoords.Add(Elevation);
            }

            return XCoords.ToArray();
        }

        /// <summary>
        /// Array form: X and Y of each triple.
        /// </summary>
        public static double[] Convert3Dto2DCoordinates(double[] Coordinates)
        {
            List<double> XCoords = new List<double>();
            for (int i = 0; i < Coordinates.Length - 2; i += 3)
            {
                XCoords.Add(Coordinates[i]);
                XCoords.Add(Coordinates[i + 1]);
            }

            return XCoords.ToArray();

        }

        /// <summary>
        /// Reverses vertices and bulges only when the signed area is not positive, so a
        /// counterclockwise outline is left as it is and a collinear one is reversed.
        /// </summary>
        public static void PolyLineToCounterClockWise(ref double[] Cords, ref double[] dBulge)
        {
            try
            {
                if (!Is2DPolygoninCCW(Cords))
                {
                    Reverse2DPolyline(ref Cords, ref dBulge);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Tests the winding of the X,Y projection and reverses the triples when it is not
        /// counterclockwise.
        /// </summary>
        public static void PolyLine3DToCounterClockWise(ref double[] Cords)
        {
            try
            {
                double[] PnlCoords = Convert3Dto2DCoordinates(Cords);
                if (!Is2DPolygoninCCW(PnlCoords))
                {
                    Cords = Reverse3DPolyline(Cords);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reverses vertex order and negates the bulges so arcs keep their shape when traversed
        /// backwards. Example 3 vertices with bulges b0, b1, b2: result −b1, −b0, −b2, i.e. segment
        /// v2→v1 takes −b1, v1→v0 takes −b0 and the closing v0→v2 takes −b2.
        /// </summary>
        public static void Reverse2DPolyline(ref double[] Cords, ref double[] dBulge)
        {
            List<double> XCords = new List<double>();
            List<double> YBulge = new List<double>();
            for (int i = Cords.Length - 1; i > 0; i -= 2)
            {
                XCords.Add(Cords[i - 1]);
                XCords.Add(Cords[i]);
                // Going backwards, each vertex after the first written takes the negated bulge of
                // the segment that ends at it.
                if (i > 2)
                {
                    if (dBulge.Length != 0)
                    YBulge.Add(-dBulge[((i - 1) / 2) - 1]);
                }
            }

            // The closing segment's bulge comes last; an empty bulge array stays empty.
            if (dBulge.Length!=0)
            YBulge.Add(-dBulge[dBulge.Length-1]);
            Cords = XCords.ToArray();
            try
            {
                dBulge = YBulge.ToArray();
            }
            catch
            { }
        }

        /// <summary>
        /// Reverses the X,Y pairs only.
        /// </summary>
        public static void Reverse2DPolyline(ref double[] Cords)
        {
            List<double> XCords = new List<double>();
            for (int i = Cords.Length - 1; i > 0; i -= 2)
            {
                XCords.Add(Cords[i - 1]);
                XCords.Add(Cords[i]);
            }
            Cords = XCords.ToArray();
        }

        /// <summary>
        /// Scales each point about RefPoint by a separate factor per axis. Example RefPoint (0,0),
        /// factors 2 and 3: (1,1) becomes (2,3). In 2D only the X and Y factors are checked.
        /// </summary>
        public static double[] ScalingPoints(double[] Points, double[] RefPoint, double XScaleFactor, double YScaleFactor, double ZScaleFactor, bool Is3D)
        {
            double xoffset = 0, yoffset = 0, zoffset = 0;
            double[] NewPoints = new double[Points.Length];

            if (Is3D)
            {
                for (int j = 0; j < Points.Length / 3; j++)
                {
                    // All three factors must be positive for a point to be scaled; the test is the
                    // same for every point, so either all points scale or all are copied
                    // unchanged.
                    if (XScaleFactor > 0 && YScaleFactor > 0 && ZScaleFactor > 0)
                    {
                        xoffset = Points[j * 3] - RefPoint[0];
                        yoffset = Points[(j * 3) + 1] - RefPoint[1];
                        zoffset = Points[(j * 3) + 2] - RefPoint[2];

                        NewPoints[j * 3] = RefPoint[0] + xoffset * XScaleFactor;
                        NewPoints[(j * 3) + 1] = RefPoint[1] + yoffset * YScaleFactor;
                        NewPoints[(j * 3) + 2] = RefPoint[2] + zoffset * ZScaleFactor;
                    }
                    else
                    {
                        NewPoints[j * 3] = Points[(j * 3)];
                        NewPoints[(j * 3) + 1] = Points[(j * 3) + 1];
                        NewPoints[(j * 3) + 2] = Points[(j * 3) + 2];
                    }
                }
            }
            else if (!Is3D)
            {
                for (int j = 0; j < Points.Length / 2; j++)
                {
                    if (XScaleFactor > 0 && YScaleFactor > 0)
                    {
                        xoffset = Points[j * 2] - RefPoint[0];
                        yoffset = Points[(j * 2) + 1] - RefPoint[1];

                        NewPoints[j * 2] = RefPoint[0] + xoffset * XScaleFactor;
                        NewPoints[(j * 2) + 1] = RefPoint[1] + yoffset * YScaleFactor;
                    }
                    else
                    {
                        NewPoints[(j * 2)] = Points[(j * 2)];
                        NewPoints[(j * 2) + 1] = Points[(j * 2) + 1];
                    }
                }
            }

            return NewPoints;
        }

        /// <summary>
        /// Translates all points by ToPoint − FromPoint. Example from (0,0,0) to (1,2,0): (5,5)
        /// becomes (6,7). Throws when SourcePoints is empty or not a whole number of groups.
        /// </summary>
        public static double[] MovingPoints(double[] SourcePoints, bool Is3D, double[] FromPoint, double[] ToPoint)
        {
            try
            {
                double[] MovedPoints = null;
                // The offsets read all three entries of FromPoint and ToPoint, so both need a Z
                // even when Is3D is false.
                double Xoffset = ToPoint[0] - FromPoint[0], Yoffset = ToPoint[1] - FromPoint[1], Zoffset = ToPoint[2] - FromPoint[2];

                int TotalIncrement = Is3D ? 3 : 2; // Crucial Decision making increment on Is3D State

                if (SourcePoints.Length > 0 && SourcePoints.Length % TotalIncrement == 0)
                    MovedPoints = new double[(SourcePoints.Length)];
                else
                    throw new Exception("Invalid/Incomplete data: SourcePoints");

                for (int j = 0; j < SourcePoints.Length / TotalIncrement; j++)
                {
                    MovedPoints[(TotalIncrement * j)] = SourcePoints[(TotalIncrement * j)] + Xoffset;
                    MovedPoints[(TotalIncrement * j) + 1] = SourcePoints[(TotalIncrement * j) + 1] + Yoffset;
                    if (Is3D)
                        MovedPoints[(TotalIncrement * j) + 2] = SourcePoints[(TotalIncrement * j) + 2] + Zoffset;
                }
                return MovedPoints;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Offsets a closed outline: it is first made counterclockwise and cleared of repeated
        /// vertices, then each vertex moves along the bisector of its two edges. Positive Offset
        /// enlarges the outline.
        /// </summary>
        public static void Offset2DPolyline(ref double[] Cords, ref double[] dBulge, double Offset)
        {
            PolyLineToCounterClockWise(ref Cords, ref dBulge);
            RemovingDuplicateVrtex(ref Cords, ref dBulge, false, 6);

            List<double> OffsetCoords = new List<double>();
            List<double> Obulge = new List<double>();
            
            double[] pnt1 = new double[2];
            double[] pnt2 = new double[2];
            double[] pnt3 = new double[2];

            for (int i = 0; i < Cords.Length - 1; i += 2)
            {
                if (i == 0)
                {
                    pnt1[0] = Cords[i];
                    pnt1[1] = Cords[i + 1];
                    pnt2[0] = Cords[i + 2];
                    pnt2[1] = Cords[i + 3];
                    pnt3[0] = Cords[Cords.Length - 2];
                    pnt3[1] = Cords[Cords.Length - 1];
                }
                else if (i == Cords.Length - 2)
                {
                    pnt1[0] = Cords[i];
                    pnt1[1] = Cords[i + 1];
                    pnt2[0] = Cords[0];
                    pnt2[1] = Cords[1];
                    pnt3[0] = Cords[i - 2];
                    pnt3[1] = Cords[i - 1];
                }
                else
                {
                    pnt1[0] = Cords[i];
                    pnt1[1] = Cords[i + 1];
                    pnt2[0] = Cords[i + 2];
                    pnt2[1] = Cords[i + 3];
                    pnt3[0] = Cords[i - 2];
                    pnt3[1] = Cords[i - 1];
                }

                // Directions into (sl3) and out of (sl1) the vertex, in degrees.
                double sl3 = GetSlopeOfLine2D(pnt3, pnt1);
                double sl1 = GetSlopeOfLine2D(pnt1, pnt2);
                if (sl1 == 0)
                    sl1 = 360;
                // bsl is half the difference between the outgoing and incoming directions; moving
                // Offset / cos(bsl) along the bisector leaves both neighbouring edges Offset away.
                // Example square (0,0),(2,0),(2,2),(0,2), Offset 1: at (0,0) the directions are
                // 270° and 0° taken as 360°, bsl = 45°, and the vertex moves 1.414 along 225° to
                // (−1,−1).
                double bsl = (sl1 - sl3) * Math.PI / 180;
                bsl = bsl / 2; //Bisections or Linear Bulge between Two Slope Angles.

                double bdist = Offset / (Math.Cos(bsl));

                // Subtracting along bsl + sl3 + 90° moves the vertex to the right of travel, which
                // is outside a counterclockwise outline.
                OffsetCoords.Add(pnt1[0] - bdist * Math.Cos(bsl + (sl3 * Math.PI / 180) + Math.PI / 2));
                OffsetCoords.Add(pnt1[1] - bdist * Math.Sin(bsl + (sl3 * Math.PI / 180) + Math.PI / 2));
            }

            Cords = OffsetCoords.ToArray();
            dBulge = Obulge.ToArray();
        }

        /// <summary>
        /// Same vertex offset for an outline without bulges, returning a new array rounded to 6
        /// places. A zero bulge array with one entry per vertex lets the shared helpers run, and
        /// they build new arrays, so the caller's array is left unchanged.
        /// </summary>
        public static double[] Offset2DPolyline(double[] Cords, double Offset)
        {
            double[] cordBuldge = new double[Cords.Length / 2];

            PolyLineToCounterClockWise(ref Cords, ref cordBuldge);
            RemovingDuplicateVrtex(ref Cords, ref cordBuldge, false, 6);

            List<double> OffsetCoords = new List<double>();

            double[] pnt1 = new double[2];
            double[] pnt2 = new double[2];
            double[] pnt3 = new double[2];

            for (int i = 0; i < Cords.Length - 1; i += 2)
            {
                if (i == 0)
                {
                    pnt1[0] = Cords[i];
                    pnt1[1] = Cords[i + 1];
                    pnt2[0] = Cords[i + 2];
                    pnt2[1] = Cords[i + 3];
                    pnt3[0] = Cords[Cords.Length - 2];
                    pnt3[1] = Cords[Cords.Length - 1];
                }
                else if (i == Cords.Length - 2)
                {
                    pnt1[0] = Cords[i];
                    pnt1[1] = Cords[i + 1];
                    pnt2[0] = Cords[0];
                    pnt2[1] = Cords[1];
                    pnt3[0] = Cords[i - 2];
                    pnt3[1] = Cords[i - 1];
                }
                else
                {
                    pnt1[0] = Cords[i];
                    pnt1[1] = Cords[i + 1];
                    pnt2[0] = Cords[i + 2];
                    pnt2[1] = Cords[i + 3];
                    pnt3[0] = Cords[i - 2];
                    pnt3[1] = Cords[i - 1];
                }

                double sl3 = GetSlopeOfLine2D(pnt3, pnt1);
                double sl1 = GetSlopeOfLine2D(pnt1, pnt2);
                if (sl1 == 0)
                    sl1 = 360;
                double bsl = (sl1 - sl3) * Math.PI / 180;
                bsl = bsl / 2;

                double bdist = Offset / (Math.Cos(bsl));
                OffsetCoords.Add(Math.Round(pnt1[0] - bdist * Math.Cos(bsl + (sl3 * Math.PI / 180) + Math.PI / 2), 6));
                OffsetCoords.Add(Math.Round(pnt1[1] - bdist * Math.Sin(bsl + (sl3 * Math.PI / 180) + Math.PI / 2), 6)); ;
            }

            return OffsetCoords.ToArray();
        }

        /// <summary>
        /// Same as the previous overload, with the ends of an open polyline moved straight sideways
        /// by Offset. The winding test still treats the points as closed, so an open polyline
        /// listed clockwise is reversed first.
        /// </summary>
        public static double[] Offset2DPolyline(double[] Cords, double Offset, bool isClosed)
        {
            double[] cordBuldge = new double[Cords.Length / 2];

            PolyLineToCounterClockWise(ref Cords, ref cordBuldge);
            RemovingDuplicateVrtex(ref Cords, ref cordBuldge, false, 6);

            List<double> OffsetCoords = new List<double>();

            double[] pnt1 = new double[2];
            double[] pnt2 = new double[2];
            double[] pnt3 = new double[2];

            for (int i = 0; i < Cords.Length - 1; i += 2)
            {
                if (i == 0)
                {
                    pnt1[0] = Cords[i];
                    pnt1[1] = Cords[i + 1];
                    pnt2[0] = Cords[i + 2];
                    pnt2[1] = Cords[i + 3];
                    pnt3[0] = Cords[Cords.Length - 2];
                    pnt3[1] = Cords[Cords.Length - 1];
                }
                else if (i == Cords.Length - 2)
                {
                    pnt1[0] = Cords[i];
                    pnt1[1] = Cords[i + 1];
                    pnt2[0] = Cords[0];
                    pnt2[1] = Cords[1];
                    pnt3[0] = Cords[i - 2];
                    pnt3[1] = Cords[i - 1];
                }
                else
                {
                    pnt1[0] = Cords[i];
                    pnt1[1] = Cords[i + 1];
                    pnt2[0] = Cords[i + 2];
                    pnt2[1] = Cords[i + 3];
                    pnt3[0] = Cords[i - 2];
                    pnt3[1] = Cords[i - 1];
                }

                double sl3 = GetSlopeOfLine2D(pnt3, pnt1);
                double sl1 = GetSlopeOfLine2D(pnt1, pnt2);
                // Open polyline: the first vertex uses its single edge's direction on both sides,
                // so it moves straight sideways.
                if (i == 0 && !isClosed)
                    sl3 = sl1;
                // Open polyline: the last vertex does the same with its incoming edge.
                if (i == Cords.Length - 2 && !isClosed)
                    sl1 = sl3;
                if (sl1 == 0)
                    sl1 = 360;
                double bsl = (sl1 - sl3) * Math.PI / 180;
                bsl = bsl / 2;

                double bdist = Offset / (Math.Cos(bsl));
                OffsetCoords.Add(Math.Round(pnt1[0] - bdist * Math.Cos(bsl + (sl3 * Math.PI / 180) + Math.PI / 2), 6));
                OffsetCoords.Add(Math.Round(pnt1[1] - bdist * Math.Sin(bsl + (sl3 * Math.PI / 180) + Math.PI / 2), 6)); ;
            }
            return OffsetCoords.ToArray();
        }

        /// <summary>
        /// Shifts both points Offset to the right of Point1→Point2. Example (0,0)→(10,0), Offset 1:
        /// both points move to Y = −1. Coincident points make the angle call throw.
        /// </summary>
        public static void Line2DOffset(ref double[] Point1, ref double[] Point2, double Offset)
        {
            double Angle = GetAngleinRadiansOfLine2D(Point1, Point2) + (Math.PI / 2);
            double AngleCheck = Math.Round(Angle * 180 / Math.PI, 4);
                Point1[0] = Point1[0] - Offset * Math.Cos(Angle);
                Point1[1] = Point1[1] - Offset * Math.Sin(Angle);
                Point2[0] = Point2[0] - Offset * Math.Cos(Angle);
                Point2[1] = Point2[1] - Offset * Math.Sin(Angle);
        }

        /// <summary>
        /// Sweeps a profile along a 3D path: at each path vertex the profile's sideways offsets are
        /// laid along that vertex's bisector, as in Offset2DPolyline, and its heights are added to
        /// the vertex's Z. The result has one list of X,Y,Z points per path vertex, in path order.
        /// </summary>
        public static List<List<double>> ExturdeAlongthePathin3D(ref double[] ExtPathCords, double[] Face, double[] BasePoint, bool isClosed)
        {
            List<List<double>> BaseFaces = new List<List<double>>();
            List<double> TempBase = new List<double>();
            List<double> BaseDistances = new List<double>();
            List<double> ExactDistances = new List<double>();

            double[] ExtPosition = new double[3];
            ExtPosition[0] = BasePoint[0];
            ExtPosition[1] = BasePoint[2];
            ExtPosition[2] = BasePoint[1];
            double[] dBulge = new double[ExtPathCords.Length / 3];

            // Profile points are X,Y,Z triples: X minus BasePoint X is the sideways offset and Y
            // minus BasePoint Y the height added to the path's Z.
            for (int i = 0; i < Face.Length - 2; i += 3)
            {
                TempBase.Add(Face[i]);
                TempBase.Add(Face[i + 2]);
                TempBase.Add(Face[i + 1]);
                ExactDistances.Add(Face[i + 1] - BasePoint[1]);
                BaseDistances.Add(Face[i] - BasePoint[0]);
            }
            
            // The path is made counterclockwise in plan and cleared of repeated vertices before
            // sweeping; the zero bulge array sized one per vertex lets the shared helper run.
            PolyLine3DToCounterClockWise(ref ExtPathCords);
            RemovingDuplicateVrtex(ref ExtPathCords, ref dBulge, true, 6);

            // The caller gets back the path as swept: counterclockwise, without repeated vertices.
            List<double> NCoords = new List<double>(ExtPathCords);
            List<double> ModBulge = new List<double>();
            double[] pnt1 = new double[2];
            double[] pnt2 = new double[2];
            double[] pnt3 = new double[2];

            // One pass per path vertex; neighbours wrap around, so the first vertex's incoming
            // edge comes from the last.
            for (int i = 0; i < ExtPathCords.Length - 1; i += 3)
            {
                if (i == 0)
                {
                    pnt1[0] = ExtPathCords[i];
                    pnt1[1] = ExtPathCords[i + 1];
                    pnt2[0] = ExtPathCords[i + 3];
                    pnt2[1] = ExtPathCords[i + 4];
                    pnt3[0] = ExtPathCords[ExtPathCords.Length - 3];
                    pnt3[1] = ExtPathCords[ExtPathCords.Length - 2];
                }
                else if (i == ExtPathCords.Length - 3)
                {
                    pnt1[0] = ExtPathCords[i];
                    pnt1[1] = ExtPathCords[i + 1];
                    pnt2[0] = ExtPathCords[0];
                    pnt2[1] = ExtPathCords[1];
                    pnt3[0] = ExtPathCords[i - 3];
                    pnt3[1] = ExtPathCords[i - 2];
                }
                else
                {
                    pnt1[0] = ExtPathCords[i];
                    pnt1[1] = ExtPathCords[i + 1];
                    pnt2[0] = ExtPathCords[i + 3];
                    pnt2[1] = ExtPathCords[i + 4];
                    pnt3[0] = ExtPathCords[i - 3];
                    pnt3[1] = ExtPathCords[i - 2];
                }

                double slp3 = GetSlopeOfLine2D(pnt3, pnt1);
                double slp1 = GetSlopeOfLine2D(pnt1, pnt2);
                // Open path: the end vertices use their single edge's direction on both sides.
                if (!isClosed && i == 0)
                    slp3 = slp1;
                else if (!isClosed && i == ExtPathCords.Length - 3)
                    slp1 = slp3;
                if (slp1 == 0)
                    slp1 = 360;
                double bslp = (slp1 - slp3) * Math.PI / 180;
                bslp = bslp / 2;

                List<double> Temp = new List<double>();
                int index=0;
                foreach (double dBDist in BaseDistances)
                {
                    // Each sideways offset is stretched by 1/cos of the half turn so the swept
                    // point keeps its true distance from both neighbouring edges.
                    double bdist = dBDist / (Math.Cos(bslp));
                    try
                    {
                        Temp.Add(pnt1[0] - bdist * Math.Cos(bslp + (slp3 * Math.PI / 180) + Math.PI / 2));
                        Temp.Add(pnt1[1] - bdist * Math.Sin(bslp + (slp3 * Math.PI / 180) + Math.PI / 2));
                        // index pairs each sideways offset with the height from the same profile
                        // point.
                        Temp.Add(ExtPathCords[i + 2] + ExactDistances[index++]);
                    }
                    catch
                    {                        
                    }
                }
                BaseFaces.Add(Temp);
            }
            ExtPathCords = NCoords.ToArray();
            dBulge = ModBulge.ToArray();
            return BaseFaces;
        }

        // Checks whether a Point lies on a line or not
        public static bool IsPointLiesOnLine(double[] LineStartPoint, double[] LineEndPoint, double[] CheckPoint, bool ConsiderStartAndEndPoints)
        {
            // Passes isbwStartEndPoints true, so the point must also fall between the line's ends.
            return IsPointLiesOnLineEquaion(LineStartPoint, LineEndPoint, CheckPoint, ConsiderStartAndEndPoints, true);
        }

        // Checks whether a Point lies on a polyline or not
        public static bool IsPointLiesOnPolyline(double[] Polyline, double[] CheckPoint, bool ConsiderStartAndEndPoints)
        {
            // Each segment is tested in turn and the first hit returns true; the closing segment
            // from last vertex to first is not tested.
            for (int i = 0; i < Polyline.Length - 3; i += 2)
            {
                double[] StartPoint = new double[3] { Polyline[i], Polyline[i + 1], 0 };
                double[] EndPoint = new double[3] { Polyline[i + 2], Polyline[i + 3], 0 };
                if (IsPointLiesOnLineEquaion(StartPoint, EndPoint, CheckPoint, ConsiderStartAndEndPoints, true))
                {
                    return true;
                }
            }
            return false;
        }

        // Checks whether a Point lies on a line or on the Line's start and end Points or not
        public static bool IsPointLiesOnLineEquaion(double[] LineStartPoint, double[] LineEndPoint, double[] CheckPoint, bool ConsiderStartAndEndPoints, bool isbwStartEndPoints)
        {
            // Two tests: the point must satisfy the line's equation to 2 decimals, by predicted Y
            // or, for a vertical line, by X. When isbwStartEndPoints is true its ratio r along the
            // line must also be in 0..1, inclusive when ConsiderStartAndEndPoints is true and
            // strict otherwise.
            bool returnValue = false;
            try
            {
                // Example (0,0)→(10,10) and point (5,5): r = (10 − 0)/(20 − 0) = 0.5.
                double r = GetRatioOfPointDividing_aLine_2D(LineStartPoint, LineEndPoint, CheckPoint);
                double slope = 0;
                if ((LineEndPoint[0] - LineStartPoint[0]) != 0)
                {
                    // Slope rounded to 4 decimals; Y is predicted at the point's X. Example
                    // (0,0)→(10,5): slope 0.5, X 4 predicts Y 2.
                    slope = (Math.Round((LineStartPoint[1] - LineEndPoint[1]) / (LineStartPoint[0] - LineEndPoint[0]), 4));
                    double yCoord = slope * (CheckPoint[0] - LineStartPoint[0]) + LineStartPoint[1];
                    if (ConsiderStartAndEndPoints)
                    {
                        if (Math.Round(yCoord, 2) == Math.Round(CheckPoint[1], 2) && !(r >= 0 && r <= 1 ? false : isbwStartEndPoints))
                            returnValue = true;
                        else
                            returnValue = false;
                    }
                    else
                    {
                        if (Math.Round(yCoord, 2) == Math.Round(CheckPoint[1], 2) && !(r > 0 && r < 1 ? false : isbwStartEndPoints))
                            returnValue = true;
                        else
                            returnValue = false;
                    }
                }
                else
                {
                    if (ConsiderStartAndEndPoints)
                    {
                        if (Math.Round(CheckPoint[0], 2) == Math.Round(LineStartPoint[0], 2) && !(r >= 0 && r <= 1 ? false : isbwStartEndPoints))
                            returnValue = true;
                        else
                            returnValue = false;
                    }
                    else
                    {
                        if (Math.Round(CheckPoint[0], 2) == Math.Round(LineStartPoint[0], 2) && !(r > 0 && r < 1 ? false : isbwStartEndPoints))
                            returnValue = true;
                        else
                            returnValue = false;
                    }
                }
            }
            catch (Exception ex)
            {                
                throw ex;
            }
            return returnValue;
        }

        public static double[] GenerateFencingBoundaryByLine(double[] StartPoint, double[] EndPoint, double SideOffset, double LenghtOffset)
        {
            List<double> FencePoints = new List<double>();
            double PlvFencingSlope = GetAngleinRadiansOfLine2D(StartPoint, EndPoint);
                        
            double[] NewStartPoint = new double[2], NewEndPoint = new double[2];
            NewStartPoint[0] = StartPoint[0] - LenghtOffset * Math.Cos(PlvFencingSlope);
            NewStartPoint[1] = StartPoint[1] - LenghtOffset * Math.Sin(PlvFencingSlope);
            NewEndPoint[0] = EndPoint[0] + LenghtOffset * Math.Cos(PlvFencingSlope);
            NewEndPoint[1] = EndPoint[1] + LenghtOffset * Math.Sin(PlvFencingSlope);
            PlvFencingSlope += (Math.PI / 2);
            FencePoints.Add(NewStartPoint[0] - SideOffset * Math.Cos(PlvFencingSlope));
            FencePoints.Add(NewStartPoint[1] - SideOffset * Math.Sin(PlvFencingSlope));

            FencePoints.Add(NewEndPoint[0] - SideOffset * Math.Cos(PlvFencingSlope));
            FencePoints.Add(NewEndPoint[1] - SideOffset * Math.Sin(PlvFencingSlope));

            FencePoints.Add(NewEndPoint[0] + SideOffset * Math.Cos(PlvFencingSlope));
            FencePoints.Add(NewEndPoint[1] + SideOffset * Math.Sin(PlvFencingSlope));

            FencePoints.Add(NewStartPoint[0] + SideOffset * Math.Cos(PlvFencingSlope));
            FencePoints.Add(NewStartPoint[1] + SideOffset * Math.Sin(PlvFencingSlope));

            return FencePoints.ToArray();
        }

        // Checks Whether a Line Passes through the Polygon or not
        public static bool isLineThroughPolygon(double[] Coordinates, double[] StartPoint, double[] EndPoint, double SearchRatio)
        {
            double slope = 0;
            double LineDist = GetDistTwoPts2D(StartPoint, EndPoint);
            bool isSlope = GetAngleinRadiansOfLine2D(StartPoint, EndPoint,ref slope);
            bool isLinePass = false;
            if (isSlope)
            {
                int Steps = (int)(LineDist / SearchRatio) + 1;
                SearchRatio = LineDist / Steps;                
                double[] ChkPoint = new double[3];
                for (double Dist = 0; Dist <= LineDist; Dist += SearchRatio)
                {
                    ChkPoint[0] = StartPoint[0] + Dist * Math.Cos(slope);
                    ChkPoint[1] = StartPoint[1] + Dist * Math.Sin(slope);
                    if (PointInsidePolygon(Coordinates, ChkPoint, false))
                    {
                        isLinePass = true;
                        break;
                    }
                } 
            }
            return isLinePass;
        }

        // Finds Intersection Points between an Arc and a Line
        public static List<double[]> IntersectionPointOfLineAndArc(double bulge, double[] ArcSP, double[] ArcEP, double[] LineSP, double[] LineEP)
        {
            double arc_angle = 0;
            arc_angle = 4 * Math.Atan(bulge);
            double LineDist = Math.Sqrt(Math.Pow(ArcSP[0] - ArcEP[0], 2) + Math.Pow(ArcSP[1] - ArcEP[1], 2));
            double arc_radius = LineDist / 2 * (1) / Math.Sin(arc_angle / 2);
            double LineAngle = GetAngleinRadiansOfLine2D(ArcSP, ArcEP);

            double[] arc_center = new double[3] { ArcSP[0] + arc_radius * Math.Cos(LineAngle + (Math.PI / 2 - arc_angle / 2)), ArcSP[1] + arc_radius * Math.Sin(LineAngle + (Math.PI / 2 - arc_angle / 2)), 0 };

            double radius = Math.Abs(arc_radius);
            List<double[]> IntersetPoints = new List<double[]>();

            double m = (LineEP[1] - LineSP[1]) / (LineEP[0] - LineSP[0]);
            double c = LineSP[1] - m * LineSP[0];
            double a = 1 + m * m;
            double b = 2 * (m * c - m * arc_center[1] - arc_center[0]);
            double cons = Math.Pow(arc_center[1], 2) - radius * radius + arc_center[0] * arc_center[0] - 2 * c * arc_center[1] + c * c;


            if (LineEP[0] != LineSP[0] && (Math.Pow(b, 2) - 4 * a * cons) < 0)//no intersection
            {
                return IntersetPoints;
            }
            else
            {
                double[] point3d;
                // A vertical line has no slope form: its crossings with the arc's circle are
                // taken from the circle test.
                if (LineEP[0] == LineSP[0])
                    IntersetPoints = IntersectionPointOfLineAndCircle(arc_center, radius, LineSP, LineEP);
                else if ((Math.Pow(b, 2) - 4 * a * cons) > 0)//intersecting points are two 
                {
                    point3d = new double[3];
                    point3d[0] = (-b + Math.Sqrt(Math.Pow(b, 2) - 4 * a * cons)) / (2 * a);
                    point3d[1] = m * point3d[0] + c;
                    if (arc_center.Length == 3)
                        point3d[2] = arc_center[2];
                    IntersetPoints.Add(point3d);

                    point3d = new double[3];
                    point3d[0] = (-b - Math.Sqrt(Math.Pow(b, 2) - 4 * a * cons)) / (2 * a);
                    point3d[1] = m * point3d[0] + c;
                    if (arc_center.Length == 3)
                        point3d[2] = arc_center[2];
                    IntersetPoints.Add(point3d);
                }
                else
                {
                    point3d = new double[3];
                    point3d[0] = (-b + Math.Sqrt(Math.Pow(b, 2) - 4 * a * cons)) / (2 * a);
                    point3d[1] = m * point3d[0] + c;
                    if (arc_center.Length == 3)
                        point3d[2] = arc_center[2];
                    IntersetPoints.Add(point3d);
                }

                List<double[]> PointsOnLine = new List<double[]>(IntersetPoints);
                IntersetPoints.Clear();
                foreach (double[] element in PointsOnLine)
                {
                    if (IsPointLiesOnLine(LineSP, LineEP, element, true))
                    {
                        double ArcReadStAngle = GetAngleinDegreesOfLine2D(arc_center, ArcSP);
                        double ArcReadEnAngle = GetAngleinDegreesOfLine2D(arc_center, ArcEP);
                        double CheckAngle = GetAngleinDegreesOfLine2D(arc_center, element);
                        if (Angle_Between(CheckAngle, ArcReadStAngle, ArcReadEnAngle))
                        {
                            IntersetPoints.Add(element);
                        }
                    }
                }
                return IntersetPoints;
            }
        }

        // Validates Whether the Angle lies between the Start and End Angles
        public static bool Angle_Between(double CheckAngle, double StartAngle, double EndAngle)
        {
            CheckAngle = ((360 + CheckAngle % 360) % 360);
            StartAngle = (3600000 + StartAngle) % 360;
            EndAngle = (3600000 + EndAngle) % 360;

            if (StartAngle < EndAngle)
                return ((StartAngle <= CheckAngle) && (CheckAngle <= EndAngle));
            else
                return ((StartAngle <= CheckAngle) || (CheckAngle <= EndAngle));            
        }

        // Finds Intersection Points between a Circle and a Line
        public static List<double[]> IntersectionPointOfLineAndCircle(double[] Centre, double radius, double[] LineSP, double[] LineEP)
        {
            List<double[]> IntersetPoints = new List<double[]>();
            // A vertical line x = k has no slope: it meets the circle at y = cy ± √(r² − (k − cx)²).
            if (LineEP[0] == LineSP[0])
            {
                double h = radius * radius - Math.Pow(LineSP[0] - Centre[0], 2);
                foreach (double sign in h > 0 ? new[] { 1.0, -1.0 } : h == 0 ? new[] { 1.0 } : new double[0])
                    IntersetPoints.Add(new double[] { LineSP[0], Centre[1] + sign * Math.Sqrt(h), Centre.Length == 3 ? Centre[2] : 0 });
                return IntersetPoints;
            }
            double m = (LineEP[1] - LineSP[1]) / (LineEP[0] - LineSP[0]);
            double c = LineSP[1] - m * LineSP[0];
            double a = 1 + m * m;
            double b = 2 * (m * c - m * Centre[1] - Centre[0]);
            double cons = Math.Pow(Centre[1], 2) - radius * radius + Centre[0] * Centre[0] - 2 * c * Centre[1] + c * c;


            if ((Math.Pow(b, 2) - 4 * a * cons) < 0)//no intersection
            {
                return IntersetPoints;
            }
            else
            {
                double[] point3d;
                if ((Math.Pow(b, 2) - 4 * a * cons) > 0)//intersecting points are two 
                {
                    point3d = new double[3];
                    point3d[0] = (-b + Math.Sqrt(Math.Pow(b, 2) - 4 * a * cons)) / (2 * a);
                    point3d[1] = m * point3d[0] + c;
                    if (Centre.Length == 3)
                        point3d[2] = Centre[2];
                    IntersetPoints.Add(point3d);

                    point3d = new double[3];
                    point3d[0] = (-b - Math.Sqrt(Math.Pow(b, 2) - 4 * a * cons)) / (2 * a);
                    point3d[1] = m * point3d[0] + c;
                    if (Centre.Length == 3)
                        point3d[2] = Centre[2];
                    IntersetPoints.Add(point3d);
                }
                else
                {
                    point3d = new double[3];
                    point3d[0] = (-b + Math.Sqrt(Math.Pow(b, 2) - 4 * a * cons)) / (2 * a);
                    point3d[1] = m * point3d[0] + c;
                    if (Centre.Length == 3)
                        point3d[2] = Centre[2];
                    IntersetPoints.Add(point3d);
                }
                return IntersetPoints;
            }
        }

        // Finds Intersection Points between a Circle and a Polyline
        public static List<double[]> IntersectionPointsOfPolylineAndCircle(double[] Centre, double radius, double[] Coords2D)
        {
            List<double[]> FinalIntersectionPoints = new List<double[]>();
            for (int i = 0; i < Coords2D.Length; i += 2)
            {
                double[] StartPoint = new double[3];
                double[] EndPoint = new double[3];
                if (i == 0)
                {
                    StartPoint[0] = Coords2D[Coords2D.Length - 2];
                    StartPoint[1] = Coords2D[Coords2D.Length - 1];
                }
                else
                {
                    StartPoint[0] = Coords2D[i - 2];
                    StartPoint[1] = Coords2D[i - 1];
                }
                EndPoint[0] = Coords2D[i];
                EndPoint[1] = Coords2D[i + 1];
                List<double[]> IntersectionPoints = IntersectionPointOfLineAndCircle(Centre, radius, StartPoint, EndPoint);
                foreach (double[] ele in IntersectionPoints)
                {
                    if (IsPointLiesOnLine(StartPoint, EndPoint, ele, true))
                        FinalIntersectionPoints.Add((double[])ele.Clone());
                }
            }
            return FinalIntersectionPoints;
        }

        // Gets the Diameter of a Circle by Area
        public static double GetDiameterOfCircleByArea(double Area)
        {
            double radius = 0;
            try
            {
                radius = (Area / Math.PI);
                radius = Math.Sqrt(radius);
                radius = 2 * radius;
            }
            catch { }
            return radius;
        }

        /// <summary>
        /// Converts Circle to Polyline. 6 Points will be created by default.
        /// </summary>
        /// <param name="radius"></param>
        /// <param name="Center"></param>
        /// <returns></returns>
        public static double[] ConvertCircleToPolyline(double radius, double[] Center)
        {
            try
            {
                return ConvertCircleToPolyline(radius, Center, 6);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Converts Circle to Polyline. Center Coordinates will be (0, 0, 0).
        /// </summary>
        /// <param name="radius"></param>
        /// <param name="NoOfPoints"></param>
        /// <returns></returns>
        public static double[] ConvertCircleToPolyline(double radius, int NoOfPoints)
        {
            try
            {
                double[] Center = new double[3] { 0, 0, 0 };
                return ConvertCircleToPolyline(radius, Center, NoOfPoints);
            }
            catch (Exception ex)
            {               
                throw ex;
            }
        }

        // Converts a Circle to Polyline
        public static double[] ConvertCircleToPolyline(double radius)
        {

            try
            {
                double[] Center = new double[3] { 0, 0, 0 };
                return ConvertCircleToPolyline(radius, Center, 6);
            }
            catch (Exception ex)
            {                
                throw ex;
            }
        }

        // Converts a Circle to Polyline
        public static double[] ConvertCircleToPolyline(double radius, double[] Center, int NoOfPoints)
        {
            List<double> Points = new List<double>();
            if (NoOfPoints % 2 == 0)
            {
                if (NoOfPoints >= 6 && NoOfPoints <= 48)
                {
                    try
                    {
                        double offAngle = ((360 * Math.PI / 180) / NoOfPoints);
                        for (int i = 0; i < NoOfPoints; i++)
                        {
                            Points.Add(Center[0] + radius * Math.Cos(i * offAngle));
                            Points.Add(Center[1] + radius * Math.Sin(i * offAngle));
                        }
                    }
                    catch
                    { }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("NoOfPoints", "NoOfPoints parameter value must be with in 6 to 48.");
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("NoOfPoints", "NoOfPoints parameter value must be even number and range between 6 to 48");
            }
            return Points.ToArray();
        }

        // Gets the Area of a Circle
        public static double GetCircleArea(double[] Coords)
        {
            double Area = 0;
            try
            {
                double[] Center = Get3DCircleCenterPoint(Coords);
                Area = GetDistTwoPts2D(new double[2] { Coords[0], Coords[1] }, Center);
                Area = Math.PI * Area * Area;
            }
            catch { }
            return Area;
        }
    }
}

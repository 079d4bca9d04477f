/*
 * Follows a chain of 2D line segments outward from a vertical line through the origin's x, once to
 * the left and once to the right. Each side starts from the highest segment that meets that
 * vertical line and lies wholly on that side. It then keeps stepping to an adjacent segment that
 * lies further out, taking the highest where several qualify, until none is left. The chosen
 * endpoints are appended as flat x,y pairs to the caller's lists. GetIntersectedLines and
 * TopIntersectPoint together pick the highest segment that crosses a given vertical line.
 */
using System;
using System.Collections.Generic;

namespace GARDENIA
{
    public sealed class TopDefinition
    {
       /// <summary>
       /// LeftCords and RightCords are appended to and never cleared, so any values already in them
       /// stay in front. Each list holds x,y pairs, and its last pair is always the outermost point
       /// reached so far.
       /// </summary>
       public static void GetTopDefinitions(double[] Origin, List<Line3D> lines, ref List<double> LeftCords, ref List<double> RightCords)
        {
            // Rounds Origin[0] in place, so the caller's array also sees the rounded x.
            Origin[0] = Math.Round(Origin[0], 4); 
            // A vertical line at the origin x, with y from int.MaxValue down to -int.MaxValue, so
            // it crosses every segment that spans that x within that range.
            Line3D CenterLine = new Line3D(new double[3] { Origin[0], int.MaxValue, 0 }, new double[3] { Origin[0], -int.MaxValue, 0 });
            // Keeps the first vertical line for the right-side pass, because CenterLine is
            // reassigned during the left walk.
            Line3D OriginLine = CenterLine;
            Dictionary<double, double[]> IntersectedPointsL = new Dictionary<double, double[]>();
            Dictionary<double, Line3D> IntersectedLinesL = new Dictionary<double, Line3D>();
            double[] tmpIntPoint = null;
            Line3D previous = null, next = null, last;
            List<Line3D> plines;

            GetIntersectedLines(Origin, lines, CenterLine, IntersectedPointsL, IntersectedLinesL, true);
            if (IntersectedPointsL.Count > 0)
            {
                tmpIntPoint = TopIntersectPoint(IntersectedPointsL);
                previous = IntersectedLinesL[tmpIntPoint[1]];
                // Stores the higher-x end first, so the last pair is the far left end. For
                // example, a start of (5,10) and an end of (2,8) give [5,10,2,8].
                if (previous.StartPoint[0] > previous.EndPoint[0])
                {
                    LeftCords.Add(previous.StartPoint[0]);
                    LeftCords.Add(previous.StartPoint[1]);
                    LeftCords.Add(previous.EndPoint[0]);
                    LeftCords.Add(previous.EndPoint[1]);
                }
                else
                {
                    LeftCords.Add(previous.EndPoint[0]);
                    LeftCords.Add(previous.EndPoint[1]);
                    LeftCords.Add(previous.StartPoint[0]);
                    LeftCords.Add(previous.StartPoint[1]);
                }
                last = previous;
                next = null;
                do
                {
                    next = null;
                    plines = new List<Line3D>();

                    foreach (Line3D item in lines)
                    {
                        Line3D curr = item;
                        // A candidate must be adjacent to the current segment, be a different
                        // instance, and not be the segment walked just before it, so the walk
                        // cannot step backwards.
                        if (last.IsAdjacent(curr) && !ReferenceEquals(curr, last))
                        {
                           
                            // Both ends must sit at or left of the current leftmost x, so each
                            // step moves left or stays at the same x.
                            if (curr.StartPoint[0] <= LeftCords[LeftCords.Count - 2]
                                && curr.EndPoint[0] <= LeftCords[LeftCords.Count - 2]
                                && !ReferenceEquals(curr, previous))
                            {
                                plines.Add(curr);
                            }
                        }
                    }

                    IntersectedPointsL = new Dictionary<double, double[]>();
                    IntersectedLinesL = new Dictionary<double, Line3D>(); ;
                    // previous becomes the current segment, which is then excluded as a candidate
                    // in the next round.
                    previous = last;
                    // A new vertical line through the current leftmost point, used to rank the
                    // candidates when there are several.
                    CenterLine = new Line3D(new double[3] { LeftCords[LeftCords.Count - 2], int.MaxValue, 0 }, new double[3] { LeftCords[LeftCords.Count - 2], -int.MaxValue, 0 });
                    
                    // With several candidates, the highest one crossing the vertical line wins.
                    // With one, it is taken as is, and with none the walk stops.
                    if (plines.Count > 1)
                    {
                        GetIntersectedLines(new double[2] { LeftCords[LeftCords.Count - 2], LeftCords[LeftCords.Count - 1] },
                            plines, CenterLine, IntersectedPointsL, IntersectedLinesL, true);
                        if (IntersectedLinesL.Count > 0)
                        {
                            tmpIntPoint = TopIntersectPoint(IntersectedPointsL);
                            CenterLine = IntersectedLinesL[tmpIntPoint[1]];
                        }
                        else
                        {
                            CenterLine = null;
                        }
                    }
                    else if (plines.Count == 1)
                    {
                        CenterLine = plines[0];
                    }
                    else
                    {
                        CenterLine = null;
                    }

                    if (CenterLine != null)
                    {
                        next = CenterLine;                        
                        last = CenterLine;
                        // Appends only the lower-x end, because the other end already sits at the
                        // previous point.
                        if (CenterLine.StartPoint[0] > CenterLine.EndPoint[0])
                        {
                            LeftCords.Add(CenterLine.EndPoint[0]);
                            LeftCords.Add(CenterLine.EndPoint[1]);
                        }
                        else
                        {
                            LeftCords.Add(CenterLine.StartPoint[0]);
                            LeftCords.Add(CenterLine.StartPoint[1]);
                        }
                    }
                }
                while (next != null);
            }

            // Fresh dictionaries are needed because GetIntersectedLines adds to whatever it is
            // given, and the right pass must not see left-side hits.
            IntersectedPointsL = new Dictionary<double, double[]>();
            IntersectedLinesL = new Dictionary<double, Line3D>();
            GetIntersectedLines(Origin, lines, OriginLine, IntersectedPointsL, IntersectedLinesL, false);
            if (IntersectedPointsL.Count > 0)
            {
                tmpIntPoint = TopIntersectPoint(IntersectedPointsL);
                previous = IntersectedLinesL[tmpIntPoint[1]];
                // Mirrors the left side: the lower-x end goes first, so the last pair is the far
                // right end.
                if (previous.StartPoint[0] < previous.EndPoint[0])
                {
                    RightCords.Add(previous.StartPoint[0]);
                    RightCords.Add(previous.StartPoint[1]);
                    RightCords.Add(previous.EndPoint[0]);
                    RightCords.Add(previous.EndPoint[1]);
                }
                else
                {
                    RightCords.Add(previous.EndPoint[0]);
                    RightCords.Add(previous.EndPoint[1]);
                    RightCords.Add(previous.StartPoint[0]);
                    RightCords.Add(previous.StartPoint[1]);
                }
                last = previous;
                next = null;
                do
                {
                    next = null;
                    plines = new List<Line3D>();

                    foreach (Line3D item in lines)
                    {
                        Line3D curr = item;
                        if (last.IsAdjacent(curr) && !ReferenceEquals(curr, last))
                        {
                            
                            // Both ends must sit at or right of the current rightmost x, so the
                            // walk only moves right.
                            if (curr.StartPoint[0] >= RightCords[RightCords.Count - 2]
                                && curr.EndPoint[0] >= RightCords[RightCords.Count - 2]
                                && !ReferenceEquals(curr, previous))
                            {
                                plines.Add(curr);
                            }
                        }
                    }

                    IntersectedPointsL = new Dictionary<double, double[]>();
                    IntersectedLinesL = new Dictionary<double, Line3D>(); ;
                    previous = last;
                    CenterLine = new Line3D(new double[3] { RightCords[RightCords.Count - 2], int.MaxValue, 0 }, new double[3] { RightCords[RightCords.Count - 2], -int.MaxValue, 0 });
                    if (plines.Count > 1)
                    {
                        GetIntersectedLines(new double[2] { RightCords[RightCords.Count - 2], RightCords[RightCords.Count - 1] },
                            plines, CenterLine, IntersectedPointsL, IntersectedLinesL, false);
                        if (IntersectedLinesL.Count > 0)
                        {
                            tmpIntPoint = TopIntersectPoint(IntersectedPointsL);
                            CenterLine = IntersectedLinesL[tmpIntPoint[1]];
                        }
                        else
                        {
                            CenterLine = null;
                        }
                    }
                    else if (plines.Count == 1)
                    {
                        CenterLine = plines[0];
                    }
                    else
                    {
                        CenterLine = null;
                    }

                    if (CenterLine != null)
                    {
                        next = CenterLine;
                        last = CenterLine; 

                        // Appends only the higher-x end, which extends the chain to the right.
                        if (CenterLine.StartPoint[0] < CenterLine.EndPoint[0])
                        {
                            RightCords.Add(CenterLine.EndPoint[0]);
                            RightCords.Add(CenterLine.EndPoint[1]);
                        }
                        else
                        {
                            RightCords.Add(CenterLine.StartPoint[0]);
                            RightCords.Add(CenterLine.StartPoint[1]);
                        }
                    }
                }
                while (next != null);
            }
        }
        /// <summary>
        /// Fills IntPoints and IntLines, both keyed by the y of the crossing with Centerline, and
        /// adds to any entries already present. Only segments lying wholly on the chosen side of
        /// Origin[0] are kept. A kept segment can reach the vertical line at Origin[0] only at that
        /// x, so it ends there.
        /// </summary>
        private static void GetIntersectedLines(double[] Origin, List<Line3D> lines, Line3D Centerline, Dictionary<double, double[]> IntPoints, Dictionary<double, Line3D> IntLines, bool isLeft)
        {
            double[] intPoint;

            foreach (Line3D line in lines)
            {
                intPoint = TerrainLib.MathFunctions.GetIntersectPointTwoLines2D(Centerline.StartPoint, Centerline.EndPoint, line.StartPoint, line.EndPoint, false);
                if (intPoint != null)
                {
                    // && binds tighter than ||, so this reads as "both ends at or left of the
                    // origin x when isLeft, or both ends at or right of it when not"; anything
                    // else is skipped.
                    if (!(line.StartPoint[0] <= Origin[0] && line.EndPoint[0] <= Origin[0]
                        && isLeft || (line.StartPoint[0] >= Origin[0] && line.EndPoint[0] >= Origin[0] && !isLeft)))
                        continue;
                    // When two segments cross at the same y, the one whose higher endpoint is
                    // higher replaces the other. For example, segments reaching y 12 and y 10 that
                    // both meet at y 9 keep the one reaching 12.
                    if (IntPoints.ContainsKey(intPoint[1]))
                    {
                        if ((IntLines[intPoint[1]].StartPoint[1] > IntLines[intPoint[1]].EndPoint[1] ? IntLines[intPoint[1]].StartPoint[1] : IntLines[intPoint[1]].EndPoint[1]) <
                            (line.StartPoint[1] > line.EndPoint[1] ? line.StartPoint[1] : line.EndPoint[1]))
                        {   
                            IntLines[intPoint[1]] = line;
                            IntPoints[intPoint[1]] = intPoint;
                        }
                    }
                    else
                    {
                        IntPoints.Add(intPoint[1], intPoint);
                        IntLines.Add(intPoint[1], line);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the crossing point with the largest y key. allValues[Count - 1] throws on an
        /// empty dictionary, which is why every caller checks Count &gt; 0 first.
        /// </summary>
        private static double[] TopIntersectPoint(Dictionary<double, double[]> IntPoints)
        {
            List<double> allValues = new List<double>(IntPoints.Keys);
            allValues.Sort();
            // The returned array's index 1 is that same y, which callers use to look up the
            // matching segment in IntLines.
            return IntPoints[allValues[allValues.Count - 1]];
        }
    }
}

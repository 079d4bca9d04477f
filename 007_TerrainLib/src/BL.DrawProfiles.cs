/*
 * Draws terrain profiles in AutoCAD model space from flat x,y,z coordinate arrays and writes each
 * profile point to a text file. Both methods map each point's horizontal offset and its height
 * above the first point to drawing coordinates and add a red lightweight polyline. They then use
 * the polyline's bounding box to place a level grid whose base is moved down to a whole-number
 * level. Below the datum they write level labels, rotated "Chainage" and "Level" headers and
 * per-node annotations, then return the polyline with the first point's level. DrawProfile3 puts
 * its grid lines and text into a new, uniquely named block and inserts it, while the cross-section
 * method writes text straight to model space behind GetAcadStatus checks; both use the shared
 * members RowSpan, TextHeight, objACAD and WriteFile.
 */
using System;
using System.Collections.Generic;
using AutoCAD;
using System.Windows.Forms;
using AEC.DelaunayTriangulator;


///<summary>
///generic  terrain draw class
///
///
///</summary>
namespace TerrainLib
{
    public static partial class BL
    {
        #region DrawProfiles
        /// <summary>
        /// Coordinates3D holds x,y,z triples and NodesDistances holds each node's horizontal
        /// offset, so Coordinates3D needs three values per distance. NodesDistances needs at least
        /// one entry, since its last element and levelsAx[0] are read. Returns the red polyline and
        /// the first node's level.
        /// </summary>
        private static object[] DrawProfile3(double[] Coordinates3D, double[] NodesDistances, double StartingChainage,
            double Direction, double VerticalFactor, double ScaleFactor,
            double[] ProfileDrawPoint, string CoordinatesFilePath, string ProfileLabel)
        {
            double[] C = new double[3];
            object[] Result = new object[2];
            AcadLWPolyline ObjLP;
            AcadBlock ObjBlock = null;
            AcadBlockReference ObjBlockReference=null;
            double[] InsPt = null;
             // Built once on the first grid row and reused at the end to insert the block
             // reference.
             string Profblkname="";

            // Level of the first node; every vertex height is measured from it, so the first node
            // sits at ProfileDrawPoint's y.
            double MinRL = 0;
            double MinLevel = double.MaxValue;
            double MaxLevel = double.MinValue;

            List<double> verticesDrawAx = new List<double>();
            List<double> levelsAx = new List<double>();

            // The header is written before any rows; WriteFile is then called once per node.
            WriteFile(CoordinatesFilePath, "Point,Northing,Easting,Level,Chainage");

            int Pt = 1;
            for (int i = 0; i < NodesDistances.Length; i++)
            {
                C = new double[3] { Coordinates3D[i * 3], Coordinates3D[i * 3 + 1], Coordinates3D[i * 3 + 2] };
                if (i == 0)
                    MinRL = C[2];

                if (C[2] < MinLevel)
                    MinLevel = C[2];
                if (C[2] > MaxLevel)
                    MaxLevel = C[2];
                // Drawing x grows by the node distance times ScaleFactor; drawing y is the rise
                // above the first node, exaggerated by VerticalFactor and then scaled. Example:
                // first level 100, node level 102.5, VerticalFactor 10 and ScaleFactor 1 give y =
                // ProfileDrawPoint[1] + 25.
                verticesDrawAx.Add(ProfileDrawPoint[0] + NodesDistances[i] * ScaleFactor);
                verticesDrawAx.Add(ProfileDrawPoint[1] + ((C[2] - MinRL) * VerticalFactor) * ScaleFactor);

                levelsAx.Add(C[2]);

                // The row takes the last list entry (the drawing y) for the Northing column and
                // the one before it (the drawing x) for Easting. It then adds the real level and
                // the chainage StartingChainage + Direction × distance, so a Direction of -1
                // counts chainage downward.
                WriteFile(CoordinatesFilePath,
                    Pt.ToString() + "," + verticesDrawAx[verticesDrawAx.Count - 1].ToString() + "," + verticesDrawAx[verticesDrawAx.Count - 2] +
                    "," + (levelsAx[levelsAx.Count - 1]) + "," + (StartingChainage + Direction * NodesDistances[i]).ToString("#0.000"));
                Pt++;
            }

            ObjLP = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(verticesDrawAx.ToArray());
            ObjLP.color = ACAD_COLOR.acRed;

            object minpt; object maxpt;
            // The polyline's bounding box gives the drawing extent; its lowest y belongs to the
            // lowest level because y rises with level.
            ObjLP.GetBoundingBox(out minpt, out maxpt);
            double[] lowerleftDrawAx = (double[])minpt; double[] upperrightDrawAx = (double[])maxpt;
            // Converts the drawing height back to a level range h, then counts rows as floor(h /
            // RowSpan) + 2 using double modulo. Example: h = 7.3 and RowSpan 5 give (7.3 − 2.3 +
            // 5) / 5 + 1 = 3.
            double TableSemi = (((upperrightDrawAx[1] - lowerleftDrawAx[1]) / (VerticalFactor * ScaleFactor)) -
                ((upperrightDrawAx[1] - lowerleftDrawAx[1]) / (VerticalFactor * ScaleFactor)) % RowSpan + RowSpan) / RowSpan + 1;

            // The int cast truncates toward zero, so for positive levels this is the decimal part.
            // Subtracting it drops MinLevel to a whole level and moves the datum line down by the
            // same scaled amount. Example: 102.4 becomes 102, and the datum drops 0.4 ×
            // VerticalFactor × ScaleFactor.
            double fractional = (MinLevel - ((int)MinLevel));

            double[] BarPtLowerleft = new double[3];
            double[] BarPtUpperright = new double[3];

            MinLevel -= fractional;
            fractional = fractional * VerticalFactor * ScaleFactor;
            lowerleftDrawAx[1] -= fractional;

            // The grid top sits a whole number of rows, (int)TableSemi, above the shifted datum.
            upperrightDrawAx[1] = lowerleftDrawAx[1] + ((int)(TableSemi) + 0) * (RowSpan * VerticalFactor * ScaleFactor) + 0 * (RowSpan * VerticalFactor * ScaleFactor);

            double[] dfDatmToLastDrawPts = new double[3];
            // Draws TableSemi + 1 horizontal grid lines, one RowSpan of level apart, each spanning
            // the polyline's width.
            for (int j = 0; j <= TableSemi; j++)
            {
                BarPtLowerleft[0] = lowerleftDrawAx[0];
                BarPtLowerleft[1] = lowerleftDrawAx[1] + (j) * (RowSpan * VerticalFactor * ScaleFactor);
                BarPtLowerleft[2] = lowerleftDrawAx[2];

                BarPtUpperright[0] = upperrightDrawAx[0];
                BarPtUpperright[1] = lowerleftDrawAx[1] + (j) * (RowSpan * VerticalFactor * ScaleFactor);
                BarPtUpperright[2] = lowerleftDrawAx[2];

                if (j == 0)
                {
                    // The block name is made from the current time down to the second with no
                    // separators, followed by a unique suffix, so each profile gets its own block.
                    try
                    {
                        Profblkname += System.DateTime.Now.Day.ToString();
                        Profblkname += System.DateTime.Now.Month.ToString();
                        Profblkname += System.DateTime.Now.Year.ToString();
                        Profblkname += System.DateTime.Now.Hour.ToString();
                        Profblkname += System.DateTime.Now.Minute.ToString();
                        Profblkname += System.DateTime.Now.Second.ToString();
                        Profblkname += Guid.NewGuid().ToString("N");
                    }
                    catch { }

                    // The first grid line's left end becomes the block's insertion point; the same
                    // point is passed to InsertBlock at the end.
                    InsPt = new double[3] { BarPtLowerleft[0], BarPtLowerleft[1], BarPtLowerleft[2] };
                    // Every later AddLine and AddText goes through ObjBlock, so this call must
                    // return a block.
                    ObjBlock = CreateBlockIfNone(InsPt, Profblkname);
                }
                AcadLine ObjLine = ObjBlock.AddLine(BarPtLowerleft, BarPtUpperright);
                ObjLine.TrueColor = GetAcadAcCmColor(175, 245, 245);

                // The label is MinLevel plus this line's drawing distance above the datum, divided
                // back by the vertical scale, so row j reads MinLevel + j × RowSpan (e.g. 102.00,
                // then 107.00 with RowSpan 5). Every row carries the "Datum: " prefix here.
                AcadText ObjText = ObjBlock.AddText("Datum: " + Math.Round((MinLevel + (MathFunctions.GetDistTwoPts2D(lowerleftDrawAx, BarPtLowerleft) / (VerticalFactor * ScaleFactor))), 2).ToString("#0.00"), BarPtLowerleft, TextHeight);
                // Right alignment at the line's start point puts the text to the left of the grid.
                ObjText.Alignment = AcAlignment.acAlignmentRight;
                ObjText.TextAlignmentPoint = new double[3] { BarPtLowerleft[0], BarPtLowerleft[1], BarPtLowerleft[2] };
            }

            // The header labels share this x, five text heights left of the datum's left end.
            dfDatmToLastDrawPts[0] = lowerleftDrawAx[0] - 5 * TextHeight;
            dfDatmToLastDrawPts[2] = 0;
            dfDatmToLastDrawPts[1] = lowerleftDrawAx[1] - 20 * TextHeight;

            // Label column depth is counted in text heights. Each of the chainage and level
            // columns takes 10, unless its integer part has more than 7 digits, in which case it
            // takes digits + 3. Example: a last distance of 1234.5 and a MaxLevel of 105.2 both
            // give 10, so "Chainage" sits 20 text heights below the datum.
            int MaxLength = 0;
            if (((int)NodesDistances[NodesDistances.Length - 1]).ToString().Length > 7)
            {
                MaxLength = ((int)NodesDistances[NodesDistances.Length - 1]).ToString().Length + 3;
            }
            else
                MaxLength = 10;

            if (((int)MaxLevel).ToString().Length > 7)
            {
                MaxLength += ((int)MaxLevel).ToString().Length + 3;
            }
            else
                MaxLength += 10;


            dfDatmToLastDrawPts[1] = lowerleftDrawAx[1] - MaxLength * TextHeight;

            // Labels are rotated 90 degrees about their insertion point so they read upward in the
            // column.
            ObjBlock.AddText("Chainage", dfDatmToLastDrawPts, TextHeight).Rotate(dfDatmToLastDrawPts, (Math.PI / 180) * 90);

            dfDatmToLastDrawPts[1] = lowerleftDrawAx[1] - 10 * TextHeight;

            // The "Level" row needs only the level column's depth, so it sits above the chainage
            // values.
            MaxLength = 0;
            if (((int)MaxLevel).ToString().Length > 7)
            {
                MaxLength = ((int)MaxLevel).ToString().Length + 3;
            }
            else
                MaxLength = 10;

            dfDatmToLastDrawPts[1] = lowerleftDrawAx[1] - MaxLength * TextHeight;
            ObjBlock.AddText("Level", dfDatmToLastDrawPts, TextHeight).Rotate(dfDatmToLastDrawPts, (Math.PI / 180) * 90);

            // Adds one vertical grid line, chainage value and level value per node; the column
            // depth is recomputed from the same inputs on each pass, so it does not change.
            for (int k = 0; k < NodesDistances.Length; k++)
            {
                dfDatmToLastDrawPts[1] = lowerleftDrawAx[1] - 20 * TextHeight;
                MaxLength = 0;
                if (((int)NodesDistances[NodesDistances.Length - 1]).ToString().Length > 7)
                {
                    MaxLength = ((int)NodesDistances[NodesDistances.Length - 1]).ToString().Length + 3;
                }
                else
                    MaxLength = 10;

                if (((int)MaxLevel).ToString().Length > 7)
                {
                    MaxLength += ((int)MaxLevel).ToString().Length + 3;
                }
                else
                    MaxLength += 10;

                dfDatmToLastDrawPts[1] = lowerleftDrawAx[1] - MaxLength * TextHeight;

                BarPtLowerleft[0] = lowerleftDrawAx[0] + NodesDistances[k] * ScaleFactor;
                BarPtLowerleft[1] = lowerleftDrawAx[1];
                BarPtLowerleft[2] = lowerleftDrawAx[2];

                BarPtUpperright[0] = lowerleftDrawAx[0] + NodesDistances[k] * ScaleFactor;
                // When TableSemi is exactly 1, only the first vertical line is extended one scaled
                // row above the grid top. TableSemi is then set to 2, so later lines stop at the
                // grid top.
                if (TableSemi == 1)
                {
                    BarPtUpperright[1] = (upperrightDrawAx[1] + RowSpan);
                    BarPtUpperright[1] = (upperrightDrawAx[1] + RowSpan * VerticalFactor * ScaleFactor);
                    TableSemi = 2;
                }
                else
                    BarPtUpperright[1] = (upperrightDrawAx[1]);

                BarPtUpperright[2] = lowerleftDrawAx[2];

                dfDatmToLastDrawPts[0] = BarPtLowerleft[0];
                dfDatmToLastDrawPts[2] = BarPtLowerleft[2];
                AcadLine ObjLine = ObjBlock.AddLine(BarPtLowerleft, BarPtUpperright);
                ObjLine.TrueColor = GetAcadAcCmColor(175, 245, 245);
                ObjBlock.AddText((StartingChainage + Direction * NodesDistances[k]).ToString("#0.000"), dfDatmToLastDrawPts, TextHeight).Rotate(dfDatmToLastDrawPts, (Math.PI / 180) * 90);

                // The profile label is placed once, in red and bottom-centred. It sits half the
                // scaled last node distance to the right of the first node's line and two text
                // heights below the chainage values.
                if (k == 0)
                {
                    AcadText ObjText = ObjBlock.AddText(ProfileLabel, new double[3] { (2 * (dfDatmToLastDrawPts[0]) + NodesDistances[NodesDistances.Length - 1] * ScaleFactor) / 2, dfDatmToLastDrawPts[1] - 2 * TextHeight, 0 }, TextHeight);
                    ObjText.TrueColor = GetAcadAcCmColor(255, 0, 0);
                    ObjText.Alignment = AcAlignment.acAlignmentBottomCenter;
                    ObjText.TextAlignmentPoint = new double[3] { (2 * (dfDatmToLastDrawPts[0]) + NodesDistances[NodesDistances.Length - 1] * ScaleFactor) / 2, dfDatmToLastDrawPts[1] - 2 * TextHeight, 0 };
                }
                MaxLength = 0;
                if (((int)MaxLevel).ToString().Length > 7)
                {
                    MaxLength = ((int)MaxLevel).ToString().Length + 3;
                }
                else
                    MaxLength = 10;
                dfDatmToLastDrawPts[1] = lowerleftDrawAx[1] - MaxLength * TextHeight;

                // Level values sit 10 text heights below the datum, in the "Level" row above the
                // chainage values.
                dfDatmToLastDrawPts[1] = lowerleftDrawAx[1] - 10 * TextHeight;
                // A failure while adding one level text is swallowed, so the remaining nodes are
                // still annotated.
                try
                {
                    ObjBlock.AddText(Convert.ToDouble(levelsAx[k]).ToString("#0.000"), dfDatmToLastDrawPts, TextHeight).Rotate(dfDatmToLastDrawPts, (Math.PI / 180) * 90);
                }
                catch { };

            }
            // The block is inserted at the first grid point with unit scale and no rotation.
            if (ObjBlock != null)
                ObjBlockReference = objACAD.ActiveDocument.ModelSpace.InsertBlock(InsPt, Profblkname, 1, 1, 1, 0);

            Result[0] = ObjLP;
            Result[1] = levelsAx[0];
            return Result;
        }

        #region Draw



        /// <summary>
        /// Cross-section variant: horizontal offsets come from the points themselves, NoofRows sets
        /// the grid height, and labels go straight to model space with no block and no grid lines.
        /// RoadChainageNo is written as the first column of each row, and Override_Minlvl swaps the
        /// datum label value for MininumZlevel.
        /// </summary>
        public static object[] DrawProfile_CrossSectionGrid(double[] Coordinates3D, double CSStartingChainage, int NoofRows, int NoofCols,
            double Direction, double VerticalFactor, double ScaleFactor,
            double[] ProfileDrawPoint, string CoordinatesFilePath, string ProfileLabel, double MininumZlevel, bool Override_Minlvl, double RoadChainageNo)
        {
            double[] C = new double[3];
            object[] Result = new object[2];

            double MinRL = 0;
            double MinLevel = double.MaxValue;
            double MaxLevel = double.MinValue;

            List<double> verticesDrawAx = new List<double>();
            List<double> levelsAx = new List<double>();

            // Each offset is the straight 2D distance from the first point, ignoring z, so offsets
            // are measured from the start point and are not summed along the line.
            double[] LineDist = new double[Coordinates3D.Length / 3];

            for (int i = 0; i < LineDist.Length; i++)
                LineDist[i] = MathFunctions.GetDistTwoPts2D(new double[3] { Coordinates3D[0], Coordinates3D[1], 0 },
                new double[3] { Coordinates3D[3 * i], Coordinates3D[3 * i + 1], 0 });

            int Pt = 1;

            for (int i = 0; i < LineDist.Length; i++)
            {
                C = new double[3] { Coordinates3D[i * 3], Coordinates3D[i * 3 + 1], Coordinates3D[i * 3 + 2] };
                if (i == 0)
                    MinRL = C[2];

                if (C[2] < MinLevel)
                    MinLevel = C[2];
                if (C[2] > MaxLevel)
                    MaxLevel = C[2];
                verticesDrawAx.Add(ProfileDrawPoint[0] + LineDist[i] * ScaleFactor);
                verticesDrawAx.Add(ProfileDrawPoint[1] + ((C[2] - MinRL) * VerticalFactor) * ScaleFactor);

                levelsAx.Add(C[2]);

                // A point whose offset matches the previous one to six decimals still adds a
                // polyline vertex but writes no file row. Example: offsets 4.0000001 and 4.0000004
                // both round to 4.000000, so the second gets no row.
                if (i > 0 && Math.Round( LineDist[i],6) == Math.Round(LineDist[i - 1],6))
                    continue;
                else
                {
                    // The row holds RoadChainageNo, then y, x and level, then the offset chainage;
                    // no header line is written by this method.
                    WriteFile(CoordinatesFilePath,
                    RoadChainageNo.ToString("#00.000") +"," + C[1].ToString("#00.000") + "," + C[0].ToString("#00.000") + "," + (C[2]).ToString("#00.000") + "," + (CSStartingChainage + Direction * LineDist[i]).ToString("#0.000"));
                    Pt++;                
            }
            }

            AcadLWPolyline ObjLP = null;
            // These drawing calls run only when GetAcadStatus() returns true.
            if (GetAcadStatus())
                ObjLP = objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(verticesDrawAx.ToArray());
            if (GetAcadStatus())
                ObjLP.color = ACAD_COLOR.acRed;

            if (GetAcadStatus())
                ObjLP.Lineweight = ACAD_LWEIGHT.acLnWt035;
            object minpt; object maxpt;
            ObjLP.GetBoundingBox(out minpt, out maxpt);
            double[] lowerleftDrawAx = (double[])minpt; double[] upperrightDrawAx = (double[])maxpt;
            double fractional = (MinLevel - ((int)MinLevel));

            double[] BarPtLowerleft = new double[3];

            // Same whole-level datum shift as in DrawProfile3.
            MinLevel -= fractional;
            fractional = fractional * VerticalFactor * ScaleFactor;
            lowerleftDrawAx[1] = lowerleftDrawAx[1] - fractional;

            // The top of the level range is NoofRows rows above the datum, whatever the data's
            // height.
            upperrightDrawAx[1] = lowerleftDrawAx[1] + NoofRows * (RowSpan * VerticalFactor * ScaleFactor) + 0 * (RowSpan * VerticalFactor * ScaleFactor);

            // The override runs after the datum has been placed from the data, so only the label
            // values change. Example: a data minimum of 102.4 with an override of 100 keeps the
            // datum line at level 102's position but labels it 100.00, and the next row 100 +
            // RowSpan.
            if (Override_Minlvl) 
                MinLevel = MininumZlevel;

            double[] dfDatmToLastDrawPts = new double[3];

            // Writes NoofRows + 1 level labels without grid lines; only the bottom one gets the
            // "Datum: " prefix.
            for (int j = 0; j <= NoofRows; j++)
            {
                BarPtLowerleft[0] = lowerleftDrawAx[0];
                BarPtLowerleft[1] = lowerleftDrawAx[1] + (j) * (RowSpan * VerticalFactor * ScaleFactor);
                BarPtLowerleft[2] = lowerleftDrawAx[2];

                AcadText ObjText = null;

                if (GetAcadStatus())
                    ObjText = objACAD.ActiveDocument.ModelSpace.AddText((j == 0 ? "Datum: " : "") + Math.Round((MinLevel + (MathFunctions.GetDistTwoPts2D(lowerleftDrawAx, BarPtLowerleft) / (VerticalFactor * ScaleFactor))), 2).ToString("#0.00"), BarPtLowerleft, TextHeight);
                if (GetAcadStatus())
                    ObjText.Alignment = AcAlignment.acAlignmentRight;
                if (GetAcadStatus())
                    ObjText.TextAlignmentPoint = new double[3] { BarPtLowerleft[0], BarPtLowerleft[1], BarPtLowerleft[2] };
            }


            // "Chainage" sits one text height below the datum and five text heights left of the
            // grid, rotated and right-aligned.
            dfDatmToLastDrawPts[0] = lowerleftDrawAx[0] - 5 * TextHeight;
            dfDatmToLastDrawPts[2] = 0;
            dfDatmToLastDrawPts[1] = lowerleftDrawAx[1] - TextHeight;
            AcadText ObjText2 = null;
            if (GetAcadStatus())
                ObjText2 = objACAD.ActiveDocument.ModelSpace.AddText("Chainage", dfDatmToLastDrawPts, TextHeight);
            if (GetAcadStatus())
                ObjText2.Rotate(dfDatmToLastDrawPts, (Math.PI / 180) * 90);

            if (GetAcadStatus())
                ObjText2.Alignment = AcAlignment.acAlignmentRight;
            if (GetAcadStatus())
                ObjText2.TextAlignmentPoint = new double[3] { dfDatmToLastDrawPts[0], dfDatmToLastDrawPts[1], dfDatmToLastDrawPts[2] };

            // Here "Level" takes the combined chainage and level depth, the same depth the
            // per-node level values use below.
            int MaxLength = 0;
            if (((int)LineDist[LineDist.Length-1]).ToString().Length > 7)
            {
                MaxLength = ((int)LineDist[LineDist.Length -1]).ToString().Length + 3;
            }
            else
                MaxLength = 10;

            if (((int)MaxLevel).ToString().Length > 7)
            {
                MaxLength += ((int)MaxLevel).ToString().Length + 3;
            }
            else
                MaxLength += 10;


            dfDatmToLastDrawPts[1] = lowerleftDrawAx[1] - MaxLength * TextHeight;

            if (GetAcadStatus())
                objACAD.ActiveDocument.ModelSpace.AddText("Level", dfDatmToLastDrawPts, TextHeight).Rotate(dfDatmToLastDrawPts, (Math.PI / 180) * 90);

            // Each pass writes only the node's level value, plus the profile label on the first
            // pass; no chainage values or vertical lines are drawn.
            for (int k = 0; k < LineDist.Length; k++)
            {

                dfDatmToLastDrawPts[1] = lowerleftDrawAx[1] - 20 * TextHeight;
                MaxLength = 0;
                if (((int)LineDist[LineDist.Length - 1]).ToString().Length > 7)
                {
                    MaxLength = ((int)LineDist[LineDist.Length -1]).ToString().Length + 3;
                }
                else
                    MaxLength = 10;

                if (((int)MaxLevel).ToString().Length > 7)
                {
                    MaxLength += ((int)MaxLevel).ToString().Length + 3;
                }
                else
                    MaxLength += 10;

                dfDatmToLastDrawPts[1] = lowerleftDrawAx[1] - MaxLength * TextHeight;


                BarPtLowerleft[0] = lowerleftDrawAx[0] + LineDist[k] * ScaleFactor;
                BarPtLowerleft[1] = lowerleftDrawAx[1];
                BarPtLowerleft[2] = lowerleftDrawAx[2];

                dfDatmToLastDrawPts[0] = BarPtLowerleft[0];
                if (GetAcadStatus())
                    objACAD.ActiveDocument.ModelSpace.AddText(Convert.ToDouble(levelsAx[k]).ToString("#0.000"), dfDatmToLastDrawPts, TextHeight).Rotate(dfDatmToLastDrawPts, (Math.PI / 180) * 90);


                if (k == 0)
                {
                    AcadText ObjText = null;
                    if (GetAcadStatus())
                        ObjText = objACAD.ActiveDocument.ModelSpace.AddText(ProfileLabel, new double[3] { (2 * (dfDatmToLastDrawPts[0]) + LineDist[LineDist.Length - 1] * ScaleFactor) / 2, dfDatmToLastDrawPts[1] - 2 * TextHeight, 0 }, TextHeight);
                    if (GetAcadStatus())
                    ObjText.TrueColor = GetAcadAcCmColor(255, 0, 0);
                    if (GetAcadStatus())
                    ObjText.Alignment = AcAlignment.acAlignmentBottomCenter;
                    if (GetAcadStatus())
                    ObjText.TextAlignmentPoint = new double[3] { (2 * (dfDatmToLastDrawPts[0]) + LineDist[LineDist.Length -1] * ScaleFactor) / 2, dfDatmToLastDrawPts[1] - 2 * TextHeight, 0 };
                }
            }
            // Returns the polyline and the first point's level, as DrawProfile3 does.
            Result[0] = ObjLP;
            Result[1] = levelsAx[0];
            return Result;

        }
        #endregion

        #endregion
    }
}

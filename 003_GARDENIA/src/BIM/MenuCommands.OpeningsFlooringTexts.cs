/*
 * Provides AutoCAD commands that turn picked geometry on the active layer into outlines, and that
 * export text and attribute values to tab-delimited text files. One command reads a numeric table
 * with GetDataFromTExtFile, matches each selected line to the nearest table row, draws a rectangle
 * of that row's width, and logs the tag, handle, width and depth. Other commands draw curved bands
 * around arcs, cut opening rectangles where door inserts cross closed wall polylines, and build
 * flooring boundaries from texts. Each export command calls NotePadOutputFile with its file name
 * before any row is appended to DataOutputFilePath. Selection filters use DXF group code 8 for
 * layer and 0 for entity type.
 */
using AEC.DelaunayTriangulator;
using Autodesk.AutoCAD.Colors;
using System;
using System.Drawing;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        /// <summary>
        /// Builds one closed rectangle per selected line on the active layer, sized from the row in
        /// the data table whose X,Y lies nearest the line's midpoint. Columns are read as 0 tag, 1
        /// X, 2 Y, 3 width, 4 depth. Width and depth are divided by 1000, so a width of 300 draws a
        /// rectangle 0.3 wide.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("RECTANGLES_From_LINES_File")]
        public void RECTANGLES_From_LINES_File()
        {
            double w = 0;
            double[] P1 = new double[3], P2 = new double[3], P3 = new double[3];
            double m = 0;
            AutoCAD.AcadLine L1 = null;
            AutoCAD.AcadLWPolyline pl = null;
            double[] C = new double[8];
            AutoCAD.AcadSelectionSet ss = null;
            short[] a = new short[2];
            object[] b = new object[2];
            int i = 0;
            double[,] strIn = null;
            string strOut = "";
            AutoCAD.AcadLayer L = null;
            double X = 0;
            double Y = 0;
            double dist = 0;
            double eDist = 0;
            int icnt = 0;
            int icE = 0;
            string outStr = "";
            AutoCAD.AcadText aText = null;
            // LayerWarning returning false ends the command before any prompt or file work.
            if (!LayerWarning()) return;
            System.Windows.Forms.MessageBox.Show("The Command requires TEXT file in Notepad (Tab Delimited format)with Following Fields.\r\n1. Object tag Name, 2. Coord-X, 3. Coord-Y, 4. Member Width, 5. Memebr Depth.\r\nThe command searches nearest Object tag to MID piont of the Line to which Rectangle drawn.\r\nUse EXCEL VLOOKUP functions to combine Coordinates and Table list files.");
            System.Windows.Forms.MessageBox.Show("All Input and output files SHOULD be ONLY from Project Drawing PATH.");
            L = ThisDrawing.ActiveLayer;
            // The output name carries the active layer name, so each layer gets its own result
            // file.
            strOut = "AEC_XData_Depth_" + L.Name;
            string strTEXT = Microsoft.VisualBasic.Interaction.InputBox("Enter Data File", "", "AEC_TextData_Beams");
            // Fills strIn with the table as a two-dimensional numeric array, one row per record.
            GetDataFromTExtFile(strTEXT, ref strIn);
            NotePadOutputFile(strOut);
            a[0] = 8;
            b[0] = ThisDrawing.ActiveLayer.Name;
            a[1] = 0;
            b[1] = "Line";
            FilterOnScreen1(ref ss, a, b);
            for (i = 0; i <= ss.Count - 1; i++)
            {
                // Each selected item is cast to a line; the filter set up above limits the
                // selection to Line entities on the active layer.
                L1 = (AutoCAD.AcadLine)ss.Item(i);
                m = System.Convert.ToDouble(L1.Angle);
                P1 = (double[])L1.StartPoint;
                P2 = (double[])L1.EndPoint;
                // The midpoint is taken before rotating; rotation about this point leaves it
                // fixed, so it is still valid for the nearest-tag search.
                P3[0] = (P2[0] + P1[0]) / 2;
                P3[1] = (P2[1] + P1[1]) / 2;
                P3[2] = (P2[2] + P1[2]) / 2;
                L1.Rotate(P3, -m); // Rotate it parallel to X-Axis
                if (i == 24)
                {
                    System.Windows.Forms.MessageBox.Show("");
                }
                // The search starts with row 0 as the best match and then checks rows 1 to the
                // last one.
                X = strIn[0, 1];
                Y = strIn[0, 2];
                dist = System.Convert.ToDouble(Math.Sqrt(Math.Pow(P3[0] - X, 2) + Math.Pow(P3[1] - Y, 2)));
                icnt = 0;
                for (icE = 0; icE <= strIn.GetLength(0) - 2; icE++)
                {
                    X = strIn[icE + 1, 1];
                    Y = strIn[icE + 1, 2];
                    eDist = System.Convert.ToDouble(Math.Sqrt(Math.Pow(P3[0] - X, 2) + Math.Pow(P3[1] - Y, 2)));
                    // A strict greater-than keeps the earlier row on ties: with distances 5, 3, 3
                    // the match is row 1.
                    if (dist > eDist)
                    {
                        dist = System.Convert.ToDouble(Math.Sqrt(Math.Pow(P3[0] - X, 2) + Math.Pow(P3[1] - Y, 2)));
                        icnt = icE + 1;
                    }
                }
                w = System.Convert.ToDouble(strIn[icnt, 3] / 1000);
                if (Microsoft.VisualBasic.Information.Err().Number !=0)
                {
                    System.Windows.Forms.MessageBox.Show("No Data for Y-Coord in ROW: " + System.Convert.ToString(icnt));
                    return;
                }
                // The endpoints are read again because the line is now horizontal, so the
                // rectangle edges can be built by simply shifting Y.
                P1 = (double[])L1.StartPoint;
                P2 = (double[])L1.EndPoint;
                double D = 0;
                D = System.Convert.ToDouble(strIn[icnt, 4]  / 1000);
                // Corners go start-top, start-bottom, end-bottom, end-top, each w/2 off the line.
                // For a line from (0,0) to (4,0) with w = 0.3 the corners are (0,0.15), (0,-0.15),
                // (4,-0.15) and (4,0.15).
                C[0] = P1[0]; C[1] = P1[1] + w / 2; C[2] = P1[0]; C[3] = P1[1] - w / 2; C[4] = P2[0]; C[5] = P2[1] - w / 2; C[6] = P2[0]; C[7] = P2[1] + w / 2;
                pl = ThisDrawing.ModelSpace.AddLightWeightPolyline(C);
                X = strIn[icnt, 1]; Y = strIn[icnt, 2];
                // The tag text sits at the table's coordinates, not at the line, and its height
                // equals the rectangle width.
                aText = ThisDrawing.ModelSpace.AddText(System.Convert.ToString(strIn[icnt, 0]), new double[] { X, Y, 0 }, w);
                pl.Closed = true;
                // Rectangle and line are both rotated back by the original angle about the same
                // midpoint. The text rotation is then read from the restored line so the label
                // lines up with it.
                pl.Rotate(P3, m);
                L1.Rotate(P3, m);
                aText.Rotation = L1.Angle;
                aText.color = AutoCAD.ACAD_COLOR.acGreen;
                // Each output row is tag, polyline handle, width and depth separated by tabs,
                // linking the drawn object to its data.
                outStr = strIn[icnt, 0] + "	" + pl.Handle + "	" + System.Convert.ToString(w) + "	" + System.Convert.ToString(D);
                System.IO.File.AppendAllText(DataOutputFilePath, outStr + Environment.NewLine);
                outStr = "";
            }
            // The reported count is every selected line, read from the selection set.
            outStr = ss.Count + " rectangles drawn in the LAYER: <" + L.Name + "> and X-Data NOTEPAD file (Tab Delimited Format)@ PATH  " + ThisDrawing.Path + "\\" + strOut + ".txt";
            System.Windows.Forms.MessageBox.Show(outStr);
        }

        /// <summary>
        /// Replaces each selected arc on the active layer with a closed band of the given width
        /// centred on the arc. The default width offered is 0.30.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("ARCs_TO_RECTANGLES")]
        public void ARCs_TO_RECTANGLES()
        {
            double w = 0;
            double[] P1 = new double[3], P2 = new double[3], P3 = new double[3];
            double m = 0;
            AutoCAD.AcadArc L1 = null;
            AutoCAD.AcadLWPolyline pl = null;
            double[] C = new double[8];
            AutoCAD.AcadSelectionSet ss = null;
            short[] a = new short[2];
            object[] b = new object[2];
            int i = 0;
            if (!LayerWarning()) return;
            try
            {
                // A non-numeric entry throws; the catch passes it to SetProjectError so the Visual
                // Basic Err check below sees a nonzero number and halts.
                w = double.Parse(Microsoft.VisualBasic.Interaction.InputBox("Enter WIDTH of rectangle", "Drawing Rectangles", System.Convert.ToString(0.30)));
            }
            catch (Exception ex)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
            }
            if (Microsoft.VisualBasic.Information.Err().Number != 0)
            {
                // Err is cleared before returning so the stale error does not affect later Err
                // checks.
                System.Windows.Forms.MessageBox.Show("Program halted!"); Microsoft.VisualBasic.Information.Err().Clear(); return;
            }
            this.Top_View();
            a[0] = 8;
            b[0] = ThisDrawing.ActiveLayer.Name;
            a[1] = 0;
            b[1] = "Arc";
            FilterOnScreen1(ref ss, a, b);
            for (i = 0; i <= ss.Count - 1; i++)
            {
                L1 = (AutoCAD.AcadArc)ss.Item(i);
                m = System.Convert.ToDouble(L1.StartAngle);
                object RL, RR;
                RL = L1.Center;
                RR = L1.Radius;
                // The annulus is bounded by the arc's two offsets, half the width to each side.
                AutoCAD.AcadArc CL1 = (AutoCAD.AcadArc)((object[])L1.Offset(w / 2))[0];
                AutoCAD.AcadArc CL2 = (AutoCAD.AcadArc)((object[])L1.Offset(-w / 2))[0];
                // Vertices are ordered offset-1 start, offset-2 start, offset-2 end, offset-1 end.
                // The two straight sides therefore run radially across the band at the arc's two
                // ends.
                P1 = (double[])CL1.StartPoint;
                P2 = (double[])CL1.EndPoint;
                P3 = (double[])CL2.StartPoint;
                double[] P4 = (double[])CL2.EndPoint;
                C[0] = P1[0];
                C[1] = P1[1];
                C[2] = P3[0];
                C[3] = P3[1];
                C[4] = P4[0];
                C[5] = P4[1];
                C[6] = P2[0];
                C[7] = P2[1];
                pl = ThisDrawing.ModelSpace.AddLightWeightPolyline(C);
                // Bulges are set on vertices 1 and 3 only, so just the two long sides of the
                // rectangle are curved to follow the arc: the inner one along it, the outer back.
                pl.SetBulge(1, System.Math.Tan(L1.TotalAngle / 4));
                // A bulge of tan(angle/4) makes a segment an arc of that included angle; for a 90
                // degree arc it is tan(22.5°), about 0.414. The opposite sign sends the returning
                // side the other way round.
                pl.SetBulge(3, -System.Math.Tan(L1.TotalAngle / 4));
                pl.Closed = true;
                // The two offset arcs were only needed as corner sources and are removed once the
                // polyline exists.
                CL1.Delete();
                CL2.Delete();
            }
        }

        /// <summary>
        /// Runs the opening routine with automatic selection of door inserts.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("OPENINGS_FROM_BLOCKs_Auto")]
        public void OPENINGS_FROM_BLOCKs_Auto()
        {
            OpeningRectangles(true);
        }
        /// <summary>
        /// For each door block reference, finds a closed polyline on the active layer that crosses
        /// its bounding box. It then draws a centre line and a rectangle for each gap between
        /// consecutive crossing points. YN true selects the inserts with QuickFilter2; false lets
        /// the user pick them with QF_On_Screen.
        /// </summary>
        public void OpeningRectangles(bool YN)
        {
            AutoCAD.AcadBlockReference block = null;
            AutoCAD.AcadLWPolyline openLine = null;

            AutoCAD.AcadSelectionSet sset = null;
            AutoCAD.AcadSelectionSet sset1 = null;
            double[] intPoints = null;
            double[,] points = null;
            double[] po = new double[3];
            double[] po1 = new double[3];
            double[] pi = new double[3];
            double op = 0;
            int c = 0, iR = 0;
            AutoCAD.AcadLine Line = null, sLine2 = null;
            double[] c1 = null;
            double[] c2 = new double[] { 0, 0, 0 };
            if (!LayerWarning()) return;
            BoundaryCheck();
            if (YN == true)
            {
                QuickFilter2("INSERT", "DOOR", ref sset, "ssBR");
            }
            else
            {
                QF_On_Screen("INSERT", "DOOR", ref sset, "ssBR");
            }
            foreach (AutoCAD.AcadBlockReference blk in sset)
            {
                object BotPoint, TopPoint;
                block = blk; // define a block obj
                block.GetBoundingBox(out BotPoint, out TopPoint); //get the bound of the block
                // The block's bounding-box corners define the fence, so only polylines near this
                // insert are tested.
                FilterFence((double[])BotPoint, (double[])TopPoint, ref sset1, ThisDrawing.ActiveLayer.Name, "LWPolyline"); // Filter all polylines in the block boundaries
                // No crossing until a closed polyline of this block's fence is found to cross it.
                intPoints = new double[0];
                foreach (AutoCAD.AcadLWPolyline ply in sset1)
                {
                    openLine = ply;
                    if (openLine.Closed == true)
                    {
                        intPoints = (double[])block.IntersectWith(openLine, AutoCAD.AcExtendOption.acExtendNone);
                        // IntersectWith returns a flat array of x,y,z triples; the loop stops at
                        // the first closed polyline with any crossing, leaving openLine pointing
                        // at it.
                        if (intPoints.Length - 1 != -1) break;
                    }
                }
                if (sset1.Count != 0)
                {
                    // A non-empty result here can only come from the break above, so openLine is
                    // the polyline that was crossed.
                    if (intPoints.Length - 1 != -1)
                    {
                        po[0] = System.Convert.ToDouble(intPoints[0]); po[1] = System.Convert.ToDouble(intPoints[1]); po[2] = intPoints[2];
                        ThisDrawing.Application.ZoomCenter(po, 2);
                        // iR is the index of the last point: 12 values give 4 points and iR = 3.
                        iR = (int)((intPoints.Length - 1 + 1) / 3.0 - 1);
                        points = new double[iR + 1, 3];
                        c = 0;
                        for (var x = 0; x <= iR; x++)
                        {
                            points[x, 0] = intPoints[c];
                            points[x, 1] = intPoints[c + 1];
                            points[x, 2] = intPoints[c + 2];
                            c = c + 3;
                        }
                        c = 0;

                        // Consecutive crossing points are paired, so 4 points give 3 spans, each
                        // treated as one opening.
                        for (var x = 0; x <= iR - 1; x++)
                        {
                            po[0] = System.Convert.ToDouble(points[x, 0]); po[1] = points[x, 1];
                            po1[0] = System.Convert.ToDouble(points[x + 1, 0]); po1[1] = points[x + 1, 1];
                            op = Math.Sqrt(Math.Pow(po1[1] - po[1], 2) + Math.Pow(po1[0] - po[0], 2));
                            Line = ThisDrawing.ModelSpace.AddLine(po, po1);
                            sLine2 = (AutoCAD.AcadLine)Line.Copy();
                            pi[0] = (po1[0] + po[0]) / 2; pi[1] = (po1[1] + po[1]) / 2; pi[2] = 0;
                            // Atan(1)*2 is pi/2, so the copy becomes the perpendicular through the
                            // span's midpoint and cuts across the wall.
                            sLine2.Rotate(pi, Math.Atan(1) * 2);
                            c1 = (double[])openLine.IntersectWith(sLine2, AutoCAD.AcExtendOption.acExtendNone);
                            // The first two crossings of the perpendicular with the wall polyline
                            // give the wall's two faces.
                            po[0] = System.Convert.ToDouble(c1[0]); po[1] = c1[1];
                            po1[0] = System.Convert.ToDouble(c1[3]); po1[1] = c1[4];
                            // op is the distance between those faces and becomes the rectangle
                            // size passed to RectangleFromLine.
                            op = Math.Sqrt(Math.Pow(po1[1] - po[1], 2) + Math.Pow(po1[0] - po[0], 2));
                            c2[0] = (po1[0] + po[0]) / 2; c2[1] = (po1[1] + po[1]) / 2; c2[2] = 0;
                            // Moving the span from its own midpoint to the midpoint between the
                            // faces centres the opening line in the wall.
                            Line.Move(pi, c2);
                            Line.Linetype = "CENTER";
                            Line.Layer = "Openings";
                            RectangleFromLine(Line, op, "Openings");
                            // The perpendicular was only a measuring aid and is deleted on every
                            // pass.
                            sLine2.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the opening routine with door inserts picked on screen.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("OPENINGS_FROM_BLOCKs_Manual")]
        public void OPENINGS_FROM_BLOCKs_Manual()
        {
            OpeningRectangles(false);
        }

        /// <summary>
        /// Works in two passes chosen by a Yes/No prompt. Yes prepares the Flooring layer and
        /// copies reference lines to it. No traces a boundary at each text on the Flooring layer.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("FLOORING_PLANS")]
        public void FLOORING_PLANS()
        {
            AutoCAD.AcadSelectionSet ss = null;
            AutoCAD.AcadSelectionSet ssP = null;
            int i = 0, iA = 0, iR = 0;
            System.Windows.Forms.MessageBox.Show("To create FLOORINGs > Enclosed by WALL / REF Lines with FLOOR Text obejcts are required.\r\n1. Identify and SHIFT such Bounding Lines to FLOORING LAYER and set as Current Layer,\r\n2. Identify and SHIFT FLOOR Description Text to FLOORING LAYER.\r\nThe command searches Each FLOOR Text Object and makes FLOORING Boundaries.\r\nAdjust Manually if required to save the FLOORING Polyline Boundaries");
            iA = System.Convert.ToInt32(System.Windows.Forms.MessageBox.Show("Do you want the REF Lines to be copied to the FLOORING LAYER?", "", System.Windows.Forms.MessageBoxButtons.YesNo));
            // MessageBox returns DialogResult, whose Yes value is 6.
            if (iA == 6)
            {
                foreach (AutoCAD.AcadLayer L in ThisDrawing.Layers)
                {
                    if (L.Name == "Columns")
                    {
                        L.LayerOn = true;
                        break;
                    }
                }
                // The Flooring layer gets RGB 200,0,50 with CONTINUOUS linetype before
                // CopyRefLineToOthers places lines on it.
                CreateLayer("Flooring", Autodesk.AutoCAD.Colors.Color.FromRgb(200, 0, 50), "CONTINUOUS");
                CopyRefLineToOthers("Flooring");
                System.Windows.Forms.MessageBox.Show("Reference lines are copied and trimmed to Outer Slab Boundary.\r\n You may NEED to ADJUST these NEWLY Created FLOOR LINES manually to SUIT to Project Requirement.");
                System.Windows.Forms.MessageBox.Show("Use the SAME command again AFTER ADJUSTING all your FLOOR lines! \r\n Next time DO NOT choose to COPY Ref Line OPTION!");
            }
            else
            {
                QuickFilter1("TEXT", "Flooring", ref ss);
                // Every layer except Flooring is switched off so the boundary command works from
                // Flooring geometry only. The layers are left off when the command ends.
                foreach (AutoCAD.AcadLayer L in ThisDrawing.Layers)
                {
                    if (L.Name == "Flooring")
                    {
                        L.LayerOn = true;
                    }
                    else
                    {
                        L.LayerOn = false;
                    }
                }
                for (i = 0; i <= ss.Count - 1; i++)
                {
                    AutoCAD.AcadText Doc = (AutoCAD.AcadText)ss.Item(i);
                    var insP = (double[])Doc.InsertionPoint;
                    // Sends -Boundary with the text's insertion point as the internal pick point,
                    // rounded to 2 places, for example 12.35,6.79. Invariant culture keeps a dot
                    // as the decimal mark so it cannot clash with the comma between X and Y.
                    ThisDrawing.SendCommand("-Boundary" + '\r' + (System.Math.Round(insP[0], 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + Math.Round(insP[1], 2).ToString(System.Globalization.CultureInfo.InvariantCulture)) + '\r' + '\r');
                }
                // The count covers every polyline on Flooring, including any that existed before
                // this run.
                QuickFilter1("LWPolyline", "Flooring", ref ssP);
                for (i = 0; i <= ssP.Count - 1; i++)
                {
                    // Colours are reset to ByLayer so the new boundaries take the Flooring layer
                    // colour.
                    ssP.Item(i).color = AutoCAD.ACAD_COLOR.acByLayer;
                }
                string eVal = ssP.Count + "(s) FLOORING Boundaries are created. If you find items missing REDO the FLOOR Lines and FLOOR Texts!";
                System.Windows.Forms.MessageBox.Show(eVal);
                iR = System.Convert.ToInt32(System.Windows.Forms.MessageBox.Show("Do you want the FLOOR LINES to be REMOVED?", "", System.Windows.Forms.MessageBoxButtons.YesNo));
                if (iR == 6)
                {
                    // Lines on Flooring are deleted only after a Yes answer; the polylines stay.
                    QuickFilter1("LINE", "Flooring", ref ssP);
                    for (i = 0; i <= ssP.Count - 1; i++)
                    {
                        ssP.Item(i).Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Exports each TEXT on the active layer inside a picked window as text, X and Y, with
        /// coordinates rounded to 3 places.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("ACAD_TEXT_To_FILE")]
        public void ACAD_TEXT_To_FILE()
        {
            string strOut = "", StrVal = "";
            AutoCAD.AcadText aText = null;
            double[] Pos;
            int i = 0;
            AutoCAD.AcadSelectionSet ss = null;
            AutoCAD.AcadLayer L = null;
            short[] a = new short[2];
            object[] b = new object[2];
            System.Windows.Forms.MessageBox.Show("There are " + ThisDrawing.Layers.Count + " layer(s) in the drawing.");
            L = ThisDrawing.ActiveLayer;
            System.Windows.Forms.MessageBox.Show("The Command extracts TEXTs from AutoCAD graphic interface with X-Y Coords.\r\nThe data is written to Notepad (Tab Delimited format)with following fields.\r\n1. Object tag Name, 2. Coord-X, 3. Coord-Y\r\nOpen the file and key-in dimensions or link to another list.\r\nUse EXCEL VLOOKUP functions to combine data and SAVE in Tab Delimited NOTEPAD File.");
            System.Windows.Forms.MessageBox.Show("All output files SHOULD be ONLY saved at Project Drawing PATH.");
            // Answering No shows a message and ends without selecting or writing anything.
            if (System.Windows.Forms.MessageBox.Show("The active layer is " + L.Name + "! Do you wish to proceed?", "", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
            {
                System.Windows.Forms.MessageBox.Show("Program aborted! Choose correct Layer and perform actions.");
            }
            else
            {
                this.Top_View();
                strOut = "AEC_TextData_" + L.Name;
                a[0] = 8;
                b[0] = L.Name;
                a[1] = 0;
                b[1] = "TEXT";
                BoundaryCheck();
                FilterObjectsSingleWindow1(ref ss, a, b);
                if(ss.Count != 0)
                {
                    NotePadOutputFile(strOut);
                }
                else
                {
                    // No file is prepared when the window holds no text.
                    return;
                }
                for (i = ss.Count - 1; i >= 0; i--)
                {
                    // Err is cleared on each pass so an earlier failure does not skip later items.
                    Microsoft.VisualBasic.Information.Err().Clear();
                    try
                    {
                        // A failed cast is recorded through SetProjectError and that item alone is
                        // skipped by the Err check below.
                        aText = (AutoCAD.AcadText)ss.Item(i);
                    }
                    catch (Exception ex)
                    {
                        Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                    }
                    
                    if (Microsoft.VisualBasic.Information.Err().Number == 0)
                    {
                        Pos = (double[])aText.InsertionPoint;
                        // A row looks like tag, 12.346, 4.5 separated by tabs and ends with a
                        // trailing tab.
                        StrVal = aText.TextString + "	" + System.Math.Round(Pos[0], 3) + "	" + System.Math.Round(Pos[1], 3) + "	";
                        System.IO.File.AppendAllText(DataOutputFilePath, StrVal + Environment.NewLine);
                        StrVal = "";
                    }
                }
                
                // The count reported is the whole selection, including any items skipped above.
                System.Windows.Forms.MessageBox.Show(ss.Count + " Attributes found from the ACTIVE LAYER: " + L.Name + " and written to TEXT file PATH @ " + ThisDrawing.Path + "\\" + strOut + ".txt");
            }
        }

        /// <summary>
        /// Exports the attribute values of each block reference on the active layer inside a picked
        /// window, one row per insert.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("BLOCK_ATTRIBUTES")]
        public void BLOCK_ATTRIBUTES()
        {
            string strOut = "", StrVal = "";
            AutoCAD.AcadBlockReference aText = null;
            object Pos;
            int i = 0;
            AutoCAD.AcadSelectionSet ss = null;
            AutoCAD.AcadLayer L = null;
            short[] a = new short[2];
            object[] b = new object[2];
            System.Windows.Forms.MessageBox.Show("There are " + ThisDrawing.Layers.Count + " layer(s) in the drawing.");
            L = ThisDrawing.ActiveLayer;
            if (System.Windows.Forms.MessageBox.Show("The active layer is " + L.Name + "! Do you wish to proceed?", "", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
            {
                System.Windows.Forms.MessageBox.Show("Program aborted! Choose correct Layer and perform actions.");
            }
            else
            {
                this.Top_View();
                strOut = "AEC_TextData_Block_Attributes_" + L.Name;
                a[0] = 8;
                b[0] = L.Name;
                a[1] = 0;
                b[1] = "INSERT";
                BoundaryCheck();
                FilterObjectsSingleWindow1(ref ss, a, b);
                if(ss.Count != 0)
                {
                    NotePadOutputFile(strOut);
                }
                else
                {
                    return;
                }
                // Items are processed from last to first, so rows appear in reverse selection
                // order.
                for (i = ss.Count - 1; i >= 0; i--)
                {
                    Microsoft.VisualBasic.Information.Err().Clear();
                    try
                    {
                        aText = (AutoCAD.AcadBlockReference)ss.Item(i);
                    }
                    catch (Exception ex)
                    {
                        Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                    }
                    if (Microsoft.VisualBasic.Information.Err().Number == 0)
                    {
                        Pos = aText.GetAttributes();
                        int iR = 0;
                        // Each attribute's text is followed by a tab, in the order GetAttributes
                        // returns them; an insert with no attributes writes an empty row.
                        for (iR = 0; iR < ((object[])Pos).Length; iR++)
                            StrVal = StrVal + ((AutoCAD.AcadAttributeReference)((object[])Pos)[iR]).TextString + "	";
                        System.IO.File.AppendAllText(DataOutputFilePath, StrVal + Environment.NewLine);
                        StrVal = "";
                    }
                }
                System.Windows.Forms.MessageBox.Show(ss.Count + " Attributes found from the ACTIVE LAYER: " + L.Name + " and written to TEXT file PATH @ " + ThisDrawing.Path + "\\" + strOut + ".txt");
            }
        }

        /// <summary>
        /// Exports text picked column by column as table rows. The user makes one selection per
        /// field, and the items at the same index in each selection form one row.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("TEXT_Tables_To_FILE")]
        public void TEXT_Tables_To_FILE()
        {
            string strOut = "";
            AutoCAD.AcadText aText = null;
            string outStr;
            int i = 0;
            AutoCAD.AcadLayer L = null;
            short[] a = new short[2];
            object[] b = new object[2];
            int iR = 0, iFld = 0;
            if (!LayerWarning()) return;
            BoundaryCheck();
            System.Windows.Forms.MessageBox.Show("The Command extracts TEXTs from AutoCAD graphic interface from Simple TABLE texts.\r\nThe data is written to Notepad (Tab Delimited format)with given number of Fields.\r\n1. Field 1, 2. Field 2, 3. ... so on\r\nOpen the file and key-in dimensions or link to another list.\r\nUse EXCEL VLOOKUP functions to combine data and SAVE in Tab Delimited NOTEPAD File.");
            string sVal = Microsoft.VisualBasic.Interaction.InputBox("Enter NUMBER of Fields that the selection contains", "", "2");
            // A non-numeric entry leaves iFld at 0, which the check below rejects.
            int.TryParse(sVal, out iFld);
            if (iFld < 1)
            {
                System.Windows.Forms.MessageBox.Show("Enter valid value");
                return;
            }
            this.Top_View();
            L = ThisDrawing.ActiveLayer;
            strOut = "AEC_TextTableData_" + L.Name;
            a[0] = 8;
            b[0] = L.Name;
            a[1] = 0;
            b[1] = "TEXT";
            System.Windows.Forms.MessageBox.Show("Select TEXT Objects for each COLUMN/FIELD on ONE GO " + Convert.ToString(iFld) + " times.");
            AutoCAD.AcadSelectionSet[] ss1 = new AutoCAD.AcadSelectionSet[iFld - 1 + 1];
            string[] SSN = new string[iFld - 1 + 1];
            // Each selection set gets its own name, SSN0, SSN1 and so on, so the sets can coexist.
            for (iR = 0; iR <iFld; iR++)
            {
                SSN[iR] = "SSN" + Convert.ToString(iR);
                FilterOnScreen2(ref ss1[iR], SSN[iR], a, b);
            }
            // Only the first column's selection decides whether the file is created.
            if (ss1[0].Count != 0)
            { NotePadOutputFile(strOut); }
            else
            {
                return;
            }
            outStr = "";
            // The header names the fields in order with tabs between them and none at the end; for
            // 3 fields it reads Field 1, Field 2, Field 3.
            if (iFld > 1)
            {
                for (iR = 0; iR <= iFld - 2; iR++)
                {
                    outStr = outStr + "Field " + System.Convert.ToString((iR + 1)) + '\t';
                }
                outStr = outStr + "Field " + System.Convert.ToString(iFld);
            }
            else if (iFld == 1)
            {
                outStr = "Field " + System.Convert.ToString(1);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Enter valid value");
            }
            System.IO.File.AppendAllText(DataOutputFilePath, outStr + Environment.NewLine);
            outStr = "";
            int ij = 0;
            // Rows are driven by the first set's count, so every other column selection must hold
            // at least as many items, in matching order.
            for (i = ss1[0].Count - 1; i >= 0; i--)
            {
                outStr = "";
                for (ij = 0; ij <= iFld - 1; ij++)
                {
                    aText = (AutoCAD.AcadText)ss1[ij].Item(i);
                    // Each value in a data row is followed by a tab, so data rows end with a
                    // trailing tab that the header does not have.
                    outStr = outStr + aText.TextString + '\t';
                }
                System.IO.File.AppendAllText(DataOutputFilePath, outStr + Environment.NewLine);
            }
            System.Windows.Forms.MessageBox.Show(ss1[0].Count + " Text objects found from the LAYER: " + L.Name + " and written to TEXT file PATH @ " + ThisDrawing.Path + "\\" + strOut + ".txt");
        }
    }
}

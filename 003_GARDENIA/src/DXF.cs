/*
 * Builds AutoCAD DXF text as a flat list of strings, where each group code line is followed by its
 * value line, then writes that list to a .dxf file under My Documents. Small helper methods each
 * append one fixed fragment to a list the caller owns: section and table markers, block headers
 * and ends, INSERT records, and entity records for lines, arcs, text, circles, polylines and 3D
 * faces. The callers keep the order of the DXF grammar themselves. They open a BLOCKS section,
 * write block definitions and close it, then open an ENTITIES section with INSERTs of those blocks
 * and finish with DXFEOF, which both closes that section and marks the end of file. The solid
 * writers take their 3D faces from Solids3D as rows of twelve values: x, y and z for each of four
 * corners. Numbers become text through ToString, so the decimal separator follows the current
 * culture.
 */
using System;
using System.Collections.Generic;
using AutoCAD;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.IO;

namespace GARDENIA
{
    /// <summary>
    /// The class keeps no fields; all output is built in lists that each writer method creates or
    /// that a caller passes in.
    /// </summary>
    public static class DXF
    {
        /// <summary>
        /// Builds one BLOCK definition per layer of the entities picked on screen, then one INSERT
        /// per recorded block, and writes the result to ProcessFile.dxf in My Documents.
        /// </summary>
        public static void ProcessSteps_BlockObjectstoDXF()
        {

            // The same string names the selection set and, with .dxf appended, the output file.
            string ProcessFile = "ProcessFile";

            // Holds the current entity's layer in the first loop and the current block name in the
            // second.
            string layer = "";

            // Collects the whole DXF text, one group code or one value per entry, until
            // DXFCreateOutPutFile writes it out at the end.
            List<string> output = new List<string>();
            // Zero-filled and never changed; every dictionary entry refers to this one array, so
            // each block's base point and each INSERT point is 0, 0, 0.
            double[] BlockBasePoint = new double[3];
            // Keyed by layer name, which doubles as the block name; the keys keep each layer to
            // one block, and enumerating them drives the INSERT records.
            Dictionary<string, double[]> blocks;
            blocks = new Dictionary<string, double[]>();
            AcadEntity ent;

            //Start Blocks
            DXFStartSection(ref output);
            //Block Start
            DXFBlocksStart(ref output);

            // The entities are picked on screen into a set of this name, made afresh each run.
            try { BIM.MenuCommands.ThisDrawing.SelectionSets.Item(ProcessFile).Delete(); } catch { }
            // The Delete attempt above ignores any error, such as no set of that name existing, so
            // that this name is free for Add.
            AcadSelectionSet ss = BIM.MenuCommands.ThisDrawing.SelectionSets.Add(ProcessFile);
            // Waits for the user's pick; an empty pick leaves the loop below with nothing to do,
            // and the file then holds empty BLOCKS and ENTITIES sections.
            ss.SelectOnScreen();

            //Generate Block
            foreach (AutoCAD.AcadEntity ent_loopVariable in ss)
            {
                ent = ent_loopVariable;
                // Example: three picked entities on layers A, B and A produce two BLOCK
                // definitions, A then B, and later two INSERTs.
                layer = ent.Layer;
                if (!blocks.ContainsKey(layer))
                {
                    //Block User Start 
                    DXFBlocksUser(layer, ref output);

                    // DXFBlocksUser has already written 0/BLOCK and the layer code; this call must
                    // follow it directly to add the name, flags and base point, so the two calls
                    // stay paired.
                    DXFBlockName(layer, BlockBasePoint, ref output);

                    // Each block name (the layer) is written once per run: a later entity on the
                    // same layer adds no second block.
                    blocks.Add(layer, BlockBasePoint);
                    //Block End
                    DXFBlockEnd(ref output);

                }
            }
            //Block Ends
            DXFEndSection(ref output);
            //Entities Start
            DXFStartSection(ref output);
            DXFEntities(ref output);

            // The dictionary's enumeration sets the order of the INSERT records; DXFEOF after the
            // loop closes this ENTITIES section itself, so no DXFEndSection call comes between
            // them.
            foreach (KeyValuePair<string, double[]> item in blocks)
            {
                layer = item.Key;
                // Each INSERT goes on the layer of the same name as its block, at unit scale on
                // all three axes and with no rotation.
                DXF.DXFBlockInsert(layer, item.Value, layer, 1, 1, 1, 0, ref output);
            }

            //Entities End
            DXFEOF(ref output);
            //OutPut
            DXFCreateOutPutFile(ProcessFile, ref output);

        }

        /// <summary>
        /// Writes each list entry as one line to &lt;FileName&gt;.dxf in My Documents. StreamWriter
        /// replaces any existing file of that name, and the writer is disposed even if a write
        /// throws.
        /// </summary>
        public static void DXFCreateOutPutFile(string FileName, ref List<string> lines)
        {
            // Path.Combine joins the Documents folder with FileName plus .dxf, so "ProcessFile"
            // gives ProcessFile.dxf there; WriteLine ends each entry with the platform newline,
            // keeping one code or value per line.
            using (StreamWriter outputFile = new StreamWriter(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), FileName + ".dxf")))
            {
                foreach (string line in lines)
                {
                    outputFile.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Opens a section; the caller must follow this with a section name, as DXFBlocksStart or
        /// DXFEntities do, and later close it with DXFEndSection or DXFEOF.
        /// </summary>
        public static void DXFStartSection(ref List<String> lines)
        {
            lines.Add("0");
            lines.Add("SECTION");
        }

        /// <summary>
        /// Group code 2 names the section just opened, so this must come right after
        /// DXFStartSection.
        /// </summary>
        public static void DXFEntities(ref List<String> lines)
        {
            lines.Add("2");
            lines.Add("ENTITIES");
        }

        /// <summary>
        /// Names a TABLES section and opens its first TABLE; the caller then appends the table's
        /// name and entries, such as DXFLineType, and closes it with DXFEndTable.
        /// </summary>
        public static void DXFStartTables(ref List<String> lines)
        {
            lines.Add("2");
            lines.Add("TABLES");
            lines.Add("0");
            lines.Add("TABLE");
        }



        /// <summary>
        /// Closes one table only; the TABLES section around it still needs DXFEndSection.
        /// </summary>
        public static void DXFEndTable(ref List<String> lines)
        {
            lines.Add("0");
            lines.Add("ENDTAB");
        }

        /// <summary>
        /// Writes an LTYPE table header with a maximum entry count of 1 under group 70, then its
        /// one entry, CONTINUOUS, with no dash elements (73 = 0) and a total pattern length of 0.0
        /// (40).
        /// </summary>
        public static void DXFLineType(ref List<String> lines)
        {
            lines.Add("2");
            lines.Add("LTYPE");
            lines.Add("70");
            lines.Add("1");
            lines.Add("0");
            lines.Add("LTYPE");
            lines.Add("2");
            lines.Add("CONTINUOUS");
            lines.Add("70");
            lines.Add("0");
            lines.Add("3");
            lines.Add("Solid Line");
            lines.Add("72");
            lines.Add("65");
            lines.Add("73");
            lines.Add("0");
            lines.Add("40");
            lines.Add("0.0");
        }

        /// <summary>
        /// Unlike the table writers, this emits only a layer reference (group 8) and the fixed
        /// color index 3 (group 62), for use inside an entity record; LayerName is passed by ref
        /// but not reassigned.
        /// </summary>
        public static void DXFLayer1(ref string LayerName, ref List<String> lines)
        {
            lines.Add("8");
            lines.Add(LayerName);
            lines.Add("62");
            lines.Add("3");
        }

        /// <summary>
        /// Writes a table named Layer with room for one entry: layer "0", color index 7, linetype
        /// CONTINUOUS. That linetype is the one DXFLineType defines, so both belong in the same
        /// TABLES section.
        /// </summary>
        public static void DXFLayer(ref List<String> lines)
        {
            lines.Add("2");
            lines.Add("Layer");
            lines.Add("70");
            lines.Add("1");
            lines.Add("0");
            lines.Add("Layer");
            lines.Add("2");
            lines.Add("0");
            lines.Add("70");
            lines.Add("0");
            lines.Add("62");
            lines.Add("7");
            lines.Add("6");
            lines.Add("CONTINUOUS");
        }

        /// <summary>
        /// Defines one text style, STANDARD, with these values: fixed height 0.0 (40), width factor
        /// 1.0 (41), oblique angle 0.0 (50), generation flags 0 (71), last height 2.5 (42) and
        /// primary font file "txt" (3). Group 4 carries a single space.
        /// </summary>
        public static void DXFTextStyle(ref List<String> lines)
        {
            lines.Add("2");
            lines.Add("Style");
            lines.Add("70");
            lines.Add("1");
            lines.Add("0");
            lines.Add("Style");
            lines.Add("2");
            lines.Add("STANDARD");
            lines.Add("70");
            lines.Add("0");
            lines.Add("40");
            lines.Add("0.0");
            lines.Add("41");
            lines.Add("1.0");
            lines.Add("50");
            lines.Add("0.0");
            lines.Add("71");
            lines.Add("0");
            lines.Add("42");
            lines.Add("2.5");
            lines.Add("3");
            lines.Add("txt");
            lines.Add("4");
            lines.Add(" ");
        }

        /// <summary>
        /// A View table header with an entry count of 0 and no entries; the caller closes it with
        /// DXFEndTable.
        /// </summary>
        public static void DXFView(ref List<String> lines)
        {
            lines.Add("2");
            lines.Add("View");
            lines.Add("70");
            lines.Add("0");
        }


        /// <summary>
        /// Same shape as DXFView: an empty UCS table whose group 70 count is 0.
        /// </summary>
        public static void DXFUCS(ref List<String> lines)
        {
            lines.Add("2");
            lines.Add("UCS");
            lines.Add("70");
            lines.Add("0");
        }

        /// <summary>
        /// An APPID table whose count of 2 matches the two entries written after it, ACAD and
        /// ACAD_PSEXT, each with flags 0.
        /// </summary>
        public static void DXFAPPID(ref List<String> lines)
        {
            lines.Add("2");
            lines.Add("APPID");
            lines.Add("70");
            lines.Add("2");
            lines.Add("0");
            lines.Add("APPID");
            lines.Add("2");
            lines.Add("ACAD");
            lines.Add("70");
            lines.Add("0");
            lines.Add("0");
            lines.Add("APPID");
            lines.Add("2");
            lines.Add("ACAD_PSEXT");
            lines.Add("70");
            lines.Add("0");
        }
        /// <summary>
        /// Closes whichever section is open; the last section is instead closed by DXFEOF, which
        /// writes its own ENDSEC.
        /// </summary>
        public static void DXFEndSection(ref List<String> lines)
        {
            lines.Add("0");
            lines.Add("ENDSEC");
        }

        /// <summary>
        /// Writes ENDSEC before EOF, so callers end the last open section with this call rather
        /// than DXFEndSection; calling both would close a section twice.
        /// </summary>
        public static void DXFEOF(ref List<String> lines)
        {
            lines.Add("0");
            lines.Add("ENDSEC");
            lines.Add("0");
            lines.Add("EOF");
        }

        /// <summary>
        /// Names the section just opened by DXFStartSection as BLOCKS; block definitions follow
        /// until DXFEndSection.
        /// </summary>
        public static void DXFBlocksStart(ref List<String> lines)
        {
            lines.Add("2");
            lines.Add("BLOCKS");
        }

        /// <summary>
        /// Writes a complete BLOCK header for $MODEL_SPACE, 0/BLOCK included, with base point
        /// MSOrigin. MSOrigin needs at least three elements, and the caller appends DXFBlockEnd.
        /// </summary>
        public static void DXFBlockModelSpace(double[] MSOrigin, ref List<String> lines)
        {
            lines.Add("0");
            lines.Add("BLOCK");
            lines.Add("2");
            lines.Add("$MODEL_SPACE");
            lines.Add("70");
            lines.Add("0");
            lines.Add("10");
            lines.Add(MSOrigin[0].ToString());
            lines.Add("20");
            lines.Add(MSOrigin[1].ToString());
            lines.Add("30");
            lines.Add(MSOrigin[2].ToString());
            lines.Add("3");
            lines.Add("$MODEL_SPACE");
            lines.Add("1");
            lines.Add(" ");
        }

        /// <summary>
        /// Ends the block definition begun by DXFBlocksUser, DXFBlockModelSpace or
        /// DXFBlockPaperSpace.
        /// </summary>
        public static void DXFBlockEnd(ref List<String> lines)
        {
            lines.Add("0");
            lines.Add("ENDBLK");
        }

        /// <summary>
        /// Same layout as DXFBlockModelSpace but for $PAPER_SPACE; here the group 1 value is an
        /// empty line rather than a single space.
        /// </summary>
        public static void DXFBlockPaperSpace(double[] PSOrigin, ref List<String> lines)
        {
            lines.Add("0");
            lines.Add("BLOCK");
            lines.Add("2");
            lines.Add("$PAPER_SPACE");
            lines.Add("70");
            lines.Add("0");
            lines.Add("10");
            lines.Add(PSOrigin[0].ToString());
            lines.Add("20");
            lines.Add(PSOrigin[1].ToString());
            lines.Add("30");
            lines.Add(PSOrigin[2].ToString());
            lines.Add("3");
            lines.Add("$PAPER_SPACE");
            lines.Add("1");
            lines.Add("");
        }

        /// <summary>
        /// Starts a block with 0/BLOCK and its layer only; DXFBlockName must come next to finish
        /// the header.
        /// </summary>
        public static void DXFBlocksUser(string DefLayer, ref List<String> lines)
        {
            lines.Add("0");
            lines.Add("BLOCK");
            lines.Add("8");
            lines.Add(DefLayer);
        }

        /// <summary>
        /// The name goes under both group 2 and group 3, and the base point under 10/20/30 from the
        /// first three elements of BlockOrigin; an array shorter than three throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static void DXFBlockName(string BlockName, double[] BlockOrigin, ref List<String> lines)
        {
            lines.Add("2");
            lines.Add(BlockName);
            lines.Add("70");
            lines.Add("0");
            lines.Add("10");
            lines.Add(BlockOrigin[0].ToString());
            lines.Add("20");
            lines.Add(BlockOrigin[1].ToString());
            lines.Add("30");
            lines.Add(BlockOrigin[2].ToString());
            lines.Add("3");
            lines.Add(BlockName);
            lines.Add("1");
            lines.Add("");
        }

        /// <summary>
        /// Writes one INSERT entity with its layer (8), block name (2), insertion point from the
        /// first three elements (10/20/30), scale factors (41 to 43) and rotation (50). The
        /// rotation is written as given, and DXF reads group 50 in degrees.
        /// </summary>
        public static void DXFBlockInsert(string BlockName, double[] InsertionPoint, string Layer, double Xscale, double Yscale, double ZScale, double RotationAngle, ref List<String> lines)
        {
            lines.Add("0");
            lines.Add("INSERT");
            lines.Add("8"); lines.Add(Layer);
            lines.Add("2"); lines.Add(BlockName);
            lines.Add("10"); lines.Add(InsertionPoint[0].ToString());
            lines.Add("20"); lines.Add(InsertionPoint[1].ToString());
            lines.Add("30"); lines.Add(InsertionPoint[2].ToString());
            // Convert.ToString on a double uses the current culture just as ToString does, so 1.5
            // may be written as "1,5" under a culture with a comma decimal separator.
            lines.Add("41"); lines.Add(Convert.ToString(Xscale));
            lines.Add("42"); lines.Add(Convert.ToString(Yscale));
            lines.Add("43"); lines.Add(Convert.ToString(ZScale));
            lines.Add("50"); lines.Add(Convert.ToString(RotationAngle));
        }

        /// <summary>
        /// Writes only the 3DFACE header, layer and color; the caller must append the four corners
        /// under 10 to 13, 20 to 23 and 30 to 33, as the solid writers do right after each call.
        /// </summary>
        public static void Dxf3DFace(string LayerN, int ColorCode,
                                              ref List<String> lines)
        {
            lines.Add("0"); lines.Add("3DFACE");
            lines.Add("100"); lines.Add("AcdbFace");
            lines.Add("8"); lines.Add(LayerN.ToString());
            lines.Add("62"); lines.Add(ColorCode.ToString());

        }

        /// <summary>
        /// Writes a TEXT entity from an AutoCAD text object: X and Y from its insertion point,
        /// height under 40 and the string under 1.
        /// </summary>
        public static void DxfText(string LayerN, AcadText t, int ColorCode,
                                               ref List<String> lines)
        {
            lines.Add("0");
            lines.Add("TEXT");
            lines.Add("8");
            lines.Add(LayerN);
            lines.Add("10");
            lines.Add(((double[])t.InsertionPoint)[0].ToString());
            lines.Add("20");
            lines.Add(((double[])t.InsertionPoint)[1].ToString());
            // Z is always written as 0, so text placed above the XY plane lands on it in the file.
            lines.Add("30");
            lines.Add("0");
            lines.Add("40");
            lines.Add(t.Height.ToString());
            lines.Add("1");
            lines.Add(t.TextString.ToString());
        }

        /// <summary>
        /// Writes a LINE with the start point under 10/20/30 and the end point under 11/21/31; the
        /// COM point properties come back as objects and are cast to double arrays.
        /// </summary>
        public static void DxfLine(string LayerN, int ColorCode, AcadLine drgLines,
                                               ref List<string> lines)
        {
            lines.Add("0");
            lines.Add("LINE");
            lines.Add("100");
            lines.Add("AcdbLine");
            lines.Add("8");
            lines.Add(LayerN.ToString());
            lines.Add("62");
            lines.Add(ColorCode.ToString());
            lines.Add("10");
            lines.Add(((double[])drgLines.StartPoint)[0].ToString());
            lines.Add("20");
            lines.Add(((double[])drgLines.StartPoint)[1].ToString());
            lines.Add("30");
            lines.Add(((double[])drgLines.StartPoint)[2].ToString());
            lines.Add("11");
            lines.Add(((double[])drgLines.EndPoint)[0].ToString());
            lines.Add("21");
            lines.Add(((double[])drgLines.EndPoint)[1].ToString());
            lines.Add("31");
            lines.Add(((double[])drgLines.EndPoint)[2].ToString());
        }

        /// <summary>
        /// Writes an ARC with its center (10/20/30), radius (40) and start and end angles (50, 51).
        /// </summary>
        public static void DxfArc(string LayerN, int ColorCode, AcadArc drgLines,
                                               ref List<string> lines)
        {
            lines.Add("0");
            lines.Add("ARC");
            lines.Add("100");
            lines.Add("AcdbArc");
            lines.Add("8");
            lines.Add(LayerN.ToString());
            lines.Add("62");
            lines.Add(ColorCode.ToString());
            lines.Add("10");
            lines.Add(((double[])drgLines.Center)[0].ToString());
            lines.Add("20");
            lines.Add(((double[])drgLines.Center)[1].ToString());
            lines.Add("30");
            lines.Add(((double[])drgLines.Center)[2].ToString());
            lines.Add("40");
            lines.Add(((double)drgLines.Radius).ToString());
            lines.Add("50");
            // The angles come from the object in radians and go to DXF in degrees: a StartAngle of
            // π/2 becomes 90, and an EndAngle of π becomes 180.
            lines.Add(((double)drgLines.StartAngle * 180 / Math.PI).ToString());
            lines.Add("51");
            lines.Add(((double)drgLines.EndAngle * 180 / Math.PI).ToString());

        }

        /// <summary>
        /// Writes the lightweight polyline in the older POLYLINE/VERTEX/SEQEND form. Group 66 = 1
        /// marks that vertices follow, and 70 is 1 if the polyline is closed or 0 if open. The
        /// elevation under 38 is repeated as each vertex's Z.
        /// </summary>
        public static void DxfPolylineLW(string LayerN, int ColorCode,
                                                AcadLWPolyline drgLines,
                                                ref List<string> lines)
        {
            lines.Add("0");
            lines.Add("POLYLINE");
            lines.Add("100");
            lines.Add("AcDbPolyline");
            lines.Add("8");
            lines.Add(LayerN.ToString());
            lines.Add("62");
            lines.Add(ColorCode.ToString());
            lines.Add("38");
            lines.Add(drgLines.Elevation.ToString());
            lines.Add("66");
            lines.Add("1");
            lines.Add("70");
            lines.Add((drgLines.Closed) ? "1" : "0");

            // Coordinates is a flat x0, y0, x1, y1, ... array, and j walks it two values at a time
            // while a full pair remains. Six values give j = 0, 2, 4 and three vertices; with five
            // values, j stops at 2 and the last value is not read.
            for (int j = 0;
                                    j <= ((double[])drgLines.Coordinates).Length - 1 - 1;
                                    j += 2)
            {
                lines.Add("0");
                lines.Add("VERTEX");
                lines.Add("8");
                lines.Add(LayerN);
                lines.Add("10");
                lines.Add(((double[])drgLines.Coordinates)[j].ToString());
                lines.Add("20");
                lines.Add(((double[])drgLines.Coordinates)[j + 1].ToString());
                lines.Add("30");
                lines.Add(drgLines.Elevation.ToString());
                lines.Add("42");
                // j / 2 turns the array index back into a vertex index, so j = 4 reads the bulge
                // of vertex 2; a bulge of 0 means a straight segment.
                lines.Add(drgLines.GetBulge(j / 2).ToString());
            }
            lines.Add("0");
            // SEQEND closes the vertex sequence that the 66 = 1 flag opened.
            lines.Add("SEQEND");
        }

        /// <summary>
        /// The list is taken by value rather than by ref, which is enough because entries are added
        /// to the caller's list object itself.
        /// </summary>
        public static void DXF_2DCircle(List<string> lines, string LayerName, double[] CenterPoint, double Radius,
                                                   double? Thickness)
        {
            lines.Add("0"); lines.Add("Circle");
            lines.Add("100"); lines.Add("AcDbCircle");
            // An empty layer name leaves out group 8 entirely, so the circle carries no layer
            // code.
            if (LayerName != "")
            {
                lines.Add("8");
                lines.Add(LayerName.ToString());
            }
            lines.Add("10"); lines.Add(CenterPoint[0].ToString());
            lines.Add("20"); lines.Add(CenterPoint[1].ToString());
            // A two-element center gets Z 0: {5, 7} writes 30 as "0", while {5, 7, 2} writes "2".
            lines.Add("30"); if (CenterPoint.Length > 2) lines.Add(CenterPoint[2].ToString()); else lines.Add("0");
            // Thickness (39) is written only when a value is given; a null leaves the group out,
            // and a set value prints as the plain number.
            if (Thickness != null)
            {
                lines.Add("39"); lines.Add(Thickness.ToString());
            }
            lines.Add("40"); lines.Add(Radius.ToString());

        }



        /// <summary>
        /// Writes a complete 3DFACE on the fixed layer 3DFLayer with corners p1 to p4 under 10 to
        /// 13, 20 to 23 and 30 to 33. Each point needs three elements, and no color group is
        /// written.
        /// </summary>
        public static void WriteDXF_3DFace(double[] p1, double[] p2, double[] p3, double[] p4,
            ref List<string> lines)
        {
            lines.Add("0"); lines.Add("3DFACE");
            lines.Add("100"); lines.Add("AcdbFace");
            lines.Add("8"); lines.Add("3DFLayer");
            lines.Add("10"); lines.Add(p1[0].ToString());
            lines.Add("20"); lines.Add(p1[1].ToString());
            lines.Add("30"); lines.Add(p1[2].ToString());
            lines.Add("11"); lines.Add(p2[0].ToString());
            lines.Add("21"); lines.Add(p2[1].ToString());
            lines.Add("31"); lines.Add(p2[2].ToString());
            lines.Add("12"); lines.Add(p3[0].ToString());
            lines.Add("22"); lines.Add(p3[1].ToString());
            lines.Add("32"); lines.Add(p3[2].ToString());
            lines.Add("13"); lines.Add(p4[0].ToString());
            lines.Add("23"); lines.Add(p4[1].ToString());
            lines.Add("33"); lines.Add(p4[2].ToString());
        }

        /// <summary>
        /// Builds a cylinder as a block of 3D faces and writes a file that defines the block once
        /// and inserts it once at the origin; every input is fixed inside the method.
        /// </summary>
        public static void WriteDXFCylinderBlockRef()
        {
            //Create DXF codes variable
            List<String> lines = new List<String>();

            //Output file name variable
            string outputFile = null;
            // With .dxf appended, this gives SolidCylinderBlockRefFile.dxf in My Documents,
            // replacing the file from any earlier run.
            outputFile = "SolidCylinderBlockRefFile";

            //Block name variable
            string cylinderTypeName = null;


            // Serves as the base point of the $MODEL_SPACE, $PAPER_SPACE and cylinder block
            // headers.
            double[] noOffset = new double[] { 0.0, 0.0, 0.0 };
            cylinderTypeName = "SolidCylinderBlockName";

            DXFStartSection(ref lines);

            DXFBlocksStart(ref lines);

            //Default layer name
            string layer = null;
            // Layer "0" is used for the block header, each face and the INSERT.
            layer = "0";

            // The model space and paper space blocks are written empty, each closed at once with
            // DXFBlockEnd, before the cylinder block starts.
            DXFBlockModelSpace(noOffset, ref lines);
            DXFBlockEnd(ref lines);

            DXFBlockPaperSpace(noOffset, ref lines);
            DXFBlockEnd(ref lines);

            DXFBlocksUser(layer, ref lines);

            // From here until DXFBlockEnd, every face written goes inside this block's definition.
            DXFBlockName(cylinderTypeName, noOffset, ref lines);

            //Variables for algorithm
            double[] cylBasePt = new double[3];
            double cylHeight = 0.0;
            double cylRadius = 0.0;
            int cylPts = 0;

            cylBasePt[0] = 10; cylBasePt[1] = 10; cylBasePt[2] = 0.0;
            cylRadius = 10;
            cylHeight = 5;
            // These values go to Solids3D.SolidCylinderAlgorithm, which receives outputVariable as
            // null and sets it through ref; the loop below takes its row count from that result.
            cylPts = 12;

            //Output dataset variable
            object[,] outputVariable = null;

            //Run solid algorithm
            Solids3D.SolidCylinderAlgorithm(cylBasePt, cylHeight, cylPts, cylRadius, ref outputVariable);

            //Loop through output dataset and run dxf fxn
            for (int i = 0; i <= outputVariable.GetUpperBound(0); i++)
            {
                // GetUpperBound(0) is the last row index, so every row becomes one face with color
                // index 1. Its twelve columns go out as x, y, z of four corners in turn, from
                // columns 0 to 2 under 10/20/30 up to columns 9 to 11 under 13/23/33.
                Dxf3DFace(layer, 1, ref lines);
                lines.Add("10");
                lines.Add(outputVariable[i, 0].ToString());
                lines.Add("20");
                lines.Add(outputVariable[i, 1].ToString());
                lines.Add("30");
                lines.Add(outputVariable[i, 2].ToString());
                lines.Add("11");
                lines.Add(outputVariable[i, 3].ToString());
                lines.Add("21");
                lines.Add(outputVariable[i, 4].ToString());
                lines.Add("31");
                lines.Add(outputVariable[i, 5].ToString());
                lines.Add("12");
                lines.Add(outputVariable[i, 6].ToString());
                lines.Add("22");
                lines.Add(outputVariable[i, 7].ToString());
                lines.Add("32");
                lines.Add(outputVariable[i, 8].ToString());
                lines.Add("13");
                lines.Add(outputVariable[i, 9].ToString());
                lines.Add("23");
                lines.Add(outputVariable[i, 10].ToString());
                lines.Add("33");
                lines.Add(outputVariable[i, 11].ToString());
            }

            // Closes the cylinder block; the BLOCKS section still needs DXFEndSection below.
            DXFBlockEnd(ref lines);

            // The insertion point for the single INSERT, set to the origin below.
            double[] blockInsertPt = new double[3];

            blockInsertPt[0] = 0;
            blockInsertPt[1] = 0;
            blockInsertPt[2] = 0;

            // From here: end BLOCKS, open ENTITIES, write the insert, then DXFEOF closes ENTITIES
            // and ends the file.
            DXFEndSection(ref lines);

            DXFStartSection(ref lines);

            DXFEntities(ref lines);

            // Unit scale and zero rotation, so the cylinder appears exactly where its faces were
            // built.
            DXFBlockInsert(cylinderTypeName, blockInsertPt, layer, 1.0, 1.0, 1.0, 0.0, ref lines);

            DXFEOF(ref lines);

            // The file is opened only here, after the whole list is built, so an exception earlier
            // in the method leaves any previous file unchanged.
            DXFCreateOutPutFile(outputFile, ref lines);

        }

        /// <summary>
        /// Takes the box geometry, insertion point and rotation from the caller and writes
        /// SolidBoxBlockRefFile.dxf. Unlike the cylinder, wedge and torus writers, it writes no
        /// $MODEL_SPACE or $PAPER_SPACE blocks.
        /// </summary>
        public static void WriteDXFSolidBoxBlockReference(double[] BasePoint, double Length, double width, double height, double[] InsertionPoint, double RotationAngle)
        {
            //Create DXF codes variable
            List<String> lines = new List<String>();

            //Output file name variable
            string outputFile = null;
            outputFile = "SolidBoxBlockRefFile";

            //Block name variable
            string blockRefName = null;


            // Only the box block's own header uses this zero base point; where the faces sit comes
            // from BasePoint, and where the block lands comes from InsertionPoint.
            double[] noOffset = new double[] { 0.0, 0.0, 0.0 };
            blockRefName = "SolidBoxBlockName";

            DXFStartSection(ref lines);

            DXFBlocksStart(ref lines);

            //Default layer name
            string layer = null;
            layer = "0";

            DXFBlocksUser(layer, ref lines);

            DXFBlockName(blockRefName, noOffset, ref lines);

            //Output dataset variable
            object[,] outputVariable = new object[6, 12];

            //Run solid algorithm
            Solids3D.SolidBoxAlgorithm(BasePoint, Length, width, height, ref outputVariable);

            //Loop through output dataset and run dxf fxn
            for (int i = 0; i <= 5; i++)
            {
                // The array is allocated as 6 × 12 before the call, and the loop reads rows 0 to
                // 5: six faces with color index 2, each row laid out like the cylinder's.
                Dxf3DFace(layer, 2, ref lines);
                lines.Add("10");
                lines.Add(outputVariable[i, 0].ToString());
                lines.Add("20");
                lines.Add(outputVariable[i, 1].ToString());
                lines.Add("30");
                lines.Add(outputVariable[i, 2].ToString());
                lines.Add("11");
                lines.Add(outputVariable[i, 3].ToString());
                lines.Add("21");
                lines.Add(outputVariable[i, 4].ToString());
                lines.Add("31");
                lines.Add(outputVariable[i, 5].ToString());
                lines.Add("12");
                lines.Add(outputVariable[i, 6].ToString());
                lines.Add("22");
                lines.Add(outputVariable[i, 7].ToString());
                lines.Add("32");
                lines.Add(outputVariable[i, 8].ToString());
                lines.Add("13");
                lines.Add(outputVariable[i, 9].ToString());
                lines.Add("23");
                lines.Add(outputVariable[i, 10].ToString());
                lines.Add("33");
                lines.Add(outputVariable[i, 11].ToString());
            }

            DXFBlockEnd(ref lines);

            DXFEndSection(ref lines);

            DXFStartSection(ref lines);

            DXFEntities(ref lines);

            // RotationAngle goes straight to group 50, which DXF reads in degrees; InsertionPoint
            // then moves the whole block, faces included.
            DXFBlockInsert(blockRefName, InsertionPoint, layer, 1.0, 1.0, 1.0, RotationAngle, ref lines);

            DXFEOF(ref lines);

            DXFCreateOutPutFile(outputFile, ref lines);

        }

        /// <summary>
        /// Writes a wedge of fixed size, with no base point argument, to SolidWedgeBlockRefFile.dxf
        /// with one INSERT at the origin.
        /// </summary>
        public static void WriteDXFSolidWedgeBlockReference()
        {
            //Create DXF codes variable
            List<String> lines = new List<String>();

            //Output file name variable
            string outputFile = null;
            outputFile = "SolidWedgeBlockRefFile";

            //Block name variable
            string wedgeTypeName = null;


            double[] noOffset = new double[] { 0.0, 0.0, 0.0 };
            wedgeTypeName = "SolidWedgeBlockName";

            DXFStartSection(ref lines);

            DXFBlocksStart(ref lines);

            //Default layer name
            string layer = null;
            layer = "0";

            // As in the cylinder writer, empty model space and paper space blocks come before the
            // wedge block.
            DXFBlockModelSpace(noOffset, ref lines);
            DXFBlockEnd(ref lines);

            DXFBlockPaperSpace(noOffset, ref lines);
            DXFBlockEnd(ref lines);

            DXFBlocksUser(layer, ref lines);

            DXFBlockName(wedgeTypeName, noOffset, ref lines);

            //Variables for algorithm
            double Length = 0.0;
            double Width = 0.0;
            double Height = 0.0;

            //Output dataset variable
            object[,] outputVariable = new object[6, 12];

            Length = 4;
            Width = 3;
            // Length 4, width 3 and height 2 go to Solids3D.SolidWedgeAlgorithm together with a 6
            // × 12 array that it fills through ref.
            Height = 2;

            //Run solid algorithm
            Solids3D.SolidWedgeAlgorithm(Length, Width, Height, ref outputVariable);

            //Loop through output dataset and run dxf fxn
            for (int i = 0; i <= 4; i++)
            {
                // The loop reads rows 0 to 4, so five faces with color index 2 are written and row
                // 5 of the array is not read.
                Dxf3DFace(layer, 2, ref lines);
                lines.Add("10");
                lines.Add(outputVariable[i, 0].ToString());
                lines.Add("20");
                lines.Add(outputVariable[i, 1].ToString());
                lines.Add("30");
                lines.Add(outputVariable[i, 2].ToString());
                lines.Add("11");
                lines.Add(outputVariable[i, 3].ToString());
                lines.Add("21");
                lines.Add(outputVariable[i, 4].ToString());
                lines.Add("31");
                lines.Add(outputVariable[i, 5].ToString());
                lines.Add("12");
                lines.Add(outputVariable[i, 6].ToString());
                lines.Add("22");
                lines.Add(outputVariable[i, 7].ToString());
                lines.Add("32");
                lines.Add(outputVariable[i, 8].ToString());
                lines.Add("13");
                lines.Add(outputVariable[i, 9].ToString());
                lines.Add("23");
                lines.Add(outputVariable[i, 10].ToString());
                lines.Add("33");
                lines.Add(outputVariable[i, 11].ToString());
            }

            DXFBlockEnd(ref lines);

            double[] blockInsertPt = new double[3];

            blockInsertPt[0] = 0;
            blockInsertPt[1] = 0;
            blockInsertPt[2] = 0;

            DXFEndSection(ref lines);

            DXFStartSection(ref lines);

            DXFEntities(ref lines);

            // Origin, unit scale and zero rotation, so the wedge stays where its faces were built.
            DXFBlockInsert(wedgeTypeName, blockInsertPt, layer, 1.0, 1.0, 1.0, 0.0, ref lines);

            DXFEOF(ref lines);

            DXFCreateOutPutFile(outputFile, ref lines);

        }

        /// <summary>
        /// Writes a torus segment with fixed parameters as block SolidTorusSegmentBlockName,
        /// inserted once at the origin, to SolidTorusBlockRefFile.dxf.
        /// </summary>
        public static void WriteDXFSolidTorusSegmentBlockReference()
        {
            //Create DXF codes variable
            List<String> lines = new List<String>();

            //Output file name variable
            string outputFile = null;
            outputFile = "SolidTorusBlockRefFile";

            //Block name variable
            string TorusTypeName = null;


            double[] noOffset = new double[] { 0.0, 0.0, 0.0 };
            TorusTypeName = "SolidTorusSegmentBlockName";

            DXFStartSection(ref lines);

            DXFBlocksStart(ref lines);

            //Default layer name
            string layer = null;
            layer = "0";

            // The same empty model space and paper space blocks as in the other fixed writers come
            // first.
            DXFBlockModelSpace(noOffset, ref lines);
            DXFBlockEnd(ref lines);

            DXFBlockPaperSpace(noOffset, ref lines);
            DXFBlockEnd(ref lines);

            DXFBlocksUser(layer, ref lines);

            DXFBlockName(TorusTypeName, noOffset, ref lines);

            //Variables for algorithm
            double torRadius = 0;
            double torRadiusAdd = 0;
            double side_angle_radians = 0;
            double top_angle_radians = 0;
            int side_facet_N = 0;

            torRadius = 100;
            torRadiusAdd = 10;
            side_angle_radians = Convert.ToDouble(Math.PI / 4);
            top_angle_radians = Convert.ToDouble(2 * Math.PI);
            side_facet_N = 20;

            //Output dataset variable
            object[,] outputVariable = null;

            // The base point is the origin; outputVariable starts as null and is set by the
            // algorithm through ref.
            double[] basePtO = new double[3] { 0, 0, 0 };
            //Run solid algorithm
            Solids3D.SolidTorusSegmentAlgorithm(basePtO, torRadius, torRadiusAdd, side_angle_radians,
                                    top_angle_radians, side_facet_N, ref outputVariable);

            //Loop through output dataset and run dxf fxn
            for (int i = 0; i <= ((side_facet_N * side_facet_N) - 1); i++)
            {
                // The row count is side_facet_N squared: 20 × 20 = 400 rows, i from 0 to 399. The
                // returned array must therefore hold at least that many rows of twelve columns,
                // and each row becomes a face with color index 3.
                Dxf3DFace(layer, 3, ref lines);
                lines.Add("10");
                lines.Add(outputVariable[i, 0].ToString());
                lines.Add("20");
                lines.Add(outputVariable[i, 1].ToString());
                lines.Add("30");
                lines.Add(outputVariable[i, 2].ToString());
                lines.Add("11");
                lines.Add(outputVariable[i, 3].ToString());
                lines.Add("21");
                lines.Add(outputVariable[i, 4].ToString());
                lines.Add("31");
                lines.Add(outputVariable[i, 5].ToString());
                lines.Add("12");
                lines.Add(outputVariable[i, 6].ToString());
                lines.Add("22");
                lines.Add(outputVariable[i, 7].ToString());
                lines.Add("32");
                lines.Add(outputVariable[i, 8].ToString());
                lines.Add("13");
                lines.Add(outputVariable[i, 9].ToString());
                lines.Add("23");
                lines.Add(outputVariable[i, 10].ToString());
                lines.Add("33");
                lines.Add(outputVariable[i, 11].ToString());
            }

            // Closes the torus block before the BLOCKS section ends.
            DXFBlockEnd(ref lines);

            double[] blockInsertPt = new double[3];

            blockInsertPt[0] = 0;
            blockInsertPt[1] = 0;
            blockInsertPt[2] = 0;

            DXFEndSection(ref lines);

            DXFStartSection(ref lines);

            DXFEntities(ref lines);

            // Origin, unit scale and zero rotation, as in the cylinder and wedge writers.
            DXFBlockInsert(TorusTypeName, blockInsertPt, layer, 1.0, 1.0, 1.0, 0.0, ref lines);

            DXFEOF(ref lines);

            DXFCreateOutPutFile(outputFile, ref lines);

        }

    }
}

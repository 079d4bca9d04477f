/*
 * Builds a DXF drawing in memory and writes it out as an ASCII DXF file made of group-code and
 * value line pairs. Callers add entities (lines, points, 2D and 3D polylines, text, 3D faces) to a
 * DXFObjectClass and may register an XData application name. CreateFile then writes the raw string
 * sections, a TABLES section holding the APPID entries, and an ENTITIES section. In that section
 * each entity is dispatched by its runtime type name to a static writer, and the file ends with
 * the EOF marker. Entity supplies the layer, colour index and XData list. The line, point,
 * polyline and text writers tag their XData with one static application name, which
 * SetXDataAppName replaces for all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

namespace DXFLibrary
{
    /// <summary>
    /// Holds one drawing: six lists of pre-formatted lines for the DXF sections other than
    /// ENTITIES, the raw tables list, and the typed entity list. Nothing is written until
    /// CreateFile walks them in the fixed DXF section order.
    /// </summary>
    public class DXFObjectClass
    {
        #region Private Instance Variables
        /// <summary>
        /// Each element of these section lists must be a List&lt;string&gt; of alternating group
        /// codes and values. CreateFile casts every element and writes its strings verbatim, one
        /// per line, so an element of another type throws InvalidCastException with the file half
        /// written.
        /// </summary>
        List<object> _dxfHeaderobjects;
        List<object> _dxfClassesobjects;
        List<object> _dxfTablesobjects;
        List<object> _dxfBlocksobjects;
        List<object> _dxfEntitiesobjects;
        List<object> _dxfObjectsobjects;
        List<object> _dxfThumbnailImageobjects;
        /// <summary>
        /// Entities are kept in insertion order. That order is the order of the ENTITIES section
        /// and the index RemoveEntity uses.
        /// </summary>
        List<Entity> _dxfEntities;
        #endregion

        #region Constructor and Destructor
        /// <summary>
        /// All lists start empty, so a fresh object writes only the fixed TABLES section, an empty
        /// ENTITIES section and EOF.
        /// </summary>
        public DXFObjectClass()
        {
            _dxfHeaderobjects = new List<object>();
            _dxfClassesobjects = new List<object>() ;
            _dxfTablesobjects = new List<object>();
            _dxfBlocksobjects = new List<object>();
            _dxfEntitiesobjects = new List<object>();
            _dxfObjectsobjects = new List<object>();
            _dxfThumbnailImageobjects = new List<object>() ;
            _dxfEntities = new List<Entity>();
        }
        #endregion

        /// <summary>
        /// Exposes the live list, so callers can append records directly; they are written inside
        /// the APPID table. Assigning null makes CreateFile throw when it walks the tables.
        /// </summary>
        public List<object> DXFTablesObjects { get { return _dxfTablesobjects; } set { _dxfTablesobjects = value; } }
        
        /// <summary>
        /// Registers the name in two ways: an APPID record is appended to the tables list, and the
        /// static DXFAppName is replaced so later 1001 XData tags use it. Because the name is
        /// static it changes for all instances. Calling twice adds two APPID records, but only the
        /// last name tags XData.
        /// </summary>
        public void SetXDataAppName(string AppName)
        {
            DXFAppName = AppName;
            List<string> tempTable = new List<string>();
            // The record is six lines: 0/APPID starts it, group 2 carries the name and group 70
            // the flags, here 0.
            tempTable.Add("0");
            tempTable.Add("APPID");
            tempTable.Add("2");
            tempTable.Add(AppName);
            tempTable.Add("70");
            tempTable.Add("0");
            DXFTablesObjects.Add(tempTable);
        }

        /// <summary>
        /// Returns a new array on each call. Changing the array does not touch the stored list,
        /// though the entity objects themselves are shared.
        /// </summary>
        public Entity[] Entity { get { return this._dxfEntities.ToArray(); } }
        
        /// <summary>
        /// There is no null or duplicate check. The same entity added twice is written twice, and a
        /// null entry makes CreateFile throw at GetType.
        /// </summary>
        public void AddEntity(Entity NewEntity) {
                this._dxfEntities.Add(NewEntity);
        }

        /// <summary>
        /// Writes the drawing in the order header, classes, tables, blocks, entities, objects,
        /// thumbnail, then EOF. StreamWriter creates or overwrites the file, and if an exception
        /// occurs the partly written file stays behind.
        /// </summary>
        public void CreateFile(string filepath)
        {
            // DXF numbers take a decimal point whatever the user's culture, so the file is written
            // in the invariant culture and the caller's culture is given back after.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // The culture is changed for the whole thread, so any other code running on this
                // thread during the call also sees the invariant culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                // The extension is added unconditionally: "plan" becomes "plan.dxf", and
                // "plan.dxf" becomes "plan.dxf.dxf".
                filepath += ".dxf";
                
                using (System.IO.StreamWriter strwtr = new System.IO.StreamWriter(filepath))
                {  
                    //Write the DXF file Header section
                    foreach (object obj in _dxfHeaderobjects)
                    {
                        // Nothing is written around this list, so the header's own 0/SECTION and
                        // 0/ENDSEC lines must be among its strings. The same holds for the
                        // classes, blocks, objects and thumbnail lists.
                        List<string> lst_text = (List<string>)obj;
                        foreach (string str1 in lst_text)
                        {
                            strwtr.WriteLine(str1);
                        }
                    }
                    
                    //Write the DXF file Class section
                    foreach (object obj in _dxfClassesobjects)
                    {
                        List<string> lst_text = (List<string>)obj;
                        foreach (string str1 in lst_text)
                        {
                            strwtr.WriteLine(str1);
                        }
                    }

                    //Write the DXF file Tables section
                    strwtr.WriteLine("0");
                    strwtr.WriteLine("SECTION");
                    strwtr.WriteLine("2");
                    strwtr.WriteLine("TABLES");
                    // Unlike the other sections, TABLES always gets its own markers and exactly
                    // one table, APPID. Every entry of the tables list is written inside it,
                    // before ENDTAB.
                    strwtr.WriteLine("0");
                    strwtr.WriteLine("TABLE");
                    strwtr.WriteLine("2");
                    strwtr.WriteLine("APPID");
                    strwtr.WriteLine("70");
                    strwtr.WriteLine("11");
                   
                    // Records added by SetXDataAppName land here, between the table header and
                    // ENDTAB.
                    foreach (object obj in _dxfTablesobjects)
                    {
                        List<string> lst_text = (List<string>)obj;
                        foreach (string str1 in lst_text)
                        {
                            strwtr.WriteLine(str1);
                        }
                    }
                    
                    // ENDTAB closes the APPID table and ENDSEC closes the TABLES section. Both are
                    // written even when no application name was registered.
                    strwtr.WriteLine("0");
                    strwtr.WriteLine("ENDTAB");
                    strwtr.WriteLine("0");                 
                    strwtr.WriteLine("ENDSEC");
                    
                    //Write the DXF file Blocks section
                    foreach (object obj in _dxfBlocksobjects)
                    {
                        List<string> lst_text = (List<string>)obj;
                        foreach (string str1 in lst_text)
                        {
                            strwtr.WriteLine(str1);
                        }
                    }

                    // The section name written is the enum member's name, here "ENTITIES".
                    WriteDXFSectionStart(strwtr, DXFFileSection.ENTITIES);
                    
                    foreach(Entity ent1 in _dxfEntities)
                    {
                       // Dispatch compares the full runtime type name, so only these exact classes
                       // match. A subclass of one of them, or any other Entity type, falls through
                       // the switch and is left out of the file without an error.
                       switch(ent1.GetType().ToString())
                        {
                            case "DXFLibrary.DXFLineClass":
                                DXFLineClass lin1 = (DXFLineClass)ent1;
                                WriteDXFLine(strwtr, lin1);
                                break;
                            case "DXFLibrary.DXFPointClass":
                                DXFPointClass pnt1 = (DXFPointClass)ent1;
                                WriteDXFPoint(strwtr, pnt1);
                                break;
                            case "DXFLibrary.DXF2dPolylineClass":
                                DXF2dPolylineClass pl1 = (DXF2dPolylineClass)ent1;
                                WriteDXF2DPolyline(strwtr, pl1);
                                break;
                            case "DXFLibrary.DXF3dPolylineClass":
                                DXF3dPolylineClass pl2 = (DXF3dPolylineClass)ent1;
                                WriteDXF3DPolyline(strwtr, pl2);
                                break;
                            case "DXFLibrary.DXFTextClass":
                                DXFTextClass txt1 = (DXFTextClass)ent1;
                                WriteDXFText(strwtr, txt1);
                                break;
                            case "DXFLibrary.DXF3DFaceClass":
                                DXF3DFaceClass f1 = (DXF3DFaceClass)ent1;
                                WriteDXF3DFace(strwtr, f1);
                                break;
                        }
                    }

                    // The ENTITIES section is closed even when no entity was written.
                    WriteDXFSectionEnd(strwtr);

                    //Write the DXF file Objects section
                    foreach (object obj in _dxfObjectsobjects)
                    {
                        // Written verbatim like the header list, so any section markers must be
                        // part of the strings.
                        List<string> lst_text = (List<string>)obj;
                        foreach (string str1 in lst_text)
                        {
                            strwtr.WriteLine(str1);
                        }
                    }

                    //Write the DXF file Thumbnail Image section
                    foreach (object obj in _dxfThumbnailImageobjects)
                    {
                        // Written verbatim like the other raw lists, just before the end-of-file
                        // marker.
                        List<string> lst_text = (List<string>)obj;
                        foreach (string str1 in lst_text)
                        {
                            strwtr.WriteLine(str1);
                        }
                    }

                    //Write the End-Of-File code
                    WriteDXFEndOfFile(strwtr);
                }
            }
            catch
            {
                // Rethrows the exception unchanged. The finally block below restores the caller's
                // culture on both success and failure.
                throw;
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Shared by all instances and read as the 1001 application name by every writer that emits
        /// XData; SetXDataAppName replaces it.
        /// </summary>
        static string DXFAppName = "AECCutFILL";

        #region  Private Functions
        /// <summary>
        /// Writes only the 0/SECTION and 2/name pair. The caller must close the section with
        /// WriteDXFSectionEnd.
        /// </summary>
        private static void WriteDXFSectionStart(System.IO.StreamWriter strwtr, DXFFileSection DXFSection)
        {
            strwtr.WriteLine("0");
            strwtr.WriteLine("SECTION");
            strwtr.WriteLine("2");
            strwtr.WriteLine(DXFSection.ToString());
        }

        /// <summary>
        /// Writes one 3DFACE whose four corners go to groups 10-13 (x), 20-23 (y) and 30-33 (z).
        /// Each index 0 to 3 of get_Coordinate must yield at least three values. This writer emits
        /// no XData.
        /// </summary>
        private static void WriteDXF3DFace(System.IO.StreamWriter strwtr, DXF3DFaceClass FACE3D)
        {
            strwtr.WriteLine("0");
            strwtr.WriteLine("3DFACE");
            strwtr.WriteLine("100");
            strwtr.WriteLine("AcDbFace");
            strwtr.WriteLine("8");
            strwtr.WriteLine(FACE3D.LayerName);
            strwtr.WriteLine("62");
            strwtr.WriteLine(FACE3D.ACIColorIndex.ToString());
            strwtr.WriteLine("10");
            strwtr.WriteLine(FACE3D.get_Coordinate(0)[0].ToString());
            strwtr.WriteLine("20");
            strwtr.WriteLine(FACE3D.get_Coordinate(0)[1].ToString());
            strwtr.WriteLine("30");
            strwtr.WriteLine(FACE3D.get_Coordinate(0)[2].ToString());
            strwtr.WriteLine("11");
            strwtr.WriteLine(FACE3D.get_Coordinate(1)[0].ToString());
            strwtr.WriteLine("21");
            strwtr.WriteLine(FACE3D.get_Coordinate(1)[1].ToString());
            strwtr.WriteLine("31");
            strwtr.WriteLine(FACE3D.get_Coordinate(1)[2].ToString());
            strwtr.WriteLine("12");
            strwtr.WriteLine(FACE3D.get_Coordinate(2)[0].ToString());
            strwtr.WriteLine("22");
            strwtr.WriteLine(FACE3D.get_Coordinate(2)[1].ToString());
            strwtr.WriteLine("32");
            strwtr.WriteLine(FACE3D.get_Coordinate(2)[2].ToString());
            strwtr.WriteLine("13");
            strwtr.WriteLine(FACE3D.get_Coordinate(3)[0].ToString());
            strwtr.WriteLine("23");
            strwtr.WriteLine(FACE3D.get_Coordinate(3)[1].ToString());
            strwtr.WriteLine("33");
            strwtr.WriteLine(FACE3D.get_Coordinate(3)[2].ToString());
            strwtr.WriteLine("70");
            // Group 70 adds a bit for each hidden edge: edge 1 adds 1, edge 2 adds 2, edge 3 adds
            // 4 and edge 4 adds 8. With edges 1 and 3 hidden the flag is 1+4=5; with all edges
            // visible it is 0.
            int k = (FACE3D.VisibilityEdge1 ? 0 : 1)+ (FACE3D.VisibilityEdge2 ? 0 : 2) + (FACE3D.VisibilityEdge3 ? 0 : 4) + (FACE3D.VisibilityEdge4 ? 0 : 8);
            strwtr.WriteLine(k.ToString());
        }

        /// <summary>
        /// Writes the layer, colour, insertion point, string, height, width factor, style, rotation
        /// and obliquing, then the alignment groups when they are needed, and the XData block last.
        /// </summary>
        private static void WriteDXFText(System.IO.StreamWriter strwtr, DXFTextClass TEXT)
        {
            strwtr.WriteLine("0");
            strwtr.WriteLine("TEXT");
            strwtr.WriteLine("100");
            strwtr.WriteLine("AcDbText");
            strwtr.WriteLine("8");
            strwtr.WriteLine(TEXT.LayerName);
            strwtr.WriteLine("62");
            strwtr.WriteLine(TEXT.ACIColorIndex.ToString());
            strwtr.WriteLine("10");
            strwtr.WriteLine(TEXT.InsertionPoint[0].ToString());
            strwtr.WriteLine("20");
            strwtr.WriteLine(TEXT.InsertionPoint[1].ToString());
            strwtr.WriteLine("30");
            strwtr.WriteLine(TEXT.InsertionPoint[2].ToString());
            strwtr.WriteLine("1");
            strwtr.WriteLine(TEXT.Text);
            strwtr.WriteLine("40");
            strwtr.WriteLine(TEXT.TextHeight.ToString());
            strwtr.WriteLine("41");
            strwtr.WriteLine(TEXT.WidthFactor.ToString());
            strwtr.WriteLine("7");
            strwtr.WriteLine(TEXT.Stylename.ToString());
            strwtr.WriteLine("50");
            strwtr.WriteLine(TEXT.Rotation.ToString());
            strwtr.WriteLine("51");
            strwtr.WriteLine(TEXT.Obliquing.ToString());
            // Left alignment is the DXF default, so its 72/73 groups and the second alignment
            // point are omitted.
            if(TEXT.TextAlignment != TextAlignmentOptions.Left)
            {
                strwtr.WriteLine("72");
                // The enum's integer value packs both justification codes as decimal digits: the
                // tens digit becomes group 72 (horizontal) and the units digit group 73
                // (vertical). A value of 12 would give 72=1 and 73=2.
                strwtr.WriteLine((Convert.ToInt32(TEXT.TextAlignment) / 10).ToString());
                strwtr.WriteLine("73");
                strwtr.WriteLine((Convert.ToInt32(TEXT.TextAlignment) % 10).ToString());
                strwtr.WriteLine("11");
                strwtr.WriteLine(TEXT.AlignmentPoint[0].ToString());
                strwtr.WriteLine("21");
                strwtr.WriteLine(TEXT.AlignmentPoint[1].ToString());
                strwtr.WriteLine("31");
                strwtr.WriteLine(TEXT.AlignmentPoint[2].ToString());
            }
            
            //Writing XData if available
            if (TEXT.XData.Count > 0)
            {
                // XData is written only when the list has items. It is opened with 1001 and the
                // application name, and wrapped in a 1002 "{" and "}" pair.
                strwtr.WriteLine("1001");
                strwtr.WriteLine(DXFAppName);
                strwtr.WriteLine("1002");
                strwtr.WriteLine("{");

                foreach (object obj in TEXT.XData)
                {
                    // Items are told apart by their CLR type name. Any type without a case below
                    // is skipped, so an int in a text's XData produces no output.
                    string objType = obj.GetType().Name;
                    switch (objType)
                    {
                        case "String":
                            if (obj.ToString().Contains("scale@"))
                            {
                                strwtr.WriteLine("1042");
                                strwtr.WriteLine(obj.ToString().Replace("scale@", ""));
                            }
                            else
                            {
                                // A "layer@" string becomes a 1003 layer-name item with the marker
                                // removed. Any other string is a plain 1000 item.
                                if (obj.ToString().Contains("layer@"))
                                {
                                    strwtr.WriteLine("1003");
                                    strwtr.WriteLine(obj.ToString().Replace("layer@", ""));
                                }
                                else
                                {
                                    strwtr.WriteLine("1000");
                                    strwtr.WriteLine(obj.ToString());
                                }
                            }
                            break;

                        case "Double":
                            // Boxed doubles are written as 1040 reals, formatted by the invariant
                            // culture set in CreateFile.
                            strwtr.WriteLine("1040");
                            strwtr.WriteLine(obj.ToString());
                            break;

                        case "Double[]":
                            // A double array is taken as a point: its first three elements become
                            // 1010/1020/1030, and any extra elements are ignored. An array shorter
                            // than three throws IndexOutOfRangeException partway through the
                            // entity.
                            double[] t = (double[])obj;
                             strwtr.WriteLine("1010");
                             strwtr.WriteLine(t[0]);
                             strwtr.WriteLine("1020");
                             strwtr.WriteLine(t[1]);
                             strwtr.WriteLine("1030");
                             strwtr.WriteLine(t[2]);
                             break;
                    }
                }
                // Closes the brace list opened after the 1001 application name.
                strwtr.WriteLine("1002");
                strwtr.WriteLine("}");
            }
        }

        /// <summary>
        /// Writes an old-style POLYLINE header, its XData, then one VERTEX per x,y pair, ending
        /// with SEQEND.
        /// </summary>
        private static void WriteDXF2DPolyline(System.IO.StreamWriter strwtr, DXF2dPolylineClass LWPL)
        {
            strwtr.WriteLine("0");
            strwtr.WriteLine("POLYLINE");
            strwtr.WriteLine("100");
            strwtr.WriteLine("AcDb2dPolyline");
            strwtr.WriteLine("8");
            strwtr.WriteLine(LWPL.LayerName);
            strwtr.WriteLine("62");
            strwtr.WriteLine(LWPL.ACIColorIndex.ToString());
            strwtr.WriteLine("38");
            // Group 38 carries the polyline's elevation, while each vertex is written with z 0.
            strwtr.WriteLine(LWPL.Elevation.ToString());
            strwtr.WriteLine("66");
            // Group 66 set to 1 announces that vertex entities follow the header.
            strwtr.WriteLine("1");
            strwtr.WriteLine("70");
            // Flag 70 is 1 for a closed polyline and 0 for an open one.
            strwtr.WriteLine((LWPL.IsClosed) ? "1" : "0");

            //Writing XData if available
            if (LWPL.XData.Count > 0)
            {
                strwtr.WriteLine("1001");
                strwtr.WriteLine(DXFAppName);
                strwtr.WriteLine("1002");
                strwtr.WriteLine("{");

                foreach (object obj in LWPL.XData)
                {
                    string objType = obj.GetType().Name;
                    switch (objType)
                    {
                        // Only this writer maps Int16 items, which become 1070 integers; the other
                        // writers skip them.
                        case "Int16":
                            strwtr.WriteLine("1070");
                            strwtr.WriteLine(obj.ToString());
                            break;

                        case "String":
                            if (obj.ToString().Contains("scale@"))
                            {
                                strwtr.WriteLine("1042");
                                strwtr.WriteLine(obj.ToString().Replace("scale@", ""));
                            }
                            else
                            {
                                if (obj.ToString().Contains("layer@"))
                                {
                                    strwtr.WriteLine("1003");
                                    strwtr.WriteLine(obj.ToString().Replace("layer@", ""));
                                }
                                else
                                {
                                    strwtr.WriteLine("1000");
                                    strwtr.WriteLine(obj.ToString());
                                }
                            }
                            break;

                        case "Double":
                            strwtr.WriteLine("1040");
                            strwtr.WriteLine(obj.ToString());
                            break;

                        case "Double[]":
                            double[] t = (double[])obj;
                             strwtr.WriteLine("1010");
                             strwtr.WriteLine(t[0]);
                             strwtr.WriteLine("1020");
                             strwtr.WriteLine(t[1]);
                             strwtr.WriteLine("1030");
                             strwtr.WriteLine(t[2]);
                             break;
                    }
                }
                strwtr.WriteLine("1002");
                strwtr.WriteLine("}");
            }

            // Coordinates is a flat x,y,x,y array, so the vertex count is Length/2 rounded down.
            // For example, 7 values give three vertices and the last value is ignored. Vertex must
            // hold at least that many items, since vertex i takes its bulge from Vertex[i].
            for (int index = 0; index < LWPL.Coordinates.Length / 2; index++)
            {
                strwtr.WriteLine("0");
                strwtr.WriteLine("VERTEX");
                strwtr.WriteLine("8");
                strwtr.WriteLine(LWPL.LayerName);
                strwtr.WriteLine("10");
                strwtr.WriteLine(LWPL.Coordinates[2*index].ToString());
                strwtr.WriteLine("20");
                strwtr.WriteLine(LWPL.Coordinates[2 * index + 1].ToString());
                strwtr.WriteLine("30");
                strwtr.WriteLine("0");
                strwtr.WriteLine("42");
                // Group 42 is the bulge of the segment that starts at this vertex; 0 means a
                // straight segment.
                strwtr.WriteLine(LWPL.Vertex[index].Bulge.ToString());
                
                // SEQEND is written inside the loop after the last vertex. A polyline with fewer
                // than two coordinate values therefore gets neither vertices nor SEQEND.
                if (index == LWPL.Coordinates.Length/2 - 1)
                {
                    strwtr.WriteLine("0");
                    strwtr.WriteLine("SEQEND");
                }
            }
        }

        /// <summary>
        /// Writes a POLYLINE from a flat x,y,z array: Length/3 vertices, with any remainder
        /// ignored, so 10 values give three vertices.
        /// </summary>
        private static void WriteDXF3DPolyline(System.IO.StreamWriter strwtr, DXF3dPolylineClass PL3D)
        {
            strwtr.WriteLine("0");
            strwtr.WriteLine("POLYLINE");
            strwtr.WriteLine("100");
            strwtr.WriteLine("AcDb3dPolyline");
            strwtr.WriteLine("8");
            strwtr.WriteLine(PL3D.LayerName);
            strwtr.WriteLine("62");
            strwtr.WriteLine(PL3D.ACIColorIndex.ToString());
            strwtr.WriteLine("66");
            strwtr.WriteLine("1");
            strwtr.WriteLine("70");
            // Flag 70 always includes 8 for a 3D polyline and adds 1 when it is closed. A closed
            // polyline gets 9, an open one 8.
            strwtr.WriteLine((8 + ((PL3D.IsClosed) ? 1 : 0)).ToString());


            //Writing XData if available
            if (PL3D.XData.Count > 0)
            {
                strwtr.WriteLine("1001");
                strwtr.WriteLine(DXFAppName);
                strwtr.WriteLine("1002");
                strwtr.WriteLine("{");

                foreach (object obj in PL3D.XData)
                {
                    string objType = obj.GetType().Name;
                    switch (objType)
                    {
                        case "String":
                            if (obj.ToString().Contains("scale@"))
                            {
                                strwtr.WriteLine("1042");
                                strwtr.WriteLine(obj.ToString().Replace("scale@", ""));
                            }
                            else
                            {
                                if (obj.ToString().Contains("layer@"))
                                {
                                    strwtr.WriteLine("1003");
                                    strwtr.WriteLine(obj.ToString().Replace("layer@", ""));
                                }
                                else
                                {
                                    strwtr.WriteLine("1000");
                                    strwtr.WriteLine(obj.ToString());
                                }
                            }
                            break;

                        case "Double":
                            strwtr.WriteLine("1040");
                            strwtr.WriteLine(obj.ToString());
                            break;

                        case "Double[]":
                            double[] t = (double[])obj;
                             strwtr.WriteLine("1010");
                             strwtr.WriteLine(t[0]);
                             strwtr.WriteLine("1020");
                             strwtr.WriteLine(t[1]);
                             strwtr.WriteLine("1030");
                             strwtr.WriteLine(t[2]);
                             break;
                    }
                }
                strwtr.WriteLine("1002");
                strwtr.WriteLine("}");
            }

            for (int index = 0; index < PL3D.Coordinates.Length / 3; index++)
            {
                strwtr.WriteLine("0");
                strwtr.WriteLine("VERTEX");
                strwtr.WriteLine("8");
                strwtr.WriteLine(PL3D.LayerName);
                strwtr.WriteLine("10");
                strwtr.WriteLine(PL3D.Coordinates[3 * index].ToString());
                strwtr.WriteLine("20");
                strwtr.WriteLine(PL3D.Coordinates[3 * index + 1].ToString());
                strwtr.WriteLine("30");
                strwtr.WriteLine(PL3D.Coordinates[3 * index + 2].ToString());
                // Each vertex carries flag 32, the DXF mark of a 3D polyline vertex.
                strwtr.WriteLine("70");
                strwtr.WriteLine("32");
          
                // As in the 2D writer, SEQEND appears only when at least one vertex was written.
                if (index == PL3D.Coordinates.Length/3 - 1)
                {
                    strwtr.WriteLine("0");
                    strwtr.WriteLine("SEQEND");
                }
            }
        }

        /// <summary>
        /// Writes one POINT at X, Y, Z, followed by the XData block when there is any.
        /// </summary>
        private static void WriteDXFPoint(System.IO.StreamWriter strwtr, DXFPointClass PT)
        {
            strwtr.WriteLine("0");
            strwtr.WriteLine("POINT");
            strwtr.WriteLine("100");
            strwtr.WriteLine("AcDbPoint");
            strwtr.WriteLine("8");
            strwtr.WriteLine(PT.LayerName);
            strwtr.WriteLine("62");
            strwtr.WriteLine(PT.ACIColorIndex.ToString());
            strwtr.WriteLine("10");
            strwtr.WriteLine(PT.X.ToString());
            strwtr.WriteLine("20");
            strwtr.WriteLine(PT.Y.ToString());
            strwtr.WriteLine("30");
            strwtr.WriteLine(PT.Z.ToString());

            //Writing XData if available
            if (PT.XData.Count > 0)
            {
                strwtr.WriteLine("1001");
                strwtr.WriteLine(DXFAppName);
                strwtr.WriteLine("1002");
                strwtr.WriteLine("{");

                foreach (object obj in PT.XData)
                {
                    string objType = obj.GetType().Name;
                    switch (objType)
                    {
                        case "String":
                            if (obj.ToString().Contains("scale@"))
                            {
                                strwtr.WriteLine("1042");
                                strwtr.WriteLine(obj.ToString().Replace("scale@", ""));
                            }
                            else
                            {
                                if (obj.ToString().Contains("layer@"))
                                {
                                    strwtr.WriteLine("1003");
                                    strwtr.WriteLine(obj.ToString().Replace("layer@", ""));
                                }
                                else
                                {
                                    strwtr.WriteLine("1000");
                                    strwtr.WriteLine(obj.ToString());
                                }
                            }
                            break;

                        case "Double":
                            strwtr.WriteLine("1040");
                            strwtr.WriteLine(obj.ToString());
                            break;

                        case "Double[]":
                            double[] t = (double[])obj;
                             strwtr.WriteLine("1010");
                             strwtr.WriteLine(t[0]);
                             strwtr.WriteLine("1020");
                             strwtr.WriteLine(t[1]);
                             strwtr.WriteLine("1030");
                             strwtr.WriteLine(t[2]);
                             break;
                    }
                }

                strwtr.WriteLine("1002");
                strwtr.WriteLine("}");
            }
          
        }

        /// <summary>
        /// Writes one LINE from (X1, Y1, Z1) to (X2, Y2, Z2), followed by the XData block when
        /// there is any.
        /// </summary>
        private static void WriteDXFLine(System.IO.StreamWriter strwtr, DXFLineClass LN)
        {
            strwtr.WriteLine("0");
            strwtr.WriteLine("LINE");
            strwtr.WriteLine("100");
            strwtr.WriteLine("AcDbLine");
            strwtr.WriteLine("8");
            strwtr.WriteLine(LN.LayerName);
            strwtr.WriteLine("62");
            strwtr.WriteLine(LN.ACIColorIndex.ToString());

            // The endpoints come before the XData, which readers expect last in the entity.
            strwtr.WriteLine("10");
            strwtr.WriteLine(LN.X1.ToString());
            strwtr.WriteLine("20");
            strwtr.WriteLine(LN.Y1.ToString());
            strwtr.WriteLine("30");
            strwtr.WriteLine(LN.Z1.ToString());
            strwtr.WriteLine("11");
            strwtr.WriteLine(LN.X2.ToString());
            strwtr.WriteLine("21");
            strwtr.WriteLine(LN.Y2.ToString());
            strwtr.WriteLine("31");
            strwtr.WriteLine(LN.Z2.ToString());

            //Writing XData if available
            if (LN.XData.Count > 0)
            {
                strwtr.WriteLine("1001");
                strwtr.WriteLine(DXFAppName);
                strwtr.WriteLine("1002");
                strwtr.WriteLine("{");

                foreach (object obj in LN.XData)
                {
                    string objType = obj.GetType().Name;
                    switch (objType)
                    {
                        case "String":
                            if (obj.ToString().Contains("scale@"))
                            {
                                strwtr.WriteLine("1042");
                                strwtr.WriteLine(obj.ToString().Replace("scale@", ""));
                            }
                            else
                            {
                                if (obj.ToString().Contains("layer@"))
                                {
                                    strwtr.WriteLine("1003");
                                    strwtr.WriteLine(obj.ToString().Replace("layer@", ""));
                                }
                                else
                                {
                                    strwtr.WriteLine("1000");
                                    strwtr.WriteLine(obj.ToString());
                                }
                            }
                            break;

                        case "Double":
                            strwtr.WriteLine("1040");
                            strwtr.WriteLine(obj.ToString());
                            break;
                            
                           case "Double[]":
                             double[] t = (double[])obj;
                             strwtr.WriteLine("1010");
                             strwtr.WriteLine(t[0]);
                             strwtr.WriteLine("1020");
                             strwtr.WriteLine(t[1]);
                             strwtr.WriteLine("1030");
                             strwtr.WriteLine(t[2]);
                             break;
                    }
                }

                strwtr.WriteLine("1002");
                strwtr.WriteLine("}");
            }
        }

        /// <summary>
        /// Closes a section opened by WriteDXFSectionStart.
        /// </summary>
        private static void WriteDXFSectionEnd(System.IO.StreamWriter strwtr)
        {
            strwtr.WriteLine("0");
            strwtr.WriteLine("ENDSEC");
        }

        /// <summary>
        /// Must be the last pair in the file, after every section.
        /// </summary>
        private static void WriteDXFEndOfFile(System.IO.StreamWriter strwtr)
        {
            strwtr.WriteLine("0");
            strwtr.WriteLine("EOF");
        }
        #endregion


        /// <summary>
        /// Indices follow AddEntity order and match an Entity array taken before the call. Entities
        /// after the removed one shift down by one.
        /// </summary>
        public void RemoveEntity(int AtIndex)
        {
            // Removes the entity at AtIndex. An index out of range throws.
            this._dxfEntities.RemoveAt(AtIndex);
        }
    }

    
    /// <summary>
    /// Base of every drawable item. The writers read LayerName, ACIColorIndex and XData from it.
    /// </summary>
    public class Entity
    {
        //Variables (Private Instances)
        private String _LayerName = "0";
        /// <summary>
        /// DXF reads colour 256 as BYLAYER, so by default an entity takes its layer's colour. Layer
        /// "0" is the default layer.
        /// </summary>
        private int _ACIColorIndex = 256;
        /// <summary>
        /// The writers read this list in order, and each item's runtime type picks its group code.
        /// </summary>
        private List<object> _xdata = new List<object>();
        
        //Properties

        public int ACIColorIndex { get { return _ACIColorIndex; } set { _ACIColorIndex = value; } }
        public String LayerName { get { return _LayerName; } set { _LayerName = value; } }
        /// <summary>
        /// The getter returns the live list, so callers add items to it directly. Setting it to
        /// null makes the writers throw at XData.Count.
        /// </summary>
        public List<object> XData { get { return _xdata; } set { _xdata = value; } }
    }

    //LINE
    public class DXFLineClass : Entity
    {
        private double _x1 = 0;
        private double _y1 = 0;
        private double _z1 = 0;
        private double _x2 = 0;
        private double _y2 = 0;
        private double _z2 = 0;

        public DXFLineClass(double[] StartPoint, double[] EndPoint)
        {
            // Both arrays need at least three elements (x, y, z); only the first three are used. A
            // shorter array throws IndexOutOfRangeException, a null one NullReferenceException,
            // and the catch only rethrows.
            try
            {
                _x1 = StartPoint[0];
                _y1 = StartPoint[1];
                _z1 = StartPoint[2];
                _x2 = EndPoint[0];
                _y2 = EndPoint[1];
                _z2 = EndPoint[2];
            }
            catch
            {
                throw;
            }
        }

        //PROPERTIES
        public double X1 { get { return _x1; } set { _x1 = value; } }
        public double Y1 { get { return _y1; } set { _y1 = value; } }
        public double Z1 { get { return _z1; } set { _z1 = value; } }
        public double X2 { get { return _x2; } set { _x2 = value; } }
        public double Y2 { get { return _y2; } set { _y2 = value; } }
        public double Z2 { get { return _z2; } set { _z2 = value; } }
        /// <summary>
        /// Euclidean distance, recomputed on each read. From (0,0,0) to (3,4,0) it gives
        /// sqrt(9+16+0) = 5.
        /// </summary>
        public double Length { get { return Math.Sqrt(Math.Pow(_x1 - _x2, 2) + Math.Pow(_y1 - _y2, 2) + Math.Pow(_z1 - _z2, 2)); } }
        
    }

    //POINT
    public class DXFPointClass : Entity
    {
        //private variables
       private double _x = 0;
       private double _y = 0;
       private double _z = 0;
       private double _thickness = 0;

       //constructor
       public DXFPointClass(double[] Point)
        {

            // Point needs at least three elements; only the first three are used, and a shorter
            // array throws IndexOutOfRangeException.
            _x = Point[0];
            _y = Point[1];
            _z = Point[2];
        }

        //PROPERTIES
        public double X { get { return _x; } set { _x = value; } }
        public double Y { get { return _y; } set { _y = value; } }
        public double Z { get { return _z; } set { _z = value; } }
        public double Thickness { get { return _thickness; } set { _thickness = value; } }
    }
}

/*
 * Lets the user pick lightweight polylines in the active AutoCAD drawing as level-pad boundaries,
 * checks each vertex against the terrain triangles and records the boundaries, then later
 * re-triangulates the terrain points and levels each boundary polyline. CreateSelectionSet serves
 * both paths and replaces any set already holding the name, so both can use "Boundary".
 * SelectBoundaries fills htBoundaries and the Boundary table of dsTerrainData, and tags each
 * polyline with XData holding its row's H value and name. CutBoundaries sorts PointsList, rebuilds
 * ListNewTriangles and hands them to LevelPad once per boundary polyline.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AutoCAD;
using System.Reflection;
using AEC.DelaunayTriangulator;


namespace TerrainLib
{
	public static partial class BL
	{
        /// <summary>
        /// Returns null when GetAcadStatus reports false, otherwise a new empty set in the active
        /// document.
        /// </summary>
        public static AcadSelectionSet CreateSelectionSet(string SelectionName)
        {
            AcadSelectionSet func_result = default(AcadSelectionSet);
            if (GetAcadStatus())
            {
                //Delete the existing Selection Set of the same as 
                //Selection Set is document specific. So need to Accessed only for the Active Document.
                try
                {
                    // Item throws when no set of this name exists, and the empty catch lets that
                    // case fall through to Add.
                    objACAD.ActiveDocument.SelectionSets.Item(SelectionName).Delete();
                }
                catch
                {
                }
                //Add Selection Set in the Active Document.            
                func_result = objACAD.ActiveDocument.SelectionSets.Add(SelectionName);
            }
            return func_result;
        }

        public static void SelectBoundaries()
        {
            AcadSelectionSet objSelSet;
            // Group code 0 filters on entity type, so only lightweight polylines can be picked on
            // screen.
            short[] fltrType = new short[] { 0 };
            object[] fltrData = new object[] { "LWPolyline" };
            short[] fltrTypeZ = new short[2];
            object[] fltrDataz = new object[2];
            InputBoxResult bxResult = null;
            double MinZ = double.MaxValue;
            double MaxZ = double.MinValue;
            double ThisZ = 0;

            double[] coords = null;
            double[] IsPointValid = new double[3];
            double[] NewPoint = new double[2];
            
            objSelSet = CreateSelectionSet("Boundary");
            objSelSet.SelectOnScreen(fltrType, fltrData);

            int cnt = 0;

            foreach (AcadLWPolyline Boundary in objSelSet)
            {
                try
                {
                    // Reset for each polyline so its row gets the elevation range of its own
                    // vertices only.
                    MinZ = double.MaxValue;
                    MaxZ = double.MinValue;

                    cnt += 1;

                    // A polyline already in htBoundaries is skipped, so picking it twice adds no
                    // second row.
                    if (!htBoundaries.ContainsKey(Boundary.Handle))
                    {
                        // Coordinates is read before the closing vertex is added, so the loop
                        // below visits only the original vertices.
                        coords = (double[])Boundary.Coordinates;

                        if (Boundary.Closed == true)    // repeat the first vertex at the end
                        {
                            NewPoint = new double[] { coords[0], coords[1] };
                            // Appends a copy of the first vertex after the last: 4 vertices (8
                            // doubles) get a fifth at index 4 equal to vertex 0.
                            Boundary.AddVertex(coords.Length / 2, NewPoint);
                        }

                        htBoundaries.Add(Boundary.Handle, Boundary);

                        for (int i = 0; i <= coords.Length - 1; i += 2)
                        {
                            IsPointValid[0] = coords[i];
                            IsPointValid[1] = coords[i + 1];
                            IsPointValid[2] = 0;
                            
                            // The third element, zeroed above, is read after the call as the
                            // vertex's terrain elevation. A false result ends the whole method, so
                            // polylines not yet visited are left unprocessed.
                            if (!MathFunctions.GetPlaneInnerPoint(ref IsPointValid, TriangleList, ScanRadius))
                            {
                                MessageBox.Show("Level pad boundary is out of the Terrain boundary. Retry!" + Environment.NewLine + "Probably your Scan Radius is not enough to identify Level pad vertex." + Environment.NewLine + "You may retry by setting Scan Radius on the 'Terrain Tab' to a higher value.", App_Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                htBoundaries.Remove(Boundary.Handle);
                                // Writing back the array saved before AddVertex drops the closing
                                // vertex again.
                                Boundary.Coordinates = coords;
                                return;
                            }

                            if (IsPointValid[2] < MinZ)
                                MinZ = IsPointValid[2];
                            if (IsPointValid[2] > MaxZ)
                                MaxZ = IsPointValid[2];
                        }

                        
                        
                        // Retry loop: if adding the row throws, the counter is bumped and the
                        // next name is tried. If writing XData throws, the row is kept and the
                        // loop ends.
                        bool Repeat = false;
                        do
                        {
                            Repeat = false;
                            TerrainData.BoundaryRow Bound = null;
                            try
                            {
                                // The row name is "B" plus the running count, so the fifth
                                // polyline picked becomes "B5" unless a retry bumps the count.
                                Bound = dsTerrainData.Boundary.AddBoundaryRow(("B" + cnt.ToString()), Boundary.Handle, MinZ, MaxZ, MinZ, 1, 2, Boundary.Area);
                                short[] codes = new short[2];
                                object[] values = new object[2];
                                // In DXF XData, code 1001 holds the application name, here the
                                // row's H value, and 1000 a string, here the row's boundary name.
                                codes[0] = 1001;
                                values[0] = Bound.H;
                                codes[1] = 1000;
                                values[1] = Bound.Boundary;
                                Boundary.SetXData(codes, values);
                            }
                            catch
                            {
                                // Bound is still null only when AddBoundaryRow itself threw.
                                if (Bound == null)
                                {
                                    Repeat = true;
                                    cnt += 1;
                                }
                            }
                        } while (Repeat);
                        
                    }
                }
                catch
                {
                }
            }

        }

        public static void CutBoundaries(ref AcadLWPolyline plTerrainBoundary, TerrainData.BoundaryRow drBoundary, bool DrawCSonCAD)
        {
            DelaunayTriangulation2d d2 = new DelaunayTriangulation2d();

            // PointsList is sorted in place, so its order stays changed after this method.
            PointsList.Sort(Point.XplusYComparison);
            // ListNewTriangles is replaced here, and LevelPad then edits it by reference for each
            // boundary.
            ListNewTriangles = d2.Triangulate(PointsList, "202019042007");

            List<Point> DeletePointsList = new List<Point>();

            AcadSelectionSet objSelSet = CreateSelectionSet("Boundary");
            // Group code 8 filters on layer and 0 on entity type, so only lightweight polylines on
            // TAEC_Boundary are taken.
            short[] fltrType = new short[] { 8, 0 };
            object[] fltrData = new object[] { "TAEC_Boundary", "LWPolyline" };
            short[] fltrTypeZ = new short[2];
            object[] fltrDataZ = new object[2];

            // acSelectionSetAll takes matching entities from the whole drawing without prompting,
            // and Missing.Value leaves out the two corner points.
            objSelSet.Select(AcSelect.acSelectionSetAll, Missing.Value, Missing.Value, fltrType, fltrData);
            foreach (AcadLWPolyline plBoundary in objSelSet)
            {
                // A local copy is needed because a foreach variable can't be passed by ref.
                AcadLWPolyline plCurrent = plBoundary;
                // Each polyline goes to LevelPad with the same drBoundary row and its Level, and
                // DeletePointsList is shared across the calls.
                LevelPad(ref ListNewTriangles, ref DeletePointsList, drBoundary, ref plCurrent, drBoundary.Level, 4, 0.03, 6, 3, DrawCSonCAD);
            }
        }

        #region "Message Boxes"

        /// <summary>
        /// The three helpers differ only in icon (information, exclamation, error); each shows one
        /// OK button and returns the result.
        /// </summary>
        public static DialogResult iMsgBox(string sMessage)
        {
            return MessageBox.Show(sMessage, App_Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult wMsgBox(string sMessage)
        {
            return MessageBox.Show(sMessage, App_Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        public static DialogResult eMsgBox(string sMessage)
        {
            return MessageBox.Show(sMessage, App_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion



    }
}

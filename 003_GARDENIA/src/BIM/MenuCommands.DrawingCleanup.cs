/*
 * Cleanup and setup routines for an AutoCAD drawing, run mostly through the COM objects held in
 * the shared fields objACAD and ThisDrawing. LoadCAD or PrintCS point those fields at a document,
 * and the other routines that use them depend on that having happened first. The routines delete
 * small lines and polylines from a layer, remove blocks and their contents, and turn ellipses into
 * circles of equal area. They also sort polylines or circles into named groups and label them,
 * scale dimension properties, and set dimension-related system variables. AddPointAndSetPointStyle
 * uses the managed database API with its own transaction instead of the COM fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic;
using Autodesk.AutoCAD.ApplicationServices;
using AutoCAD;
using Autodesk.AutoCAD.Runtime;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using AEC.DelaunayTriangulator;
using System.Data.SqlClient;
namespace GARDENIA.BIM
{
    /// <summary>
    /// Summary description for MenuCommands.
    /// </summary>
    public partial class MenuCommands
    {
        public void RemoveTinyObjects(string ObjName, double CutOFFValue, string LayerName)
        {
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            AcadSelectionSet ss = null;
            int i = 0;
            int j = 0;

            gpCode[0] = 8; dataValue[0] = LayerName;
            gpCode[1] = 0; dataValue[1] = ObjName;

            // ss is passed by ref and filled by the filter call. The Count check that follows
            // reads it, so the call must leave ss non-null.
            FilterObjectsSingleWindow1(ref ss, gpCode, dataValue);
            j = 0;
            if (ss.Count != 0)
            {
                for (i = 0; i <= ss.Count - 1; i++)
                {
                    // ObjName is lowered only for this switch, so "Line" and "LINE" pick the same
                    // branch as "line".
                    switch (ObjName.ToLower())
                    {
                        case "line":
                            if (((AcadLine)ss.Item(i)).Length < CutOFFValue)
                            {
                                ((AcadEntity)ss.Item(i)).Delete();
                                j++;
                            }

                            break;
                        case "lwpolyline":
                            if (((AcadLWPolyline)ss.Item(i)).Area < CutOFFValue)
                            {
                                ((AcadEntity)ss.Item(i)).Delete();
                                j++;
                            }
                            break;
                    }

                }

            }
            // The count is reported even when it is zero.
            MessageBox.Show(j.ToString() + " number of SMALL " + ObjName + "(s) are ERASED from the drawing layer <" + LayerName + ">.");

        }

        /// <summary>
        /// Sets the linetype scale, applies the dimension and text settings, then regenerates the
        /// active viewport so the drawing shows the new values.
        /// </summary>
        public void SystemVariables()
        {
            ThisDrawing.SetVariable("LTSCALE", 1);
            SystemVariables_Units();
            ThisDrawing.Regen(AcRegenType.acActiveViewport);
        }

        public void SystemVariables_Units()
        {
            // DIMLUNIT is written twice in this method, and the second write, 2, is the value left
            // in effect.
            ThisDrawing.SetVariable("DIMDEC", 3d);
            ThisDrawing.SetVariable("DIMLUNIT", 3d);
            ThisDrawing.SetVariable("TEXTSIZE", 1d);
            ThisDrawing.SetVariable("DIMLUNIT", 2d);
            ThisDrawing.SetVariable("DIMDSEP", ".");
            ThisDrawing.SetVariable("DIMLFAC", 1.0);
            ThisDrawing.SetVariable("DIMZIN", 1d);
            ThisDrawing.SetVariable("DIMASZ", 0.25);
            ThisDrawing.SetVariable("DIMTXT", 1);
            ThisDrawing.SetVariable("DIMJUST", 0);
            ThisDrawing.SetVariable("DIMTAD", 0);
            ThisDrawing.SetVariable("DIMGAP", 0.1);
        }

        /// <summary>
        /// Converts nothing itself. It sends PEDIT with the Multiple and Previous options, so it
        /// acts on whatever the previous selection set holds. The "_yes" answer turns non-polyline
        /// picks into polylines, and they are then joined with a fuzz distance of 0.001. Answering
        /// No to the second prompt joins without closing; Yes adds "_close".
        /// </summary>
        public void CONVERT_LINES_TO_POLIES()
        {
            MessageBox.Show("Objects converted to Polyline. Use either commands to JOIN the objects!");
            if (MessageBox.Show("Click YES to JOIN the PLs", "", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                if (MessageBox.Show("Click YES to CLOSE the PLs", "", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                    ThisDrawing.SendCommand("_pedit\r_multiple\r_previous\r\r_yes\r_join\r0.001\r\r");
                else
                    ThisDrawing.SendCommand("_pedit\r_multiple\r_previous\r\r_yes\r_join\r0.001\r_close\r\r");
            }
        }

        /// <summary>
        /// Asks for a polyline, starts JOIN, asks for the adjoining polyline, then sends a space to
        /// end the command. If either pick returns null the method returns at once. When the second
        /// pick fails, the JOIN already started gets no closing space from here.
        /// </summary>
        [CommandMethod("JoinTwoPLs")]
        public void JoinTwoPLs()
        {
            string prompt = "Select a Polyline";
            AcadSelectionSet ssetObj = null;

            if (GetValidatedEditorInput_GetEntity_AcadLWPoly(prompt, ref ssetObj) == null)
                return;

            ThisDrawing.SendCommand("Join ");

            prompt = "Select second Adjoining Polyline";
            if (GetValidatedEditorInput_GetEntity_AcadLWPoly(prompt, ref ssetObj) == null)
                return;

            ThisDrawing.SendCommand(" ");
        }

        /// <summary>
        /// Walks model space and reopens any closed lightweight polyline whose area is exactly 0.
        /// An example is a closed polyline whose vertices all lie on one line.
        /// </summary>
        public void Open_Closed_PLs_If_Null_Area()
        {
            AcadLWPolyline TestPl;
            foreach (AcadEntity Ent in (AcadModelSpace)ThisDrawing.ModelSpace)
            {
                if (Ent.ObjectName == "AcDbPolyline")
                {
                    TestPl = (AcadLWPolyline)Ent;
                    if (TestPl.Area == 0)
                    {
                        if (TestPl.Closed)
                        {
                            TestPl.Closed = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each ellipse in ss with a circle of the same area at the same center, using r =
        /// sqrt(A / π), where Atan(1) * 4 is π. Example: semi-axes 4 and 1 give area 4π ≈ 12.566
        /// and a circle of radius 2. Every item in ss must be an ellipse, or the cast throws.
        /// </summary>
        public void CONVERT_Ellipse_TO_Circles(ref AcadSelectionSet ss)
        {
            for (int i = 0; i <= ss.Count - 1; i++)
            {
                AcadEllipse Obj = (AcadEllipse)ss.Item(i);
                // The center and area are read before Delete, because the object is not used after
                // it is deleted.
                double[] TextLoc = (double[])Obj.Center;
                double VolRadius = Convert.ToDouble(Math.Sqrt(((Obj.Area) / (Math.Atan(1) * 4))));

                Obj.Delete();
                ((AcadModelSpace)ThisDrawing.ModelSpace).AddCircle(TextLoc, VolRadius);
            }
        }

        /// <summary>
        /// Deletes every reference to BlockName in model space. The counter i makes only the first
        /// match get exploded before it is deleted, so that reference's contents stay in model
        /// space as separate entities. Later matches are deleted without exploding.
        /// </summary>
        public void BlockReferencesDelete(string BlockName)
        {
            int i = 0;
            foreach (AcadEntity Obj in (AcadModelSpace)ThisDrawing.ModelSpace)
            {
                if (Obj.ObjectName == "AcDbBlockReference")
                {
                    if (((AcadBlockReference)Obj).Name == BlockName)
                    {
                        if (i == 0)
                            ((AcadBlockReference)Obj).Explode();
                        ((AcadEntity)Obj).Delete();
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every entity inside the block definition named BlockName but keeps the
        /// definition itself.
        /// </summary>
        public void Block_Objects_Delete(string BlockName)
        {
            foreach (AcadEntity Obj in ((AcadBlock)ThisDrawing.Blocks.Item(BlockName)))
                Obj.Delete();
        }

        /// <summary>
        /// Looks up the block definition by name and deletes at most one, since the loop breaks
        /// after the first name match. A failed Delete is reported through the catch. The later
        /// Information.Err check reads the VB error object as a second way of detecting failure.
        /// </summary>
        public void Block_Delete(string BlockName)
        {
            foreach (AcadBlock Obj in ThisDrawing.Blocks)
            {
                if (Obj.Name == BlockName)
                {
                    try
                    {
                        Obj.Delete();
                    }
                    catch
                    {
                        MessageBox.Show("Block NOT deleted");
                    }
                    if (Information.Err().Number != 0)
                        MessageBox.Show("Block NOT deleted");
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the contents of every block definition except the layout spaces. PurgeAll
        /// then removes the definitions that are now empty and unused.
        /// </summary>
        public void RemoveOBjectsFromBlocks()
        {
            foreach (AcadBlock objBlockRef in ThisDrawing.Blocks)
            {
                // The two name tests and IsLayout together keep model space and every paper space
                // layout from being emptied.
                if ((objBlockRef.Name != "*Model_Space") && (objBlockRef.Name != "*Paper_Space") && !objBlockRef.IsLayout)
                    foreach (AcadEntity Obj in objBlockRef)
                        Obj.Delete();
            }
            ThisDrawing.PurgeAll();
            ThisDrawing.Regen(AcRegenType.acActiveViewport);
        }

        /// <summary>
        /// Fills OT with up to two type names, AcDbCircle and AcDbPolyline, in the order the first
        /// entity of each type appears in model space. The loop stops once both are found. Example:
        /// if a polyline comes before any circle, OT becomes {"AcDbPolyline", "AcDbCircle"}. If
        /// neither type exists, OT is never resized and keeps what the caller passed in.
        /// </summary>
        public void ColumnsObjectTypes(ref string[] OT)
        {
            bool C = false;
            bool P = false;
            int i = 0;

            foreach (AcadEntity Obj in (AcadModelSpace)ThisDrawing.ModelSpace)
            {
                if (!C)
                {
                    if (Obj.ObjectName == "AcDbCircle")
                    {
                        Array.Resize(ref OT, i + 1);
                        OT[i] = "AcDbCircle";
                        i++;
                        C = true;
                    }
                }
                if (!P)
                {
                    if (Obj.ObjectName == "AcDbPolyline")
                    {
                        Array.Resize(ref OT, i + 1);
                        OT[i] = "AcDbPolyline";
                        i++;
                        P = true;
                    }
                }
                if ((P & C))
                    break;
            }
        }

        /// <summary>
        /// Sorts Objs into buckets of matching size, then makes one AutoCAD group per bucket and
        /// labels every member. Circles match on area; polylines match on both area and length,
        /// each rounded to 4 decimals. V1 and V2 hold each bucket's area and length, and Grp2
        /// collects the member handles as a comma-separated string. The type of Objs[0] sets the
        /// name prefix and which properties new buckets store, so Objs is expected to hold one
        /// entity type. An empty Objs throws at Objs[0].
        /// </summary>
        public void GroupLabel_Polies(AcadEntity[] Objs)
        {
            int i = 0;

            string GpStr = "";
            // i is the last index of Objs and j is the last bucket index. Bucket 0 is seeded from
            // Objs[0], so the loop below starts at k = 1.
            i = Objs.Length - 1;
            int j = 0;
            double[] V1 = null;
            double[] V2 = null;
            string[] Grp1 = null;
            string[] Grp2 = null;
            Array.Resize(ref V1, j + 1);
            Array.Resize(ref V2, j + 1);
            Array.Resize(ref Grp1, j + 1);
            Array.Resize(ref Grp2, j + 1);
            if (Objs[0].ObjectName == "AcDbCircle")
                V1[0] = ((AcadCircle)Objs[0]).Area;
            else
                V1[0] = ((AcadLWPolyline)Objs[0]).Area;
            if (Objs[0].ObjectName == "AcDbCircle")
            {
                V2[0] = ((AcadCircle)Objs[0]).Circumference;
                GpStr = "Gc-";
            }
            else
            {
                V2[0] = ((AcadLWPolyline)Objs[0]).Length;
                GpStr = "Gp-";
            }
            Grp1[0] = Convert.ToString(Objs[0].ObjectID);
            Grp2[0] = Convert.ToString(Objs[0].Handle);
            for (int k = 1; k <= i; k++)
            {
                bool Found = false;
                Found = false;
                for (int l = 0; l <= j; l++)
                {
                    if (Objs[k].ObjectName == "AcDbCircle")
                    {
                        // Circles compare area only, because two circles with equal area also have
                        // equal circumference.
                        if (Math.Round(V1[l], 4) == Math.Round(((AcadCircle)Objs[k]).Area, 4))
                        {
                            Grp1[l] += "," + Objs[k].ObjectID;
                            Grp2[l] += "," + Objs[k].Handle;
                            Found = true;
                            break;
                        }
                    }
                    else
                    {
                        // Example: polylines with areas 10.00001 and 10.00002 both round to
                        // 10.0000, so they share a bucket if their rounded lengths also match. A
                        // polyline of area 12 opens a new bucket.
                        if ((Math.Round(V1[l], 4) == Math.Round(((AcadLWPolyline)Objs[k]).Area, 4)) & (Math.Round(V2[l], 4) == Math.Round(((AcadLWPolyline)Objs[k]).Length, 4)))
                        {
                            Grp1[l] += "," + Objs[k].ObjectID;
                            Grp2[l] += "," + Objs[k].Handle;
                            Found = true;
                            break;
                        }
                    }
                }
                // An object that matches no existing bucket grows all four arrays by one and
                // starts bucket j with its own values.
                if (!Found)
                {
                    j++;
                    Array.Resize(ref V1, j + 1);
                    Array.Resize(ref V2, j + 1);
                    Array.Resize(ref Grp1, j + 1);
                    Array.Resize(ref Grp2, j + 1);
                    if (Objs[0].ObjectName == "AcDbCircle")
                    {
                        V2[j] = Convert.ToDouble(((AcadCircle)Objs[k]).Circumference);
                        V1[j] = Convert.ToDouble(((AcadCircle)Objs[k]).Area);
                    }
                    else
                    {
                        V2[j] = ((AcadLWPolyline)Objs[k]).Length;
                        V1[j] = Convert.ToDouble(((AcadLWPolyline)Objs[k]).Area);
                    }
                    Grp1[j] = Convert.ToString(Objs[k].ObjectID);
                    Grp2[j] = Convert.ToString(Objs[k].Handle);
                }
            }

            // Bucket n becomes group "Gc-(n+1)" or "Gp-(n+1)". The first bucket is Gc-1 or Gp-1.
            for (int n = 0; n <= j; n++)
            {
                string[] G = null;
                string t = "";
                t = Grp2[n];
                G = t.Split(',');
                long L = 0;
                // Any existing group with the same name is deleted first so the name is free for
                // Groups.Add. The empty catch covers the case where no such group exists.
                try
                {
                    ((AcadGroup)ThisDrawing.Groups.Item(GpStr + Convert.ToString(n + 1))).Delete();
                }
                catch
                {

                }
                AcadGroup acadgpnew = ThisDrawing.Groups.Add(GpStr + Convert.ToString(n + 1));
                for (L = 0; L < G.Length; L++)
                {
                    // Each handle from Grp2 is turned back into its entity, which gets a text
                    // label and is then appended to the new group.
                    var h = (AcadEntity)ThisDrawing.HandleToObject(G[L]);
                    AcadEntity[] adc = new AcadEntity[1];
                    LabelTheGroup(h, GpStr + Convert.ToString(n+1));
                    adc[0] = h;
                    acadgpnew.AppendItems(adc);

                }
            }

            MessageBox.Show("There are " + Convert.ToString(j + 1) + " groups of polylines/circles in the drawing.");
            ThisDrawing.Regen(AcRegenType.acActiveViewport);
        }

        /// <summary>
        /// Places the group name as text at the upper-right corner of the entity's bounding box.
        /// The text height is the smaller of the box's height and width. Example: a box 10 wide and
        /// 4 tall gives text height 4.
        /// </summary>
        public void LabelTheGroup(AcadEntity clsdPoly, string GpStr1)
        {
            object ptmin;
            object ptmax;

            double HT = 0;
            clsdPoly.GetBoundingBox(out ptmin, out ptmax);
            if (((double[])ptmax)[1] - ((double[])ptmin)[1] < ((double[])ptmax)[0] - ((double[])ptmin)[0])
                HT = (((double[])ptmax)[1] - ((double[])ptmin)[1]) ;
            else
                HT = (((double[])ptmax)[0] - ((double[])ptmin)[0] );

            AcadText TextObj1 = ((AcadModelSpace)ThisDrawing.ModelSpace).AddText(GpStr1,
                ((double[])ptmax), HT);
        }

        /// <summary>
        /// Selects text entities (group code 0 "Text") whose content (group code 1) equals str,
        /// then erases the whole selection in one call.
        /// </summary>
        public void DeleteText(string str)
        {
            AcadSelectionSet ss = null;

            short[] gpcode = new short[2];
            object[] datavalue = new object[2];


            gpcode[0] = 0; datavalue[0] = "Text";
            gpcode[1] = 1; datavalue[1] = str;


            FilterObjectsSingleWindow1(ref ss, gpcode, datavalue);
            ss.Erase();
        }

        /// <summary>
        /// For rotated and aligned dimensions, multiplies arrowhead size, line extensions, text gap
        /// and text height by SF. It also sets both lineweights to acLnWt000 and the text style to
        /// STANDARD. Example: SF = 2 turns an arrowhead of 0.25 into 0.5. Any other dimension type
        /// only shows a message.
        /// </summary>
        public void ScaleDimensionObjects(double SF, AcadEntity ent)
        {
            BoundaryCheck();
            if (ent.ObjectName == "AcDbRotatedDimension")
            {
                AcadDimRotated objBlockRef = (AcadDimRotated)ent;
                objBlockRef.ArrowheadSize = objBlockRef.ArrowheadSize * SF;
                objBlockRef.DimensionLineExtend = objBlockRef.DimensionLineExtend * SF;
                objBlockRef.ExtensionLineExtend = objBlockRef.ExtensionLineExtend * SF;
                objBlockRef.DimensionLineWeight = ACAD_LWEIGHT.acLnWt000;
                objBlockRef.ExtensionLineWeight = ACAD_LWEIGHT.acLnWt000;
                objBlockRef.TextStyle = "STANDARD";
                objBlockRef.TextGap = objBlockRef.TextGap * SF;
                objBlockRef.TextHeight = objBlockRef.TextHeight * SF;
            }
            else if (ent.ObjectName == "AcDbAlignedDimension")
            {
                AcadDimAligned objBlockRef = (AcadDimAligned)ent;
                objBlockRef.ArrowheadSize = objBlockRef.ArrowheadSize * SF;
                objBlockRef.DimensionLineExtend = objBlockRef.DimensionLineExtend * SF;
                objBlockRef.ExtensionLineExtend = objBlockRef.ExtensionLineExtend * SF;
                objBlockRef.DimensionLineWeight = ACAD_LWEIGHT.acLnWt000;
                objBlockRef.ExtensionLineWeight = ACAD_LWEIGHT.acLnWt000;
                objBlockRef.TextGap = objBlockRef.TextGap * SF;
                objBlockRef.TextHeight = objBlockRef.TextHeight * SF;
                objBlockRef.TextStyle = "STANDARD";
            }
            else
            {
                MessageBox.Show("Other dimension objects, coding should go here for modifying the properties");
            }
        }

        /// <summary>
        /// Starts a new AutoCAD instance through COM, makes it visible and points ThisDrawing at
        /// its active document. If that fails, a message is shown and the method returns normally.
        /// </summary>
        public void LoadCAD()
        {
            try
            {
                objACAD = new AcadApplication();
                objACAD.Visible = true;
                ThisDrawing = objACAD.ActiveDocument;

                return;
            }
            catch
            {
                MessageBox.Show("Unable to initiate the AutoCAD Try Again.");
            }
        }

        //writing a function for adding points on the screen at an interval
        [CommandMethod("AddPoints")]
        public static void AddPointAndSetPointStyle()
        {
            // Adds a grid of points in model space inside one transaction. x and y each run 0, 3,
            // …, 99, which is 34 values each, so 34 × 34 = 1156 points are added. PDMODE and
            // PDSIZE are set on the database, so the point style applies to every point in the
            // drawing, not only these.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            // Start a transaction
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                // Open the Block table for read
                BlockTable bt = trans.GetObject(db.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as BlockTable;
                // Open the Block table record Model Space for write
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as BlockTableRecord;

                //Loop through to add points
                for (int x = 0; x < 100; x += 3)
                {
                    for (int y = 0; y < 100; y += 3)
                    {
                        using (DBPoint dbpt = new DBPoint(new Autodesk.AutoCAD.Geometry.Point3d(x, y, 0)))
                        {
                            // Add the new object to the block table record and the transaction
                            btr.AppendEntity(dbpt);
                            // Each point must be registered with the transaction after
                            // AppendEntity, or it would not be committed with the others.
                            trans.AddNewlyCreatedDBObject(dbpt, true);
                        }
                    }
                }


                // Set the style for all point objects in the drawing
                db.Pdmode = 34;
                // The screen is refreshed after the commit so the points and their new style
                // appear at once.
                db.Pdsize = 1;

                // Save the new object to the database
                trans.Commit();
            }

            Autodesk.AutoCAD.ApplicationServices.Core.Application.UpdateScreen();
        }

        /// <summary>
        /// Attaches objACAD and ThisDrawing to the AutoCAD session already running and gets the
        /// station layers as a sorted list of numbers. It lets the user pick from them in
        /// frmPrintLayers and prints the chosen ones on OK. Whether the dialog is confirmed or
        /// canceled, the active space is set back to model space at the end.
        /// </summary>
        [CommandMethod("PrintCS")]
        public void PrintCS()
        {
            objACAD = (AcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
            ThisDrawing = objACAD.ActiveDocument;


            List<double> LayerList = StationLayersSortedList();
            frmPrintLayers choosePL = new frmPrintLayers(LayerList);

            if (choosePL.ShowDialog() == DialogResult.OK)
            {
                PrintLayers(choosePL.SelectedLayers);
                MessageBox.Show("Done!");
            }
            else
            {
                MessageBox.Show("Print Canceled!");
            }

            ((AcadDocument)objACAD.ActiveDocument).ActiveSpace = AcActiveSpace.acModelSpace;
        }
    }
}

/*
 * Moves every entity that resembles one the user picks onto a layer the user names, and records
 * each entity's former layer in extended data. It also holds three helpers: one for polyline
 * filters, one for shoulder break points and one for picking a rotated dimension. Both commands
 * follow the same path. They turn the picked entity's type and key properties into paired DXF
 * group-code filters and select every match in the drawing. They then show a colour dialog seeded
 * with the picked colour index and ask for a layer name that defaults to the picked layer. Last,
 * they create that layer and tag and move each match. LayersObjectWise works through the COM
 * object model with named selection sets, while LayersObjectWiseMGD uses the managed API inside
 * one transaction and also recolours the moved entities. ShoulderBreakPoints pairs horizontal
 * rotated dimensions with arcs inside a block's bounding box and keeps, for each station and side,
 * the point nearest an arc midpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using AutoCAD;


namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        #region LayerWise Code

        /// <summary>
        /// No. of: Line, Lwpolyline, Text, Dimension, Hatch, BlockReference, MLeader, Point ---> YES _XDATA IS BEING WRITTEN
        /// cmd: LayersObjectWise
        /// </summary>

        [CommandMethod("LayersObjectWise")]

        public void LayersObjectWise()
        {
            AutoCAD.AcadSelectionSet ssLW = null;

            // Group code 0 with "*" matches every entity type. If the picked object falls through
            // every case below, the command ends without a second selection.
            short[] gp = { 0 };
            object[] value = { "*" };

            ThisDrawing.Application.ZoomAll();

            try
            {
                // Selection set names must be unique in the drawing, so any "SSA" left from an
                // earlier run is deleted first; Item throws when no such set exists, and the empty
                // catch lets that case pass.
                ThisDrawing.SelectionSets.Item("SSA").Delete();
            }
            catch
            { }

            ssLW = ThisDrawing.SelectionSets.Add("SSA");
            // acSelectionSetAll takes no points, hence the two Type.Missing arguments; gp and
            // value are paired by position as group code and match value.
            ssLW.Select(AutoCAD.AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, gp, value);

            ThisDrawing.Application.ZoomPrevious();

            object targetObject = null;
            
            ThisDrawing.Application.ZoomExtents();

            object promptPoint = "Select text Object type to push to a target layer!";
            object pickedPoint;

            // targetObject receives the picked entity, and every later step casts it to
            // AcadEntity.
            ThisDrawing.Utility.GetEntity(out targetObject, out pickedPoint, promptPoint);

            AutoCAD.AcadSelectionSet ssLW2 = null;
            
            // This is the ACI number, 256 for ByLayer and 0 for ByBlock; it becomes the group 62
            // value below, so a ByLayer pick matches only other ByLayer entities.
            short colorIndex = (short)((AutoCAD.AcadEntity)targetObject).TrueColor.ColorIndex;

            string ObjName = ((AutoCAD.AcadEntity)targetObject).ObjectName;

            // The switch maps the COM class name to the DXF type name the filter expects and
            // decides which properties must also match; for example, AcDbLine becomes Line after
            // the prefix is stripped.
            switch (((AutoCAD.AcadEntity)targetObject).ObjectName)
            {
                case "AcDbPolyline":

                    ObjName = "LWPolyline";

                    AutoCAD.AcadLWPolyline lwPolylineObj = (AutoCAD.AcadLWPolyline)targetObject;


                    // Group 70 is the polyline flag word and the filter compares the whole value,
                    // so 0 selects open polylines and 1 closed ones.
                    if (lwPolylineObj.Closed == false)
                    {
                        // Layer "*" accepts any layer, so matches are gathered across the whole
                        // drawing and only linetype (6), linetype scale (48), colour (62), flags
                        // (70) and type (0) must agree.
                        gp = new short[] { 8, 6, 48, 62, 70, 0 };
                        value = new object[] { "*", lwPolylineObj.Linetype, lwPolylineObj.LinetypeScale, colorIndex, 0, ObjName };
                    }
                    else
                    {
                        gp = new short[] { 8, 6, 48, 62, 70, 0 };
                        value = new object[] { "*", lwPolylineObj.Linetype, lwPolylineObj.LinetypeScale, colorIndex, 1, ObjName };
                    }

                    break;

                case "AcDbLine":

                    ObjName = ObjName.Replace("AcDb", "");

                    AutoCAD.AcadLine lineObj = (AutoCAD.AcadLine)targetObject;

                    // Lines match on linetype, linetype scale and colour, on any layer.
                    gp = new short[] { 8, 6, 48, 62, 0 };
                    value = new object[] { "*", lineObj.Linetype, lineObj.LinetypeScale, colorIndex, ObjName };

                    break;

                case "AcDbText":

                    ObjName = ObjName.Replace("AcDb", "");

                    AutoCAD.AcadText txtObj = (AutoCAD.AcadText)targetObject;

                    // Text matches on style name (7), height (40) and colour; position and content
                    // are not compared.
                    gp = new short[] { 8, 7, 40, 62, 0 };
                    value = new object[] { "*", txtObj.StyleName, txtObj.Height, colorIndex, ObjName };

                    break;

                case "AcDbBlockReference":

                    ObjName = "INSERT";

                    AutoCAD.AcadBlockReference blockObj = (AutoCAD.AcadBlockReference)targetObject;

                    // Group 2 is the block name, so every reference to the same block on any layer
                    // is collected, whatever its colour or scale.
                    gp = new short[] { 2, 8, 0 };
                    value = new object[] { blockObj.Name, "*", ObjName };

                    break;

                case "AcDbRotatedDimension":

                    ObjName = "DIMENSION";

                    AutoCAD.AcadDimRotated dimObj = (AutoCAD.AcadDimRotated)targetObject;

                    // The filter names only the DIMENSION type, which covers every dimension kind,
                    // so picking a rotated dimension gathers all dimensions on any layer.
                    gp = new short[] { 8, 0 };
                    value = new object[] { "*", ObjName };

                    break;

                case "AcDbMLeader":

                    ObjName = "MULTILEADER";

                    AutoCAD.AcadMLeader mleadObj = (AutoCAD.AcadMLeader)targetObject;

                    // Multileaders, hatches and points match on type alone, so every one of that
                    // type in the drawing is collected.
                    gp = new short[] { 0 };
                    value = new object[] { ObjName };

                    break;

                case "AcDbHatch":


                    ObjName = ObjName.Replace("AcDb", "");

                    AutoCAD.AcadHatch hatchObj = (AutoCAD.AcadHatch)targetObject;

                    gp = new short[] { 0 };
                    value = new object[] { ObjName };

                    break;

                case "AcDbPoint":

                    ObjName = ObjName.Replace("AcDb", "");

                    AutoCAD.AcadPoint pointObj = (AutoCAD.AcadPoint)targetObject;

                    gp = new short[] { 0 };
                    value = new object[] { ObjName };

                    break;

                default:

                    return;

            }

            ThisDrawing.Application.ZoomAll();

            try
            {
                // A fresh "SSS" set is built the same way as "SSA"; deleting an old one first
                // avoids the duplicate-name error from Add.
                ThisDrawing.SelectionSets.Item("SSS").Delete();
            }
            catch
            { }

            ssLW2 = ThisDrawing.SelectionSets.Add("SSS");
            ssLW2.Select(AutoCAD.AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, gp, value);


            if (ssLW2.Count > 0)
            {
                // The colour dialog starts from the picked entity's colour index, and its R, G and
                // B values become the new layer's colour.
                ColorIndex.ACIDialogBox acid = new ColorIndex.ACIDialogBox((byte)colorIndex);
                acid.ShowDialog();
                // The prompt offers the picked entity's current layer as the default, and the
                // returned string is passed straight to CreateLayer.
                string layerName = Microsoft.VisualBasic.Interaction.InputBox("Enter Layer Name!", "", ((AutoCAD.AcadEntity)targetObject).Layer.ToString(), -1, -1);
 
                Autodesk.AutoCAD.Colors.Color selColor = Autodesk.AutoCAD.Colors.Color.FromRgb(acid.R, acid.G, acid.B);
               
                // Only the layer receives the chosen colour in this command; the entities keep
                // their own colour settings.
                CreateLayer(layerName, selColor, "CONTINUOUS");

                foreach (AutoCAD.AcadEntity ent in ssLW2)
                {
                    // The xdata holds the application name (1001), the tag CrossSection (1000) and
                    // the layer the entity was on before the move (1003).
                    short[] grPt = { 1001, 1000, 1003 };

                    object[] dtVal = { "AECCUTFILL_Layered", "CrossSection", ent.Layer.ToString() };

                    // SetXData runs before the layer assignment so that 1003 stores the old layer;
                    // swapping the two lines would record the new layer instead.
                    ent.SetXData(grPt, dtVal);
                    ent.Layer = layerName;
                }
                selColor = null;
            }
            ssLW2 = null;
            targetObject = null;
            pickedPoint = null;
            promptPoint = "";
        }

        /// <summary>
        /// No. of: Line, Lwpolyline, Text, Dimension, Hatch, BlockReference, MLeader, Point ---> YES _XDATA IS BEING WRITTEN
        /// cmd: LayersObjectWiseMGD
        /// </summary>
        [CommandMethod("LayersObjectWiseMGD")]
        public void LayersObjectWiseMgdCode()
        {
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            Autodesk.AutoCAD.Geometry.Point3d p1 = new Autodesk.AutoCAD.Geometry.Point3d(0, 0, 0);
            Autodesk.AutoCAD.Geometry.Point3d p2 = new Autodesk.AutoCAD.Geometry.Point3d(100.0, 100.0, 0);

            string promptPentity = "Select text Object type to push to a target layer!";

            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;
            // Editor.GetEntity asks for one pick; any status other than OK, such as a cancel, ends
            // the command before a transaction starts.
            Autodesk.AutoCAD.EditorInput.PromptEntityResult promptEntityResults = acDoc.Editor.GetEntity(promptPentity);

            if (promptEntityResults.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                return;

            // Every change, from registering the xdata application to re-layering the matches, is
            // kept only if Commit at the end is reached.
            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTable;
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;
                Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;
                Autodesk.AutoCAD.DatabaseServices.RegAppTable acRegAppTbl =
                    acTrans.GetObject(acCurDb.RegAppTableId,
                                      Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.RegAppTable;


                string regAppName = "AECCUTFILL_Layered";

                // XData may only name an application already in the RegAppTable, so
                // AECCUTFILL_Layered is added once per drawing; UpgradeOpen switches the table
                // from read to write just for that insertion.
                if (!acRegAppTbl.Has(regAppName))
                {
                    using (Autodesk.AutoCAD.DatabaseServices.RegAppTableRecord acRegAppTblRec = new Autodesk.AutoCAD.DatabaseServices.RegAppTableRecord())
                    {
                        acRegAppTblRec.Name = regAppName;
                        acRegAppTbl.UpgradeOpen();
                        acRegAppTbl.Add(acRegAppTblRec);
                        acTrans.AddNewlyCreatedDBObject(acRegAppTblRec, true);
                    }
                }

                Autodesk.AutoCAD.DatabaseServices.DBObject targetObject = acTrans.GetObject(promptEntityResults.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                Autodesk.AutoCAD.DatabaseServices.Entity tgtEntity = targetObject as Autodesk.AutoCAD.DatabaseServices.Entity;

                int[] gpCode = null;
                object[] dataValue = null;

                Autodesk.AutoCAD.Colors.Color clr = tgtEntity.Color;
                // As in the COM command, the ACI value (256 for ByLayer) becomes the group 62
                // filter value.
                short colorIndex = clr.ColorIndex;

                // DxfName already gives the filter type name, such as LWPOLYLINE, LINE or INSERT,
                // so no renaming is needed; a rotated dimension reports DIMENSION.
                string ObjName = tgtEntity.ObjectId.ObjectClass.DxfName;

                switch (ObjName)
                {
                    case "LWPOLYLINE":

                        Autodesk.AutoCAD.DatabaseServices.Polyline lwPolylineObj = (Autodesk.AutoCAD.DatabaseServices.Polyline)acTrans.GetObject(tgtEntity.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);

                        // There is no group 70 here, so open and closed polylines both match.
                        gpCode = new int[] { 0, 8, 6, 48, 62 };
                        dataValue = new object[] { ObjName, "*", lwPolylineObj.Linetype, lwPolylineObj.LinetypeScale, colorIndex };

                        break;

                    case "LINE":

                        Autodesk.AutoCAD.DatabaseServices.Line lineObj = (Autodesk.AutoCAD.DatabaseServices.Line)tgtEntity;

                        // Lines match on linetype and colour only; linetype scale is not compared
                        // in this command.
                        gpCode = new int[] { 0, 8, 6, 62 };
                        dataValue = new object[] { ObjName, "*", lineObj.Linetype, colorIndex };

                        break;

                    case "TEXT":

                        Autodesk.AutoCAD.DatabaseServices.DBText txtObj = (Autodesk.AutoCAD.DatabaseServices.DBText)tgtEntity;

                        gpCode = new int[] { 0, 8, 7, 40, 62 };
                        dataValue = new object[] { ObjName, "*", txtObj.TextStyleName, txtObj.Height, colorIndex };

                        break;

                    case "INSERT":

                        Autodesk.AutoCAD.DatabaseServices.BlockReference blockObj = (Autodesk.AutoCAD.DatabaseServices.BlockReference)tgtEntity;

                        // Every reference to the same block on any layer is collected, as in the
                        // COM command.
                        gpCode = new int[] { 2, 8, 0 };
                        dataValue = new object[] { blockObj.Name, "*", ObjName };

                        break;

                    case "DIMENSION":

                        Autodesk.AutoCAD.DatabaseServices.Dimension dimObj = (Autodesk.AutoCAD.DatabaseServices.Dimension)tgtEntity;

                        // Dimensions, multileaders, hatches and points match on type alone across
                        // all layers.
                        gpCode = new int[] { 0, 8 };
                        dataValue = new object[] { ObjName, "*" };

                        break;

                    case "MULTILEADER":

                        Autodesk.AutoCAD.DatabaseServices.MLeader mleadObj = (Autodesk.AutoCAD.DatabaseServices.MLeader)tgtEntity;

                        gpCode = new int[] { 0, 8 };
                        dataValue = new object[] { ObjName, "*" };

                        break;

                    case "HATCH":

                        Autodesk.AutoCAD.DatabaseServices.Hatch hatchObj = (Autodesk.AutoCAD.DatabaseServices.Hatch)tgtEntity;

                        gpCode = new int[] { 0, 8 };
                        dataValue = new object[] { ObjName, "*" };

                        break;

                    case "POINT":

                        Autodesk.AutoCAD.DatabaseServices.DBPoint pointObj = (Autodesk.AutoCAD.DatabaseServices.DBPoint)tgtEntity;

                        gpCode = new int[] { 0, 8 };
                        dataValue = new object[] { ObjName, "*" };

                        break;

                }
                Autodesk.AutoCAD.EditorInput.SelectionSet ssStrTmp = null;

                // A null result skips the dialog and the layer change, but the transaction still
                // commits the registered application.
                ssStrTmp = ManagedCode.FilterSelectionSet(gpCode, dataValue);

                if (!(ssStrTmp == null))
                {
                    ColorIndex.ACIDialogBox acid = new ColorIndex.ACIDialogBox((byte)colorIndex);
                    acid.ShowDialog();

                    string layerName = Microsoft.VisualBasic.Interaction.InputBox("Enter Layer Name!", "", tgtEntity.Layer.ToString(), -1, -1);

                    Autodesk.AutoCAD.Colors.Color selColor = Autodesk.AutoCAD.Colors.Color.FromRgb(acid.R, acid.G, acid.B);

                    CreateLayer(layerName, selColor, "CONTINUOUS");

                    // Each match is reopened for write in the same transaction, and targetObject
                    // and tgtEntity are reused for it.
                    foreach (Autodesk.AutoCAD.EditorInput.SelectedObject selObj in ssStrTmp)
                    {
                        targetObject = acTrans.GetObject(selObj.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                        tgtEntity = targetObject as Autodesk.AutoCAD.DatabaseServices.Entity;
                        // Assigning XData replaces this application's earlier xdata on the object,
                        // so running the command again records the layer left by the previous run:
                        // an entity moved from A to B and then to C ends with 1003 = B.
                        using (Autodesk.AutoCAD.DatabaseServices.ResultBuffer rb = new Autodesk.AutoCAD.DatabaseServices.ResultBuffer())
                        {
                            rb.Add(new Autodesk.AutoCAD.DatabaseServices.TypedValue(1001, regAppName));
                            rb.Add(new Autodesk.AutoCAD.DatabaseServices.TypedValue(1000, "CrossSection"));
                            rb.Add(new Autodesk.AutoCAD.DatabaseServices.TypedValue(1003, tgtEntity.Layer.ToString()));

                            targetObject.XData = rb;
                        }
                        // Layer and colour change after the xdata is written so that 1003 keeps
                        // the previous layer; the explicit RGB colour overrides ByLayer, so the
                        // entity keeps it even if the layer colour later changes.
                        tgtEntity.Layer = layerName;
                        tgtEntity.Color = selColor;
                    }
                }
                acTrans.Commit();
            }
        }

        private AutoCAD.AcadSelectionSet GetFilterCodesForLineTypeScaleColor(ref AutoCAD.AcadSelectionSet ss, out short[] gpCode, out object[] dataValue, string ObjName)
        {
            object PromtPt = "Select Open Polyline to be Dimensioned";

            // The helper fills ss through its ref parameter, and item 0 is then read as a
            // lightweight polyline, so the cast throws if the first item is any other type.
            GetValidatedEditorInput_GetEntity_AcadLWPoly(PromtPt, ref ss);

            string lineType = ((AutoCAD.AcadLWPolyline)ss.Item(0)).Linetype;
            double lineTypeScale = ((AutoCAD.AcadLWPolyline)ss.Item(0)).LinetypeScale;
            int color = (int)((AutoCAD.AcadLWPolyline)ss.Item(0)).TrueColor.ColorIndex;
            // Because ss is passed by ref, setting it to null also clears the caller's variable,
            // and that null is what the method returns.
            ss = null;

            gpCode = new short[6];
            dataValue = new object[6];

            // Codes and values are paired by index: 8 is the layer, 6 the linetype, 48 the
            // linetype scale, 62 the colour and 0 the type name.
            gpCode[0] = 8;
            dataValue[0] = "";
            gpCode[1] = 6;
            dataValue[1] = lineType;
            gpCode[2] = 48;
            dataValue[2] = lineTypeScale;
            gpCode[3] = 62;
            dataValue[3] = color;
            gpCode[4] = 0;
            dataValue[4] = ObjName;

            return ss;
        }

        /// <summary>
        /// Finds the shoulder break points for one station. For each horizontal rotated dimension
        /// inside the block's bounding box, it looks for an arc whose chord is crossed by the
        /// vertical line down from one of the dimension's extension points. It stores the nearest
        /// such point per side in SBPdata under Station_LEFT or Station_RIGHT, and marks every
        /// candidate with a DBPoint on layer SBP.
        /// </summary>
        private static void ShoulderBreakPoints(string Station, string rotdDimLayer, string crustObjsLayer, Autodesk.AutoCAD.DatabaseServices.Database acCurDb, ref Dictionary<string, double[]> SBPdata, AutoCAD.AcadEntity AEblock, double[] centPt, out Autodesk.AutoCAD.DatabaseServices.BlockTable acBlkTbl, out Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec)
        {
            int indx = 0;
            string[] gpCode = { "DIMENSION" };

            object minPoint = null;
            object maxPoint = null;

            double[] extMin = null;
            double[] extMax = null;

            // GetBoundingBox returns the lower-left and upper-right corners as variant double
            // arrays; only X and Y are kept, giving a window in the Z = 0 plane.
            AEblock.GetBoundingBox(out minPoint, out maxPoint);

            extMin = (double[])minPoint;
            extMax = (double[])maxPoint;

            Autodesk.AutoCAD.Geometry.Point3d pt1 = new Autodesk.AutoCAD.Geometry.Point3d(extMin[0], extMin[1], 0.0);
            Autodesk.AutoCAD.Geometry.Point3d pt2 = new Autodesk.AutoCAD.Geometry.Point3d(extMax[0], extMax[1], 0.0);

            Autodesk.AutoCAD.EditorInput.SelectionSet ss1 = null;
            Autodesk.AutoCAD.EditorInput.SelectionSet ss2 = null;

            // ss1 holds dimensions on rotdDimLayer and ss2 holds arcs on crustObjsLayer, both
            // limited to that window; gpCode is reused for the second type name.
            ss1 = ManagedCode.FilterSelectionSet(pt1, pt2, rotdDimLayer, gpCode);

            gpCode = new string[] { "ARC" };

            ss2 = ManagedCode.FilterSelectionSet(pt1, pt2, crustObjsLayer, gpCode);

            double[] IntersectPt = new double[3];

            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                // acBlkTbl and acBlkTblRec are out parameters, so the caller receives the block
                // table and model space opened in this transaction.
                acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTable;
                acBlkTblRec = acTrans.GetObject(acBlkTbl[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                Autodesk.AutoCAD.Geometry.Point3d ptINS = new Autodesk.AutoCAD.Geometry.Point3d();

                foreach (Autodesk.AutoCAD.EditorInput.SelectedObject itmSelect in ss1)
                {
                    // Rotated and aligned dimensions share the DXF name DIMENSION, so the class
                    // name check keeps only rotated ones.
                    if (itmSelect.ObjectId.ObjectClass.DxfName == "DIMENSION" && itmSelect.ObjectId.ObjectClass.Name == "AcDbRotatedDimension")
                    {
                        Autodesk.AutoCAD.DatabaseServices.RotatedDimension RotDimObj = (Autodesk.AutoCAD.DatabaseServices.RotatedDimension)acTrans.GetObject(itmSelect.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                        // Resetting per dimension stops a hit from one dimension carrying over to
                        // the next; after the arc loop IntersectPt is non-null only if a break
                        // happened, because a loop that runs out ends on a null result.
                        IntersectPt = null;

                        //Rotation related to X Axis either Zero_Deg or 180_Deg only
                        //Dimension lines Should be HORIZONTAL only
                        if ((RotDimObj.Rotation == 0) || (System.Math.Round(RotDimObj.Rotation, 2) == 3.14))
                        {
                            // Rotation 0 must match exactly, while a 180° dimension passes because
                            // π rounds to 3.14. tmpIntersectPt is shared by all arcs, so it ends
                            // up holding the midpoint of the last arc examined.
                            double[] tmpIntersectPt = new double[3];

                            foreach (Autodesk.AutoCAD.EditorInput.SelectedObject itmSelect1 in ss2)
                            {
                                Autodesk.AutoCAD.DatabaseServices.Arc ArcObj = (Autodesk.AutoCAD.DatabaseServices.Arc)acTrans.GetObject(itmSelect1.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                                //Mid-Pt of the ARC
                                double xAxis3 = ArcObj.Center.X + ArcObj.Radius * System.Math.Cos((ArcObj.TotalAngle / 2) + ArcObj.StartAngle);
                                // For example, centre (0,0), radius 10, start angle 0 and total
                                // angle π give a mid angle of π/2 and a midpoint of (0,10).
                                double yAxis3 = ArcObj.Center.Y + ArcObj.Radius * System.Math.Sin((ArcObj.TotalAngle / 2) + ArcObj.StartAngle);

                                tmpIntersectPt[0] = xAxis3; tmpIntersectPt[1] = yAxis3; tmpIntersectPt[2] = 0.0;

                                //Find if the vertical lines through the extension line points intersect the chord of the ARC!
                                IntersectPt = TerrainLib.MathFunctions.GetIntersectPointTwoLines2D(new double[] { RotDimObj.XLine1Point.X, RotDimObj.XLine1Point.Y }, new double[] { RotDimObj.XLine1Point.X, -2147483647 }, new double[] { ArcObj.StartPoint.X, ArcObj.StartPoint.Y }, new double[] { ArcObj.EndPoint.X, ArcObj.EndPoint.Y }, false);

                                if (IntersectPt != null)
                                {
                                    // The first extension point whose vertical crosses this arc's
                                    // chord becomes the candidate, and the break keeps
                                    // tmpIntersectPt on that arc.
                                    ptINS = RotDimObj.XLine1Point;
                                    break;
                                }

                                // The second point of each test line sits at y = -2147483647, so
                                // the line runs straight down from the extension point;
                                // XLine2Point is tried only when XLine1Point misses this arc.
                                IntersectPt = TerrainLib.MathFunctions.GetIntersectPointTwoLines2D(new double[] { RotDimObj.XLine2Point.X, RotDimObj.XLine2Point.Y }, new double[] { RotDimObj.XLine2Point.X, -2147483647 }, new double[] { ArcObj.StartPoint.X, ArcObj.StartPoint.Y }, new double[] { ArcObj.EndPoint.X, ArcObj.EndPoint.Y }, false);

                                if (IntersectPt != null)
                                {
                                    ptINS = RotDimObj.XLine2Point;
                                    break;
                                }


                            }

                            if (IntersectPt != null)
                            {
                                // Every candidate is marked on layer SBP before the midpoint test
                                // below, so some marks may not end up in SBPdata.
                                using (Autodesk.AutoCAD.DatabaseServices.DBPoint ptobj = new Autodesk.AutoCAD.DatabaseServices.DBPoint(ptINS))
                                {
                                    acBlkTblRec.AppendEntity(ptobj);

                                    ptobj.Layer = "SBP";
                                    acTrans.AddNewlyCreatedDBObject(ptobj, true);
                                }

                                {

                                    //Intersect Min Pts
                                    if (System.Math.Round(tmpIntersectPt[0], 1) == System.Math.Round(ptINS.X, 1))
                                    {
                                        // A candidate is recorded only when its X equals the arc
                                        // midpoint's X to one decimal; for example, 12.34 and
                                        // 12.31 both round to 12.3. Since IntersectPt lies on the
                                        // candidate's vertical, comparing its X with centPt[0]
                                        // decides the side.
                                        if (centPt[0] > IntersectPt[0])
                                        {
                                            //EleLeftCrst >>> BreakOut
                                            if (SBPdata.ContainsKey(Station.ToString() + "_LEFT"))
                                            {
                                                // An existing entry is replaced only when the new
                                                // candidate is closer to the arc midpoint; for
                                                // example, a stored point 3 away is replaced by a
                                                // new one 1 away. After all dimensions, each side
                                                // therefore holds the nearest point found.
                                                if (TerrainLib.MathFunctions.GetDistTwoPts2D(tmpIntersectPt, SBPdata[Station.ToString() + "_LEFT"]) > TerrainLib.MathFunctions.GetDistTwoPts2D(tmpIntersectPt, new double[] { ptINS.X, ptINS.Y, ptINS.Z }))
                                                {
                                                    SBPdata[Station.ToString() + "_LEFT"] = new double[] { ptINS.X, ptINS.Y, ptINS.Z };
                                                }
                                            }
                                            else
                                            {
                                                SBPdata.Add(Station.ToString() + "_LEFT", new double[] { ptINS.X, ptINS.Y, ptINS.Z });
                                            }

                                        }
                                        else
                                        {
                                            //EleRightCrst >>> BreakOut
                                            if (SBPdata.ContainsKey(Station.ToString() + "_RIGHT"))
                                            {
                                                // The right side follows the same
                                                // nearest-to-midpoint rule under the Station_RIGHT
                                                // key.
                                                if (TerrainLib.MathFunctions.GetDistTwoPts2D(tmpIntersectPt, SBPdata[Station.ToString() + "_RIGHT"]) > TerrainLib.MathFunctions.GetDistTwoPts2D(tmpIntersectPt, new double[] { ptINS.X, ptINS.Y, ptINS.Z }))
                                                {
                                                    SBPdata[Station.ToString() + "_RIGHT"] = new double[] { ptINS.X, ptINS.Y, ptINS.Z };
                                                }
                                            }
                                            else
                                            {
                                                SBPdata.Add(Station + "_RIGHT", new double[] { ptINS.X, ptINS.Y, ptINS.Z });
                                            }

                                        }
                                    }

                                }
                            }
                        }
                    }
                }

                // Commit keeps the SBP marker points added to model space.
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Repeats the pick until the user selects a rotated dimension that
        /// QuickFilterRotatedDimension accepts or chooses to stop, then returns the picked entity
        /// or null.
        /// </summary>
        private object GetValidatedEditorInput_GetEntity_RotatedDimension(object prompt, ref AutoCAD.AcadSelectionSet sst)
        {
            bool contIF = true;
            object entity;

            object ent = null;

            do
            {
                try
                {
                    // contIF is cleared before each attempt so that any exception leaves the loop
                    // running; it is set again only after the pick, the cast and the filter call
                    // all succeed.
                    contIF = false;
                    ThisDrawing.Utility.GetEntity(out ent, out entity, prompt);
                    // The cast to AcadDimRotated throws for any other entity type, which sends a
                    // wrong pick into the catch; sst is passed on by ref to the filter.
                    QuickFilterRotatedDimension((AutoCAD.AcadDimRotated)ent, ref sst);
                    contIF = true;
                }
                catch
                {
                    // Any exception from the pick, the cast or the filter lands here; No returns
                    // null at once, while Yes repeats the pick because contIF is still false.
                    if (System.Windows.Forms.MessageBox.Show("Selected object is not DESIRED object. Choose correct one!\nClick YES to continue or NO to QUIT program!", "", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                    {
                        return null;
                    }
                }

            } while (contIF == false);

            // ent is the accepted dimension; the pick point held in entity is not returned.
            return ent;
        }
        #endregion

    }
}

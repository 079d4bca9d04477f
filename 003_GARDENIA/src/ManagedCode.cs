using System;
using System.Collections.Generic;
using System.Drawing;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using System.Xml.Linq;
using AutoCAD;
using GARDENIA.BIM;

using System.Reflection;
namespace GARDENIA
{
    /// <summary>
    /// Demonstration class
    /// </summary>
    public sealed class ManagedCode
    {
        /// <summary>
        /// Ids appended to the database while BoundaryCommandLine runs its command are gathered
        /// here by Database_ObjectAppended. The list is cleared at the start of each run, so it
        /// only holds objects from the latest run.
        /// </summary>
        private static ObjectIdCollection collection = new ObjectIdCollection();
        /// <summary>
        /// Holds the CMDNAMES value read just before the boundary command is sent. IsCommandActive
        /// compares against it.
        /// </summary>
        private static string commandName = "";

        // Add a point
        public static void AddPoint(Document acDoc, Database acCurDb, Transaction acTrans, Point3d point3d)
        {
            // With Pdmode and Pdsize both 0, the drawing's point style is reset to those values.
            AddPoint(acDoc, acCurDb, acTrans, point3d, 0, 0);
        }
        public static void AddPoint(Document acDoc, Database acCurDb, Transaction acTrans, Point3d[] point3d)
        {
            AddPoint(acDoc, acCurDb, acTrans, point3d, 0, 0);
        }
        public static void AddPoint(Document acDoc, Database acCurDb, Transaction acTrans, List<Point3d > point3d)
        {
            AddPoint(acDoc, acCurDb, acTrans, point3d.ToArray(), 0, 0);
        }
        public static void AddPoint(Document acDoc, Database acCurDb, Transaction acTrans, List<Point3d> point3d,int Pdmode,int Pdsize)
        {
            AddPoint(acDoc, acCurDb, acTrans, point3d.ToArray(), Pdmode, Pdsize);
        }
        /// <summary>
        /// Points go into model space using the caller's transaction. Nothing is committed here, so
        /// the caller must commit.
        /// </summary>
        public static void AddPoint(Document acDoc, Database acCurDb, Transaction acTrans, Point3d point3d , int Pdmode, int Pdsize)
        {
            // Open Model space Blocktable for read
            BlockTable acBlkTbl;
            acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
           
            // Open the Block table record Model space for write
            BlockTableRecord acBlkTblRec;
            acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                            OpenMode.ForWrite) as BlockTableRecord;
       
            // Disposing the managed wrapper is fine once AddNewlyCreatedDBObject has handed the
            // point to the database.
            using (DBPoint acPoint = new DBPoint(point3d))
            {
                // Add the new object to the block table record and the transaction
                acBlkTblRec.AppendEntity(acPoint);
                acTrans.AddNewlyCreatedDBObject(acPoint, true);

            }
            // Pdmode and Pdsize are database-wide settings. Changing them restyles every point in
            // the drawing, not just the new one.
            acCurDb.Pdmode = Pdmode;
            acCurDb.Pdsize = Pdsize;
        }

        /// <summary>
        /// The same as the single-point overload, but it appends one DBPoint for each array
        /// element. An empty array adds no points but still sets Pdmode and Pdsize.
        /// </summary>
        public static void AddPoint(Document acDoc, Database acCurDb, Transaction acTrans, Point3d[] point3d, int Pdmode, int Pdsize)
        {
            // Open Model space Blocktable for read
            BlockTable acBlkTbl;
            acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;

            // Open the Block table record Model space for write
            BlockTableRecord acBlkTblRec;
            acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                            OpenMode.ForWrite) as BlockTableRecord;

            foreach (Point3d pt in point3d)
            {
                using (DBPoint acPoint = new DBPoint(pt))
                {
                    // Add the new object to the block table record and the transaction
                    acBlkTblRec.AppendEntity(acPoint);
                    acTrans.AddNewlyCreatedDBObject(acPoint, true);

                }
            }

            acCurDb.Pdmode = Pdmode;
            acCurDb.Pdsize = Pdsize;
        }


        /// <summary>
        /// Every vertex gets a bulge of 0, so all segments are straight. For example, 6 coordinates
        /// give 3 vertices and 3 zero bulges. The result is the COM wrapper of the new polyline.
        /// </summary>
        public static AcadLWPolyline AddPolyLine2d(double[] Coords2d)
        {
            double[] bulges = new double[Coords2d.Length / 2];
            Polyline acPoly = AddPolyLine2d(Coords2d, bulges);

            return (AcadLWPolyline)acPoly.AcadObject;

        }
        /// <summary>
        /// Coords2d holds x,y pairs, so its length must be even. Bulge needs at least
        /// Coords2d.Length / 2 entries, one for each vertex. This overload opens and commits its
        /// own transaction on the active document.
        /// </summary>
        public static Polyline AddPolyLine2d(double[] Coords2d, double[] Bulge)
        {
            Polyline acPoly = new Polyline();
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            using (Transaction acTrans = acDoc.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl;
                acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId,
                                                OpenMode.ForRead) as BlockTable;
                // Open the Block table record Model space for write
                BlockTableRecord acBlkTblRec;
                acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                OpenMode.ForWrite) as BlockTableRecord;

                for (int i = 0; i < Coords2d.Length; i += 2)
                {
                    // Vertex i/2 is built from coordinates i and i+1.
                    acPoly.AddVertexAt(i / 2, new Point2d(Coords2d[i], Coords2d[i + 1]), Bulge[i / 2], 0, 0);
                }
                // Closing the polyline adds a segment from the last vertex back to the first. That
                // segment uses the last vertex's bulge.
                acPoly.Closed = true;
                // Add the new object to the block table record and the transaction
                acBlkTblRec.AppendEntity(acPoly);
                acTrans.AddNewlyCreatedDBObject(acPoly, true);
                acTrans.Commit();


            }

            // The polyline has already been committed. The returned object is the
            // database-resident entity.
            return acPoly;
        }

        // Inserting a Block example
        [CommandMethod("InsertingABlock")]
        public void InsertingABlock()
        {
            InsertingABlock(Application.DocumentManager.MdiActiveDocument.Editor.GetString("\nBlock name: ").StringResult);
        }

        public void InsertingABlock(string BlockName)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;

            // Start a transaction
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                // Open the Block table for read
                BlockTable acBlkTbl;
                acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId,
                                             OpenMode.ForRead) as BlockTable;

                // Check if the block named BlockName is present in the block table or not
                ObjectId blkRecId = ObjectId.Null;
                // A new definition (a circle of radius 2 at the origin) is created only when no
                // block with this name exists. An existing definition is reused as-is, whatever it
                // contains.
                if (!acBlkTbl.Has(BlockName))
                {
                    // If the block table record does not exist then create one 
                    using (BlockTableRecord acBlkTblRec = new BlockTableRecord())
                    {
                        acBlkTblRec.Name = BlockName;
                        // Set the insertion point for the block
                        acBlkTblRec.Origin = new Point3d(0, 0, 0);
                        using (Circle acCirRed = new Circle())
                        {
                            // Set the center of the circle
                            acCirRed.Center = new Point3d(0, 0, 0);
                            // Set the radius of the circle
                            acCirRed.Radius = 2;
                            // Add the new object to the block definition
                            acBlkTblRec.AppendEntity(acCirRed);
                            // Add the block definition to the drawing and the transaction
                            acBlkTbl.UpgradeOpen();
                            acBlkTbl.Add(acBlkTblRec);
                            acTrans.AddNewlyCreatedDBObject(acBlkTblRec, true);
                        }
                        // Get the ObjectId of the block defintion created
                        blkRecId = acBlkTblRec.Id;
                    }
                }
                else
                {
                    // If the block table record for the block exists the open it
                    blkRecId = acBlkTbl[BlockName];
                }
                

                if (blkRecId != ObjectId.Null)
                {
                    // Create and initialize a new BlockReference object
                    using (BlockReference acBlkRef = new BlockReference(new Point3d(0, 0, 0), blkRecId))
                    {
                        // Open the currentSpace BlockTableRecord for append operation
                        BlockTableRecord acBlkTblRec;
                        // The reference goes into the current space, which may be paper space, not
                        // necessarily model space.
                        acBlkTblRec = acTrans.GetObject(acCurDb.CurrentSpaceId,
                                                        OpenMode.ForWrite) as BlockTableRecord;

                        // Add the block reference to the modelspace
                        acBlkTblRec.AppendEntity(acBlkRef);
                        acTrans.AddNewlyCreatedDBObject(acBlkRef, true);
                    }
                }
                // Save the changes and dispose of the transaction
                acTrans.Commit();
            }
        }

        // Filtering: selection sets and iterators
        [CommandMethod("FilterSelectionSet")]
        public static void FilterSelectionSet()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Point3d first = ed.GetPoint("\nFirst corner: ").Value, other = ed.GetPoint("\nOther corner: ").Value;
            FilterSelectionSet(new Point3dCollection { first, first, other }, "*", ed.GetString("\nObject types (comma separated): ").StringResult.Split(','));
        }

        public static SelectionSet FilterSelectionSet(Point3dCollection p3D, string LName, string[] OName  )
        {
            Editor acCurEd = Application.DocumentManager.MdiActiveDocument.Editor;
            Document acCurDoc = Application.DocumentManager.MdiActiveDocument;
            // Build a filter list so that only
            // the given object types on any layer are selected
            TypedValue[] acTypValAr = new TypedValue[OName.Length + 3];
            // The layer value "*" matches objects on any layer.
            acTypValAr.SetValue(new TypedValue((int)DxfCode.LayerName, "*"), 0);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "<Or"), 1);
            int n = 0;
            for (; n < OName.Length; n++)
            {
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, OName[n]), n + 2);
            }
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "Or>"), OName.Length + 2);

            // Assign the filter criteria to a SelectionFilter object
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            // Request for objects to be selected in the drawing area
            Point3d pt1 = p3D[0];
            // p3D is treated as a rectangle's corners. Entries 0 and 2 are used as opposite
            // corners, so the collection needs at least 3 points.
            Point3d pt2 = p3D[2];

            PromptSelectionResult acSSPrompt = acCurEd.SelectWindow(pt1, pt2, acSelFtr);

            // If the prompt status is OK, objects were selected

            SelectionSet acSSet = null;

            // Any status other than OK, including an empty selection, leaves acSSet null. Callers
            // must handle a null result.
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                acSSet = acSSPrompt.Value;
                Application.ShowAlertDialog("Number of objects selected: " +
                                            acSSet.Count.ToString());

            }
            else
            {
                Application.ShowAlertDialog("Number of objects selected: 0");
            }
            // Open the current database for read
            Database acCurDb = Application.DocumentManager.MdiActiveDocument.Database;
            // The transaction is only used while the DXF class names are listed, and it is never
            // committed.
            Transaction acTrans = acCurDb.TransactionManager.StartTransaction();

            using (acTrans)
            {
                n = 0;
                if (acSSet != null)
                {
                    foreach (SelectedObject acSSObj in acSSet)
                    {
                        acCurDoc.Editor.WriteMessage("\n" + acSSObj.ObjectId.ObjectClass.DxfName);
                     
                        n++;
                    }
                }

            }
            // Return the selection set
            return acSSet;
        }

        /// <summary>
        /// Selection is by window, so only objects lying fully inside LL..UR are taken. They must
        /// also be on layer LName and match one of the types in OName.
        /// </summary>
        public static SelectionSet FilterSelectionSet(Point3d LL, Point3d UR, string LName, string[] OName)
        {
            Editor acCurEd = Application.DocumentManager.MdiActiveDocument.Editor;
            // Build a filter list so that only
            // entities on the specified layer are selected
            TypedValue[] acTypValAr = new TypedValue[OName.Length + 3];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.LayerName, LName), 0);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "<Or"), 1);
            int n = 0;
            for (; n < OName.Length; n++)
            {
                acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, OName[n]), n + 2);
            }
            acTypValAr.SetValue(new TypedValue((int)DxfCode.Operator, "Or>"), OName.Length + 2);

            // Assign the filter criteria to a SelectionFilter object
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            // Request for objects to be selected in the drawing area

            PromptSelectionResult acSSPrompt = acCurEd.SelectWindow(LL, UR, acSelFtr);
            // If the prompt status is OK, objects were selected
            SelectionSet acSSet = null;

            if (acSSPrompt.Status == PromptStatus.OK)
            {
                acSSet = acSSPrompt.Value;
            }
            else
            {
                Application.ShowAlertDialog("Number of objects selected: 0");
            }

            return acSSet;
        }

        /// <summary>
        /// The layer OR group and the type OR group sit at the top level and are ANDed. An object
        /// must match one layer and one type. Crossing selection also takes objects that only touch
        /// the window.
        /// </summary>
        public static SelectionSet FilterSelectionSet(Point3d LL, Point3d UR, List<string> LNames, string[] OName)
        {
            Editor acCurEd = Application.DocumentManager.MdiActiveDocument.Editor;
            // Build a filter list so that only
            // entities on the specified layer are selected
            List <TypedValue> acTypVals = new List < TypedValue >();
            acTypVals.Add(new TypedValue((int)DxfCode.Operator, "<Or"));
            foreach (string LName in LNames )
            { 
            acTypVals.Add(new TypedValue((int)DxfCode.LayerName, LName));
            }
            acTypVals.Add(new TypedValue((int)DxfCode.Operator, "Or>"));

            acTypVals.Add(new TypedValue((int)DxfCode.Operator, "<Or"));
            int n = 0;
            for (; n < OName.Length; n++)
            {
                acTypVals.Add(new TypedValue((int)DxfCode.Start, OName[n]));
            }
            acTypVals.Add(new TypedValue((int)DxfCode.Operator, "Or>"));
            // Assign the filter criteria to a SelectionFilter object
            SelectionFilter acSelFtr = new SelectionFilter(acTypVals.ToArray());
            // Request for objects to be selected in the drawing area

            PromptSelectionResult acSSPrompt = acCurEd.SelectCrossingWindow(LL, UR, acSelFtr);
            // If the prompt status is OK, objects were selected
            SelectionSet acSSet = null;

            if (acSSPrompt.Status == PromptStatus.OK)
            {
                acSSet = acSSPrompt.Value;
            }
            else
            {
                Application.ShowAlertDialog("Number of objects selected: 0");
            }
            return acSSet;
        }

        /// <summary>
        /// This uses the same filter as the window overload, but selects with a crossing polygon
        /// instead.
        /// </summary>
        public static SelectionSet FilterSelectionSet(Point3dCollection polygon, List<string> LNames, string[] OName)
        {
            Editor acCurEd = Application.DocumentManager.MdiActiveDocument.Editor;
            // Build a filter list so that only
            // entities on the specified layer are selected
            List<TypedValue> acTypVals = new List<TypedValue>();
            acTypVals.Add(new TypedValue((int)DxfCode.Operator, "<Or"));
            foreach (string LName in LNames)
            {
                acTypVals.Add(new TypedValue((int)DxfCode.LayerName, LName));
            }
            acTypVals.Add(new TypedValue((int)DxfCode.Operator, "Or>"));

            acTypVals.Add(new TypedValue((int)DxfCode.Operator, "<Or"));
            int n = 0;
            for (; n < OName.Length; n++)
            {
                acTypVals.Add(new TypedValue((int)DxfCode.Start, OName[n]));
            }
            acTypVals.Add(new TypedValue((int)DxfCode.Operator, "Or>"));
            // Assign the filter criteria to a SelectionFilter object
            SelectionFilter acSelFtr = new SelectionFilter(acTypVals.ToArray());
            // Request for objects to be selected in the drawing area

            PromptSelectionResult acSSPrompt = acCurEd.SelectCrossingPolygon(polygon, acSelFtr);
            // If the prompt status is OK, objects were selected
            SelectionSet acSSet = null;

            if (acSSPrompt.Status == PromptStatus.OK)
            {
                acSSet = acSSPrompt.Value;
            }
            else
            {
                Application.ShowAlertDialog("Number of objects selected: 0");
            }
            return acSSet;
        }

        /// <summary>
        /// dxfCodes and dxfObjs are paired by index. dxfCodes must have at least as many entries as
        /// dxfObjs. The whole drawing is searched.
        /// </summary>
        public static SelectionSet FilterSelectionSet(int[] dxfCodes, Object[] dxfObjs)
        {
            // Get the current document editor
            Editor acCurEd = Application.DocumentManager.MdiActiveDocument.Editor;
            // Build a filter list from the given DXF codes and values
            TypedValue[] acTypValAr = new TypedValue[dxfObjs.Length];
            int n=0;
            for (; n < dxfObjs.Length; n++)
            {
                acTypValAr.SetValue(new TypedValue(dxfCodes[n], dxfObjs[n]), n);
            }
            
            // Assign the filter criteria to a SelectionFilter object
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            PromptSelectionResult acSSPrompt = acCurEd.SelectAll(acSelFtr);
            SelectionSet acSSet = null;
            // If the prompt status is OK, objects were selected
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                acSSet = acSSPrompt.Value;
            }
            else
            {
                Application.ShowAlertDialog("Number of objects selected: 0");
            }
            return acSSet;

        }


        /// <summary>
        /// This matches objects whose xdata carries both the given application name and the given
        /// string.
        /// </summary>
        public static SelectionSet FilterSelectionSet(string appName, string localName)
        {
            // Get the current document editor
            Editor acCurEd = Application.DocumentManager.MdiActiveDocument.Editor;
            // Build a filter list so that only
            // entities with the given xdata are selected
            TypedValue[] acTypValAr = new TypedValue[2];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.ExtendedDataRegAppName, appName), 0);
            acTypValAr.SetValue(new TypedValue((int)DxfCode.ExtendedDataAsciiString, localName), 1);
 
            // Assign the filter criteria to a SelectionFilter object
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            PromptSelectionResult acSSPrompt = acCurEd.SelectAll(acSelFtr);
            SelectionSet acSSet = null;
            // If the prompt status is OK, objects were selected
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                acSSet = acSSPrompt.Value;
            }
            else
            {
                Application.ShowAlertDialog("Number of objects selected: 0");
            }
            return acSSet ;

        }
        
        #region ViewXDATA
        // Attach xdata to the selected objects
        [CommandMethod("AttachXDataToSelectionSetObjects")]
        public void AttachXDataToSelectionSetObjects()
        {
            Database acCurDb = Application.DocumentManager.MdiActiveDocument.Database;
            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Application.DocumentManager.MdiActiveDocument;

            string sAppName = "MY_APP";
            string sXDataStr = "This is some xdata";

            // Start a transaction
            Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
            using (acTrans)
            {
                // Request for objects to be selected in the drawing area
                PromptSelectionResult acSSPrompt = acDoc.Editor.GetSelection();
                // If the prompt status is OK, objects were selected
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    // Set new app id RegAppTable record for xdata ...
                    RegAppTable acRegAppTbl;
                    acRegAppTbl = acTrans.GetObject(acCurDb.RegAppTableId,
                                                    OpenMode.ForRead) as RegAppTable;
                    // The application name must be registered in the RegApp table before xdata
                    // that references it can be attached.
                    if (acRegAppTbl.Has(sAppName) == false)
                    {
                        using (RegAppTableRecord acRegAppTblRec = new RegAppTableRecord())
                        {
                            acRegAppTblRec.Name = sAppName;
                            acRegAppTbl.UpgradeOpen();
                            acRegAppTbl.Add(acRegAppTblRec);
                            acTrans.AddNewlyCreatedDBObject(acRegAppTblRec, true);
                        }
                    }
                    // Define the xdata to add to the group entities ...
                    using (ResultBuffer rb = new ResultBuffer())
                    {
                        // Add the first value, the AppID
                        rb.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, sAppName));
                        // Add the second value, the string
                        rb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, sXDataStr));
                        // Apply the xdata to the selected objects ...
                        SelectionSet acSSet = acSSPrompt.Value;
                        foreach (SelectedObject acSSObj in acSSet)
                        {
                            Entity ent = acTrans.GetObject(acSSObj.ObjectId, OpenMode.ForWrite) as Entity;
                            // The same result buffer is assigned to every selected entity. This
                            // replaces any xdata each entity already has under this application
                            // name.
                            ent.XData = rb;
                        }
                    }
                }
                // This commits even when the selection was cancelled. In that case nothing has
                // changed.
                acTrans.Commit();
            }
        }

        // View the xdata you applied to any selected entities
        [CommandMethod("ViewXData")]
        public void ViewXData()
        {
            Database acCurDb = Application.DocumentManager.MdiActiveDocument.Database;
            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Application.DocumentManager.MdiActiveDocument;

            string sAppName = "MY_APP";
            string sXDataStr = "";

            // Start a transaction
            Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
            using (acTrans)
            {
                // Request for objects to be selected in the drawing area
                PromptSelectionResult acSSPrompt = acDoc.Editor.GetSelection();
                // If the prompt status is OK, objects were selected
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet acSSet = acSSPrompt.Value;

                    foreach (SelectedObject acSSObj in acSSet)
                    {
                        Entity ent = acTrans.GetObject(acSSObj.ObjectId, OpenMode.ForRead) as Entity;

                        // A null result means the entity has no xdata for this application.
                        ResultBuffer rb = ent.GetXDataForApplication(sAppName);

                        if (rb != null)
                        {
                            foreach (TypedValue tpval in rb)
                            {
                                // Each entry is written as "TypeCode:Value" on its own line. For
                                // example, "1001:MY_APP".
                                sXDataStr += "\n" + tpval.TypeCode.ToString() + ":" + tpval.Value;
                            }
                        }
                        else
                            sXDataStr = "NONE";

                        Application.ShowAlertDialog(sAppName + " xdata on " +
                                                    ent.GetType().ToString() + ":\n" + sXDataStr);

                        // The text is reset so that each entity's alert shows only its own xdata.
                        sXDataStr = "";
                    }
                }
                // Just aborts the current transaction without an error
                acTrans.Abort();
            }
        }
        #endregion ViewXDATA

       

        [CommandMethod("QH")]
        public void QueryHatchOrigin()
        {

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            try
            {
                PromptEntityResult per = ed.GetEntity("\nSelect hatch object: ");
                // Returns without a message if the pick is cancelled or fails.
                if (per.Status != PromptStatus.OK)
                    return;

                Transaction tr = doc.TransactionManager.StartTransaction();
                using (tr)
                {
                    DBObject obj = tr.GetObject(per.ObjectId, OpenMode.ForRead);
                    Hatch acHatch = obj as Hatch;
 
                    if (acHatch != null)
                    {
                        ed.WriteMessage("\nHatch origin: " + acHatch.Origin);
                    }

                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are reported on the command line instead of being raised.
                ed.WriteMessage("Exception: " + ex);
            }
        }
      

        #region Cancellation
        private static bool IsCommandActive()
        {
            string isCmdActive = (string)Application.GetSystemVariable("CMDNAMES");

            // The result is true when CMDNAMES no longer matches the snapshot, which means a
            // different command is still running. The comparison ignores case.
            if (String.Compare(commandName, isCmdActive, true) != 0)
                return true;
            else return false;
        }

        #endregion Cancellation
        [CommandMethod("BoundaryCommandLine", CommandFlags.UsePickSet)]
        public static void BoundaryCommandLine()
        {

            Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;


               PromptPointOptions promptOptions1 =
              new PromptPointOptions("Pick a point");
            PromptPointResult promptResult1 =
              ed.GetPoint(promptOptions1);

           if (promptResult1.Status != PromptStatus.OK)
                return;
	        AcadLWPolyline acPoly=null;
            double xleft = promptResult1.Value.X ;
            double yleft = promptResult1.Value.Y ;
            // Builds the "x,y" text typed at the boundary prompt, with a decimal point in any
            // culture. For example, a pick at (10.5, 3) gives "10.5,3".
            string leftcorner = xleft.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + yleft.ToString(System.Globalization.CultureInfo.InvariantCulture);

            Database acCurDb = doc.Database;

            collection.Clear();
            commandName = (string)Application.GetSystemVariable("CMDNAMES");
            // The handler is attached before the command is sent so that every object the boundary
            // command creates is recorded. It is detached again before the results are read.
            acCurDb.ObjectAppended += new ObjectEventHandler(Database_ObjectAppended);
            object[] o = new object[1];
            // The trailing spaces act as Enter keys on the command line. The first accepts the
            // picked point and the second ends point picking. For example: "-boundary 10.5,3  ".
            o[0]= ("-boundary " + leftcorner + "  ");
           try
          
         {
           // SendCommand is called late-bound through reflection on the COM drawing object. The
           // command text is passed in the one-element array o.
           MenuCommands.ThisDrawing.GetType().InvokeMember("SendCommand",BindingFlags.InvokeMethod,
          null,
          MenuCommands.ThisDrawing,
          o);   // Press enter
           // A command still running after the boundary text means a further prompt is waiting.
           // That prompt is answered with "Yes" followed by Enter.
           if (IsCommandActive())
           {

               o[0] = ("Yes ");
               MenuCommands.ThisDrawing.GetType().InvokeMember("SendCommand", BindingFlags.InvokeMethod,
              null,
              MenuCommands.ThisDrawing,
              o);   // Press enter
           }
         }
            catch
         {

           // If the first send throws, the same command text in o is sent again once.
           MenuCommands.ThisDrawing.GetType().InvokeMember("SendCommand",BindingFlags.InvokeMethod,
          null,
          MenuCommands.ThisDrawing,
          o);   // Press enter
       
         }
               
           

            // Detached here so that objects created later are not added to collection.
            acCurDb.ObjectAppended -= new ObjectEventHandler(Database_ObjectAppended);
            // The document is locked before the transaction that reads the collected objects.
            Autodesk.AutoCAD.ApplicationServices.DocumentLock loc = doc.LockDocument();
            using (loc)
            {
                Transaction tr = acCurDb.TransactionManager.StartTransaction();
                using (tr)
                {
                    foreach (ObjectId oid in collection)
                    {
                        // Objects created and then erased while the command ran are skipped.
                        if (oid.IsErased)
                            continue;
                        DBObject obj = tr.GetObject(oid, OpenMode.ForRead);

                       
                        if (obj is  Polyline )
                        {
                            Polyline p1 = (Polyline)obj;
                            
                            // Each polyline or region found overwrites acPoly, so only the last
                            // such object is kept.
                            acPoly = (AcadLWPolyline )obj.AcadObject;
                           
                                
                            
                        }
                        else if (obj is  Autodesk.AutoCAD.DatabaseServices.Region )
                        {
                            Autodesk.AutoCAD.DatabaseServices.Region p1 = (Autodesk.AutoCAD.DatabaseServices.Region)obj;
                            
                            acPoly = obj.AcadObject as AcadLWPolyline;


                        }
                        
                    }
                    tr.Commit();

                }
            }
        }

        private static void Database_ObjectAppended(object sender, ObjectEventArgs e)
        {
            // when object added to database collect into the collection
            collection.Add(e.DBObject.ObjectId);
        }

    }
}

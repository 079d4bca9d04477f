/*
 * Provides AutoCAD commands that convert entities on the active layer, move objects into a block,
 * and move block contents onto a single layer. Most commands first call LayerWarning, stopping if
 * it returns false, and BoundaryCheck. They then gather entities with the filter helpers, using
 * DXF group codes such as 0 for entity type, 2 for block name and 8 for layer, and report results
 * in message boxes. The class shares state through ThisDrawing, the Origin array and the
 * LLEFT/URIGHT window corners. It also uses the named selection sets "SSF" and "SSA", which are
 * deleted before being added again. OBJECTS_To_BLOCK builds its block through ModelObjects2Block
 * and then inserts it at the origin. Block_Multi_to_SingleLayer flattens a picked block onto layer
 * "0" and hands nested references to its string overload.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using AutoCAD;
using Microsoft.VisualBasic;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        /// <summary>
        /// Converts lines on the active layer to polylines by calling the argument-less
        /// CONVERT_LINES_TO_POLIES. The local selection set only decides whether to go on and
        /// supplies the reported count. That set holds both Line and LWPolyline objects, so the
        /// count includes polylines that were already in it.
        /// </summary>
        [CommandMethod("Lines_to_PLs_Few")]
        public void Lines_to_PLs_Few()
        {
            // SUBROUTINE USED: LayerWarning(), BoundaryCheck(), CONVERT_LINES_TO_POLIES(), FilterObjectsOnScreenTwoObjTypes()
            AcadSelectionSet acadSelectionSet1 = default(AcadSelectionSet);

            // Here BoundaryCheck runs before LayerWarning, so it still runs even when the layer
            // warning cancels the command.
            BoundaryCheck();
            if (!LayerWarning())
            {
                return;
            }
            string[] Object1 = new string[] { "Line", "LWPolyline" };
            FilterObjectsOnScreenTwoObjTypes(ref acadSelectionSet1, ThisDrawing.ActiveLayer.Name, Object1);
            // An empty selection stops the command with a message before any conversion is
            // attempted.
            if (acadSelectionSet1.Count == 0)
            {
                MessageBox.Show("No Lines exist in this " + ThisDrawing.ActiveLayer.Name + " active LAYER");
                return;
            }
            CONVERT_LINES_TO_POLIES();
            MessageBox.Show(acadSelectionSet1.Count + " lines are converted to Polylines");
        }

        /// <summary>
        /// Takes every lightweight polyline on the active layer and explodes it into its separate
        /// segments, then deletes the source polyline. It returns silently when there are none.
        /// </summary>
        [CommandMethod("Convert_LINES_TO_PLINES")]
        public void Convert_LINES_TO_PLINES()
        {
            // SUBROUTINE USED: LayerWarning(), BoundaryCheck()
            AcadSelectionSet acadSelectionSet1 = default(AcadSelectionSet);
            AutoCAD.AcadLWPolyline LWP = null;

            if (!LayerWarning())
            {
                return;
            }
            BoundaryCheck();
            QuickFilter1("LWPolyline", System.Convert.ToString(ThisDrawing.ActiveLayer.Name), ref acadSelectionSet1);
            if (acadSelectionSet1.Count == 0)
            {
                return;
            }
            foreach (AutoCAD.AcadLWPolyline LWP2 in acadSelectionSet1)
            {
                LWP = LWP2;
                // Explode is called before Delete, so the segment objects exist before the
                // polyline they came from is removed.
                LWP.Explode();
                LWP.Delete();
            }
        }

        /// <summary>
        /// Replaces each circle on the active layer with a closed two-arc polyline and then erases
        /// the circles. It skips LayerWarning. With no circles the loop is skipped, the message
        /// reports 0 and Erase runs on the empty set.
        /// </summary>
        [CommandMethod("Convert_CIRCLES_TO_POLIES")]
        public void Convert_CIRCLES_TO_POLIES()
        {
            AcadSelectionSet acadSelectionSet1 = default(AcadSelectionSet);
            int i = 0;
            double rad = 0;
            double[] cen = new double[3];
            double[] pts = new double[6];
            AutoCAD.AcadLWPolyline LWP = null;

            BoundaryCheck();
            QuickFilter1("Circle", ThisDrawing.ActiveLayer.Name, ref acadSelectionSet1);
            for (i = 0; i <= acadSelectionSet1.Count - 1; i++)
            {
                cen = (double[])((AutoCAD.AcadCircle)acadSelectionSet1.Item(i)).Center;
                rad = ((AutoCAD.AcadCircle)acadSelectionSet1.Item(i)).Radius;
                // Builds three vertices, top, bottom and top again, on the circle's vertical axis.
                // For example, centre (10,20) and radius 5 give (10,25), (10,15), (10,25), since
                // pts[3] = 25 - 2*5.
                pts[0] = cen[0];
                pts[1] = cen[1] + rad;
                pts[2] = cen[0];
                pts[3] = pts[1] - 2 * rad;
                pts[4] = cen[0];
                pts[5] = pts[1];
                LWP = ThisDrawing.ModelSpace.AddLightWeightPolyline(pts);
                // A bulge of 1 makes a segment a half circle, so the first two segments together
                // trace the whole circle.
                LWP.SetBulge(0, 1);
                LWP.SetBulge(1, 1);
                LWP.Closed = true;
            }
            ThisDrawing.Application.Update();
            MessageBox.Show(acadSelectionSet1.Count + ": circles converted to POLYLINES.");
            // The circles are erased only after the count has been shown, because the message
            // reads Count from this same set.
            acadSelectionSet1.Erase();
        }

        [CommandMethod("ELLIPSE_To_CIRCLES")]
        public void ELLIPSE_To_CIRCLES()
        {
            // SUBROUTINE USED: LayerWarning(), BoundaryCheck(), CONVERT_Ellipse_TO_Circles(), FilterObjectsSingleWindow1()
            short[] Object_Value = new short[2];
            object[] Data_Value = new object[2];
            AcadSelectionSet acadSelectionSet1 = default(AcadSelectionSet);

            if (!LayerWarning())
            {
                return;
            }
            BoundaryCheck();
            // Filter pairs: group code 8 matches the active layer name and group code 0 matches
            // the ELLIPSE entity type.
            Object_Value[0] = 8;
            Data_Value[0] = ThisDrawing.ActiveLayer.Name;
            Object_Value[1] = 0;
            Data_Value[1] = "ELLIPSE";
            FilterObjectsSingleWindow1(ref acadSelectionSet1, Object_Value, Data_Value);
            if (acadSelectionSet1.Count == 0)
            {
                MessageBox.Show("No Ellipse(s) exist in this " + ThisDrawing.ActiveLayer.Name + " active LAYER");
                return;
            }
            CONVERT_Ellipse_TO_Circles(ref acadSelectionSet1);
            MessageBox.Show(acadSelectionSet1.Count + " Ellipses are converted to Circles");
        }

        /// <summary>
        /// Rebuilds rotated dimensions on the active layer as aligned dimensions. The rotated
        /// dimensions are restyled, moved to "TempLayer" and exploded. Each LINE this leaves on
        /// TempLayer is then replaced by an aligned dimension drawn between its end points on the
        /// original layer.
        /// </summary>
        [CommandMethod("Convert_Dimensions_Rotated_TO_Aligned")]
        public void Convert_Dimensions_Rotated_TO_Aligned()
        {
            AcadSelectionSet acadSelectionSet1 = default(AcadSelectionSet);
            AcadSelectionSet acadSelectionSet2 = default(AcadSelectionSet);
            AutoCAD.AcadDimRotated DR = null;
            int i = 0;
            int dimCount = 0;

            if (!LayerWarning())
            {
                return;
            }
            BoundaryCheck();
            string Lay = ThisDrawing.ActiveLayer.Name;
            short[] TypeArray = new short[] { 8, 0 };
            object[] DataArray = new object[] { Lay, "DIMENSION" };
            FilterOnScreen1(ref acadSelectionSet1, TypeArray, DataArray);
            if (acadSelectionSet1.Count == 0)
            {
                return;
            }
            // SelectionSets.Add fails if a set with the same name already exists, so any earlier
            // "SSF" is deleted first. The empty catch covers the case where none exists.
            try
            {
                ((AcadSelectionSet)ThisDrawing.SelectionSets.Item("SSF")).Delete();
            }
            catch { };
            acadSelectionSet2 = ThisDrawing.SelectionSets.Add("SSF");
            List<AutoCAD.AcadDimRotated> dimList = new List<AutoCAD.AcadDimRotated>();
            for (i = 0; i <= acadSelectionSet1.Count - 1; i++)
            {
                // Only objects of type AcDbRotatedDimension are collected; other dimension kinds
                // in the selection are left as they are.
                if (((AutoCAD.AcadEntity)acadSelectionSet1.Item(i)).ObjectName == "AcDbRotatedDimension")
                {
                    DR = (AutoCAD.AcadDimRotated)acadSelectionSet1.Item(i);
                    DR.TextInside = false;
                    DR.Arrowhead1Type = AutoCAD.AcDimArrowheadType.acArrowDot;
                    DR.Arrowhead2Type = AutoCAD.AcDimArrowheadType.acArrowDot;
                    DR.ArrowheadSize = 0;
                    DR.DimensionLineExtend = 0;
                    DR.DimLineInside = true;
                    DR.ExtensionLineExtend = 0;
                    DR.ForceLineInside = true;
                    DR.HorizontalTextPosition = AutoCAD.AcDimHorizontalJustification.acOverFirstExtension;
                    DR.VerticalTextPosition = AutoCAD.AcDimVerticalJustification.acOutside;
                    DR.ExtLineFixedLen = 0;
                    // Both extension lines are suppressed, so exploding the dimension yields fewer
                    // line pieces besides the dimension line.
                    DR.ExtLine1Suppress = true;
                    DR.ExtLine2Suppress = true;
                    DR.ExtensionLineOffset = 0;
                    DR.ExtLineFixedLenSuppress = false;
                    dimList.Add(DR);
                    dimCount++;
                }
            }
            // If no rotated dimensions were found, the command returns before TempLayer is
            // created.
            if (dimCount == 0)
            {
                return;
            }
            CreateLayer("TempLayer", Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255), "CONTINUOUS");
            for (i = 0; i < dimList.Count; i++)
            {
                dimList[i].Layer = "TempLayer";
            }
            // Refills the first set with the dimensions now on TempLayer, just before the Explode
            // command that works on the previous selection ("_P").
            QuickFilter1("DIMENSION", "TempLayer", ref acadSelectionSet1);
            ThisDrawing.SendCommand("Explode _P  ");
            AcadSelectionSet ss2 = default(AcadSelectionSet);
            ThisDrawing.Application.ZoomAll();
            // ZoomAll runs before the LINE filter, the same order BlockToSingleLayer uses before
            // its window selection.
            QuickFilter1("LINE", "TempLayer", ref ss2);
            if (ss2.Count == 0)
            {
                return;
            }
            double[] point1 = null;
            double[] point2 = null;
            double[] midpoint = new double[3];
            AutoCAD.AcadDimAligned DimAligned = null;
            // Each line's midpoint becomes the dimension-line location. For a line from (0,0) to
            // (1000,0) that is (500,0), and z stays 0 from the new array. Other exploded pieces on
            // TempLayer are not touched by this loop.
            for (i = 0; i <= ss2.Count - 1; i++)
            {
                point1 = (double[])((AutoCAD.AcadLine)ss2.Item(i)).StartPoint;
                point2 = (double[])((AutoCAD.AcadLine)ss2.Item(i)).EndPoint;
                midpoint[0] = (point1[0] + point2[0]) / 2;
                midpoint[1] = (point1[1] + point2[1]) / 2;
                DimAligned = ThisDrawing.ModelSpace.AddDimAligned(point1, point2, midpoint);
                DimAligned.TextHeight = 180;
                DimAligned.TolerancePrecision = AutoCAD.AcDimPrecision.acDimPrecisionTwo;
                DimAligned.Layer = Lay;
                DimAligned.Arrowhead1Type = AutoCAD.AcDimArrowheadType.acArrowDot;
                DimAligned.ArrowheadSize = 10;
                // Each source line is deleted once its aligned dimension has been created from its
                // end points.
                ss2.Item(i).Delete();
            }
        }

        [CommandMethod("OBJECTS_To_BLOCK")]
        public void OBJECTS_To_BLOCK()
        {
            // Copy the object(s) to a block and then reference it on the model space on same layer
            AcadSelectionSet acadSelectionSet1 = default(AcadSelectionSet);
            // InsPoint is then pointed at Origin, which is reset to (0,0,0), so the block
            // reference goes in at the origin with scale 1 and rotation 0.
            double[] InsPoint = { 0, 0, 0 };
            double Scale = 1;
            double xRot = 0;
            string BlockName = "";
            AutoCAD.AcadBlockReference BlockRef = null;

            Origin[0] = 0;
            Origin[1] = 0;
            Origin[2] = 0;

            InsPoint = Origin;
            if (!LayerWarning())
            {
                return;
            }
            BoundaryCheck();
            // The "*" type filter takes every entity on the active layer.
            QuickFilter1("*", ThisDrawing.ActiveLayer.Name, ref acadSelectionSet1);
            // Each layer gets one block, named after the layer with "+Block" appended; running the
            // command again on the same layer reuses that name.
            BlockName = ThisDrawing.ActiveLayer.Name + "+Block";
            // Delete throws when the block is still referenced; the catch records that failed
            // delete, and the check below acts on it.
            AutoCAD.AcadBlock oldBlock = null;
            // Item throws when no block has this name; the catch leaves oldBlock null, so nothing
            // is deleted.
            try { oldBlock = (AutoCAD.AcadBlock)ThisDrawing.Blocks.Item(BlockName); } catch { }
            bool deleteFailed = false;
            if (oldBlock != null) { try { oldBlock.Delete(); } catch { deleteFailed = true; } }
            // When this branch runs, the old block and its references are removed (the first
            // reference exploded back into objects) and the block is made again from the layer.
            if (deleteFailed) //if it already existed
            {
                BlockReferencesDelete(BlockName);
                Block_Objects_Delete(BlockName);
                Block_Delete(BlockName);
                // The layer is selected again after the clean-up helpers run, so the new block is
                // built from the objects now on the layer.
                QuickFilter1("*", ThisDrawing.ActiveLayer.Name, ref acadSelectionSet1);
                ModelObjects2Block(ref acadSelectionSet1, BlockName);
            }
            else
            {
                ModelObjects2Block(ref acadSelectionSet1, BlockName);
            }
            BlockRef = ThisDrawing.ModelSpace.InsertBlock(InsPoint, BlockName, Scale, Scale, Scale, xRot);
        }

        /// <summary>
        /// Creates a block whose base point is the origin and copies into it the geometry of each
        /// supported entity in the set. The optional erase prompt is shown once, before the loop.
        /// The block is returned. Blocks.Add fails on an existing name, which is why
        /// OBJECTS_To_BLOCK removes the old block first.
        /// </summary>
        public AutoCAD.AcadBlock ModelObjects2Block(ref AcadSelectionSet ss, string BlockName)
        {
            // Copy Model Space Objects in Selection Set to a Block and Block Reference in Block Collection
            // The block is purpose based created and stored within the drawing
            object InsPoint;
            bool EraseOriginalObjectsFlag = false;

            Origin[0] = 0;
            Origin[1] = 0;
            Origin[2] = 0;
            InsPoint = Origin;
            // Create a Block of the selected objects
            AutoCAD.AcadBlock Blk = ThisDrawing.Blocks.Add(InsPoint, BlockName);

            if (MessageBox.Show("Click YES to ERASE original OBJECTS", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                EraseOriginalObjectsFlag = true;
            }
            // Go through the selection set, creating new objects in the block....
            foreach (AutoCAD.AcadEntity Ent in ss)
            {
                // Only the defining values are copied. Circles keep centre and radius, polylines
                // their Coordinates (no bulges, widths or closed flag), text its string, position
                // and height, MText its position, width and string, and lines their end points.
                if (Ent.ObjectName == "AcDbCircle")
                {
                    AutoCAD.AcadCircle Circle = Blk.AddCircle(((AutoCAD.AcadCircle)Ent).Center, ((AutoCAD.AcadCircle)Ent).Radius);
                }
                else if (Ent.ObjectName == "AcDbPolyline")
                {
                    AutoCAD.AcadLWPolyline LWPolyline = Blk.AddLightWeightPolyline(((AutoCAD.AcadLWPolyline)Ent).Coordinates);
                }
                else if (Ent.ObjectName == "AcDbText")
                {
                    AutoCAD.AcadText Text = Blk.AddText(((AutoCAD.AcadText)Ent).TextString, ((AutoCAD.AcadText)Ent).InsertionPoint, ((AutoCAD.AcadText)Ent).Height);
                }
                else if (Ent.ObjectName == "AcDbMText")
                {
                    AutoCAD.AcadMText MText = Blk.AddMText(((AutoCAD.AcadMText)Ent).InsertionPoint, ((AutoCAD.AcadMText)Ent).Width, ((AutoCAD.AcadMText)Ent).TextString);
                }
                else if (Ent.ObjectName == "AcDbLine")
                {
                    AutoCAD.AcadLine Line = Blk.AddLine(((AutoCAD.AcadLine)Ent).StartPoint, ((AutoCAD.AcadLine)Ent).EndPoint);
                }
                else if (Ent.ObjectName == "AcDbBlockReference")
                {
                    // Nested references are inserted at their original insertion point with scale
                    // 1 and rotation 0, whatever scale and rotation the source had.
                    AutoCAD.AcadBlockReference InsertBlk = Blk.InsertBlock(((AutoCAD.AcadBlockReference)Ent).InsertionPoint, ((AutoCAD.AcadBlockReference)Ent).Name, 1, 1, 1, 0);
                }
                else if (EraseOriginalObjectsFlag) { Ent.Delete(); }
                if (EraseOriginalObjectsFlag)
                {
                    try { Ent.Delete(); } catch { };
                }
            }
            return Blk;
        }

        /// <summary>
        /// For every block reference in the drawing, moves all entities of its block definition to
        /// the active layer. Layers are unlocked and thawed first so the entities can be edited.
        /// ByLayer colours are fixed to the old layer's colour so they keep their look. The user is
        /// then asked whether to move this reference, and after that all matching references, to
        /// the active layer.
        /// </summary>
        [CommandMethod("BlockToSingleLayer")]
        public void BlockToSingleLayer()
        {
            string blkName = "";
            string toLayer = ThisDrawing.ActiveLayer.Name;
            AcadSelectionSet acadSelectionSet1 = default(AcadSelectionSet);

            // Group code 0 "INSERT" on any layer ("*") selects every block reference.
            QuickFilter3("INSERT", "*", ref acadSelectionSet1);
            for (int i = 0; i < acadSelectionSet1.Count; i++)
            {
                blkName = ((AutoCAD.AcadBlockReference)acadSelectionSet1.Item(i)).Name;
                // The definition is shared, so changing its entities affects every reference to
                // it. A block referenced several times has its definition processed once per
                // reference.
                foreach (AutoCAD.AcadEntity Ent in ((AutoCAD.AcadBlock)ThisDrawing.Blocks.Item(blkName)))
                {
                    if (((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Lock == true)
                    {
                        ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Lock = false;
                    }
                    if (((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Freeze == true)
                    {
                        ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Freeze = false;
                    }
                    // The colour is copied from the entity's current layer before its layer is
                    // changed; once moved, ByLayer would show the new layer's colour.
                    if (Ent.TrueColor.ColorMethod == AutoCAD.AcColorMethod.acColorMethodByLayer)
                    {
                        Ent.TrueColor = ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).TrueColor;
                    }
                    Ent.Layer = toLayer;
                }
                if (MessageBox.Show("The objects in the block = " + blkName.ToString() + " have been shifted to layer = " + toLayer + "!" +
                    "\nThe Block is found INSERTED in Layer = " + acadSelectionSet1.Item(i).Layer + "" +
                    "\nDo you wish to shift the INSERT to the CURRENT LAYER?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // The reference's original layer is saved before it is moved, so the
                    // drawing-wide filter below finds the other references still on that layer.
                    string Lay = acadSelectionSet1.Item(i).Layer;
                    acadSelectionSet1.Item(i).Layer = toLayer;
                    if (MessageBox.Show("Only the selected INSERT has been shifted to layer = " + toLayer + "!" +
                    "\nDo you wish to shift ALL the INSERTs in the DRAWING to the CURRENT LAYER?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        // The three filter pairs are: code 0 entity type INSERT, code 2 the same
                        // block name, and code 8 the saved original layer.
                        short[] TypeArray = new short[3];
                        object[] DataArray = new object[3];
                        TypeArray[0] = 0;
                        DataArray[0] = "INSERT";
                        TypeArray[1] = 2;
                        DataArray[1] = blkName;
                        TypeArray[2] = 8;
                        DataArray[2] = Lay;
                        AcadSelectionSet acadSelectionSet2 = null;

                        try { ((AcadSelectionSet)ThisDrawing.SelectionSets.Item("SSA")).Delete(); } catch { };
                        ThisDrawing.Application.ZoomAll();
                        acadSelectionSet2 = ThisDrawing.SelectionSets.Add("SSA");
                        // The window runs from LLEFT to URIGHT, selected after ZoomAll, and only
                        // matches that fall inside it are moved.
                        acadSelectionSet2.Select(AutoCAD.AcSelect.acSelectionSetWindow, LLEFT, URIGHT, TypeArray, DataArray);
                        foreach (AutoCAD.AcadBlockReference Ent in acadSelectionSet2)
                        {
                            Ent.Layer = toLayer;
                        }
                    }
                }
            }
            // The count reported is the number of block references processed, not the number of
            // entities moved.
            MessageBox.Show(acadSelectionSet1.Count + " objects are pushed to " + ThisDrawing.ActiveLayer.Name);
            ThisDrawing.Application.Update();
            ThisDrawing.Regen(AutoCAD.AcRegenType.acAllViewports);
        }

        /// <summary>
        /// Asks the user to pick a block reference and returns if none is picked. For each entity
        /// in its definition, the ByLayer colour, linetype, lineweight and plot style are replaced
        /// with the current layer's values. The old layer name is stored in XData, and the entity
        /// is moved to layer "0". Nested block references go to the string overload, which goes one
        /// level deeper without recursing further.
        /// </summary>
        [CommandMethod("Block_Multi_to_SingleLayer")]
        public void Block_Multi_to_SingleLayer()
        {
            AutoCAD.AcadBlockReference blkRef = GetValidatedEditorInput_GetEntity_AcadBlockRef("Pick Block Reference!");
            if (blkRef is null) return;
            foreach (AutoCAD.AcadEntity Ent in ((AutoCAD.AcadBlock)ThisDrawing.Blocks.Item(blkRef.Name)))
            {
                {
                    if (((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Lock == true)
                    {
                        ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Lock = false;
                    }
                    if (((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Freeze == true)
                    {
                        ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Freeze = false;
                    }
                    // All the ByLayer values are resolved before the move to "0"; afterwards they
                    // would come from layer "0".
                    if (Ent.TrueColor.ColorMethod == AutoCAD.AcColorMethod.acColorMethodByLayer)
                    {
                        Ent.TrueColor = ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).TrueColor;
                    }
                    if (Ent.Linetype == "ByLayer") Ent.Linetype = ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Linetype;
                    if ((int)Ent.Lineweight == (int)AutoCAD.AcLineWeight.acLnWtByLayer) Ent.Lineweight = ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Lineweight;
                    if (Ent.PlotStyleName == "ByLayer") Ent.PlotStyleName = ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).PlotStyleName;
                    var Values = new object[] { "AECCUTFILL_BlocksManaged", "TitleBlock", Ent.Layer.ToString() };
                    // XData group codes: 1001 is the application name, 1000 a string and 1003 a
                    // layer name, here the entity's layer before it is moved.
                    var Types = new short[] { 1001, 1000, 1003, };
                    Ent.SetXData(Types, Values);
                    Ent.Layer = "0";
                    if (Ent.ObjectName == "AcDbBlockReference")
                    {
                        // The nested reference itself has already been moved to "0"; the overload
                        // then processes the entities inside its definition.
                        Block_Multi_to_SingleLayer(((AutoCAD.AcadBlockReference)Ent).Name);
                    }
                }
            }
            ThisDrawing.Application.Update();
            ThisDrawing.Regen(AutoCAD.AcRegenType.acAllViewports);
            MessageBox.Show("Done!");
        }
        /// <summary>
        /// Applies the same unlock, thaw, property-fixing, XData and move-to-"0" steps to each
        /// entity of the named block definition. Block references met here are not processed
        /// further.
        /// </summary>
        public void Block_Multi_to_SingleLayer(string blockName)
        {
            foreach (AutoCAD.AcadEntity Ent in ((AutoCAD.AcadBlock)ThisDrawing.Blocks.Item(blockName)))
            {
                {
                    if (((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Lock == true)
                    {
                        ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Lock = false;
                    }
                    if (((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Freeze == true)
                    {
                        ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Freeze = false;
                    }
                    if (Ent.TrueColor.ColorMethod == AutoCAD.AcColorMethod.acColorMethodByLayer)
                    {
                        Ent.TrueColor = ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).TrueColor;
                    }
                    if (Ent.Linetype == "ByLayer") Ent.Linetype = ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Linetype;
                    if ((int)Ent.Lineweight == (int)AutoCAD.AcLineWeight.acLnWtByLayer) Ent.Lineweight = ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).Lineweight;
                    if (Ent.PlotStyleName == "ByLayer") Ent.PlotStyleName = ((AutoCAD.AcadLayer)ThisDrawing.Layers.Item(Ent.Layer)).PlotStyleName;
                    var Values = new object[] { "AECCUTFILL_BlocksManaged", "TitleBlock", Ent.Layer.ToString() };
                    var Types = new short[] { 1001, 1000, 1003, };
                    Ent.SetXData(Types, Values);
                    Ent.Layer = "0";
                }
            }
        }

    }
}

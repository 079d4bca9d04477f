/*
 * Builds two pull-down menus in the AutoCAD menu bar through COM automation, and provides helpers
 * that fill named selection sets filtered by layer and entity type. LoadBIM subscribes the
 * document handlers and then calls GARDENIA_BIM. GARDENIA_BIM stores the COM application and
 * active drawing in the shared fields objACAD and ThisDrawing, then rebuilds each menu through
 * InsertMenuBar. InsertMenuBar hands back an empty popup, so running the command again does not
 * duplicate items. The filter helpers read ThisDrawing, so GARDENIA_BIM must have set it before
 * any of them runs.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        /// <summary>
        /// Typing BIM at the command line runs this method, so the menus can be rebuilt at any
        /// time.
        /// </summary>
        [CommandMethod("BIM")]
        public void LoadBIM()
        {
            var dm = Application.DocumentManager;
            // Each handler is removed before it is added, so repeated BIM runs leave exactly one
            // subscription per event. Removing a handler that was never added does nothing in
            // .NET.
            dm.DocumentActivated -= acDocMgr_DocumentActivated_BIM;
            dm.DocumentDestroyed -= acDocMgr_DocumentDestroyed_BIM;
            dm.DocumentActivated += acDocMgr_DocumentActivated_BIM;
            dm.DocumentDestroyed += acDocMgr_DocumentDestroyed_BIM;
            GARDENIA_BIM();
        }

        public void GARDENIA_BIM()
        {
            // The COM application goes into the field objACAD, which InsertMenuBar later uses to
            // reach the menu bar.
            objACAD = (AcadApplication)Application.AcadApplication;
            // ActiveDocument throws when no drawing is open. In that case ThisDrawing is cleared
            // and no menus are built.
            try
            {
                ThisDrawing = (AcadDocument)objACAD.ActiveDocument;
            }
            catch
            {
                ThisDrawing = null;
                return;
            }
            CreateErrorLogFile();
            try
            {
                // Loading a linetype that is already present throws. The empty catch lets menu
                // setup carry on in that case.
                ThisDrawing.Linetypes.Load("CENTER", "acad.lin");
            }
            catch { }
            // Both menus are attached to the first loaded menu group, at index 0.
            AcadMenuGroup currMenuGroup = objACAD.MenuGroups.Item(0);
            AcadPopupMenus menuCollection = objACAD.MenuGroups.Item(0).Menus;
            AcadPopupMenu newMenu;
            // The returned popup is empty, either newly added or cleared, so newMenu.Count + 1
            // starts appending from the top.
            newMenu = InsertMenuBar("AEC_&BIM", currMenuGroup, menuCollection);
            // Passing Count + 1 appends the item at the end. The trailing space in the macro acts
            // as Enter, so a click runs the command at once. HelpString is the status-bar prompt.
            newMenu.AddMenuItem(newMenu.Count + 1, "Take PLAN Snap", "TAKE_SNAP ").HelpString =
            "To create a new drawing with objects from a defined BOUNDARY. Objects are scaled and SAVED with prefix AEC_ at current drawing path.";
            newMenu.AddMenuItem(newMenu.Count + 1, "Clean &Drawing", "CLEAN_DRAWING ").HelpString = "Removes all external references, stamps and sets the drawing to WCS at top view.";

            // AddSubMenu returns the child popup, and the following items are added to that child
            // rather than to newMenu.
            AcadPopupMenu newMenu1 = newMenu.AddSubMenu(newMenu.Count + 1, "Layer &Manager");

            // The position comes from the parent menu's count, which is past the end of this
            // submenu, so each item is appended after the ones already added.
            newMenu1.AddMenuItem(newMenu.Count + 1, "Set &Current", "LAYER_SET_CURRENT ").HelpString = "Sets choosen object layer as current layer.";
            newMenu1.AddMenuItem(newMenu.Count + 1, "&Merge Layers", "LAYERS_MERGE_TWO ").HelpString = "Merges two layers by pushing objects to the second layer and purging the first layer.";
            newMenu1.AddMenuItem(newMenu.Count + 1, "&Delete Layers", "LAYERS_DELETE ").HelpString = "Deletes a selected layer and purges the drawing.";
            // This item goes on the top-level menu, between the Layer Manager and Erase Unwanted
            // submenus.
            newMenu.AddMenuItem(newMenu.Count + 1, "Re&Assign Layers", "SWAP_LAYERS ").HelpString = "Segregates selected type of objects from chosen source layer to indicated target layer.";

            AcadPopupMenu newMenu2 = newMenu.AddSubMenu(newMenu.Count + 1, "&Erase Unwanted");
            newMenu2.AddMenuItem(newMenu.Count + 1, "TINY Objects", "DELETE_TINY_OBJs ").HelpString = "TINY Objects with specified user input Length or Area are deleted from Current layer";
            newMenu2.AddMenuItem(newMenu.Count + 1, "Open Polylines", "EraseUnclosedPolies ").HelpString = "Open Polyline Objects are ERASED from Current layer";
            newMenu2.AddMenuItem(newMenu.Count + 1, "Over Kill All", "OKill ").HelpString = "Removes duplicating lines, polylines and circle geometry that are unneeded in the drawing.";

            AcadPopupMenu newMenu3 = newMenu.AddSubMenu(newMenu.Count + 1, "&Convert Objects");
            newMenu3.AddMenuItem(newMenu.Count + 1, "&Arcs/Lines to PLs", "All_to_PLs ").HelpString =
            "Converts all Polylines, Lines, and Arcs to simple Polylines from the Current LAYER.";
            newMenu3.AddMenuItem(newMenu.Count + 1, "Lines to &Plines", "Lines_to_PLs ").HelpString = "Converts ALL LINES to POLYLINES and closes them if they have area more than 0.00";
            newMenu3.AddMenuItem(newMenu.Count + 1, "&Selected to PLs", "Lines_to_PLs_Few ").HelpString =
            "Converts Selected LINES/Polylines to POLYLINES and closes them if they have area more than 0.00";
            newMenu3.AddMenuItem(newMenu.Count + 1, "Plines to &Lines", "Convert_LINES_TO_PLINES ").HelpString =
            "Converts all Polylines to simple LINES from the Current LAYER.";
            newMenu3.AddMenuItem(newMenu.Count + 1, "&Circles to Plines", "Convert_CIRCLES_TO_POLIES ").HelpString = "Converts all CIRCLES to POLYLINES to handle them as Polylines.";
            newMenu3.AddMenuItem(newMenu.Count + 1, "&Ellipse to Circles", "ELLIPSE_To_CIRCLES ").HelpString =
            "Converts all ELLIPSES to CIRCLES as normally ELLIPSES are not used in building columns construction.";
            newMenu3.AddMenuItem(newMenu.Count + 1, "&Dim_ROTD to Dim_ALIGN", "Convert_Dimensions_Rotated_TO_Aligned ").HelpString =
            "Converts all Rotated Dimension Objects to ALIGNED DIMENSION OBJECTS To Handle Rebar generation ranges.";

            // The separator divides the cleanup and conversion entries from the block and group
            // tools below it.
            AcadPopupMenuItem sep1 = newMenu.AddSeparator("__________");

            AcadPopupMenu newMenu4 = newMenu.AddSubMenu(newMenu.Count + 1, "Manage &Blocks");
            newMenu4.AddMenuItem(newMenu.Count + 1, "Convert to Curr Lyr", "OBJECTS_To_BLOCK ").HelpString =
            "Pushes all OLD unformatted Objects to a BLOCK with Name attached with the Current LAYER NAME.";
            newMenu4.AddMenuItem(newMenu.Count + 1, "Pull to Curr Layer", "BlockToSingleLayer ").HelpString =
            "To Change LAYER of all objects to CURRENT LAYER in MODEL SPACE to further process.";
            newMenu4.AddMenuItem(newMenu.Count + 1, "INSERT to Curr Layer", "BlockINSERT_ToCurrentLayer ").HelpString =
            "Converts Every nested Object LAYER of a selected Block in to one single CURRENT LAYER.";
            newMenu4.AddMenuItem(newMenu.Count + 1, "Explode_Blocks", "ExplodeAllBlocks ").HelpString = "Explodes all Blocks References and Erase blocks making your drawing interactive to the Program";

            AcadPopupMenu newMenu6 = newMenu.AddSubMenu(newMenu.Count + 1, "&Group Objects");
            newMenu6.AddMenuItem(newMenu.Count + 1, "Create", "GROUP_OBJECTS ").HelpString = "To CREATE GROUPS of closed Polylines / Circles to assign properties from text files / data";
            newMenu6.AddMenuItem(newMenu.Count + 1, "Delete", "DELETE_GROUPED_OBJECTS ").HelpString = "To DELETE UNWANTED Groups and Objects associated with the Group!";
            // Ungroup runs the host's own UNGROUP, which removes the picked groups and keeps their objects.
            newMenu6.AddMenuItem(newMenu.Count + 1, "Ungroup", "UNGROUP ").HelpString = "To UNGROUP selected Group and Objects associated with the Group!";
            sep1 = newMenu.AddSeparator("__________");

            AcadPopupMenu newMenu7 = newMenu.AddSubMenu(newMenu.Count + 1, "Ref &X Lines Thru");
            newMenu7.AddMenuItem(newMenu.Count + 1, "&Centroid Closed PLs", "RX_LINES_THRU_CENTROIDS ").HelpString =
            "Draws CONSTRUCTION LINES along centroid of all Closed Polylines to make drafting simpler, faster and easier.";
            newMenu7.AddMenuItem(newMenu.Count + 1, "Auto Paired Lines", "RX_LINES_THRU_PAIRED_LINES ").HelpString =
            "To identify PAIRED LINES with specified GAP and draws a center-line passing though middle of these PAIRED LINES";
            newMenu7.AddMenuItem(newMenu.Count + 1, "Selected Pair Lines", "RX_LINES_THRU_PAIRED_LINES_SELECTED ").HelpString =
            "To identify PAIRED LINES with specified GAP and draws a center-line passing though middle of these PAIRED LINES";

            AcadPopupMenu newMenu8 = newMenu.AddSubMenu(newMenu.Count + 1, "&Close Kill");
            newMenu8.AddMenuItem(newMenu.Count + 1, "Proximity &Lines", "CLOSE_KILL_Lines ").HelpString = "Removes LINES that are closer than the specified user input distance.";
            newMenu8.AddMenuItem(newMenu.Count + 1, "Proximity &X-Lines", "CLOSE_KILL_XLines ").HelpString =
            "Removes CONSTRUCTION LINES that are closer than the specified user input distance.";

            AcadPopupMenu newMenu9 = newMenu.AddSubMenu(newMenu.Count + 1, "&Center Lines");
            newMenu9.AddMenuItem(newMenu.Count + 1, "Trim RX to Outer PL", "Trim_RX_to_OPL ").HelpString =
            "To create Center lines Along CONSTRUCTION LINES trimmed to selected Outer Polyline.";
            newMenu9.AddMenuItem(newMenu.Count + 1, "Trim Ls to Inner PLs", "Trim_Ls_to_IPLs ").HelpString = "To TRIM Center lines between the touching Polylines / Columns.";
            newMenu9.AddMenuItem(newMenu.Count + 1, "Copy to Curr Layer", "COPY_CLs_To_CLAYER ").HelpString =
            "To Copy Center LINES From ANOTHER SOURCE LAYER to the CURRENT LAYER. Simplifies faster work.";

            sep1 = newMenu.AddSeparator("__________");

            AcadPopupMenu newMenuA = newMenu.AddSubMenu(newMenu.Count + 1, "&Rectangles");
            newMenuA.AddMenuItem(newMenu.Count + 1, "From Lines", "RECTANGLES_From_LINES ").HelpString = "To convert the Centre lines to Rectangles for a user input width.";
            newMenuA.AddMenuItem(newMenu.Count + 1, "From Center Lines ", "CLs_TO_RECTANGLES ").HelpString = "To convert the Centre lines to Rectangles for a user input width.";
            newMenuA.AddMenuItem(newMenu.Count + 1, "Text to/from File", "RECTANGLES_From_LINES_File ").HelpString =
            "To convert the Centre lines to Beam Rectangles reading data from a TEXT file with matching Text On the AutoCAD graphic area.";
            newMenuA.AddMenuItem(newMenu.Count + 1, "Arcs to Annulars", "ARCs_TO_RECTANGLES ").HelpString = "To convert Arc Centre lines to Annular to represent Beams / Walls.";

            AcadPopupMenu newMenu10 = newMenu.AddSubMenu(newMenu.Count + 1, "&Text Objects");
            newMenu10.AddMenuItem(newMenu.Count + 1, "&Names To File", "ACAD_TEXT_To_FILE ").HelpString =
            "To write Text with Coords as Object Name from AutoCAD PLAN AREA to a file. The file can be mapped back to Legend setting properties to drawing Objects.";
            newMenu10.AddMenuItem(newMenu.Count + 1, "&Attr_Legend To File", "BLOCK_ATTRIBUTES ").HelpString = "To write Block Attributes to TEXT file. The file can be imported back to create drawing Objects through automation.";
            newMenu10.AddMenuItem(newMenu.Count + 1, "&Text_Legend To File", "TEXT_Tables_To_FILE ").HelpString =
            "To extract simple Legend Text Objects from AutoCAD TEXT area/Tables to a file. The file can be mapped back to link drawing Objects.";

            newMenu.AddMenuItem(newMenu.Count + 1, "Layer &Walk", "LAY_WALK ").HelpString = "Short way to reach Layers to perform FAST DRAFTING.";
            AcadPopupMenu newMenu11 = newMenu.AddSubMenu(newMenu.Count + 1, "Standard Layers");
            newMenu11.AddMenuItem(newMenu.Count + 1, "&Add Layers", "CREATE_LAYERS ").HelpString = "Creates quickly your project mandatory host object layers.";

            AcadPopupMenu newMenu12 = newMenu.AddSubMenu(newMenu.Count + 1, "&Opening Rectangles");
            newMenu12.AddMenuItem(newMenu.Count + 1, "Auto From Blocks", "OPENINGS_FROM_BLOCKs_Auto ").HelpString = "Create OPENING RECTANGLES automatically by reading Opening Block Ref Objects with in nearest WALL Rectangles.";
            newMenu12.AddMenuItem(newMenu.Count + 1, "Manual From Blocks", "OPENINGS_FROM_BLOCKs_Manual ").HelpString =
            "Create OPENING RECTANGLES manually by reading Opening Block Ref Objects with in nearest WALL Rectangles.";

            newMenu.AddMenuItem(newMenu.Count + 1, "&Flooring Boundaries", "FLOORING_PLANS ").HelpString =
            "To create FLOOR Plans reading Text object location with in the limits of Wall / Beam boundaries ";

            // A popup in the group stays hidden until it is placed in the menu bar. Count + 1 puts
            // it after the last menu already there.
            newMenu.InsertInMenuBar(ThisDrawing.Application.MenuBar.Count + 1);

            // The Rebar menu is rebuilt in the same way, in the same menu group.
            newMenu = InsertMenuBar("AEC_&Rebar",currMenuGroup, menuCollection);

            AcadPopupMenu newMenu13 = newMenu.AddSubMenu(newMenu.Count + 1, "&Rebar Objects");

            newMenu13.AddMenuItem(newMenu.Count + 1, "&Single Mat", "RebarOverRange_SingleSet ").HelpString =
            "Draws Rebars from input Bar Polylines, Range as AlignedDimensions and an MText Objects for Dia & Spacing. Condition is that - ONE Rebar Polyline should intersect to ONE Dimension line";

            newMenu13.AddMenuItem(newMenu.Count + 1, "&Multiple Mats", "RebarOverRange_Multiple ").HelpString =
            "Draws Rebars from input Bar Polyline, Range as AlignedDimension and an MText Object for Dia & Spacing. Condition is that - ONE Rebar Polyline should intersect to ONE Dimension line";

            // The BIM menu was inserted just before this, so Rebar lands to its right.
            newMenu.InsertInMenuBar(ThisDrawing.Application.MenuBar.Count + 1);
        }

        /// <summary>
        /// Show opens the form modelessly, so the command returns while the dialog stays open.
        /// </summary>
        [CommandMethod("DimSettings")]
        public void dimSettings()
        {
            AutoDimensions mydialog = new AutoDimensions(0);
            mydialog.Show();
        }

        /// <summary>
        /// Looks up menuName in menuCollection and adds a new popup when no popup has that name.
        /// When the popup exists and has items, it deletes every item and takes the popup off the
        /// menu bar. Either way it returns the popup for the caller to refill and insert again.
        /// </summary>
        private AcadPopupMenu InsertMenuBar(string menuName, AcadMenuGroup currMenuGroup, AcadPopupMenus menuCollection)
        {
            bool foundname = false;
            int removeCount = 0;
            AcadPopupMenu popUp;
            foreach (AcadPopupMenu menu in menuCollection)
            {
                popUp = (AcadPopupMenu)menu;
                if (popUp.Name == menuName)
                {
                    foundname = true;
                    break;
                }
                // The flag is cleared for each non-matching name, but the loop breaks on a match,
                // so it ends true only when some popup has menuName.
                foundname = false;
            }

            if (!foundname)
            {
                popUp = currMenuGroup.Menus.Add(menuName);
            }
            else
            {
                popUp = currMenuGroup.Menus.Item(menuName);
                // An existing popup with no items is returned untouched, and it is not removed
                // from the menu bar.
                if (popUp.Count > 0)
                {
                    // After each delete the remaining items shift down while removeCount rises, so
                    // some items are skipped; once the index passes the end, Item throws and the
                    // catch restarts at 0. For items A,B,C: delete 0 (A) leaves B,C; delete 1 (C)
                    // leaves B; index 2 throws; delete 0 (B) empties the popup.
                    while (popUp.Count > 0)
                    {
                        try
                        {
                            popUp.Item(removeCount).Delete();
                            removeCount += 1;
                        }
                        catch
                        {
                            removeCount = 0;
                        }
                    }
                    // The popup is detached here so that the caller's InsertInMenuBar places it
                    // afresh at the end of the bar.
                    objACAD.MenuBar.Item(menuName).RemoveFromMenuBar();
                }
            }

            return popUp;
        }

        /// <summary>
        /// Copies the construction lines on layer Columns as plain lines on LayerName, cut to the
        /// slab outline. It offsets the slab polyline by 0.05 and intersects each picked xline with
        /// that offset copy. A line is drawn between the first two intersection points, and the
        /// offset copy is deleted at the end. It stops with a message when SlabOuterLineCheck
        /// reports no exterior slab line.
        /// </summary>
        public void CopyRefLineToOthers(string LayerName)
        {
            AcadEntity RefObj = null;
            AcadLWPolyline SlabLine = null;
            bool exterior = false;
            object offSet = null;
            AcadSelectionSet cReflines = null;
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            double[] result;
            double[] p1 = new double[3];
            double[] p2 = new double[3];
            AcadLine cl = null;

            Top_View();
            BoundaryCheck();
            //  First Finding the Slab Boundary to speed up searching reference xlines

            SlabOuterLineCheck(ref SlabLine, ref exterior);

            // The layer is read before the reorientation and written back afterwards, with colour
            // reset to ByLayer. The polyline therefore keeps its layer and takes its colour from
            // it whatever GetPLtoCounterClockwise does.
            string oldlayer = SlabLine.Layer;

            if (exterior)
            {
                GetPLtoCounterClockwise(SlabLine);
                SlabLine.Layer = oldlayer;
                SlabLine.color = ACAD_COLOR.acByLayer;
            }
            else
            {
                MessageBox.Show("No Slab boundary exists. The command terminates!");
                return;
            }
            // Offset returns a variant array of the new entities. Only the first one is used as
            // the cutting outline.
            offSet = SlabLine.Offset(0.05);
            RefObj = (AcadEntity)((object[])offSet)[0];

            // Group code 8 filters on layer name and group code 0 on entity type, so only Xline
            // entities on layer Columns are offered for picking.
            gpCode[0] = 8;
            dataValue[0] = "Columns";
            gpCode[1] = 0;
            dataValue[1] = "Xline";

            FilterOnScreen1(ref cReflines, gpCode, dataValue);

            //  On row basis traverse down in the layer
            int r = 0;
            while (!(r > cReflines.Count - 1))
            {
                result =
                    (double[])
                    RefObj.IntersectWith(cReflines.Item(r), AcExtendOption.acExtendNone);
                // IntersectWith returns consecutive x,y,z triples. The line joins the first triple
                // to the second. For example, {0,5,0, 20,5,0} gives a line from (0,5,0) to
                // (20,5,0), and any later points are not used.
                if (result.Length - 1 > 1)
                {
                    p1[0] = Convert.ToDouble(result[0]);
                    p1[1] = Convert.ToDouble(result[1]);
                    p1[2] = result[2];
                    p2[0] = Convert.ToDouble(result[3]);
                    p2[1] = Convert.ToDouble(result[4]);
                    p2[2] = result[5];
                    cl = ThisDrawing.ModelSpace.AddLine(p1, p2);
                    cl.Layer = LayerName;
                }
                r++;
            }

            // The offset outline exists only to cut the xlines, so it is erased once every line is
            // drawn.
            RefObj.Delete();
            MessageBox.Show("Reference Lines are copied to <" + LayerName + "> CENTER LINES and trimmed to OUTER SLAB LIMITS. Use Other MENUs to move and make up the way you require.");
        }

        /// <summary>
        /// Builds the layer and type filter and lets the user pick on screen into the selection set
        /// named SSN.
        /// </summary>
        public void QF_On_Screen(string ObjectName, string LayerName, ref AcadSelectionSet ss, string SSN)
        {
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            gpCode[0] = 8;
            dataValue[0] = LayerName;

            gpCode[1] = 0;
            dataValue[1] = ObjectName;

            FilterOnScreen2(ref ss, SSN, gpCode, dataValue);
        }

        /// <summary>
        /// The filter arrays are held as plain objects because the COM SelectOnScreen call takes
        /// them as variants.
        /// </summary>
        public void FilterOnScreen2(ref AcadSelectionSet ss, string SSN, short[] gpCode, object[] dataValue)
        {
            object groupCode = null;
            object dataValues = null;
            groupCode = gpCode;

            dataValues = dataValue;

            //Delete the old selection set
            try
            {
                // SelectionSets.Add fails when the name already exists, so any earlier set with
                // this name is deleted first. The empty catch covers the case where none exists.
                ThisDrawing.SelectionSets.Item(SSN).Delete();
            }
            catch
            {
            }

            //Create a new selection set
            ss = ThisDrawing.SelectionSets.Add(SSN);

            // dataValue[1] holds the entity type and dataValue[0] the layer, matching the group
            // codes set by the callers.
            MessageBox.Show("Select ON SCREEN objects <" + Convert.ToString(dataValue[1]) + "(s)> from LAYER <" + Convert.ToString(dataValue[0]) + ">");

            //Use SelectOnScreen method to select Objects to the selection set
            ss.SelectOnScreen(groupCode, dataValues);

            //Display the number of objects in the selection set
            MessageBox.Show(ss.Count + " " + Convert.ToString(dataValue[1]) + "(s)found.");
        }

        /// <summary>
        /// Selects entities of type ObjName on layer LayerName that are crossed by the fence
        /// segment from P1 to P2. The two 3D points are flattened into a six-value array. Because
        /// the method is static, ThisDrawing must be a static member shared by all instances.
        /// </summary>
        public static void FilterFence(double[] P1, double[] P2, ref AcadSelectionSet ss, string LayerName, string ObjName)
        {
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            object groupCode = null;
            object dataValues = null;
            double[] allPoints = new double[6];
            allPoints[0] = P1[0];
            allPoints[1] = P1[1];
            allPoints[2] = P1[2];
            allPoints[3] = P2[0];
            allPoints[4] = P2[1];
            allPoints[5] = P2[2];

            gpCode[0] = 8;
            dataValue[0] = LayerName;

            gpCode[1] = 0;
            dataValue[1] = ObjName;
            groupCode = gpCode;

            dataValues = dataValue;

            //Delete the old selection set
            try
            {
                // The set name is always SSC, so each call discards the SSC set from the previous
                // call.
                ThisDrawing.SelectionSets.Item("SSC").Delete();
            }
            catch
            {
            }

            //Create a new selection set
            ss = ThisDrawing.SelectionSets.Add("SSC");

            ss.SelectByPolygon(AcSelect.acSelectionSetFence, allPoints, groupCode, dataValues);
            //Display the number of objects in the selection set
            if (ss.Count == 0)
            {
                // An empty result is only reported. ss is still returned as a valid, empty set.
                MessageBox.Show(Convert.ToString(dataValue[1] + " Objects in the select_entities_Multiple are none."));
            }
        }

        /// <summary>
        /// Checks the boundary, then delegates the windowed selection to FilterObjectsSingleWindow1
        /// with the layer and type filter.
        /// </summary>
        public void QuickFilter1(string ObjectName, string LayerName, ref AcadSelectionSet ss)
        {
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            gpCode[0] = 8;
            dataValue[0] = LayerName;

            gpCode[1] = 0;
            dataValue[1] = ObjectName;

            BoundaryCheck();
            FilterObjectsSingleWindow1(ref ss, gpCode, dataValue);
        }

        /// <summary>
        /// Unlike the other filters, this one does not call BoundaryCheck, and it uses the
        /// selection-set name the caller passes.
        /// </summary>
        public void QuickFilter2(string ObjectName, string LayerName, ref AcadSelectionSet ss, string SSN)
        {
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            gpCode[0] = 8;
            dataValue[0] = LayerName;

            gpCode[1] = 0;
            dataValue[1] = ObjectName;

            FilterObjectsSingleWindow2(ref ss, SSN, gpCode, dataValue);
        }

        /// <summary>
        /// Checks the boundary, then has the user pick on screen through FilterOnScreen1 with the
        /// same layer and type filter.
        /// </summary>
        public void QuickFilter3(string ObjectName, string LayerName, ref AcadSelectionSet ss)
        {
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            gpCode[0] = 8;
            dataValue[0] = LayerName;

            gpCode[1] = 0;
            dataValue[1] = ObjectName;

            BoundaryCheck();
            FilterOnScreen1(ref ss, gpCode, dataValue);
        }
        /// <summary>
        /// Selects with a caller-chosen mode, such as window or crossing, between the corners LLEFT
        /// and URIGHT. It always recreates the set named SSN.
        /// </summary>
        public void QuickFilter1(string ObjectName, string LayerName, ref AcadSelectionSet ss, AcSelect SelectMode)
        {
            short[] gpCode = new short[2];
            object[] dataValue = new object[2];
            gpCode[0] = 8;
            dataValue[0] = LayerName;

            gpCode[1] = 0;
            dataValue[1] = ObjectName;

            //Delete the old selection set
            try
            {
                ThisDrawing.SelectionSets.Item("SSN").Delete();
            }
            catch
            {
            }

            //Create a new selection set
            ss = ThisDrawing.SelectionSets.Add("SSN");

            // The view is zoomed before selecting: to the boundary corners when IsBoundary is set,
            // otherwise to the whole drawing.
            if (IsBoundary)
                ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT);
            else
                ThisDrawing.Application.ZoomAll();

            // When no boundary is set yet, BoundaryCheck runs after ZoomAll and before LLEFT and
            // URIGHT are used as the selection corners.
            if (!IsBoundary)
                BoundaryCheck();

            //objCrossingWindow, acSelectionSetWindow
            ss.Select(SelectMode, LLEFT, URIGHT, gpCode, dataValue);

            // The count is shown only when nothing matched, so the message always reads "0
            // <type>(s)found."
            if (ss.Count == 0)
            {
                MessageBox.Show(ss.Count + " " + Convert.ToString(dataValue[1]) + "(s)found.");
            }
        }
    } //End of class
}

/*
 * Builds the GARDENIA CutFill popup menu in AutoCAD's menu bar through the COM automation
 * interface, then makes sure two per-user XML settings files exist and loads them into class
 * members. CUTFILL first takes the active document, then looks up a layer name with
 * LayerFirstOnRestOff. On that layer it looks for GARDENIA marker points in two ways: through
 * GetXData_CP_CG, and by reading each point's xdata type through GetXDataGARDENIA. The two flags
 * these searches set decide which menu items start enabled. The menu is fully populated before it
 * is inserted into the bar, and the XML files are read only after that, so a run that finds no
 * active document returns before touching either.
 */
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;

using System.Windows.Forms;
using AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        public void CUTFILL()
        {
            // The managed Application.AcadApplication is cast to the COM AcadApplication type and
            // stored in the class member objACAD, which the menu-building code below relies on for
            // MenuGroups.
            objACAD = (AcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;

            // Reading ActiveDocument can throw when no drawing is open. In that case ThisDrawing
            // is cleared and the method returns before the log file, the menu or the XML settings
            // are touched.
            try
            {
                ThisDrawing = objACAD.ActiveDocument;
            }
            catch
            {
                ThisDrawing = null;
                return;
            }

            // The error log is created only once a document is known to exist, so the early return
            // above never creates it.
            CreateErrorLogFile();

            try
            {
                // The CENTER linetype is loaded from the standard acad.lin file. Any error, for
                // example when the linetype is already loaded in this drawing, is swallowed so
                // that the menu is still built.
                ThisDrawing.Linetypes.Load("CENTER", "acad.lin");  // load any necesarry line style
            }
            catch
            {

            }

            /** PROCESSING EXISTING DRAWING **********

             Examine Current Drawing to make out whether the Corridor Design is already in progress or not...
             */

            string CL_Layer = "";
            // CL_Layer is filled through the ref argument. If it stays empty, both marker-point
            // searches below are skipped and both flags stay false, so every item gated on them
            // starts disabled.
            List<double> valsLyrStatus = LayerFirstOnRestOff(ref CL_Layer);

            // pointFound is the gate for most menu items. It becomes true only when GetXData_CP_CG
            // returns a non-null CP for CL_Layer; CG is not checked.
            bool pointFound = false;
            double[] CP, CG;

            // pointFound is always false at this point, so in practice the test depends only on
            // CL_Layer being non-empty.
            if (!pointFound && CL_Layer != "")
            {
                GetXData_CP_CG(CL_Layer, out CP, out CG);
                if (CP != null)
                    pointFound = true;
            }

            // to retrieve xdata for existing CP
            bool pointFound_new = false;  // for new point on circle
            // The class member GridCenterPointLevels is reset to null on every run, whether or not
            // a grid point is later found.
            GridCenterPointLevels = null;
            // pointFound_new is always false here, so this second search runs exactly when a layer
            // name was found.
            if (CL_Layer != "" && !pointFound_new)
            {   // look for new grid point
                // The filter for the selection below is built from the layer-name DXF group code
                // together with CL_Layer.
                short[] codes = new short[] { (short)DxfCode.LayerName };
                object[] info = new object[] { CL_Layer, "Point" };

                // select CP in CL_Layer
                try
                {
                    // Selection set names must be unique within a document, so any "SSP" set left
                    // from an earlier run is deleted first. When none exists, Item throws and the
                    // empty catch lets Add go ahead.
                    ThisDrawing.SelectionSets.Item("SSP").Delete();
                }
                catch
                {
                }
                AcadSelectionSet asPoint = ThisDrawing.SelectionSets.Add("SSP");
                // acSelectionSetAll scans the whole drawing, so the two corner-point arguments are
                // passed as Type.Missing; only the filter narrows the result.
                asPoint.Select(AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, codes, info);

                // read GARDENIA meta data
                string type = "";
                AcadPoint CP_acadPoint = null;
                AcadPoint gridCP = null;

                // Each selected entity is read for its GARDENIA xdata type; when several entities
                // carry the same type, the last one found wins.
                foreach (AcadEntity acadEntity in asPoint)
                {
                    // Each entity's GARDENIA xdata yields a type string and a point. The type
                    // alone decides which of the branches below, if any, applies.
                    GetXDataGARDENIA(acadEntity, out type, out double elev, out double[] pt);

                    if (type == "CP")
                    {
                        // A CP found here overwrites the CP obtained from GetXData_CP_CG, but it
                        // does not change pointFound.
                        CP = pt;
                        CP_acadPoint = (AcadPoint)acadEntity;
                    }
                    if (type == "CG")
                    {
                        CG = pt;
                    }
                    // A "gridCP" entity is only recorded as present; its coordinates are not kept.
                    if (type == "gridCP")
                    {
                        gridCP = (AcadPoint)acadEntity;
                    }
                }
                // pointFound_new, which gates most of the later items, depends only on whether
                // some entity on CL_Layer carries the "gridCP" type.
                if (gridCP != null)
                    pointFound_new = true;
            }

            // Item 0 of the MenuGroups collection is the first loaded menu group, and the new
            // popup is added to its Menus collection.
            AcadMenuGroup objMenuGroup = (AcadMenuGroup)objACAD.MenuGroups.Item((object)0);  // It Looks for ACAD MENU
            AcadPopupMenus popmenus = objMenuGroup.Menus;
            // InsertMenuBar returns the popup menu named "&GARDENIA_CutFill", and every item and
            // submenu below is added to it. In the labels, the ampersand marks the keyboard access
            // letter.
            AcadPopupMenu popmenu = InsertMenuBar("&GARDENIA_CutFill", objMenuGroup, popmenus);  // Insert Menu Bar

            // AECCUTFILL returns a path string. An empty string means the "Generate Cross
            // Sections" item is not added at all, rather than added disabled.
            string BIMXMLFileFullPath = AECCUTFILL();
            if (BIMXMLFileFullPath != "")
            {
                // An index of Count + 1 lies past the last item, so the new item is appended. The
                // trailing space in the macro acts as Enter, so choosing the item runs the named
                // command.
                AcadPopupMenuItem item = popmenu.AddMenuItem(popmenu.Count + 1, "&Generate Cross Sections", "GARDENIACutFillAPP ");
                item.HelpString = "Opens GARDENIA CutFill application";
            }

            AcadPopupMenuItem item0 = popmenu.AddMenuItem(popmenu.Count + 1, "&Apply Title BLock", "SetTitleBlock ");
            item0.HelpString = "To Position SetTitleBlock";

            // Each item's Enable flag is set explicitly from the marker-point flags, so the menu
            // reflects the state of the drawing as it was when CUTFILL ran.
            if (pointFound)
            {
                item0.Enable = true;
            }
            else
            {
                item0.Enable = false;
            }


            // AddSubMenu returns an AcadPopupMenu, so the delete commands below are added to item1
            // rather than to the top-level popup.
            AcadPopupMenu item1 = popmenu.AddSubMenu(popmenu.Count + 1, "D&elete");

            // Submenu items use the parent's popmenu.Count + 1 as their index. That value is
            // always at least the submenu's own count, so each item is appended to the end of the
            // submenu.
            AcadPopupMenuItem item11 = item1.AddMenuItem(popmenu.Count + 1, "&Layers with Objects", "LAYERS_DELETE ");
            item11.HelpString = "Deletes a selected layer with objects and purges the drawing.";

            if (pointFound)
            {
                item11.Enable = true;
            }
            else
            {
                item11.Enable = false;
            }

            AcadPopupMenuItem item23 = item1.AddMenuItem(popmenu.Count + 1, "&Texts from GARDENIA CutFill", "DeleteCSTextObjects ");
            item23.HelpString = "Deletes a selected text objects that are not required when regenerated.";
            if (pointFound)
            {
                item23.Enable = true;
            }
            else
            {
                item23.Enable = false;
            }

            AcadPopupMenu item2 = popmenu.AddSubMenu(popmenu.Count + 1, "Manage &Blocks");

            // The two block-management items get no Enable assignment and are left in whatever
            // state AddMenuItem gives them, independent of either flag.
            AcadPopupMenuItem item2a = item2.AddMenuItem(popmenu.Count + 1, "Push to &Zero Layer", "Block_Multi_to_SingleLayer ");
            item2a.HelpString = "To Change LAYER of all objects to Block Name LAYER in MODEL SPACE to further process";

            AcadPopupMenuItem item2b = item2.AddMenuItem(popmenu.Count + 1, "Pull &Back to Layers", "BlockBackToOriginalLayers ");
            item2b.HelpString = "To Change LAYER of all objects to Block Name LAYER in MODEL SPACE to further process";


            AcadPopupMenu item3 = popmenu.AddSubMenu(popmenu.Count + 1, "Manage &Layers");

            AcadPopupMenuItem item3b = item3.AddMenuItem(popmenu.Count + 1, "Layers &Entity Wise", "LayersObjectWise ");
            item3b.HelpString = "Sets objects to entity wise; for example OGL lines to OGL layer, FRL lines to FRL layer and so on";
            if (pointFound)
            {
                item3b.Enable = true;
            }
            else
            {
                item3b.Enable = false;
            }


            AcadPopupMenuItem item3a = item3.AddMenuItem(popmenu.Count + 1, "Layers &Restore", "LayersBackToOriginalCrossSections ");
            item3a.HelpString = "Sets all entities back to original cross sections wise layers based on layer name as station name!";
            if (pointFound)
            {
                item3a.Enable = true;
            }
            else
            {
                item3a.Enable = false;
            }


            // ReAssign Layers is also added without any Enable assignment, so it does not depend
            // on marker points being found.
            AcadPopupMenuItem item3s = item3.AddMenuItem(popmenu.Count + 1, "Re&Assign Layers", "SWAP_LAYERS ");
            item3s.HelpString = "Segregates selected type of objects from chosen source layer to indicated target layer.";
            
            AcadPopupMenu itemmx = popmenu.AddSubMenu(popmenu.Count + 1, "Manage T&iling");

            AcadPopupMenuItem itemmx_3a = itemmx.AddMenuItem(popmenu.Count + 1, "&Push to Tiling", "TileCossSections ");
            itemmx_3a.HelpString = "Tile the Cross sections for ease of printing or making settings separately ";
            // This first assignment is overwritten by the pointFound_new check that follows, so
            // only the grid point decides the final state.
            if (pointFound)
            {
                itemmx_3a.Enable = true;
            }
            else
            {
                itemmx_3a.Enable = false;
            }
            // Worked case: with pointFound true and pointFound_new false, the item ends up
            // disabled, because this later assignment wins.
            if (pointFound_new)
            {
                itemmx_3a.Enable = true;
            }
            else
            {
                itemmx_3a.Enable = false;
            }

            AcadPopupMenuItem itemmx_3b = itemmx.AddMenuItem(popmenu.Count + 1, "Pull to &Origin", "UnTileCossSections ");
            itemmx_3b.HelpString = "Untile the Cross sections for ease of viwing and editing! ";
            if (pointFound)
            {
                itemmx_3b.Enable = true;
            }
            else
            {
                itemmx_3b.Enable = false;
            }
            // As with Push to Tiling, only pointFound_new decides whether Pull to Origin ends
            // enabled.
            if (pointFound_new)
            {
                itemmx_3b.Enable = true;
            }
            else
            {
                itemmx_3b.Enable = false;
            }

            // A separator divides the tiling group from the drafting group.
            AcadPopupMenuItem item14 = popmenu.AddSeparator("__________");

            AcadPopupMenuItem item4a = popmenu.AddMenuItem(popmenu.Count + 1, "&Settings", "dimSettings ");
            item4a.HelpString = "Add/Edit settings to Automate drafting";
            if (pointFound)
            {
                item4a.Enable = true;
            }
            else
            {
                item4a.Enable = false;
            }
            // From Settings through the TDL and Extra Features items, each entry's final Enable
            // value comes from the pointFound_new block, which follows its pointFound block.
            if (pointFound_new)
            {
                item4a.Enable = true;
            }
            else
            {
                item4a.Enable = false;
            }

            // The macro for Auto Drafting runs the AutoDrafting command; its state is again
            // decided by pointFound_new.
            AcadPopupMenuItem item4 = popmenu.AddMenuItem(popmenu.Count + 1, "A&uto Drafting", "AutoDrafting ");
            item4.HelpString = "All corss sections in the range are automatically drafted based on the previosuly defined Settings";

            if (pointFound)
            {
                item4.Enable = true;
            }
            else
            {
                item4.Enable = false;
            }
            if (pointFound_new)
            {
                item4.Enable = true;
            }
            else
            {
                item4.Enable = false;
            }
            AcadPopupMenuItem item15 = popmenu.AddSeparator("__________");

            // Quantity Labels is a submenu, and each of its items is gated the same way, by
            // pointFound_new.
            AcadPopupMenu item20 = popmenu.AddSubMenu(popmenu.Count + 1, "&Quantity Labels");

            AcadPopupMenuItem item20a = item20.AddMenuItem(popmenu.Count + 1, "&Station Texts", "DataLabelsStations ");
            item20a.HelpString = "To set all Station text labels objects";
            if (pointFound)
            {
                item20a.Enable = true;
            }
            else
            {
                item20a.Enable = false;
            }
            if (pointFound_new)
            {
                item20a.Enable = true;
            }
            else
            {
                item20a.Enable = false;
            }

            AcadPopupMenuItem item20t = item20.AddMenuItem(popmenu.Count + 1, "Measure S&G Top", "SGTopMeasurement ");
            item20t.HelpString = "To set selected Sub Grade Top measurement labels";
            if (pointFound)
            {
                item20t.Enable = true;
            }
            else
            {
                item20t.Enable = false;
            }
            if (pointFound_new)
            {
                item20t.Enable = true;
            }
            else
            {
                item20t.Enable = false;
            }

            AcadPopupMenuItem item20tt = item20.AddMenuItem(popmenu.Count + 1, "Measure &Toe-Toe", "ToeToeMeasurement ");
            item20tt.HelpString = "To set selected toe-toe measurement labels";
            if (pointFound)
            {
                item20tt.Enable = true;
            }
            else
            {
                item20tt.Enable = false;
            }
            if (pointFound_new)
            {
                item20tt.Enable = true;
            }
            else
            {
                item20tt.Enable = false;
            }

            AcadPopupMenuItem item20e = item20.AddMenuItem(popmenu.Count + 1, "Qty &Net Cut/Fill", "QtyNetCutFill ");
            item20e.HelpString = "To set all Cut/Fill Area text labels to drg ";
            if (pointFound)
            {
                item20e.Enable = true;
            }
            else
            {
                item20e.Enable = false;
            }
            if (pointFound_new)
            {
                item20e.Enable = true;
            }
            else
            {
                item20e.Enable = false;
            }

            AcadPopupMenuItem item20p = item20.AddMenuItem(popmenu.Count + 1, "Qty &Pavement Layers", "QtyPavementLayers ");
            item20p.HelpString = "To set all Area text labels for pavement layers ";
            if (pointFound)
            {
                item20p.Enable = true;
            }
            else
            {
                item20p.Enable = false;
            }
            if (pointFound_new)
            {
                item20p.Enable = true;
            }
            else
            {
                item20p.Enable = false;
            }

            AcadPopupMenuItem item20l = item20.AddMenuItem(popmenu.Count + 1, "Qtys &All to List", "QtysAllToList ");
            item20l.HelpString = "Writes Coordinates to file.";
            if (pointFound)
            {
                item20l.Enable = true;
            }
            else
            {
                item20l.Enable = false;
            }
            if (pointFound_new)
            {
                item20l.Enable = true;
            }
            else
            {
                item20l.Enable = false;
            }

            // Levels and Offsets submenu: the OGL, FRL and pavement-layer items below all take
            // their final state from the grid-point flag.
            AcadPopupMenu item12 = popmenu.AddSubMenu(popmenu.Count + 1, "Levels and &Offsets");

            AcadPopupMenuItem item12a = item12.AddMenuItem(popmenu.Count + 1, "&OGL Data to Grid", "OGLDataToGRID ");
            item12a.HelpString = "Extracts Extended Data to Template - Offsets and Levels.";
            if (pointFound)
            {
                item12a.Enable = true;
            }
            else
            {
                item12a.Enable = false;
            }
            if (pointFound_new)
            {
                item12a.Enable = true;
            }
            else
            {
                item12a.Enable = false;
            }


            AcadPopupMenuItem item12b = item12.AddMenuItem(popmenu.Count + 1, "&FRL Data to Grid", "FRLDataToGRID ");
            item12b.HelpString = "Extracts Extended Data to Template .";
            if (pointFound)
            {
                item12b.Enable = true;
            }
            else
            {
                item12b.Enable = false;
            }
            if (pointFound_new)
            {
                item12b.Enable = true;
            }
            else
            {
                item12b.Enable = false;
            }

            // item12b receives a second pair of identical assignments. The outcome is the same as
            // from the first pair: enabled exactly when pointFound_new is true.
            if (pointFound)
            {
                item12b.Enable = true;
            }
            else
            {
                item12b.Enable = false;
            }
            if (pointFound_new)
            {
                item12b.Enable = true;
            }
            else
            {
                item12b.Enable = false;
            }

            AcadPopupMenuItem item12d = item12.AddMenuItem(popmenu.Count + 1, "&Pavement Layers", "PavementLayersLevels ");
            item12d.HelpString = "Extracts Extended Data to Template";
            if (pointFound)
            {
                item12d.Enable = true;
            }
            else
            {
                item12d.Enable = false;
            }
            if (pointFound_new)
            {
                item12d.Enable = true;
            }
            else
            {
                item12d.Enable = false;
            }

            // The TDL Features submenu holds seven dimensioning and annotation items, each gated
            // by pointFound_new.
            AcadPopupMenu item13 = popmenu.AddSubMenu(popmenu.Count + 1, "T&DL Features");

            AcadPopupMenuItem item13a = item13.AddMenuItem(popmenu.Count + 1, "&Dimensions", "DimFRLNodes ");
            item13a.HelpString = "Create Mass Dimension from previously defined settings";
            if (pointFound)
            {
                item13a.Enable = true;
            }
            else
            {
                item13a.Enable = false;
            }
            if (pointFound_new)
            {
                item13a.Enable = true;
            }
            else
            {
                item13a.Enable = false;
            }

            AcadPopupMenuItem item13b = item13.AddMenuItem(popmenu.Count + 1, "&Leaders on Tops", "DimLeaders ");
            item13b.HelpString = "To insert leaders at designated places";
            if (pointFound)
            {
                item13b.Enable = true;
            }
            else
            {
                item13b.Enable = false;
            }
            if (pointFound_new)
            {
                item13b.Enable = true;
            }
            else
            {
                item13b.Enable = false;
            }

            AcadPopupMenuItem item13c = item13.AddMenuItem(popmenu.Count + 1, "L&eaders on Slopes", "DimLeadersSDL ");
            item13c.HelpString = "To insert Dim Leaders SDL";
            if (pointFound)
            {
                item13c.Enable = true;
            }
            else
            {
                item13c.Enable = false;
            }
            if (pointFound_new)
            {
                item13c.Enable = true;
            }
            else
            {
                item13c.Enable = false;
            }

            AcadPopupMenuItem item13d = item13.AddMenuItem(popmenu.Count + 1, "Slope &Arrows", "DimArrows ");
            item13d.HelpString = "To insert slope arrows at designated places";
            if (pointFound)
            {
                item13d.Enable = true;
            }
            else
            {
                item13d.Enable = false;
            }
            if (pointFound_new)
            {
                item13d.Enable = true;
            }
            else
            {
                item13d.Enable = false;
            }

            AcadPopupMenuItem item13e = item13.AddMenuItem(popmenu.Count + 1, "&Coordinates", "DimCoordinates ");
            item13e.HelpString = "To insert coordinates at designated places";
            if (pointFound)
            {
                item13e.Enable = true;
            }
            else
            {
                item13e.Enable = false;
            }
            if (pointFound_new)
            {
                item13e.Enable = true;
            }
            else
            {
                item13e.Enable = false;
            }

            AcadPopupMenuItem item13f = item13.AddMenuItem(popmenu.Count + 1, "Control &Points", "DimControlPoints ");
            item13f.HelpString = "To dimension control oint like Shoulder break point and Toe points ";
            if (pointFound)
            {
                item13f.Enable = true;
            }
            else
            {
                item13f.Enable = false;
            }
            if (pointFound_new)
            {
                item13f.Enable = true;
            }
            else
            {
                item13f.Enable = false;
            }

            AcadPopupMenuItem item13g = item13.AddMenuItem(popmenu.Count + 1, "Dim Sub&grade Top", "DimSGTop ");
            item13g.HelpString = "To dimension Subgrade top end to end";
            if (pointFound)
            {
                item13g.Enable = true;
            }
            else
            {
                item13g.Enable = false;
            }
            if (pointFound_new)
            {
                item13g.Enable = true;
            }
            else
            {
                item13g.Enable = false;
            }

            // Slope Protection sits directly on the top-level popup rather than in a submenu, and
            // it is gated like the TDL items.
            AcadPopupMenuItem item16 = popmenu.AddMenuItem(popmenu.Count + 1, "Slope Protectio&n", "SlopeProtection ");
            item16.HelpString = "To insert Slope Protection works";
            if (pointFound)
            {
                item16.Enable = true;
            }
            else
            {
                item16.Enable = false;
            }
            if (pointFound_new)
            {
                item16.Enable = true;
            }
            else
            {
                item16.Enable = false;
            }

            // The Extra Features submenu holds the text, line and block items; each ends enabled
            // only when a grid point was found.
            AcadPopupMenu item18 = popmenu.AddSubMenu(popmenu.Count + 1, "E&xtra Features");

            AcadPopupMenuItem item18c = item18.AddMenuItem(popmenu.Count + 1, "&Texts", "ExtraTexts ");
            item18c.HelpString = "Create text objects ";

            if (pointFound)
            {
                item18c.Enable = true;
            }
            else
            {
                item18c.Enable = false;
            }
            if (pointFound_new)
            {
                item18c.Enable = true;
            }
            else
            {
                item18c.Enable = false;
            }

            AcadPopupMenuItem item18d = item18.AddMenuItem(popmenu.Count + 1, "&Lines", "ExtraLines ");
            item18d.HelpString = "Create Line objects";
            if (pointFound)
            {
                item18d.Enable = true;
            }
            else
            {
                item18d.Enable = false;
            }
            if (pointFound_new)
            {
                item18d.Enable = true;
            }
            else
            {
                item18d.Enable = false;
            }
            AcadPopupMenuItem item18e = item18.AddMenuItem(popmenu.Count + 1, "&Blocks", "ExtraBlocksRef ");
            item18e.HelpString = "Create Road furniture blocks";
            if (pointFound)
            {
                item18e.Enable = true;
            }
            else
            {
                item18e.Enable = false;
            }
            if (pointFound_new)
            {
                item18e.Enable = true;
            }
            else
            {
                item18e.Enable = false;
            }

            // Unlike the items above, Hatch CutFills has no pointFound_new block, so it follows
            // only pointFound, the CP found through GetXData_CP_CG.
            AcadPopupMenuItem item18a = popmenu.AddMenuItem(popmenu.Count + 1, "&Hatch CutFills", "HatchCutFills ");
            item18a.HelpString = " ";
            if (pointFound)
            {
                item18a.Enable = true;
            }
            else
            {
                item18a.Enable = false;
            }




            AcadPopupMenuItem item17 = popmenu.AddSeparator("__________");

            // Every item in the Reports submenu is gated only by pointFound, so a drawing with
            // just a grid point leaves all four reports disabled.
            AcadPopupMenu item19 = popmenu.AddSubMenu(popmenu.Count + 1, "Reports");

            AcadPopupMenuItem item19du = item19.AddMenuItem(popmenu.Count + 1, "&Undulation Line", "UndulationLine ");
            item19du.HelpString = "Undulation line measurement required between two toe ends in cross section. ";
            if (pointFound)
            {
                item19du.Enable = true;
            }
            else
            {
                item19du.Enable = false;
            }

            AcadPopupMenuItem item19t = item19.AddMenuItem(popmenu.Count + 1, "&SubGrade Top Lenghts in Cutting", "SGTopLenInCut ");
            item19t.HelpString = "Where ever cutting in a section the total length of such cut portions. ";
            if (pointFound)
            {
                item19t.Enable = true;
            }
            else
            {
                item19t.Enable = false;
            }

            AcadPopupMenuItem item19b = item19.AddMenuItem(popmenu.Count + 1, "&Mortar Riprap Quantity", "MortarRipRapQtys ");
            item19b.HelpString = ". Mortar riprap quantity with excel sheet is required. (separate area command required – this is slope protection works)";
            if (pointFound)
            {
                item19b.Enable = true;
            }
            else
            {
                item19b.Enable = false;
            }

            AcadPopupMenuItem item19c = item19.AddMenuItem(popmenu.Count + 1, "&Blocks Quantity", "BlockQtys ");
            item19c.HelpString = ". Mortar riprap quantity with excel sheet is required. (separate area command required – this is slope protection works)";
            if (pointFound)
            {
                item19c.Enable = true;
            }
            else
            {
                item19c.Enable = false;
            }


            AcadPopupMenuItem item14a = popmenu.AddSeparator("__________");

            // The Plot Styles items and Print to File are likewise gated only by pointFound.
            AcadPopupMenu item21 = popmenu.AddSubMenu(popmenu.Count + 1, "Plot St&yles");

            AcadPopupMenuItem item21a = item21.AddMenuItem(popmenu.Count + 1, "Create &Settings", "CSPrintSettings ");
            item21a.HelpString = "Color settings for Cross Section drawing entities";
            if (pointFound)
            {
                item21a.Enable = true;
            }
            else
            {
                item21a.Enable = false;
            }

            AcadPopupMenuItem item21b = item21.AddMenuItem(popmenu.Count + 1, "&Apply To All", "SetPlotStyles ");
            item21b.HelpString = "Apply Plot styles to each entitiy of the Cross Section drawings";
            if (pointFound)
            {
                item21b.Enable = true;
            }
            else
            {
                item21b.Enable = false;
            }

            AcadPopupMenuItem item21c = popmenu.AddMenuItem(popmenu.Count + 1, "&Print to File", "PrintCS ");
            item21c.HelpString = "Mass printing Corss Section to File or to a Printer ";
            if (pointFound)
            {
                item21c.Enable = true;
            }
            else
            {
                item21c.Enable = false;
            }
            
            
            AcadPopupMenuItem item14b = popmenu.AddSeparator("__________");


            // None of the Read From Drawing or Top Definitions items has an Enable assignment, so
            // they do not depend on either flag.
            AcadPopupMenu item22 = popmenu.AddSubMenu(popmenu.Count + 1, "Read &From Drawing");


            AcadPopupMenuItem item22a = item22.AddMenuItem(popmenu.Count + 1, "CL &Coords to File", "CLCoordsToFile ");
            item22a.HelpString = " Writes 3D coordinates Station, Easting, Northing and Elevation from given 3D Polyline";
            AcadPopupMenuItem item22b = item22.AddMenuItem(popmenu.Count + 1, "&Pavement Assy to File", "CrustProfileToTextFile ");
            item22b.HelpString = "Writes Coordinates to file.";

            AcadPopupMenuItem item22d = item22.AddMenuItem(popmenu.Count + 1, "Co&rrect CL PLs", "All_to_PLs ");
            item22d.HelpString = " Corrects all center lines with negative normals and unhandled lines to proper drawing manageable lines";

            AcadPopupMenu item5 = popmenu.AddSubMenu(popmenu.Count + 1, "&Top Definitions");

            AcadPopupMenuItem item5a3 = item5.AddMenuItem(popmenu.Count + 1, "Three &D Lanes", "ThreeDLanes ");
            item5a3.HelpString = "Generates 3D lanes from CSV file with Centerline coordinates and camber.";
            AcadPopupMenuItem item5b = item5.AddMenuItem(popmenu.Count + 1, "Top Def &Templates", "TopDefTemplates ");
            item5b.HelpString = "Generates unique Top Definition Templates from CSV file with Centerline coordinates and camber.";
            AcadPopupMenuItem item5a = item5.AddMenuItem(popmenu.Count + 1, "&Offsets at Transitions", "OffsetsFromDrgPlan ");
            item5a.HelpString = " Picks offsets from plan lines with transiion lanes. Writes station wise Offsets for both carriage ways";

            AcadPopupMenuItem item5c = item5.AddMenuItem(popmenu.Count + 1, "Trace from &Cross-Section ", "TopDefinitionTopObjects ");
            item5c.HelpString = " ";
            // Transfer CS to Plan is added to the top-level popup and is gated only by pointFound.
            AcadPopupMenuItem item25 = popmenu.AddMenuItem(popmenu.Count + 1, "Transfer &CS to Plan", "PLOT2PLAN ");
            item25.HelpString = "To multiple cross sections to 3D model lines";
            if (pointFound)
            {
                item25.Enable = true;
            }
            else
            {
                item25.Enable = false;
            }

            AcadPopupMenuItem item18b = popmenu.AddSeparator("__________");

            // special formatting for external programs consolidating data
            AcadPopupMenuItem item9 = popmenu.AddMenuItem(popmenu.Count + 1, "&Raw Data to OGLs", "PrepareOGL ");
            // Raw Data to OGLs is added with no Enable assignment and runs the PrepareOGL command.
            item9.HelpString = "Formats raw data from machine generated CSV input files with specific format in X, Y, Z, Side and Station with verification by plotting to AutoCAD. Regenerates to a new file with Station, Side, Offset, X,Y,Z";

            AcadPopupMenuItem item21s = popmenu.AddSeparator("__________");

            // Layer Walk, the last item, has no Enable assignment either and runs LAY_WALK.
            AcadPopupMenuItem item24 = popmenu.AddMenuItem(popmenu.Count + 1, "Layer &Walk", "LAY_WALK ");
            item24.HelpString = "Short way to reach Layers to perform FAST DRAFTING.";


            // The popup is placed in the menu bar only after all of its items exist. Count + 1
            // puts it at the end of the current bar.
            popmenu.InsertInMenuBar(ThisDrawing.Application.MenuBar.Count + 1);
            // end menu

            // to check for settings xml file
            FileInfo fi = new FileInfo(System.Windows.Forms.Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml");
            // If the dimension settings file is missing, a new DimSettings is written out first,
            // so the ReadXml call that follows always has a file to read.
            if (!fi.Exists)
            {
                xmlDataSet = new DimSettings();
                xmlDataSet.WriteXml((System.Windows.Forms.Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml"));
            }
            // A fresh DimSettings instance is created before ReadXml, so xmlDataSet holds only
            // what the file contains and nothing carried over from the write above.
            xmlDataSet = new DimSettings();
            xmlDataSet.ReadXml((System.Windows.Forms.Application.UserAppDataPath + "\\AEC_CutFill_DimSettings.xml"));

            //to create corridor plan data file if not existing
            fi = new FileInfo(System.Windows.Forms.Application.UserAppDataPath + "\\GARDENIA_CutFill_xmlCorridorPlanData.xml");
            // The corridor plan data file follows the same create-if-missing then read pattern,
            // this time with a TopTemplates instance stored in xmlTopTemplatesData.
            if (!fi.Exists)
            {
                xmlTopTemplatesData = new TopTemplates();
                xmlTopTemplatesData.WriteXml((System.Windows.Forms.Application.UserAppDataPath + "\\GARDENIA_CutFill_xmlCorridorPlanData.xml"));
            }
            // Reading into a new TopTemplates means xmlTopTemplatesData reflects the file on disk,
            // whether that file was just created or already existed.
            xmlTopTemplatesData = new TopTemplates();
            xmlTopTemplatesData.ReadXml((System.Windows.Forms.Application.UserAppDataPath + "\\GARDENIA_CutFill_xmlCorridorPlanData.xml"));
        }
    }
}

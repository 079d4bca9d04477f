/*
 * Plots each requested section layer of the drawing to its own file and provides related drawing
 * commands. PrintLayers asks for a title block and measures its line and polyline extents. For
 * each section value it finds that block's reference on the matching layer and builds a layout
 * named after the layer. SetPaperSize then configures the layout through OpenNewLayout, and the
 * layout is plotted to a file and deleted. Plot options come from static fields on frmPrintLayers.
 * The other commands plot the current layout, open a settings form, delete text sharing an XData
 * tag, restyle tagged entities from a settings table, and add hatches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using AutoCAD;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        //---------Commands----------//
        //Print Layuts in individual layouts
        private void PrintLayers(List<double> lyrs)
        {
            // The bounds start at opposite extremes so the first line or polyline measured sets
            // both corners; z stays 0. When the block holds no line or polyline, the bounds keep
            // these starting values.
            double[] minpt = new double[3] { double.MaxValue, double.MaxValue, 0 }, maxpt = new double[3] { double.MinValue, double.MinValue, 0 };
            string layoutname = "";
            object plotter = null;
            // One-element array of layout names, refilled for each section and passed to
            // SetLayoutsToPlot.
            string[] lyoname = new string[1];
            bool res;
            AcadLayer devlay = null;
            AcadPlot acplt = null;

            //Select a Title block from the Library;
            List<string> lstblocknames = new List<string>();
            // Names starting with "*" are skipped, so AutoCAD's special blocks such as model and
            // paper space do not appear in the list.
            foreach (AcadBlock blk in ThisDrawing.Blocks)
            {
                if (blk.Name.Substring(0, 1) != "*")
                    lstblocknames.Add(blk.Name);
            }

            // Cancelling the dialog ends printing before any layout or file is touched.
            SelectList slst = new SelectList(lstblocknames, "Select title block", 0);
            if (slst.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                MessageBox.Show("Print Aborted!");
                return;
            }

            string blkname = slst.SelectedValue;
            // Bounding boxes are taken in the block definition's coordinates, so the block origin
            // is subtracted to make the extents relative to the insertion base.
            double[] ori = (double[])ThisDrawing.Blocks.Item(blkname).Origin;

            // Only lines and lightweight polylines count toward the frame extents; text, arcs and
            // nested blocks inside the title block are ignored.
            foreach (AcadEntity ent in ThisDrawing.Blocks.Item(blkname))
            {
                if (ent.ObjectName == "AcDbPolyline" || ent.ObjectName == "AcDbLine")
                {
                    object vert1, vert2;
                    ent.GetBoundingBox(out vert1, out vert2);
                    if (minpt[0] > ((double[])vert1)[0] - ori[0])
                        minpt[0] = ((double[])vert1)[0] - ori[0];
                    if (minpt[1] > ((double[])vert1)[1] - ori[1])
                        minpt[1] = ((double[])vert1)[1] - ori[1];

                    if (maxpt[0] < ((double[])vert2)[0] - ori[0])
                        maxpt[0] = ((double[])vert2)[0] - ori[0];
                    if (maxpt[1] < ((double[])vert2)[1] - ori[1])
                        maxpt[1] = ((double[])vert2)[1] - ori[1];
                }
            }

            try
            {
                // Each value names one section layer, formatted with three decimals; for example
                // 12.5 becomes layer "12.500". A missing layer throws, and the outer catch stops
                // the whole run.
                foreach (double lyr in lyrs)
                {
                    AcadLayer layer = ThisDrawing.Layers.Item(lyr.ToString("#0.000"));
                    // DXF filter pairs: group 0 for entity type, 2 for block name, 8 for layer.
                    // Together they select references of the chosen title block on this section's
                    // layer.
                    short[] hlpins = { 0, 2, 8 };
                    object[] hlpinspoint = { "Insert", blkname, lyr.ToString("#0.000") };
                    AcadSelectionSet SelectSetCol = null;
                    try
                    {
                        // A selection set name can exist only once, so any leftover "BRef" set is
                        // removed first; the empty catch covers the case where none exists.
                        ThisDrawing.SelectionSets.Item("BRef").Delete();
                    }
                    catch { }

                    SelectSetCol = ThisDrawing.SelectionSets.Add("BRef");
                    SelectSetCol.Select(AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, hlpins, hlpinspoint);
                    // Sections with no title block reference are skipped without creating a layout
                    // or file.
                    if (SelectSetCol.Count == 0)
                    {
                        continue;
                    }
                    // Only the first matching reference is used, even if the layer holds several.
                    AcadBlockReference BRef = (AcadBlockReference)SelectSetCol.Item(0);
                    // Clones keep the block-relative extents unchanged for the next section.
                    double[] min = (double[])minpt.Clone();
                    double[] max = (double[])maxpt.Clone();
                    double[] brefpt = (double[])BRef.InsertionPoint;
                    // Relative extents are scaled and moved to the reference, ignoring rotation.
                    // For example, min (-10, -5) with scale 2 at insertion (100, 50) gives (80,
                    // 40).
                    min[0] = min[0] * BRef.XScaleFactor + brefpt[0];
                    min[1] = min[1] * BRef.YScaleFactor + brefpt[1];
                    max[0] = max[0] * BRef.XScaleFactor + brefpt[0];
                    max[1] = max[1] * BRef.YScaleFactor + brefpt[1];
                    // Dots are not kept in layout names here, so "12.500" becomes "12_500"; the
                    // layer loop below reverses this to find the layer again.
                    layoutname = layer.Name.Replace(".", "_");
                    // While devlay is unset, the first successful Add ends the scan; when Add
                    // throws, a layout already bearing the section's name is deleted and added
                    // afresh when the scan reaches it.
                    foreach (AcadLayout l in objACAD.ActiveDocument.Layouts)
                    {
                        // After devlay has been set by a layer "0" section, every layout not named
                        // as devlay is deleted after another attempt to add layoutname.
                        if (devlay != null)
                        {
                            if (l.Name != devlay.Name)
                            {
                                try
                                {
                                    objACAD.ActiveDocument.Layouts.Add(layoutname);
                                }
                                catch
                                {
                                }
                                try
                                {
                                    l.Delete();
                                }
                                catch { }
                            }
                        }
                        else
                        {
                            try
                            {
                                objACAD.ActiveDocument.Layouts.Add(layoutname);
                                break;
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (l.Name == layoutname)
                                {
                                    l.Delete();
                                    objACAD.ActiveDocument.Layouts.Add(layoutname);
                                    break;
                                }
                            }
                            catch { }
                        }
                    }
                    // A section whose layer is "0" only records devlay; nothing is plotted for it.
                    if (layer.Name == "0")
                    {
                        devlay = layer;
                    }
                    else
                    {
                        // Only layer 0 and this section's layer stay visible, and the section
                        // layer ends up active when it follows layer 0 in the collection. This
                        // isolates the section's geometry for the plot.
                        foreach (AcadLayer lay in objACAD.ActiveDocument.Layers)
                        {
                            if (lay.Name == "0" || lay.Name == layoutname.Replace("_", "."))
                            {
                                lay.LayerOn = true;
                                objACAD.ActiveDocument.ActiveLayer = lay;
                            }
                            else
                            {
                                lay.LayerOn = false;
                            }
                        }

                        AcadLayout devLay = null;
                        // Model and "Layout1" are never chosen. The layout created above is
                        // configured by SetPaperSize and zoomed to the title block window.
                        foreach (AcadLayout lyout in objACAD.ActiveDocument.Layouts)
                        {
                            if (lyout.Name != "Model" && lyout.Name != "Layout1")
                                if (lyout.Name == layoutname)
                                {
                                    layoutname = lyout.Name;
                                    SetPaperSize(layoutname, min, max);

                                    objACAD.ZoomWindow(min, max);
                                    devLay = lyout;
                                    break;
                                }
                        }

                        // set the layout for plotting
                        devLay.PlotWithLineweights = true;
                        devLay.PlotWithPlotStyles = true;
                        AcadPreferences preferences = objACAD.Preferences;
                        AcadPreferencesOutput OP = preferences.Output;
                        // This sets the application-wide default plot style table, not a
                        // per-layout setting, so it stays in effect after printing.
                        OP.DefaultPlotStyleTable = frmPrintLayers.PlotStyle;

                        // get the plot interface
                        acplt = null;
                        // The plot object is fetched again for each section before the single
                        // layout name is set on it.
                        acplt = objACAD.ActiveDocument.Plot;

                        // set the configuration to which to plot 
                        lyoname[0] = layoutname;
                        plotter = lyoname;
                        acplt.SetLayoutsToPlot(plotter);

                        // The file path is the output folder, a backslash, the layout name and the
                        // extension. For example, folder "C:\out", layout "12_500" and extension
                        // ".plt" give "C:\out\12_500.plt".
                        res = (acplt.PlotToFile(frmPrintLayers.outputfileLocation + "\\" + layoutname + frmPrintLayers.outputfileextension, frmPrintLayers.printerName));
                        try
                        {
                            // Deleting the plotted layout lets a later run recreate a layout with
                            // the same name; a failed delete is ignored.
                            devLay.Delete();
                        }
                        catch { }
                    }

                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the section loop ends printing for all remaining sections and
                // shows only its message.
                MessageBox.Show("Printing stopped: " + ex.Message);
            }
        }

        /// <summary>
        /// Sets up the named layout for printing. It applies the printer, paper, rotation, units
        /// and custom scale from frmPrintLayers, then adds a centred viewport zoomed to the given
        /// model window. Printer and paper failures only show a message, and later errors in the
        /// main block are swallowed.
        /// </summary>
        private void SetPaperSize(string str, Object MinPt, Object MaxPt)
        {
            AcadPViewport pViewport = null;
            double[] myPoint = new double[3];
            double plotHeight = 0, plotWidth = 0, vpWidth = 0, vpHeight = 0;
            // set to paperspace ( Layout ) view 
            OpenNewLayout(str);

            // Refreshing device info before setting ConfigName makes the printer and media lists
            // current for the active layout.
            objACAD.ActiveDocument.ActiveLayout.RefreshPlotDeviceInfo();
            try
            {
                objACAD.ActiveDocument.ActiveLayout.ConfigName = frmPrintLayers.printerName;
            }
            catch
            {
                MessageBox.Show("This Printer is NOT available. Look for another Plotter/Printer in the Print Dialog of AutoCAD");
            }
            try
            {
                objACAD.ActiveDocument.ActiveLayout.CanonicalMediaName = frmPrintLayers.pprSize;
            }
            catch
            {
                MessageBox.Show("This Paper Size is not available for under Printer settings. Look for another Paper Size in the Print Dialog of AutoCAD");
            }
            try
            {
                objACAD.ActiveDocument.ActiveLayout.CenterPlot = true;
            }
            catch
            {
            }

            try
            {
                // Rotation, units and scale must be set before the second refresh so GetPaperSize
                // reports the printable size under these settings.
                objACAD.ActiveDocument.ActiveLayout.PlotRotation = frmPrintLayers.acpltrotatn;
                objACAD.ActiveDocument.ActiveLayout.PaperUnits = frmPrintLayers.acpltpaperunits;
                objACAD.ActiveDocument.ActiveLayout.SetCustomScale(frmPrintLayers.CustomScaleNum, frmPrintLayers.CustomScaleDen);

                //retrieve our new dimensions
                objACAD.ActiveDocument.ActiveLayout.RefreshPlotDeviceInfo();

                //Get the new height and width
                objACAD.ActiveDocument.ActiveLayout.GetPaperSize(out plotHeight, out plotWidth);

                //Find the center point of the sheet
                myPoint[0] = plotWidth / 2;
                // The viewport is centred on the sheet at 85% of each dimension. For example,
                // plotWidth 420 and plotHeight 297 give centre (210, 148.5) and a viewport of 357
                // by 252.45.
                myPoint[1] = plotHeight / 2;
                myPoint[2] = 0;

                vpWidth = 0.85 * plotWidth;
                vpHeight = 0.85 * plotHeight;

                pViewport = objACAD.ActiveDocument.PaperSpace.AddPViewport(myPoint, vpWidth, vpHeight); ;
                // Viewport borders are left out of the plot.
                objACAD.ActiveDocument.ActiveLayout.PlotViewportBorders = false;
                pViewport.ViewportOn = true;
                pViewport.Display(true);

                pViewport.Display(true);

                // go back to modelspace and zoom   
                objACAD.ActiveDocument.Application.ZoomWindow(MinPt, MaxPt);
                // The first zoom acts in paper space. Switching MSpace on makes the second zoom
                // act inside the new viewport, so it frames the title block window. The regen
                // redraws all viewports before the document returns to paper space.
                objACAD.ActiveDocument.MSpace = true;
                objACAD.ActiveDocument.Application.ZoomWindow(MinPt, MaxPt);
                objACAD.ActiveDocument.Regen(AcRegenType.acAllViewports);
                objACAD.ActiveDocument.MSpace = false;
            }
            catch { }
        }
        /// <summary>
        /// Switches to paper space and makes the named layout current, adding it if needed; Add
        /// fails silently when it already exists. It then removes the default "Layout1" and
        /// "Layout2" layouts if present.
        /// </summary>
        private void OpenNewLayout(string str)
        {
            // Set the active document's mode to paper space. 
            objACAD.ActiveDocument.ActiveSpace = AcActiveSpace.acPaperSpace;
            AcadLayout ActiveLayout = null;
            //Adding a new Layout
            try
            {
                ActiveLayout = objACAD.ActiveDocument.Layouts.Add(str);
            }
            catch { }
            try
            {
                objACAD.ActiveDocument.ActiveLayout = objACAD.ActiveDocument.Layouts.Item(str);
            }
            catch { }

            //Deleting the default layouts
            try
            {
                // Each default layout is searched in its own guarded loop, so a failed delete of
                // one does not stop removal of the other.
                foreach (AcadLayout la in objACAD.ActiveDocument.Layouts)
                {
                    if (la.Name == "Layout1")
                    {
                        la.Delete();
                    }
                }
            }
            catch { }
            try
            {
                foreach (AcadLayout la in objACAD.ActiveDocument.Layouts)
                {
                    if (la.Name == "Layout2")
                    {
                        la.Delete();
                    }
                }
            }
            catch { }
            AcadPreferences preferences = objACAD.ActiveDocument.Application.Preferences;
            // Turns off automatic viewport creation for layouts created afterwards, so only the
            // viewport added in SetPaperSize appears on them.
            preferences.Display.LayoutCreateViewport = false;
        }

        /// <summary>
        /// Plots the current layout by its extents, scaled to fit and centred, with a fixed plotter
        /// configuration and media. Output goes to a file named "myplot" in the user's Documents
        /// folder. The layout is only read, so the transaction is never committed.
        /// </summary>
        [CommandMethod("PlotLayout")]
        public static void PlotLayout()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            using (Autodesk.AutoCAD.DatabaseServices.Transaction ts = db.TransactionManager.StartTransaction())
            {
                // get the current layout
                Autodesk.AutoCAD.DatabaseServices.LayoutManager lm = Autodesk.AutoCAD.DatabaseServices.LayoutManager.Current;
                Autodesk.AutoCAD.DatabaseServices.Layout layout = ts.GetObject(lm.GetLayoutId(lm.CurrentLayout), Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Layout;

                using (Autodesk.AutoCAD.PlottingServices.PlotInfo pInfo = new Autodesk.AutoCAD.PlottingServices.PlotInfo())
                {
                    pInfo.Layout = layout.ObjectId;
                    using (Autodesk.AutoCAD.DatabaseServices.PlotSettings ps = new Autodesk.AutoCAD.DatabaseServices.PlotSettings(layout.ModelType))
                    {
                        // The copied settings are overridden for this plot only; the layout's
                        // stored plot settings stay unchanged.
                        ps.CopyFrom(layout);
                        Autodesk.AutoCAD.DatabaseServices.PlotSettingsValidator psv = Autodesk.AutoCAD.DatabaseServices.PlotSettingsValidator.Current;
                        psv.SetPlotType(ps, Autodesk.AutoCAD.DatabaseServices.PlotType.Extents);
                        psv.SetUseStandardScale(ps, true);
                        psv.SetStdScaleType(ps, Autodesk.AutoCAD.DatabaseServices.StdScaleType.ScaleToFit);
                        psv.SetPlotCentered(ps, true);
                        psv.SetPlotConfigurationName(ps, "DWF6 ePlot.pc3", "ANSI_A_(8.50_x_11.00_Inches)");
                        pInfo.OverrideSettings = ps;
                        using (Autodesk.AutoCAD.PlottingServices.PlotInfoValidator piv = new Autodesk.AutoCAD.PlottingServices.PlotInfoValidator())
                        {
                            // MatchEnabled lets the validator substitute a matching media when the
                            // named one does not fit the device exactly.
                            piv.MediaMatchingPolicy = Autodesk.AutoCAD.PlottingServices.MatchingPolicy.MatchEnabled;
                            piv.Validate(pInfo);

                            // Plotting runs only when no other plot is in progress; otherwise the
                            // command does nothing.
                            if (Autodesk.AutoCAD.PlottingServices.PlotFactory.ProcessPlotState == Autodesk.AutoCAD.PlottingServices.ProcessPlotState.NotPlotting)
                            {
                                using (Autodesk.AutoCAD.PlottingServices.PlotEngine pe = Autodesk.AutoCAD.PlottingServices.PlotFactory.CreatePublishEngine())
                                {
                                    // The progress dialog is created for one sheet. Its messages
                                    // and ranges must be set before OnBeginPlot makes it visible.
                                    using (Autodesk.AutoCAD.PlottingServices.PlotProgressDialog ppd = new Autodesk.AutoCAD.PlottingServices.PlotProgressDialog(false, 1, true))
                                    {
                                        ppd.set_PlotMsgString(Autodesk.AutoCAD.PlottingServices.PlotMessageIndex.DialogTitle, "Plot Progress");
                                        ppd.set_PlotMsgString(Autodesk.AutoCAD.PlottingServices.PlotMessageIndex.CancelJobButtonMessage, "Cancel Job");
                                        ppd.set_PlotMsgString(Autodesk.AutoCAD.PlottingServices.PlotMessageIndex.CancelSheetButtonMessage, "Cancel Sheet");
                                        ppd.set_PlotMsgString(Autodesk.AutoCAD.PlottingServices.PlotMessageIndex.SheetSetProgressCaption, "Sheet Set Progress");
                                        ppd.set_PlotMsgString(Autodesk.AutoCAD.PlottingServices.PlotMessageIndex.SheetProgressCaption, "Sheet Progress");
                                        ppd.LowerPlotProgressRange = 0;
                                        ppd.UpperPlotProgressRange = 100;
                                        ppd.PlotProgressPos = 0;
                                        ppd.OnBeginPlot();
                                        ppd.IsVisible = true;
                                        // The engine calls must stay paired and in this order:
                                        // plot, document, page, graphics, then the matching End
                                        // calls in reverse order. Breaking the nesting makes the
                                        // plot engine throw.
                                        pe.BeginPlot(ppd, null);
                                        // Passing true with a path sends the output to that file
                                        // instead of the device.
                                        pe.BeginDocument(pInfo, doc.Name, null, 1, true, System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "myplot")); ;
                                        ppd.set_PlotMsgString(Autodesk.AutoCAD.PlottingServices.PlotMessageIndex.Status, "Plotting: " + doc.Name + " - " + layout.LayoutName);
                                        ppd.OnBeginSheet();
                                        ppd.LowerSheetProgressRange = 0;
                                        ppd.UpperSheetProgressRange = 100;
                                        ppd.SheetProgressPos = 0;

                                        using (Autodesk.AutoCAD.PlottingServices.PlotPageInfo ppi = new Autodesk.AutoCAD.PlottingServices.PlotPageInfo())
                                        {
                                            pe.BeginPage(ppi, pInfo, true, null);
                                        }
                                        pe.BeginGenerateGraphics(null);
                                        pe.EndGenerateGraphics(null);
                                        pe.EndPage(null);
                                        ppd.SheetProgressPos = 100;
                                        ppd.OnEndSheet();
                                        pe.EndDocument(null);
                                        ppd.PlotProgressPos = 100;
                                        ppd.OnEndPlot();
                                        pe.EndPlot(null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the CTB form modelessly; the command returns while the form stays open.
        /// </summary>
        [CommandMethod("CSPrintSettings")]
        public void CSPrintSettings()
        {
            CTB ctbOBJ = new CTB();
            ctbOBJ.Show();
        }
        //Delete Text:
        [CommandMethod("DeleteCSTextObjects")]
        public void DeleteCSTextObjects()
        {
            // Prompt shown when asking the user to pick an entity.
            object FromPnt = "Select a object";

            object PickedPoint = null;
            object obj;
            try
            {
                // GetEntity's first out argument receives the picked object, so PickedPoint holds
                // the entity cast below. It stays null when the pick fails or is cancelled,
                // because the exception is swallowed.
                ThisDrawing.Utility.GetEntity(out PickedPoint, out obj, FromPnt);
            }
            catch { }
            if (PickedPoint == null) return;
            //Read XData
            object xType = null;
            object xData = null;

            object[] hlpinspoint = null;
            short[] hlpins = null;

            ((AcadEntity)(AcadEntity)PickedPoint).GetXData("AECCUTFILL", out xType, out xData);
            // XData comes back as parallel arrays of group codes and values. With no "AECCUTFILL"
            // data both arrays stay null and the command ends without doing anything.
            hlpinspoint = (object[])xData;
            hlpins = (short[])xType;

            AcadSelectionSet SelectSetColNests = null;
            if (hlpinspoint != null)
            {
                int i;
                string strxdata = "";
                // Group code 1000 is the XData string; only the first one on the picked entity is
                // used as the match key.
                for (i = 0; i < hlpinspoint.Length; i++)
                {
                    if (hlpins[i] == 1000)
                    {
                        strxdata = hlpinspoint[i].ToString();
                        break;
                    }
                }

                AcadSelectionSet SelectSetCol = null;
                short[] hlpins5 = { 0 };
                object[] hlpinspoint5 = { "Text" };
                try
                {
                    // Both named selection sets are removed before being re-added, because Add
                    // fails on a name that already exists.
                    ThisDrawing.SelectionSets.Item("SST").Delete();
                }
                catch { }
                SelectSetCol = ThisDrawing.SelectionSets.Add("SST");
                try
                {
                    ThisDrawing.SelectionSets.Item("SSNA").Delete();
                }
                catch { }
                SelectSetColNests = ThisDrawing.SelectionSets.Add("SSNA");

                // Selects every Text entity in the drawing by DXF type; other text types such as
                // MText are not included.
                SelectSetCol.Select(AcSelect.acSelectionSetAll, Type.Missing, Type.Missing, hlpins5, hlpinspoint5);
                List<AcadEntity> tmpacaddtxt = new List<AcadEntity>();
                foreach (AcadEntity tmpEnt in SelectSetCol)
                {
                    hlpinspoint = null;
                    tmpEnt.GetXData("AECCUTFILL", out xType, out xData);
                    hlpinspoint = (object[])xData;
                    hlpins = (short[])xType;
                    if (hlpinspoint != null)
                    {
                        i = 0;
                        // A text matches when any of its 1000 strings equals the key, not just its
                        // first one. The break stops duplicates being added.
                        for (i = 0; i < hlpinspoint.Length; i++)
                        {
                            if (hlpins[i] == 1000)
                            {
                                if (hlpinspoint[i].ToString() == strxdata)
                                {
                                    tmpacaddtxt.Add(tmpEnt);
                                    break;
                                }
                            }
                        }
                    }
                }
                // The matches are highlighted and the screen updated, so the user sees them before
                // answering the prompt.
                SelectSetColNests.AddItems(tmpacaddtxt.ToArray());
                SelectSetColNests.Highlight(true);
                ThisDrawing.Application.Update();
                if (System.Windows.Forms.MessageBox.Show(tmpacaddtxt.Count.ToString() + " Text objects found! Do you want to delete?", "AEC CutFill - Delte Similar Text Objects", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Yes erases every matched text, which can include the picked entity itself;
                    // No only removes the highlight.
                    SelectSetColNests.Erase();
                }
                else
                {
                    SelectSetColNests.Highlight(false);
                }
                ThisDrawing.Application.Update();
            }
        }

        //Change Colors, ltypes, lweights of entities as per settings
        [CommandMethod("SetPlotStyles")]
        public void ChangeColorsAsPerSettings()
        {
            // These tags are matched against entity XData. Left and right pairs share one settings
            // row, and "CL" uses the same pavement row as "LEFT" and "RIGHT".
            string[] lHelpinsty5 = { "CrustTopL", "CrustTopR", "SGTopL", "SGTopR", "OGLL", "OGLR", "CL", "FILLREGL", "FILLREGR", "CUTREGR", "CUTREGL", "LEFT", "RIGHT" };

            foreach (string lyrs in lHelpinsty5)
            {
                DimSettings.EntitySettingsRow rw = null;
                if (lyrs == "CrustTopL" || lyrs == "CrustTopR")
                {
                    rw = xmlDataSet.EntitySettings.FindByEntity("FRL");
                }
                else if (lyrs == "SGTopL" || lyrs == "SGTopR")
                {
                    rw = xmlDataSet.EntitySettings.FindByEntity("SGT");
                }
                else if (lyrs == "OGLL" || lyrs == "OGLR")
                {
                    rw = xmlDataSet.EntitySettings.FindByEntity("OGL");
                }
                else if (lyrs == "FILLREGL" || lyrs == "FILLREGR")
                {
                    rw = xmlDataSet.EntitySettings.FindByEntity("Fill Region");
                }
                else if (lyrs == "CUTREGL" || lyrs == "CUTREGR")
                {
                    rw = xmlDataSet.EntitySettings.FindByEntity("Cut Region");
                }
                else if (lyrs == "LEFT" || lyrs == "RIGHT")
                {
                    rw = xmlDataSet.EntitySettings.FindByEntity("Pavment Layers");
                }
                else if (lyrs == "CL")
                {
                    rw = xmlDataSet.EntitySettings.FindByEntity("Pavment Layers");
                }
                // Entities returned for the current tag get the row's linetype, linetype scale,
                // lineweight and colour.
                AcadSelectionSet SelectSetCol = FilterXDataEntities("AECCUTFILL", lyrs);
                foreach (AcadEntity lineobjs in SelectSetCol)
                {
                    lineobjs.Linetype = rw.LineType;

                    lineobjs.LinetypeScale = rw.LineTypeScale;
                    // The stored lineweight text must name an ACAD_LWEIGHT member, ignoring case.
                    // An unknown name throws and ends the command before "Done!".
                    lineobjs.Lineweight = (ACAD_LWEIGHT)Enum.Parse(typeof(ACAD_LWEIGHT), rw.LineWeight, true);
                    lineobjs.color = (ACAD_COLOR)(short)rw.Color;
                }
                // The screen is refreshed after each tag, so changes appear group by group.
                ThisDrawing.Application.Update();
            }
            MessageBox.Show("Done!");
        }

        /// <summary>
        /// Adds one hatch per polyline in model space, using the same pattern, angle, scale and
        /// colour for all. Each hatch goes on its polyline's layer, and a single regen runs at the
        /// end; an empty list only regenerates.
        /// </summary>
        public void AddHatch(List<AcadLWPolyline> lwps, int PatternType, string PatternName, double Angle, double scale, short color)
        {
            Boolean NonAssociative = true;
            // One-element boundary array reused for each hatch; each polyline is appended as the
            // outer loop before the next overwrites the array.
            AcadEntity[] oBoundaryObject = new AcadEntity[1];
            for (int i = 0; i < lwps.Count; i++)
            {
                AcadHatch oHatch = ThisDrawing.ModelSpace.AddHatch(PatternType, PatternName, NonAssociative, Type.Missing);
                oHatch.HatchStyle = AcHatchStyle.acHatchStyleNormal;
                oHatch.PatternScale = scale;
                oHatch.Layer = lwps[i].Layer;
                oHatch.PatternAngle = Angle;
                oHatch.color = (ACAD_COLOR)(int)color;
                oBoundaryObject[0] = (AcadEntity)lwps[i];
                oHatch.AppendOuterLoop(oBoundaryObject);
                // Evaluate computes the fill after the loop is appended; without it the hatch has
                // no pattern geometry until a later regen.
                oHatch.Evaluate();
            }
            ThisDrawing.Regen(AcRegenType.acActiveViewport);
        }
    }
}

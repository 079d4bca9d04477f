using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD;

namespace GARDENIA.BIM
{
    /// <summary>The shared state and small helpers that the commands rest on.</summary>
    public partial class MenuCommands
    {
        /// <summary>The COM application the commands drive.</summary>
        public static AcadApplication objACAD;

        /// <summary>The boundary picked by BoundaryCheck (or its rectangle round the whole drawing), when one is in use.</summary>
        public static AcadEntity ByPL;

        /// <summary>True while a boundary is in use: LLEFT and URIGHT are its corners.</summary>
        public static bool IsBoundary;

        public static string SourceLayer = "", FilterEntity = "", DataOutputFilePath = "";

        /// <summary>
        /// Sets LLEFT and URIGHT, the window the selections work in: the bounding box of a boundary
        /// object the user picks, or the extents of the whole drawing when none is picked.
        /// </summary>
        public static void BoundaryCheck()
        {
            isBoundaryDeleted();
            if (IsBoundary)
                return;
            try
            {
                object picked, pickedPoint;
                ThisDrawing.Utility.GetEntity(out picked, out pickedPoint, "\nSelect boundary object <whole drawing>: ");
                object lowerLeft, upperRight;
                ((AcadEntity)picked).GetBoundingBox(out lowerLeft, out upperRight);
                ByPL = (AcadEntity)picked;
                LLEFT = (double[])lowerLeft;
                URIGHT = (double[])upperRight;
                IsBoundary = true;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // The whole drawing serves as a picked boundary does: a rectangle round its
                // extents, kept in paper space so that model-space selections do not take it.
                DrawingExtents(out LLEFT, out URIGHT);
                AcadLWPolyline extents = ThisDrawing.PaperSpace.AddLightWeightPolyline(new double[] { LLEFT[0], LLEFT[1], URIGHT[0], LLEFT[1], URIGHT[0], URIGHT[1], LLEFT[0], URIGHT[1] });
                extents.Closed = true;
                ByPL = (AcadEntity)extents;
                IsBoundary = true;
            }
        }

        /// <summary>The corners of the box round every bounded object of model space.</summary>
        static void DrawingExtents(out double[] lowerLeft, out double[] upperRight)
        {
            lowerLeft = new double[] { double.MaxValue, double.MaxValue, 0 };
            upperRight = new double[] { double.MinValue, double.MinValue, 0 };
            foreach (AcadEntity entity in ThisDrawing.ModelSpace)
            {
                object min, max;
                try
                {
                    entity.GetBoundingBox(out min, out max);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    continue;
                }
                for (int i = 0; i < 2; i++)
                {
                    lowerLeft[i] = Math.Min(lowerLeft[i], ((double[])min)[i]);
                    upperRight[i] = Math.Max(upperRight[i], ((double[])max)[i]);
                }
            }
            if (lowerLeft[0] > upperRight[0])
            {
                lowerLeft = new double[3];
                upperRight = new double[3];
            }
        }

        /// <summary>Drops the boundary when its object has been erased; true when it was.</summary>
        public static bool isBoundaryDeleted()
        {
            if (ByPL == null)
                return false;
            try
            {
                ThisDrawing.HandleToObject(ByPL.Handle);
                return false;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                ByPL = null;
                IsBoundary = false;
                return true;
            }
        }

        /// <summary>Asks whether to go on working on the current layer.</summary>
        public bool LayerWarning()
        {
            return MessageBox.Show("The command works on the CURRENT layer <" + ThisDrawing.ActiveLayer.Name + ">." +
                "\nDo you wish to proceed?", "", MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        /// <summary>Reads a point picked in the drawing.</summary>
        public static double[] PointfromEditor(string prompt)
        {
            return (double[])ThisDrawing.Utility.GetPoint(Type.Missing, "\n" + prompt + ": ");
        }

        /// <summary>Makes the layer when it is missing and gives it the colour and line type.</summary>
        public static void CreateLayer(string name, Autodesk.AutoCAD.Colors.Color color, string linetype)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction tr = doc.TransactionManager.StartTransaction())
            {
                LayerTable layers = (LayerTable)tr.GetObject(doc.Database.LayerTableId, OpenMode.ForRead);
                LayerTableRecord layer;
                if (layers.Has(name))
                    layer = (LayerTableRecord)tr.GetObject(layers[name], OpenMode.ForWrite);
                else
                {
                    layer = new LayerTableRecord { Name = name };
                    layers.UpgradeOpen();
                    layers.Add(layer);
                    tr.AddNewlyCreatedDBObject(layer, true);
                }
                layer.Color = color;
                LinetypeTable linetypes = (LinetypeTable)tr.GetObject(doc.Database.LinetypeTableId, OpenMode.ForRead);
                if (linetypes.Has(linetype))
                    layer.LinetypeObjectId = linetypes[linetype];
                tr.Commit();
            }
        }

        /// <summary>Makes each layer of the list; returns their names, one a line.</summary>
        public static string CreateLayer(string[] names, Autodesk.AutoCAD.Colors.Color[] colors, string[] linetypes)
        {
            string made = "";
            for (int i = 0; i < names.Length; i++)
            {
                CreateLayer(names[i], colors[i], linetypes[i]);
                made += names[i] + Environment.NewLine;
            }
            return made;
        }

        /// <summary>Sets the view to look straight down on the plan.</summary>
        public void Top_View()
        {
            AcadViewport viewport = ThisDrawing.ActiveViewport;
            viewport.Direction = new double[] { 0, 0, 1 };
            ThisDrawing.ActiveViewport = viewport;
        }

        /// <summary>The layers to work on, typed as a comma-separated list; Enter takes all.</summary>
        public List<string> acLayersMultiList()
        {
            List<string> all = new List<string>();
            foreach (AcadLayer layer in ThisDrawing.Layers)
                all.Add(layer.Name);
            string answer = ThisDrawing.Utility.GetString(1, "\nLayers (" + string.Join(",", all) + ") <all>: ");
            if (answer.Trim().Length == 0)
                return all;
            return answer.Split(',').Select(l => l.Trim()).Where(l => all.Contains(l, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>Puts a polyline or a circle at the given level.</summary>
        public void SetElevationsToLevel(AcadEntity entity, double level)
        {
            if (entity is AcadLWPolyline)
                ((AcadLWPolyline)entity).Elevation = level;
            else if (entity is AcadCircle)
            {
                double[] center = (double[])((AcadCircle)entity).Center;
                center[2] = level;
                ((AcadCircle)entity).Center = center;
            }
        }

        /// <summary>Deletes the lines of no length on the current layer; tells how many when asked.</summary>
        public void Kill_Zero_Length_Lines(bool ShowMessage)
        {
            List<AcadLine> empty = new List<AcadLine>();
            foreach (AcadEntity entity in ThisDrawing.ModelSpace)
                if (entity is AcadLine && entity.Layer == ThisDrawing.ActiveLayer.Name && ((AcadLine)entity).Length == 0)
                    empty.Add((AcadLine)entity);
            foreach (AcadLine line in empty)
                line.Delete();
            if (ShowMessage)
                MessageBox.Show(empty.Count + " zero length lines deleted.");
        }

        /// <summary>The distance between two points in plan.</summary>
        public static double Di2D(double[] p1, double[] p2)
        {
            return Math.Sqrt((p2[0] - p1[0]) * (p2[0] - p1[0]) + (p2[1] - p1[1]) * (p2[1] - p1[1]));
        }
    }
}

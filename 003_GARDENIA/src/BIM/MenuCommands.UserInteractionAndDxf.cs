/*
 * Lets the user pick one AutoCAD entity and then collects every entity inside the window
 * LLEFT–URIGHT that has the same entity type and shares some of its properties (layer, text style,
 * linetype, colour or block name) into a named selection set returned by ref. Each picker
 * re-prompts after any exception from the pick, the cast or the filter until the user answers No,
 * and then returns null. The selection sets can then be turned into Line3D segments or DXF
 * strings. Both conversions expand block references into transformed model-space copies, collect
 * those copies in TempObs and delete them once the conversion is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AutoCAD;
using System.Data;
using System.IO;
using ControlChars = Microsoft.VisualBasic.Constants;
using AEC.DelaunayTriangulator;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        #region "INTERACTION WITH USER"
        // GetValidatedEditorInput_GetEntity_AcadText
        // GetValidatedEditorInput_GetEntity_AcadLWPoly
        // GetValidatedEditorInput_GetEntity_AcadBlockRef(object prompt, string match)
        // GetValidatedEditorInput_GetEntity_AcadRotatedDimension

        private object GetValidatedEditorInput_GetEntity_AcadText(object prompt, ref AcadSelectionSet sst)
        {
            // The loop ends only when boolCheck is true. Because it is reset to false at the top
            // of each try, an exception from GetEntity, the AcadText cast or the filter leaves it
            // false and the prompt repeats.
            bool boolCheck = true;
            object obj;
            object pickedObject = null;
            do
            {
                try
                {
                    boolCheck = false;
                    ThisDrawing.Utility.GetEntity(out pickedObject, out obj, prompt);
                    // Casting a non-text pick to AcadText throws InvalidCastException, which lands
                    // in the catch. For a text, sst is replaced by a new set of TEXT entities that
                    // match its layer, style and height.
                    QuickFilterTextLayerStyleHeight((AcadText)pickedObject, ref sst);
                    // An empty set ends the picker without a retry. The null return lets the
                    // caller tell this case apart from a picked text.
                    if (sst.Count == 0)
                    {
                        boolCheck = false;
                        MessageBox.Show("No Text Found, Program exits!");
                        return null;
                    }
                    boolCheck = true;
                }
                catch
                {
                    // Any exception lands here, whatever its cause. Yes leaves boolCheck false and
                    // loops back to the prompt, No returns null. Every picker in this region
                    // follows the same pattern.
                    if (MessageBox.Show("Selected object is not DESIRED object. Choose correct one!\nClick YES to continue or NO to QUIT program!", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return null;
                    }
                }
            }
            while (!boolCheck);

            // The picked text is returned as object. The matching texts reach the caller only
            // through the ref sst.
            return pickedObject;
        }

        /// <summary>
        /// This overload only checks that the pick is a single text and returns it typed. No
        /// selection set is built.
        /// </summary>
        private AcadText GetValidatedEditorInput_GetEntity_AcadText(object prompt)
        {
            bool boolCheck = true;
            object obj;
            object pickedObject = null;
            AcadText acadText = null;
            do
            {
                try
                {
                    boolCheck = false;
                    ThisDrawing.Utility.GetEntity(out pickedObject, out obj, prompt);
                    // The cast is the only type check: a non-text pick throws before boolCheck is
                    // set.
                    acadText = (AcadText)pickedObject;
                    boolCheck = true;
                }
                catch
                {
                    if (MessageBox.Show("Selected object is not DESIRED object. Choose correct one!\nClick YES to continue or NO to QUIT program!", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return null;
                    }
                }
            }
            while (!boolCheck);

            return acadText;
        }

        private AcadLWPolyline GetValidatedEditorInput_GetEntity_AcadLWPoly(object prompt)
        {
            // This is the only picker that calls SetToCurrrentDocument before prompting.
            SetToCurrrentDocument();
            AcadLWPolyline aLWpolyline = null;
            bool boolCheck = true;
            object obj;
            object pickedObject = null;
            do
            {
                try
                {
                    boolCheck = false;
                    ThisDrawing.Utility.GetEntity(out pickedObject, out obj, prompt);
                    // A pick that is not a lightweight polyline fails this cast and goes to the
                    // retry prompt.
                    aLWpolyline = (AcadLWPolyline)pickedObject;
                    boolCheck = true;
                }
                catch
                {
                    if (MessageBox.Show("Selected object is not DESIRED object. Choose correct one!\nClick YES to continue or NO to QUIT program!", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return null;
                    }
                }
            }
            while (!boolCheck);

            return aLWpolyline;
        }

        private object GetValidatedEditorInput_GetEntity_AcadLWPoly(object prompt, ref AcadSelectionSet sst)
        {
            bool boolCheck = true;
            object obj;
            object pickedObject = null;
            do
            {
                try
                {
                    boolCheck = false;
                    ThisDrawing.Utility.GetEntity(out pickedObject, out obj, prompt);
                    // The polyline filter matches on layer and linetype only and fills sst under
                    // the set name "SSbr".
                    QuickFilterLWPolyline((AcadLWPolyline)pickedObject, ref sst);
                    boolCheck = true;
                }
                catch
                {
                    if (MessageBox.Show("Selected object is not DESIRED object. Choose correct one!\nClick YES to continue or NO to QUIT program!", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return null;
                    }
                }
            }
            while (!boolCheck);

            return pickedObject;
        }
        private object GetValidatedEditorInput_GetEntity_AcadPoint(object prompt, ref AcadSelectionSet ssp)
        {
            bool boolCheck = true;
            object obj;
            object pickedObject = null;
            do
            {
                try
                {
                    boolCheck = false;
                    ThisDrawing.Utility.GetEntity(out pickedObject, out obj, prompt);
                    // The point filter matches on layer only, into the set "SSP".
                    QuickFilterAcadPoint((AcadPoint)pickedObject, ref ssp);
                    boolCheck = true;
                }
                catch
                {
                    if (MessageBox.Show("Selected object is not DESIRED object. Choose correct one!\nClick YES to continue or NO to QUIT program!", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return null;
                    }
                }
            }
            while (!boolCheck);

            return pickedObject;
        }
        private object GetValidatedEditorInput_GetEntity_AcadArc(object prompt, ref AcadSelectionSet sst)
        {
            bool boolCheck = true;
            object obj;
            object pickedObject = null;
            do
            {
                try
                {
                    boolCheck = false;
                    ThisDrawing.Utility.GetEntity(out pickedObject, out obj, prompt);
                    // The arc filter matches on layer and linetype, into the shared set "SSbr".
                    QuickFilterAcadArc((AcadArc)pickedObject, ref sst);
                    boolCheck = true;
                }
                catch
                {
                    if (MessageBox.Show("Selected object is not DESIRED object. Choose correct one!\nClick YES to continue or NO to QUIT program!", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return null;
                    }
                }
            }
            while (!boolCheck);

            return pickedObject;
        }

        private object GetValidatedEditorInput_GetEntity_AcadLine(object prompt, ref AcadSelectionSet sst)
        {
            bool boolCheck = true;
            object obj;
            object pickedObject = null;
            do
            {
                try
                {
                    boolCheck = false;
                    ThisDrawing.Utility.GetEntity(out pickedObject, out obj, prompt);
                    // Lines must match layer, linetype and colour, and the filter fills the set
                    // "SSL".
                    QuickFilterLineLayerTypeColor((AcadLine)pickedObject, ref sst);
                    boolCheck = true;
                }
                catch
                {
                    if (MessageBox.Show("Selected object is not DESIRED object. Choose correct one!\nClick YES to continue or NO to QUIT program!", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return null;
                    }
                }
            }
            while (!boolCheck);

            return pickedObject;
        }
        private object GetValidatedEditorInput_GetEntity_AcadBlockRef(object prompt, ref AcadSelectionSet sst)
        {
            bool boolCheck = true;
            object obj;
            object pickedObject = null;
            do
            {
                try
                {
                    boolCheck = false;
                    ThisDrawing.Utility.GetEntity(out pickedObject, out obj, prompt);
                    // Block references must match layer and block name, and the filter fills the
                    // shared set "SSbr".
                    QuickFilterBlockRefsByBlock((AcadBlockReference)pickedObject, ref sst);
                    boolCheck = true;
                }
                catch
                {
                    if (MessageBox.Show("Selected object is not DESIRED object. Choose correct one!\nClick YES to continue or NO to QUIT program!", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return null;
                    }
                }
            }
            while (!boolCheck);

            return pickedObject;
        }

        private AcadBlockReference GetValidatedEditorInput_GetEntity_AcadBlockRef(object prompt)
        {
            AcadBlockReference aBR = null;
            bool boolCheck = true;
            object obj;
            object pickedObject = null;
            do
            {
                try
                {
                    boolCheck = false;
                    // HERE SET THE ZOOM IN PLAN VIEW TO GET VISUAL
                    ThisDrawing.Application.ZoomAll();
                    // The ZoomAll above runs before each prompt, so every retry starts from the
                    // full drawing extents.
                    ThisDrawing.Utility.GetEntity(out pickedObject, out obj, prompt);
                    // The value returned is the picked reference typed as AcadBlockReference. No
                    // selection set is built here.
                    aBR = (AcadBlockReference)pickedObject;
                    boolCheck = true;
                }
                catch
                {
                    if (MessageBox.Show("Selected object is not DESIRED object. Choose correct one!\nClick YES to continue or NO to QUIT program!", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return null;
                    }
                }
            }
            while (!boolCheck);

            return aBR;
        }




        /// <summary>
        /// THreeD
        /// </summary>
        /// <param name="t"></param>
        /// <param name="sst"></param>
        public void QuickFilterTextLayerStyleHeight(AcadText t, ref AcadSelectionSet sst)
        {
            // BoundaryCheck runs before the window corners LLEFT and URIGHT are read by Select
            // below.
            BoundaryCheck();

            try
            {
                // A set name can exist only once in SelectionSets, so Add fails if "SST" is still
                // there. The empty catch covers the first call, when there is nothing to delete.
                ThisDrawing.SelectionSets.Item("SST").Delete();
            }
            catch
            {

            }

            sst = ThisDrawing.SelectionSets.Add("SST");

            // The two arrays are parallel. FilterType[i] is a DXF group code, and FilterData[i] is
            // the value that entities must have for it. All four conditions must hold together.
            short[] FilterType = new short[4];
            object[] FilterData = new object[4];

            FilterType[0] = 8;  // layer
            FilterData[0] = t.Layer;

            FilterType[1] = 7; // TextStyle
            FilterData[1] = t.StyleName;

            FilterType[2] = 40; // TextHeight
            // Group code 40 compares the height as a double, so only texts with the same stored
            // height match.
            FilterData[2] = t.Height;

            FilterType[3] = 0; // TEXT
            FilterData[3] = "TEXT";

            // A window selection only finds objects shown on screen, so the view is zoomed to
            // extents first. ZoomPrevious then gives the user back the earlier view.
            ThisDrawing.Application.ZoomAll();
            sst.Select(AcSelect.acSelectionSetWindow, LLEFT, URIGHT, FilterType, FilterData);
            ThisDrawing.Application.ZoomPrevious();
        }

        /// <summary>
        /// THreeD
        /// </summary>
        /// <param name="t"></param>
        /// <param name="sst"></param>
        public void QuickFilterRotatedDimension(AcadDimRotated t, ref AcadSelectionSet sst)
        {
            BoundaryCheck();

            try
            {
                ThisDrawing.SelectionSets.Item("SST").Delete();
            }
            catch
            {

            }

            // This filter uses the same set name "SST" as the text filter, so calling either one
            // deletes the set built by the other.
            sst = ThisDrawing.SelectionSets.Add("SST");

            short[] FilterType = new short[2];
            object[] FilterData = new object[2];

            FilterType[0] = 8;  // layer
            FilterData[0] = t.Layer;

            FilterType[1] = 0; // DIMROTATED
            // In DXF every dimension kind has the entity type DIMENSION. Aligned, angular and
            // other dimensions on the same layer are therefore selected along with rotated ones.
            FilterData[1] = "DIMENSION";

            ThisDrawing.Application.ZoomAll();
            sst.Select(AcSelect.acSelectionSetWindow, LLEFT, URIGHT, FilterType, FilterData);
            ThisDrawing.Application.ZoomPrevious();
        }

        /// <summary>
        /// THreeD
        /// </summary>
        /// <param name="L"></param>
        /// <param name="ssl"></param>
        public void QuickFilterLineLayerTypeColor(AcadLine L, ref AcadSelectionSet ssl)
        {
            BoundaryCheck();

            try
            {
                ThisDrawing.SelectionSets.Item("SSL").Delete();
            }
            catch
            {

            }

            // Any AcadSelectionSet the caller still holds from an earlier call points to the
            // deleted "SSL" set once this runs.
            ssl = ThisDrawing.SelectionSets.Add("SSL");

            short[] FilterType = new short[4];
            object[] FilterData = new object[4];

            FilterType[0] = 8;  // layer
            FilterData[0] = L.Layer;

            FilterType[1] = 6; // line type
            FilterData[1] = L.Linetype;

            FilterType[2] = 62; // color
            // Group code 62 is the colour number. The enum value of the picked line's colour is
            // used, so only lines with that exact colour match.
            FilterData[2] = L.color;

            FilterType[3] = 0; // Entity Corrosponding to Line
            FilterData[3] = "LINE";

            // As in the text filter, the view is zoomed out first and then restored, so lines
            // outside the current view but inside the window are also selected.
            ThisDrawing.Application.ZoomAll();
            ssl.Select(AcSelect.acSelectionSetWindow, LLEFT, URIGHT, FilterType, FilterData);
            ThisDrawing.Application.ZoomPrevious();
        }

        /// <summary>
        /// THreeD
        /// </summary>
        /// <param name="br"></param>
        /// <param name="ssbr"></param>
        public void QuickFilterBlockRefsByBlock(AcadBlockReference br, ref AcadSelectionSet ssbr)
        {
            BoundaryCheck();

            try
            {
                // "SSbr" is shared by the block, polyline and arc filters. Each call deletes
                // whichever of those sets was built last.
                ThisDrawing.SelectionSets.Item("SSbr").Delete();
            }
            catch
            {

            }

            ssbr = ThisDrawing.SelectionSets.Add("SSbr");

            short[] FilterType = new short[3];
            object[] FilterData = new object[3];

            FilterType[0] = 8;  // layer
            FilterData[0] = br.Layer;

            FilterType[1] = 2; // Block Name
            // Group code 2 matches the block name of each INSERT, so only references to the same
            // block definition are kept.
            FilterData[1] = br.Name;

            FilterType[2] = 0; // Entity Corrosponding to a block refrence
            FilterData[2] = "INSERT";

            // Unlike the text and line filters, no zoom happens around this Select. The result
            // therefore depends on the part of the window shown when it runs.
            ssbr.Select(AcSelect.acSelectionSetWindow, LLEFT, URIGHT, FilterType, FilterData);
        }
        public void QuickFilterLWPolyline(AcadLWPolyline pl, ref AcadSelectionSet ssbr)
        {
            BoundaryCheck();

            try
            {
                ThisDrawing.SelectionSets.Item("SSbr").Delete();
            }
            catch
            {

            }

            ssbr = ThisDrawing.SelectionSets.Add("SSbr");

            short[] FilterType = new short[3];
            object[] FilterData = new object[3];

            FilterType[0] = 8;  // layer
            FilterData[0] = pl.Layer;

            FilterType[1] = 6; // line type
            FilterData[1] = pl.Linetype;

            FilterType[2] = 0; // Entity Corrosponding to a lightweight polyline
            FilterData[2] = "LWPOLYLINE";

            // The set holds LWPOLYLINE entities on the picked polyline's layer with its linetype.
            // Closed and open polylines are both taken.
            ssbr.Select(AcSelect.acSelectionSetWindow, LLEFT, URIGHT, FilterType, FilterData);
        }
        // QuickFilterAcadArc
        public void QuickFilterAcadArc(AcadArc pl, ref AcadSelectionSet ssbr)
        {
            BoundaryCheck();

            try
            {
                ThisDrawing.SelectionSets.Item("SSbr").Delete();
            }
            catch
            {

            }

            ssbr = ThisDrawing.SelectionSets.Add("SSbr");

            short[] FilterType = new short[3];
            object[] FilterData = new object[3];

            FilterType[0] = 8;  // layer
            FilterData[0] = pl.Layer;

            FilterType[1] = 6; // line type
            FilterData[1] = pl.Linetype;

            FilterType[2] = 0; // Entity Corrosponding to an arc
            FilterData[2] = "ARC";

            // Every ARC on the same layer with the same linetype is taken, whatever its radius or
            // angles.
            ssbr.Select(AcSelect.acSelectionSetWindow, LLEFT, URIGHT, FilterType, FilterData);
        }

        // QuickFilterAcadPoint
        public void QuickFilterAcadPoint(AcadPoint pl, ref AcadSelectionSet ssp)
        {
            BoundaryCheck();

            try
            {
                ThisDrawing.SelectionSets.Item("SSP").Delete();
            }
            catch
            {

            }

            // Points get their own set "SSP", so building it does not disturb "SSbr" or "SST".
            ssp = ThisDrawing.SelectionSets.Add("SSP");

            short[] FilterType = new short[2];
            object[] FilterData = new object[2];

            FilterType[0] = 8;  // layer
            FilterData[0] = pl.Layer;

            FilterType[1] = 0; // Entity Corrosponding to a Point
            FilterData[1] = "POINT";

            // The only match conditions are the entity type POINT and the picked point's layer.
            ssp.Select(AcSelect.acSelectionSetWindow, LLEFT, URIGHT, FilterType, FilterData);
        }

        /// <summary>
        /// Path is both input and output. It seeds the dialog's file name and, if the user
        /// confirms, is replaced by the chosen file. On Cancel it comes back unchanged and no file
        /// is touched.
        /// </summary>
        public static string FileSaveLocationCSV(ref string Path)
        {
            using (SaveFileDialog SFD = new SaveFileDialog())
            {
                // The filter string has the form "description|pattern", so the dialog lists and
                // suggests only .csv files.
                SFD.Filter = "Comma-separated values(*.CSV)|*.csv";
                SFD.FileName = Path;
                if (SFD.ShowDialog() == DialogResult.OK)
                {
                    Path = SFD.FileName;
                    // Once the dialog is confirmed, the file at Path is created or cut to
                    // zero length here. This fails if Path is empty or names a locked file.
                    using (StreamWriter sw = new StreamWriter(Path, false))
                    {
                        sw.Write("");
                    }
                }
            }
            // The same string is both returned and written back through ref Path.
            return Path;
        } //FileSaveLocationCSV
        #endregion "INTERACTION WITH USER"

        #region CONVERT TO LINE3D
        /// <summary>
        /// Lets the user pick a title block (block reference or closed polyline) and selects all matching objects
        /// </summary>
        /// <param name="exitProgram"></param>
        /// <returns>Selection set of matching objects</returns>
        private AcadSelectionSet EnclosingBoundary(ref bool exitProgram)
        {
            object o = null;
            string BracketPrompt = null;
            object JunkObject = null;
            BracketPrompt = "Select TITLE BLOCK Object/Block Reference!";

            // IsBoundary decides the view the user picks in: the LLEFT–URIGHT window when set, the
            // full extents otherwise.
            if (IsBoundary)
                ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT);
            else
                ThisDrawing.Application.ZoomAll();

            // This call has no try, unlike the pickers above, so an exception from GetEntity
            // passes straight to the caller.
            ThisDrawing.Utility.GetEntity(out JunkObject, out o, BracketPrompt);

            AcadSelectionSet sst = null;

            // The entity kind is checked through ObjectName rather than by casting. A block
            // reference leads to a set "SSbr" of references to the same block on the same layer.
            if (((AcadEntity)JunkObject).ObjectName == "AcDbBlockReference") //JunkObject is Object of type object. If it were Variant then refference would have worked
            {
                QuickFilterBlockRefsByBlock((AcadBlockReference)JunkObject, ref sst);
            }
            else if (((AcadEntity)JunkObject).ObjectName == "AcDbPolyline")
            {
                AcadLWPolyline p = (AcadLWPolyline)JunkObject;
                // An open polyline falls through with sst still null and exitProgram unchanged, so
                // the caller receives null without a message.
                if (p.Closed)
                {
                    BoundaryCheck();

                    try
                    {
                        ThisDrawing.SelectionSets.Item("SSpl").Delete();  //SSpl is selection set for POLYLINE - STEP 1
                    }
                    catch
                    {

                    }

                    if (IsBoundary)
                        ThisDrawing.Application.ZoomWindow(LLEFT, URIGHT);
                    else
                        ThisDrawing.Application.ZoomAll();

                    // Any other entity type leaves sst null.
                    sst = ThisDrawing.SelectionSets.Add("SSpl"); //SSpl is selection set for POLYLINE - STEP 2

                    // The five filters require the same layer, linetype, thickness (group code 39)
                    // and constant width (group code 43) as the picked polyline, plus the polyline
                    // entity type.
                    short[] FilterType = new short[5];
                    object[] FilterData = new object[5];

                    FilterType[0] = 8;   // Layer Filter
                    FilterData[0] = p.Layer;

                    FilterType[1] = 6;   // Linetype Filter
                    FilterData[1] = p.Linetype;

                    FilterType[2] = 39;   // Thickness Filter
                    FilterData[2] = p.Thickness;

                    FilterType[3] = 43;   // Width Filter
                    FilterData[3] = p.ConstantWidth;

                    FilterType[4] = 0;   // Entities Corresponding to a Polyline
                    FilterData[4] = "LWPolyline";

                    sst.Select(AcSelect.acSelectionSetWindow, LLEFT, URIGHT, FilterType, FilterData); // SSpl is selectionset for POLYLINE - STEP 3

                    FilterType = null;
                    FilterData = null;
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Selected object does NOT seem to be a TITLE BLOCK entity. \nSelect Block Reference OR Large Polyine that contains ONE entire cross Section");
                // exitProgram is set only on this branch, and it is never reset to false. Its
                // value on entry therefore stays for every other path.
                exitProgram = true;
            }

            JunkObject = null;

            // For the wrong-type branch and for an open polyline the result is null, so callers
            // must check it before iterating.
            return sst;
        }
        /// <summary>
        /// Converts the objects of a selection set to Line3D
        /// </summary>
        /// <param name="SSin"></param>
        /// <param name="ConvertedLines"></param>
        private void ConvertAllObjectsToLines(AcadSelectionSet SSin, ref List<Line3D> ConvertedLines)
        {
            // AE is reused for each block reference, while TempObs keeps growing. This way every
            // temporary copy made during the loop is deleted at the end.
            List<AcadEntity> AE = new List<AcadEntity>();
            List<AcadEntity> TempObs = new List<AcadEntity>(); // to purge/ delete, temporary objects created
            foreach (AcadEntity o in SSin)
            {
                // A line becomes one Line3D from its start point to its end point, both read as
                // three-value coordinate arrays.
                if (o.ObjectName == "AcDbLine")
                {
                    //to convert AcadLine to Line3D also reference "LinesToPoints", "CrossSectionEditor" and "RoadwayModelGenerator"
                    ConvertedLines.Add(new Line3D((double[])((AcadLine)o).StartPoint, (double[])((AcadLine)o).EndPoint)); 
                }
                else if (o.ObjectName == "AcDbPolyline")
                {
                    // Polylines go to PolylineToLINES together with the same output list, passed
                    // by ref.
                    PolylineToLINES(o, ref ConvertedLines);
                }
                else if (o.ObjectName == "AcDbArc")
                {
                    // An arc is approximated by the two chords built in ArcToTwoLINES.
                    ArcToTwoLINES(o, ref ConvertedLines);
                }
                else if (o.ObjectName == "AcDbBlockReference")
                {
                    // Clearing AE keeps the entities of earlier references from being converted
                    // twice.
                    AE.Clear();
                    ExtractObjectsFromBlock((AcadBlockReference)o, ref AE, ref TempObs);

                    // Nested references are already expanded by ExtractObjectsFromBlock, so only
                    // lines, polylines and arcs are checked. Circles and other entities inside
                    // blocks are skipped.
                    foreach (AcadEntity e in AE)
                    {
                        if (e.ObjectName == "AcDbLine")
                        {
                            ConvertedLines.Add(new Line3D((double[])((AcadLine)e).StartPoint, (double[])((AcadLine)e).EndPoint));
                        }
                        else if (e.ObjectName == "AcDbPolyline")
                        {
                            PolylineToLINES(e, ref ConvertedLines);
                        }

                        else if (e.ObjectName == "AcDbArc")
                        {
                            ArcToTwoLINES(e, ref ConvertedLines);
                        }
                    }
                }
            }

            // DELETE ANY TEMPORARY OR UN DESIRABLE OBJECTS
            foreach (AcadEntity e in TempObs)
                e.Delete();
        }
        /// <summary>
        /// The middle point lies at the start angle plus half the included angle. Example: centre
        /// (0,0,0), radius 10, StartAngle 0, TotalAngle π/2 gives MidAng π/4 and MP (7.07,7.07,0).
        /// The chords are then (10,0,0)–(7.07,7.07,0) and (7.07,7.07,0)–(0,10,0).
        /// </summary>
        private static void ArcToTwoLINES(AcadEntity ae, ref List<Line3D> ConvertedLines)
        {
            double[] Cen = (double[])((AcadArc)ae).Center;
            double[] SP = (double[])((AcadArc)ae).StartPoint;
            double[] EP = (double[])((AcadArc)ae).EndPoint;
            // The angles are radians measured counter-clockwise, so adding half of TotalAngle to
            // StartAngle always lands on the arc itself.
            double MidAng = ((AcadArc)ae).StartAngle + ((AcadArc)ae).TotalAngle / 2.0; ;
            double[] MP = new double[3];
            MP[0] = Cen[0] + ((AcadArc)ae).Radius * Math.Cos(MidAng);
            MP[1] = Cen[1] + ((AcadArc)ae).Radius * Math.Sin(MidAng);
            // The middle point takes the centre's Z, matching the arc's elevation.
            MP[2] = Cen[2];

            ConvertedLines.Add(new Line3D(SP, MP));
            ConvertedLines.Add(new Line3D(MP, EP));
        }
        #endregion CONVERT TO LINE3D


        #region CONVERT TO DXF
        /// <summary>
        /// Converts the objects of a selection set to DXF strings
        /// </summary>
        /// <param name="ss"></param>
        /// <param name="basePoint"></param>
        /// <param name="dxfFile"></param>
        /// <param name="BName"></param>
        /// <param name="lines">DXF lines</param>
        public void ConvertSelectionSetObjects(AcadSelectionSet ss, 
            double[] basePoint, string dxfFile, string BName, ref List<string> lines)
        {
            // AE collects what is converted: the expanded copies of each block reference, followed
            // by every entity of the set itself. TempObs holds only the copies.
            List<AcadEntity> AE = new List<AcadEntity>();
            List<AcadEntity> TempObs = new List<AcadEntity>(); // to purge/ delete, temporary objects created
            // MPoint is the origin, the target of the first move and the start of the move back.
            double[] MPoint = new double[3];
            foreach (AcadEntity o in ss)
            {
                if (o.ObjectName == "AcDbBlockReference")
                {
                    ExtractObjectsFromBlock((AcadBlockReference)o, ref AE, ref TempObs);
                }

                // Block references are added as well. ConvertAcadEntitiesToDXFStrings has no case
                // for them, so only their expanded copies produce DXF output.
                AE.Add(o);
            }

            //Move each Entity from "basePoint" to the origin
            foreach (AcadEntity ae in AE)
            {
                // Moving from basePoint to the origin writes coordinates relative to basePoint.
                // Example: with basePoint (100,50,0), a line (110,50)–(120,60) is written as
                // (10,0)–(20,10).
                ae.Move(basePoint, MPoint);
            }

            //CONVERT ALL ACAD ENTITIES TO DXF STRINGS AND SAVE TO A LIST<STRING>
            #region DXF String Colllection is returned
            string LyrName = BName;
            // Every entity is written on the layer named by BName. The list that comes back is the
            // same one passed in, with the new strings appended.
            lines = ConvertAcadEntitiesToDXFStrings(lines, AE, LyrName);
            #endregion

            //Move each Entity back to "basePoint"
            foreach (AcadEntity ae in AE)
            {
                // The reverse move puts the drawing's own entities back where they were. The
                // copies move too, just before they are deleted.
                ae.Move(MPoint, basePoint);
            }

            // DELETE ANY TEMPORARY OBJECTS
            foreach (AcadEntity e in TempObs)
                e.Delete();
        }
        /// <summary>
        ///     Extracts Line, Polyline, and Arc from a Block
        /// </summary>
        /// <param name="br"></param>
        /// <param name="AE"></param>
        /// <param name="TempObs"></param>
        private static void ExtractObjectsFromBlock(AcadBlockReference br,
            ref List<AcadEntity> AE, ref List<AcadEntity> TempObs)
        {
            // Each line, polyline and arc of the block definition is recreated in model space. It
            // is then transformed about the block origin and moved to the reference's insertion
            // point.
            string brName = br.Name;
            double[] inPt = (double[])br.InsertionPoint;
            double[] bk_orig = (double[])ThisDrawing.Blocks.Item(brName).Origin;
            // Mirror takes two points on the mirror line. This second point lies one unit along Y
            // from the block origin, so the axis is vertical and X is flipped. Example: (3,2)
            // becomes (-3,2) with the origin at (0,0).
            double[] normal = { bk_orig[0], bk_orig[1] + 1, bk_orig[2] };
            // An X factor of exactly -1 mirrors the copies. Each copy is then scaled by the X
            // factor's size and turned by the reference's rotation about the block origin.
            double[] scales = {
                (double)br.XScaleFactor,
                (double)br.YScaleFactor,
                (double)br.ZScaleFactor
            };

            // The copies keep the type-specific variables, so the transform calls below act on
            // them.
            AcadLine L;
            AcadLWPolyline pl;
            AcadArc arc;

            foreach (AcadEntity e in ThisDrawing.Blocks.Item(brName))
            {
                if (e.ObjectName == "AcDbLine")
                {
                    L = ThisDrawing.ModelSpace.AddLine(((AcadLine)e).StartPoint, ((AcadLine)e).EndPoint);
                    // Mirror returns a new entity, and L is switched to that copy. Scaling and
                    // rotation then act on the mirrored result.
                    if (scales[0] == -1)
                        L = (AcadLine)L.Mirror(bk_orig, normal);
                    L.ScaleEntity(bk_orig, Math.Abs(scales[0]));
                    L.Rotate(bk_orig, br.Rotation);

                    // The order is mirror, scale, rotate about the block origin, then move to the
                    // insertion point. Example: origin (0,0,0), insertion (100,200,0), X scale 2,
                    // rotation 0: a line (1,0)–(2,0) becomes (2,0)–(4,0) and then
                    // (102,200)–(104,200).
                    L.Move(bk_orig, inPt);
                    TempObs.Add((AcadEntity)L);
                    AE.Add((AcadEntity)L);
                }
                else if (e.ObjectName == "AcDbPolyline")
                {
                    // The copy is built from the definition polyline's vertex list only.
                    pl = ThisDrawing.ModelSpace.AddLightWeightPolyline(((AcadLWPolyline)e).Coordinates);

                    if (scales[0] == -1)
                        pl = (AcadLWPolyline)pl.Mirror(bk_orig, normal);
                    pl.ScaleEntity(bk_orig, Math.Abs(scales[0]));
                    pl.Rotate(bk_orig, br.Rotation);

                    pl.Move(bk_orig, inPt);
                    TempObs.Add((AcadEntity)pl);
                    AE.Add((AcadEntity)pl);
                    
                }
                else if (e.ObjectName == "AcDbArc")
                {
                     // The arc is rebuilt from centre, radius and start and end angles, then
                     // transformed the same way as lines.
                     arc = ThisDrawing.ModelSpace.AddArc(((AcadArc)e).Center,
                        ((AcadArc)e).Radius, ((AcadArc)e).StartAngle, ((AcadArc)e).EndAngle);

                    if (scales[0] == -1)
                        arc = (AcadArc)arc.Mirror(bk_orig, normal);
                    arc.ScaleEntity(bk_orig, Math.Abs(scales[0]));
                    arc.Rotate(bk_orig, br.Rotation);

                    arc.Move(bk_orig, inPt);
                    TempObs.Add((AcadEntity)arc);
                    AE.Add((AcadEntity)arc);
                }
                else if (e.ObjectName == "AcDbBlockReference")
                {
                    // first marks where the nested reference's copies start in AE. The recursive
                    // call has already applied the inner reference's transform, so this loop adds
                    // only the outer reference's mirror, scale, rotation and move to those
                    // entries.
                    int first = AE.Count;
                    ExtractObjectsFromBlock((AcadBlockReference)e, ref AE, ref TempObs);
                    for (int i = first; i < AE.Count; i++)
                    {
                        if (scales[0] == -1)
                        {
                            // The mirrored copy replaces the entry in AE and is also recorded in
                            // TempObs for deletion.
                            AE[i] = (AcadEntity)AE[i].Mirror(bk_orig, normal);
                            TempObs.Add(AE[i]);
                        }
                        AE[i].ScaleEntity(bk_orig, Math.Abs(scales[0]));
                        AE[i].Rotate(bk_orig, br.Rotation);
                        AE[i].Move(bk_orig, inPt);
                    }
                }
            }
        }

        /// <summary>
        /// Each entity is sent to a DXF writer chosen by its ObjectName. Types other than line,
        /// lightweight polyline, circle and arc add nothing.
        /// </summary>
        private static List<string> ConvertAcadEntitiesToDXFStrings(List<string> lines, List<AcadEntity> AE, string LyrName)
        {
            for (int o = 0; o < AE.Count; o++)
            {
                if (((AcadEntity)AE[o]).ObjectName == "AcDbLine")
                {
                    DXF.DxfLine(LyrName,
                        (int)((AcadLine)AE[o]).color,
                        (AcadLine)AE[o], ref lines);
                }
                else if (((AcadEntity)AE[o]).ObjectName == "AcDbPolyline")
                {
                    DXF.DxfPolylineLW(LyrName,
                        (int)((AcadLWPolyline)AE[o]).color,
                        (AcadLWPolyline)AE[o], ref lines);
                }
                else if (((AcadEntity)AE[o]).ObjectName == "AcDbCircle")
                {
                    // Circles are written with their centre, radius and thickness. Unlike the
                    // other branches, no colour is passed.
                    DXF.DXF_2DCircle(lines, LyrName, (double[])((AcadCircle)AE[o]).Center,
                        (double)((AcadCircle)AE[o]).Radius,
                        new double?((double)((AcadCircle)AE[o]).Thickness));
                }
                else if (((AcadEntity)AE[o]).ObjectName == "AcDbArc")
                {
                    DXF.DxfArc(LyrName,
                        (int)((AcadArc)AE[o]).color,
                        (AcadArc)AE[o], ref lines);
                }
            }
            // The list passed in is returned after strings are appended to it, so the caller's
            // reference and the result are the same list.
            return lines;
        }
        #endregion "CONVERT TO DXF"
    }
}

/*
 * Registers AutoCAD commands on a partial class: returning block contents to layers named in their
 * extended data, moving block contents to the current layer, exploding block references in
 * repeated passes, grouping and interactively erasing grouped shapes, and drawing construction
 * lines (xlines) through shape centroids or between paired parallel lines. Most commands first
 * call LayerWarning and BoundaryCheck. They then build a selection filter as two parallel arrays,
 * DXF group codes and their values (8 for layer name, 0 for entity type), and pass it to the
 * class's selection helpers. The xline commands finish by calling ReferenceLines_Duplicates on the
 * drawing as a whole.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TerrainLib;
using Autodesk.AutoCAD.Runtime;
using UOSID = System.IntPtr;

using AcadAcCmColorLib = Autodesk.AutoCAD.Colors.Color;
using AutoCAD;
using System.Drawing;
using AEC.DelaunayTriangulator;
using System.Linq;

using System.Windows;
using ColorIndex;
using Microsoft.VisualBasic;

namespace GARDENIA.BIM
{
	public partial class MenuCommands 
	{	
		#region Map Utilities 
		[CommandMethod("BlockBackToOriginalLayers")] 
		public void BlockBackToOriginalLayers()
		{
			// A null result means nothing usable was picked, and the command ends without changes.
			AcadBlockReference tblockReference = GetValidatedEditorInput_GetEntity_AcadBlockRef("Pick Block Reference!");
			if (tblockReference == null)
				return;
			string BLOCKNAME = tblockReference.Name;
			object xDataType = null;
			object xDataValue = null;
			object[] PowerOut_AllFeeders;
			string AsBuildtLayer;
			List<string> AllLayers = ListLayersAll();
			// Walks the block definition rather than the picked reference, so every reference of
			// this block in the drawing changes.
			foreach (AcadEntity item2  in ThisDrawing.Blocks.Item(BLOCKNAME))
			{
				// Expects every entity in the definition to carry xdata under this application
				// name; the cast and the read of element 2 below assume an array of at least three
				// values.
				item2.GetXData("AECCUTFILL_BlocksManaged", out xDataType, out xDataValue);
				PowerOut_AllFeeders = (object[])xDataValue;
				AsBuildtLayer = PowerOut_AllFeeders[2].ToString();
				// AllLayers is a sorted snapshot taken before the loop and is not updated after
				// CreateLayer runs here.
				if (!AllLayers.Contains(AsBuildtLayer))
				{
					// A new layer takes the entity's own true colour, each RGB component cast to a
					// byte, with a continuous linetype.
					byte R = (byte)item2.TrueColor.Red;
					byte G = (byte)item2.TrueColor.Green;
					byte B = (byte)item2.TrueColor.Blue;
					CreateLayer(AsBuildtLayer, (AcadAcCmColorLib.FromRgb(R,G,B)), "CONTINUOUS");
				}
				item2.Layer = AsBuildtLayer;
				item2.Linetype = item2.Linetype;
				item2.Lineweight = item2.Lineweight;
			}
		}
		/// <summary>
		/// Gathers every layer name in the drawing, skipping any layer whose name cannot be read,
		/// and returns the list sorted.
		/// </summary>
		List<string> ListLayersAll()
		{
			List<string> LayersAll = new List<string>();
			foreach (AcadLayer item in ThisDrawing.Layers)
			{
				try { LayersAll.Add(item.Name.ToString()); }catch { };
			}
			LayersAll.Sort();
			return LayersAll;
		}
		#endregion
	
		#region BLOCK MANAGEMENT 
		[CommandMethod("BlockINSERT_ToCurrentLayer")]
		public void BlockINSERT_ToCurrentLayer()
		{
			AcadSelectionSet ssetObj = null;
			// Fills ssetObj with block references the user picks on screen, using the "INSERT"
			// type and "*" arguments.
			QF_On_Screen("INSERT","*", ref ssetObj , "SSN");
			foreach (AcadBlockReference myBlock in ssetObj)
			{
				AcadBlockReference BlockRef = myBlock;
				// Changes the parts of the block definition, so every reference of each picked
				// block moves too, not only the picked one.
				foreach (AcadEntity myBlockPart in ThisDrawing.Blocks.Item(BlockRef.Name))
				{
					myBlockPart.Layer = ThisDrawing.ActiveLayer.Name;
				}
			}
		}
		[CommandMethod("ExplodeAllBlocks")] 
		public void ExplodeAllBlocks()
		{
			int iCounterPass= 0;
			AcadSelectionSet ssetObj = null;
			short[] groups1 = new short[2];
			object[] values1 = new object[2];
			int TrailsCounter= 0;

			int ERES=0;
			// The first prompt only confirms; No ends the command before anything is selected.
			ERES = (int)System.Windows.Forms.MessageBox.Show("This Command explodes all BLOCK Reference objects in the drawing;\r\nNon-Block-Ref Objects shall NOT be exploded;\r\nYour drawing size may grow HUGE!\r\nDo you wish to GO AHEAD?","",MessageBoxButtons.YesNo);
			if (ERES ==(int)System.Windows.Forms.DialogResult.No) 
			{
				return;
			}
			bool IsFromAllLayers = false;
			if (System.Windows.Forms.MessageBox.Show("Click YES to Explode from ALL Layers and NO for Current Layer ","",MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				IsFromAllLayers = true;
			}
			// Group code 8 filters by layer name; "*" matches every layer, otherwise only the
			// active layer qualifies.
			groups1[0] = 8;
			if (IsFromAllLayers)
			{
				values1[0] = "*";
			}
			else
			{
				values1[0] = ThisDrawing.ActiveLayer.Name;
			}
			
			// Group code 0 with "INSERT" limits the filter to block references.
			groups1[1] = 0;
			values1[1] = "INSERT";
			BoundaryCheck();
          
			string OneLine =  Microsoft.VisualBasic.Interaction.InputBox("How many trails do you wish to make to explode nested blocks?","","2",-1,-1);
			// If the input is not a number, TryParse leaves 0, and one pass runs: the pass counter
			// is raised before the check. With the default "2", at most two passes run.
			int.TryParse(OneLine,out TrailsCounter);
			// Sets the BLOCKEDITLOCK system variable to 0 through the command line; each "\r" acts
			// as Enter.
			ThisDrawing.SendCommand("_BLOCKEDITLOCK\r0\r");
			// IsBoundary is the state BoundaryCheck leaves behind; without a boundary nothing is
			// exploded.
			if (IsBoundary)
			{

				// Each pass regenerates the view, purges unused definitions, then selects the
				// remaining block references in the window and explodes them, so references nested
				// one level deeper surface for the next pass.
				do 
				{
					ssetObj =null;
					ThisDrawing.Regen(AcRegenType.acActiveViewport);
					ThisDrawing.PurgeAll() ;

					FilterObjectsSingleWindow1(ref ssetObj, groups1, values1);
					if (ssetObj.Count != 0) {
						// Explodes the previous selection set; the trailing spaces act as Enter
						// keys that end object selection.
						ThisDrawing.SendCommand("_EXPLODE _Previous  ");
					}
					
					iCounterPass++;
					if (iCounterPass>=TrailsCounter) {break ;}
				} while (ssetObj.Count != 0)  ;
				
				// The count comes from the last selection made in the loop, taken before that
				// pass's explode ran.
				if (ssetObj.Count != 0) 
				{
					System.Windows.Forms.MessageBox.Show("There are <" + ssetObj.Count + "> Block(s) that the AutoCAD is not able to EXPLODE them, TRY removing MANUALLY.");
					ERES = (int)System.Windows.Forms.MessageBox.Show("Do you wish to remove these BLOCKS from the drawing","",MessageBoxButtons.YesNo);
					if (ERES ==(int)System.Windows.Forms.DialogResult.Yes) 
					{
						RemoveOBjectsFromBlocks();
					}
				}
				
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("No Valid Boundary Found! Try again");
			}
		}
		#endregion
		
		#region Special Tools
		[CommandMethod("GROUP_OBJECTS")] 
		public void GROUP_OBJECTS()
		{
            // LayerWarning returning false aborts the command before anything is selected.
            if (!LayerWarning()) { return;}
            BoundaryCheck();
			AcadSelectionSet ssetObj = null ;
			int a = 0;
			int c = 0;
			short[] groups1 = new short[2];
			object[] values1 = new object[2];
			string[] CampusTypes1 = new string[0] ;
			AcadEntity[] Poles = null;
			// ColumnsObjectTypes fills the list of type names; "AcDbCircle" maps to a Circle
			// filter and every other name maps to LWPolyline.
			ColumnsObjectTypes( ref CampusTypes1);
			groups1[0] = 8;
			values1[0] = ThisDrawing.ActiveLayer.Name;
			groups1[1] = 0;
            for (c = 0; c < CampusTypes1.Length; c++)
            {
				if (CampusTypes1[c] =="AcDbCircle")
				{
					values1[1] = "Circle";
				}
				else
				{
					values1[1] = "LWPolyline";
				}
				// The user selects on screen, limited to the active layer and the current type.
				FilterOnScreen1(ref ssetObj,groups1,values1) ;
				// Copies the selection into the array handed to GroupLabel_Polies, growing it one
				// slot per item.
				for (a=0;a<=ssetObj.Count-1;a++) {
					Array.Resize(ref Poles,a + 1);
					Poles[a] = ssetObj.Item(a);
				}
				GroupLabel_Polies(Poles);
			}
		}
		[CommandMethod("DELETE_GROUPED_OBJECTS")]
		public void DELETE_GROUPED_OBJECTS() 
		{
			AcadSelectionSet ssetObj = null ;
			AcadGroup myGroup ;
			AcadSelectionSet ssetObj1 = null ;
			// Red marks every member of each group in turn, whether or not the user then erases
			// it.
			AcadAcCmColor Col = new AcadAcCmColor();
			Col.SetRGB(255,0,0);
			try 
			{
				// Removes a leftover "RemoveOBJS" set from an earlier run, because Add fails when
				// the name is already taken; when no such set exists, the error is ignored.
				ThisDrawing.SelectionSets.Item("RemoveOBJS").Delete();
			}
			catch
			{
				
			}
            if (!LayerWarning()) { return;}
			BoundaryCheck(); 
			ssetObj1 = ThisDrawing.SelectionSets.Add("RemoveOBJS");
			foreach (AcadGroup grp in ThisDrawing.Groups)
			{
				myGroup = grp;
				// The items array has one slot per group member, so it can be added to the erase
				// set after the group is gone.
				object[] items = new object[myGroup.Count - 1+ 1];
				int j = 0;
				while (j <= myGroup.Count - 1)
				{
					myGroup.Item(j).TrueColor = Col;
					items[j] = myGroup.Item(j);
					j++;
				}
				// Switches to top view and highlights the group, so the user can see it while
				// answering the prompt.
				Top_View();
				myGroup.Highlight(true);
				// Item 0 of each group shows its area: a lightweight polyline's, or a circle's for
				// the circle groups (Gc-n).
				if (System.Windows.Forms.MessageBox.Show("Group Name: <" + (string)myGroup.Name + "> has objects with area = " + (myGroup.Item(0) is AcadCircle ? ((AcadCircle)myGroup.Item(0)).Area : ((AcadLWPolyline)myGroup.Item(0)).Area) + "\r\nDo you want to erase items in this group?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					// DeleteText receives the group name before the group object is deleted; the
					// members themselves are erased through the selection set afterwards.
					DeleteText(Convert.ToString(myGroup.Name));
					myGroup.Delete();
					ssetObj1.AddItems(items);
					ssetObj1.Erase();
				}
			}
			// Regenerates once after every group has been offered.
			ThisDrawing.Regen(AcRegenType.acActiveViewport);
		}
		[CommandMethod("RX_LINES_THRU_CENTROIDS")]
		public void RX_LINES_THRU_CENTROIDS()
		{
			AcadSelectionSet ssetObj = null;
			object myEnti  = null;
			double[] point1 = new double[3];
			double[] point2 = new double[3];
			double[] P3 = new double[3];
			AcadXline myXline = null;
			AcadXline myXline_2 = null;
			int a = 0;
			int Counter= 0;
			object myXlines_1 = null;
			AcadLine line_01 = null;
			AcadLine line_02 = null;
			bool OrientationIsDefined = false;
			short[] groups1 = new short[2];
			object[] values1 = new object[2];
			string[] CampusTypes1 = new string[0] ;
			double[] XLyPointCoords=new double[3];
			double[] point3 = new double[3];
			double[] points = new double[3];
			double[] P1= new double[3];
			AcadLayer MyActiveLayer = null;
			int ERESULT= 0;
			object PLine_Coord = "Boundary";
            if (!LayerWarning()) { return;}
			BoundaryCheck();
			// Answering Yes makes the user pick two lines whose angles then orient the two xlines
			// at every shape.
			ERESULT = (int)System.Windows.Forms.MessageBox.Show("Do you need to define Orientation of Reference Lines?","",MessageBoxButtons.YesNo);
			if (ERESULT ==(int)System.Windows.Forms.DialogResult.Yes) 
			{
				PLine_Coord = "Select FIRST Orientation Line";
				try
				{
					// GetEntity throws when the pick is cancelled, and the AcadLine cast throws
					// when the pick is not a line; both end the command in the catch below.
					ThisDrawing.Utility.GetEntity(out myXlines_1, out myEnti, (string)PLine_Coord);
					line_01 = (AcadLine)myXlines_1;
					PLine_Coord = "Select SECOND Orientation Line";
					ThisDrawing.Utility.GetEntity(out myXlines_1, out myEnti, (string)PLine_Coord);
					line_02 = (AcadLine)myXlines_1;
					OrientationIsDefined = true;
				}
				catch
				{
					System.Windows.Forms.MessageBox.Show("Program closed due to cacellation");
					return;
				}
				// When the VB error object holds a nonzero number, two 50-unit lines are drawn
				// from LLEFT, one along +Y and one along +X, and used as orientation lines.
				if (Information.Err().Number != 0) 
				{
                    System.Windows.Forms.MessageBox.Show("Error in choosing Orientation Lines; program creates two lines at LOWER LEFT Corner and sets automatically in X & Y directions");
					points[0] = LLEFT[0];
					points[1] = LLEFT[1];
					point3[0] = points[0];
					point3[1] = points[1] + 50;
					line_01 = (AcadLine)ThisDrawing.ModelSpace.AddLine(points, point3);
					point3[0] = points[0] + 50;
					point3[1] = points[1];
					line_02 = (AcadLine)ThisDrawing.ModelSpace.AddLine(points, point3);
					line_01.Layer = "Boundary";            
					line_02.Layer = "Boundary";            
					OrientationIsDefined = true;
				}
				else if (!OrientationIsDefined)
				{
					System.Windows.Forms.MessageBox.Show("Program closed");
					return;
				}
			}
			Top_View();
			MyActiveLayer = ThisDrawing.ActiveLayer ;
			// P3 is the +Z unit vector; setting it as each shape's normal, with elevation 0, lays
			// the shape flat in the XY plane before its centre is taken.
			P3[0] = 0;
			P3[1]= 0;
			P3[2] = 1;
			ColumnsObjectTypes(ref CampusTypes1);
            for (Counter = 0; Counter < CampusTypes1.Length; Counter++)
            {
				groups1[0] = 8;
				
				values1[0] = MyActiveLayer.Name;
				groups1[1] = 0;
                if (CampusTypes1[Counter] =="AcDbCircle")
				{
                    values1[1] = "Circle";
                } else {
					values1[1] = "LWPolyline";
				}
				// Selects shapes of the current type on the active layer inside a single window.
				FilterObjectsSingleWindow1(ref ssetObj,groups1,values1) ;
				for (a=0;a<=ssetObj.Count-1;a++) 
				{
					double[] Coordinates = null;
					// Only "AcDbPolyline" takes the polyline branch; every other type name is
					// handled as a circle.
					if (CampusTypes1[Counter]=="AcDbPolyline") {
						((AcadLWPolyline)ssetObj.Item(a)).Normal = (object)P3;
						SetElevationsToLevel(ssetObj.Item(a), 0);
						// Closing the polyline first makes the centroid that of the closed
						// outline.
						if (((AcadLWPolyline)ssetObj.Item(a)).Closed==false) {
							((AcadLWPolyline)ssetObj.Item(a)).Closed = true ;
						}
						Coordinates = (double[])((AcadLWPolyline)ssetObj.Item(a)).Coordinates;
						double[] center = new double[2];
						// The coordinates arrive flat as x0, y0, x1, y1 and so on; the centroid
						// supplies the x and y of the point both xlines pass through.
						center = MathFunctions.GetCentroidOfPolyline(Coordinates);
						points[0] = center[0];
						points[1] = center[1];
						points[2] = 0;
					} else {
						((AcadCircle)ssetObj.Item(a)).Normal = (object)P3;
						SetElevationsToLevel(ssetObj.Item(a), 0);
						// The circle centre is flattened to z = 0 and written back to the circle
						// before being used as the xline's base point.
						points = (double[])((AcadCircle)ssetObj.Item(a)).Center;
						points[2] = 0 ;
						((AcadCircle)ssetObj.Item(a)).Center = (object)points;
					}
					// Creates a horizontal xline through the point, then copies it, so the two
					// lines can be rotated about that point to different angles.
					createRX(points, MyActiveLayer.Name, ref myXline);
					myXline_2 = (AcadXline)myXline.Copy();
					if (OrientationIsDefined == false)
					{
						// With no orientation lines, the two xlines follow the first and second
						// segments of the polyline's own outline; a circle has none, so its two
						// run in Y and X, as the fallback orientation lines do.
						myXline.Rotate(points, Coordinates == null ? Math.PI / 2 : SegmentAngleOfPolyline(Coordinates, false));
						myXline_2.Rotate(points, Coordinates == null ? 0 : SegmentAngleOfPolyline(Coordinates, true));
					}
					else
					{
						// The orientation lines' angles are measured from the X axis, so rotating
						// the horizontal xlines by them makes each one parallel to its orientation
						// line.
						myXline.Rotate(points, (double)line_01.Angle);
						myXline_2.Rotate(points, (double)line_02.Angle);
					}
				}
			}
			// Runs once after all shapes of all types have their xlines.
			ReferenceLines_Duplicates();
		}
		/// <summary>
		/// Reads the flat x, y vertex array of a lightweight polyline: the first segment runs from
		/// vertex 0 (indexes 0–1) to vertex 1 (indexes 2–3), and the second from vertex 1 to vertex
		/// 2 (indexes 4–5). The second segment therefore needs at least six values. For (0,0),
		/// (10,0), (10,10), the first segment is from (0,0) to (10,0) and the second from (10,0) to
		/// (10,10).
		/// </summary>
		public double SegmentAngleOfPolyline(double[] coords,bool  isSecondSegment)
		{
			double angle = 0;
			double[] P1  = new double[2];
			double[] P2 = new double[2]  ;
			if (isSecondSegment== false) {
				P1[0] = coords[0];
				P1[1] = coords[1];
				P2[0] = coords[2];
				P2[1] = coords[3];
			} else {
				P1[0] = coords[2];
				P1[1] = coords[3];
				P2[0] = coords[4];
				P2[1] = coords[5];
			}
			angle = MathFunctions.GetAngleinRadiansOfLine2D(P1, P2);
			return angle;
		}
		/// <summary>
		/// Builds a horizontal xline through P1 and a point one unit along +X, puts it on layer y
		/// and gives it yellow colour, the CENTER linetype and zero lineweight; CENTER has to be
		/// loaded in the drawing for the assignment to succeed.
		/// </summary>
		public void createRX(double[] P1, string y, ref AcadXline x)
		{
			double[] P2 = new double[3]  ;
			P2[0] = P1[0] + 1 ;
			P2[1] = P1[1] ;
			P2[2] = 0 ;
			x = ThisDrawing.ModelSpace.AddXline(P1, P2);
			x.Layer = y;
			x.color = ACAD_COLOR.acYellow;
			x.Linetype = "CENTER";
			x.LinetypeScale = 1;
			x.Lineweight = ACAD_LWEIGHT.acLnWt000;
		}
		[CommandMethod("RX_LINES_THRU_PAIRED_LINES")]
		public void RX_LINES_THRU_PAIRED_LINES()
		{
			AcadSelectionSet ssetObj  = null;
			AcadSelectionSet ssetObj_InProximity = null;
			int a = 0;
			int Counter = 0;
			int c = 0;
			AcadLine[] Pterimiter = new AcadLine[1];
			double GAPThickness = 0;
			AcadLine[] OneLine= new AcadLine[1];
			AcadLine[] LinesToProcess= null;
			double[] XLyPointCoords = null;
			AcadXline myXline = null;
			double[] points= new double[3];
			double AngleOrientation = 0 ;
			AcadCircle Crl = null;
            if (!LayerWarning()) { return;}
			BoundaryCheck();
			if (System.Windows.Forms.MessageBox.Show("This command recongnises PAIRED LINES with specified GAP Distance.\r\nThe command also draws a center-line passing though middle of these PAIRED LINES.\r\nIf you DO NOT have them, use other commands to convert to LINES and then RETRY!\r\nClick YES to proceed and NO to ABORT.","",MessageBoxButtons.YesNo) == DialogResult.No)
			{
				return;
			}

			// Collects every line on the active layer into ssetObj.
			QuickFilter1("Line", ThisDrawing.ActiveLayer.Name, ref  ssetObj);
			// The suggested thickness is the distance between the first two lines, rounded to
			// three decimals, so at least two lines must be present.
			double DistanceSk = Math.Round(DistanceBetweenParellelLines((double[])((AcadLine)ssetObj.Item(0)).StartPoint, (double[])((AcadLine)ssetObj.Item(0)).EndPoint, (double[])((AcadLine)ssetObj.Item(1)).StartPoint, (double[])((AcadLine)ssetObj.Item(1)).EndPoint), 3);
			// Text that does not parse as a number, including a cancelled box, ends the command.
			if (!double.TryParse(Microsoft.VisualBasic.Interaction.InputBox("Enter WALL THICKNESS that you wish to Handle", "", Convert.ToString(DistanceSk), -1, -1), out GAPThickness))
				return;
			if (ssetObj.Count != 0)
			{
				// Counter stays 0, so each pass starts from the first line still in the set; the
				// set shrinks as processed lines are removed, and the loop stops when it is empty.
				while (ssetObj.Count != 0)
				{
					Pterimiter[0] = (AcadLine)ssetObj.Item(Counter);
					// FilterProximityLines returns, through its ref arguments, the lines near the
					// current one within the gap, a base point and the value compared with the
					// thickness below.
					FilterProximityLines(Pterimiter, GAPThickness, ThisDrawing.ActiveLayer.Name, ref ssetObj_InProximity, ref XLyPointCoords, ref AngleOrientation);
					c = 0;
					if (ssetObj_InProximity.Count == 2)
					{
						Array.Resize(ref LinesToProcess,c + 1 + 1);
						LinesToProcess[c] = (AcadLine)ssetObj_InProximity.Item(0);
						LinesToProcess[c + 1] = (AcadLine)ssetObj_InProximity.Item(1);
						// The values are compared after rounding to two decimals: 0.199 and 0.2
						// both become 0.20 and match.
						if (Math.Round(AngleOrientation, 2) == Math.Round(GAPThickness, 2))
						{
							// The second point lies 0.001 along X, so the xline starts horizontal
							// through the base point and is then rotated to the reference line's
							// angle, running parallel to it.
							points[0] = XLyPointCoords[0] + 0.001;
							points[1] = XLyPointCoords[1];
							points[2] = 0;
							myXline = ThisDrawing.ModelSpace.AddXline(XLyPointCoords, points);
							myXline.Rotate(XLyPointCoords, (double)((AcadLine)Pterimiter[0]).Angle);
						}
					}
					else if (ssetObj_InProximity.Count == 1)
					{
						Array.Resize(ref LinesToProcess,c + 1);
						LinesToProcess[c] = (AcadLine)ssetObj_InProximity.Item(0);
					}
					else
					{
						for (a = 0; a <= ssetObj_InProximity.Count - 1; a++)
						{
							Array.Resize(ref LinesToProcess,c + 1);
							LinesToProcess[c] = (AcadLine)ssetObj_InProximity.Item(a);
							c++;
						}
					}

					// Redraws the application window so the new xlines show while the loop
					// continues.
					ThisDrawing.Application.Update();
					// Removes every processed line from the working set; a line already removed
					// throws, and that error is ignored.
					foreach(AcadLine RectLines in LinesToProcess)
					{
						OneLine[0] = RectLines;
						try
						{
							ssetObj.RemoveItems(OneLine);
						}
						catch
						{
							
						}
					}
				}
				// Runs once after the working set is exhausted.
				ReferenceLines_Duplicates();
			}

		}
		[CommandMethod("RX_LINES_THRU_PAIRED_LINES_SELECTED")]
		public void RX_LINES_THRU_PAIRED_LINES_SELECTED()
		{
			AcadSelectionSet ssetObj  = null;
			AcadSelectionSet ssetObj_InProximity = null;
			int a = 0;
			int Counter = 0;
			int c = 0;
			AcadLine[] Pterimiter = new AcadLine[1];
			double GAPThickness = 0;
			AcadLine[] OneLine= new AcadLine[1];
			AcadLine[] LinesToProcess= null;
			double[] XLyPointCoords = null;
			AcadXline myXline = null;
			double[] points= new double[3];
			double AngleOrientation = 0 ;
			AcadCircle Crl = null;
            if (!LayerWarning()) { return;}
			BoundaryCheck();
			if (System.Windows.Forms.MessageBox.Show("This command recongnises SELECTED TWO PAIRED LINES with specified GAP Distance.\r\nThe command also draws a center-line passing though middle of these PAIRED LINES.\r\nIf you DO NOT have them, use other commands to convert to LINES and then RETRY!\r\nClick YES to proceed and NO to ABORT.","",MessageBoxButtons.YesNo) == DialogResult.No)
			{
				return;
			}
			
			short[] groups1 = new short[2];
			object[] values1 = new object[2];
			groups1[0] = 8;
			values1[0] = ThisDrawing.ActiveLayer.Name;
			groups1[1] = 0;
			values1[1] = "Line";
			// Unlike the command above, this one works only on lines the user picks on screen,
			// filtered by code 8 for the active layer and code 0 for "Line".
			FilterOnScreen1(ref ssetObj,groups1,values1) ;
			// The suggested thickness comes from the first two picked lines, so the user must pick
			// at least two.
			double DistanceSk = Math.Round(DistanceBetweenParellelLines((double[])((AcadLine)ssetObj.Item(0)).StartPoint, (double[])((AcadLine)ssetObj.Item(0)).EndPoint, (double[])((AcadLine)ssetObj.Item(1)).StartPoint, (double[])((AcadLine)ssetObj.Item(1)).EndPoint), 3);
			if (!double.TryParse(Microsoft.VisualBasic.Interaction.InputBox("Enter WALL THICKNESS that you wish to Handle", "", Convert.ToString(DistanceSk), -1, -1), out GAPThickness))
				return;
			if (ssetObj.Count != 0)
			{
				// The loop matches the one in RX_LINES_THRU_PAIRED_LINES: it always works from the
				// first remaining line and removes processed lines until the set is empty.
				while (ssetObj.Count != 0)
				{
					Pterimiter[0] = (AcadLine)ssetObj.Item(Counter);
					FilterProximityLines(Pterimiter, GAPThickness, ThisDrawing.ActiveLayer.Name, ref ssetObj_InProximity, ref XLyPointCoords, ref AngleOrientation);
					c = 0;
					if (ssetObj_InProximity.Count == 2)
					{
						Array.Resize(ref LinesToProcess,c + 1 + 1);
						LinesToProcess[c] = (AcadLine)ssetObj_InProximity.Item(0);
						LinesToProcess[c + 1] = (AcadLine)ssetObj_InProximity.Item(1);
						// An xline is drawn only when the value returned by FilterProximityLines
						// matches the thickness to two decimals.
						if (Math.Round(AngleOrientation, 2) == Math.Round(GAPThickness, 2))
						{
							points[0] = XLyPointCoords[0] + 0.001;
							points[1] = XLyPointCoords[1];
							points[2] = 0;
							myXline = ThisDrawing.ModelSpace.AddXline(XLyPointCoords, points);
							myXline.Rotate(XLyPointCoords, (double)((AcadLine)Pterimiter[0]).Angle);
						}
					}
					else if (ssetObj_InProximity.Count == 1)
					{
						Array.Resize(ref LinesToProcess,c + 1);
						LinesToProcess[c] = (AcadLine)ssetObj_InProximity.Item(0);
					}
					else
					{
						for (a = 0; a <= ssetObj_InProximity.Count - 1; a++)
						{
							Array.Resize(ref LinesToProcess,c + 1);
							LinesToProcess[c] = (AcadLine)ssetObj_InProximity.Item(a);
							c++;
						}
					}

					ThisDrawing.Application.Update();
					foreach(AcadLine RectLines in LinesToProcess)
					{
						OneLine[0] = RectLines;
						try
						{
							ssetObj.RemoveItems(OneLine);
						}
						catch
						{
							
						}
					}
				}
				// Runs once after every picked line has been processed.
				ReferenceLines_Duplicates();
			}

		}
		#endregion
	}
}

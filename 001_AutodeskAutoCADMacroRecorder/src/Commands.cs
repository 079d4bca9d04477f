using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Internal;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.MacroRecorder
{
	public class Commands
	{
		/// <summary>
		/// Set from outside before ACMRRESELECT runs, and cleared in the finally block whatever the
		/// outcome.
		/// </summary>
		static ISelectObjectsNode m_reselectNode = null;

		public static SelectionSet selectObjectsWorker()
		{
			if (Util.curDoc() == null)
				return null;
			PromptSelectionOptions pso = new PromptSelectionOptions();
			pso.AllowSubSelections = true;
			PromptSelectionResult psr = Util.curDoc().Editor.GetSelection(pso);
			// Cancel and an empty pick are both reported as null.
			if ((psr.Status != PromptStatus.OK) || (psr.Value.Count == 0))
				return null;
			return psr.Value;
		}

		[CommandMethod("ACMRSELECT", CommandFlags.Modal)]
		public static void cmdSelect()
		{
			SelectionSet sset = selectObjectsWorker();
			// The result can be null here, which is passed on to SetImpliedSelection as is.
			Util.curDoc().Editor.SetImpliedSelection(sset);
		}

		public static bool IsReselectionActive
		{
			get { return (m_reselectNode != null); }
		}

		public static ISelectObjectsNode ReselectNode
		{
			get { return m_reselectNode; }
			set { m_reselectNode = value; }
		}

		[CommandMethod("ACMRRESELECT", CommandFlags.NoHistory)]
		public static void cmdReselect()
		{
			if (m_reselectNode == null)
				return;

			IRecorderServices rs = RecorderServices.Instance();
			IDocumentData docData = RecorderServices.Instance().GetDocumentData();
			IRecorder recorder = docData.MacroRecorder;
			IMacroNode newMacro = null;

			try
			{
				//Pickfirstnode could be deeply nested. We need to Save it at top node
				//We have chosen macro for the playback and hence should have the root node as IMacroNode...
				IMacroNode rootMacroNode = Util.GetRootNode(m_reselectNode) as IMacroNode;
				if (!DebugUtil.Verify(rootMacroNode != null))
					return;

				newMacro = rs.Macros.CreateNewMacro();
				// The pick is recorded into a temporary macro so that its selection node can be
				// grafted into the chosen macro. That temporary macro is always removed in the
				// finally block.
				recorder.StartRecording(newMacro);

				SelectionSet sset = selectObjectsWorker();
				recorder.StopRecording();

				if ((sset == null) || (sset.Count == 0))
					return;

				ISelectObjectsNode newPFN = Util.FindChildNode<ISelectObjectsNode>(newMacro, true);
				if (!DebugUtil.Verify(newPFN != null))
					return;

				if (m_reselectNode.GetType() == typeof(PickFirstNode))
				{
					PickFirstNode pfn = new PickFirstNode();
					// Children move one at a time from the front, so their recorded order is kept.
					while (newPFN.Children.Count > 0)
					{
						INode child = newPFN.Children[0];
						newPFN.Children.RemoveAt(0);

						// A point node with status None is the trailing empty input that ends
						// selection, so it is dropped and not copied.
						if ((child is SelectObjectsPointNode) && (((SelectObjectsPointNode)child).ReturnStatus == PromptStatus.None))
						{
							//lets find this at the very end...
							DebugUtil.Assert(0 == newPFN.Children.Count);
							break;
						}
						else
							pfn.Children.Add(child);
					}
					newPFN = pfn;
				}
				else
					newPFN.Parent.Children.Remove(newPFN);

				if (newPFN is SelectObjectsNode)
					((SelectObjectsNode)newPFN).RecordedValidSelection = true;

				// The new node replaces the old one at the same index to keep the playback order.
				int index = m_reselectNode.Parent.Children.IndexOf(m_reselectNode);
				INode parent = m_reselectNode.Parent;
				parent.Children.RemoveAt(index);
				parent.Children.Insert(index, newPFN);

				// The root macro is saved, because the replaced node may be deeply nested in it.
				rs.Macros.SaveMacro(rootMacroNode, SaveMacroFlag.Edit);
			}
			finally
			{
				if (newMacro != null)
					rs.Macros.RemoveMacro(newMacro.Name, true);

				m_reselectNode = null;
			}
		}

		/// <summary>
		/// Starts recording the active document into a new macro.
		/// </summary>
		[CommandMethod("ACMRRECORD", CommandFlags.Modal | CommandFlags.NoActionRecording)]
		public static void cmdRecord()
		{
			IRecorderServices rs = RecorderServices.Instance();
			if (rs.GetDocumentData().MacroRecorder.IsRecording)
			{
				Util.curDoc().Editor.WriteMessage("Recording is already on.\n");
				return;
			}
			rs.GetDocumentData().MacroRecorder.StartRecording(rs.Macros.CreateNewMacro());
		}

		/// <summary>
		/// Stops recording, asks for the macro's name and saves it; Cancel discards the recording.
		/// </summary>
		[CommandMethod("ACMRSTOP", CommandFlags.Modal | CommandFlags.NoActionRecording)]
		public static void cmdStop()
		{
			IRecorderServices rs = RecorderServices.Instance();
			IRecorder recorder = rs.GetDocumentData().MacroRecorder;
			if (!recorder.IsRecording)
				return;
			IMacroNode macro = (IMacroNode)recorder.RootNode;
			recorder.StopRecording();
			nameAndSave(macro);
		}

		/// <summary>
		/// Asks for a new name of the macro until one is valid; null when cancelled.
		/// </summary>
		static string askNewMacroName(MacroProxy proxy)
		{
			while (true)
			{
				PromptResult pr = Util.curDoc().Editor.GetString("Enter macro name <" + proxy.Name + ">: ");
				if (pr.Status != PromptStatus.OK)
					return null;
				string name = pr.StringResult.Length == 0 ? proxy.Name : pr.StringResult;
				// The macro's own name (in any case) is no change, as the Name setter takes it.
				MacroNameStatus status = String.Compare(name, proxy.Name, true) == 0 ? MacroNameStatus.OK : proxy.ValidateMacroName(name);
				if (status == MacroNameStatus.OK)
					return name;
				RecorderServices.Instance().TaskDialogUtilities.InvalidMacroName(status, name);
			}
		}

		/// <summary>
		/// Names a new macro (a recording or a copy) and saves it, which makes it a command; Cancel
		/// discards it.
		/// </summary>
		static void nameAndSave(IMacroNode macro)
		{
			IRecorderServices rs = RecorderServices.Instance();
			MacroProxy proxy = ((MacroManager)rs.Macros).GetProxy(macro);
			string name = askNewMacroName(proxy);
			if (name == null)
			{
				rs.Macros.RemoveMacro(proxy.Name, false);
				return;
			}
			proxy.Name = name;
			rs.Macros.SaveMacro(macro, SaveMacroFlag.Create);
		}

		/// <summary>
		/// Asks for the name of a saved macro and loads it; null when cancelled or no macro has it.
		/// </summary>
		static IMacroNode askSavedMacro(string message)
		{
			PromptResult pr = Util.curDoc().Editor.GetString(message);
			if (pr.Status != PromptStatus.OK || pr.StringResult.Length == 0)
				return null;
			IMacroNode macro = RecorderServices.Instance().Macros.GetMacro(pr.StringResult, true);
			if (macro == null)
				Util.curDoc().Editor.WriteMessage("No macro named \"" + pr.StringResult + "\".\n");
			return macro;
		}

		/// <summary>
		/// Renames a saved macro: its file and its command take the new name.
		/// </summary>
		[CommandMethod("ACMRRENAME", CommandFlags.Modal | CommandFlags.NoActionRecording)]
		public static void cmdRename()
		{
			IMacroNode macro = askSavedMacro("Enter name of the macro to rename: ");
			if (macro == null)
				return;
			MacroProxy proxy = ((MacroManager)RecorderServices.Instance().Macros).GetProxy(macro);
			string name = askNewMacroName(proxy);
			if (name == null)
				return;
			proxy.Name = name;
			RecorderServices.Instance().Macros.SaveMacro(macro, SaveMacroFlag.Create);
		}

		/// <summary>
		/// Saves a copy of a saved macro under a new name.
		/// </summary>
		[CommandMethod("ACMRCLONE", CommandFlags.Modal | CommandFlags.NoActionRecording)]
		public static void cmdClone()
		{
			IMacroNode macro = askSavedMacro("Enter name of the macro to copy: ");
			if (macro != null)
				nameAndSave(RecorderServices.Instance().Macros.CloneMacro(macro));
		}

		/// <summary>
		/// Deletes a saved macro: its file, its command and its place in the recently-used list.
		/// </summary>
		[CommandMethod("ACMRDELETE", CommandFlags.Modal | CommandFlags.NoActionRecording)]
		public static void cmdDelete()
		{
			IMacroNode macro = askSavedMacro("Enter name of the macro to delete: ");
			if (macro != null)
				RecorderServices.Instance().Macros.RemoveMacro(macro.Name, true);
		}

		/// <summary>
		/// Lists the saved macros and the recently played ones, newest first.
		/// </summary>
		[CommandMethod("ACMRLIST", CommandFlags.Modal | CommandFlags.NoActionRecording)]
		public static void cmdList()
		{
			IMacroManager macros = RecorderServices.Instance().Macros;
			Util.curDoc().Editor.WriteMessage("Macros: " + string.Join(", ", macros.MacroNames) + "\nRecently played: " + string.Join(", ", macros.MRUList) + "\n");
		}

		/// <summary>
		/// Chooses a recorded selection of a saved macro and runs ACMRRESELECT on it, which asks for
		/// the objects to select in its place.
		/// </summary>
		[CommandMethod("ACMRCHANGESELECTION", CommandFlags.Modal | CommandFlags.NoActionRecording)]
		public static void cmdChangeSelection()
		{
			IMacroNode macro = askSavedMacro("Enter name of the macro: ");
			if (macro == null)
				return;
			Editor ed = Util.curDoc().Editor;
			List<ISelectObjectsNode> found = new List<ISelectObjectsNode>();
			for (ISelectObjectsNode n = Util.FindChildNode<ISelectObjectsNode>(macro); n != null; n = Util.FindNextRecordedNode<ISelectObjectsNode>(n))
			{
				found.Add(n);
				ed.WriteMessage(found.Count + ": selection of " + Util.GetNodeCommandNameDisplay(n.Parent) + "\n");
			}
			if (found.Count == 0)
				return;
			PromptResult pr = ed.GetString("Selection to replace <1>: ");
			int index = 1;
			if (pr.Status != PromptStatus.OK || (pr.StringResult.Length > 0 && !int.TryParse(pr.StringResult, out index)) || index < 1 || index > found.Count)
				return;
			m_reselectNode = found[index - 1];
			Util.curDoc().SendStringToExecute("_.ACMRRESELECT ", true, false, false);
		}

		[CommandMethod("ACMRBASEPOINT", CommandFlags.Modal)]
		public static void InvokeBasePoint()
		{
			Document doc = AcadApp.DocumentManager.MdiActiveDocument;
			if (!DebugUtil.Verify(doc != null))
				return;

			Editor ed = doc.Editor;
			PromptPointOptions options = new PromptPointOptions(LocalResources.SPECIFY_BASE_POINT);
			PromptPointResult result;

			// Any status other than OK or Cancel, such as a keyword or None, asks again.
			do
			{
				result = ed.GetPoint(options);
				if (result.Status == PromptStatus.Cancel)
					return;
			} while (result.Status != PromptStatus.OK);

			DebugUtil.Verify(true);

			// Stored in LASTPOINT so that later replayed steps can refer to this point.
			AcadApp.SetSystemVariable("LASTPOINT", result.Value);
		}
	}
}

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
			if ((Document)Util.curDoc() == null)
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
					newPFN.Parent.Children.Remove((INode)newPFN);

				if (newPFN is SelectObjectsNode)
					((SelectObjectsNode)newPFN).RecordedValidSelection = true;

				// The new node replaces the old one at the same index to keep the playback order.
				int index = m_reselectNode.Parent.Children.IndexOf((INode)m_reselectNode);
				INode parent = m_reselectNode.Parent;
				parent.Children.RemoveAt(index);
				parent.Children.Insert(index, (INode)newPFN);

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

			MacroProxy proxy = ((MacroManager)rs.Macros).GetProxy(macro);
			while (true)
			{
				PromptResult pr = Util.curDoc().Editor.GetString("Enter macro name <" + proxy.Name + ">: ");
				if (pr.Status != PromptStatus.OK)
				{
					rs.Macros.RemoveMacro(proxy.Name, false);
					return;
				}
				string name = pr.StringResult.Length == 0 ? proxy.Name : pr.StringResult;
				MacroNameStatus status = proxy.ValidateMacroName(name);
				if (status == MacroNameStatus.OK)
				{
					proxy.Name = name;
					break;
				}
				RecorderServices.Instance().TaskDialogUtilities.InvalidMacroName(status, name);
			}
			rs.Macros.SaveMacro(macro, SaveMacroFlag.Create);
		}

		[CommandMethod("ACMRBASEPOINT", CommandFlags.Modal)]
		public static void InvokeBasePoint()
		{
			Document doc = AcadApp.DocumentManager.MdiActiveDocument;
			if (!DebugUtil.Verify((Document)doc != null))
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

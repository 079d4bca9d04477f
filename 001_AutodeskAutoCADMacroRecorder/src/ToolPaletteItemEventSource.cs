using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Windows.ToolPalette;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;

namespace Autodesk.AutoCAD.MacroRecorder
{
	/// <summary>
	/// Records tool palette picks and drags, and fills in the drop point afterwards from the
	/// DropPoint event.
	/// </summary>
	public class ToolPaletteItemEventSource : EventSource
	{
		private ToolReactorManager m_toolRctMger;
		/// <summary>
		/// Nodes waiting for a drop point are pushed here, and each drop completes the newest one
		/// first.
		/// </summary>
		private Stack<ToolPaletteItemNode> m_tpNodeStack;

		public ToolPaletteItemEventSource() : base()
		{ 
			m_tpNodeStack = new Stack<ToolPaletteItemNode>();
		}

		private void m_toolPalette_Pick(ValueType pTool, uint dwKeyState, TPOperationFlag tpOperationFlag, int index)
		{
			if (IsDesirableEvent() == false)
				return;

			ToolItemInfo toolInfo = (ToolItemInfo)pTool;
			ToolPaletteItemNode tpNode =
				new ToolPaletteItemNode(toolInfo.ItemId, toolInfo.Name,
										toolInfo.Description, dwKeyState,
										tpOperationFlag, index);

			// With no active node the pick is dropped completely.
			INode activeNode = Util.GetActiveNode();
			if (activeNode == null)
				return;

			// record tool item like normal event if we are now in a
			// living macro node, otherwise store it temporarily and wait
			// for the next low level event
			if (activeNode is IMacroNode == false)
			{
				EventSource.m_delayedEvents = true;
				EventSource.m_delayedToolPaletteNode = tpNode;
				return;
			}
			else
			{
				m_tpNodeStack.Push(tpNode);
				RecordEventArgs recArgs = new RecordEventArgs();
				recArgs.Node = tpNode;
				FireRecordItem(recArgs);
			}
		}

		private void m_toolPalette_Drag(ValueType pTool, uint dwKeyState, TPOperationFlag tpOperationFlag)
		{
			if (IsDesirableEvent() == false)
				return;

			ToolItemInfo toolInfo = (ToolItemInfo)pTool;
			// A drag is recorded without the active node check and without an index, unlike a
			// pick.
			ToolPaletteItemNode tpNode = new ToolPaletteItemNode(toolInfo.ItemId, toolInfo.Name, toolInfo.Description, dwKeyState, tpOperationFlag);

			m_tpNodeStack.Push(tpNode);
			RecordEventArgs recArgs = new RecordEventArgs();
			recArgs.Node = tpNode;
			FireRecordItem(recArgs);
		}

		private void m_toolPalette_DropPoint(Point3d point)
		{
			// this event command should follow a pick or drag command as recorded command
			if (m_tpNodeStack.Count == 0)
				return;

			ToolPaletteItemNode tpNode = m_tpNodeStack.Pop();
			tpNode.DropPoint = point;
			tpNode.DropPointRecorded = true;
		}

		/// <summary>
		/// Turn on low level event listening
		/// </summary>
		public override void EnableLowLevelMonitor()
		{
			ToolRctMger.Pick += m_toolPalette_Pick;
			ToolRctMger.Drag += m_toolPalette_Drag;
			ToolRctMger.DropPoint += m_toolPalette_DropPoint;
		}

		/// <summary>
		/// Turn off low level event listening.
		/// </summary>
		public override void DisableLowLevelMonitor()
		{
			ToolRctMger.Pick -= m_toolPalette_Pick;
			ToolRctMger.Drag -= m_toolPalette_Drag;
			ToolRctMger.DropPoint -= m_toolPalette_DropPoint;
			// Clearing the cached manager makes the next Enable fetch the instance again, and
			// clearing the stack discards drops still pending.
			m_toolRctMger = null;
			m_tpNodeStack.Clear();
		}

		public ToolReactorManager ToolRctMger
		{
			get
			{
				if (m_toolRctMger == null)
				{
					m_toolRctMger = ToolReactorManager.Instance();
				}
				return m_toolRctMger;
			}
		}
	}
}

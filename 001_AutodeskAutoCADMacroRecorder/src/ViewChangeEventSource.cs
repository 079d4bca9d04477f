/*
 * Turns view and viewport notifications from the ViewFinalChangeEventManager singleton into
 * recorded macro nodes. EnableLowLevelMonitor subscribes four handlers. DisableLowLevelMonitor
 * removes them and drops the manager reference, so the next enable fetches Instance again. Each
 * handler ignores events for which IsDesirableEvent returns false, and fires the node it builds
 * through FireRecordItem. Final view changes that follow one another are merged into a single
 * ViewNode.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal.Reactors;
using AutoCAD;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.MacroRecorder
{
	class ViewChangeEventSource : EventSource
	{
		ViewFinalChangeEventManager m_viewChange = null;

		#region // Constructors/Destructors

		public ViewChangeEventSource()
		{
		}

		#endregion

		#region // Low-Level Monitor

		void m_SendViewportChanged(object sender, ViewChangeEventArgs e)
		{
			if (!IsDesirableEvent())
				return;

			ViewportChangeNode node = new ViewportChangeNode(e);
			RecordEventArgs args = new RecordEventArgs();
			args.Node = node;
			this.FireRecordItem(args);
		}

		void m_SendViewportCycled(object sender, ViewChangeEventArgs e)
		{
			if (!IsDesirableEvent())
				return;

			ViewportChangeNode node = new ViewportChangeNode(e);
			RecordEventArgs args = new RecordEventArgs();
			args.Node = node;
			this.FireRecordItem(args);
		}

		void m_SendViewportsResized(object sender, ViewResizeEventArgs e)
		{
			if (!IsDesirableEvent())
				return;

			ViewportResizeNode node = new ViewportResizeNode(e);
			RecordEventArgs args = new RecordEventArgs();
			args.Node = node;
			this.FireRecordItem(args);
		}
		
		void m_SendViewFinalChange(object sender, ViewChangeEventArgs e)
		{
			if (!IsDesirableEvent())
				return;

			// Nothing is recorded while there is no working database.
			if (HostApplicationServices.WorkingDatabase == null)
				return;

            ViewNode node = Util.CreateViewNodeIfNeeded();
			// A null result means no view node is needed, so nothing is fired.
			if (node != null)
			{
				RecordEventArgs args = new RecordEventArgs();
				args.Node = node;
				this.FireRecordItem(args);

				// The new node is already recorded, so its preceding sibling is the node recorded
				// just before it. If that node is a ViewNode, its Delta is added to the new node's
				// Delta and the old node is removed. For example, deltas d1 then d2 end as one
				// node holding d2 + d1.
				INode prev = Util.FindPreviousSibling(node);
				if (prev is ViewNode)
				{
					node.Delta = node.Delta + ((ViewNode)prev).Delta;
					prev.Parent.Children.Remove(prev);
				}
			}
		}

		// This may be over-ridden by derived classes
		public override void EnableLowLevelMonitor()
		{
			if (m_viewChange == null)
				m_viewChange = ViewFinalChangeEventManager.Instance();

			m_viewChange.SendViewFinalChange += new ViewFinalChangeEventHandler(this.m_SendViewFinalChange);
			m_viewChange.SendViewportChanged += new ViewFinalChangeEventHandler(this.m_SendViewportChanged);
			m_viewChange.SendViewportCycled += new ViewFinalChangeEventHandler(this.m_SendViewportCycled);
			m_viewChange.SendViewportsResized += new ViewResizeEventHandler(this.m_SendViewportsResized);
		}


		// This may be over-ridden by derived classes
		public override void DisableLowLevelMonitor()
		{
			// Calling disable before any enable does nothing.
			if (m_viewChange == null)
				return;

			m_viewChange.SendViewFinalChange -= new ViewFinalChangeEventHandler(this.m_SendViewFinalChange);
			m_viewChange.SendViewportChanged -= new ViewFinalChangeEventHandler(this.m_SendViewportChanged);
			m_viewChange.SendViewportCycled -= new ViewFinalChangeEventHandler(this.m_SendViewportCycled);
			m_viewChange.SendViewportsResized -= new ViewResizeEventHandler(this.m_SendViewportsResized);
			m_viewChange = null;
		}

		#endregion
	}
}

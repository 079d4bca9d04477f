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
	/// <summary>
	/// Turns UCS change notifications into UcsNode records, collapsing consecutive UCS steps and
	/// rewriting dynamic UCS origin picks.
	/// </summary>
	class UcsEventSource : EventSource
	{
		UcsEventManager m_ucsChangedMan = null;
		Matrix3d mNextUcs;

		// Remember when last node returned, in order to handle
		// dynamic origin changes.
		private UcsNode lastNode = null;

		// Notification flag for dynamic origin pick
		public static bool DynamicOriginHappened = false;

		/// <summary>
		/// High-level UCS event monitoring
		/// </summary>
		/// <remarks>
		/// We dont care about UCS not being changed, because in AutoCAD
		/// UCS doesn't get written into database unless it's different.
		/// </remarks>
		#region // High-level UCS event monitoring

		public UcsEventSource()
		{
		}


		/// <summary>
		/// UcsWillChange must fire before UcsChanged, because m_UcsChanged builds its node from
		/// mNextUcs.
		/// </summary>
		void m_UcsWillChange(object sender, UcsEventArgs e)
		{
			// Save next UCS, since UcsChanged only returns
			// data for the old system.
			mNextUcs = e.Matrix3dValue;
		}

		
		void m_UcsChanged(object sender, UcsEventArgs e)
		{
			if (!IsDesirableEvent())
				return;

			// A null node means no node is recorded and lastNode keeps its previous value.
			UcsNode node = Util.CreateUcsNodeIfNeeded(mNextUcs);
			if (node != null)
			{
				// When a UcsNode is created, before appending it, check whether the previous
                // Node is a UcsNode also and if it is, remove it.
                // This mimics the database reactor implementation which stored the last UCS
                // matrix.
				RecordEventArgs args = new RecordEventArgs();
				args.Node = node;
				FireRecordItem(args);

				// There is a case that the previous UcsNode is a playback only. For
				// example, ucs w, n, and then set back to world by function code. In
				// this case we still record the UCS "Set to World" command, but we can
				// consider it as playback only. So later on we will remove the playback
				// ones.
				INode prev = Util.FindPreviousSibling(node);
				// The earlier UcsNode is dropped unless it is playback and the new one is not, so
				// at most one UcsNode stays between other steps.
				if (prev is UcsNode && (!((UcsNode)prev).Playback || node.Playback))
				{
					// Delete the previous UcsNode in order to keep the tree concise.
					prev.Parent.Children.Remove(prev);
				}

				lastNode = node;
			}
		}

		/// <summary>
		/// Relies on m_UcsChanged having set lastNode; a null lastNode here throws.
		/// </summary>
		void m_UcsDynamicOriginUpdate(object sender, UcsEventArgs e)
		{
			if (!IsDesirableEvent())
				return;
			
			// If we reached here, the lastNode had to be a playback
			// one.
			lastNode.Playback = true;

			// Find preceding node
			INode prev = Util.FindPreviousRecordedNode<INode>(lastNode);
			
			// If the previous item recorded is a GetPoint node, the user has
			// chosen a point graphically, which had two implications. One
			// is that we need to remove the node recording the point as a
			// regular GetPoint node, since now it's going to be used to 
			// record dynamic change. Second is that there should not be a
			// UcsNode recorded, nor that the UcsNode and GetPointNode should be
			// recorded in discrete steps. So if we encounter an unexpected
			// Node type here just get out ASAP.
			if (prev is GetPointNode)
            {
                GetPointNode gpn = prev as GetPointNode;
                // Only a point picked as Point3d is replaced; other GetPoint data just raises
                // DynamicOriginHappened and keeps the tree as it is.
                if (gpn.Data is Point3d)
                {
                    prev.Parent.Children.Remove(prev);
                }
                else
                {
                    // Set DynamicOriginHappened flag
                    DynamicOriginHappened = true;
                    return;
                }
            }
            else
            {
                // Set DynamicOriginHappened flag
                DynamicOriginHappened = true;
                return;
            }

			// Find the preceding UcsNode
			prev = Util.FindPreviousRecordedNode<INode>(lastNode);
			if (prev is UcsNode)
				prev.Parent.Children.Remove(prev);

			// Dynamic origin change is done, record the origin point.
			Point3d pt = new Point3d(0, 0, 0);
			GetPointNode gp = new GetPointNode(pt, false);

			// Notify RecordJournal of new node
			RecordEventArgs args = new RecordEventArgs();
			args.Node = gp;
			this.FireRecordItem(args);

			// Cleared so that a further origin update without a new UcsNode finds no stale node.
			lastNode = null;
		}

		// This may be over-ridden by derived classes
		public override void EnableLowLevelMonitor()
		{
			if (m_ucsChangedMan == null)
				m_ucsChangedMan = UcsEventManager.instance();

			// Add event handlers
			m_ucsChangedMan.UcsChanged += new UcsEventHandler(m_UcsChanged);
			m_ucsChangedMan.UcsWillChange += new UcsEventHandler(m_UcsWillChange);
			m_ucsChangedMan.DynamicOriginUpdate += new UcsEventHandler(m_UcsDynamicOriginUpdate);
		}


		// This may be over-ridden by derived classes
		public override void DisableLowLevelMonitor()
		{
			if (m_ucsChangedMan == null)
				return;

			// Remove event handlers
			m_ucsChangedMan.UcsChanged -= new UcsEventHandler(m_UcsChanged);
			m_ucsChangedMan.UcsWillChange -= new UcsEventHandler(m_UcsWillChange);
			m_ucsChangedMan.DynamicOriginUpdate -= new UcsEventHandler(m_UcsDynamicOriginUpdate);
		}

		#endregion
	}
}

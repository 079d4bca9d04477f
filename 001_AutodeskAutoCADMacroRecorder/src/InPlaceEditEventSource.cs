/*
 * Watches AutoCAD in-place text editing and turns each finished edit into a recorded node.
 * EnableLowLevelMonitor fetches the IPEEventManager instance and subscribes to its start and end
 * events. DisableLowLevelMonitor unsubscribes and drops the reference. When an edit ends, it is
 * skipped if the active node is, or sits under, a property inspector node. Otherwise an MText or
 * DBText node is built from the event and passed on through FireRecordItem.
 */
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.Reactors;

namespace Autodesk.AutoCAD.MacroRecorder
{
    class InPlaceEditEventSource : EventSource
    {
        //////////////////////////////////////////////////////////////////////////
        // Member variable(s)
        //////////////////////////////////////////////////////////////////////////
        //
        IPEEventManager m_inPlaceEdit = null;

        //////////////////////////////////////////////////////////////////////////
        // Constructor(s)
        //////////////////////////////////////////////////////////////////////////
        //
        public InPlaceEditEventSource()
        {
        }

        //////////////////////////////////////////////////////////////////////////
        // Methods
        //////////////////////////////////////////////////////////////////////////
        //
        #region Reactor event handlers
        //
        void m_inPlaceEdit_IPEWillStart(object sender, IPEEventArgs e)
        {
            IsDesirableEvent();
        }

        void m_inPlaceEdit_IPEEnded(object sender, IPEEventArgs e)
        {
            // Events that IsDesirableEvent rejects are dropped before any node lookup or creation.
            if (!IsDesirableEvent())
                return;

            INode activeNode = Util.GetActiveNode();

            //Prevent duplicate IPE event from being recorded only recording the TextExit event.
            //  The success/failure of this activity, naturally, depends on the Property Inspector's
            //  position in the node hierarchy.
            if (activeNode is IPropertyInspectorNode
                || Util.FindParentNode<IPropertyInspectorNode>(activeNode) != null)
            {
                // Here the property inspector records the change itself, so an IPE node would
                // duplicate it.
                return;
            }

            //Create a notification to return
            RecordEventArgs ea = new RecordEventArgs();

            //Handle the specific event type (as constructed by subclasses
            InPlaceEditNode iipNode = null;
            if (e.Entity is MText)
            {
                iipNode = new InPlaceEditMTextNode(e);
            }
            else if (e.Entity is DBText)
            {
                //Regular text
                iipNode = new InPlaceEditTextNode(e);
            }
            else
            {
                // Only MText and DBText are recorded; any other entity type throws and nothing is
                // fired.
                throw new System.ArgumentException("Unexpected type: " + e.Entity.GetType().FullName, "e.Entity");
            }

            //Fire the ea
            ea.Node = iipNode;
            // The created node travels to listeners in RecordEventArgs.Node.
            FireRecordItem(ea);
        }
        #endregion

        public override void EnableLowLevelMonitor()
        {
            //Instantiate if required
            if (m_inPlaceEdit == null)
            {
                // The instance is fetched only when the field is null, which
                // DisableLowLevelMonitor restores on each call.
                m_inPlaceEdit = IPEEventManager.Instance();
            }

            // Every call adds another pair of handlers, so each enable should be paired with one
            // DisableLowLevelMonitor.
            m_inPlaceEdit.IPEWillStart += new IPEEventHandler(m_inPlaceEdit_IPEWillStart);
            m_inPlaceEdit.IPEEnded += new IPEEventHandler(m_inPlaceEdit_IPEEnded);
        }

        public override void DisableLowLevelMonitor()
        {
            if (m_inPlaceEdit == null)
                return;

            // Removal works with fresh delegate objects because delegates compare equal by target
            // and method.
            m_inPlaceEdit.IPEWillStart -= new IPEEventHandler(m_inPlaceEdit_IPEWillStart);
            m_inPlaceEdit.IPEEnded -= new IPEEventHandler(m_inPlaceEdit_IPEEnded);
            m_inPlaceEdit = null;
        }
    }
}

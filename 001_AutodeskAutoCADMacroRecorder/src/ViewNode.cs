/*
 * Records a snapshot of the editor's current view as a macro step and replays it either as that
 * exact view or as a change applied to whatever view is current at playback. When a node is built,
 * it captures the view, computes the delta against the enclosing macro's LastView and then
 * advances LastView, so successive view nodes chain their deltas in recording order.
 * BagExchangeData saves and restores the view, the delta and the relative flag by name. New nodes
 * take their relative setting from a static default that SetDefaultViewChangeIsRelative loads from
 * the registry, so that method must run before nodes are created for the setting to apply.
 */
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using System.Threading.Tasks;

using acApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using ACHAR = System.Char;
using RBYTE = System.Byte;
using USHORT = System.UInt16;
using DB = Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.MacroRecorder
{
    [Serializable]
    class ViewNode : CommonNode, ISessionNode
    {
        /// <summary>
        /// Absolute view captured at recording time; absolute replay restores it, and its
        /// paperspace flag decides whether playback is allowed at all.
        /// </summary>
        protected SerializableSlimView mView;
		/// <summary>
		/// Difference from the previous view recorded in the same macro; stays null if no macro
		/// node was found at construction.
		/// </summary>
		protected SerializableViewDelta m_Delta;
        protected bool m_relative;

        //////////////////////////////////////////////////////////////////////////

        public ViewNode()
        {
            mView = new SerializableSlimView((acApp.DocumentManager.MdiActiveDocument.Editor).GetCurrentView());
            MacroNode node = Util.GetMacroNode(Util.GetActiveNode()) as MacroNode;
            if (DebugUtil.Verify(node != null))
            {
                // The delta must be taken before LastView is overwritten, otherwise it would be
                // the difference of the view with itself.
                m_Delta = mView - node.LastView;
                node.LastView = mView;
            }
            // Copies the static default at creation time, so later changes to the default leave
            // existing nodes as they are.
            m_relative = mbDefaultViewChangeIsRelative;
        }

        protected ViewNode(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // Falls back to the current editor view when deserialization supplied no view, so
            // playback always has one to compare and restore.
            if (mView == null)
                mView = new SerializableSlimView((acApp.DocumentManager.MdiActiveDocument.Editor).GetCurrentView());
        }

        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);

            BagExchangeDataHelper<SerializableSlimView>("mView", ref mView, bSave);
			BagExchangeDataHelper<SerializableViewDelta>("m_Delta", ref m_Delta, bSave);
            BagExchangeDataHelper<bool>("m_relative", ref m_relative, bSave);
        }

        internal static void SetDefaultViewChangeIsRelative() 
        {
            string keyPath = DB.HostApplicationServices.Current.MachineRegistryProductRootKey;
            // Cuts the path at its last colon, so a key 'A\B:C' becomes 'A\B'; a colon at index 0
            // or no colon leaves the path unchanged.
            int index = keyPath.LastIndexOf(':');
            if (index > 0)
                keyPath = keyPath.Substring(0, index);
            keyPath += @"\Applications\SylaLia";
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                if (key != null)
                {
                    Object valInt = key.GetValue("DefaultViewChangeIsRelative");
                    if (valInt != null)
                    {
                        // Only a value equal to the integer 1 turns relative mode on; any other
                        // value means absolute replay.
                        mbDefaultViewChangeIsRelative = Convert.ToInt32(valInt) == 1;
                        return;
                    }
                }
            }
            // A missing key or value falls through to absolute replay.
            mbDefaultViewChangeIsRelative = false;
        }

        static bool mbDefaultViewChangeIsRelative;
        
        //////////////////////////////////////////////////////////////////////////

        protected async override Task<InvokeStatus> InvokeAsyncImp()
        {
            // AutoCAD does not playback again from one paperspace view to model tab.
            // So we stop playback here and emit an error message.
            bool cvport = (short)acApp.GetSystemVariable("CVPORT") == 1;
            // When the recorded space and the current one differ, the node prints a message and
            // returns OK, so the rest of the macro keeps running without this view.
            if (mView.IsPaperspaceView != cvport)
            {
                if (cvport)
                {
                    Util.print(LocalResources.CANNOT_PLAY_MODEL_SPACE + "\n");
                }
                else
                {
                    Util.print(LocalResources.CANNOT_PLAY_PAPER_SPACE + "\n");
                }
                return InvokeStatus.OK;
            }
            InvokeStatus status = InvokeStatus.OK;

            if (!CanInvokeImp)
            {
                RecorderServices.Instance().TaskDialogUtilities.Error(true, LocalResources.CANNOT_CONTINUE_PLAYBACK);
                return InvokeStatus.Cancel;
            }

            // The base invocation runs before the view is restored, and its status is what this
            // method returns.
            status = await base.InvokeAsyncImp();

            // If the view has been modified, let's reconstruct its next
            // state and then place it again in the screen
            //
            SerializableSlimView view = null;
            if (m_relative)
            {
                // Relative replay adds the stored delta to the current view; a null or empty delta
                // leaves the screen untouched.
                if (m_Delta != null && !m_Delta.IsNull())
                {
                    view = new SerializableSlimView((acApp.DocumentManager.MdiActiveDocument.Editor).GetCurrentView());
                    view += m_Delta;
                }
            }
            else
            {
                view = mView;
            }
            if (view != null)
                view.SetToView((acApp.DocumentManager.MdiActiveDocument.Editor).GetCurrentView());

            return status;
        }

        /// <summary>
        /// Hidden when nested under a pickfirst or object-selection node; a node with no parent is
        /// always shown.
        /// </summary>
        public override bool Visible
        {
            get
            {
                if (Parent == null)
                    return true;

                IPickfirstNode node = Util.FindParentNode<IPickfirstNode>(this);
                if (node != null)
                    return false;

                ISelectObjectsNode node2 = Util.FindParentNode<ISelectObjectsNode>(this);
                if (node2 != null)
                    return false;

                return true;
            }
        }

        //////////////////////////////////////////////////////////////////////////

        internal SerializableViewDelta Delta
        {
            get
            {
                return m_Delta;
            }
            set
            {
                m_Delta = value;
            }
        }

        /// <summary>
        /// Raises the modification notice only on an actual change, so setting the same value again
        /// does nothing.
        /// </summary>
        public bool Relative
        {
            set
            {
                if (m_relative == value)
                    return;
                m_relative = value;
                FireNodeModified();
            }
            get
            {
                return m_relative;
            }
        }
    }
}

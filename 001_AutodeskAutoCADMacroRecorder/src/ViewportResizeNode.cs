/*
 * Replays a viewport resize recorded from a view-resize event. The constructor casts the event's
 * start and end coordinates to float and keeps its split flag. BagExchangeData persists all five
 * values by name, and playback passes them unchanged to the viewport resize utility.
 */
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.Reactors;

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
	class ViewportResizeNode : CommonNode
    {
        /// <summary>
        /// Start (s) and end (e) coordinates from the event's UsedSX/UsedSY and UsedEX/UsedEY; they
        /// are saved and replayed as float.
        /// </summary>
        protected float msX, msY, meX, meY;
        protected bool mSplit;

        //////////////////////////////////////////////////////////////////////////
		
		public ViewportResizeNode(ViewResizeEventArgs e) 
        {
            msX = (float)e.UsedSX;
            msY = (float)e.UsedSY;
            meX = (float)e.UsedEX;
            meY = (float)e.UsedEY;
            mSplit = e.UsedSplit;
        }

        protected ViewportResizeNode(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);

            BagExchangeDataHelper<float>("msX", ref msX, bSave);
            BagExchangeDataHelper<float>("msY", ref msY, bSave);
            BagExchangeDataHelper<float>("meX", ref meX, bSave);
            BagExchangeDataHelper<float>("meY", ref meY, bSave);
            BagExchangeDataHelper<bool>("mSplit", ref mSplit, bSave);
        }

        protected async override Task<InvokeStatus> InvokeAsyncImp()
        {
            InvokeStatus status = InvokeStatus.OK;

            // If the node cannot run, an error dialog is shown and Cancel is returned before any
            // resize happens.
            if (!CanInvokeImp)
            {
                RecorderServices.Instance().TaskDialogUtilities.Error(true, LocalResources.CANNOT_CONTINUE_PLAYBACK);
                return InvokeStatus.Cancel;
            }

            // The resize call's outcome is not checked, so the status returned after it is always
            // OK.
            Utils.ViewportResize(msX, msY, meX, meY, mSplit);

            return status;
        }

    }
}

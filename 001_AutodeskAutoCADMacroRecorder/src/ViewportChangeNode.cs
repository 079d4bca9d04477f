/*
 * Replays a switch of the active viewport recorded from a view-change event. The constructor keeps
 * the event's used X and Y values, BagExchangeData persists them by name, and playback either
 * cycles through viewports or changes to the viewport given by those values.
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
    class ViewportChangeNode : CommonNode
    {
        protected int mX, mY;

        //////////////////////////////////////////////////////////////////////////

        public ViewportChangeNode(ViewChangeEventArgs e) 
        {
            mX = e.UsedX;
            mY = e.UsedY;
        }

        protected ViewportChangeNode(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);

            BagExchangeDataHelper<int>("mX", ref mX, bSave);
            BagExchangeDataHelper<int>("mY", ref mY, bSave);
        }

        protected async override Task<InvokeStatus> InvokeAsyncImp()
        {
            InvokeStatus status = InvokeStatus.OK;

            // If the node cannot run, an error dialog is shown and Cancel is returned without
            // touching the viewports.
            if (!CanInvokeImp)
            {
                RecorderServices.Instance().TaskDialogUtilities.Error(true, LocalResources.CANNOT_CONTINUE_PLAYBACK);
                return InvokeStatus.Cancel;
            }

            // A stored X of -2 selects cycling instead of a direct change, and Y is not used in
            // that case.
            if (mX == -2)
                Utils.ViewportCycle();
            else
                Utils.ViewportChange(mX, mY);

            return status;
        }

    }
}

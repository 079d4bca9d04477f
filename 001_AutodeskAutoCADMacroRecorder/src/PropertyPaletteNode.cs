/*
 * Groups the property edits made in one Properties palette session. Playback replays the child
 * property nodes and then redraws the graphics. m_isZeroSelection is saved with the node and tells
 * child property nodes to replay without a selection.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace Autodesk.AutoCAD.MacroRecorder
{
    [SerializableAttribute()]
    class PropertyPaletteNode : CommonNode, IPropertyPaletteNode
    {
        private bool m_isZeroSelection;

        public PropertyPaletteNode() : base() { }

        protected PropertyPaletteNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
            this.BagExchangeDataHelper("m_isZeroSelection", ref m_isZeroSelection, bSave);
        }

        protected override async Task<InvokeStatus> InvokeAsyncImp()
        {
            InvokeStatus invokeStatus = CheckCanInvoke();
            if (invokeStatus != InvokeStatus.OK)
            {
                return invokeStatus;
            }

            invokeStatus = await InvokeChildrenAsync();
            // A Continue from the children, such as a property skipped for lack of a selection,
            // counts as success. Any other non-OK status is returned before the graphics flush.
            if (invokeStatus == InvokeStatus.Continue)
                invokeStatus = InvokeStatus.OK;
            else if (invokeStatus != InvokeStatus.OK)
                return invokeStatus;

            // Redraws once, after all child properties have been applied.
            Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
            return invokeStatus;
        }

        #region IPropertyPaletteNode Members

        public bool IsZeroSelection
        {
            get
            {
                return m_isZeroSelection;
            }
            set
            {
                m_isZeroSelection = value;
            }
        }

        #endregion
    }
}

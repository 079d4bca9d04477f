/*
 * Groups recorded nodes under a named nested macro command and plays them back through the base
 * class. While playing, it holds the handle of the last entity in the drawing, exposed as
 * LastEntity, and resets it to a zero handle when playback ends, whether it returns or throws.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using System.Threading.Tasks;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// Being an IMacroBaseNode, it keeps CommandNode children from prefixing their transparent
    /// command names with an apostrophe.
    /// </summary>
    [Serializable]
	public class MacroCommandNode : CommonNode, IMacroBaseNode
    {
		protected string m_name = "";
        /// <summary>
        /// Neither serialized nor exchanged in BagExchangeData; it is only meaningful during
        /// InvokeAsyncImp.
        /// </summary>
        [NonSerialized]
        private Handle m_lastEntity = new Handle(0);

        public MacroCommandNode(string name)
            : base()
        {
            // The name is the NESTED_MACRO_COMMAND resource format filled with the given name.
            m_name = string.Format(LocalResources.NESTED_MACRO_COMMAND, name);
        }

        protected MacroCommandNode(SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }

        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
            BagExchangeDataHelper("m_name", ref m_name, bSave);
        }

		public string Name
		{
			get
			{
                return m_name;
			}
		}

        public Handle LastEntity
        {
            get
            {
                return m_lastEntity;
            }
        }

        protected override async Task<InvokeStatus> InvokeAsyncImp()
        {
            var ist = CheckCanInvoke();
            if (InvokeStatus.OK != ist)
                return ist;

            // Check invariants
            //
            if (Util.curDoc() == null)
            {
                throw new InvalidOperationException("No document.");
            }

            // Captured before the children run, so it identifies the last entity that existed when
            // this macro started.
            m_lastEntity = Utils.EntLast().Handle;

            try
            {
                return await base.InvokeAsyncImp();
            }
            finally
            {
                m_lastEntity = new Handle(0);
            }
        }
	}
}

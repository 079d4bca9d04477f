/*
 * Base recorded node for command-line input, holding one untyped payload in m_data that Data
 * exposes and that bag exchange saves and restores.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;
using Autodesk.AutoCAD.Internal.PreviousInput;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.MacroRecorder
{
    [System.Serializable()]
    public class CommandLineNode : CommonNode, ICommandLineNode
    {
        protected object m_data;
        protected bool m_runCommand_ended;

        public CommandLineNode() : base()
        {
        }

		protected CommandLineNode( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        : base( info, context )
        {
        }

		/// <summary>
		/// bSave selects writing or reading; m_data is exchanged under the key "m_data" after the
		/// base fields.
		/// </summary>
		protected override void BagExchangeData( bool bSave )
        {
			base.BagExchangeData( bSave );
			BagExchangeDataHelper<object>( "m_data", ref m_data, bSave );
        }

        /// <summary>
        /// The base accessor simply reads and writes m_data; derived nodes may override it.
        /// </summary>
        public virtual object Data
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }
    }
}

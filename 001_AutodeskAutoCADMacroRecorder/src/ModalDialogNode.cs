/*
 * Records a dialog that a command opened while recording. It can always be paused, and both its
 * flags are saved and loaded through the property bag; changing Paused raises NodeModified so
 * listeners learn of it.
 */
using System;
using System.Runtime.Serialization;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// A dialog a command opened while recording. Paused, the user works the dialog at playback.
    /// </summary>
    [Serializable]
    class ModalDialogNode : CommonNode, IModalDialogNode
    {
        bool m_paused;
        /// <summary>
        /// This class has no setter for it; only BagExchangeData writes it, from a loaded bag.
        /// </summary>
        bool m_canAutomated;

        public ModalDialogNode()
        {
        }

        protected ModalDialogNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
            BagExchangeDataHelper("m_paused", ref m_paused, bSave);
            BagExchangeDataHelper("m_canAutomated", ref m_canAutomated, bSave);
        }

        public bool CanAutomated
        {
            get { return m_canAutomated; }
        }

        public bool CanPause
        {
            get { return true; }
        }

        public bool Paused
        {
            get { return m_paused; }
            set
            {
                m_paused = value;
                FireNodeModified();
            }
        }
    }
}

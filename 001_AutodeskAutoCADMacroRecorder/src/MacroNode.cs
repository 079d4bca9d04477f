/*
 * Holds the root of a macro tree. Its name comes from the proxy of the owning manager, or from the
 * session's manager when it has no owner. InvokeAsyncImp takes the pick-first selection and the
 * last entity before the base class plays the children, and clears them again in a finally block,
 * so these values are only set while the macro plays. Only the name and the view flag go through
 * the property bag; the other fields are playback state that is not serialized.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// The root of a macro tree. Its name is the name of the macro's file; during playback it
    /// keeps what the nodes below share: the pick-first selection and last entity at the start,
    /// the state stack and the last point the user gave at a pause.
    /// </summary>
    [Serializable]
    [StateProviders(typeof(CommandStateProvider))]
    public class MacroNode : CommonNode, IMacroNode
    {
        /// <summary>
        /// Not serialized, so a loaded or copied macro has no owner and Name falls back to the
        /// session's macro manager.
        /// </summary>
        [NonSerialized]
        internal MacroManager m_owner;
        string m_name;
        bool m_restoreViewAtInput;

        [NonSerialized]
        SerializableSlimView m_lastView;
        [NonSerialized]
        StateStack m_statesStack = new StateStack();
        [NonSerialized]
        SelectionSet m_initialImplied;
        [NonSerialized]
        Handle m_lastEntity;
        [NonSerialized]
        Point3d m_lastPausedPoint;
        [NonSerialized]
        IGetPointNode m_lastPausedPointNode;
        [NonSerialized]
        INode m_currentPlaybackNode;

        internal MacroNode(MacroManager owner, string name)
        {
            m_owner = owner;
            m_name = name;
            // With no current document the last view stays null.
            if (Util.curDoc() != null)
                m_lastView = new SerializableSlimView(Util.curDoc().Editor.GetCurrentView());
        }

        /// <summary>
        /// This copy path does not set m_owner.
        /// </summary>
        internal MacroNode(ref INode srcMacro)
            : base(ref srcMacro)
        {
        }

        protected MacroNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
            // The same helper saves or loads each field, as bSave tells it.
            BagExchangeDataHelper("m_name", ref m_name, bSave);
            BagExchangeDataHelper("m_restoreViewAtInput", ref m_restoreViewAtInput, bSave);
        }

        /// <summary>
        /// The name of the macro's proxy (its file name); the saved name when no proxy holds it.
        /// </summary>
        public virtual string Name
        {
            get
            {
                // Example: a macro whose proxy names it by its file gets that name; if no manager
                // or no proxy is found, the saved m_name is returned.
                MacroManager manager = m_owner ?? RecorderServices.Instance().Macros as MacroManager;
                MacroProxy proxy = manager == null ? null : manager.GetProxy(this);
                return proxy != null ? proxy.Name : m_name;
            }
        }

        protected override async Task<InvokeStatus> InvokeAsyncImp()
        {
            m_initialImplied = Util.GetImplied();
            // Taken before the children run, so nodes below can tell the entities the macro made
            // from the last one before it.
            m_lastEntity = Utils.EntLast().Handle;
            m_lastPausedPointNode = null;
            try
            {
                return await base.InvokeAsyncImp();
            }
            finally
            {
                m_initialImplied = null;
                // A handle of zero marks that no playback is running.
                m_lastEntity = new Handle(0);
                m_currentPlaybackNode = null;
            }
        }

        public SelectionSet InitialImplied
        {
            get { return m_initialImplied; }
        }

        public Handle LastEntity
        {
            get { return m_lastEntity; }
        }

        internal StateStack StatesStack
        {
            get { return m_statesStack; }
        }

        internal INode CurrentPlaybackNode
        {
            get { return m_currentPlaybackNode; }
            set { m_currentPlaybackNode = value; }
        }

        internal SerializableSlimView LastView
        {
            get { return m_lastView; }
            set { m_lastView = value; }
        }

        internal Point3d LastPausedPoint
        {
            get { return m_lastPausedPoint; }
            set { m_lastPausedPoint = value; }
        }

        internal IGetPointNode LastPausedPointNode
        {
            get { return m_lastPausedPointNode; }
            set { m_lastPausedPointNode = value; }
        }

        public bool RestoreViewAtInput
        {
            get { return m_restoreViewAtInput; }
            set
            {
                m_restoreViewAtInput = value;
                // Raises NodeModified so listeners see the changed setting.
                FireNodeModified();
            }
        }
    }
}

/*
 * Adds invocation and state handling on top of BaseNode. InvokeAsync runs the pre-invoke pass and
 * raises the before and after events. It wraps the node's own work in StateSetup and StateCleanup,
 * which push and pop the node's State on the macro node's StatesStack. The State is not serialized
 * as a field but travels through the property bag under the key m_state, and a static switch turns
 * state management on or off for all nodes at once.
 */
using System;
using System.Threading.Tasks; 

using System.Runtime.Serialization;

namespace Autodesk.AutoCAD.MacroRecorder
{
    #region Public

    [Serializable()]
    public class CommonNode : BaseNode, IInvokable, IStateAware
    {
        #region Members

        [NonSerialized()]
        protected State m_state = null;

        /// <summary>
        /// Shared by every node; it is read when a node is constructed and at both setup and
        /// cleanup in every InvokeAsync.
        /// </summary>
        internal static bool EnableStateManagement
        {
            get { return m_enableStateManagement; }
            set { m_enableStateManagement = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Command nodes and their subclasses get no states here, and neither does any node while
        /// state management is off.
        /// </summary>
        protected CommonNode()
        {
            // We should dynamically add one instead in our descendent
            if (!m_enableStateManagement ||
                GetType() == typeof(CommandNode) ||
                GetType().IsSubclassOf(typeof(CommandNode)))
                return;

            InitStates();
        }

        internal CommonNode(ref INode node)
            : base(ref node)
        {
            // BaseNode copy constructor will call BagExchangeData to exchange data with
            // Property bag
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// The base constructor has already run BagExchangeData, which sets m_state when the bag
        /// held one. The field initializer runs before that base call, so it does not clear the
        /// value; otherwise an empty State is created here.
        /// </summary>
        protected CommonNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (m_state == null) 
                m_state = new State();
        }

        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
            BagExchangeDataHelper<State>("m_state", ref m_state, bSave);
        }
   
        #endregion

        #region IInvokable Members

        /// <summary>
        /// When CanInvoke is false, reports a Skippable error naming the command and returns the
        /// handler's status; otherwise returns OK.
        /// </summary>
        protected InvokeStatus CheckCanInvoke()
        {
            String csInvokeError = LocalResources.COMMAND_FAILED + " ";
            String strCmdName = Util.GetNodeCommandNameDisplay(this);
            
            if (!this.CanInvoke)
                return base.ErrorHandler(ErrorType.Skippable, csInvokeError+strCmdName+"\n", true, false);
                    
            return InvokeStatus.OK;
        }

        public bool CanInvoke
        {
            get
            {
                return CanInvokeImp;
            }
        } 

        /// <summary>
        /// The root's CurrentPlaybackNode is set just before the work so errors raised during it
        /// refer to this node. The finally block runs even when the work throws or returns a
        /// failure status, so the Invoked event fires and StateCleanup runs in every case.
        /// </summary>
        public async Task<InvokeStatus> InvokeAsync()
        {
            InvokeStatus result = InvokeStatus.OK;


            try
            {
                PreInvoke();

                FireNodeBeforeInvoked();

                if (m_enableStateManagement)
                {
                    StateSetup();
                }

                // set the playback node for error handling
                MacroNode rootNode = Util.GetRootNode(this) as MacroNode;
                if (rootNode != null)
                    rootNode.CurrentPlaybackNode = this;

                result = await InvokeAsyncImp(); 
            }
            finally
            {
                FireNodeInvoked();

                if (m_enableStateManagement)
                    StateCleanup();
            }

            return result;
        }

        public void PreInvoke()
        {
            PreInvokeImp();
        }

        #endregion

        #region IStateAware Members

        public IState State
        {
            get { return m_state; }
            
        }

        #endregion

        /// <summary>
        /// Creates the state if needed and lets the first StateProvidersAttribute on the type,
        /// inherited ones included, run its Setup. Only after that does it call GetAt with the
        /// Recording flag.
        /// </summary>
        protected void InitStates()
        {
            if (m_state == null) 
                m_state = new State();

            Object[] customAttributes = this.GetType().GetCustomAttributes(typeof(StateProvidersAttribute), true);
            if (customAttributes != null && customAttributes.Length > 0)
            {
                StateProvidersAttribute attrib = customAttributes[0] as StateProvidersAttribute;
                attrib.Setup(this);
            }

            m_state.GetAt(StateFlag.Recording);
        }


        public void StateSetup()
        {
            StateSetupImp();
        }

        public void StateCleanup()
        {
            StateCleanupImp();
        }

        /// <summary>
        /// Calls GetAt with Playback, pushes the state on the macro node's stack, then calls SetAs
        /// with Recording; StateCleanupImp undoes these steps in reverse.
        /// </summary>
        protected virtual void StateSetupImp()
        {
            MacroNode rootNode = Util.GetMacroNode(this) as MacroNode;
            
            if (!Internal.DebugUtil.Verify(rootNode != null))
                return;

            Internal.DebugUtil.Assert(rootNode.StatesStack != null && (Parent == null || rootNode.StatesStack.Count > 0));
            m_state.GetAt(StateFlag.Playback);

            rootNode.StatesStack.Push(m_state);
            m_state.SetAs(StateFlag.Recording);
        }

        /// <summary>
        /// Items whose Current value differs from Recording are passed to SuspendState before the
        /// state is set back to Playback and popped; nothing happens when there is no macro node.
        /// </summary>
        protected virtual void StateCleanupImp()
        {
            MacroNode rootNode = Util.GetMacroNode(this) as MacroNode;
            
            if (!Internal.DebugUtil.Verify(rootNode != null))
                return;

            // we have to look at m_state before we setas playback
            foreach (IStateItem item in m_state)
                if (item.HasChanged(StateFlag.Current, StateFlag.Recording))
                    rootNode.StatesStack.SuspendState(item, true);

            m_state.SetAs(StateFlag.Playback);
            rootNode.StatesStack.Pop();
        }


        private static bool m_enableStateManagement = true;


      
    }
    #endregion
}

/*
 * Replays one recorded AutoCAD command as a node of a macro tree. The recording constructor
 * captures the command's global name, version, flags and transparency, and BagExchangeData saves
 * or loads those values. On playback, InvokeAsyncImp starts the command through StartCommandAsync
 * and watches the document's CommandEnded and CommandCancelled events to learn whether it ran. It
 * then plays the child nodes that feed the command's prompts and waits while the command is still
 * in progress. Failures go through HandleCommandErrorAsync, and the finally block puts back the
 * implied selection and any tool palette properties.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.ComponentModel;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Internal.PreviousInput;

namespace Autodesk.AutoCAD.MacroRecorder
{
    [Serializable]
    [StateProviders(typeof(CommandStateProvider))]
    public  class CommandNode : CommandLineNode, ICommandNode
    {
        protected CommandFlags m_commandFlags;
        protected string m_commandNameLocal;
        protected int m_commandVersion;
        /// <summary>
        /// When false, InvokeAsyncImp does not start the command itself unless its first child is a
        /// paused, automatable modal dialog; the child nodes can still be played.
        /// </summary>
        protected bool m_playbackInput;
        /// <summary>
        /// Taken from whether the command being recorded was transparent; on playback it adds a
        /// leading apostrophe to the command name unless the parent is an IMacroBaseNode.
        /// </summary>
        protected bool m_isTransparent;
        /// <summary>
        /// When true, the implied (pickfirst) selection is read before playback and set back
        /// afterwards.
        /// </summary>
        protected bool m_RestorePickfirst;

        public CommandNode(string globalCmdName, int version, CommandFlags flags)
            : base()
        {
            // m_playbackInput is true while InitStates runs and is then replaced by the result of
            // Util.IsNoPlaybackCommand for this node.
            m_playbackInput = true;
            // m_data holds the global command name, which CommandNameGlobal returns as a string.
            m_data = globalCmdName;
            m_commandVersion = version;
            m_commandFlags = flags;
            m_commandNameLocal = CommandLineMonitorServices.Instance().GetLocalCommandName(globalCmdName);
            m_isTransparent = CommandLineMonitorServices.Instance().IsCurrentCommandTransparent();
            InitStates();
            m_playbackInput = !Util.IsNoPlaybackCommand(this);
            m_RestorePickfirst = !Utils.HistoryStatus();
        }

        /// <summary>
        /// Leaves every field at its default; CommandNameLocal fills the local name later on first
        /// read.
        /// </summary>
        public CommandNode()
            : base()
        {
        }

        protected CommandNode(SerializationInfo info, StreamingContext context) : base(info,context)
        {
            DebugUtil.Assert(null != m_data);
            string g_s = m_data as string;
            // m_commandNameLocal is not among the values BagExchangeData exchanges, so after
            // loading it is looked up again from the stored global name.
            m_commandNameLocal = CommandLineMonitorServices.Instance().GetLocalCommandName(g_s);
        }

        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);

            BagExchangeDataHelper("m_commandFlags", ref m_commandFlags, bSave);
            BagExchangeDataHelper("m_commandVersion", ref m_commandVersion, bSave);
            BagExchangeDataHelper("m_playbackInput", ref m_playbackInput, bSave);
            BagExchangeDataHelper("m_isTransparent", ref m_isTransparent, bSave);
            BagExchangeDataHelper("m_RestorePickfirst", ref m_RestorePickfirst, bSave);
        }

        /// <summary>
        /// Allows playback when the base allows it and either no command is running, this command
        /// is transparent, or the running command equals, ignoring case, the Name of the nearest
        /// IMacroNode ancestor. For example, with LINE in progress and no ancestor named LINE, a
        /// non-transparent node returns false.
        /// </summary>
        protected override bool CanInvokeImp
        {
            get
            {
                if (!base.CanInvokeImp)
                    return false;
                string InProgress = Util.curDoc().CommandInProgress;
                if (InProgress == null || InProgress.Length == 0 || IsTransparent)
                    return true;
                IMacroNode mn = Util.FindParentNode<IMacroNode>(this);
                if (mn != null &&
                    String.Compare(mn.Name, InProgress, true) == 0)
                {
                    return true;
                }
                return false;
            }
        }

        protected override async Task<InvokeStatus> InvokeAsyncImp()
        {
            var ist = CheckCanInvoke();
            if (InvokeStatus.OK != ist)
                return ist;

            // Check invariants
            //
            var doc = Util.curDoc();
            if (!DebugUtil.Verify(null != doc))
                throw new InvalidOperationException();
            // CommandNameLocal falls back to the global name, so this is reached only when both
            // are empty.
            if (string.IsNullOrEmpty(CommandNameLocal))
                throw new ArgumentOutOfRangeException("cmdname", "Empty command name");

            var selSet = (SelectionSet)null;

            // Get the current implied selection to restore state
            // at the end.
            //
            if (m_RestorePickfirst)
                selSet = Util.GetImplied();

            // We need to know when the command actually ends or is cancelled
            // which happens asynchronously after running the cmd, so we
            // set this bool and have handlers to set it to true.
            //
            doc.CommandEnded += new CommandEventHandler(curDoc_CommandEnded);
            doc.CommandCancelled += new CommandEventHandler(curDoc_CommandCancelled);
            // Cleared after subscribing, so only end or cancel events raised during this run set
            // it.
            m_runCommand_ended = false;

            try
            {
                {
                    // A paused, automatable modal dialog as the first child forces the command to
                    // start even when m_playbackInput is false, and also keeps the children from
                    // being played below.
                    bool dialogPaused = Children.Count > 0
                           && Children[0] is IModalDialogNode
                           && ((IModalDialogNode)Children[0]).CanAutomated
                           && ((IModalDialogNode)Children[0]).Paused;
                    if (m_playbackInput || dialogPaused)
                    {
                        // When a modal dialog child is found, dialog handling is prepared before
                        // the command starts.
                        if (null != Util.FindChildNode<IModalDialogNode>(this))                           
                           Utils.InitDialog(true);

                        // A version of zero or less leaves the editor's command version untouched.
                        if (m_commandVersion > 0)
                            doc.Editor.InitCommandVersion(m_commandVersion);
                        string g_s = CommandNameLocal;

                        if (IsTransparent)
                        {
                            //
                            // This tells the native process too that this is a transparent command.
                            // But this can only be run within a command.
                            //
                            if (!(Parent is IMacroBaseNode))
                            {
                                // For example, a transparent ZOOM run outside an IMacroBaseNode
                                // parent is sent as 'ZOOM.
                                g_s = "'" + g_s;
                            }
                        }

                        // Run the command
                        //
                        var promptSts = await StartCommandAsync(g_s);

                        // Propagate any errors to our parent
                        //
                        if (promptSts == PromptStatus.OK && !Utils.IsCommandActive(CommandNameGlobal) &&
                            !m_runCommand_ended)
                        {
                            // The run reported OK, yet the command is not active and neither
                            // CommandEnded nor CommandCancelled was seen, so nothing shows it ran;
                            // this counts as an error.
                            promptSts = PromptStatus.Error;
                        }
                        if (promptSts != PromptStatus.OK)
                        {
                            return await HandleCommandErrorAsync();
                        }

                        // Play children
                        //
                    }
                    // Children hold the recorded prompt input; a PROPERTIES command skips them, as
                    // does a run with a paused dialog.
                    if (!IgnoreChildren && !dialogPaused)
                    {
                        var ret = await base.InvokeChildrenAsync();

                        // kill command if cancelled
                        //
                        if (ret != InvokeStatus.OK)
                        {
                            await CmdUtil.CancelCommandAsync(CommandNameGlobal);
                            // The command is cancelled first so it is not left waiting for input;
                            // Continue from a child counts as success for this node.
                            return (ret == InvokeStatus.Continue)
                                    ? InvokeStatus.OK
                                    : ret;
                        }
                    }
                    {
                        // Waits while the command is still in progress after its input has been
                        // supplied; the returned status decides this node's result.
                        var prompt_sts = await CmdUtil.PauseWhileCommandIsInProgressAsync(this, CommandNameGlobal);

                        switch (prompt_sts)
                        {
                            case PromptStatus.Cancel:
                                await CmdUtil.CancelCommandAsync(CommandNameGlobal);
                                return InvokeStatus.Cancel;
                            case PromptStatus.OK:
                                return InvokeStatus.OK;
                            default:
                                return await HandleCommandErrorAsync();
                        }
                    }
                }
            }
            finally
            {

                // Unregister event handle when not needed anymore.
                //
                doc.CommandEnded -= new CommandEventHandler(curDoc_CommandEnded);
                // Removing the handlers in finally keeps a failed or cancelled run from leaving
                // them attached to the document.
                doc.CommandCancelled -= new CommandEventHandler(curDoc_CommandCancelled);
                // Runs on success, error and exception alike.
                RestorePropertiesInDatabaseForTPPlayback();

                // Reset state to what it was at the start
                // since the client may have modified the state
                // during the playback.
                //
                if (m_RestorePickfirst)
                    Util.curDoc().Editor.SetImpliedSelection(selSet);
            }
        }

        /// <summary>
        /// Virtual so a derived node can start the command differently; the default sends the
        /// command string through CmdUtil.RunCommandAsync.
        /// </summary>
        public virtual async Task<PromptStatus> StartCommandAsync(string cmd)
        {
            return await CmdUtil.RunCommandAsync(cmd);
        }

        /// <summary>
        /// Cancels the failed command, then reports it as a skippable error that names
        /// CommandNameDisplay; a Continue answer becomes OK so the rest of the macro keeps running,
        /// and any other answer is returned as is.
        /// </summary>
        async Task<InvokeStatus> HandleCommandErrorAsync()
        {
            await CmdUtil.CancelCommandAsync(CommandNameGlobal);
            string expandedErrorMessage = LocalResources.COMMAND_FAILED + " ";
            var ret = WannaContinue(
                        ErrorType.Skippable,
                        expandedErrorMessage + CommandNameDisplay + "\n");
            if (ret == InvokeStatus.Continue)
                ret = InvokeStatus.OK;

            return ret;
        }
        void curDoc_CommandCancelled(object sender, CommandEventArgs e)
        {
            // Either event marks the run as ended; the flag is read after StartCommandAsync
            // returns.
            m_runCommand_ended = true;
        }

        void curDoc_CommandEnded(object sender, CommandEventArgs e)
        {
            m_runCommand_ended = true;
        }

        protected InvokeStatus WannaContinue(ErrorType errType, string sErrMsg)
        {
            // Routes the message to ErrorHandler with the given error type.
            return ErrorHandler(errType, sErrMsg, true, false);
        }

        public virtual string CommandNameLocal
        {
            get
            {
                // Looked up lazily because the parameterless constructor leaves the local name
                // empty; if the lookup also returns empty, the global name is used, so for LINE
                // with no local name found the result is LINE.
                if (string.IsNullOrEmpty(m_commandNameLocal))
                {
                    string gName = CommandNameGlobal;
                    m_commandNameLocal = CommandLineMonitorServices.Instance().GetLocalCommandName(gName);
                    if (string.IsNullOrEmpty(m_commandNameLocal))
                        m_commandNameLocal = gName; // sometimes we can't recover local command name for the alt language version of Autocad
                }
                return m_commandNameLocal;
            }
        }

        public virtual string CommandNameGlobal
        {
            get
            {
                // Null when no global name is stored.
                return (null != m_data) ? m_data.ToString() : null;
            }
        }
        public virtual string CommandNameDisplay
        {
            get
            {
                return CommandNameLocal;
            }
        }
        public int CommandVersion { get { return m_commandVersion; } }

        public CommandFlags CommandFlags { get { return m_commandFlags; } }

        public ExtendedCommandFlags ExtendedCommandFlags
        {
            get
            {
                // Not stored on the node; read from CommandStateProvider by global name on each
                // access.
                return CommandStateProvider.GetExtendedCommandFlags(CommandNameGlobal);
            }
        }

        public bool PlaybackInput
        {
            get { return m_playbackInput; }
            set { m_playbackInput = value; }
        }

        protected bool IsTransparent
        {
            get { return m_isTransparent; }
        }

        protected bool IgnoreChildren
        {
            get
            {
                // Exact, case-sensitive match: only a node whose global name is PROPERTIES skips
                // its children.
                string s = CommandNameGlobal;
                switch (s)
                {
                    case "PROPERTIES":
                        return true;
                }
                return false;
            }
        }

        protected void RestorePropertiesInDatabaseForTPPlayback()
        {
            // if its a command which was called from a tool palette we might need to restore
            // current properties in the db to the data we had recorded.
            ToolPaletteItemNode tnode = Util.FindPreviousSibling(this) as ToolPaletteItemNode;
            // Only acts when the sibling just before this node is a ToolPaletteItemNode; its Id
            // selects the recorded properties written back to the database.
            if (null == tnode)
                return;

            Utils.SetPropertiesInDatabaseForTPPlayback(tnode.Id, false);    
        }

	}
}

#region Namespaces
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.PreviousInput;
using Autodesk.AutoCAD.ApplicationServices;
#endregion

namespace Autodesk.AutoCAD.MacroRecorder
{
	/// <summary>
	/// Records and plays back object selection input.
	/// </summary>
	[Serializable]
	class SelectObjectsNode : GetInputNode, ISelectObjectsNode
	{
		internal static string kSylaLiaSelect = "ACMRSELECT";

#region Constructor/Serialization

		public SelectObjectsNode()
		: base()
		{
            // Get the extended status of the command in progress, on the current document.
            ExtendedCommandFlags flags = CommandStateProvider.GetExtendedCommandFlags(Util.curDoc().CommandInProgress);
            // These flags come from the command active when the node is created during recording
            // and are persisted, so playback honors the recording command's restrictions.
            m_allowInferredSelection = !((flags & ExtendedCommandFlags.DisallowInferredSelection) == ExtendedCommandFlags.DisallowInferredSelection);
            m_allowImpliedSelection = !((flags & ExtendedCommandFlags.DisallowMacroPickfirstSelection) == ExtendedCommandFlags.DisallowMacroPickfirstSelection);
		}

		protected SelectObjectsNode
		(
			SerializationInfo info,
			StreamingContext context
		)
		: base (info, context)
		{
		}

		protected override void BagExchangeData(bool bSave)
		{
		    base.BagExchangeData(bSave);
			BagExchangeDataHelper("m_SSGetIsManual", ref m_SSGetIsManual, bSave);
			BagExchangeDataHelper("m_isEntSel", ref m_isEntSel, bSave);
			BagExchangeDataHelper("m_singlePick", ref m_singlePick, bSave);
			BagExchangeDataHelper("m_recordedValidSelection", ref m_recordedValidSelection, bSave);
			BagExchangeDataHelper("m_recordingCompleted", ref m_recordingCompleted, bSave);
			BagExchangeDataHelper("m_usePlaybackPickfirst", ref m_usePlaybackPickfirst, bSave);
			BagExchangeDataHelper("m_usedPickfirstAtRecordTime", ref m_usedPickfirstAtRecordTime, bSave);

            BagExchangeDataHelper("m_inferredSelectionOffsets", ref m_inferredSelectionOffsets, bSave);
            BagExchangeDataHelper("m_useInferredSelection", ref m_useInferredSelection, bSave);
            BagExchangeDataHelper("m_allowInferredSelection", ref m_allowInferredSelection, bSave);
            BagExchangeDataHelper("m_allowImpliedSelection", ref m_allowImpliedSelection, bSave);
		}

#endregion

#region Properties

		protected override bool CanInvokeImp
		{
			get
			{
				// Nodes not marked manual can always replay, because their input was captured and
				// needs no base-class check.
				if (!IsManual)
				{
					return true;
				}
				else
				{
					return base.CanInvokeImp;
				}
			}
		}

		// Allows the user to suppress use of pickfirst.
		public bool CanUsePlaybackPickfirst
		{
		    get { return m_allowImpliedSelection; }
		}

		public bool UsePlaybackPickfirst
		{
			get
			{
				// Turning pickfirst on has no effect when the recording command disallowed macro
				// pickfirst selection.
				return (CanUsePlaybackPickfirst && m_usePlaybackPickfirst);
			}

			set
			{
				if (m_usePlaybackPickfirst != value)
				{
					m_usePlaybackPickfirst = value;

					FireNodeModified();
				}
			}
		}

		public bool IsEntSel
		{
			get
			{
				return m_isEntSel;
			}

			set
			{
				m_isEntSel = value;
			}
		}

		public bool SinglePick
		{
			get
			{
				return m_singlePick;
			}

			set
			{
				m_singlePick = value;
			}
		}

		// Indicates if the selection at record time would have been pickfirst
		public bool UsedPickfirstAtRecordTime
		{
			get
			{
				return m_usedPickfirstAtRecordTime;
			}

			set
			{
				m_usedPickfirstAtRecordTime = value;
			}
		}

        public bool CanUseInferredSelection
        {
            get
            {
                // Inferred selection needs at least one stored offset; an empty list means
                // recording gave up or was not permitted.
                return (m_allowInferredSelection && m_inferredSelectionOffsets.Count > 0);
            }
        }

        public bool UseInferredSelection
        {
            get
            {
                return m_useInferredSelection && CanUseInferredSelection;
            }

            set
            {
                m_useInferredSelection = value;
            }
        }
#endregion

#region Methods

        protected async Task<InvokeStatus> DoPlaybackPickfirstAsync()
        {
            IMacroNode parentMacroNode = Util.FindParentNode<IMacroNode>(this);
            SelectionSet impliedSelection = parentMacroNode?.InitialImplied;
            // An empty implied set is treated like a missing one and falls through to the
            // user-correctable error path.
            if ((impliedSelection != null) && (impliedSelection.Count > 0))
            {
                if (await SetSelectionInternalAsync(impliedSelection) == InvokeStatus.OK)
                {
                    SilentlyInvokeChildren();

                    return InvokeStatus.OK;
                }
            }

            // Reached when pickfirst was requested but nothing usable was preselected, or applying
            // it failed.
            return await WannaContinueAsync(ErrorType.UserCorrectable);
        }

        protected async Task<bool> DoPlaybackInferredSelectionAsync()
        {
            if (!UseInferredSelection)
            {
                return false;
            }

            IMacroBaseNode parentMacroNode = Util.FindParentNode<IMacroBaseNode>(this);
            if (parentMacroNode == null)
            {
                return false;
            }

            long entityOffsetAddition = 0;
            Handle startHandle = parentMacroNode.LastEntity;
            if (startHandle.Value == 0)
            {
                ObjectId id = Utils.EntFirst();
                startHandle = id.Handle;
                if (startHandle.Value == 0)
                {
                    return false;
                }
                entityOffsetAddition = 1;
            }

            // The stored offsets count steps from this handle, so the walk must start from the
            // same anchor used when recording; when recording began with no last entity, entfirst
            // was the anchor and counting starts at 1.
            ObjectId first = Util.curDb().GetObjectId(false, startHandle, 0);

            if (first.IsNull || !first.IsValid)
            {
                return false;		// can't compute, can't just stop.
            }

            // Determine the selection using the offsets stored during record
            List<ObjectId> sset = new List<ObjectId>(m_inferredSelectionOffsets.Count);
            foreach (long ss in m_inferredSelectionOffsets)
            {
                ObjectId current = first;
                // Offset n means n-1 EntNext steps past the first entity when entityOffsetAddition
                // is 1, or n steps past the last entity otherwise; e.g. offset 3 from entfirst
                // walks twice and selects the third entity.
                for (long i = entityOffsetAddition; i < ss; i++)
                {
                    current = Utils.EntNext(current, true);
                    // Any break in the chain gives up the whole inferred selection rather than
                    // selecting a partial set, so the caller falls back to pickfirst or
                    // interactive picking.
                    if (current.IsNull || !current.IsValid)
                    {
                        // can't reacquire the selection, abort to leave the selection empty
                        return false;
                    }
                }
                sset.Add(current);
            }

            bool bWasInferredSelectOk = (await SetSelectionInternalAsync(SelectionSet.FromObjectIds(sset.ToArray())) == InvokeStatus.OK);

            if (bWasInferredSelectOk)
            {
                // Inferred selection has worked correctly during playback. Silently fire the 'SelectObjects' class of commands and
                // happily skip over subevents that might invoke them.
                SilentlyInvokeChildren();
            }
            return bWasInferredSelectOk;
        }

	    protected virtual void SilentlyInvokeChildren()
        {
            foreach (INode child in Children)
            {
                // Stops at the first null child instead of skipping it, so later children get no
                // silent-invoke event.
                if ( !DebugUtil.Verify(child != null) )
                    break;
                // don't invoke the child, if we do that, it would abort on silent invocation. instead, send a silent invokation event to the child.
                FireNodeModified(new NodeModifiedEventArgs(child, NodeModifiedEventArgs.EventId.SilentInvoke));
            }
            
        }

		// Determine if the capture from the GetPoint node will hit an object during an ENTSEL selection. This will
		// help reduce the number of PICKPOINTs we play back if a user returns to pickfirst in the middle of the selection.
		protected bool EntSelWillHit(IInvokable ichild)
		{
			GetPointNode gpResult = null;
			if (ichild is GetPointNode)
			{
				gpResult = (GetPointNode)ichild;
			}
			else
			{
				return true;
			}

			// Non-point data, such as a keyword, cannot be hit-tested, so it is assumed to hit and
			// replayed as recorded.
			if (!(gpResult.Data is Point3d))
			{
				return true;
			}

			Editor ed = Util.curDoc().Editor;
			PromptNestedEntityOptions opts = new PromptNestedEntityOptions("");
			opts.AllowNone = true;
			opts.UseNonInteractivePickPoint = true;
			// Uses the relative point so the hit test matches where the replayed pick will land
			// after zooming.
			opts.NonInteractivePickPoint = gpResult.RelativePoint;
			PromptNestedEntityResult sr = null;

			try
			{
				sr = ed.GetNestedEntity(opts);
				if (sr.ObjectId != ObjectId.Null)
				{
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		protected override async Task<InvokeStatus> InvokeAsyncImp()
		{
			InvokeStatus status = CheckCanInvoke();
			if (status != InvokeStatus.OK)
			{
				return status;
			}

			Document doc = Util.curDoc();
			Editor ed = DebugUtil.Verify(doc != null) ? doc.Editor : null;
			if (!DebugUtil.Verify(ed != null))
			{
				return InvokeStatus.Cancel;
			}

			// If reached an invocation node due to a fired pause event during record, immediately revert to interactive mode. This makes sure
			// that our 'who is next to do playback' logic does 'naturally' turns to interactive mode when the next invokable is the SSGet node 
			// that stopped recording.
            if (Paused)
			{
				return await InvokeInteractiveAsync();
			}

			if (IsEntSel)
			{
				// Handle special ENTSEL input during playback.
				if (RecordedValidSelection)
				{
					// The recording captured a an entsel 'pick', only playback if PICKPOINT and ENTSEL still work together
					IList<INode> children = Children;
					IInvokable firstChild = children[0] as IInvokable;
					if (firstChild == null)
					{
						return InvokeStatus.OK;
					}

					// Selections may start 'zoomed out' so reposition ourselves for the selection
					Util.ZoomForSelect(this);

					if (EntSelWillHit(firstChild))
					{
						// Hit test passed, we're good to go..
						return await firstChild.InvokeAsync();
					}
					else
					{
						// This is the custom bit of the playback selection case. Pausing here tosses us to interactive mode
						// since the node will go interactive on pause.
						return await WannaContinueAsync(ErrorType.UserCorrectable);
					}
				}
				else
				{
					// Selection would have missed, so just return OK. No one else is going to invoke us now.
					return InvokeStatus.OK;
				}
			}

			// Try inferred selection first, it gets ALT filtering and offset-matching correct
			if (await DoPlaybackInferredSelectionAsync())
			{
				return InvokeStatus.OK;
			}

			// Selection with no subselection. Attempt to honor pickfirst selections, then fall back to interactive selection
            if (UsePlaybackPickfirst)
			{
                return await DoPlaybackPickfirstAsync();
			}
			else if (UsedPickfirstAtRecordTime)
			{
                SelectionSet ss = Util.GetImplied();
				if (ss != null && ss.Count > 0)
				{
					return await SetSelectionInternalAsync(ss);
				}
				else
				{
					// Nil selection was recorded, fake it on playback
					return InvokeStatus.Continue;
				}
			}
			else if (!RecordedValidSelection)
			{
				// No selection was available during record, just finish the selection
				await CmdUtil.RunCommandAsync("");
				return InvokeStatus.OK;
			}

			//
			// Input is user input, so convert the 'script' into actual interactive input.
			//

			// Setup flags the event handlers need to see to make this all work..
			m_gotSS = false;
			// A selection prompt already active counts as one level, so nesting dropping below
			// this start value means that outer prompt has closed.
			int initialNesting = Util.IsSelectionActive ? 1 : 0;
			m_selectionNesting = initialNesting;

			// Hook-up events for tracking prompts.
			ed.PromptingForSelection += new PromptSelectionOptionsEventHandler(ed_PromptingForSelection);
			ed.PromptedForSelection += new PromptSelectionResultEventHandler(ed_PromptedForSelection);

			// When the "omit ALT-options" feature is in place, we need to promptly hook into receiving the SelectOperation
			// events that are fired off in this case. Make sure we stop listening to them when this invocation is complete.
			CommandLineMonitor monitor = CommandLineMonitorServices.Instance().GetCommandLineMonitor(Util.curDoc());
			monitor.SelectOperation += new SelectOperationEventHandler(m_monitor_SelectOperation);

			// Disable pickauto.
			int oldpa = Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("PICKAUTO"));
			Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("PICKAUTO", 0);
			try
			{
				IList<INode> children = Children;
				for (int ix = 0; ix < children.Count; ix++)
				{
					IInvokable ichild = children[ix] as IInvokable;
					if (ichild == null)
					{
						continue;
					}

					// Skip the last invocation if it was an 'enter' and we have no SSgetCount (see Acet 2 support)
					if (
						(ix == children.Count - 1)
						&& (ichild is IGetInputNode)
						&& ((IGetInputNode)ichild).IsEnter
						&& !SinglePick
						&& monitor.LastNotifiedSSGetCount == 0
					)
					{
						break;
					}

					status = await ichild.InvokeAsync();
					if (status != InvokeStatus.OK)
					{
						return status;
					}

					// If we are playing back an implied selection, and lisp returned from the function
					// that captured this selection, then don't continue playback
					if (m_selectionNesting < initialNesting)
					{
						break;
					}
				}
			}
			finally
			{
				ed.PromptingForSelection -= new PromptSelectionOptionsEventHandler(ed_PromptingForSelection);
				ed.PromptedForSelection -= new PromptSelectionResultEventHandler(ed_PromptedForSelection);
				monitor.SelectOperation -= new SelectOperationEventHandler(m_monitor_SelectOperation);
				Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("PICKAUTO", oldpa);
			}

			// Single picks count as complete even when no nonempty set was reported by the prompt
			// handlers.
			if (m_gotSS 
                || SinglePick
				)
				{
				return InvokeStatus.OK;
			}

            return await WannaContinueAsync(ErrorType.UserCorrectable);
        }

		/// <summary>
		/// Wraps the base ErrorHandler.
		/// </summary>
		InvokeStatus ReportError
		(
			ErrorType type,
			string message,
			bool bErrTypeIsFilled,
			bool bMessageIsFilled
		)
		{
			return base.ErrorHandler
				(type, message, bErrTypeIsFilled, bMessageIsFilled);
		}

		protected async Task<InvokeStatus> WannaContinueAsync(ErrorType errType)
		{
			InvokeStatus status = ReportError(errType, "", false, false);
            Editor ed = Util.curDoc().Editor;
            
			switch (status)
			{
				// OK from the error handler means continue past this node rather than success of
				// the selection itself.
				case InvokeStatus.OK:
					return InvokeStatus.Continue;

				case InvokeStatus.Interact:
                    return await InvokeInteractiveAsync();

                default:
					return status;
			}
		}

		protected override async Task<InvokeStatus> InvokeInteractiveAsync()
		{
			if (!DebugUtil.Verify(Util.curDoc() != null))
			{
				return InvokeStatus.Cancel;
			}

			Editor ed = Util.curDoc().Editor;
			// Clears pickfirst so the interactive prompt starts from an empty selection rather
			// than reusing preselected objects.
			ed.SetImpliedSelection((SelectionSet)null);
			try
			{
				ed.PromptedForPoint += new PromptPointResultEventHandler(ed_PromptedForPoint);
				ed.PromptedForCorner += new PromptPointResultEventHandler(ed_PromptedForCorner);
				// When a selection prompt is already open, input is passed through until that
				// prompt ends or the user cancels.
				if (Util.IsSelectionActive)
				{
					PromptStatus status1;
					do
					{
						status1 = await CmdUtil.PauseForInputAsync(this);
					}
					while (status1 != PromptStatus.Cancel && Util.IsSelectionActive);
					if (status1 == PromptStatus.Cancel)
					{
						return InvokeStatus.Cancel;
					} 
					else
					{
						return InvokeStatus.OK;
					}
				}
				PromptSelectionResult ssresult = ed.GetSelection();

				// An empty or failed pick ends the pending command and cancels playback of this
				// node.
				if (ssresult.Status != PromptStatus.OK || ssresult.Value.Count == 0)
				{
					await CmdUtil.RunCommandAsync(null);
					return InvokeStatus.Cancel;
				}

				return await SetSelectionInternalAsync(ssresult.Value);
			}
			finally
			{
				ed.PromptedForPoint -= new PromptPointResultEventHandler(ed_PromptedForPoint);
				ed.PromptedForCorner -= new PromptPointResultEventHandler(ed_PromptedForCorner);
			}
		}

		protected virtual async Task<InvokeStatus> SetSelectionInternalAsync(SelectionSet sset)
		{
			if (!DebugUtil.Verify(sset != null))
			{
				return InvokeStatus.Cancel;
			}

			Editor ed = Util.curDoc().Editor;

			// Multi-pick selections need an empty input afterwards to close the prompt; a single
			// pick closes on its own.
			await CmdUtil.RunCommandAsync(sset);

			if (!SinglePick)
			{
				// Terminate by finishing up the selection.
				await CmdUtil.RunCommandAsync("");
			}

			return InvokeStatus.OK;
		}

		private void ed_PromptingForSelection(Object sender, PromptSelectionOptionsEventArgs e)
		{
			++m_selectionNesting;
		}

		private void ed_PromptedForSelection(Object sender, PromptSelectionResultEventArgs e)
		{
			// The first completed top-level selection wins; later prompts in the same invocation
			// do not overwrite it.
			if (m_gotSS)
			{
				return;
			}

			--m_selectionNesting;
			if (m_selectionNesting > 0)
			{
				// Some sort of nested selection call is still outstanding.
				return;
			}

			// Only a top-level, successful, nonempty result counts as having gotten a selection.
			m_gotSS = (e.Result.Status == PromptStatus.OK && e.Result.Value != null && e.Result.Value.Count > 0);
		}

		private void m_monitor_SelectOperation(object sender, SelectOperationEventArgs e)
		{
		}

        /// <summary>
        /// Saves the current inferred selection, determined at record-time by finding the distance between the
        /// first object in the selection and the last entity in the drawing (distance measured in objects, not units).
        /// </summary>
        public void SetInferredSelection(ObjectIdCollection sset)
        {
            m_inferredSelectionOffsets.Clear();
            if (sset == null || sset.Count == 0)
            {
                return;
            }

            // Overrides can force us to play back in 'pickfirst mode', not using this auto-inferred selection mechanism
            if (!m_allowInferredSelection)
            {
                return;
            }

            // If the selection at record time was pickfirst, never play back an inferred selection
            if (!(this is IPickfirstNode) && UsedPickfirstAtRecordTime)
            {
                return;
            }

            // Currently macro dispatch may abort with a silent recording session, so check to paranoid level
            IDocumentData docData = RecorderServices.Instance().GetDocumentData();
            if (docData == null)
            {
                return;
            }

            Recorder recorder = docData.MacroRecorder as Recorder;
            if (recorder == null)
            {
                return;
            }

            if (!DebugUtil.Verify(recorder.IsRecording, "SetInferredSelection() should only be called while recording"))
            {
                return;
            }

            // This function me eventually get invoked while recording is in progress, but not inside an event handler,
            // so there could conceivably be errors calling into internals incorrectly, or a drawing in a bad state.
            // Whatever the case, treat this as a non-critical path that can silently fail the save the inferred selection.
            try
            {
                ObjectId first;
                long entityOffsetAddition = 0;	// account for the various (0) cases of lastentlist in the drawing.
                if (recorder.LastEntity.Value == 0)
                {
                    // There isn't an entity in the list yet, use 'entfirst' to acquire the first.
                    first = Utils.EntFirst();
                    entityOffsetAddition = 1;
                }
                else
                {
                    first = Util.curDb().GetObjectId(false, recorder.LastEntity, 0);
                }
                if (first.IsNull || !first.IsValid)
                {
                    throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput);
                }

                // For each item in the selection, record down the offset to apply to reach the object
                foreach (ObjectId ss in sset)
                {
                    // With entfirst as anchor the first entity itself gets offset 1, so a zero
                    // result always means no match, e.g. a selected object that predates the
                    // anchor or lies off the EntNext chain.
                    long offset = GetEntityOffset(first, ss);
                    offset = (offset == 0 && ss != first) ? 0 : offset + entityOffsetAddition;
                    // A single unmatched object discards every offset, so playback never
                    // reproduces only part of the recorded selection.
                    if (offset == 0)
                    {
                        // The first selected item was not the first entity. Give up.
                        m_inferredSelectionOffsets.Clear();
                        return;
                    }
                    m_inferredSelectionOffsets.Add(offset);
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception errEx)
            {
                DebugUtil.Assert(false, "Failed to compute entity offset for inferred selection");
                m_inferredSelectionOffsets.Clear();
                // Only the InvalidInput raised above for an unusable anchor is swallowed; any
                // other drawing error still propagates after the offsets are cleared.
                if (errEx.ErrorStatus != ErrorStatus.InvalidInput)
                {
                    throw errEx;
                }
            }
        }

        protected long GetEntityOffset(ObjectId start, ObjectId end)
        {
            // Account for end<=start
            long nOff = 0;
            ObjectId id = start;
            // Handles only grow in the EntNext chain, so once the current handle passes the
            // target's the target cannot be ahead; this also returns 0 right away when end
            // precedes start.
            while (end.Handle.Value >= id.Handle.Value)
            {
                if (id == end)
                {
                    return nOff;
                }
                id = Utils.EntNext(id, true);
                if (id.IsNull || !id.IsValid)
                {
                    return 0;		// Signifies 'no match'
                }
                nOff++;
            }

            return 0;
        }

#endregion

#region Properties

		protected Autodesk.AutoCAD.Internal.PreviousInput.CommandLineMonitor Monitor
		{
			get
			{
				Document doc = Util.curDoc();
				if (doc == null)
                {
                    return null;
                }

				return CommandLineMonitorServices.Instance().GetCommandLineMonitor(doc);
			}
		}

		public override bool Visible
		{
			get
			{
				// Pickfirst selections recorded this way are hidden, since replay takes the
				// current implied selection.
				if (UsedPickfirstAtRecordTime)
				{
					return false;
				}

				return (IsManual || !m_recordingCompleted);
			}
		}

		internal bool IsManual
		{
			get
			{
				return m_SSGetIsManual;
			}

			set
			{
				if (m_SSGetIsManual != value)
				{
					m_SSGetIsManual = value;

					FireNodeModified();
				}
			}
		}

		internal bool RecordedValidSelection
		{
			get
			{
				return m_recordedValidSelection;
			}

			set
			{
				// Assigning any value, even an unchanged one, marks recording of this node as
				// finished, which affects Visible.
				m_recordingCompleted = true;

				if (m_recordedValidSelection != value)
				{
					m_recordedValidSelection = value;

					FireNodeModified();
				}
			}
		}
#endregion

#region IEditable Methods

		public override bool IsEditable
		{
			get
			{
				return false;
			}
		}

		public override void SetValue(object newValue)
		{
		}

#endregion

#region EventHandlers

		private void ed_PromptedForCorner(object sender, PromptPointResultEventArgs e)
		{
			ed_PromptedForPoint(sender, e);
		}

		private void ed_PromptedForPoint(object sender, PromptPointResultEventArgs e)
		{
			if (e.Result.Status != PromptStatus.OK)
			{
				return;
			}

			GetPointNode node = Util.FindLastRecordedNode<GetPointNode>(this);
			// Walks back to the last recorded point node holding a real point, skipping keyword or
			// other data.
			while (node != null)
			{
				if (node.Data is Point3d)
				{
					break;
				}
				node = Util.FindPreviousSibling<GetPointNode>(node);
			}
			if (node == null)
			{
				return;
			}

			MacroNode mn = Util.FindParentNode<MacroNode>(this);
			if (!DebugUtil.Verify( mn != null ))
			{
				return;
			}
			// Stores the point the user entered interactively, in world coordinates, and which node
			// it belongs to on the parent macro.
			mn.LastPausedPoint = e.Result.Value.TransformBy(Util.curDoc().Editor.CurrentUserCoordinateSystem);
			mn.LastPausedPointNode = node;
		}
		
#endregion

#region Data members

		private bool m_gotSS;
		private bool m_isEntSel;
		private bool m_SSGetIsManual;
		private bool m_recordedValidSelection;
		private bool m_recordingCompleted;

        private bool m_usedPickfirstAtRecordTime;

		// Used to go from interactive recording or saving mode to playback mode
		// with an implied selection
		private bool m_usePlaybackPickfirst;

		// important subdata during playback
		private bool m_singlePick;

		// Keep track of selection nesting in the ed_Prompt* handlers.
		private int m_selectionNesting;

        // Control the use of inferred selection
        List<long> m_inferredSelectionOffsets = new List<long>();
        private bool m_useInferredSelection = true;
        private bool m_allowInferredSelection = true;

        // Indicates the command has disabled the Macro dispatcher pickfirst fallback mechanism
        private bool m_allowImpliedSelection = true;
#endregion
	}
}

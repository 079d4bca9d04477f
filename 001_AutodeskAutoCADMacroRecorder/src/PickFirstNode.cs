/*
 * Replays a recorded pickfirst selection during macro playback and leaves the result as the
 * editor's implied selection. InvokeAsyncImp uses the first source that applies: interactive input
 * when paused, then an inferred selection, then the playback pickfirst, then the recorded child
 * nodes replayed inside the kSylaLiaSelect command. InvokeChildrenAsync and InvokeAsyncImp share
 * m_bIsCancelled, which is reset on each invoke and set when the recording ended in a cancelled
 * selection.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;

namespace Autodesk.AutoCAD.MacroRecorder
{
	[Serializable]
	class PickFirstNode : SelectObjectsNode, IPickfirstNode
	{
		/// <summary>
		/// True when the last recorded child cancelled the selection; it stops InvokeAsyncImp from
		/// treating an empty implied selection as an error.
		/// </summary>
		private bool m_bIsCancelled;

		public PickFirstNode() : base()
		{
			m_bIsCancelled = false;
		}

		/// <summary>
		/// The flag is not read from the stream, so a loaded node starts uncancelled.
		/// </summary>
		protected PickFirstNode(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			m_bIsCancelled = false;
		}

		// Always visible if we have children
		public override bool Visible
		{
			get { return Children.Count > 0; }
		}

		protected override async Task<InvokeStatus> InvokeAsyncImp()
		{
			InvokeStatus status = CheckCanInvoke();
			if (status != InvokeStatus.OK)
				return status;
			status = InvokeStatus.OK;
			m_bIsCancelled = false;

			if (Paused)
			{
				status = await base.InvokeInteractiveAsync();
				if (status != InvokeStatus.OK)
					return status;
			}

			else
			{
                //Inferred selection has higher priority, so give it a chance first.
                    bool bRes = await DoPlaybackInferredSelectionAsync();
                    // A found inferred selection ends the node at once, and no recorded child is
                    // replayed.
                    if (bRes) //InferredSelection has higher priority!
                    {
						return InvokeStatus.OK;
                    }
                    else if (UsePlaybackPickfirst)
						status = await DoPlaybackPickfirstAsync();
                    else if (RecordedValidSelection)
                    {
                        Editor ed = Util.curDoc().Editor;
                        await CmdUtil.RunCommandAsync("_." + kSylaLiaSelect);
                        status = await InvokeChildrenAsync();
                        if (status != InvokeStatus.OK)
                            return (status == InvokeStatus.Continue) ? InvokeStatus.OK : status;
                        // If the command is still current after the children ran, it is sent an
                        // empty string before being cancelled.
                        if (Util.IsCurrentCommand(kSylaLiaSelect))
                            await CmdUtil.RunCommandAsync("");
                        await CmdUtil.CancelCommandAsync(kSylaLiaSelect);
                        // A missing implied selection counts as a user-correctable error unless
                        // the recording ended in a cancel, and a Continue answer then maps to OK.
                        if ((!m_bIsCancelled) && (ed.SelectImplied().Status != PromptStatus.OK))
                        {
                            status = await WannaContinueAsync(ErrorType.UserCorrectable);
                            return (status == InvokeStatus.Continue) ? InvokeStatus.OK : status;
                        }
                        else
                            return (status);
                    }

			}

			return status;
		}

		protected override async Task<InvokeStatus> InvokeChildrenAsync()
		{
			InvokeStatus status = InvokeStatus.OK;

			// Scans from the last child back for a cancelling mode node. With children A, cancel,
			// B, C, the cancel at index 1 is found and only B and C are replayed. If the cancel is
			// last, nothing is replayed and the node is marked cancelled. With no cancel node, the
			// base replay runs.
			for (int i = Children.Count - 1; i >= 0; --i)
			{
				SelectObjectsModeNode child = Children[i] as SelectObjectsModeNode;
				if ((child != null) && (child.IsCancelSelection))
				{
					//If the last node is cancelleted, consider the pickfirst node as truely died!
					if (i == Children.Count - 1)
					{
						m_bIsCancelled = true;
						return status;
					}

					for (int j = i + 1; j < Children.Count; ++j)
					{
						IInvokable child2 = Children[j] as IInvokable;
						if (child2 == null)
							continue;

						status = await child2.InvokeAsync();
						if (status != InvokeStatus.OK)
							return status;
					}

					return status;
				}
			}
			return await base.InvokeChildrenAsync();
		}
		
		protected override async Task<InvokeStatus> SetSelectionInternalAsync(SelectionSet sset)
		{
			Editor ed = Util.curDoc().Editor;
			ed.SetImpliedSelection(sset.GetObjectIds());
			
			return InvokeStatus.OK;
		}

		#region INode Members

		public string CommandNameLocal { get { return kSylaLiaSelect; } }
		public string CommandNameGlobal { get { return kSylaLiaSelect; } }
		public string CommandNameDisplay { get { return CommandNameLocal; } }
		public int CommandVersion { get { return 0; } }
		public CommandFlags CommandFlags { get { return CommandFlags.Modal; } }
		public ExtendedCommandFlags ExtendedCommandFlags { get { return ExtendedCommandFlags.None; } }
		#endregion

		#region ICommandLineNode Members
		public bool PlaybackInput { get { return true; } }
		#endregion
	}
}

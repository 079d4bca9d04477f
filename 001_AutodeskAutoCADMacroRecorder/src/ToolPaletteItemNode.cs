/*
 * Records one tool palette item operation (a pick, a drag or a context-menu request) and replays
 * it during macro playback. Each node holds the item's Guid, key state, index, operation flag, an
 * optional drop point, and a name and description. BagExchangeData writes these fields to the
 * node's property bag and reads them back. On playback, InvokeAsyncImp first checks that the node
 * can run. It then triggers the tool through ToolReactorManager according to the operation flag,
 * runs the child nodes, and marks the tool's playback properties through Utils.
 */
using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using static Autodesk.AutoCAD.Internal.Utils;
using Autodesk.AutoCAD.Windows.ToolPalette;
using Autodesk.AutoCAD.DatabaseServices;
using System.Threading.Tasks;

namespace Autodesk.AutoCAD.MacroRecorder
{
	[Serializable]
	public class ToolPaletteItemNode : CommonNode, IToolPaletteItemNode
	{
		protected System.Guid m_id;
		protected UInt32 m_keyState;
		protected int m_index;
		protected TPOperationFlag m_tpOperationFlag;

		protected bool m_dropPointRecorded = false;
		protected Point3d m_dropPoint;

		protected string m_name;
		protected string m_description;

		/// <summary>
		/// The index is read during playback only for context-menu operations.
		/// </summary>
		public ToolPaletteItemNode(System.Guid id, string name, string description, UInt32 keyState, TPOperationFlag tpOperationFlag, int index)
		{
			m_id = id;
			m_name = name;
			m_description = description;
			m_keyState = keyState;
			m_tpOperationFlag = tpOperationFlag;
			m_index = index;
		}

		/// <summary>
		/// Used when no index applies; m_index is set to 0. The drop point stays unrecorded until
		/// DropPoint and DropPointRecorded are set.
		/// </summary>
		public ToolPaletteItemNode(System.Guid id, string name, string description, UInt32 keyState, TPOperationFlag tpOperationFlag)
		{
			m_id = id;
			m_name = name;
			m_description = description;
			m_keyState = keyState;
			m_tpOperationFlag = tpOperationFlag;
			m_index = 0;
		}

		protected ToolPaletteItemNode(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Saves the fields when bSave is true and loads them when it is false, so each key string
		/// must match between the two directions. Base class data is exchanged first.
		/// </summary>
		protected override void BagExchangeData(bool bSave)
		{
			base.BagExchangeData(bSave);

			BagExchangeDataHelper<System.Guid>("m_id", ref m_id, bSave);
			BagExchangeDataHelper<UInt32>("m_keyState", ref m_keyState, bSave);
			BagExchangeDataHelper<int>("m_index", ref m_index, bSave);

			// When saving, the helper gets an int copy, so the flag is stored as its integer
			// value. When loading, the helper writes straight into the enum field under the same
			// key.
			if (bSave)
			{
				int temp = (int)m_tpOperationFlag;
				BagExchangeDataHelper<int>("m_tpOperationFlag", ref temp, bSave);
			}
			else
			{
				BagExchangeDataHelper<TPOperationFlag>("m_tpOperationFlag", ref m_tpOperationFlag, bSave);
			}

			// The drop point and its flag are exchanged even when no drop point was recorded; in
			// that case m_dropPoint keeps its default value.
			BagExchangeDataHelper<bool>("m_dropPointRecorded", ref m_dropPointRecorded, bSave);
			BagExchangeDataHelper<Point3d>("m_dropPoint", ref m_dropPoint, bSave);

			BagExchangeDataHelper<string>("m_name", ref m_name, bSave);
			BagExchangeDataHelper<string>("m_description", ref m_description, bSave);
		}

		/// <summary>
		/// A status from CheckCanInvoke other than OK is returned without doing anything. Otherwise
		/// the result comes from the child nodes, or stays OK for an unrecognised flag.
		/// </summary>
		protected override async Task<InvokeStatus> InvokeAsyncImp()
		{
			InvokeStatus status = CheckCanInvoke();
			if (status != InvokeStatus.OK)
				return status;

			InvokeStatus invokeResult = InvokeStatus.OK;

			switch (this.TPOperation)
			{
				case TPOperationFlag.TP_Pick:
					ToolReactorManager.Instance().invokeToolPick(this.m_id, this.m_keyState);
					invokeResult = await InvokeChildrenAsync();
					// If the tool operation requires no user interaction, we want to play_back the items immediately
					Utils.SetPropertiesInDatabaseForTPPlayback(this.Id, true);
					break;

				case TPOperationFlag.TP_Drag:
					{
						// The stored m_dropPoint is passed whether or not DropPointRecorded is
						// set.
						ToolReactorManager.Instance().invokeToolDrag(this.m_id, this.m_keyState, this.m_dropPoint);
						// Run child nodes to re-create the drag scenario
						invokeResult = await InvokeChildrenAsync();

						Utils.SetPropertiesInDatabaseForTPPlayback(this.Id, true);
						// Re-create the click point on the drag position
						if (DropPointRecorded)
						{
							// The flag is false while the two commands run. It is set back to true
							// only after the playback property has been reset.
							DropPointRecorded = false;
							// Use explicit commands to invoke static _EXECUTETOOL command. Using ACEDCOMMAND
							// or SendStringToExecute will not work as these commands start and end the command
							// without explicitly waiting for the previous command to complete, and in some cases
							// this may cause inconsistency. We need to wait for the first _EXECUTETOOL command to
							// complete before issuing the next one.
							await CmdUtil.RunCommandAsync("EXECUTETOOL");
							// The drop point is fed as input to the EXECUTETOOL command started
							// just above.
							await CmdUtil.RunCommandAsync(this.DropPoint);
							// The drop-point path is the only one that passes false here, after
							// both commands have completed.
							Utils.SetPropertiesInDatabaseForTPPlayback(this.Id, false);
							DropPointRecorded = true;
						}
					}
					break;

				case TPOperationFlag.TP_Context:
					// Context-menu playback passes the item index rather than the key state.
					ToolReactorManager.Instance().invokeToolContextMenu(this.m_id, this.m_index);
					invokeResult = await InvokeChildrenAsync();
					Utils.SetPropertiesInDatabaseForTPPlayback(this.Id, true);
					break;

				// An unrecognised flag triggers a debug assert and still returns OK.
				default:
					DebugUtil.Assert(false);
					break;
			}

			return invokeResult;
		}

		public Guid Id
		{
			get { return m_id; }
		}

		public UInt32 KeyState
		{
			get { return m_keyState; }
		}

		public TPOperationFlag TPOperation
		{
			get { return m_tpOperationFlag; }
		}


		public bool DropPointRecorded
		{
			get { return m_dropPointRecorded; }
			set { m_dropPointRecorded = value; }
		}

		public Point3d DropPoint
		{
			get { return m_dropPoint; }
			set { m_dropPoint = value; }
		}


		public string Name
		{
			get { return m_name; }
		}

		public string Description
		{
			get { return m_description; }
		}
	}
}

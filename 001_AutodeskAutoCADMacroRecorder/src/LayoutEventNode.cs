using System.Runtime.Serialization;

namespace Autodesk.AutoCAD.MacroRecorder
{
	using System;
	using Autodesk.AutoCAD.EditorInput;
	using Autodesk.AutoCAD.Runtime;
	using Autodesk.AutoCAD.DatabaseServices;
	using Autodesk.AutoCAD.Internal;
	using System.Threading.Tasks;

	/// <summary>
	/// Recorded node for a layout event.
	/// </summary>
	[Serializable]
	class LayoutEventNode : CommonNode, ILayoutEventNode, INode
	{
		string name;
		string newName;
		LayoutEventType eType;

		public LayoutEventNode(string aName, string aNewName, LayoutEventType ev)  : base()
		{
			eType = ev;
			name = aName;
			newName = aNewName;
		}

		protected LayoutEventNode(SerializationInfo info,
		StreamingContext context) : base(info, context)
		{}

		protected override void BagExchangeData(bool bSave)
		{
			base.BagExchangeData(bSave);
			BagExchangeDataHelper("name", ref name, bSave);
			BagExchangeDataHelper("newName", ref newName, bSave);
			BagExchangeDataHelper("eType", ref eType, bSave);
		}

		/// <summary>
		/// Handle playback low level event
		/// </summary>
		protected override async Task<InvokeStatus> InvokeAsyncImp()
		{
			InvokeStatus invokeStatus = CheckCanInvoke();
			if (invokeStatus != InvokeStatus.OK)
				return invokeStatus;
			// The base invoke runs before any command input, and a status other than OK stops
			// replay before LAYOUT starts.
			InvokeStatus baseStatus = await base.InvokeAsyncImp();
			if (baseStatus != InvokeStatus.OK)
				return baseStatus;

			// start the layout command
			await CmdUtil.RunCommandAsync("_LAYOUT");

			// switch to the correct type of layout command
			switch (eType)
			{
				case LayoutEventType.Created:
					await CmdUtil.RunCommandAsync("_New");
					break;
				case LayoutEventType.Switched:
					await CmdUtil.RunCommandAsync("_Set");
					break;
				case LayoutEventType.Removed:
					await CmdUtil.RunCommandAsync("_Delete");
					break;
				case LayoutEventType.Copied:
					await CmdUtil.RunCommandAsync("_Copy");
					break;
				case LayoutEventType.Renamed:
					await CmdUtil.RunCommandAsync("_Rename");
					break;
			}

			// enter the name of the layout
			await CmdUtil.RunCommandAsync(name);

			// if this is the type of rename command then enter
			if (eType == LayoutEventType.Copied || eType == LayoutEventType.Renamed)
				await CmdUtil.RunCommandAsync(newName);
			return InvokeStatus.OK;
		}
		/// <summary>
		/// Name of the layout which raises the event
		/// </summary>
		public string Name
		{
			get { return name; }
		}
		public LayoutEventType EventType
		{
			get { return eType; }
		}
	}
}

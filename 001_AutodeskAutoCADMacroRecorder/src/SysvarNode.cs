using System.Runtime.Serialization;

namespace Autodesk.AutoCAD.MacroRecorder
{
	using System;
	using Autodesk.AutoCAD.Internal;
	using System.Threading.Tasks;

	using ApplicationWrapper = Autodesk.AutoCAD.ApplicationServices.Core.Application;

	/// <summary>
	/// Recorded node for setting sysvar
	/// </summary>
	[Serializable]
	class SysvarNode : CommonNode, ISysvarNode, INode
	{
		string m_sysvarName;
		object m_value;

		public SysvarNode(string name, object val)
		{
			m_value = val;
			m_sysvarName = name;
		}

		protected SysvarNode(SerializationInfo info,
		StreamingContext context) : base(info, context)
		{}

		protected override void BagExchangeData(bool bSave)
		{
			base.BagExchangeData(bSave);
			BagExchangeDataHelper("sysvarName", ref m_sysvarName, bSave);
			BagExchangeDataHelper("value", ref m_value, bSave);
		}

		protected override void StateSetupImp()
		{
			base.StateSetupImp();
			// A sysvar node is expected to sit under a MacroNode; without one, the state
			// suspension is skipped instead of failing.
			MacroNode mn = Util.GetMacroNode(this) as MacroNode;
			if (!DebugUtil.Verify(mn != null))
				return;
			// suspend sysvar state
			mn.StatesStack.SuspendState(new SysvarStateDisabler(m_sysvarName), true);
		}

		/// <summary>
		/// Set the value of a sysvar
		/// </summary>
		protected override async Task<InvokeStatus> InvokeAsyncImp()
		{
			InvokeStatus invokeStatus = CheckCanInvoke();
			if (invokeStatus != InvokeStatus.OK)
			{
				return invokeStatus;
			}
			try
			{
				ApplicationWrapper.SetSystemVariable(m_sysvarName, m_value);
			}
			catch (Autodesk.AutoCAD.Runtime.Exception ex)
			{
				// Only InvalidInput is swallowed; any other AutoCAD error ends playback of the
				// node.
				if (ex.ErrorStatus != Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput)
				{
					throw ex;
				}
				else
				{
					// ignore exception if the sysvar is not applicable to
					// the current context. recorded sysvars are not always
					// context specific
				}
			}

			// The base invoke runs after the value is set, also when the set was ignored.
			return await base.InvokeAsyncImp();
		}

		public string Name
		{
			get { return m_sysvarName; }
		}

		public object Value
		{
			get { return m_value; }
		}
	}
}

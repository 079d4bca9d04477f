/*
 * Records a user coordinate system matrix and, during playback, makes it the active document
 * editor's current UCS. Each constructor call also overwrites the static lastUcs that all nodes
 * share. A node whose Playback is false is hidden and returns OK without changing anything.
 */
using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Threading.Tasks;

namespace Autodesk.AutoCAD.MacroRecorder
{
	[Serializable]
	class UcsNode : CommonNode
	{
		/// <summary>
		/// Starts as Identity and holds the matrix of the most recently constructed node.
		/// </summary>
		public static Matrix3d lastUcs = Matrix3d.Identity;
		Matrix3d mUcs;
		protected bool m_playback = true;

		public UcsNode(Matrix3d ucs, bool bForPlayback)
		{
			mUcs = ucs;
			lastUcs = mUcs;
			m_playback = bForPlayback;
		}

		protected UcsNode(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		protected override void BagExchangeData(bool bSave)
		{
			base.BagExchangeData(bSave);

			BagExchangeDataHelper<Matrix3d>("mUcs", ref mUcs, bSave);
			BagExchangeDataHelper<bool>("m_playback", ref m_playback, bSave);
		}

		void RestoreNodeUcs()
		{
			Document doc = Application.DocumentManager.MdiActiveDocument;
			doc.Editor.CurrentUserCoordinateSystem = mUcs;
		}

		protected override async Task<InvokeStatus> InvokeAsyncImp()
		{
			InvokeStatus status = CheckCanInvoke();
			if (status != InvokeStatus.OK)
				return status;

			if (!Playback)
				return InvokeStatus.OK;

			// The base invocation runs first, and the UCS is applied only when it returns OK.
			InvokeStatus invokeResult = await base.InvokeAsyncImp();

			if (invokeResult == InvokeStatus.OK)
			{
				RestoreNodeUcs();
			}

			return invokeResult;
		}

		public bool Playback
		{
			get { return m_playback; }
			set { m_playback = value; }
		}

		/// <summary>
		/// Playback-only state decides visibility, so clearing Playback hides the node as well as
		/// skipping it.
		/// </summary>
		public override bool Visible
		{
			get { return base.Visible && m_playback; }
		}
	}
}

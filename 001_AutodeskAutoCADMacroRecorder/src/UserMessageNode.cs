/*
 * Stores a text message that is shown to the user through the recorder's task dialog utilities
 * when the node plays back. Setting the message raises a node-modified notification.
 */
#define DEBUG

using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using System.Threading.Tasks;

namespace Autodesk.AutoCAD.MacroRecorder
{
	[Serializable]
	public class UserMessageNode : CommonNode, IUserMessageNode
	{
		protected string m_message;

        public UserMessageNode()
        {
            
        }

		protected UserMessageNode(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		protected override void BagExchangeData(bool bSave)
		{
			base.BagExchangeData(bSave);

			BagExchangeDataHelper<string>("m_message", ref m_message, bSave);
		}

		protected override async Task<InvokeStatus> InvokeAsyncImp()
        {
            // The message is shown on every playback, and the status is always OK.
            RecorderServices.Instance().TaskDialogUtilities.UserMessage(true, this.Message);

            return InvokeStatus.OK;
        }

        public string Message
		{
			get { return m_message; }

			// Each assignment notifies listeners, even when the value does not change.
			set
			{ 
				m_message = value;
				FireNodeModified();
			}
		}
	}
}

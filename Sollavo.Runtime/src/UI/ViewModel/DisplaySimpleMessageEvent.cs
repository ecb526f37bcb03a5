/*
 * Declares a Prism pub/sub event whose payload carries a caption, message, message type, two
 * button flags and content for a simple message.
 */
using Prism.Events;

namespace Sollavo.Runtime.UI.ViewModel
{
	public class DisplaySimpleMessageEvent : PubSubEvent<DisplaySimpleMessageEventArgs>
	{
	}

	public class DisplaySimpleMessageEventArgs
	{
		public string Caption { get; set; }
		public string Message { get; set; }
		public string MessageType { get; set; }
		public bool IsCancel { get; set; }
		public bool IsDefault { get; set; }
		public string Content { get; set; }
	}
}

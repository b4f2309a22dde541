/*
 * Event arguments carrying a received message and its sender as strings.
 */
namespace OMS.Shared.Common.Models.Events
{
	public class MessageReceivedEventArgs : EventArgs
	{
		public string Sender { get; set; }
		public string Message { get; set; }
	}
}

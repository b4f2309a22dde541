using System.Collections.Generic;

namespace OMS.Models.Shared.Communications
{
	/// <summary>
	/// Inline conversation viewer payload — every email-type communication
	/// (inbound + outbound) that hangs off the same Mail.Id root, ordered
	/// oldest → newest.
	/// </summary>
	public class CommunicationThreadDto
	{
		/// <summary>
		/// Mail.Id of the conversation root, resolved from any message in the thread.
		/// </summary>
		public long ThreadRootId { get; set; }

		/// <summary>
		/// Full chat transcript for this thread.  Reuses
		/// <see cref="CommunicationItemFullDto"/> so the viewer can render
		/// chat bubbles directly off the same fields the list uses, plus
		/// per-row attachments.
		/// </summary>
		public IList<CommunicationItemFullDto> Messages { get; set; }
	}
}

using System;
using OMS.Models.Shared.Workspace.Conversations;
using OMS.Shared.Common.Enums.Conversations;

namespace OMS.Models.Shared.Hubs;

/// <summary>
/// Envelope pushed to a conversation's hub group. The <see cref="EventType"/> discriminator chooses
/// which of the optional payload slots is populated.
/// </summary>
public class ConversationHubEventDto
{
	/// <summary>
	/// Decides which of the optional payload slots below is filled; the other slots can be null.
	/// </summary>
	public ConversationHubEventType EventType { get; set; }

	public string ConversationId { get; set; }

	public ConversationMessageDto Message { get; set; }

	public ConversationInboxRowDto Row { get; set; }

	public long? UserId { get; set; }

	public string UserName { get; set; }

	/// <summary>
	/// Nullable, so it is set only for events that carry a read range.
	/// </summary>
	public long? ReadThroughSequence { get; set; }

	public long? ReadFromSequence { get; set; }

	public ConversationUserStateDto State { get; set; }

	/// <summary>
	/// Time of the event itself, carried with the message and not taken from delivery time.
	/// </summary>
	public DateTime OccurredAt { get; set; }
}

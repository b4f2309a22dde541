using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Conversations;

/// <summary>
/// Sub-type discriminator for a <c>MessageType=Event</c> message. Drives the client
/// render path for the in-thread membership event rows.
/// </summary>
public enum ConversationMembershipAction
{
    /// <summary>
    /// Carries no label, unlike the real actions below, so it gives no display text for an event
    /// row.
    /// </summary>
    None = 0,

    [Name("Added")]
    [Description("Added")]
    Added = 1,

    [Name("Removed")]
    [Description("Removed")]
    Removed = 2,

    /// <summary>
    /// The label is sentence case, while the other enums here use title case.
    /// </summary>
    [Name("Title changed")]
    [Description("Title changed")]
    TitleChanged = 3,
}

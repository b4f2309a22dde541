/*
 * Sources an outgoing email can be sent from; values skip numbers, and only some members carry
 * Name or Description text.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Notification;

public enum OutgoingEmailSendFromMode
{
    None,
    [Name("Company mailbox")]
    [Description("Company mailbox")]
    CompanyMailbox,
    [Name("Specific user")]
    [Description("Specific user")]
    User,
    TempStore = 4,
    /// <summary>
    /// Implicitly 5, one past TempStore.
    /// </summary>
    Server,

    ImapSmtpSettings = 7,
    Unset = 11,
    UseOutgoingEmailDefault = 12,
    [Description("Inactive")]
    Inactive = 14,
}

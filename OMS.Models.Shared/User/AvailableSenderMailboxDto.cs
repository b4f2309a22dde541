/*
 * Carries one mailbox a user can send mail from, with its current status, exposed through the
 * ISenderMailboxOption contract.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.User;

public class AvailableSenderMailboxDto : ISenderMailboxOption
{
    public long? UserId { get; set; }
    public string DisplayName { get; set; }
    public string OutboundEmail { get; set; }
    public string SmtpUsername { get; set; }
    public SenderMailboxStatus Status { get; set; }
}

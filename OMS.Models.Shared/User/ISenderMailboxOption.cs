/*
 * Read-only sender mailbox choice: optional user id, display name, outbound email and status.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.User;

public interface ISenderMailboxOption
{
    public long? UserId { get; }
    public string DisplayName { get; }
    public string OutboundEmail { get; }
    public SenderMailboxStatus Status { get; }
}

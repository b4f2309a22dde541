/*
 * Notification-level sender input that ResolveAutomaticSender lets override the per-document row.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Models.Shared.Settings;

public class NotificationSenderInput
{
    /// <summary>
    /// Starts empty, not null.
    /// </summary>
    public List<string> BccEmails { get; set; } = new List<string>();
    public OutgoingEmailSendFromMode? SenderMode { get; set; }
    public long? SendFromUserId { get; set; }
}

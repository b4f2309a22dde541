/*
 * Flat row describing a candidate sender mailbox. It holds the user's SMTP identity and
 * authorization mode, plus Has flags that say which SMTP parts are filled in without carrying
 * their values.
 */
using OMS.Shared.Common.Providers.Smtp;

namespace OMS.Models.Shared.User;

public class AvailableSenderMailboxRowDto
{
    public long? UserSmtpSettingsId { get; set; }
    public long? UserId { get; set; }
    public string DisplayName { get; set; }
    public string OutboundEmail { get; set; }
    public string SmtpUsername { get; set; }
    public SmtpAuthorizationMode SmtpAuthorizationMode { get; set; }
    public bool HasSmtpAuthorizationToken { get; set; }
    public bool HasSmtpServer { get; set; }
    public bool HasSmtpUsername { get; set; }
    public bool HasSmtpPassword { get; set; }
}

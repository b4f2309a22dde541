/*
 * Mutable ISmtpSettingsModel holding the sender address, SMTP and IMAP hosts with optional ports,
 * credentials, an SSL flag for IMAP, and an authorization mode with its stored token.
 */
namespace OMS.Shared.Common.Providers.Smtp
{
    public class SmtpSettingsModel : ISmtpSettingsModel
    {
        public string OutboundEmail { get; set; }
        public string SmtpServer { get; set; }
        public string ImapServer { get; set; }
        public int? ImapPort { get; set; }
        public int? SmtpPort { get; set; }
        public string SmtpUsername { get; set; }
        public string SmtpPassword { get; set; }
        public bool SmtpUseSsl { get; set; }

        public SmtpAuthorizationMode SmtpAuthorizationMode { get; set; }
        public string SmtpAuthorizationToken { get; set; }
    }
}

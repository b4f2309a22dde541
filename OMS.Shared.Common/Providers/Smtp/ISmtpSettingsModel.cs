/*
 * Describes outbound mail settings: SMTP and IMAP hosts, optional ports, credentials, SSL, and the
 * authorization mode with its token.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Providers.Smtp;

public interface ISmtpSettingsModel
{
    string OutboundEmail { get; set; }

    string SmtpServer { get; set; }

    string ImapServer { get; set; }

    /// <summary>
    /// Both ports are nullable, so either can be left unset.
    /// </summary>
    int? ImapPort { get; set; }

    int? SmtpPort { get; set; }

    string SmtpUsername { get; set; }

    string SmtpPassword { get; set; }

    bool SmtpUseSsl { get; set; }

    SmtpAuthorizationMode SmtpAuthorizationMode { get; set; }

    string SmtpAuthorizationToken { get; set; }
}

/// <summary>
/// Each member has a display name through the Name attribute, such as "Microsoft 365" for
/// Microsoft365.
/// </summary>
public enum SmtpAuthorizationMode
{
    [Name("")]
    None,
    [Name("Google")]
    Google,

    [Name("Microsoft 365")]
    Microsoft365,
}

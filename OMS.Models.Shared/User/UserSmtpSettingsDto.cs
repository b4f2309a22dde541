/*
 * Per-user SMTP settings, with a flag for overriding the company server settings.
 */
using OMS.Shared.Common.Providers.Smtp;

namespace OMS.Models.Shared.User;

public class UserSmtpSettingsDto : SmtpSettingsModel
{
    public bool OverrideServerCompanySettings { get; set; }
}

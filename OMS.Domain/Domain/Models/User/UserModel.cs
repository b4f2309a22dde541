using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Security;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Providers.Smtp;
using System;
using System.Collections.Generic;
namespace OMS.Domain.Models.User;

/// <summary>
/// Full user record, including its own SMTP/IMAP settings through ISmtpSettingsModel.
/// </summary>
public class UserModel : NameModel, ISmtpSettingsModel
{
    public string Email { get; set; }

    public string UserName { get; set; }

    public string Phone { get; set; }

    /// <summary>
    /// The user's own set-up (country, language, menu side, the user they administer).
    /// </summary>
    public OMS.Models.Shared.Settings.UserSettingsDto Settings { get; set; }

    /// <summary>
    /// The printers of the user's print events.
    /// </summary>
    public List<OMS.Models.Shared.PrintActionDto> EventSettings { get; set; }

    /// <summary>
    /// The printers of the user's print events, null when none are set.
    /// </summary>
    public List<OMS.Models.Shared.PrintActionDto> GetEventSettings() => EventSettings;

    public string Password { get; set; }

    public UserType? Type { get; set; }
    public UserCompanyRole CompanyRole { get; set; }

    public bool Active { get; set; }

    public bool IsSuperAdmin { get; set; }

    public NameDto Warehouse { get; set; }

    public CustomerShortDto Customer { get; set; }

    /// <summary>
    /// Automatic user logout after interval of common application inactivity
    /// </summary>
    public int? AutoLogoutInterval { get; set; }

    public Guid QuickAuthKey { get; set; }

    public string SignatureText { get; set; }
    
    public long? SignatureImageId { get; set; }

    public ThemeColorMode ThemeColorMode { get; set; }

    public bool SupportTwoFactorAuth { get; set; }

    public TwoFactorSecurityMethod DefaultTwoFactorSecurityMethod { get; set; }

    public IList<RoleGroupDto> RoleGroups { get; set; }

    /// <summary>
    /// Appears to decide whether the user's mail settings below replace the company ones; the shown
    /// code does not read it.
    /// </summary>
    public bool OverrideServerCompanySettings { get; set; }
    public string OutboundEmail { get; set; }

    public string SmtpServer { get; set; }

    public string ImapServer { get; set; }

    /// <summary>
    /// Ports are nullable, so an unset port is null rather than zero.
    /// </summary>
    public int? ImapPort { get; set; }

    public int? SmtpPort { get; set; }

    public string SmtpUsername { get; set; }

    public string SmtpPassword { get; set; }

    public bool SmtpUseSsl { get; set; }

    public SmtpAuthorizationMode SmtpAuthorizationMode { get; set; }

    public string SmtpAuthorizationToken { get; set; }
}

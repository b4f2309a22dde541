/*
 * Write-side shape of a user, sent when saving one. It carries identity, contact details,
 * password, type and company role, the warehouse or customer link, signature, theme, two-factor
 * defaults and per-user SMTP settings.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using System.Collections.Generic;

namespace OMS.Models.Shared.User;

public class UserContract : IdModel
{
    public string Name { get; set; }

    public string Email { get; set; }
    public string Phone { get; set; }

    public string Password { get; set; }

    public UserType Type { get; set; }
    public UserCompanyRole CompanyRole { get; set; }
    public bool Active { get; set; }
    public bool IsSuperAdmin { get; set; }

    public long? WarehouseId { get; set; }
    public long? CustomerId { get; set; }

    public int? AutoLogoutInterval { get; set; }

    public string SignatureText { get; set; }
    public long? SignatureImageId { get; set; }
    public ThemeColorMode ThemeColorMode { get; set; }

    public bool SupportTwoFactorAuth { get; set; }

    public TwoFactorSecurityMethod DefaultTwoFactorSecurityMethod { get; set; }
    public UserSmtpSettingsDto SmtpSettings { get; set; }
    /// <summary>
    /// Role groups are referenced only by id here, while UserDto carries full RoleGroupDto objects.
    /// </summary>
    public IList<long> RoleGroupIds { get; set; }
}

/*
 * Read-side view of a user. It carries contact and login name, type and company role, linked
 * warehouse and customer, signature, theme, SMTP settings and role groups. Roles flattens the
 * capabilities of every role group into one list and caches it on first read, and ToNameDto
 * reduces the user to its id and name.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Security;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Models.User;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.User;

public class UserDto : NameDto, IContainsWarehouse, IUserRole
{
    public string Email { get; set; }
    public string Phone { get; set; }
    public string UserName { get; set; }
    public UserType UserType { get; set; }
    public UserCompanyRole CompanyRole { get; set; }

    public long? WarehouseId { get; set; }
    public NameDto Warehouse { get; set; }
    public long? CustomerId { get; set; }

    public bool IsSuperAdmin { get; set; }

    public string SignatureText { get; set; }
    public long? SignatureImageId { get; set; }

    public CustomerShortDto Customer { get; set; }

    public int? AutoLogoutInterval { get; set; }

    public bool Deleted { get; set; }

    public Guid QuickAuthKey { get; set; }

    public ThemeColorMode ThemeColorMode { get; set; }
    public long? LoginShortcutId { get; set; }
    public UserSmtpSettingsDto SmtpSettings { get; set; }
    public IList<RoleGroupDto> RoleGroups { get; set; }
    public bool DisableIfRestricted { get; set; }

    #region Calculated Props

    public NameDto ToNameDto()
    {
        return new NameDto(Id, Name);
    }

    private IList<UserRoles> _roles;

    /// <summary>
    /// Returns an array of roles. It's a unique role names from all role groups
    /// </summary>
    public IList<UserRoles> Roles
    {
        // Built lazily on first read and cached in _roles. If RoleGroups is null the result is
        // null, so the next read tries again. Groups with capabilities [A, B] and [B, C] give [A,
        // B, C]. Once a list is cached, later edits to RoleGroups are not seen.
        get => _roles ??= RoleGroups?.SelectMany(x => x.Capabilities).Distinct().ToArray();
        // Assigning replaces the cached list; assigning null makes the next read rebuild it from
        // RoleGroups.
        set => _roles = value;
    }

    public long? UserGroupId { get; set; }

    public bool SupportTwoFactorAuth { get; set; }
    public TwoFactorSecurityMethod DefaultTwoFactorSecurityMethod { get; set; }

    /// <summary>
    /// The user who shares ownership of the orders this user creates, if any.
    /// </summary>
    public long? CoUserOwnerId { get; set; }
    #endregion
}

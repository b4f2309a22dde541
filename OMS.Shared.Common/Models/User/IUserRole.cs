/*
 * Set of user roles under one id, with a flag named DisableIfRestricted.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Models.User;

public interface IUserRole
{
    long? Id { get; set; }
    bool DisableIfRestricted { get; set; }
    IList<UserRoles> Roles { get; set; }
}

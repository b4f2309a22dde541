/*
 * Filter that selects users by a list of company roles, on top of the shared base filter.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.User;

public class LoadUsersByCompanyRolesFilter : BaseFilter
{
    public IList<UserCompanyRole> Roles { get; set; }
}

/*
 * Company-level role given to a user, with a nullable id.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Models.User;

public interface ICompanyUserRole
{
    long? Id { get; set; }

    UserCompanyRole CompanyRole { get; set; }
}

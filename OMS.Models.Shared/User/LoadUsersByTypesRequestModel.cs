/*
 * Request for users of the listed user types, along with a Take count.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.User;

public class LoadUsersByTypesRequestModel
{
    public IList<UserType> UserTypes { get; set; }
    public int Take { get; set; }
}

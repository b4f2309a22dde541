/*
 * A named, described user group carrying the list of users that belong to it.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.User;

namespace OMS.Models.Shared.Dictionaries.UserGroup
{
    public class UserGroupDto : NameDescriptionDto
    {
        public IList<UserDto> Users { get; set; }
    }
}

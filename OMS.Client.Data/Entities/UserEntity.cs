/*
 * A cached user whose Json holds a UserDto, plus an Email column.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.User;

namespace OMS.Client.Data.Entities;

public class UserEntity : ClientBaseEntity<UserDto>
{
    public virtual string Email { get; set; }
}

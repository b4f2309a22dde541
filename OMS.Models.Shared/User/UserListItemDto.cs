using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.User;

/// <summary>
/// User row for lists, with the warehouse flattened to its name.
/// </summary>
public class UserListItemDto : NameDto
{
    public string Email { get; set; }
    public string WarehouseName { get; set; }
    public string Phone { get; set; }

    public bool IsAbsent { get; set; }

    /// <summary>
    /// The list row of a full user record (the warehouse flattened to its name); null gives null.
    /// </summary>
    public static UserListItemDto FromUser(UserDto user)
    {
        if (user == null)
            return null;

        return new UserListItemDto
        {
            Id = user.Id,
            Name = user.Name,
            Email = user.Email,
            Phone = user.Phone,
            WarehouseName = user.Warehouse?.Name
        };
    }
}

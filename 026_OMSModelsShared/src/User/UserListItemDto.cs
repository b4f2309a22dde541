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
}

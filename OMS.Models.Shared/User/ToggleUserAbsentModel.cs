/*
 * Request that sets one user's absent flag to the given value.
 */
namespace OMS.Models.Shared.User;

public class ToggleUserAbsentModel
{
    public long UserId { get; set; }
    public bool IsAbsent { get; set; }
}

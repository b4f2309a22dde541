/*
 * Shows a user's phone extension and provider, with the user's name for display.
 */
namespace OMS.Models.Shared.Call;

public class UserExtensionModel
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public string? UserName { get; set; }
    public string? Extension { get; set; }
    public string? Provider { get; set; }
}

/*
 * Request to save a user's phone extension and provider, keyed by Id.
 */
namespace OMS.Models.Shared.Call;

public class SaveUserExtensionModel
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public string? Extension { get; set; }
    public string? Provider { get; set; }
}

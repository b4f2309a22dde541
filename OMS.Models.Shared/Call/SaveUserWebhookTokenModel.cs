/*
 * Request to save a user's webhook token settings; Id and UserId are nullable.
 */
namespace OMS.Models.Shared.Call;

public class SaveUserWebhookTokenModel
{
    public long? Id { get; set; }
    public long? UserId { get; set; }
    public string? Provider { get; set; }
    public bool IsActive { get; set; }
}

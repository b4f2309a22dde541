/*
 * A user's webhook token for one provider, with its HMAC secret, active flag and webhook URL; the
 * token and secret are plain nullable strings.
 */
namespace OMS.Models.Shared.Call;

public class UserWebhookTokenModel
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public string? UserName { get; set; }
    public string? Provider { get; set; }

    public string? Token { get; set; }

    public string? HmacSecret { get; set; }
    public bool IsActive { get; set; }

    public string? WebhookUrl { get; set; }
}

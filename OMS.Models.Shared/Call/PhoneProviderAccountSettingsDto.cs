/*
 * Holds one phone provider account's settings: an active flag, the Rc environment, client id,
 * secret, JWT and account id, and metadata JSON. It also holds the external subscription's id,
 * expiry, last renewal, status and last error, plus a webhook URL.
 */
namespace OMS.Models.Shared.Call;

public class PhoneProviderAccountSettingsDto
{
    public long Id { get; set; }
    public string? Provider { get; set; }
    public bool IsActive { get; set; }
    public string? RcEnvironment { get; set; }
    public string? RcClientId { get; set; }
    public string? RcClientSecret { get; set; }
    public string? RcJwt { get; set; }
    public string? RcAccountId { get; set; }
    public string? MetadataJson { get; set; }

    public string? ExternalSubscriptionId { get; set; }

    public DateTime? SubscriptionExpiresAt { get; set; }
    public DateTime? SubscriptionLastRenewedAt { get; set; }
    public string? SubscriptionStatus { get; set; }
    public string? SubscriptionLastError { get; set; }

    public string? WebhookUrl { get; set; }
}

/*
 * Settings for a safety-stock digest email: recipients, which order and supply states to include,
 * send time and template.
 */
namespace OMS.Models.Shared.Settings;

public class SafetyStockDigestSettingsDto
{
    public bool Enabled { get; set; }

    /// <summary>
    /// Both recipient lists start empty, not null.
    /// </summary>
    public List<long> InternalUserIds { get; set; } = new();

    public List<string> ExternalEmails { get; set; } = new();

    public bool IncludeNotReservedSo { get; set; }

    public bool IncludeDraftSo { get; set; }

    /// <summary>
    /// The PO and SLT inclusions default to true; the SO and assigned-vendor ones default to false.
    /// </summary>
    public bool IncludePoRequest { get; set; } = true;

    public bool IncludePoDraft { get; set; } = true;

    public bool IncludeIncomingPo { get; set; } = true;

    public bool IncludeSlt { get; set; } = true;

    public bool IncludeAssignedVendor { get; set; }

    public TimeSpan SendTime { get; set; }

    public long? EmailTemplateId { get; set; }
}

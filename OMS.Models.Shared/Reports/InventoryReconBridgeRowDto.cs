/*
 * Keyed by Family and MatchKey, a row pairs an OMS document id with a QbTxnId and their numbers,
 * places it in a Bucket and Lane with a LaneOrder, flags which actions apply through the Can
 * fields, and carries amounts in cents for legs A, B and C and their difference.
 */
namespace OMS.Models.Shared.Reports;

/// <summary>
/// One row of the inventory reconciliation bridge.
/// </summary>
public class InventoryReconBridgeRowDto
{
    public string Family { get; set; } = null!;
    public string MatchKey { get; set; } = null!;

    public long? OmsDocId { get; set; }
    public string? QbTxnId { get; set; }
    public string? DocNumber { get; set; }
    public string? RefNumber { get; set; }

    public string Bucket { get; set; } = null!;

    public string? Reason { get; set; }
    public string? BucketName { get; set; }

    public string? Lane { get; set; }
    public int LaneOrder { get; set; }
    public string? CleanupKind { get; set; }
    public bool CanRemove { get; set; }
    public bool CanResync { get; set; }
    public bool CanRelink { get; set; }
    public bool CanRegenerateStock { get; set; }

    public long? ResyncId { get; set; }

    /// <summary>
    /// Ids travel as one string; RegenerateItemCount is set separately and not derived from it.
    /// </summary>
    public string? RegenerateItemIds { get; set; }
    public int RegenerateItemCount { get; set; }

    public bool IsNumberReused { get; set; }

    public long LegACents { get; set; }
    /// <summary>
    /// Nullable, unlike legs A and C, so a row may have no B amount.
    /// </summary>
    public long? LegBCents { get; set; }
    public long LegCCents { get; set; }
    public long DiffCents { get; set; }

    public string? Side { get; set; }

    /// <summary>
    /// These three are nullable booleans, so an unknown value stays distinct from false.
    /// </summary>
    public bool? IsNt { get; set; }
    public bool? SkipSync { get; set; }
    public bool? IsDeleted { get; set; }
}

namespace OMS.Models.Shared.CollectionActivities;

/// <summary>
/// Result of the close-on-zero sweep — which manual-activity invoice
/// links got cleared because their invoice hit zero, plus the activities
/// completed by the sweep.
/// </summary>
public class ReconcileResult
{
    /// <summary>Invoice ids whose link to a manual activity was cleared this pass.</summary>
    public IList<long> RemovedInvoiceIds { get; set; } = new List<long>();

    /// <summary>Parent activity ids completed this pass.</summary>
    public IList<Guid> CompletedActivityIds { get; set; } = new List<Guid>();
}

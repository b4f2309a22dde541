/*
 * One reconciliation row per document: OMS net and valuation amounts in cents, counts of active
 * and deleted lines, a document-deleted flag and a reason text.
 */
namespace OMS.Models.Shared.Reports;

public class InventoryAssetReconciliationItemDto
{
    public string? Family { get; set; }
    public string? Number { get; set; }
    public long OmsNetCents { get; set; }
    public bool IsDocDeleted { get; set; }
    public int ActiveLineCount { get; set; }
    public int DeletedLineCount { get; set; }
    public string? EntityName { get; set; }
    public DateTime? DocLocalDate { get; set; }
    public string? ReconReason { get; set; }
    public long? OmsDocId { get; set; }
    public long ValuationCents { get; set; }
}

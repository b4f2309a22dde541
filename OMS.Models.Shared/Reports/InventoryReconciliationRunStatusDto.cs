/*
 * Progress snapshot of a reconciliation run: status, current stage name, stages completed out of
 * total, error text, row and bridge row counts, page count and size, and last update time.
 */
using OMS.Shared.Common.Enums.Reports;

namespace OMS.Models.Shared.Reports;

public class InventoryReconciliationRunStatusDto
{
    public Guid RunId { get; set; }
    public InventoryReconciliationRunStatus Status { get; set; }
    public string? StageName { get; set; }
    public int CompletedStageCount { get; set; }
    public int StageCount { get; set; }
    public string? ErrorMessage { get; set; }
    public int RowCount { get; set; }
    public int BridgeRowCount { get; set; }

    public int PageCount { get; set; }
    public int PageSize { get; set; }
    public DateTime UpdateDate { get; set; }
}

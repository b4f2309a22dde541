namespace OMS.Models.Shared.Reports;

/// <summary>
/// Reconciliation result together with its bridge rows and totals.
/// </summary>
public class InventoryReconciliationBundleDto
{
    /// <summary>
    /// Reconciliation result together with its bridge rows and totals; every part starts non-null.
    /// </summary>
    public InventoryAssetReconciliationResultDto Reconciliation { get; set; } = new InventoryAssetReconciliationResultDto();
    public IList<InventoryReconBridgeRowDto> BridgeRows { get; set; } = new List<InventoryReconBridgeRowDto>();
    public InventoryValuationReportTotals Totals { get; set; } = new InventoryValuationReportTotals();
}

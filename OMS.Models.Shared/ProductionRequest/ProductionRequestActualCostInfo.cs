/*
 * Actual cost data for one production request: its quantity, optional unit of measure and a
 * nullable actual cost.
 */
namespace OMS.Models.Shared.ProductionRequest;

public class ProductionRequestActualCostInfo
{
    public long ProductionRequestId { get; set; }

    public decimal Qty { get; set; }

    public long? UnitOfMeasureId { get; set; }
    public decimal? ActualCost { get; set; }
}

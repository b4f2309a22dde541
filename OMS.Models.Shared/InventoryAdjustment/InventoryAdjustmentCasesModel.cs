/*
 * Describes a quantity change for one item, optionally by cases and location, flagged as a
 * deduction or not.
 */
namespace OMS.Models.Shared.InventoryAdjustment;

public class InventoryAdjustmentCasesModel
{
    public decimal? Qty { get; set; }

    public decimal? UnitPerCase { get; set; }

    public decimal? NumberOfCases { get; set; }

    public bool IsDeduct { get; set; }

    public long ItemId { get; set; }

    public long? InventoryLocationId { get; set; }
}

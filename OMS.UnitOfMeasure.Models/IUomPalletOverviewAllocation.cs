/*
 * Pallet overview figures: allocated, shipped and free quantity, all in one unit.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomPalletOverviewAllocation : IUomObject
    {
        decimal AllocatedQty { get; set; }

        decimal ShippedQty { get; set; }

        decimal FreeQty { get; set; }
    }
}

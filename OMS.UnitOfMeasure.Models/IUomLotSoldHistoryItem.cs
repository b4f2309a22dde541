/*
 * Lot sold history figures: allocated and available quantity, in one unit.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomLotSoldHistoryItem : IUomObject
    {
        decimal AllocatedQty { get; set; }

        decimal AvailQty { get; set; }
    }
}

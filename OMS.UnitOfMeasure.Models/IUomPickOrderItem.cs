/*
 * Pick order line: Qty, ship order picked quantity and available quantity are non-nullable, while
 * picked, pick order, case pack and pallet figures are optional, all in one unit.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomPickOrderItem : IUomObject
    {
        decimal Qty { get; set; }

        decimal ShipOrderItemPickedQty { get; set; }

        decimal AvailableQty { get; set; }

        decimal? PickedQty { get; set; }

        decimal? PickOrderQty { get; set; }

        decimal? CasePack { get; set; }

        decimal? QtyCasePack { get; set; }

        decimal? CasePerPallet { get; set; }

        decimal? NumberOfPallets { get; set; }
    }
}

/*
 * Minimal order item for carton case work, exposed through IShortCartonCaseOrderItem: case pack
 * quantity, cases per pallet and item id, all nullable.
 */
using OMS.Models.Shared.CartonCBMRules.Interfaces;

namespace OMS.Models.Shared.CartonCBMRules;

public class ShortCartonCaseOrderItemModel : IShortCartonCaseOrderItem
{
    public long? Id { get; set; }

    public decimal? QtyCasePack { get; set; }

    public decimal? CasePerPallet { get; set; }

    public long? ItemId { get; set; }
}

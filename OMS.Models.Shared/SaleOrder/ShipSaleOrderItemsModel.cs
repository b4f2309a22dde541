/*
 * Lists id-quantity pairs plus an optional action type, which is null when none is given.
 */
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder;

public class ShipSaleOrderItemsModel
{
    public IList<IdQtyDto> ItemsQty { get; set; }
    public PointOfSaleProcessingActionType? ActionType { get; set; }
}

/*
 * A candidate lot for a swap, with the customer, order and order line it is currently held for,
 * its warehouse and any warning to show.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.PickOrder;

namespace OMS.Models.Shared.PickOrder.Flip;

public class PickOrderItemFlipSuggestedLotModel : IdModel, IUomPickOrderItemFlipSuggestedLot
{
    public string LotName { get; set; }

    public decimal LotQty { get; set; }

    public long? CustomerId { get; set; }

    public string CustomerName { get; set; }

    public long? OrderId { get; set; }

    public BusinessObjectType OrderType { get; set; }

    public string OrderNumber { get; set; }

    public DateTime? OrderDate { get; set; }

    public long? OrderItemId { get; set; }

    public decimal OrderItemQty { get; set; }

    /// <summary>
    /// Left out of JSON, so only the UnitOfMeasure object is sent to clients.
    /// </summary>
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    public long? WarehouseId { get; set; }

    public string WarningMessage { get; set; }

    /// <summary>
    /// Gives the same text as the lot model, so a suggested lot and a held lot with equal name and
    /// quantity print alike.
    /// </summary>
    public override string ToString()
    {
        return $"Lot: {LotName}, Qty: {LotQty}";
    }
}

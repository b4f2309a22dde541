/*
 * Describes one order line in a payment term view: the linked sale order line, item, quantities,
 * unit, rate and amount.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.PurchaseOrder;

public class OrderPaymentTermOrderItemDto : BaseDto, IUnitOfMeasured
{
    public long? SaleOrderItemId { get; set; }
    public Guid UniqueId { get; set; }
    public string ItemName { get; set; }
    public ItemType ItemType { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// ActualQty is kept apart from Qty, and both are non-nullable, so they default to zero.
    /// </summary>
    public decimal ActualQty { get; set; }
    public decimal Qty { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    public decimal Rate { get; set; }

    public decimal Amount { get; set; }

    /// <summary>
    /// Returns ItemName, which is null when no name was set.
    /// </summary>
    public override string ToString()
    {
        return ItemName;
    }
}

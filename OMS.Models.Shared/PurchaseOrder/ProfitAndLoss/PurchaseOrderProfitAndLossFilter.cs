/*
 * Profit and loss query for one required purchase order id. It can be narrowed by a sale order
 * number and an item id, on top of the base filter.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;

public class PurchaseOrderProfitAndLossFilter : BaseFilter
{
    public long PurchaseOrderId { get; set; }
    
    public string? SaleOrderNumber { get; set; }

    public long? ItemId { get; set; }
}

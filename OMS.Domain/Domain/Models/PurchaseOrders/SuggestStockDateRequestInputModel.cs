/*
 * Input for a stock date suggestion for one item and its total quantity; the constructor starts
 * Dates as an empty list.
 */
using System.Collections.Generic;
using OMS.Models.Shared;

namespace OMS.Domain.Models.PurchaseOrders;

public class SuggestStockDateRequestInputModel
{
    public List<SuggestStockDateRequestItemModel> Dates { get; set; }
    public long ItemId { get; set; }
    public decimal TotalQty { get; set; }

    public SuggestStockDateRequestInputModel()
    {
        Dates = new List<SuggestStockDateRequestItemModel>();
    }
}

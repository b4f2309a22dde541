/*
 * Request data for creating purchase orders for an item: an optional item and suggested quantity,
 * plus suggested quantities split across dates.
 */
namespace OMS.Domain.Models.PurchaseOrders;

public class CreatePurchaseOrderRequestModel
{
    public long? ItemId { get; set; }
    public decimal? SuggestQty { get; set; }
    public IList<CreatePurchaseOrderRequestInternalModel> SplitDates { get; set; }
}

public class CreatePurchaseOrderRequestInternalModel
{
    public decimal SuggestQty { get; set; }
    public DateTime Date { get; set; }
}

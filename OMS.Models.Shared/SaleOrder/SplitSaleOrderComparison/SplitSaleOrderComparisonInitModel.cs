/*
 * Carries the inherited id with a customer, status and ship date, a split draft held as an
 * unparsed JSON string, and an array of selected item ids.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;

public class SplitSaleOrderComparisonInitModel : IdModel
{
    public long? CustomerId { get; set; }
    public SaleOrderStatus SaleOrderStatus { get; set; }
    public DateTime? ShipDate { get; set; }
    public string SplitOrderDraftJson { get; set; }
    public long[] SelectedItems { get; set; }
}

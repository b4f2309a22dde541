/*
 * Asks for a new sale order linked to an existing one. It gives the selected item ids, whether to
 * include items, whether to raise item statuses to default, and the split mode.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder
{
    public class GetNewLinkedSaleOrderModel
    {
        public long SaleOrderId { get; set; }
        public IList<long> SaleOrderItemsIds { get; set; }
        public bool IncludeItems { get; set; }
        public bool RaiseItemStatusesToDefault { get; set; }
        public SaleOrderSplitModeType SaleOrderSplitModeType { get; set; }
    }
}

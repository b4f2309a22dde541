/*
 * Holds the sale order ids and attention flag that the bulk resolve dialog reads. The id list
 * starts empty rather than null.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.Dialogs.Models
{
    public class BulkResolveNotProcessedSaleOrderItemsInputModel
    {
        public BulkResolveNotProcessedSaleOrderItemsInputModel()
        {
            SaleOrderIds = new List<long>();
        }

        public IList<long> SaleOrderIds { get; set; }

        public bool IsAttention { get; set; }
    }
}

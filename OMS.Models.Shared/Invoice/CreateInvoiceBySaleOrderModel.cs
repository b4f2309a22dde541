/*
 * Names a sale order and chosen item ids for invoicing, all nullable.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice
{
    public class CreateInvoiceBySaleOrderModel
    {
        public long? SaleOrderId { get; set; }
        public IList<long?> SaleOrderItemIds { get; set; }
    }
}

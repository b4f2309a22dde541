/*
 * Names an invoice and the items on it to copy into a new sale order.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder
{
    public class CopySaleOrderFromInvoiceModel
    {
        public long InvoiceId { get; set; }
        public IList<long> InvoiceItemIds { get; set; }
    }
}

/*
 * Unpaid invoice criteria: item name, order and invoice numbers, customer id and phone, and a
 * single sales order date.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Invoice
{
    public class UnpaidInvoiceFilter : BaseFilter
    {
        public string ItemName { get; set; }

        public string SaleOrderNumber { get; set; }

        public long? CustomerId { get; set; }

        public string CustomerPhone { get; set; }

        public string InvoiceNumber { get; set; }

        public DateTime? SalesOrderDate { get; set; }
    }
}

/*
 * Gives each invoice type a sort rank: Open 0, InReview 1, Paid 2, and every other type 3, so
 * invoices can be ordered by status.
 */
using OMS.Shared.Common.Enums.Invoice;

namespace OMS.Shared.Common.Extensions
{
    public static class InvoiceTypeExtensions
    {
        public static int GetInvoiceOrder(this InvoiceType invoiceType)
        {
            return invoiceType switch
            {
                InvoiceType.Open => 0,
                InvoiceType.InReview => 1,
                InvoiceType.Paid => 2,
                _ => 3
            };
        }
    }
}

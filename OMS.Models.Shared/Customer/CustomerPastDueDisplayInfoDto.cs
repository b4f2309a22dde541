/*
 * Pairs a past-due flag with the overdue invoices for display; nothing ties the flag to the list.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Invoice;

namespace OMS.Models.Shared.Customer
{
    public class CustomerPastDueDisplayInfoDto
    {
        public bool IsPastDue { get; set; }
        public IList<UnpaidInvoiceDto> OverdueInvoices { get; set; }
    }
}

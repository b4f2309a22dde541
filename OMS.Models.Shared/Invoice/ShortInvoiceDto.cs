/*
 * Adds a customer id, short and full customer names and the invoice date to the name entry
 * inherited from NameDto.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Invoice
{
    public class ShortInvoiceDto : NameDto
    {
        public long? CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string FullCustomerName { get; set; }
        public DateTime InvoiceDate { get; set; }
    }
}

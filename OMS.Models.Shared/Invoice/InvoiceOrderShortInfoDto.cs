/*
 * Adds an invoice's type, sub-status and optional date to the name entry inherited from NameDto,
 * giving a short summary of one invoice.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Invoice;
using System;

namespace OMS.Models.Shared.Invoice
{
    public class InvoiceOrderShortInfoDto : NameDto
    {
        public InvoiceType InvoiceType { get; set; }
        public InvoiceSubStatus InvoiceSubStatus { get; set; }
        public DateTime? InvoiceDate { get; set; }
    }
}

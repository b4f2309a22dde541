/*
 * Summarises one invoice with its number, date, total and open balance on top of the base DTO.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Invoice
{
    public class OpenInvoiceInfoDto : BaseDto
    {
        public string InvoiceNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal OpenBalance { get; set; }
    }
}

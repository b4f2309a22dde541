/*
 * Describes an open invoice with its number, date, original amount, open balance and optional
 * applied amount; ToString returns the invoice number.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Invoice
{
    public class OpenInvoiceInfoModel : IdModel
    {
        public string InvoiceNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        public decimal OriginalAmount { get; set; }
        public decimal OpenBalance { get; set; }
        public decimal? AmountApplied { get; set; }

        public override string ToString() => InvoiceNumber;
    }
}

/*
 * Supplies the data for a payment-request email through IPaymentRequestEmailTokenSource: customer
 * name, total and count, optional packing-slip and PDF-packaging choices, a statement flag, and
 * the invoice ids and lines, both lists starting empty.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.CollectionSettings;

namespace OMS.Models.Shared.Payment.PaymentRequestEmail
{
    public class PaymentRequestEmailData : IPaymentRequestEmailTokenSource
    {
        public string CustomerDisplayName { get; set; }
        public decimal Total { get; set; }
        public int Count { get; set; }

        public bool? IncludePackingSlips { get; set; }

        public PdfPackagingMode? PdfPackagingMode { get; set; }

        public bool AttachStatement { get; set; }

        public List<long> InvoiceIds { get; set; } = new List<long>();
        public List<PaymentRequestInvoiceLine> Invoices { get; set; } = new List<PaymentRequestInvoiceLine>();
    }
}

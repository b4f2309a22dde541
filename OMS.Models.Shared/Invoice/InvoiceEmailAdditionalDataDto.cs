/*
 * Carries the extra inputs for sending invoice emails: which invoices to send, whether to attach
 * PDFs and packing slips, and summary figures such as total and count. InvoiceIds and Invoices
 * start empty, while ShipOrderPackingSlipReportIds starts null.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Payment.CustomerPayment;
using OMS.Models.Shared.Payment.PaymentRequestEmail;
using OMS.Shared.Common.Enums.CollectionSettings;

namespace OMS.Models.Shared.Invoice;

public class InvoiceEmailAdditionalDataDto : IPaymentRequestEmailTokenSource
{
    public List<long> InvoiceIds { get; set; } = new List<long>();
    public bool NeedAttachments { get; set; }
    public IList<long> ShipOrderPackingSlipReportIds { get; set; }

    public CustomerPaymentLinkFilter CustomerPaymentLinkFilter { get; set; }

    public bool IsCombinedInvoiceSend { get; set; }
    public string? CustomerDisplayName { get; set; }
    public decimal Total { get; set; }
    public int Count { get; set; }
    public List<PaymentRequestInvoiceLine> Invoices { get; set; } = [];
    /// <summary>
    /// Nullable, so it has three states, and false and unset are distinct values.
    /// </summary>
    public bool? IncludePackingSlips { get; set; }
    public PdfPackagingMode? PdfPackagingMode { get; set; }
}

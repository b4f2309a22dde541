/*
 * Groups payments for a report: a UserPaymentsRow holds item rows, and each item row pairs an
 * invoice-numbers string with its PaymentRow array.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums;
using OMS.Reports.DataSources.PaymentsReport;

namespace OMS.Reports.DataSources
{
    [HighlightedClass]
    public class UserPaymentsRow : BaseReportRow
    {
        [HighlightedMember]
        public UserPaymentItemRow[] Items { get; set; }
    }

    [HighlightedClass]
    public class UserPaymentItemRow
    {
        [HighlightedMember]
        public string InvoiceNumbers { get; set; }
        [HighlightedMember]
        public PaymentRow[] Payments { get; set; }
    }
}

/*
 * Layout settings for a bill payment form, where each field or column has a Name caption and a
 * Show flag. The class is marked HighlightedClass, but none of its members carry
 * HighlightedMember.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Payments
{
    [HighlightedClass]
    public class BillPaymentFormBuilderDataSourceRow
    {
        public string VendorName { get; set; }
        /// <summary>
        /// Captions read null and flags read false until the caller sets them.
        /// </summary>
        public bool ShowVendor { get; set; }

        public string DatePaidName { get; set; }
        public bool ShowDatePaid { get; set; }

        public string PaymentMethodName { get; set; }
        public bool ShowPaymentMethod { get; set; }

        public string CardTypeName { get; set; }
        public bool ShowCardType { get; set; }

        public string CheckRefNumberName { get; set; }
        public bool ShowCheckRefNumber { get; set; }

        public string LineNumberName { get; set; }
        public bool ShowLineNumberColumn { get; set; }

        public string BillDateName { get; set; }
        public bool ShowBillDateColumn { get; set; }

        public string DocumentName { get; set; }
        public bool ShowDocumentColumn { get; set; }

        public string ReferenceName { get; set; }
        public bool ShowReferenceColumn { get; set; }

        public string AmountAppliedName { get; set; }
        public bool ShowAmountApplied { get; set; }
    }
}

/*
 * Holds, as one flat object-bound row, everything an invoice report prints: header and party data,
 * totals, tax, discount, deposit and payment figures, route stop details, signature and
 * proof-of-delivery images, display switches, and child arrays for items, notes, payment parts and
 * expense totals. Only DisplaySONumbers and CurrencySymbol compute anything. Every other member is
 * an auto-property that the code building the report must fill, and no member derives one amount
 * from another. InvoicePaymentPartRow, declared after the main class, is the element type of
 * PaymentParts.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OMS.Reports.DataSources.InvoiceReport;
using OMS.Reports.DataSources.PaymentsReport;
using OMS.Reports.DataSources.SaleOrderReport;

namespace OMS.Reports.DataSources
{
    /// <summary>
    /// HighlightedClass and HighlightedMember come from DevExpress object binding and mark the
    /// class and its members to be shown prominently when a report's object data source is set up;
    /// members without the mark, such as PaymentLinkUrl, ObjectType and ShipOrderId, are still
    /// public properties but are not highlighted.
    /// </summary>
    [HighlightedClass]
    public class InvoiceDataSourceRow : BaseReportRow, IRouteDataSource, ISignatureImage, IProofOfDeliveryImage
    {
        /// <summary>
        /// Joins the sale order numbers one per line, so ["SO-1", "SO-2"] becomes "SO-1\nSO-2"; a
        /// null array yields null and an empty array yields an empty string.
        /// </summary>
        [HighlightedMember]
        public string DisplaySONumbers
        {
            get { return SONumbers == null ? null : string.Join("\n", SONumbers); }
        }

        [HighlightedMember]
        public string TaxName { get; set; }

        [HighlightedMember]
        public decimal TaxRate { get; set; }

        [HighlightedMember]
        public decimal TaxAmount { get; set; }

        /// <summary>
        /// The discount figures are nullable, so null stays distinct from a zero discount; TaxRate
        /// and TaxAmount are not nullable, and nothing here checks that TaxAmount matches TaxRate
        /// applied to SubTotal.
        /// </summary>
        [HighlightedMember]
        public decimal? DiscountTotal { get; set; }

        [HighlightedMember]
        public decimal? DiscountRate { get; set; }

        [HighlightedMember]
        public string PaymentTerms { get; set; }

        [HighlightedMember]
        public string Barcode { get; set; }

        [HighlightedMember]
        public ItemNameDisplayMode ItemNameDisplayMode { get; set; }

        [HighlightedMember]
        public string Brands { get; set; }

        [HighlightedMember]
        public string Categories { get; set; }

        [HighlightedMember]
        public bool ShowPaymentDetails { get; set; }

        /// <summary>
        /// Payment breakdown lines; PaidAmount, AmountApplied, UnpaidAmount and Refund are set
        /// separately and are not summed from these parts.
        /// </summary>
        [HighlightedMember]
        public InvoicePaymentPartRow[] PaymentParts { get; set; }

        [HighlightedMember]
        public decimal Refund { get; set; }

        [HighlightedMember]
        public OrderNoteReportRow[] OrderNotes { get; set; }

        [HighlightedMember]
        public InvoiceDataSourceItemRow[] Items { get; set; }

        [HighlightedMember]
        public string TermsAndConditions { get; set; }

        [HighlightedMember]
        public string CustomDictionaries { get; set; }

        [HighlightedMember]
        public string CustomFields { get; set; }

        [HighlightedMember]
        public string CurrencyISO { get; set; }

        /// <summary>
        /// Keeps the value exactly as assigned; the getter applies the fallback, not the setter, so
        /// a blank assignment is stored unchanged.
        /// </summary>
        private string _currencySymbol;

        [HighlightedMember]
        public string CurrencySymbol
        {
            get
            {
                // Null, empty and whitespace-only values all count as unset, so "  " reads back as
                // "$" while "€" is returned as given.
                if (!string.IsNullOrWhiteSpace(_currencySymbol))
                {
                    return _currencySymbol;
                }

                return "$";
            }
            set
            {
                _currencySymbol = value;
            }
        }

        [HighlightedMember]
        public DateTime? PickupDate { get; set; }

        [HighlightedMember]
        public bool HideDiscountPercentOnPdf { get; set; }

        [HighlightedMember]
        public bool HideDiscountAmountOnPdf { get; set; }

        [HighlightedMember]
        public bool ShowItemDiscountsUnderOrderDiscountOnPdf { get; set; }

        [HighlightedMember]
        public bool ShowOrderTotalOnWebAndPdf { get; set; }

        [HighlightedMember]
        public bool ShowItemAmountOnWebAndPdf { get; set; }

        [HighlightedMember]
        public bool HideItemNameOnPdf { get; set; }

        [HighlightedMember]
        public bool ShowSaleOrderItemStatus { get; set; }

        [HighlightedMember]
        public InvoiceFormBuilderDataSourceRow FormBuilderFields { get; set; }

        [HighlightedMember]
        public SaleOrderExpensesRow[] ExpensesTotals { get; set; }

        [HighlightedMember]
        public decimal? ReportExpenseAmount { get; set; }

        [HighlightedMember]
        public string FirstCustomColumnTitle { get; set; }

        [HighlightedMember]
        public string SecondCustomColumnTitle { get; set; }

        [HighlightedMember]
        public string ShippingZone { get; set; }
        public string PaymentLinkUrl { get; set; }
        /// <summary>
        /// Stop is a nullable decimal while StopSequence is a non-nullable int, so an unset
        /// sequence reads as 0 rather than null.
        /// </summary>
        [HighlightedMember]
        public decimal? Stop { get; set; }

        [HighlightedMember]
        public string StopLabel { get; set; }

        [HighlightedMember]
        public int StopSequence { get; set; }

        [HighlightedMember]
        public string TruckName { get; set; }


        [HighlightedMember]
        public IList<NameDto> CustomColumns { get; set; }

        [HighlightedMember]
        public bool ShowPaymentOptions { get; set; }

        [HighlightedMember]
        public decimal? PaymentOptionsCreditCardTotal { get; set; }
        /// <summary>
        /// Fixed at Invoice for every instance; the property has no setter.
        /// </summary>
        public BusinessObjectType ObjectType => BusinessObjectType.Invoice;

        public long? ShipOrderId { get; set; }

        [HighlightedMember]
        public decimal? PaymentOptionsCheckCashTotal { get; set; }

        [HighlightedMember]
        public bool ShowPaymentLink { get; set; }

        [HighlightedMember]
        public bool ShowPaidWatermark { get; set; }

        [HighlightedMember]
        public bool ShowPaidStamp { get; set; }

        /// <summary>
        /// The deposit values are independent inputs: DepositDueAmount is not computed from
        /// DepositPercent and Total, and HideDepositDue and IsFullyPaidDeposit are flags the caller
        /// sets.
        /// </summary>
        [HighlightedMember]
        public decimal? DepositPercent { get; set; }

        [HighlightedMember]
        public decimal? DepositDueAmount { get; set; }

        [HighlightedMember]
        public bool HideDepositDue { get; set; }

        [HighlightedMember]
        public bool IsFullyPaidDeposit { get; set; }

        [HighlightedMember]
        public DateTime? SignDate { get; set; }

        [HighlightedMember]
        public string SignedBy { get; set; }
        /// <summary>
        /// The file ID and the stream are separate properties; nothing in this class loads
        /// SignatureStream from SignatureImageFileId, so the caller must assign the stream itself.
        /// </summary>
        [HighlightedMember]
        public long? SignatureImageFileId { get; set; }

        [HighlightedMember]
        public Stream SignatureStream { get; set; }
        /// <summary>
        /// Paired the same way as the signature: ProofOfDeliveryStream is not filled from
        /// ProofOfDeliveryImageFileId here.
        /// </summary>
        [HighlightedMember]
        public long? ProofOfDeliveryImageFileId { get; set; }

        [HighlightedMember]
        public Stream ProofOfDeliveryStream { get; set; }

        [HighlightedMember]
        public bool ShowSignatureFromShipOrder { get; set; }
        [HighlightedMember]
        public decimal TotalItemsQty { get; set; }

        [HighlightedMember]
        public decimal FreightTotal { get; set; }

        [HighlightedMember]
        public decimal AppliedCreditCardFee { get; set; }

        [HighlightedMember]
        public string Picker { get; set; }

        [HighlightedMember]
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// InvoiceDate is non-nullable and defaults to DateTime.MinValue when never set, whereas
        /// DueDate can be left null.
        /// </summary>
        [HighlightedMember]
        public DateTime InvoiceDate { get; set; }

        [HighlightedMember]
        public DateTime? DueDate { get; set; }

        [HighlightedMember]
        public string CustomerName { get; set; }
        [HighlightedMember]
        public string CustomerNameWithoutParent { get; set; }

        [HighlightedMember]
        public string User { get; set; }

        [HighlightedMember]
        public string SaleRepName { get; set; }

        [HighlightedMember]
        public string BillingAddress { get; set; }
        [HighlightedMember]
        public string BillingAddressWithoutCountry { get; set; }

        [HighlightedMember]
        public string ShippingAddress { get; set; }
        [HighlightedMember]
        public string ShippingAddressWithoutCountry { get; set; }

        [HighlightedMember]
        public string Memo { get; set; }

        [HighlightedMember]
        public decimal SubTotal { get; set; }

        [HighlightedMember]
        public decimal Total { get; set; }

        [HighlightedMember]
        public decimal PaidAmount { get; set; }

        [HighlightedMember]
        public decimal AmountApplied { get; set; }

        [HighlightedMember]
        public decimal UnpaidAmount { get; set; }

        /// <summary>
        /// Source array for DisplaySONumbers; the join runs on every read of that property, so
        /// replacing this array changes its next result.
        /// </summary>
        [HighlightedMember]
        public string[] SONumbers { get; set; }
        [HighlightedMember]
        public string CustomerPO { get; set; }
        [HighlightedMember]
        public string RelatedPoNumber { get; set; }

        /// <summary>
        /// Returns InvoiceNumber, so the row's text form is null when no number has been set.
        /// </summary>
        public override string ToString()
        {
            return InvoiceNumber;
        }
    }

    /// <summary>
    /// One payment portion listed in PaymentParts: a label, its amount, and a date that may be
    /// absent.
    /// </summary>
    public class InvoicePaymentPartRow
    {
        public string Name { get; set; }

        public decimal Amount { get; set; }

        public DateTime? Date { get; set; }
    }
}

/*
 * Holds one sale order as a single flat row that a DevExpress report binds to through object
 * binding. Nested arrays, lists and one nested object carry the order's items, notes, expenses,
 * payment parts, custom columns and customer answers. The class has no logic besides ToString, so
 * every value comes from whatever builds the row. Nullable numbers and dates let a report tell a
 * missing value from zero. The many bool flags default to false, so every show or hide option
 * stays off unless it is set.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models.Enums;
using System;
using System.Collections.Generic;
using System.IO;

namespace OMS.Reports.DataSources;

/// <summary>
/// HighlightedClass and HighlightedMember come from DevExpress object binding. They make this type
/// and its marked properties stand out when a data source is picked in the report designer, and
/// they do not change how values bind.
/// </summary>
[HighlightedClass]
public class SaleOrderDataSourceRow : BaseReportRow
{
    /// <summary>
    /// Money, rate and date fields here are nullable. Null means no value was supplied, which a
    /// report can show as blank instead of 0 or a default date.
    /// </summary>
    [HighlightedMember]
    public decimal? DiscountTotal { get; set; }

    [HighlightedMember]
    public decimal? DiscountRate { get; set; }

    [HighlightedMember]
    public DateTime? SODate { get; set; }

    [HighlightedMember]
    public DateTime? PickupDate { get; set; }

    [HighlightedMember]
    public DateTime? CancelDate { get; set; }

    [HighlightedMember]
    public string SONumber { get; set; }

    [HighlightedMember]
    public string PONumber { get; set; }

    [HighlightedMember]
    public string RelatedPoNumber { get; set; }

    [HighlightedMember]
    public string BillingCustomerName { get; set; }

    [HighlightedMember]
    public string BillingCustomerPhone { get; set; }

    [HighlightedMember]
    public string BillingAddress { get; set; }

    [HighlightedMember]
    public string BillingAddressWithoutCountry { get; set; }

    [HighlightedMember]
    public string BillingEmail { get; set; }
    
    [HighlightedMember]
    public string CustomerNameWithoutParent { get; set; }

    [HighlightedMember]
    public string ShippingCustomerName { get; set; }

    [HighlightedMember]
    public string ShippingCustomerPhone { get; set; }

    [HighlightedMember]
    public string ShippingAddress { get; set; }

    [HighlightedMember]
    public string ShippingAddressWithoutCountry { get; set; }

    [HighlightedMember]
    public string ShippingEmail { get; set; }

    [HighlightedMember]
    public string TaxName { get; set; }

    [HighlightedMember]
    public decimal? TaxRate { get; set; }

    [HighlightedMember]
    public string Memo { get; set; }

    [HighlightedMember]
    public decimal? SubTotal { get; set; }

    [HighlightedMember]
    public decimal? TotalCost { get; set; }

    [HighlightedMember]
    public decimal? TaxAmount { get; set; }

    [HighlightedMember]
    public decimal? Total { get; set; }

    [HighlightedMember]
    public string ShipVia { get; set; }

    [HighlightedMember]
    public DateTime? ShipDate { get; set; }

    /// <summary>
    /// ShipmentDateFrom and ShipmentDateTo are independent nullable values, and nothing here checks
    /// their order or ties them to ShipmentDateTimeFrameType. That enum property defaults to the
    /// value 0 when never set.
    /// </summary>
    [HighlightedMember]
    public DateTime? ShipmentDateFrom { get; set; }

    [HighlightedMember]
    public DateTime? ShipmentDateTo { get; set; }

    [HighlightedMember]
    public string ShipmentDateMessage { get; set; }

    [HighlightedMember]
    public TimeFrameType ShipmentDateTimeFrameType { get; set; }

    [HighlightedMember]
    public string TruckType { get; set; }

    [HighlightedMember]
    public string PaymentTerms { get; set; }

    [HighlightedMember]
    public string SaleRep { get; set; }

    [HighlightedMember]
    public string User { get; set; }

    [HighlightedMember]
    public bool IsDraft { get; set; }

    [HighlightedMember]
    public string Barcode { get; set; }

    /// <summary>
    /// OrderNotes, ExpensesTotals and Items are arrays that start null, not empty, so a report
    /// bound to one sees no data until it is assigned.
    /// </summary>
    [HighlightedMember]
    public OrderNoteReportRow[] OrderNotes { get; set; }

    [HighlightedMember]
    public SaleOrderReport.SaleOrderExpensesRow[] ExpensesTotals { get; set; }

    [HighlightedMember]
    public bool ShowPaymentDetails { get; set; }

    /// <summary>
    /// Each entry is a SaleOrderPaymentPartRow with its own name, amount, open balance and date.
    /// ShowPaymentDetails is a separate flag, and nothing here links the two.
    /// </summary>
    [HighlightedMember]
    public IList<SaleOrderPaymentPartRow> PaymentParts { get; set; }

    /// <summary>
    /// Refund is the only decimal in this class that is not nullable, so an unset refund reads as 0
    /// rather than null.
    /// </summary>
    [HighlightedMember]
    public decimal Refund { get; set; }

    [HighlightedMember]
    public decimal? PaidAmount { get; set; }

    [HighlightedMember]
    public decimal? AppliedAmount { get; set; }

    [HighlightedMember]
    public decimal? BalanceDue { get; set; }

    [HighlightedMember]
    public string Brands { get; set; }

    [HighlightedMember]
    public string Categories { get; set; }

    [HighlightedMember]
    public string CustomDictionaries { get; set; }

    [HighlightedMember]
    public string CustomFields { get; set; }

    [HighlightedMember]
    public string TermsAndConditions { get; set; }

    [HighlightedMember]
    public SaleOrderDataSourceItemRow[] Items { get; set; }

    [HighlightedMember]
    public bool ShowOrderTotalOnWebAndPdf { get; set; }

    [HighlightedMember]
    public string CurrencyISO { get; set; }

    [HighlightedMember]
    public SaleOrderType SaleOrderType { get; set; }

    [HighlightedMember]
    public bool IsEstimate { get; set; }

    [HighlightedMember]
    public string BasedOnOrderNumber { get; set; }

    [HighlightedMember]
    public string SaleOrderTypeString { get; set; }

    [HighlightedMember]
    public string Title { get; set; }

    [HighlightedMember]
    public bool CombineToInvoice { get; set; }

    [HighlightedMember]
    public bool ShowRateAmount { get; set; }

    [HighlightedMember]
    public string CurrencySymbol { get; set; }

    [HighlightedMember]
    public bool UseCases { get; set; }

    [HighlightedMember]
    public bool RecalculateRate { get; set; }

    [HighlightedMember]
    public bool HideDiscountPercentOnPdf { get; set; }

    [HighlightedMember]
    public bool HideDiscountAmountOnPdf { get; set; }

    [HighlightedMember]
    public bool HideItemNameOnPdf { get; set; }

    [HighlightedMember]
    public bool HideItemImageOnPdf { get; set; }

    [HighlightedMember]
    public bool ShowItemDiscountsUnderOrderDiscountOnPdf { get; set; }

    [HighlightedMember]
    public bool ManagePiecePerUnitOnSaleOrder { get; set; }

    [HighlightedMember]
    public string ContactName { get; set; }

    [HighlightedMember]
    public string Pickers { get; set; }

    [HighlightedMember]
    public decimal? TotalQty { get; set; }

    [HighlightedMember]
    public decimal? ReportExpenseAmount { get; set; }

    /// <summary>
    /// FormBuilderFields is a single nested object rather than a collection, so it supplies one set
    /// of values for the whole order.
    /// </summary>
    [HighlightedMember]
    public SaleOrderReport.SaleOrderFormBuilderDataSourceRow FormBuilderFields { get; set; }

    [HighlightedMember]
    public bool HideInvoicedAndShippedQty { get; set; }

    /// <summary>
    /// The two fixed custom column titles sit beside the open-ended CustomColumns list of NameDto
    /// entries, and nothing here keeps them in step.
    /// </summary>
    [HighlightedMember]
    public string FirstCustomColumnTitle { get; set; }

    [HighlightedMember]
    public string SecondCustomColumnTitle { get; set; }

    [HighlightedMember]
    public IList<NameDto> CustomColumns { get; set; }

    [HighlightedMember]
    public bool ShowPaymentOptions { get; set; }

    [HighlightedMember]
    public decimal? PaymentOptionsCreditCardTotal { get; set; }

    [HighlightedMember]
    public decimal? PaymentOptionsCheckCashTotal { get; set; }

    [HighlightedMember]
    public decimal? DepositPercent { get; set; }

    [HighlightedMember]
    public decimal? DepositDueAmount { get; set; }

    [HighlightedMember]
    public bool IsFullyPaidDeposit { get; set; }
    
    [HighlightedMember]
    public bool ShowPaymentLink { get; set; }

    /// <summary>
    /// Every reference property from here on carries the ? annotation, marking null as an expected
    /// value for the payment link, answers and signature data.
    /// </summary>
    [HighlightedMember]
    public string? PaymentLinkUrl { get; set; }

    [HighlightedMember] 
    public List<SaleOrderReport.SaleOrderCustomerAnswerRow>? CustomerAnswersList { get; set; }

    [HighlightedMember] 
    public bool IsProposal { get; set; }

    [HighlightedMember]
    public string? TermsAndConditionsAnswerText { get; set; }

    [HighlightedMember]
    public string? TermsAndConditionsAnswer { get; set; }

    [HighlightedMember]
    public string? TermsOfPaymentAnswerText { get; set; }

    [HighlightedMember]
    public string? TermsOfPaymentAnswer { get; set; }

    [HighlightedMember]
    public long? SignatureImageFileId { get; set; }

    /// <summary>
    /// The row stores the Stream object itself and neither opens nor disposes it, so whoever
    /// assigns it decides its lifetime. SignatureImageFileId is kept alongside with no link
    /// enforced here.
    /// </summary>
    [HighlightedMember]
    public Stream? SignatureStream { get; set; }

    [HighlightedMember]
    public string? SignatureFullNameAnswer { get; set; }

    [HighlightedMember] 
    public string? SignatureTitleAnswer { get; set; }

    [HighlightedMember]
    public string? SignatureEmailAnswer { get; set; }

    [HighlightedMember]
    public DateTime? SignatureDate { get; set; }
    
    /// <summary>
    /// Makes a row show as its order number wherever it is turned into text. If SONumber was never
    /// set, the result is null.
    /// </summary>
    public override string ToString()
    {
        return SONumber;
    }
}

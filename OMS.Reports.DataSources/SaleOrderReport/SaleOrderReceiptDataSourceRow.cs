/*
 * Defines the data for a sale order receipt. SaleOrderReceiptDataSourceRow extends BaseReportRow
 * with header, customer and warehouse details, an array of item rows, totals, tax, discounts,
 * payment parts, gift card balances, merchant transactions and image and signature streams.
 * SaleOrderReceiptDataSourceItemRow holds one line and can nest further lines through ChildItems,
 * with a group id and grouping mode; all members carry DevExpress highlight attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Reports.DataSources.SaleOrderReport;

[HighlightedClass]
public class SaleOrderReceiptDataSourceItemRow
{
    [HighlightedMember]
    public long? SaleOrderItemId { get; set; }

    [HighlightedMember]
    public string Name { get; set; }

    [HighlightedMember]
    public string Description { get; set; }

    [HighlightedMember]
    public string Brands { get; set; }

    [HighlightedMember]
    public decimal? Qty { get; set; }

    [HighlightedMember]
    public bool IsItemReturn { get; set; }

    [HighlightedMember]
    public decimal? Price { get; set; }

    /// <summary>
    /// ExtPrice and ExtPriceWithDiscount are non-nullable while Price and the discount fields are
    /// nullable; this type derives neither extended price, so both come from whoever fills the row.
    /// </summary>
    [HighlightedMember]
    public decimal ExtPrice { get; set; }

    [HighlightedMember]
    public decimal ExtPriceWithDiscount { get; set; }

    [HighlightedMember]
    public decimal? DiscountRate { get; set; }

    [HighlightedMember]
    public decimal? DiscountAmount { get; set; }

    [HighlightedMember]
    public bool DiscountAppliedToGroup { get; set; }

    [HighlightedMember]
    public long? GroupId { get; set; }

    [HighlightedMember]
    public ShowGroupsItem? ShowGroupsItemSettings { get; set; }

    [HighlightedMember]
    public string UnitOfMeasureName { get; set; }

    /// <summary>
    /// Recursive: each child is the same row type, so children may have their own ChildItems; the
    /// list is not created here and stays null until set.
    /// </summary>
    [HighlightedMember]
    public List<SaleOrderReceiptDataSourceItemRow> ChildItems { get; set; }

    [HighlightedMember]
    public OrderItemGroupMode OrderItemGroupMode { get; set; }

    [HighlightedMember]
    public SaleOrderItemStatus Status { get; set; }

    [HighlightedMember]
    public string ShipActionType { get; set; }

    [HighlightedMember]
    public string ItemNote { get; set; }
}

[HighlightedClass]
public class SaleOrderReceiptDataSourceRow : BaseReportRow
{
    [HighlightedMember]
    public string Barcode { get; set; }

    [HighlightedMember]
    public string SoNumber { get; set; }

    [HighlightedMember]
    public string SaleRepresentative { get; set; }

    [HighlightedMember]
    public string UserName { get; set; }

    [HighlightedMember]
    public string Register { get; set; }

    [HighlightedMember]
    public DateTime? SoDate { get; set; }

    [HighlightedMember]
    public string CompanyAddress { get; set; }

    [HighlightedMember]
    public string CustomerName { get; set; }

    [HighlightedMember]
    public string CustomerPhone { get; set; }

    [HighlightedMember]
    public string CustomerFullAddress { get; set; }

    [HighlightedMember]
    public string BillTo { get; set; }

    /// <summary>
    /// Items is an array while PaymentParts is an IList, so the code filling the row must build the
    /// matching collection type; both stay null until assigned.
    /// </summary>
    [HighlightedMember]
    public SaleOrderReceiptDataSourceItemRow[] Items { get; set; }

    [HighlightedMember]
    public decimal? SubTotal { get; set; }

    [HighlightedMember]
    public decimal? TaxRate { get; set; }

    [HighlightedMember]
    public decimal? TaxAmount { get; set; }

    [HighlightedMember]
    public decimal? DiscountRate { get; set; }

    [HighlightedMember]
    public decimal? DiscountAmount { get; set; }

    [HighlightedMember]
    public decimal? SavedInfoSum { get; set; }

    /// <summary>
    /// SubTotal, TaxAmount, DiscountAmount and Total are stored independently; nothing here checks
    /// that the total matches the parts.
    /// </summary>
    [HighlightedMember]
    public decimal? Total { get; set; }

    [HighlightedMember]
    public bool HasPayment { get; set; }

    /// <summary>
    /// PaymentAmount, AppliedAmount and Refund are non-nullable and read 0 when unset, whereas the
    /// account balance fields can stay null.
    /// </summary>
    [HighlightedMember]
    public decimal PaymentAmount { get; set; }

    [HighlightedMember]
    public decimal AppliedAmount { get; set; }

    [HighlightedMember]
    public decimal? PreviousAccountBalance { get; set; }

    [HighlightedMember]
    public decimal? AccountBalance { get; set; }

    [HighlightedMember]
    public decimal? OnAccount { get; set; }

    [HighlightedMember]
    public IList<SaleOrderPaymentPartRow> PaymentParts { get; set; }

    [HighlightedMember]
    public SaleOrderPaymentPartRow[] GiftCardsBalances { get; set; }

    [HighlightedMember]
    public decimal Refund { get; set; }

    /// <summary>
    /// Two separate flags, so the discount percent and amount can be hidden independently.
    /// </summary>
    [HighlightedMember]
    public bool HideDiscountPercentOnPdf { get; set; }

    [HighlightedMember]
    public bool HideDiscountAmountOnPdf { get; set; }

    [HighlightedMember]
    public string OrderNote { get; set; }

    [HighlightedMember]
    public string SpecialInstructions { get; set; }

    [HighlightedMember]
    public IList<MerchantTransactionReportModel> MerchantTransactionInfo { get; set; }

    [HighlightedMember]
    public string WarehouseAddress { get; set; }

    [HighlightedMember]
    public string WarehouseName { get; set; }

    [HighlightedMember]
    public bool IsDeliveryOrder { get; set; }

    [HighlightedMember]
    public decimal? ReportExpenseAmount { get; set; }

    /// <summary>
    /// Both streams are held by reference; this row neither disposes nor rewinds them, so their
    /// lifetime and position are up to the code that creates and consumes the row.
    /// </summary>
    [HighlightedMember]
    public MemoryStream ImageStream { get; set; }

    [HighlightedMember]
    public string QtyName { get; set; }

    [HighlightedMember]
    public string BrandName { get; set; }

    [HighlightedMember]
    public bool ShowBrand { get; set; }

    [HighlightedMember]
    public bool SupportTax { get; set; }

    [HighlightedMember]
    public bool IsPos { get; set; }

    [HighlightedMember]
    public bool ShowRestockingFee { get; set; }

    /// <summary>
    /// SignatureImageFileId and SignatureStream are independent, so either can be set without the
    /// other.
    /// </summary>
    [HighlightedMember]
    public long? SignatureImageFileId { get; set; }

    [HighlightedMember]
    public Stream SignatureStream { get; set; }
}

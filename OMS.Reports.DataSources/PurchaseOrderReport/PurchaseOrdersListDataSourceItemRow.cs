/*
 * Flat row type for a purchase order list report. Each instance pairs one item line (name,
 * quantity, price, status) with its order's values, such as vendor, dates, balances, statuses,
 * warehouse and receipt figures. DevExpress object-binding attributes mark the class and every
 * property as highlighted for the data source wizard.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Reports.DataSources.PurchaseOrderReport;

[HighlightedClass]
public class PurchaseOrdersListDataSourceItemRow
{
    [HighlightedMember]
    public long? Id { get; set; }

    [HighlightedMember]
    public string PoNumber { get; set; }

    [HighlightedMember]
    public string SltNumber { get; set; }

    [HighlightedMember]
    public DateTime? PoDate { get; set; }

    [HighlightedMember]
    public DateTime? ExpectedDate { get; set; }

    [HighlightedMember]
    public DateTime? CancelDate { get; set; }

    [HighlightedMember]
    public string VendorName { get; set; }

    [HighlightedMember]
    public string VendorPoNumber { get; set; }

    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemDescription { get; set; }

    [HighlightedMember]
    public decimal? ItemQty { get; set; }

    [HighlightedMember]
    public string ItemUnitOfMeasureAbbreviation { get; set; }

    [HighlightedMember]
    public decimal? ItemPrice { get; set; }

    /// <summary>
    /// ItemAmount is a plain decimal while ItemQty and ItemPrice are nullable, so an unset amount
    /// reads as 0, and nothing here multiplies quantity by price.
    /// </summary>
    [HighlightedMember]
    public decimal ItemAmount { get; set; }

    /// <summary>
    /// Non-nullable enum, so an unset row reports the enum's zero value; ReceiptStatus and
    /// HoldOnReason below are nullable and can stay null instead.
    /// </summary>
    [HighlightedMember]
    public PurchaseOrderItemStatus ItemStatus { get; set; }

    [HighlightedMember]
    public decimal Amount { get; set; }

    [HighlightedMember]
    public decimal Payment { get; set; }

    /// <summary>
    /// Stored as given; no property here derives the open balances from Amount and Payment.
    /// </summary>
    [HighlightedMember]
    public decimal OpenBalance { get; set; }

    [HighlightedMember]
    public decimal OpenDepositBalance { get; set; }

    [HighlightedMember]
    public PurchaseOrderStatus PoStatus { get; set; }
    
    [HighlightedMember]
    public ItemReceiptStatus? ReceiptStatus { get; set; }

    [HighlightedMember]
    public string Customers { get; set; }

    [HighlightedMember]
    public OrderHoldOnReason? HoldOnReason { get; set; }

    [HighlightedMember]
    public string ShippingAddress { get; set; }

    [HighlightedMember]
    public string Order { get; set; }

    [HighlightedMember]
    public string Brands { get; set; }

    [HighlightedMember]
    public string Categories { get; set; }

    [HighlightedMember]
    public string WarehouseName { get; set; }

    [HighlightedMember]
    public string UserName { get; set; }

    [HighlightedMember]
    public string OrderNote { get; set; }

    [HighlightedMember]
    public DateTime? EstTimeOfArrival { get; set; }

    /// <summary>
    /// ReceiveQty and ReceiveAmount default to 0, while OrderedQty may be null.
    /// </summary>
    [HighlightedMember]
    public decimal ReceiveQty { get; set; }

    [HighlightedMember]
    public decimal ReceiveAmount { get; set; }

    [HighlightedMember]
    public decimal? OrderedQty { get; set; }

    [HighlightedMember]
    public string RouteNumber { get; set; }
}

/*
 * Defines the data for a sale order list report. SaleOrderListDataSourceRow is the top-level
 * object, carrying the current date, the list of SaleOrderListDataSourceItemRow entries, and the
 * flags and column lists for the report. Each item row holds item fields next to the order's
 * customer, dates, statuses, shipping and payment figures and a profit-and-loss summary. Both
 * classes and all their properties carry DevExpress highlight attributes.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Managers.SaleOrder.Models;

namespace OMS.Reports.DataSources.SaleOrderReport;

/// <summary>
/// Item fields (the Item... group) and order fields share one flat object, so the report binds both
/// without a nested collection.
/// </summary>
[HighlightedClass]
public class SaleOrderListDataSourceItemRow
{
    [HighlightedMember]
    public long? Id { get; set; }

    [HighlightedMember]
    public string CustomerName { get; set; }

    [HighlightedMember]
    public string SalesRepresentative { get; set; }

    [HighlightedMember]
    public string WarehouseName { get; set; }

    /// <summary>
    /// CreateDate is non-nullable and reads DateTime.MinValue if never set, unlike the nullable
    /// order, shipping and cancel dates.
    /// </summary>
    [HighlightedMember]
    public DateTime CreateDate { get; set; }

    [HighlightedMember]
    public DateTime? OrderDate { get; set; }

    [HighlightedMember]
    public DateTime? ShippingDate { get; set; }

    [HighlightedMember]
    public DateTime? CancelDate { get; set; }

    [HighlightedMember]
    public string OrderNumber { get; set; }

    [HighlightedMember]
    public string CustomerPONumber { get; set; }

    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemDescription { get; set; }

    [HighlightedMember]
    public decimal? ItemQty { get; set; }

    [HighlightedMember]
    public string ItemUnitOfMeasureAbbreviation { get; set; }

    [HighlightedMember]
    public decimal ItemRate { get; set; }

    [HighlightedMember]
    public bool IsItemCustomPrice { get; set; }

    [HighlightedMember]
    public decimal ItemAmount { get; set; }

    [HighlightedMember]
    public SaleOrderItemStatus ItemStatus { get; set; }

    /// <summary>
    /// The ship-date custom field comes as a string value, its column caption and a visibility
    /// flag, so this type applies no date formatting to it.
    /// </summary>
    [HighlightedMember]
    public string CustomFieldShipDate { get; set; }

    [HighlightedMember]
    public string CustomFieldShipDateColumnName { get; set; }

    [HighlightedMember]
    public bool ShowCustomFieldShipDate { get; set; }

    [HighlightedMember]
    public SaleOrderStatus Status { get; set; }

    /// <summary>
    /// HoldOrderStatus and HoldOrder are separate; nothing here keeps the flag in step with the
    /// status.
    /// </summary>
    [HighlightedMember]
    public HoldOrderStatus HoldOrderStatus { get; set; }

    [HighlightedMember]
    public bool HoldOrder { get; set; }

    [HighlightedMember]
    public SaleOrderInventoryStatus InventoryStatus { get; set; }

    [HighlightedMember]
    public OrderHoldOnReason? AccountStatus { get; set; }

    [HighlightedMember]
    public string Order { get; set; }

    [HighlightedMember]
    public DateTime? ExpectedFromPo { get; set; }

    [HighlightedMember]
    public decimal TotalSales { get; set; }

    /// <summary>
    /// Reference-typed, so it is null unless the filler sets it; report expressions that read its
    /// members must allow for that.
    /// </summary>
    [HighlightedMember]
    public SaleOrderProfitAndLossSummary ProfitAndLossSummary { get; set; }

    [HighlightedMember]
    public decimal Amount { get; set; }

    [HighlightedMember]
    public decimal TotalQty { get; set; }

    /// <summary>
    /// The shipping and invoicing quantities and amounts are nullable and independent; no property
    /// computes BalanceToShip from TotalQty or the shipped quantity.
    /// </summary>
    [HighlightedMember]
    public decimal? BalanceToShip { get; set; }

    [HighlightedMember]
    public decimal? QtyToShip { get; set; }

    [HighlightedMember]
    public decimal? ShippedInvoicedQty { get; set; }

    [HighlightedMember]
    public decimal? ShippedInvoicedAmount { get; set; }

    [HighlightedMember]
    public decimal? NotShippedInvoicedAmount { get; set; }

    [HighlightedMember]
    public decimal TaxAmount { get; set; }

    [HighlightedMember]
    public decimal? PaymentAmount { get; set; }

    [HighlightedMember]
    public string PaymentTerm { get; set; }

    [HighlightedMember]
    public decimal? OpenBalance { get; set; }

    [HighlightedMember]
    public decimal? DepositDue { get; set; }

    [HighlightedMember]
    public string Brands { get; set; }

    [HighlightedMember]
    public string Categories { get; set; }

    [HighlightedMember]
    public string AltSalesReps { get; set; }

    [HighlightedMember]
    public string UserName { get; set; }

    [HighlightedMember]
    public string AssignedUser { get; set; }

    [HighlightedMember]
    public string Labels { get; set; }

    [HighlightedMember]
    public string Note { get; set; }

    [HighlightedMember]
    public string ShippingZoneName { get; set; }

    [HighlightedMember]
    public int Aging { get; set; }

    [HighlightedMember]
    public string ShipOrderStatus { get; set; }
}

/// <summary>
/// Items, VisibleColumns and ColumnsToHide are not initialised here, so each stays null until the
/// caller assigns a list.
/// </summary>
[HighlightedClass]
public class SaleOrderListDataSourceRow
{
    [HighlightedMember]
    public DateTime CurrentDate { get; set; }

    [HighlightedMember]
    public IList<SaleOrderListDataSourceItemRow> Items { get; set; }

    [HighlightedMember]
    public IList<string> VisibleColumns { get; set; }

    [HighlightedMember]
    public IList<string> ColumnsToHide { get; set; }

    /// <summary>
    /// The bools default to false, so any display option the caller leaves unset is off.
    /// </summary>
    [HighlightedMember]
    public bool ShowCOGAndNet { get; set; }

    [HighlightedMember]
    public bool ShowItems { get; set; }

    [HighlightedMember]
    public bool ShowUom { get; set; }

    [HighlightedMember]
    public bool CanViewTotals { get; set; }

    [HighlightedMember]
    public bool FromRequestTab { get; set; }
}

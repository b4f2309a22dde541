/*
 * Models for the inventory aging reports. The init model carries the filter: an optional date
 * range, an item, a list of warehouses, an option to keep only items whose quantity is not zero,
 * and an aging bucket. A detail row is a dated quantity and amount with its day count and bucket.
 * A summary row spreads quantity over fixed day buckets and adds the average days in stock and a
 * total. The totals class sums the bucket quantities and also adds an amount.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Reports.Enums;
using OMS.Models.Shared.Warehouse;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.Inventory;

public class InventoryAgingDetailReportInitModel
{
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public SellingItemModel ItemModel { get; set; }
    public IList<WarehouseDto> Warehouses { get; set; }
    /// <summary>
    /// When true, the report is limited to items whose quantity is not zero.
    /// </summary>
    public bool OnlyItemsWithNotZeroQty { get; set; }
    public InventoryAging Aging { get; set; }
}

public class InventoryAgingDetailReportItemDto : NameDescriptionDto
{
    public DateTime AccurateDate { get; set; }
    public decimal AccurateAmount { get; set; }
    public decimal Qty { get; set; }
    /// <summary>
    /// NumberOfDays is a whole-day count stored alongside the Aging bucket; this class does not
    /// derive one from the other.
    /// </summary>
    public int NumberOfDays { get; set; }
    public InventoryAging Aging { get; set; }
}

public class InventoryAgingSummaryReportItemDto : NameDescriptionDto
{
    public decimal CurrentQty { get; set; }
    public decimal Qty30Days { get; set; }
    public decimal Qty60Days { get; set; }
    public decimal Qty90Days { get; set; }
    public decimal Qty120Days { get; set; }
    public decimal QtyOver120Days { get; set; }
    public decimal Qty180Days { get; set; }
    public decimal Qty365Days { get; set; }
    public decimal QtyOver365Days { get; set; }
    /// <summary>
    /// Stored as a whole number of days.
    /// </summary>
    public int AvgDaysInStock { get; set; }
    public decimal TotalQty { get; set; }
}

public class InventoryAgingReportTotalsDto
{
    public decimal Total30DaysQty { get; set; }
    public decimal Total60DaysQty { get; set; }
    public decimal Total90DaysQty { get; set; }
    public decimal Total120DaysQty { get; set; }
    public decimal TotalOver120DaysQty { get; set; }
    public decimal Total180DaysQty { get; set; }
    public decimal Total365DaysQty { get; set; }
    public decimal TotalOver365DaysQty { get; set; }
    /// <summary>
    /// Has no counterpart for the summary row's CurrentQty, but adds TotalAmount, which the summary
    /// rows lack.
    /// </summary>
    public decimal TotalQty { get; set; }
    public decimal TotalAmount { get; set; }
}

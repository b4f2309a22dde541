/*
 * Rows for a shipping-schedule report of ship orders that are awaiting purchase orders, plus a
 * per-zone wrapper holding the date, zone name, zone totals and the list of those rows. Each row
 * carries pick status, pick order and pickers, pallet and quantity totals, and the quantity split
 * into what is on purchase orders and what is not.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShippingSchedule.AwaitingPOs;

[HighlightedClass]
public class ShippingScheduleAwaitingPOsDataSourceRow
{
    [HighlightedMember]
    public int LineNumber { get; set; }
    [HighlightedMember]
    public long ShipOrderId { get; set; }
    [HighlightedMember]
    public string? ShipOrderNumber { get; set; }
    [HighlightedMember]
    public string? CustomerDisplayName { get; set; }
    [HighlightedMember]
    public string? IncomingPOItems { get; set; }
    [HighlightedMember]
    public string? PickStatusDescription { get; set; }
    [HighlightedMember]
    public string? PickOrderNumber { get; set; }
    [HighlightedMember]
    public string? AssignedPickers { get; set; }
    [HighlightedMember]
    public decimal TotalPallets { get; set; }
    [HighlightedMember]
    public decimal TotalQty { get; set; }
    [HighlightedMember]
    public string? Carrier { get; set; }
    [HighlightedMember]
    public string? ZoneName { get; set; }
    [HighlightedMember]
    public long? ZoneId { get; set; }
    /// <summary>
    /// An int rather than a bool, and nothing here limits it to 0 or 1.
    /// </summary>
    [HighlightedMember]
    public int HasAwaitingPOItems { get; set; }
    /// <summary>
    /// TotalQtyOnPOs and TotalQtyNotOnPOs are set independently, and the class does not check that
    /// they add up to TotalQty.
    /// </summary>
    [HighlightedMember]
    public decimal TotalQtyOnPOs { get; set; }
    [HighlightedMember]
    public decimal TotalQtyNotOnPOs { get; set; }
    /// <summary>
    /// A plain value supplied by whoever fills the row; this class does no sorting with it.
    /// </summary>
    [HighlightedMember]
    public int SortPriority { get; set; }
}

[HighlightedClass]
public class ShippingScheduleAwaitingPOsZoneDataSource
{
    /// <summary>
    /// A non-nullable DateTime, so a wrapper whose date is never set reads as DateTime.MinValue.
    /// </summary>
    [HighlightedMember]
    public DateTime CurrentDate { get; set; }
    [HighlightedMember]
    public string? ZoneName { get; set; }
    /// <summary>
    /// The zone totals are stored rather than computed from Items, so they hold whatever the
    /// builder summed and can drift if Items is changed afterwards.
    /// </summary>
    [HighlightedMember]
    public int TotalOrders { get; set; }
    [HighlightedMember]
    public decimal TotalQuantity { get; set; }
    [HighlightedMember]
    public decimal TotalPallets { get; set; }
    [HighlightedMember]
    public decimal TotalQtyOnPOs { get; set; }
    [HighlightedMember]
    public decimal TotalQtyNotOnPOs { get; set; }
    [HighlightedMember]
    public IList<ShippingScheduleAwaitingPOsDataSourceRow>? Items { get; set; }
}

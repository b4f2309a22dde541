/*
 * One stop on a shipping-route report, held in a route's Orders list and holding its own Items
 * list of item rows. Besides customer, address, contact, ETA window and totals, it carries
 * stop-ordering values, grouping keys, pickup flags, zone and ship-to data. All values are plain
 * settable properties with no logic tying them together.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums;

namespace OMS.Reports.DataSources.ShippingRoute;

[HighlightedClass]
public class ShippingRouteReportOrderDataSourceRow
{
    [HighlightedMember]
    public long? Id { get; set; }
    /// <summary>
    /// A decimal, so it can hold fractional positions that the integer StopSequence cannot; the two
    /// are set independently.
    /// </summary>
    [HighlightedMember]
    public decimal Index { get; set; }
    [HighlightedMember]
    public string? StopLabel { get; set; }
    [HighlightedMember]
    public int StopSequence { get; set; }
    [HighlightedMember]
    public bool IsNestedPickup { get; set; }
    [HighlightedMember]
    public string? ManualStopGroupKey { get; set; }
    /// <summary>
    /// Nullable, so an order outside any manual group has no position rather than a zero.
    /// </summary>
    [HighlightedMember]
    public int? ManualStopGroupOrder { get; set; }
    [HighlightedMember]
    public string? CustomerName { get; set; }
    [HighlightedMember]
    public string? SalesRepresentative { get; set; }
    [HighlightedMember]
    public string? Address { get; set; }
    [HighlightedMember]
    public string? Order { get; set; }
    [HighlightedMember]
    public long? OrderId { get; set; }
    [HighlightedMember]
    public string? Contact { get; set; }
    [HighlightedMember]
    public string? ContactPhone { get; set; }
    [HighlightedMember]
    public string? PalletAndBoxes { get; set; }
    /// <summary>
    /// The integer TotalPallets and the decimal Pallets are separate values with no link in this
    /// class; each must be filled on its own.
    /// </summary>
    [HighlightedMember]
    public int TotalPallets { get; set; }
    [HighlightedMember]
    public decimal Pallets { get; set; }
    [HighlightedMember]
    public string? Cod { get; set; }
    /// <summary>
    /// EtaFrom and EtaTo are both optional, and nothing here checks that EtaFrom comes before
    /// EtaTo.
    /// </summary>
    [HighlightedMember]
    public DateTime? EtaFrom { get; set; }
    [HighlightedMember]
    public DateTime? EtaTo { get; set; }
    [HighlightedMember]
    public IList<ShippingRouteReportItemDataSourceRow>? Items { get; set; }
    [HighlightedMember]
    public decimal TotalWeight { get; set; }
    [HighlightedMember]
    public decimal? TotalQty { get; set; }
    [HighlightedMember]
    public decimal? TotalCasesQty { get; set; }
    [HighlightedMember]
    public string? Memo { get; set; }
    [HighlightedMember]
    public bool IsPickUp { get; set; }
    [HighlightedMember]
    public string? StopGroupKey { get; set; }
    [HighlightedMember]
    public DateTime? PickupDate { get; set; }
    /// <summary>
    /// Unlike the properties around them, BusinessObjectType and PrintInConfigurable carry no
    /// HighlightedMember attribute. BusinessObjectType is non-nullable, so an unset row gets the
    /// enum's default value.
    /// </summary>
    public BusinessObjectType BusinessObjectType { get; set; }
    public bool PrintInConfigurable { get; set; }
    [HighlightedMember]
    public string? ShippingZone { get; set; }
    [HighlightedMember]
    public long? ShippingZoneId { get; set; }
    [HighlightedMember]
    public long? ShipToId { get; set; }
    [HighlightedMember]
    public string? ShipToLineOne { get; set; }
    [HighlightedMember]
    public string? ShipToLineTwo { get; set; }
    [HighlightedMember]
    public string? Carrier { get; set; }
}

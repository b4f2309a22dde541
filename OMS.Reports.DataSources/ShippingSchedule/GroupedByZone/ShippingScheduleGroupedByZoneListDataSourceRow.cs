/*
 * Data for a shipping schedule grouped by zone. It has one group row per zone, holding the date,
 * zone name, carrier and ship-to names, order, pallet and quantity totals, a barcode string and a
 * list of item rows. Each item row describes a document of the type given by DocumentType, with
 * its full ship-to address and measures, its routing direction and stage, its requested date, and
 * its route, truck, driver and stop.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums;

namespace OMS.Reports.DataSources.ShippingSchedule.GroupedByZone;

[HighlightedClass]
public class ShippingScheduleGroupedByZoneListDataSourceItemRow
{
    [HighlightedMember]
    public long? Id { get; set; }
    [HighlightedMember]
    public string? ShipOrderNumber { get; set; }
    [HighlightedMember]
    public string? OrderNumber { get; set; }
    [HighlightedMember]
    public string? Customer { get; set; }
    [HighlightedMember]
    public string? ShipTo { get; set; }
    [HighlightedMember]
    public string? ShipToLineOne { get; set; }
    [HighlightedMember]
    public string? ShipToLineTwo { get; set; }
    [HighlightedMember]
    public string? ShipToLineThree { get; set; }
    [HighlightedMember]
    public string? ShipToCity { get; set; }
    [HighlightedMember]
    public string? ShipToState { get; set; }
    [HighlightedMember]
    public string? ShipToZip { get; set; }
    [HighlightedMember]
    public string? ShipToCountry { get; set; }
    [HighlightedMember]
    public string? ShipToPhone { get; set; }
    [HighlightedMember]
    public string? ShipToPhone2 { get; set; }
    /// <summary>
    /// The measures are all nullable decimals, so a missing value stays null instead of reading as
    /// zero.
    /// </summary>
    [HighlightedMember]
    public decimal? Pallet { get; set; }
    [HighlightedMember]
    public decimal? Weight { get; set; }
    [HighlightedMember]
    public decimal? Cases { get; set; }
    [HighlightedMember]
    public decimal? TotalQty { get; set; }
    [HighlightedMember]
    public decimal? Cbm { get; set; }
    [HighlightedMember]
    public string? ZoneName { get; set; }
    [HighlightedMember]
    public long? ZoneId { get; set; }
    [HighlightedMember]
    public string? Carrier { get; set; }
    /// <summary>
    /// Non-nullable, so a row whose type is never set gets the enum's default value.
    /// </summary>
    [HighlightedMember]
    public BusinessObjectType DocumentType { get; set; }
    [HighlightedMember]
    public string? RoutingDirection { get; set; }
    [HighlightedMember]
    public string? RoutingStage { get; set; }
    [HighlightedMember]
    public DateTime? RequestedDate { get; set; }
    [HighlightedMember]
    public string? Truck { get; set; }
    [HighlightedMember]
    public string? Driver { get; set; }
    [HighlightedMember]
    public string? RouteNumber { get; set; }
    /// <summary>
    /// A nullable decimal, the same type as Stop on the stop-list item rows.
    /// </summary>
    [HighlightedMember]
    public decimal? Stop { get; set; }
    /// <summary>
    /// IsHeader and IsTotal let a row in Items be marked as a heading or a totals line instead of a
    /// document; nothing here stops both from being set, or requires the document fields to be
    /// empty on such rows.
    /// </summary>
    [HighlightedMember]
    public bool IsHeader { get; set; }
    [HighlightedMember]
    public bool IsTotal { get; set; }
}

[HighlightedClass]
public class ShippingScheduleGroupedByZoneListDataSourceRow
{
    /// <summary>
    /// A non-nullable DateTime, so an unset date reads as DateTime.MinValue.
    /// </summary>
    [HighlightedMember]
    public DateTime CurrentDate { get; set; }
    [HighlightedMember]
    public string? ZoneName { get; set; }
    [HighlightedMember]
    public int TotalOrders { get; set; }
    /// <summary>
    /// The group totals are nullable here, unlike the non-nullable totals on the awaiting-POs zone
    /// wrapper, and they are stored rather than summed from Items.
    /// </summary>
    [HighlightedMember]
    public decimal? TotalPallets { get; set; }
    [HighlightedMember]
    public decimal? TotalQty { get; set; }
    [HighlightedMember]
    public string? CarrierName { get; set; }
    [HighlightedMember]
    public string? ShipToLineOneName { get; set; }
    [HighlightedMember]
    public string? ShipToLineTwoName { get; set; }
    [HighlightedMember]
    public IList<ShippingScheduleGroupedByZoneListDataSourceItemRow>? Items { get; set; }
    /// <summary>
    /// A plain string; this class does not generate it from ZoneName or ZoneId.
    /// </summary>
    [HighlightedMember]
    public string? ZoneBarcode { get; set; }
}

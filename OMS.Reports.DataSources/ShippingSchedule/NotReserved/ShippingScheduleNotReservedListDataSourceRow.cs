/*
 * Data for a shipping-schedule report of items not yet reserved: a root row with the report date
 * and a flat list of item rows. Each item row repeats its order and ship-order details (numbers,
 * dates, customer PO, customer, store and full ship-to address) next to item details such as name,
 * UPC, description, quantities, case figures, unit of measure, brand, category, status and vendor
 * name. Every row therefore stands alone, with no parent order row.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShippingSchedule.NotReserved;

[HighlightedClass]
public class ShippingScheduleNotReservedListDataSourceItemRow
{
    /// <summary>
    /// Id and ItemId are separate nullable keys; the class does not link either one to another row.
    /// </summary>
    [HighlightedMember]
    public long? Id { get; set; }
    [HighlightedMember]
    public long? ItemId { get; set; }
    [HighlightedMember]
    public string? OrderNumber { get; set; }
    [HighlightedMember]
    public DateTime? OrderDate { get; set; }
    [HighlightedMember]
    public string? CustomerPo { get; set; }
    [HighlightedMember]
    public string? ShipOrderNumber { get; set; }
    [HighlightedMember]
    public DateTime? ShipDate { get; set; }
    [HighlightedMember]
    public string? Customer { get; set; }
    [HighlightedMember]
    public string? Store { get; set; }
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
    public string? ShipToPhoneTwo { get; set; }
    [HighlightedMember]
    public string? Note { get; set; }
    [HighlightedMember]
    public string? RefNumber { get; set; }
    [HighlightedMember]
    public string? ItemName { get; set; }
    [HighlightedMember]
    public string? Upc { get; set; }
    [HighlightedMember]
    public string? ItemDescription { get; set; }
    /// <summary>
    /// Qty and NotProcessedQty are stored separately, and nothing here checks that the unprocessed
    /// part is no larger than Qty.
    /// </summary>
    [HighlightedMember]
    public decimal? Qty { get; set; }
    [HighlightedMember]
    public decimal? NotProcessedQty { get; set; }
    /// <summary>
    /// UnitsPerCase and NumOfCases are both stored rather than derived, so 48 units at 12 per case
    /// shows 4 cases only if the filler set NumOfCases to 4 itself.
    /// </summary>
    [HighlightedMember]
    public decimal? UnitsPerCase { get; set; }
    [HighlightedMember]
    public decimal? NumOfCases { get; set; }
    [HighlightedMember]
    public string? UnitOfMeasureName { get; set; }
    [HighlightedMember]
    public string? Brand { get; set; }
    [HighlightedMember]
    public string? Category { get; set; }
    [HighlightedMember]
    public string? ItemStatus { get; set; }
    [HighlightedMember]
    public string? PrefferedVendorName { get; set; }
}

[HighlightedClass]
public class ShippingScheduleNotReservedListDataSourceRow
{
    /// <summary>
    /// A non-nullable DateTime, so a root row whose date is never set reads as DateTime.MinValue.
    /// </summary>
    [HighlightedMember]
    public DateTime CurrentDate { get; set; }
    [HighlightedMember]
    public IList<ShippingScheduleNotReservedListDataSourceItemRow>? Items { get; set; }
}

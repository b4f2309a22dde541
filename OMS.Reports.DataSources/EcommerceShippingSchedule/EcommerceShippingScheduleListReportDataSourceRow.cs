/*
 * Shapes an ecommerce shipping schedule list for DevExpress reporting.
 * EcommerceShippingScheduleListDataSourceRow is the single top-level row, holding the current
 * date, the item lines and two column-name lists. Each
 * EcommerceShippingScheduleListDataSourceItemRow is one flat line of order, item, carrier, label
 * and destination fields.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.EcommerceShippingSchedule;

[HighlightedClass]
public class EcommerceShippingScheduleListDataSourceItemRow
{
    /// <summary>
    /// Every item field is nullable, so any detail may be absent from a line.
    /// </summary>
    [HighlightedMember] public long? Id { get; set; }
    [HighlightedMember] public DateTime? Date { get; set; }
    [HighlightedMember] public string? Name { get; set; }
    [HighlightedMember] public string? SaleOrderNumber { get; set; }
    [HighlightedMember] public string? ShipOrderNumber { get; set; }
    [HighlightedMember] public string? CustomerPo { get; set; }
    [HighlightedMember] public string? ItemSku { get; set; }
    [HighlightedMember] public string? Description { get; set; }
    [HighlightedMember] public decimal? Qty { get; set; }
    [HighlightedMember] public string? Uom { get; set; }
    [HighlightedMember] public string? Notes { get; set; }
    [HighlightedMember] public string? ShippingType { get; set; }
    [HighlightedMember] public string? Carrier { get; set; }
    [HighlightedMember] public decimal? Weight { get; set; }
    [HighlightedMember] public string? Package { get; set; }
    [HighlightedMember] public string? AddressClassificationType { get; set; }
    [HighlightedMember] public string? ServiceType { get; set; }
    [HighlightedMember] public string? Country { get; set; }
    [HighlightedMember] public string? BuyerName { get; set; }
    [HighlightedMember] public string? OrderStatus { get; set; }
    [HighlightedMember] public string? LabelStatus { get; set; }
    [HighlightedMember] public string? Tracking { get; set; }
    [HighlightedMember] public string? Store { get; set; }
    [HighlightedMember] public string? Category { get; set; }
    [HighlightedMember] public string? PaymentAccount { get; set; }
    [HighlightedMember] public string? ShipTo { get; set; }
    [HighlightedMember] public string? ShipWarehouseName { get; set; }
}

[HighlightedClass]
public class EcommerceShippingScheduleListDataSourceRow
{
    /// <summary>
    /// Non-nullable, so an unset value reads as DateTime.MinValue rather than null.
    /// </summary>
    [HighlightedMember] public DateTime CurrentDate { get; set; }
    /// <summary>
    /// No initializer, so Items is null until assigned.
    /// </summary>
    [HighlightedMember] public IList<EcommerceShippingScheduleListDataSourceItemRow> Items { get; set; }
    /// <summary>
    /// VisibleColumns and ColumnsToHide are separate lists of plain strings. Nothing here keeps
    /// them disjoint or checks the names against the item properties.
    /// </summary>
    [HighlightedMember] public IList<string> VisibleColumns { get; set; }
    [HighlightedMember] public IList<string> ColumnsToHide { get; set; }
}

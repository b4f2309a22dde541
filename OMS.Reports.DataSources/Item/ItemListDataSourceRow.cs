/*
 * Describes one row of the item list report: identity, descriptive text, stock quantities, costs,
 * prices, packaging measures and per-row extras for the report to bind to. Almost every value is a
 * settable property. The two computed ones read either a shared format constant or other
 * properties of the same row, so they reflect whatever has been set at the moment the report reads
 * them. The class also implements three interfaces for item images and order item custom data,
 * which lets code written against those interfaces fill or read the matching members.
 */
using DevExpress.DataAccess.ObjectBinding;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Orders;
using OMS.Shared.Common;
using System;
using System.Collections.Generic;
using System.IO;

namespace OMS.Reports.DataSources.Item;

[HighlightedClass]
public class ItemListDataSourceRow : IItemImage, IOrderItemCustomData, IBaseOrderItemCustomData
{
    [HighlightedMember]
    public long? Id { get; set; }
    [HighlightedMember]
    public string? Barcode { get; set; }
    [HighlightedMember]
    public string? SKU { get; set; }
    [HighlightedMember]
    public long? ItemImageFileId { get; set; }
    [HighlightedMember]
    public string? DynamicDictionaryName { get; set; }
    /// <summary>
    /// Excluded from JSON serialization, so a row deserialized from JSON keeps ItemImageFileId but
    /// has no stream.
    /// </summary>
    [JsonIgnore]
    [HighlightedMember]
    public Stream? ImageStream { get; set; }
    [HighlightedMember]
    public string? Name { get; set; }
    [HighlightedMember]
    public string? Description { get; set; }
    [HighlightedMember]
    public string? Keywords { get; set; }
    [HighlightedMember]
    public string? ItemClass { get; set; }
    [HighlightedMember]
    public string? Department { get; set; }
    [HighlightedMember]
    public string? Brands { get; set; }
    [HighlightedMember]
    public string? Flags { get; set; }
    [HighlightedMember]
    public string? Categories { get; set; }
    [HighlightedMember]
    public decimal? Received { get; set; }
    [HighlightedMember]
    public decimal? DropShipSoldQty { get; set; }
    [HighlightedMember]
    public decimal? InStock { get; set; }
    [HighlightedMember]
    public decimal? NegativeInStock { get; set; }
    [HighlightedMember]
    public decimal? Allocated { get; set; }
    [HighlightedMember]
    public decimal? AvailableInStock { get; set; }
    [HighlightedMember]
    public decimal? NotReservedSo { get; set; }
    [HighlightedMember]
    public decimal? SoDraftQty { get; set; }
    [HighlightedMember]
    public decimal? SoldQty { get; set; }
    [HighlightedMember]
    public decimal? AvgCost { get; set; }
    [HighlightedMember]
    public decimal? PriceLevelA { get; set; }
    [HighlightedMember]
    public decimal? PriceLevelB { get; set; }
    [HighlightedMember]
    public decimal? PriceLevelC { get; set; }
    [HighlightedMember]
    public decimal? SalePrice { get; set; }
    [HighlightedMember]
    public decimal? Percent { get; set; }
    /// <summary>
    /// A non-nullable bool, so an unset row reads as not orderable rather than unknown.
    /// </summary>
    [HighlightedMember]
    public bool Orderable { get; set; }
    [HighlightedMember]
    public decimal? SafetyStock { get; set; }
    [HighlightedMember]
    public string? SellingUnitOfMeasureAbbreviation { get; set; }
    [HighlightedMember]
    public string? UnitOfMeasureName { get; set; }
    /// <summary>
    /// Read-only and the same for every row, because it returns the shared constant from
    /// RoundConstants. It exposes that format string as a row field so report bindings can reach
    /// it.
    /// </summary>
    [HighlightedMember]
    public string RateWithCurrencySymbolStringFormat => RoundConstants.RateWithCurrencySymbolStringFormat;
    [HighlightedMember]
    public bool IsGroupHeader { get; set; }
    [HighlightedMember]
    public decimal? IncomingPo { get; set; }
    [HighlightedMember]
    public decimal? AvailableFromIncomingPo { get; set; }
    [HighlightedMember]
    public decimal? SltQty { get; set; }
    [HighlightedMember]
    public decimal? AvailableFromSlt { get; set; }
    /// <summary>
    /// Unlike the other quantities this one is non-nullable, so an unset row shows zero in transit
    /// rather than no value.
    /// </summary>
    [HighlightedMember]
    public decimal InTransit { get; set; }
    [HighlightedMember]
    public decimal? MSRP { get; set; }
    /// <summary>
    /// Percentage by which PriceLevelA falls below MSRP, computed on each read. When MSRP is null,
    /// zero or negative the result is zero, which also avoids dividing by zero, and a missing
    /// PriceLevelA counts as zero. For example, MSRP 80 and PriceLevelA 60 give (80 - 60) / 80 *
    /// 100 = 25. PriceLevelA 100 against the same MSRP gives -25, so prices above MSRP come out
    /// negative. The result is never null despite the nullable type.
    /// </summary>
    [HighlightedMember]
    public decimal? MSRPDiscountPercent =>
        MSRP.GetValueOrDefault() > decimal.Zero
            ? (MSRP.Value - PriceLevelA.GetValueOrDefault()) / MSRP.Value * 100
            : decimal.Zero;
    [HighlightedMember]
    public decimal? LandedCostAmount { get; set; }
    [HighlightedMember]
    public decimal? TotalCost { get; set; }
    [HighlightedMember]
    public decimal? InventoryValue { get; set; }
    [HighlightedMember]
    public decimal? PiecesPerUnit { get; set; }
    [HighlightedMember]
    public decimal? UnitsPerCase { get; set; }
    [HighlightedMember]
    public decimal? CartonWeight { get; set; }
    [HighlightedMember]
    public decimal? CasePerPallet { get; set; }
    [HighlightedMember]
    public decimal? SqFtPerCase { get; set; }
    [HighlightedMember]
    public decimal? SqFtPerPallet { get; set; }
    [HighlightedMember]
    public decimal? WeightPerPallet { get; set; }
    [HighlightedMember]
    public decimal? LastCost { get; set; }
    [HighlightedMember]
    public decimal? LastLandedCost { get; set; }
    [HighlightedMember]
    public decimal? Total { get; set; }
    [HighlightedMember]
    public string? ManufacturerPartNumber { get; set; }
    /// <summary>
    /// A non-nullable DateTime, so an unset row carries DateTime.MinValue rather than null.
    /// </summary>
    [HighlightedMember]
    public DateTime CreateDate { get; set; }
    [HighlightedMember]
    public OrderItemCustomDataModel? CustomData { get; set; }
    [HighlightedMember]
    public List<NameDto>? Sizes { get; set; }
    [HighlightedMember]
    public List<NameDto>? Colors { get; set; }
    [HighlightedMember]
    public IList<string>? CustomColumnValues { get; set; }
    [HighlightedMember]
    public decimal? PendingProductionQty { get; set; }
    [HighlightedMember]
    public decimal? InProductionQty { get; set; }
    [HighlightedMember]
    public decimal? ProducedQty { get; set; }
}

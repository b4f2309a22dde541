/*
 * A line-level row of the pick order report. It holds item identity, description, locations,
 * quantities, packaging figures, lot and expiry data, and route and purchase order text for the
 * DevExpress object data source. Two flags, IsHeader and IsAreaHeader, sit beside the item fields
 * together with AreaId and AreaName, so one row type serves every entry in the parent's Items
 * array. The class also implements IItemImage and IAreaHeader, so code that works through those
 * interfaces can take these rows.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PickOrder;

[HighlightedClass]
public class PickOrderDataSourceItemRow : IItemImage, IAreaHeader
{
    [HighlightedMember]
    public long? Id { get; set; }

    [HighlightedMember]
    public string Customer { get; set; }

    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ManufacturerPartNumber { get; set; }

    /// <summary>
    /// This holds a live Stream rather than bytes. The class never reads, rewinds or disposes it,
    /// so whoever fills the row controls its position and lifetime.
    /// </summary>
    [HighlightedMember]
    public System.IO.Stream ImageStream { get; set; }

    [HighlightedMember]
    public long? ItemImageFileId { get; set; }

    [HighlightedMember]
    public string ItemDescription { get; set; }

    [HighlightedMember]
    public string FormattedItemDescription { get; set; }

    [HighlightedMember]
    public string Notes { get; set; }

    [HighlightedMember]
    public string Location { get; set; }

    [HighlightedMember]
    public string DefaultPickLocation { get; set; }

    /// <summary>
    /// OrderQty and AvailableQty are non-nullable and default to 0. PickOrderQty, CasedQty and
    /// PickedQty are nullable and stay null when unset, so a report can tell "not given" apart from
    /// zero only for those three.
    /// </summary>
    [HighlightedMember]
    public decimal OrderQty { get; set; }

    [HighlightedMember]
    public decimal? PickOrderQty { get; set; }

    [HighlightedMember]
    public decimal AvailableQty { get; set; }

    /// <summary>
    /// The packaging figures are strings, not numbers. They arrive already formatted, and any
    /// arithmetic on them needs parsing first.
    /// </summary>
    [HighlightedMember]
    public string UnitPerCase { get; set; }

    [HighlightedMember]
    public string Cases { get; set; }

    [HighlightedMember]
    public string CasePerPallet { get; set; }

    [HighlightedMember]
    public string NumberOfPallets { get; set; }

    [HighlightedMember]
    public decimal? CasedQty { get; set; }

    [HighlightedMember]
    public string Pickers { get; set; }

    /// <summary>
    /// Both numbers are nullable ints, so rows built without numbering leave them null.
    /// </summary>
    [HighlightedMember]
    public int? RowNumber { get; set; }

    [HighlightedMember]
    public int? RowRangeNumber { get; set; }

    [HighlightedMember]
    public string Uom { get; set; }

    [HighlightedMember]
    public string DefaultUom { get; set; }
    [HighlightedMember]
    public string ItemClasses { get; set; }

    [HighlightedMember]
    public long? ItemDepartmentId { get; set; }

    [HighlightedMember]
    public string ItemCategories { get; set; }

    [HighlightedMember]
    public string ItemBarcode { get; set; }

    [HighlightedMember]
    public decimal? PickedQty { get; set; }

    [HighlightedMember]
    public bool IsHeader { get; set; }

    [HighlightedMember]
    public bool IsAreaHeader { get; set; }

    [HighlightedMember]
    public string Brands { get; set; }

    /// <summary>
    /// The values carry no column names, so each one is identified only by its position. The parent
    /// PickOrderDataSourceRow holds a separate CustomColumns list of NameDto.
    /// </summary>
    [HighlightedMember]
    public IList<string> CustomColumnValues { get; set; }

    [HighlightedMember]
    public long? AreaId { get; set; }

    [HighlightedMember]
    public string AreaName { get; set; }

    [HighlightedMember]
    public string LotNumber { get; set; }

    [HighlightedMember]
    public DateTime? ExpirationDate { get; set; }

    [HighlightedMember]
    public string Route { get; set; }

    [HighlightedMember]
    public string PurchaseOrderNumber { get; set; }

    [HighlightedMember]
    public string ShoStatus { get; set; }
}

/*
 * Describes one printable line of a ship order for DevExpress object binding. It holds item
 * details, ordered and shipped quantities, box and pallet placement, lot and purchase order
 * references, and rate and amount figures. Item lines, group rows and area header rows all share
 * this type, and bool flags such as IsGroupHeader, IsGroupChild, IsHeader and IsAreaHeader are set
 * on the rows that need them. The type holds no logic, so every property comes from whatever
 * builds the rows.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using System.Collections.Generic;
using System.IO;

namespace OMS.Reports.DataSources;

[HighlightedClass]
public class ShipOrderDataSourceItemRow : IdModel, IItemImage, IAreaHeader
{
    [HighlightedMember]
    public long? SaleOrderItemId { get; set; }

    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemSku { get; set; }

    [HighlightedMember]
    public string ItemSaleOrderStatusStr { get; set; }

    /// <summary>
    /// ItemImageFileId is the only property here without HighlightedMember, so the report designer
    /// does not highlight it. ImageStream is stored separately, and nothing here fills one from the
    /// other.
    /// </summary>
    public long? ItemImageFileId { get; set; }

    [HighlightedMember]
    public Stream ImageStream { get; set; }

    [HighlightedMember]
    public string ItemDescription { get; set; }

    [HighlightedMember]
    public string FormattedItemDescription { get; set; }

    [HighlightedMember]
    public string Brands { get; set; }

    [HighlightedMember]
    public long? ItemClassId { get; set; }

    [HighlightedMember]
    public string ItemClassName { get; set; }

    [HighlightedMember]
    public bool IsGroupHeader { get; set; }

    [HighlightedMember]
    public ShowGroupsItem ShowGroupsItemMode { get; set; }

    [HighlightedMember]
    public long? GroupId { get; set; }

    [HighlightedMember]
    public bool IsGroupChild { get; set; }

    [HighlightedMember]
    public string UnitOfMeasureName { get; set; }

    [HighlightedMember]
    public decimal? OrderedQty { get; set; }

    [HighlightedMember]
    public decimal? ShippedQty { get; set; }

    [HighlightedMember]
    public string OrderNote { get; set; }

    [HighlightedMember]
    public string BoxName { get; set; }

    [HighlightedMember]
    public string PalletName { get; set; }

    [HighlightedMember]
    public decimal? TotalUnits { get; set; }
    
    /// <summary>
    /// QtyPerCase and CasesQty are strings, while OriginalCasesQty is a nullable decimal, so the
    /// numeric cases value is held apart from any text shown.
    /// </summary>
    [HighlightedMember]
    public string QtyPerCase { get; set; }

    [HighlightedMember]
    public string CasesQty { get; set; }

    [HighlightedMember]
    public decimal? OriginalCasesQty { get; set; }

    [HighlightedMember]
    public bool IsHeader { get; set; }

    [HighlightedMember]
    public bool IsAreaHeader { get; set; }

    [HighlightedMember]
    public ItemType ItemType { get; set; }

    /// <summary>
    /// Index is a plain int that defaults to 0, while RowNumber and RowRangeNumber are nullable. An
    /// unnumbered row therefore reads null for those two but still has Index 0.
    /// </summary>
    [HighlightedMember]
    public int Index { get; set; }

    [HighlightedMember]
    public SaleOrderItemStatus RelatedSOItemStatus { get; set; }

    [HighlightedMember]
    public int? RowNumber { get; set; }

    [HighlightedMember]
    public int? RowRangeNumber { get; set; }

    [HighlightedMember]
    public string ManufacturerPartNumber { get; set; }

    [HighlightedMember]
    public decimal? TotalWeight { get; set; }
    
    [HighlightedMember]
    public string FirstCustomColumnValue { get; set; }

    [HighlightedMember]
    public string SecondCustomColumnValue { get; set; }

    [HighlightedMember]
    public IList<string> CustomColumnValues { get; set; }

    [HighlightedMember]
    public long? AreaId { get; set; }

    [HighlightedMember]
    public string AreaName { get; set; }

    /// <summary>
    /// Rate and Amount are set independently of SaleOrderRate and SaleOrderAmount, and no property
    /// here derives one pair from the other.
    /// </summary>
    [HighlightedMember]
    public decimal? Rate { get; set; }

    [HighlightedMember]
    public decimal? Amount { get; set; }

    [HighlightedMember]
    public decimal? SaleOrderRate { get; set; }

    [HighlightedMember]
    public decimal? SaleOrderAmount { get; set; }

    [HighlightedMember]
    public string LotNumber { get; set; }

    [HighlightedMember]
    public string PurchaseOrderNumber { get; set; }

    [HighlightedMember]
    public string PurchaseOrderItemDescription { get; set; }
}

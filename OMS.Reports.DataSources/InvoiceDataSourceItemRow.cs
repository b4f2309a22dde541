/*
 * Represents one invoice line for DevExpress report binding. It covers item identity, barcode,
 * tags, ordered and shipped quantities, pricing, packaging in cases and pallets, subtotals, custom
 * columns, area and item classification. One type serves plain item lines, group headers and
 * children, area headers and rows that carry a subtotal, told apart by flags such as
 * IsGroupHeader, IsHeader and HasSubtotal. Copy makes a shallow duplicate, so a modified row can
 * be derived from an existing one without setting every field again.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Helpers;

namespace OMS.Reports.DataSources;

[HighlightedClass]
public class InvoiceDataSourceItemRow : IItemImage, IAreaHeader
{
    [HighlightedMember]
    public long? Id { get; set; } 
    [HighlightedMember]
    public Stream ImageStream { get; set; } 
    [HighlightedMember]
    public long? ItemImageFileId { get; set; }
    [HighlightedMember]
    public string ItemName { get; set; } 
    [HighlightedMember]
    public string Barcode { get; set; } 
    [HighlightedMember]
    public bool ShowBarcode { get; set; } 
    [HighlightedMember]
    public string ManufacturerPartNumber { get; set; }
    [HighlightedMember]
    public string Category { get; set; }
    [HighlightedMember]
    public string ItemDescription { get; set; }
    /// <summary>
    /// Tags appear both as a single string and as a list, and nothing here keeps the two
    /// consistent.
    /// </summary>
    [HighlightedMember]
    public string TagsString { get; set; }
    [HighlightedMember]
    public IList<string> Tags { get; set; }
    [HighlightedMember]
    public string ItemInternalNote { get; set; } 
    [HighlightedMember]
    public decimal? Qty { get; set; } 
    [HighlightedMember]
    public decimal? OrderedQty { get; set; } 
    [HighlightedMember]
    public decimal? ShippedQty { get; set; }
    [HighlightedMember]
    public decimal? Rate { get; set; } 
    [HighlightedMember]
    public decimal? DiscountRate { get; set; } 
    [HighlightedMember]
    public decimal? DiscountAmount { get; set; } 
    [HighlightedMember]
    public decimal? Amount { get; set; } 
    [HighlightedMember]
    public bool IsGroupHeader { get; set; } 
    [HighlightedMember]
    public bool IsGroupChild { get; set; }
    [HighlightedMember]
    public string UnitOfMeasureName { get; set; } 
    [HighlightedMember]
    public int? ShowGroupsItemMode { get; set; }
    [HighlightedMember]
    public string OrderNote { get; set; } 
    [HighlightedMember]
    public bool IsHeader { get; set; } 
    [HighlightedMember]
    public int? RowNumber { get; set; } 
    [HighlightedMember]
    public int? RowRangeNumber { get; set; }
    [HighlightedMember]
    public decimal? UnitsPerCase { get; set; }
    [HighlightedMember]
    public decimal? NumOfCases { get; set; } 
    /// <summary>
    /// CasePerPallet, NumberOfPallets and MergeGroup lack the highlight attribute, so the data
    /// source wizard does not single them out.
    /// </summary>
    public decimal? CasePerPallet { get; set; } 
    public decimal? NumberOfPallets { get; set; }
    [HighlightedMember]
    public bool HasSubtotal { get; set; } 
    [HighlightedMember]
    public string SubtotalDescription { get; set; } 
    [HighlightedMember]
    public decimal? SubtotalAmount { get; set; }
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
    [HighlightedMember]
    public long? ItemClassId { get; set; }
    [HighlightedMember]
    public string ItemClassName { get; set; }
    [HighlightedMember]
    public long? ItemDepartmentId { get; set; }
    [HighlightedMember]
    public string ItemDepartmentName { get; set; }
    [HighlightedMember]
    public string ItemBrand { get; set; }
    [HighlightedMember]
    public bool IsFreightItem { get; set; }
    [HighlightedMember]
    public string BoxName { get; set; }
    [HighlightedMember]
    public string PalletName { get; set; }
    public int? MergeGroup { get; set; }

    /// <summary>
    /// MemberwiseClone makes a shallow copy. Value fields are duplicated, but the copy shares
    /// ImageStream, Tags and CustomColumnValues with the original. Changing the contents of a
    /// shared list therefore shows in both rows, while assigning a new value to a property on one
    /// row leaves the other unchanged.
    /// </summary>
    public InvoiceDataSourceItemRow Copy()
    {
        return (InvoiceDataSourceItemRow) MemberwiseClone();
    }
}

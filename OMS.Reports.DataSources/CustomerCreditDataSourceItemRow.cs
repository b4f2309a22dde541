/*
 * Describes one line of a customer credit document for DevExpress report binding: item identity
 * and image, quantities and cases, pricing with discount and restocking fee, and layout flags. One
 * type serves group headers, group children, area headers and plain item lines, and the boolean
 * flags and area fields tell them apart. It also implements IItemImage and IAreaHeader.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Helpers;

namespace OMS.Reports.DataSources;

[HighlightedClass]
public class CustomerCreditDataSourceItemRow : IItemImage, IAreaHeader
{
    [HighlightedMember]
    public long? Id { get; set; } 
    [HighlightedMember]
    public string ItemName { get; set; } 
    /// <summary>
    /// ImageStream and ItemImageFileId are separate image sources, and either one may be null.
    /// </summary>
    [HighlightedMember]
    public Stream ImageStream { get; set; } 
    [HighlightedMember]
    public long? ItemImageFileId { get; set; }
    [HighlightedMember]
    public string ItemDescription { get; set; } 
    [HighlightedMember]
    public decimal? Qty { get; set; } 
    [HighlightedMember]
    public decimal? Rate { get; set; } 
    [HighlightedMember]
    public decimal? DiscountRate { get; set; } 
    [HighlightedMember]
    public decimal? DiscountAmount { get; set; } 
    [HighlightedMember]
    public decimal? RestockingFee { get; set; }
    [HighlightedMember]
    public decimal? Amount { get; set; } 
    [HighlightedMember]
    public bool IsGroupHeader { get; set; } 
    [HighlightedMember]
    public bool IsGroupChild { get; set; }
    [HighlightedMember]
    public string UnitOfMeasureName { get; set; } 
    [HighlightedMember]
    public decimal? UnitsPerCase { get; set; } 
    [HighlightedMember]
    public decimal? NumOfCases { get; set; } 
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
    public string FirstCustomColumnValue { get; set; } 
    [HighlightedMember]
    public string SecondCustomColumnValue { get; set; } 
    /// <summary>
    /// This list exists alongside the two single custom column strings, and nothing in this type
    /// keeps them in step.
    /// </summary>
    [HighlightedMember]
    public IList<string> CustomColumnValues { get; set; } 
    [HighlightedMember]
    public long? AreaId { get; set; } 
    [HighlightedMember]
    public string AreaName { get; set; } 
    [HighlightedMember]
    public string LotNumber { get; set; }
}

/*
 * Holds the fields shown for one item in the quick search list: identifiers, descriptive text,
 * grouping names each as a single string, stock figures, three price levels, average cost and
 * safety stock. Every member is a plain nullable property with no logic, so any value the caller
 * leaves unset reaches the report as null.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Item;

[HighlightedClass]
public class ItemQuickSearchListItemDataSourceRow
{
    [HighlightedMember]
    public long? Id { get; set; }
    [HighlightedMember]
    public string? SKU { get; set; }
    [HighlightedMember]
    public string? Name { get; set; }
    [HighlightedMember]
    public string? Description { get; set; }
    [HighlightedMember]
    public string? ManufacturerPartNumber { get; set; }
    [HighlightedMember]
    public string? ItemClass { get; set; }
    [HighlightedMember]
    public string? Department { get; set; }
    [HighlightedMember]
    public string? Brands { get; set; }
    [HighlightedMember]
    public string? DynamicDictionaryItems { get; set; }
    [HighlightedMember]
    public string? Categories { get; set; }
    [HighlightedMember]
    public decimal? InStock { get; set; }
    [HighlightedMember]
    public decimal? Allocated { get; set; }
    /// <summary>
    /// Set directly by the caller. Nothing here derives it from InStock and Allocated, so the three
    /// values may disagree.
    /// </summary>
    [HighlightedMember]
    public decimal? Available { get; set; }
    [HighlightedMember]
    public decimal? PriceLevelA { get; set; }
    [HighlightedMember]
    public decimal? PriceLevelB { get; set; }
    [HighlightedMember]
    public decimal? PriceLevelC { get; set; }
    [HighlightedMember]
    public decimal? AvgCost { get; set; }
    [HighlightedMember]
    public decimal? SafetyStock { get; set; }
}

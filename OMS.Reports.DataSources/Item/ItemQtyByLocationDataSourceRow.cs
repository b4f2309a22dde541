/*
 * Describes one stock line of an item-by-location report: the item's identity and text, the store
 * and location, the quantity held there, and the department. Item classes, brands, categories and
 * channel listings are kept as lists of objects rather than joined strings. The three relation
 * interfaces let shared code treat this row like other item-related records.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using System.Collections.Generic;

namespace OMS.Reports.DataSources.Item;

[HighlightedClass]
public class ItemQtyByLocationDataSourceRow : IItemClassRelation, IBrandRelation, ICategoryRelation
{
    [HighlightedMember]
    public long? Id { get; set; }
    [HighlightedMember]
    public string? Barcode { get; set; }
    [HighlightedMember]
    public string? SKU { get; set; }
    [HighlightedMember]
    public string? Name { get; set; }
    [HighlightedMember]
    public string? Description { get; set; }
    [HighlightedMember]
    public string? Keywords { get; set; }
    [HighlightedMember]
    public string? Store { get; set; }
    [HighlightedMember]
    public string? Location { get; set; }
    /// <summary>
    /// Non-nullable, so an unset row reports zero stock rather than no value.
    /// </summary>
    [HighlightedMember]
    public decimal StockQty { get; set; }
    [HighlightedMember]
    public string? Department { get; set; }
    [HighlightedMember]
    public List<NameDescriptionDto>? ItemClasses { get; set; }
    [HighlightedMember]
    public List<BrandDto>? Brands { get; set; }
    [HighlightedMember]
    public List<NameDescriptionDto>? Categories { get; set; }
    [HighlightedMember]
    public List<ItemQtyByLocationChannelDataSourceRow>? ChannelListings { get; set; }
}

/*
 * Carries one shipping order line as sent for saving: a required item id, an optional unit, cost,
 * price and quantities, plus notes, descriptions, brands, categories, tags and a tracking number.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ItemShipping.Save;

public class ItemShippingOrderItemSaveContract: BaseDto, ITargetNotes, ITargetOrderDescription, IBrandRelation, ICategoryRelation, IHaveOrderTags
{
    public long ItemId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public decimal? ItemCost { get; set; }
    public decimal? ItemPrice { get; set; }
    /// <summary>
    /// Quantities are nullable here, unlike the non-nullable ones on ItemShippingOrderItemDto.
    /// </summary>
    public decimal? OrderedQty { get; set; }
    public decimal? ShippingAvailableQty { get; set; }
    public decimal? ShippedQty { get; set; }
    public decimal? OrderedInGroup { get; set; }
    public PriceLevelType PriceLevelType { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
    /// <summary>
    /// Each line can hold child lines of this same type, so one saved line forms a tree of any
    /// depth.
    /// </summary>
    public IList<ItemShippingOrderItemSaveContract> ChildItems { get; set; }
    public string TrackingNumber { get; set; }
    public bool IsVendorDescriptionSet { get; set; }
}

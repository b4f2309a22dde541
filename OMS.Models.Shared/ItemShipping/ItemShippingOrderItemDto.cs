/*
 * Carries one line of an item shipping order: the item as a SellingItemModel, its unit, the
 * ordered, available and shipped quantities, cost and price with their totals, and the attached
 * notes, descriptions, brands, categories, tags and price level. GroupId, OrderedInGroup and
 * ParentId hold the grouping and parent links between lines.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Pricing;
using OMS.Models.Shared.Tags;
using OMS.Server.UnitOfMeasure.UomObjects;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Interfaces;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.ItemShipping;

public class ItemShippingOrderItemDto : BaseDto, IUomItemShippingOrderItem, ITargetNotes, ITargetOrderDescription, IBrandRelation, ICategoryRelation, IHaveOrderTags, IPriceLevelDisplay
{
    /// <summary>
    /// The item and unit ids are JsonIgnore'd, so JSON carries only the nested Item and
    /// UnitOfMeasure.
    /// </summary>
    [JsonIgnore]
    public long? ItemId { get; set; }
    public SellingItemModel Item { get; set; }

    public long? ItemShippingOrderId { get; set; }

    public long? PurchaseOrderItemId { get; set; }

    /// <summary>
    /// Quantities and costs are non-nullable decimals that read as zero when unset, while ItemPrice
    /// and TotalPrice can be null.
    /// </summary>
    public decimal OrderedQty { get; set; }

    public decimal ShippingAvailableQty { get; set; }

    public decimal ShippedQty { get; set; }

    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    public decimal ItemCost { get; set; }

    public decimal TotalCost { get; set; }

    public decimal? ItemPrice { get; set; }

    public decimal? TotalPrice { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }

    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
    public long? GroupId { get; set; }
    public decimal? OrderedInGroup { get; set; }
    public long? ParentId { get; set; }

    public PriceLevelType PriceLevelType { get; set; }

    public string PriceLevelName { get; set; }
    public string PriceLevelCode { get; set; }
    public string TrackingNumber { get; set; }
}

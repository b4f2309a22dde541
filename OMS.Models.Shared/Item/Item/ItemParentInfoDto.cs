/*
 * Carries the item settings a child item takes from its parent: department, unit of measure setup,
 * price levels, related items and linked vendors. Most settings come as a pair. A JSON-ignored
 * foreign key sits next to a serialized object or list for clients.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.ItemRelatedItem;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Item.VendorItem;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item;

public class ItemParentInfoDto : BaseDto
{
    /// <summary>
    /// Key kept out of JSON; clients read the Department object instead.
    /// </summary>
    [JsonIgnore]
    public long? DepartmentId { get; set; }

    public NameDto Department { get; set; }

    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    [JsonIgnore]
    public long? UnitOfMeasureSetId { get; set; }

    public UnitOfMeasureSetShortDto UnitOfMeasureSet { get; set; }

    [JsonIgnore]
    public long? UnitOfMeasureForPriceLevelId { get; set; }

    public UnitOfMeasureDto UnitOfMeasureForPriceLevel { get; set; }

    /// <summary>
    /// Unlike its neighbours, this key has no serialized object beside it, so its value never
    /// leaves the server in JSON.
    /// </summary>
    [JsonIgnore]
    public long? UnitOfMeasureDefaultMeasureSettingId { get; set; }

    [JsonIgnore]
    public long? UnitOfMeasureDisplayRateId { get; set; }

    public UnitOfMeasureDto UnitOfMeasureDisplayRate { get; set; }

    public IList<UnitOfMeasureSetMeasureDto> SetMeasures { get; set; }

    public IList<UnitOfMeasureSetMeasureItemCustomSettingDto> SetMeasureItemCustomSettings { get; set; }

    public IList<ItemPriceLevelDto> ItemPriceLevels { get; set; }

    public IList<ItemRelatedItemDto> RelatedItems { get; set; }

    public IList<LinkedItemVendorModel> LinkedVendorItems { get; set; }

    public bool IsRoundUpEnabled { get; set; }
}

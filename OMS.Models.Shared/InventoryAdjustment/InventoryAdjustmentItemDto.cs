/*
 * Describes an item offered for adjustment, with its stock, costs, prices, hierarchy position,
 * units of measure, default location and channels. It serves as an IUomInventoryAdjustmentItem and
 * IContainsDefaultLocation, exposing its Id also as ItemId. Channels is built from the
 * comma-separated strings by CheckChannels, which works the same way as in InventoryAdjustmentDto.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.InventoryAdjustment;

namespace OMS.Models.Shared.InventoryAdjustment;

public class InventoryAdjustmentItemDto : NameDto, IContainsDefaultLocation, IUomInventoryAdjustmentItem
{
    public decimal ItemCost { get; set; }

    public decimal SalesPrice { get; set; }

    public decimal TotalQtyInStock { get; set; }

    public decimal Qty { get; set; }

    public decimal? RuleQty { get; set; }

    public SyncAdjustmentQBType SyncAdjustmentQBType { get; set; }

    public decimal Allocated { get; set; }

    public ItemType Type { get; set; }

    public string Description { get; set; }

    public decimal LastItemCost { get; set; }

    public decimal OriginalAvarageItemCost { get; set; }

    public decimal OriginalValue { get; set; }

    public long? ParentId { get; set; }

    public int Level { get; set; }

    public long? RootId { get; set; }

    public string DisplayName { get; set; }

    public bool IsParent { get; set; }

    public long? UnitOfMeasureSetId { get; set; }

    public string SKUNumber { get; set; }

    /// <summary>
    /// Only the UnitOfMeasure object goes into JSON; this raw id stays out, as does
    /// InventoryUnitOfMeasureId.
    /// </summary>
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    [JsonIgnore]
    public long? InventoryUnitOfMeasureId { get; set; }

    public UnitOfMeasureDto InventoryUnitOfMeasure { get; set; }

    public InventoryLocationDto DefaultLocation { get; set; }

    [JsonIgnore]
    public string ChannelIds { get; set; }

    [JsonIgnore]
    public string ChannelNames { get; set; }

    public List<NameDto> Channels { get; set; }

    /// <summary>
    /// Channels ends up empty when either string is empty or their piece counts differ; otherwise
    /// ids and names pair by position, the first name for a repeated id wins, and the list is
    /// sorted by name.
    /// </summary>
    public void CheckChannels()
    {
        Channels = new List<NameDto>();
        if (string.IsNullOrEmpty(ChannelIds) || string.IsNullOrEmpty(ChannelNames))
        {
            Channels = new List<NameDto>();
            return;
        }
        var ids = ChannelIds.Split(',').Select(long.Parse).ToList();
        var names = ChannelNames.Split(',').ToList();
        if (ids.Count != names.Count && names.Count != ids.Count)
        {
            Channels = new List<NameDto>();
            return;
        }

        var uniqueChannels = new List<NameDto>(ids.Count);
        for (int i = 0; i < ids.Count; i++)
        {
            if (uniqueChannels.Count(x => x.Id == ids[i]) <= 0)
            {
                uniqueChannels.Add(new NameDto
                {
                    Id = ids[i],
                    Name = names[i]
                });
            }
        }

        Channels = uniqueChannels.OrderBy(x => x.Name).ToList();
    }

    /// <summary>
    /// Returns Name so the item shows by name wherever it is turned into text.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Alias of Id from NameDto: reading or writing ItemId reads or changes Id, and JsonIgnore
    /// keeps the same value from being written twice.
    /// </summary>
    [JsonIgnore] public long? ItemId { get => Id; set => Id = value; }
}

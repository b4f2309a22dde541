/*
 * Describes one inventory adjustment for reading and display, with item, account, creator,
 * location, unit, warehouse, count order and channel details alongside the quantities and costs.
 * Several raw ids and the comma-separated channel strings are kept out of JSON, while their
 * expanded objects are sent. CheckChannels must run after ChannelIds and ChannelNames are filled,
 * since it builds the Channels list from them.
 */
using System.Linq;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.InventoryAdjustment;

namespace OMS.Models.Shared.InventoryAdjustment;

public class InventoryAdjustmentDto : NumberDto, IUnitOfMeasured, IUomInventoryAdjustmentEx
{
    #region Properties

    public DateTime? Date { get; set; }

    public long? AccountId { get; set; }

    public long? ItemId { get; set; }

    public string  ItemName { get; set; }

    public string ItemDescription { get; set; }

    public decimal ItemCost { get; set; }

    public decimal? TotalQtyInStock { get; set; }

    public decimal QtyOnHand { get; set; }

    public decimal Allocated { get; set; }

    public decimal NewQty { get; set; }

    public decimal? QtyDifference { get; set; }

    public string Memo { get; set; }

    public string AccountName { get; set; }

    public long? CreatorId { get; set; }

    public decimal? UnitPerCase { get; set; }

    public decimal? NumberOfCases { get; set; }

    public string CreatorName { get; set; }

    public decimal OriginalAvarageItemCost { get; set; }

    public decimal OriginalValue { get; set; }

    public DateTime? ExpirationDate { get; set; }

    /// <summary>
    /// Kept out of Newtonsoft JSON so the client gets the CartonCBMRule object instead; the
    /// location, unit of measure, warehouse and adjustment type ids below follow the same pattern.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public long? CartonCBMRuleId { get; set; }

    public CartonCBMRuleDto CartonCBMRule { get; set; }

    [Newtonsoft.Json.JsonIgnore]
    public long? InventoryLocationId { get; set; }

    public InventoryLocationDto InventoryLocation { get; set; }

    [Newtonsoft.Json.JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    [Newtonsoft.Json.JsonIgnore]
    public long? WarehouseId { get; set; }

    public WarehouseDto Warehouse { get; set; }

    [Newtonsoft.Json.JsonIgnore]
    public long? InventoryCountOrderId { get; set; }

    [Newtonsoft.Json.JsonIgnore]
    public string InventoryCountOrderNumber { get; set; }

    public SyncAdjustmentQBType SyncAdjustmentQbType { get; set; }

    public NameDto InventoryCountOrder { get; set; }

    [Newtonsoft.Json.JsonIgnore]
    public string ChannelIds { get; set; }

    [Newtonsoft.Json.JsonIgnore]
    public string ChannelNames { get; set; }

    public List<NameDto> Channels { get; set; }

    public long? AddedById { get; set; }

    public string SKUNumber { get; set; }

    public BusinessObjectType AddedByType { get; set; }

    [Newtonsoft.Json.JsonIgnore]
    public long? InventoryAdjustmentTypeId { get; set; }

    public DynamicDictionaryItemDto InventoryAdjustmentType { get; set; }

    public IList<InventoryAdjustmentPackingItemDto> PackingItems { get; set; }

    public bool IsImport { get; set; }

    public int BatchIndex { get; set; }
    #endregion

    /// <summary>
    /// Pairs the comma-separated ids and names by position into Channels, keeping the first name
    /// for a repeated id and sorting by name. Example: ChannelIds "3,1,3" and ChannelNames "B,A,C"
    /// give {3,B} and {1,A}, returned as A then B.
    /// </summary>
    public void CheckChannels()
    {
        // Reset first so a repeated call never keeps channels from an earlier run.
        Channels = new List<NameDto>();
        if (string.IsNullOrEmpty(ChannelIds) || string.IsNullOrEmpty(ChannelNames))
        {
            Channels = new List<NameDto>();
            return;
        }
        // A piece that is not a whole number makes long.Parse throw out of this method.
        var ids = ChannelIds.Split(',').Select(long.Parse).ToList();
        var names = ChannelNames.Split(',').ToList();
        // When the two lists differ in length, pairing by position is impossible, so Channels
        // stays empty.
        if (ids.Count != names.Count && names.Count != ids.Count)
        {
            Channels = new List<NameDto>();
            return;
        }

        var uniqueChannels = new List<NameDto>(ids.Count);
        for (int i = 0; i < ids.Count; i++)
        {
            // Skips an id already added, so the first name seen for it wins.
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
}

/*
 * Carries one inventory adjustment as an IUomInventoryAdjustment: the item, quantities before and
 * after, case breakdown, cost figures, unit of measure, location, sync choice and who added it.
 * Two further groups tie the adjustment to packing items and to imported count requests with an
 * expiration date and carton rule.
 */
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.InventoryAdjustment;

namespace OMS.Models.Shared.InventoryAdjustment;

public class InventoryAdjustmentContract : IUomInventoryAdjustment
{
    public long? Id { get; set; }

    public DateTime? Date { get; set; }

    public long? AccountId { get; set; }

    public long? ItemId { get; set; }

    public decimal? TotalQtyInStock { get; set; }

    public decimal QtyOnHand { get; set; }

    public decimal? UnitPerCase { get; set; }

    public decimal? NumberOfCases { get; set; }

    public decimal Allocated { get; set; }

    public decimal NewQty { get; set; }

    public string Memo { get; set; }

    public long? CreatorId { get; set; }

    public decimal OriginalValue { get; set; }

    public decimal OriginalAvarageItemCost { get; set; }

    public long? UnitOfMeasureId { get; set; }
    public long? InventoryLocationId { get; set; }

    public IList<long> InventoryCountOrderItemIds { get; set; }

    public SyncAdjustmentQBType SyncAdjustmentQbType { get; set; }

    public long? AddedById { get; set; }

    public BusinessObjectType AddedByType { get; set; }

    #region packing linked functionality

    public IList<InventoryAdjustmentPackingItemDto> PackingItems { get; set; }

    #endregion

    #region import linked linked functionality
    /// <summary>
    /// Ids of the count requests an import ties to this adjustment; with no initializer the list is
    /// null unless set.
    /// </summary>
    public IList<long> InventoryCountRequestIds { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public long? CartonCbmRuleId { get; set; }

    #endregion
}

/*
 * Item-level landed cost row: an item, the order it belongs to, quantity and landed cost per
 * quantity, cost figures, unit of measure and source orders. Map must run after
 * LandedCostRelationIdsStr is filled to turn that comma list into LandedCostRelationIds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.LandedCost;

public class LandedCostItemInfoDto : IUnitOfMeasured
{
    public long ItemId { get; set; }

    public string ItemName { get; set; }

    public string ItemDescription { get; set; }

    public long? OrderId { get; set; }
    public string OrderNumber { get; set; }
    public BusinessObjectType OrderType { get; set; }
    public decimal Qty { get; set; }
    public decimal LandedCostPerQty { get; set; }

    /// <summary>
    /// Computed on each read, not stored: Qty 4 and LandedCostPerQty 2.5 give 10.
    /// </summary>
    public decimal LandedCost
    {
        get { return LandedCostPerQty * Qty; }
    }

    public decimal? Cost { get; set; }
    public decimal? COGS { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public long? OrderItemId { get; set; }
    public InventoryItemType OrderItemType { get; set; }
    /// <summary>
    /// Null when UnitOfMeasure is null.
    /// </summary>
    public string Uom => UnitOfMeasure?.Abbreviation;
    public string UsedByNumber { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public IList<NameDto> SourceOrders { get; set; }

    /// <summary>
    /// Kept out of JSON; only the parsed LandedCostRelationIds are serialized.
    /// </summary>
    [JsonIgnore]
    public string LandedCostRelationIdsStr { get; set; }

    public IList<long> LandedCostRelationIds { get; set; }

    /// <summary>
    /// Null or empty input gives an empty list, not null; "3,7" becomes [3, 7]. Any non-numeric
    /// part, including the empty one a trailing comma leaves, makes Convert.ToInt64 throw.
    /// </summary>
    public void Map()
    {
        if (string.IsNullOrEmpty(LandedCostRelationIdsStr))
        {
            LandedCostRelationIds = new List<long>();
            return;
        }

        LandedCostRelationIds = LandedCostRelationIdsStr.Split(',').Select(x => Convert.ToInt64(x)).ToList();
    }
}

/*
 * Holds the result of adding items to ship orders: how many were added, a message, the ship order
 * ids involved, and a summary per added item with its total quantity and unit of measure.
 */
using System.ComponentModel.DataAnnotations;

namespace OMS.Models.Shared.PickOrder;

public class AddNewShipOrderItemsResult
{
    public int ItemsAddedCount { get; set; }

    /// <summary>
    /// Computed from ItemsAddedCount on every read, so a count of zero or below gives false.
    /// </summary>
    public bool HasNewItems => ItemsAddedCount > 0;

    public string Message { get; set; }

    public IList<long> ShipOrderIds { get; set; } = new List<long>();
    public IList<AddedItemSummary> AddedItems { get; set; } = new List<AddedItemSummary>();
}

public class AddedItemSummary
{
    public string? ItemName { get; set; }

    public string? ItemSku { get; set; }

    public decimal TotalQty { get; set; }

    public string? UnitOfMeasure { get; set; }
}

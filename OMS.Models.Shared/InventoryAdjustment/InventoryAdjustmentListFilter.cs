/*
 * Filters the inventory adjustment list by number, date range, item, order, warehouse, scan
 * location, user, type and request ids, and builds a name for the result set.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.InventoryAdjustment;

public class InventoryAdjustmentListFilter : BaseFilter
{
    public string Number { get; set; }

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    public long? ItemId { get; set; }

    public string OrderNumber { get; set; }

    public long? WarehouseId { get; set; }

    public long? ScanLocationId { get; set; }

    public long? UserId { get; set; }

    public long? Type { get; set; }

    public IList<long> RequestIds { get; set; }

    /// <summary>
    /// A name for what the filter finds, e.g. "InventoryAdjustments_2024-01-01_2024-01-31", from
    /// the number and the date range that are set.
    /// </summary>
    public string ToReference()
    {
        var parts = new List<string> { "InventoryAdjustments" };
        // A null or whitespace-only number adds no part; otherwise it is added trimmed.
        if (!string.IsNullOrWhiteSpace(Number))
        {
            parts.Add(Number.Trim());
        }

        // Each bound adds its own part only when set, so with neither the name is just
        // InventoryAdjustments, and one bound alone yields a single date part.
        if (DateFrom.HasValue)
        {
            parts.Add(DateFrom.Value.ToString("yyyy-MM-dd"));
        }

        if (DateTo.HasValue)
        {
            parts.Add(DateTo.Value.ToString("yyyy-MM-dd"));
        }

        return string.Join("_", parts);
    }
}

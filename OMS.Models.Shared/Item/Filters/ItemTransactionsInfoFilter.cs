/*
 * Asks for transaction info per item and unit within one or more warehouses, a date range and an
 * optional excluded range, with a switch to group the results by warehouse.
 */
using OMS.Models.Shared.Item.Item;

namespace OMS.Models.Shared.Item.Filters;

public class ItemTransactionsInfoFilter
{
    public IList<ItemUomParamDto> Ids { get; set; }

    public long? WarehouseId { get; set; }
    public IList<long> WarehouseIds { get; set; }
    public bool GroupByWarehouse { get; set; }
    public DateTime? From { get; set; }
    public DateTime? To { get; set; }
    public DateTime? ExcludedDateFrom { get; set; }
    public DateTime? ExcludedDateTo { get; set; }
}

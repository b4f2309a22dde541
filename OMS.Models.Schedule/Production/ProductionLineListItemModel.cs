/*
 * Holds one row of the production line grid: request, scheduling and work order references, the
 * sale orders and customers behind it, item and unit data, quantities and warehouses. OrderNumbers
 * and CustomerNames are computed on each read from the SaleOrders and Customers lists. Item
 * receipts arrive as two parallel comma-separated strings that are kept out of JSON.
 * MapItemReceiptInfo must run after those strings are set, to build the serialized ItemReceipts
 * list.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Schedule.Production;

/// <summary>
/// Grid list item model
/// </summary>
public class ProductionLineListItemModel : BaseDto
{
    public long? RequestId { get; set; }
    public long? SchedulingId { get; set; }
    public string SchedulingNumber { get; set; }
    public string RequestNumber { get; set; }
    /// <summary>
    /// Joins sale order names with "; ", so SO1 and SO2 give "SO1; SO2". With a null or empty list
    /// it returns RequestNumber instead.
    /// </summary>
    public string OrderNumbers => SaleOrders is {Count: > 0} 
        ? string.Join("; ", SaleOrders.Select(x => x.Name))
        : RequestNumber;

    public long? WorkOrderId { get; set; }
    public string WorkOrderNumber { get; set; }
    public WorkOrderStatus WorkOrderStatus { get; set; }

    /// <summary>
    /// Starts empty so that OrderNumbers has a list to test; a null assigned later takes the
    /// fallback branch.
    /// </summary>
    public IList<NameDto> SaleOrders { get; set; } = new List<NameDto>();
    public IList<NameDto> Customers { get; set; } = new List<NameDto>();
    /// <summary>
    /// Follows the same pattern as OrderNumbers, but with no customers it returns an empty string.
    /// </summary>
    public string CustomerNames => Customers is {Count: > 0} 
        ? string.Join("; ", Customers.Select(x => x.Name))
        : String.Empty;
    public string CustomerPO { get; set; }
    public long ItemId { get; set; }
    public string ItemName { get; set; }
    public string Description { get; set; }
    public string SecondaryDescription { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public string UnitOfMeasure { get; set; }

    public decimal? Ordered { get; set; }
    public decimal ShippedQty { get; set; }
    public decimal? UnschedulingsQty { get; set; }
    public decimal? SchedulingsQty { get; set; }
    public decimal? ProductionQty { get; set; }
    public DateTime? ShippingDate { get; set; }
    public bool UnRead { get; set; }
    public IList<WorkOrderProductionFlowShortInfo> ProductionInfo { get; set; }
    public decimal InProduction { get; set; }
    public decimal ReadyToShip { get; set; }
    /// <summary>
    /// For received production scheduling: production request date; for in stock / all scheduling: order date
    /// </summary>
    public DateTime? DateRequested { get; set; }

    /// <summary>
    /// For received production scheduling: production request requested qty
    /// </summary>
    public decimal? RequestedQty { get; set; }
    /// <summary>
    /// For received production scheduling: production request requested unit of measure
    /// </summary>
    public string RequestedUnitOfMeasure { get; set; }
    public long? WarehouseId { get; set; }
    public string WarehouseName { get; set; }
    public long? ProductionWarehouseId { get; set; }
    public string ProductionWarehouseName { get; set; }
    public bool CreatedBySaleOrder { get; set; }
    /// <summary>
    /// Comma-separated receipt ids, matched by position with ItemReceiptNumbers and read only by
    /// MapItemReceiptInfo.
    /// </summary>
    [JsonIgnore]
    public string ItemReceiptIds { get; set; }
    [JsonIgnore]
    public string ItemReceiptNumbers { get; set; }
    public IList<NameDto> ItemReceipts { get; set; }
    public IList<WorkOrderStatisticDto> NeedToProduceList { get; set; }
    public IList<WorkOrderStatisticDto> AvailableList { get; set; }
    public IList<long> SaleOrderItemIds { get; set; } = new List<long>();

    /// <summary>
    /// Rebuilds ItemReceipts on each call, so repeat calls give the same result. If either string
    /// is null or empty, or the piece counts differ, the list stays empty.
    /// </summary>
    public void MapItemReceiptInfo()
    {
        ItemReceipts = new List<NameDto>();
        if (!String.IsNullOrEmpty(ItemReceiptIds) && !String.IsNullOrEmpty(ItemReceiptNumbers))
        {
            // Convert.ToInt64 throws a FormatException on a non-numeric or empty piece, as in
            // "1,,2".
            var itemReceiptIds = ItemReceiptIds.Split(',').Select(x => Convert.ToInt64(x)).ToList();
            var itemReceiptNumbers = ItemReceiptNumbers.Split(',').ToList();
            if (itemReceiptIds.Count == itemReceiptNumbers.Count)
            {
                // Pairs ids with numbers by index and keeps only the first entry for each id: ids
                // "5,7,5" with numbers "A,B,C" yield (5,A) and (7,B).
                for (var i = 0; i < itemReceiptIds.Count; i++)
                    if (ItemReceipts.All(x => x.Id != itemReceiptIds[i]))
                        ItemReceipts.Add(new NameDto { Id = itemReceiptIds[i], Name = itemReceiptNumbers[i], BusinessObjectType = BusinessObjectType.ItemReceipt});
            }
        }
    }
}

/*
 * Describes one job item in production, with its item, optional order, quantity, job status and
 * inventory availability.
 */
using OMS.Models.Schedule.Production.Enums;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Schedule.Production;

public class ProductionJobItemDto : NameDto
{
    public long JobItemId { get; set; }
    public string ItemName { get; set; }
    public long? OrderId { get; set; }
    public string OrderNumber { get; set; }
    public decimal Qty { get; set; }
    public ProductionJobItemStatus Status { get; set; }
    public InventoryAvailabilityType InventoryAvailability { get; set; }
}

/*
 * Grid row for production scheduling that adds a batch number, an unread flag and inventory
 * availability to SchedulingDtoBase.
 */
using OMS.Models.Schedule.Common.Base.Objects;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Schedule.Production;

/// <summary>
/// Grid list item model
/// </summary>
public class ProductionListItemDto : SchedulingDtoBase
{
    public string BatchNumber { get; set; }
    public bool UnRead { get; set; }
    public InventoryAvailabilityType InventoryAvailability { get; set; }
}

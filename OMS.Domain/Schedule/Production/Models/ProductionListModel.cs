/*
 * Extends the scheduling base with a batch number, an unread flag and inventory availability for a
 * production list row.
 */
using OMS.Domain.Models.Schedule.Common.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Schedule.Production.Models
{
    public class ProductionListModel : SchedulingModelBase
    {
        public string? BatchNumber { get; set; }
        public bool UnRead { get; set; }
        public InventoryAvailabilityType InventoryAvailability { get; set; }
    }
}

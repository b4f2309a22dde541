/*
 * Carries the data to save one work order ticket: assignee, station, name, position, quantity,
 * time estimate, status, printer and the ticket's task contracts.
 */
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.WorkOrder.Save
{
    public class SaveWorkOrderTicketContract
    {
        public long? Id { get; set; }

        public long? AssignedUserId { get; set; }

        public long? WorkOrderStationId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public int Order { get; set; }

        public decimal Qty { get; set; }

        /// <summary>
        /// EstimatedHours and EstimatedMinutes are separate nullable values, and this contract does
        /// not combine them.
        /// </summary>
        public int? EstimatedHours { get; set; }

        public long? EstimatedMinutes { get; set; }

        public WorkOrderTicketStatus WorkOrderTicketStatus { get; set; }

        public string PrinterName { get; set; }

        public IList<SaveWorkOrderTaskContract> Tasks { get; set; }
    }
}

/*
 * Adds a ticket's ordered, completed and remaining quantities to the minute figures and
 * percentages inherited from WorkOrderDurations.
 */
namespace OMS.Models.Shared.WorkOrder.Logs
{
    public class WorkOrderTicketProgressInfo : WorkOrderDurations
    {
        public decimal? Qty { get; set; }

        public decimal? CompletedQty { get; set; }

        public decimal? RemainingQty { get; set; }

        /// <summary>
        /// Copies Id, the three minute values and the three quantities into a new instance. The
        /// percentages need no copying because they are computed from the minutes.
        /// </summary>
        public WorkOrderTicketProgressInfo Clone()
        {
            return new WorkOrderTicketProgressInfo
            {
                Id = Id,
                EstimatedMinutes = EstimatedMinutes,
                LoggedMinutes = LoggedMinutes,
                RemainingMinutes = RemainingMinutes,
                Qty = Qty,
                CompletedQty = CompletedQty,
                RemainingQty = RemainingQty,
            };
        }
    }
}

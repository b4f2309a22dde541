/*
 * Reminder offset given as an amount of a time unit, with IsBefore choosing the direction.
 */
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.Notification
{
    public class ReminderOffsetDto
    {
        public decimal Amount { get; set; }
        public ReminderTimeUnit Unit { get; set; }
        public bool IsBefore { get; set; }
    }
}

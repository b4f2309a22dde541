/*
 * Call popup payload with the caller number, the matched name and optional customer figures.
 * Duration is preformatted text, and Timestamp is the only non-nullable value.
 */
using System;

namespace OMS.Models.Shared.Notification
{
    public class CallNotificationDto
    {
        public string Title { get; set; }

        public string MatchedDisplayName { get; set; }

        public string CallerNumber { get; set; }

        public string Duration { get; set; }

        public decimal? OpenBalance { get; set; }

        public int? OpenTasksCount { get; set; }

        public int? OrdersCount90d { get; set; }

        public string LastOrderSummary { get; set; }

        public string ContactEmail { get; set; }

        public DateTime Timestamp { get; set; }
    }
}

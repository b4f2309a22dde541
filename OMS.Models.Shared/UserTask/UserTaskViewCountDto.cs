using System;

namespace OMS.Models.Shared.UserTask
{
    /// <summary>
    /// Result DTO for task counts per saved view (FilterJson) for badge display.
    /// </summary>
    public class UserTaskViewCountDto
    {
        /// <summary>
        /// Count of tasks matching the saved view with this id.
        /// </summary>
        public Guid ViewId { get; set; }
        public int Count { get; set; }
    }
}

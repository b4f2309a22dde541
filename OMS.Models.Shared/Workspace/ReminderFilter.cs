/*
 * Filter for reminders by entity, statuses, types, an overdue-only flag and an all-users flag.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.Workspace
{
    public class ReminderFilter : BaseFilter
    {
        /// <summary>
        /// Both lists start empty, so a filter built in code holds no null lists unless one is
        /// assigned.
        /// </summary>
        public ReminderFilter()
        {
            Statuses = new List<UserTaskStatus>();
            Types = new List<UserTaskType>();
        }

        /// <summary>
        /// Newtonsoft skips UserId, so a JSON payload cannot set it; it is filled by code.
        /// </summary>
        [JsonIgnore]
        public long? UserId { get; set; }

        public long? EntityId { get; set; }

        public Guid? EntityUid { get; set; }

        public UserTaskEntityType EntityType { get; set; }

        public IList<UserTaskStatus> Statuses { get; set; }

        public IList<UserTaskType> Types { get; set; }

        public bool OnlyOverdue { get; set; }

        public bool ShowAllUsers { get; set; }
    }
}

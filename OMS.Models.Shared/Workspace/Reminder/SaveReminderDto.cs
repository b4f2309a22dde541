/*
 * Fields for saving a reminder: subject, description, assignee, customer, a required due date, a
 * related entity by type and numeric or Guid id, creator and a SkipNotify flag.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.UserTask;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Workspace.Reminder
{
    public class SaveReminderDto : BaseDto
    {
        public string Subject { get; set; }
        public string Description { get; set; }
        public long AssignedUserId { get; set; }
        public long? CustomerId { get; set; }
        public DateTime DueDate { get; set; }
        public long? EntityId { get; set; }
        public Guid? EntityUid { get; set; }
        public UserTaskEntityType EntityType { get; set; }
        public long? CreatedById { get; set; }
        public bool SkipNotify { get; set; }

        /// <summary>
        /// Optional id of another task; null when unset.
        /// </summary>
        public long? BasedOnTaskId { get; set; }
    }
}

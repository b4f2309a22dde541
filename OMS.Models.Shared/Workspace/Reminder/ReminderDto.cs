/*
 * Read view of a reminder task: type, subject, description, due date, overdue flag and status.
 * Assigned user, customer and creator appear as nested objects, and their raw ids are hidden from
 * JSON. EntityType, with either EntityId or EntityUid, identifies a related entity by numeric or
 * Guid id.
 */
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.User;
using Newtonsoft.Json;
using System;

namespace OMS.Models.Shared.Workspace.Reminder
{
    public class ReminderDto
    {
        public long Id { get; set; }
        public UserTaskType Type { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public DateTime? DueDate { get; set; }
        /// <summary>
        /// Stored as given; nothing here computes it from DueDate.
        /// </summary>
        public bool IsOverdue { get; set; }
        public UserTaskStatus Status { get; set; }
        [JsonIgnore]
        public long? AssignedToId { get; set; }
        public UserDto AssignedTo { get; set; }
        [JsonIgnore]
        public long? CustomerId { get; set; }
        public CustomerShortDto Customer { get; set; }
        [JsonIgnore]
        public long? CreatedById { get; set; }
        public UserDto CreatedBy { get; set; }
        public UserTaskEntityType EntityType { get; set; }
        public long? EntityId { get; set; }
        public Guid? EntityUid { get; set; }
        public long? WorkspaceId { get; set; }
    }
}

/*
 * List row for a project, extending NameDto with customer, phone, raw emails JSON, type name,
 * money figures, owner, reminder and task counts, snooze date and flags, notes count and current
 * status. StatusId is hidden through Newtonsoft's JsonIgnore, while TaskStatus and the nested
 * Status are serialized.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.UserTask;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Workspace.Project
{
    public class ProjectListDto : NameDto
    {
        public DateTime CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public long? CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Raw JSON text of emails; no Parse exists here, so it stays as received and is serialized
        /// as is.
        /// </summary>
        public string EmailsJson { get; set; }
        public string ProjectTypeName { get; set; }
        public decimal? Cost { get; set; }
        public decimal? Price { get; set; }
        public decimal? NetAmount { get; set; }
        public long UserId { get; set; }
        public string UserName { get; set; }
        public int PastDueRemindersCount { get; set; }
        public long WorkspaceId { get; set; }
        public int Age { get; set; }
        public string AssignedUsers { get; set; }
        public int AllTaskCount { get; set; }
        public int CompletedTaskCount { get; set; }
        public DateTime? PostponedUntilDate { get; set; }
        /// <summary>
        /// Stored as its own flag; nothing here derives it from PostponedUntilDate.
        /// </summary>
        public bool IsActivelySnoozed { get; set; }
        
        public bool Flag { get; set; }
        
        /// <summary>
        /// Nullable, so rows can leave the count unset rather than reporting zero.
        /// </summary>
        public int? NotesCount { get; set; }
        
        /// <summary>
        /// Used for corresponding Account/Collection task status counting
        /// </summary>
        [JsonIgnore]
        public long? StatusId { get; set; }
        
        /// <summary>
        /// Used for In-Process Collection/Account task status counting
        /// </summary>
        public UserTaskStatus TaskStatus { get; set; }

        /// <summary>
        /// Full status object, whereas StatusId holds only its key.
        /// </summary>
        public WorkspaceStatusListDto Status { get; set; }
    }
}

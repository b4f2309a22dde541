/*
 * Flat row for a project in a dashboard list, extending NameDto with customer, owning user, money
 * figures, reminder, activity and task counts, time spent and current workspace status. The
 * JsonIgnore on StatusId comes from System.Text.Json, unlike the Newtonsoft attribute in
 * ProjectListDto, so only that serializer skips it. TaskStatus and the nested Status are
 * serialized.
 */
using OMS.Models.Shared.Base;
using System;
using OMS.Models.Shared.Enums.UserTask;
using System.Text.Json.Serialization;

namespace OMS.Models.Shared.Workspace.Project
{
    public class ProjectDashboardListDto : NameDto
    {
        public DateTime CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public long? CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string ProjectTypeName { get; set; }
        public decimal? Cost { get; set; }
        public decimal? Price { get; set; }
        public decimal? NetAmount { get; set; }
        public long UserId { get; set; }
        public string UserName { get; set; }
        public int PastDueRemindersCount { get; set; }
        public int OpenRemindersCount { get; set; }
        public int ActivityCount { get; set; }
        public long WorkspaceId { get; set; }
        public int Age { get; set; }
        /// <summary>
        /// Assigned users arrive as a single string here, not as a list of ids.
        /// </summary>
        public string AssignedUsers { get; set; }
        public int AllTaskCount { get; set; }
        public int CompletedTaskCount { get; set; }
        public int OverdueTaskCount { get; set; }
        /// <summary>
        /// Nullable, so a project with no tracked time can carry null instead of zero.
        /// </summary>
        public double? TimeSpent { get; set; }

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

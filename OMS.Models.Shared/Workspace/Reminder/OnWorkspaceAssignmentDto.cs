/*
 * Bundles a reminder, its project and its workspace, each by id and name, together with a list of
 * user ids.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Reminder
{
    public class OnWorkspaceAssignmentDto
    {
        /// <summary>
        /// UserIds starts empty, so ids can be appended right after construction.
        /// </summary>
        public OnWorkspaceAssignmentDto()
        {
            UserIds = new List<long>();
        }

        public long ReminderId { get; set; }
        public string ReminderName { get; set; }
        public long ProjectId { get; set; }
        public string ProjectName { get; set; }
        public long WorkspaceId { get; set; }
        public string WorkspaceName { get; set; }
        public IList<long> UserIds { get; set; }
    }
}

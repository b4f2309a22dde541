using OMS.Models.Shared.Workspace;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask
{
    /// <summary>
    /// Model for Tasks List PDF report.
    /// Used for generating PDF exports of tasks with selectable columns.
    /// </summary>
    public class UserTasksPdfReportModel
    {
        /// <summary>
        /// Report title displayed in header (e.g., "My Tasks").
        /// </summary>
        public string Title { get; set; } = "My Tasks";
        
        /// <summary>
        /// Optional grouping mode name (for example \"Sales Reps\", \"None\").
        /// </summary>
        public string GroupByMode { get; set; }
        
        /// <summary>
        /// List of tasks to include in the report.
        /// </summary>
        public IList<UserTaskListItemDto> Tasks { get; set; } = new List<UserTaskListItemDto>();
        
        /// <summary>
        /// List of selected column keys for display (e.g., "name", "status", "dueDate").
        /// </summary>
        public IList<string> Columns { get; set; } = new List<string>();
    }
}

/*
 * A task template with name, description, optional assignee, a due offset split into nullable
 * days, hours and minutes, a flow value, a project status and a checklist.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Workspace;

namespace OMS.Models.Shared
{
    public class TaskCheckListItem
    {
        public System.Guid? Id { get; set; }
        public bool Completed { get; set; }
        public string Text { get; set; }
        public string TemplateItemId { get; set; }
    }

    public class TaskTemplate
    {
        /// <summary>
        /// Starts CheckList as an empty list, so items can be added at once.
        /// </summary>
        public TaskTemplate()
        {
            CheckList = new List<TaskCheckListItem>();
        }
        
        public string Name { get; set; }
        public string Description { get; set; }
        public long? AssignedUserId { get; set; }
        public int? DaysDue { get; set; }
        public int? HoursDue { get; set; }
        public int? MinutesDue { get; set; }
        public int? Flow { get; set; }
        public WorkspaceStatusListDto ProjectStatus { get; set; }
        public IList<TaskCheckListItem> CheckList { get; set; }
    }
}

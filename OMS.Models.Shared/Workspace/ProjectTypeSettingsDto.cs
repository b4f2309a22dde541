/*
 * Settings for one project type: task and reminder due periods and a list of task templates.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace
{
    public class ProjectTypeSettingsDto
    {
        /// <summary>
        /// Tasks starts as an empty list; note that Id is a string while ProjectTypeId is a long.
        /// </summary>
        public ProjectTypeSettingsDto()
        {
            Tasks = new List<TaskTemplate>();
        }

        public string Id { get; set; }

        public DuePeriodDto TaskDuePeriod { get; set; }

        public DuePeriodDto ReminderDuePeriod { get; set; }

        public long ProjectTypeId { get; set; }

        public IList<TaskTemplate> Tasks { get; set; }
    }
}

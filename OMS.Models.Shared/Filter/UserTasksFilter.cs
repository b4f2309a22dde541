/*
 * Name search for user tasks that can leave out the listed task entity types; that list is null by
 * default.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.Filter
{
    /// <summary>
    /// The user tasks filter.
    /// </summary>
    public class UserTasksFilter : NameFilter
    {
        public IList<UserTaskEntityType> ExcludeUserTaskEntityType { get; set; }
    }
}

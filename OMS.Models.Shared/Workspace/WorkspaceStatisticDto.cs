/*
 * Holds a user name, a time-spent total and its statistic items; Items stays null until assigned,
 * because the constructor does not set it.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace
{
    public class WorkspaceStatisticDto
    {
        public IList<WorkspaceStatisticItemDto> Items { get; set; }
        public double TimeSpent { get; set; }
        public string UserName { get; set; }

        public WorkspaceStatisticDto()
        {
        }
    }
}

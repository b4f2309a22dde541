/*
 * Groups a list of project statistic entries under one user name.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Project
{
    public class ProjectStatisticUserDto
    {
        public string User { get; set; }
        public IList<ProjectStatisticDto> Statistics { get; set; }
    }
}

/*
 * Holds one project id with its list of users, as produced by AssignedUsersToProjects.GetDto.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Project
{
    public class AssignedProjectUsersDto
    {
        public long ProjectId { get; set; }
        public IList<NameDto> Users { get; set; }
    }
}

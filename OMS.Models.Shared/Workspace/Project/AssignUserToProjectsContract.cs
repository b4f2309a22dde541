/*
 * Request payload pairing one user and one action with the project ids that the action applies to.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Project
{
    public class AssignUserToProjectsContract
    {
        public long UserId { get; set; }
        public ProjectUserActionType Action { get; set; }
        public IList<long> ProjectIds { get; set; }
    }
}

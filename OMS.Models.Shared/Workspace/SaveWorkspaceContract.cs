/*
 * Save request for a workspace: optional template and completed status ids, type, assigned users,
 * reminder visibility and document types.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Workspaces;

namespace OMS.Models.Shared.Workspace
{
    public class SaveWorkspaceContract : NameDto
    {
        /// <summary>
        /// Both lists start empty, so a save request carries no null lists unless a caller assigns
        /// null.
        /// </summary>
        public SaveWorkspaceContract()
        {
            AssignedUserIds = new List<long>();
            DocumentTypes = new List<BusinessObjectType>();
        }

        public long? TemplateId { get; set; }

        public long? CompletedStatusId { get; set; }

        public WorkspaceType Type { get; set; }

        public IList<long> AssignedUserIds { get; set; }

        public bool ViewAllReminders { get; set; }

        public IList<BusinessObjectType> DocumentTypes { get; set; }
    }
}

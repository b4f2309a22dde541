/*
 * Save request for a workspace status: category, color, index, type, default reminders and
 * document types. Neither list is initialized, so both stay null until set.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Workspaces;

namespace OMS.Models.Shared.Workspace
{
    public class SaveWorkspaceStatusContract : NameDto
    {
        public long WorkspaceCategoryId { get; set; }
        public string Color { get; set; }
        public int Index { get; set; }
        public WorkspaceStatusType Type { get; set; }
        public IList<string> DefaultReminders { get; set; }
        public IList<BusinessObjectType> DocumentTypes { get; set; }
    }
}

/*
 * A NameDto with a status color added.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Workspace
{
    public class WorkspaceStatusNameDto : NameDto
    {
        public string Color { get; set; }
    }
}

/*
 * Identifies a lead by its BaseUidDto key and carries only its company name.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Workspace.Lead
{
    public class LeadTaskLinkageDto : BaseUidDto
    {
        public string Company { get; set; }
    }
}

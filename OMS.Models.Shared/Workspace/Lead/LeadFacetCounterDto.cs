/*
 * A named facet, built on NameDto, with its LeadFacetCounterType and an integer count.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Workspace.Lead
{
    public class LeadFacetCounterDto : NameDto
    {
        public LeadFacetCounterType Type { get; set; }
        public int Count { get; set; }
    }
}

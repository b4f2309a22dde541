/*
 * Describes a request to close a project with a reason kind and free text. The single-argument
 * constructor presets the kind to Other.
 */
using OMS.Shared.Common.Helpers;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Workspace.Project
{
    public class CloseProjectDto
    {
        public CloseProjectDto()
        {
        }

        public CloseProjectDto(long projectId)
        {
            ProjectId = projectId;
            ReasonType = CloseProjectReasonType.Other;
        }

        public long ProjectId { get; set; }
        public CloseProjectReasonType ReasonType { get; set; }
        public string Reason { get; set; }

        /// <summary>
        /// FormattedReason returns Reason only for Other, and otherwise the name AttributeHelper
        /// gives the enum value.
        /// </summary>
        [JsonIgnore]
        public string FormattedReason => ReasonType == CloseProjectReasonType.Other
            ? Reason
            : AttributeHelper.GetName(ReasonType);
    }
}

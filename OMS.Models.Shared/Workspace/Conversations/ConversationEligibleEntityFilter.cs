/*
 * Search criteria for eligible entities, extending BaseFilter with a text term, an optional
 * workspace and optional entity types.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationEligibleEntityFilter : BaseFilter
    {
        public string SearchTerm { get; set; }
        public long? WorkspaceId { get; set; }
        public IList<BusinessObjectType> EntityTypes { get; set; }
    }
}

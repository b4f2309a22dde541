/*
 * Paging criteria for one conversation's messages, using sequence bounds, a search term and
 * deleted-message exclusion.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationMessageFilter : BaseFilter
    {
        public string ConversationId { get; set; }
        public long? BeforeSequence { get; set; }
        public long? AfterSequence { get; set; }
        public string SearchTerm { get; set; }
        public bool ExcludeDeleted { get; set; }
        /// <summary>
        /// A new instance starts with Ascending set to true.
        /// </summary>
        public bool Ascending { get; set; } = true;
    }
}

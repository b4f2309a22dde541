/*
 * Lookup keys for an email's linkages: its unique message id, conversation id and reference ids.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Outlook
{
    public class FindEmailLinkagesModel
    {
        public string UniqueMessageId { get; set; }
        public string ConversationId { get; set; }
        public IList<string> ReferenceIds { get; set; }
    }
}

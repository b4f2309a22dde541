/*
 * Groups a message's per-user receipts into read and not-read lists, along with the message id,
 * the sequence and an AudienceIsKnown flag.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationMessageReceiptsDto
    {
        /// <summary>
        /// Both receipt lists start empty rather than null.
        /// </summary>
        public ConversationMessageReceiptsDto()
        {
            ReadBy = new List<ConversationMessageReceiptDto>();
            NotReadBy = new List<ConversationMessageReceiptDto>();
        }

        public string MessageId { get; set; }
        public long Sequence { get; set; }
        public IList<ConversationMessageReceiptDto> ReadBy { get; set; }
        public IList<ConversationMessageReceiptDto> NotReadBy { get; set; }
        public bool AudienceIsKnown { get; set; }
    }
}

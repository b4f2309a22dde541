/*
 * Request shape pairing a record id with a reason enum value and a free-text message.
 */
using OMS.Shared.Common.Enums.PickOrder;

namespace OMS.Models.Shared.PickOrder
{
    public class MarkPickOrderItemAttentionNeededModel
    {
        public long Id { get; set; }
        public PickOrderItemAttentionNeededReason Reason { get; set; }
        public string Message { get; set; }
    }
}

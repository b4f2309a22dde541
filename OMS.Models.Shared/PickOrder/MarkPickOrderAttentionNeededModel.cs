/*
 * Request shape pairing a record id with a text message.
 */
namespace OMS.Models.Shared.PickOrder
{
    public class MarkPickOrderAttentionNeededModel
    {
        public long Id { get; set; }
        public string Message { get; set; }
    }
}

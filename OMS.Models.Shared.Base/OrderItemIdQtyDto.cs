/*
 * Quantity entry that also records an optional item id.
 */
namespace OMS.Models.Shared.Base
{
    public class OrderItemIdQtyDto : IdQtyDto
    {
        public long? ItemId { get; set; }
    }
}

/*
 * BaseDto with an optional item id and a description text.
 */
namespace OMS.Models.Shared.Base
{
    public class OrderItemIdDescriptionDto : BaseDto
    {
        public long? ItemId { get; set; }
        public string Description { get; set; }
    }
}

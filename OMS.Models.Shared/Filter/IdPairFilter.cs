/*
 * Pairs an optional line item id with an optional item id, with no base filter class.
 */
namespace OMS.Models.Shared.Filter
{
    public class IdPairFilter
    {
        public long? LineItemId { get; set; }
        public long? ItemId { get; set; }
    }
}

/*
 * Buckets for filtering the shipping schedule, each with a display text from a Name attribute.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule
{
    public enum ECommerceShippingScheduleBucket
    {
        [Name("All")]
        All,
        [Name("Unscheduled")]
        Unscheduled,
        [Name("Sent to Pick")]
        SentToPick,
        [Name("Shipped")]
        Shipped,
        [Name("Attention")]
        Attention,

        /// <summary>
        /// The explicit 5 and 6 continue the implicit 0 to 4 above, so inserting a member earlier
        /// would not shift these two values.
        /// </summary>
        [Name("Purchased")]
        Purchased = 5,
        [Name("Ready to Ship")]
        ReadyToShip = 6
    }
}

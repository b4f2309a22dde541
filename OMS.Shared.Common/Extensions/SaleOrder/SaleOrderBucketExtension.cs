/*
 * Maps a sale order bucket to its list tab. Estimates, None and Closed each get a specific tab,
 * and every other bucket falls to Open.
 */
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Shared.Common.Extensions.SaleOrder
{
    public static class SaleOrderBucketExtension
    {
        public static SaleOrderListTab GetListTab(this SaleOrderBucket bucket)
        {
            if (bucket == SaleOrderBucket.Estimates)
            {
                return SaleOrderListTab.Estimates;
            }

            if (bucket == SaleOrderBucket.None)
            {
                // A None bucket lands on DraftOrders, while GetRelatedBuckets lists NotStarted for
                // that tab, so the two maps are not inverses.
                return SaleOrderListTab.DraftOrders;
            }

            if (bucket == SaleOrderBucket.Closed)
            {
                return SaleOrderListTab.Closed;

            }

            return SaleOrderListTab.Open;

        }
    }
}

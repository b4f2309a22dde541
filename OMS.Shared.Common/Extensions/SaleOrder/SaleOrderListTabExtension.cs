/*
 * Expands a sale order list tab into the buckets it covers. The nullable overload checks for null
 * and then delegates to the plain one.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Shared.Common.Extensions.SaleOrder
{
    public static class SaleOrderListTabExtension
    {
        public static IList<SaleOrderBucket> GetRelatedBuckets(this SaleOrderListTab? listTab)
        {
            if (!listTab.HasValue)
            {
                // A missing tab yields an empty list, not every bucket.
                return new List<SaleOrderBucket>();
            }

            return listTab.Value.GetRelatedBuckets();
        }

        public static IList<SaleOrderBucket> GetRelatedBuckets(this SaleOrderListTab listTab)
        {
            // A new list is built on each call, so callers may change it. A tab value not matched
            // below also gets an empty list.
            var result = new List<SaleOrderBucket>();
            if (listTab == SaleOrderListTab.Estimates)
            {
                result.Add(SaleOrderBucket.Estimates);
            }
            else if (listTab == SaleOrderListTab.DraftOrders)
            {
                result.Add(SaleOrderBucket.NotStarted);
            }
            else if (listTab == SaleOrderListTab.Open)
            {
                result.Add(SaleOrderBucket.InProcess);
                result.Add(SaleOrderBucket.PendingPO);
                result.Add(SaleOrderBucket.ReadyToShip);
                result.Add(SaleOrderBucket.PartialShipped);
            }
            else if (listTab == SaleOrderListTab.Closed)
            {
                result.Add(SaleOrderBucket.Shipped);
                result.Add(SaleOrderBucket.Closed);
            }

            return result;
        }
    }
}

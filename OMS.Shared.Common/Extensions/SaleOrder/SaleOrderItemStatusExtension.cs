/*
 * Ranks and classifies sale order item statuses. The min and max helpers order by GetEnumOrder
 * rather than by the enum's numeric value, and the two predicates test fixed sets.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;

namespace OMS.Shared.Common.Extensions.SaleOrder
{
    using OMS.Shared.Common.Constants;

    public static class SaleOrderItemStatusExtension
    {
        public static SaleOrderItemStatus MinByOrder(this IEnumerable<SaleOrderItemStatus> statuses)
        {
            // Null or empty input returns None. Otherwise OrderBy enumerates the sequence again,
            // so a lazy source runs twice.
            if (statuses is null || !statuses.Any())
            {
                return SaleOrderItemStatus.None;
            }

            // OrderBy is stable, so among statuses with equal order the one that comes first in
            // the input wins.
            return statuses.OrderBy(x => x.GetEnumOrder()).FirstOrDefault();
        }

        public static SaleOrderItemStatus MaxByOrder(this IEnumerable<SaleOrderItemStatus> statuses)
        {
            if (statuses is null || !statuses.Any())
            {
                return SaleOrderItemStatus.None;
            }

            return statuses.OrderByDescending(x => x.GetEnumOrder()).FirstOrDefault();
        }

        public static bool IsNotProcessed(this SaleOrderItemStatus status)
        {
            var notProcessedStatuses = new[]
                {
                    SaleOrderItemStatus.NotReserved,
                    SaleOrderItemStatus.NotProcessed,
                    SaleOrderItemStatus.BackOrder,
                    SaleOrderItemStatus.OutOfStock,
                    SaleOrderItemStatus.CheckStock
                };

            return notProcessedStatuses.Contains(status);
        }

        public static bool IsNotShipped(this SaleOrderItemStatus status)
        {
            var statuses = new[]
                {
                    SaleOrderItemStatus.Shipped,
                    SaleOrderItemStatus.Cshipped,
                    SaleOrderItemStatus.Dshipped
                };

            // Anything outside the three shipped variants counts as not shipped, including None.
            return !statuses.Contains(status);
        }

    }
}

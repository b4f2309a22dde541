/*
 * Classifies sale order statuses into fixed sets: not processed, open, shipped, and allowed for
 * bulk deletion. The first three sets share no status, so a status that is in none of them returns
 * false from all three. Each nullable overload returns false for null and otherwise defers to the
 * non-nullable one.
 */
using System.Linq;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Shared.Common.Extensions.SaleOrder
{
    public static class SaleOrderStatusExtension
    {
        public static bool IsNotProcessed(this SaleOrderStatus status)
        {
            // These are seven pre-processing statuses, from Draft through CustomerApproved; the
            // bulk-deletion set below is a subset of them.
            var statuses = new[]
                {
                    SaleOrderStatus.Draft,
                    SaleOrderStatus.OpenQuotes,
                    SaleOrderStatus.CreditHold,
                    SaleOrderStatus.ReadyToProcess,
                    SaleOrderStatus.Request,
                    SaleOrderStatus.AcknowledgementPending,
                    SaleOrderStatus.CustomerApproved
                };

            return statuses.Contains(status);
        }

        public static bool IsNotProcessed(this SaleOrderStatus? status)
        {
            if (!status.HasValue)
            {
                return false;
            }

            return status.Value.IsNotProcessed();
        }

        public static bool IsOpen(this SaleOrderStatus status)
        {
            // ProcessedEstimate counts as open, alongside the in-progress and partly shipped
            // states.
            var statuses = new[]
                {
                    SaleOrderStatus.PendingPO,
                    SaleOrderStatus.InProcess,
                    SaleOrderStatus.ReadyToShip,
                    SaleOrderStatus.ProcessedEstimate,
                    SaleOrderStatus.PartialShipped,
                };

            return statuses.Contains(status);
        }

        public static bool IsShipped(this SaleOrderStatus status)
        {
            // Canceled is grouped with the finished states, so IsShipped is true for a canceled
            // order.
            var statuses = new[]
                {
                    SaleOrderStatus.Shipped,
                    SaleOrderStatus.Completed,
                    SaleOrderStatus.PickedUp,
                    SaleOrderStatus.Canceled
                };

            return statuses.Contains(status);
        }

        public static bool IsOpen(this SaleOrderStatus? status)
        {
            if (!status.HasValue)
            {
                return false;
            }

            return status.Value.IsOpen();
        }

        public static bool IsShipped(this SaleOrderStatus? status)
        {
            if (!status.HasValue)
            {
                return false;
            }

            return status.Value.IsShipped();
        }

        public static bool IsAllowedForBulkDeletion(this SaleOrderStatus status)
        {
            // Only four of the seven not-processed statuses are allowed; OpenQuotes,
            // AcknowledgementPending and CustomerApproved cannot be bulk deleted.
            var statuses = new[] {
                SaleOrderStatus.Request,
                SaleOrderStatus.Draft,
                SaleOrderStatus.CreditHold,
                SaleOrderStatus.ReadyToProcess
            };

            return statuses.Contains(status);
        }
    }
}

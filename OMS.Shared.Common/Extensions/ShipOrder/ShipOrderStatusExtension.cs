/*
 * Classifies ship order statuses into fixed sets for ready to ship, shipped and closed. The first
 * two also have nullable overloads that return false on null.
 */
using System;
using System.Linq;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Shared.Common.Extensions.ShipOrder
{
    public static class ShipOrderStatusExtension
    {
        public static bool IsReadyToShip(this ShipOrderStatus status)
        {
            // InTransit still counts as ready to ship.
            var statuses = new[]
            {
                ShipOrderStatus.ReadyToShip,
                ShipOrderStatus.InTransit
            };

            return statuses.Contains(status);
        }

        public static bool IsReadyToShip(this ShipOrderStatus? status)
        {
            if (!status.HasValue)
            {
                return false;
            }

            return IsReadyToShip(status.Value);
        }

        public static bool IsShipped(this ShipOrderStatus status)
        {
            var statuses = new[]
            {
                ShipOrderStatus.Shipped,
                ShipOrderStatus.PickedUp,
                ShipOrderStatus.Completed
            };

            return statuses.Contains(status);
        }

        /// <summary>
        /// Read by the ship order quick view: an order that is finished,
        /// voided or cancelled takes no more work.
        /// </summary>
        public static bool IsClosed(this ShipOrderStatus status)
        {
            // Completed is both shipped and closed. Shipped and PickedUp are shipped but not
            // closed, and Void and Canceled are closed but not shipped.
            var statuses = new[]
            {
                ShipOrderStatus.Completed,
                ShipOrderStatus.Void,
                ShipOrderStatus.Canceled
            };

            return statuses.Contains(status);
        }

        /// <summary>
        /// IsClosed has no nullable overload, so callers holding a nullable status must check
        /// HasValue themselves.
        /// </summary>
        public static bool IsShipped(this ShipOrderStatus? status)
        {
            if (!status.HasValue)
            {
                return false;
            }

            return IsShipped(status.Value);
        }
    }
}

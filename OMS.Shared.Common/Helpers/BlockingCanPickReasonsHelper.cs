/*
 * Builds the user-facing message that explains why a pick order cannot be created for a ship
 * order. After duplicate reasons are removed, a fixed heading block is written, then one bullet
 * line for each known reason. Bullets follow a fixed order, whatever order the reasons arrive in.
 * A null or empty list returns an empty string, so callers can treat that as "no message".
 */
using OMS.Shared.Common.Enums.ShipOrders;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace OMS.Shared.Common.Helpers
{
    public static class BlockingCanPickReasonsHelper
    {
        public static string GerErrorMessage(IList<ShipOrderCanPickBlockingReason> blockingReasons, string layawaySettingName)
        {
            if (blockingReasons == null || blockingReasons.Count == 0)
            {
                return string.Empty;
            }

            // The method works on a distinct copy and leaves the caller's list untouched.
            blockingReasons = blockingReasons.Distinct().ToList();

            var result = new StringBuilder();
            result.AppendLine("You can not create Pick order");
            // Each AppendLine(string.Empty) writes one blank line, giving two blank lines after
            // the title and one after "Please Note".
            result.AppendLine(string.Empty);
            result.AppendLine(string.Empty);

            result.AppendLine("Please Note");
            result.AppendLine(string.Empty);

            result.AppendLine("You can not create a pick order on an order that is:");
            if (blockingReasons.Contains(ShipOrderCanPickBlockingReason.ItemsInPendingPoOrPoInProcessStatuses))
            {
                result.AppendLine("- Pending PO / PO in Process");
            }
            if (blockingReasons.Contains(ShipOrderCanPickBlockingReason.ItemsInPendingToOrToInProcessStatuses))
            {
                result.AppendLine("- Pending TO / TO in Process");
            }
            if (blockingReasons.Contains(ShipOrderCanPickBlockingReason.ItemsInPendingProductionOrProductionScheduledStatuses))
            {
                result.AppendLine("- Pending Production / Production Scheduled");
            }
            if (blockingReasons.Contains(ShipOrderCanPickBlockingReason.NotReservedItems))
            {
                result.AppendLine("- Not Reserved / Backorder / Out of stock / Check stock");
            }
            if (blockingReasons.Contains(ShipOrderCanPickBlockingReason.PendingCarrier))
            {
                result.AppendLine("- Pending Carrier");
            }
            if (blockingReasons.Contains(ShipOrderCanPickBlockingReason.OrderAlreadyPicked))
            {
                result.AppendLine("- Order already Picked");
            }
            if (blockingReasons.Contains(ShipOrderCanPickBlockingReason.LayawayOrder))
            {
                // A null or empty setting name falls back to "Layaway"; with "Hold" the line reads
                // "- Order marked as Hold".
                if (string.IsNullOrEmpty(layawaySettingName))
                {
                    layawaySettingName = "Layaway";
                }
                result.AppendLine($"- Order marked as {layawaySettingName}");
            }
            if (blockingReasons.Contains(ShipOrderCanPickBlockingReason.OutOfStock))
            {
                result.AppendLine("- Out of stock");
            }

            // A reason without a matching check above adds no line, so the message can end at the
            // introductory sentence.
            return result.ToString();
        }
    }
}

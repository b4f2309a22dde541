/*
 * Translates between the customer and order hold-reason flag enums and turns order reasons into
 * log text. The pairs are HoldByAvailableCredit with OverCreditLimit, HoldByInvoiceDue with
 * PastDue, and ManualHold with ManualHold. Each method tests these three flags with HasFlag and
 * ignores any other bits.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;

using System.Collections.Generic;

namespace OMS.Shared.Common.Extensions
{
    public static class HoldOnReasonExtension
    {
        /// <summary>
        /// Mapped flags are OR-ed together, so several customer reasons become one combined order
        /// value; none set gives None.
        /// </summary>
        public static OrderHoldOnReason ParseToHoldOnReason(this CustomerHoldOnReason reason)
        {
            var result = OrderHoldOnReason.None;

            if (reason.HasFlag(CustomerHoldOnReason.HoldByAvailableCredit))
                result |= OrderHoldOnReason.OverCreditLimit;

            if (reason.HasFlag(CustomerHoldOnReason.HoldByInvoiceDue))
                result |= OrderHoldOnReason.PastDue;

            if (reason.HasFlag(CustomerHoldOnReason.ManualHold))
                result |= OrderHoldOnReason.ManualHold;

            return result;
        }

        /// <summary>
        /// One list entry per set flag, always in the order credit, invoice due, manual; no set
        /// flag gives an empty list.
        /// </summary>
        public static IList<CustomerHoldOnReason> ParseToCustomerHoldOnReasons(this OrderHoldOnReason reason)
        {
            var result = new List<CustomerHoldOnReason>();

            if (reason.HasFlag(OrderHoldOnReason.OverCreditLimit))
                result.Add(CustomerHoldOnReason.HoldByAvailableCredit);

            if (reason.HasFlag(OrderHoldOnReason.PastDue))
                result.Add(CustomerHoldOnReason.HoldByInvoiceDue);

            if (reason.HasFlag(OrderHoldOnReason.ManualHold))
                result.Add(CustomerHoldOnReason.ManualHold);

            return result;
        }

        /// <summary>
        /// The text order is fixed at Past Due, Over Credit limit, Manual Hold, joined by ", ";
        /// e.g. PastDue | ManualHold gives "Past Due, Manual Hold". No set flag gives an empty
        /// string.
        /// </summary>
        public static string FormLogMessagePart(this OrderHoldOnReason reasonType)
        {
            var calculatedReason = string.Empty;

            if (reasonType.HasFlag(OrderHoldOnReason.PastDue))
            {
                calculatedReason = "Past Due";
            }

            if (reasonType.HasFlag(OrderHoldOnReason.OverCreditLimit))
            {
                if (string.IsNullOrEmpty(calculatedReason))
                {
                    calculatedReason = "Over Credit limit";
                }
                else
                {
                    calculatedReason += ", Over Credit limit";
                }
            }

            if (reasonType.HasFlag(OrderHoldOnReason.ManualHold))
            {
                if (string.IsNullOrEmpty(calculatedReason))
                {
                    calculatedReason = "Manual Hold";
                }
                else
                {
                    calculatedReason += ", Manual Hold";
                }
            }

            return calculatedReason;
        }
    }
}

/*
 * Classifies refund types and supplies a default label for a refund's number when none is given.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Shared.Common.Helpers
{
    public static class CheckHelper
    {
        /// <summary>
        /// Returns true only for the six card-brand types; CreditCardCharge is not among them. The
        /// list is rebuilt on every call.
        /// </summary>
        public static bool IsCreditCardRefund(this RefundType type)
        {
            IList<RefundType> cardTypes = new List<RefundType>
            {
                RefundType.MasterCard,
                RefundType.Visa,
                RefundType.Diners,
                RefundType.Jcb,
                RefundType.Discover,
                RefundType.AmericanExpress
            };

            return cardTypes.Contains(type);
        }

        /// <summary>
        /// A non-empty number is returned unchanged. Otherwise the label depends on the type: null
        /// with Visa gives "Credit Card Refund", and any type without its own case gives "REFUND /
        /// NSF".
        /// </summary>
        public static string NormalizeNumber(string number, RefundType type)
        {
            if (!string.IsNullOrEmpty(number))
            {
                return number;
            }

            string normalized;
            switch (type)
            {
                case RefundType.Cash:
                    normalized = "Refund Cash";
                    break;
                case RefundType.Check:
                    normalized = "Check";
                    break;
                case RefundType.CreditCardCharge:
                    normalized = "Credit Card Charge";
                    break;
                case RefundType.AmericanExpress:
                case RefundType.Discover:
                case RefundType.MasterCard:
                case RefundType.Visa:
                case RefundType.Diners:
                case RefundType.Jcb:
                    normalized = "Credit Card Refund";
                    break;
                default:
                    normalized = "REFUND / NSF";
                    break;
            }

            return normalized;
        }

    }
}

/*
 * Carries the outcome of the shipping-lock override dialog: the decision, the reason and the
 * authorizing user's id.
 */
using OMS.ViewModels.Customer.AccountLock.Enums;

namespace OMS.ViewModels.Customer.AccountLock.Models
{
    public class ShippingLockOverrideResult
    {
        public bool Confirmed { get; set; }

        public ShippingOverrideDecision Decision { get; set; }

        public string? Reason { get; set; }

        public long? AuthorizingUserId { get; set; }
    }
}

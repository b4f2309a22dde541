/*
 * The outcome of an admin override on a held order: overall success and a message, lock-state
 * flags, and separate flags for whether the hold and the deposit were overridden or not permitted.
 */
namespace OMS.Models.Shared
{
    public class HoldedOrderAdminOverrideResult
    {
        public bool Success { get; set; }
        public bool AccountLockBlocked { get; set; }
        public bool ShippingStillLocked { get; set; }
        public string Message { get; set; }
        public bool HoldOverridden { get; set; }
        public bool DepositOverridden { get; set; }
        public bool DepositNotPermitted { get; set; }
        public bool HoldNotPermitted { get; set; }
    }
}

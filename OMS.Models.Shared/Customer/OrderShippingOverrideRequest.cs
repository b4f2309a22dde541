using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Customer
{
    /// <summary>
    /// A request to ship an order past the customer's account lock: which lock, who asks, whether
    /// the asker's own permission approves it, and why.
    /// </summary>
    public class OrderShippingOverrideRequest
    {
        public AccountLockOption AccountLockOption { get; set; }

        public long? CreatedByUserId { get; set; }

        public bool ManagerApproval { get; set; }

        public string OverrideReason { get; set; }
    }
}

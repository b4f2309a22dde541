/*
 * Carries a customer id, that customer's manual on-hold state and the reason for it.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer.Hold
{
    public class CustomerManualOnHoldInfo
    {
        public long CustomerId { get; set; }
        public bool OnHold { get; set; }
        public string Reason { get; set; }
    }
}

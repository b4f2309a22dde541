namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    /// <summary>
    /// Request to override the shipping gate for one ship order.
    /// </summary>
    public class ShippingOverrideRequest
    {
        public long CustomerId { get; set; }

        public long ShipOrderId { get; set; }

        public string Reason { get; set; }

        // True when the client is saving an override for the payment gate only.
        public bool PaymentOnly { get; set; }

        /// <summary>
        /// AuthorizingUserId, AdminLogin and AdminPassword carry an authorization by another user.
        /// </summary>
        public long? AuthorizingUserId { get; set; }

        public string AdminLogin { get; set; }

        public string AdminPassword { get; set; }
    }
}

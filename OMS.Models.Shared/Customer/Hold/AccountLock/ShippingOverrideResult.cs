/*
 * Outcome of a shipping override: a success flag, a separate no-permission flag, a message and a
 * notification warning.
 */
namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    public class ShippingOverrideResult
    {
        public bool Success { get; set; }

        public bool NoPermission { get; set; }

        public string Message { get; set; }

        public string NotificationWarning { get; set; }
    }
}

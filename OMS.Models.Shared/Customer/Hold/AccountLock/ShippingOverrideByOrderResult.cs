namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    /// <summary>
    /// The answer to an account-lock shipping override of an order: whether it went through and
    /// what it allows (save only, ship) or that the order stays blocked.
    /// </summary>
    public class ShippingOverrideByOrderResult
    {
        public bool Success { get; set; }

        /// <summary>
        /// 1 save, 2 ship, 3 blocked; 0 when nothing was decided.
        /// </summary>
        public int Decision { get; set; }

        public string Message { get; set; }
    }
}

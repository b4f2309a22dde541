namespace OMS.Domain.Models.Payment
{
    /// <summary>
    /// A PayPal payment request of an order: whether the buyer approved it and whether it is to be
    /// authorized only (read by the point-of-sale screen, not declared in the first commit).
    /// </summary>
    public class PayPalRequestModel
    {
        public bool Approved { get; set; }

        public bool Authorize { get; set; }
    }
}

namespace OMS.Domain.Models.Payment
{
    /// <summary>
    /// A PayPal payment request of an order: whether the buyer approved it and whether it is to be
    /// authorized only.
    /// </summary>
    public class PayPalRequestModel
    {
        public bool Approved { get; set; }

        public bool Authorize { get; set; }
    }
}

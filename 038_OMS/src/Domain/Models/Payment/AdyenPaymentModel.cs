namespace OMS.Domain.Models.Payment
{
    /// <summary>
    /// An Adyen payment being taken for an order: the shopper reference it is taken for (read by
    /// the point-of-sale screen, not declared in the first commit).
    /// </summary>
    public class AdyenPaymentModel
    {
        public string ShopperReference { get; set; }
    }
}

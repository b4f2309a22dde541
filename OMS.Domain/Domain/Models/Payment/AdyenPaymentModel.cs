namespace OMS.Domain.Models.Payment
{
    /// <summary>
    /// An Adyen payment being taken for an order: the shopper reference it is taken for.
    /// </summary>
    public class AdyenPaymentModel
    {
        public string ShopperReference { get; set; }
    }
}

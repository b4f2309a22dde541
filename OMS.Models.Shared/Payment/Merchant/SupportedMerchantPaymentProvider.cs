namespace OMS.Models.Shared.Payment.Merchant
{
    /// <summary>
    /// Merchant provider a card's readiness is queried against (read by the point-of-sale customer dialog).
    /// </summary>
    public enum SupportedMerchantPaymentProvider
    {
        Square = 1,
    }
}

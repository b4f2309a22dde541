namespace OMS.Models.Shared.Customer;

/// <summary>
/// The customer's balance as the point of sale may use it.
/// </summary>
public class CustomerBalanceForPosModel
{
    /// <summary>
    /// The balance the customer may take in payment.
    /// </summary>
    public decimal Total { get; set; }

    /// <summary>
    /// Whether the balance may be paid out only through a gift card payment.
    /// </summary>
    public bool IsOnlyGiftCardPaymentRequired { get; set; }
}

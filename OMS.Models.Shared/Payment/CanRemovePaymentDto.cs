/*
 * Carries three flags about a payment that bear on whether it can be removed.
 */
namespace OMS.Models.Shared.Payment;

public class CanRemovePaymentDto
{
    public bool IsOpenBalancePayment { get; set; }

    public bool IsUsedByDeposit { get; set; }

    public bool HasMerchantPayment { get; set; }
}

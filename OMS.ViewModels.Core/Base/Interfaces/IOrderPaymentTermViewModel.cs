/*
 * Read-only deposit and shipping figures of an order's payment terms: an amount, a paid amount and
 * a due amount for each; the deposit percent, amount and due are nullable.
 */
namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface IOrderPaymentTermViewModel
    {
        decimal? DepositPaymentTermPercent { get; }
        decimal? DepositAmount { get; }
        decimal ShippingAmount { get; }
        decimal DepositPaidAmount { get; }
        decimal ShippingPaidAmount { get; }
        decimal? DepositAmountDue { get; }
        decimal ShippingDue { get; }
    }
}

/*
 * Captures one order line's quantity, rate, discount and amount as plain values, along with its id
 * and key.
 */
namespace OMS.ViewModels.SaleOrder.ContractLock.Models;

public class ContractLockLineSnapshot
{
    public long? Id { get; set; }

    public string? Key { get; set; }

    public int LineNumber { get; set; }

    public string? ItemCode { get; set; }

    public decimal Ordered { get; set; }

    public decimal Rate { get; set; }

    public decimal DiscountAmount { get; set; }

    public decimal Amount { get; set; }
}

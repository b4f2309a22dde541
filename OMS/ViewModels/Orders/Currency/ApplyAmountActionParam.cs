/*
 * Pairs a line's unique number with an amount, which may be null, for the ApplyAmount action.
 */
using System;

namespace OMS.ViewModels.Orders.Currency;

public class ApplyAmountActionParam
{
    public ApplyAmountActionParam()
    {
    }

    public ApplyAmountActionParam(Guid uniqueNumber, decimal? amount)
    {
        UniqueNumber = uniqueNumber;
        Amount = amount;
    }

    public Guid UniqueNumber { get; set; }

    public decimal? Amount { get; set; }
}

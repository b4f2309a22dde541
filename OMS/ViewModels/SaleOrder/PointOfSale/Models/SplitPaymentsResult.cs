using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Models;

/// <summary>
/// The payments a return is split into, one line per payment method.
/// </summary>
public class SplitPaymentsResult
{
    public List<SplitPaymentResult> Results { get; set; } = new();
}

/// <summary>
/// One payment of a split return; a Refund line has already been paid back.
/// </summary>
public class SplitPaymentResult
{
    public PaymentMethodType Method { get; set; }

    public decimal Amount { get; set; }

    public long? GiftCardId { get; set; }

    public bool Refund { get; set; }
}

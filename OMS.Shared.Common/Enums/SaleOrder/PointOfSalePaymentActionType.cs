namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// An action the point-of-sale payment panel offers with a payment.
    /// </summary>
    public enum PointOfSalePaymentActionType
    {
        ImmediatelyProcessedOrderWithSeal = 0,
    }
}

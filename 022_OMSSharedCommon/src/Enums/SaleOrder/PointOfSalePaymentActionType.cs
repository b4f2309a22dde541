namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// An action the point-of-sale payment panel offers with a payment (read by the
    /// point-of-sale screen, not declared in the first commit).
    /// </summary>
    public enum PointOfSalePaymentActionType
    {
        ImmediatelyProcessedOrderWithSeal = 0,
    }
}

namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// How the point of sale pays back a returned order.
    /// </summary>
    public enum SaleOrderReturnType
    {
        NoReturn = 0,
        ManagerCreditCard = 1,
        ManagerCash = 2,
        SplitReturn = 3,
    }
}

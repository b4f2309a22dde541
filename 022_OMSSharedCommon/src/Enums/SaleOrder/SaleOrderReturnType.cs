namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// How the point of sale pays back a returned order (read by the point-of-sale screen, not
    /// declared in the first commit).
    /// </summary>
    public enum SaleOrderReturnType
    {
        NoReturn = 0,
        ManagerCreditCard = 1,
        ManagerCash = 2,
        SplitReturn = 3,
    }
}

namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// What was done to an order cart, as recorded in its activity log (read by the point-of-sale
    /// screen, not declared in the first commit).
    /// </summary>
    public enum LogActivityActionType
    {
        Clean = 0,
    }
}

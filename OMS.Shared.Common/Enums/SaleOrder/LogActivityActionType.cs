namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// What was done to an order cart, as recorded in its activity log.
    /// </summary>
    public enum LogActivityActionType
    {
        Clean = 0,
    }
}

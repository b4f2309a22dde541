namespace OMS.Models.Shared.Settings.FormBuilder.SimpleTypes
{
    /// <summary>
    /// Kind of order whose form builder components are asked for.
    /// </summary>
    public enum OrderType
    {
        RetailOrder,
    }
}

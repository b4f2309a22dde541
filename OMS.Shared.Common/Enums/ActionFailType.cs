namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Reasons the server gives for refusing an order action. The names are the error keys of a
    /// RequestException (RequestException.HasError(nameof(...))).
    /// </summary>
    public enum ActionFailType
    {
        InvoiceStatusConflict = 0,
        CustomerPoRequired = 1
    }
}

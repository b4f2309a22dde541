namespace OMS.Models.Shared.Customer
{
    /// <summary>
    /// Outcome of a server-side save check (read by the quick-add customer wizard).
    /// </summary>
    public enum CheckResult
    {
        Success,
        Error
    }
}

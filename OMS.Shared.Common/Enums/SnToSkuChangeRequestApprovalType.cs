namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// How the company handles requests to change a serial-numbered item into a SKU: no restriction,
    /// not allowed in the system, or not requestable.
    /// </summary>
    public enum SnToSkuChangeRequestApprovalType
    {
        None = 0,
        SystemNotAllowed = 1,
        NotRequestable = 2
    }
}

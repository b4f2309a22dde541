namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// The kind of document a print preference is asked for (read by the container load tracking
    /// quick view).
    /// </summary>
    public enum PrintType
    {
        ClOrder
    }
}

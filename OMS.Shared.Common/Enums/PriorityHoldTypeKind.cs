namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Whose hold rules come first when an order could be held for several reasons.
    /// </summary>
    public enum PriorityHoldTypeKind
    {
        /// <summary>
        /// No priority set; treated like Vendor.
        /// </summary>
        None,
        Vendor
    }
}

namespace OMS.Shared.Common.Models.Address
{
    /// <summary>
    /// Where an order address was taken from.
    /// </summary>
    public enum AddressSourceType
    {
        /// <summary>
        /// A billing address (the vendor's, or one of its contact cards).
        /// </summary>
        BillingAddress,

        /// <summary>
        /// The address of a site (warehouse) of the company.
        /// </summary>
        SiteAddress
    }
}

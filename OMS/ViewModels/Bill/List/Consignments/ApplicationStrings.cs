namespace OMS.ViewModels.Bill.List.Consignments
{
    /// <summary>
    /// Messages shown by the vendor consignment list when closing consignments fails.
    /// </summary>
    internal static class ApplicationStrings
    {
        public const string Several_VendorConsignments_Cannot_Closed_ErrorMessage = "The vendor consignments cannot be closed.";

        public const string VendorConsignment_Not_Closed_ErrorMessage = "The vendor consignment was not closed.";
    }
}

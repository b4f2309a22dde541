/*
 * Carries an optional vendor identifier and item name for navigating to a vendor.
 */
namespace OMS.Domain.Navigation.Vendor
{
    public class ShowVendorModel
    {
        public long? Id { get; set; }
        public string? ItemName { get; set; }
    }
}

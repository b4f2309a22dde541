/*
 * Vendor edit screen tabs with explicit values from zero to six.
 */
namespace OMS.ViewModels.Vendor;

public enum VendorEditTabs
{
    Vendor = 0,
    ContactCard = 1,
    ContactGroup = 2,
    Items = 3,
    PriceSettings = 4,
    EmailSettings = 5,
    OrderNumberSettings = 6
}

/*
 * Vendor edit screen tabs, numbered implicitly from 0 in declaration order.
 */
namespace OMS.ViewModels.Vendor
{
    public enum VendorEditTabs
    {
        Vendor,
        ContactCard,
        ContactGroup,
        Items,
        PriceSettings,
        EmailSettings,
        OrderNumberSettings
    }
}

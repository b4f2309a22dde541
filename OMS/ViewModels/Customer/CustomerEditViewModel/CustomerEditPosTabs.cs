/*
 * Customer edit tabs for the POS layout, implicitly numbered 0 through 6.
 */
namespace OMS.ViewModels.Customer.CustomerEditViewModel
{
    public enum CustomerEditPosTabs
    {
        CustomerInfo,
        SalesHistory,
        PopularItems,
        PaymentSettings,
        AddressInfo,
        PricingSettings,
        Notes
    }
}

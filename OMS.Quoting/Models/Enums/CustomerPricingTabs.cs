/*
 * Two tabs: ManageVendors is 0 and SelectVendors is 1.
 */
namespace OMS.Quoting.Models.Enums;

public enum CustomerPricingTabs
{
    ManageVendors,
    SelectVendors
}

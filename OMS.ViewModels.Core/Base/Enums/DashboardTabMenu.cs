/*
 * Sales through ECommerce are 0 to 8 by declaration order; None is 9 and Accounting 15, so no
 * member has 10 to 14.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum DashboardTabMenu
    {
        Sales,
        PurchasingAndReceiving,
        Shipping,
        AccountReceivable,
        PosSales,
        SalesByRep,
        Onboarding,
        Quickbooks,
        ECommerce,

        None = 9,
        Accounting = 15
    }
}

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
        Pos = 10,
        PosDashboard = 11,
        SalesReps = 12,
        SalesRepsRevenue = 13,
        SalesRepTab = 14,
        Accounting = 15
    }
}

/*
 * Tabs of the CRM inventory overview, numbered 0 to 3 in declaration order.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum CrmInventoryOverviewTabMenu
    {
        Items,
        Offers,
        Opportunities,
        SavedCatalogs
    }
}

/*
 * Two values, BrandsOverview 0 and LeadsCenter 1, set by declaration order.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum CrmTabMenu
    {
        BrandsOverview,
        LeadsCenter,
    }
}

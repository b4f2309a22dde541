/*
 * Items and Email are 0 and 1; Inventory is pinned to 2.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum CrmInventoryOverviewCreateOfferTabMenu
    {
        Items,
        Email,
        Inventory = 2,
    }
}

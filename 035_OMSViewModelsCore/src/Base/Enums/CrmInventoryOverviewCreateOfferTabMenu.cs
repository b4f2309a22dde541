namespace OMS.ViewModels.Core.Base.Enums
{
    public enum CrmInventoryOverviewCreateOfferTabMenu
    {
        Items,
        Email,
        // Read by the code, not declared in the first commit: values continue after the highest.
        Inventory = 2,
    }
}

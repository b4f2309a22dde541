/*
 * Save choice: none, the sheet only, or the sheet plus regular price A.
 */
namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models
{
    public enum SavePriceChangesChoice
    {
        None,
        SheetOnly,
        SheetAndRegularPriceA,
    }
}

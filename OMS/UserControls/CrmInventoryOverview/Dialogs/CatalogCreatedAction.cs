/*
 * Follow-up after catalog creation: nothing, open the catalog, or view it in a list.
 */
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    public enum CatalogCreatedAction
    {
        None,
        OpenCatalog,
        ViewInList
    }
}

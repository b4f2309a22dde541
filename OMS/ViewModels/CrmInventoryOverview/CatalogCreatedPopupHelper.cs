/*
 * Shows the "Catalog created" dialog with the catalog's name, item count, brand and headline, then
 * acts on the button chosen. The input model and, for either action, the new catalog id are
 * written to a ViewParams instance resolved from the container. A result other than the two
 * handled actions leaves navigation untouched.
 */
using System.Threading.Tasks;
using MireDex.Common.IoC;
using MireDex.Client.Utils;
using OMS.Navigation;
using OMS.UserControls.CrmInventoryOverview;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

namespace OMS.ViewModels.CrmInventoryOverview;

// Shared "Catalog created" popup helper.
public static class CatalogCreatedPopupHelper
{
    // Shows the CatalogCreatedWindow dialog and dispatches the chosen action to
    // navigate to the new catalog (either in an MDI window or in the saved-catalogs list).
    public static async Task Show(
        NavigationManager navigationManager,
        NavigationExplorer navigationExplorer,
        long newCatalogId,
        string catalogName,
        int itemCount,
        string brandDisplay,
        string headline = "Catalog created successfully")
    {
        var popupParams = IocContainerProvider.Instance.Resolve<ViewParams>();
        popupParams["InputModel"] = new CatalogCreatedInput
        {
            CatalogName   = catalogName,
            ItemCount     = itemCount,
            BrandDisplay  = brandDisplay,
            Headline      = headline
        };

        // The dialog is shown without a parent or title. Its result is the chosen
        // CatalogCreatedAction.
        var action = await new DialogControl<CatalogCreatedAction>(typeof(CatalogCreatedWindow))
            .ShowDialog<object>(null, null, null, false, false, null);

        switch (action)
        {
            case CatalogCreatedAction.OpenCatalog:
                // The id is stored before navigating so the opened window can read it.
                popupParams["Id"] = newCatalogId;
                // An empty or whitespace catalog name gives the title "Saved Catalog". A name such
                // as "Spring" gives "Catalog: Spring".
                navigationManager.ShowMdi<SavedCatalogDetailWindow>(
                    string.IsNullOrWhiteSpace(catalogName) ? "Saved Catalog" : $"Catalog: {catalogName}");
                break;

            case CatalogCreatedAction.ViewInList:
                popupParams["Id"] = newCatalogId;
                navigationExplorer.ShowSavedCatalogs();
                break;
        }
    }
}

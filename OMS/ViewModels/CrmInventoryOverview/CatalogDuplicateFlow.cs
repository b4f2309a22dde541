using OMS.Client.Data;
using OMS.Navigation;
using OMS.UserControls.CrmInventoryOverview;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using System.Threading.Tasks;
using MireDex.Client.Utils;

namespace OMS.ViewModels.CrmInventoryOverview;

// Shared "Duplicate as New Catalog" flow used by both the Offer Catalog list and
// the Saved Catalog detail window. Opens the Duplicate window pre-filled from
// the source, collects the new catalog's id/name/notes, sets the new catalog's
// id on the caller's ViewParams under "Uuid", then fires the catalog-created popup.
public static class CatalogDuplicateFlow
{
    public static async Task Run(
        NavigationManager navigationManager,
        NavigationExplorer navigationExplorer,
        ViewParams viewParams,
        long sourceId,
        string sourceName,
        int itemCount,
        string brandDisplay,
        string sourceNotes)
    {
        var durationInput = new DuplicateOfferCatalogInput
        {
            SourceCatalogId = sourceId,
            OriginalName = sourceName,
            ItemCount = itemCount,
            BrandDisplay = brandDisplay,
            OriginalNotes = sourceNotes
        };

        // The dialog reads its input from the shared ViewParams, as the catalog-created popup does.
        viewParams["InputModel"] = durationInput;

        // A cancelled dialog can return null, and the null check below covers that.
        DuplicateOfferCatalogResult result = await new DialogControl<DuplicateOfferCatalogResult>(typeof(DuplicateOfferCatalogWindow))
        .ShowDialog<object>(null, "Duplicate as New Catalog", null, false, false, null);

        // Continues only when the new catalog has a positive id and a non-zero source id;
        // otherwise nothing happens.
        if (result?.NewCatalogId > 0 && sourceId != 0)
        {
            // Set before the popup so any window opened from it reads this value from the caller's
            // params.
            viewParams["Uuid"] = result.NewCatalogId;
            
            // The item count and brand come from the source, since a duplicate has the same items.
            await CatalogCreatedPopupHelper.Show(
                navigationManager,
                navigationExplorer,
                result.NewCatalogId.Value,
                result.NewName,
                itemCount,
                brandDisplay);
        }
    }
}

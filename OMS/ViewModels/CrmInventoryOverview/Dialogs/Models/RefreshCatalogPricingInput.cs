namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

/// <summary>
/// Inputs for the Refresh Catalog Pricing confirmation dialog:
/// carries the diff comparison objects.
/// </summary>
public class RefreshCatalogPricingInput
{
    /// <summary>
    /// Defaults to an empty list, unlike UpdateItemMasterInput.Comparisons, which is left null.
    /// </summary>
    public IList<OMS.UserControls.CrmInventoryOverview.Dialogs.RefreshLineComparison> Comparisons { get; set; }
                                                                                      = new List<OMS.UserControls.CrmInventoryOverview.Dialogs.RefreshLineComparison>();
}

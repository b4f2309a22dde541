using OMS.UserControls.CrmInventoryOverview.Dialogs;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

/// <summary>
/// Inputs to the Update Item Master confirmation dialog:
/// the per-item comparisons used to derive the changes.
/// </summary>
public class UpdateItemMasterInput
{
    /// <summary>
    /// Not defaulted, so callers must assign Comparisons before the dialog reads it.
    /// </summary>
    public IList<RefreshLineComparison> Comparisons { get; set; }
}

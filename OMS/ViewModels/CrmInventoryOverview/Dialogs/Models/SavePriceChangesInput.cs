namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

// Input for the dialog that previews candidate price
// changes before the user confirms.
public class SavePriceChangesInput
{
    // Title fragment for the confirmation dialog — the
    // caller-supplied target name.
    public string TargetName { get; set; } = "offer sheet";

    /// <summary>
    /// Defaults to empty, so a dialog built without changes lists no rows; TargetName falls back to
    /// "offer sheet".
    /// </summary>
    public IReadOnlyList<PendingPriceChangeRowModel> Changes { get; set; }
                                                            = new List<PendingPriceChangeRowModel>();
}

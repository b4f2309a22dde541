namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

// One row per item with a pending price change.
public class PendingPriceChangeRowModel
{
    public long? ItemId { get; set; }
    public string ItemNumber { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// Prices are nullable, so a row can show a missing current or new price.
    /// </summary>
    public decimal? CurrentPrice { get; set; }
    public decimal? NewPrice { get; set; }
}

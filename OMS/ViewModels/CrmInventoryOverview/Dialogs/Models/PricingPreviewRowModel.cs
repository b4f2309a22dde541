namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

/// <summary>
/// A single preview row for the pricing
/// confirmation dialog.
/// </summary>
public class PricingPreviewRowModel
{
    /// <summary>
    /// ItemId may be null, while the three rate values are non-nullable and default to zero when
    /// unset.
    /// </summary>
    public long? ItemId { get; set; }
    public string ItemNumber { get; set; }
    public string Description { get; set; }
    public string Brand { get; set; }
    public string Category { get; set; }
    public decimal SourceValue { get; set; }
    public decimal CurrentOfferRate { get; set; }
    public decimal NewOfferRate { get; set; }
}

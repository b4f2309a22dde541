namespace OMS.ViewModels.CrmInventoryOverview.Models;

// Count rows while adding an item from the master list to a quotation catalog.
public class CreateCatalogRateSummary
{
    public int FilledFromCurrentPrice { get; init; }

    public int PreservedExistingRate { get; init; }

    public int RemainsUnpriced { get; init; }

    /// <summary>
    /// Each option falls into exactly one bucket, so Total equals the number of non-null options
    /// summarised.
    /// </summary>
    public int Total => this.FilledFromCurrentPrice + this.PreservedExistingRate + this.RemainsUnpriced;
}

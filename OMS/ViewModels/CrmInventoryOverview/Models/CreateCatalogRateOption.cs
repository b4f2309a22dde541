namespace OMS.ViewModels.CrmInventoryOverview.Models;

// One selectable source price for a row being added to a quotation catalog without a rate.
public class CreateCatalogRateOption
{
    public long ItemId { get; set; }

    /// <summary>
    /// A value above zero is an explicit rate and is never replaced.
    /// </summary>
    public decimal EnteredRate { get; set; }

    /// <summary>
    /// Only a value above zero can fill an unpriced row.
    /// </summary>
    public decimal? DisplayedPrice { get; set; }
}

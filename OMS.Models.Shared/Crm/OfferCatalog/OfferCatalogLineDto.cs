/*
 * One stored offer catalog line. It ties an item to its catalog with a sort position, saved price
 * and quantity figures, and selection and active flags.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Crm.OfferCatalog;

public class OfferCatalogLineDto : BaseDto
{
    public long OfferCatalogId { get; set; }
    public long ItemId { get; set; }
    public int SortOrder { get; set; }
    /// <summary>
    /// Each Saved value is nullable, so a price that was never captured stays null instead of
    /// reading as zero.
    /// </summary>
    public decimal? SavedCost { get; set; }
    public decimal? SavedLandedCost { get; set; }
    public decimal? SavedTotalCost { get; set; }
    public decimal? SavedMSRP { get; set; }
    public decimal? SavedRate { get; set; }
    public decimal? SavedPrice { get; set; }
    public decimal? SavedOfferedQuantity { get; set; }
    /// <summary>
    /// Sits beside the saved values; this type does not compute it.
    /// </summary>
    public decimal? MSRPDiscountPercent { get; set; }
    public string ManualLotsJson { get; set; }
    public bool IsSelected { get; set; }
    public bool IsActive { get; set; }
}

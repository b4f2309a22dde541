/*
 * Gives the values for one new offer catalog line: an item id, optional prices and quantity, and a
 * lot string.
 */
namespace OMS.Models.Shared.Crm.OfferCatalog;

public class CreateOfferCatalogLineModel
{
    public long ItemId { get; set; }
    public decimal? Cost { get; set; }
    public decimal? LandedCost { get; set; }
    public decimal? MSRP { get; set; }
    public decimal? Rate { get; set; }
    public decimal? Price { get; set; }
    /// <summary>
    /// Held as a raw string; nothing in this type parses or checks the JSON.
    /// </summary>
    public string ManualLotsJson { get; set; }
    public decimal? OfferedQuantity { get; set; }
}

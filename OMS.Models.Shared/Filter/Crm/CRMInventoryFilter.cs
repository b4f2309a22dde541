/*
 * Query criteria for the CRM inventory view. It holds id lists for items, categories, brands and
 * incoming POs, and item text fields. It also holds nullable from/to pairs for case pack,
 * quantities, prices and dates, a sold-to customer and order, and display flags.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Crm;

public class CRMInventoryFilter : BaseFilter
{
    public IList<long> Ids { get; set; }
    
    public IList<long> CategoryIds { get; set; }

    public IList<long> BrandIds { get; set; }

    public IList<long> IncomingPoIds { get; set; }

    public string ItemName { get; set; }

    public string ItemDescription { get; set; }

    public string MPNumber { get; set; }

    public string UPC { get; set; }

    /// <summary>
    /// Every From/To pair below is nullable, so either bound can be left unset.
    /// </summary>
    public decimal? CasePackFrom { get; set; }

    public decimal? CasePackTo { get; set; }

    public decimal? AvailableQtyFrom { get; set; }

    public decimal? AvailableQtyTo { get; set; }

    public decimal? InStockFrom { get; set; }

    public decimal? InStockTo { get; set; }

    public decimal? UnitPriceFrom { get; set; }

    public decimal? UnitPriceTo { get; set; }

    public decimal? CasePriceFrom { get; set; }

    public decimal? CasePriceTo { get; set; }

    public DateTime? DateCreatedFrom { get; set; }

    public DateTime? DateCreatedTo { get; set; }

    public DateTime? ExpirationDateFrom { get; set; }

    public DateTime? ExpirationDateTo { get; set; }

    public DateTime? ReceivedDateRangeFrom { get; set; }

    public DateTime? ReceivedDateRangeTo { get; set; }

    public long? SoldToCustomerId { get; set; }

    public string SoldInOrder { get; set; }

    public decimal? LimitInStockQty { get; set; }

    /// <summary>
    /// QuantityMode is a nullable enum, so it can be left unset, unlike the bool flags that follow,
    /// which start as false.
    /// </summary>
    public InventoryOverviewQuantityMode? QuantityMode { get; set; }

    public bool OrderBarcodesForPrint { get; set; }

    public bool OnlyWithImage { get; set; }

    public bool OnlySelected { get; set; }
}

/*
 * Dialog input for creating an offer catalog. It carries optional brands, rate options, item and
 * incoming PO counts, optional lines, and the selected incoming PO ids held as one string.
 * RateOptions starts as an empty list rather than null.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.ViewModels.CrmInventoryOverview.Models;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class CreateOfferCatalogInput
{
    public IList<NameDto>? Brands { get; set; }
    public IList<CreateCatalogRateOption> RateOptions { get; set; } = new List<CreateCatalogRateOption>();
    public int ItemCount { get; set; }
    public int IncomingPoCount { get; set; }
    public IList<CreateOfferCatalogLineModel>? Lines { get; set; }
    public string? SelectedIncomingPoIds { get; set; }
}

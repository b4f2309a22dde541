/*
 * Request bodies for editing offer catalog lines: refreshing pricing, removing lines by id and
 * saving lines, with the last two kinds sharing one per-line model.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CrmCompanyStandard;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.Crm.OfferCatalog;

public class RefreshOfferCatalogPricingModel : OfferCatalogMutationModelBase
{
	public IList<UpdateOfferCatalogLineModel> Lines { get; set; }
}

public class RemoveOfferCatalogLinesModel : OfferCatalogMutationModelBase
{
	public IList<long> LineIds { get; set; }
}

public class SaveOfferCatalogLinesModel : OfferCatalogMutationModelBase
{
	public IList<UpdateOfferCatalogLineModel> Lines { get; set; }
}

/// <summary>
/// One line's id and its saved cost, landed cost, MSRP, rate, price and offered quantity, plus
/// manual lots kept as a JSON string; a null field means no value was sent for it.
/// </summary>
public class UpdateOfferCatalogLineModel
{
	public long Id { get; set; }

	public decimal? SavedCost { get; set; }

	public decimal? SavedLandedCost { get; set; }

	public decimal? SavedMSRP { get; set; }

	public decimal? SavedRate { get; set; }

	public decimal? SavedPrice { get; set; }

	public decimal? SavedOfferedQuantity { get; set; }

	public string ManualLotsJson { get; set; }
}

/*
 * Carries the inputs for an inventory asset reconciliation: asset account ids, replaced item
 * types, register and landed journal data as JSON text, and the company's time zone and UTC offset
 * in minutes. It also holds the landed cost journal switches and their start date.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports;

public class InventoryAssetReconciliationFilter : BaseReportFilter
{
	/// <summary>
	/// Both lists start empty, so callers can add to them without a null check.
	/// </summary>
	public IList<long> InventoryAssetChartOfAccountIds { get; set; } = new List<long>();
	public IList<int> ReplacedItemTypes { get; set; } = new List<int>();
	public string QbRegisterJson { get; set; }
	public string LandedJournalLinksJson { get; set; }
	public string CompanyTimeZoneId { get; set; }
	public int? CompanyUtcOffsetMinutes { get; set; }
	public bool UseLandedCostAssetJournal { get; set; }
	public bool UseVendorCreditLandedCostJournalEntry { get; set; }
	public DateTime? AssetLandedEffectiveStart { get; set; }
}

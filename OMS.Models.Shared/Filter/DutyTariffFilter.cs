/*
 * Extends the name filter with description, an optional tariff type and a chart-of-account id for
 * duty tariffs.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

public class DutyTariffFilter : NameFilter
{
    public string Description { get; set; }
    public DutyTariffType? Type { get; set; }
    public long? ChartOfAccountId { get; set; }
}

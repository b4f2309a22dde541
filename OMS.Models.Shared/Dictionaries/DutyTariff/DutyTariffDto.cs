/*
 * Edit model of a duty tariff: Percent and Type may be null, while ChartOfAccountId is a plain
 * long that reads zero when unset.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.DutyTariff
{
    public class DutyTariffDto : NameDescriptionDto
    {
        public decimal? Percent { get; set; }

        public DutyTariffType? Type { get; set; }

        public long ChartOfAccountId { get; set; }

        public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }
    }
}

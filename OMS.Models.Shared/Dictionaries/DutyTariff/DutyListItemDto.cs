/*
 * List row for a duty tariff with a non-nullable Type and the chart of account reduced to its
 * name.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.DutyTariff
{
    public class DutyListItemDto : NameDescriptionDto
    {
        public decimal? Percent { get; set; }

        public DutyTariffType Type { get; set; }

        public string ChartOfAccountName { get; set; }
    }
}

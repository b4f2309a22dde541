/*
 * Describes a commission rule to look up by user group, category, user, item and a profit-percent
 * range; every criterion is nullable.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Filter.CommissionSettings;
public class GetExistingCommissionRuleModel : BaseDto
{
    public long? UserGroupId { get; set; }

    public long? CategoryId { get; set; }

    public long? UserId { get; set; }

    public long? ItemId { get; set; }

    public decimal? StartProfitPercent { get; set; }

    public decimal? UpToProfitPercent { get; set; }
}

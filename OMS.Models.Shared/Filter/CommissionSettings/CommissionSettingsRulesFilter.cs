/*
 * Query criteria for commission settings rules: lists of user group, category, user and item ids
 * added to BaseFilter.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.CommissionSettings;

public class CommissionSettingsRulesFilter : BaseFilter
{
    public IList<long> UserGroupIds { get; set; }

    public IList<long> CategoryIds { get; set; }

    public IList<long> UserIds { get; set; }

    public IList<long> ItemIds { get; set; }
}

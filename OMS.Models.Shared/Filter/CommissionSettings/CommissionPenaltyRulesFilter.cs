/*
 * Query criteria for commission penalty rules: an optional overdue-day range and lists of user and
 * customer type ids, added to BaseFilter.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.CommissionSettings;

public class CommissionPenaltyRulesFilter : BaseFilter
{
    public int? OverdueDaysFrom { get; set; }
        
    public int? OverdueDaysTo { get; set; }

    public IList<long> UserIds { get; set; }

    public IList<long> CustomerTypeIds { get; set; }
    
    public IList<long> ExcludeCustomerTypeIds { get; set; }
}

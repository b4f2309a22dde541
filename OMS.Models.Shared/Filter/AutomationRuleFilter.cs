using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.Automation;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

public class AutomationRuleFilter : BaseFilter
{
    public string Name { get; set; }

    /// <summary>
    /// Active/inactive filter. Null returns both.
    /// </summary>
    public bool? IsActive { get; set; }

    /// <summary>
    /// Narrow the page to one rule kind. Null returns every kind.
    /// </summary>
    public AutomationRuleKind? Kind { get; set; }

    /// <summary>
    /// Null or empty places no restriction on the creator.
    /// </summary>
    public IList<long> CreatedByIds { get; set; }
    /// <summary>
    /// Matches rules that apply to any of the listed entity types.
    /// </summary>
    public IList<BusinessObjectType> AppliesToEntityTypes { get; set; }
}

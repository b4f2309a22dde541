/*
 * Extends NameFilter with account type, id and chart-of-account type lists and an extended-search
 * flag.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.ChartOfAccount;

public class ChartOfAccountFilter : NameFilter
{
    /// <summary>
    /// Types and ChartOfAccountTypes use different enums from two namespaces.
    /// </summary>
    public IList<DefaultAccountTypes> Types { get; set; }

    public IList<long> Ids { get; set; }

    public IList<DefaultChartOfAccountTypes> ChartOfAccountTypes { get; set; }

    public bool ExtendedSearch { get; set; }
}

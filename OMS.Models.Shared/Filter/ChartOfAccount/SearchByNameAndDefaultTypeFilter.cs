/*
 * Pairs an account name with a default account type and an exclude flag.
 */
using OMS.Shared.Common.Enums.ChartOfAccounts;

namespace OMS.Models.Shared.Filter.ChartOfAccount;

public class SearchByNameAndDefaultTypeFilter
{
    public string Name { get; set; }

    public DefaultAccountTypes Type { get; set; }

    public bool IsExclude { get; set; }
}

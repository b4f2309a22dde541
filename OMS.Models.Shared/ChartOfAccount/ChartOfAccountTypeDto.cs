/*
 * Named account type with an optional DefaultAccountTypes value.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ChartOfAccounts;

namespace OMS.Models.Shared.ChartOfAccount;

public class ChartOfAccountTypeDto : NameDto
{
    public DefaultAccountTypes? Type { get; set; }
}

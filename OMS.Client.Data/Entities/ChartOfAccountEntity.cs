/*
 * A cached chart-of-account record whose Json holds a ChartOfAccountShortInfoDto. It adds two
 * nullable enum columns: its account type and the default type it serves, where null means none.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Shared.Common.Enums.ChartOfAccounts;

namespace OMS.Client.Data.Entities;

public class ChartOfAccountEntity : ClientBaseEntity<ChartOfAccountShortInfoDto>
{
    public virtual DefaultAccountTypes? AccountType { get; set; }
    public virtual DefaultChartOfAccountTypes? DefaultForType { get; set; }

    public ChartOfAccountEntity()
        : base()
    {}
}

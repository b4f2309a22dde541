using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Shared.Common.Enums.ChartOfAccounts;

namespace OMS.Models.Shared.ChartOfAccount;

/// <summary>
/// Compact account reference with its type and default-for type, both nullable when unset.
/// </summary>
public class ChartOfAccountShortInfoDto : NameDto
{
    public DefaultAccountTypes? AccountType { get; set; }

    public DefaultChartOfAccountTypes? DefaultForType { get; set; }

    public bool IsTransferVendor { get; set; }

    /// <summary>
    /// Checking account type of the account; pay-out accounts are offered only when it matches the
    /// warehouse account's type.
    /// </summary>
    public long? CheckAccountType { get; set; }

    /// <summary>
    /// The account's number in the chart of accounts.
    /// </summary>
    public string AccountNumber { get; set; }
}

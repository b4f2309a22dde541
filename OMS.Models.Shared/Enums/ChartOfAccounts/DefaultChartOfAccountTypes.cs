/*
 * Lists the default account roles, and each Description holds the account label. The first ten
 * members take implicit values 0 through 9, and the rest are pinned from 10 to 18, so the
 * numbering has no gaps.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.ChartOfAccounts;

/// <summary>
/// Default account roles. The caption is the account label shown.
/// </summary>
public enum DefaultChartOfAccountTypes
{
    [Description("Asset account")] Asset,
    [Description("Income account")] Income,
    [Description("Cost of Goods Sold account")] CostOfGoodsSold,
    [Description("Adjustment account")] Adjustment,
    [Description("Bank")] Bank,
    [Description("Credit Card")] CreditCard,
    [Description("Undeposited Funds")] UndepositedFunds,
    /// <summary>
    /// Singular Account here, but plural Accounts in AccountsPayable.
    /// </summary>
    [Description("Account Receivable")] AccountReceivable,
    [Description("Write Off")] WriteOff,
    [Description("Accounts Payable")] AccountsPayable,

    /// <summary>
    /// InventoryService is pinned to 10, the next implicit value after AccountsPayable at 9. A
    /// member inserted above this line would push AccountsPayable to 10, and it would share that
    /// value with InventoryService.
    /// </summary>
    [Description("Inventory Service")]
    InventoryService = 10,
    [Description("Other Costs Of Sales")]
    OtherCostsOfSales = 11,
    [Description("Other Current Assets")]
    OtherCurrentAssets = 12,
    [Description("Revenue")]
    Revenue = 13,
    [Description("Sales Income")]
    SalesIncome = 14,
    [Description("Shareholders Loan Payable")]
    ShareholdersLoanPayable = 15,
    [Description("Deposit")]
    Deposit = 16,
    [Description("Other Debit")]
    OtherDebit = 17,
    [Description("Other Asset")]
    OtherAsset = 18,
}

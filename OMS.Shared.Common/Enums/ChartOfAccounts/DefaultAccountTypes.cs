/*
 * Lists default account categories with display labels, numbered implicitly from Bank at zero up
 * to RetailSales at 29, then Cash and Asset pinned at 30 and 32. Because most values come from
 * declaration order, any stored or compared number depends on that order staying fixed.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ChartOfAccounts
{
    /// <summary>
    /// All values are implicit, from Bank at zero to UndepositedFunds at 28, so inserting or
    /// reordering members changes every later number.
    /// </summary>
    public enum DefaultAccountTypes
    {
        /// <summary>
        /// Bank is zero, so an unset value of this type reads as Bank.
        /// </summary>
        [Description("Bank")]
        Bank,
        [Description("Other Current Asset")]
        OtherCurrentAsset,
        [Description("Income")]
        Income,
        [Description("Cost Of Goods Sold")]
        CostOfGoodsSold,
        [Description("Expense")]
        Expense,
        [Description("Accounts Receivable")]
        AccountsReceivable,
        [Description("Fixed Asset")]
        FixedAsset,
        [Description("Accounts Payable")]
        AccountsPayable,
        [Description("Credit Card")]
        CreditCard,
        [Description("Other Current Liability")]
        OtherCurrentLiability,
        [Description("Payroll Liabilities")]
        PayrollLiabilities,
        [Description("Long Term Liability")]
        LongTermLiability,
        [Description("Equity")]
        Equity,
        [Description("Uncategorized Income")]
        UncategorizedIncome,
        [Description("Other Expense")]
        OtherExpense,
        [Description("Non Posting")]
        NonPosting,
        [Description("Estimates")]
        Estimates,
        [Description("Purchase Orders")]
        PurchaseOrders,
        [Description("Sales Orders")]
        SalesOrders,
        [Description("Sales Tax Payable")]
        SalesTaxPayable,
        [Description("Retained Earnings")]
        RetainedEarnings,
        [Description("Opening Balance Equity")]
        OpeningBalanceEquity,
        [Description("Exchange Gain Loss")]
        ExchangeGainLoss,
        [Description("Other Asset")]
        OtherAsset,
        [Description("Other Income")]
        OtherIncome,
        [Description("Payroll Expenses")]
        PayrollExpenses,
        [Description("Uncategorized Expenses")]
        UncategorizedExpenses,
        [Description("Inventory Assets")]
        InventoryAssets,
        [Description("Undeposited Funds")]
        UndepositedFunds,
        /// <summary>
        /// RetailSales is implicitly 29, right below Cash at 30. Inserting any member earlier would
        /// push it to 30, where it would share a value with Cash without a compile error.
        /// </summary>
        [Description("Retail Sales")]
        RetailSales,

        /// <summary>
        /// Cash is pinned to 30 and Asset to 32, leaving 31 without a member.
        /// </summary>
        [Description("Cash")]
        Cash = 30,
        [Description("Asset")]
        Asset = 32,
    }
}

/*
 * Status of a chart-of-accounts entry, from Active (0) to Deleted (2).
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.ChartOfAccounts;

public enum ChartOfAccountStatus
{
    [Description("Active")] Active,
    [Description("Inactive")] Inactive,
    [Description("Deleted")] Deleted
}

/*
 * Which invoices a statement covers: those since the last statement (0, the default), all open at
 * run time, or the last full period.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionSettings
{
    public enum StatementPeriodRule
    {
        [Description("Since last statement")]
        SinceLastStatement = 0,

        [Description("All open as of run date")]
        AllOpenAsOfRun = 1,

        [Description("Last full period")]
        LastFullPeriod = 2
    }
}

/*
 * Statement cadence. Monthly is 0 and the default; Weekly is 2, the same value as
 * RequestFrequency.Weekly.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionSettings
{
    public enum StatementFrequency
    {
        [Description("Monthly")]
        Monthly = 0,

        [Description("Bi-weekly")]
        Biweekly = 1,

        [Description("Weekly")]
        Weekly = 2
    }
}

/*
 * How often requests go out. Values start at 2, and there is no zero member.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionSettings
{
    public enum RequestFrequency
    {
        [Description("Weekly")]
        Weekly = 2,

        [Description("Bi-weekly")]
        Biweekly = 3,
        /// <summary>
        /// Takes 4 implicitly.
        /// </summary>
        [Description("On Statement With Send Day")]
        OnStatementWithSendDay,
    }
}

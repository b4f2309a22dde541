/*
 * Status of a production job item. Each member has a description, and all except Closed also have
 * a status color.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Schedule.Production.Enums
{
    public enum ProductionJobItemStatus
    {
        [StatusColor("#757575")]
        [Description("Not started")]
        NotStarted,

        [StatusColor("#F57C00")]
        [Description("In production")]
        InProduction,

        [StatusColor("#4CAF50")]
        [Description("Comleted")]
        Completed,

        [StatusColor("#4CAF50")]
        [Description("Received")]
        Received,

        /// <summary>
        /// The explicit 4 matches Closed's implicit position after Received at 3, so the values run
        /// 0 to 4.
        /// </summary>
        [Description("Closed")]
        Closed = 4
    }
}

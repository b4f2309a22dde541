/*
 * Date ranges for a popular-items panel, each labeled by Name and Description attributes. None is
 * 0 with empty labels, and ThisMonth through LastYear count up from 1 to 4.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum PopularItemsPanelDateRangeOptions
    {
        [Name("")]
        [Description("")]
        None = 0,
        [Name("This Month")]
        [Description("This Month")]
        ThisMonth,
        [Name("Last 3 Months")]
        [Description("Last 3 Months")]
        Last3Months,
        [Name("This Year")]
        [Description("This Year")]
        ThisYear,
        [Name("Last Year")]
        [Description("Last Year")]
        LastYear,

        /// <summary>
        /// Set explicitly to 5, which is also the next implicit value; unlike the other members it
        /// has no Name attribute.
        /// </summary>
        [Description("Undefined")]
        Undefined = 5,
    }
}

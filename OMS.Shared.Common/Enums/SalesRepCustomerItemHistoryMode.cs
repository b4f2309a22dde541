/*
 * Two modes for a sales rep's customer item history; SeeAll is 0, the default.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum SalesRepCustomerItemHistoryMode
    {
        [Name("See All")]
        [Description("See All")]
        SeeAll,
        [Name("Selected Carriers Only")]
        [Description("Selected Carriers Only")]
        SelectedCarriersOnly,
    }
}

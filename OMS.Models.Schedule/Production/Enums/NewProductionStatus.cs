/*
 * Two-state production status: InProduction is 0 and Completed is 1. Each member carries name,
 * description and status color attributes.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Extensions;
using System.ComponentModel;

namespace OMS.Models.Schedule.Production.Enums
{
    public enum NewProductionStatus
    {
        [Name("In Production")]
        [Description("In Production")]
        [StatusColor("#F57C00")]
        InProduction,
        [Name("Completed")]
        [Description("Completed")]
        [StatusColor("#4CAF50")]
        Completed
    }
}

/*
 * Brand opportunity statuses with display descriptions.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Crm.Brand;

public enum BrandOpportunityStatus
{
    [Description("None")]
    None = 0,

    [Description("Requested")]
    Requested = 1,

    [Description("Responded")]
    Responded = 2,

    [Description("Sold")]
    Sold = 3,

    /// <summary>
    /// ExpiredClosed covers both expired and closed. New takes the highest value, 5, after it.
    /// </summary>
    [Description("Expired/Closed")]
    ExpiredClosed = 4,
    [Description("New")]
    New = 5,
}

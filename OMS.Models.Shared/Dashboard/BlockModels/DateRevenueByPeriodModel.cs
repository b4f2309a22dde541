/*
 * Holds one period's revenue amount and order quantity between its first and last day. Both date
 * bounds are tagged SkipUtcConversion.
 */
using System;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Dashboard.BlockModels;

public class DateRevenueByPeriodModel
{
    [SkipUtcConversion]
    public DateTime FirstDayInPeriod { get; set; }
    [SkipUtcConversion]
    public DateTime LastDayInPeriod { get; set; }
    public decimal Amount { get; set; }
    public long OrderQty { get; set; }
}

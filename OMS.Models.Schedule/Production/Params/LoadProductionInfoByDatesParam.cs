/*
 * Selects production info between two dates, optionally narrowed by machine type and performer;
 * both dates carry the SkipUtcConversion attribute.
 */
using OMS.Shared.Common.Attributes;
using System;

namespace OMS.Models.Schedule.Production.Params;

public class LoadProductionInfoByDatesParam
{
    [SkipUtcConversion]
    public DateTime StartDate { get; set; }
    [SkipUtcConversion]
    public DateTime EndDate { get; set; }
    public long? MachineTypeId { get; set; }
    public long? PerformerId { get; set; }
}

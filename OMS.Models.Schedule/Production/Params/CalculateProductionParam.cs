/*
 * Holds schedule items, a start date and a search type for a production calculation; Items is null
 * until assigned.
 */
using OMS.Models.Schedule.Common.Contracts;
using OMS.Models.Schedule.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Schedule.Production.Params;

public class CalculateProductionParam
{
    public IList<ScheduleItemContract> Items { get; set; } = null!;
    public DateTime StartDate { get; set; }
    public SchedulingType SearchType { get; set; }
}
